using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using Autodesk.Revit.DB;
using DhGeometrie;

namespace RevitDBBImport
{
    /// <summary>
    /// De stappen van de gebouwimport die Execute (WCGebouwImport.4.cs) na elkaar doorloopt: elk neemt de elementen van
    /// zijn NL-SfB laag (21/22 wanden, 23 vloeren, 27 daken) of soort (teksten, stramienlijnen, doorsneden) uit het model,
    /// plaatst ze en legt ze vast in mGedaan; een fout komt in het foutenlog en de import gaat verder.
    /// </summary>
    public partial class WCGebouwImport
    {
        // de gebiedsschema's van de oppervlakken
        private const string GEBRUIKSOPPERVLAKTE = "Gebruiksoppervlakte";
        private const string VERBLIJFSGEBIED = "Verblijfsgebied";
        // het aantal verwerkte WUID-objecten
        private int j;

        [DllImport("kernel32.dll", CharSet = CharSet.Unicode)]
        private static extern bool SetDllDirectory(string lpPathName);

        // de omzetting naar AutoCAD staat in de eigen programmabibliotheek (in de programmamap, zie SetDllDirectory)
        [DllImport("WoonConnect.dll", CharSet = CharSet.Unicode)]
        private static extern void WoonConnectIn(string dhgBestand, string dwgBestand);

        private void VerwerkWanden() => Verwerk("Wanden", e => Laag(e, 21, 22), e => PlaatsWand(e));

        private void VerwerkVloeren() => Verwerk("Vloeren", e => Laag(e, 23), e => PlaatsVloer(e));

        /// <summary>
        /// Een dakvlak wordt een extrusiedak: het profiel is de schuine rand van het vlak, geëxtrudeerd over de lengte van
        /// de horizontale rand; de sparingen zijn de vlakvormige plaatsingen die in het dakvlak liggen.
        /// </summary>
        private void VerwerkDak()
        {
            var kandidaten = mGeom.Model3D.OfType<DhGe2DVlakvormigePlaatsing>().ToList();
            Verwerk("Daken", e => Laag(e, 27) && e is DhGe2DElement, e =>
            {
                var el = (DhGe2DElement)e;
                DhGePolygoon rand = el.Oppervlak.BasisVlak.TransformeerNaarGlobaal(el.Oppervlak.Buitenkant);
                var randen = rand.Cast<DhGeSegment>().ToList();
                var schuin = randen.FirstOrDefault(s => Math.Abs(s.EindPunt.z - s.BeginPunt.z) > 1);
                var horizontaal = randen.FirstOrDefault(s => Math.Abs(s.EindPunt.z - s.BeginPunt.z) <= 1 && s.Lengte() > 1);
                if (schuin == null || horizontaal == null)
                    return false;
                var segment = new DhGeLijnSegment(schuin.BeginPunt, schuin.EindPunt);
                var boven = new DhGePunt(segment.BeginPunt.x, segment.BeginPunt.y, segment.BeginPunt.z + 1000);
                string opbouw = el.MateriaalId.Id + ":" + el.HoogteInfo.ElementHoogte;
                PlaatsDak(segment, boven, opbouw, horizontaal.Lengte(), GeefDakOpeningenVanVlak(kandidaten, segment), el.StijlDefObjectId, null);
                return true;
            });
        }

        private void VerwerkTeksten()
        {
            ElementId type = mProjDoc.GetDefaultElementTypeId(ElementTypeGroup.TextNoteType);
            Verwerk("Teksten", e => e is DhGeTekstElement t && !string.IsNullOrEmpty(t.Tekst), e =>
            {
                var t = (DhGeTekstElement)e;
                DhGePunt p = t.BasisVlak != null ? t.BasisVlak.TransformeerNaarGlobaal(t.Lokatie) : t.Lokatie;
                return TextNote.Create(mProjDoc, mProjDoc.ActiveView.Id, DHGToRevit.NaarXYZ(p), t.Tekst, type) != null;
            });
        }

        private void verwerkStramienen() => Verwerk("Stramienen", e => Soort(e, "stramien") && Lijn(e) != null, e =>
        {
            var s = Lijn(e);
            return Grid.Create(mProjDoc, Line.CreateBound(DHGToRevit.NaarXYZ(s.BeginPunt), DHGToRevit.NaarXYZ(s.EindPunt))) != null;
        });

        // de lijn van een lijnelement (van het eerste tot het laatste punt)
        static DhGeLijnSegment Lijn(DhGeElement e)
        {
            var segmenten = (e as DhGe1DElement)?.Polylijn?.Cast<DhGeSegment>().ToList();
            return segmenten == null || segmenten.Count == 0 ? null : new DhGeLijnSegment(segmenten[0].BeginPunt, segmenten[segmenten.Count - 1].EindPunt);
        }

        /// <summary> Een doorsnede over de lijn van het element, zo diep als de omhullende doos van het model. </summary>
        private void verwerkDoorsneden()
        {
            ElementId type = new FilteredElementCollector(mProjDoc).OfClass(typeof(ViewFamilyType)).Cast<ViewFamilyType>()
                .FirstOrDefault(v => v.ViewFamily == ViewFamily.Section)?.Id;
            if (type == null)
                return;
            Verwerk("Doorsneden", e => Soort(e, "doorsnede") && Lijn(e) != null, e =>
            {
                var s = Lijn(e);
                XYZ begin = DHGToRevit.NaarXYZ(s.BeginPunt), eind = DHGToRevit.NaarXYZ(s.EindPunt);
                XYZ x = (eind - begin).Normalize(), z = x.CrossProduct(XYZ.BasisZ);
                double hoogte = ZenneZo.Utils.MToF(mGeom.Model3D.BoundingBox?.ZMax ?? 3000);
                var t = Transform.Identity;
                t.Origin = (begin + eind) / 2; t.BasisX = x; t.BasisY = XYZ.BasisZ; t.BasisZ = z;
                double half = begin.DistanceTo(eind) / 2;
                var kader = new BoundingBoxXYZ { Transform = t, Min = new XYZ(-half, 0, 0), Max = new XYZ(half, hoogte, ZenneZo.Utils.MToF(10000)) };
                return ViewSection.CreateSection(mProjDoc, type, kader) != null;
            });
        }

        bool Laag(DhGeElement e, params int[] nlsfb) => nlsfb.Contains(GeefNlsfb(e));

        static bool Soort(DhGeElement e, string naam) => (e.Laag?.Naam ?? string.Empty).IndexOf(naam, StringComparison.OrdinalIgnoreCase) >= 0;

        void Verwerk(string soort, Func<DhGeElement, bool> hoortErbij, Func<DhGeElement, bool> plaats)
        {
            bool eersteError = false;
            foreach (DhGeElement e in mGeom.Model3D.Cast<DhGeElement>().Where(e => !mGedaan.Contains(e) && hoortErbij(e)).ToList())
            {
                try
                {
                    ZenneZo.Utils.SetStatusText("Plaats " + soort.ToLower() + ": " + e.TypeNaam);
                    if (plaats(e))
                        mGedaan.Add(e);
                }
                catch (Exception exc)
                {
                    if (!eersteError)
                    {
                        ErrorLog.Add("*** " + soort + " ***");
                        eersteError = true;
                    }
                    ErrorLog.Add("Kan " + soort.ToLower() + " niet maken " + e.TypeNaam);
                    ErrorLog.Add(exc.ToString());
                }
            }
        }

        /// <summary> Het aanzicht waarvan het vlak door het punt gaat en loodrecht op de normaal staat; anders het actieve. </summary>
        private View ZoekDeBesteView(List<Element> views, XYZ oorsprong, XYZ normaal)
        {
            foreach (View v in views.OfType<View>().Where(v => !v.IsTemplate))
            {
                XYZ richting = v.ViewDirection;
                if (richting != null && richting.Normalize().CrossProduct(normaal.Normalize()).GetLength() < 0.001
                    && Math.Abs((oorsprong - (v.Origin ?? XYZ.Zero)).DotProduct(richting.Normalize())) < 0.001)
                    return v;
            }
            return mProjDoc.ActiveView;
        }
    }
}
