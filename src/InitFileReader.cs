/*
 * Reads one section of an INI file through the Win32 GetPrivateProfileSection call and returns its
 * entries as a key-to-value dictionary.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace WelreNex.Government.Sender
{
  /// <summary>
  /// Класс для чтения файлов типа *.INI
  /// </summary>
  internal class InitFileReader
  {
    #region Construction

    public InitFileReader(string fileName)
    {
      m_fileName = fileName;
    }

    #endregion

    #region External methods

    [DllImport("KERNEL32.DLL", CharSet = CharSet.Unicode, EntryPoint = "GetPrivateProfileSectionW", ExactSpelling = true, SetLastError = true)]
    static extern int GetPrivateProfileSection(string lpAppName, string lpReturnedString, int nSize, string lpFileName);

    #endregion

    public Dictionary<string, string> GetKeyValuesPair(string section)
    {
      List<string> sourceStrings = GetKeyValues(section);

      Dictionary<string, string> sectionValues = new Dictionary<string, string>();
      if (sourceStrings == null || !sourceStrings.Any())
        return sectionValues;

      foreach (string keyValueString in sourceStrings)
      {
        if (string.IsNullOrEmpty(keyValueString))
          continue;

        // Splitting at the first '=' only keeps any later '=' characters in the value, so
        // "Note=a=b" gives key "Note" and value "a=b". Add throws on a repeated key.
        string[] keyValue = keyValueString.Split(new[] { '=' }, 2);
        sectionValues.Add(keyValue[0], keyValue[1]);
      }

      return sectionValues;
    }

    #region Private methods
    
    private List<string> GetKeyValues(string section)
    {
      string buffer = new String(' ', 65535);

      GetPrivateProfileSection(section, buffer, 65536, m_fileName);
      // The API writes entries separated by '\0' and ends them with a double '\0'. Splitting
      // leaves an empty piece after the last entry plus the unused, space-filled tail of the
      // buffer, and these last two pieces are dropped.
      List<string> strBuffer = new List<string>(buffer.Split('\0'));
      strBuffer.RemoveRange(strBuffer.Count - 2, 2);

      return strBuffer;
    }
    #endregion

    #region Private fields

    private readonly string m_fileName;
    #endregion
  }
}
