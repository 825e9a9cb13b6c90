/*
 * Holds a 2D model definition that is placed along a polyline, with two flags that are compared,
 * dumped and written ahead of the base data under a version number. Adding elements turns a closed
 * four-segment surface placement or a two-point line placement into an offset placement, keyed on
 * y-values. When a placement is worked out, BewerkVorm sends each element one of two ways.
 * Repeating elements are copied at fixed steps along the polyline. Offset placements become offset
 * lines or bands between two offset lines. Other elements are moved to the polyline start. Helpers
 * build straight default placements, predict the total thickness, and turn the definition into a
 * form-fixed one when length or height is fixed.
 */
using System;           // Voor ArgumentException
using System.Collections.Generic;       // For Generic collections
using System.Runtime.InteropServices;   // Voor DllImport en andere Interop zut
using System.IO;        // Voor BinaryReader en anders
using System.Text;
using System.Xml;       // Voor XmlTextWriter
using LorsaLin;          // Basisfunctionaliteit
using DhGeometrie;      // DH 2/3D geometrie (interfaces)

namespace DhGeometrie
{
    [Guid("5FA247DA-B67F-4635-9946-6EB6CAA9F8E2")]
    [ClassInterface(ClassInterfaceType.None)]
    public class DhGe2DLijnvormigeDefinitie : DhGe2DModelDefinitie, IDhGeometrie.IDhGe2DLijnvormigeDefinitie
    {
        /// <summary>
        /// Set through HeeftHoekoplossingen; in the shown code it is only copied, compared, dumped
        /// and serialized (from file version 2 on).
        /// </summary>
        private bool mHeeftHoekoplossing;
        private bool mInkortbaar;
        /// <summary>
        /// Both flags start false here and in every constructor except the copy constructor.
        /// </summary>
        public DhGe2DLijnvormigeDefinitie():base()
        {
            this.mHeeftHoekoplossing = false;
            this.mInkortbaar = false;
        }
        public DhGe2DLijnvormigeDefinitie(DhGe2DLijnvormigeDefinitie Object):base(Object)
        {
            this.mHeeftHoekoplossing = Object.mHeeftHoekoplossing;
            this.mInkortbaar = Object.mInkortbaar;
        }
        public DhGe2DLijnvormigeDefinitie(string Code):base(Code)
        {
            this.mHeeftHoekoplossing = false;
            this.mInkortbaar = false;
        }
        public DhGe2DLijnvormigeDefinitie(DhStringMappings Information, DhGeBasisVlakPlat Snede, string Code, DhGeLaag Laag, DhGeAfbeeldInfo AfbeeldInfo) :base(Information, Snede, Code, Laag, AfbeeldInfo)
        {
            this.mHeeftHoekoplossing = false;
            this.mInkortbaar = false;
        }
        /// <summary>
        /// Built from a surface definition, which has neither flag, so both are reset to false.
        /// </summary>
        public DhGe2DLijnvormigeDefinitie(DhGe2DVlakvormigeDefinitie Object):base(Object)
        {
            this.mHeeftHoekoplossing = false;
            this.mInkortbaar = false;
        }
        public override string TypeNaam { get { return "2D Lijnvormige definitie"; } }
        public override bool Is2DLijnvormigeDefinitie { get { return true; } }
        /// <summary>
        /// The section plane's X axis is always returned as a free direction; the plane normal is
        /// added only when at least one element has a variable height.
        /// </summary>
        public override DhGeRichtingen GeefVrijheidsRichtingen()
        {
            DhGeRichtingen Richtingen = new DhGeRichtingen();
            Richtingen.Add(this.SnedeVlak.XAs);
            if (this.GeefElementenMetVariabeleHoogte().Count > 0)
            {
                Richtingen.Add(this.SnedeVlak.Normaal);
            }
            return Richtingen;
        }
        public bool HeeftHoekoplossingen { get { return this.mHeeftHoekoplossing; } set { this.mHeeftHoekoplossing = value; } }
        public bool Inkortbaar { get { return this.mInkortbaar; } set { this.mInkortbaar = value; } }
        public override object Copy() { return new DhGe2DLijnvormigeDefinitie(this); }
        /// <summary>
        /// Same info, code, layer and display info with a copied section plane, but no elements;
        /// the object initializer can set the private flags because it runs inside this class.
        /// </summary>
        public override object CopyElementloos() { return new DhGe2DLijnvormigeDefinitie(base.Info, this.SnedeVlak.Copy() as DhGeBasisVlakPlat, this.Code, this.PlaatsLaag, this.PlaatsAfbeeldInfo) { mHeeftHoekoplossing=this.mHeeftHoekoplossing, mInkortbaar=this.mInkortbaar }; }
        /// <summary>
        /// Any stretch larger than the point tolerance gives a form-fixed definition, which does
        /// not carry the two flags. For example, XRekking 0 and YRekking 0 give the plain
        /// elementless copy instead.
        /// </summary>
        public override object CopyElementloos(double XRekking, double YRekking)
        {
            bool WasX = Math.Abs(XRekking) > DhGePunt.PuntTolerantie;
            bool WasY = Math.Abs(YRekking) > DhGePunt.PuntTolerantie;
            if (WasX || WasY)
            {
                return new DhGe2DVormvasteDefinitie(base.Info, this.SnedeVlak.Copy() as DhGeBasisVlakPlat, this.Code, this.PlaatsLaag, this.PlaatsAfbeeldInfo);
            }
            else
            {
                return this.CopyElementloos();
            }
        }
        /// <summary>
        /// A type mismatch returns at once with the result of DoVerschilGevondenFunctie. Each
        /// differing flag is reported, and the comparison stops only when that function returns
        /// false; otherwise the base comparison decides.
        /// </summary>
        public override bool GeometrieEquals(DhGe2DModelDefinitie GeometrieObject, DhResultaten Verschillen)
        {
            if (!(GeometrieObject is DhGe2DLijnvormigeDefinitie))
            {
                return DhGeObject.DoVerschilGevondenFunctie(new DhResultaat("Modeldefinitietype", this), Verschillen);
            }
            DhGe2DLijnvormigeDefinitie InObject = GeometrieObject as DhGe2DLijnvormigeDefinitie;

            if (this.mHeeftHoekoplossing != InObject.mHeeftHoekoplossing)
            {
                if (!DhGeObject.DoVerschilGevondenFunctie(new DhResultaat("Heeft hoekoplossing", this), Verschillen))
                {
                    return false;
                }
            }
            if (this.mInkortbaar != InObject.mInkortbaar)
            {
                if (!DhGeObject.DoVerschilGevondenFunctie(new DhResultaat("Inkortbaar", this), Verschillen))
                {
                    return false;
                }
            }
            return base.GeometrieEquals(GeometrieObject, Verschillen);
        }
        public override void Write(BinaryWriter Bestand)
        {
            // Version 2 layout: the int version, HeeftHoekoplossing, Inkortbaar, then the base
            // data. Read must consume fields in this exact order.
            const int VersieNummer = 2;
            Bestand.Write(VersieNummer);

            Bestand.Write(this.mHeeftHoekoplossing);
            Bestand.Write(this.mInkortbaar);

            base.Write(Bestand);
        }
        public override void Read(BinaryReader Bestand)
        {
            // Only versions 1 and 2 are accepted. Version 1 data has no flag bytes, so the flags
            // default to false and the base data follows straight after the version.
            int VersieNummer = Bestand.ReadInt32();

            if (VersieNummer < 1 || VersieNummer > 2)
                throw new DhException("Versienummer bij lezen van DhGe2DLijnvormigeDefinitie onjuist");

            if (VersieNummer >= 2)
            {
                mHeeftHoekoplossing = Bestand.ReadBoolean();
                mInkortbaar = Bestand.ReadBoolean();
            }
            else
            {
                mHeeftHoekoplossing = false;
                mInkortbaar = false;
            }
            if (VersieNummer >= 1)
            {
                base.Read(Bestand);
            }
        }
        public override void Dump()
        {
            Console.Write("Object: ");       Console.WriteLine("DhGe2DLijnvormigeDefinitie");
            Console.Write("Heeft hoekoplossing: "); Console.WriteLine(this.mHeeftHoekoplossing.ToString());
            Console.Write("Inkortbaar: "); Console.WriteLine(this.mInkortbaar.ToString());
            base.Dump();
        }
        /// <summary>
        /// Elements with repetition info are never converted. Converted elements get the source's
        /// display info, code and parent, and a copy of its text values. Anything not converted is
        /// added unchanged.
        /// </summary>
        public override void Add(DhGe0DElement Element)
        {
            bool GeConvert = false;
            if (!Element.HeeftRepetitieInfo)
            {
                if (Element is DhGe2DVlakvormigePlaatsing)
                {
                    DhGe2DVlakvormigePlaatsing Plaatsing = Element as DhGe2DVlakvormigePlaatsing;
                    // A single outer boundary of 4 segments and 5 points with no holes. Only the y
                    // of points 0 and 2 are read. For example,
                    // (0,-50),(1000,-50),(1000,50),(0,50),(0,-50) gives VanOffset -50 and
                    // TotOffset 50, and the x-extent is dropped.
                    if (Plaatsing.Oppervlak.Buitenkant.Count == 4 && Plaatsing.Oppervlak.Buitenkant.PolylijnPunten.Count == 5 && Plaatsing.Oppervlak.Gaten.Count == 0)
                    {
                        DhGe2DOffsetPlaatsing OffsetPlaatsing = new DhGe2DOffsetPlaatsing(Plaatsing, Plaatsing.AfbeeldInfo);
                        OffsetPlaatsing.VanOffset = Plaatsing.Oppervlak.Buitenkant.PolylijnPunten[0].y;
                        OffsetPlaatsing.TotOffset = Plaatsing.Oppervlak.Buitenkant.PolylijnPunten[2].y;
                        OffsetPlaatsing.Code = Plaatsing.Code;
                        if (Plaatsing.TekstWaardes != null)
                        {
                            OffsetPlaatsing.TekstWaardes = (Plaatsing.TekstWaardes.Copy() as DhStringMappings);
                        }
                        OffsetPlaatsing.Parent = Plaatsing.Parent;
                        base.Add(OffsetPlaatsing);
                        GeConvert = true;
                    }
                }
                else if (Element is DhGe2DLijnvormigePlaatsing)
                {
                    DhGe2DLijnvormigePlaatsing Plaatsing = Element as DhGe2DLijnvormigePlaatsing;
                    // A single segment of exactly two points becomes a zero-width offset at the y
                    // of its second point. For example, (0,30)-(1000,30) gives Van = Tot = 30.
                    if (Plaatsing.Polylijn.Count == 1 && Plaatsing.Polylijn.PolylijnPunten.Count == 2)
                    {
                        DhGe2DOffsetPlaatsing OffsetPlaatsing = new DhGe2DOffsetPlaatsing(Plaatsing, Plaatsing.AfbeeldInfo);
                        OffsetPlaatsing.VanOffset = Plaatsing.Polylijn.PolylijnPunten[1].y;
                        OffsetPlaatsing.TotOffset = OffsetPlaatsing.VanOffset;
                        OffsetPlaatsing.Code = Plaatsing.Code;
                        if (Plaatsing.TekstWaardes != null)
                        {
                            OffsetPlaatsing.TekstWaardes = (Plaatsing.TekstWaardes.Copy() as DhStringMappings);
                        }
                        OffsetPlaatsing.Parent = Plaatsing.Parent;
                        base.Add(OffsetPlaatsing);
                        GeConvert = true;
                    }
                }
            }
            if (!GeConvert)
            {
                base.Add(Element);
            }
        }
        public override string BoomViewerInfo
        {
            get
            {
                StringBuilder MijnInfo = new StringBuilder();
                MijnInfo.Append("Heeft hoekoplossing: ");
                MijnInfo.Append(this.mHeeftHoekoplossing);
                MijnInfo.AppendLine();
                MijnInfo.Append("Inkortbaar: ");
                MijnInfo.Append(this.mInkortbaar);
                MijnInfo.AppendLine();
                MijnInfo.Append(base.BoomViewerInfo);
                return MijnInfo.ToString();
            }
        }
        public override bool IsCompatibelMet(DhGeModelPlaatsing Plaatsing) { return Plaatsing is DhGe2DLijnvormigePlaatsing; }              // Lijnvormige definities kunnen alleen lijnvormig geplaatst worden
        /// <summary>
        /// Bewerkt een element zodat het gebogen past op de polylijn.
        /// </summary>
        /// <param name="Plaatsing">De plaatsing van het model. Indien bewerking gereed is moet deze plaatsing nog met TransformeerDoorzetten().</param>
        /// <param name="Element">Het te bewerken element. </param>
        /// <param name="Voor2D">Indien true worden alleen bewerkingen die de projectie niet aantasten uitgevoerd. Indien false worden alle bewerkingen uitgevoerd en blijft het resultaat na projectie gelijk dezelfde romp met keepoutzone. </param>
        public override DhGeElementen BewerkVorm(DhGeModelPlaatsing Plaatsing, DhGeElement Element, bool Voor2D)
        {
            // Repeating elements go through the stepping path, which ignores Voor2D; all others go
            // through the normal path.
            if (Element.HeeftRepetitieInfo) return this.BewerkVormRepeterend(Plaatsing, Element);
            else return this.BewerkVormNormaal(Plaatsing, Element, Voor2D);
        }
        /// <summary>
        /// Places this definition's elements along a straight test line into an elementless copy.
        /// Nested model placements are then removed and only 2D elements are kept, and the copy is
        /// returned.
        /// </summary>
        public override DhGeElementen GeefAfbeeldModel()
        {
            DhGePunt Eind = this.GeefAfbeeldPunt();
            // Without a display point, the line runs 1000 along X.
            if (Eind == null) Eind = new DhGePunt(1000.0, 0.0, 0.0);

            DhGePolylijn Polylijn = new DhGePolylijn(new DhGePunt(), Eind);
            DhGe2DLijnvormigePlaatsing Plaatsing = new DhGe2DLijnvormigePlaatsing("", Polylijn, new DhGeSchaalSet(true));
            Plaatsing.KoppelId = new DhGeObjectId(Guid.Empty);
            DhGe2DModel DefinitieKopie = this.CopyElementloos() as DhGe2DModel;
            // The copy gets this definition's parent before placing, so it sits under the same
            // parent as this definition.
            DefinitieKopie.Parent = this.Parent;
            this.PlaatsAfhankelijkeElementen(Plaatsing, DefinitieKopie, Plaatsing.ObjectId, false, null);
            DefinitieKopie.VerwijderModelPlaatsingen();
            DefinitieKopie.Filter2DElementen();
            return DefinitieKopie;
        }
        /// <summary>
        /// The polyline runs from the origin to (XRekking, YRekking). A Z stretch beyond the point
        /// tolerance becomes a height range from 0 to ZRekking. For example, (2000, 0, 300) gives a
        /// 2000 long line with height 0 to 300.
        /// </summary>
        public override DhGeModelPlaatsing MaakPlaatsing(double XRekking, double YRekking, double ZRekking)
        {
            DhGePolylijn Polylijn = new DhGePolylijn(new DhGePunt(), new DhGePunt(XRekking, YRekking, 0.0));
            DhGe2DLijnvormigePlaatsing Plaatsing = new DhGe2DLijnvormigePlaatsing(this.Code, Polylijn, new DhGeSchaalSet(true));
            if (Math.Abs(ZRekking) > DhGePunt.PuntTolerantie)
            {
                DhGeHoogteInfo Hoogte = new DhGeHoogteInfo(0.0, ZRekking);
                Plaatsing.HoogteInfo= Hoogte;
            }
            return Plaatsing;
        }
        public override DhGeModelPlaatsing MaakPlaatsing()
        {
            DhGePolylijn Polylijn = new DhGePolylijn(new DhGePunt(0.0, 0.0, 0.0), new DhGePunt(1000.0, 0.0, 0.0));
            return new DhGe2DLijnvormigePlaatsing(this.Code, Polylijn, new DhGeSchaalSet(true));
        }
        /// <summary>
        /// The code comes from the "CadCode" info, falling back to this definition's Code. A copy
        /// of this definition is registered in the container when none exists under that code. The
        /// returned temporary model holds one placement along the given polyline.
        /// </summary>
        public override DhGeElementen PlaatsAlsLijn(DhGeGeometrie Container, DhGePolylijn Polylijn)
        {
            // Eerst de lijnvormige plaatsing genereren:
            string Code = this.GeefInfo("CadCode");
            if (string.IsNullOrEmpty(Code))
            {
                Code = this.Code;
            }
            if (Container.ModelDefinities[Code] == null)
            {
                IDhGeModelDefinitie Model = this.Copy() as IDhGeModelDefinitie;
                Container.ModelDefinities.Add(Model);
            }
            DhGe2DLijnvormigePlaatsing Plaatsing = new DhGe2DLijnvormigePlaatsing(Code, Polylijn, new DhGeSchaalSet(true));
            // Nu een tijdelijke container genereren met dit element
            DhGe2DModel Resultaat=new DhGe2DModel(Info, SnedeVlak.Copy() as DhGeBasisVlakPlat );
            Resultaat.Add(Plaatsing);
            // Evt. tijdelijke definitie opruimen:
            if (string.IsNullOrEmpty(Code))
            {
                Resultaat.Parent = Container.Snedes;
                DhGeElementen Zuiver = Plaatsing.Splits() as DhGe2DModel;
                Resultaat.Clear();
                Resultaat.AddRange(Zuiver);
                Container.ModelDefinities.Remove(Code);
            }
            // En dan er op joeh wegsturen
            return Resultaat;
        }
        /// <summary>
        /// Only indices 0 and 2 of Fixeren are read. The result is null when neither the x nor the
        /// z value exceeds the angle tolerance.
        /// </summary>
        public override DhGeElementen FixeerRichtingen(bool[] Fixeren, DhGePunt FixeerWaarden)
        {
            DhGe2DModel Resultaat = null;
            // Fixing the length places the elements along a straight line of FixeerWaarden.x into
            // a form-fixed definition that was emptied first.
            if (Fixeren[0] && Math.Abs(FixeerWaarden.x) > DhGeRichting.HoekTolerantie)
            {
                DhGe2DLijnvormigePlaatsing TijdelijkeDefPlaatsing = new DhGe2DLijnvormigePlaatsing();
                TijdelijkeDefPlaatsing.SchaalSet = new DhGeSchaalSet(true);
                DhGePunten Punten = new DhGePunten();
                Punten.Add(new DhGePunt());
                Punten.Add(new DhGePunt(FixeerWaarden.x, 0.0, 0.0));
                TijdelijkeDefPlaatsing.Polylijn = new DhGePolylijn(Punten);
                Resultaat = new DhGe2DVormvasteDefinitie(this);
                Resultaat.Clear();
                PlaatsAfhankelijkeElementen(TijdelijkeDefPlaatsing, Resultaat, new DhGeObjectId(System.Guid.Empty), true, null);
            }
            // Height fixing works on the result of the length step when there is one, otherwise on
            // a full copy of this definition.
            if (Fixeren[2] && Math.Abs(FixeerWaarden.z) > DhGeRichting.HoekTolerantie)
            {
                if (Resultaat == null)
                {
                    Resultaat = this.Copy() as DhGe2DModel;
                }
                Resultaat.FixeerVariabeleHoogte(FixeerWaarden.z);
            }
            return Resultaat;
        }
        #region Helpers
        /// <summary>
        /// Van is the lowest start and Tot the highest end over all offset placements. Nested line
        /// definitions found by code in the container are measured recursively and shifted by the
        /// placement's offsets. For example, (-50,50) without a code plus (20,120) whose definition
        /// spans (0,10) gives (-50,50) and (20,130), so Van -50, Tot 130, thickness 180.
        /// </summary>
        public double VoorspelDikte(out double Van, out double Tot)
        {
            Van = 0.0; Tot = 0.0;
            bool EerstePar = false;
            for (int i = 0; i < this.Elementen.Count; i++)
            {
                if (this.Elementen[i] is DhGe2DOffsetPlaatsing)
                {
                    double SubVan, SubTot;
                    DhGe2DOffsetPlaatsing Plaatsing = this.Elementen[i] as DhGe2DOffsetPlaatsing;
                    // An empty code, or a code with no line definition in the container,
                    // contributes only the placement's own offsets.
                    if (Plaatsing.Code == "")
                    {
                        SubVan = 0.0; SubTot = 0.0;
                    }
                    else
                    {
                        DhGe2DLijnvormigeDefinitie LijnDef = this.NaarContainer().ModelDefinities[Plaatsing.Code] as DhGe2DLijnvormigeDefinitie;
                        if (LijnDef == null) { SubVan = 0.0; SubTot = 0.0; }
                        else
                        {
                            LijnDef.VoorspelDikte(out SubVan, out SubTot);
                        }
                    }
                    SubVan += Plaatsing.VanOffset;
                    SubTot += Plaatsing.TotOffset;
                    if (EerstePar)
                    {   // al iets gevonden:
                        if (SubVan < Van)
                        {
                            Van = SubVan;
                        }
                        if (SubTot > Tot)
                        {
                            Tot = SubTot;
                        }
                    }
                    else
                    {   // eerste paar nu gevonden:
                        EerstePar = true;
                        Van = SubVan; Tot = SubTot;
                    }
                }
            }

            // The difference is returned only when HeeftDikte judges the pair to have thickness;
            // otherwise 0, while Van and Tot keep their values.
            if (DhGe2DOffsetPlaatsing.HeeftDikte(Van, Tot)) return (Tot - Van);
            return 0.0;
        }
        #endregion
        #region Implementatie van Bewerk van DhGeModelDefinitie
        /// <summary>
        /// Bewerkt een normaal element zodat het past op de polylijn.
        /// </summary>
        /// <param name="Plaatsing">De plaatsing van het model. Indien de bewerkingen gereed zijn moet deze plaatsing nog worden doorgezet met TransformeerDoorzetten().</param>
        /// <param name="Element">Het te bewerken element. </param>
        private DhGeElementen BewerkVormNormaal(DhGeModelPlaatsing Plaatsing, DhGeElement Element, bool Voor2D)
        {
            DhGeElementen Resultaat = new DhGeElementen();
            DhGe2DLijnvormigePlaatsing LijnPlaatsing = Plaatsing as DhGe2DLijnvormigePlaatsing;
            if (Element is DhGe2DOffsetPlaatsing)
            {
                DhGe2DOffsetPlaatsing Offset = Element as DhGe2DOffsetPlaatsing;
                DhGePolylijn Polylijn=null;
                DhGeOppervlak Oppervlak=null;
                double VanOffset=Offset.VanOffset , TotOffset=Offset.TotOffset;
                // Mirroring negates and swaps the offsets so Van stays the lower side. For
                // example, (10,40) becomes (-40,-10).
                if (LijnPlaatsing.Gespiegeld)
                {
                    VanOffset = -Offset.TotOffset;
                    TotOffset = -Offset.VanOffset;
                }
                // Without thickness, a single offset line at VanOffset is made; an empty offset
                // result leaves Polylijn null, so nothing is produced for this element.
                if (!DhGe2DOffsetPlaatsing.HeeftDikte(VanOffset, TotOffset))
                {
                    Polylijn = LijnPlaatsing.Polylijn.MaakOffset(DhGeRichting.ZAs(), VanOffset);
                    if (Polylijn.Count == 0) Polylijn = null;
                }
                else
                {
                    // Maak een 2D moduldoorsnede:
                    DhGePolylijn BuitenLijn = LijnPlaatsing.Polylijn.MaakOffset(DhGeRichting.ZAs(), VanOffset);
                    if (BuitenLijn.Count == 0) BuitenLijn = null;
                    DhGePolylijn BinnenLijn = LijnPlaatsing.Polylijn.MaakOffset(DhGeRichting.ZAs(), TotOffset);
                    if (BinnenLijn.Count == 0) BinnenLijn = null;
                    DhGePolygoon Polygoon = null;
                    if (BuitenLijn == null)
                    {
                        Polygoon = new DhGePolygoon(BinnenLijn);
                        Polygoon.DraaiOm();
                    }
                    else
                    {
                        if (BinnenLijn == null)
                        {
                            Polygoon = new DhGePolygoon(BuitenLijn);
                        }
                        else
                        {
                            BinnenLijn.DraaiOm();
                            Polygoon = new DhGePolygoon(BuitenLijn);
                            Polygoon.AddLijn(BinnenLijn.GeefStartPunt());
                            Polygoon.Add(BinnenLijn);
                            Polygoon.AddLijn(BuitenLijn.GeefStartPunt());
                        }
                    }
                    // Oppervlak aanmaken voor 2D:
                    Oppervlak = new DhGeOppervlak(Polygoon);
                }

                // An empty code gives a plain 1D or 2D element; a non-empty code gives a nested
                // line or surface placement of that code.
                if (Offset.Code == "")
                {
                    // Dit is een doorstaanzone:
                    if (Polylijn != null)
                    {
                        DhGe1DElement Doorstaan = new DhGe1DElement(Element, Offset.AfbeeldInfo);
                        Doorstaan.Polylijn = Polylijn;
                        if (LijnPlaatsing.Operaties == null)
                        {
                            Resultaat.Add(Doorstaan);
                        }
                        else
                        {
                            Resultaat.AddRange(LijnPlaatsing.Operaties.BewerkLijnvormig(LijnPlaatsing, Doorstaan, VanOffset, TotOffset, Voor2D));
                        }
                    }
                    else if (Oppervlak != null)
                    {
                        DhGe2DElement Doorstaan = new DhGe2DElement(Element, Offset.AfbeeldInfo);
                        Doorstaan.Oppervlak = Oppervlak;
                        if (LijnPlaatsing.Operaties == null)
                        {
                            Resultaat.Add(Doorstaan);
                        }
                        else
                        {
                            Resultaat.AddRange(LijnPlaatsing.Operaties.BewerkLijnvormig(LijnPlaatsing, Doorstaan, VanOffset, TotOffset, Voor2D));
                        }
                    }
                }
                else
                {
                    // Dit is een plaatsing:
                    if (Polylijn != null)
                    {
                        DhGe2DLijnvormigePlaatsing Plaatsing2 = new DhGe2DLijnvormigePlaatsing(Element, Offset.AfbeeldInfo);
                        Plaatsing2.Polylijn = Polylijn;
                        // Only the nested line placement inherits the mirroring; the surface
                        // placement below does not set it.
                        Plaatsing2.Gespiegeld = LijnPlaatsing.Gespiegeld;
                        Plaatsing2.Code = Offset.Code;
                        Plaatsing2.TekstWaardes = Offset.TekstWaardes;
                        if (LijnPlaatsing.Operaties == null)
                        {
                            Resultaat.Add(Plaatsing2);
                        }
                        else
                        {
                            Resultaat.AddRange(LijnPlaatsing.Operaties.BewerkLijnvormig(LijnPlaatsing, Plaatsing2, VanOffset, TotOffset, Voor2D));
                        }
                    }
                    else if (Oppervlak != null)
                    {
                        DhGe2DVlakvormigePlaatsing Plaatsing2 = new DhGe2DVlakvormigePlaatsing(Element, Offset.AfbeeldInfo);
                        Plaatsing2.Oppervlak = Oppervlak;
                        Plaatsing2.Code = Offset.Code;
                        Plaatsing2.TekstWaardes = Offset.TekstWaardes;
                        if (LijnPlaatsing.Operaties == null)
                        {
                            Resultaat.Add(Plaatsing2);
                        }
                        else
                        {
                            Resultaat.AddRange(LijnPlaatsing.Operaties.BewerkLijnvormig(LijnPlaatsing, Plaatsing2, VanOffset, TotOffset, Voor2D));
                        }
                    }
                }
            }
            else
            {   // Alles wat niet een offset is plaatsen op StartPunt en niet draaien want de originele x-richting blijft gehandhaafd:

                // Unlike the repeating path, the passed element itself is transformed and
                // returned, not a copy.
                DhGeTransformatie ToSegment = new DhGeTransformatie();
                ToSegment.Verplaats(LijnPlaatsing.Polylijn.GeefStartPunt());

                Element.Transformeer(ToSegment);

                Resultaat.Add(Element);
            }
            return Resultaat;
        }
        /// <summary>
        /// The step length is the length of the first repetition displacement. Distance along the
        /// polyline starts at the element's origin x. Each step adds a transformed copy at that
        /// distance, and stepping stops when GeefPunt yields null.
        /// </summary>
        private DhGeElementen BewerkVormRepeterend(DhGeModelPlaatsing Plaatsing, DhGeElement Element)
        {
            DhGeElementen Resultaat = new DhGeElementen();
            DhGe2DLijnvormigePlaatsing LijnPlaatsing = Plaatsing as DhGe2DLijnvormigePlaatsing;
            double RepetitieLengte = Element.RepetitieInfo.Verplaatsing1.Lengte();
            double CurrentLengte = Element.GeefOorsprong().x;
            // Eerst de elementen wegverplaatsen:

            DhGeTransformatie ToOrigin = new DhGeTransformatie();
            // Built once from the starting distance, so every copy is shifted back by the same
            // amount before being placed at its own point.
            ToOrigin.Verplaats(new DhGePunt(-CurrentLengte, 0.0, 0.0));

            DhGePunt Punt = LijnPlaatsing.Polylijn.GeefPunt(CurrentLengte);
            DhGeRichting Ref = DhGeRichting.ZAs();
            Ref.Normaliseer();
            while (Punt != null)
            {
                DhGeRichting Dir = LijnPlaatsing.Polylijn.GeefRichting(Punt);
                Dir.Normaliseer();

                // Outer product of Z and the tangent. For a tangent along +X this gives +Y, so the
                // local y side follows the turn of the line; mirroring flips it to the other side.
                DhGeRichting NormalBron = Ref.UitProduct(Dir);

                if (LijnPlaatsing.Gespiegeld)
                {
                    NormalBron = -NormalBron;
                }
                DhGeTransformatie ToSegment = new DhGeTransformatie(Dir, NormalBron, Ref, Punt);
                // If GeefPunt yields null past the end of a 1000 long line, an origin x of 100
                // with step 250 gives copies at 100, 350, 600 and 850.
                DhGeTransformatie TransToSegment = ToOrigin * ToSegment;

                DhGeElement ElementVoorTransport = Element.Copy() as DhGeElement;
                ElementVoorTransport.Transformeer(TransToSegment);

                Resultaat.Add(ElementVoorTransport);

                CurrentLengte += RepetitieLengte;
                Punt = LijnPlaatsing.Polylijn.GeefPunt(CurrentLengte);
            }
            return Resultaat;
        }
        #endregion
    }
}
