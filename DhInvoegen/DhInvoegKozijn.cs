/*
 * Checks that a frame instance has usable geometry with a hole definition, then keeps the hole
 * outline and collects its insertion-point placements. ZetKozijn is the entry point. It runs
 * IsKozijn, which sets mGatPolygoon, and only on success stores the instance and calls
 * BepaalInvoegPunten. That order matters because BepaalInvoegPunten's last fallback reads the
 * bounding box of mGatPolygoon. Insertion points are looked for first in the 3D model, then in the
 * 2.5D model, and last in the section views, whose placements are copied and moved into global
 * coordinates. Merk reads a string property from the stored instance.
 */
using CYMELIA;
using LorsaLin;
using DhGeometrie;
using TelroRix;
using DhObject;
using System;
using System.Collections.Generic;
using System.Linq;

namespace DhInvoegen
{
    public class DhInvoegKozijn
    {
        /// <summary>
        /// The instance accepted by the last successful ZetKozijn; null until then, and kept
        /// unchanged when a later check fails.
        /// </summary>
        private DhInstantie mKozijnInstantie;
        /// <summary>
        /// The outer boundary of the first hole placement, or a rectangle built from that
        /// placement's bounding box; written by IsKozijn.
        /// </summary>
        private DhGePolygoon mGatPolygoon;
        /// <summary>
        /// Placements whose code matches DhInvoegPunten.WildCardCode; null until BepaalInvoegPunten
        /// has run.
        /// </summary>
        private List<DhGeModelPlaatsing> mInvoegPuntPlaatsingen;

        /// <summary>
        /// De constructor
        /// </summary>
        public DhInvoegKozijn()
        {
            mKozijnInstantie = null;
            mGatPolygoon = null;
            mInvoegPuntPlaatsingen = null;
        }

        public DhInstantie Instantie
        {
            get { return mKozijnInstantie; }
        }

        public DhGePolygoon GatPolygoon
        {
            get { return mGatPolygoon; }
        }

        public List<DhGeModelPlaatsing> InvoegPuntPlaatsingen
        {
            get { return mInvoegPuntPlaatsingen; }
        }

        public string Merk
        {
            get
            {
                // Returns an empty string when there is no instance, when the item under the fixed
                // Guid key is missing or not a DhItemEigenschap, or when its value is not a
                // string.
                if (mKozijnInstantie == null)
                    return "";

                DhItemEigenschap eig = mKozijnInstantie.Items[new Guid("aa3b65cb-7e62-4de4-bb33-6987b83a3faf")] as DhItemEigenschap;
                if (null == eig)
                    return "";

                string merk = eig.Waarde as string;
                if (null == merk)
                    return "";
                return merk;
            }
        }

        /// <summary>
        /// The result of IsKozijn is passed back as is, so a failure reaches the caller with its
        /// message and leaves the stored instance and insertion points as they were.
        /// </summary>
        public DhResultaat ZetKozijn(DhInstantie Kozijn)
        {
            using (new DhKozijnModuleContextCYLEBEX3D()) // Dit voorkomt dat we uitgemeten kozijnen krijgen
            {
                DhResultaat resultaat;
                resultaat = IsKozijn(Kozijn);
                if(resultaat.Resultaat)
                {
                    mKozijnInstantie = Kozijn;
                    // Must come after IsKozijn, because the section-view fallback uses
                    // mGatPolygoon.BoundingBox.
                    BepaalInvoegPunten();
                }
                return resultaat;
            }
        }

        /// <summary>
        /// Geeft de geometrie van het kozijn.
        /// </summary>
        /// <returns>De kozijngeometrie</returns>
        public DhGeGeometrie GeefGeometrieContainer()
        {
            // An empty DhGeGeometrie stands in when no frame has been set.
            if (mKozijnInstantie == null)
                return new DhGeGeometrie();
            else
                return DataExtractor.BepaalGeometrie(mKozijnInstantie);
        }

        /// <summary>
        /// Runs its checks in order and returns a DhResultaat with a message for the first one that
        /// fails; the parameterless DhResultaat ends the method once the hole outline is stored.
        /// </summary>
        private DhResultaat IsKozijn(DhInstantie Kozijn)
        {
            DhGeGeometrie geo = null;
            // The 0.05 tolerance is scoped by the using block to the geometry extraction only.
            using (new DhGePuntTolerantieOverride(0.05)) //sommige kozijnen zijn nogal haaks
            {
                // Instances whose sub-object ids contain this fixed Guid are extracted inside a 2D
                // plan module context instead.
                if (Kozijn.GeefDeelObjectIds().Contains(new Guid("22b581fa-e454-4063-af68-0c9c6eda943e")))
                {
                    using (new DhKozijnModuleContextCYLEBEX2DPlan()) 
                    {
                        geo = DataExtractor.BepaalGeometrie(Kozijn);
                    }
                }
                else
                {
                    geo = DataExtractor.BepaalGeometrie(Kozijn);
                }
            }
            if (null == geo)
                return new DhResultaat("Dit kozijn heeft geen geometrie en kan dus niet ingevoegd worden");

            // The 3D model is preferred; the 2.5D model is used only when the 3D model has no
            // elements.
            DhGeElementen elementen = geo.Model3D;
            if (elementen.Count == 0)
                elementen = geo.Model2D5;
            if (elementen.Count == 0)
                return new DhResultaat("Dit kozijn heeft geen 3D-informatie en kan dus niet ingevoegd worden");
            // een 3d-kozijn wat naar dat andere model wijst...
            if (elementen.Count == 1 && elementen[0] is DhGeModelPlaatsing && (elementen[0] as DhGeModelPlaatsing).Code != DhGeCadCode.GatDefinitieCode)
            {
                // A single placement that is not the hole points to a model definition, which is
                // followed instead. The as cast gives null when the definition is missing or of
                // another type, and that case ends the checks.
                elementen = geo.ModelDefinities[(elementen[0] as DhGeModelPlaatsing).Code] as DhGeElementen;
                // KozCalVerLVT-L1B1400/1500--l46b6962
                if (elementen != null && elementen.Count == 2 && elementen[0] is DhGeModelPlaatsing && (elementen[0] as DhGeModelPlaatsing).Code != DhGeCadCode.GatDefinitieCode)
                {
                    // A second level is followed for definitions of exactly two elements whose
                    // first element is a non-hole placement.
                    elementen = geo.ModelDefinities[(elementen[0] as DhGeModelPlaatsing).Code] as DhGeElementen;
                }
                if (null == elementen)
                    return new DhResultaat("Dit kozijn heeft een ontbrekende modeldefinitie en kan dus niet ingevoegd worden");
            }

            // Only the first hole placement found is used.
            List<DhGeModelPlaatsing> gatPlaatsingen = elementen.GeefModelPlaatsingenMetCode(DhGeCadCode.GatDefinitieCode);
            if (gatPlaatsingen.Count == 0)
                return new DhResultaat("Dit kozijn maakt geen gat en kan dus niet ingevoegd worden");

            DhGe2DVlakvormigePlaatsing gatParametrisch = gatPlaatsingen[0] as DhGe2DVlakvormigePlaatsing;
            mGatPolygoon = gatParametrisch.GlobaalOppervlak.Buitenkant;
            // rechthoekig en draaien van aanzetblok is puntensymetrisch
            if(mGatPolygoon.Count == 4
                && mGatPolygoon.PolylijnPunten.Count == 5
                && mGatPolygoon[0].GeefStartRichting().Equals(-1.0*mGatPolygoon[2].GeefStartRichting())
                && mGatPolygoon[1].GeefStartRichting().Equals(-1.0 * mGatPolygoon[3].GeefStartRichting())
                && mGatPolygoon[0].GeefStartRichting().IsLoodrecht(mGatPolygoon[1].GeefStartRichting())
                && mGatPolygoon[2].GeefStartRichting().IsLoodrecht(mGatPolygoon[3].GeefStartRichting()))
            {
                // bounding box maken en in mGatPolygoon stoppen
                DhGePunten boundingBoxelen = new DhGePunten();
                // The test above accepts a closed outline of four segments (five polyline points,
                // first repeated) whose opposite edges are antiparallel and whose neighbours are
                // perpendicular. Such an outline is replaced by a rectangle taken from the
                // bounding box of the elements that the hole placement places.
                DhGe3DModel infoModel = new DhGe3DModel();

                gatParametrisch.PlaatsAfhankelijkeElementen(infoModel);

                DhGeBoundingBox infoBox = infoModel.BoundingBox;
                // The outline is kept when the box has no extent above the point tolerance in any
                // one of the three directions.
                if (infoBox.Hoogte > DhGePunt.PuntTolerantie && infoBox.Lengte> DhGePunt.PuntTolerantie && infoBox.Diepte> DhGePunt.PuntTolerantie)
                {
                    // A box lower than it is deep lies flat, so the rectangle is taken from its
                    // bottom face. For example, Hoogte 0.1 and Diepte 1.2 give the four bottom
                    // corners from front to back instead of the front face.
                    if (infoBox.Hoogte < infoBox.Diepte)
                    {
                        // even wisselen
                        boundingBoxelen.Add(infoBox.LinksOnderVoor);
                        boundingBoxelen.Add(infoBox.LinksOnderAchter);
                        boundingBoxelen.Add(infoBox.RechtsOnderAchter);
                        boundingBoxelen.Add(infoBox.RechtsOnderVoor);
                    }
                    else
                    {
                        boundingBoxelen.Add(infoBox.LinksOnderVoor);
                        boundingBoxelen.Add(infoBox.LinksBovenVoor);
                        boundingBoxelen.Add(infoBox.RechtsBovenVoor);
                        boundingBoxelen.Add(infoBox.RechtsOnderVoor);
                    }
                    mGatPolygoon = new DhGePolygoon(boundingBoxelen);
                    // Closes the four-corner polygon so it matches the closed form of the outline
                    // it replaces.
                    mGatPolygoon.Sluit();
                }
            }
            return new DhResultaat(); ;
        }

        /// <summary>
        /// Fills mInvoegPuntPlaatsingen from the first source that yields any: the 3D model (or the
        /// definition it points to), the 2.5D model, and last the section views.
        /// </summary>
        private void BepaalInvoegPunten()
        {
            // Geometry is extracted again here without the tolerance override or plan context that
            // IsKozijn may use.
            DhGeGeometrie geo = DataExtractor.BepaalGeometrie(mKozijnInstantie);
            DhGeElementen elementen = geo.Model3D;

            // een 3d-kozijn wat naar dat andere model wijst...
            if (elementen.Count == 1 && elementen[0] is DhGeModelPlaatsing && (elementen[0] as DhGeModelPlaatsing).Code != DhGeCadCode.GatDefinitieCode)
            {
                elementen = geo.ModelDefinities[(elementen[0] as DhGeModelPlaatsing).Code] as DhGeElementen;
            }
            mInvoegPuntPlaatsingen = elementen.GeefModelPlaatsingenMetWildcard(DhInvoegPunten.WildCardCode);
            if (mInvoegPuntPlaatsingen.Count == 0)
            {
                // When the 3D search found nothing, the first element, if it is a placement, is
                // followed one more level into its own definition.
                DhGeModelPlaatsing plaatsing = elementen.Count > 0 ? elementen[0] as DhGeModelPlaatsing : null;
                if (plaatsing != null)
                {
                    elementen = geo.ModelDefinities[plaatsing.Code] as DhGeElementen;
                    if (elementen != null)
                    {
                        mInvoegPuntPlaatsingen = elementen.GeefModelPlaatsingenMetWildcard(DhInvoegPunten.WildCardCode);
                    }
                }
            }
            if (mInvoegPuntPlaatsingen.Count > 0)
                return;

            // Plotdefinities zoeken
            elementen = geo.Model2D5;

            // een 3d-kozijn wat naar dat andere model wijst...
            if (elementen.Count == 1 && elementen[0] is DhGeModelPlaatsing && (elementen[0] as DhGeModelPlaatsing).Code != DhGeCadCode.GatDefinitieCode)
            {
                elementen = geo.ModelDefinities[(elementen[0] as DhGeModelPlaatsing).Code] as DhGeElementen;
            }
            // The 2.5D model gets the same one-level indirection as the 3D model, but without the
            // deeper retry.
            mInvoegPuntPlaatsingen = elementen.GeefModelPlaatsingenMetWildcard(DhInvoegPunten.WildCardCode);

            if (mInvoegPuntPlaatsingen.Count > 0)
                return;

            // We hebben nog steeds geen InvoegPunten gevonden. We maken de InvoegPunten dan zo om het kozijn. 
            // We zoeken daarvoor de oude definities bij langs. Deze waren niet altijd mooi groot genoeg, waardoor
            // parametrisch invoegen niet helemaal werkte. 
            mInvoegPuntPlaatsingen = new List<DhGeModelPlaatsing>();
            // Bounding box of the hole outline set by IsKozijn, used to shift section placements
            // along each section's normal.
            DhGeBoundingBox box = mGatPolygoon.BoundingBox;
            foreach (DhGe2DModel snede in geo.Snedes)
            {
                elementen = snede;

                // The section's coordinate system is rebuilt from its name, and its to-global
                // transform is applied to every placement copied from it.
                DhGeBasisVlakPlat snedeCs = DhGe2DModel.SnedeNaarBasisVlak(DhGe2DModel.StringNaarSnede(snede.SnedeNaam));
                DhGeTransformatie transformSnedeNaarGlobaal = snedeCs.NaarGlobaal;

                if (elementen.Count == 1 && elementen[0] is DhGeModelPlaatsing && (elementen[0] as DhGeModelPlaatsing).Code != DhGeCadCode.GatDefinitieCode)
                {
                    elementen = geo.ModelDefinities[(elementen[0] as DhGeModelPlaatsing).Code] as DhGeElementen;
                }

                foreach (DhGeModelPlaatsing plaatsing in elementen.GeefModelPlaatsingenMetWildcard(DhInvoegPunten.WildCardCode))
                {
                    DhGeModelPlaatsing plaatsingKopie = plaatsing.Copy() as DhGeModelPlaatsing;
                    // For a PlaatsingKozijn point, looks for a text element at the same origin
                    // whose text is a valid frame-style insertion code. The first match is stored
                    // on the copy as KozijnStijlInvoegType.
                    if (DhInvoegPunten.VanCodeNaarType(plaatsingKopie.Code) == InvoegPuntType.PlaatsingKozijn)
                    {
                        int index = 0;
                        // The loop stops after the first matching text element; placements with no
                        // matching text keep no style value.
                        for(bool result = false;(index<elementen.Count) &&!result; index++)
                        {
                            DhGeTekstElement tekstEl = elementen[index] as DhGeTekstElement;
                            if (tekstEl != null && plaatsingKopie.Punt.Equals(tekstEl.GeefOorsprong()))
                            {
                                if (DhKozijnProfielKaderPlaatsing.VanCodeNaarInvoegType(tekstEl.Tekst) != null)
                                {
                                    plaatsingKopie.ZetTekstWaarde("KozijnStijlInvoegType", tekstEl.Tekst);
                                    result = true;
                                }
                            }
                        }
                    }

                    DhGeTransformatie transform = new DhGeTransformatie(transformSnedeNaarGlobaal);
                    // Shifts by half the projection of the box's far upper-right corner onto the
                    // section normal. For example, with normal (0,0,1) and a corner z of 300, the
                    // shift is 150 along that normal.
                    DhGePunt verplaatsing =  snedeCs.Normaal.InProduct(box.RechtsBovenAchter)/2 * snedeCs.Normaal;
                    transform.Verplaats(verplaatsing);

                    // The copy is transformed, so the placement inside the extracted section is
                    // left as it was.
                    plaatsingKopie.Transformeer(transform);

                    mInvoegPuntPlaatsingen.Add(plaatsingKopie);
                }
            }
        }
    }
}
