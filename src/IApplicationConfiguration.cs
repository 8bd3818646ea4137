/*
 * Contracts for one operation: settings naming the operation, the environment, error display and
 * the output file, plus a runner that validates and then produces output files.
 */
using System.Collections.Generic;

namespace WelreNex.Government.Sender
{
    internal interface IApplicationConfiguration
    {
        string OutputFileName { get; set; }
        string Operation { get; set; }
        bool IsTestEnvironment { get; set; }
        bool ShowErrors { get; set; }
    }

    internal interface IApplicationRunner
    {
        IEnumerable<string> CheckConfiguration();

        IEnumerable<OutputFileInfo> Run();
    }
}
