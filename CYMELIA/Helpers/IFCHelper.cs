/*
 * Works out which of a 3D model's IFC detail levels (Fine, Medium, Coarse) hold the same content,
 * merges identical levels into one choice, and renders a preview bitmap for each choice.
 * BepaalIFCDetaileringsniveauKeuzen takes the model's display model and asks
 * BepaalIFCDetaileringsniveauCombos which adjacent level pairs are equal. It then builds the
 * choices, drops any whose scale has no solid or 2D elements, and renders previews only when more
 * than one choice remains. Equality is settled in steps of rising cost: element counts, set
 * difference, union bounding boxes, then per-element type, bounding box and geometry through
 * VergelijkElementen. Failures are logged; the public method then returns null, while the private
 * one rethrows.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Drawing;
using DhGeometrie;
using DhGeometrie;
using DhGeometrieBewerkingen;
using PelveNor;
using DhObject;
using DorviNo;
using DhDbData;
using FenleRex;
using BelvoRia;
using DhDocument;
using LorsaLin;

namespace CYMELIA.Helpers
{
    public class IFCHelper
    {
        /// <summary>
        /// Bit 1 means Fine and Medium are equal and bit 2 means Medium and Coarse are equal, so 3
        /// means all three match. Only adjacent pairs are compared; Fine against Coarse is never
        /// checked on its own.
        /// </summary>
        [Flags]
        public enum IFCDetaileringsniveauCombos
        {
            Geen = 0,
            FineGelijkMedium = 1,
            MediumGelijkCoarse = 2,
            FineGelijkMediumGelijkCoarse = 3
        }

        /// <summary>
        /// Bit per level, so Alle (7) is Fine | Medium | Coarse (1 | 2 | 4) and one choice can
        /// cover several merged levels.
        /// </summary>
        [Flags]
        public enum IFCDetaileringsniveaus
        {
            Geen = 0,
            Fine = 1,
            Medium = 2,
            Coarse = 4,
            Alle = 7
        }

        /// <summary>
        /// One choice to offer: the levels it covers, the scale index used to render it and its
        /// title. Preview is the only settable member, because it is filled in after the choices
        /// are built and filtered.
        /// </summary>
        public class DetaileringsniveauKeuze
        {
            private IFCDetaileringsniveaus mDetaileringsniveau;
            private int mSchaal;
            private string mTitel;
            private Bitmap mPreview;

            public IFCDetaileringsniveaus Detaileringsniveau { get { return mDetaileringsniveau; } }
            public int Schaal { get { return mSchaal; } }
            public string Titel { get { return mTitel; } }
            public Bitmap Preview
            {
                get { return mPreview; }
                set { mPreview = value; }
            }

            public DetaileringsniveauKeuze(IFCDetaileringsniveaus Detaileringsniveau, int Schaal, string Titel)
            {
                mDetaileringsniveau = Detaileringsniveau;
                mSchaal = Schaal;
                mTitel = Titel;
            }
        }

        /// <summary>
        /// Indexes into each element's SchaalSet and GeefBoundingBox, one per detail level. A
        /// choice that covers merged levels uses the index of the finest level in its group.
        /// </summary>
        public const int cSchaalindexFine = 2;
        public const int cSchaalindexMedium = 4;
        public const int cSchaalindexCoarse = 6;

        /// <summary>
        /// Null arguments throw before the try block, so they reach the caller unlogged. Any later
        /// failure is logged and returns null, and null is also returned when no level has solid or
        /// 2D elements. The preview size and background colour are passed on to the renderer for
        /// each choice.
        /// </summary>
        public static DetaileringsniveauKeuze[] BepaalIFCDetaileringsniveauKeuzen(DhGeometrie.DhGeGeometrie Geometrie, DhObject.DhInstantie Instantie, int PreviewBreedte, int PreviewHoogte, Color PreviewAchtergrondKleur, bool VoorMultithreading = true)
        {
            if (Geometrie == null) { throw new CYMELIAArgumentNullException("Geen geometrie aangeleverd."); }
            if (Instantie == null) { throw new CYMELIAArgumentNullException("Geen instantie aangeleverd."); }

            try
            {
                // The as cast gives null for a model of another type; the helper then throws on
                // the null or empty model, and the catch below turns that into a null result.
                var AfbeeldModel3D = Geometrie.Model3D.GeefAfbeeldModel() as DhGe3DModel;
                IFCDetaileringsniveauCombos DNCombo = BepaalIFCDetaileringsniveauCombos(AfbeeldModel3D);
                DetaileringsniveauKeuze[] DNKeuzen = null;
                // The combo picks how many choices exist. For example, FineGelijkMedium yields two
                // choices: Fine|Medium drawn at index 2 and Coarse at index 6.
                if (DNCombo == IFCDetaileringsniveauCombos.FineGelijkMediumGelijkCoarse)
                {
                    DNKeuzen = new DetaileringsniveauKeuze[] 
                    { 
                        new DetaileringsniveauKeuze(IFCDetaileringsniveaus.Alle, cSchaalindexFine, "Grof/Normaal/Hoog detail")
                    };
                }
                else if (DNCombo == IFCDetaileringsniveauCombos.FineGelijkMedium)
                {
                    DNKeuzen = new DetaileringsniveauKeuze[] 
                    { 
                        new DetaileringsniveauKeuze(IFCDetaileringsniveaus.Fine | IFCDetaileringsniveaus.Medium, cSchaalindexFine, "Normaal/Hoog detail"),
                        new DetaileringsniveauKeuze(IFCDetaileringsniveaus.Coarse, cSchaalindexCoarse, "Grof")
                    };
                }
                else if (DNCombo == IFCDetaileringsniveauCombos.MediumGelijkCoarse)
                {
                    DNKeuzen = new DetaileringsniveauKeuze[]
                    {
                        new DetaileringsniveauKeuze(IFCDetaileringsniveaus.Fine, cSchaalindexFine, "Hoog detail"),
                        new DetaileringsniveauKeuze(IFCDetaileringsniveaus.Medium | IFCDetaileringsniveaus.Coarse, cSchaalindexMedium, "Grof/Normaal")
                    };
                }
                else
                {
                    DNKeuzen = new DetaileringsniveauKeuze[] 
                    { 
                        new DetaileringsniveauKeuze(IFCDetaileringsniveaus.Fine, cSchaalindexFine, "Hoog detail"),
                        new DetaileringsniveauKeuze(IFCDetaileringsniveaus.Medium, cSchaalindexMedium, "Normaal"),
                        new DetaileringsniveauKeuze(IFCDetaileringsniveaus.Coarse, cSchaalindexCoarse, "Grof")
                    };
                }

                // A choice survives only if at least one solid or 2D element is in its scale.
                // Failing slots are set to null and counted down in place instead of rebuilding
                // the array.
                var AantalDNKeuzen = DNKeuzen.Length;
                for (int i = 0; i < DNKeuzen.Length; i++)
                {
                    var Schaal = DNKeuzen[i].Schaal;
                    var SchaalIsBeschikbaar = AfbeeldModel3D.Any(Elem => Elem.SchaalSet[Schaal] && (Elem is DhGeMassiefElement || Elem is DhGe2DElement));
                    if (!SchaalIsBeschikbaar)
                    {
                        DNKeuzen[i] = null;
                        AantalDNKeuzen -= 1;
                    }
                }
                if (AantalDNKeuzen == 0) { return null; }

                // With a single choice there is nothing to pick between, so it is returned without
                // rendering and its Preview stays null.
                if (AantalDNKeuzen == 1)
                {
                    var DNKeuze = DNKeuzen.First(Info => Info != null);
                    return new DetaileringsniveauKeuze[] { DNKeuze };
                }

                var RCFilters = ElementFilters.Elementen3D;

                // The null slots are removed before rendering, so every returned choice from here
                // on is non-null and gets a preview made at its own scale index.
                DNKeuzen = DNKeuzen.Where(Info => Info != null).ToArray();
                for (int i = 0; i < DNKeuzen.Length; i++)
                {
                    var DNKeuze = DNKeuzen[i];

                    Bitmap Preview = DataExtractor.Bepaal3DModel(Geometrie.Model3D, Geometrie, Instantie, PreviewBreedte, PreviewHoogte,
                        DNKeuze.Schaal, GebruikerSmaakType.Presentatie, PreviewAchtergrondKleur, RCFilters, null, null, true, true, VoorMultithreading);

                    DNKeuze.Preview = Preview;
                }

                return DNKeuzen;
            }
            catch (Exception E)
            {
                // Newlines are stripped so the exception message stays on one log line.
                DhDbLog.LogError("CYMELIA_IFCHELPER_BEPAALDNKEUZEN", DhDbLogSeverity.Fatal, "Bepalen van beschikbare IFC-detaileringsniveaus is niet gelukt: " + E.Message.Replace(Environment.NewLine, ""));
                return null;
            }
        }

        /// <summary>
        /// Each pair flag is three-valued, with null meaning undecided. Every stage tests only the
        /// pairs that are still null and returns as soon as both are decided, so the costlier
        /// stages run only when needed. Errors are logged and rethrown to the caller.
        /// </summary>
        private static IFCDetaileringsniveauCombos BepaalIFCDetaileringsniveauCombos(DhGe3DModel AfbeeldModel3D)
        {
            if (AfbeeldModel3D == null || AfbeeldModel3D.Count == 0) { throw new CYMELIAArgumentException("Geen 3D model aangeleverd."); }

            try
            {
                bool? IsFineGelijkMedium = null;
                bool? IsMediumGelijkCoarse = null;

                // Elems is a lazy query, so each of the three ToList calls filters the model
                // again. Only solid and 2D elements take part in the comparison.
                var Elems = AfbeeldModel3D.Where(Elem => Elem is DhGeMassiefElement || Elem is DhGe2DElement);
                var ElemsFine = Elems.Where(Elem => Elem.SchaalSet[cSchaalindexFine]).ToList();
                var ElemsMedium = Elems.Where(Elem => Elem.SchaalSet[cSchaalindexMedium]).ToList();
                var ElemsCoarse = Elems.Where(Elem => Elem.SchaalSet[cSchaalindexCoarse]).ToList();

                // Levels with different element counts cannot match. For example, 10 Fine against
                // 8 Medium settles IsFineGelijkMedium as false with no further work.
                if (ElemsFine.Count != ElemsMedium.Count) { IsFineGelijkMedium = false; }
                if (ElemsMedium.Count != ElemsCoarse.Count) { IsMediumGelijkCoarse = false; }
                if (IsFineGelijkMedium != null && IsMediumGelijkCoarse != null)
                {
                    return VertaalNaarDetaileringsniveauCombos((bool)IsFineGelijkMedium, (bool)IsMediumGelijkCoarse);
                }

                IEnumerable<DhGeElement> ElemsFineNietInMedium = null;
                IEnumerable<DhGeElement> ElemsMediumNietInCoarse = null;

                if (IsFineGelijkMedium == null)
                {
                    // Counts are equal here. If no Fine element is missing from Medium under the
                    // element type's default equality, both scales hold the same elements and the
                    // pair counts as equal.
                    ElemsFineNietInMedium = ElemsFine.Except(ElemsMedium);
                    if (!ElemsFineNietInMedium.Any()) { IsFineGelijkMedium = true; }
                }
                if (IsMediumGelijkCoarse == null)
                {
                    ElemsMediumNietInCoarse = ElemsMedium.Except(ElemsCoarse);
                    if (!ElemsMediumNietInCoarse.Any()) { IsMediumGelijkCoarse = true; }
                }
                if (IsFineGelijkMedium != null && IsMediumGelijkCoarse != null)
                {
                    return VertaalNaarDetaileringsniveauCombos((bool)IsFineGelijkMedium, (bool)IsMediumGelijkCoarse);
                }

                // Third stage: the elements unique to each side of a pair must together span the
                // same bounding box, or the pair is unequal.
                IEnumerable<DhGeElement> ElemsMediumNietInFine = null;
                IEnumerable<DhGeElement> ElemsCoarseNietInMedium = null;

                if (IsFineGelijkMedium == null)
                {
                    ElemsMediumNietInFine = ElemsMedium.Except(ElemsFine);
                    // ElemsFineNietInMedium is set here, because a pair still undecided after the
                    // second stage had its difference computed there. The same holds for
                    // ElemsMediumNietInCoarse below.
                    var BBFNIM = BepaalBB(ElemsFineNietInMedium, cSchaalindexFine);
                    var BBMNIF = BepaalBB(ElemsMediumNietInFine, cSchaalindexMedium);
                    if (!BBFNIM.Equals(BBMNIF)) { IsFineGelijkMedium = false; }
                }
                if (IsMediumGelijkCoarse == null)
                {
                    var BBMNIC = BepaalBB(ElemsMediumNietInCoarse, cSchaalindexMedium);
                    ElemsCoarseNietInMedium = ElemsCoarse.Except(ElemsMedium);
                    var BBCNIM = BepaalBB(ElemsCoarseNietInMedium, cSchaalindexCoarse);
                    if (!BBMNIC.Equals(BBCNIM)) { IsMediumGelijkCoarse = false; }
                }
                if (IsFineGelijkMedium != null && IsMediumGelijkCoarse != null)
                {
                    return VertaalNaarDetaileringsniveauCombos((bool)IsFineGelijkMedium, (bool)IsMediumGelijkCoarse);
                }

                // VergelijkElementen returns false or null but never true, so a null that remains
                // means no difference was found. The two lines below then treat that as equal.
                if (IsFineGelijkMedium == null) { IsFineGelijkMedium = VergelijkElementen(ElemsFineNietInMedium, cSchaalindexFine, ElemsMediumNietInFine, cSchaalindexMedium); }
                if (IsMediumGelijkCoarse == null) { IsMediumGelijkCoarse = VergelijkElementen(ElemsMediumNietInCoarse, cSchaalindexMedium, ElemsCoarseNietInMedium, cSchaalindexCoarse); }

                if (IsFineGelijkMedium == null) { IsFineGelijkMedium = true; }
                if (IsMediumGelijkCoarse == null) { IsMediumGelijkCoarse = true; }
                return VertaalNaarDetaileringsniveauCombos((bool)IsFineGelijkMedium, (bool)IsMediumGelijkCoarse);
            }
            catch (Exception E)
            {
                DhDbLog.LogError("CYMELIA_IFCHELPER_BEPAALDNCOMBO", DhDbLogSeverity.Fatal, "Bepalen van combinaties van IFC-detaileringsniveaus is niet gelukt: " + E.Message.Replace(Environment.NewLine, ""));
                throw;
            }
        }

        /// <summary>
        /// For example, (true, false) gives FineGelijkMedium (1) and (false, false) gives Geen (0).
        /// </summary>
        private static IFCDetaileringsniveauCombos VertaalNaarDetaileringsniveauCombos(bool IsFineGelijkMedium, bool IsMediumGelijkCoarse)
        {
            if (!IsFineGelijkMedium && !IsMediumGelijkCoarse) { return IFCDetaileringsniveauCombos.Geen; }
            if (IsFineGelijkMedium && !IsMediumGelijkCoarse) { return IFCDetaileringsniveauCombos.FineGelijkMedium; }
            if (!IsFineGelijkMedium && IsMediumGelijkCoarse) { return IFCDetaileringsniveauCombos.MediumGelijkCoarse; }
            return IFCDetaileringsniveauCombos.FineGelijkMediumGelijkCoarse;
        }

        /// <summary>
        /// Sorts both lists into the same order and then compares them pair by pair. Schaalindex is
        /// captured by the comparer and set just before each Sort, so each list is ordered by
        /// bounding boxes taken from its own scale. Changing the order of these assignments would
        /// sort a list by the wrong scale.
        /// </summary>
        private static bool? VergelijkElementen(IEnumerable<DhGeElement> ElemsA, int SchaalindexA, IEnumerable<DhGeElement> ElemsB, int SchaalindexB)
        {
            int Schaalindex = -1;
            var LijstSorteerder = new Comparison<DhGeElement>((A, B) =>
            {
                var BBA = A.GeefBoundingBox(Schaalindex);
                var BBB = B.GeefBoundingBox(Schaalindex);
                int Resultaat = SorteerOpPositie(BBA.LinksOnderVoor, BBB.LinksOnderVoor);
                if (Resultaat == 0)
                {
                    Resultaat = SorteerOpPositie(BBA.RechtsBovenAchter, BBB.RechtsBovenAchter);
                    if (Resultaat == 0)
                    {
                        // With equal boxes, solid elements sort before 2D ones. Two elements of
                        // the same kind with equal boxes return 0, and List.Sort is unstable, so
                        // their relative order is not fixed.
                        if (A is DhGeMassiefElement && B is DhGe2DElement) { Resultaat = -1; }
                        else if (A is DhGe2DElement && B is DhGeMassiefElement) { Resultaat = 1; }
                    }
                }
                return Resultaat;
            });

            var ElementenA = ElemsA.ToList();
            Schaalindex = SchaalindexA;
            ElementenA.Sort(LijstSorteerder);
            var ElementenB = ElemsB.ToList();
            Schaalindex = SchaalindexB;
            ElementenB.Sort(LijstSorteerder);
            DhResultaten Resultaat = new DhResultaten();

            var LCS = new DhGeSchaalSet(true);
            // The loop reads ElementenB by ElementenA's index. The caller only gets here after
            // equal total counts for both scales, so the two difference lists are expected to be
            // the same length.
            int AantalElems = ElementenA.Count;

            for (int i = 0; i < AantalElems; i++)
            {
                var ElemA = ElementenA[i];
                var ElemB = ElementenB[i];
                // The cheap checks of type name and bounding box run over all pairs before any
                // geometry comparison. The first mismatch returns false.
                if (ElemA.TypeNaam != ElemB.TypeNaam)
                {
                    return false;
                }
                var BBA = ElemA.GeefBoundingBox(SchaalindexA);
                var BBB = ElemB.GeefBoundingBox(SchaalindexB);
                if (!BBA.Equals(BBB))
                {
                    return false;
                }
            }

            // Both elements briefly share the all-true LCS schaalset, so GeometrieEquals compares
            // shape without regard to which scales each element belongs to. Each element's own
            // SchaalSet is put back before the result is checked.
            for (int i = 0; i < AantalElems; i++)
            {
                var ElemA = ElementenA[i];
                var ElemB = ElementenB[i];
                var SSA = ElemA.SchaalSet;
                ElemA.SchaalSet = LCS;
                var SSB = ElemB.SchaalSet;
                ElemB.SchaalSet = LCS;
                bool EqGeom = ElemA.GeometrieEquals(ElemB, Resultaat);
                ElemA.SchaalSet = SSA;
                ElemB.SchaalSet = SSB;

                if (!EqGeom) { return false; }
            }

            // Null instead of true: no difference was found, and the caller decides what that
            // means.
            return null;
        }
        
        /// <summary>
        /// Starts from a newly made box and merges in each element's box at the given scale, giving
        /// the extent of the whole group.
        /// </summary>
        private static DhGeBoundingBox BepaalBB(IEnumerable<DhGeElement> Elems, int Schaalindex)
        {
            DhGeBoundingBox BB = new DhGeBoundingBox();
            foreach (var Elem in Elems)
            {
                BB.Verenig(Elem.GeefBoundingBox(Schaalindex));
            }
            return BB;
        }

        /// <summary>
        /// Orders points by x, then y, then z. For example, (1,5,0) against (1,2,9) ties on x and
        /// returns 1 because 5 &gt; 2.
        /// </summary>
        private static int SorteerOpPositie(DhGePunt PuntA, DhGePunt PuntB)
        {
            if (PuntA.x < PuntB.x) { return -1; }
            if (PuntA.x > PuntB.x) { return 1; }
            if (PuntA.y < PuntB.y) { return -1; }
            if (PuntA.y > PuntB.y) { return 1; }
            if (PuntA.z < PuntB.z) { return -1; }
            if (PuntA.z > PuntB.z) { return 1; }
            return 0;
        }
    }
}
