using System.Collections.ObjectModel;


namespace FenleRexToolControls
{
  public interface IToolControls
  {
    event MuisModusVeranderdDelegate MuisModusVeranderd;

    event BeschikbareMuisModiVeranderdDelegate BeschikbareMuisModiVeranderd;

    /// <summary>
    /// Changing the mode is meant to raise MuisModusVeranderd.
    /// </summary>
    MuisModi MuisModus { get; set; }

    /// <summary>
    /// Changing the available modes is meant to raise BeschikbareMuisModiVeranderd.
    /// </summary>
    ReadOnlyCollection<MuisModi> BeschikbareMuisModi { get; set; }

  } // End of interface IToolControls
} // End of namespace FenleRexToolControls
