#region AldeRenDoc
//////////////////////////////////////////////////////////////////////PUBLIC
/// <summary>
/// <para>Klasse voor het parsen van een binary file</para>
/// </summary>
#endregion
namespace DorviNo
{
  /// <summary>
  /// The constructor turns each marker into a byte pattern. With ParseOokOpLengteVeld, "abc"
  /// becomes the bytes 3,'a','b','c', so a marker is only found when its length byte comes right
  /// before it.
  /// </summary>
  public class AldeRenBinFileParser
  {
    /// <summary>
    /// The marker texts in constructor order; an index returned by Add maps back to one of these
    /// through ZoekString.
    /// </summary>
    private string[] ZoekStrings;
    private byte[][] ZoekBytes;
    /// <summary>
    /// For each marker, the number of leading pattern bytes that the latest input has matched. A
    /// full match resets all of them, so after Add returns each value is below its pattern length.
    /// </summary>
    private byte[] ZoekPointers;

    public AldeRenBinFileParser(bool ParseOokOpLengteVeld, params string[] ZoekStrings)
    {
      DhDbLog.LogAssert(ZoekStrings.Length > 0, "COMTOLBFP_CTR_NPAR");
      this.ZoekStrings = ZoekStrings;
      int Length;
      if (ParseOokOpLengteVeld)
      {
        Length = 1;
      }
      else
      {
        Length = 0;
      }
      ZoekBytes = new byte[ZoekStrings.Length][];
      ZoekPointers = new byte[ZoekStrings.Length];
      for (int i = 0; i<ZoekStrings.Length; i++)
      {
        DhDbLog.LogAssert(ZoekStrings[i] != null, "COMTOLBFP_CTR_NULLSTR");
        DhDbLog.LogAssert(ZoekStrings[i].Length > 0, "COMTOLBFP_CTR_STRLEN0");
        ZoekPointers[i] = 0;
        ZoekBytes[i] = new byte[Length + ZoekStrings[i].Length];
        if (ParseOokOpLengteVeld)
        {
          DhDbLog.LogAssert(ZoekStrings[i].Length <= 127, "COMTOLBFP_CTR_STRLENX");
          ZoekBytes[i][0] = (byte)(ZoekStrings[i].Length);
        }
        char[] BaseArray = ZoekStrings[i].ToCharArray();
        for (int j = 0; j<BaseArray.Length; j++)
        {
          char Letter = BaseArray[j];
          // Characters below 127 are stored as a single byte with the same value, so patterns
          // match ASCII bytes in the input.
          DhDbLog.LogAssert(Letter < 127, "COMTOLBFP_CTR_GEKCHAR");
          ZoekBytes[i][j + Length] = (byte)Letter;
        }
      }
    }
    public void Reset()
    {
      for (int i = 0; i<ZoekStrings.Length; i++)
      {
        ZoekPointers[i] = 0;
      }
    }
    /// <summary>
    /// Feeds one input byte to every marker's matcher. Returns the index of the first marker, in
    /// constructor order, that this byte completes, or -1. A match resets every pointer and returns
    /// at once, so markers after it do not see this byte and partial matches in other markers are
    /// lost.
    /// </summary>
    public int Add(byte CurByte)
    {
      for (int i = 0; i<ZoekStrings.Length; i++)
      {
        if (ZoekBytes[i][ZoekPointers[i]] == CurByte)
        {
          ZoekPointers[i]++;
          if (ZoekPointers[i] == ZoekBytes[i].Length)
          {
            Reset();
            return i;
          }
        }
        else
        {
          ZoekPointers[i] = Terugval(i, CurByte);
        }
      }
      return -1;
    }
    /// <summary>
    /// Returns the length of the longest marker prefix that ends with the current byte after a mismatch.
    /// </summary>
    private byte Terugval(int i, byte CurByte)
    {
      int p = ZoekPointers[i];
      // Tries the longest candidate first. Example for marker "aab" after matching "aa" and then
      // reading 'a': k=2 checks pattern[1]=='a' and pattern[0]==pattern[1], so the pointer stays
      // at 2.
      for (int k = p; k > 0; k--)
      {
        bool Past = ZoekBytes[i][k - 1] == CurByte;
        for (int j = 0; Past && j < k - 1; j++)
        {
          Past = ZoekBytes[i][p - k + 1 + j] == ZoekBytes[i][j];
        }
        if (Past)
        {
          return (byte)k;
        }
      }
      return 0;
    }
    public string ZoekString(int IndexNr)
    {
      DhDbLog.LogAssert(IndexNr >= 0, "COMTOLBFP_ZKSTR_INDXNR1");
      DhDbLog.LogAssert(IndexNr < ZoekStrings.Length, "COMTOLBFP_ZKSTR_INDXNR2");
      return ZoekStrings[IndexNr];
    }
  }
}
