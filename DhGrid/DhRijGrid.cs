using System;
using System.ComponentModel;
using System.Collections;
using System.Collections.Generic;

namespace DhGrid
{
  public class DhRijGrid : DhVeldRecordGrid
  {
    #region Members

    /// <summary>
    ///   standaard verplichte membervariabele
    ///   */
    /// </summary>
    private System.ComponentModel.Container components;

    /// <summary>
    ///   geeft het aantal velden in het grid
    ///   */
    /// </summary>
    [Browsable( false )]
    public override int AantalVelden
    {
      get
      {
        // Every column is a field; column index and field index are the same number.
        return AantalKolommen;
      }
    }

    /// <summary>
    ///   geeft het aantal records in het grid
    ///   */
    /// </summary>
    [Browsable( false )]
    public override int AantalRecords
    {
      get
      {
        // Row 0 holds the field titles, so a grid with only the title row has 0 records.
        return AantalRijen - 1;
      }
    }

    /// <summary>
    ///   fixeert eerste rij tijdens scrollen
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
        // One fixed row keeps the title row visible while scrolling vertically.
        if( mTitelFixeren )
          GefixeerdeRijen = 1;
        else
          GefixeerdeRijen = 0;
      }
    }
    private bool mTitelFixeren = true;

    #endregion

    #region CTor

    /// <summary>
    ///   standaard ctor
    ///   */
    /// </summary>
    public DhRijGrid()
      : base( true )
    {
      // This call is required by the Windows.Forms Designer.
      InitializeComponent();
      // The title row is created first so that record rows always start at index 1, which the
      // record/row conversions rely on.
      InsertRij( 0, null );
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
      CelSoorten Resultaat = GeefCelSoort( Kolom );
      if( Resultaat == CelSoorten.Variabel )
      {
        // stap 1: rijnummer controleren
        if( Rij < 0 || Rij >= AantalRijen )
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
    ///   geeft de celsoort van een kolom
    ///   */
    /// </summary>
    public override CelSoorten GeefCelSoort( int Kolom )
    {
      // kolomnummer moet binnen het bereik liggen
      if( Kolom < 0 || Kolom >= AantalVelden )
        return CelSoorten.Buiten;

      // als er geen rijen zijn dan kan hier niets op gevonden worden
      if( AantalRijen == 0 )
        return CelSoorten.Onbepaald;

      // haal de kolomtag op
      DhBasisGrid.VeldInfo VeldInfo = (DhBasisGrid.VeldInfo) GeefKolomTag( Kolom );
      // in de basisgrid wordt de kolomtag geminitialiseerd;
      // bij deze grid zal dat bij de veldinfo ook wel aanwezig moeten zijn
      // daarom echt heel nadrukkelijk controleren
      if( VeldInfo == null )
        return CelSoorten.Onbepaald;

      return VeldInfo.CelSoort;
    }

    /// <summary>
    ///   past een rijindex om naar een recordindex;
    ///   retourneert -1 indien de rij ongeldig is
    ///   */
    /// </summary>
    public int VanRijNaarRecordIndex( int Rij )
    {
      if( Rij < 0 )
        return -1;
      if( Rij >= AantalRijen )
        return -1;

      // Row 0 (the title row) maps to record -1, the same value returned for an invalid row.
      return Rij - 1;
    }

    /// <summary>
    ///   past een valide recordindex om naar een rijindex
    ///   retourneert -1 indien ongeldige waarde
    ///   */
    /// </summary>
    public int VanRecordIndexNaarRij( int RecordIndex )
    {
      // recordindex moet binnen een bepaald bereik liggen
      if( RecordIndex < 0 || RecordIndex >= AantalRecords )
        return -1;

      // Row 1 holds record 0, so record 4 maps to row 5.
      return RecordIndex + 1;
    }

    /// <summary>
    ///   past een kolomindex om naar een veldindex
    ///   retourneert -1 indien de kolom ongeldig is
    ///   */
    /// </summary>
    public int VanKolomNaarVeldIndex( int Kolom )
    {
      if( Kolom < 0 )
        return -1;
      if( Kolom >= AantalKolommen )
        return -1;

      return Kolom;
    }

    /// <summary>
    ///   past een valide veldindex om naar een kolomindex
    ///   retourneert -1 indien ongeldige waarde
    ///   */
    /// </summary>
    public int VanVeldIndexNaarKolom( int VeldIndex )
    {
      // veldindex moet binnen een bepaald bereik liggen
      if( VeldIndex < 0 || VeldIndex >= AantalVelden )
        return -1;

      return VeldIndex;
    }

    /// <summary>
    ///   past een rijindex om naar een recordindex;,
    ///   kolomindex naar een veldindex;
    ///   retourneert -1 indien de rij of kolom ongeldig is
    ///   */
    /// </summary>
    public override void VanRijKolomIndicesNaarRecordVeldIndices( int Rij, 
      int Kolom, out int RecordIndex, out int VeldIndex )
    {
      RecordIndex = VanRijNaarRecordIndex( Rij );
      VeldIndex = VanKolomNaarVeldIndex( Kolom );
    }

    /// <summary>
    ///   past een valide recordindex om naar een rijindex
    ///   veldindex om naar een kolomindex
    ///   retourneert -1 indien ongeldige waarde
    ///   */
    /// </summary>
    public override void VanRecordVeldIndicesNaarRijKolomIndices( int RecordIndex, 
      int VeldIndex, out int Rij, out int Kolom )
    {
      Rij = VanRecordIndexNaarRij( RecordIndex );
      Kolom = VanVeldIndexNaarKolom( VeldIndex );
    }

	  /// <summary>
    ///   neemt een veld op in het grid
    ///   */
	  /// </summary>
    public override int InsertVeld( int VeldIndex, string Titel, CelSoorten CelSoort, 
      bool Wijzigbaar, object VeldTag )
    {
      // Fields are sortable by default unless their kind is Variabel, whose cells may hold
      // different kinds.
      bool Sorteerbaar = (CelSoort != CelSoorten.Variabel);

      return InsertVeld( VeldIndex, Titel, CelSoort, Wijzigbaar, Sorteerbaar, VeldTag );
    }
    public override int InsertVeld( int VeldIndex, string Titel, CelSoorten CelSoort, 
      bool Wijzigbaar, bool Sorteerbaar, object VeldTag )
    {
      // stap 1: de celsoort moet geldig zijn
      if( CelSoort <= CelSoorten.Onbepaald )
        return -1;

      // stap 2: als celsoort variabel dan grid opschonen
      if( CelSoort == CelSoorten.Variabel )
        Clear();

      // stap 3: toevoegen
      if( CelSoort == CelSoorten.Variabel )
        Sorteerbaar = false;

      // The image flag passed to the title cell is off only for check, tri-state check and image
      // fields.
      bool Afbeelding = (CelSoort != CelSoorten.Vink && 
                          CelSoort != CelSoorten.TriVink &&
                          CelSoort != CelSoorten.Afbeelding);
      IComparer Vergelijker = null;
      // Colour and image fields need their own comparer for sorting; the other kinds pass null.
      if( CelSoort == CelSoorten.Kleur )
        Vergelijker = new DhBasisGrid.KleurComparer();
      else if( CelSoort == CelSoorten.Afbeelding )
        Vergelijker = new DhBasisGrid.AfbeeldingComparer();

      // toevoegen van de kolom; dit moet eerst, anders ontstaat er eerst
      // een TitelCel met een te hoge Rij- en kolomindex en dat gaat uiteraard fout
      VeldIndex = InsertKolom( VeldIndex, new DhBasisGrid.VeldInfo( CelSoort, Wijzigbaar, 
        Sorteerbaar, VeldTag ) );

      // toevoegen van de titelcel met het klaarzetten van de sortingcomparer
      AddTitelCel( 0, VeldIndex, Titel, Sorteerbaar, Afbeelding, Vergelijker, true );

      // als de celsoort niet variabel is dan moeten de aantal cellen voorgevuld worden
      if( CelSoort != CelSoorten.Variabel )
      {
        // Existing records get a cell of this field's kind in the new column; row 0 is skipped
        // because it holds the title cell.
        for( int Teller = 1; Teller < AantalRijen; Teller++ )
          AddCel( Teller, VeldIndex, CelSoort, Wijzigbaar );
      }

      // geef de veldindex terug
      return VeldIndex;
    }

	  /// <summary>
    ///   verwijdert een enkel veld
    ///   */
	  /// </summary>
    public override void RemoveVeld( int VeldIndex )
    {
      RemoveKolom( VeldIndex );
    }

	  /// <summary>
    ///   verwijdert meerdere velden
    ///   */
	  /// </summary>
    public override void RemoveVelden( int StartVeldIndex, int Aantal )
    {
      RemoveKolommen( StartVeldIndex, Aantal );
    }


	  /// <summary>
    ///   neemt een enkel record op in het grid
    ///   alle celsoorten van alle typen op dan posities moeten overeen komen met de velden
    ///   als alle controles uitgevoerd zijn, retourneert de recordindex
    ///   */
	  /// </summary>
    protected override int InsertRecord( int RecordIndex, object RecordTag, List<CelSoorten> AlleCelSoortenVanCellen )
    {
      // stap 1: controle nodig of alle celsoorten op de goede plek staan in de lijst
      int AantalKolommen = AantalVelden;
      // The list must give a cell kind for every field; a longer list is accepted and its extra
      // entries are ignored.
      if( AlleCelSoortenVanCellen.Count < AantalKolommen )
        return -1;

      // stap 2: voeg het record in het grid in op recordindex
      int Rij = InsertRij( RecordIndex + 1, RecordTag );
      if( Rij < 0 )
        return Rij;
      
      // vanuit de gridrij een geldige recordindex maken
      RecordIndex = Rij - 1;

      // stap 3: cellen toevoegen aan de hand van de aantal kolommen met celsoorten
      for( int Teller = 0; Teller < AantalKolommen; Teller++ )
      {
        CelSoorten CelSoort = AlleCelSoortenVanCellen[ Teller ];
        // Returning here first removes the inserted row together with the cells added so far.
        if( CelSoort <= CelSoorten.Onbepaald )
        {
          RemoveRij( Rij );
          return -1;
        }
        if( CelSoort == CelSoorten.Variabel )
        {
          RemoveRij( Rij );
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
            RemoveRij( Rij );
            return -1;
          }
        }

        AddCel( Rij, Teller, CelSoort, IsWijzigbaar( Teller ) );
      }

      return RecordIndex;
    }

	  /// <summary>
    ///   verwijdert een enkel record
    ///   */
	  /// </summary>
    public override void RemoveRecord( int RecordIndex )
    {
      // The record row is one below the record index because of the title row.
      RemoveRij( RecordIndex + 1 );
    }

	  /// <summary>
    ///   verwijdert meerdere records
    ///   */
	  /// </summary>
    public override void RemoveRecords( int StartRecordIndex, int Aantal )
    {
      RemoveRijen( StartRecordIndex + 1, Aantal );
    }

    /// <summary>
    ///   geef aan welke user data er gekoppeld moet worden aan een veld
    ///   */
    /// </summary>
    public override void ZetVeldTag( int VeldIndex, object VeldTag )
    {
      // Field tags live in the VeldInfo stored as the column tag, so the column tag itself must
      // not be replaced.
      VeldInfo VeldInfo = (VeldInfo) GeefKolomTag( VeldIndex );
      if( VeldInfo == null )
        throw new Exception( "Fout bij het opvragen van de kolomtag in kolom " + VeldIndex.ToString() );

      VeldInfo.Tag = VeldTag;
    }
    public override object GeefVeldTag( int VeldIndex )
    {
      VeldInfo VeldInfo = (VeldInfo) GeefKolomTag( VeldIndex );
      if( VeldInfo == null )
        throw new Exception( "Fout bij het opvragen van de kolomtag in kolom " + VeldIndex.ToString() );

      return VeldInfo.Tag;
    }

    /// <summary>
    ///   geef aan welke user data er gekoppeld moet worden aan een record
    ///   */
    /// </summary>
    public override void ZetRecordTag( int RecordIndex, object RecordTag )
    {
      // Record tags are stored directly as the row tag, offset by one for the title row.
      bool Ok = ZetRijTag( RecordIndex + 1, RecordTag );
      if( ! Ok )
        throw new Exception( "Fout bij het invullen van de rijtag in rij " + (RecordIndex + 1).ToString() );
    }
    public override object GeefRecordTag( int RecordIndex )
    {
      return GeefRijTag( RecordIndex + 1 );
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
      if( AantalRijen == 0 )
        return false;
      
      // haal de kolomtag op
      DhBasisGrid.VeldInfo VeldInfo = (DhBasisGrid.VeldInfo) GeefKolomTag( VeldIndex );
      // in de basisgrid wordt de kolomtag geminitialiseerd;
      // bij deze grid zal dat bij de veldinfo ook wel aanwezig moeten zijn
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
      // Only record rows are removed; the title row and the field columns stay.
      if( AantalRijen > 1 )
        RemoveRijen( 1, AantalRijen - 1 );
    }

    /// <summary>
    ///   sorteert een veld
    ///   */
    /// </summary>
    public void SorteerVeld( int VeldIndex, bool Oplopend )
    {
      // stap 1: controle op de geldigheid van de veldindex:
      // niet meenemen; controle zit al in GeefKolomTag
      VeldInfo VeldInfo = (VeldInfo) GeefKolomTag( VeldIndex );
      if( VeldInfo == null )
        throw new Exception( "Fout bij het opvragen van de kolomtag in kolom " + VeldIndex.ToString() );

      // stap 2: sortering doorvoeren als het veld sorteerbaar is
      if( ! VeldInfo.Sorteerbaar )
        return;

      // als de selectie niet op kolom-niveau staat dan eerst deselecteren
      if( SelectieModus != SelectieModi.Kolom )
        Deselecteer( false );

      SorteerKolom( VeldIndex, Oplopend );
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

      // stap 2: als de selectie niet op rij-niveau staat dan eerst deselecteren
      if( SelectieModus != SelectieModi.Rij )
        Deselecteer( false );

      // stap 3: uitvoeren van de verwisseling
      VerwisselKolommen( VeldIndexEen, VeldIndexTwee );
    }
  }
}
