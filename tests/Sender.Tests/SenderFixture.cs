/*
 * Sets up the shared environment for the Sender collection. It imports signer.pfx from the test
 * output's keys folder into the current user's My store with certmgr, starts the local service
 * listener, and closes that listener when the collection ends. Run writes an INI file in
 * windows-1250 into the Sender folder, deletes the old output, and runs Sender.exe under mono in
 * that folder. It then parses the resulting .out file into key/value pairs. Read fetches any other
 * file from the same folder in a given code page.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Text;
using Xunit;

namespace Sender.Tests
{
  /// <summary>
  /// Puts the test signer into the CurrentUser\My store, starts the stand-in services and runs Sender.exe as the caller does.
  /// </summary>
  public class SenderFixture : IDisposable
  {
    public const string SIGNER_THUMBPRINT = "C75B6F96BE4E07C78DAB3369788E8EBEE0CC44C8";

    /// <summary>
    /// The folder comes from the AssemblyMetadata entry keyed SenderFolder. Single throws if that
    /// entry is missing or appears twice, which fails the type's initialization.
    /// </summary>
    public static readonly string Folder = Path.GetFullPath(typeof(SenderFixture).Assembly
      .GetCustomAttributes<AssemblyMetadataAttribute>().Single(attribute => attribute.Key == "SenderFolder").Value);

    public static readonly string CsszCertificate = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "keys", "cssz.cer");

    private readonly HttpListener m_listener;

    public SenderFixture()
    {
      string signer = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "keys", "signer.pfx");
      // The first call adds the certificate and the second imports its private key, both with the
      // password test. Exit codes are not checked, so a failed import shows up only in later
      // tests.
      Execute("certmgr", $"-add -c -p test My \"{signer}\"");
      Execute("certmgr", $"-importKey -c -p test My \"{signer}\"");
      try
      {
        m_listener = GovServices.Program.Start();
      }
      catch (HttpListenerException)
      {
        // the stand-in server already runs on its port
      }
    }

    public void Dispose()
    {
      // The listener is null when Start threw, and then there is nothing to close.
      m_listener?.Close();
    }

    /// <summary>
    /// Writes the INI file (windows-1250), runs Sender.exe in its folder and reads the output INI (in its encoding).
    /// </summary>
    public static Dictionary<string, string> Run(string name, string ini, int outputCodePage = 852)
    {
      File.WriteAllText(Path.Combine(Folder, name + ".ini"), ini, Encoding.GetEncoding("windows-1250"));
      // The old output is removed first, so a run that writes nothing yields an empty dictionary
      // rather than stale results.
      File.Delete(Path.Combine(Folder, name + ".out"));
      Execute("mono", $"Sender.exe {name}.ini {name}.out");

      string output = Path.Combine(Folder, name + ".out");
      // Lines without '=' are skipped, and each line splits at its first '=', so "A=b=c" gives key
      // A and value "b=c". A repeated key makes ToDictionary throw.
      return !File.Exists(output) ? new Dictionary<string, string>() : File.ReadAllLines(output, Encoding.GetEncoding(outputCodePage))
        .Where(line => line.Contains("=")).ToDictionary(line => line.Substring(0, line.IndexOf('=')), line => line.Substring(line.IndexOf('=') + 1));
    }

    public static string Read(string fileName, int codePage = 852)
    {
      string path = Path.Combine(Folder, fileName);
      return File.Exists(path) ? File.ReadAllText(path, Encoding.GetEncoding(codePage)) : null;
    }

    private static void Execute(string program, string arguments)
    {
      // Standard output is redirected and read to the end before WaitForExit, so a full output
      // pipe cannot stall the child process.
      ProcessStartInfo start = new ProcessStartInfo(program, arguments) { WorkingDirectory = Folder, UseShellExecute = false, RedirectStandardOutput = true };
      using (Process process = Process.Start(start))
      {
        process.StandardOutput.ReadToEnd();
        process.WaitForExit();
      }
    }
  }

  /// <summary>
  /// Test classes marked with the Sender collection share one SenderFixture instance and are not
  /// run in parallel with each other.
  /// </summary>
  [CollectionDefinition("Sender")]
  public class SenderCollection : ICollectionFixture<SenderFixture>
  {
  }
}
