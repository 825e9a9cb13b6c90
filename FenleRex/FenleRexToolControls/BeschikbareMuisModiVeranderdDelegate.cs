/*
 * Declares the handler signature that receives a sender and a read-only collection of MuisModi
 * values.
 */
using System;
using System.Collections.ObjectModel;


namespace FenleRexToolControls
{
  public delegate void BeschikbareMuisModiVeranderdDelegate(Object sender, ReadOnlyCollection<MuisModi> BeschikbareMuisModi);
} // End of namespace FenleRexToolControls
