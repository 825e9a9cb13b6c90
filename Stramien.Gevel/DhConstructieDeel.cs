/*
 * Builds construction parts (facade, interior wall, roof, balcony, floor) from model instances,
 * caches them per instance, and derives their geometry. MaakConstructieDeel is the entry point: it
 * chooses the subclass from the instance's part-object ids and stores the result in a static
 * cache. Geometry work goes to a DhConstructieDeelGeometrie that each part creates with itself as
 * owner. Slope, surface and fill analysis go to a DhConstructieDeelInstantieBoom.
 * VoerUitStramienEvent connects a recipe runtime to this code by materialising a part and writing
 * the result into the operation's output variable.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using LorsaLin;
using DhInvoegen;
using DhObject;
using DhStramien;
using GalreLin;
using DhGeometrie;
using LantaLio;
using FenteNia;
using DhGebouwModel.Grid;
using DhGeometrieBewerkingen;
using StdGrid = DhGebouwModel.Grid;
using Stramien.Geometrie;
using Stramien.Ruimte;

namespace Stramien.Gevel
{
  /// <summary>
  /// Base of every part that MaakConstructieDeel returns; the fill, placement and node-line lists
  /// start empty in both constructors and are exposed through read-write properties, so callers may
  /// swap whole list objects.
  /// </summary>
  public class DhConstructieDeel
  {
    private DhObject.DhInstantie mInstantie;

    private List<DhConstructieDeelGatVulling> mGatVullingen;
    private List<DhConstructieDeelSchilVulling> mSchilVullingen;
    private List<DhConstructieDeelLossePlaatsing> mLossePlaatsingen;

    private List<DhConstructieDeelKnoopLijnPlaatsing> mKnooplijnen;

    private DhKozijnInvoegen mKozijnInvoegen;

    /// <summary>
    /// When non-empty, Geometrie post-processes the 3D result under the CAD code "=" + this value;
    /// it is also handed to SchilVullingenNaarGeo.
    /// </summary>
    private string mWuid = "";
    private string mObjectNaam = "";

    /// <summary>
    /// Only the instance-taking constructor creates this; Hellingshoek, Oppervlak and the Analyseer
    /// methods forward to it.
    /// </summary>
    private DhConstructieDeelInstantieBoom mInstantieBoom;

    /// <summary>
    /// Both constructors create this with the part as owner. VerwerkWandKnopen also reads a
    /// neighbouring part's copy to test segment positions.
    /// </summary>
    protected DhConstructieDeelGeometrie mConstructieDeelGeometrie;


    protected DhConstructieDeel()
    {
      mWuid                     = "";
      mInstantie                = null;
      mGatVullingen             = new List<DhConstructieDeelGatVulling>();
      mSchilVullingen           = new List<DhConstructieDeelSchilVulling>();
      mLossePlaatsingen         = new List<DhConstructieDeelLossePlaatsing>();
      mKnooplijnen              = new List<DhConstructieDeelKnoopLijnPlaatsing>();
      mKozijnInvoegen           = new DhKozijnInvoegen();
      mConstructieDeelGeometrie = new DhConstructieDeelGeometrie(this);

      mInstantieBoom            = null; // door erfgenamen te gebruiken
    }

    /// <summary>
    /// mWuid keeps its field initializer value "" here; only the parameterless constructor assigns
    /// it explicitly.
    /// </summary>
    protected DhConstructieDeel(DhInstantie teLezenInstantie)
    {
      mInstantie                = teLezenInstantie;
      mGatVullingen             = new List<DhConstructieDeelGatVulling>();
      mSchilVullingen           = new List<DhConstructieDeelSchilVulling>();
      mLossePlaatsingen         = new List<DhConstructieDeelLossePlaatsing>();
      mKnooplijnen              = new List<DhConstructieDeelKnoopLijnPlaatsing>();
      mKozijnInvoegen           = new DhKozijnInvoegen();
      mConstructieDeelGeometrie = new DhConstructieDeelGeometrie(this);

      mInstantieBoom            = new DhConstructieDeelInstantieBoom(this);
    }  

    /// <summary>
    /// One cache shared by all parts and all subclasses; lookups only hit while the base cache
    /// class's UseCache() holds.
    /// </summary>
    private static DhConstructieDeelCache mConstructieDeelCache = new DhConstructieDeelCache();

    /// <summary>
    /// Returns null for a null instance or for one whose ids match no branch; such results are not
    /// cached, so they are re-evaluated on every call. With MetCache false the cached part is
    /// ignored and a new one is built and added to the cache again.
    /// </summary>
    public static DhConstructieDeel MaakConstructieDeel(DhObject.DhInstantie Instantie, bool MetCache = true)
    {
      var result = (DhConstructieDeel) null;

      if (Instantie == null)
      {
        return null;
      }

      // cache berichten for instance!
      result = mConstructieDeelCache.FindInCache(Instantie);
      if ((result != null) && (MetCache))
      {
        return result;
      }

      DhBasisGuidLijst lIds           = Instantie.GeefDeelObjectIds();

      // Branches are tested in order and the first match wins: an instance whose ids contain both
      // the Gevel and the Dak ids becomes a DhBuitenGevelDeel.
      if (lIds.Contains(GalreLin.CONST.Gevel) || lIds.Contains(GalreLin.CONST.Woningscheider))
      {
        //if the instance is a gevel, an instance of DhBuitenGevelDeel is generated
        result = new DhBuitenGevelDeel(Instantie);
      }

      else if (lIds.Contains(GalreLin.CONST.Binnenwand))
      {
        result = new DhBinnenGevelDeel(Instantie);
      }

      else if (lIds.Contains(GalreLin.CONST.Dak))
      {
        result = new DhDakVlak(Instantie);
      }

      else if (lIds.Contains(GalreLin.CONST.Balkon))
      {
        result = new DhBalkonVlak(Instantie);
      }

      else if ((lIds.Contains(GalreLin.CONST.Vloer)) || (lIds.Contains(GalreLin.CONSO.VloerBeganeGrond)) ||
               (lIds.Contains(GalreLin.CONSO.VloerVerdiepings)) || (lIds.Contains(GalreLin.CONSO.VloerKruipruimte)) ||
               (lIds.Contains(GalreLin.CONST.PrincipePlattegrond))
        )

      {
        result = new DhVloerVlak(Instantie);
      }

      // Only recognised instances are cached, keyed by the instance object.
      if (result != null)
      {
        mConstructieDeelCache.AddToCache(Instantie, result);
      }



      return result;
    }

    public DhInstantie Instantie
    {
      get { return mInstantie; }
    }


    public List<DhConstructieDeelGatVulling> GatVullingen
    {
      get { return mGatVullingen; }
      set { mGatVullingen = value; }
    }

    public List<DhConstructieDeelSchilVulling> SchilVullingen
    {
      get { return mSchilVullingen; }
      set { mSchilVullingen = value; }
    }

    public List<DhConstructieDeelLossePlaatsing> LossePlaatsingen
    {
      get { return mLossePlaatsingen; }
      set { mLossePlaatsingen = value; }
    }

    public List<DhConstructieDeelKnoopLijnPlaatsing> Knooplijnen
    {
      get { return mKnooplijnen; }
      set { mKnooplijnen = value; }
    }



    public DhKozijnInvoegen KozijnInvoegen
    {
      get { return mKozijnInvoegen; }
      set { mKozijnInvoegen = value; }
    }

    public virtual string StandaardNaam
    {
      get { return "Constructie"; }
    }

    public double Hellingshoek
    {
      get
      {
        return mInstantieBoom.Hellingshoek;
      }
    }

    public DhGeGeometrie VerliesOppervlakken
    {
      get
      {
        return mConstructieDeelGeometrie.VerliesOppervlakken();
      }
    }

    /// <summary>
    /// Recomputed on every read; the model's instances model is cast with as, so a model of another
    /// type passes null.
    /// </summary>
    public DhGeGeometrie StramienPlaatsingenGeo
    {
      get
      {
        return mConstructieDeelGeometrie.SchilVullingenNaarGeo(mWuid, Instantie.Model.InstantiesModel as DhGebouwModel.DhInstantiesModel);
      }
    }

    public string Wuid
    {
      get { return mWuid; }

      set { mWuid = value; }
    }

    public string ObjectNaam
    {
      get { return mObjectNaam; }

      set { mObjectNaam = value; }
    }


    public DhGeOppervlak Oppervlak
    {
      get
      {
        return mInstantieBoom.Oppervlak;
      }

      set
      {
        mInstantieBoom.Oppervlak = value;
      }
    }


    /// <summary>
    /// Reads the geometry stored on the instance under ConstructionSourceGeometry; mInstantieBoom
    /// is not consulted.
    /// </summary>
    public DhGeGeometrie MaakUitInstantieBoom()
      // Maak het gevelvlak op basVlak uit het instantie boom
    {
      DhGeGeometrie geom = Instantie.GeefEigenschapWaarde<DhGeGeometrie>(GalreLin.Property.ConstructionSourceGeometry);
      return geom;
    }

    /// <summary>
    /// Steps run in this order: facade with holes, then wall-to-wall joint resolution (skipped for
    /// DhDakVlak), then the virtual post-process hook, so overrides see the geometry after joints
    /// are resolved.
    /// </summary>
    public DhGeGeometrie Create3DGeometry()
      // Maak de 3d geometrie van de gevel deel, inclusief het gat van 
    {
      DhGeGeometrie lResult = null;
      lResult = mConstructieDeelGeometrie.MaakGevelEnGaten3D();

      if (!(this is DhDakVlak))
      {
        lResult = VerwerkWandKnopen(lResult);
      }
      PostProcess3DGeometrie(lResult); //FlradV128-260
      return lResult;
    }

    /// <summary>
    /// Same as Create3DGeometry but from MaakGevel3D and without the wall-joint step;
    /// CreatePlanViewsKaal uses it as its source.
    /// </summary>
    public DhGeGeometrie Create3DGeometryHoofdMaterialisatie()
    {
      DhGeGeometrie geom = null;
      geom = mConstructieDeelGeometrie.MaakGevel3D();
      PostProcess3DGeometrie(geom); //FlradV128-260
      return geom;
    }

    /// <summary>
    /// Returns null when the current update context disables sections and views. The Instantie
    /// parameter hides the property, so the source geometry, frame lookup and construction geometry
    /// all come from the argument. Dictionary keys are ignored; each request's Naam, cut height and
    /// reference height drive one CreatePlanView call.
    /// </summary>
    public virtual DhGeGeometrie CreatePlanViews(DhInstantie Instantie, Dictionary<string, Dh3DNaar2D5Converter.PlanViewVerzoek> cuttingPlanes)
    {
      var update = DhUpdateContext.Top();
      if((update != null) && (update.CreateSectionsAndViews == false)) {
        return null;
      }
      var geom = new DhGeGeometrie();
      DhGeGeometrie modelGeometrie = Instantie.GeefEigenschapWaarde<DhGeGeometrie>(GalreLin.Property.ConstructionSourceGeometry);
      // gebruik geometrie uit invoer als bron op 2d vlak exact 1:1
      StdGrid.GridConstructionCreator.AddConstructionGeometry(geom, Instantie, modelGeometrie, null, true/*FlradV128-259*/);
      // in de redelijk exotische constructies met knikken in de 2D hebben we die 2D werklijnen nodig.....
      // we willen die alleen toevoegen bij kozijnen, niet overal.
      VerzekerJezelfVan2DInKozijnen(Instantie, geom);

      // Sections already present are dropped before the loop, so the result holds only the plan
      // views requested here.
      geom.Snedes.Clear();
      foreach (var kv in cuttingPlanes)
      {
        CreatePlanView(geom, kv.Value.SnijvlakHoogte, kv.Value.ReferentieHoogte, kv.Value.Naam);
      }
      return geom;
    }

    /// <summary>
    /// Follows the same flow as CreatePlanViews, but the 2D source is this part's own main 3D
    /// materialisation instead of the stored source geometry; the Instantie argument is still used
    /// for construction geometry and frames.
    /// </summary>
    public virtual DhGeGeometrie CreatePlanViewsKaal(DhInstantie Instantie, Dictionary<string, Dh3DNaar2D5Converter.PlanViewVerzoek> cuttingPlanes)
    {
      var update = DhUpdateContext.Top();
      if((update != null) && (update.CreateSectionsAndViews == false)) {
        return null;
      }
      var geom = new DhGeGeometrie();

      // we kiezen 3d, in plaats van 2D geometrie
      DhGeGeometrie model3dGeometrie = this.Create3DGeometryHoofdMaterialisatie();

      // gebruik 3d geometrie als bron voor 2d vlak
      StdGrid.GridConstructionCreator.AddConstructionGeometry(geom, Instantie, model3dGeometrie, null, true/*FlradV128-259*/);
      // in de redelijk exotische constructies met knikken in de 2D hebben we die 2D werklijnen nodig.....
      // we willen die alleen toevoegen bij kozijnen, niet overal.
      VerzekerJezelfVan2DInKozijnen(Instantie, geom);

      geom.Snedes.Clear();
      foreach (var kv in cuttingPlanes)
      {
        CreatePlanView(geom, kv.Value.SnijvlakHoogte, kv.Value.ReferentieHoogte, kv.Value.Naam);
      }
      return geom;
    }

    /// <summary>
    /// Cuts the given geometry with a top-view section at cuttingPlane and writes the result into
    /// the plan view named naam, found or created inside that same geometry. Returns its input, or
    /// null when views are disabled.
    /// </summary>
    public virtual DhGeGeometrie CreatePlanView(DhGeGeometrie basis3DGeometrie, double cuttingPlane, double actualHeight, string naam)
    {
      var update = DhUpdateContext.Top();
      if((update != null) && (update.CreateSectionsAndViews == false)) {
        return null;
      }
      var converter = new Dh3DNaar2DAanzichtConverter(basis3DGeometrie) { IsDoorsnedeAanzicht = true };
      converter.ZetAanzichtRichting(SnedeType.BovenAanzicht);
      converter.SnedeHoogte = cuttingPlane;
      DhGe2DModel geomModel2D = StdGrid.GridConstructionCreator.FindOrCreatePlanView(basis3DGeometrie, naam);
      // The storey level is stored as actualHeight.ToString(), which formats with the current
      // culture.
      geomModel2D.ZetInfo(DhGeCadCode.StoreyLevel, actualHeight.ToString());
      converter.CreatePlanView(geomModel2D, true);
      return basis3DGeometrie;
    }

    /// <summary>
    /// Empty hook that both Create3D methods call on their result just before returning it.
    /// </summary>
    public virtual void PostProcess3DGeometrie(DhGeGeometrie geom)
    {
    }

    /// <summary>
    /// Returns null when there is no instance. Otherwise it returns one base entry holding the
    /// world surface (optionally transformed by Trans), plus one extra entry per surface piece that
    /// falls inside each loggia-type hole fill. The extra entries are built with the copy
    /// constructor from the base entry, and the base entry is added last.
    /// </summary>
    public virtual List<DhRuimteConstructie> GeefRuimteConstructies(DhGeTransformatie Trans=null)
    // Geef alle ruimte constructies: papklaar voor ruimtes
    {
    List<DhRuimteConstructie> lRconstructes = null;

      if (mInstantie != null)
      {
        lRconstructes = new List<DhRuimteConstructie>();
        DhRuimteConstructie lRconstructie = new DhRuimteConstructie();

        DhGeOppervlak lOppGross = null;
        if (ConstructionGeometry.GetGridParent(mInstantie) != null)
        {
          lOppGross = ConstructionGeometry.GetWorldSurface(mInstantie).Copy() as DhGeOppervlak;
        }

        if (Trans != null)
        {
          lOppGross.Transformeer(Trans);
        }

        // ruimte constructie vormen
        lRconstructie.InstantieId = mInstantie.ObjectId;

        foreach (DhConstructieDeelGatVulling bGat in GatVullingen)
        {
          if (bGat is DhConstructieDeelGatVullingLoggia) // balkon, loggia
          {
            // The hole outline lives in the construction's 2D plane; for a DhBuitenGevelDeel it is
            // first rotated a quarter turn about X, and the top-level construction transformation
            // then brings it into world space.
            DhGeTransformatie From2dTo3dTrans = ConstructionGeometry.GetTopLevelConstructionTransformation(Instantie, this is DhBuitenGevelDeel);
            DhGeTransformatie tr = new DhGeTransformatie();
            if (this is DhBuitenGevelDeel) tr.RoteerX(System.Math.PI / 2.0);
            DhGeOppervlak polderOpp = bGat.Oppervlak.Copy() as DhGeOppervlak;
            polderOpp.Transformeer(tr * From2dTo3dTrans);
            lOppGross.SnijEnSplits(polderOpp);

            DhGeOppervlakken restOpps = new DhGeOppervlakken();
            DhGeOppervlakken gebruikteOpps = new DhGeOppervlakken();
            DhGeOppervlakken buitenOpps = new DhGeOppervlakken();
            // Ontleed sorts the split surface into pieces left over, pieces used by the hole
            // outline and pieces outside it; only the used pieces become extra entries.
            lOppGross.Ontleed(polderOpp, restOpps, gebruikteOpps, buitenOpps);
            foreach (DhGeOppervlak lOpp in gebruikteOpps)
            {
              DhRuimteConstructie lRconstructieDeel = new DhRuimteConstructie(lRconstructie);
              lRconstructieDeel.Oppervlak = lOpp;

              lRconstructes.Add(lRconstructieDeel);
            }
          }
        }

        lRconstructie.Oppervlak = lOppGross;
        lRconstructes.Add(lRconstructie);
      }

      return lRconstructes;
    }

    /// <summary>
    /// Appends this part's world surface, optionally transformed by Trans, to the caller's
    /// collection. It adds nothing when there is no instance.
    /// </summary>
    public virtual void GeefVerliesOppervlakken(DhGeOppervlakken VerliesOppervlakken, DhGeTransformatie Trans=null)
    // Geef alle oppervlakken die verlies bijdragen
    {

      if (mInstantie != null)
      {
        DhGeOppervlak lOpp = null;
        if (ConstructionGeometry.GetGridParent(mInstantie) != null)
        {
          // en extra get local is niet nodig
          lOpp = ConstructionGeometry.GetWorldSurface(mInstantie);
        }

        if (Trans != null)
        {
          lOpp.Transformeer(Trans);
        }

        VerliesOppervlakken.Add(lOpp);
      }

    }

    public void AnalyseerVullingBDG(DhInstantie vullingBDG, DhGeOppervlak posOppervlak, string Naam, bool hoofdMateriaal, DhInstantie ConstructieInstantie)
    // analyseer een gat om te constateren dat het om een BDG vulling gaat
    {
      mInstantieBoom.AnalyseerVullingBDG(mInstantie, posOppervlak, Naam, hoofdMateriaal, ConstructieInstantie);
    }

    /// <summary>
    /// Forwards to the instance tree together with this part's own instance.
    /// </summary>
    public void AnalyseerSchil(DhGeOppervlak posOppervlak, string Naam, bool hoofdMateriaal, DhInstantie ConstructieInstantie)
    // analyseer een gat om te constateren dat het om een schil gaat
    {
      mInstantieBoom.AnalyseerSchil(mInstantie, posOppervlak, Naam, hoofdMateriaal, ConstructieInstantie);
    }

    public void AnalyseerBuitenKozijnMetFrame(DhInstantie kozijn, DhInstantie frame, DhGeOppervlak posOppervlak, bool isDeur, string NaamInSjabloon, DhInstantie ConstructieInstantie)
    // analyseer een kozijn, met frame
    {
      mInstantieBoom.AnalyseerBuitenKozijnMetFrame(kozijn, frame, posOppervlak, isDeur, NaamInSjabloon, ConstructieInstantie);
    }

    public DhGeSegment ZoekInSegmenten(DhInstantie knoopLijnInstantie)
    {
      return mConstructieDeelGeometrie.ZoekInSegmenten(knoopLijnInstantie);
    }

    public DhGeSegment ZoekInOffsetSegmenten(DhInstantie knoopLijnInstantie)
    {
      return mConstructieDeelGeometrie.ZoekInOffsetSegmenten(knoopLijnInstantie);
    }

    protected DhGeOppervlak GeefOppervlakVoorZonnepanelen(DhGeGeometrie inputGeom)
    {
      return mConstructieDeelGeometrie.GeefOppervlakVoorZonnepanelen(inputGeom);
    }

    /// <summary>
    /// Returns one build-up per shell fill, in list order, each carrying a copy of that fill's
    /// surface so later edits do not touch the fill. Alignment is parsed from this part's instance.
    /// With no shells it returns an empty list, not null.
    /// </summary>
    public List<DhSchilPakketOpbouw> ZoekPakketOpbouwTotaal()  // Stramien -> Ruimte
    {
      List<DhSchilPakketOpbouw> lResult = new List<DhSchilPakketOpbouw>();

      if(mSchilVullingen.Count == 0) return lResult;

      foreach (var lItem in mSchilVullingen)
      {
        DhSchilPakketOpbouw.UitlijningsOpties lAlign = DhSchilPakketOpbouw.ParseAlignment(mInstantie);
        DhSchilPakketOpbouw lOpbouw = DhSchilBewerking.ZoekPakketOpbouw(lItem.Instantie, lAlign);

        lOpbouw.Oppervlak = lItem.Oppervlak.Copy() as DhGeOppervlak;
        lResult.Add(lOpbouw);
      }

      return lResult;
    }
    /// <summary>
    /// Returns the build-up of the first shell fill only, without a surface attached, or null when
    /// there are no shell fills.
    /// </summary>
    public DhSchilPakketOpbouw ZoekPakketOpbouw()  // Stramien -> Ruimte
    {
      DhSchilPakketOpbouw lResult = null;

      // Alleen de eerste schil (hoofdmateriaal)
      DhConstructieDeelSchilVulling lItem = mSchilVullingen.FirstOrDefault();
      if (lItem == null) return lResult;

      DhSchilPakketOpbouw.UitlijningsOpties lAlign = DhSchilPakketOpbouw.ParseAlignment(mInstantie);
      lResult = DhSchilBewerking.ZoekPakketOpbouw(lItem.Instantie, lAlign);

      return lResult;
    }

    /// <summary>
    /// Static handler that DhDll subscribes to two recipe operations. It builds or fetches the part
    /// for the operation's instance variable and materialises it with the virtual Geometrie. It
    /// then offers the result, which is null when no part could be made, to the output variable.
    /// </summary>
    internal static Boolean VoerUitStramienEvent(DhReRuntimeRecept RuntimeData)
    {
      DhGeGeometrie mConstructiePolyeder = null;

      DhConstructieDeel mConstructieDeel = MaakConstructieDeel(RuntimeData.Variabelen.GeefWaarde(FenteNia.DhReOperatieConstructieVlak.Instantie) as DhInstantie);
      if (mConstructieDeel != null)
      {
        mConstructiePolyeder = (mConstructieDeel.Geometrie());
      }

      // Both failure paths replace Resultaat with a failed result and message before popping the
      // stack trace; the success path pops with the existing Resultaat unchanged.
      DhReVariabele lUit = RuntimeData.Variabelen[DhReOperatieConstructieVlak.DhgUit];
      if (lUit == null)
      {
        RuntimeData.Resultaat = new DhResultaat();
        RuntimeData.Resultaat.Resultaat = false;
        RuntimeData.Resultaat.Melding = DhReOperatieConstructieVlak.DhgUit + " variabele bestaat niet bij ConstructieVlak operatie";
        DhStackTrace.Pop(RuntimeData.Resultaat);
        return false;
      }

      if (lUit.ControleerEnZetWaarde(mConstructiePolyeder) == false)
      {
        RuntimeData.Resultaat = new DhResultaat();
        RuntimeData.Resultaat.Resultaat = false;
        RuntimeData.Resultaat.Melding = "Variabele " + lUit.Naam + " krijgt een niet-compatibele waarde";
        DhStackTrace.Pop(RuntimeData.Resultaat);
        return false;
      }
      DhStackTrace.Pop(RuntimeData.Resultaat);
      return true;
    }

    public bool CorrigeerVormAanDeHandVanKnooplijnen()
    {
      return mConstructieDeelGeometrie.CorrigeerVormAanDeHandVanKnooplijnen();
    }

    /// <summary>
    /// Depth-first search over shape-fixed 2D and 3D placements for the first code that starts with
    /// "&gt;". A placement with any other code is followed into the model definition of that name
    /// in geom. Example: a placement "A" whose definition holds "&gt;Z12" yields "&gt;Z12". Returns
    /// "" when nothing is found.
    /// </summary>
    private string ZoekKozijnCodeIn(DhGeElementen mod, DhGeGeometrie geom)
    {
      string result = "";

      foreach (DhGeModelPlaatsing plaatsing in mod.Where((x) => x is DhGe3DVormvastePlaatsing || x is DhGe2DVormvastePlaatsing))
      {
        if (plaatsing.Code.StartsWith(">"))
        {
          return plaatsing.Code;
        }

        string lookForInCode = ZoekKozijnCodeIn(geom.ModelDefinities[plaatsing.Code].Elementen, geom);
        if (!string.IsNullOrEmpty(lookForInCode))
        {
          return lookForInCode;
        }
      }

      return result;
    }

    /// <summary>
    /// For each hole fill carrying the given part id whose geometry has no top view: reads its
    /// frame code, resets the fill instance's geometry, and reads the code again from the fresh
    /// geometry. It renames definitions between the two codes and merges the fresh definitions into
    /// geom. The part comes from MaakConstructieDeel, so a cached part's fill list is used.
    /// </summary>
    private static void VerzekerJezelfVan2DInKozijnen(DhInstantie Instantie, DhGeGeometrie geom)
    {
      // Gevel_deel->kozijnVastGat
      // Constructiedeel -> gat
      // BuitenGevelDeel -> gaten
      Guid kozijnVastGat = new Guid("dc866c92-284d-4ba5-8d07-c3f27e27a4cd");

      DhConstructieDeel deel = MaakConstructieDeel(Instantie);
      foreach (DhConstructieDeelGatVulling gat in deel.GatVullingen)
      {
        // oeloe! terug model omzetten naar geometrie - zo doende worden wijzigingen in de geom genegeerd.
        if (gat.Instantie != null && gat.Instantie.GeefDeelObjectIds().Contains(kozijnVastGat))
        {
          DhGeGeometrie gatGeometrie = gat.Geometrie;
          if (gatGeometrie != null && gatGeometrie.Snedes[SnedeType.BovenAanzicht] == null)
          {
            // we kunnen controleren of de code van het 3D ding overeenkomt met de source code
            // zoniet dan een nieuw 2D stuk uit het 3d materialiseren
            string knoopKozijnCode = deel.ZoekKozijnCodeIn(gatGeometrie.Model3D, gatGeometrie);

            // we moeten nu de BDG weer reset-en, zodat de oorspronkelijke 2d data terugkeert!
            GeometrieBewerking.ResetGeometrie(gat.Instantie);

            // haalt nu weer de originele data op - inclusief vermoedelijk de 2d geometrie
            DhGeGeometrie gatGeometrieOpnieuw = gat.Geometrie;
            string opnieuw = deel.ZoekKozijnCodeIn(gatGeometrieOpnieuw.Model3D, gatGeometrieOpnieuw);

            // Renaming only happens when both searches found a code; the merge into geom below
            // runs regardless.
            if (!string.IsNullOrEmpty(knoopKozijnCode) && !string.IsNullOrEmpty(opnieuw))
            {
              gatGeometrieOpnieuw.HernoemModelDefinitie(knoopKozijnCode, opnieuw);
              // Replace is case-sensitive, so only ">Z" changes: ">Z12" becomes ">z12", and the
              // rename is repeated for the lower-case definitions.
              knoopKozijnCode = knoopKozijnCode.Replace(">Z", ">z"); // elementen van het horizonte zijnvlak worden scheef - we corrigeren hier even heel down and dirty per definitie ">Bx" en ">By" naar " Bz"
              opnieuw = opnieuw.Replace(">Z", ">z");
              gatGeometrieOpnieuw.HernoemModelDefinitie(knoopKozijnCode, opnieuw); // korte modellen definities

              foreach (DhGe2DModel snede in gatGeometrieOpnieuw.Snedes) //00-DirtyCODEMetInfo
              {
                string m = deel.ZoekKozijnCodeIn(snede, gatGeometrieOpnieuw);
                if (!string.IsNullOrEmpty(m))
                {
                  // The section code's first two characters take the place of ">z": with
                  // knoopKozijnCode ">z12" and m ">A5", the definition ">A5" is renamed to ">A12".
                  string z = knoopKozijnCode.Replace(">z", m.Substring(0, 2));
                  gatGeometrieOpnieuw.HernoemModelDefinitie(m, z);
                }
              }
            }

            geom.MergeDefinities(gatGeometrieOpnieuw);
          }
        }
      }
    }

    /// <summary>
    /// Collects the planar 2D elements that carry a KindSchil or OuderSchil value, each with its
    /// index in Model3D. Every wall-to-wall joint shared with a neighbour then gets a solving
    /// request. Afterwards, each element that received a replacement (mas) is swapped for it, and
    /// geoIn is changed in place and returned.
    /// </summary>
    private DhGeGeometrie VerwerkWandKnopen(DhGeGeometrie geoIn)
    {
      List<DhGeKnoopOplosser2punt0.ElementMetIndex> knopenX = geoIn.Model3D.OfType<DhGe2DVlakvormigePlaatsing>() //Not 2D verlies-element
          .Where(lijn => (lijn.GeefTekstWaarde("KindSchil") != "") || (lijn.GeefTekstWaarde("OuderSchil") != ""))
          .Select(elem => new DhGeKnoopOplosser2punt0.ElementMetIndex(elem, geoIn.Model3D.IndexOf(elem), geoIn)).ToList();

      // kijk naar alle constructies van de wand-knopen 
      foreach (var item in Instantie.Typed<DhGebouwModel.Grid.IConstruction>().Joints().Instances<DhGebouwModel.Grid.IJoint>())
      {
        var parents = InstanceTree.GetParents(item);
        if (parents.Count == 0)
        {
          continue;
        }

        // Removing this part leaves only neighbours; joints with no other parent, or whose first
        // remaining parent is null, are skipped.
        parents.Remove(mInstantie);
        if ((parents.Count == 0) || (parents.First() == null))
        {
          continue;
        }
        foreach (var buur in parents)
        {
          var conso = MaakConstructieDeel(buur);
          DhKnooplijn lKnooplijn = DhKnooplijnManager.GeefKnoopLijn(item);
          if ((lKnooplijn != null) && (lKnooplijn is DhKnooplijnWand_Wand))
          {
            DhGeSegment lSeg = ConstructionGeometry.GetWorldLine(item);
            LosWandWandKnoopRequest lwrq = new LosWandWandKnoopRequest(geoIn, this, conso, knopenX, lSeg, false);
            var eersteLijnOp = this.mConstructieDeelGeometrie.SegmentOp(ConstructionGeometry.GetGridLine(item));
            var tweedeLijnOp = conso.mConstructieDeelGeometrie.SegmentOp(ConstructionGeometry.GetGridLine(item));
            // The request is marked as lying on the grid polygon only when the joint's grid line
            // is a segment of both this part and the neighbour.
            lwrq.IsOpGridPolygoon = eersteLijnOp && tweedeLijnOp;
            lwrq.Transformation = ConstructionGeometry.GetTopLevelConstructionTransformation(Instantie, true);
            (lKnooplijn as DhKnooplijnWand_Wand).LosKnopenOp(lwrq);
          }
        }
      }

      // Replacements are appended and originals removed, so the element order of Model3D changes;
      // the indexes captured above refer to the order before this loop.
      foreach (var knoop in knopenX)
      {
        if (knoop.mas != null)
        {
          // A named layer on the original is carried over; otherwise the replacement's own layer
          // is renamed "NLSfb 22" for a DhBinnenGevelDeel and "NLSfb 21" for every other part.
          if ((knoop.Element.Laag != null) && !string.IsNullOrEmpty(knoop.Element.Laag.Naam))
          {
            knoop.mas.Laag = knoop.Element.Laag;
          }
          else
          {
            if (this is DhBinnenGevelDeel)
              knoop.mas.Laag.Naam = "NLSfb 22";
            else
              knoop.mas.Laag.Naam = "NLSfb 21";
          }

          geoIn.Model3D.Add(knoop.mas);
          geoIn.Model3D.Remove(knoop.Element);
        }
      }

      return geoIn;
    }


    /// <summary>
    /// With an empty Wuid the raw 3D geometry is returned. Otherwise it is post-processed, fixed
    /// and without a collection sheet, under CAD code "=" + Wuid; for Wuid "W1" the code is "=W1".
    /// The processed output replaces the result only when DoeHet reports success.
    /// </summary>
    public virtual DhGeGeometrie Geometrie()
    {
      DhGeGeometrie hResult = Create3DGeometry();

      if (mWuid != "")
      {
        DhGeNabewerking hNabewerking = new DhGeNabewerking()
        {
          DhgIn = null,
          DhgAbstract = hResult,
          CadCode = "=" + mWuid,
          ObjectNaam = mObjectNaam,
          VerzamelbladMaken = false,
          Fixeren = true
        };

        if (hNabewerking.DoeHet().Resultaat)
        {
          hResult = hNabewerking.DhgUit;
        }
      }

      return hResult;
    }
  }
}


namespace Stramien.Gevel
{
  /// <summary>
  /// Cache behind MaakConstructieDeel; AddToCache and the list lookup come from the base class.
  /// </summary>
  class DhConstructieDeelCache : DhGebouwModel.DhCacheClass<DhConstructieDeelCache>
  {
    public DhConstructieDeelCache()
    {
    }

    /// <summary>
    /// Returns null when caching is off, when the instance is not found, or when the cached object
    /// is not a DhConstructieDeel.
    /// </summary>
    public DhConstructieDeel FindInCache(DhObject.DhInstantie Instantie)
    // probeer instantie te vinden in de cachelijst
    {
      DhConstructieDeel result = null;
      if (UseCache())
      {
        object cached = FindInList(Instantie);
        if (cached != null)
        {
          result = cached as DhConstructieDeel;
        }
      }
      return result;
    }

  }

}
