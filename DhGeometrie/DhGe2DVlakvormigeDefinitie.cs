using System;
using System.Collections.Generic;
using System.Runtime.InteropServices; 
using LorsaLin;
 
namespace DhGeometrie
{
  /// <summary>
  /// De klasse ->SOLNENOGe2DVlakvormigeDefinitie is gedefineerd vanuit ->SOLNENOGe2DModelDefinitie.
  /// De definitie heeft een vlakvormig uitgangspunt en kan alle soorten elementen bevatten.
  /// Eenvoudige vlakvormige en lijnvormige plaatsingen worden bij het toevoegen omgezet in
  /// offsetplaatsingen.
  /// </summary>
  [ClassInterface(ClassInterfaceType.None)]                             //Stukje voor late binding
  [Guid("A67E72AC-91BA-433B-9918-8E38A79C0C5E")]
  public class DhGe2DVlakvormigeDefinitie : DhGe2DModelDefinitie, IDhGeometrie.IDhGe2DVlakvormigeDefinitie
  {
    #region Constructors
    /// <summary>
    /// Constructor.
    /// </summary>
    public DhGe2DVlakvormigeDefinitie() { }

    /// <summary>
    /// Constructor voor een copyconstructor.
    /// </summary>
    /// <param name="Object"> Het te copieren object.</param>
    public DhGe2DVlakvormigeDefinitie(DhGe2DVlakvormigeDefinitie Object)
      : base(Object)
    { }

    /// <summary>
    /// Constructor voor het geven van de code.
    /// </summary>
    /// <param name="Code">De unieke code van de definitie.</param>
    public DhGe2DVlakvormigeDefinitie(string Code)
      : base(Code)
    { }

    /// <summary>
    /// Constructor voor het alle gegevens van de definitie.
    /// </summary>
    /// <param name="Information">De tekstwaardemappings van de definitie.</param>
    /// <param name="Snede">De bijbehorende 2D snede.</param>
    /// <param name="Code">De unieke code van de definitie.</param>
    /// <param name="Laag">De bijbehorende laaginformatie.</param>
    /// <param name="AfbeeldInfo">De bijbehorende afbeeldinformatie.</param>
    public DhGe2DVlakvormigeDefinitie(DhStringMappings Information, DhGeBasisVlakPlat Snede, string Code, DhGeLaag Laag,
                                      DhGeAfbeeldInfo AfbeeldInfo)
      : base(Information, Snede, Code, Laag, AfbeeldInfo)
    { }
    #endregion

    #region Properties
    /// <summary>
    /// Geeft het concrete type van het object.
    /// </summary>
    public override string TypeNaam
    {
      get { return "2D Vlakvormige definitie"; }
    }
    #endregion

    #region Public functions
    /// <summary>
    /// Geeft de mogelijke vrijheidsrichtingen van de 2D vlakvormige definitie behorende bij de assen van zijn 2D
    /// uitgangsvlak.
    /// </summary>
    /// <returns> Een object van het type ->SOLNENOGeRichtingen met alle mogelijke vrijheidsrichtingen van de 2D
    /// vlakvormige definitie.</returns>
    public override DhGeRichtingen GeefVrijheidsRichtingen()
    {
      DhGeRichtingen Richtingen = new DhGeRichtingen();
      Richtingen.Add(SnedeVlak.XAs);
      Richtingen.Add(SnedeVlak.YAs);
      // The normal is a free direction only when at least one element has a variable height.
      if (GeefElementenMetVariabeleHoogte().Count > 0)
      { //Toevoegen hoogterichting
        Richtingen.Add(SnedeVlak.Normaal);
      }
      return Richtingen;
    }

    /// <summary>
    /// Copieert de 2D vlakvormige definitie inclusief alle elementen.
    /// </summary>
    /// <returns> Een volledige copie van het object als een object waarvan de referentie is doorgegeven.</returns>
    public override object Copy()
    {
      return new DhGe2DVlakvormigeDefinitie(this);
    }

    /// <summary>
    /// Copieert de 2D vlakvormige definitie exclusief alle elementen.
    /// </summary>
    /// <returns> Een gedeeltelijke copie van het object als een object waarvan de referentie is doorgegeven.</returns>
    public override object CopyElementloos()
    {
      return new DhGe2DVlakvormigeDefinitie(Info, SnedeVlak.Copy() as DhGeBasisVlakPlat, Code, PlaatsLaag,
                                            PlaatsAfbeeldInfo);
    }

    /// <summary>
    /// Copieert de 2D vlakvormige definitie exclusief alle elementen met een uitbreiding in de
    /// X- en Y-richting.
    /// </summary>
    /// <param name="XRekking">De uitbreiding in de X-richting.</param>
    /// <param name="YRekking">De uitbreiding in de Y-richting.</param>
    /// <returns>Een gedeeltelijk copie van het object.</returns>
    /// <remarks>Als zowel de X- als de Y-rekking ongelijk aan 0 is, dan wordt een ->SOLNENOGe2DVormvasteDefinitie
    /// geretourneerd; is alleen de X-rekking ongelijk aan 0, dan wordt null geretourneerd; is alleen de
    /// Y-rekking ongelijk aan 0, dan wordt een ->SOLNENOGe2DLijnvormigeDefinitie geretourneerd; anders een
    /// elementloze copie van deze definitie.</remarks>
    public override object CopyElementloos(double XRekking, double YRekking)
    {
      // Stretches within PuntTolerantie count as zero. Their combination chooses the kind of
      // definition returned.
      bool XVlak = Math.Abs(XRekking) > DhGePunt.PuntTolerantie;
      bool YVlak = Math.Abs(YRekking) > DhGePunt.PuntTolerantie;

      if (XVlak && YVlak)
      { //We kunnen de 2D vormvaste definitie gebruiken
        return new DhGe2DVormvasteDefinitie(Info, SnedeVlak.Copy() as DhGeBasisVlakPlat, Code, PlaatsLaag,
                                            PlaatsAfbeeldInfo);
      }
      else if (XVlak && !YVlak)
      { //Er kan niets worden gedaan
        return null;
      }
      else if (!XVlak && YVlak)
      { // We kunnen de 2D lijnvormige definitie gebruiken
        return new DhGe2DLijnvormigeDefinitie(Info, SnedeVlak.Copy() as DhGeBasisVlakPlat, Code, PlaatsLaag,
                                            PlaatsAfbeeldInfo);
      }

      return CopyElementloos();
    }

    /// <summary>
    /// Schrijft de 2D vlakvormige definitie naar het opgegeven filestreamobject.
    /// </summary>
    /// <param name="Bestand">De filestream waarheen de 2D vlakvormige definitie moet worden weggeschreven.</param>
    public override void Write(System.IO.BinaryWriter Bestand)
    {//Versions
      // The version is written before the base data. Read must accept the same number and consume
      // it first.
      int Versie = 1;
      Bestand.Write(Versie);
      base.Write(Bestand);
    }

    /// <summary>
    /// Leest de 2D vlakvormige definitie uit een file.
    /// </summary>
    /// <param name="Bestand">De filestream waarvan de 2D vlakvormige definitie gelezen moet worden.</param>
    public override void Read(System.IO.BinaryReader Bestand)
    {
      int Versie = Bestand.ReadInt32();
      // Only version 1 is accepted; any other number stops reading with an exception.
      if (Versie < 1 || Versie > 1)
      { throw new DhException("Versienummer bij lezen van DhGe2DVlakvormigeDefinitie onjuist"); }

      if (Versie >= 1)
      { base.Read(Bestand); }
    }


    /// <summary>
    /// Geeft het gehele object op de standaarduitvoer.
    /// </summary>
    public override void Dump()
    {
      Console.Write("Object: ");
      Console.WriteLine("DhGe2DVlakvormigeDefinitie");
      base.Dump();
    }
    #endregion

    #region Public functions for plaatsingen
    /// <summary>
    /// Toevoegt een element aan de 2D vlakvormige definitie.
    /// Als bij vlakvormige plaatsingen zonder repetitie de omtrekpolygoon uit vier lijnen zonder gaten bestaat,
    /// dan wordt er gedaan alsof er een 2D offsetplaatsing met totoffset 1000 is toegevoegd.
    /// Als bij lijnvormige plaatsingen zonder repetitie de polylijn uit één lijnstuk bestaat, dan wordt eveneens
    /// gedaan alsof er een 2D offsetplaatsing is toegevoegd, met als offset de Y-coördinaat van het eindpunt.
    /// </summary>
    /// <param name="Element">Het toe te voegen element.</param>
    public override void Add(DhGe0DElement Element)
    {
      bool Verwerkt = false;

      // Elements with repetition info are never converted, so BewerkVormRepeterend always receives
      // them unchanged.
      if(!Element.HeeftRepetitieInfo)
      {
      if (Element is DhGe2DVlakvormigePlaatsing)
      {
        DhGe2DVlakvormigePlaatsing VlakPlaatsing = Element as DhGe2DVlakvormigePlaatsing;
        // Four lines with five points is a closed quadrilateral whose first point is repeated at
        // the end. Only that shape without holes is turned into an offset placement.
        if (VlakPlaatsing.Oppervlak.Buitenkant.Count == 4 && VlakPlaatsing.Oppervlak.Buitenkant.PolylijnPunten.Count == 5 &&
            VlakPlaatsing.Oppervlak.Gaten.Count == 0)
        {
          DhGe2DOffsetPlaatsing Toe = new DhGe2DOffsetPlaatsing(VlakPlaatsing, VlakPlaatsing.AfbeeldInfo);
          // 1000 equals the side of the default square in MaakPlaatsing.
          Toe.TotOffset = 1000;
          Toe.Code = VlakPlaatsing.Code;
          if (VlakPlaatsing.TekstWaardes != null)
          { Toe.TekstWaardes = VlakPlaatsing.TekstWaardes.Copy() as DhStringMappings; }
          Toe.Parent = VlakPlaatsing.Parent;
          base.Add(Toe);
          Verwerkt = true;
        }
      }
      else if (Element is DhGe2DLijnvormigePlaatsing)
      {
        DhGe2DLijnvormigePlaatsing LijnPlaatsing = Element as DhGe2DLijnvormigePlaatsing;
        // A single segment becomes an offset placement with equal from- and to-offsets, both taken
        // from the y of its end point.
        if (LijnPlaatsing.Polylijn.Count == 1 && LijnPlaatsing.Polylijn.PolylijnPunten.Count == 2)
        {
          DhGe2DOffsetPlaatsing Toe = new DhGe2DOffsetPlaatsing(LijnPlaatsing, LijnPlaatsing.AfbeeldInfo);
          Toe.VanOffset = LijnPlaatsing.Polylijn.PolylijnPunten[1].y;
          Toe.TotOffset = Toe.VanOffset;
          Toe.Code = LijnPlaatsing.Code;
          if (LijnPlaatsing.TekstWaardes != null)
          { Toe.TekstWaardes = LijnPlaatsing.TekstWaardes.Copy() as DhStringMappings; }
          Toe.Parent = LijnPlaatsing.Parent;
          base.Add(Toe);
          Verwerkt = true;
        }
      }
      }

      // Everything not converted above, including shapes that do not match, is added as is.
      if (!Verwerkt)
      { base.Add(Element); }
    }

    /// <summary>
    /// Geeft aan of de definitie gekoppeld kan worden met een bepaalde plaatsing.
    /// </summary>
    /// <param name="Plaatsing">De plaatsing die gekoppeld wil worden.</param>
    /// <returns>Waar als er gekoppeld kan worden.</returns>
    /// <remarks>In deze klasse wordt alleen gekoppeld als de plaatsing een 2D vlakvormige plaatsing is.
    /// </remarks>
    public override bool IsCompatibelMet(DhGeModelPlaatsing Plaatsing)
    {
      return Plaatsing is DhGe2DVlakvormigePlaatsing;
    }

    /// <summary>
    /// Bewerkt mogelijke vorm op een element vanuit een 2D vlakvormige plaatsing
    /// met inachtneming van een mogelijke repetitiebeschrijving.
    /// </summary>
    /// <param name="Plaatsing">De plaatsing's die de bewerking van het element verschaft.</param>
    /// <param name="Element">Het bewerkte element's.</param>
    /// <param name="Voor2D">In geval van 2D, waar als de bewerking niet aan 3D kan worden aangepast.</param>
    /// <returns>Een expliciete deellijst met bewerkte versie van een kopie van het
    /// element waarop de vormfuncties zijn toegepast in een object-van-het-type ->SOLNENOGeElementen.
    /// Bij repetitie wordt het aantal elementen gelijk aan het aantal repetitieverschuivingen.</returns>
    public override DhGeElementen BewerkVorm(DhGeModelPlaatsing Plaatsing, DhGeElement Element, bool Voor2D)
    {
      // Elements with repetition info yield one result per lattice position; all others yield a
      // single result.
      if (Element.HeeftRepetitieInfo)
      {
        return this.BewerkVormRepeterend(Plaatsing, Element);
      }

      return this.BewerkVormNormaal(Plaatsing, Element, Voor2D);
    }

    /// <summary>
    /// Geeft het definitiemodel van de definitie.
    /// </summary>
    /// <returns>Een object-van-het-type ->SOLNENOGeElementen met de meegevraagde elementen.</returns>
    /// <remarks>De elementen worden geplaatst met een tijdelijke rechthoekige plaatsing tot aan het afbeeldpunt;
    /// daarna worden de modelplaatsingen verwijderd en alleen de 2D elementen overgehouden.
    /// </remarks>
    public override DhGeElementen GeefAfbeeldModel()
    {
      DhGePunt Transformatie = GeefAfbeeldPunt();
      
      // Without a display point, a 1000 by 1000 square is used.
      if (Transformatie == null)
      { Transformatie = new DhGePunt(1000, 1000, 0); }

      // The cut polygon is the rectangle from the origin to the display point, closed by Sluit.
      DhGePunt Rechts = new DhGePunt(Transformatie.x, 0, 0);
      DhGePolygoon Snijpolygoon = new DhGePolygoon(new DhGePunt(), Rechts);
      Snijpolygoon.AddLijn(Transformatie);
      Rechts = new DhGePunt(0, Transformatie.y, 0);
      Snijpolygoon.AddLijn(Rechts);
      Snijpolygoon.Sluit();

      DhGeOppervlak Opp = new DhGeOppervlak(Snijpolygoon);
      DhGe2DVlakvormigePlaatsing Plaatsing = new DhGe2DVlakvormigePlaatsing("", Opp, new DhGeSchaalSet(true));
      Plaatsing.KoppelId = new DhGeObjectId(Guid.Empty);
      DhGe2DModel Model = this.CopyElementloos() as DhGe2DModel;
      Model.Parent = this.Parent;
      this.PlaatsAfhankelijkeElementen(Plaatsing, Model, Plaatsing.ObjectId, false, null);
      // The temporary placement has done its work at this point. Only the 2D elements placed
      // through it remain in the model.
      Model.VerwijderModelPlaatsingen();
      Model.Filter2DElementen();
      
      return Model;
    }

    /// <summary>
    /// Geeft een plaatsing voor de 2D vlakvormige definitie.
    /// </summary>
    /// <returns>De plaatsing.</returns>
    public override DhGeModelPlaatsing MaakPlaatsing(double XRekking, double YRekking, double ZRekking)
    {
      DhGePolygoon Snijpolygoon = new DhGePolygoon(new DhGePunt(), new DhGePunt(XRekking, 0, 0));
      Snijpolygoon.AddLijn(new DhGePunt(XRekking, YRekking, 0));
      Snijpolygoon.AddLijn(new DhGePunt(0, YRekking, 0));
      // The rectangle is closed here by adding the origin again rather than by calling Sluit.
      Snijpolygoon.AddLijn(new DhGePunt());

      DhGeOppervlak Opp = new DhGeOppervlak();
      Opp.Buitenkant = Snijpolygoon;
      DhGe2DVlakvormigePlaatsing Plaatsing = new DhGe2DVlakvormigePlaatsing(Code, Opp, new DhGeSchaalSet(true));
      // Height info is set only for a Z stretch beyond the tolerance, so a zero Z stretch leaves
      // the placement flat.
      if(Math.Abs(ZRekking) > DhGePunt.PuntTolerantie)
      {
        DhGeHoogteInfo Info = new DhGeHoogteInfo(0, ZRekking);
        Plaatsing.HoogteInfo = Info;
      }
      return Plaatsing;
    }

    /// <summary>
    /// Geeft een plaatsing voor de 2D vlakvormige definitie.
    /// </summary>
    /// <returns>De plaatsing.</returns>
    public override DhGeModelPlaatsing MaakPlaatsing()
    {
      DhGePolygoon Snijpolygoon = new DhGePolygoon(new DhGePunt(), new DhGePunt(1000, 0, 0));
      Snijpolygoon.AddLijn(new DhGePunt(1000, 1000, 0));
      Snijpolygoon.AddLijn(new DhGePunt(0, 1000, 0));
      Snijpolygoon.Sluit();

      DhGeOppervlak Opp = new DhGeOppervlak();
      Opp.Buitenkant = Snijpolygoon;
      return new DhGe2DVlakvormigePlaatsing(Code, Opp, new DhGeSchaalSet(true));
    }

    /// <summary>
    /// Geeft een object-van-het-type ->SOLNENOGeElementen met als elementen een omgeving voor de 2D modeldefinitie als
    /// als de opgegeven plaatsing op basis van het opgegeven oppervlak en een modelinstantie op dat afgebeelde vlak.
    /// </summary>
    /// <param name="Container">Het geometriemodel waarin de definitie wordt geplaatst.</param>
    /// <param name="Oppervlak">Het oppervlak waarop de elementen ervan komen te liggen.</param>
    /// <returns>Het object-van-het-type ->SOLNENOGeElementen met de gevraagde elementen.</returns>
    public override DhGeElementen PlaatsAlsOppervlak(DhGeGeometrie Container, DhGeOppervlak Oppervlak)
    {
      string Code = GeefInfo("CadCode");

      if (string.IsNullOrEmpty(Code))
      {
        Code = this.Code;
      }

      // The definitions in the container are keyed by code, so a copy is added only once per code.
      if (Container.ModelDefinities[Code] == null)
      {
        IDhGeModelDefinitie Kopie = this.Copy() as IDhGeModelDefinitie;
        Container.ModelDefinities.Add(Kopie);
      }

      DhGe2DVlakvormigePlaatsing Plaatsing = new DhGe2DVlakvormigePlaatsing(Code, Oppervlak, new DhGeSchaalSet(true));
      DhGe2DModel Result = new DhGe2DModel(Info, SnedeVlak.Copy() as DhGeBasisVlakPlat);
      Result.Add(Plaatsing);

      if (string.IsNullOrEmpty(Code))
      { // De definitie moet worden verwijderd
        Result.Parent = Container.Snedes;
        DhGeElementen Temp = Plaatsing.Splits() as DhGe2DModel;
        Result.Clear();
        Result.AddRange(Temp);
        Container.ModelDefinities.Remove(Code);
      }

      return Result;
    }

    /// <summary>
    /// Fixeert vrijheidsrichtingen.
    /// </summary>
    /// <param name="Fixeren">Een boolean array, waaruit blijkt voor welke assen fixering bij het modelelement wordt
    /// toegepast.</param>
    /// <param name="FixeerWaarden">Een-> SOLNENOGePunt met daarin de van toepassing zijnde fixeerwaarden.</param>
    /// <returns> Het resultaat (kan ook null zijn)</returns>
    public override DhGeElementen FixeerRichtingen(bool[] Fixeren, DhGePunt FixeerWaarden)
    {
      DhGe2DModel TeRetourneren = null;
      // An axis counts as fixed only when its value exceeds the tolerance, so a zero value leaves
      // the axis free.
      Boolean FixeerX = Fixeren[0] && Math.Abs(FixeerWaarden.x) > DhGeRichting.HoekTolerantie;
      Boolean FixeerY = Fixeren[1] && Math.Abs(FixeerWaarden.y) > DhGeRichting.HoekTolerantie;

      // With both axes fixed, the elements are placed into a rectangle of the fixed size. The
      // result is a definition with a fixed shape.
      if (FixeerX && FixeerY)
      { //Maak een tijdelijke plaatsing van het model met de overige als lijnen geprojecteerde losse elementen
        DhGe2DVlakvormigePlaatsing TijdPlaatsing = new DhGe2DVlakvormigePlaatsing();
        TijdPlaatsing.SchaalSet = new DhGeSchaalSet(true);
        DhGePunten Punten = new DhGePunten();
        Punten.Add(new DhGePunt());
        Punten.Add(new DhGePunt(FixeerWaarden.x, 0, 0));
        Punten.Add(new DhGePunt(FixeerWaarden.x, FixeerWaarden.y, 0));
        Punten.Add(new DhGePunt(0, FixeerWaarden.y, 0));
        Punten.Add(new DhGePunt());
        TijdPlaatsing.Oppervlak = new DhGeOppervlak(new DhGeBasisVlakPlat(), new DhGePolygoon(Punten));
        TeRetourneren = new DhGe2DVormvasteDefinitie(this);
        TeRetourneren.Clear();
        this.PlaatsAfhankelijkeElementen(TijdPlaatsing, TeRetourneren, new DhGeObjectId(Guid.Empty), true, null);
      }
      else if (FixeerY)
      { //Verander de offsets van de offsetplaatsingen plaatsingen
        TeRetourneren = new DhGe2DLijnvormigeDefinitie(this);
        for (int i = 0; i < TeRetourneren.Count; i++)
        {
          if (TeRetourneren[i] is DhGe2DOffsetPlaatsing)
          {
            DhGe2DOffsetPlaatsing Offset = TeRetourneren[i] as DhGe2DOffsetPlaatsing;
            Offset.TotOffset = Offset.VanOffset + FixeerWaarden.y;
          }
        }
      }

      // Height fixing is applied to the result of the X/Y step, or to a full copy when no X/Y step
      // produced one.
      if(Fixeren[2] && Math.Abs(FixeerWaarden.z) > DhGeRichting.HoekTolerantie)
      {
        if (TeRetourneren == null)
        {
          TeRetourneren = this.Copy() as DhGe2DModel;
        }
        TeRetourneren.FixeerVariabeleHoogte(FixeerWaarden.z);
      }

      // The result is null when no axis was fixed.
      return TeRetourneren;
    }
    #endregion

    #region Private functions
    /// <summary>
    /// Bewerkt mogelijke vorm op een element vanuit een 2D vlakvormige plaatsing
    /// </summary>
    /// <param name="Plaatsing">De plaatsing's die de bewerking van het element verschaft.</param>
    /// <param name="Element">Het bewerkte element's.</param>
    /// <param name="Voor2D">In geval van 2D, waar als de bewerking niet aan 3D kan worden aangepast.</param>
    /// <returns>Een expliciete deellijst met bewerkte versie van een kopie van het
    /// element waarop de vormfuncties zijn toegepast in een object-van-het-type ->SOLNENOGeElementen.</returns>
    private DhGeElementen BewerkVormNormaal(DhGeModelPlaatsing Plaatsing, DhGeElement Element, bool Voor2D)
    {
      DhGeElementen Result = new DhGeElementen();
      DhGe2DVlakvormigePlaatsing VlakPlaatsing = Plaatsing as DhGe2DVlakvormigePlaatsing;
      if (Element is DhGe2DOffsetPlaatsing)
      {
        DhGeOppervlakken HellingVlakken;
        // Slope info is ignored for 2D output or when none is present; the single surface is
        // copied unchanged.
        if (VlakPlaatsing.HellingInfo == null || Voor2D)
        {
          HellingVlakken = new DhGeOppervlakken();
          HellingVlakken.Add(VlakPlaatsing.Oppervlak.Copy() as DhGeOppervlak);
        }
        else
        {
          HellingVlakken = VlakPlaatsing.Oppervlak.VerwerkHellingInfo(VlakPlaatsing.HellingInfo);
        }
        DhGe2DOffsetPlaatsing OffPlaatsing = Element as DhGe2DOffsetPlaatsing;

        DhGePolylijnen OffsetPolylijnen = null;
        DhGeOppervlakken OffsetVlakken = null;
        // With thickness, the surfaces are used directly. Without it, the outline and the holes
        // are offset by VanOffset around the Z axis and become lines.
        if (OffPlaatsing.HeeftDikte())
        {
          OffsetVlakken = HellingVlakken;
        }
        else
        {
          OffsetPolylijnen = new DhGePolylijnen();

          for (int i = 0; i < HellingVlakken.Count; i++)
          {
            DhGePolylijn Poly = HellingVlakken[i].Buitenkant.MaakOffset(DhGeRichting.ZAs(), OffPlaatsing.VanOffset);
            // Offsets that produce no segments are skipped.
            if (Poly.Count > 0)
            {
              OffsetPolylijnen.Add(HellingVlakken[i].BasisVlak.TransformeerNaarGlobaal(Poly));
            }
            for (int j = 0; j < HellingVlakken[i].Gaten.Count; j++)
            {
              Poly = HellingVlakken[i].Gaten[j].MaakOffset(DhGeRichting.ZAs(), OffPlaatsing.VanOffset);
              if (Poly.Count > 0)
              {
                OffsetPolylijnen.Add(HellingVlakken[i].BasisVlak.TransformeerNaarGlobaal(Poly));
              }
            }
          }
        }

        // An empty code gives plain geometry elements, while a code gives placements that carry
        // the code and the text values along.
        if (OffPlaatsing.Code == "" )
        {
          if (OffsetPolylijnen != null)
          {
            for (int i = 0; i < OffsetPolylijnen.Count; i++)
            {
              DhGe1DElement Off = new DhGe1DElement(Element, OffPlaatsing.AfbeeldInfo);
              Off.Polylijn = OffsetPolylijnen[i];
              Result.Add(Off);
            }
          }
          else
          { //Er zijn oppervlakken
            for (int i = 0; i < OffsetVlakken.Count; i++)
            {
              DhGe2DElement Off = new DhGe2DElement(Element, OffPlaatsing.AfbeeldInfo);
              Off.Oppervlak = OffsetVlakken[i];
              // OnderdrukRand hides both the outline and the hole edges but keeps the filled
              // surface.
              if (OffPlaatsing.OnderdrukRand)
              {
                Off.Oppervlak.Buitenkant.ZetZichtbaarheid(false);
                for (int j = 0; j < Off.Oppervlak.Gaten.Count; j++)
                { Off.Oppervlak.Gaten[j].ZetZichtbaarheid(false); }
              }
              Result.Add(Off);
            }
          }
        }
        else
        {
          if (OffsetPolylijnen != null)
          {
            for (int i = 0; i < OffsetPolylijnen.Count; i++)
            {
              DhGe2DLijnvormigePlaatsing Off = new DhGe2DLijnvormigePlaatsing(Element, OffPlaatsing.AfbeeldInfo);
              Off.Polylijn = OffsetPolylijnen[i];
              Off.Code = OffPlaatsing.Code;
              Off.TekstWaardes = OffPlaatsing.TekstWaardes;
              Result.Add(Off);
            }
          }
          else
          { //Er zijn oppervlakken
            for (int i = 0; i < OffsetVlakken.Count; i++)
            {
              DhGe2DVlakvormigePlaatsing Off = new DhGe2DVlakvormigePlaatsing(Element, OffPlaatsing.AfbeeldInfo);
              Off.Oppervlak = OffsetVlakken[i];
              Off.Code = OffPlaatsing.Code;
              Off.TekstWaardes = OffPlaatsing.TekstWaardes;
              if (VlakPlaatsing != null)
              {
                Off.AnnotatiePunt = VlakPlaatsing.AnnotatiePunt;
              }
              Result.Add(Off);
            }
          }
        }
      }
      else
      { //Het is simpelweg verplaatsen
        DhGeTransformatie tf = new DhGeTransformatie();
        // The annotation point is local to the surface plane and is converted to global before the
        // element is moved.
        DhGePunt Punt = VlakPlaatsing.AnnotatiePunt;
        Punt = VlakPlaatsing.Oppervlak.BasisVlak.TransformeerNaarGlobaal(Punt);
        tf.Verplaats(Punt);
        Element.Transformeer(tf);
        Result.Add(Element);
      }
      return Result;
    }

    /// <summary>
    /// Bewerkt mogelijke vorm op een element vanuit een 2D vlakvormige plaatsing
    /// </summary>
    /// <param name="Plaatsing">De plaatsing's die de bewerking van het element verschaft.</param>
    /// <param name="Element">Het bewerkte element's.</param>
    /// <returns>Een expliciete deellijst met bewerkte versie van een kopie van het
    /// element waarop de vormfuncties zijn toegepast in een object-van-het-type ->SOLNENOGeElementen.
    /// Het aantal elementen gelijk aan het aantal repetitieverschuivingen.</returns>
    private DhGeElementen BewerkVormRepeterend(DhGeModelPlaatsing Plaatsing, DhGeElement Element)
    {
      DhGeElementen Result = new DhGeElementen();
      DhGe2DVlakvormigePlaatsing VlakPlaatsing = Plaatsing as DhGe2DVlakvormigePlaatsing;

      // Without a relative position, the element's own origin is the anchor of the repetition.
      DhGePunt Oorsprong = Element.GeefOorsprong();
      DhGeRepetitieInfo RepInfo = Element.RepetitieInfo;
      // With a relative position, the element's origin is measured from the start point of the
      // surface outline, in global coordinates.
      if (RepInfo.PositieRelatief)
      {
        DhGePunt StartPunt = VlakPlaatsing.Oppervlak.Buitenkant.GeefStartPunt();
        Oorsprong = VlakPlaatsing.Oppervlak.BasisVlak.TransformeerNaarGlobaal(StartPunt) + Element.GeefOorsprong();
      }

      if (Element is DhGe1DElement || Element is DhGe2DLijnvormigePlaatsing)
      {
        // A line element with only one repetition vector becomes a hatch of lines parallel to its
        // start direction. The spacing is the length of Verplaatsing1 and the hatch is clipped to
        // the surface.
        if (RepInfo.Verplaatsing2.IsNul())
        {
          DhGePolylijn Pol = null;

          if (Element is DhGe1DElement)
          {
            Pol = (Element as DhGe1DElement).Polylijn;
          }
          else
          {
            Pol = (Element as DhGe2DLijnvormigePlaatsing).Polylijn;
          }

          DhGeRichting Richting = Pol.GeefStartRichting();
          
          DhGeVlakArcering Arc = new DhGeVlakArcering();
          Arc.Hoek = Richting.HoekX();
          Arc.RepeteerLoodrecht = RepInfo.Verplaatsing1.Lengte();
          Arc.RepeteerParallel = 0;
          Arc.StartX = Oorsprong.x;
          Arc.StartY = Oorsprong.y;
          Arc.AfstandAbsoluut = false;
          Arc.AssenstelselAbsoluut = false;
          //Nu het changeren
          DhGeOppervlak TeCrop = new DhGeOppervlak(VlakPlaatsing.Oppervlak.BasisVlak);
          TeCrop.Buitenkant = VlakPlaatsing.Oppervlak.BasisVlak.TransformeerNaarGlobaal(VlakPlaatsing.Oppervlak.Buitenkant);
          TeCrop.Gaten = VlakPlaatsing.Oppervlak.BasisVlak.TransformeerNaarGlobaal(VlakPlaatsing.Oppervlak.Gaten);
          
          // The hatch result holds consecutive point pairs, one pair per segment, so the loop
          // below steps by two.
          DhGeMultilijn VullingPunten = Arc.MaakArcering(1, VlakPlaatsing.Oppervlak.BasisVlak, TeCrop.Buitenkant, TeCrop.Gaten);
                    
          if (RepInfo.CorrigerenTegenRand)
          {
            VullingPunten.TrekRandenAf(TeCrop.Buitenkant, TeCrop.Gaten);
          }

          for (int i = 0; i < VullingPunten.Count; i += 2)
          {
            DhGePolylijn PolCopy = new DhGePolylijn(VullingPunten[i], VullingPunten[i + 1]);
            DhGeElement ElementCopy = Element.Copy() as DhGeElement;

            if ((Element is DhGe1DElement))
            {
              (ElementCopy as DhGe1DElement).Polylijn = PolCopy;
            }
            else
            {
              (ElementCopy as DhGe2DLijnvormigePlaatsing).Polylijn = PolCopy;
            }
            Result.Add(ElementCopy);
          }
          return Result;
        }
      }

      // This point is reached for every element that is not a line, and for line elements that
      // have a nonzero second vector. All of these need two repetition vectors.
      if (RepInfo.Verplaatsing2.IsNul())
      {
        throw new DhException("Illegale tweede repetitievector in definitie van " + Code);
      }

      // The cross product is zero when the two vectors are parallel. The lattice transformation
      // needs three independent axes, otherwise it cannot be inverted below.
      DhGeRichting DerdeVerpl = RepInfo.Verplaatsing1.UitProduct(RepInfo.Verplaatsing2);

      if (DerdeVerpl.IsNul())
      {
        throw new DhException("Repetitievectoren zijn parallel in definitie van " + Code);
      }

      DhGePolygonen Grenzen = new DhGePolygonen();
      
      DhGeOppervlak CropOpp = new DhGeOppervlak(VlakPlaatsing.Oppervlak.BasisVlak);
      CropOpp.Buitenkant = VlakPlaatsing.Oppervlak.BasisVlak.TransformeerNaarGlobaal(VlakPlaatsing.Oppervlak.Buitenkant);
      CropOpp.Gaten = VlakPlaatsing.Oppervlak.BasisVlak.TransformeerNaarGlobaal(VlakPlaatsing.Oppervlak.Gaten);

      Grenzen.Add(CropOpp.Buitenkant);
      Grenzen.AddRange(CropOpp.Gaten);
      
      // There is one box per segment rather than per polygon, so copies in the open interior of a
      // large outline are not treated as crossing it.
      List<DhGeBoundingBox> MetEenGatGemeenschappelijl = new List<DhGeBoundingBox>();

      for (int i = 0; i < Grenzen.Count; i++)
      {
        for (int j = 0; j < Grenzen[i].Count; j++)
        {
          DhGeBoundingBox Bb = Grenzen[i][j].BerekenBoundingBox();
          MetEenGatGemeenschappelijl.Add(Bb);
        }
      }

      DhGeBoundingBox TotBoundingBox = CropOpp.Buitenkant.BoundingBox;
      DhGeGeometrie Root = Element.NaarContainer();
      IDhGeModelDefinitie ElementDef = null;
      if (Element is DhGeModelPlaatsing)
      {
        String Cod = (Element as DhGeModelPlaatsing).Code;
        if (Cod != "")
        {
          ElementDef = Root.ModelDefinities[Cod];
        }
      }
      DhGeObject ElementBoundingBox = Element.AfmetingVoorRepetitie(ElementDef);
      DhGeBoundingBox ElementBb = null;

      if (ElementBoundingBox is DhGePunt)
      {
        ElementBb = new DhGeBoundingBox(ElementBoundingBox as DhGePunt);
      }
      else if (ElementBoundingBox is DhGeLijnSegment)
      {
        ElementBb = (ElementBoundingBox as DhGeLijnSegment).BerekenBoundingBox();
      }
      else if(ElementBoundingBox is DhGePolylijn)
      {
        ElementBb = (ElementBoundingBox as DhGePolylijn).BoundingBox;
      }
      else if (ElementBoundingBox is DhGePolygoon)
      {
        ElementBb = (ElementBoundingBox as DhGePolygoon).BoundingBox;
      }
      else if (ElementBoundingBox is DhGeOppervlak)
      {
        ElementBb = (ElementBoundingBox as DhGeOppervlak).BoundingBox;
      }
      else if(ElementBoundingBox is DhGePunten)
      {
        ElementBb = new DhGeBoundingBox(ElementBoundingBox as DhGePunten);
      }

      // The surface box is widened by the element's upper extent on both sides, so copies whose
      // origin lies outside the surface but whose body reaches into it still get a grid cell.
      // Example: a surface box of 0..1000 and an element extent of 200 give a search range of
      // -200..1200.
      DhGePunt Links = TotBoundingBox.LinksOnderVoor - ElementBb.RechtsBovenAchter;
      DhGePunt Rechts = TotBoundingBox.RechtsBovenAchter + ElementBb.RechtsBovenAchter;
      TotBoundingBox.Verenig(Links);
      TotBoundingBox.Verenig(Rechts);
      // This maps grid indices to global coordinates as ix·Verplaatsing1 + iy·Verplaatsing2 +
      // Oorsprong. Example: with vectors (300,0) and (0,200) and origin (0,0), cell (2,3) lands at
      // (600,600).
      DhGeTransformatie FromGlobalTrans = new DhGeTransformatie(RepInfo.Verplaatsing1, RepInfo.Verplaatsing2, DerdeVerpl, Oorsprong);
      DhGeTransformatie ReversGlobalTrans = FromGlobalTrans.Inverteer();

      // Expressing the widened box in grid units gives the range of repetition indices to visit.
      // Floor and Ceiling round outward so that no partly covered cell is missed.
      DhGeBoundingBox TotGeg = TotBoundingBox.Transformeer(ReversGlobalTrans);
      double TotXMin = Math.Floor(TotGeg.XMin);
      double TotXMax = Math.Ceiling(TotGeg.XMax);
      double TotYMin = Math.Floor(TotGeg.YMin);
      double TotYMax = Math.Ceiling(TotGeg.YMax);
      // The tolerance keeps the upper index itself in the loop when rounding leaves TotXMax a hair
      // below an integer.
      for (double ix = TotXMin; ix < TotXMax + DhGeRichting.HoekTolerantie; ix++ )
      { for (double iy = TotYMin; iy < TotYMax + DhGeRichting.HoekTolerantie; iy++)
        { DhGePunt Punt = new DhGePunt(ix, iy, 0);
          FromGlobalTrans.Transformeer(Punt);
          DhGeTransformatie ElementTrans = new DhGeTransformatie();
          // The shift is the lattice point minus the element's own origin, so the element's origin
          // ends up exactly on the lattice point.
          ElementTrans.Verplaats(Punt - Element.GeefOorsprong());
          DhGeBoundingBox ElementGeg = ElementBb.Transformeer(ElementTrans);

          // Copies that do not even touch the widened box are dropped without any further test.
          if (ElementGeg.Overlapt(TotBoundingBox))
          {
            Boolean OverlaptGat = false;
            // Overlap with the box of any edge segment of the outline or a hole means the copy may
            // cross a boundary. Such copies are cut by BewerkVormVoorRepetitie instead of being
            // copied whole.
            for (int i = 0; i < MetEenGatGemeenschappelijl.Count && !OverlaptGat; i++)
            { if (MetEenGatGemeenschappelijl[i].Overlapt(ElementGeg))
              { OverlaptGat = true; }
            }
            if (OverlaptGat)
            { DhGeElementen NieuweElementen = Element.BewerkVormVoorRepetitie(ElementBoundingBox, ElementTrans, RepInfo.CorrigerenTegenRand, VlakPlaatsing.Oppervlak, Grenzen);
              Result.AddRange(NieuweElementen);
            }
            else
            { //toevoegen
              // A copy that touches no edge box lies wholly inside or wholly outside. Testing its
              // midpoint therefore decides the whole copy: it is kept only if the midpoint is
              // inside the outline and outside every hole.
              Boolean NietGeknipt = CropOpp.Buitenkant.PuntIn(ElementGeg.Midden, false);
              if (NietGeknipt)
              {
                for (int i = 0; i < CropOpp.Gaten.Count && NietGeknipt; i++)
                { NietGeknipt = !CropOpp.Gaten[i].PuntIn(ElementGeg.Midden, false); }
              }
              if (NietGeknipt)
              { DhGeElement Kopie = Element.Copy() as DhGeElement;
                Kopie.Transformeer(ElementTrans);
                Result.Add(Kopie);
              }
            }
          }
        }
      }      
      return Result;
    }
    #endregion
  }
}
