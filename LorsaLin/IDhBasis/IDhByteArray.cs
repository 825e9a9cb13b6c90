/*
 * Contract with the same shape as the Guid list but over byte values: count, indexed and
 * last-entry access, lookup, add, insert, clear, and removal by value, by position or of the last
 * entry.
 */
using System;
using System.Runtime.InteropServices;

namespace IDhBasis
  {
  /// <summary>
  /// Summary description for IDhByteArray.cs.
  /// </summary>
  /// 
  [Guid("C0B4F204-26FB-48F9-BE13-DC22E0B74A5B")]
  public interface IDhByteArray
    {
    int Count
      {
      get;
      }
    byte this[int Index]
      {
      get;
      set;
      }
    byte Last
      {
      get;
      set;
      }
    bool Contains(byte Id);
    int IndexOf (byte Id);
    int Add (byte Id);
    void Insert (int Index,byte Id);
    void Clear();
    void Remove (byte Id);
    void RemoveAt (int Index);
    void RemoveLast();
    }
  }
