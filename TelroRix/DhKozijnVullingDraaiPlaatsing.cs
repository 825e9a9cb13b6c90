/*
 * Models the placement of a turning or sliding sash infill inside a window frame: the sash profile
 * placements around its face, the fixed infill placed inside them and, once divided, a stolp
 * profile with virtual child placements. Lees builds it from the instance model and XmlRead from
 * XML, while OpslaanIn and XmlWrite store it back. Most members branch on IsVerdeeld: divided
 * placements work through Stolpprofiel and InnerVullingPlaatsingen, undivided ones through
 * Vleugelprofielen and InnerVullingPlaatsing. Verdeel, Verschaal and the replacement methods also
 * register profile relations in the shared session view, so those calls must keep the relation
 * table and the lists in step.
 */
using LorsaLin;
using DorviNo;
using DhGebouwModel;
using DhGeometrie;
using DhGeometrieBewerkingen;
using TorleVel;
using DhObject;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;

namespace TelroRix
{
  /// <summary>
  ///  Geeft het plaatsingsobject van een draaiende vulling
  /// </summary>
  public class DhKozijnVullingDraaiPlaatsing : DhKozijnVullingPlaatsing
  {
    /// <summary>
    /// Written as the XML element name by XmlWrite; XmlRead is handed that element and finds the
    /// base part under the child element named TelroRix.DhKozijnVullingPlaatsing.
    /// </summary>
    private const string mKlasseNaam = "TelroRix.DhKozijnVullingDraaiPlaatsing";
    private const int mKlasseVersie = 1;
    /// <summary>
    /// Re-entry guard for VervangPlaatsing: while it is true, replacing one sash profile does not
    /// cascade again to the remaining sash profiles, so the recursive calls made for those profiles
    /// stop after their own replacement.
    /// </summary>
    private bool BenOverigeProfielAanHetVervangen = false;
    /// <summary>
    /// Stolp profile placement that splits this placement, set by the Verdeel methods or read from
    /// XML and cleared by VerwijderVerdeling. While it is set KanVerdelen returns false, so a
    /// divided placement is not divided a second time.
    /// </summary>
    private DhKozijnProfielPlaatsing mStolpprofiel;
    /// <summary>
    /// Sash profile placements of the undivided placement, one per outline edge after
    /// MaakPlaatsing, in the outline's edge order. Index 0 is read by SponningType and by the stolp
    /// side test in the Verdeel methods, so those need at least one entry.
    /// </summary>
    private System.Collections.Generic.List<DhKozijnProfielPlaatsing> mProfPlaatsingen = new System.Collections.Generic.List<DhKozijnProfielPlaatsing>();

    /// <summary>
    /// Constructor
    /// </summary>
    /// <param name="vulling">vulling</param>
    /// <param name="basisvlak">basisvlak</param>
    /// <param name="voorkeur">voorkeur profielset</param>
    /// <param name="randprofielen">randprofielen</param>
    public DhKozijnVullingDraaiPlaatsing(
      DhKozijnVullingDraai vulling,
      DhKozijnProfielSetVleugel voorkeur,
      DhGeometrie.DhGe2DElement basisvlak,
      System.Collections.Generic.List<DhKozijnProfielPlaatsing> randprofielen,
      DhKozijnInbouwElementPlaatType inbouwElementType = DhKozijnInbouwElementPlaatType.Onbekend, double? inbouwElementDikte = null,
      DhKozijnInbouwElementPlaat inbouwElement = null)
      : base(vulling, voorkeur, basisvlak, randprofielen, inbouwElementType, inbouwElementDikte, inbouwElement)
    {
    }

    /// <summary>
    /// Leest Kozijn uit XML
    /// </summary>
    /// <param name="ParentNode">XML node</param>
    public DhKozijnVullingDraaiPlaatsing(System.Xml.XmlNode ParentNode)
    {
      // The implicit base constructor runs first; all state, including the base part, then comes
      // from XmlRead.
      this.XmlRead(ParentNode);
    }

    /// <summary>
    /// Deep copy used by Copy: profiles, stolp and inner placements are copied through their own
    /// Copy, so changing the copy, as the Verdeel methods do with their children, leaves the source
    /// untouched. mVerhouding is a Size struct, so plain assignment copies the value.
    /// </summary>
    private DhKozijnVullingDraaiPlaatsing(DhKozijnVullingDraaiPlaatsing bron)
      : base(bron)
    {
      foreach (var item in bron.Vleugelprofielen)
      {
        this.mProfPlaatsingen.Add(item.Copy() as DhKozijnProfielPlaatsing);
      }
      if (bron.Stolpprofiel != null)
        this.mStolpprofiel = bron.Stolpprofiel.Copy() as DhKozijnProfielPlaatsing;
      this.mVerhouding = bron.mVerhouding;
      if (bron.InnerVullingPlaatsing != null)
        this.InnerVullingPlaatsing = bron.InnerVullingPlaatsing.Copy() as DhKozijnVullingPlaatsing;
      foreach (var item in bron.InnerVullingPlaatsingen)
      {
        this.InnerVullingPlaatsingen.Add(item.Copy() as DhKozijnVullingPlaatsing);
      }
    }
        /// <summary>
        /// Builds the placement from a stored instance. Lees returns false on failure, but that
        /// result is dropped here; the errors end up in the session error list instead.
        /// </summary>
        internal DhKozijnVullingDraaiPlaatsing(DhObject.DhInstantie instantie, DhGebouwModel.DhInstantiesModel project, DhGeometrie.DhGe2DElement basisvlak,
          System.Collections.Generic.List<DhKozijnProfielPlaatsing> randprofielen, DhKozijnVulling vullingDef = null)
        {
            this.Lees(instantie, project, basisvlak, randprofielen, vullingDef);
        }

    /// <summary>
    /// Geeft aanzicht schematsch van dit plaatsingsobject
    /// </summary>
    public override DhGeometrie.DhGeGeometrie AanzichtSchematisch
    {
      get
      {
        // Built only once: the result is stored through the setter further down, so later calls
        // return the stored geometry until the base value becomes null again.
        if (base.AanzichtSchematisch == null)
        {
          var aanzicht = new DhGeometrie.DhGeGeometrie();
          var snede = new DhGeometrie.DhGe2DModel(DhGeometrie.SnedeType.VoorAanzicht);
          aanzicht.Snedes.Add(snede);
          if (this.IsVerdeeld)//dan staan de innervullingen en de stolpplaatsing in deze plaatsing
          {
            // Each child contributes its drawing definitions and the elements of its first
            // section; the loop cast requires every child to be a DhKozijnVullingDraaiPlaatsing,
            // as the Verdeel methods create them.
            foreach (DhKozijnVullingDraaiPlaatsing ovul in this.InnerVullingPlaatsingen)
            {
              aanzicht.AfbeeldDefinities.Merge(ovul.AanzichtSchematisch.AfbeeldDefinities);
              snede.AddRange(ovul.AanzichtSchematisch.Snedes[0].GeefAfbeeldModel());
            }
            // A divided placement must have a stolp profile here, otherwise this access throws.
            aanzicht.AfbeeldDefinities.Merge(this.Stolpprofiel.AanzichtSchematisch.AfbeeldDefinities);
            snede.AddRange(this.Stolpprofiel.AanzichtSchematisch.Snedes[0].GeefAfbeeldModel());
          }
          else
          {
            // Undivided: the inner fill is drawn first, or the plain face in the sash drawing
            // style when there is none, and the sash profiles are then added over it.
            if (this.InnerVullingPlaatsing != null)
            {
              aanzicht.AfbeeldDefinities.Merge(this.InnerVullingPlaatsing.AanzichtSchematisch.AfbeeldDefinities);
              snede.AddRange(this.InnerVullingPlaatsing.AanzichtSchematisch.Snedes[0].GeefAfbeeldModel());
            }
            else
            {
              aanzicht.AfbeeldDefinities.Add(this.Tekenstijl);
              snede.Add(this.TekenVlak);
            }
            foreach (var profiel in this.Vleugelprofielen)
            {
              aanzicht.AfbeeldDefinities.Merge(profiel.AanzichtSchematisch.AfbeeldDefinities);
              snede.AddRange(profiel.AanzichtSchematisch.Snedes[0].GeefAfbeeldModel());
            }
          }
          this.AanzichtSchematisch = aanzicht;
        }
        return base.AanzichtSchematisch;
      }
    }

    /// <summary>
    /// Geef of stel bewegingskarkteristkiek in
    /// </summary>
    public override DhKozijnVullingDraaiRichtingEnum BewegingsKarakteristiek
    {
      set
      {
        // Non-virtual placements accept any of the listed turning, sliding or fixed values and
        // silently ignore the rest, such as the two Dubbel values or NietVanToepassing. Virtual
        // children, as the Verdeel methods make them, follow the stricter rules of the branch
        // below, also for the values those methods assign.
        if (!this.IsVirtueel)
        {
          if (value == DhKozijnVullingDraaiRichtingEnum.DraaiBinnenLinks || value == DhKozijnVullingDraaiRichtingEnum.DraaiBinnenLinksVal ||
              value == DhKozijnVullingDraaiRichtingEnum.DraaiBinnenRechts || value == DhKozijnVullingDraaiRichtingEnum.DraaiBinnenRechtsVal ||
              value == DhKozijnVullingDraaiRichtingEnum.DraaiBinnenVal ||

              value == DhKozijnVullingDraaiRichtingEnum.DraaiBuitenLinks || value == DhKozijnVullingDraaiRichtingEnum.DraaiBuitenLinksUitzet ||
              value == DhKozijnVullingDraaiRichtingEnum.DraaiBuitenRechts ||
              value == DhKozijnVullingDraaiRichtingEnum.DraaiBuitenUitzet || value == DhKozijnVullingDraaiRichtingEnum.DraaiBuitenUitzetZak ||
              value == DhKozijnVullingDraaiRichtingEnum.DraaiBuitenRechtsUitzet ||

              value == DhKozijnVullingDraaiRichtingEnum.SchuifBinnenLinks || value == DhKozijnVullingDraaiRichtingEnum.SchuifBinnenRechts ||
              value == DhKozijnVullingDraaiRichtingEnum.SchuifBuitenLinks || value == DhKozijnVullingDraaiRichtingEnum.SchuifBuitenRechts ||
              value == DhKozijnVullingDraaiRichtingEnum.SchuifVerticaal ||

              value == DhKozijnVullingDraaiRichtingEnum.VastBinnen || value == DhKozijnVullingDraaiRichtingEnum.VastBuiten)
          {
            base.BewegingsKarakteristiek = value;
          }
        }
        else
        {
          // A virtual placement keeps its side: one turning inward left may switch only between
          // DraaiBinnenLinks and DraaiBinnenLinksVal, one turning inward right only between the
          // two right values. For example, setting DraaiBinnenRechts on a child that holds
          // DraaiBinnenLinks has no effect.
          if (base.BewegingsKarakteristiek == DhKozijnVullingDraaiRichtingEnum.DraaiBinnenLinks || base.BewegingsKarakteristiek == DhKozijnVullingDraaiRichtingEnum.DraaiBinnenLinksVal)
          {
            if (value == DhKozijnVullingDraaiRichtingEnum.DraaiBinnenLinks || value == DhKozijnVullingDraaiRichtingEnum.DraaiBinnenLinksVal)
            {
              base.BewegingsKarakteristiek = value;
            }
          }
          else if (base.BewegingsKarakteristiek == DhKozijnVullingDraaiRichtingEnum.NietVanToepassing)
          {
            base.BewegingsKarakteristiek = value;
          }
          else if (base.BewegingsKarakteristiek == DhKozijnVullingDraaiRichtingEnum.DraaiBinnenRechts || base.BewegingsKarakteristiek == DhKozijnVullingDraaiRichtingEnum.DraaiBinnenRechtsVal)
          {
            if (value == DhKozijnVullingDraaiRichtingEnum.DraaiBinnenRechts || value == DhKozijnVullingDraaiRichtingEnum.DraaiBinnenRechtsVal)
            {
              base.BewegingsKarakteristiek = value;
            }
          }
        }
      }
    }

    /// <summary>
    /// Daglichtoppervlak
    /// </summary>
    public override double DaglichtOppervlak
    {
      get
      {
        // Daylight area comes from the fixed infill only: each child's inner fill when divided,
        // the own inner fill otherwise. Both casts require a DhKozijnVullingVastPlaatsing; with
        // another type or none, as yields null and the property access throws.
        double ret = 0.0;
        if (IsVerdeeld)
        {
          InnerVullingPlaatsingen.ForEach(c => { ret += (c.InnerVullingPlaatsing as DhKozijnVullingVastPlaatsing).DaglichtOppervlak; });
        }
        else
        {
          ret += (InnerVullingPlaatsing as DhKozijnVullingVastPlaatsing).DaglichtOppervlak;
        }
        return ret;
      }
    }

    /// <summary>
    /// Geometrie in 3D
    /// </summary>
    public override DhGeometrie.DhGeGeometrie Geometrie3D
    {
      get
      {
        // Built lazily by TekenVulling3D and stored back, so the merge of child and profile
        // geometry runs only while the base value is null.
        if (base.Geometrie3D == null)
        {
          this.Geometrie3D = this.TekenVulling3D();
        }
        return base.Geometrie3D;
      }
    }

    /// <summary>
    /// 3D geometrie van bewerkt voorwerp
    /// </summary>
    public override DhGeometrie.DhGeGeometrie Geometrie3DBewerkt
    {
      get
      {
        // Same lazy pattern as Geometrie3D, built by TekenVulling3DBewerkt.
        if (base.Geometrie3DBewerkt == null)
        {
          this.Geometrie3DBewerkt = this.TekenVulling3DBewerkt();
        }
        return base.Geometrie3DBewerkt;
      }
    }

    /// <summary>
    /// true als de vulling verdeeld kan worden
    /// </summary>
    public override bool KanVerdelen
    {
      get
      {
        // Division is possible once: after a Verdeel method sets the stolp profile this returns
        // false until VerwijderVerdeling clears it.
        return (Vulling.KanVerdelen && Stolpprofiel == null);
      }
    }

    /// <summary>
    /// Geef ObjectId's van bijbehorende plaatsingsobjecten
    /// </summary>
    public override DhGeometrie.DhGeObjectIds ObjectIds
    {
      get
      {
        DhGeometrie.DhGeObjectIds ret = new DhGeometrie.DhGeObjectIds();
        // Divided placements report the stolp and the children, undivided ones their sash profiles
        // and inner fill; the if/else keeps the two sets apart.
        if (this.IsVerdeeld)
        {
          if (this.Stolpprofiel != null)
          {
            ret.AddRange(this.Stolpprofiel.ObjectIds);
          }
          for (int i = 0; i < this.InnerVullingPlaatsingen.Count; i++)
            ret.AddRange(this.InnerVullingPlaatsingen[i].ObjectIds);
        }
        else
        {
          foreach (var item in this.Vleugelprofielen)
          {
            ret.AddRange(item.ObjectIds);
          }

          if (this.InnerVullingPlaatsing != null)
            ret.AddRange(this.InnerVullingPlaatsing.ObjectIds);
        }
        return ret;
      }
    }

    /// <summary>
    /// Geef sponningtype
    /// </summary>
    public override DhKozijnVullingSponningTypeEnum SponningType
    {
      get
      {
        // Decided by the first sash profile's B fit: a Binnen flag gives an inside rebate,
        // anything else Buiten. Throws when there are no sash profiles.
        if (this.Vleugelprofielen[0].ProfielSet.PasvormB.Type.HasFlag(DhKozijnPasvormTypeEnum.Binnen))
          return DhKozijnVullingSponningTypeEnum.Binnen;
        else
          return DhKozijnVullingSponningTypeEnum.Buiten;
      }
    }

    /// <summary>
    /// Stolpprofiel
    /// </summary>
    public DhKozijnProfielPlaatsing Stolpprofiel
    {
      get { return this.mStolpprofiel; }
      set { this.mStolpprofiel = value; }
    }

    /// <summary>
    /// Height ratio for a vertical split, Width parts to Height parts. The default 1:1 gives both
    /// parts the same height; Lees reads it from the stored split string and OpslaanIn writes it
    /// back.
    /// </summary>
    System.Drawing.Size mVerhouding = new System.Drawing.Size(1, 1);
    /// <summary>
    /// Verhouding
    /// </summary>
    public System.Drawing.Size Verhouding
    {
      get { return this.mVerhouding; }
      set { this.mVerhouding = value; }
    }

    /// <summary>
    /// ToepassinsOmschrijving
    /// </summary>
    public override string ToepassingOmschrijving
    {
      get
      {
        // The left and bottom sash profiles supply the widths in the text; either may be missing,
        // in which case its part is left out.
        DhKozijnProfielPlaatsing linksProfiel = this.Vleugelprofielen.Find(c => c.ToepassingRichting == DhKozijnOrientatieEnum.Links);
        DhKozijnProfielPlaatsing onderneerProfiel = this.Vleugelprofielen.Find(c => c.ToepassingRichting == DhKozijnOrientatieEnum.Onder);
        var vulling = this.Vulling as DhKozijnVullingDraai;
        var ret = "Raam ";
        // Vulling must be a DhKozijnVullingDraai for this access; the text starts with Raam or
        // Deur, followed by the rebate name.
        if (vulling.Soort == DhKozijnVullingDraaiSoortEnum.Deur)
          ret = "Deur ";
        ret = ret + this.Vulling.SponningNaam + " ";
        if (linksProfiel != null)
        {
          // Wood series show the left profile's full width, other materials its view width. The
          // bottom width is appended in brackets only when its view width differs from the left
          // one beyond a tolerance of 10, so a left view width of 67 and a bottom one of 90 add a
          // bracketed bottom width after the left one.
          if (DhKozijnSessieFactory.Huidig().ActieveSerie.HoofdMateriaal == DhKozijnHoofdMateriaalEnum.Hout)
            ret += DhKozijnExtensions.Afronden(linksProfiel.ProfielSet.Breedte);
          else
            ret += DhKozijnExtensions.Afronden(linksProfiel.ProfielSet.AanzichtBreedte);
          ret += "mm";
          if (onderneerProfiel != null)
          {
            if (linksProfiel.ProfielSet.AanzichtBreedte.EqualsMetTolerantie(onderneerProfiel.ProfielSet.AanzichtBreedte, 10d) == false)
              ret += " (" + DhKozijnExtensions.Afronden(onderneerProfiel.ProfielSet.AanzichtBreedte)
                          + "mm)";
          }
        }
        string rechting = "";
        // Maps the movement to a suffix; the fixed values, NietVanToepassing and any other
        // unlisted value add nothing. The full text also serves as the instance name in OpslaanIn
        // and as 3D info in TekenVulling3DBewerkt.
        switch (BewegingsKarakteristiek)
        {
          case DhKozijnVullingDraaiRichtingEnum.DraaiBuitenLinks:
            rechting = " linksdraaiend";
            break;
          case DhKozijnVullingDraaiRichtingEnum.DraaiBuitenRechts:
            rechting = " rechtsdraaiend";
            break;
          case DhKozijnVullingDraaiRichtingEnum.DraaiBuitenUitzet:
            rechting = " uitzet";
            break;
          case DhKozijnVullingDraaiRichtingEnum.DraaiBinnenLinks:
            rechting = " linksdraaiend";
            break;
          case DhKozijnVullingDraaiRichtingEnum.DraaiBinnenRechts:
            rechting = " rechtsdraaiend";
            break;
          case DhKozijnVullingDraaiRichtingEnum.DraaiBinnenRechtsVal:
            rechting = " rechtsdraaiend val";
            break;
          case DhKozijnVullingDraaiRichtingEnum.DraaiBinnenLinksVal:
            rechting = " linksdraaiend val";
            break;
          case DhKozijnVullingDraaiRichtingEnum.DraaiBinnenVal:
            rechting = " val";
            break;
          case DhKozijnVullingDraaiRichtingEnum.DraaiBuitenRechtsUitzet:
            rechting = " rechtsdraaiend uitzet";
            break;
          case DhKozijnVullingDraaiRichtingEnum.DraaiBuitenLinksUitzet:
            rechting = " linksdraaiend uitzet";
            break;
          case DhKozijnVullingDraaiRichtingEnum.DraaiBuitenUitzetZak:
            rechting = " uitzet zak";
            break;
          case DhKozijnVullingDraaiRichtingEnum.SchuifBinnenLinks:
            rechting = " schuif binnen links";
            break;
          case DhKozijnVullingDraaiRichtingEnum.SchuifBinnenRechts:
            rechting = " schuif binnen rechts";
            break;
          case DhKozijnVullingDraaiRichtingEnum.SchuifBuitenLinks:
            rechting = " schuif buiten links";
            break;
          case DhKozijnVullingDraaiRichtingEnum.SchuifBuitenRechts:
            rechting = " schuif buiten rechts";
            break;
          case DhKozijnVullingDraaiRichtingEnum.SchuifVerticaal:
            rechting = " schuif verticaal";
            break;
          case DhKozijnVullingDraaiRichtingEnum.DraaiBuitenDubbel:
            rechting = " dubbel";
            break;
          case DhKozijnVullingDraaiRichtingEnum.DraaiBinnenDubbel:
            rechting = " dubbel";
            break;
          default:
            break;
        }
        ret += rechting;
        return ret.EersteHoofdletter();
      }
    }

    /// <summary>
    /// Geef vleugelprofielen van deze plaatsing
    /// </summary>
    public System.Collections.Generic.List<DhKozijnProfielPlaatsing> Vleugelprofielen
    {
      // Returns the live list, not a copy, so Lees can add to it directly; MaakPlaatsing replaces
      // the list as a whole through the private setter.
      get { return this.mProfPlaatsingen; }
      private set { this.mProfPlaatsingen = value; }
    }

    /// <summary>
    /// Bepaalt de maximale verdeling waarin dit object kan worden verdeeld.
    /// </summary>
    /// <param name="horizontaal">maximale aantal horizontale verdelingen</param>
    /// <param name="verticaal">maximale aantal verticale verdelingen</param>
    /// <returns>Waar als verdeling in dit object mogelijk is.</returns>
    public override bool BepaalMaximaleVerdeling(out int horizontaal, out int verticaal)
    {
      // Reports at most two columns and one row; both outputs stay 1 when KanVerdelen is false.
      horizontaal = 1;
      verticaal = 1;
      if (this.KanVerdelen == true)
      {
        horizontaal = 2;
        return true;
      }
      return false;
    }

    /// <summary>
    /// Maakt onafhankelijke kopie van dit object.
    /// </summary>
    /// <returns>Kopie van dit object</returns>
    public override DhKozijnPlaatsing Copy()
    {
      // Goes through the private copy constructor, so the result shares no profile or inner
      // placement objects with this one.
      return new DhKozijnVullingDraaiPlaatsing(this);
    }

    /// <summary>
    /// Geefd contourAanzicht van Plaatsing. Deze 
    /// is gebaseerd op de plaatsingen van de profielen aan de binnenkant geprojecteerd op
    /// het basisvlak.
    /// </summary>
    /// <returns>Strak aanzicht maat polygoon</returns>
    public override DhGeometrie.DhGePolygoon GeefContourmaat()
    {
      // The contour is computed from the sash profiles only, also for a divided placement.
      return DhKozijnGeometrieHelper.BepaalContourPolygoon(this.Vleugelprofielen, this, false, false);
    }

    /// <summary>
    /// Geeft het diepste vullingelement in dit object
    /// </summary>
    /// <returns>diepste vullingelement</returns>
    public override DhKozijnBasisObject GeefDiepsteVullingElement()
    {
      // A divided placement answers through its first child; an undivided one needs an inner fill,
      // otherwise this throws.
      if (this.IsVerdeeld == true)
      {
        return this.InnerVullingPlaatsingen.First().GeefDiepsteVullingElement();
      }
      return this.InnerVullingPlaatsing.GeefDiepsteVullingElement();
    }

    /// <summary>
    /// Geeft pasvorm A of B van profiel gerelateerd aan dit object
    /// </summary>
    /// <param name="segment">segment</param>
    /// <returns>pasvorm</returns>
    public override DhKozijnPasvorm GeefPasvorm(DhGeometrie.DhGeSegment segment)
    {
      // With sash profiles present, an exact segment match yields that profile's A fit. Otherwise
      // the parallel profiles are searched and the one whose midpoint lies nearest to the
      // segment's midpoint yields its B fit; no parallel profile gives null.
      if (this.Vleugelprofielen.Count > 0)
      {
        var profPlaatsing = this.Vleugelprofielen.Find(c => c.Segment.EqualsKozijnen(segment));
        if (profPlaatsing != null)
          return profPlaatsing.ProfielSet.PasvormA;
        var profPlaatsinglijst = this.Vleugelprofielen.FindAll(c => c.Segment.IsParallel(segment));
        if (profPlaatsinglijst.Count == 0)
          return null;
        if (profPlaatsinglijst.Count == 1)
          profPlaatsing = profPlaatsinglijst[0];
        else
        {
          // Nearest midpoint wins: with parallel profiles at 40 and 900 from the segment's
          // midpoint, the one at 40 is taken. On equal distances the earlier one in list order
          // stays.
          double rdelta = System.Double.MaxValue;
          for (int i = 0; i < profPlaatsinglijst.Count; i++)
          {
            double delta = profPlaatsinglijst[i].Segment.GeefTussenPunt().Afstand(segment.GeefTussenPunt());
            if (delta < rdelta)
            {
              rdelta = delta;
              profPlaatsing = profPlaatsinglijst[i];
            }
          }
        }
        return profPlaatsing.ProfielSet.PasvormB;
      }
      // Without sash profiles the fit comes from the infill definition, at the segment's end
      // direction converted from radians to degrees.
      return this.Vulling.GeefPasvorm(DhGeometrie.DhGeRichting.RadNaarGrad(segment.GeefEindRichting().HoekX()));
    }

    /// <summary>    
    /// Geef een lijst met alle plaatsingen die kunnen worden geselecteerd.
    /// </summary>
    /// <returns>Lijst met plaatsingsobjecten</returns>
    public override System.Collections.Generic.List<DhKozijnBasisObject> GeefAllePlaatsingen()
    {
      var plaatsingen = new System.Collections.Generic.List<DhKozijnBasisObject>();
      // Collects the selectable profile objects of this level, the stolp when divided and the sash
      // profiles otherwise, then recurses into the children or the inner fill.
      foreach (DhKozijnProfielPlaatsing profiel in this.GeefProfielen())
        plaatsingen.AddRange(profiel.ProfielSet.Profielen);
      if (this.IsVerdeeld)
        foreach (DhKozijnVullingPlaatsing vulling in this.InnerVullingPlaatsingen)
          plaatsingen.AddRange(vulling.GeefAllePlaatsingen());
      else if (this.InnerVullingPlaatsing != null)
        plaatsingen.AddRange(this.InnerVullingPlaatsing.GeefAllePlaatsingen());

      return plaatsingen;
    }

    /// <summary>
    /// Gef alle profielen van dit object
    /// </summary>
    /// <returns>alle profielen</returns>
    public override List<DhKozijnProfielPlaatsing> GeefAlleProfielen()
    {
      List<DhKozijnProfielPlaatsing> ret = new List<DhKozijnProfielPlaatsing>();
      if (this.IsVerdeeld)
      {
        // Stolp first, then each child's profiles. The undivided branch requires an inner fill,
        // whereas GeefAllePlaatsingen also works without one.
        ret.Add(Stolpprofiel);
        foreach (DhKozijnVullingPlaatsing vulling in this.InnerVullingPlaatsingen)
          ret.AddRange(vulling.GeefAlleProfielen());
      }
      else
      {
        ret.AddRange(this.Vleugelprofielen);
        ret.AddRange(this.InnerVullingPlaatsing.GeefAlleProfielen());
      }
      return ret;
    }

    /// <summary>
    /// Geef de profielplaatsingen van dit object
    /// </summary>
    /// <returns>lijst met profielplaatsingen</returns>
    public override List<DhKozijnProfielPlaatsing> GeefProfielen()
    {
      List<DhKozijnProfielPlaatsing> ret = new List<DhKozijnProfielPlaatsing>();
      // Only this level's profiles: the stolp for a divided placement, the sash profiles
      // otherwise. OpslaanIn, both 3D builders and GeefAllePlaatsingen rely on this split.
      if (this.IsVerdeeld)
        ret.Add(this.Stolpprofiel);
      else
        ret.AddRange(this.Vleugelprofielen);
      return ret;
    }

    /// <summary>
    /// Geef snede van plaatsing met snedelijn
    /// </summary>
    /// <param name="snedelijn">snedelijn</param>
    /// <returns>geometrie</returns>
    public override DhGeometrie.DhGeGeometrie GeefSnede(DhGeometrie.DhGePolylijn snedelijn)
    {
      DhGeometrie.DhGeGeometrie geometrie = new DhGeometrie.DhGeGeometrie();
      var lijst = new System.Collections.Generic.List<DhGeometrie.DhGeGeometrie>();
      // Base section first, then a section for each draught profile that the line cuts; null
      // results are skipped before the helper merges the list.
      DhGeometrie.DhGeGeometrie snede = base.GeefSnede(snedelijn);
      lijst.Add(snede);

      //Teken de Tochtprofielen
      foreach (DhKozijnProfielTochtPlaatsing tochtprofiel in this.Tochtprofielen)
      {
        DhGeometrie.DhGeGeometrie tochtgeometrie = tochtprofiel.GeefSnede(snedelijn);
        if (tochtgeometrie != null)
          lijst.Add(tochtgeometrie);
      }

      geometrie = DhKozijnGeometrieHelper.GeometrieSamenVoegen(lijst);

      return geometrie;
    }

    /// <summary>
    /// Geef geeft aan dat een profielplaatsing tot dit object hoort. 
    /// </summary>
    /// <param name="profiel">profiel</param>
    /// <returns>waar als profiel tot dit object behoort</returns>
    public override bool HeeftProfielPlaatsing(DhKozijnProfielPlaatsing profiel)
    {
      bool ret = false;
      // Divided: true when any child owns the profile, or when it is the stolp itself, compared by
      // reference.
      if (this.IsVerdeeld)
      {
        foreach (DhKozijnVullingPlaatsing vulling in this.InnerVullingPlaatsingen)
          if (vulling.HeeftProfielPlaatsing(profiel))
          {
            ret = true;
            break;
          }
        if (ret == false && profiel == this.Stolpprofiel)
          ret = true;
      }
      else
      {

        // Undivided: a divided inner fill is asked first, and the inner fill must be set here.
        // Sash profiles match by segment equality rather than by reference, so another placement
        // on the same segment also counts.
        if (this.InnerVullingPlaatsing.IsVerdeeld == true && this.InnerVullingPlaatsing.HeeftProfielPlaatsing(profiel))
          ret = true;

        var geefectie = this.Vleugelprofielen.Find(c => c.Segment.EqualsKozijnen(profiel.Segment)) != null;
        ret = ret || geefectie;
      }
      return ret;
    }

    /// <summary>
    /// Hertekent dit object
    /// </summary>
    public override void Herteken()
    {
      // Draught profile placements are cleared here, so they exist again only after the next
      // PlaatsTochtprofielen call.
      base.Herteken();
      this.mTochtprofielen.Clear();
    }
    /// <summary>
    /// True als het een deur is
    /// </summary>
    public bool IsDeur
    {
      get
      {
        // Null-conditional, so a missing or non-turning definition yields false instead of
        // throwing.
        return (this.Vulling as DhKozijnVullingDraai)?.Soort == DhKozijnVullingDraaiSoortEnum.Deur;
      }
    }
	
		/// <summary>
    /// Lees DhKozijnVullingDraaiPlaatsing
    /// </summary>
    /// <param name="vulling">instantie vulling</param>
    /// <param name="project">project met vulling</param>
    /// <param name="basisvlak">basisvlak</param>
    /// <param name="randprofielen">randprofielen</param>
    /// <param name="vullingDef">gewenste vulling definitie of null als volgens instantie</param>
    /// <returns>true als gelukt</returns>
    public override bool Lees(DhObject.DhInstantie vulling, DhGebouwModel.DhInstantiesModel project, DhGeometrie.DhGe2DElement basisvlak,
                                                                                        System.Collections.Generic.List<DhKozijnProfielPlaatsing> randprofielen, DhKozijnVulling vullingDef = null)
    {
      // Everything below runs inside one try: any exception is logged in the session error list
      // and Lees returns false, keeping whatever was set up to that point.
      DhKozijnSessie sessie = DhKozijnSessieFactory.Huidig();
      try
      {
        List<DhObject.DhInstantie> deelinstanties = new System.Collections.Generic.List<DhObject.DhInstantie>();
        DhKozijnVullingDraaiSoortEnum vullingssoort = DhKozijnVullingDraaiSoortEnum.Raam;
        // The first relation of the Kenmerk item selects the kind: one specific object id marks a
        // door, any other a window.
        var item = (vulling.Items["Kenmerk"]) as DhObject.DhItemDeelObject;
        if (((vulling.Model[item.Relatie[0]]) as DhObject.DhDeelObject).ObjectId == new Guid("af9da621-c680-4536-8e9d-72222f18b9c3"))
          vullingssoort = DhKozijnVullingDraaiSoortEnum.Deur;

        // Two build-up relations of the instance: the first leads to the sash profile wrappers,
        // the second to the fixed sub-fills. OpslaanIn writes to the same two relations.
        var SubVullingDraaiRelatie = (vulling.Items[new Guid("09fd2dcb-6f53-4db5-b37f-478c2f37205e")]) as DhObject.DhItemOpbouw;
        var SubVullingVastRelatie = (vulling.Items[new Guid("2d97487d-ce1a-4a83-9a51-e884797bddcf")]) as DhObject.DhItemOpbouw;

        // Stored split string in the form Verdeling width;height;Verhouding width;height, as
        // OpslaanIn writes it. For 2;1;1;1 mVerdeling becomes 2x1 and mVerhouding 1:1; with only
        // two parts the ratio keeps its value, and an unparsable part becomes 0.
        string verstek = vulling.GeefEigenschapWaarde(new Guid("22a7e5b9-c99c-4b7b-afd6-22eee29d9013"), (string)null, true, true);
        if (verstek != null)
        {
          string[] versteksplit = verstek.Split(';');
          if (versteksplit.Length > 1)
          {
            int x, y;
            int.TryParse(versteksplit[0], out x);
            int.TryParse(versteksplit[1], out y);
            this.mVerdeling = new System.Drawing.Size(x, y);
          }
          if (versteksplit.Length > 3)
          {
            int x, y;
            int.TryParse(versteksplit[2], out x);
            int.TryParse(versteksplit[3], out y);
            this.mVerhouding = new System.Drawing.Size(x, y);
          }
        }

        LorsaLin.DhBasisGuidLijst profielen = project.GeefInstantieSubInstanties(vulling.ObjectId, DhDbKlasseEnum.Instantie, SubVullingDraaiRelatie.ObjectId);
        LorsaLin.DhBasisGuidLijst subvullingen = project.GeefInstantieSubInstanties(vulling.ObjectId, DhDbKlasseEnum.Instantie, SubVullingVastRelatie.ObjectId);
        // Only the sub-fill instances are loaded here; the profile ids are resolved one by one
        // further down.
        for (int i = 0; i < subvullingen.Count; i++)
        {
          DhObject.DhInstantie instantie = project.GeefInstantie(subvullingen[i]);
          deelinstanties.Add(instantie);
        }
        this.Basisvlak = basisvlak;
        this.MaakBuitenkant(randprofielen);
        this.Tekenstijl = sessie.KleurSchema.TekenStijlAanzichtProfielVleugel;
        // Outside or inside rebate follows from the instance name containing the lowercase text
        // buiten; the same flag drives the contra fit and the fallback search by name.
        bool buiten = vulling.Naam.Contains("buiten");
        DhKozijnPasvorm pasvormContra = this.BepaalVullingPasvorm(randprofielen, buiten);
        DhKozijnSerie serie = sessie.ActieveSerie;
        // Without a given definition, the first window or door definition of the active series
        // whose fit at the first edge profile's angle suits the contra fit is taken. Failing that,
        // the first definition whose name contains buiten or binnen is used and a warning is
        // logged; the result can still be null.
        if (vullingDef == null)
        {
          double hoek = randprofielen[0].ToepassingHoek;
          if (vullingssoort == DhKozijnVullingDraaiSoortEnum.Raam)
          {

            vullingDef = serie.VullingVleugelRaam.Find(c => pasvormContra.VoldoetVoor(c.GeefPasvorm(hoek)));
            if (vullingDef == null)
            {
              string zoekstring = buiten ? "buiten" : "binnen";
              vullingDef = serie.VullingVleugelRaam.Find(c => c.Naam.IndexOf(zoekstring) > -1);
              sessie.Errors.Add(new DhKozijnError(DhKozijnErrorEnum.Waarschuwing, "Lees", "Kan vulling " + vulling.Naam + " niet vinden. pasvormcontra niet gevonden"));
            }
          }
          else
          {
            vullingDef = serie.VullingVleugelDeur.Find(c => pasvormContra.VoldoetVoor(c.GeefPasvorm(hoek)));
            if (vullingDef == null)
            {
              string zoekstring = buiten ? "buiten" : "binnen";
              vullingDef = serie.VullingVleugelDeur.Find(c => c.Naam.IndexOf(zoekstring) > -1);
              sessie.Errors.Add(new DhKozijnError(DhKozijnErrorEnum.Waarschuwing, "Lees", "Kan vulling " + vulling.Naam + " niet vinden. pasvormcontra niet gevonden"));
            }
          }
        }
        this.Vulling = vullingDef;
        // Sash profiles are read from the instance only when there is exactly one sub-fill; with
        // several, as for sliding windows, MaakPlaatsing builds them below.
        if (deelinstanties.Count == 1)
        {
          if (vulling != null)
          {
            // Each profile wrapper holds an ordered list of sub-instances: all but the last are
            // looked up as interchange profiles, first by name ignoring case, then by structure,
            // and unknown ones are skipped.
            for (int profielVolgNr = 0; profielVolgNr < profielen.Count; profielVolgNr++)
            {
              DhObject.DhInstantie profielInstWrp = project.GeefInstantie(profielen[profielVolgNr]);
              var item3 = (profielInstWrp.Items[new Guid("95ebc212-7e4c-45f2-b8a1-37a9ad101268")]) as DhObject.DhItemOpbouw;
              if (item3 != null)
              {
                LorsaLin.DhBasisGuidLijst profielInstanties = project.GeefInstantieSubInstanties(profielInstWrp.ObjectId, DhDbKlasseEnum.Instantie, item3.ObjectId);
                List<DhKozijnBasisProfiel> innerProfielenInclWissels = new List<DhKozijnBasisProfiel>();
                for (int wisselvolgnr = 0; wisselvolgnr < profielInstanties.Count - 1; wisselvolgnr++)
                {
                  DhObject.DhInstantie instWissel = project.GeefInstantie(profielInstanties[wisselvolgnr]);
                  DhKozijnProfielWissel wissel = null;

                  wissel = sessie.ActieveSerie.Wisselprofielen.Find(c => c.Naam.Equals(instWissel.Naam, StringComparison.InvariantCultureIgnoreCase));
                  if (wissel == null)
                  {
                    wissel = sessie.ActieveSerie.Wisselprofielen.Find(c => c.EqualsStructuur(instWissel));
                  }
                  if (wissel != null)
                  {
                    innerProfielenInclWissels.Add(wissel);
                  }
                }

                DhObject.DhInstantie instVleugel = null;
                DhKozijnProfielVleugel vleugelPrf = null;
                // Every sub-instance, the last included, is then tried as a turning sash profile
                // matching by structure and by contra fit type or reversibility, then by name.
                // After the loop instVleugel is the last sub-instance, whose location gives the
                // placement segment.
                foreach (System.Guid profielInstGuid in profielInstanties)
                {
                  instVleugel = project.GeefInstantie(profielInstGuid);

                  vleugelPrf = sessie.ActieveSerie.VleugelDraaiProfielen.Find(c => c.EqualsStructuur(instVleugel) && (c.PasvormContraB.Type.Equals(pasvormContra.Type) || c.PasvormContraB.Type.HasFlag(DhKozijnPasvormTypeEnum.Omkeerbaar)));
                  if (vleugelPrf == null)
                  {
                    vleugelPrf = sessie.ActieveSerie.VleugelDraaiProfielen.Find(c => c.Naam.Equals(instVleugel.Naam, StringComparison.InvariantCultureIgnoreCase));
                  }
                  if (vleugelPrf != null)
                    innerProfielenInclWissels.Add(vleugelPrf);
                }
                if (innerProfielenInclWissels.Count == 0)
                  sessie.Errors.Add(new DhKozijnError(DhKozijnErrorEnum.Fout, "Vulling plaatsen", "Kan geen vleugelprofiel " + instVleugel.Naam + " niet vinden."));
                else
                {
                  // The front contra fit comes from the first collected profile, the rear rebate
                  // fit with its glazing from the last, and the set's main index is the last
                  // position. That set and the alternatives built from the same two fits go to
                  // DhKozijnProfielSet.Find, whose result is placed.
                  DhKozijnPasvorm pasvormVrWrp = DhKozijnPasvorm.Maak(innerProfielenInclWissels.First().Instantie, new Guid("d5b34af9-d0d5-4f9b-890e-11bdb9e868ed"),
                                                                                        new Guid("5bdc8910-64d8-4c0e-bb59-19c1e945a745"),
                                                                                        new Guid("d016ead1-4c1b-44c8-aefc-21da59038b1a"),
                                                                                        new Guid("de4093a7-2a58-4381-b62c-1060716c67cf"),
                                                                                        DhKozijnPasvormSoortEnum.Contra, DhKozijnPasvormEnum.ContraB,
                                                                                        innerProfielenInclWissels.First()),
                           pasvormAchterWrp = DhKozijnPasvorm.Maak(innerProfielenInclWissels.Last().Instantie, new Guid("962bec73-54a5-4a74-94e2-bc8f717ea476"),
                                                                                        new Guid("a78451a3-ff04-48d9-8b48-78d4623df583"),
                                                                                        new Guid("a9b884fb-13dc-404e-bb89-e02b426e1f13"),
                                                                                        new Guid("a1732679-042c-4396-8d27-2a7e83421083"),
                                                                                        DhKozijnPasvormSoortEnum.Sponning, DhKozijnPasvormEnum.SponningA,
                                                                                        innerProfielenInclWissels.Last());
                  pasvormAchterWrp.VoegGlaszettingToe(new Guid("2dd7cf1f-37f8-4c1d-9add-adb187bca5a5"));
                  DhKozijnProfielSetVleugel profielsetWrp = new DhKozijnProfielSetVleugel(innerProfielenInclWissels, innerProfielenInclWissels.Count - 1, pasvormVrWrp, pasvormAchterWrp);
                  System.Collections.Generic.List<DhKozijnProfielSetVleugel> altprof = DhKozijnProfielSetVleugel.Maak(pasvormAchterWrp, pasvormVrWrp);
                  DhKozijnProfielSet set = DhKozijnProfielSet.Find(profielsetWrp, altprof.Cast<DhKozijnProfielSet>().ToList());
                  // The first segment of the stored location polyline becomes the placement
                  // segment; the profile is aligned to the inside.
                  DhGeometrie.DhGeSegment segment1 = DhKozijnProfielPlaatsing.LeesLocatie(instVleugel, project).Polylijn.Segmenten.First();
                  DhKozijnProfielVleugelPlaatsing profielVleugelPlaatsingWrp = new DhKozijnProfielVleugelPlaatsing(set, altprof, TekenVlak, segment1, new DhKozijnProfielUitlijning(DhKozijnProfielUitlijningEnum.Binnen), DhKozijnSessieFactory.Huidig().KleurSchema.TekenStijlAanzichtProfielVleugel);
                  Vleugelprofielen.Add(profielVleugelPlaatsingWrp);
                }
              }
            }
          }
          // The single sub-fill becomes the fixed inner fill, placed against the sash profiles
          // just read, using the definition's own infill when a definition is known.
          var vullingDefVulling = vullingDef == null ? null : (vullingDef as DhKozijnVullingDraai).Vulling;
          var vullingVast = DhKozijnVullingPlaatsing.MaakVullingPlaatsing(deelinstanties.First(), project, this.TekenVlak, this.Vleugelprofielen, vullingDefVulling) as DhKozijnVullingVastPlaatsing;
          this.InnerVullingPlaatsing = vullingVast;
          this.InnerVullingPlaatsing.VullingOuder = this;
          // When not every profile wrapper produced a sash profile, a warning is logged and the
          // profiles are rebuilt from the outline.
          if (profielen.Count != this.Vleugelprofielen.Count)
          {
            sessie.Errors.Add(new DhKozijnError(DhKozijnErrorEnum.Waarschuwing, "Wijzig kozijn", "Kan vulling " + vulling.Naam + " niet inlezen. Vulling wordt op basis van default gemaakt."));
            this.MaakPlaatsing(randprofielen);
          }

          sessie.Aanzicht.Relaties.Add(this, randprofielen, null);
        }
        // Runs for one or more sub-fills. MaakPlaatsing keeps any sash profile already present by
        // scaling the one parallel to each edge, and builds the others from the definition.
        if (deelinstanties.Count > 0)
        {
          this.MaakPlaatsing(randprofielen);
          sessie.Aanzicht.Relaties.Add(this, randprofielen, null);
          // Kind and build-up of the first sub-fill, together with more than one sub-fill, mark
          // the sliding case; the split size then follows the sub-fill count, e.g. two sub-fills
          // sliding vertically give 1x2, otherwise 2x1.
          var vull = deelinstanties[0].Items["Soort"] as DhObject.DhItemDeelObject;
          var soort = deelinstanties[0].Model[vull.Relatie[0]] as DhObject.DhDeelObject;
          var vull2 = deelinstanties[0].Items["Opbouw"] as DhObject.DhItemDeelObject;
          var opbouw = deelinstanties[0].Model[vull2.Relatie[0]] as DhObject.DhDeelObject;
          if (soort.ObjectId == new Guid("4aa45b1b-291b-4a99-b583-c1d827836498") && opbouw.ObjectId == new Guid("c307159e-2b76-401c-b4ef-66550229f383") && deelinstanties.Count > 1)
          {
            //dan is er een verdeling met twee schuiframen
            this.BewegingsKarakteristiek = DhKozijnVulling.draaiKenmerk(vulling.Naam);
            if (this.BewegingsKarakteristiek == DhKozijnVullingDraaiRichtingEnum.SchuifVerticaal)
            {
              this.mVerdeling = new System.Drawing.Size(1, deelinstanties.Count);
            }
            else
            {
              this.mVerdeling = new System.Drawing.Size(deelinstanties.Count, 1);
            }
          }
        }
        // Instance colour goes into the session-wide profile colours, for doors or for turning
        // parts, only while that slot is still empty, so the first placement read sets it.
        var item2 = vulling.Items["kleur"];
        if (item2 != null)//als de instantie geen kleur heeft, dan hoef je niets te doen
        {
          object wrp = item2?.Waarde;
          DhKleurverwijzing kleurRel = wrp as DhKleurverwijzing;
          if (kleurRel != null)
          {
            DhKozijnVullingDraai vulDraai = this.Vulling as DhKozijnVullingDraai;
            if (vulDraai != null)
            {
              DhKozijnProfielKleur prKleur = sessie.Aanzicht.ProfielKleuren;
              if (vulDraai.Soort == DhKozijnVullingDraaiSoortEnum.Deur)
              {
                if (prKleur.KleurDeur == null)
                  prKleur.KleurDeur = kleurRel;
              }
              else
              {
                if (prKleur.KleurDraaiendDeel == null)
                  prKleur.KleurDraaiendDeel = kleurRel;
              }
            }
          }
        }

        return true;
      }
      catch (System.Exception ex)
      {
        sessie.Errors.Exception(ex);
        return false;
      }
    }

    /// <summary>
    /// MaakPlaatsing
    /// </summary>
    /// <param name="randprofielen">randprofielen</param>
    protected override void MaakPlaatsing(System.Collections.Generic.List<DhKozijnProfielPlaatsing> randprofielen, DhKozijnInbouwElementPlaatType inbouwElementType = DhKozijnInbouwElementPlaatType.Onbekend, double? inbouwElementDikte = null, DhKozijnInbouwElementPlaat inbouwElement = null)
    {
      // Forwards with no preferred profile set.
      this.MaakPlaatsing(randprofielen, null, inbouwElementType, inbouwElementDikte, inbouwElement);
    }

    /// <summary>
    /// MaakPlaatsing
    /// </summary>
    /// <param name="randprofielen">randprofielen</param>
    /// <param name="voorkeur">voorkeurset</param>
    protected override void MaakPlaatsing(System.Collections.Generic.List<DhKozijnProfielPlaatsing> randprofielen, DhKozijnProfielSet voorkeur, DhKozijnInbouwElementPlaatType inbouwElementType = DhKozijnInbouwElementPlaatType.Onbekend, double? inbouwElementDikte = null,
      DhKozijnInbouwElementPlaat inbouwElement = null)
    {
      // Builds one sash profile per outline edge; nothing happens when the infill definition is
      // not a turning one.
      DhKozijnSessie sessie = DhKozijnSessieFactory.Huidig();
      var lijst = new System.Collections.Generic.List<DhKozijnProfielPlaatsing>();
      DhKozijnVullingDraai vulling = this.Vulling as DhKozijnVullingDraai;
      if (vulling != null)
      {
        //Bepaal de randprofielen.
        for (int i = 0; i < this.TekenVlak.Oppervlak.Buitenkant.Count; i++)
        {
          // Edge angle from its end direction; the candidates are the definition's sash sets
          // usable under that angle, ordered by the sequence number of their first profile.
          double hoek = this.TekenVlak.Oppervlak.Buitenkant[i].GeefEindRichting().HoekX();

          var randprofielsets = vulling.VleugelProfielen.Where(c => c.KanOnderHoek(hoek, false)).OrderBy(c => c.Profielen[0].VolgNummer).ToList();

          DhKozijnProfielPlaatsing profiel = null;
          List<DhKozijnProfielPlaatsing> mogelijkeParallelePlaatsingen = new System.Collections.Generic.List<DhKozijnProfielPlaatsing>();
          // An existing sash profile parallel to this edge is reused and scaled to it, which keeps
          // profiles chosen earlier, for example by Lees or by a replacement.
          if (this.Vleugelprofielen.Count > 0)
          {
            var PPlaatsing = DhKozijnGeometrieHelper.BepaalParallelPlaatsing(this.TekenvlakBuitenkant[i], this.Vleugelprofielen.ToList());
            if (PPlaatsing != null)
              mogelijkeParallelePlaatsingen.Add(PPlaatsing);
          }
          if (mogelijkeParallelePlaatsingen.Count > 0)
          {
            profiel = mogelijkeParallelePlaatsingen[0];
            profiel.Verschaal(this.TekenVlak, this.TekenvlakBuitenkant[i], mogelijkeParallelePlaatsingen[0].Uitlijning);
          }
          else
          {
            // New profile: the first candidate, narrowed by FilterDubbelenOnderHoek when that
            // leaves any, with the preferred set winning whenever it is among the candidates. At
            // least one candidate must exist for the angle, otherwise indexing throws.
            DhKozijnProfielSetVleugel set = randprofielsets[0];
            if (voorkeur != null && randprofielsets.Contains(voorkeur as DhKozijnProfielSetVleugel))
            {
              //set van voorkeur gevonden
              set = voorkeur as DhKozijnProfielSetVleugel;
            }
            List<DhKozijnProfielSetVleugel> sameHoek = randprofielsets.FilterDubbelenOnderHoek(hoek);
            if (sameHoek.Count > 0)
            {
              set = sameHoek[0];
              if (voorkeur != null && sameHoek.Contains(voorkeur as DhKozijnProfielSetVleugel))
              {
                //set van voorkeur gevonden
                set = voorkeur as DhKozijnProfielSetVleugel;
              }
            }

            profiel = new DhKozijnProfielVleugelPlaatsing(set, randprofielsets, this.TekenVlak, this.TekenvlakBuitenkant[i], new DhKozijnProfielUitlijning(DhKozijnProfielUitlijningEnum.Binnen), sessie.KleurSchema.TekenStijlAanzichtProfielVleugel);
          }
          lijst.Add(profiel);
        }
        // The new list replaces the old one whole, so profiles not matched to any edge drop out.
        this.Vleugelprofielen = lijst;

        // The inner fill follows the new profiles: an existing one is rescaled, otherwise it is
        // created from the definition's infill and linked back to this placement as its parent.
        if (vulling.Vulling != null)
        {
          if (this.InnerVullingPlaatsing != null)
          {
            this.InnerVullingPlaatsing.Verschaal(this.TekenVlak);
          }
          else
          {
            this.InnerVullingPlaatsing = DhKozijnVullingPlaatsing.MaakVullingPlaatsing(vulling.Vulling, null, TekenVlak, lijst, inbouwElementType, inbouwElementDikte, inbouwElement);
            this.InnerVullingPlaatsing.VullingOuder = this;
          }
        }
      }
    }

    /// <summary>
    /// Sla vulling op in opgegeven relatie en opgegeven instantie. Deze maakt een kopie van zichzelf 
    /// en eventuele subvullingen. 
    /// </summary>
    /// <param name="project">project</param>
    /// <param name="opbouwrelatie">opbouw relatie vulling in ouder</param>
    /// <param name="ouder">ouder</param>
    /// <returns>mislukt het dan wordt false geretourneerd</returns>
    /// <remarks>Aanroep na het aanmelden van relatie - ouder bij ouder</remarks>
    public override bool OpslaanIn(DhGebouwModel.DhInstantiesModel project, DhObject.DhItemOpbouw opbouwrelatie, DhInstantie ouder)
    {
      // Writes this placement into the project as a copy of its instance tree, then its own
      // profiles, then the sub-fills, then derived properties.
      DhKozijnSessie sessie = DhKozijnSessieFactory.Huidig();
      if (this.Instantie == null)
      {
        // Without an instance, one is made from a window or door template chosen by the
        // definition's kind.
        string item = "84a3c41f-38b4-4d19-9a1b-ee579a90cf20";
        if ((this.Vulling as DhKozijnVullingDraai).Soort == DhKozijnVullingDraaiSoortEnum.Deur)
          item = "af9da621-c680-4536-8e9d-72222f18b9c3";
        this.Instantie = DhKozijnInstantieManager.MaakInstantieVullingMetFrame(item);
      }
      // The instance is renamed to the description before copying, so the stored copy carries that
      // name; the copy, not this.Instantie, is located, marked changed and linked under the
      // parent.
      this.Instantie.WijzigNaam(this.ToepassingOmschrijving);
      DhObject.DhInstantie vulling = project.KopieerInstantieBoom(this.Instantie);
      project.WijzigInstantieLokatie(vulling.ObjectId, this.ModelLocatie());
      vulling.WijzigStatus = eWijzigStatus.DhGewijzigd;
      project.KoppelInstantie(vulling.ObjectId, opbouwrelatie.ObjectId, ouder.ObjectId);

      //ontsluitingsvulling
      DhObject.DhItemOpbouw subvullingopbouwrelatie = null, subvullingrv = null;
      // Finds in the copy the same two build-up relations that Lees reads, one for profiles and
      // one for sub-fills; either stays null if the copy lacks it.
      foreach (DhObject.DhItemOpbouw opbouwitem in vulling.GeefOpbouwItems())
        if (opbouwitem.ObjectId == new Guid("09fd2dcb-6f53-4db5-b37f-478c2f37205e"))
          subvullingopbouwrelatie = opbouwitem;
        else if (opbouwitem.ObjectId == new Guid("2d97487d-ce1a-4a83-9a51-e884797bddcf"))
          subvullingrv = opbouwitem;

      // Own-level profiles are stored first; the first failure returns false and leaves the parts
      // already written in the project.
      foreach (DhKozijnProfielPlaatsing profiel in this.GeefProfielen())
      {
        if (profiel.OpslaanIn(project, subvullingopbouwrelatie, vulling) == false)
          return false;
      }
      // Divided: the split string is read back by Lees, e.g. a 2x1 split with ratio 1:1 is stored
      // as 2;1;1;1. Children are stored under the sub-fill relation and their results are not
      // checked.
      if (this.IsVerdeeld)
      {
        // A Size of 1:1 is not empty, so the split string is always written; the split counts come
        // from this placement.
        if (this.mVerhouding.IsEmpty == false)
        {
          DhKozijnInstantieManager.ZetEigenschapWaarde(vulling, new Guid("22a7e5b9-c99c-4b7b-afd6-22eee29d9013"), string.Format("{0};{1};{2};{3}", this.mVerdeling.Width, this.mVerdeling.Height, this.Verhouding.Width, this.Verhouding.Height), true);
        }

        foreach (DhKozijnVullingPlaatsing subvulling in this.InnerVullingPlaatsingen)
        {
          subvulling.OpslaanIn(project, subvullingrv, vulling);
        }
      }
      else if (this.InnerVullingPlaatsing != null)
      {
        if (this.InnerVullingPlaatsing.OpslaanIn(project, subvullingrv, vulling) == false)
          return false;
      }
      // Derived values are stored rounded to two decimals: the daylight area, and the length and
      // height of the clear opening's bounding box when a clear opening exists.
      DhKozijnInstantieManager.ZetEigenschapWaarde(vulling, new Guid("94bb62f7-3c5e-4610-a600-880d3d199151"), Math.Round(this.DaglichtOppervlak, 2), true);
      DhGePolygoon dagmaat = this.GeefDagmaat();
      if (dagmaat != null)
      {
        DhGeBoundingBox dagboundingbox = dagmaat.BoundingBox;
        DhKozijnInstantieManager.ZetEigenschapWaarde(vulling, new Guid("47309558-c3a1-4e40-9a4a-9a1ee52a684f"), Math.Round(dagboundingbox.Lengte, 2), true);
        DhKozijnInstantieManager.ZetEigenschapWaarde(vulling, new Guid("46dc3f46-5fab-470e-9ff3-00987ccd440b"), Math.Round(dagboundingbox.Hoogte, 2), true);
      }

      DhKozijnVullingDraai vulDraai = this.Vulling as DhKozijnVullingDraai;
      if (vulDraai != null)
      {
        // Profile colours and the remaining properties are written last, on the stored copy.
        sessie.Aanzicht.ProfielKleuren.OpslaanIn(vulling, vulDraai);
      }
      this.OpslaanEigenschappen(vulling);
      return true;
    }


    /// <summary>
    /// Plaats tochtprofielen bij dit object. Pas deze aan na eventuele verplaatsing
    /// </summary>
    public override void PlaatsTochtprofielen()
    {

      // Rebuilds all draught profile placements for each sash profile, together with the frame
      // profile that sash is mounted on.
      DhKozijnSessie sessie = DhKozijnSessieFactory.Huidig();
      this.mTochtprofielen.Clear();

      foreach (DhKozijnProfielVleugelPlaatsing vleugelprofiel in this.Vleugelprofielen)
      {
        List<DhKozijnProfielPlaatsing> setProfielen = new System.Collections.Generic.List<DhKozijnProfielPlaatsing>();
        setProfielen.Add(vleugelprofiel);
        System.Collections.Generic.List<DhGeometrie.DhGeBoundingBox> objVakken = new System.Collections.Generic.List<DhGeometrie.DhGeBoundingBox>();
        // Draught boxes of the sash set, moved into place by the profile's displacement.
        foreach (var hemisferenbox in vleugelprofiel.ProfielSet.TochtprofielVakken)
          objVakken.Add(hemisferenbox.Transformeer(vleugelprofiel.Verplaatsing));
        DhGeometrie.DhGeTransformatie objVerplaatsingT = new DhGeometrie.DhGeTransformatie(), spiegelingsTransformatie = new DhGeometrie.DhGeTransformatie();
        spiegelingsTransformatie.SpiegelY(0);

        // Relatie may be null; then no mounting profile is used and only the sash's own boxes and
        // points count.
        DhKozijnProfielPlaatsing montageprofiel = vleugelprofiel.Relatie?.BevatMontageProfiel;
        bool tegenKlok = false;
        // With a mounting profile, its boxes are shifted by the offset between the sash's B anchor
        // and the mounting profile's A anchor, both in the left-view section's local coordinates
        // with z dropped. For an intermediate mounting profile running counter-clockwise around
        // the face centre, the negated B anchor is used instead and the points are mirrored later.
        if (montageprofiel != null)
        {
          var staandeSet = vleugelprofiel.ProfielSet.Geometrie.Snedes[DhGeometrie.SnedeType.SnedeNaarLinks];
          var posMontageS = staandeSet.TransformeerNaarLokaal(montageprofiel.ProfielSet.PasvormA.Ankerpunt);
          if (montageprofiel.IsTussenPlaatsing == true)
          {
            if (montageprofiel.IsTegenDeKlok(this.Basisvlak.BoundingBox.Midden))
            {
              posMontageS = -staandeSet.TransformeerNaarLokaal(montageprofiel.ProfielSet.PasvormB.Ankerpunt);
              tegenKlok = true;
            }
          }
          var posVleugelS = staandeSet.TransformeerNaarLokaal(vleugelprofiel.ProfielSet.PasvormB.Ankerpunt);
          DhGeometrie.DhGePunt posVerschilS = posVleugelS - posMontageS;
          posVerschilS.z = 0;
          objVerplaatsingT.Verplaats(posVerschilS);
          foreach (var item in montageprofiel.ProfielSet.TochtprofielVakken)
          {
            var B = item.Transformeer(objVerplaatsingT);
                        objVakken.Add(B);
          }
          setProfielen.Add(montageprofiel);
        }
        // Boxes are scanned from the end: when an earlier box lies inside box i after both are
        // split at their intersections, box i moves to the merged list and is dropped. Removing at
        // i does not disturb the outer loop because it runs downward.
        var gemergeVakken = new System.Collections.Generic.List<DhGeometrie.DhGeBoundingBox>();
        for (int i = objVakken.Count - 1; i >= 0; i--)
        {
          for (int j = 0; j < i; j++)
          {
            var ioptvlak = DhKozijnExtensions.PolygoonLokaal(objVakken[i]);
            var jopivlak = DhKozijnExtensions.PolygoonLokaal(objVakken[j]);
            ioptvlak.SnijEnSplits(jopivlak);
            if (jopivlak.LigtBinnen(ioptvlak))
            {
              gemergeVakken.Add(objVakken[i]);
              objVakken.RemoveAt(i);
              break;
            }
          }
        }
        // Points already used, so a draught point shared by the sash set and the frame set yields
        // one draught profile.
        var geplaatstuit = new List<DhGePunt>();
        foreach (var vak in objVakken)
        {

          foreach (var profPlaatsing in setProfielen)
          {

            for (int pindex = 0; pindex < profPlaatsing.ProfielSet.TochtprofielPunten.Count; pindex++)
            {
              DhKozijnTochtPunt passiepunt = profPlaatsing.ProfielSet.TochtprofielPunten[pindex];
              DhKozijnTochtPunt puntlokaal = new DhKozijnTochtPunt(passiepunt);
              // Frame profile points get the same shift as the frame boxes, combined with the Y
              // mirror in the counter-clockwise case.
              if (profPlaatsing is DhKozijnProfielKaderPlaatsing)
              {
                if (tegenKlok)
                {
                  puntlokaal.Verplaats(spiegelingsTransformatie * objVerplaatsingT);
                }
                else
                  puntlokaal.Verplaats(objVerplaatsingT);
              }
              DhKozijnProfielTochtPlaatsing tochtProfielPlaatsing;
              // Placement is attempted only for points not yet used. On success the profile's 3D
              // line is copied and moved to the point, which goes from the base profile's section
              // to global coordinates, through the placement matrix, and into the local
              // coordinates of the session's schematic front view.
              if (geplaatstuit.FirstOrDefault(c => c.Equals(puntlokaal.Punt)) == null)
                if (DhKozijnProfielTochtPlaatsing.ProbeerPlaatsing(vak, gemergeVakken, puntlokaal, profPlaatsing, out tochtProfielPlaatsing))
                {
                  var tochtlijn = (profPlaatsing.GeefSegment3D(true) as DhGeometrie.DhGeObject).Copy() as DhGeometrie.DhGeSegment;
                  DhGeometrie.DhGeTransformatie transobj = new DhGeometrie.DhGeTransformatie();
                  DhGeometrie.DhGePunt puntcopy = (passiepunt.Punt as DhGeometrie.DhGeObject).Copy() as DhGeometrie.DhGePunt;
                  DhGeometrie.DhGePunt globalpunt = profPlaatsing.ProfielSet.BasisProfiel.Geometrie.Snedes[profPlaatsing.ProfielSet.BasisProfiel.Snedetype].TransformeerNaarGlobaal(puntcopy);
                  globalpunt = globalpunt * profPlaatsing.TransformatieMatrix;
                  globalpunt = sessie.Aanzicht.AanzichtSchematisch.Snedes[DhGeometrie.SnedeType.VoorAanzicht].TransformeerNaarLokaal(globalpunt);
                  transobj.Verplaats(globalpunt);
                  tochtlijn.Transformeer(transobj);
                  tochtProfielPlaatsing.ZetSegment3D(tochtlijn);
                  this.Tochtprofielen.Add(tochtProfielPlaatsing);

                  geplaatstuit.Add(puntlokaal.Punt);
                }
            }
          }
        }

      }
      // Draught profiles are grouped by the z of their start point with a tolerance of 1. Each
      // group goes to BepaalContourPolygoon, with the last flag set when the group has fewer
      // members than there are sash profiles, and any exception from it is ignored.
      List<double> positieGehad = new List<double>();
      for (int i = 0; i < this.Tochtprofielen.Count; i++)
      {
        if (positieGehad.Contains(this.Tochtprofielen[i].GeefSegment3D(true).BeginPunt.z) == false)
        {
          positieGehad.Add(this.Tochtprofielen[i].GeefSegment3D(true).BeginPunt.z);
          List<DhKozijnProfielPlaatsing> sameHeight = this.Tochtprofielen.Where(c => c.GeefSegment3D(true).BeginPunt.z.EqualsMetTolerantie(this.Tochtprofielen[i].GeefSegment3D(true).BeginPunt.z, 1)).Cast<DhKozijnProfielPlaatsing>().ToList();
          try
          {
            DhKozijnGeometrieHelper.BepaalContourPolygoon(sameHeight, this, false, sameHeight.Count < Vleugelprofielen.Count);
          }
          catch (Exception)
          {
          }
          // Each group member's segment is then read and set back on that member.
          foreach (DhKozijnProfielPlaatsing tochtprofiel in sameHeight)
          {
            var streklijn = tochtprofiel.GeefSegment3D(true);

            (tochtprofiel as DhKozijnProfielTochtPlaatsing).ZetSegment3D(streklijn);
          }
        }

      }
    }

    internal bool Verdeel_erik(int horizontaal, int verticaal, DhKozijnProfiel verdeelprofiel)
    {
      // Splits the placement in two at the clear opening's horizontal midpoint with a stolp
      // profile, making two virtual copies of this placement as children.
      DhKozijnSessie sessie = DhKozijnSessieFactory.Huidig();
      this.mVerdeling = new System.Drawing.Size(horizontaal, verticaal);
      var isStolpvleugel = verdeelprofiel is DhKozijnProfielStolpVleugel;
      DhKozijnOrientatieEnum stolpVleugelZijde = DhKozijnOrientatieEnum.Geen;
      // For a stolp wing, the side is left when its rebate A fit suits the first sash profile's B
      // fit, right otherwise.
      if (isStolpvleugel)
      {
        if ((verdeelprofiel as DhKozijnProfielStolpVleugel).PasvormSponningA.VoldoetVoor(this.Vleugelprofielen[0].ProfielSet.PasvormB))
        {
          stolpVleugelZijde = DhKozijnOrientatieEnum.Links;
        }
        else
          stolpVleugelZijde = DhKozijnOrientatieEnum.Rechts;
      }
      var boundingBox = this.Basisvlak.BoundingBox;
      DhKozijnProfielSetStolp setWrap = new DhKozijnProfielSetStolp(verdeelprofiel as DhKozijnProfielStolp);
      List<DhKozijnProfielSet> alternatives = DhKozijnProfielSetStolp.MaakVarianten((this.Vulling as DhKozijnVullingDraai).StolpProfielen);
      var buitenZijde = this.GeefDagmaat();
      var buitenbox = buitenZijde.BoundingBox;
      DhGeometrie.DhGePunt snedemidden = buitenbox.Midden;
      // Vertical cut line at the midpoint x across the full face height, shortened later to the
      // clear opening.
      DhGeometrie.DhGePunt beginSnede = new DhGeometrie.DhGeRichting(snedemidden.x, boundingBox.LinksOnderVoor.y, boundingBox.LinksOnderVoor.z);
      DhGeometrie.DhGePunt eindSnede = new DhGeometrie.DhGeRichting(snedemidden.x, boundingBox.RechtsBovenVoor.y, boundingBox.RechtsBovenVoor.z);
      DhGeometrie.DhGeSegment snedelijn = new DhGeometrie.DhGeLijnSegment(beginSnede, eindSnede);

      //lijst met nieuwe vlakken
      var nieuwevlakken = DhKozijnGeometrieHelper.splitsVlakken(snedemidden.x - boundingBox.LinksOnderVoor.x, boundingBox, 0);
      snedelijn.Inkorten(buitenZijde);

      //maak plaatsing op regels
      var tekenRegels = sessie.KleurSchema.TekenStijlAanzichtProfielStolp;
      // The stolp is a middle-aligned intermediate placement, registered with this placement in
      // the session relations and pointed back at it.
      var stolpplaatsing = new DhKozijnProfielStolpPlaatsing(setWrap, alternatives, TekenVlak, snedelijn, tekenRegels) { IsTussenPlaatsing = true, Uitlijning = new DhKozijnProfielUitlijning(DhKozijnProfielUitlijningEnum.Midden) };
      this.mStolpprofiel = stolpplaatsing;
      sessie.Aanzicht.Relaties.Add(this.mStolpprofiel, this);
      this.mStolpprofiel.Relatie.ZitInVulling = this;
      var randprofielen = this.Relatie.BevatRandprofielen;

      //maak de jongen
      foreach (DhGeometrie.DhGePolygoon deelVlak in nieuwevlakken)
      {
        // Each child is a virtual copy with its new face converted to global coordinates. Each of
        // its edges takes the parent's edge profile on the matching outer edge's carrier, or the
        // stolp for the cut edge; an edge matching neither throws.
        DhKozijnVullingDraaiPlaatsing innerVullingWrap = this.Copy() as DhKozijnVullingDraaiPlaatsing;
        innerVullingWrap.IsVirtueel = true;
        DhKozijnVullingDraaiPlaatsing inner = innerVullingWrap;
        DhGeometrie.DhGePolygoon global = this.Basisvlak.Oppervlak.BasisVlak.TransformeerNaarGlobaal(deelVlak);
        DhGeometrie.DhGe2DElement child2dElement = DhKozijnGeometrieHelper.MaakVlak(@global, this.Tekenstijl);


        inner.Basisvlak = child2dElement;
        List<DhKozijnProfielPlaatsing> randjongen = new List<DhKozijnProfielPlaatsing>();

        //de plaatsingen van de randprofielen worden bepaald voor de jongen.
        for (int rand = 0; rand < global.Count; rand++)
        {
          bool gelukt = false;
          for (int c = 0; c < this.Buitenkant.Count; c++)
          {
            if (global[rand].ZelfdeDragerKozijnen(this.Buitenkant[c]))
            {
              var prof = randprofielen.Find(p => p.Segment.EqualsKozijnen(this.Buitenkant[c]));
              randjongen.Add(prof);
              gelukt = true;
              break;
            }
          }
          if (gelukt == false && global[rand].ZelfdeDragerKozijnen(stolpplaatsing.Segment))
          {
            randjongen.Add(stolpplaatsing);
            gelukt = true;
          }
          if (gelukt == false)
            throw new TelroRix.DhKozijnException("Kan geen randprofiel bepalen bij verdeling.");
        }
        this.InnerVullingPlaatsingen.Add(inner);
        sessie.Aanzicht.Relaties.Add(inner, randjongen, this);
      }

      // For a stolp wing, the affected child is the first, or the last when the side is left; its
      // sash profile on that side becomes the stolp's wing and is replaced by the stolp in the
      // relations. Without such a profile an error is logged and false is returned, with the
      // children already added.
      if (isStolpvleugel)
      {
        DhKozijnVullingDraaiPlaatsing saiteyasuo = this.InnerVullingPlaatsingen.First() as DhKozijnVullingDraaiPlaatsing;
        if (stolpVleugelZijde == DhKozijnOrientatieEnum.Links)
          saiteyasuo = this.InnerVullingPlaatsingen.Last() as DhKozijnVullingDraaiPlaatsing;
        var conflictprofielWrp = saiteyasuo.Vleugelprofielen.Find(c => c.ToepassingRichting == stolpVleugelZijde);
        DhKozijnProfielPlaatsing conflictprofiel = conflictprofielWrp;
        if (conflictprofiel != null)
        {
          //de juiste profielset pakken voor stolpvleugelprofiel
          var indexConflict = saiteyasuo.Vleugelprofielen.IndexOfProfiel(conflictprofiel);
          if (conflictprofiel.ToepassingRichting == stolpVleugelZijde)
          {
            (this.mStolpprofiel as DhKozijnProfielStolpPlaatsing).Vleugel = conflictprofiel as DhKozijnProfielVleugelPlaatsing;
            sessie.Aanzicht.Relaties.Replace(conflictprofiel, this.mStolpprofiel);
          }
        }
        else
        {
          sessie.Errors.Add(new DhKozijnError(DhKozijnErrorEnum.Fout, "Stolpplaatsing", "Kan vleugelprofiel niet vervangen door stolpvleugelprofiel."));
          return false;
        }
      }

      // Requires at least two children: inward left and inward right by default, with the Val
      // variant on the side the parent had it.
      this.InnerVullingPlaatsingen[0].BewegingsKarakteristiek = DhKozijnVullingDraaiRichtingEnum.DraaiBinnenLinks;
      this.InnerVullingPlaatsingen[1].BewegingsKarakteristiek = DhKozijnVullingDraaiRichtingEnum.DraaiBinnenRechts;
      if (this.BewegingsKarakteristiek == DhKozijnVullingDraaiRichtingEnum.DraaiBinnenRechtsVal)
      {
        this.InnerVullingPlaatsingen[1].BewegingsKarakteristiek = DhKozijnVullingDraaiRichtingEnum.DraaiBinnenRechtsVal;
      }
      else if (this.BewegingsKarakteristiek == DhKozijnVullingDraaiRichtingEnum.DraaiBinnenLinksVal)
      {
        this.InnerVullingPlaatsingen[0].BewegingsKarakteristiek = DhKozijnVullingDraaiRichtingEnum.DraaiBinnenLinksVal;
      }

      foreach (DhKozijnVullingPlaatsing jongen in this.InnerVullingPlaatsingen)
      {
        // Children are rescaled to their faces before this placement is redrawn.
        jongen.Verschaal();
      }
      this.Herteken();

      return true;
    }

    internal override bool Verdeel(int horizontaal, int verticaal, DhKozijnVullingKeuzeItem vulling)
    {
      // A 1x1 request is no division and returns false without changes.
      if (horizontaal <= 1 && verticaal <= 1)
        return false;

      List<DhKozijnProfielStolp> wrapstolps = (this.Vulling as DhKozijnVullingDraai).StolpProfielen;
      // A definition without stolp profiles cannot be divided; a message is logged and false
      // returned.
      if (wrapstolps == null || wrapstolps.Count <= 0)
      {
        DhKozijnSessieFactory.Huidig().Errors.Add(new DhKozijnError(DhKozijnErrorEnum.Melding, "Stolpplaatsing", "Serie heeft geen stolpprofielen."));
        return false;
      }
      // The rebate side of this placement selects the stolp below: for a vertical slide the first
      // one on that side whose name contains virtuele, otherwise the first one on that side
      // without it; the result may be null.
      DhKozijnPasvormTypeEnum sponZijde = this.SponningType == DhKozijnVullingSponningTypeEnum.Binnen ? DhKozijnPasvormTypeEnum.Binnen : DhKozijnPasvormTypeEnum.Buiten;

      DhKozijnProfielStolp wrapstolp = wrapstolps.Find(c => c.PasvormSponningA.VoldoetVoor(this.Vleugelprofielen[0].ProfielSet.PasvormB));
      if (this.BewegingsKarakteristiek == DhKozijnVullingDraaiRichtingEnum.SchuifVerticaal)
        wrapstolp = wrapstolps.Find(c => c.PasvormSponningA.Type == sponZijde && c.Naam.Contains("virtuele"));
      else
        wrapstolp = wrapstolps.Find(c => c.PasvormSponningA.Type == sponZijde && c.Naam.Contains("virtuele") == false);
      // A one-column two-row split takes its height ratio from the choice item before dividing.
      if (horizontaal == 1 && verticaal == 2)
      {
        this.mVerhouding = vulling.Verhouding;
        
        return this.Verdeel(horizontaal, verticaal, wrapstolp, vulling);
      }
      return this.Verdeel(horizontaal, verticaal, wrapstolp, vulling);
    }

    internal override bool Verdeel(int horizontaal, int verticaal, DhKozijnProfiel verdeelprofiel, DhKozijnVullingKeuzeItem keuzeitem = null)
    {
      DhKozijnSessie sessie = DhKozijnSessieFactory.Huidig();
      // Glazing bar grid from the choice item, 1x1 without one.
      var glasRoedes = keuzeitem != null ? keuzeitem.GlasRoedes : new System.Drawing.Size(1, 1);
      bool hvirtueel = false, vvirtueel = false;
      this.mVerdeling = new System.Drawing.Size(horizontaal, verticaal);
      DhKozijnVullingDraai draai = this.Vulling as DhKozijnVullingDraai;
      // Existing children are dropped before new ones are made; mVerdeling is set first and stays
      // set even when the method returns false further on.
      this.InnerVullingPlaatsingen.Clear();
      DhKozijnOrientatieEnum stolpVleugelZijde = DhKozijnOrientatieEnum.Geen;
      var isStolpvleugel = verdeelprofiel is DhKozijnProfielStolpVleugel;

      var buitenzijde = this.GeefDagmaat();
      var boundingBox = this.Basisvlak.BoundingBox;
      DhKozijnProfielSetStolp setWrap = new DhKozijnProfielSetStolp(verdeelprofiel as DhKozijnProfielStolp);
      List<DhKozijnProfielSet> alternatives = DhKozijnProfielSetStolp.MaakVarianten(draai.StolpProfielen);
      var randprofielen = this.Relatie.BevatRandprofielen;

      DhKozijnProfielStolpPlaatsing stolpplaatsing = null;
      var buitenbox = buitenzijde.BoundingBox;
      DhGeometrie.DhGePunt snedemidden = buitenbox.Midden;
      // Column width is the clear width divided by the column count. Example: face box from x 0,
      // clear opening from x 60 with length 1000 and two columns give offset 500, rest 560, and a
      // cut at the clear midpoint x 560.
      double offset = buitenbox.Lengte / horizontaal;
      DhGeometrie.DhGePunt beginSnede = null; DhGeometrie.DhGePunt eindSnede = null;
      List<DhGeometrie.DhGePolygoon> nieuwevlakken = null;
      // Columns take precedence; rows are used only when horizontaal is 1. One of the two must
      // exceed 1, otherwise the cut points stay null.
      if (horizontaal > 1)
      {
        var rest = (buitenbox.LinksOnderVoor.x + offset) - boundingBox.LinksOnderVoor.x;
        beginSnede = new DhGeometrie.DhGeRichting(snedemidden.x, boundingBox.RechtsBovenVoor.y, 0);
        eindSnede = new DhGeometrie.DhGeRichting(snedemidden.x, boundingBox.LinksOnderVoor.y, 0);
        nieuwevlakken = DhKozijnGeometrieHelper.splitsVlakken(rest, boundingBox, offset);//de rest gaat naar links
      }
      else if (verticaal > 1)
      {
        // Height share from the ratio: 2:1 on a box 1500 high gives verPro 2/3, hoog1 1000 and
        // restHoog2 500, so the horizontal cut lies 500 above the bottom and the part above it is
        // 1000 high. A vertical split also switches to virtual profiles below.
        var verPro = (double)this.Verhouding.Width / (this.Verhouding.Width + this.Verhouding.Height);
        double hoog1 = boundingBox.Hoogte * verPro;
        double restHoog2 = boundingBox.Hoogte - hoog1;

        beginSnede = new DhGeometrie.DhGeRichting(boundingBox.RechtsOnderVoor.x, boundingBox.LinksOnderVoor.y + restHoog2, 0);
        eindSnede = new DhGeometrie.DhGeRichting(boundingBox.LinksOnderVoor.x, boundingBox.LinksOnderVoor.y + restHoog2, 0);
        nieuwevlakken = DhKozijnGeometrieHelper.splitsVlakkenVertikaal(hoog1, boundingBox);
        vvirtueel = true;
      }

      if (hvirtueel || vvirtueel)
      {
        // Virtual splits use the first frame profile whose name contains virtuele tussen as stolp;
        // with none, false is returned after the children have been cleared.
        var stolpenVirtueel = sessie.ActieveSerie.Kozijnprofielen.FindAll(c => c.Naam.Contains("virtuele tussen"));
        var vleugels = sessie.ActieveSerie.VleugelDraaiProfielen.FindAll(c => c.IsRaamVleugel && c.Naam.Contains("vast"));
        if (stolpenVirtueel.Count == 0)
          return false;
        setWrap = new DhKozijnProfielSetStolp(new DhKozijnProfielStolp(stolpenVirtueel[0].Instantie));
        alternatives = DhKozijnProfielSetVleugel.Maak(setWrap.PasvormA, setWrap.PasvormB).Cast<DhKozijnProfielSet>().ToList();
      }
      DhGeometrie.DhGeSegment snedelijn = new DhGeometrie.DhGeLijnSegment(beginSnede, eindSnede);
      snedelijn.Inkorten(buitenzijde);

      //maak plaatsing op regels
      var tekenRegels = sessie.KleurSchema.TekenStijlAanzichtProfielStolp;

      // The stolp placement is built on the shortened cut line as a middle-aligned intermediate
      // placement.
      stolpplaatsing = new DhKozijnProfielStolpPlaatsing(setWrap, alternatives, TekenVlak, snedelijn, tekenRegels) { Uitlijning = new DhKozijnProfielUitlijning(DhKozijnProfielUitlijningEnum.Midden), IsTussenPlaatsing = true };

      if (this.BewegingsKarakteristiek == DhKozijnVullingDraaiRichtingEnum.SchuifVerticaal)
      {
        stolpplaatsing.ProfielSet = setWrap;
        stolpplaatsing.Varianten = alternatives;
      }
      this.mStolpprofiel = stolpplaatsing;

      // A stolp wing gets its relations through the children's edge profiles below; any other
      // stolp is registered directly with this placement.
      if (isStolpvleugel)
      {
        if ((verdeelprofiel as DhKozijnProfielStolpVleugel).PasvormSponningA.VoldoetVoor(this.Vleugelprofielen[0].ProfielSet.PasvormB))
        {
          stolpVleugelZijde = DhKozijnOrientatieEnum.Links;
        }
        else
          stolpVleugelZijde = DhKozijnOrientatieEnum.Rechts;
      }
      else
        sessie.Aanzicht.Relaties.Add(this.mStolpprofiel, this);

      for (int n = 0; n < nieuwevlakken.Count; n++)
      {
        // Each new face gets a virtual copy of this placement with this placement as its parent.
        DhKozijnVullingDraaiPlaatsing dPlaatsingInner = this.Copy() as DhKozijnVullingDraaiPlaatsing;
        dPlaatsingInner.IsVirtueel = true;
        dPlaatsingInner.VullingOuder = this;
        DhGeometrie.DhGePolygoon parentVlak = nieuwevlakken[n];
        DhGeometrie.DhGePolygoon global = parentVlak;
        DhGeometrie.DhGe2DElement local = DhKozijnGeometrieHelper.MaakVlak(global, this.Tekenstijl);
        dPlaatsingInner.Basisvlak = local;
        List<DhKozijnProfielPlaatsing> randprofielenInner = new List<DhKozijnProfielPlaatsing>();

        for (int r = 0; r < parentVlak.Count; r++)
        {
          DhGeometrie.DhGeSegment rnd = parentVlak[r];
          // An edge takes the parent's edge profile on the same carrier whose segment lies within
          // 100 of the edge midpoint; a parent profile on the same line but farther away is not
          // used.
          var prof = randprofielen.Find(c => c.Segment.ZelfdeDrager(rnd) && c.Segment.BepaalAfstand(rnd.GeefTussenPunt()) < 100);
          // Otherwise the cut edge gets, for a stolp wing, a new sash placement along the cut line
          // that also becomes the stolp's wing, with the line reversed for the second child; for
          // other stolps it gets the stolp itself.
          if (prof != null)
          {
            randprofielenInner.Add(prof);
            continue;
          }
          else if (isStolpvleugel)
          {
            if (n == 0)
            {
              var pv = new DhKozijnProfielVleugelPlaatsing(setWrap, alternatives, TekenVlak, snedelijn, new DhKozijnProfielUitlijning(DhKozijnProfielUitlijningEnum.Binnen), sessie.KleurSchema.TekenStijlAanzichtProfielStolp);
              randprofielenInner.Add(pv);
              (this.mStolpprofiel as DhKozijnProfielStolpPlaatsing).Vleugel = pv as DhKozijnProfielVleugelPlaatsing;
            }
            else
            {
              //draai sowieso
              snedelijn.DraaiOm();
              var pv = new DhKozijnProfielVleugelPlaatsing(setWrap, alternatives, TekenVlak, snedelijn, new DhKozijnProfielUitlijning(DhKozijnProfielUitlijningEnum.Binnen), sessie.KleurSchema.TekenStijlAanzichtProfielStolp);
              randprofielenInner.Add(pv);
              (this.mStolpprofiel as DhKozijnProfielStolpPlaatsing).Vleugel = pv as DhKozijnProfielVleugelPlaatsing;
            }
          }
          else
          {
            randprofielenInner.Add(stolpplaatsing);
          }
        }
        // The child is scaled to its face before it is added and registered.
        dPlaatsingInner.Verschaal();
        this.InnerVullingPlaatsingen.Add(dPlaatsingInner);

        // For a virtual split the second child's sash profiles switch to the window sash profiles
        // whose name contains vast: position 3 in a vertical split, or 0 in a horizontal one, gets
        // the first such profile, all others the second. At least two such profiles must exist.
        if (n == 1 && (vvirtueel || hvirtueel))
        {
          System.Collections.Generic.List<DhKozijnProfielVleugel> vleugels = sessie.ActieveSerie.VleugelDraaiProfielen.FindAll(c => c.IsRaamVleugel && c.Naam.Contains("vast"));
          DhKozijnProfielSetVleugel instvritual1 = new DhKozijnProfielSetVleugel((vleugels[1]));
          List<DhKozijnProfielSet> virtuals1 = DhKozijnProfielSetVleugel.Maak(instvritual1.PasvormA, instvritual1.PasvormB).Cast<DhKozijnProfielSet>().ToList();
          DhKozijnProfielSetVleugel instvritual2 = new DhKozijnProfielSetVleugel((vleugels[0]));
          List<DhKozijnProfielSet> virtuals2 = DhKozijnProfielSetVleugel.Maak(instvritual2.PasvormA, instvritual2.PasvormB).Cast<DhKozijnProfielSet>().ToList();
          for (int index = 0; index < dPlaatsingInner.Vleugelprofielen.Count; index++)
          {
            DhKozijnProfielPlaatsing pak = dPlaatsingInner.Vleugelprofielen[index];
            if (index == 3 & vvirtueel || (index == 0 & hvirtueel))
            {
              pak.ProfielSet = instvritual2;
              pak.Varianten = virtuals2;
            }
            else
            {
              pak.ProfielSet = instvritual1;
              pak.Varianten = virtuals1;
            }
          }
        }
        sessie.Aanzicht.Relaties.Add(dPlaatsingInner, randprofielenInner, this);

        // For a stolp wing the second child's first sash profile is replaced by the stolp in the
        // relations.
        if (isStolpvleugel && n == 1)
        {
          DhKozijnProfielPlaatsing biteWrap = (this.InnerVullingPlaatsingen[n] as DhKozijnVullingDraaiPlaatsing).Vleugelprofielen[0];
          sessie.Aanzicht.Relaties.Replace(biteWrap, this.mStolpprofiel);
        }
        // The glazing bar grid is applied to this placement's inner fill, which must be a fixed
        // fill; an existing ventilation grille is placed again on its segment afterwards.
        DhKozijnVullingVastPlaatsing sv = (this.InnerVullingPlaatsing as DhKozijnVullingVastPlaatsing);
        sv.mVerdeling = glasRoedes;
        sv.Beglazingsysteem.Glasroede = sv.Beglazingsysteem.Glasroede;
        sv.Verdeel(glasRoedes.Width, glasRoedes.Height, sv.Beglazingsysteem.Glasroede, null);
        if (sv.HeeftVentilatierooster)
        {
          var ventPla = sv.Ventilatieroosters.First();
          sv.PlaatsVentilatierooster(ventPla.Ventilatierooster, ventPla.Segment, true);
        }
      }

      // Children get movements matching the parent's; with any other parent movement the
      // children's values are left as they are.
      switch (this.BewegingsKarakteristiek)
      {
        case DhKozijnVullingDraaiRichtingEnum.DraaiBinnenLinks:
        case DhKozijnVullingDraaiRichtingEnum.DraaiBinnenRechts:
          if (hvirtueel)
          {
            this.InnerVullingPlaatsingen[0].BewegingsKarakteristiek = DhKozijnVullingDraaiRichtingEnum.SchuifBinnenLinks;
            this.InnerVullingPlaatsingen[1].BewegingsKarakteristiek = DhKozijnVullingDraaiRichtingEnum.NietVanToepassing;
          }
          else
          {
            // An inward turning split gives the first child DraaiBinnenRechts and the second
            // DraaiBinnenLinks.
            this.InnerVullingPlaatsingen[0].BewegingsKarakteristiek = DhKozijnVullingDraaiRichtingEnum.DraaiBinnenRechts;
            this.InnerVullingPlaatsingen[1].BewegingsKarakteristiek = DhKozijnVullingDraaiRichtingEnum.DraaiBinnenLinks;
          }
          break;
        case DhKozijnVullingDraaiRichtingEnum.SchuifVerticaal:
          this.InnerVullingPlaatsingen[0].BewegingsKarakteristiek = DhKozijnVullingDraaiRichtingEnum.SchuifVerticaal;
          this.InnerVullingPlaatsingen[1].BewegingsKarakteristiek = DhKozijnVullingDraaiRichtingEnum.NietVanToepassing;
          break;
        case DhKozijnVullingDraaiRichtingEnum.DraaiBuitenLinks:
        case DhKozijnVullingDraaiRichtingEnum.DraaiBuitenRechts:
          this.InnerVullingPlaatsingen[0].BewegingsKarakteristiek = DhKozijnVullingDraaiRichtingEnum.DraaiBuitenLinks;
          this.InnerVullingPlaatsingen[1].BewegingsKarakteristiek = DhKozijnVullingDraaiRichtingEnum.DraaiBuitenRechts;
          break;
        case DhKozijnVullingDraaiRichtingEnum.DraaiBinnenRechtsVal:
        case DhKozijnVullingDraaiRichtingEnum.DraaiBinnenLinksVal:
          this.InnerVullingPlaatsingen[0].BewegingsKarakteristiek = DhKozijnVullingDraaiRichtingEnum.DraaiBinnenRechtsVal;
          this.InnerVullingPlaatsingen[1].BewegingsKarakteristiek = DhKozijnVullingDraaiRichtingEnum.DraaiBinnenLinksVal;
          break;
        case DhKozijnVullingDraaiRichtingEnum.DraaiBuitenLinksUitzet:
        case DhKozijnVullingDraaiRichtingEnum.DraaiBuitenRechtsUitzet:
          this.InnerVullingPlaatsingen[0].BewegingsKarakteristiek = DhKozijnVullingDraaiRichtingEnum.DraaiBuitenLinksUitzet;
          this.InnerVullingPlaatsingen[1].BewegingsKarakteristiek = DhKozijnVullingDraaiRichtingEnum.DraaiBuitenRechtsUitzet;
          break;
      }
      foreach (DhKozijnVullingPlaatsing jongen in this.InnerVullingPlaatsingen)
        jongen.Verschaal();
      this.Herteken();

      return true;
    }

    /// <summary>
    /// Schaal dit object op basis van verplaatste punten.
    /// </summary>
    public override void Verschaal()
    {
      // Rescales the base first; a divided placement without a relation stops right after that
      // step.
      base.Verschaal();

      if (this.IsVerdeeld == true)
      {
        System.Collections.Generic.List<DhKozijnProfielPlaatsing> randprofielen = this.Relatie?.BevatRandprofielen;
        DhGeometrie.DhGePolygoon buitenkantdagmaat;
        if (randprofielen == null)
          return;
        // The cut is recomputed from the current edge profiles: the clear opening gives the
        // midpoint and the face box the offset, which for a two-way split equals the rest used by
        // Verdeel.
        DhKozijnGeometrieHelper.MaakVlakDagmaat(this.Basisvlak, randprofielen, out buitenkantdagmaat);
        DhGeometrie.DhGeBoundingBox buitenbox = this.Basisvlak.BoundingBox;
        DhGeometrie.DhGePunt snedemidden = buitenkantdagmaat.BoundingBox.Midden;
        var offset = snedemidden.x - buitenbox.LinksOnderVoor.x;

        DhGeometrie.DhGePunt beginSnede = null; DhGeometrie.DhGePunt eindSnede = null;
        List<DhGeometrie.DhGePolygoon> nieuwevlakken = null;
        if (this.BewegingsKarakteristiek == DhKozijnVullingDraaiRichtingEnum.SchuifVerticaal)
        {
          // Vertical slide: the first part's height is truncated to a whole number, e.g. a box
          // 1001 high at 1:1 gives 500 and a cut 501 above the bottom.
          var verPro = (double)this.Verhouding.Width / (this.Verhouding.Width + this.Verhouding.Height);
          int l1 = (int)(buitenbox.Hoogte * verPro);
          var iets = l1;
          double restHoog2 = buitenbox.Hoogte - l1;
          beginSnede = new DhGeometrie.DhGeRichting(buitenbox.RechtsOnderVoor.x, buitenbox.LinksOnderVoor.y + restHoog2, 0);
          eindSnede = new DhGeometrie.DhGeRichting(buitenbox.LinksOnderVoor.x, buitenbox.LinksOnderVoor.y + restHoog2, 0);
          nieuwevlakken = DhKozijnGeometrieHelper.splitsVlakkenVertikaal(iets, buitenbox);
        }
        else
        {
          beginSnede = new DhGeometrie.DhGeRichting(snedemidden.x, buitenbox.RechtsBovenVoor.y, 0);
          eindSnede = new DhGeometrie.DhGeRichting(snedemidden.x, buitenbox.LinksOnderVoor.y, 0);
          nieuwevlakken = DhKozijnGeometrieHelper.splitsVlakken(offset, buitenbox, 0);//de rest gaat naar links
        }
        DhGeometrie.DhGeSegment snedelijn = new DhGeometrie.DhGeLijnSegment(beginSnede, eindSnede);
        // The stolp is rescaled with the full-height cut line before the line is shortened to the
        // clear opening.
        this.Stolpprofiel.Verschaal(this.Basisvlak, snedelijn);
        snedelijn.Inkorten(buitenkantdagmaat);

        // Faces are paired with children by index, so there must be a child for each new face.
        for (int n = 0; n < nieuwevlakken.Count; n++)
        {
          DhGeometrie.DhGePolygoon deelVlak = nieuwevlakken[n];
          var child2dElement = DhKozijnGeometrieHelper.MaakVlak(deelVlak, this.Tekenstijl);
          this.InnerVullingPlaatsingen[n].Verschaal(child2dElement);
        }
      }
      else
        this.InnerVullingPlaatsing.Verschaal();
    }

    /// <summary>
    /// Vervang profielen van dit object met nieuw profiel
    /// </summary>
    /// <param name="segment">lijst van segmenten</param>
    /// <param name="nieuwprofiel">nieuw profiel</param>
    /// <param name="nieuweVarianten">lijst met varianten</param>
    /// <param name="plaatsStatus">de status</param>
    /// <param name="methode">De methode</param>
    /// <param name="nieuwePlaatsingen">De lijst met nieuwe plaatsingen</param>
    /// <param name="overslaan">de lijst met te overslnane plaatsingen</param>
    /// <returns>true als gelukt</returns>
    internal override bool VervangPlaatsing(DhGeometrie.DhGeSegment segment, DhKozijnProfielSet nieuwprofiel, System.Collections.Generic.List<DhKozijnProfielSet> nieuweVarianten, DhKozijnPlaatsingStatusEnum plaatsStatus, DhKozijnVervangMethodeProfiel methode,
                                              out System.Collections.Generic.List<DhKozijnProfielPlaatsingVervanging> nieuwePlaatsingen, out System.Collections.Generic.List<DhKozijnProfielPlaatsing> overslaan)
    {
      nieuwePlaatsingen = new System.Collections.Generic.List<DhKozijnProfielPlaatsingVervanging>();
      overslaan = new System.Collections.Generic.List<DhKozijnProfielPlaatsing>();
      bool succes = true;
      // The sash profile on the given segment, if any; it decides which children are asked to
      // replace.
      var oudeplaatsing = this.Vleugelprofielen.Find(c => c.Segment.EqualsKozijnen(segment));
      if (this.IsVerdeeld)
      {
        // Divided: a stolp-based new set replaces the stolp. When this placement has a sash
        // profile on the segment, each child replaces its own profile facing the same direction;
        // results and skip lists are appended, and success holds only if every call succeeds.
        if (nieuwprofiel.BasisProfiel is DhKozijnProfielStolp)
        {
          succes = this.VervangPlaatsing(this.Stolpprofiel, nieuwprofiel, nieuweVarianten, plaatsStatus, methode, out nieuwePlaatsingen, out overslaan);
        }
        if (oudeplaatsing != null)
          foreach (var innerInnerVPlaatsing in this.InnerVullingPlaatsingen)
          {
            var oud = innerInnerVPlaatsing.GeefProfielen().Find(c => c.ToepassingRichting == oudeplaatsing.ToepassingRichting).Segment;

            List<DhKozijnProfielPlaatsingVervanging> wisselPlaatsingen = new System.Collections.Generic.List<DhKozijnProfielPlaatsingVervanging>();
            List<DhKozijnProfielPlaatsing> innerOverslaan = new System.Collections.Generic.List<DhKozijnProfielPlaatsing>();
            var successet = innerInnerVPlaatsing.VervangPlaatsing(oud, nieuwprofiel, nieuweVarianten, plaatsStatus, methode,
                                                       out wisselPlaatsingen,
                                                       out innerOverslaan);
            if (succes == true) succes = successet;
            nieuwePlaatsingen.AddRange(wisselPlaatsingen);
            overslaan.AddRange(innerOverslaan);
          }
      }
      else
      {
        // Undivided: only a sash profile on the segment is replaced; with none, success stays true
        // and both lists stay empty.
        if (oudeplaatsing != null)
          succes = this.VervangPlaatsing(oudeplaatsing, nieuwprofiel, nieuweVarianten, plaatsStatus, methode, out nieuwePlaatsingen, out overslaan);
      }
      return succes;
    }

    /// <summary>
    /// Vervangt profiel. Het creeert een nieuw plaatsings object. De locatie en instellingen worden. Overgezet van oud naar
    /// nieuw object. De eventuele reeds bestaande relaties tijdelijk geverwijderd en daarna weer opnieuw aangemeld.
    /// </summary>
    /// <param name="oudeplaatsing">oud plaatsingsobject van profiel met gerelateerde instantie</param>
    /// <param name="nieuwprofiel">nieuwprofiel</param>
    /// <param name="plaatsStatus">plaatsingsstatus volgens project</param>
    /// <param name="methode">Methode waarop. het proefil wordt vervangen. Dit werkt alleen bij kaderprofielen en vleugels</param> 
    /// <param name="nieuwePlaatsingen">De lijst met nieuwe plaatsingen</param>
    /// <param name="overslaan">De lijst met te overslaan plaatsingen</param>
    /// <returns>true als gelukt</returns>
    internal override bool VervangPlaatsing(DhKozijnProfielPlaatsing oudeplaatsing, DhKozijnProfielSet nieuwprofiel, List<DhKozijnProfielSet> nieuweVarianten, DhKozijnPlaatsingStatusEnum plaatsStatus, DhKozijnVervangMethodeProfiel methode, out List<DhKozijnProfielPlaatsingVervanging> nieuwePlaatsingen, out List<DhKozijnProfielPlaatsing> overslaan)
    {
      DhKozijnSessie sessie = DhKozijnSessieFactory.Huidig();
      nieuwePlaatsingen = new System.Collections.Generic.List<DhKozijnProfielPlaatsingVervanging>();
      overslaan = new System.Collections.Generic.List<DhKozijnProfielPlaatsing>();
      DhKozijnProfielPlaatsing nieuwePlaatsing = null;
      this.Herteken();
      // Replacing the stolp removes the division and divides again with the same counts and the
      // new set's base profile; the replacement pairs the old stolp with the new one.
      if (oudeplaatsing is DhKozijnProfielStolpPlaatsing)
      {
        if (this.VerwijderVerdeling())
        {
          bool succes = this.Verdeel(this.mVerdeling.Width, this.mVerdeling.Height, nieuwprofiel.BasisProfiel as DhKozijnProfiel);
          nieuwePlaatsingen.Add(new DhKozijnProfielPlaatsingVervanging(oudeplaatsing, Stolpprofiel, Stolpprofiel.Varianten));
          return succes;
        }
        else
          return false;
      }
      else if (this.Vleugelprofielen.Find(c => c.ObjectId == oudeplaatsing.ObjectId) != null)
      {
        // A sash profile of this placement, matched by object id, is replaced by a placement built
        // from the old one with the new set.
        nieuwePlaatsing = new DhKozijnProfielVleugelPlaatsing(nieuwprofiel, nieuweVarianten, oudeplaatsing);
        nieuwePlaatsing.PlaatsingStatus = plaatsStatus;
        // When the B fit changes, the mounting profile must be adjustable: the view returns
        // replacement requests, each turned into a new frame placement, or the replacement fails
        // with a warning.
        if (oudeplaatsing.ProfielSet.PasvormB.EqualsVolledig(nieuwprofiel.PasvormB) == false)
        {
          DhKozijnProfielPlaatsing montageprofiel = oudeplaatsing.Relatie.BevatMontageProfiel;
          DhKozijnVervangRequests requests;
          if (sessie.Aanzicht.ProbeerProfielVervangen(montageprofiel, nieuwePlaatsing, out requests) == false)
          {
            sessie.Errors.Add(new DhKozijnError(DhKozijnErrorEnum.Waarschuwing, "Profiel vervangen", "Kan " + oudeplaatsing.ToepassingOmschrijving + " niet vervangen omdat er geen passend randprofiel bestaat."));
            return false;
          }
          else
          {
            foreach (DhKozijnVervangRequest request in requests)
            {
              DhKozijnProfielKaderPlaatsing subnieuwePlaatsing = new DhKozijnProfielKaderPlaatsing(request.Profiel, request.Varianten, request.Oud, request.Oud.Uitlijning);
              nieuwePlaatsingen.Add(new DhKozijnProfielPlaatsingVervanging(request.Oud, subnieuwePlaatsing, request.Varianten));
            }
          }
        }
        // The new placement takes over the old one's relations and its index in the list, so the
        // edge order stays as MaakPlaatsing made it.
        nieuwePlaatsingen.Add(new DhKozijnProfielPlaatsingVervanging(oudeplaatsing, nieuwePlaatsing, nieuweVarianten));
        sessie.Aanzicht.Relaties.Replace(oudeplaatsing, nieuwePlaatsing);
        this.Vleugelprofielen[this.Vleugelprofielen.IndexOf(oudeplaatsing)] = nieuwePlaatsing;

        //doe overige profielen, als bestaasnde
        if (this.BenOverigeProfielAanHetVervangen == false)
        {
          this.BenOverigeProfielAanHetVervangen = true;
          var profielen = this.Vleugelprofielen.Where(v => v != nieuwePlaatsing).ToList();
          foreach (DhKozijnProfielVleugelPlaatsing ouderProfiel in profielen)
          {
            if (ouderProfiel != nieuwePlaatsing && (int)ouderProfiel.PlaatsingStatus < (int)DhKozijnPlaatsingStatusEnum.ApplicatieOud

              && nieuwprofiel.KanOnderHoek(ouderProfiel.ToepassingHoek, false))
            {
              List<DhKozijnProfielPlaatsingVervanging> subNieuwePlaatsingen;
              this.VervangPlaatsing(ouderProfiel, nieuwprofiel, nieuweVarianten, plaatsStatus, methode, out subNieuwePlaatsingen, out overslaan);
              foreach (DhKozijnProfielPlaatsingVervanging vervanging in subNieuwePlaatsingen)
              {
                // Cascaded replacements get the requested status, then extended with Verleng.
                vervanging.NieuwePlaatsing.PlaatsingStatus = plaatsStatus;
                vervanging.NieuwePlaatsing.PlaatsingStatus = vervanging.NieuwePlaatsing.PlaatsingStatus.Verleng();
                nieuwePlaatsingen.Add(vervanging);
              }
            }
          }
          this.BenOverigeProfielAanHetVervangen = false;
        }

        return true;
      }
      else if (this.InnerVullingPlaatsing != null)
      {
        // Any other profile is passed on to the inner fill.
        return this.InnerVullingPlaatsing.VervangPlaatsing(oudeplaatsing, nieuwprofiel, nieuweVarianten, plaatsStatus, methode, out nieuwePlaatsingen, out overslaan);
      }
      else
        return false;
    }

    /// <summary>
    /// verwijder de verdeling net weer het object
    /// </summary>
    /// <returns>true als gelukt</returns>
    public override bool VerwijderVerdeling()
    {
      // Base removal first; the stolp then leaves the session relations and is cleared, which lets
      // KanVerdelen report true again when the definition allows division. The base result is
      // returned.
      bool succes = base.VerwijderVerdeling();
      DhKozijnSessieFactory.Huidig().Aanzicht.Relaties.Remove(this.Stolpprofiel);
      this.Stolpprofiel = null;
      this.Herteken();
      return succes;
    }

    /// <summary>
    /// Leest plaatsing uit XML node.
    /// </summary>
    /// <param name="ParentNode">knoop</param>
    internal override void XmlRead(System.Xml.XmlNode ParentNode)
    {
      // Mirrors XmlWrite: the Profielen node must exist, each of its children becomes a sash
      // placement, and an optional Stolpprofiel node gives the stolp.
      System.Xml.XmlNode profielenNode = ParentNode.SelectSingleNode("Profielen");
      for (int i = 0; i < profielenNode.ChildNodes.Count; i++)
      {
        DhKozijnProfielVleugelPlaatsing prof = new DhKozijnProfielVleugelPlaatsing(profielenNode.ChildNodes[i]);
        this.mProfPlaatsingen.Add(prof);
      }
      System.Xml.XmlNode stolpprofiel = ParentNode.SelectSingleNode("Stolpprofiel");
      if (stolpprofiel != null)
        this.mStolpprofiel = new DhKozijnProfielStolpPlaatsing(stolpprofiel);
      // The base part is read next; the inner fill is not taken from XML but rebuilt from the
      // definition's infill against the sash profiles, so the definition read by the base must be
      // a turning one.
      base.XmlRead(ParentNode.SelectSingleNode("TelroRix.DhKozijnVullingPlaatsing"));
      this.InnerVullingPlaatsing = DhKozijnVullingPlaatsing.MaakVullingPlaatsing((this.Vulling as DhKozijnVullingDraai).Vulling, null, this.TekenVlak, this.mProfPlaatsingen);
      this.InnerVullingPlaatsing.VullingOuder = this;

    }

    /// <summary>
    /// Schrijft plaatsing weg als node
    /// </summary>
    /// <param name="ParentNode">XML node</param>
    internal override void XmlWrite(System.Xml.XmlNode ParentNode)
    {
      // Element named by the class name with its version, then the sash profiles, an optional
      // stolp node, and the base part inside the same element, matching what XmlRead expects.
      System.Xml.XmlElement node = LorsaLin.DhXml.XmlCreateElement(ParentNode, mKlasseNaam);
      LorsaLin.DhXml.XmlWriteVersion(node, mKlasseVersie);
      System.Xml.XmlElement profielenNode = LorsaLin.DhXml.XmlCreateElement(node, "Profielen");
      for (int i = 0; i < this.mProfPlaatsingen.Count; i++)
      {
        this.mProfPlaatsingen[i].XmlWrite(profielenNode);
      }
      if (this.mStolpprofiel != null)
      {
        System.Xml.XmlElement stolpNode = LorsaLin.DhXml.XmlCreateElement(node, "Stolpprofiel");
        this.mStolpprofiel.XmlWrite(stolpNode);
      }
      base.XmlWrite(node);
    }

    /// <summary>
    /// Merges the children's or the inner fill's 3D geometry, this level's profiles filtered by the
    /// session's vertical and horizontal drawing switches, and every draught profile. VerstekInfo
    /// of the sub-placements is appended to this placement's list on each call.
    /// </summary>
    private DhGeometrie.DhGeGeometrie TekenVulling3D()
    {
      var geometrieLijst = new System.Collections.Generic.List<DhGeometrie.DhGeGeometrie>();
      if (this.IsVerdeeld == true)
      {
        foreach (DhKozijnVullingPlaatsing plaatsing in this.InnerVullingPlaatsingen)
        {
          geometrieLijst.Add(plaatsing.Geometrie3D);
          this.VerstekInfo.AddRange(plaatsing.VerstekInfo);
        }
      }
      else if (this.InnerVullingPlaatsing != null)
      {
        geometrieLijst.Add(this.InnerVullingPlaatsing.Geometrie3D);
        this.VerstekInfo.AddRange(this.InnerVullingPlaatsing.VerstekInfo);
      }
      DhKozijnSessie sessie = DhKozijnSessieFactory.Huidig();
      var profielen = this.GeefProfielen();
      foreach (DhKozijnProfielPlaatsing profiel in profielen)
        if ((profiel.IsVerticaal(true) && sessie.Teken3DProfielenVerticaal) || (profiel.IsVerticaal(true) == false && sessie.Teken3DProfielenHorizontaal))
          geometrieLijst.Add(profiel.Geometrie3D);
      foreach (DhKozijnProfielTochtPlaatsing profiel in this.Tochtprofielen)
        geometrieLijst.Add(profiel.Geometrie3D);

      return DhKozijnGeometrieHelper.GeometrieSamenVoegen(geometrieLijst);
    }

    /// <summary>
    /// Like TekenVulling3D but for processed geometry, with the sash colours prepared before the
    /// profile geometry is gathered and reset afterwards.
    /// </summary>
    private DhGeometrie.DhGeGeometrie TekenVulling3DBewerkt()
    {
      var lijst = new System.Collections.Generic.List<DhGeometrie.DhGeGeometrie>();
      var vulling = this.Vulling as DhKozijnVullingDraai;
      DhKozijnSessie sessie = DhKozijnSessieFactory.Huidig();
      if (this.IsVerdeeld == true)
      {
        foreach (DhKozijnVullingPlaatsing plaatsing in this.InnerVullingPlaatsingen)
        {
          // Children get this placement as parent before their processed geometry is read.
          plaatsing.VullingOuder = this;
          lijst.Add(plaatsing.Geometrie3DBewerkt);
        }
      }
      else if (this.InnerVullingPlaatsing != null)
      {
        this.InnerVullingPlaatsing.VullingOuder = this;
        lijst.Add(this.InnerVullingPlaatsing.Geometrie3DBewerkt);
      }
      // Hull colour is prepared for this definition and division state and reset again after the
      // profiles below.
      sessie.Aanzicht.ProfielKleuren.ZetHulsKleurKlaar(vulling, IsVerdeeld);

      // With fusing on, the 2.5D models of the visible profiles are joined by
      // DhGeVerstek.VoegSamen into solid elements, tagged with the description and the first
      // profile's base instance id, or empty text without an instance, then coloured and added as
      // one geometry.
      if (sessie.GebruikerInstellingen.ProfielSamensmelten3D)
      {
        List<DhGeometrie.DhGe3DModel> zuigModellen = new List<DhGeometrie.DhGe3DModel>();
        var profielen = GeefProfielen();
        DhGeometrie.DhGeGeometrie geometrieLijst = new DhGeometrie.DhGeGeometrie();
        foreach (DhKozijnProfielPlaatsing profiel in GeefProfielen())
        {
          if ((profiel.IsVerticaal(true) && sessie.Teken3DProfielenVerticaal) || (profiel.IsVerticaal(true) == false && sessie.Teken3DProfielenHorizontaal))
          {
            if (profiel.Geometrie3DBewerkt != null)
            {
              zuigModellen.Add(profiel.Geometrie3DBewerkt.Model2D5);

              geometrieLijst.MergeDefinities(profiel.Geometrie3DBewerkt);
            }
          }
        }
        var stuff = DhGeometrieBewerkingen.DhGeVerstek.VoegSamen(zuigModellen);
        if (stuff != null && stuff.Count > 0)
        {
          DhInstantie profielInst = profielen[0].ProfielSet.BasisProfiel.Instantie;
          string s = profielInst == null ? "" : profielInst.WriteWuidString();
          foreach (DhGeometrie.DhGeMassiefElement item in stuff)
          {
            item.ZetInfo("Kozijninfo", "Profielen:" + this.ToepassingOmschrijving);
            item.ZetInfo("Kozijnwuid", s);
          }
        }
        sessie.Aanzicht.ProfielKleuren.PasKleurToeOp(stuff, geometrieLijst, this);
        geometrieLijst.Model2D5.AddRange(stuff);
        lijst.Add(geometrieLijst);

      }
      else
      {
        // Without fusing, each visible profile's processed geometry is added on its own and its 3D
        // elements are tagged with that profile's description and base instance id.
        foreach (DhKozijnProfielPlaatsing profiel in GeefProfielen())
          if ((profiel.IsVerticaal(true) && sessie.Teken3DProfielenVerticaal) || (profiel.IsVerticaal(true) == false && sessie.Teken3DProfielenHorizontaal))
          {
            lijst.Add(profiel.Geometrie3DBewerkt);

            if (profiel.Geometrie3DBewerkt == null)
              continue;
            if (profiel.Geometrie3DBewerkt.Model3D.Count > 0)
            {
              DhInstantie basis = profiel.ProfielSet.BasisProfiel.Instantie;
              foreach (DhGeometrie.DhGeMassiefElement item in profiel.Geometrie3DBewerkt.Model3D)
              {
                string s = basis == null ? "" : basis.WriteWuidString();
                item.ZetInfo("Kozijninfo", "Profielen:" + profiel.ToepassingOmschrijving);
                item.ZetInfo("Kozijnwuid", s);
              }
            }
          }
      }
      sessie.Aanzicht.ProfielKleuren.ResetHulsKleur();

      // Draught profiles follow the same drawing switches and are added after the hull colour
      // reset.
      foreach (DhKozijnProfielTochtPlaatsing profiel in this.Tochtprofielen)
        if ((profiel.IsVerticaal(true) && sessie.Teken3DProfielenVerticaal) || (profiel.IsVerticaal(true) == false && sessie.Teken3DProfielenHorizontaal))
          lijst.Add(profiel.Geometrie3DBewerkt);

      return DhKozijnGeometrieHelper.GeometrieSamenVoegen(lijst);
    }
  }
}
