using System;
using System.ComponentModel;
using System.Collections;
using System.Collections.Generic;

namespace DhGrid
{
  public class DhKolomGrid : DhVeldRecordGrid
  {
    #region Members

    /// <summary>
    ///   standaard verplichte membervariabele
    ///   */
    /// </summary>
    private System.ComponentModel.Container components;

    /// <summary>
    ///   geeft het aantal velden in het grid
    ///   in de datastructuur
    ///   */
    /// </summary>
    [Browsable( false )]
    public override int AantalVelden
    {
      get
      {
        // Every row is a field; row index and field index are the same number.
        return AantalRijen;
      }
    }

    /// <summary>
    ///   geeft het aantal records in het grid
    ///   in de datastructuur
    ///   */
    /// </summary>
    [Browsable( false )]
    public override int AantalRecords
    {
      get
      {
        // Column 0 holds the field titles, so records occupy the columns after it; a grid with
        // only the title column has 0 records.
        return AantalKolommen - 1;
      }
    }

    /// <summary>
    ///   fixeert eerste kolom tijdens scrollen
    ///   */
    /// </summary>
    [Category( "Extra" )]
    [DefaultValue( true )]
    public bool TitelFixeren
    {
      get { return mTitelFixeren; }
      set
      {
        mTitelFixeren = value;
        // One fixed column keeps the title column visible while scrolling horizontally.
        if( mTitelFixeren )
          GefixeerdeKolommen = 1;
        else
          GefixeerdeKolommen = 0;
      }
    }
    private bool mTitelFixeren = true;

    #endregion

    #region CTor

    /// <summary>
    ///   standaard ctor
    ///   */
    /// </summary>
    public DhKolomGrid()
      : base( false )
    {
      // This call is required by the Windows.Forms Designer.
      InitializeComponent();
      // The title column is created first so that record columns always start at index 1, which
      // the record/column conversions rely on.
      InsertKolom( 0, null );
      TitelFixeren = true;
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
      // rij en kolomnummer moeten binnen het bereik liggen
      CelSoorten Resultaat = GeefCelSoort( Rij );
      if( Resultaat == CelSoorten.Variabel )
      {
        // stap 1: kolomnummer controleren
        if( Kolom < 0 || Kolom >= AantalKolommen )
          return CelSoorten.Buiten;
          
        // stap 2: heb ik data?
        DhBasisGrid.Data data = (DhBasisGrid.Data) GeefTag( Rij, Kolom );
        if( data == null )
          return CelSoorten.Onbepaald;

        // stap 3: retourneren celsoort
        return data.CelSoort;
      }
      return Resultaat;
    }

    /// <summary>
    ///   geeft de celsoort van een rij
    ///   */
    /// </summary>
    public override CelSoorten GeefCelSoort( int Rij )
    {
      // rijnummer moet binnen het bereik liggen
      if( Rij < 0 || Rij >= AantalRijen )
        return CelSoorten.Buiten;

      // als er geen kolommen zijn dan kan hier niets op gevonden worden
      if( AantalKolommen == 0 )
        return CelSoorten.Onbepaald;

      // haal de rijtag op
      DhBasisGrid.VeldInfo VeldInfo = (DhBasisGrid.VeldInfo) GeefRijTag( Rij );
      // in de basisgrid wordt de rijtag geminitialiseerd;
      // bij deze grid zal dat bij de veldinfo ook wel aanwezig moeten zijn
      // daarom echt heel nadrukkelijk controleren
      if( VeldInfo == null )
        return CelSoorten.Onbepaald;

      return VeldInfo.CelSoort;
    }

    /// <summary>
    ///   past een kolomindex om naar een recordindex;
    ///   retourneert -1 indien de kolom ongeldig is
    ///   */
    /// </summary>
    public int VanKolomNaarRecordIndex( int Kolom )
    {
      if( Kolom < 0 )
        return -1;
      if( Kolom >= AantalKolommen )
        return -1;

      // Column 0 (the title column) maps to record -1, the same value returned for an invalid
      // column.
      return Kolom - 1;
    }

    /// <summary>
    ///   past een valide recordindex om naar een kolomindex
    ///   retourneert -1 indien ongeldige waarde
    ///   */
    /// </summary>
    public int VanRecordIndexNaarKolom( int RecordIndex )
    {
      // recordindex moet binnen een bepaald bereik liggen
      if( RecordIndex < 0 || RecordIndex >= AantalRecords )
        return -1;

      // Column 1 holds record 0, so record 4 maps to column 5.
      return RecordIndex + 1;
    }

    /// <summary>
    ///   past een rijindex om naar een veldindex
    ///   retourneert -1 indien de rij ongeldig is
    ///   */
    /// </summary>
    public int VanRijNaarVeldIndex( int Rij )
    {
      if( Rij < 0 )
        return -1;
      if( Rij >= AantalRijen )
        return -1;

      return Rij;
    }

    /// <summary>
    ///   past een valide veldindex om naar een rijindex
    ///   retourneert -1 indien ongeldige waarde
    ///   */
    /// </summary>
    public int VanVeldIndexNaarRij( int VeldIndex )
    {
      // veldindex moet binnen een bepaald bereik liggen
      if( VeldIndex < 0 || VeldIndex >= AantalVelden )
        return -1;

      return VeldIndex;
    }

    /// <summary>
    ///   past een kolomindex om naar een recordindex;,
    ///   rijindex naar een veldindex;
    ///   retourneert -1 indien de kolom of rij ongeldig is
    ///   */
    /// </summary>
    public override void VanRijKolomIndicesNaarRecordVeldIndices( int Rij, 
      int Kolom, out int RecordIndex, out int VeldIndex )
    {
      RecordIndex = VanKolomNaarRecordIndex( Kolom );
      VeldIndex = VanRijNaarVeldIndex( Rij );
    }

    /// <summary>
    ///   past een valide recordindex om naar een kolomindex
    ///   veldint om naar een rijindex
    ///   retourneert -1 indien ongeldige waarde
    ///   */
    /// </summary>
    public override void VanRecordVeldIndicesNaarRijKolomIndices( int RecordIndex, 
      int VeldIndex, out int Rij, out int Kolom )
    {
      Rij = VanVeldIndexNaarRij( VeldIndex );
      Kolom = VanRecordIndexNaarKolom( RecordIndex );
    }

	  /// <summary>
    ///   neemt een veld op in het grid
    ///   */
	  /// </summary>
    public override int InsertVeld( int VeldIndex, string Titel, CelSoorten CelSoort, 
      bool Wijzigbaar, object VeldTag )
    {
      // stap 1: de celsoort moet geldig zijn
      if( CelSoort <= CelSoorten.Onbepaald )
        return -1;

      // stap 2: als celsoort variabel dan grid opschonen
      if( CelSoort == CelSoorten.Variabel )
        Clear();

      // stap 3: toevoegen
      bool Sorteerbaar = false;
      bool Afbeelding = false;
      IComparer Vergelijker = null;

      // toevoegen van de titelrij met een nieuwe kolom
      VeldIndex = InsertRij( VeldIndex, new DhBasisGrid.VeldInfo( CelSoort, Wijzigbaar, 
        Sorteerbaar, VeldTag ) );

      // toevoegen van de titelcel
      AddTitelCel( VeldIndex, 0, Titel, Sorteerbaar, Afbeelding, Vergelijker, true );

      // als de celsoort niet variabel is dan moeten de aantal cellen voorgevuld worden
      if( CelSoort != CelSoorten.Variabel )
      {
        // Existing records get a cell of this field's kind in the new row; column 0 is skipped
        // because it holds the title cell.
        for( int Teller = 1; Teller < AantalKolommen; Teller++ )
          AddCel( VeldIndex, Teller, CelSoort, Wijzigbaar );
      }

      return VeldIndex;
    }
    /// <summary>
    /// The Sorteerbaar argument is ignored; fields in this grid are always created as not sortable.
    /// </summary>
    public override int InsertVeld( int VeldIndex, string Titel, CelSoorten CelSoort, 
      bool Wijzigbaar, bool Sorteerbaar, object VeldTag )
    {
      // velden in dit grid zijn nooit sorteerbaar
      return InsertVeld( VeldIndex, Titel, CelSoort, Wijzigbaar, VeldTag );
    }

	  /// <summary>
    ///   verwijdert een enkel veld
    ///   */
	  /// </summary>
    public override void RemoveVeld( int VeldIndex )
    {
      RemoveRij( VeldIndex );
    }

	  /// <summary>
    ///   verwijdert meerdere velden
    ///   */
	  /// </summary>
    public override void RemoveVelden( int StartVeldIndex, int Aantal )
    {
      RemoveRijen( StartVeldIndex, Aantal );
    }

	  /// <summary>
    ///   neemt een enkel record op in het grid
    ///   alle celsoorten van alle typen op dan posities moeten overeen komen met de velden
    ///   als alle controles uitgevoerd zijn, retourneert de recordindex
    ///   */
	  /// </summary>
    protected override int InsertRecord( int RecordIndex, object RecordTag, 
      List<CelSoorten> AlleCelSoortenVanCellen )
    {
      // stap 1: controle nodig of alle celsoorten op de goede plek staan in de lijst
      int AantalRijen = AantalVelden;
      // The list must give a cell kind for every field; a longer list is accepted and its extra
      // entries are ignored.
      if( AlleCelSoortenVanCellen.Count < AantalRijen )
        return -1;

      // stap 2: voeg het record in het grid in op recordindex
      int Kolom = InsertKolom( RecordIndex + 1, RecordTag );
      if( Kolom < 0 )
        return Kolom;
      
      // vanuit de recordindex een geldige gridkolom maken
      RecordIndex = Kolom - 1;

      // stap 3: cellen toevoegen aan de hand van de aantal rijen met celsoorten
      for( int Teller = 0; Teller < AantalRijen; Teller++ )
      {
        CelSoorten CelSoort = AlleCelSoortenVanCellen[ Teller ];
        // Returning here first removes the inserted column together with the cells added so far.
        if( CelSoort <= CelSoorten.Onbepaald )
        {
          RemoveKolom( Kolom );
          return -1;
        }
        if( CelSoort == CelSoorten.Variabel )
        {
          RemoveKolom( Kolom );
          return -1;
        }

        CelSoorten VeldCelSoort = GeefCelSoort( Teller );
        bool VeldVariabel = (VeldCelSoort == CelSoorten.Variabel);
        // A cell kind must match its field's kind unless that field is Variabel, in which case any
        // fixed kind is allowed per cell.
        if( VeldCelSoort != CelSoort )
        {
          if( ! VeldVariabel )
          {
            RemoveKolom( Kolom );
            return -1;
          }
        }

        AddCel( Teller, Kolom, CelSoort, IsWijzigbaar( Teller ) );
      }

      return RecordIndex;
    }

	  /// <summary>
    ///   verwijdert een enkel record
    ///   */
	  /// </summary>
    public override void RemoveRecord( int RecordIndex )
    {
      // The record column is one to the right of the record index because of the title column.
      RemoveKolom( RecordIndex + 1 );
    }

	  /// <summary>
    ///   verwijdert meerdere records
    ///   */
	  /// </summary>
    public override void RemoveRecords( int StartRecordIndex, int Aantal )
    {
      RemoveKolommen( StartRecordIndex + 1, Aantal );
    }

    /// <summary>
    ///   geef aan welke user data er gekoppeld moet worden aan een veld
    ///   */
    /// </summary>
    public override void ZetVeldTag( int VeldIndex, object VeldTag )
    {
      // Field tags live in the VeldInfo stored as the row tag, not directly as the row tag, so the
      // row tag itself must not be replaced.
      VeldInfo VeldInfo = (VeldInfo) GeefRijTag( VeldIndex );
      if( VeldInfo == null )
        throw new Exception( "Fout bij het opvragen van de rijtag in rij " + VeldIndex.ToString() );

      VeldInfo.Tag = VeldTag;
    }

    public override object GeefVeldTag( int VeldIndex )
    {
      VeldInfo VeldInfo = (VeldInfo) GeefRijTag( VeldIndex );
      if( VeldInfo == null )
        throw new Exception( "Fout bij het opvragen van de rijtag in rij " + VeldIndex.ToString() );

      return VeldInfo.Tag;
    }

    /// <summary>
    ///   geeft aan welke user data er gekoppeld moet worden aan een record
    ///   */
    /// </summary>
    public override void ZetRecordTag( int RecordIndex, object RecordTag )
    {
      // Record tags are stored directly as the column tag, offset by one for the title column.
      bool Ok = ZetKolomTag( RecordIndex + 1, RecordTag );
      if( ! Ok )
        throw new Exception( "Fout bij het invullen van de kolomtag in kolom " + (RecordIndex + 1).ToString() );
    }

    public override object GeefRecordTag( int RecordIndex )
    {
      return GeefKolomTag( RecordIndex + 1 );
    }

    /// <summary>
    ///   geeft aan of een veld wijzigbaar is;
    ///   */
    /// </summary>
    public override bool IsWijzigbaar( int VeldIndex )
    {
      // veldindex moet geldig zijn
      if( VeldIndex < 0 || VeldIndex >= AantalVelden )
        return false;
      // With no rows there can be no VeldInfo to read.
      if( AantalRijen == 0 )
        return false;
      
      // haal de rijtag op
      DhBasisGrid.VeldInfo VeldInfo = (DhBasisGrid.VeldInfo) GeefRijTag( VeldIndex );
      // in de basisgrid wordt de rijtag geminitialiseerd;
      // bij deze subklasse heb ik dat veranderd in de veldinfo
      // daarom echt heel nadrukkelijk controleren
      if( VeldInfo == null )
        return false;
      return VeldInfo.Wijzigbaar;
    }

    /// <summary>
    ///   verwijdert alle records;
    ///   */
    /// </summary>
    public void Clear()
    {
      // als er meer dan 1 kolom is alle kolommen na de titelkolom verwijderen
      if( AantalKolommen > 1 )
        RemoveKolommen( 1, AantalKolommen - 1 );
    }

    /// <summary>
    ///   verwisselt de inhoud van twee velden
    ///   */
    /// </summary>
    public void VerwisselVelden( int VeldIndexEen, int VeldIndexTwee )
    {
      // stap 1: controle op de geldigheid van de veldindex
      if( VeldIndexEen < 0 || VeldIndexEen >= AantalVelden )
        return;
      if( VeldIndexTwee < 0 || VeldIndexTwee >= AantalVelden )
        return;

      // stap 2: als de selectie niet op kolom-niveau staat dan eerst deselecteren
      if( SelectieModus != SelectieModi.Kolom )
        Deselecteer( false );

      // stap 3: uitvoeren van de verwisseling
      VerwisselRijen( VeldIndexEen, VeldIndexTwee );
    }
  }
}
