/*
 * Shared helpers for the sender. They derive companion file names from the output path, read an
 * XML file in its declared encoding, and read typed values from a section dictionary. The
 * Get*Value extensions return a default, or null for strings, when a key is absent or its text
 * does not parse.
 */
using System;
using System.IO;
using System.Text;
using System.Collections.Generic;
using System.Globalization;

using WelreNex.Gov;

namespace WelreNex.Government.Sender
{
  internal static class SenderHelper
  {
    #region Constants

    private const string XML_EXTENSION = ".XML";

    private const string P7S_EXTENSION = ".p7s";

    #endregion

    #region Public build file name methods

    /// <summary>
    /// Keeps the folder and base name and replaces the extension, so "C:\out\RESULT.TXT" becomes
    /// "C:\out\RESULT.XML". BuildPkcs7FileName applies the same rule with ".p7s".
    /// </summary>
    public static string BuildXmlDocumentFileName(string outputFileName)
    {
      string currentFileName = Path.GetFileNameWithoutExtension(outputFileName) ?? "XmlDocument";
      string directoryPath = Path.GetDirectoryName(outputFileName) ?? ".";
      string fullFileName = Path.Combine(directoryPath, currentFileName);

      return fullFileName + XML_EXTENSION;
    }

    /// <summary>
    /// The message files use fixed names in the output file's folder, whatever the output file is
    /// called.
    /// </summary>
    public static string BuildExceptionDocumentFileName(string outputFileName)
    {
      string directoryPath = Path.GetDirectoryName(outputFileName) ?? ".";
      return Path.Combine(directoryPath, "EXCEPT.MSG");
    }

    public static string BuildShortDetailsFileName(string outputFileName)
    {
      string directoryPath = Path.GetDirectoryName(outputFileName) ?? ".";
      return Path.Combine(directoryPath, "ST_SHORT.MSG");
    }

    public static string BuildFullDetailsFileName(string outputFileName)
    {
      string directoryPath = Path.GetDirectoryName(outputFileName) ?? ".";
      return Path.Combine(directoryPath, "ST_FULL.MSG");
    }

    public static string BuildPkcs7FileName(string outputFileName)
    {
      string currentFileName = Path.GetFileNameWithoutExtension(outputFileName) ?? "PKCS7";
      string directoryPath = Path.GetDirectoryName(outputFileName) ?? ".";
      string fullFileName = Path.Combine(directoryPath, currentFileName);

      return fullFileName + P7S_EXTENSION;
    }

    #endregion
    #region Public Load methods

    public static string LoadXmlDocument(string fileName)
    {
      // The file is opened twice: once to detect the encoding from its first line, then again to
      // read the whole text in that encoding.
      Encoding documentEncoding = GetXmlDocumentEncoding(fileName);

      using (StreamReader reader = new StreamReader(fileName, documentEncoding))
      {
        return reader.ReadToEnd();
      }
    }

    #endregion

    #region Get configuration methods

    public static string GetStringValue(this IDictionary<string, string> configuration, string key)
    {
      string currentValue;
      // A present value always goes through TrimConfigurationValue, so "  'abc' " comes back as
      // "abc". An absent key gives null, not an empty string.
      if (configuration.TryGetValue(key, out currentValue))
      {
        return TrimConfigurationValue(currentValue);
      }

      return null;
    }

    public static int GetIntValue(this IDictionary<string, string> configuration, string key, int defaultValue)
    {
      string currentValue;
      if (configuration.TryGetValue(key, out currentValue))
      {
        int intValue;
        if (int.TryParse(currentValue, out intValue))
        {
          return intValue;
        }
      }

      return defaultValue;
    }

    public static decimal GetDecimalValue(this IDictionary<string, string> configuration, string key, decimal defaultValue)
    {
      // Parsing with en-US makes '.' the decimal separator and ',' the group separator on any
      // machine, so "1,234.50" reads as 1234.50.
      CultureInfo culture = new CultureInfo("en-US");

      string currentValue;
      if (configuration.TryGetValue(key, out currentValue))
      {
        decimal decimalValue;
        if (decimal.TryParse(currentValue, NumberStyles.Number, culture, out decimalValue))
        {
          return decimalValue;
        }
      }

      return defaultValue;
    }

    public static bool GetBoolValue(this IDictionary<string, string> configuration, string key, bool defaultValue)
    {
      string currentValue;
      if (configuration.TryGetValue(key, out currentValue))
      {
        bool boolValue;
        // bool.TryParse accepts only "true" or "false", in any letter case, so "1" or "yes" yields
        // the default.
        if (bool.TryParse(currentValue, out boolValue))
        {
          return boolValue;
        }
      }

      return defaultValue;
    }

    public static DateTime GetDateTimeValue(this IDictionary<string, string> configuration, string key, DateTime defaultValue)
    {
      string currentValue;
      if (configuration.TryGetValue(key, out currentValue))
      {
        DateTime dateTimeValue;
        if (DateTime.TryParse(currentValue, out dateTimeValue))
        {
          // The value is parsed in the current culture, then rebuilt with Kind set to Local and
          // without fractional seconds, so a time of 10:15:30.75 keeps only 10:15:30.
          return new DateTime(dateTimeValue.Year, dateTimeValue.Month, dateTimeValue.Day, dateTimeValue.Hour, dateTimeValue.Minute, dateTimeValue.Second, DateTimeKind.Local);
        }
      }

      return defaultValue;
    }

    #endregion

    #region Private methods

    private static string TrimConfigurationValue(string value)
    {
      value = value.Trim();

      // Удаляем кавычки(если есть)
      if (value.StartsWith("'") && value.EndsWith("'"))
      {
        // Both removals index from the original string. For "'abc'" (length 5), Remove(0, 1) gives
        // "abc'" and Remove(3, 1) then drops the trailing quote, leaving "abc".
        value = value.Remove(0, 1).Remove(value.Length - 2, 1);
      }

      return value;
    }

    private static Encoding GetXmlDocumentEncoding(string fileName)
    {
      using (StreamReader reader = new StreamReader(fileName))
      {
        string firstLine = reader.ReadLine();
        
        if (EncodingHelper.IsXmlUtf8(firstLine))
        {
          return Encoding.UTF8;
        }

        if (EncodingHelper.IsXmlWin1250(firstLine))
        {
          return Encoding.GetEncoding("windows-1250");
        }
        
        // Only UTF-8 and windows-1250 declarations are recognised; any other first line makes
        // loading end with an exception.
        throw new Exception("V souboru s XML daty, se nepodařilo zjistit kódování dokumentu.");
      }
    }

    #endregion
  }
}
