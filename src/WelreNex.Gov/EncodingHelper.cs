/*
 * Reads the encoding named in the XML declaration at the start of a string and compares it
 * case-insensitively.
 */
using System;
using System.Text.RegularExpressions;

namespace WelreNex.Gov
{
  /// <summary>
  /// Zjišťuje kódování XML dokumentu podle deklarace na jeho začátku.
  /// </summary>
  public static class EncodingHelper
  {
    #region Public methods

    public static bool IsXmlUtf8(string xml)
    {
      return IsXmlEncoding(xml, "utf-8");
    }

    public static bool IsXmlWin1250(string xml)
    {
      return IsXmlEncoding(xml, "windows-1250");
    }

    #endregion

    #region Private methods

    private static bool IsXmlEncoding(string xml, string encoding)
    {
      Match declaration = s_declaration.Match(xml ?? string.Empty);
      return declaration.Success && string.Equals(declaration.Groups[1].Value, encoding, StringComparison.OrdinalIgnoreCase);
    }

    #endregion

    #region Private fields

    /// <summary>
    /// Allows an optional byte order mark and leading whitespace, and the encoding attribute must
    /// lie inside the declaration. A string without a declaration, or null, yields false.
    /// </summary>
    private static readonly Regex s_declaration = new Regex("^\uFEFF?\\s*<\\?xml\\s[^>]*?encoding\\s*=\\s*[\"']([^\"']*)[\"']");

    #endregion
  }
}
