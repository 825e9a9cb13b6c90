using System;


namespace FenleRexToolControls
{
  /// <summary>
  /// Passes the newly chosen mouse mode along with the sender.
  /// </summary>
  public delegate void MuisModusVeranderdDelegate(Object sender, MuisModi NieuweMuisModus);
} // End of namespace FenleRexToolControls
