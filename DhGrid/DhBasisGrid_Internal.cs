using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Windows.Forms.VisualStyles;

using SourceGrid3;
using SourceGrid3.Cells;
using SourceGrid3.Cells.Controllers;
using SourceGrid3.Cells.Editors;
using SourceGrid3.Cells.Views;
using DevAge.Drawing;
using DevAge.Windows.Forms;
using TorleVel;

using Real = SourceGrid3.Cells.Real;


namespace DhGrid
{
  public partial class DhBasisGrid : UserControl
  {
    /// <summary>
    /// Informatiecontroller die gebruikt wordt bij debug om het tag veld naar het voorschijn te brengen
    /// </summary>
    internal class DebugController : ToolTipText
    {
      /// <summary>
      /// Initialiseren
      /// </summary>
      public DebugController()
      {
      }


      /// <summary>
      /// Bouwt de tooltip op
      /// </summary>
      /// <param name="sender"></param>
      /// <param name="e"></param>
      protected override void ApplyToolTipText(SourceGrid3.CellContext sender, EventArgs e)
      {
        // Veranderlijk type
        ICell C = (ICell) sender.Cell;
        // Debug-only tooltip text showing the value, the Data tag and the cell kind.
        String Resultaat = "Waarde: ";

        // Informatie uit de cel halen
        if (C.Value == null)
        {
          Resultaat += "<geen waarde>";
        }
        else
        {
          Resultaat += C.Value.ToString();
        }

        Resultaat += "\r\nTag: ";

        // Informatie uit de data halen
        if (C.Tag == null)
        {
          Resultaat += "<geen waarde>";
        }
        else
        {
          // Assumes every cell Tag is a Data, as AddCel and AddTitelCel set it.
          Data D = (Data) C.Tag;
          if (D.Tag == null)
          {
            Resultaat += "<geen waarde>";
          }
          else
          {
            Resultaat += D.Tag.ToString();
          }
          Resultaat += "\r\nCelsoort: " + D.CelSoort.ToString();
        }

        C.ToolTipText = Resultaat;
        base.ApplyToolTipText(sender, e);
      }
    }



    /// <summary>
    /// Vasthouden informatie afhankelijk van inhoud cel
    /// </summary>
    internal class VeldInfo
    {
      /// <summary>
      /// 
      /// </summary>
      private CelSoorten mCelSoort = CelSoorten.Buiten;

      /// <summary>
      /// 
      /// </summary>
      private Boolean mWijzigbaar = false;
      
      /// <summary>
      /// 
      /// </summary>
      private Boolean mSorteerbaar = false;
      
      /// <summary>
      /// 
      /// </summary>
      private Object mTag = null;


      /// <summary>
      /// 
      /// </summary>
      /// <param name="CelSoort"></param>
      /// <param name="Wijzigbaar"></param>
      /// <param name="Sorteerbaar"></param>
      /// <param name="Tag"></param>
      public VeldInfo(CelSoorten CelSoort, Boolean Wijzigbaar, Boolean Sorteerbaar, Object Tag)
      {
        mCelSoort = CelSoort;
        mWijzigbaar = Wijzigbaar;
        mSorteerbaar = Sorteerbaar;
        mTag = Tag;
        return;
      }


      /// <summary>
      /// 
      /// </summary>
      public CelSoorten CelSoort
      {
        get
        {
          return mCelSoort;
        }
      }


      /// <summary>
      /// 
      /// </summary>
      public Boolean Wijzigbaar
      {
        get
        {
          return mWijzigbaar;
        }
      }


      /// <summary>
      /// 
      /// </summary>
      public Boolean Sorteerbaar
      {
        get
        {
          return mSorteerbaar;
        }
      }


      /// <summary>
      /// 
      /// </summary>
      public Object Tag
      {
        get
        {
          return mTag;
        }
        set
        {
          mTag = value;
        }
      }
    }



    /// <summary>
    /// Controller voor titelklik om sorteerkolom aan te houden
    /// </summary>
    internal class TitelController : ControllerBase
    {
      /// <summary>
      /// 
      /// </summary>
      private readonly DhBasisGrid mBasisGrid = null;


      /// <summary>
      /// 
      /// </summary>
      /// <param name="BasisGrid"></param>
      public TitelController(DhBasisGrid BasisGrid)
      {
        mBasisGrid = BasisGrid;
        return;
      }


      /// <summary>
      /// Klik op sorteerkolom
      /// </summary>
      /// <param name="sender"></param>
      /// <param name="e"></param>
      public override void OnClick(CellContext sender, EventArgs e)
      {
        // Base runs first so SortStyle is read after the header has sorted.
        base.OnClick(sender, e);
        if ((sender.Cell is Real.ColumnHeader) && ((Real.ColumnHeader)sender.Cell).AutomaticSortEnabled)
        {
          Real.ColumnHeader C = (Real.ColumnHeader) sender.Cell;
          mBasisGrid.mLaatstGesorteerdeKolom = C.Column;
          // SortStyle is read as the state before the click, so the new direction is its opposite.
          mBasisGrid.mIsLaatstGesorteerdeKolomSorteerWijzeOplopend = !(C.SortStyle == HeaderSortStyle.Ascending);

          // Alleen als niet in kolomselectie
          if (mBasisGrid.SelectieModus != SelectieModi.Kolom)
          {
            mBasisGrid.Deselecteer(false);
          }
        }

        return;
      }
    }



    /// <summary>
    /// Controller voor toon van de tooltip in een cel
    /// </summary>
    internal class ToolTipController : ToolTipText
    {
      /// <summary>
      /// 
      /// </summary>
      public ToolTipController()
      {
        return;
      }
    }



    /// <summary>
    /// Controller voor selecteren van cel
    /// </summary>
    internal class SelectieController : ControllerBase
    {
      // Delegates voor SelecteerRijOfKolom
      private delegate Boolean IsRijOfKolomGeselecteerdDelegate(int RijOfKolom);
      /// <summary>
      /// Lets one routine serve both row and column modes.
      /// </summary>
      private delegate void SelecteerRijOfKolomDelegate(int RijOfKolom, Boolean Selecteren, RangeRegion Selectie);

      /// <summary>
      /// 
      /// </summary>
      private Boolean mLuister = false;

      /// <summary>
      /// 
      /// </summary>
      private Boolean mIsSelectieVolbracht = false;

      /// <summary>
      /// 
      /// </summary>
      private Boolean mIsDragGestart = false;

      /// <summary>
      /// Huidige waarde van de geselecteerde cel, -1 = nietgeselecteerd
      /// </summary>
      private int mActieveRij = -1;
      
      /// <summary>
      /// Huidige waarde van de geselecteerde cel, -1 = nietgeselecteerd
      /// </summary>
      private int mActieveKolom = -1;

      /// <summary>
      /// Bij verdere selectie de oorsprong. Noodzakelijk bij shift-klik of shift-pijltoets
      /// </summary>
      private int mOorsprongRij = -1;

      /// <summary>
      /// Bij verdere selectie de oorsprong. Noodzakelijk bij shift-klik of shift-pijltoets
      /// </summary>
      private int mOorsprongKolom = -1;

      /// <summary>
      /// 
      /// </summary>
      private readonly Selection mSelectieHuidig = null;

      /// <summary>
      /// 
      /// </summary>
      private readonly DhBasisGrid mBasisGrid = null;


      /// <summary>
      /// Initialiseren
      /// </summary>
      /// <param name="BasisGrid"></param>
      /// <param name="Selectie"></param>
      public SelectieController(DhBasisGrid BasisGrid, Selection Selectie)
      {
        // Selectie
        mSelectieHuidig = Selectie;
        
        // Backup van basisgrid
        mBasisGrid = BasisGrid;

        // Wijzigingen in selectie afhandelen
        mSelectieHuidig.AddingRange += new RangeRegionCancelEventHandler(Selectie_AddingRange);
        mSelectieHuidig.RemovingRange += new RangeRegionCancelEventHandler(Selectie_RemovingRange);

        return;
      }


      /// <summary>
      /// 
      /// </summary>
      /// <param name="sender"></param>
      /// <param name="e"></param>
      private void Selectie_AddingRange(Object sender, RangeRegionCancelEventArgs e)
      {
        // The grid's own selection changes are refused; only code that sets mLuister may change
        // the selection.
        e.Cancel = !mLuister;
        return;
      }


      /// <summary>
      /// 
      /// </summary>
      /// <param name="sender"></param>
      /// <param name="e"></param>
      private void Selectie_RemovingRange(Object sender, RangeRegionCancelEventArgs e)
      {
        e.Cancel = !mLuister;
        return;
      }


      /// <summary>
      /// Als muis knop omlaag wordt gedrukt kan drag gestart worden
      /// </summary>
      /// <param name="sender"></param>
      /// <param name="e"></param>
      public override void OnMouseDown(CellContext sender, MouseEventArgs e)
      {
        base.OnMouseDown(sender, e);

        // Linkermuisknop, Drag nog niet gestart
        if (e.Button != MouseButtons.Left)
        {
          // Only the left button starts selection or drag.
          return;
        }

        // Selectiemogelijkheden nagaan
        if (!mBasisGrid.SelectieToestaan)
        {
          return;
        }

        // Custom event wordt in elk geval dan voltooid
        mIsSelectieVolbracht = false;
        // Reset at each press so the up and move handlers judge this click alone.
        mIsDragGestart = false;

        // Afgezonderde Focus-cell
        ZetActieveCel(sender.Position.Row, sender.Position.Column);

        // Buffer selectie
        RangeRegion Selectie = new RangeRegion(mSelectieHuidig);
        Boolean VeranderOorsprong = false;
        
        switch (mSelectieHuidig.SelectionMode)
        {
          case GridSelectionMode.Row :
            // Klik op rij
            mIsSelectieVolbracht = MaakSelectieMuisNeer(mActieveRij, mOorsprongRij,
                                     new SelecteerRijOfKolomDelegate(this.SelecteerRij),
                                     new IsRijOfKolomGeselecteerdDelegate(mSelectieHuidig.IsSelectedRow), ref Selectie,
                                     out VeranderOorsprong);
            break;

          case GridSelectionMode.Column:
            // Klik op kolom
            mIsSelectieVolbracht = MaakSelectieMuisNeer(mActieveKolom, mOorsprongKolom,
                                     new SelecteerRijOfKolomDelegate(SelecteerKolom),
                                     new IsRijOfKolomGeselecteerdDelegate(mSelectieHuidig.IsSelectedColumn), ref Selectie,
                                     out VeranderOorsprong);
            break;

          case GridSelectionMode.Cell:
            // Klik op cel
            mIsSelectieVolbracht = MaakSelectieMuisNeer(mActieveRij, mActieveKolom, mOorsprongRij, 
                                     mOorsprongKolom, ref Selectie, out VeranderOorsprong);
            break;
        }

        // Not done when the clicked item was already selected; mouse up then handles it, so a drag
        // of the selection can start.
        if (mIsSelectieVolbracht)
        {
          VerwerkSelectie(mActieveRij, mActieveKolom, Selectie, VeranderOorsprong);
        }       

        return;
      }


      /// <summary>
      /// 
      /// </summary>
      /// <param name="sender"></param>
      /// <param name="e"></param>
      public override void OnMouseMove(CellContext sender, MouseEventArgs e)
      {
        base.OnMouseMove(sender, e);

        // Linkermuisknop, Drag is nog niet gestart
        if (e.Button != MouseButtons.Left)
        {
          return;
        }

        // Drag sessie alleen starten als een andere cel wordt bereikt
        if (!mIsDragGestart)
        {
          // Cel onder de muis opzoeken
          int Rij     = -1;
          int Kolom   = -1;
          mBasisGrid.GeefCel(e.X, e.Y, out Rij, out Kolom);

          // De rij en kolom in SourceGrid3.Grid
          if ((Rij != mActieveRij) || (Kolom != mActieveKolom))
          {
            // Drag reports the current selection, not a buffered copy.
            VerwerkDrag(mSelectieHuidig, mActieveRij, mActieveKolom);
            
            // Drag sessie is gestart
            mIsDragGestart = true;
          }
        }

        return;
      }


      /// <summary>
      /// 
      /// </summary>
      /// <param name="sender"></param>
      /// <param name="e"></param>
      public override void OnMouseUp(CellContext sender, MouseEventArgs e)
      {
        base.OnMouseUp(sender, e);

        // Andere dan linkermuisknop: focus verliezen
        if (e.Button != MouseButtons.Left)
        {
          // Any other button drops the focus cell.
          mBasisGrid.VerliesFocus();

          return;
        }

        // Selectiemogelijkheden nagaan
        if (!mBasisGrid.SelectieToestaan)
        {
          return;
        }

        // Indien de selectie al volbracht is of een drag gestart werd, niets meer doen
        if (mIsSelectieVolbracht || mIsDragGestart)
        {
          return;
        }

        // Selectie wordt hier volbracht
        mIsSelectieVolbracht = true;

        // Buffer selectie
        RangeRegion Selectie = new RangeRegion(mSelectieHuidig);
        Boolean VeranderOorsprong = false;

        switch (mSelectieHuidig.SelectionMode)
        {
          case GridSelectionMode.Row :
            // Klik op rij
            MaakSelectieMuisOp(mActieveRij, mOorsprongRij, new SelecteerRijOfKolomDelegate(this.SelecteerRij), ref Selectie, out VeranderOorsprong);
            break;

          case GridSelectionMode.Column:
            // Klik op kolom
            MaakSelectieMuisOp(mActieveKolom, mOorsprongKolom, new SelecteerRijOfKolomDelegate(this.SelecteerKolom), ref Selectie, out VeranderOorsprong);
            break;

          case GridSelectionMode.Cell:
            // Klik op cel
            MaakSelectieMuisOp(mActieveRij, mActieveKolom, mOorsprongRij, mOorsprongKolom, ref Selectie, out VeranderOorsprong);
            break;
        }

        VerwerkSelectie(mActieveRij, mActieveKolom, Selectie, VeranderOorsprong);

        return;
      }


      /// <summary>
      /// 
      /// </summary>
      /// <param name="sender"></param>
      /// <param name="e"></param>
      public override void OnKeyUp(CellContext sender, KeyEventArgs e)
      {
        base.OnKeyUp(sender, e);

        // Selectiemogelijkheden nagaan
        if (!mBasisGrid.SelectieToestaan)
        {
          return;
        }

        switch (e.KeyCode)
        {
          // Pijltoetsen en adjacent in GridSpecialKeys
          case Keys.Up:
          case Keys.Down:
          case Keys.Left:
          case Keys.Right:
          case Keys.Tab:
          case Keys.PageUp:
          case Keys.PageDown:

            // Afgezonderde Focus-cell
            ZetActieveCel(sender.Position.Row, sender.Position.Column);

            // Buffer selectie
            RangeRegion Selectie = new RangeRegion(mSelectieHuidig);
            Boolean VeranderOorsprong = false;

            switch (mSelectieHuidig.SelectionMode)
            {
              case GridSelectionMode.Row:
                // Klik op rij
                mIsSelectieVolbracht = MaakSelectieToetsOp(mActieveRij, mOorsprongRij, new SelecteerRijOfKolomDelegate(this.SelecteerRij), ref Selectie, out VeranderOorsprong);
                break;

              case GridSelectionMode.Column:
                // Klik op kolom
                mIsSelectieVolbracht = MaakSelectieToetsOp(mActieveKolom, mOorsprongKolom, new SelecteerRijOfKolomDelegate(this.SelecteerKolom), ref Selectie, out VeranderOorsprong);
                break;

              case GridSelectionMode.Cell:
                // Klik op cel
                mIsSelectieVolbracht = MaakSelectieToetsOp(mActieveRij, mActieveKolom, mOorsprongRij, mOorsprongKolom, ref Selectie, out VeranderOorsprong);
                break;
            }

            if (mIsSelectieVolbracht)
            {
              VerwerkSelectie(mActieveRij, mActieveKolom, Selectie, VeranderOorsprong);
            }

            break;
        }

        return;
      }

      
      /// <summary>
      /// 
      /// </summary>
      /// <param name="IndexActief"></param>
      /// <param name="IndexOorsprong"></param>
      /// <param name="Selecteer"></param>
      /// <param name="IsGeselecteerd"></param>
      /// <param name="Selectie"></param>
      /// <param name="VeranderOorsprong"></param>
      /// <returns></returns>
      private Boolean MaakSelectieMuisNeer(int IndexActief, int IndexOorsprong, SelecteerRijOfKolomDelegate Selecteer, IsRijOfKolomGeselecteerdDelegate IsGeselecteerd, ref RangeRegion Selectie, out Boolean VeranderOorsprong)
      {
        // Moet index de actieve worden
        if (IsGeselecteerd(IndexActief))
        {
          // Already selected: nothing changes now so the press can begin a drag.
          Selectie = null;
          VeranderOorsprong = false;

          return false;
        }

        // Meerdere selecties mogelijk?
        Boolean isMulti = ((Form.ModifierKeys & Keys.Control) == Keys.Control) && mSelectieHuidig.EnableMultiSelection;

        // Selectiemodus met pijltoetsen
        if (((Form.ModifierKeys & Keys.Shift) == Keys.Shift) && mSelectieHuidig.EnableMultiSelection)
        {
          // Indices bepalen
          int EersteIndex;
          int LaatsteIndex;
          // Shift selects from the origin to the clicked item; the origin stays.
          BepaalBereik(IndexActief, IndexOorsprong, out EersteIndex, out LaatsteIndex);
          
          // Geef mogelijkheid cellen extra te selecteren?
          if (!isMulti)
          {
            Deselecteer(Selectie);
          }

          // Stel een bereik op
          for (int Index = EersteIndex; Index <= LaatsteIndex; Index++)
          {
            Selecteer(Index, true, Selectie);
          }

          // Selectie gedaan, geen verandering nodig
          VeranderOorsprong = false;
        }
        else
        {
          // Geef mogelijkheid cellen extra te selecteren?
          if (!isMulti)
          {
            Deselecteer(Selectie);
          }

          // Enkelvoudige selectie
          Selecteer(IndexActief, true, Selectie);

          // Selectie geslagen, oorsprong tonen
          VeranderOorsprong = true;
        }

        return true;
      }


      /// <summary>
      /// 
      /// </summary>
      /// <param name="RijActief"></param>
      /// <param name="KolomActief"></param>
      /// <param name="RijOorsprong"></param>
      /// <param name="KolomOorsprong"></param>
      /// <param name="Selectie"></param>
      /// <param name="VeranderOorsprong"></param>
      /// <returns></returns>
      private Boolean MaakSelectieMuisNeer(int RijActief, int KolomActief, int RijOorsprong, int KolomOorsprong, ref RangeRegion Selectie, out Boolean VeranderOorsprong)
      {
        // Moet cel de actieve worden?
        if (mSelectieHuidig.Contains(new Position(RijActief, KolomActief)))
        {
          Selectie = null;
          VeranderOorsprong = false;

          return false;
        }

        // Meerdere selecties mogelijk?        
        Boolean isMulti = ((Form.ModifierKeys & Keys.Control) == Keys.Control) && mSelectieHuidig.EnableMultiSelection;
        
        // Selectiemodus met pijltoetsen
        if (((Form.ModifierKeys & Keys.Shift) == Keys.Shift) && mSelectieHuidig.EnableMultiSelection)
        {
          // Rij en kolom bereik bepalen
          int EersteRij;
          int LaatsteRij;
          BepaalBereik(RijActief, RijOorsprong, out EersteRij, out LaatsteRij);

          int EersteKolom;
          int LaatsteKolom;
          BepaalBereik(KolomActief, KolomOorsprong, out EersteKolom, out LaatsteKolom);

          // Geef mogelijkheid cellen extra te selecteren?
          if (!isMulti)
          {
            Deselecteer(Selectie);
          }

          // Stel een bereik op
          for (int Rij=EersteRij; Rij<=LaatsteRij; Rij++)
          {
            for (int Kolom=EersteKolom; Kolom<=LaatsteKolom; Kolom++)
            {
              SelecteerCel(Rij, Kolom, true, Selectie);
            }
          }

          // Selectie gedaan, geen verandering nodig
          VeranderOorsprong = false;
        }
        else
        {
          // Geef mogelijkheid cellen extra te selecteren?
          if (!isMulti)
          {
            Deselecteer(Selectie);
          }

          // Enkelvoudige selectie
          SelecteerCel(RijActief, KolomActief, true, Selectie);

          // Selectie geslagen, oorsprong tonen
          VeranderOorsprong = true;
        }

        return true;
      }


      /// <summary>
      /// 
      /// </summary>
      /// <param name="IndexActief"></param>
      /// <param name="IndexOorsprong"></param>
      /// <param name="Selecteer"></param>
      /// <param name="Selectie"></param>
      /// <param name="VeranderOorsprong"></param>
      private void MaakSelectieMuisOp(int IndexActief, int IndexOorsprong, SelecteerRijOfKolomDelegate Selecteer, ref RangeRegion Selectie, out Boolean VeranderOorsprong)
      {
        // Meerdere selecties mogelijk?
        Boolean isMulti = ((Form.ModifierKeys & Keys.Control) == Keys.Control) && mSelectieHuidig.EnableMultiSelection;

        // Selectiemodus met pijltoetsen
        if (((Form.ModifierKeys & Keys.Shift) == Keys.Shift) && mSelectieHuidig.EnableMultiSelection)
        {
          // Indices bepalen
          int EersteIndex;
          int LaatsteIndex;
          BepaalBereik(IndexActief, IndexOorsprong, out EersteIndex, out LaatsteIndex);
          
          // Geef mogelijkheid cellen extra te selecteren?
          if (!isMulti)
          {
            Deselecteer(Selectie);

            // Stel een bereik op
            for (int Index = EersteIndex; Index <= LaatsteIndex; Index++)
            {
              Selecteer(Index, true, Selectie);
            }
          }

          // Selectie gedaan, geen verandering nodig
          VeranderOorsprong = false;
        }
        else
        {
          // Geef mogelijkheid cellen extra te selecteren?
          if (!isMulti)
          {
            Deselecteer(Selectie);
          }

          // Enkelvoudige selectie
          Selecteer(IndexActief, ! isMulti, Selectie);

          // Selectie geslagen, oorsprong tonen
          VeranderOorsprong = true;
        }

        return;
      }


      /// <summary>
      /// 
      /// </summary>
      /// <param name="RijActief"></param>
      /// <param name="KolomActief"></param>
      /// <param name="RijOorsprong"></param>
      /// <param name="KolomOorsprong"></param>
      /// <param name="Selectie"></param>
      /// <param name="VeranderOorsprong"></param>
      private void MaakSelectieMuisOp(int RijActief, int KolomActief, int RijOorsprong, int KolomOorsprong, ref RangeRegion Selectie, out Boolean VeranderOorsprong)
      {
        // Meerdere selecties mogelijk?
        Boolean isMulti = ((Form.ModifierKeys & Keys.Control) == Keys.Control) && mSelectieHuidig.EnableMultiSelection;

        // Selectiemodus met pijltoetsen
        if (((Form.ModifierKeys & Keys.Shift) == Keys.Shift) && mSelectieHuidig.EnableMultiSelection)
        {
          // Rij en kolom bereik bepalen
          int EersteRij;
          int LaatsteRij;
          BepaalBereik(RijActief, RijOorsprong, out EersteRij, out LaatsteRij);

          int EersteKolom;
          int LaatsteKolom;
          BepaalBereik(KolomActief, KolomOorsprong, out EersteKolom, out LaatsteKolom);

          // Geef mogelijkheid cellen extra te selecteren?
          if (!isMulti)
          {
            Deselecteer(Selectie);

            // Stel een bereik op
            for (int Rij = EersteRij; Rij <= LaatsteRij; Rij++)
            {
             for (int Kolom = EersteKolom; Kolom <= LaatsteKolom; Kolom++)
              {
                SelecteerCel(Rij, Kolom, true, Selectie);
              }
             }
            }

          // Selectie gedaan, geen verandering nodig
          VeranderOorsprong = false;
        }
        else
        {
          // Geef mogelijkheid cellen extra te selecteren?
          if (!isMulti)
          {
            Deselecteer(Selectie);
          }

          // Enkelvoudige selectie
          SelecteerCel(RijActief, KolomActief, !isMulti, Selectie);

          // Selectie geslagen, oorsprong tonen
          VeranderOorsprong = true;
        }

        return;
      }


      /// <summary>
      /// 
      /// </summary>
      /// <param name="IndexActief"></param>
      /// <param name="IndexOorsprong"></param>
      /// <param name="Selecteer"></param>
      /// <param name="Selectie"></param>
      /// <param name="VeranderOorsprong"></param>
      /// <returns></returns>
      private Boolean MaakSelectieToetsOp(int IndexActief, int IndexOorsprong, SelecteerRijOfKolomDelegate Selecteer, ref RangeRegion Selectie, out Boolean VeranderOorsprong)
      {
        // Selectiemodus met pijltoetsen
        if (((Form.ModifierKeys & Keys.Shift) == Keys.Shift) && mSelectieHuidig.EnableMultiSelection)
        {
          // Indices bepalen
          int EersteIndex;
          int LaatsteIndex;
          BepaalBereik(IndexActief, IndexOorsprong, out EersteIndex, out LaatsteIndex);
          
          // Bestaande selectie wissen
          Deselecteer(Selectie);

          // Stel een bereik op
          for (int Index = EersteIndex; Index <= LaatsteIndex; Index++)
          {
            Selecteer(Index, true, Selectie);
          }

          // Selectie gedaan, geen verandering nodig
          VeranderOorsprong = false;
        }
        else
        {
          // Bestaande selectie wissen
          Deselecteer(Selectie);

          // Enkelvoudige selectie
          Selecteer(IndexActief, true, Selectie);

          // Selectie geslagen, oorsprong tonen
          VeranderOorsprong = true;
        }

        return true;
      }


      /// <summary>
      /// 
      /// </summary>
      /// <param name="RijActief"></param>
      /// <param name="KolomActief"></param>
      /// <param name="RijOorsprong"></param>
      /// <param name="KolomOorsprong"></param>
      /// <param name="Selectie"></param>
      /// <param name="VeranderOorsprong"></param>
      /// <returns></returns>
      private Boolean MaakSelectieToetsOp(int RijActief, int KolomActief, int RijOorsprong, int KolomOorsprong, ref RangeRegion Selectie, out Boolean VeranderOorsprong)
      {
        // Selectiemodus met pijltoetsen
        if (((Form.ModifierKeys & Keys.Shift) == Keys.Shift) && mSelectieHuidig.EnableMultiSelection)
        {
          // Rij en kolom bereik bepalen
          int EersteRij;
          int LaatsteRij;
          BepaalBereik(RijActief, RijOorsprong, out EersteRij, out LaatsteRij);

          int EersteKolom;
          int LaatsteKolom;
          BepaalBereik(KolomActief, KolomOorsprong, out EersteKolom, out LaatsteKolom);
          
          // Bestaande selectie wissen
          Deselecteer(Selectie);

          // Stel een bereik op
          for (int Rij=EersteRij; Rij<=LaatsteRij; Rij++)
          {
            for (int Kolom=EersteKolom; Kolom<=LaatsteKolom; Kolom++)
            {
              SelecteerCel(Rij, Kolom, true, Selectie);
            }
          }

          // Selectie gedaan, geen verandering nodig
          VeranderOorsprong = false;
        }
        else
        {
          // Bestaande selectie wissen
          Deselecteer(Selectie);

          // Enkelvoudige selectie
          SelecteerCel(RijActief, KolomActief, true, Selectie);

          // Selectie geslagen, oorsprong tonen
          VeranderOorsprong = true;
        }

        return true;
      }


      /// <summary>
      /// 
      /// </summary>
      /// <returns></returns>
      internal List<int> GeefSelectie()
      {
        // Indices follow the current selection mode.
        return SelectieNaarIndices(mSelectieHuidig);
      }


      /// <summary>
      /// 
      /// </summary>
      /// <returns></returns>
      internal Boolean IsCelGeselecteerd(int Rij, int Kolom)
      {
        return mSelectieHuidig.Contains(new Position(Rij, Kolom));
      }


      /// <summary>
      /// 
      /// </summary>
      /// <param name="Rij"></param>
      /// <param name="Selecteren"></param>
      /// <param name="SelectieEventsOnderdrukken"></param>
      internal void SelecteerRij(int Rij, Boolean Selecteren, Boolean SelectieEventsOnderdrukken)
      {
        // Afgezonderde Focus-cell
        mBasisGrid.VerliesFocus();

        // Oorsprongcel opheffen
        HerstelOorsprongCel();

        // Actieve cel opheffen
        HerstelActieveCel();

        if (SelectieEventsOnderdrukken)
        {
          // Direct in selectie vastleggen
          SelecteerRij(Rij, Selecteren, mSelectieHuidig);
        }
        else
        {
          // Buffer selectie
          RangeRegion Selectie = new RangeRegion(mSelectieHuidig);
          
          // Selectie volbrengen
          SelecteerRij(Rij, Selecteren, Selectie);
          
          // Selectie verwerken
          VerwerkSelectie(mActieveRij, mActieveKolom, Selectie, false);
        }

        return;
      }


      /// <summary>
      /// 
      /// </summary>
      /// <param name="Rij"></param>
      /// <param name="Selecteren"></param>
      /// <param name="Selectie"></param>
      private void SelecteerRij(int Rij, Boolean Selecteren, RangeRegion Selectie)
      {
        // mLuister true lets these changes through the AddingRange and RemovingRange guards.
        mLuister = true;
        if (Selecteren)
        {
          // A full row covers columns 0 through AantalKolommen - 1.
          Selectie.Add(new Range(Rij, 0, Rij, mBasisGrid.AantalKolommen - 1));
        }
        else
        {
          Selectie.Remove(new Range(Rij, 0, Rij, mBasisGrid.AantalKolommen - 1));
        }
        mLuister = false;

        return;
      }


      /// <summary>
      /// 
      /// </summary>
      /// <param name="Kolom"></param>
      /// <param name="Selecteren"></param>
      /// <param name="SelectieEventsOnderdrukken"></param>
      internal void SelecteerKolom(int Kolom, Boolean Selecteren, Boolean SelectieEventsOnderdrukken)
      {
        // Afgezonderde Focus-cell
        mBasisGrid.VerliesFocus();

        // Oorsprongcel opheffen
        HerstelOorsprongCel();

        // Actieve cel opheffen
        HerstelActieveCel();

        if (SelectieEventsOnderdrukken)
        {
          // Direct in selectie vastleggen
          SelecteerKolom(Kolom, Selecteren, mSelectieHuidig);
        }
        else
        {
          // Buffer selectie
          RangeRegion Selectie = new RangeRegion(mSelectieHuidig);

          // Selectie volbrengen
          SelecteerKolom(Kolom, Selecteren, Selectie);
          
          // Selectie verwerken
          VerwerkSelectie(mActieveRij, mActieveKolom, Selectie, false);
        }

        return;
      }


      /// <summary>
      /// 
      /// </summary>
      /// <param name="Kolom"></param>
      /// <param name="Selecteren"></param>
      /// <param name="Selectie"></param>
      private void SelecteerKolom(int Kolom, Boolean Selecteren, RangeRegion Selectie)
      {
        mLuister = true;
        if (Selecteren)
        {
          Selectie.Add(new Range(0, Kolom, mBasisGrid.AantalRijen - 1, Kolom));
        }
        else
        {
          Selectie.Remove(new Range(0, Kolom, mBasisGrid.AantalRijen - 1, Kolom));
        }
        mLuister = false;

        return;
      }


      /// <summary>
      /// 
      /// </summary>
      /// <param name="Rij"></param>
      /// <param name="Kolom"></param>
      /// <param name="Selecteren"></param>
      /// <param name="SelectieEventsOnderdrukken">Als true wordt de selectie direct vastgelegd zonder selectie-events</param>
      internal void SelecteerCel(int Rij, int Kolom, Boolean Selecteren, Boolean SelectieEventsOnderdrukken)
      {
        // Afgezonderde Focus-cell
        mBasisGrid.VerliesFocus();

        // Oorsprongcel opheffen
        HerstelOorsprongCel();

        // Actieve cel opheffen
        HerstelActieveCel();

        if (SelectieEventsOnderdrukken)
        {
          // Selectie direct maken
          SelecteerCel(Rij, Kolom, Selecteren, mSelectieHuidig);
        }
        else
        {
          // Buffer selectie
          RangeRegion Selectie = new RangeRegion(mSelectieHuidig);

          // Selectie volbrengen
          SelecteerCel(Rij, Kolom, Selecteren, Selectie);

          // Selectie verwerken
          VerwerkSelectie(mActieveRij, mActieveKolom, Selectie, false);
        }

        return;
      }


      /// <summary>
      /// Selecteer cel
      /// </summary>
      /// <param name="Rij"></param>
      /// <param name="Kolom"></param>
      /// <param name="Selecteren"></param>
      /// <param name="Selectie"></param>
      private void SelecteerCel(int Rij, int Kolom, Boolean Selecteren, RangeRegion Selectie)
      {
        mLuister = true;
        if (Selecteren)
        {
          Selectie.Add(new Position(Rij, Kolom));
        }
        else
        {
          Selectie.Remove(new Position(Rij, Kolom));
        }
        mLuister = false;

        return;
      }


      /// <summary>
      /// 
      /// </summary>
      /// <param name="SelectieEventsOnderdrukken">Als true wordt de selectie direct gewist zonder selectie-events</param>
      internal void Deselecteer(Boolean SelectieEventsOnderdrukken)
      {
        // Afgezonderde Focus-cell
        mBasisGrid.VerliesFocus();

        // Oorsprongcel opheffen
        HerstelOorsprongCel();

        // Actieve cel opheffen
        HerstelActieveCel();

        if (SelectieEventsOnderdrukken)
        {
          // Selectie direct wissen
          Deselecteer(mSelectieHuidig);
        }
        else
        {
          // Buffer selectie
          RangeRegion Selectie = new RangeRegion();

          // Selectie verwerken
          VerwerkSelectie(mActieveRij, mActieveKolom, Selectie, false);
        }

        return;
      }


      /// <summary>
      /// 
      /// </summary>
      private void Deselecteer(RangeRegion Selectie)
      {
        mLuister = true;
        Selectie.Clear();
        mLuister = false;

        return;
      }


      /// <summary>
      /// 
      /// </summary>
      private void VerwerkSelectie(int RijActief, int KolomActief, RangeRegion SelectieBuffer, Boolean VeranderOorsprong)
      {
        Boolean isVerwerkt = false;
        isVerwerkt = VerwerkSelectie(SelectieBuffer, RijActief, KolomActief);

        // focus op de actieve cel
        mSelectieHuidig.Focus(new Position(RijActief, KolomActief));
        
        // er is een selectiewijziging uitgevoerd?
        if (isVerwerkt)
        {
          // Oorsprong aanpassen indien gevraagd
          if (VeranderOorsprong)
          {
            ZetOorsprongCel(RijActief, KolomActief);
          }
        }

        return;
      }


      /// <summary>
      /// 
      /// </summary>
      /// <param name="SelectieBuffer"></param>
      /// <param name="RijActief"></param>
      /// <param name="KolomActief"></param>
      /// <returns></returns>
      private Boolean VerwerkSelectie(RangeRegion SelectieBuffer, int RijActief, int KolomActief)
      {
        // Is er wel iets gewijzigd?
        if (mSelectieHuidig.Contains(SelectieBuffer) && SelectieBuffer.Contains(mSelectieHuidig))
        {
          return true;
        }
        
        // Indices van te selecteren cellen opvragen
        List<Int32> Indices = SelectieNaarIndices(SelectieBuffer);

        // Indien de selectie geweigerd wordt, niets wijzigen
        if (mBasisGrid.BijSelectieVeranderend(ref Indices, RijActief, KolomActief))
        {
          return false;
        }

        // Selectie-indices omzetten in een bereik
        RangeRegion Bereik = IndicesNaarSelectie(Indices);

        // SelectieVeranderd zal niet worden aangeroepen
        mLuister = true;
        mSelectieHuidig.Clear();
        mSelectieHuidig.Add(Bereik);
        mLuister = false;

        // Indices van de nieuwe selectie bepalen
        Indices = SelectieNaarIndices(Bereik);
        
        // Geef het resultaat aan de controller
        mBasisGrid.BijSelectieVeranderd(Indices, RijActief, KolomActief);

        return true;
      }


      /// <summary>
      /// 
      /// </summary>
      /// <param name="SelectieBuffer"></param>
      /// <param name="RijActief"></param>
      /// <param name="KolomActief"></param>
      private void VerwerkDrag(RangeRegion SelectieBuffer, int RijActief, int KolomActief)
      {
        // Indices van te selecteren cellen opvragen
        List<Int32> Indices = SelectieNaarIndices(SelectieBuffer);

        // Geef het resultaat aan de controller
        mBasisGrid.BijDragGestart(Indices, RijActief, KolomActief);

        return;
      }


      /// <summary>
      /// 
      /// </summary>
      /// <param name="Selectie"></param>
      /// <returns></returns>
      private List<Int32> SelectieNaarIndices(RangeRegion Selectie)
      {
        List<Int32> Indices = null;
        
        switch (mSelectieHuidig.SelectionMode)
        {
          case GridSelectionMode.Row:
            // Selectie bevat row-indices
            Indices = new List<Int32>(Selectie.GetRowsIndex());
            break;

          case GridSelectionMode.Column:
            // Selectie bevat column-indices
            Indices = new List<Int32>(Selectie.GetColumnsIndex());
            break;

          case GridSelectionMode.Cell:
            // Selectie bevat cel-indices
            PositionCollection Posities = Selectie.GetCellsPositions();
            // Cell mode packs pairs: cells (2,3) and (4,1) give 2,3,4,1.
            Indices = new List<Int32>(Posities.Count * 2);
            for (int Index = 0; Index < Posities.Count; Index++)
            {
              Indices.Add(Posities[Index].Row);
              Indices.Add(Posities[Index].Column);
            }
            break;
        }

        return Indices;
      }


      /// <summary>
      /// 
      /// </summary>
      /// <param name="Indices"></param>
      /// <returns></returns>
      private RangeRegion IndicesNaarSelectie(List<Int32> Indices)
      {
        RangeRegion Selectie = new RangeRegion();

        switch (mSelectieHuidig.SelectionMode)
        {
          case GridSelectionMode.Row:
            // Selectie bevat row-indices
            for (int Index = 0; Index < Indices.Count; Index++)
            {
              int Rij = Indices[Index];
              if ( (Rij >= 0) && (Rij < mBasisGrid.AantalRijen) )
              {
                SelecteerRij(Rij, true, Selectie);
              }
            }
            break;

          case GridSelectionMode.Column:
            // Selectie bevat column-indices
            for (int Index = 0; Index < Indices.Count; Index++)
            {
              int Kolom = Indices[Index];
              if ((Kolom >= 0) && (Kolom < mBasisGrid.AantalKolommen))
              {
                SelecteerKolom(Kolom, true, Selectie);
              }
            }
            break;

          case GridSelectionMode.Cell:
            // Selectie bevat cel-indices
            for (int Index = 0; Index < Indices.Count; Index += 2)
            {
              int Rij = Indices[Index];
              int Kolom = Indices[Index + 1];
              if ((Rij >= 0) && (Rij < mBasisGrid.AantalRijen) && 
                  (Kolom >= 0) && (Kolom < mBasisGrid.AantalKolommen) )
              {
                SelecteerCel(Rij, Kolom, true, Selectie);
              }
            }
            break;
        }

        return Selectie;
      }


      /// <summary>
      /// 
      /// </summary>
      /// <param name="IndexActief"></param>
      /// <param name="IndexOorsprong"></param>
      /// <param name="EersteIndex"></param>
      /// <param name="LaatsteIndex"></param>
      private void BepaalBereik(int IndexActief, int IndexOorsprong, out int EersteIndex, out int LaatsteIndex)
      {
        // Indices bepalen
        EersteIndex = IndexActief;
        LaatsteIndex = IndexOorsprong;

        // EersteIndex moet altijd kleiner zijn dan laatsteindex
        if (EersteIndex > LaatsteIndex)
        {
          int Temp = EersteIndex;
          EersteIndex = LaatsteIndex;
          LaatsteIndex = Temp;
        }

        // EersteIndex moet altijd groter of gelijk aan 0 zijn
        EersteIndex = Math.Max(EersteIndex, 0);

        return;
      }


      /// <summary>
      /// 
      /// </summary>
      private void ZetActieveCel(int Rij, int Kolom)
      {
        // Raises the event only on a real change.
        if ( (Rij != mActieveRij) || (Kolom != mActieveKolom) )
        {
          mActieveRij = Rij;
          mActieveKolom = Kolom;

          // Event geven
          mBasisGrid.BijActieveCelVeranderd( mActieveRij, mActieveKolom );
        }
        
        return;
      }


      /// <summary>
      /// 
      /// </summary>
      private void GeefActieveCel(out int Rij, out int Kolom)
      {
        Rij = mActieveRij;
        Kolom = mActieveKolom;
        
        return;
      }


      /// <summary>
      /// 
      /// </summary>
      private void HerstelActieveCel()
      {
        ZetActieveCel(-1, -1);

        return;
      }
      

      /// <summary>
      /// 
      /// </summary>
      private void ZetOorsprongCel(int Rij, int Kolom)
      {
        mOorsprongRij = Rij;
        mOorsprongKolom = Kolom;
        return;
      }


      /// <summary>
      /// 
      /// </summary>
      private void HerstelOorsprongCel()
      {
        ZetOorsprongCel(-1, -1);
        return;
      }
    }



    /// <summary>
    /// De titelview heeft als eigenschap de stijl van de cellen
    /// </summary>
    internal class TitelView : SourceGrid3.Cells.Views.ColumnHeader
    {
      /// <summary>
      /// Initialisatie stijl
      /// </summary>
      public TitelView()
        : base()
      {
        // Geen thema gebruiken
        UseTheme = false;

        // Teksten horizontaal en verticaal centreren
        TextAlignment = DevAge.Drawing.ContentAlignment.MiddleCenter;
        
        // Vet drukken
        Font = new Font("Tahoma", 8.25f, FontStyle.Bold);
      }


      /// <summary>
      /// Kloonconstructor
      /// </summary>
      /// <param name="Bron">De view van waaruit moet worden gekloond</param>
      public TitelView(TitelView Bron) : this()
      {
      }
    }



    /// <summary>
    /// De tekstview heeft als eigenschap de stijl van de cellen
    /// </summary>
    internal class TekstView : Cell
    {
      /// <summary>
      /// De null-tekst voor deze view, moet gelijk zijn aan dat van de view in de control
      /// </summary>
      private String mNullTekst = String.Empty;


      /// <summary>
      /// Null-tekst
      /// </summary>
      public String NullTekst
      {
        get
        {
          return mNullTekst;
        }
        set
        {
          mNullTekst = value;
        }
      }


      /// <summary>
      /// Initialisatie stijl
      /// </summary>
      public TekstView()
        : base()
      {
        TextAlignment = DevAge.Drawing.ContentAlignment.MiddleLeft;
      }


      /// <summary>
      /// Kloonconstructor
      /// </summary>
      /// <param name="Bron">De view van waaruit moet worden gekloond</param>
      public TekstView(TekstView Bron) : this()
      {
        NullTekst = Bron.NullTekst;
      }

           
      /// <summary>
      /// Toon eventueel de null-tekst in lichte kleur
      /// </summary>
      protected override void DrawCell_ImageAndText(CellContext cellContext, PaintEventArgs e,
        Rectangle p_ClientRectangle)
      {
        // celwaarde opvragen
        object V = ((SourceGrid3.Cells.Real.Cell) cellContext.Cell).Value;

        // aan de hand daarvan bepalen of de NullTekst moet worden getoond
        if ((string) V == null)
        {
          // Lettertype instellen
          Font F = cellContext.Cell.View.Font;
          if (F == null)
          {
            F = cellContext.Grid.Font;
          }
          
          // Voorgrondkleur instellen
          Color C = ControlPaint.LightLight(cellContext.Cell.View.ForeColor);

          // Nulltekst tekenen
          Utilities.DrawString(e.Graphics, p_ClientRectangle, mNullTekst, StringFormat, C, F);
        }
        else
        {
          base.DrawCell_ImageAndText(cellContext, e, p_ClientRectangle);
        }

        return;
      }
    }



    /// <summary>
    /// De tekstviewcontrol heeft als eigenschap de editor en de null-tekst aan te bieden
    /// </summary>
    internal class TekstEditor : SourceGrid3.Cells.Editors.TextBox
    {
      /// <summary>
      /// Initialisatie
      /// </summary>
      public TekstEditor() : base(typeof(string))
      {
        return;
      }


      /// <summary>
      /// Geen enkele tekst wordt als null-tekst beschouwd
      /// </summary>
      /// <param name="p_str"></param>
      /// <returns></returns>
      public override bool IsNullString(string p_str)
      {
        // No text means null, so an empty entry stays an empty string.
        return false;
      }


      /// <summary>
      /// Geeft te valideren ingevoerde tekst door
      /// </summary>
      /// <returns></returns>
      public override object GetEditedValue()
      {
        String S = (String) base.GetEditedValue();
        // Typing exactly the null text stores null.
        if (S == NullDisplayString)
        {
          S = null;
        }

        return S;
      }


      /// <summary>
      /// Stelt te editen waarde in
      /// </summary>
      /// <param name="editValue"></param>
      public override void SetEditValue(object editValue)
      {
        if (editValue == null)
        {
          // A null value is shown as the null text in the editor.
          editValue = NullDisplayString;
        }

        base.SetEditValue(editValue);

        return;
      }
    }



    /// <summary>
    /// De tekstlijstviewcontrol heeft als eigenschap de editor en de null-tekst aan te bieden
    /// </summary>
    internal class TekstLijstEditor : SourceGrid3.Cells.Editors.ComboBox
    {
      /// <summary>
      /// Initialisatie
      /// </summary>
      public TekstLijstEditor() : base(typeof(string))
      {
        return;
      }


      /// <summary>
      /// Geen enkele tekst wordt als null-tekst beschouwd
      /// </summary>
      /// <param name="p_str"></param>
      /// <returns></returns>
      public override bool IsNullString(string p_str)
      {
        return false;
      }


      /// <summary>
      /// Geeft te valideren ingevoerde tekst door
      /// </summary>
      /// <returns></returns>
      public override object GetEditedValue()
      {
        Object Tekst = (string) base.GetEditedValue();
        if ((string)Tekst == NullDisplayString)
        {
          Tekst = null;
        }

        return Tekst;
      }


      /// <summary>
      /// Stelt te editen waarde in
      /// </summary>
      /// <param name="editValue"></param>
      public override void SetEditValue(object editValue)
      {
        if (editValue == null)
        {
          editValue = NullDisplayString;
        }

        base.SetEditValue(editValue);

        return;
      }
    }



    /// <summary>
    /// De bestandsnaamviewcontrol heeft als eigenschap de editor en de null-tekst aan te bieden
    /// </summary>
    internal class BestandsnaamEditor : TextBoxButton
    {
      /// <summary>
      /// Initialisatie
      /// </summary>
      public BestandsnaamEditor() : base(typeof(string))
      {
        // Routine binden aan klik op knop
        Control.DialogOpen += new EventHandler(BrowseFile_DialogOpen);
        Control.ReadOnlyTextBox = false;

        return;
      }


      /// <summary>
      /// Toont de bestandsdialoog
      /// </summary>
      /// <param name="sender"></param>
      /// <param name="e"></param>
      private void BrowseFile_DialogOpen(object sender, EventArgs e)
      {
        // Bestandsdialoog openen
        using (OpenFileDialog BrowseFile = new OpenFileDialog())
        {
          // Map en filter instellen
          BestandsnaamData DhInfo = (BestandsnaamData) ((ICell) EditCell).Tag;
          BrowseFile.Filter = DhInfo.Filter;
          BrowseFile.InitialDirectory = DhInfo.InitieleDirectory;
          
          // Tonen met de control als eigenaar
          if (BrowseFile.ShowDialog((Control) sender) == DialogResult.OK)
          {
            // Opnieuw de controlewaarde instellen
            ((TextBoxTypedButton) sender).Value = BrowseFile.FileName;
          }
        }

        return;
      }


      /// <summary>
      /// Geen enkele tekst wordt als null-tekst beschouwd
      /// </summary>
      /// <param name="p_str"></param>
      /// <returns></returns>
      public override bool IsNullString(string p_str)
      {
        return false;
      }


      /// <summary>
      /// Geeft te valideren ingevoerde tekst door
      /// </summary>
      /// <returns></returns>
      public override object GetEditedValue()
      {
        Object Tekst = (string) base.GetEditedValue();
        if ((string)Tekst == NullDisplayString)
        {
          Tekst = null;
        }

        return Tekst;
      }


      /// <summary>
      /// Stelt te editen waarde in
      /// </summary>
      /// <param name="editValue"></param>
      public override void SetEditValue(object editValue)
      {
        if (editValue == null)
        {
          editValue = NullDisplayString;
        }

        base.SetEditValue(editValue);

        return;
      }
    }



    /// <summary>
    /// Een view voor cellen met een trivink karakter
    /// </summary>
    internal class TriVinkView : Cell
    {
      /// <summary>
      /// De verschillende soorten bitmaps die gebruikt kunnen worden:
      /// vink-in, vink-uit, vink-uit met vraagteken, en dezelfde drie niet bewerkbaar
      /// </summary>
      static private Bitmap[] mVinkBitmap;


      /// <summary>
      /// Standaardconstructor
      /// </summary>
      public TriVinkView()
      {
      }


      /// <summary>
      /// Kloonconstructor
      /// </summary>
      /// <param name="Bron">View te kopieren</param>
      public TriVinkView(TriVinkView Bron)
      {
      }


      static TriVinkView()
      {
        // Six images: checked, unchecked, question mark, then the same three disabled.
        mVinkBitmap = new Bitmap[6];

        using (Graphics G = Graphics.FromHwnd(IntPtr.Zero))
        {
          // Grootte bepalen van de tri-vinkje
          Size Afmetingen = CheckBoxRenderer.GetGlyphSize(G, CheckBoxState.CheckedNormal);

          // Alle bitmaps initialiseren en tekenen
          for (int Index = 0; Index < 6; Index++)
          {
            // Drawn once for all views at the checkbox size of the current theme.
            mVinkBitmap[Index] = new Bitmap(Afmetingen.Width, Afmetingen.Height, G);

            using (Graphics P = Graphics.FromImage(mVinkBitmap[Index]))
            {
              // Tekenen
              Point PositieP = new Point(0, 0);
              CheckBoxState X = CheckBoxState.CheckedNormal;
              if (Index == 0)
              {
                X = CheckBoxState.CheckedNormal;
              }
              else if ((Index == 1) || (Index == 2))
              {
                X = CheckBoxState.UncheckedNormal;
              }
              else if (Index == 3)
              {
                X = CheckBoxState.CheckedDisabled;
              }
              else if ((Index == 4) || (Index == 5))
              {
                X = CheckBoxState.UncheckedDisabled;
              }

              // Tekenen van het vakje zelf
              CheckBoxRenderer.DrawCheckBox(P, PositieP, X);
              
              // Tekenen van tekst op de open checkbox
              if ((Index == 2) || (Index == 5))
              {
                // Moved one pixel right to centre the question mark in the box.
                PositieP.Offset(1, 0);
                using (Font Teksttype = new Font("Arial", 8.0f, FontStyle.Bold))
                {
                  using (SolidBrush TekstBrush = new SolidBrush((Index == 2) ? SystemColors.ControlText : SystemColors.GrayText))
                  {
                    P.DrawString("?", Teksttype, TekstBrush, PositieP);
                  }
                }
              }
            }
          }
        }
      }


      /// <summary>
      /// Eigen breedte en hoogte instellen
      /// </summary>
      /// <param name="cellContext"></param>
      /// <param name="maxLayoutArea"></param>
      /// <returns></returns>
      public override System.Drawing.Size Measure(CellContext cellContext, System.Drawing.Size maxLayoutArea)
      {
        return SystemInformation.MenuCheckSize;
      }


      //tekenen van de bitmaps (gelijkend object: SourceGrid3.Cells.Views.CheckBox)
      /// <summary>
      /// Tekenen in de cel van inhoud
      /// </summary>
      /// <param name="cellContext"></param>
      /// <param name="e"></param>
      /// <param name="p_ClientRectangle"></param>
      public override void DrawCell(CellContext cellContext, PaintEventArgs e, Rectangle p_ClientRectangle)
      {
         // Achtergrond en selectie tekenen
        DrawCell_Background(cellContext, e, p_ClientRectangle);
        DrawCell_Selection(cellContext, e, p_ClientRectangle);
        
        // De bitmap selecteren
        bool? V = (bool?) ((Real.Cell) cellContext.Cell).Value;
        
        // Controller nagaan om verschil te maken in bewerkbaarheid
        Boolean IsBewerkbaar = cellContext.Cell.Controller.FindController(typeof(TriVinkController)) != null;

        int Icoon;
        if (V == true)
        {
          Icoon = 0;
        }
        else if (V == false)
        {
          Icoon = 1;
        }
        else
        {
          Icoon = 2;
        }

        // Indien de cel niet bewerkbaar is, moet een disabled bitmap gebruikt worden
        if (!IsBewerkbaar)
        {
          // The disabled images sit three places further.
          Icoon += 3;
        }
        
        // De initiële grootte bepalen
        Size TriGlyphGrootte = CheckBoxRenderer.GetGlyphSize(e.Graphics, CheckBoxState.CheckedNormal);

        // Achterhalen gecentreerde positie binnen cel
        Point Locatie = p_ClientRectangle.Location;
        Locatie.Offset((p_ClientRectangle.Size.Width - TriGlyphGrootte.Width) / 2, (p_ClientRectangle.Size.Height - TriGlyphGrootte.Height) / 2);
        Rectangle RechthoekBitmap = new Rectangle(Locatie, TriGlyphGrootte);
        
        // Bitmap tekenen binnen bereik van de cel
        Region OldRegion = e.Graphics.Clip;
        // Clip to the cell so a larger glyph does not spill over neighbours.
        e.Graphics.Clip = new Region(p_ClientRectangle);
        e.Graphics.DrawImageUnscaled(mVinkBitmap[Icoon], RechthoekBitmap);
        e.Graphics.Clip = OldRegion;
        
        // Rand tekenen
        DrawCell_Border(cellContext, e, p_ClientRectangle);

        return;
      }
    }



    /// <summary>
    /// Controller voor afhandeling keypress en mouseclick op een trivink
    /// </summary>
    internal class TriVinkController : ControllerBase
    {
      /// <summary>
      /// 
      /// </summary>
      public event ValidatingCellEventHandler Validating;
      
      /// <summary>
      /// 
      /// </summary>
      public event CellContextEventHandler Validated;


      /// <summary>
      /// 
      /// </summary>
      public TriVinkController()
      {
        return;
      }

          
      /// <summary>
      /// Spatiebalk bij TriVinkView werkt als een muisklik
      /// </summary>
      /// <param name="sender"></param>
      /// <param name="e"></param>
      public override void OnKeyPress(CellContext sender, KeyPressEventArgs e)
      {
        if (e.KeyChar == ' ')
        {
          // Space acts like a left click and cycles the value.
          OnMouseDown(sender, new MouseEventArgs(MouseButtons.Left, 0, 0, 0, 0));
        }

        base.OnKeyPress(sender, e);

        return;
      }


      /// <summary>
      /// Laat de bewerking van een cell toe
      /// </summary>
      /// <param name="sender"></param>
      /// <param name="e"></param>
      public override void OnMouseDown(CellContext sender, MouseEventArgs e)
      {
        base.OnMouseDown(sender, e);

        // Alleen linkermuisknop
        if ((e.Button & MouseButtons.Left) == 0)
        {
          return;
        }
        
        // De cel moet de focuscel zijn
        if (((Real.Cell) sender.Cell).Grid.FocusCell != sender.Cell)
        {
          return;
        }

        // De huidige waarde ophalen        
        bool? Waarde = (bool?) ((Real.Cell) sender.Cell).Value;

        // De volgende waarde bepalen
        if (Waarde == true)
        {
          Waarde = null;
        }
        else if (Waarde == null)
        {
          Waarde = false;
        }
        else
        {
          Waarde = true;
        }

        CancelEventArgs BevestigCancel = new CancelEventArgs();
        // Goes through the grid controller so CustomEvents raises WaardewijzigingGestart and
        // WaardewijzigingBeeindigd as for normal editors.
        sender.Grid.Controller.OnEditStarting(sender, BevestigCancel);
        if (BevestigCancel.Cancel)
        {
          // wijzigen geweigerd
          return;
        }

        // wijzigen toegelaten
        sender.Grid.Controller.OnEditStarted(sender, EventArgs.Empty);

        // Bevestiging nog weigeren - Validating
        ValidatingCellEventArgs Args = new ValidatingCellEventArgs(sender, Waarde);
        // A refusal here leaves the value as it was.
        OnValidating(Args);
        if (Args.Cancel)
        {
          // wijzigen geweigerd
          return;
        }

        // Validatie gelukt 
        
        // waarde aanpassen
        ((Real.Cell) sender.Cell).Value = Waarde;

        // wijziging geslaagd - Validated
        OnValidated(new CellContextEventArgs(sender));

        // wijzigen beëindigd        
        sender.Grid.Controller.OnEditEnded(sender, EventArgs.Empty);

        return;
      }


      /// <summary>
      /// Informeer alvorens wijzigen
      /// </summary>
      protected void OnValidating(ValidatingCellEventArgs e)
      {
        if (Validating != null)
        {
          Validating(this, e);
        }

        return;
      }


      /// <summary>
      /// Informeer na wijzigen
      /// </summary>
      protected void OnValidated(CellContextEventArgs e)
      {
        if (Validated != null)
        {
          Validated(this, e);
        }

        return;
      }
    }



    /// <summary>
    /// Een view voor cellen met een kleur karakter
    /// </summary>
    internal class KleurView : Cell
    {
      /// <summary>
      /// 
      /// </summary>
      public KleurView()
        : base()
      {
        return;
      }


      /// <summary>
      /// Kloonconstructor
      /// </summary>
      /// <param name="Bron">View te kopieren</param>
      public KleurView(KleurView Bron)
        : this()
      {
        return;
      }


      /// <summary>
      /// 
      /// </summary>
      /// <param name="cellContext"></param>
      /// <param name="maxLayoutArea"></param>
      /// <returns></returns>
      public override System.Drawing.Size Measure(CellContext cellContext, System.Drawing.Size maxLayoutArea)
      {
        // Fills the whole cell; no content-based size.
        return new Size(cellContext.Grid.Columns.GetWidth(cellContext.Position.Column),
          cellContext.Grid.Rows.GetHeight(cellContext.Position.Row));
      }


      /// <summary>
      /// 
      /// </summary>
      /// <param name="cellContext"></param>
      /// <param name="e"></param>
      /// <param name="p_ClientRectangle"></param>
      public override void DrawCell(CellContext cellContext, PaintEventArgs e, Rectangle p_ClientRectangle)
      {
        // Achtergrond en selectie tekenen
        DrawCell_Background(cellContext, e, p_ClientRectangle);
        DrawCell_Selection(cellContext, e, p_ClientRectangle);

        Real.Cell C = (Real.Cell) cellContext.Cell;
        Color Achtergrond = Color.Transparent;
        Color Voorgrond = C.View.ForeColor;
        Font Letter = cellContext.Grid.Font;
        DhKleurverwijzing Waarde = (DhKleurverwijzing) C.Value;
        if (Waarde == null)
        {
          // A null value is drawn as the empty colour.
          Waarde = DhKleurverwijzing.Empty;
        }
        Waarde.Teken(e.Graphics, p_ClientRectangle, Achtergrond, Voorgrond, Letter, false,
          false, false, false);

        // Rand tekenen
        DrawCell_Border(cellContext, e, p_ClientRectangle);

        return;
      }
    }



    /// <summary>
    /// Editor voor een kleurcel
    /// </summary>
    internal class KleurEditor : EditorControlBase
    {
      /// <summary>
      /// De knop om de dialoog te tonen
      /// </summary>
      private System.Windows.Forms.Button mBrowseKnop = null;

      /// <summary>
      /// De huidig geselecteerde kleur
      /// </summary>
      private DhKleurverwijzing mWaarde = DhKleurverwijzing.Empty;


      /// <summary>
      /// 
      /// </summary>
      public KleurEditor() : base(typeof(DhKleurverwijzing))
      {
        return;
      }


      /// <summary>
      /// 
      /// </summary>
      /// <param name="sender"></param>
      /// <param name="e"></param>
      private void Paneel_Paint(object sender, PaintEventArgs e)
      {
        if (EditCellContext.IsEmpty())
        {
          return;
        }

        Color Achtergrond = EditCellContext.Grid.Selection.FocusBackColor;
        Color Voorgrond = EditCellContext.Cell.View.ForeColor;
        Font Letter = EditCellContext.Grid.Font;
        if (mWaarde == null)
        {
          mWaarde = DhKleurverwijzing.Empty;
        }
        mWaarde.Teken(e.Graphics, e.ClipRectangle, Achtergrond, Voorgrond, Letter, false,
          false, false, false);

        return;
      }


      /// <summary>
      /// Knopbreedte vastzetten
      /// </summary>
      /// <param name="sender"></param>
      /// <param name="e"></param>
      private void BrowseKnop_Resize(object sender, EventArgs e)
      {
        // Fixed width 19 so docking cannot widen the button.
        mBrowseKnop.Width = 19;
        return;
      }


      /// <summary>
      /// Klik op knop
      /// </summary>
      /// <param name="sender"></param>
      /// <param name="e"></param>
      private void BrowseKnop_Click(object sender, EventArgs e)
      {
        // Disposing the dialog from the manager after use.
        using (KleurbeheerDialoog K = DhKleurenManager.KleurbeheerDialoog)
        {
          // Enkelvoudige selectiemodus bij dit grid
          List<DhKleurverwijzing> Selectie = new List<DhKleurverwijzing>();
          Selectie.Add(mWaarde);
          K.Multiselectie = false;
          K.Selectie = Selectie;
          if (K.ShowDialog((Control) sender) == DialogResult.OK)
          {
            // An empty choice becomes the empty colour.
            if (K.Selectie.Count > 0)
            {
              mWaarde = K.Selectie[0];
            }
            else
            {
              mWaarde = DhKleurverwijzing.Empty;
            }
            // Repaints the panel with the new colour.
            Control.Invalidate();
          }
        }

        return;
      }


      /// <summary>
      /// Creeer control
      /// </summary>
      protected override Control CreateControl()
      {
        mBrowseKnop = new System.Windows.Forms.Button();
        mBrowseKnop.Anchor = ((AnchorStyles.Top | AnchorStyles.Bottom) | AnchorStyles.Right);
        mBrowseKnop.Dock = DockStyle.Right;
        mBrowseKnop.BackColor = SystemColors.Control;
        mBrowseKnop.Text = "...";
        
        // Routines aan knop binden
        mBrowseKnop.Click += new EventHandler(BrowseKnop_Click);
        mBrowseKnop.Resize += new EventHandler(BrowseKnop_Resize);

        // Creatie container van de knop
        Control C = new Control();
        C.Paint += Paneel_Paint;
        C.Controls.Add(mBrowseKnop);

        return C;
      }


      /// <summary>
      /// 
      /// </summary>
      /// <param name="cellContext"></param>
      /// <param name="editorControl"></param>
      protected override void OnStartingEdit(CellContext cellContext, Control editorControl)
      {
        base.OnStartingEdit(cellContext, editorControl);
        // The button gets focus so Enter or Space opens the dialog.
        mBrowseKnop.Select();

        return;
      }


      /// <summary>
      /// 
      /// </summary>
      public override object GetEditedValue()
      {
        return mWaarde;
      }


      /// <summary>
      /// 
      /// </summary>
      /// <param name="editValue"></param>
      public override void SetEditValue(object editValue)
      {
        // Throws if the value is not a DhKleurverwijzing; null passes through.
        mWaarde = (DhKleurverwijzing) editValue;
        return;
      }
    }



    /// <summary>
    /// 
    /// </summary>
    internal class KleurComparer : IComparer
    {
      /// <summary>
      /// 
      /// </summary>
      public int Compare(object x, Object y)
      {
        // Null colours compare as the empty colour.
        DhKleurverwijzing XKleur = (DhKleurverwijzing) ((Real.Cell) x).Value;
        if (XKleur == null)
        {
          XKleur = DhKleurverwijzing.Empty;
        }

        DhKleurverwijzing YKleur = (DhKleurverwijzing) ((Real.Cell) y).Value;
        if (YKleur == null)
        {
          YKleur = DhKleurverwijzing.Empty;
        }

        return XKleur.CompareTo(YKleur);
      }
    }



    /// <summary>
    /// Een view voor cellen met een afbeelding
    /// </summary>
    internal class AfbeeldingView : Cell
    {
      /// <summary>
      /// 
      /// </summary>
      public AfbeeldingView() : base()
      {
        ImageAlignment = DevAge.Drawing.ContentAlignment.MiddleCenter;
      }


      /// <summary>
      /// Kloonconstructor
      /// </summary>
      /// <param name="Bron">De Viewcontrol</param>
      public AfbeeldingView(AfbeeldingView Bron) : this()
      {
      }
    }

    internal class AfbeeldingComparer : IComparer
    {
      /// <summary>
      /// 
      /// </summary>
      public int Compare(object x, Object y)
      {
        // Sorting uses the image Tag; a cell without an image counts as a null tag.
        System.Drawing.Image XAfbeelding = (System.Drawing.Image) ((Real.Cell) x).Value;
        System.Drawing.Image YAfbeelding = (System.Drawing.Image) ((Real.Cell) y).Value;
        Object XIndex = (XAfbeelding == null) ? null : XAfbeelding.Tag;
        Object YIndex = (YAfbeelding == null) ? null : YAfbeelding.Tag;

        // Null tags sort first.
        if (XIndex == null)
        {
          if (YIndex == null)
          {
            return 0;
          }
          else
          {
            return -1;
          }
        }
        else if (YIndex == null)
        {
          return 1;
        }
        else if ((XIndex.GetType() == YIndex.GetType()) && (XIndex is IComparable))
        {
          return ((IComparable) XIndex).CompareTo(YIndex);
        }
        else
        {
          // Tags of different or non-comparable types count as equal.
          return 0;
        }
      }
    }



    /// <summary>
    /// De datumveldview heeft als eigenschap de null-tekst te tonen
    /// </summary>
    internal class DatumView : Cell
    {
      /// <summary>
      /// De null-tekst voor deze view
      /// </summary>
      private String mNullTekst = String.Empty;

      /// <summary>
      /// Null-tekst
      /// </summary>
      public String NullTekst
      {
        get
        {
          return mNullTekst;
        }
        set
        {
          mNullTekst = value;
        }
      }

      /// <summary>
      /// 
      /// </summary>
      public DatumView()
        : base()
      {
        TextAlignment = DevAge.Drawing.ContentAlignment.MiddleLeft;
        return;
      }


      /// <summary>
      /// Kloonconstructor
      /// </summary>
      /// <param name="Bron">View te kopieren</param>
      public DatumView(DatumView Bron)
        : this()
      {
        NullTekst = Bron.NullTekst;
        return;
      }


      /// <summary>
      /// 
      /// </summary>
      /// <param name="cellContext"></param>
      /// <param name="e"></param>
      /// <param name="p_ClientRectangle"></param>
      protected override void DrawCell_ImageAndText(CellContext cellContext, PaintEventArgs e,
        Rectangle p_ClientRectangle)
      {
        // celwaarde opvragen
        DateTime? D = (DateTime?) ((Real.Cell) cellContext.Cell).Value;

        // aan de hand daarvan bepalen of de NullTekst moet worden getoond
        if (!D.HasValue)
        {
          Font F = cellContext.Cell.View.Font;
          if (F == null)
          {
            F = cellContext.Grid.Font;
          }
          Color C = ControlPaint.LightLight(cellContext.Cell.View.ForeColor);
          Utilities.DrawString(e.Graphics, p_ClientRectangle, mNullTekst, StringFormat, C, F);
        }
        else
        {
          base.DrawCell_ImageAndText(cellContext, e, p_ClientRectangle);
        }

        return;
      }
    }



    /// <summary>
    /// De datumeditor
    /// </summary>
    internal class DatumEditor : SourceGrid3.Cells.Editors.DateTimePicker
    {
      /// <summary>
      /// 
      /// </summary>
      public DatumEditor()
        : base()
      {
        return;
      }


      /// <summary>
      /// Stelt te editen waarde in
      /// </summary>
      /// <param name="editValue"></param>
      public override void SetEditValue(object editValue)
      {
        if (editValue == null)
        {
          // A null date opens the picker on this fixed date instead.
          editValue = DateTime.Parse("3-3-3333");
        }

        base.SetEditValue(editValue);

        return;
      }
    }
  }
}
