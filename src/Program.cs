/*
 * Entry point of a command-line tool that takes an input INI file name and an output file name,
 * both resolved against the executable's folder. It clears earlier message files, picks the first
 * section in SECTIONS that has entries, builds its configuration and runs it through
 * ApplicationRunner. Returned messages are written to EXCEPT.MSG beside the output file and, if
 * ShowErrors is set, shown in a message box. Unhandled exceptions are written to the same file and
 * end the process with exit code 1, while identical input and output names end it with code 2.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using System.Reflection;
using System.Windows.Forms;
using System.Collections.Generic;

using WelreNex.Government.Sender.Cssz;
using WelreNex.Government.Sender.Epo;
using WelreNex.Government.Sender.Isir;
using WelreNex.Government.Sender.UnreliablePayer;

namespace WelreNex.Government.Sender
{
  internal static class Program
  {
    #region Entry point

    [STAThread]
    private static void Main(string[] args)
    {
      // Registered first so that a failure as early as a missing argument is still recorded. At
      // that point s_outputFileName may still be null, and the file name helper then falls back to
      // the current directory.
      AppDomain.CurrentDomain.UnhandledException += UnhandledExceptionHandler;

      // Path.Combine returns the second part unchanged when it is rooted. Absolute arguments are
      // therefore kept, and relative ones are taken from the executable's folder, not the working
      // directory.
      s_inputFileName = Path.Combine(GetActualPath(), args[0]);
      s_outputFileName = Path.Combine(GetActualPath(), args[1]);

      // Message files left by an earlier run are removed first, so any EXCEPT.MSG present
      // afterwards belongs to this run. File.Delete does nothing when the file is absent.
      File.Delete(SenderHelper.BuildExceptionDocumentFileName(s_outputFileName));
      File.Delete(SenderHelper.BuildShortDetailsFileName(s_outputFileName));
      File.Delete(SenderHelper.BuildFullDetailsFileName(s_outputFileName));

      if (string.Equals(s_inputFileName, s_outputFileName))
      {
        ShowErrorWindow("Vstupní parametry aplikace nesmí být stejné.");
        Environment.Exit(2);
      }

      InitFileReader reader = new InitFileReader(s_inputFileName);
      // The order of SECTIONS is the priority order. Only the first non-empty section runs before
      // the loop breaks, so an input holding both CsszSubmit and IsirFind runs only CsszSubmit.
      foreach (string section in SECTIONS)
      {
        Dictionary<string, string> sectionConfiguration = reader.GetKeyValuesPair(section);
        if (sectionConfiguration.Count == 0)
        {
          continue;
        }

        ConfigureApplication(section, sectionConfiguration);

        List<string> errors = ApplicationRunner.Run(s_applicationConfiguration).ToList();
        if (errors.Count != 0)
        {
          StringBuilder sb = new StringBuilder();
          errors.ForEach(error => sb.AppendLine(error));

          string exceptionFileName = SenderHelper.BuildExceptionDocumentFileName(s_outputFileName);
          OutputFileInfo exceptionFile = new OutputFileInfo(exceptionFileName, sb.ToString());
          exceptionFile.Save();

          if (s_applicationConfiguration.ShowErrors)
          {
            ShowErrorWindow(sb.ToString());
          }
        }

        break;
      }
    }

    #endregion

    #region Private methods

    private static void UnhandledExceptionHandler(object sender, UnhandledExceptionEventArgs e)
    {
      string exceptionFileName = SenderHelper.BuildExceptionDocumentFileName(s_outputFileName);
      string exceptionText = e.ExceptionObject.ToString();

      OutputFileInfo exceptionFile = new OutputFileInfo(exceptionFileName, exceptionText);
      exceptionFile.Save();

      Environment.Exit(1);
    }

    private static void ConfigureApplication(string operation, Dictionary<string, string> sectionConfiguration)
    {
      switch (operation)
      {
        case "CsszSubmit":
          s_applicationConfiguration = new CsszSubmitApplicationConfiguration(sectionConfiguration);
          break;

        case "CsszPoll":
          s_applicationConfiguration = new CsszPollApplicationConfiguration(sectionConfiguration);
          break;

        case "EpoSubmit":
          s_applicationConfiguration = new EpoSubmitApplicationConfiguration(sectionConfiguration);
          break;

        case "EpoState":
          s_applicationConfiguration = new EpoStateApplicationConfiguration(sectionConfiguration);
          break;

        case "EpoOfflineState":
          s_applicationConfiguration = new EpoOfflineStateApplicationConfiguration(sectionConfiguration);
          break;

        case "UnreliablePayerStatus":
          s_applicationConfiguration = new UnreliablePayerStatusApplicationConfiguration(sectionConfiguration);
          break;

        case "UnreliablePayerList":
          s_applicationConfiguration = new UnreliablePayerListApplicationConfiguration(sectionConfiguration);
          break;

        case "IsirFind":
          s_applicationConfiguration = new IsirFindApplicationConfiguration(sectionConfiguration);
          break;

        case "IsirMultipleFind":
          s_applicationConfiguration = new IsirMultipleFindApplicationConfiguration(sectionConfiguration);
          break;
      }

      // Each configuration receives the output path from the command line, which overrides
      // anything set in the section. The switch always matches because operation comes from
      // SECTIONS.
      s_applicationConfiguration.OutputFileName = s_outputFileName;
    }

    private static string GetActualPath()
    {
      string codeBase = Assembly.GetExecutingAssembly().CodeBase;
      // CodeBase is a file URI with escaped characters. Unescaping the path turns "%20" back into
      // spaces before the directory part is taken.
      UriBuilder uri = new UriBuilder(codeBase);
      string path = Uri.UnescapeDataString(uri.Path);

      return Path.GetDirectoryName(path);
    }

    private static void ShowErrorWindow(string errorMessage)
    {
      MessageBox.Show(errorMessage, "Chyba v aplikaci", MessageBoxButtons.OK, MessageBoxIcon.Hand);
    }

    #endregion

    #region Private fields

    private static IApplicationConfiguration s_applicationConfiguration;

    private static string s_inputFileName;

    private static string s_outputFileName;

    private static readonly List<string> SECTIONS = new List<string>
    {
      "CsszSubmit",
      "CsszPoll",
      "EpoSubmit",
      "EpoState",
      "EpoOfflineState",
      "UnreliablePayerStatus",
      "UnreliablePayerList",
      "IsirFind",
      "IsirMultipleFind"
    };

    #endregion
  }
}
