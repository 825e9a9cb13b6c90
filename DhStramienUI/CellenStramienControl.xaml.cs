/*
 * Lets the user edit a stramien's cells and cell groups alongside a 3D viewer of its geometry.
 * ZetStramien links the child controls' view models to the main view model, subscribes to their
 * change events and only then assigns the model and stramien. Handlers for measurements, counts
 * and placement redraw the geometry and raise StramienAangepast, while visibility and colour
 * changes redraw with the selection kept and raise ZichtbaarheidAangepast. Selection is mirrored
 * between the cell list, the cell group list and the viewer, with mBenDoof muting the handlers
 * while one of them updates the others.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using DhStramien;
using DhGeometrie;
using FenleRex;
using LorsaLin;

namespace DhStramienUI
{
  /// <summary>
  /// Interaction logic for CellenStramienControl.xaml
  /// </summary>
  public partial class CellenStramienControl : UserControl
  {
    /// <summary>
    /// When true, the selection handlers and OnAfbeeldingGewijzigd return at once. It is set around
    /// programmatic list and viewer changes so that one update does not echo back through another
    /// handler.
    /// </summary>
    private bool mBenDoof;

    public CellenStramienControl()
    {
      // ViewModel casts DataContext, so assigning any other type to DataContext later would make
      // ViewModel return null.
      DataContext = new CellenStramienViewModel();

      InitializeComponent();

      mBenDoof = false;
    }

    /// <summary>
    /// Must run before the control is used. Each call adds the handlers again with +=, so a second
    /// call would make every handler run twice. Model and Stramien are assigned last, so any change
    /// events the view model raises while taking them already reach the handlers here.
    /// </summary>
    public void ZetStramien( DhStramien.DhStramienObject Stramien, DhStramien.IDhStramienModel _Model )
    {
      ViewModel.PlaatsingVM = PlaatsingCtrl.ViewModel;
      ViewModel.PlaatsingVM.Plaatsing = Stramien.Plaatsing;

      ViewModel.StramienViewerVM = StramienViewer.ViewModel;

      ParametersCtrl.ViewModel.Parameters = new System.Collections.ObjectModel.ObservableCollection<ParameterViewModel>();
      this.ViewModel.StramienParameters = this.ParametersCtrl.ViewModel;

      this.ViewModel.NXGewijzigd += new CellenStramienViewModel.NXGewijzigdHandler(this.OnNXGewijzigd);
      this.ViewModel.NYGewijzigd += new CellenStramienViewModel.NYGewijzigdHandler(this.OnNYGewijzigd);
      this.ViewModel.NZGewijzigd += new CellenStramienViewModel.NXGewijzigdHandler(this.OnNZGewijzigd);

      // Plain assignment rather than +=, so it replaces any handler set on this delegate earlier.
      ViewModel.CelGroepAfbeeldenGewijzigd = new CellenStramienViewModel.CelGroepAfbeeldenGewijzigdHandler( OnAfbeeldingGewijzigd );

      PlaatsingCtrl.ViewModel.PlaatsingGewijzigd += new PlaatsingOnafhankelijkViewModel.PlaatsingGewijzigdHandler( OnPlaatsingGewijzigd );

      // The parameter control and all three measurement controls share OnMatenGewijzigd, so each
      // of their edits triggers a full redraw.
      ParametersCtrl.ViewModel.ParameterGewijzigd += new ParameterViewModel.ParameterGewijzigdHandler( OnMatenGewijzigd );

      StramienMatenXCtrl.ViewModel.WaardeGewijzigd += new StramienMaatViewModel.WaardeGewijzigdHandler( OnMatenGewijzigd );
      StramienMatenYCtrl.ViewModel.WaardeGewijzigd += new StramienMaatViewModel.WaardeGewijzigdHandler( OnMatenGewijzigd );
      StramienMatenZCtrl.ViewModel.WaardeGewijzigd += new StramienMaatViewModel.WaardeGewijzigdHandler( OnMatenGewijzigd );

      CelGroepDataCtrl.ViewModel.CelGroepNaamGewijzigd += new CelGroepDataViewModel.CelGroepNaamGewijzigdHandler( OnCelGroepNaamGewijzigd );
      CelGroepDataCtrl.ViewModel.CelGroepKleurGewijzigd += new CelGroepDataViewModel.CelGroepKleurGewijzigdHandler( OnCelGroepKleurGewijzigd );

      string lNaam = "CellenStramienControl";
      // Settings are looked up under this key. If the stored object is not a
      // DhStramienUI3DVensterInstellingen, the `as` cast yields null and null is passed on.
      DhStramienUI3DVensterInstellingen lVensterInstellingen = DhStramienUIGebruikersInstellingen.GeefVensterInstellingen( lNaam ) as DhStramienUI3DVensterInstellingen;
      StramienViewer.ViewModel.ZetInstellingen( lNaam, lVensterInstellingen );

      StramienViewer.ViewModel.LijntjesZijnMogelijk = true;
      StramienViewer.ViewModel.VerbergenIsMogelijk = false;
      StramienViewer.ViewModel.ToonCelGroepKleuren = true;
      StramienViewer.ViewModel.KoppelModus = eKoppelModus.KoppelCel;

      StramienViewer.ViewModel.SelectieGewijzigd += new SelectieVeranderdDelegate( StramienViewer_SelectieVeranderd );
      // A regeneration request from the viewer is handled like a placement change: the stramien is
      // marked changed and redrawn zoomed to the whole.
      StramienViewer.ViewModel.ModelRegenereren += new StramienViewer3DViewModel.ModelRegenererenHandler( OnPlaatsingGewijzigd );
      StramienViewer.ViewModel.KleurenRegenereren += new StramienViewer3DViewModel.KleurenRegenererenHandler( OnAfbeeldingGewijzigd );

      ViewModel.Model = _Model;
      ViewModel.Stramien = Stramien;
    }

    public CellenStramienViewModel ViewModel
    {
      get { return DataContext as CellenStramienViewModel; }
    }

    public event EventHandler StramienAangepast;
    private void OnStramienAangepast()
    {
      if ( StramienAangepast != null )
      {
        StramienAangepast( this, new EventArgs() );
      }
    }

    public event EventHandler ZichtbaarheidAangepast;
    private void OnZichtbaarheidAangepast()
    {
      if ( ZichtbaarheidAangepast != null )
      {
        ZichtbaarheidAangepast( this, new EventArgs() );
      }
    }

    /// <summary>
    /// Reloads the X measurement control from the stramien's MatenX and then redraws zoomed to the
    /// whole. Because the selection is not kept, the viewer selection is dropped. The Y and Z
    /// handlers below do the same for their axis.
    /// </summary>
    private void OnNXGewijzigd()
    {
      StramienMatenXCtrl.ViewModel.ZetMaten( ViewModel.Stramien.MatenX );
      ToonGeometrie( true, false );
      OnStramienAangepast();
    }

    private void OnNYGewijzigd()
    {
      StramienMatenYCtrl.ViewModel.ZetMaten( ViewModel.Stramien.MatenY );
      ToonGeometrie( true, false );
      OnStramienAangepast();
    }

    private void OnNZGewijzigd()
    {
      StramienMatenZCtrl.ViewModel.ZetMaten( ViewModel.Stramien.MatenZ );
      ToonGeometrie( true, false );
      OnStramienAangepast();
    }

    /// <summary>
    /// The stramien must derive from DhBasisObject. Otherwise the `as` cast gives null and setting
    /// WijzigStatus throws.
    /// </summary>
    private void OnPlaatsingGewijzigd()
    {
      (ViewModel.Stramien as DhBasisObject).WijzigStatus = eWijzigStatus.DhGewijzigd;
      ToonGeometrie( true, false );
      OnStramienAangepast();
    }

    /// <summary>
    /// Skipped while mBenDoof is set, for example during a copy, reorder or visibility change.
    /// Handlers that redraw afterwards still do so once themselves.
    /// </summary>
    private void OnAfbeeldingGewijzigd()
    {
      if ( mBenDoof )
        return;

      ToonGeometrie( false, true );
      OnZichtbaarheidAangepast();
    }

    /// <summary>
    /// Unlike a count change, the redraw keeps the viewer selection, so selected cells stay
    /// highlighted after editing a measurement.
    /// </summary>
    private void OnMatenGewijzigd()
    {
      (ViewModel.Stramien as DhBasisObject).WijzigStatus = eWijzigStatus.DhGewijzigd;
      ToonGeometrie( true, true );
      OnStramienAangepast();
    }

    /// <summary>
    /// A name change only updates the view model; geometry is not redrawn.
    /// </summary>
    private void OnCelGroepNaamGewijzigd( DhStramien.DhStramienCelGroep CelGroep )
    {
      ViewModel.WijzigCelGroepNaam( CelGroep );
    }

    private void OnCelGroepKleurGewijzigd( DhStramien.DhStramienCelGroep CelGroep )
    {
      ToonGeometrie( false, true );
    }

    /// <summary>
    /// Assigns the selected cells to the group selected in the group list, and does nothing if no
    /// group is selected. With no cells selected, an empty list is passed on.
    /// </summary>
    private void CelGroepToewijzenAanClick( object sender, RoutedEventArgs e )
    {
      List<DhStramienCel> lCellen = GeefGeselecteerdeCellen();
      CelGroepItemViewModel lCelGroep = CelGroepenListBox.SelectedItem as CelGroepItemViewModel;
      if ( lCelGroep != null )
      {
        ViewModel.ZetCellenGroep( lCellen, lCelGroep.CelGroep.Naam );
        CelGroepDataCtrl.ViewModel.ZetCelGroep( lCelGroep.CelGroep, ViewModel.Stramien );

        ToonGeometrie( false, true );
        OnStramienAangepast();
      }
    }

    /// <summary>
    /// Creates a group from the selected cells and selects it in the list. Unlike the copy handler,
    /// mBenDoof is not set here.
    /// </summary>
    private void CelGroepToevoegenClick( object sender, RoutedEventArgs e )
    {
      List<DhStramienCel> lCellen = GeefGeselecteerdeCellen();
      CelGroepItemViewModel lCelGroep = ViewModel.VoegCelGroepToe( lCellen );
      CelGroepenListBox.SelectedItem = lCelGroep;
      CelGroepenListBox.ScrollIntoView( lCelGroep );

      ToonGeometrie( false, true );
      OnStramienAangepast();
    }

    private void CelGroepKopierenClick( object sender, RoutedEventArgs e )
    {
      CelGroepItemViewModel lCelGroepIVM = CelGroepenListBox.SelectedItem as CelGroepItemViewModel;

      if ( lCelGroepIVM != null )
      {
        // Muted while copying so that selecting the new item does not run the group selection
        // logic. The group data control is set explicitly afterwards instead.
        mBenDoof = true;

        CelGroepItemViewModel lNieuweCelGroepIVM = ViewModel.KopieerCelGroep( lCelGroepIVM.CelGroep );
        CelGroepenListBox.SelectedItem = lNieuweCelGroepIVM;
        CelGroepenListBox.ScrollIntoView( lNieuweCelGroepIVM );

        mBenDoof = false;

        CelGroepDataCtrl.ViewModel.ZetCelGroep( lNieuweCelGroepIVM.CelGroep, ViewModel.Stramien );

        ToonGeometrie( false, true );
        OnStramienAangepast();
      }
    }

    private void CelGroepNaarBovenClick( object sender, RoutedEventArgs e )
    {
      CelGroepItemViewModel lCelGroepIVM = CelGroepenListBox.SelectedItem as CelGroepItemViewModel;

      if ( lCelGroepIVM != null )
      {
        mBenDoof = true;

        // Reselects the moved item and scrolls to it, with handlers muted so the cell and viewer
        // selections are not rebuilt.
        ViewModel.CelGroepNaarBoven( lCelGroepIVM.CelGroep );
        CelGroepenListBox.SelectedItem = lCelGroepIVM;
        CelGroepenListBox.ScrollIntoView( lCelGroepIVM );

        mBenDoof = false;
      }
    }

    private void CelGroepNaarBenedenClick( object sender, RoutedEventArgs e )
    {
      CelGroepItemViewModel lCelGroepIVM = CelGroepenListBox.SelectedItem as CelGroepItemViewModel;

      if ( lCelGroepIVM != null )
      {
        mBenDoof = true;

        ViewModel.CelGroepNaarBeneden( lCelGroepIVM.CelGroep );
        CelGroepenListBox.SelectedItem = lCelGroepIVM;
        CelGroepenListBox.ScrollIntoView( lCelGroepIVM );

        mBenDoof = false;
      }
    }

    private void CelGroepVerwijderenClick( object sender, RoutedEventArgs e )
    {
      CelGroepItemViewModel lCelGroep = CelGroepenListBox.SelectedItem as CelGroepItemViewModel;

      if ( lCelGroep != null )
      {
        mBenDoof = true;

        // After removal, the group data panel is cleared and the geometry redrawn with neither
        // zoom nor kept selection.
        ViewModel.VerwijderCelGroep( lCelGroep.CelGroep );

        mBenDoof = false;

        CelGroepDataCtrl.ViewModel.ZetCelGroep( null, ViewModel.Stramien );
        ToonGeometrie( false, false );
        OnStramienAangepast();
      }
    }

    /// <summary>
    /// Changes visibility for every group while muted, then redraws once.
    /// </summary>
    private void AlleCelGroepenZichtbaarClick( object sender, RoutedEventArgs e )
    {
      mBenDoof = true;

      ViewModel.ZetZichtbaarheid( true );

      mBenDoof = false;

      ToonGeometrie( false, true );
      OnZichtbaarheidAangepast();
    }

    private void AlleCelGroepenOnzichtbaarClick( object sender, RoutedEventArgs e )
    {
      mBenDoof = true;

      ViewModel.ZetZichtbaarheid( false );

      mBenDoof = false;

      ToonGeometrie( false, true );
      OnZichtbaarheidAangepast();
    }

    /// <summary>
    /// Mirrors the cell list selection into the count and the viewer. Muting stops the viewer's own
    /// selection event from rewriting the list.
    /// </summary>
    private void OnCellenSelectionChanged( object Sender, SelectionChangedEventArgs args )
    {
      if ( mBenDoof )
        return;

      mBenDoof = true;

      List<DhStramienCel> lCellen = GeefGeselecteerdeCellen();

      ViewModel.AantalGeselecteerdeCellen = lCellen.Count;

      SelecteerInViewer( lCellen );

      mBenDoof = false;
    }

    /// <summary>
    /// A null selection only clears the group data. Otherwise the group's cells are selected in
    /// both the list and the viewer, and the group's data is shown.
    /// </summary>
    private void OnCelGroepSelectionChanged( object Sender, SelectionChangedEventArgs args )
    {
      if ( mBenDoof )
        return;

      mBenDoof = true;

      CelGroepItemViewModel lIVM = CelGroepenListBox.SelectedItem as CelGroepItemViewModel;
      if ( lIVM == null )
      {
        CelGroepDataCtrl.ViewModel.ZetCelGroep( null, ViewModel.Stramien );
      }
      else
      {
        List<DhStramienCel> lCellen = ViewModel.Stramien.GeefGroepCellen( lIVM.CelGroep );

        SelecteerCellen( lCellen );

        SelecteerInViewer( lCellen );

        CelGroepDataCtrl.ViewModel.ZetCelGroep( lIVM.CelGroep, ViewModel.Stramien );
      }

      mBenDoof = false;
    }

    /// <summary>
    /// Selects in the list every cell whose ObjectId appears in the viewer selection. For example,
    /// if the viewer selects the ids of two cells, exactly those two become selected and the count
    /// becomes 2.
    /// </summary>
    private void StramienViewer_SelectieVeranderd( object sender, SelectieVeranderdEventArgs args )
    {
      if ( mBenDoof )
        return;

      mBenDoof = true;

      DhGeObjectIds lSelectie = args.Selectie;
      List<DhStramienCel> lGeselecteerdeCellen = new List<DhStramienCel>();

      foreach ( DhStramienCel lCel in CelListBox.Items )
      {
        if ( lSelectie.Contains( new DhGeObjectId( lCel.ObjectId ) ) )
        {
          lGeselecteerdeCellen.Add( lCel );
        }
      }

      SelecteerCellen( lGeselecteerdeCellen );

      mBenDoof = false;
    }

    private void CelGroepDataCtrl_OnCelGroepAangepast( object sender, EventArgs e )
    {
      OnStramienAangepast();
    }

    /// <summary>
    /// Rebuilds the geometry from the view model and passes ZetZoomGeheel through to the viewer.
    /// When BehoudSelectie is set, the viewer selection is captured before the rebuild and restored
    /// after it, followed by ToonModel. Any exception is shown in a message box with its stack
    /// trace and is not rethrown.
    /// </summary>
    public void ToonGeometrie( bool ZetZoomGeheel, bool BehoudSelectie )
    {
      try
      {
        DhGeObjectIds lSelectie = null;

        if ( BehoudSelectie )
        {
          lSelectie = StramienViewer.GeometrieViewer.Selectie;
        }

        StramienViewer.ViewModel.ZetGeometrieContainer( ViewModel.GeefStramienGeometrie(), ZetZoomGeheel );

        if ( BehoudSelectie )
        {
          StramienViewer.GeometrieViewer.Selectie = lSelectie;
          StramienViewer.GeometrieViewer.ToonModel();
        }
      }
      catch ( Exception ex )
      {
        MessageBox.Show( "Fout bij tonen geometrie:\n\n" + ex.Message + "\n\n" + ex.StackTrace, "Fout", MessageBoxButton.OK, MessageBoxImage.Hand );
      }
    }

    private void SelecteerCellen( List<DhStramienCel> Cellen )
    {
      // Clearing first makes the list selection match Cellen exactly; an empty list deselects
      // everything.
      CelListBox.SelectedItems.Clear();

      foreach ( DhStramienCel lCel in Cellen )
      {
        CelListBox.SelectedItems.Add( lCel );
      }

      ViewModel.AantalGeselecteerdeCellen = Cellen.Count;
    }

    private void SelecteerInViewer( List<DhStramienCel> Cellen )
    {
      // Builds a fresh id set, so an empty list clears the viewer selection.
      DhGeObjectIds lSelectie = new DhGeObjectIds();

      foreach ( DhStramienCel lCel in Cellen )
      {
        lSelectie.Add( new DhGeObjectId( lCel.ObjectId ) );
      }

      StramienViewer.ViewModel.GeometrieSelectie = lSelectie;
    }

    /// <summary>
    /// Copies SelectedItems into a new list so that callers hold a list that later selection
    /// changes do not alter. The foreach cast throws if the list contains an item that is not a
    /// DhStramienCel.
    /// </summary>
    private List<DhStramienCel> GeefGeselecteerdeCellen()
    {
      List<DhStramienCel> lLijst = new List<DhStramienCel>();

      foreach ( DhStramienCel lCel in CelListBox.SelectedItems )
      {
        lLijst.Add( lCel );
      }

      return lLijst;
    }

  }
}
