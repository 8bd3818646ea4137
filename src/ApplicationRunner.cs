/*
 * Turns one parsed configuration into a finished run and reports the outcome as a list of
 * messages, where an empty list means success. The static Run builds a private instance, which
 * picks an operation-specific IApplicationRunner from the configuration's Operation string, asks
 * it to validate, runs it and writes each returned OutputFileInfo to disk. Exceptions from
 * validation, the service call or saving become message text instead of reaching the caller.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using WelreNex.Government.Sender.Cssz;
using WelreNex.Government.Sender.UnreliablePayer;
using WelreNex.Government.Sender.Epo;
using WelreNex.Government.Sender.Isir;

namespace WelreNex.Government.Sender
{
  internal class ApplicationRunner
  {
    #region Construction

    private ApplicationRunner(IApplicationConfiguration configuration)
    {
      m_configuration = configuration;
    }

    #endregion
    #region Principal controller

    public static IEnumerable<string> Run(IApplicationConfiguration configuration)
    {
      ApplicationRunner runner = new ApplicationRunner(configuration);
      return runner.Run();
    }

    private IEnumerable<string> Run()
    {
      try
      {
        IApplicationRunner runner = CreateApplicationRunner();

        // Validation errors end the run before the operation touches any service, and they are
        // returned as the result.
        List<string> configurationError = runner.CheckConfiguration().ToList();
        if (configurationError.Count != 0)
        {
          return configurationError;
        }

        IEnumerable<OutputFileInfo> outputFiles = runner.Run();
        if (outputFiles == null)
        {
          return new List<string> { "Nepodařilo se vygenerovat výstupní soubory" };
        }

        return SaveOutputFiles(outputFiles);
      }
      catch (Exception ex)
      {
        // The exception text includes its type, message and stack trace, and it becomes the single
        // returned message.
        return new List<string> { ex.ToString() };
      }
    }

    #endregion

    #region Creators methods

    private IApplicationRunner CreateApplicationRunner()
    {
      // Each cast assumes the configuration's type matches its Operation string. Program builds
      // both from the same section name, so "IsirFind" always arrives with an
      // IsirFindApplicationConfiguration.
      switch (m_configuration.Operation)
      {
        case "CsszSubmit":
          return new CsszSubmitRunner((CsszSubmitApplicationConfiguration)m_configuration);

        case "CsszPoll":
          return new CsszPollRunner((CsszPollApplicationConfiguration)m_configuration);

        case "EpoSubmit":
          return new EpoSubmitRunner((EpoSubmitApplicationConfiguration)m_configuration);          

        case "EpoState":
          return new EpoStateRunner((EpoStateApplicationConfiguration)m_configuration);          

        case "EpoOfflineState":
          return new EpoOfflineStateRunner((EpoOfflineStateApplicationConfiguration)m_configuration);

        case "UnreliablePayerStatus":
          return new UnreliablePayerStatusRunner((UnreliablePayerStatusApplicationConfiguration)m_configuration);

        case "UnreliablePayerList":
          return new UnreliablePayerListRunner((UnreliablePayerListApplicationConfiguration)m_configuration);

        case "IsirFind":
          return new IsirFindRunner((IsirFindApplicationConfiguration)m_configuration);

        case "IsirMultipleFind":
          return new IsirMultipleFindRunner((IsirMultipleFindApplicationConfiguration)m_configuration);
      }

      return null;
    }

    #endregion

    #region Private methods

    private IEnumerable<string> SaveOutputFiles(IEnumerable<OutputFileInfo> outputFiles)
    {
      // Copying into a list enumerates the sequence before the try, so an exception while
      // producing the files is caught by Run rather than here. Files are then saved in order, and
      // a failure stops the loop with the earlier files already written.
      List<OutputFileInfo> files = new List<OutputFileInfo>(outputFiles);

      try
      {
        files.ForEach(f => f.Save());
      }
      catch (Exception ex)
      {
        return new List<string> { ex.ToString() };
      }

      return new List<string>();
    }

    #endregion

    #region Private fields

    private readonly IApplicationConfiguration m_configuration;

    #endregion
  }
}
