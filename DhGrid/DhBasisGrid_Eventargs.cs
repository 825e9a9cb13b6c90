using System;

using SourceGrid3;


namespace DhGrid
{
  public partial class DhBasisGrid
  {
    /// <summary>
    /// Event voor selectie veranderend
    /// </summary>
    /// <param name="sender">DhBasisgrid als bron</param>
    /// <param name="Args">Argumenten van de selectie</param>
    public delegate void SelectieVeranderendDelegate(Object sender, GridSelectieCancelArgs Args);

    /// <summary>
    /// Event voor selectie veranderd
    /// </summary>
    /// <param name="sender">DhBasisgrid als bron</param>
    /// <param name="Args">Argumenten van de selectie</param>
    public delegate void SelectieVeranderdDelegate(Object sender, GridSelectieArgs Args);

    /// <summary>
    /// Event voor waarde validerend
    /// </summary>
    /// <param name="sender">DhBasisgrid als bron</param>
    /// <param name="Args">Argumenten van de validatie</param>
    public delegate void WaardeValiderendDelegate(Object sender, GridValidatieCancelArgs Args);

    /// <summary>
    /// Event voor waarde gevalideerd
    /// </summary>
    /// <param name="sender">DhBasisgrid als bron</param>
    /// <param name="Args">Argumenten van de validatie</param>
    public delegate void WaardeGevalideerdDelegate(Object sender, GridValidatieArgs Args);

    /// <summary>
    /// Event voor waardewijziging gestart
    /// </summary>
    /// <param name="sender">DhBasisgrid als bron</param>
    /// <param name="Args">Positie van de cel</param>
    public delegate void WaardewijzigingGestartDelegate(Object sender, GridVeranderingArgs Args);

    /// <summary>
    /// Event voor waarde veranderd
    /// </summary>
    /// <param name="sender">DhBasisgrid als bron</param>
    /// <param name="Args">Positie van de cel</param>
    public delegate void WaardeVeranderdDelegate(Object sender, GridVeranderingArgs Args);

    /// <summary>
    /// Event voor waardewijziging beeindigd
    /// </summary>
    /// <param name="sender">DhBasisgrid als bron</param>
    /// <param name="Args">Positie van de cel</param>
    public delegate void WaardewijzigingBeeindigdDelegate(Object sender, GridVeranderingArgs Args);

    /// <summary>
    /// Event voor actieve cel veranderd
    /// </summary>
    /// <param name="sender">DhBasisgrid als bron</param>
    /// <param name="Args">Argumenten van de activatie</param>
    public delegate void ActieveCelVeranderdDelegate(Object sender, GridActivatieArgs Args);

    /// <summary>
    /// Event voor drag gestart
    /// </summary>
    /// <param name="sender">DhBasisgrid als bron</param>
    /// <param name="Args">Argumenten van de selectie</param>
    public delegate void DragGestartDelegate(Object sender, GridSelectieArgs Args);
  }
}
