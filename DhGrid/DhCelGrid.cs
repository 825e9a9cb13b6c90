using System;

namespace DhGrid
{
  /// <summary>
  ///   grid waarmee een cel-georienteerd grid kan worden aangemaakt
  ///   */
  /// </summary>
  public class DhCelGrid : DhBasisGrid
  {
    #region Members

    private System.ComponentModel.Container components;

    #endregion

    #region CTor

    /// <summary>
    ///   standaard ctor
    ///   */
    /// </summary>
    public DhCelGrid()
    {
      // This call is required by the Windows.Forms Designer.
      InitializeComponent();
    }

    #endregion

    #region IDisposable interface

    /// <summary>
    ///   Clean up any resources being used.
    ///   */
    /// </summary>
    protected override void Dispose( bool disposing )
    {
      if( disposing && (components != null) )
      {
        components.Dispose();
      }
      base.Dispose( disposing );
    }

    #endregion
        
    private void InitializeComponent()
    {
      this.SuspendLayout();
      this.ResumeLayout( false );
    }

    /// <summary>
    ///   geeft de celsoort van een cel
    ///   */
    /// </summary>
    protected override CelSoorten GeefCelSoort( int Rij, int Kolom )
    {
      // rij- en kolomnummer moeten binnen het aantal rijen en kolommen liggen
      if( Rij < 0 || Rij >= AantalRijen )
        return CelSoorten.Buiten;
      if( Kolom < 0 || Kolom >= AantalKolommen )
        return CelSoorten.Buiten;

      // stap 1: heb ik data?
      DhBasisGrid.Data data = (DhBasisGrid.Data) GeefTag( Rij, Kolom );
      // A cell inside the grid that has no data tag yet counts as Onbepaald, unlike a position
      // outside the grid, which is Buiten.
      if( data == null )
        return CelSoorten.Onbepaald;

      // stap 2: retourneren celsoort
      return data.CelSoort;
    }


    /// <summary>
    ///   neemt een cel op in het grid;
    ///   retourneert true indien gelukt
    ///   bij deze implementatie worden ontbrekende rijen en kolommen automatisch toegevoegd
    ///   */
    /// </summary>
    public bool AddCel( int Rij, int Kolom, CelSoorten CelSoort, 
      bool Wijzigbaar )
    {
      // stap 1: rij- en kolomnummers controleren
      if( Rij < 0 )
        return false;
      // Negative indices are rejected before any growth, so a failed call never leaves the grid
      // enlarged.
      if( Kolom < 0 )
        return false;

      // stap 2: grid uitbreiden tot het juiste rij- en kolomaantal indien dat nodig is
      if( Rij >= AantalRijen )
      {
        // Rows are appended until the grid has Rij + 1 rows; for 3 rows and Rij 5 this adds 5 + 1
        // - 3 = 3 rows, so index 5 becomes the last valid row.
        int Toevoegen = Rij + 1 - AantalRijen;
        for( int Teller = 0; Teller < Toevoegen; Teller++ )
          AddRij( null );
      }
      if( Kolom >= AantalKolommen )
      {
        // Same growth for columns: for 2 columns and Kolom 4 this adds 4 + 1 - 2 = 3 columns
        // before the cell is placed.
        int Toevoegen = Kolom + 1 - AantalKolommen;
        for( int Teller = 0; Teller < Toevoegen; Teller++ )
          AddKolom( null );
      }

      // stap 3: nu mag in de geaccepteerde cel gevuld worden
      return base.AddCel( Rij, Kolom, CelSoort, Wijzigbaar );
    }

    /// <summary>
    ///   geeft de data object van een cel
    ///   */
    /// </summary>
    public DhBasisGrid.IData HaalData( int Rij, int Kolom )
    {
      if( Rij < 0 || Rij >= AantalRijen )
        return null;
      if( Kolom < 0 || Kolom >= AantalKolommen )
        return null;

      // Returns null both for positions outside the grid and for cells that have never been
      // filled.
      return (DhBasisGrid.IData) GeefTag( Rij, Kolom );
    }

    /// <summary>
    ///   geeft aan of een cel wijzigbaar is
    ///   */
    /// </summary>
    protected bool IsWijzigbaar( int Rij, int Kolom )
    {
      // stap 1: rij en kolomnummers moeten hbinnen het bereik liggen
      if( Rij < 0 || Rij >= AantalRijen )
        return false;
      if( Kolom < 0 || Kolom >= AantalKolommen )
        return false;

      // stap 2: nu de data controleren
      DhBasisGrid.IData data = (DhBasisGrid.IData) GeefTag( Rij, Kolom );
      // A cell without data is treated as not editable.
      if( data == null )
        return false;
      return data.Wijzigbaar;
    }
  }
}
