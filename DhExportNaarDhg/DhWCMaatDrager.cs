/*
 * Turns WC dimension-carrier family instances into DhGeMaatDrager objects and adds them to a
 * DhGeElementen collection. VerwerkMaatDragers is the entry point. It keeps the instances whose
 * family is one of three WC dimension families and converts each one, taking the kind from the
 * family, the destination from the type's Bemaat text and the geometry from the instance location.
 * It then groups the results by destination, kind and scale set. A group with several members has
 * its polylines joined and yields one carrier per resulting polyline, while a single member is
 * added as is; failed conversions are dropped without notice.
 */
using Autodesk.Revit.DB;
using DhGeometrie;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB.Structure;
using ZenneZo;
using ImportDh.Data;

namespace DhExportNaarDhg
{
    public class DhWCMaatDrager
    {
        /// <summary>
        /// The steps must run in this order (filter, convert, build keys, join per key), because
        /// keys are taken only from carriers that converted successfully; the method returns true
        /// whenever it completes.
        /// </summary>
        public static bool VerwerkMaatDragers(Document Doc, DhGeGeometrie Geom, ICollection<Element> Elements, DhGeElementen DhElementen)
        {
            List<Element> MaatDragerElementen = new List<Element>();

            //Filter
            foreach (Element elem in Elements)
            {
                if (IsWCMaatDrager(elem))
                {
                    MaatDragerElementen.Add(elem);
                }
            }

            //Maatdragers initialiseren met echte maatdragerwaardes
            List<DhGeMaatDrager> MaatDragers = new List<DhGeMaatDrager>();
            foreach (Element elem in MaatDragerElementen)
            {
                // The cast cannot give null here because IsWCMaatDrager passes only FamilyInstance
                // objects; a null result means the conversion threw, and the element is skipped.
                DhGeMaatDrager maatDrager = WCMaatDragerNaarDhg(Doc, Geom, elem as FamilyInstance);

                if (maatDrager != null)
                {
                    MaatDragers.Add(maatDrager);
                }
            }

            //De vergelijke waardes uniek maken
            List<DhGeMaatDrager> UnieieWaardes = new List<DhGeMaatDrager>();
            // Builds the list of distinct keys, each a polyline-free copy with only Bestemming,
            // Soort and SchaalSet; a key is added only when no earlier key compares equal. For
            // example, three Onder hoofdmaat carriers and one Links binnenmaat carrier with equal
            // scale sets give two keys.
            foreach (DhGeMaatDrager Maatdrager in MaatDragers)
            {
                DhGeMaatDrager VergelijkMaatdrager = GeefVergelijkWaarde(Maatdrager);

                bool Opgenomen = false;

                foreach (DhGeMaatDrager UniekeWaarde in UnieieWaardes)
                {
                    if (Vergelijk(UniekeWaarde, VergelijkMaatdrager))
                    {
                        Opgenomen = true;
                    }
                }

                if (!Opgenomen)
                {
                    UnieieWaardes.Add(VergelijkMaatdrager);
                }
            }

            //Plakken gelijkSoortige MaatDragers en toevoegen aan DH elementen
            foreach (DhGeMaatDrager maatDrager in UnieieWaardes)
            {
                //De maatdrager alleen plakken met de maatdragers met gelijke informatie
                List<DhGeMaatDrager> AlleBijbehorendeBevestigingen = MaatDragers.Where(gevelmaatdrager => Vergelijk(gevelmaatdrager, maatDrager)).ToList();

                //Plakken en toevoegen aan DhElementen
                if (AlleBijbehorendeBevestigingen.Count > 1)
                {
                    // When two or more carriers share a key, only their polylines are gathered,
                    // and their own objects are never added to DhElementen.
                    List<DhGePolylijn> TelePolylijnen = AlleBijbehorendeBevestigingen.Select(maatdrager => maatdrager.Polylijn).ToList();

                    DhGePolylijnen TePlakkenPolylijnen = new DhGePolylijnen();
                    TePlakkenPolylijnen.AddRange(TelePolylijnen);
                    // PlakAanElkaar joins the polylines inside the collection, so it may hold
                    // fewer polylines afterwards than the number of carriers that went in.
                    TePlakkenPolylijnen.PlakAanElkaar();

                    foreach (DhGePolylijn TePolylijn in TePlakkenPolylijnen)
                    {
                        // Each joined polyline becomes a fresh carrier with the group's
                        // destination and kind and a new DhGeSchaalSet(true), not the scale set
                        // the group was keyed on.
                        DhGeMaatDrager TeMaatDrager = new DhGeMaatDrager(TePolylijn, maatDrager.Bestemming, maatDrager.Soort, new DhGeSchaalSet(true));
                        DhElementen.Add(TeMaatDrager);
                    }
                }
                else
                {
                    // Every key was built from at least one carrier, so the group is never empty
                    // and index 0 exists; the lone carrier keeps its own polyline and gets the
                    // same fresh scale set as joined ones.
                    AlleBijbehorendeBevestigingen[0].SchaalSet = new DhGeSchaalSet(true);
                    DhElementen.Add(AlleBijbehorendeBevestigingen[0]);
                }
            }

            return true;
        }

        /// <summary>
        /// Maps the type's Bemaat text to a destination, ignoring case: boven gives Onder, links
        /// gives Rechts, rechts gives Links, onder gives Midden and inwendig gives Inwendig. Any
        /// other text, an empty or missing value, or an element that is not a FamilyInstance keeps
        /// the default Midden.
        /// </summary>
        public static DhGeMaatDragerBestemming GeefMaatdragerBestemming(Document Doc, Element MaatDragerElement)
        {
            DhGeMaatDragerBestemming Bestemming = DhGeMaatDragerBestemming.Midden;

            FamilyInstance FamInst = MaatDragerElement as FamilyInstance;

            if (FamInst != null)
            {
                string SoortBemating = GeefBematingSoort(Doc, FamInst);

                if (IsWCBestemmingBematingBoven(SoortBemating))
                {
                    Bestemming = DhGeMaatDragerBestemming.Onder;
                }
                else if (IsWCBestemmingBematingLinks(SoortBemating))
                {
                    Bestemming = DhGeMaatDragerBestemming.Rechts;
                }
                else if (IsWCBestemmingBematingRechts(SoortBemating))
                {
                    Bestemming = DhGeMaatDragerBestemming.Links;
                }
                else if (IsWCBestemmingBematingOnder(SoortBemating))
                {
                    Bestemming = DhGeMaatDragerBestemming.Midden;
                }
                else if (IsWCBestemmingBematingInwendig(SoortBemating))
                {
                    Bestemming = DhGeMaatDragerBestemming.Inwendig;
                }
            }

            return Bestemming;
        }

        /// <summary>
        /// Picks the kind from the family name, testing hoofdmaat, then binnenmaat, then snedemaat;
        /// an element that matches none, or is not a FamilyInstance, gets the default
        /// SnedemaatTrace.
        /// </summary>
        public static DhGeMaatDragerSoort GeefMaatdragerSoort(Element MaatDragerElement)
        {
            DhGeMaatDragerSoort Soort = DhGeMaatDragerSoort.SnedemaatTrace;

            FamilyInstance FamInst = MaatDragerElement as FamilyInstance;

            if (FamInst != null)
            {
                if (IsWCMaatDragerHoofdMaat(FamInst))
                {
                    Soort = DhGeMaatDragerSoort.HoofdmaatTrace;
                }
                else if (IsWCMaatDragerBinnenMaat(FamInst))
                {
                    Soort = DhGeMaatDragerSoort.BinnenmaatTrace;
                }
                else if (IsWCMaatDragerSnedeMaat(FamInst))
                {
                    Soort = DhGeMaatDragerSoort.SnedemaatTrace;
                }
            }

            return Soort;
        }

        //------Filters-------------------------
        public static bool IsWCMaatDrager(Element element)
        {
            // Accepts only FamilyInstance objects whose lowercased family name is exactly one of
            // the three WC dimension family names.
            return IsWCMaatDragerHoofdMaat(element) || IsWCMaatDragerBinnenMaat(element) || IsWCMaatDragerSnedeMaat(element);
        }

        //------Maatdragers-------------------------
        private static bool IsWCMaatDragerHoofdMaat(Element element)
        {
            FamilyInstance FamInst = element as FamilyInstance;

            if (FamInst != null)
            {
                // ToLower makes the test ignore case, so WCHoofdmaat and wchoofdmaat both match;
                // Symbol and Family are checked for null before Name is read.
                if (FamInst.Symbol != null && FamInst.Symbol.Family != null && FamInst.Symbol.Family.Name.ToLower() == "wchoofdmaat")
                {
                    return true;
                }
            }

            return false;
        }

        private static bool IsWCMaatDragerBinnenMaat(Element element)
        {
            FamilyInstance FamInst = element as FamilyInstance;

            if (FamInst != null)
            {
                if (FamInst.Symbol != null && FamInst.Symbol.Family != null && FamInst.Symbol.Family.Name.ToLower() == "wcbinnenmaat")
                {
                    return true;
                }
            }

            return false;
        }

        private static bool IsWCMaatDragerSnedeMaat(Element element)
        {

            FamilyInstance FamInst = element as FamilyInstance;

            if (FamInst != null)
            {
                if (FamInst.Symbol != null && FamInst.Symbol.Family != null && FamInst.Symbol.Family.Name.ToLower() == "wcsnedemaat")
                {
                    return true;
                }
            }

            return false;
        }

        //Functies om alle eigenschappen van een wc element te achterhalen
        private static string GeefBematingSoort(Document Doc, FamilyInstance FamInst)
        {
            // Reads Bemaat from the instance's type, not from the instance; the result stays empty
            // when the type or the parameter cannot be found.
            string Soort = string.Empty;

            if (FamInst != null)
            {
                ElementId elementSymboolId = FamInst.GetTypeId();
                if (elementSymboolId != null && FamInst.Document != null)
                {
                    ElementType elementSymbool = Doc.GetElement(elementSymboolId) as ElementType;

                    if (elementSymbool != null)
                    {
                        Parameter Parameter = ZenneZo.Utils.BCBLookupParameter(elementSymbool, "Bemaat");

                        if (Parameter != null)
                        {
                            // AsString may return null; the destination helpers below treat null
                            // and empty text the same way and match nothing.
                            Soort = Parameter.AsString();
                        }
                    }
                }
            }

            return Soort;
        }

        /// <summary>
        /// Each of these helpers compares the whole lowercased text with one fixed word; null or
        /// empty input returns false.
        /// </summary>
        private static bool IsWCBestemmingBematingOnder(string soortBemating)
        {
            if (!string.IsNullOrEmpty(soortBemating) && soortBemating.ToLower() == "onder")
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        private static bool IsWCBestemmingBematingBoven(string soortBemating)
        {
            if (!string.IsNullOrEmpty(soortBemating) && soortBemating.ToLower() == "boven")
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        private static bool IsWCBestemmingBematingRechts(string soortBemating)
        {
            if (!string.IsNullOrEmpty(soortBemating) && soortBemating.ToLower() == "rechts")
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        private static bool IsWCBestemmingBematingLinks(string soortBemating)
        {
            if (!string.IsNullOrEmpty(soortBemating) && soortBemating.ToLower() == "links")
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        private static bool IsWCBestemmingBematingInwendig(string soortBemating)
        {
            if (!string.IsNullOrEmpty(soortBemating) && soortBemating.ToLower() == "inwendig")
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Fills Soort and Bestemming first, then converts the instance location into a polyline
        /// through DhWCElementNaarDhg.LocationNaarPolylijn. A null FamInst yields null, and so does
        /// any exception on the way, which VerwerkMaatDragers treats as a skipped element.
        /// </summary>
        private static DhGeMaatDrager WCMaatDragerNaarDhg(Document doc, DhGeGeometrie Geom, FamilyInstance FamInst)
        {
            DhGeMaatDrager DhMaatDrager = null;

            if (FamInst != null)
            {
                try
                {
                    DhMaatDrager = new DhGeMaatDrager()
                    {
                        Soort = GeefMaatdragerSoort(FamInst),
                        Bestemming = GeefMaatdragerBestemming(doc, FamInst)
                    };

                    DhGePolylijn Polylijn = DhWCElementNaarDhg.LocationNaarPolylijn(FamInst.Location, doc, FamInst);

                    DhGePunt StartPunt = Polylijn.GeefStartPunt();
                    XYZ PlaneNormal = doc.ActiveView?.SketchPlane?.GetPlane().Normal;
                    PlaneNormal?.Normalize();
                    DhGeRichting Richting = new DhGeRichting(1, 0, 0);
                    DhGeRichting Direction = Polylijn.GeefStartRichting();

                    if (Polylijn != null)
                    {
                        DhMaatDrager.Polylijn = Polylijn;
                    }
                }
                catch (System.Exception)
                {
                    return null;
                }
            }

            return DhMaatDrager;
        }

        /// <summary>
        /// Builds a grouping key with the carrier's destination, kind and scale set but no
        /// polyline.
        /// </summary>
        private static DhGeMaatDrager GeefVergelijkWaarde(DhGeMaatDrager MaatDrager)
        {
            DhGeMaatDrager VergelijkDrager = new DhGeMaatDrager()
            {
                Bestemming = MaatDrager.Bestemming,
                Soort = MaatDrager.Soort,
                SchaalSet = MaatDrager.SchaalSet,
            };

            return VergelijkDrager;
        }

        private static bool Vergelijk(DhGeMaatDrager MaatDrager1, DhGeMaatDrager MaatDrager2)
        {
            // Two carriers belong to one group when destination, kind and scale set all match; the
            // scale sets are compared with their own Equals.
            return MaatDrager1.Bestemming == MaatDrager2.Bestemming
                && MaatDrager1.Soort == MaatDrager2.Soort
                && MaatDrager1.SchaalSet.Equals(MaatDrager2.SchaalSet);
        }
    }
}
