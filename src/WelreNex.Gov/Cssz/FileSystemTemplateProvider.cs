/*
 * Locates and reads the two envelope templates for ČSSZ submissions: the inner CsszMessage
 * template and a GovTalk template picked by the encoding flag given to the constructor. A
 * non-empty name set on a template property is used as the file path as it stands. Otherwise the
 * default file under Templates in the application's base directory is used.
 */
using System;
using System.IO;
using System.Text;

namespace WelreNex.Gov.Cssz
{
  /// <summary>
  /// Šablony obálek podání ČSSZ ze souborů; bez zadaného jména platí soubory ze složky Templates vedle aplikace.
  /// </summary>
  public class FileSystemTemplateProvider
  {
    #region Construction

    public FileSystemTemplateProvider(bool isWin1250)
    {
      m_isWin1250 = isWin1250;
    }

    #endregion

    #region Public properties

    public string CsszMessageTemplateName { get; set; }

    public string GovTalkMessageWin1250TemplateName { get; set; }

    public string GovTalkMessageUtf8TemplateName { get; set; }

    /// <summary>
    /// Kódování podání i obálky GovTalk.
    /// </summary>
    public Encoding Encoding => m_isWin1250 ? Encoding.GetEncoding("windows-1250") : new UTF8Encoding(false);

    public string CsszMessageTemplateFileName => GetFileName(CsszMessageTemplateName, "CsszMessage.xml");

    public string GovTalkMessageTemplateFileName => m_isWin1250
      ? GetFileName(GovTalkMessageWin1250TemplateName, "GovTalkMessageWin1250.xml")
      : GetFileName(GovTalkMessageUtf8TemplateName, "GovTalkMessageUtf8.xml");

    #endregion

    #region Public methods

    /// <summary>
    /// The CsszMessage template is always read as UTF-8 whatever the flag says; only the GovTalk
    /// template is read with Encoding.
    /// </summary>
    public string GetCsszMessageTemplate()
    {
      return File.ReadAllText(CsszMessageTemplateFileName, Encoding.UTF8);
    }

    public string GetGovTalkMessageTemplate()
    {
      return File.ReadAllText(GovTalkMessageTemplateFileName, Encoding);
    }

    #endregion

    #region Private methods

    /// <summary>
    /// An empty name counts as unset, like null: with CsszMessageTemplateName = "" the result is
    /// BaseDirectory\Templates\CsszMessage.xml.
    /// </summary>
    private static string GetFileName(string templateName, string defaultFileName)
    {
      if (!string.IsNullOrEmpty(templateName))
      {
        return templateName;
      }

      return Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Templates", defaultFileName);
    }

    #endregion

    #region Private fields

    private readonly bool m_isWin1250;

    #endregion
  }
}
