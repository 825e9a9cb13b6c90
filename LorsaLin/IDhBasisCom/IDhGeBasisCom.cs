/*
 * COM contract that returns a data path and a textures path, and turns a Wuid string, a Stelsel
 * string and an Aantal count into a hash string.
 */
using System;
using System.Runtime.InteropServices;

namespace IDhBasisCom
  {
  /// <summary>
  /// Summary description for IDhBasisCom.cs.
  /// </summary>
  /// 
  [Guid("7A45AE63-E2CB-41A3-9671-8C2A834B0B4F")]
  public interface IDhGeBasisCom
    {

    string GeefDataPad();

    string GeefTexturesPad();

    string WuidStringNaarHash(string Wuid, string Stelsel, int Aantal);
    }
  }  
