using System;
using DorviNo;

namespace DhDbData.Info
{
  /// <summary>
  /// Object dat gebruikt wordt voor het terugkoppelen van informatie.
  /// </summary>
  public class DhDbInfoAlgObject : DhDbOpleverInfo
  {
    /// <summary>
    /// Record met opgevraagde informatie
    /// </summary>
    public DhDbAlgObject Record;
  }
}
