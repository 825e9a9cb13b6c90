/*
 * Resolves the joint where two wall parts meet, for both their layered shells and their loss
 * surfaces. LosKnopenOp takes a LosWandWandKnoopRequest and flattens both parts' outer outlines to
 * two-point lines, trimmed to the height of the location segment and oriented against each part's
 * plane normal. It then picks a meeting type from the request, the concrete subclass and whether
 * either part is a Woningscheider or Binnenwand. It pairs each wall layer in AlleWanden with a
 * layer of the other part's package and hands each pair to DhGeKnoopOplosser2punt0 to build and
 * process the meeting. LosVerliesKnopenOp cuts matching loss surfaces of this part at a plane
 * derived from where the two flattened lines cross, while subclasses supply the meeting type and
 * extra distinguishing IDs.
 */
using LorsaLin;
using DhDaken;
using DhGeometrie;
using DhGeometrieBewerkingen;
using DhGeometrie;
using DhObject;
using LantaLio;
using DhStramien;
using GalreLin;
using System;
using System.Collections.Generic;
using Stramien.Geometrie;
using System.Linq;
using Stramien.Geometrie;
using FenteNia;

namespace Stramien.Gevel
{
    /// <summary>
    /// Knooplijn tussen twee wanden
    /// </summary>
    public abstract class DhKnooplijnWand_Wand : DhKnooplijn
    {
        /// <summary>
        /// Meeting type of the subclass; LosKnopenOp uses it only when the instance is one of the
        /// three subclasses it tests by type, and its later Woningscheider or Binnenwand rules can
        /// still replace it.
        /// </summary>
        public abstract DhGeKnoopOplosser2punt0.OntmoetingType OntmoetingType();

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="instantie"></param>
        public DhKnooplijnWand_Wand(DhInstantie instantie) : base(instantie)
        {
            // Voer de eigenschappen van het object een keer door.
            if (base.Analyseer()) Analyseer();

        }

        /// <summary>
        /// Returns a new list on every call holding only KNSO.KnoopWandWand, so subclasses that Add
        /// their own ID to it do not change each other's result.
        /// </summary>
        public override System.Collections.Generic.List<Guid> OnderscheidendeDOIDs()
        {
            return new System.Collections.Generic.List<Guid>() { KNSO.KnoopWandWand};
        }

        public override System.Collections.Generic.List<Guid> ParentTypes() { return WallGuids;}

        private bool Analyseer()
        {
            return true;
        }

        public override void SetPropertiesAndValues()
        {
        }

        protected override void VerwerkKnoopGeometrie(DhGeometrie.DhGeGeometrie doelGeometrie)
        {
        }


        /// <summary>
        /// Fixes the direction of a flattened shell line relative to its outside: when the z of the
        /// cross product of the normalised start direction and buiten is positive, DraaiOm is
        /// applied to pl, and the same instance is returned. Example: start direction (1,0,0) with
        /// buiten (0,1,0) gives z = 1, so DraaiOm runs; buiten (0,-1,0) gives -1 and the line is
        /// left as it is.
        /// </summary>
        DhGeometrie.DhGePolylijn CorrigeerVoorRichtingEnBuiten(DhGeometrie.DhGePolylijn pl, DhGeRichting buiten)
        {
            // Zorg dat de schilpolylijn in de goede richting verloopt
            
            if (((DhGePunt) pl.GeefStartRichting().Genormaliseerd().UitProduct(buiten)).z>0)
            {
                pl.DraaiOm();
            }
            return pl;
        }
        /// <summary>
        /// Werk de dezeschil DhGePolygoon uit om uitsnedes te gebruiken (waar andereschil niet past)
        /// </summary>
        /// <param name="dezeschil"></param>
        /// <param name="andereschil"></param>
        /// <returns></returns>
        public DhGeometrie.DhGePolygoon BeperkPolygoonTotUitsnedeAnderePolygoon(DhGeometrie.DhGePolygoon dezeschil, DhGeometrie.DhGePolygoon andereschil)
        {
            // Only the z range of the other polygon's bounding box is used; the cutting planes are
            // horizontal, so the x and y of their points do not matter.
            DhGeometrie.DhGeBoundingBox bb = ((DhGeometrie.DhGePolylijn)andereschil).BoundingBox;

            // Two horizontal cutting planes 1 unit inside the other polygon's top and bottom; e.g.
            // ZMin 0 and ZMax 3000 place them at z 2999 with normal up and z 1 with normal down.
            DhGeometrie.DhGeBasisVlakPlat vlakHoog = new DhGeometrie.DhGeBasisVlakPlat(DhGeometrie.DhGeRichting.ZAs(),
                new DhGeometrie.DhGePunt(0, 0, bb.ZMax - 1));
            DhGeometrie.DhGeBasisVlakPlat vlakLaag = new DhGeometrie.DhGeBasisVlakPlat(-DhGeometrie.DhGeRichting.ZAs(),
                new DhGeometrie.DhGePunt(0, 0, bb.ZMin + 1));

            var dezeschilDeel = dezeschil.KapAf(vlakHoog);
            // When either cut yields no pieces the polygon is returned uncut; when a cut yields
            // several, only the first piece goes on.
            if (dezeschilDeel.Count != 0)
            {
                var dezeschilDeel2 = dezeschilDeel.FirstOrDefault().KapAf(vlakLaag);

                if (dezeschilDeel2.Count != 0)
                {

                    return dezeschilDeel2.FirstOrDefault();
                }

            }
            return dezeschil;
        }

        /// <summary>
        /// Werk de dezeschil DhGePolygoon uit om uitsnedes te gebruiken (waar andereschil niet past)
        /// </summary>
        /// <param name="dezeschil"></param>
        /// <param name="lokatieItem"></param>
        /// <returns></returns>
        public DhGeometrie.DhGePolygoon BeperkPolygoonTotUitsnedeAnderePolygoon(DhGeometrie.DhGePolygoon dezeschil, DhGeometrie.DhGeSegment lokatieItem)
        {
            // Same trimming as the other overload, but the z range comes from the location
            // segment; e.g. a segment from z 3000 to z 5800 gives planes at 5799 and 3001.
            DhGeometrie.DhGeBoundingBox bb = lokatieItem.BerekenBoundingBox();

            DhGeometrie.DhGeBasisVlakPlat vlakHoog = new DhGeometrie.DhGeBasisVlakPlat(DhGeometrie.DhGeRichting.ZAs(),
                new DhGeometrie.DhGePunt(0, 0, bb.ZMax - 1));
            DhGeometrie.DhGeBasisVlakPlat vlakLaag = new DhGeometrie.DhGeBasisVlakPlat(-DhGeometrie.DhGeRichting.ZAs(),
                new DhGeometrie.DhGePunt(0, 0, bb.ZMin + 1));

            var dezeschilDeel = dezeschil.KapAf(vlakHoog);
            if (dezeschilDeel.Count != 0)
            {
                // The second cut is applied to every piece of the first cut, so several pieces can
                // come back here.
                var dezeschilDeel2 = dezeschilDeel.KapAf(vlakLaag);

                if (dezeschilDeel2.Count == 1)
                {

                    return dezeschilDeel2.FirstOrDefault();
                }
                else if (dezeschilDeel2.Count >= 2)
                {
                    // With several pieces, the one holding a point with exactly the x and y of the
                    // segment's begin point is chosen, compared without tolerance; if none
                    // matches, the uncut polygon is returned.
                    DhGeometrie.DhGePunt beginPunt = new DhGeometrie.DhGePunt(lokatieItem.BeginPunt);
                    // bekijk welke polygoon bij de looplijn hoort, en geef die terug

                    foreach (var item in dezeschilDeel2)
                    {
                        var eindpolygoon = item.PolylijnPunten.Where(x => x.x == beginPunt.x && x.y == beginPunt.y).FirstOrDefault();
                        if (eindpolygoon != null)
                        {
                            return item;
                        }
                    }
                }
            }
            return dezeschil;
        }

        /// <summary>
        /// Los de knoop op tussen de eenzijdige voorkant en achterkant van twee wanden (schil en hoek in 1 object)
        /// </summary>
        /// <param name="aanvraag">De gegevens van beide wanden en alle te bewerken wanden</param>
        public void LosKnopenOp(LosWandWandKnoopRequest aanvraag)
        {
            // Check of er wat te doen is
            if (aanvraag.DitDeel == null) return;

            // The joint is left untouched when there is no own part, no surface on the other part,
            // no walls to process, or when JointType equals "loggia-buitenwand" ignoring case.
            if (aanvraag.AndereDeel?.Oppervlak == null) return;
            if ((aanvraag.AlleWanden == null) || (aanvraag.AlleWanden.Count == 0)) return;
            
            else if (string.Compare(Instantie.GeefEigenschapWaarde<string>(Property.JointType,null,true,true), "loggia-buitenwand", true)==0)
            {
                return;
            }

            // Horizontale (x-as) richting van het pakket
            var dezepakketopbouwtotaal = aanvraag.DitDeel.ZoekPakketOpbouwTotaal();
            // By default only the first package of this part is used; the loop below may switch to
            // another package of this list when a layer code is not found in the first.
            var dezepakketopbouw = dezepakketopbouwtotaal.FirstOrDefault();

            DhGeOppervlak dezeschil = (aanvraag.DitDeel.Oppervlak.Copy() as DhGeOppervlak);
            // Each part's plane normal serves as its outside direction for orienting its line and
            // for GeefLocaties; with another plane type the as-cast yields null and reading
            // Normaal throws.
            DhGeRichting dezezwaarte = (aanvraag.DitDeel.Oppervlak.BasisVlak as DhGeBasisVlakPlat).Normaal; //(0,y,z) vector

            // Globaliseer en projecteer omlaag
            DhGePolylijn dezeschilplijn = ProjecteerOmlaag(
               dezeschil.BasisVlak.TransformeerNaarGlobaal(dezeschil.Buitenkant) as DhGePolygoon,false);

            var testlengte = dezeschilplijn.Lengte();

            // Horizontale (-x-as) richting van het pakket
            var anderepakketopbouw = aanvraag.AndereDeel.ZoekPakketOpbouw();

            // schil erbij zoeken
            DhGeOppervlak andereschil = (aanvraag.AndereDeel.Oppervlak.Copy() as DhGeOppervlak);
            DhGeRichting andererichting = (aanvraag.AndereDeel.Oppervlak.BasisVlak as DhGeBasisVlakPlat).Normaal; //(0,-y,0) vector

            // Globaliseer en projecteer omlaag
            DhGePolylijn andereschilplijn = ProjecteerOmlaag(
                andereschil.BasisVlak.TransformeerNaarGlobaal(andereschil.Buitenkant) as DhGePolygoon,false);

            // Uitsnijden
            DhGePolygoon dezeschilkorter = BeperkPolygoonTotUitsnedeAnderePolygoon(dezeschil.BasisVlak.TransformeerNaarGlobaal(dezeschil.Buitenkant) as DhGePolygoon, aanvraag.LokatieItem);
            DhGePolygoon andereschilkorter = BeperkPolygoonTotUitsnedeAnderePolygoon(andereschil.BasisVlak.TransformeerNaarGlobaal(andereschil.Buitenkant) as DhGePolygoon, aanvraag.LokatieItem);

            DhGePolylijn normdezeschilplijn = ProjecteerOmlaag(dezeschilkorter, false, 0.0);
            andereschilplijn = ProjecteerOmlaag(andereschilkorter, false, 0.0);

            // Zorg dat de schilpolylijn in de goede richting verloopt
            
            normdezeschilplijn = CorrigeerVoorRichtingEnBuiten(normdezeschilplijn, dezezwaarte);
           
            // Snijpunten toevoegen
            System.Collections.Generic.List<DhGePolylijn> pwpLocalDitDeel = dezepakketopbouw.GeefLocaties(normdezeschilplijn, dezezwaarte);

            // The other line is oriented against its own normal before its per-layer lines are
            // made; the loop reads both per-layer lists with package layer indexes.
            andereschilplijn = CorrigeerVoorRichtingEnBuiten(andereschilplijn, andererichting);
            DhGeKnoopOplosser2punt0.SnijPunten(normdezeschilplijn, andereschilplijn, true);

            System.Collections.Generic.List<DhGePolylijn> pwpLocalAndereDeel = anderepakketopbouw.GeefLocaties(andereschilplijn, andererichting);

            // Rules are applied in order, each later one overriding the earlier: Hart by default,
            // HartIlvBuitenschil on a grid polygon, the subclass's own type for the three tested
            // subclasses, then Zijkant_Spouw when only this part is a Binnenwand or when at least
            // one part is a Woningscheider, which is what the second condition reduces to case by
            // case.
            DhGeKnoopOplosser2punt0.OntmoetingType ontmoetingsTiepe = DhGeKnoopOplosser2punt0.OntmoetingType.Hart;
            if (aanvraag.IsOpGridPolygoon)
            {
                ontmoetingsTiepe = DhGeKnoopOplosser2punt0.OntmoetingType.HartIlvBuitenschil;
            }

            // Specifieke gevelknopen worden eigen gericht geregeld
            if (this is DhKnooplijnWand_Wand_Gevel_Buitenhoek) ontmoetingsTiepe = OntmoetingType();
            if (this is DhKnooplijnWand_Wand_Binnenwand_Gevel) ontmoetingsTiepe = OntmoetingType();
            if (this is DhKnooplijnWand_Wand_Binnenwand_WSW) ontmoetingsTiepe = OntmoetingType();

            var typesvanditdeel = aanvraag.DitDeel.Instantie.GeefDeelObjectIds();
            var typesvanandeedeel= aanvraag.AndereDeel.Instantie.GeefDeelObjectIds();
            bool istypeditdeelWSW = typesvanditdeel.Contains(CONST.Woningscheider);
            bool istypeanderdeelWSW = typesvanandeedeel.Contains(CONST.Woningscheider);


            bool istypeditdeelBW = typesvanditdeel.Contains(CONST.Binnenwand);
            bool istypeanderdeelBW = typesvanandeedeel.Contains(CONST.Binnenwand);

            if (istypeditdeelBW && !istypeanderdeelBW)
            {
                ontmoetingsTiepe = DhGeKnoopOplosser2punt0.OntmoetingType.Zijkant_Spouw;
            }

            // De wand die ik bewerk moet normaal (gespiegeld) mee doen aan de spouw-berekening, dat doet ie niet 100% goed
            if (istypeditdeelWSW || (istypeanderdeelWSW && !(istypeditdeelWSW && istypeanderdeelWSW)))
            {
                ontmoetingsTiepe = DhGeKnoopOplosser2punt0.OntmoetingType.Zijkant_Spouw;
            }

            // Set per wall when its code is found only in another package of this part, and handed
            // on as AlternatieveMaterialisatie.
            bool isAlternativeConstructie= false;
            for (int i = 0; i < aanvraag.AlleWanden.Count; i++)
            {
                int index;
                // Reset on each pass because a previous wall may have switched dezepakketopbouw to
                // an alternative package.
                dezepakketopbouw = dezepakketopbouwtotaal.FirstOrDefault();
                isAlternativeConstructie = false;
                var w1 = aanvraag.AlleWanden[i];
                // An Element that is not a DhGe2DVlakvormigePlaatsing gives null from the cast and
                // reading Code throws; a null or empty code skips the wall entirely.
                string code = (w1.Element as DhGe2DVlakvormigePlaatsing).Code;

                // De schillagen van de buitenzijde naar de binnenzijde genummerd van laag 0 tot n.
                // 
                // Schil 1:
                // [----Laag 0------][spouw] [laag 1 ...] [-----laag 2------]
                // [...Buitenschil...][spouw] [Achterschil]
                // 
                // schil 2:
                // [----Laag 0------] [laag 1 ...] [-----laag 2------]
                // in spouw plafond
                // [...Buitenschil...] [Achterschil]

                var dezeSchilDhGePlaatsing_y = (w1.Element as DhGe2DVlakvormigePlaatsing).Punt.y;

                // Bepaal de waarde van index
                if (!string.IsNullOrEmpty(code))
                {
                    index = 0;
                    // With two packages of the same Naam the wall's position in AlleWanden is
                    // taken as the layer index, e.g. the third wall maps to layer 2; walls beyond
                    // the package's layer count are skipped.
                    if (anderepakketopbouw.Naam.Equals(dezepakketopbouw.Naam))
                    {
                        index = i;
                        if (index >= dezepakketopbouw.Count) continue;
                    }
                    else if (!dezepakketopbouw.GeefIndex(code, ref index))
                    {
                        // Lees schillagen uit de archieven
                        var s = dezepakketopbouwtotaal.Where(x => x.GeefIndex(code, ref index)).FirstOrDefault();
                        // Otherwise the code is looked up in this package, then in the other
                        // packages of this part; a code found nowhere skips the wall, and a hit in
                        // another package makes that package current and marks the construction as
                        // alternative.
                        if (s == null) continue;
                        if (!s.GeefIndex(code, ref index)) continue;

                        dezepakketopbouw = s;

                        isAlternativeConstructie = true;
                    }

                    // Schillagen met deze codes bestaan 0 tot 2 keer op een schil (binnen en buitenschil);
                    if (dezepakketopbouw.GeefAantalMetDezeCode(code) > 1)
                    {
                        // A code that occurs more than once, as on an inner and outer leaf, is
                        // resolved with the y of the wall's placement point; when that fails the
                        // wall is skipped.
                        if (!dezepakketopbouw.GeefIndex(dezeSchilDhGePlaatsing_y, ref index))
                        {
                            continue;
                        }
                    }

                    int indexDezeSchil = index;
                    // schil1 is this part's layer; indexDezeSchil starts equal to its index and
                    // may then be moved to the matching layer of the other package.
                    DhSchilLaag schil1 = dezepakketopbouw[index];

                    // in geval van wsw en geen BW werkt kop tegen de schil, alleen de binnenschil wordt meegenomen
                    if (istypeanderdeelWSW && !istypeditdeelBW && schil1.PositieInSchil != DhSchilLaag.ePositieInSchil.eBinnen)
                    {
                        continue;
                    }



                    DhSchilLaag schil2 = null;


                    // Alle schillen moeten de zelfde codering als de basis hebben
                    if (indexDezeSchil >= anderepakketopbouw.Count)
                    {
                        // When the other package has fewer layers than this index, a partner is
                        // chosen by position only against a Woningscheider: an inner layer pairs
                        // with its first inner layer, a cavity or insulation layer with its first
                        // such layer; otherwise the wall is skipped, e.g. index 4 against a
                        // three-layer package.
                        if (schil1.PositieInSchil == DhSchilLaag.ePositieInSchil.eBinnen & istypeanderdeelWSW)
                        {
                            schil2 = anderepakketopbouw.Where(x => x.PositieInSchil == DhSchilLaag.ePositieInSchil.eBinnen).FirstOrDefault();
                        }
                        else if (schil1.PositieInSchil == DhSchilLaag.ePositieInSchil.eSpouwOfIsolatie & istypeanderdeelWSW)
                        {
                            schil2 = anderepakketopbouw.Where(x => x.PositieInSchil == DhSchilLaag.ePositieInSchil.eSpouwOfIsolatie).FirstOrDefault(); 
                        }

                        if (schil2 == null) continue;

                        indexDezeSchil = anderepakketopbouw.IndexOf(schil2);
                    }

                    // Default pairing is the layer at the same index in the other package.
                    if (schil2 == null)
                        schil2 = anderepakketopbouw[indexDezeSchil];

                    // For the two Binnenwand subclasses, an interior-wall part is paired with the
                    // first inner layer of the other package; any other part goes on only for its
                    // inner layer.
                    if (this is DhKnooplijnWand_Wand_Binnenwand_Gevel || this is DhKnooplijnWand_Wand_Binnenwand_WSW)
                    {
                        if (typesvanditdeel.Contains(CONST.Binnenwand))
                        {
                            DhSchilLaag t1 = null;
                            if (this is DhKnooplijnWand_Wand_Binnenwand_WSW)
                            {
                               t1 = anderepakketopbouw.Where(x => x.PositieInSchil == DhSchilLaag.ePositieInSchil.eBinnen).FirstOrDefault();
                            }
                            else
                            {
                                t1 = anderepakketopbouw.Where(x => x.PositieInSchil == DhSchilLaag.ePositieInSchil.eBinnen).FirstOrDefault();

                            }

                   

                            if (t1 != null)
                            {
                                int nieuwindexdezeschil = anderepakketopbouw.IndexOf(t1);
                                if (nieuwindexdezeschil > -1)
                                {
                                    schil2 = t1;
                                    indexDezeSchil = nieuwindexdezeschil;
                                }
                            }
                        } 
                        else if (schil1.PositieInSchil != DhSchilLaag.ePositieInSchil.eBinnen)
                        {
                            continue;
                        }

                    }

                    // A Woningscheider meeting a part that is not one also pairs with the other's
                    // first inner layer; its index comes from GeefIndex on that layer's code and
                    // keeps its previous value when that lookup fails.
                    if (istypeditdeelWSW && !istypeanderdeelWSW)
                    {
                        DhSchilLaag t1 = anderepakketopbouw.Where(x => x.PositieInSchil == DhSchilLaag.ePositieInSchil.eBinnen).FirstOrDefault();
                        if (t1 != null)
                        {
                             schil2 = t1;
                            int foundindex=0;
                            if (anderepakketopbouw.GeefIndex(t1.Code, ref foundindex))
                            {
                                indexDezeSchil = foundindex;
                            }
                        }
                    }
                    
                    // The guard compares the wall's position i, not the layer index, with the
                    // layer count of the current package.
                    if (i <= dezepakketopbouw.Count)
                        {
                        // elpw1 carries the wall being processed with this part's layer data,
                        // elpw2 is built from the paired layer of the other part, and each gets
                        // its own part's normal as BuitenZijde.
                        DhGeometrieBewerkingen.DhGeKnoopOplosser2punt0.ElementMetIndex elpw1 = w1;

                        elpw1.Polylijn = pwpLocalDitDeel[index];
                        elpw1.Code = schil1.Code;
                        elpw1.MateriaalId = schil1.MateriaalId;
                        elpw1.SchilDikte = schil1.Dikte;
                        elpw1.Positie = schil1.Positie;
                        elpw1.WSW = istypeditdeelWSW;
                        elpw1.BinnenWand = istypeditdeelBW;
                        elpw1.Buitenblad = schil1.PositieInSchil == DhSchilLaag.ePositieInSchil.eBuiten;
                        elpw1.Spouwdikte = dezepakketopbouw.LuchtSpouwDikte(true);
                        elpw1.AlternatieveMaterialisatie = isAlternativeConstructie;
                        elpw1.BuitenZijde = dezezwaarte;
                        elpw1.Afwerking = schil1.Afwerking;
                        
                         DhGeometrieBewerkingen.DhGeKnoopOplosser2punt0.ElementMetIndex elpw2 = new DhGeometrieBewerkingen.DhGeKnoopOplosser2punt0.ElementMetIndex(null, 0, null);
                         elpw2.Polylijn = (pwpLocalAndereDeel[indexDezeSchil]); 
                         elpw2.Code = (schil2.Code);
                         elpw2.MateriaalId = (schil2.MateriaalId);
                         elpw2.SchilDikte = (schil2.Dikte);
                         elpw2.Positie = (schil2.Positie);
                         elpw2.WSW = (istypeanderdeelWSW);
                         elpw2.BinnenWand = istypeanderdeelBW;
                         elpw2.Buitenblad = (schil2.PositieInSchil == DhSchilLaag.ePositieInSchil.eBuiten);
                         elpw2.Spouwdikte = anderepakketopbouw.LuchtSpouwDikte(true);
                        elpw2.BuitenZijde = andererichting;
                        elpw2.Afwerking = schil2.Afwerking;
                        // The meeting is built from both layer descriptions, the chosen type and
                        // the total thickness of the current package; a null result leaves this
                        // wall untouched.
                        DhGeKnoopOplosser2punt0.Ontmoeting o
                             = DhGeKnoopOplosser2punt0.MaakSchilOntmoeting(elpw1, elpw2, ontmoetingsTiepe,(dezepakketopbouw.TotaleDikte));

                         if (o != null)
                         {


                            // Processing also needs at least one crossing point of the two layer
                            // lines; the first one becomes the reference point p0.
                            var punten = DhGeKnoopOplosser2punt0.SnijPunten(elpw1, elpw2, true);

                             if (punten.Count > 0)
                            {
                                // The other part's outline is taken again in global coordinates
                                // and shifted so the start of its flattened line sits at the
                                // origin; the highest z among points straight above that start
                                // becomes the first CorrectieHoogte.
                                andereschil = (aanvraag.AndereDeel.Oppervlak.Copy() as DhGeOppervlak);

                                // Therefore we need to itterate the z-values of the polyline, get the one with 0,0
                                DhGePolylijn andereSchilPolyLijnCopy = (DhGePolylijn)andereschil.BasisVlak.TransformeerNaarGlobaal(andereschil.Buitenkant);
                                DhGeTransformatie transformatie1 = new DhGeTransformatie();
                                DhGeTransformatie transformatie2 = new DhGeTransformatie();

                                transformatie1.Verplaats(- andereschilplijn.GeefStartPunt());
                                andereSchilPolyLijnCopy.Transformeer(transformatie1);
                                andereSchilPolyLijnCopy.Transformeer(transformatie2);

                                double zCoordOffset = 0;
                                foreach (var punt in andereSchilPolyLijnCopy.PolylijnPunten)
                                {
                                    if (new DhGePunt(punt.x, punt.y, 0).Equals(new DhGePunt(0, 0, 0)) && punt.z > zCoordOffset)
                                    {
                                        zCoordOffset = punt.z;
                                    }
                                }
                                elpw1.CorrectieHoogte = zCoordOffset;
                                if (isAlternativeConstructie)
                                {
                                    elpw1.CorrectieHoogte = dezepakketopbouw.Oppervlak.BoundingBox.Hoogte;
                                }
                                 DhGePunt p0 = punten.First();
                                 double zMinimum = Math.Min(aanvraag.LokatieItem.BeginPunt.z, aanvraag.LokatieItem.EindPunt.z);
                                 double zMaximum = Math.Max(aanvraag.LokatieItem.BeginPunt.z, aanvraag.LokatieItem.EindPunt.z);


                                 // These assignments come after the earlier ones, so the height
                                 // handed on is the z span of LokatieItem and p0 is raised by the
                                 // segment's lower end; e.g. a segment from z 3000 to z 5800 gives
                                 // p0.z += 3000 and CorrectieHoogte 2800.
                                 p0.z += zMinimum;
                                 elpw1.CorrectieHoogte = zMaximum - zMinimum;

                                // PlaatsingsHoogte is the bottom of the bounding box of this
                                // part's copied surface.
                                elpw1.PlaatsingsHoogte = dezeschil.BoundingBox.ZMin;

                                // Knoopverwerking
                                elpw1.VerwerkAfgeknipteWandTweePuntNul(elpw2, o, p0, dezeschilplijn, aanvraag.Transformation);
                                }
                        }
                    }
                    }
                }
            }





        // Verliesknopen

        /// <summary>
        /// Knip de verliesvlakken van dit deel af ter hoogte van de knoop met het andere deel
        /// </summary>
        /// <param name="geometrie"></param>
        /// <param name="ditDeel">DhConstructieDeel voor het dit deel</param>
        /// <param name="andereDeel">DhConstructieDeel voor het andere deel</param>
        /// <param name="AlleVerliesVlakken">Alle te bewerken verliesvlakken</param>
        public void LosVerliesKnopenOp(
            DhGeGeometrie geometrie,
            DhConstructieDeel ditDeel
          , DhConstructieDeel andereDeel
          , System.Collections.Generic.List<DhGe2DVlakvormigePlaatsing> AlleVerliesVlakken)
        {
            // Check of er wat te doen is
            if (ditDeel == null) return;
            // Nothing is cut when either part is missing or there are no loss surfaces.
            if (andereDeel == null) return;
            if (AlleVerliesVlakken == null || AlleVerliesVlakken.Count == 0) return;

            DhGeOppervlak dezeschil = (ditDeel.Oppervlak.Copy() as DhGeOppervlak);
            DhGePolylijn dezeschilplijn = ProjecteerOmlaag(
               dezeschil.BasisVlak.TransformeerNaarGlobaal(dezeschil.Buitenkant) as DhGePolygoon, false);

            // This part's flat line is moved so it starts at the origin and then rotated about Z
            // by the angle Hoek reports between its start direction and the X axis; the other line
            // gets the same two transforms so both lie in one frame.
            DhGeTransformatie naarnul = new DhGeometrie.DhGeTransformatie();
            DhGeTransformatie naarx = new DhGeometrie.DhGeTransformatie();
            naarnul.Verplaats(-dezeschilplijn.GeefStartPunt());

            dezeschilplijn.Transformeer(naarnul);
            DhGeRichting andererichting = dezeschilplijn.GeefStartRichting();
            andererichting.Normaliseer();

            naarx.RoteerZ(andererichting.Hoek(DhGeRichting.XAs()));
            dezeschilplijn.Transformeer(naarx);

            DhGeOppervlak andereschil = (andereDeel.Oppervlak.Copy() as DhGeOppervlak);
            DhGePolylijn andereschilplijn = ProjecteerOmlaag(
                andereschil.BasisVlak.TransformeerNaarGlobaal(andereschil.Buitenkant) as DhGePolygoon, false);
            andereschilplijn.Transformeer(naarnul);
            andereschilplijn.Transformeer(naarx);
            // First() throws InvalidOperationException when the two lines have no crossing point.
            var snijpunt = DhGeKnoopOplosser2punt0.SnijPunten(dezeschilplijn, andereschilplijn, true).First();
            DhGePunt punt_de_cent = new DhGeometrie.DhGePunt();
            // GeefBinnenPunt fills punt_de_cent from the crossing point and both lines; the
            // cutting plane passes through it with normal -X.
            DhGeKnoopOplosser2punt0.ElementMetIndex.GeefBinnenPunt(dezeschilplijn, andereschilplijn, snijpunt, 240, 240, ref punt_de_cent);


            DhGeBasisVlakPlat knipvlak = new DhGeBasisVlakPlat(-DhGeRichting.XAs(), punt_de_cent);

            // Collects the ObjectVerwijzing of every shell filling of this part; only loss
            // surfaces whose "verlies_oppervlak" text equals one of these are cut.
            List<string> rotaties = new List<string>();
            foreach (DhConstructieDeelSchilVulling item in ditDeel.SchilVullingen)
            {
                rotaties.Add(item.ObjectVerwijzing);
            }

            for (int i = 0; i < AlleVerliesVlakken.Count; i++)
            {
                DhGe2DVlakvormigePlaatsing item = AlleVerliesVlakken[i];
                string verlies_oppervlak = item.GeefTekstWaarde("verlies_oppervlak");

                if (rotaties.Contains(verlies_oppervlak))
                {

                    // When the cut yields pieces, the first is closed and replaces the surface
                    // outline, and the surface is shifted along x by punt_de_cent.x minus
                    // snijpunt.x, e.g. 1150 and 1000 give 150; with no pieces the surface stays as
                    // it was.
                    var stukken = ((item.Oppervlak.Buitenkant.Copy() as DhGePolylijn).KapAf(knipvlak));

                    if (stukken.Count != 0)
                    {
                        var eersteStuk = stukken.First();
                        eersteStuk.Sluit();

                        item.Oppervlak.Buitenkant = new DhGePolygoon(eersteStuk);

                        item.Transformeer(new DhGeTransformatie(new DhGePunt(punt_de_cent.x - snijpunt.x, 0, 0)));
                    }



                }






            }
        }

        /// <summary>
        /// Projecteer omlaag
        /// </summary>
        /// <param name="schil"></param>
        /// <returns></returns>
        private DhGePolylijn ProjecteerOmlaag(DhGeOppervlak schil)
        {
            // Returns null for a null surface, otherwise flattens its outline with the polygon
            // overload.
            if (schil == null) return null;

            DhGePolygoon schilcopy = (schil.Buitenkant.Copy()) as DhGePolygoon;
            DhGePolylijn result = ProjecteerOmlaag(schilcopy, false, 0);

            return result;
        }

        /// <summary>
        /// Projecteer omlaag
        /// Zoekt de twee meest uiterste punten, aangenomen dat al het andere niet van tel is
        /// Use Case: Uit gepolygoniseerde polyline wanden, een schil polylijn maken met de juiste richting
        /// </summary>
        /// <param name="schil"></param>
        /// <returns></returns>
        private DhGePolylijn ProjecteerOmlaag(DhGePolygoon schil, bool checkZ = false, double zCoord = 0.0)
        {
            if (schil == null) return null;
            DhGePolygoon schilcopy = (schil.Copy()) as DhGePolygoon;

            DhGePunten pnts = new DhGePunten();

            // pnts starts empty, so the outline points are gathered here: each gets z 0 and is
            // added only when pnts does not already contain it.
            if (pnts.Count() < 2)
            {
                pnts = new DhGePunten();
                foreach (DhGePunt punt in schilcopy.PolylijnPunten)
                {
                    punt.z = 0;
                    if (!pnts.Contains(punt))
                    {
                        pnts.Add(punt);
                    }
                }
            }


            DhGePolylijn schilPolylijnNAVerdiepingskozijnEnLooplijn = new DhGePolylijn(pnts);
            // After SorteerPunten orders the copied points, only the first and last are kept as a
            // two-point polyline; an outline without points gives an empty polyline.
            if (schilPolylijnNAVerdiepingskozijnEnLooplijn.Count > 0)
            {
                pnts = (schilPolylijnNAVerdiepingskozijnEnLooplijn.PolylijnPunten.Copy() as DhGePunten);
                schilPolylijnNAVerdiepingskozijnEnLooplijn.SorteerPunten(pnts);

                // vanwege zorgen over snijdingen
                // de constructor sluit zichzelf niet
                schilPolylijnNAVerdiepingskozijnEnLooplijn = new DhGePolylijn(pnts.First(), pnts.Last());



                return schilPolylijnNAVerdiepingskozijnEnLooplijn;
            }
            return schilPolylijnNAVerdiepingskozijnEnLooplijn;
        }
    }

        /// <summary>
        /// Input for LosKnopenOp; Transformation starts as a new DhGeTransformatie and is passed on
        /// to VerwerkAfgeknipteWandTweePuntNul as it stands when the joint is solved.
        /// </summary>
        public class LosWandWandKnoopRequest
        {
            public LosWandWandKnoopRequest(DhGeGeometrie geometrie,
                DhConstructieDeel ditDeel
              , DhConstructieDeel andereDeel
              , System.Collections.Generic.List<DhGeometrieBewerkingen.DhGeKnoopOplosser2punt0.ElementMetIndex> alleWanden
              , DhGeSegment lokatieItem
              , bool isOpGridPolygoon = false)
            {
                Geometrie = geometrie;
                DitDeel = ditDeel;
                AndereDeel = andereDeel;
                AlleWanden = alleWanden;
                LokatieItem = lokatieItem;
                // The isOpGridPolygoon argument is stored in the property.
                IsOpGridPolygoon = isOpGridPolygoon;
                Transformation = new DhGeTransformatie();
            }

            public DhGeGeometrie Geometrie { get; set; }
            public DhConstructieDeel DitDeel { get; set; }
            public DhConstructieDeel AndereDeel { get; set; }
            /// <summary>
            /// LosKnopenOp does nothing when this list is null or empty.
            /// </summary>
            public System.Collections.Generic.List<DhGeometrieBewerkingen.DhGeKnoopOplosser2punt0.ElementMetIndex> AlleWanden { get; set; }
            /// <summary>
            /// LokatieItem gives the height range for trimming and for CorrectieHoogte, and its
            /// begin point chooses among several trimmed pieces.
            /// </summary>
            public DhGeSegment LokatieItem { get; set; }
            public bool IsOpGridPolygoon { get ; set ; }
        public DhGeTransformatie Transformation { get; set; }
    }
}
