/*
 * Contract for an indexable list of Guid values, identified for COM by its fixed Guid. It offers a
 * count, indexed and last-entry access, lookup by value, adding, inserting, clearing, and removal
 * by value, by position or of the last entry.
 */
using System;
using System.Runtime.InteropServices;

namespace IDhBasis
  {
  /// <summary>
  /// Summary description for GuidLijst.
  /// </summary>
  /// 
  [Guid("5D085B98-E251-40E3-9058-FC042916A606")]
  public interface IDhBasisGuidLijst
    {
    int Count
      {
      get;
      }
    Guid this[int Index]
      {
      get;
      set;
      }
    Guid Last
      {
      get;
      set;
      }

    bool Contains(Guid Id);
    int IndexOf (Guid Id);
    int Add (Guid Id);
    void Insert (int Index,Guid Id);
    void Clear();
    void Remove (Guid Id);
    void RemoveAt (int Index);
    void RemoveLast();
    }
}
