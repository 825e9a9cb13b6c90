/*
 * Result contract with a read-write success flag, a message text, an associated object and that
 * object's Guid, under a fixed COM interface Guid.
 */
using System;
using System.Runtime.InteropServices;

namespace IDhBasis
  {
  /// <summary>
  /// Summary description for IDhResultaat.cs.
  /// </summary>
  /// 
  [Guid("6745A5B7-56AD-4AF4-AAF7-7CF8970177B8")]
  public interface IDhResultaat
    {
    bool Resultaat
      {
      get;
      set;
      }
    string Melding
      {
      get;
      set;
      }
    object Object
      {
      get;
      set;
      }
    Guid ObjectId
      {
      get;
      set;
      }
    }
}
