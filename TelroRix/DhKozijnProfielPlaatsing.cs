/*
 * Places a profile set along a segment of a frame and derives its drawn and 3D forms from that
 * segment. The profile set, the segment, the base face and the alignment are the inputs. The
 * orientation transform, the schematic face, the section geometry, the 3D profile geometry and the
 * bounding box are worked out from them lazily and cached. Herteken and the setters clear most of
 * these caches. The 3D segment comes from GeefSegment3D, which subclasses must supply, so
 * Geometrie, GeefSnede, SnijdtLijn and BepaalProfielGeometrie all depend on an override. The
 * miter-plane methods offset the per-profile info segments that BepaalProfielGeometrie stores.
 * State is persisted to XML, and the model location is persisted as a flat string that LeesLocatie
 * parses back.
 */
#region

using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Xml;
using LorsaLin;
using DhGebouwModel;
using DhGeometrie;
using DhGeometrieBewerkingen;
using DhObject;

#endregion

namespace TelroRix
{
  /// <summary>
  /// The debugger shows the DebuggerDisplay property: the application description, then the
  /// segment's begin and end points separated by " | ".
  /// </summary>
  [DebuggerDisplay("{DebuggerDisplay}")]
  public abstract class DhKozijnProfielPlaatsing : DhKozijnPlaatsing
  {
    /// <summary>
    /// Used as the XML element name in XmlWrite and as the context name passed to every DhXml read
    /// in XmlRead.
    /// </summary>
    private const string  mKlasseNaam = "TelroRix.DhKozijnProfielPlaatsing";
    /// <summary>
    /// Written as the element version by XmlWriteVersion.
    /// </summary>
    private const int     mKlasseVersie = 1;
    /// <summary>
    /// Orientation transform built on first use by TransformatieMatrix from Richting. Herteken does
    /// not reset it, so it keeps its value until the protected setter or XmlRead replaces it.
    /// </summary>
    private DhGeTransformatie mTrans;
    /// <summary>
    /// Holds the last result of the Geometrie getter; that getter clears and rebuilds it on every
    /// read.
    /// </summary>
    private DhGeGeometrie mGeometrie;
    /// <summary>
    /// Written through ProfielSet, whose setter also clears the cached schematic face, because the
    /// face width comes from the set.
    /// </summary>
    private DhKozijnProfielSet mProfiel;
    /// <summary>
    /// Drawing segment of the placement. Assignments through Segment may reverse the new segment so
    /// that it keeps the direction of the previous one.
    /// </summary>
    private DhGeSegment mSegment;
    /// <summary>
    /// 3D segment cached by subclasses; HeefSegment3D tests it and Herteken clears it.
    /// </summary>
    protected DhGeSegment mSegment3D;
    /// <summary>
    /// Accumulated displacement from CorrigeerSegment3D; Herteken resets it to null, so corrections
    /// have to be applied again after a redraw.
    /// </summary>
    private DhGeTransformatie mSegment3Dcorrectie;
    /// <summary>
    /// Decides in GeefVlak which side of the segment the profile width lies on.
    /// </summary>
    private DhKozijnProfielUitlijning mUitlijning;
    /// <summary>
    /// Cached schematic face from GeefVlak. It is cleared whenever the profile set or segment
    /// changes, and also in Verschaal and Herteken.
    /// </summary>
    private DhGe2DElement mVlak;
    private DhGe2DElement mBasisvlak;
    /// <summary>
    /// Refreshed as a side effect each time Richting is read, and persisted as the BasisRichting
    /// attribute.
    /// </summary>
    private DhKozijnOrientatieEnum mBasisRichting;
    /// <summary>
    /// Persisted as the TussenPlaatsing attribute; the IsTussenPlaatsing getter works out its own
    /// answer from Relatie.
    /// </summary>
    private bool mIsTussenPlaatsing;
    /// <summary>
    /// Cached result of BoundingBox, cleared by Herteken.
    /// </summary>
    private DhGeBoundingBox mBounds;
    /// <summary>
    /// Created as a new default transformation the first time Verplaatsing is read.
    /// </summary>
    private DhGeTransformatie mVerplaatsing;
    /// <summary>
    /// Container for the original, saw and edited 3D geometry per profile index. It is created by
    /// BepaalProfielGeometrie and cleared by Herteken.
    /// </summary>
    protected DhKozijnProfielGeometrie3D mProfielGeometrie3D;
    private DhKozijnPlaatsingStatusEnum mPlaatsingStatus = DhKozijnPlaatsingStatusEnum.DefaultApp;
    /// <summary>
    /// One entry per profile in ProfielSet.Profielen, with the same index order; MaakInfo builds it
    /// and BepaalProfielGeometrie fills in its segments.
    /// </summary>
    private List<DhKozijnProfielPlaatsingInfo> mPlaatsingInfo = new List<DhKozijnProfielPlaatsingInfo>();
    /// <summary>
    /// The copy constructor shares these set instances instead of copying them.
    /// </summary>
    private List<DhKozijnProfielSet> mVarianten = new List<DhKozijnProfielSet>();

    //=========================================================================
    //
    // S T A T I C   M E T H O D E N
    //
    //=========================================================================
    public static int SorteerTussenpunt(
      DhKozijnProfielPlaatsing x, DhKozijnProfielPlaatsing y)
    {
      // Comparison for sorting placements by segment midpoint. Null placements sort before
      // non-null ones, and two nulls count as equal.
      if (x == null && y == null)
      {
        return 0;
      }

      if (x == null && y != null)
      {
        return -1;
      }

      if (x != null && y == null)
      {
        return 1;
      }

      // Both placements need a segment here; only the midpoint of each is compared.
      var xTussenPunt = x.Segment.GeefTussenPunt();
      var yTussenPunt = y.Segment.GeefTussenPunt();

      var xy = new DhGePunten
      {
        xTussenPunt,
        yTussenPunt
      };

      // ReferenceEquals tells which input's point SorteerXYZ put first. If x's midpoint comes
      // first the result is 1, so x sorts after y, which gives the reverse of the SorteerXYZ
      // order.
      xy.SorteerXYZ();
      if (ReferenceEquals(xy[0], xTussenPunt))
      {
        return 1;
      }

      return -1;
    }

    #region Constructoren

    /// <summary>
    /// Leaves every field at its initializer. The profile set, segment and info list stay empty
    /// until they are assigned.
    /// </summary>
    public DhKozijnProfielPlaatsing()
    {
    }


    public DhKozijnProfielPlaatsing(
      DhKozijnProfielSet profiel,
      List<DhKozijnProfielSet> varianten,
      DhGe2DElement basisvlak, DhGeSegment segment,
      DhKozijnProfielUitlijning uitlijning,
      DhGeTekenStijl tekenstijl)
    {
      // The placement keeps the copy made by Copy(false) and finalizes that copy with
      // MaakDefinitief.
      ProfielSet = profiel.Copy(false);
      ProfielSet.MaakDefinitief();
      Varianten = varianten;
      // mSegment is still null at this point, so the Segment setter takes the segment as given,
      // without reversing it.
      Segment = segment;
      Basisvlak = basisvlak;
      Uitlijning = uitlijning;
      Tekenstijl = tekenstijl;

      // Must follow the ProfielSet assignment, because MaakInfo creates one info entry per profile
      // of the set.
      MaakInfo();

      // Each placement built this way gets a fresh relation object that refers back to itself.
      Relatie = new DhKozijnPlaatsingRelatie(this);
    }

    internal DhKozijnProfielPlaatsing(XmlNode node)
    {
      XmlRead(node);
    }

    internal DhKozijnProfielPlaatsing(
      DhInstantie instantie, DhGebouwModel.DhGebouwModel project)
    {
      Lees(instantie, project);
    }


    public DhKozijnProfielPlaatsing(
      DhKozijnProfielSet profiel,
      List<DhKozijnProfielSet> varianten,
      DhKozijnProfielPlaatsing oudePlaatsing)
    {
      // Takes over the old placement's object id, so the new placement replaces it under the same
      // identity.
      mObjectId = oudePlaatsing.ObjectId;
      ProfielSet = profiel.Copy(false);
      ProfielSet.MaakDefinitief();
      // Takes the old placement's segment object itself. Since mSegment is null here, the setter
      // does not reverse it. Unlike the next constructor, this one does not take over Relatie.
      Segment = oudePlaatsing.Segment;
      Basisvlak = oudePlaatsing.Basisvlak;
      Uitlijning = oudePlaatsing.Uitlijning;
      Tekenstijl = oudePlaatsing.Tekenstijl;
      Varianten = varianten;
      MaakInfo();
    }


    public DhKozijnProfielPlaatsing(
      DhKozijnProfielSet profiel, List<DhKozijnProfielSet> varianten,
      DhKozijnProfielPlaatsing oudePlaatsing, DhKozijnProfielUitlijning uitlijning)
    {
      mObjectId = oudePlaatsing.ObjectId;
      // This overload does not call MaakDefinitief on the copied set, and it uses the alignment
      // passed in rather than the old one.
      ProfielSet = profiel.Copy(false);
      Segment = oudePlaatsing.Segment;
      Basisvlak = oudePlaatsing.Basisvlak;
      Uitlijning = uitlijning;
      Tekenstijl = oudePlaatsing.Tekenstijl;
      Varianten = varianten;
      // The relation object of the old placement is shared, so neighbours found through it stay
      // the same.
      Relatie = oudePlaatsing.Relatie;
      MaakInfo();
    }


    protected DhKozijnProfielPlaatsing(
      DhKozijnProfielSet profiel,
      List<DhKozijnProfielSet> varianten, DhGeTekenStijl tekenstijl)
    {
      ProfielSet = profiel.Copy(false);
      Tekenstijl = tekenstijl;
      // Defaults to centred alignment. No segment or base face is set, so geometry that needs
      // Segment cannot be built until one is assigned.
      Uitlijning = new DhKozijnProfielUitlijning(
        DhKozijnProfielUitlijningEnum.Midden);
      Varianten = varianten;
      MaakInfo();
    }


    /// <summary>
    /// Copy constructor. Most members are duplicated through their Copy methods and the info
    /// entries through info.Copy(). The variant sets are shared. The bounding box, the
    /// displacement, the 3D correction and the profile 3D geometry are not copied, so those caches
    /// are rebuilt on demand and the correction starts empty.
    /// </summary>
    protected DhKozijnProfielPlaatsing(DhKozijnProfielPlaatsing bron) : base(
      bron)
    {
      mBasisRichting = bron.mBasisRichting;
      if (bron.mBasisvlak != null)
      {
        mBasisvlak = bron.mBasisvlak.Copy() as DhGe2DElement;
      }

      if (bron.mGeometrie != null)
      {
        mGeometrie = bron.mGeometrie.Copy() as DhGeGeometrie;
      }

      mIsTussenPlaatsing = bron.mIsTussenPlaatsing;
      foreach (var info in bron.mPlaatsingInfo)
      {
        this.mPlaatsingInfo.Add(info.Copy());
      }

      mPlaatsingStatus = bron.mPlaatsingStatus;

      if (bron.mProfiel != null)
      {
        mProfiel = bron.mProfiel.Copy(false);
      }

      if (bron.mSegment != null)
      {
        mSegment = bron.mSegment.Copy() as DhGeSegment;
      }

      if (bron.mSegment3D != null)
      {
        mSegment3D = bron.mSegment3D.Copy() as DhGeSegment;
      }

      if (bron.mTrans != null)
      {
        mTrans = bron.mTrans.Copy() as DhGeTransformatie;
      }

      if (bron.mUitlijning != null)
      {
        mUitlijning = bron.mUitlijning.Copy();
      }

      // The list is new, but it holds the same variant set instances as the source.
      foreach (var info in bron.mVarianten)
      {
        mVarianten.Add(info);
      }

      if (bron.mVlak != null)
      {
        mVlak = bron.mVlak.Copy() as DhGe2DElement;
      }
    }

    #endregion


    #region EigenschapsAccessors

    /// <summary>
    ///   Schematische 2D tekening van het profiel in de doorsnijding
    /// </summary>
    public override DhGeGeometrie AanzichtSchematisch
    {
      get
      {
        // Built once: a geometry with one left-facing section that holds the schematic face from
        // GeefVlak, drawn with Tekenstijl. When there is no face the section stays empty but is
        // still cached.
        if (base.AanzichtSchematisch == null)
        {
          DhGeGeometrie g = new DhGeGeometrie();
          DhGe2DModel sg = new DhGe2DModel(
            SnedeType.SnedeNaarLinks);
          g.Snedes.Add(sg);
          g.AfbeeldDefinities.Add(Tekenstijl);
          DhGe2DElement vl = GeefVlak();
          if (vl != null)
          {
            sg.Add(vl);
          }

          base.AanzichtSchematisch = g;
        }

        return base.AanzichtSchematisch;
      }
    }


    public DhGe2DElement Basisvlak
    {
      // Set through the constructors, Verschaal, XmlRead and the copy constructor; subclasses may
      // also set it through the protected setter.
      get { return mBasisvlak; }
      protected set { mBasisvlak = value; }
    }


    public DhGeBoundingBox BoundingBox
    {
      // Cached BoundingBox

      get
      {
        // Computed once and reused until Herteken clears mBounds.
        if (mBounds == null)
        {
          var sn = SnedeType.SnedeNaarOnder;
          // A vertical profile is measured in the left-facing section, a horizontal one in the
          // downward-facing section.
          if (IsVerticaal(true))
          {
            sn = SnedeType.SnedeNaarLinks;
          }

          DhGe2DModel s = Geometrie.Snedes[sn];
          if (s == null)
          {
            // Falls back to the last section when the geometry has no section of the chosen type.
            s = Geometrie.Snedes.Last();
          }

          s.PlaatsAfhankelijkeElementen();
          mBounds = s.BoundingBox;
          s.VerwijderAfhankelijkeElementen();

          // The cached box is the one the helper derives from the full geometry for the chosen
          // section type.
          mBounds = DhKozijnGeometrieHelper.BepaalBoundingBox(Geometrie, sn);
        }

        return mBounds;
      }
    }

    public string DebuggerDisplay
    {
      get
      {
        // Example result: "description | p0 | p1", with both points formatted by DhWaarde as point
        // values.
        var omschrijving = ToepassingOmschrijving;

        if (Segment != null)
        {
          omschrijving += " | "
                          + DhWaarde.WaardeToString(
                            eItemWaardeType.DhPunt, Segment.BeginPunt)
                          + " | "
                          + DhWaarde.WaardeToString(
                            eItemWaardeType.DhPunt, Segment.EindPunt);
        }

        return omschrijving;
      }
    }


    public virtual DhKozijnProfielGeometrie3D GeometrieProfiel
    {
      get
      {
        // Builds the profile geometry on first access; after Herteken it is built again.
        if (mProfielGeometrie3D == null)
        {
          BepaalProfielGeometrie();
        }

        return mProfielGeometrie3D;
      }
    }

    // Concrete implementaties

    /// <summary>
    ///   3D geometrie met alle extrusies die gebruikt wordt voor de weergaven
    /// </summary>
    public override DhGeGeometrie Geometrie3D
    {
      get
      {
        // When no 3D geometry is cached, BepaalProfielGeometrie runs first. The value returned is
        // whatever the base class holds afterwards.
        if (mGeometrie3D == null)
        {
          BepaalProfielGeometrie();
        }

        return base.Geometrie3D;
      }
    }


    public override DhGeGeometrie Geometrie3DBewerkt
    {
      // Here this is the same as Geometrie3D, because GeefGeometrie3DGezaagd does no sawing unless
      // a subclass overrides it.
      get { return GeefGeometrie3DGezaagd(); }
    }

    public override DhGeGeometrie GeometrieExtrusie
    {
      get
      {
        // Does not start a build; it returns null until GeometrieProfiel or BepaalProfielGeometrie
        // has run.
        if (mProfielGeometrie3D != null)
        {
          return mProfielGeometrie3D.GeefExtrusie();
        }

        return null;
      }
    }

    public override DhGeGeometrie Geometrie
    {
      get
      {
        // The cache is cleared on every read, so the section geometry always reflects the current
        // profile set, segment and transform.
        mGeometrie = null;
        if (mGeometrie == null)
        {
          try
          {
            DhGeGeometrie g = ProfielSet.Geometrie.Copy() as DhGeGeometrie;
            // GeefSegment3D throws in this class. When it is not overridden, or when the segment
            // is null, the exception is caught below and the result is null.
            DhGeSegment segment = GeefSegment3D(true);
            //Rolraam en provizoire ramen zijn NIET orthogonaal

            if (segment is DhGeBoogSegment || !segment.GeefStartRichting().IsOrthogonaal())
            {

              // Arcs and non-axis-aligned segments get scalable section shapes. GeefSnede later
              // looks for DhGe2DSchaalbarePlaatsing to stretch the section to the cut angle.
              for (int i = 0; i < g.Snedes.Count; i++)
              {

                // Keeps the first character, puts "U" in second place and drops the original
                // second character; for example, "AB123" becomes "AU123". A code shorter than two
                // characters throws, and the catch below handles it.
                string elementCode = ((DhGe2DVormvastePlaatsing)g.Snedes[i].First()).Code;
                elementCode = elementCode.Substring(0, 1) + "U" + elementCode.Substring(2);
                // Splits the fixed-shape placement into flat elements, which then form the body of
                // the new scalable definition.
                DhGeElementen elementen = ((DhGe2DVormvastePlaatsing)g.Snedes[i].First()).SplitsPlat();

                DhGe2DSchaalbareDefinitie nieuweDefinitie = new DhGe2DSchaalbareDefinitie(elementCode);
                DhGeControlePunt referentie = new DhGeControlePunt(new DhGePunt(1, 0, 0));
                nieuweDefinitie.AddRange(elementen);
                nieuweDefinitie.Add(referentie);

                double referentiehoogte = 1;

                // Reference height 1 and YSchaal 1 give the starting placement. GeefSnede replaces
                // it with one made at the cut-specific scale.
                DhGe2DSchaalbarePlaatsing plaatsing = nieuweDefinitie.MaakPlaatsing(referentiehoogte, 0, 0) as DhGe2DSchaalbarePlaatsing;

                plaatsing.YSchaal = 1;

                g.Snedes[i].Clear();
                // The definition is registered under its new code so the placement can be resolved
                // later, as GeefSnede does through ModelDefinities[plaatsing.Code].
                g.ModelDefinities.Add(nieuweDefinitie);
                g.Snedes[i].Add(plaatsing);

              }

            }

            // Rotates or mirrors the profile shape into the frame orientation chosen from
            // Richting.
            g.Transformeer(TransformatieMatrix);
            mGeometrie = g;
          }
          catch (Exception ex)
          {
            // Errors are reported to the session error list. mGeometrie then stays null, and so
            // does the value returned.
            DhKozijnSessieFactory.Huidig().Errors.Exception(ex);
          }
        }

        // The base class receives the fresh value, so its own Geometrie reflects this rebuild.
        base.Geometrie = mGeometrie;
        return base.Geometrie;
      }
    }


    internal bool IsGeometrieGeoptimaliseerd
    {
      get { return ProfielSet.IsGeoptimaliseerd; }
    }


    public bool HeefSegment3D
    {
      // True once a subclass or XmlRead has filled mSegment3D; false again after Herteken.
      get { return mSegment3D != null; }
    }

    public virtual bool HoekoplossingBeginAndersom(
      DhKozijnProfielPlaatsing ontmoeting = null)
    {
      // The default keeps the normal corner solution at the begin; subclasses can override to
      // reverse it.
      return false;
    }

    public virtual bool HoekoplossingEindAndersom(
      DhKozijnProfielPlaatsing ontmoeting = null)
    {
      return false;
    }

    public bool IsTussenPlaatsing
    {
      get
      {
        // Without a relation there are no neighbouring fills, so the placement never counts as
        // intermediate.
        if (Relatie == null)
        {
          return false;
        }

        // Glazing-bar and stolp placements always count as intermediate.
        if (this is DhKozijnProfielGlasroedePlaatsing
            || this is DhKozijnProfielStolpPlaatsing)
        {
          return true;
        }

        // With two or more adjacent fills the placement is intermediate when at least two are
        // real, non-virtual fills. With, for example, one real and one virtual fill, the profile
        // set's IsTussenProfiel flag decides.
        if (Relatie.AangrenzendeVullingen.Count > 1)
        {
          if (Relatie.AangrenzendeVullingen.Count(c => c.IsVirtueel == false) > 1)
          {
            return true;
          }

          if (ProfielSet.IsTussenProfiel)
          {
            return true;
          }
        }

        return false;
      }
      // The setter stores the flag that XmlWrite persists; the getter above does not read it.
      set { mIsTussenPlaatsing = value; }
    }

    public bool IsVerticaal(bool begin = true)
    {
      // Uses the direction at the begin or at the end point, which matters for arcs.
      DhGePunt hPunt = begin ? Segment.BeginPunt : Segment.EindPunt;
      DhGeRichting richting = Segment.GeefRichting(hPunt).Genormaliseerd();
      // 0.70711 is about cos 45°, so a segment counts as vertical within 45° of the Y axis.
      // Direction (0.6, 0.8) gives 0.8 and is vertical; (0.8, 0.6) gives 0.6 and is not.
      return (Math.Abs(DhGeRichting.YAs().InProduct(richting)) > 0.70711 ? true : false);
           
    }

    public bool IsTussenstijlRichtingOK()
    {
      // With UitProduct as the cross product of (-1,1,0) with the start direction, the z component
      // equals -(x + y). Start direction (0,-1) gives 1 (true) and (-1,0) gives 1 (true), while
      // (0,1) and (1,0) give -1 (false).
      DhGeRichting r0 = Segment.GeefStartRichting();
      var r1 = new DhGeRichting(new DhGePunt(-1, 1, 0));
      var u = r1.UitProduct(r0);
      return u.z > 0;
    }

    public bool IsSchuinOfRond
    {
      get
      {
        // True for arcs and for straight segments whose start direction is not along an axis.
        if (Segment is DhGeBoogSegment 
            || !Segment.GeefStartRichting().IsOrthogonaal())
          return true;
        else
         return false;
      }
    }

    public override DhGeObjectIds ObjectIds
    {
      get
      {
        // Holds at most one id, the KoppelId of the schematic face; the set is empty while no face
        // can be built.
        var n = new DhGeObjectIds();
        if (GeefVlak() != null)
        {
          n.Add(GeefVlak().KoppelId);
        }

        return n;
      }
    }

    /// <summary>
    ///   Informatie over hoe het profiel in de snede is weergegeven.
    /// </summary>
    protected List<DhKozijnProfielPlaatsingInfo> PlaatsingInfo
    {
      get { return mPlaatsingInfo; }
      private set { mPlaatsingInfo = value; }
    }


    public DhKozijnPlaatsingStatusEnum PlaatsingStatus
    {
      // Starts as DefaultApp and is persisted as the PlaatsStatus attribute.
      get { return mPlaatsingStatus; }
      set { mPlaatsingStatus = value; }
    }


    public DhKozijnProfielSet ProfielSet
    {
      get { return mProfiel; }
      set
      {
        // Clearing mVlak makes GeefVlak rebuild the face with the new set's width.
        mProfiel = value;
        mVlak = null;
      }
    }


    public DhKozijnOrientatieEnum Richting
    {
      get
      {
        // Uses the end direction, so an arc is classified by the tangent at its end. A segment
        // along +X has angle 0 and maps to Boven.
        double hoekMetX = Segment.GeefEindRichting().HoekX();
        // Reading Richting also updates the stored basis direction, which XmlWrite then persists.
        mBasisRichting = GeefRichting(hoekMetX);
        return mBasisRichting;
      }
    }

    public bool GeefDefaultProfielSet(out DhKozijnProfielSet voorkeur, out List<DhKozijnProfielSet> varianten)
    {
      // The preferred set is the variant whose lowest profile VolgNummer is smallest, with ties
      // going to the variant with fewer profiles. Each variant needs at least one profile, because
      // Min throws on an empty sequence. With no variants, voorkeur is null and the result is
      // false.
      varianten = Varianten;
      voorkeur = Varianten.OrderBy(c => c.Profielen.Min(p => p.VolgNummer))
        .ThenBy(c => c.Profielen.Count)
        .FirstOrDefault();
      return Varianten.Count > 0;
    }

    public DhKozijnOrientatieEnum Richting2
    {
      get
      {
        DhKozijnOrientatieEnum richting = DhKozijnOrientatieEnum.Geen;

        // An arc is classified by its start tangent, without the quarter turn applied to straight
        // segments.
        if (Segment is DhGeBoogSegment)
        {
          double hoekMetX = Segment.GeefStartRichting().HoekX();
          richting = GeefRichting(hoekMetX);
        }
        else
        {
          DhKozijnOrientatieEnum r = Richting;
          if (Segment.GeefEindRichting().IsNegatief())
          {
            // Straight segments turn Richting a quarter step, one way when the end direction is
            // negative and the other way otherwise. For example, Boven becomes Links when the end
            // direction is negative and Rechts when it is not.
            switch (r)
            {
              case DhKozijnOrientatieEnum.Links:
                richting = DhKozijnOrientatieEnum.Onder;
                break;
              case DhKozijnOrientatieEnum.Rechts:
                richting = DhKozijnOrientatieEnum.Boven;
                break;
              case DhKozijnOrientatieEnum.Boven:
                richting = DhKozijnOrientatieEnum.Links;
                break;
              case DhKozijnOrientatieEnum.Onder:
                richting = DhKozijnOrientatieEnum.Rechts;
                break;
            }
          }
          else
          {
            switch (r)
            {
              case DhKozijnOrientatieEnum.Links:
                richting = DhKozijnOrientatieEnum.Boven;
                break;
              case DhKozijnOrientatieEnum.Rechts:
                richting = DhKozijnOrientatieEnum.Onder;
                break;
              case DhKozijnOrientatieEnum.Boven:
                richting = DhKozijnOrientatieEnum.Rechts;
                break;
              case DhKozijnOrientatieEnum.Onder:
                richting = DhKozijnOrientatieEnum.Links;
                break;
            }
          }
        }

        return richting;
      }
    }


    public DhGeSegment Segment
    {
      get { return mSegment; }
      set
      {
        // Stel de richting van het segment juist
        if (value != null && mSegment != null)
        {
          // A dot product below -0.9 means the unit directions are more than about 154° apart. The
          // new segment is then reversed with DraaiOm so that it keeps the running direction of
          // the old one.
          if (value.GeefStartRichting().Genormaliseerd().InProduct(
            mSegment.GeefStartRichting().Genormaliseerd()) < -0.9)
          {
            value.DraaiOm();
          }
        }

        mSegment = value;
        // The schematic face depends on the segment, so it is rebuilt on next use.
        mVlak = null;
      }
    }


    public DhGeTransformatie Segment3DCorrectie
    {
      // Null until CorrigeerSegment3D runs, and reset by Herteken.
      get { return mSegment3Dcorrectie; }
    }

    /// <summary>
    ///   De geometrie in de snede op de bovenkant of, bij een verticaal profiel, op de zijkant.
    /// </summary>
    public DhGe2DModel Snede
    {
      get
      {
        // Same choice of section as in BoundingBox. Because Geometrie is rebuilt on each read,
        // every call returns a section from fresh geometry.
        SnedeType sn = SnedeType.SnedeNaarOnder;
        if (IsVerticaal(true))
        {
          sn = SnedeType.SnedeNaarLinks;
        }

        return Geometrie.Snedes[sn];
      }
    }

    public DhKozijnOrientatieEnum ToepassingRichting
    {
      get
      {
        // Intermediate placements fold the four sides into two classes: left and right become
        // vertical, top and bottom horizontal. For example, an intermediate Links becomes
        // TussenVerticaal.
        if (IsTussenPlaatsing)
        {
          switch (Richting)
          {
            case DhKozijnOrientatieEnum.Links:
            case DhKozijnOrientatieEnum.Rechts:
              return DhKozijnOrientatieEnum.TussenVerticaal;
            case DhKozijnOrientatieEnum.Boven:
            case DhKozijnOrientatieEnum.Onder:
              return DhKozijnOrientatieEnum.TussenHorizontaal;
            default:
              return Richting;
          }
        }

        return Richting;
      }
    }

    public double ToepassingHoek
    {
      // Angle of the end direction with the X axis, in the same unit that GeefRichting compares
      // against multiples of π/4.
      get { return Segment.GeefEindRichting().HoekX(); }
    }


    public DhGeTransformatie TransformatieMatrix
    {
      get
      {
        // Built once from Richting; later changes of the segment do not refresh it.
        if (mTrans == null)
        {
          BepaalGeometrieTransformatie();
        }

        return mTrans;
      }
      protected set { mTrans = value; }
    }


    public DhKozijnProfielUitlijning Uitlijning
    {
      get { return mUitlijning; }
      set { mUitlijning = value; }
    }


    public List<DhKozijnProfielSet> Varianten
    {
      get { return mVarianten; }
      set { mVarianten = value; }
    }


    public DhGeTransformatie Verplaatsing
    {
      get
      {
        // Created on first read, so callers never get null from this property.
        if (mVerplaatsing == null)
        {
          mVerplaatsing = new DhGeTransformatie();
        }

        return mVerplaatsing;
      }

      protected set { mVerplaatsing = value; }
    }

    #endregion


    #region PublicMethoden

    /// <summary>
    ///   Corrigeert de plek van de 3D boog in de maat-as
    /// </summary>
    /// <param name="verplaats">
    ///   De (relatieve) verplaatsingsafstand
    /// </param>
    public void CorrigeerSegment3D(DhGePunt verplaats)
    {
      // Corrections add up: each call moves the existing transformation further by the given
      // offset.
      if (mSegment3Dcorrectie == null)
      {
        mSegment3Dcorrectie = new DhGeTransformatie();
      }

      mSegment3Dcorrectie.Verplaats(verplaats);
      // Both 3D caches are cleared so the next read rebuilds them with the new correction.
      mGeometrie3D = null;
      mGeometrie3DBewerkt = null;

      // Passes the same displacement on to the mounting profile from the relation, but only when
      // that profile already has a 3D segment. Relatie must be set here.
      DhKozijnProfielPlaatsing montage = this.Relatie.BevatMontageProfiel;
      if (montage != null)
      {
        if (montage.HeefSegment3D)
        {
          DhGePunt verp = verplaats;

          montage.CorrigeerSegment3D(verp);
        }
      }
    }

    public override DhGeGeometrie GeefGeometrie3DGezaagd()
    {
      // No sawing is done in this class; subclasses can override to return sawn geometry.
      return Geometrie3D;
    }

    public virtual DhGePunten GeefMaatlijnPunten(DhGePolylijn snijlijn)
    {
      // Default: no dimension points. Subclasses can override.
      return new DhGePunten();
    }

    public override DhGeGeometrie GeefSnede(DhGePolylijn snedelijn)
    {
      DhGeGeometrie geom = null;
      DhGePunt snijpunt = null;
      // Only the start direction of the cut line is used to classify it.
      DhGeRichting richting = snedelijn.GeefStartRichting();
      richting.Normaliseer();
      // The cut line counts as horizontal when the size of its normalised x component exceeds
      // the point tolerance. A purely vertical line has x = 0 and falls into the other branch.
      bool horizontaal = Math.Abs(richting.x) > DhGePunt.PuntTolerantie;
      // When the 3D segment does not cross the cut line, null is returned.
      if (!SnijdtLijn(snedelijn, out snijpunt))
      {
        // Er is geen snede mogelijk, we geven geen model terug
      }
      else
      {
        // We geven het model terug op deze positie 
        geom = Geometrie.Copy() as DhGeGeometrie;

        // Correctie schaling voor RolRaam en provizorisch kader
        DhGeSegment segment = GeefSegment3D();
        if (segment is DhGeBoogSegment || !segment.GeefStartRichting().IsOrthogonaal())
        {
          for (int i = 0; i < geom.Snedes.Count; i++)
          {
            // Only sections that Geometrie turned into scalable placements are rescaled.
            if (geom.Snedes[i].First() is DhGe2DSchaalbarePlaatsing)
            {

              var plaatsing = geom.Snedes[i].First() as DhGe2DSchaalbarePlaatsing;
              var definitie = geom.ModelDefinities[plaatsing.Code] as DhGe2DSchaalbareDefinitie;
              double schaal = 1;
              DhGeRichting richSchets = Segment.GeefRichting(snijpunt);
              richSchets.Normaliseer();
              // Stretches the section by the slope of the segment at the cut. For a segment
              // direction of (0.5, 0.866), a horizontal cut gives 1/0.866 ≈ 1.155 and a vertical
              // cut gives 1/0.5 = 2. A component within tolerance of zero leaves the scale at 1.
              if (horizontaal)
              {
                if (Math.Abs(richSchets.y) > DhGePunt.PuntTolerantie)
                {
                  schaal = Math.Abs(1 / richSchets.y);
                }
              }
              else
              {
                if (Math.Abs(richSchets.x) > DhGePunt.PuntTolerantie)
                {
                  schaal = Math.Abs(1 / richSchets.x);
                }
              }

              // The placement is remade from the registered definition at the new scale, and the
              // old one is removed from the section.
              DhGe2DSchaalbarePlaatsing nieuweplaatsing = definitie.MaakPlaatsing(schaal, 0, 0) as DhGe2DSchaalbarePlaatsing;
              nieuweplaatsing.YSchaal = 1;
              geom.Snedes[i].Clear();
              geom.Snedes[i].Add(nieuweplaatsing);
            }
          }

          // True when the geometry has a left-facing or upward-facing section.
          bool horz = geom.Snedes[SnedeType.SnedeNaarLinks] != null || geom.Snedes[SnedeType.SnedeNaarBoven] != null;
          // When the cut's orientation does not match the sections present, the transform for
          // Richting2, a quarter turn from Richting, is applied instead of TransformatieMatrix.
          if (horizontaal != horz)
          {
            // Correctie op bovenkantsnede snede op de maataslijn van de bovenliggende 
            DhGeTransformatie tr = GeefGeometrieTransformatie(Richting2);
            geom.Transformeer(tr);
          }
          else
          {
            geom.Transformeer(TransformatieMatrix);
          }
        }


        //De transformatie is onafhankelijk van de snijrichting

        DhGeTransformatie trans = new DhGeTransformatie();
        // The cut point is converted to global coordinates through the last section of the
        // schematic view, and the geometry is moved there.
        DhGePunt snijTrans = AanzichtSchematisch.Snedes.Last.TransformeerNaarGlobaal(snijpunt);
        trans.Verplaats(snijTrans);
        geom.Transformeer(trans);

      }

      return geom;

    }


    public virtual double GeefOffset3D()
    {
      // Default 3D offset is zero; subclasses can override.
      return 0.0;
    }

    public virtual double GeefOffset3D(DhKozijnProfielUitlijningEnum uitlijning)
    {
      // Ignores the alignment unless a subclass overrides it.
      return GeefOffset3D();
    }

    public virtual DhGeSegment GeefSegment3D(bool knippen = true)
    {
      // Every placement type must override this; without it Geometrie, GeefSnede, SnijdtLijn,
      // ModelLocatie and BepaalProfielGeometrie cannot work.
      throw new DhKozijnException("Geef segment 3D niet geimplementeerd.");
    }

    public double GeefSchuineFactor()
    {
      double schaal = 1;
      // Straight axis-aligned segments keep factor 1.
      if (IsSchuinOfRond)
      {
        DhGePunt mid = Segment.GeefTussenPunt();
        DhGePunt p0 = new DhGePunt(mid.x - 10, mid.y, mid.z);
        DhGePunt p1 = new DhGePunt(mid.x + 10, mid.y, mid.z);
        DhGeLijnSegment lijnSeg = new DhGeLijnSegment(p0, p1);
        DhGePunten snijpunten = Segment.Snij(lijnSeg);
        DhGeRichting richtSch = Segment.GeefRichting(snijpunten[0]);
        richtSch.Normaliseer();
        // Factor 1/|y|: a 45° direction (0.707, 0.707) gives about 1.414.
        if (Math.Abs(richtSch.y) > DhGePunt.PuntTolerantie)
        {
          schaal = Math.Abs(1 / richtSch.y);
        }
      }

      return schaal;
    }

    public double GeefSchuineVerplaatsingFactor()
    {
      double schaal = 1;
      // Bepaal de richting met de X-AS, schuine en ronde profielen
      // richten zich daar in
      if (this is DhKozijnProfielKaderPlaatsing)
      {
        return schaal;
      }

      if (IsSchuinOfRond)
      {
        DhGePunt mid = Segment.GeefTussenPunt();
        DhGePunt p0 = new DhGePunt(mid.x - 10, mid.y, mid.z);
        DhGePunt p1 = new DhGePunt(mid.x + 10, mid.y, mid.z);
        DhGeLijnSegment lijnSeg = new DhGeLijnSegment(p0, p1);
        DhGePunten snijpunten = Segment.Snij(lijnSeg);
        DhGeRichting richtSch = Segment.GeefRichting(snijpunten[0]);
        richtSch.Normaliseer();
        // Factor 1/|x| of the direction at the crossing: a direction of (0.5, 0.866) gives 2.
        if (Math.Abs(richtSch.x) > DhGePunt.PuntTolerantie)
        {
          schaal = Math.Abs(1 / richtSch.x);
        }
      }

      return schaal;
    }

    public override void Herteken()
    {
      // Besides the base caches, the face, the 3D segment and its correction, the bounding box and
      // the profile 3D geometry are cleared. The orientation transform mTrans is kept.
      base.Herteken();
      mVlak = null;
      mSegment3D = null;
      mSegment3Dcorrectie = null;
      mBounds = null;
      mProfielGeometrie3D = null;
    }

    public virtual bool IsTegenDeKlok(DhKozijnVullingPlaatsing vulling)
    {
      // Uses the centre of the fill's base-face bounding box and the Z axis as the normal.
      var mp = vulling.Basisvlak.Oppervlak.BoundingBox.Midden;
      return IsTegenDeKlok(mp, DhGeRichting.ZAs());
    }

    public virtual bool IsTegenDeKlok(DhGePunt vullingMidpunt)
    {
      return IsTegenDeKlok(vullingMidpunt, DhGeRichting.ZAs());
    }


    /// <summary>
    /// True when the point lies left of the segment's start direction, seen against the normal. A
    /// segment from (0,0) along +X with point (5,3) and normal Z gives a cross product with z = 3
    /// &gt; 0, so the result is true.
    /// </summary>
    public virtual bool IsTegenDeKlok(DhGePunt vullingMidpunt,
                                      DhGeRichting vullingNormaal)
    {
      DhGeRichting richting = Segment.GeefStartRichting();
      var richtvmp = new DhGeRichting(Segment.BeginPunt, vullingMidpunt);
      return richting.UitProduct(richtvmp).InProduct(vullingNormaal) > 0;
    }

    /// <summary>
    /// Computes the same test as the three-argument IsTegenDeKlok. As a separate virtual,
    /// overriding one does not change the other.
    /// </summary>
    public virtual bool IsTegenDeKlok2(DhGePunt vullingMidpunt,
                                       DhGeRichting vullingNormaal)
    {
      DhGeRichting richting = Segment.GeefStartRichting();
      var richtvmp = new DhGeRichting(Segment.BeginPunt, vullingMidpunt);
      return richting.UitProduct(richtvmp).InProduct(vullingNormaal) > 0;
    }


    public bool isParallel(DhKozijnProfielPlaatsing profiel)
    {
      return Segment.IsParallel(profiel.Segment);
    }

    public bool isCodirectioneelTo(DhKozijnProfielPlaatsing profiel, double lengte = 0.9999)
    {
      var richting1 = Segment.GeefStartRichting().Genormaliseerd();
      var richting2 = profiel.Segment.GeefStartRichting().Genormaliseerd();

      // The default threshold of 0.9999 accepts unit directions that are less than about 0.81°
      // apart.
      return (richting1.InProduct(richting2) > lengte);
    }

    /// <summary>
    /// Bepaalt het segment op de plek in de vulling waar dezeprofiel staat
    /// </summary>
    public virtual DhGeSegment geefSegmentVulling(DhKozijnVullingPlaatsing vulling)
    {
      // Looks for the fill's outer segment that runs alongside this profile, using the profile
      // midpoint as the probe.
      DhGePunt midPunt = Segment.GeefTussenPunt();
      double tol = DhGePunt.PuntTolerantie;
      // The global point tolerance is raised to 30 while the searches run and set back afterwards.
      // It affects the tolerance-based tests, such as IsParallel, used inside them.
      DhGePunt.PuntTolerantie = 30;
      // First choice: a parallel segment within 100 of the midpoint that is longer than the
      // distance from its own begin to the midpoint.
      DhGeSegment seg = vulling.Buitenkant.Segmenten.Find(c => c.BepaalAfstand(midPunt) < 100 && c.IsParallel(Segment) && c.Lengte() > (new DhGeRichting(c.BeginPunt, midPunt)).Lengte());
      if (seg == null)
      {
        // Fallback: any parallel segment whose begin-to-midpoint vector has a signed projection on
        // the profile normal (direction × Z) below 100.
        DhGeRichting normaal = Segment.GeefStartRichting().UitProduct(DhGeRichting.ZAs());
        seg = vulling.Buitenkant.Segmenten.Find(c => c.IsParallel(Segment) && normaal.InProduct(new DhGeRichting(c.BeginPunt, midPunt)) < 100);
      }
      DhGePunt.PuntTolerantie = tol;
      return seg;
    }

    public virtual bool Lees(DhInstantie instantie, DhGebouwModel.DhGebouwModel project)
    {
      // The DhInstantie constructor calls this, so subclasses built that way must override it.
      throw new DhKozijnException("Lees niet geimplementeerd");
    }

    /// <summary>
    /// Bepaal of het profiel onder een scherpe hoek met een ander profiel samenstaat
    /// </summary>
    internal bool MaaktScherpeHoekMet(DhKozijnProfielPlaatsing andere, bool metVolgende)
    {
      double h = 0.0;
      return MaaktScherpeHoekMet(andere, metVolgende, out h);
      
    }

    internal bool MaaktScherpeHoekMet(DhKozijnProfielPlaatsing andere, bool metVolgende, out double hoek)
    {
      bool rv = false;
      hoek = 0.0;
      // Only slanted or round profiles can give a sharp corner; for all others the result is false
      // with angle 0.
      if (IsSchuinOfRond || andere.IsSchuinOfRond)
      {

        double hoek1 = 0;
        if (metVolgende)
        {
          // At the joint with the next profile this uses our end tangent and its start tangent; at
          // the joint with the previous profile it uses our start tangent and its end tangent.
          hoek1 = DhGeRichting.RadNaarGrad(Segment.GeefEindRichting().HoekX());
        }
        else
        {
          hoek1 = DhGeRichting.RadNaarGrad(Segment.GeefStartRichting().HoekX());
        }
        // Negative angles get 180° added, which folds directions into a half-turn range so that
        // opposite directions compare as the same line.
        if (hoek1 < 0.0) hoek1 += 180.0;

        double hoek2 = 0;
        if (metVolgende)
        {
          hoek2 = DhGeRichting.RadNaarGrad(andere.Segment.GeefStartRichting().HoekX());
        }
        else
        {
          hoek2 = DhGeRichting.RadNaarGrad(andere.Segment.GeefEindRichting().HoekX());
        }
        if (hoek2 < 0.0) hoek2 += 180.0;

        if (metVolgende)
        {
          hoek = hoek2 - hoek1;
        }
        else
        {
          hoek = hoek1 - hoek2;
        }
        hoek = Math.Round(hoek, 2);
        // Example: our end at 30° and the next start at 100° give 70, which is sharp. A negative
        // difference, such as 10 - 120 = -110, also passes the ≤ 90 test.
        if (hoek <= 90.0) rv = true;
      }
      return rv;
    }

    public override DhGeElement ModelLocatie()
    {
      // The model location is the 3D segment wrapped as a one-segment polyline.
      return new DhGe1DElement(new DhGePolylijn(GeefSegment3D()));
    }

    public override bool OpslaanIn(DhInstantiesModel project,
                                   DhItemOpbouw opbouwrelatie, DhInstantie ouder)
    {

      if (opbouwrelatie == null)
      {
        // Without a build relation nothing is stored, and the call still reports success.
        return true;
      }

      // Gebruik een gecachte copy

      if (Instantie == null)
      {
        // The template instance is made once and reused, renamed and copied on every save.
        Instantie = DhKozijnInstantieManager.MaakInstantieProfielsamenstelling();
      }

      Instantie.WijzigNaam(ToepassingOmschrijving);
      DhInstantie instantieDezeProfielSet = null;
      try
      {
        // If copying fails the exception is swallowed, and the null check below ends the save with
        // true.
        instantieDezeProfielSet = project.KopieerInstantieBoom(Instantie);
      }
      catch (Exception ex)
      {
        string s = ex.Message;
      }

      if (instantieDezeProfielSet == null)
      {
        return true;
      }

      project.WijzigInstantieLokatie(instantieDezeProfielSet.ObjectId,
                                     ModelLocatie());

      // Marks the copy as new so the project treats it as an addition.
      instantieDezeProfielSet.WijzigStatus = eWijzigStatus.DhNieuw;
      if (this is DhKozijnProfielGlasroedePlaatsing)
      {
        // Glazing-bar placements also store their profile colours on the instance.
        DhKozijnSessieFactory.Huidig().Aanzicht.ProfielKleuren.OpslaanInRoede(instantieDezeProfielSet);
      }

      project.KoppelInstantie(instantieDezeProfielSet.ObjectId, opbouwrelatie.ObjectId, ouder.ObjectId);

      // Bepaal de relatie met de profielen
      DhItemOpbouw profielporiefl = null;
      foreach (DhItemOpbouw item in instantieDezeProfielSet.GeefOpbouwItems())
      {
        // The fixed Guid selects the build item under which the individual profiles are linked;
        // without it the save fails.
        if (item.ObjectId == new Guid("95ebc212-7e4c-45f2-b8a1-37a9ad101268"))
        {
          profielporiefl = item;
        }
      }

      if (profielporiefl == null)
      {
        DhKozijnSessieFactory.Huidig().Errors.Add(
          new DhKozijnError(DhKozijnErrorEnum.Fout,
                            "Opslaan profielplaatsing",
                            "Kan profielensamenstelling niet opslaan omdat opbouwitem profielen niet bestaat!"));
        return false;
      }

      // Each profile of the set gets its own instance copy, located on the same segment and linked
      // under the profiles item of this set.
      foreach (DhKozijnBasisObject basis in ProfielSet.Profielen)
      {
        DhInstantie profInstantie =
          project.KopieerInstantieBoom(basis.Instantie);
        project.WijzigInstantieLokatie(profInstantie.ObjectId,
                                       ModelLocatie());
        profInstantie.WijzigStatus = eWijzigStatus.DhNieuw;
        project.KoppelInstantie(profInstantie.ObjectId,
                                profielporiefl.ObjectId,
                                instantieDezeProfielSet.ObjectId);
        OpslaanEigenschappen(profInstantie);
      }

      // Written last, so the set's own location and length properties follow those of its
      // profiles.
      OpslaanEigenschappen(instantieDezeProfielSet);
      return true;
    }


    public override bool SnijdtLijn(DhGePolylijn snijlijn, out DhGePunt snijpunt)
    {
      snijpunt = null;
      DhGeSegment ssegm = GeefSegment3D();
      // Returns false when a subclass's GeefSegment3D gives no segment; the base version throws
      // instead.
      if (ssegm == null)
      {
        return false;
      }

      var sp = new DhGePolylijn(ssegm);
      var snpl = snijlijn.Copy() as DhGePolylijn;

      // The cut line is moved in Z to the height of the 3D segment's first point, so both lie at
      // the same height before they are intersected.
      var transpolylijn = new DhGeTransformatie();
      transpolylijn.Verplaats(
        new DhGePunt(0, 0, sp.PolylijnPunten[0].z - snijlijn.PolylijnPunten[0].z));
      snpl.Transformeer(transpolylijn);
      DhGePunten st = sp.Snij(snpl);

      if (st.Count > 0)
      {
        // Only the first intersection is reported, even when an arc crosses the line twice.
        snijpunt = st.First();
      }

      return st.Count > 0;
    }

    public virtual void VariantenVernieuwen()
    {
    }

    public void Verschaal(DhGe2DElement basisvlak, DhGeSegment segment)
    {
      // Keeps the current alignment.
      Verschaal(basisvlak, segment, Uitlijning);
    }

    public void Verschaal(DhGe2DElement basisvlak,
                          DhGeSegment segment, DhKozijnProfielUitlijning uitlijning)
    {
      mVlak = null;
      // The Segment setter may reverse the new segment to match the old direction.
      Segment = segment;
      Basisvlak = basisvlak;
      Uitlijning = uitlijning;

      // Rebuilds the info list, which drops the segments stored earlier by BepaalProfielGeometrie.
      MaakInfo();
    }

    internal override void XmlRead(XmlNode ParentNode)
    {
      mBasisRichting =
        (DhKozijnOrientatieEnum)
          DhXml.XmlReadInt(ParentNode, "BasisRichting", mKlasseNaam);
      mPlaatsingStatus =
        (DhKozijnPlaatsingStatusEnum)
          DhXml.XmlReadInt(ParentNode, "PlaatsStatus", mKlasseNaam);
      mIsTussenPlaatsing =
        DhXml.XmlReadBool(ParentNode, "TussenPlaatsing", mKlasseNaam);

      // The segment and transform are written to their private fields directly, so the Segment
      // setter's direction check does not apply while reading.
      mTrans = FrameXml.XmlReadTransformatie(ParentNode, "Transformatie");
      mSegment = FrameXml.XmlReadSegment(ParentNode, "Segment");
      mSegment3D = FrameXml.XmlReadSegment(ParentNode, "Segment3D");
      mSegment3Dcorrectie =
        FrameXml.XmlReadTransformatie(ParentNode, "SegmentCorrectie");
      mBasisvlak = FrameXml.XmlRead2DElement(ParentNode, "BasisVlak");

      var xmlUitlijning =
        ParentNode.SelectSingleNode("TelroRix.DhKozijnProfielUitlijning");
      // The alignment is read from its own child element, named after the alignment class.
      mUitlijning = new DhKozijnProfielUitlijning(xmlUitlijning);

      XmlNode xmlProfiel = ParentNode.SelectSingleNode("Profiel");
      // The first child's element name selects the profile set type. There are five known types;
      // any other name leaves mProfiel null and causes the exception below.
      string profNaam = xmlProfiel.FirstChild.Name;

      switch (profNaam)
      {
        case "TelroRix.DhKozijnProfielSetKader":
          mProfiel = DhKozijnProfielSetKader.XmlRead(xmlProfiel.FirstChild);
          break;

        case "TelroRix.DhKozijnProfielSetVleugel":
          mProfiel = DhKozijnProfielSetVleugel.XmlRead(xmlProfiel.FirstChild);
          break;

        case "TelroRix.DhKozijnProfielSetBeglazing":
          mProfiel = DhKozijnProfielSetBeglazing.XmlRead(xmlProfiel.FirstChild);
          break;

        case "TelroRix.DhKozijnProfielSetStolp":
          mProfiel = DhKozijnProfielSetStolp.XmlRead(xmlProfiel.FirstChild);
          break;

        case "TelroRix.DhKozijnProfielSetTocht":
          mProfiel = DhKozijnProfielSetTocht.XmlRead(xmlProfiel.FirstChild);
          break;
      }

      if (mProfiel == null)
      {
        throw new DhKozijnException(
          "Fout bij inlezen profielplaatsing, profieldefinitie niet gevonden ");
      }

      // The info entries are rebuilt in document order, matching the profile indexes they were
      // written with.
      XmlNode xmlPlaatsInfo = ParentNode.SelectSingleNode("PlaatsingInfo");
      mPlaatsingInfo = new List<DhKozijnProfielPlaatsingInfo>();
      for (int i = 0; i < xmlPlaatsInfo.ChildNodes.Count; i++)
      {
        mPlaatsingInfo.Add(new DhKozijnProfielPlaatsingInfo(xmlPlaatsInfo.ChildNodes[i]));
      }

    }

    internal override void XmlWrite(XmlNode ParentNode)
    {
      XmlElement xmlProfielplaatsing = DhXml.XmlCreateElement(ParentNode,
                                                              mKlasseNaam);
      // The base class writes its data inside this placement's element before the placement's own
      // attributes.
      base.XmlWrite(xmlProfielplaatsing);

      DhXml.XmlWriteVersion(xmlProfielplaatsing, mKlasseVersie);

      DhXml.XmlWriteAttribute(xmlProfielplaatsing, "BasisRichting",
                              mBasisRichting.Index());
      DhXml.XmlWriteAttribute(xmlProfielplaatsing, "PlaatsStatus",
                              mPlaatsingStatus.Index());
      DhXml.XmlWriteAttribute(xmlProfielplaatsing, "TussenPlaatsing",
                              mIsTussenPlaatsing);

      FrameXml.XmlWrite(xmlProfielplaatsing, mTrans, "Transformatie");
      FrameXml.XmlWrite(xmlProfielplaatsing, mSegment, "Segment");
      FrameXml.XmlWrite(xmlProfielplaatsing, mSegment3D,
                           "Segment3D");
      FrameXml.XmlWrite(xmlProfielplaatsing, mSegment3Dcorrectie,
                           "SegmentCorrectie");
      // The face is written, but XmlRead does not read it back; GeefVlak recreates it on demand.
      FrameXml.XmlWrite(xmlProfielplaatsing, mVlak, "Vlak");
      FrameXml.XmlWrite(xmlProfielplaatsing, mBasisvlak, "BasisVlak");

      Uitlijning.XmlWrite(xmlProfielplaatsing);

      // XmlRead requires the Profiel element and throws without it, so a placement saved without a
      // profile set cannot be read back.
      if (mProfiel != null)
      {
        XmlElement xmlProfiel =
          DhXml.XmlCreateElement(xmlProfielplaatsing, "Profiel");
        mProfiel.XmlWrite(xmlProfiel);
      }

      XmlElement xmlPlInfo =
        DhXml.XmlCreateElement(xmlProfielplaatsing, "PlaatsingInfo");
      foreach (DhKozijnProfielPlaatsingInfo info in PlaatsingInfo)
      {
        info.XmlWrite(xmlPlInfo);
      }
    }

    #endregion


    //=========================================================================
    //
    // I N T E R N E   M E T H O D E N
    //
    //=========================================================================

    #region InterneMethoden

    public static DhGe1DElement LeesLocatie(DhInstantie projectInstatie, DhInstantiesModel project)
    {
      // The location stored in the project comes first; the string property is only parsed when
      // there is none.
      DhGe1DElement locatie = (project.GeefInstantieLokatie(projectInstatie.ObjectId) as DhGe1DElement);
      if (locatie == null)
      {
        DhGePolylijn polylijn = null;
        if (projectInstatie != null)
        {
          object waarde = null;
          // The string has the form written by OpslaanEigenschappen, for example
          // "1#locatie|LIJN|<begin>|<end>". The part after "#" is split on "|", so point strings
          // must not contain "|" or "#".
          if (DhKozijnInstantieManager.LeesEigenschapWaarde(
            projectInstatie, new Guid("5b809369-9080-4cf8-bfbf-355516590940"),
            eItemWaardeType.DhString, out waarde))
          {
            // Locatieinformatie mag plat worden opgeslagen  in een eigenschap met vast formaat. Het Standaard Open Model wordt hier niet gebruikt.
            // Locatieinformatie lijn:LOCATIE|LIJN#pc0|pc1   boog:LOCATIE|BOOG#pc0|pc1|pcMid|normal

            List<string> invoer = waarde.ToString().Split(new char[] { '#' }).ToList();

            List<string> p = invoer[1].Split(new char[] { '|' }).ToList();

            if (p[0] != "locatie")
            {
              throw new DhKozijnException("Onbekende indeling locatie informatie");
            }

            // A line needs exactly four parts (tag, type, begin, end); an arc needs six (tag,
            // type, begin, end, centre, normal).
            if (p[1] == "LIJN")
            {
              if (p.Count != 4)
              {
                throw new DhKozijnException("Onjuist aantal punten in locatie informatie");
              }

              var p0 = new DhGePunt();
              p0.WaardeFromString(eItemWaardeType.DhPunt, p[2]);
              var p1 = new DhGePunt();
              p1.WaardeFromString(eItemWaardeType.DhPunt, p[3]);
              var lesegment = new DhGeLijnSegment(p0, p1);

              polylijn = new DhGePolylijn(lesegment);
            }
            else if (p[1] == "BOOG")
            {
              if (p.Count != 6)
              {
                throw new DhKozijnException("Onjuist aantal punten in locatie informatie");
              }

              var p0 = new DhGePunt();
              p0.WaardeFromString(eItemWaardeType.DhPunt, p[2]);
              var pe = new DhGePunt();
              pe.WaardeFromString(eItemWaardeType.DhPunt, p[3]);
              var pm = new DhGePunt();
              pm.WaardeFromString(eItemWaardeType.DhPunt, p[4]);
              var normaal = new DhGeRichting();
              normaal.WaardeFromString(eItemWaardeType.DhPunt, p[5]);

              var besegment = new DhGeBoogSegment(p0, pe, pm, normaal);

              polylijn = new DhGePolylijn(besegment);
            }
            else
            {
              throw new DhKozijnException("Onbekend lijn type in locatie informatie");
            }
          }
        }
        // When neither source provides a location, the element is created with a null polyline.
        locatie = new DhGe1DElement(polylijn);
      }
      return locatie;
    }

    protected void GeefSegmentenBuitenkant(out DhGeSegment onder, out DhGeSegment boven, int index)
    {
      onder = null;
      boven = null;

      // Only indexes whose info segment has been filled, as BepaalProfielGeometrie does for the
      // base profile, give results; otherwise both outputs stay null.
      DhGeSegment segment = PlaatsingInfo[index].Segment;
      if (segment == null)
      {
        return;
      }

      // Het segment wat de buitenzijde vertegenwoordigt
      DhGeBoundingBox bounds = ProfielSet.Profielen[index].Bounds2D;
      if (bounds == null)
      {
        return;
      }

      // The 2D bounds across the profile give the two offsets. Bounds from -20 to 50, for example,
      // put the first output 20 to one side of the segment and the second 50 to the other.
      double xmin = bounds.XMin;
      double xmax = bounds.XMax;

      {
        onder = segment.MaakOffset(DhGeRichting.ZAs(), xmin);
        boven = segment.MaakOffset(DhGeRichting.ZAs(), xmax);
      }

      // Zet horizontale segmenten om in 2D.
      DhGePunt pnt = null;
      // Both offset segments are flattened to z = 0 so the miter code can intersect them in one
      // plane.
      pnt = onder.BeginPunt;
      onder.BeginPunt = new DhGePunt(pnt.x, pnt.y, 0);
      pnt = onder.EindPunt;
      onder.EindPunt = new DhGePunt(pnt.x, pnt.y, 0);
      pnt = boven.BeginPunt;
      boven.BeginPunt = new DhGePunt(pnt.x, pnt.y, 0);
      pnt = boven.EindPunt;
      boven.EindPunt = new DhGePunt(pnt.x, pnt.y, 0);
    }


    protected DhGeBasisVlakPlat GeefBasisVerstek45(
        int index, DhKozijnProfielPlaatsing snijprofiel, int snijIndex)
        {
          if (snijprofiel == null)
          {
            return null;
          }

          if (index < 0 || index >= ProfielSet.Count)
          {
            return null;
          }

          if (snijIndex < 0 || snijIndex >= snijprofiel.ProfielSet.Count)
          {
            return null;
          }



          // The cutting profile's geometry is rebuilt first, so that its info segments exist.
          snijprofiel.BepaalProfielGeometrie();

          DhGeSegment snijsegmentBegin;
          DhGeSegment snijsegmentEind;
          DhGePunten snijpunten = null;

          snijprofiel.GeefSegmentenBuitenkant(
            out snijsegmentBegin,
            out snijsegmentEind, snijIndex);

          DhGeSegment eindSegment;
          DhGeSegment beginSegment;

          GeefSegmentenBuitenkant(out eindSegment, out beginSegment, index);

          // Bepaal het snijpunt met het nieuwe profiel
          DhGeLijnSegment segm = null;
          if (eindSegment == null   ||   snijsegmentBegin == null)
          {
                return null;
          }

          if (beginSegment == null  ||   snijsegmentEind == null)
          {
                return null;
          }

          // Corner point where this profile's first outer line meets the cutting profile's first
          // outer line, taken as infinite lines; at least one intersection is needed.
          snijpunten = eindSegment.SnijOneindig(snijsegmentBegin);

          DhGePunt mid1 = (eindSegment.BeginPunt + eindSegment.EindPunt) * 0.5;
          DhGePunt mid2 = (snijsegmentBegin.BeginPunt + snijsegmentBegin.EindPunt) * 0.5;

          DhGeRichting richting1 = new DhGeRichting(snijpunten[0], mid1);
          DhGeRichting richting2 = new DhGeRichting(snijpunten[0], mid2);

          richting1.Normaliseer();
          richting2.Normaliseer();

          // Adding the unit vectors toward both midpoints gives the bisector. For perpendicular
          // profiles, (1,0) + (0,1) points along (1,1) at 45°.
          DhGePunt puntDrie = snijpunten[0] + richting1 + richting2;

          segm = new DhGeLijnSegment(snijpunten[0], puntDrie);
          // The plane normal lies across the bisector.
          DhGeRichting breedte = segm.GeefStartRichting().UitProduct(DhGeRichting.ZAs());

          // Zorg ervoor dat de richting naar het eindpunt wijst.

          DhGePunt mp = (eindSegment.BeginPunt + eindSegment.EindPunt) * 0.5;
          // The normal is turned so that it points away from this profile's first outer line.
          if (new DhGeRichting(mp - snijpunten[0]).InProduct(breedte) > 0)
          {
            breedte = -breedte;
          }

          var r = new DhGeBasisVlakPlat(breedte, segm.EindPunt);

          DhGeTransformatie t = new DhGeTransformatie();
          // The quarter turn about X carries the plane into the same orientation that
          // PlaatsProfielOverSegment3D gives the swept geometry.
          t.RoteerX(Math.PI / 2);

          double tol = 1;
          r.Transformeer(t, ref tol, ref tol);
          return r;
       }



    protected DhGeBasisVlakPlat GeefBasisVerstek45_new(
        int index, DhKozijnProfielPlaatsing snijprofiel, int snijIndex)
        {
          // Bad indexes or a missing cutting profile only give a warning and no plane.
          if (snijprofiel == null ||
              index < 0 || index >= ProfielSet.Count ||
              snijIndex < 0 || snijIndex >= snijprofiel.ProfielSet.Count)
          {
            DhKozijnSessieFactory.Huidig().Errors.Add(
              new DhKozijnError(
                DhKozijnErrorEnum.Waarschuwing,
                "Index",
                string.Format("Index buiten bereik bepalen verstek vlak",
                              ToepassingOmschrijving,
                              snijprofiel != null ? snijprofiel.ToepassingOmschrijving : null),
                "GeefBasisVlak",
                GetType().FullName,
                this));
            return null;
          }

          snijprofiel.BepaalProfielGeometrie();

          DhGeSegment snijsegmentBegin;
          DhGeSegment snijsegmentEind;

          // Here the cutting profile's outputs are taken in the opposite order from
          // GeefBasisVerstek45.
          snijprofiel.GeefSegmentenBuitenkant(
            out snijsegmentEind,
            out snijsegmentBegin, snijIndex);

          DhGeSegment eindSegment;   // Vertegenwoordigt het eind vlak van het profiel 
          DhGeSegment beginSegment;  // dat op zijn plek wordt gehouden door het nieuwe profiel

          GeefSegmentenBuitenkant(out eindSegment, out beginSegment, index);

          DhGeLijnSegment segm = null;

          if (eindSegment == null || snijsegmentEind == null
            || beginSegment == null || snijsegmentBegin == null)
          {
            DhKozijnSessieFactory.Huidig().Errors.Add(
              new DhKozijnError(
                DhKozijnErrorEnum.Waarschuwing,
                "Hoekoplossing",
                string.Format(
                  "Kan hoekoplossing van {0} niet bepalen op {1}. Geen teken",
                  ToepassingOmschrijving,
                  snijprofiel.ToepassingOmschrijving),
                "GeefBasisVlak",
                GetType().FullName,
                this));
            return null;
          }

          // Bepaal het snijpunt met het nieuwe profiel
          var snijpuntEind = eindSegment.SnijOneindig(snijsegmentEind);

          if (snijpuntEind.Count == 0)
          {
            return null;
          }

          DhGePunt snijpunt = snijpuntEind[0];
          DhGePunt snijpuntBegin = eindSegment.SnijOneindig(snijsegmentBegin).First();
          DhGePunt mid1 =
            (eindSegment.BeginPunt + eindSegment.EindPunt) * 0.5;
      
          // Of the cutting profile's two outer lines, the one whose intersection lies nearer this
          // profile's first outer-line midpoint is the line the corner is built on.
          double dist1 = mid1.Afstand(snijpunt);
          double dist2 = mid1.Afstand(snijpuntBegin);

          DhGeSegment segmentEind = dist1 < dist2 ? snijsegmentEind : snijsegmentBegin;

          DhGePunt snijpunt2 = segmentEind.SnijOneindig(eindSegment).First();
          DhGePunt snijpuntBegin2 = segmentEind.SnijOneindig(beginSegment).First();

          DhGePunt snijMidPunt2 =
            (segmentEind.BeginPunt + segmentEind.EindPunt) * 0.5;

          double distMid2 = snijMidPunt2.Afstand(snijpunt2);
          double distMid2Begin = snijMidPunt2.Afstand(snijpuntBegin2);

          DhGeSegment beganSegment = null;
          DhGePunt snijpunt3 = null;

          // Of this profile's two outer lines, the one whose intersection with that chosen line
          // lies nearer the chosen line's midpoint is used.
          if (distMid2 < distMid2Begin)
          {
            beganSegment = eindSegment;
            snijpunt3 = snijpunt2;
          }
          else
          {
            beganSegment = beginSegment;
            snijpunt3 = snijpuntBegin2;
          }

          mid1 =
            (beganSegment.BeginPunt + beganSegment.EindPunt) * 0.5;

          DhGeRichting richtingGroot = new DhGeRichting(snijpunt3, mid1);
          DhGeRichting richtingKlein = new DhGeRichting(snijpunt3, snijMidPunt2);

          richtingGroot = richtingGroot.Genormaliseerd();
          richtingKlein = richtingKlein.Genormaliseerd();
          DhGeRichting richting = richtingGroot + richtingKlein;
          // Opposite unit vectors sum to zero. The perpendicular is used instead; for (1,0) this
          // is (1,0) × Z = (0,-1).
          if (richting.Lengte().Equals(0))
          {
            richting = richtingGroot.UitProduct(DhGeRichting.ZAs());
          }

          DhGePunt endpunt = snijpunt3 + richting;
          segm = new DhGeLijnSegment(snijpunt3, endpunt);
          DhGeRichting breedte = segm.GeefStartRichting().UitProduct(DhGeRichting.ZAs());

          // Correctie voor inverse
          if (new DhGeRichting(mid1 - snijpunt3).InProduct(breedte) > 0)
          {
            breedte = -breedte;
          }

          var r = new DhGeBasisVlakPlat(breedte, segm.EindPunt);

          DhGeTransformatie t = new DhGeTransformatie();
          t.RoteerX(Math.PI / 2);

          double tol  = 1;
          double tol2 = 1;
          r.Transformeer( t, ref tol, ref tol2);
          return r;
        }



    protected DhGeBasisVlakPlat GeefBasisvlakVerstek(
      int index, DhKozijnProfielPlaatsing snijprofiel, int snijIndex)
    {
      if (snijprofiel == null ||
          index < 0 || index >= ProfielSet.Count ||
          snijIndex < 0 || snijIndex >= snijprofiel.ProfielSet.Count)
      {
        DhKozijnSessieFactory.Huidig().Errors.Add
        (
          new DhKozijnError(
            DhKozijnErrorEnum.Waarschuwing,
            "Index",
            string.Format("Index buiten bereik bepalen verstek vlak",
                          ToepassingOmschrijving,
                          snijprofiel != null ? snijprofiel.ToepassingOmschrijving : null),
            "GeefBasisVlak",
            GetType().FullName,
            this)
        );
        return null;
      }

      // Same line selection as GeefBasisVerstek45_new, but with looser tolerances for nearly
      // parallel outer lines.
      snijprofiel.BepaalProfielGeometrie();

      DhGeSegment eindSegment;
      DhGeSegment beginSegment;

      DhGeSegment snijsegmentEind;
      DhGeSegment snijsegmentBegin;

      // verticaal is vooralsnog
      GeefSegmentenBuitenkant(out eindSegment, out beginSegment, index);

      snijprofiel.GeefSegmentenBuitenkant(
        out snijsegmentEind,
        out snijsegmentBegin, snijIndex);

      if (eindSegment == null || snijsegmentEind == null
          || beginSegment == null
          || snijsegmentBegin == null)
      {
        DhKozijnSessieFactory.Huidig().Errors.Add
        (
          new DhKozijnError(
            DhKozijnErrorEnum.Waarschuwing,
            "Hoekoplossing",
            string.Format(
              "Kan hoekoplossing van {0} niet bepalen op {1}. Geen teken",
              ToepassingOmschrijving,
              snijprofiel.ToepassingOmschrijving),
            "GeefBasisVlak",
            GetType().FullName,
            this)
        );
        return null;

      }

      double tol = DhGePunt.PuntTolerantie;
      double hoek = DhGeRichting.HoekTolerantie;

      // Ruime snede Z

      DhGePunt.PuntTolerantie = 2;
      // The tolerances are widened only while the outer lines are intersected. They are set back
      // on the early return and right after the last intersection.
      DhGeRichting.HoekTolerantie = 0.9;
      DhGePunten snijpuntenEnd = eindSegment.SnijOneindig(snijsegmentEind);

      if (snijpuntenEnd.Count == 0)
      {
        DhGePunt.PuntTolerantie = tol;
        DhGeRichting.HoekTolerantie = hoek;
        return null;
      }

      DhGePunt eindsnijpunt = snijpuntenEnd[0];
      DhGePunt beginsnijpunt = eindSegment.SnijOneindig(snijsegmentBegin).First();

      DhGePunt midPunt = eindSegment.GeefTussenPunt();

      double dist;
      double distBegin;
      dist = midPunt.Afstand(eindsnijpunt);
      distBegin = midPunt.Afstand(beginsnijpunt);

      // The cutting line whose intersection lies nearer this profile's outer-line midpoint is
      // used, then the own line nearest that cutting line's midpoint.
      DhGeSegment tmSegment = dist < distBegin ? snijsegmentEind : snijsegmentBegin;
      DhGePunt measnijpunt = tmSegment.SnijOneindig(eindSegment).First();
      DhGePunt begsnijpunt = tmSegment.SnijOneindig(beginSegment).First();

      DhGePunt.PuntTolerantie = tol;
      DhGeRichting.HoekTolerantie = hoek;

      DhGePunt mp1 = tmSegment.GeefTussenPunt();

      double msDist;
      double bsDist;
      msDist = mp1.Afstand(measnijpunt);
      bsDist = mp1.Afstand(begsnijpunt);

      DhGeSegment sgmt;
      DhGePunt snpnt;
      if (msDist < bsDist)
      {
        sgmt = eindSegment;
        snpnt = measnijpunt;
      }
      else
      {
        sgmt = beginSegment;
        snpnt = begsnijpunt;
      }

      midPunt = sgmt.GeefTussenPunt();

      DhGeRichting richtingGroot = new DhGeRichting(snpnt, midPunt).Genormaliseerd();
      DhGeRichting richtingKlein = new DhGeRichting(snpnt, mp1).Genormaliseerd();
      DhGeRichting richting = richtingGroot + richtingKlein;
      if (richting.Lengte().Equals(0))
      {
        richting = richtingGroot.UitProduct(DhGeRichting.ZAs());
      }
      DhGePunt endpunt = snpnt + richting;
      DhGeLijnSegment segm = new DhGeLijnSegment(snpnt, endpunt);

      // For unit vectors a and b, (a - b)·(a + b) = |a|² - |b|² = 0. So this normal is
      // perpendicular to the bisector, and the plane passes through the corner point itself.
      DhGeRichting breedte = richtingKlein - richtingGroot;
      var r = new DhGeBasisVlakPlat(breedte, snpnt);

        // The plane is moved into the drawing orientation with an explicitly built transformation,
        // not with RoteerX as in the other variants.
        DhGeTransformatie t = new DhGeTransformatie(new DhGePunt(1,0,0), new DhGePunt(0,0,1), new DhGeRichting(0, -1, 0), new DhGePunt(0, 0, 0));
        double tol1 = 1;
        r.Transformeer(t, ref tol1, ref tol1);
        return r;
    }


    protected DhGeBasisVlakPlat GeefBasisvlakVerstek_old(
      int index, DhKozijnProfielPlaatsing snijprofiel, int snijIndex)
    {
      if (snijprofiel == null ||
          index < 0 || index >= ProfielSet.Count ||
          snijIndex < 0 || snijIndex >= snijprofiel.ProfielSet.Count)
      {
        DhKozijnSessieFactory.Huidig().Errors.Add
        (
          new DhKozijnError(
            DhKozijnErrorEnum.Waarschuwing,
            "Index",
            string.Format("Index buiten bereik bepalen verstek vlak",
                          ToepassingOmschrijving,
                          snijprofiel != null ? snijprofiel.ToepassingOmschrijving : null),
            "GeefBasisVlak",
            GetType().FullName,
            this)
        );
        return null;
      }

      snijprofiel.BepaalProfielGeometrie();

      DhGeSegment eindSegment;
      DhGeSegment beginSegment;

      DhGeSegment snijsegmentBegin;
      DhGeSegment snijsegmentEind;

      // verticaal is vooralsnog
      GeefSegmentenBuitenkant(out eindSegment, out beginSegment, index);

      snijprofiel.GeefSegmentenBuitenkant(
        out snijsegmentBegin,
        out snijsegmentEind, snijIndex);

      if (eindSegment == null || snijsegmentBegin == null
          || beginSegment == null
          || snijsegmentEind == null)
      {
        DhKozijnSessieFactory.Huidig().Errors.Add
        (
          new DhKozijnError(
            DhKozijnErrorEnum.Waarschuwing,
            "Hoekoplossing",
            string.Format(
              "Kan hoekoplossing van {0} niet bepalen op {1}. Geen teken",
              ToepassingOmschrijving,
              snijprofiel.ToepassingOmschrijving),
            "GeefBasisVlak",
            GetType().FullName,
            this)
        );
        return null;

      }

      // Ruime tolerantie gebruiken voor segmenten die bijna codirectioneel zijn 
      double tol = DhGePunt.PuntTolerantie;
      DhGePunt.PuntTolerantie = 1;
      double hoek = DhGeRichting.HoekTolerantie;
      // Loose tolerances are used only for the first intersection, between nearly codirectional
      // lines.
      DhGeRichting.HoekTolerantie = 0.5;

      // Bepaal het snijpunt met het nieuwe profiel
      var snijpuntenEind = eindSegment.SnijOneindig(snijsegmentBegin);

      DhGePunt.PuntTolerantie = tol;
      DhGeRichting.HoekTolerantie = hoek;

      if (snijpuntenEind.Count == 0)
      {
        DhKozijnSessieFactory.Huidig().Errors.Add
        (
          new DhKozijnError(
            DhKozijnErrorEnum.Waarschuwing,
            "Hoekoplossing",
            string.Format(
              "Kan hoekoplossing van {0} niet bepalen op {1}. Geen snijpunten gevonden.",
              ToepassingOmschrijving,
              snijprofiel.ToepassingOmschrijving),
            "GeefBasisVlak",
            GetType().FullName,
            this)
        );

        return null;
      }

      // The second intersection pairs the other two outer lines, so together they span the miter
      // line.
      var snijpuntenBegin = beginSegment.SnijOneindig(snijsegmentEind);

      DhGeLijnSegment segm = null;
      // Arcs can give several intersections. The one nearest either end of this profile's info
      // segment is kept, and the same index is used in both lists.
      if (snijpuntenEind.Count > 1)
      {
        // Ronde segmenten. Kijk of er een eind is dat snijdt met beide profielen
        int snijIndexB = 0;
        int snijIndexE = 0;
        double snijdistanceB = double.MaxValue;
        double snijdistanceE = double.MaxValue;
        DhGeSegment segmentinfo = PlaatsingInfo[index].Segment;
        for (int index1 = 0; index1 < snijpuntenEind.Count; index1++)
        {
          double afst = segmentinfo.BeginPunt.Afstand(snijpuntenEind[index1]);
          if (afst < snijdistanceB)
          {
            snijdistanceB = afst;
            snijIndexB = index1;
          }
          afst = segmentinfo.EindPunt.Afstand(snijpuntenEind[index1]);
          if (afst < snijdistanceE)
          {
            snijdistanceE = afst;
            snijIndexE = index1;
          }
        }

        if (snijdistanceB < snijdistanceE)
        {

          segm = new DhGeLijnSegment(
            snijpuntenEind[snijIndexB], snijpuntenBegin[snijIndexB]);
        }
        else
        {
          segm = new DhGeLijnSegment(
            snijpuntenEind[snijIndexE], snijpuntenBegin[snijIndexE]);
        }
      }
      else
      {
        segm = new DhGeLijnSegment(
          snijpuntenEind[0], snijpuntenBegin[0]);
      }

      // The plane normal is perpendicular to the miter line, turned to point away from this
      // profile's first outer-line midpoint.
      DhGeRichting breedte =
        segm.GeefStartRichting().UitProduct(DhGeRichting.ZAs());

      // Zorg ervoor dat de richting naar het eindpunt wijst.

      if (new DhGeRichting((eindSegment.BeginPunt + eindSegment.EindPunt) *
                           0.5 - snijpuntenEind[0]).InProduct(
            breedte) > 0)
      {
        breedte = -breedte;
      }

      var r = new DhGeBasisVlakPlat(breedte, segm.EindPunt);

      DhGeTransformatie t = new DhGeTransformatie();
      t.RoteerX(Math.PI / 2);
      double tol1 = 1;
      r.Transformeer(t, ref tol1, ref tol1);
      return r;
    }

    protected void Inkorten(DhGeSegment tekensegment, DhGeSegment andersegment,
                            double offset)
    {
      // Works on the copy made by Copy(), not on the caller's andersegment object.
      var andereSeg = andersegment.Copy() as DhGeSegment;
      // When the heights differ, the other segment is offset sideways by the given amount and then
      // moved to the drawn segment's height before trimming.
      if (tekensegment.BeginPunt.z != andereSeg.BeginPunt.z)
      {
        andereSeg = andereSeg.MaakOffset(-DhGeRichting.ZAs(), offset);
        var t = new DhGeTransformatie();
        t.Verplaats(new DhGePunt(0, 0,
                                 tekensegment.BeginPunt.z -
                                 andereSeg.BeginPunt.z));
        andereSeg.Transformeer(t);
      }

      // Trims or extends the drawn segment to the adjusted other segment.
      DhGeometrieExtensions.InkortenVerlengen(tekensegment, andereSeg, false);
    }

    /// <summary>
    ///   Obsolete. Gebruik de versie die uitgaat van DhInstantie
    /// </summary>
    internal static DhGe1DElement LeesLocatie(Guid instantieId,
                                              DhInstantiesModel project)
    {
      // Looks up the instance by id and delegates to the instance-based overload.
      return DhKozijnProfielPlaatsing.LeesLocatie(project.GeefInstantie(instantieId), project);
    }

    internal override void OpslaanEigenschappen(DhInstantie projectInstantie)
    {
      int version = 1;
      string lijntype = "";
      string lijnstring = "";
      double lengte = 0.0;
      DhGeElement locatie = ModelLocatie();
      if (locatie is DhGe1DElement)
      {
        DhGePolylijn polylijn = (locatie as DhGe1DElement).Polylijn;
        // Only the first segment of the location polyline is stored. A type other than line or arc
        // leaves the type and point fields empty.
        if (polylijn.Segmenten.First() is DhGeLijnSegment)
        {
          lijntype = "LIJN";
          DhGeLijnSegment l = polylijn.Segmenten.First() as DhGeLijnSegment;
          lijnstring = string.Format("{0}|{1}", l.BeginPunt.WaardeToString(), l.EindPunt.WaardeToString());
        }
        else if (polylijn.Segmenten.First() is DhGeBoogSegment)
        {
          lijntype = "BOOG";
          DhGeBoogSegment l = polylijn.Segmenten.First() as DhGeBoogSegment;
          lijnstring = string.Format("{0}|{1}|{2}|{3}",
            l.BeginPunt.WaardeToString(), l.EindPunt.WaardeToString(),
            l.MiddelPunt.WaardeToString(), l.Normaal.WaardeToString());
        }

        lengte = polylijn.Lengte();
      }

      // Example result: "1#locatie|LIJN|<begin>|<end>"; LeesLocatie parses this format.
      string waarde = string.Format("{0}#locatie|{1}|{2}", version, lijntype, lijnstring);

      DhKozijnInstantieManager.ZetEigenschapWaarde(
        projectInstantie, new Guid("5b809369-9080-4cf8-bfbf-355516590940"), waarde, true);
      // The length is stored rounded to whole units.
      DhKozijnInstantieManager.ZetEigenschapWaarde(projectInstantie, "lengte", Math.Round(lengte, 0), true);
    }

    protected DhGePunt TransformeerVanXYNaarXZ(DhGeSegment tekenSegment)
    {
      DhGeSegment segment = tekenSegment;
      var t = new DhGeTransformatie();
      t.RoteerX(Math.PI / 2);

      DhGePunt p;
      // When the start direction counts as negative, the end point is rotated instead of the begin
      // point. The quarter turn about X maps the point from the XY plane into XZ.
      if (segment.GeefStartRichting().IsNegatief())
      {
        p = segment.EindPunt * t;
      }
      else
      {
        p = segment.BeginPunt * t;
      }

      return p;
    }

    protected void ZaagAf(int index, List<DhGe3DModel> afTeZagen)
    {
      // Reading GeometrieProfiel builds the profile geometry first when needed.
      if (GeometrieProfiel != null)
      {
        // Nothing happens when the profile at this index has no original geometry.
        DhGeGeometrie origi = GeometrieProfiel.GeefOrigineel(index);
        if (origi != null)
        {
          DhGeGeometrie zaagGeom = new DhGeGeometrie();
          zaagGeom.MergeDefinities(origi);

          // The original 2.5D model is sawn by all given bodies, and the result is stored as the
          // edited geometry for that index; the original stays unchanged.
          zaagGeom.Model2D5 = DhGeVerstek.ZaagAf(origi.Model2D5, afTeZagen);

          GeometrieProfiel.ZetBewerkt(index, zaagGeom);
        }
      }
    }

    protected void ZaagAf(int index, DhGeGeometrie geometrie)
    {
      var afTeZagen = new List<DhGe3DModel>();
      // A null geometry gives an empty list of bodies.
      if (geometrie != null)
      {
        afTeZagen.Add(geometrie.Model2D5);
      }

      ZaagAf(index, afTeZagen);
    }


    protected void ZaagAf(int index, List<DhGeGeometrie> geometrie)
    {
      var afTeZagen = new List<DhGe3DModel>();

      foreach (DhGeGeometrie g in geometrie)
      {
        // Null entries are skipped.
        if (g != null)
        {
          afTeZagen.Add(g.Model2D5);
        }
      }

      ZaagAf(index, afTeZagen);
    }


    protected virtual void BepaalProfielGeometrie()
    {
      // A new container replaces any earlier one. Only the base profile is placed here; subclasses
      // can override to place the others.
      mProfielGeometrie3D = new DhKozijnProfielGeometrie3D(this);
      if (ProfielSet.BasisProfiel.Geometrie != null)
      {
        int bp = ProfielSet.IndexBasisProfiel;
        DhKozijnBasisProfiel basis = ProfielSet.Profielen[bp];

        DhGeSegment segment3D = GeefSegment3D();
        // The 3D segment is stored in the base profile's info entry, where GeefSegmentenBuitenkant
        // and the miter methods pick it up.
        PlaatsingInfo[bp].Segment = segment3D;

        DhGeGeometrie profGeom =
          PlaatsProfielOverSegment3D(
            segment3D, basis.Geometrie, basis.Transformatie3D);
        mProfielGeometrie3D.ZetOrigineel(bp, profGeom);

        // The saw geometry is swept along the same segment with the same transform, so it lines up
        // with the profile.
        DhGeGeometrie zaagGeom =
          PlaatsProfielOverSegment3D(
                        segment3D, basis.ZaagGeometrie, basis.Transformatie3D);

        mProfielGeometrie3D.ZetZaag(bp, zaagGeom);
      }
    }

    protected DhGeGeometrie PlaatsProfielOverSegment3D(
      DhGeSegment tekenSegment,
      DhGeGeometrie p, DhGeTransformatie plaatsingTrans)
    {
      // Returns null for a missing profile or segment.
      if (p == null)
      {
        return null;
      }

      if (tekenSegment == null)
      {
        return null;
      }

      if (tekenSegment is DhGeBoogSegment)
      {
        DhGePunt midden = tekenSegment.GeefTussenPunt();
      }

      DhGeSegment segment = tekenSegment.Copy() as DhGeSegment;
      // Intermediate placements with a base profile mirrored in Y are swept along the reversed
      // copy.
      if (IsTussenPlaatsing)
      {
        if (ProfielSet.BasisProfiel.SpiegelY)
        {
          segment.DraaiOm();
        }
      }

      // The segment is moved so that it starts at the origin. The sweep is built there and moved
      // back with the inverse.
      var t = new DhGeTransformatie();
      t.Verplaats(-segment.BeginPunt);
      segment.Transformeer(t);

      // Schaal en verplaats
      DhGeGeometrie profGeom = p.Copy() as DhGeGeometrie;
      if (profGeom.Model2D5.Count > 0)
      {
        // Schaal het profiel naar de plaatsingslocatie
        profGeom.Model2D5.Transformeer(plaatsingTrans);

        // Bepaal de richting van het segment
        if (profGeom.Model2D5.First() is DhGe3DVormvastePlaatsing)
        {
          // Is het geval uitsteken van houten kozijnen
          // is een 3DVormvastePlaatsing dat corrigeren we eerst met splits plat
          var pl = (profGeom.Model2D5.First() as DhGe3DVormvastePlaatsing);
          profGeom.Model2D5 = pl.SplitsPlat() as DhGe3DModel;
        }

        // The user setting decides whether the sweep creates holes in the profile.
        bool aanmakengaten = DhKozijnSessieFactory.Huidig().GebruikerInstellingen.MaakProfielGaten;
        profGeom.Model2D5 = profGeom.Model2D5.PlaatsAlsSweep(segment, aanmakengaten, false);

        DhGeTransformatie trX = new DhGeTransformatie();
        // The X mirror is applied in the local frame before the inverse move, so it mirrors about
        // the segment start. The final quarter turn about X applies to the whole geometry.
        trX.SpiegelX(0);
        profGeom.Model2D5.Transformeer(trX);
        profGeom.Model2D5.Transformeer(t.Inverteer());

        DhGeTransformatie trRX = new DhGeTransformatie();
        trRX.RoteerX(Math.PI / 2);
        profGeom.Transformeer(trRX);
      }

      return profGeom;
    }

    protected DhGeGeometrie PlaatsProfielAlsExtrusie(
      DhGeSegment tekenSegment,
      DhGeGeometrie p,
      DhGeTransformatie plaatsingTrans, bool gespiegeld)
    {
      if (p == null)
      {
        // Unlike PlaatsProfielOverSegment3D, a missing profile geometry throws here.
        throw new DhKozijnException(
          "Kan profiel niet extruderen over segment zonder geometrie.");
      }

      if (tekenSegment is DhGeBoogSegment)
      {
        DhGePunt midden = tekenSegment.GeefTussenPunt();
      }

      DhGeSegment segment = tekenSegment.Copy() as DhGeSegment;

      // Schaal en verplaats
      DhGeGeometrie profGeom = p.Copy() as DhGeGeometrie;
      try
      {
        profGeom.Snedes.Clear();
        double offset = 0;
        double offsetV = 0;
        // The extrusion is shortened at each end by the 2D bounds length of the previous and next
        // border profiles, when the relation has them. Relatie must be set.
        DhKozijnProfielPlaatsing rv = Relatie.BevatRandVorige;
        if (rv != null)
          offset = rv.ProfielSet.Bounds2D.Lengte;

        DhKozijnProfielPlaatsing rv2 = Relatie.BevatRandVolgende;
        if (rv2 != null)
          offsetV = rv2.ProfielSet.Bounds2D.Lengte;

        // Extruder het profiel en bewaar dit
        for (int i = profGeom.Model2D5.Count - 1; i >= 0; i--)
        {
          if (profGeom.Model2D5[i] is DhGe2DVlakvormigePlaatsing)
          {
            // Een vlakvormige plaatsing wordt een extrusie
            var plaatsing =
              profGeom.Model2D5[i] as DhGe2DVlakvormigePlaatsing;

            // Only planar placements with SchaalSet[5] set become extrusions; all other elements
            // are removed.
            if (plaatsing.SchaalSet[5])
            {
              if (plaatsing.HoogteInfo == null)
              {
                plaatsing.HoogteInfo = new DhGeHoogteInfo();
              }

              if (tekenSegment.GeefStartRichting().IsNegatief())
              {
                // The reference height is the offset at the start side. Example: length 1000 with
                // offsets 60 and 80 gives height 860, starting at 60, or at 80 when the start
                // direction counts as negative.
                plaatsing.HoogteInfo.ReferentieHoogte = offsetV;
              }
              else
              {
                plaatsing.HoogteInfo.ReferentieHoogte = offset;
              }

              plaatsing.HoogteInfo.ElementHoogte =
                tekenSegment.Lengte() - offset - offsetV;
              plaatsing.HoogteInfo.ElementHoogteVariabel = false;

              // Definieer de nieuwe extrusie
              string nieuweCode =
                DhKozijnGeometrieHelper.Maak2D5ExtrusieModelDefinitie(profGeom,
                                                                      plaatsing.
                                                                        Code);
              plaatsing.Code = nieuweCode;
            }
            else
            {
              profGeom.Model2D5.RemoveAt(i);
            }
          }
          else
          {
            profGeom.Model2D5.RemoveAt(i);
          }
        }

        // An optional mirror in X before the frame orientation is applied.
        if (gespiegeld)
        {
          var trS = new DhGeTransformatie();
          trS.SpiegelX(0);
          profGeom.Model2D5.Transformeer(trS);
        }

        profGeom.Model2D5.Transformeer(TransformatieMatrix);

        // Moves the extrusion to the segment start rotated into the XZ plane.
        var trans = new DhGeTransformatie(TransformeerVanXYNaarXZ(segment));
        profGeom.Model2D5.Transformeer(trans);
      }
      catch
      {
      }

      return profGeom;
    }


    protected DhGe2DElement GeefVlak()
    {
      // A face is built only when none is cached and the set has a view width above zero.
      // Otherwise the cached value, possibly null, is returned.
      if (mVlak == null && ProfielSet.AanzichtBreedte > 0.0)
      {
        // Bepaal het vlak dat de geometrie oproept

        double offset1 = 0;
        double offset2 = 0;

        // The offsets put the profile width on the segment's sides. For a width of 70: Midden
        // gives +35 and -35, Binnen gives 0 and -70, Buiten gives 70 and 0.
        switch (Uitlijning.Uitlijning)
        {
          case DhKozijnProfielUitlijningEnum.Midden:
            offset1 = ProfielSet.Breedte / 2;
            offset2 = -(ProfielSet.Breedte / 2);
            break;

          case DhKozijnProfielUitlijningEnum.Binnen:
            offset1 = 0.0;
            offset2 = -ProfielSet.Breedte;
            break;

          case DhKozijnProfielUitlijningEnum.Buiten:
            offset1 = ProfielSet.Breedte;
            offset2 = 0.0;
            break;
        }

        if (Segment == null)
        {
          return null;
        }

        //Schematische profiel
        DhGeSegment lijn1 = Segment.MaakOffset(
          DhGeRichting.ZAs(), offset1 - Uitlijning.OffsetSchematisch);
        // OffsetSchematisch shifts both lines; the shift changes sign when the start direction
        // counts as negative.
        DhGeSegment lijn2 = Segment.MaakOffset(
          DhGeRichting.ZAs(), offset2 - Uitlijning.OffsetSchematisch);
        if (Segment.GeefStartRichting().IsNegatief())
        {
          lijn1 = Segment.MaakOffset(
            DhGeRichting.ZAs(), offset1 + Uitlijning.OffsetSchematisch);
          lijn2 = Segment.MaakOffset(
            DhGeRichting.ZAs(), offset2 + Uitlijning.OffsetSchematisch);
        }
        // The outline runs along the second line, across to the reversed first line, along it, and
        // back to the start of the second line.
        DhGePolygoon poly = new DhGePolygoon(lijn2);
        lijn1.DraaiOm();
        poly.AddLijn(lijn1.BeginPunt);
        poly.Add(lijn1);
        poly.AddLijn(lijn2.BeginPunt);
        DhGePolygoon polyg = poly;
        // When the outline has no valid base plane, mVlak stays null and the build is tried again
        // on the next call.
        if (polyg.GeefBasisVlak() != null)
        {
          DhGeOppervlak oppervlak = new DhGeOppervlak(polyg);

          // Bepaal de stijl
          DhGeSchaalSet ss = new DhGeSchaalSet(false);
          // The first surface style of the drawing style supplies the scale set; otherwise a
          // default set is used.
          DhGeSchaalVlakStijl vlakstijl = Tekenstijl.VlakStijl.FirstOrDefault();
          if (vlakstijl != null)
          {
            ss = vlakstijl.SchaalSet;
          }

          mVlak = new DhGe2DElement(oppervlak, ss);
          mVlak.StijlObjectId = Tekenstijl.ObjectId;
          // Links the face to this placement; ObjectIds reports this id.
          mVlak.KoppelId = new DhGeObjectId(ObjectId);
        }
      }

      return mVlak;
    }

    private void MaakInfo()
    {
      // Replaces the list, so segments stored earlier are lost. Entry i is created for profile
      // index i.
      mPlaatsingInfo = new List<DhKozijnProfielPlaatsingInfo>();
      for (int i = 0; i < ProfielSet.Profielen.Count; i++)
      {
        mPlaatsingInfo.Add(new DhKozijnProfielPlaatsingInfo(i));
      }
    }


    private List<DhGeGeometrie> BepaalBasisGeometrie()
    {
      // Vertaal de profielgeometrie van de profielen mee ivm mogelijk nulpunt verschuivingen

      var geos = new List<DhGeGeometrie>();
      // Each profile's geometry is copied, so later changes do not reach the profile set.
      foreach (DhKozijnBasisProfiel profiel in ProfielSet.Profielen)
      {
        DhGeGeometrie g = profiel.Geometrie.Copy() as DhGeGeometrie;
        geos.Add(g);
      }

      return geos;
    }

    private void BepaalGeometrieTransformatie()
    {
      // Only builds the transform when none exists yet.
      if (mTrans == null)
      {
        // Bepaal de transformatie van de profielgeometrie in het kozijn met 
        // de X als horizon
        mTrans = GeefGeometrieTransformatie(Richting);
      }
    }

    private DhGeTransformatie GeefGeometrieTransformatie(
      DhKozijnOrientatieEnum richting)
    {
      var transFormatie = new DhGeTransformatie();
      // Each orientation starts with a 270° turn about X. Onder uses only that turn. Boven adds a
      // mirror in X, Rechts adds a 270° turn about Y, and Links adds the Y turn and a mirror in Y.
      // Geen or any other value gives the unchanged transformation.
      double rotHalf = DhGeRichting.GradNaarRad(270);
      switch (richting)
      {
        case DhKozijnOrientatieEnum.Boven:
          transFormatie.RoteerX(rotHalf);
          transFormatie.SpiegelX(0);
          break;
        case DhKozijnOrientatieEnum.Onder:
          transFormatie.RoteerX(rotHalf);
          break;
        case DhKozijnOrientatieEnum.Links:
          transFormatie.RoteerX(rotHalf);
          transFormatie.RoteerY(rotHalf);
          transFormatie.SpiegelY(0);
          break;
        case DhKozijnOrientatieEnum.Rechts:
          transFormatie.RoteerX(rotHalf);
          transFormatie.RoteerY(rotHalf);
          break;
      }

      return transFormatie;
    }

    private DhKozijnOrientatieEnum GeefRichting(double hoekMetX)
    {
      DhKozijnOrientatieEnum richting = DhKozijnOrientatieEnum.Geen;
      // Angles in radians: from -π/4 to π/4 inclusive is Boven, strictly between π/4 and 3π/4 is
      // Links, strictly between -3π/4 and -π/4 is Rechts, and everything else is Onder. So 0 is
      // Boven, π/2 is Links, -π/2 is Rechts, and π or exactly 3π/4 is Onder.
      if (hoekMetX >= -Math.PI / 4 && hoekMetX <= Math.PI / 4)
      {
        richting = DhKozijnOrientatieEnum.Boven;
      }
      else if (hoekMetX > Math.PI / 4 && hoekMetX < 3 * Math.PI / 4)
      {
        richting = DhKozijnOrientatieEnum.Links;
      }
      else if (hoekMetX < -Math.PI / 4 && hoekMetX > -3 * Math.PI / 4)
      {
        richting = DhKozijnOrientatieEnum.Rechts;
      }
      else
      {
        richting = DhKozijnOrientatieEnum.Onder;
      }

      return richting;
    }

    #endregion
  }
}
