using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Windows.Forms.VisualStyles;

using SourceGrid3.Cells;
using SourceGrid3.Cells.Controllers;
using SourceGrid3.Cells.Editors;
using SourceGrid3.Cells.Virtual;
using SourceGrid3.Cells.Views;
using DevAge.Drawing;
using DevAge.Windows.Forms;
using TorleVel;

using ColumnHeader = SourceGrid3.Cells.Real.ColumnHeader;


namespace DhGrid
{
  /// <summary>
  /// Een tabel gebaseerd op SourceGrid3 met extra mogelijkheden gericht op tabel-georiënteerd programmeren,
  /// opslag informatie
  /// </summary>
  public abstract partial class DhBasisGrid : UserControl
  {



    /// <summary>
    /// Voorraadruimte om informatie op te slaan
    /// </summary>
    public interface IData
    {
      /// <summary>
      /// De celsoort die de cell heeft
      /// </summary>
      CelSoorten CelSoort { get; }


      /// <summary>
      /// De inhoud van de cel
      /// </summary>
      /// <remarks>Het kan per soort cel een veranderlijk type worden</remarks>
      Object Waarde { get; set; }


      /// <summary>
      /// De cel is wel/niet wijzigbaar
      /// </summary>
      Boolean Wijzigbaar { get; set; }


      /// <summary>
      /// Informatie opgeslagen bij de cel
      /// </summary>
      Object Tag { get; set; }


      /// <summary>
      /// Het icoon dat bij de cel hoort
      /// </summary>
      Image Icoon { get; set; }


      /// <summary>
      /// Het tooltip dat bij de cel hoort
      /// </summary>
      String Tip { get; set; }


      /// <summary>
      /// true indien de data wordt weergegeven door het gemeenschappelijke Schema
      /// </summary>
      Boolean SchemaLayout { get; set; }


      /// <summary>
      /// De kleur van de achtergrond
      /// </summary>
      Color AchtergrondKleur { get; set; }


      /// <summary>
      /// De kleur van de voorgrond
      /// </summary>
      Color VoorgrondKleur { get; set; }


      /// <summary>
      /// Het lettertype
      /// </summary>
      Font Lettertype { get; set; }
    }



    /// <summary>
    /// Het informatieveld van de cel
    /// </summary>
    public abstract class Data : IData
    {
      /// <summary>
      /// De basisgrid control
      /// </summary>
      protected readonly DhBasisGrid mBasisGrid = null;

      /// <summary>
      /// De SourceGrid3 cell
      /// </summary>
      protected readonly ICell mCel = null;

      /// <summary>
      /// Aanduiding celsoort
      /// </summary>
      protected CelSoorten mCelSoort = CelSoorten.Onbepaald;

      /// <summary>
      /// De cel is wel/niet wijzigbaar
      /// </summary>
      protected Boolean mWijzigbaar = false;

      /// <summary>
      /// De tag
      /// </summary>
      protected Object mTag = null;

      /// <summary>
      /// true indien de data wordt weergegeven door het gemeenschappelijke Schema
      /// </summary>
      private Boolean mSchemaLayout = true;


      /// <summary>
      /// Initialiseer het info veld
      /// </summary>
      protected Data(DhBasisGrid BasisGrid, ICell Cel, Boolean Wijzigbaar)
      {
        // Fields are assigned before Wijzigbaar, since ZetWijzigbaar in the subclasses uses mCel
        // and mBasisGrid.
        mBasisGrid = BasisGrid;
        mCel = Cel;
        // Runs before the subclass constructor body, so mCelSoort is still Onbepaald here;
        // ZetWijzigbaar must not depend on it.
        this.Wijzigbaar = Wijzigbaar;
      }


      /// <summary>
      /// Kijken of het veld gewijzigd mag worden
      /// </summary>
      protected abstract Boolean ZetWijzigbaar(Boolean Wijzigbaar);


      /// <summary>
      /// De celsoort van de cel
      /// </summary>
      public CelSoorten CelSoort
      {
        get
        {
          return mCelSoort;
        }
      }


      /// <summary>
      /// De inhoud van de cel
      /// </summary>
      public Object Waarde
      {
        get
        {
          return mCel.Value;
        }
        set
        {
          // Null heeft geen type
          if (value == null)
          {
            // Null is always accepted, also for kinds such as Vink whose value type is bool.
            mCel.Value = null;
            return;
          }

          // Type van aanvraag
          Type TypeAanvraag = value.GetType();

          // Het type van de cel ophalen
          Type TypeCel = mBasisGrid.GeefCelType(mCelSoort);

          // Er worden soms automatisch Nullable types gebruikt, aftrekken en vergelijken met het type
          if (TypeCel.IsGenericType && (TypeCel.GetGenericTypeDefinition() == typeof(Nullable<>)))
          {
            // For example bool? becomes bool, since a boxed bool? arrives as a plain bool.
            TypeCel = Nullable.GetUnderlyingType(TypeCel);
          }

          // Achterhalen of het type eender is
          // aanvraag is Class met typecel als Interface
          if (TypeAanvraag.Equals(TypeCel) || TypeAanvraag.IsSubclassOf(TypeCel) || TypeCel.Equals(TypeAanvraag.GetInterface(TypeCel.ToString())))
          {
            mCel.Value = value;
          }
        }
      }


      /// <summary>
      /// De cel is wel/niet wijzigbaar
      /// </summary>
      public Boolean Wijzigbaar
      {
        get
        {
          return mWijzigbaar;
        }
        set
        {
          // The subclass decides the stored value; title and image cells always store false.
          mWijzigbaar = ZetWijzigbaar(value);
        }
      }


      /// <summary>
      /// Informatie opgeslagen bij de cel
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


      /// <summary>
      /// Het icoon dat bij de cel hoort
      /// </summary>
      public Image Icoon
      {
        get
        {
          return mCel.Image;
        }
        set
        {
          mCel.Image = value;
        }
      }


      /// <summary>
      /// Het tooltip dat bij de cel hoort
      /// </summary>
      public String Tip
      {
        get
        {
          return mCel.ToolTipText;
        }
        set
        {
          mCel.ToolTipText = value;
        }
      }


      /// <summary>
      /// true indien de data wordt weergegeven door het gemeenschappelijke Schema
      /// </summary>
      public Boolean SchemaLayout
      {
        get
        {
          return mSchemaLayout;
        }
        set
        {
          // verandert er iets?
          if (mSchemaLayout != value)
          {
            mSchemaLayout = value;

            // layout instellen
            if (mSchemaLayout)
            {
              ZetSchemaLayout();
            }
            else
            {
              // Gives the cell a clone so the colour and font setters below do not change the
              // shared schema view.
              ZetEigenLayout();
            }
          }
        }
      }


      /// <summary>
      /// De kleur van de achtergrond
      /// </summary>
      public Color AchtergrondKleur
      {
        get
        {
          return mCel.View.BackColor;
        }
        set
        {
          // Changes only take effect under an own layout; in schema layout the shared view is left
          // untouched.
          if (!mSchemaLayout)
          {
            mCel.View.BackColor = value;
          }
        }
      }


      /// <summary>
      /// De kleur van de voorgrond
      /// </summary>
      public Color VoorgrondKleur
      {
        get
        {
          return mCel.View.ForeColor;
        }
        set
        {
          if (!mSchemaLayout)
          {
            mCel.View.ForeColor = value;
          }
        }
      }


      /// <summary>
      /// Het lettertype
      /// </summary>
      public Font Lettertype
      {
        get
        {
          // Lettertype van de view
          if (mCel.View.Font != null)
          {
            return mCel.View.Font;
          }
          
          // Lettertype van het grid
          return mCel.Grid.Font;
        }
        set
        {
          if (!mSchemaLayout)
          {
            mCel.View.Font = value;
          }
        }
      }


      /// <summary>
      /// Toepassen van de eigen stijl
      /// </summary>
      protected abstract void ZetEigenLayout();


      /// <summary>
      /// Toepassen van met het schema overeenkomende stijl
      /// </summary>
      protected abstract void ZetSchemaLayout();
    }


    /// <summary>
    /// Het informatieveld van de titelcel
    /// </summary>
    public class TitelData : Data
    {
      /// <summary>
      /// De inhoud van de cel
      /// </summary>
      public String Waarde
      {
        // Hides the base Waarde with a typed version; through IData the untyped one is used.
        get
        {
          return base.Waarde as String;
        }
        set
        {
          base.Waarde = value;
        }
      }


      /// <summary>
      /// Of de kolom sorteerbaar is
      /// </summary>
      /// <remarks>
      /// (onveranderlijk t.o.v. het grid)
      /// </remarks>
      public Boolean Sorteerbaar
      {
        get
        {
          // Row headers are never sortable.
          return (mCel is ColumnHeader && ((ColumnHeader) mCel).AutomaticSortEnabled);
        }
      }


      /// <summary>
      /// Of de afmetingen van de titelcel aanpasbaar is
      /// </summary>
      /// <remarks>
      /// Meer specifiek de breedte
      /// </remarks>
      public Boolean AfmetingAanpasbaar
      {
        get
        {
          return (mCel is ColumnHeader && ((ColumnHeader) mCel).ResizeEnabled);
        }
        set
        {
          // Row headers ignore this setter.
          if (mCel is ColumnHeader)
          {
            ((ColumnHeader) mCel).ResizeEnabled = value;
          }
        }
      }


      /// <summary>
      /// Of de tekst moet worden gewrapt, alleen instelbaar bij eigen layout
      /// </summary>
      public Boolean WordWrap
      {
        get
        {
          return mCel.View.WordWrap;
        }
        set
        {
          if (!SchemaLayout)
          {
            mCel.View.WordWrap = value;
          }
        }
      }


      internal TitelData(DhBasisGrid BasisGrid, ICell Cel, Boolean Wijzigbaar) : base(BasisGrid, Cel, Wijzigbaar)
      {
        mCelSoort = CelSoorten.Titel;
      }


      protected override Boolean ZetWijzigbaar(Boolean Wijzigbaar)
      {
        // Title cells are never editable.
        return false;
      }


      protected override void ZetEigenLayout()
      {
        // A clone so own-layout changes affect only this cell.
        mCel.View = mBasisGrid.Schema.KloonView(mBasisGrid.Schema.TitelView);
      }


      protected override void ZetSchemaLayout()
      {
        mCel.View = mBasisGrid.Schema.TitelView;
      }
    }



    /// <summary>
    /// Het informatieveld van de tekstcel
    /// </summary>
    public class TekstData : Data
    {
      /// <summary>
      /// De inhoud van de cel
      /// </summary>
      public String Waarde
      {
        get
        {
          return base.Waarde as String;
        }
        set
        {
          base.Waarde = value;
        }
      }


      /// <summary>
      /// Of de tekst moet worden gewrapt, alleen instelbaar bij eigen layout
      /// </summary>
      public Boolean WordWrap
      {
        get
        {
          return mCel.View.WordWrap;
        }
        set
        {
          if (!SchemaLayout)
          {
            mCel.View.WordWrap = value;
          }
        }
      }


      internal TekstData(DhBasisGrid BasisGrid, ICell Cel, Boolean Wijzigbaar) : base(BasisGrid, Cel, Wijzigbaar)
      {
        mCelSoort = CelSoorten.Tekst;
      }


      protected override Boolean ZetWijzigbaar(Boolean Wijzigbaar)
      {
        // veranderd het iets?
        if (Wijzigbaar != mWijzigbaar)
        {
          if (Wijzigbaar)
          {
            // The shared text editor; all editable text cells use the same instance.
            mCel.Editor = mBasisGrid.GeefTekstEditor();
          }
          else
          {
            mCel.Editor = null;
          }
        }
        return Wijzigbaar;
      }


      protected override void ZetEigenLayout()
      {
        mCel.View = mBasisGrid.Schema.KloonView(mBasisGrid.Schema.TekstView);
      }


      protected override void ZetSchemaLayout()
      {
        mCel.View = mBasisGrid.Schema.TekstView;
      }
    }



    /// <summary>
    /// Het informatieveld van de bestandsnaamcel
    /// </summary>
    public class BestandsnaamData : Data
    {
      /// <summary>
      /// 
      /// </summary>
      private String mFilter = "Alle bestanden (*.*)|*.*";
      
      /// <summary>
      /// 
      /// </summary>
      private String mInitieleDirectory = String.Empty;


      /// <summary>
      /// De inhoud van de cel
      /// </summary>
      public String Waarde
      {
        get
        {
          return base.Waarde as String;
        }
        set
        {
          base.Waarde = value;
        }
      }


      /// <summary>
      /// Het getoonde filter in de bestandsdialoog
      /// </summary>
      /// <remarks>
      ///   String waarde voorbeeld:
      ///     Alle XML bestanden (*.xml)|*.xml|Alle bestanden (*.*)|*.*
      ///   hetgeen een keuze mogelijk maakt tussen xml bestanden of alle bestanden
      /// </remarks>
      public String Filter
      {
        get
        {
          return mFilter;
        }
        set
        {
          mFilter = value;
          // Null restores the default all-files filter.
          if (mFilter == null)
          {
            mFilter = "Alle bestanden (*.*)|*.*";
          }
        }
      }


      /// <summary>
      /// Te starten directory van de bestandsdialoog
      /// </summary>
      public String InitieleDirectory
      {
        get
        {
          return mInitieleDirectory;
        }
        set
        {
          mInitieleDirectory = value;
          // Null becomes an empty string so the dialog can be given it directly.
          if (mInitieleDirectory == null)
          {
            mInitieleDirectory = String.Empty;
          }
        }
      }


      internal BestandsnaamData(DhBasisGrid BasisGrid, ICell Cel, Boolean Wijzigbaar) : base(BasisGrid, Cel, Wijzigbaar)
      {
        mCelSoort = CelSoorten.Bestandsnaam;
      }


      protected override Boolean ZetWijzigbaar(Boolean Wijzigbaar)
      {
        // veranderd het iets?
        if (Wijzigbaar != mWijzigbaar)
        {
          if (Wijzigbaar)
          {
            mCel.Editor = mBasisGrid.GeefBestandsnaamEditor();
          }
          else
          {
            mCel.Editor = null;
          }
        }
        return Wijzigbaar;
      }


      protected override void ZetEigenLayout()
      {
        mCel.View = mBasisGrid.Schema.KloonView( mBasisGrid.Schema.TekstView);
      }


      protected override void ZetSchemaLayout()
      {
        mCel.View = mBasisGrid.Schema.TekstView;
      }
    }



    /// <summary>
    /// Het informatieveld van de tekstlijstcel
    /// </summary>
    public class TekstLijstData : Data
    {
      /// <summary>
      /// De inhoud van de cel
      /// </summary>
      public string Waarde
      {
        get
        {
          return base.Waarde as String;
        }
        set
        {
          base.Waarde = value;
        }
      }


      /// <summary>
      /// De inhoud van de lijst
      /// </summary>
      /// <remarks>Kan ook via StandardValues van de editor</remarks>
      public List<string> Lijst
      {
        get
        {
          // Returns null when StandardValues is not a List<string>.
          return mCel.Editor.StandardValues as List<String>;
        }
        set
        {
          TekstLijstEditor Editor = (TekstLijstEditor) mCel.Editor;
          // The old selected index is dropped since it may not exist in the new list.
          Editor.Control.SelectedIndex = -1;
          mCel.Editor.StandardValues = value;
        }
      }


      /// <summary>
      /// De index van de geselecteerde waarde in de lijst, -1 indien er geen index is
      /// </summary>
      public Int32 Index
      {
        get
        {
          // -1 when the value is not in the list.
          return Lijst.IndexOf(Waarde);
        }
        set
        {
          List<String> Waarden = Lijst;
          // Out-of-range indices leave the value unchanged.
          if ((value >= 0) && (value < Waarden.Count))
          {
            Waarde = Waarden[value];
          }
        }
      }


      internal TekstLijstData(DhBasisGrid BasisGrid, ICell Cel, Boolean Wijzigbaar) : base(BasisGrid, Cel, Wijzigbaar)
      {
        mCelSoort = CelSoorten.TekstLijst;
      }


      protected override Boolean ZetWijzigbaar(Boolean Wijzigbaar)
      {
        // is het al gemaakt?
        if (mCel.Editor == null)
        {
          mCel.Editor = mBasisGrid.GeefTekstLijstEditor(Wijzigbaar);
        }

        if (Wijzigbaar != mWijzigbaar)
        {
          TekstLijstEditor Editor = (TekstLijstEditor) mCel.Editor;
          // Not editable still allows choosing from the list; only typing is blocked.
          Editor.Control.ReadOnlyTextBox = !Wijzigbaar;
        }
        return Wijzigbaar;
      }


      protected override void ZetEigenLayout()
      {
        mCel.View = mBasisGrid.Schema.KloonView( mBasisGrid.Schema.TekstView);
      }


      protected override void ZetSchemaLayout()
      {
        mCel.View = mBasisGrid.Schema.TekstView;
      }
    }



    /// <summary>
    /// Het informatieveld van de vinkcel
    /// </summary>
    public class VinkData : Data
    {
      /// <summary>
      /// De waarde van de vink
      /// </summary>
      public Boolean Waarde
      {
        get
        {
          // Throws when the cell holds null.
          return (Boolean) base.Waarde;
        }
        set
        {
          base.Waarde = value;
        }
      }


      internal VinkData(DhBasisGrid BasisGrid, ICell Cel, Boolean Wijzigbaar) : base(BasisGrid, Cel, Wijzigbaar)
      {
        mCelSoort = CelSoorten.Vink;
      }


      protected override Boolean ZetWijzigbaar(Boolean Wijzigbaar)
      {
        // veranderd het iets?
        if (Wijzigbaar != mWijzigbaar)
        {
          if (Wijzigbaar)
          {
            mCel.Editor = mBasisGrid.GeefVinkEditor();
          }
          else
          {
            mCel.Editor = null;
          }
        }
        return Wijzigbaar;
      }


      protected override void ZetEigenLayout()
      {
        mCel.View = mBasisGrid.Schema.KloonView( mBasisGrid.Schema.VinkView);
      }


      protected override void ZetSchemaLayout()
      {
        mCel.View = mBasisGrid.Schema.VinkView;
      }
    }



    /// <summary>
    /// Het informatieveld van de trivinkcel
    /// </summary>
    public class TriVinkData : Data
    {
      /// <summary>
      /// De waarde van de trivink
      /// </summary>
      public Boolean? Waarde
      {
        get
        {
          return base.Waarde as Boolean?;
        }
        set
        {
          base.Waarde = value;
        }
      }


      internal TriVinkData(DhBasisGrid BasisGrid, ICell Cel, Boolean Wijzigbaar) : base(BasisGrid, Cel, Wijzigbaar)
      {
        mCelSoort = CelSoorten.TriVink;
      }


      protected override Boolean ZetWijzigbaar(Boolean Wijzigbaar)
      {
        // veranderd het iets?
        if (Wijzigbaar != mWijzigbaar)
        {
          if (Wijzigbaar)
          {
            // A tri-state cell has no editor; editability is the presence of the shared
            // controller, which the view also checks.
            mCel.AddController(mBasisGrid.GeefTriVinkController());
          }
          else
          {
            mCel.RemoveController(mBasisGrid.GeefTriVinkController());
          }
        }
        return Wijzigbaar;
      }


      protected override void ZetEigenLayout()
      {
        mCel.View = mBasisGrid.Schema.KloonView( mBasisGrid.Schema.TriVinkView);
      }


      protected override void ZetSchemaLayout()
      {
        mCel.View = mBasisGrid.Schema.TriVinkView;
      }
    }



    /// <summary>
    /// Het informatieveld van de kleurcel
    /// </summary>
    public class KleurData : Data
    {
      /// <summary>
      /// De getoonde kleur
      /// </summary>
      public DhKleurverwijzing Waarde
      {
        get
        {
          return base.Waarde as DhKleurverwijzing;
        }
        set
        {
          base.Waarde = value;
        }
      }


      internal KleurData(DhBasisGrid BasisGrid, ICell Cel, Boolean Wijzigbaar) : base(BasisGrid, Cel, Wijzigbaar)
      {
        mCelSoort = CelSoorten.Kleur;
      }


      protected override Boolean ZetWijzigbaar(Boolean Wijzigbaar)
      {
        // veranderd het iets?
        if (Wijzigbaar != mWijzigbaar)
        {
          if (Wijzigbaar)
          {
            mCel.Editor = mBasisGrid.GeefKleurEditor();
          }
          else
          {
            mCel.Editor = null;
          }
        }
        return Wijzigbaar;
      }


      protected override void ZetEigenLayout()
      {
        mCel.View = mBasisGrid.Schema.KloonView( mBasisGrid.Schema.KleurView);
      }


      protected override void ZetSchemaLayout()
      {
        mCel.View = mBasisGrid.Schema.KleurView;
      }
    }



    /// <summary>
    /// Het informatieveld voor een cel met afbeelding
    /// </summary>
    public class AfbeeldingData : Data
    {
      /// <summary>
      /// Getoonde afbeelding
      /// </summary>
      public Image Waarde
      {
        get
        {
          return base.Waarde as Image;
        }
        set
        {
          base.Waarde = value;
        }
      }


      internal AfbeeldingData(DhBasisGrid BasisGrid, ICell Cel, Boolean Wijzigbaar) : base(BasisGrid, Cel, Wijzigbaar)
      {
        mCelSoort = CelSoorten.Afbeelding;
      }


      protected override Boolean ZetWijzigbaar(Boolean Wijzigbaar)
      {
        // Een afbeeldingcel is nooit wijzigbaar
        mCel.Editor.EnableEdit = false;
        return false;
      }


      protected override void ZetEigenLayout()
      {
        mCel.View = mBasisGrid.Schema.KloonView( mBasisGrid.Schema.AfbeeldingView);
      }


      protected override void ZetSchemaLayout()
      {
        mCel.View = mBasisGrid.Schema.AfbeeldingView;
      }
    }



    /// <summary>
    /// Het informatieveld voor een cel met datum
    /// </summary>
    public class DatumData : Data
    {
      /// <summary>
      /// De getoonde datum
      /// </summary>
      public DateTime? Waarde
      {
        get
        {
          // A null value gives a DateTime? without value.
          return (DateTime?) base.Waarde;
        }
        set
        {
          base.Waarde = value;
        }
      }


      internal DatumData(DhBasisGrid BasisGrid, ICell Cel, Boolean Wijzigbaar) : base(BasisGrid, Cel, Wijzigbaar)
      {
        mCelSoort = CelSoorten.Datum;
      }


      protected override Boolean ZetWijzigbaar(Boolean Wijzigbaar)
      {
        if (Wijzigbaar != mWijzigbaar)
        {
          if (Wijzigbaar)
          {
            mCel.Editor = mBasisGrid.GeefDatumEditor();
          }
          else
          {
            mCel.Editor = null;
          }
        }
        return Wijzigbaar;
      }


      protected override void ZetEigenLayout()
      {
        mCel.View = mBasisGrid.Schema.KloonView( mBasisGrid.Schema.DatumView);
      }


      protected override void ZetSchemaLayout()
      {
        mCel.View = mBasisGrid.Schema.DatumView;
      }
    }
  }
}
