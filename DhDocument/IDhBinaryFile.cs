using System;
using System.IO;

namespace DhDocument
{
  //------------------------------------------------------------------------------------------
  /// <summary>
  /// Interface voor schrijven en lezen van Binair formaat.
  /// </summary>
  //------------------------------------------------------------------------------------------
  [System.Runtime.InteropServices.Guid("48A1A625-7C2E-487C-B248-748837899585")]
  public interface IDhBinaryFile
  {
    //---------------------------------------------------------------------------------------------
    /// <summary>
    /// Schrijft de binaire data.
    /// </summary>
    void Write(BinaryWriter Writer);

    //---------------------------------------------------------------------------------------------
    /// <summary>
    /// Leest de binaire data.
    /// </summary>
    void Read(BinaryReader Reader);
  }
}
