/*
 * Holds one output file's path and either text or byte content, and writes that content to the
 * path on Save.
 */
using System.IO;
using System.Text;

namespace WelreNex.Government.Sender
{
  /// <summary>
  /// Класс описывает выходной файл
  /// </summary>
  internal class OutputFileInfo
  {
    #region Construction

    public OutputFileInfo(string fileName, string content)
    {
      FileName = fileName;
      StringContent = content;
      ByteContent = null;
    }

    public OutputFileInfo(string fileName, byte[] content)
    {
      FileName = fileName;
      ByteContent = content;
      StringContent = null;
    }

    #endregion

    #region Properties

    private string FileName { get; }

    private string StringContent { get; }

    private byte[] ByteContent { get; }

    /// <summary>
    /// The choice of constructor sets the mode: a non-null byte array is written verbatim and
    /// Encoding is ignored.
    /// </summary>
    private bool IsByteContent => ByteContent != null;

    /// <summary>
    /// Text content is encoded with the code page in Const.LATIN2_CODEPAGE unless a caller assigns
    /// another encoding. The getter is private, so code outside can set the encoding but not read
    /// it.
    /// </summary>
    public Encoding Encoding { private get; set; } = Encoding.GetEncoding(Const.LATIN2_CODEPAGE);

    #endregion

    #region Public methods

    /// <summary>
    /// Сохранение выходного файла.
    /// </summary>
    public void Save()
    {
      if (IsByteContent)
      {
        File.WriteAllBytes(FileName, ByteContent);
      }
      else
      {
        File.WriteAllText(FileName, StringContent, Encoding);
      }
    }

    #endregion
  }
}
