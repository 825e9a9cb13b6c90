using System;
using System.Collections.Generic;
using DhGeometrie;

namespace DhGeometrieBewerkingen
{
    /// <summary>
    /// Turns the solids of a 3D model into 2.5D elements in two passes per solid. The first pass
    /// makes each separate extrusion a surface with height info, and the second makes each polygon
    /// from the solid's polygon output a surface and attaches holes to the last surface made. The
    /// static scale tables below decide which 2.5D scale indices every new element gets, and they
    /// are shared by all instances.
    /// </summary>
    public class Dh3DNaar2D5Converter
    {
        #region Constructor(s)

        /// <summary>
        /// Verzorgt de conversie tussen 3D en 2,5D representaties
        /// </summary>
        public Dh3DNaar2D5Converter()
        {
        }

        #endregion Constructor(s)

        #region Properties

        /// <summary>
        /// Relaties tussen de schalen van de 3D en 2,5D nesting zijn in de klasse opgeslagen
        /// </summary>
        public static int[] FineSchalen
        {
            // Returns the shared static array itself, so a change to its contents affects every
            // later conversion.
            get { return mFineSchalen; }
        }

        public static int[] MediumSchalen
        {
            get { return mMediumSchalen; }
        }

        public static int[] CoarseSchalen
        {
            get { return mCoarseSchalen; }
        }

        /// <summary>
        /// These mappings are static and settable; a value assigned here applies to every converter
        /// until it is reassigned.
        /// </summary>
        public static int[] FineSchalenNaar2D5
        {
            get { return mFineSchalenNaar2D5; }
            set { mFineSchalenNaar2D5 = value; }
        }

        public static int[] MediumSchalenNaar2D5
        {
            get { return mMediumSchalenNaar2D5; }
            set { mMediumSchalenNaar2D5 = value; }
        }

        public static int[] CoarseSchalenNaar2D5
        {
            get { return mCoarseSchalenNaar2D5; }
            set { mCoarseSchalenNaar2D5 = value; }
        }
        #endregion Properties

        #region Methods

        /// <summary>
        /// Zet massieve elementen om naar 2,5D objecten
        /// </summary>
        /// <param name="geometrie"> geometrie </param>
        public string Model3DNaar2D5(DhGeGeometrie geometrie, int[] Schalen, int[] UitTeZettenSchalen)
        {
            string retval = "";
            // Works on a copy, so whatever the calls below do to the solids happens on the copy
            // and not on geometrie.Model3D.
            DhGe3DModel my3DCopy = geometrie.Model3D.Copy() as DhGe3DModel;
            // Starts from an element-less copy that gathers the new 2.5D elements so they can be
            // added to Model2D5 in one call at the end.
            DhGe3DModel myNuwe3DCopy = my3DCopy.CopyElementloos() as DhGe3DModel;

            for (int i = 0; i < my3DCopy.Count; i++)
            {
                var myElement = my3DCopy[i];
                if (myElement is DhGeMassiefElement)
                {
                    DhGeMassiefElement myMassief = (DhGeMassiefElement)myElement;

                    foreach (DhGeExtrudedPolygon myExtrusie in myMassief.GeefLosseExtrusiesEnVerwijder())
                    {
                        DhGePolygoon myPolygoon = myExtrusie.Profiel.Copy() as DhGePolygoon;
                        double myHoogte = myExtrusie.ExtrusionLength;
                        // Reverses outlines with a negative drawing direction so every extrusion
                        // profile enters the surface with one orientation.
                        if (myPolygoon.Tekenrichting() < 0)
                        {
                            myPolygoon.DraaiOm();
                        }

                        double myBoven = 0;
                        // A negative length is turned into a positive height with the offset moved
                        // down: a length of -3 gives DhGeHoogteInfo(-3, 3), while 3 gives
                        // DhGeHoogteInfo(0, 3).
                        if (myHoogte < 0)
                        {
                            myBoven = myHoogte;
                            myHoogte = -myHoogte;
                        }
                        DhGeOppervlak myOppervlak = new DhGeOppervlak(myPolygoon);
                        DhGe2DElement my2D5Element = new DhGe2DElement(myMassief, myMassief.AfbeeldInfo);
                        my2D5Element.Oppervlak = myOppervlak;
                        my2D5Element.HoogteInfo = new DhGeHoogteInfo(myBoven, myHoogte);
                        my2D5Element.SchaalSet = GeefSchaalSet(myMassief, Schalen, UitTeZettenSchalen);
                        // The extrusion's transformation is applied after the surface and heights
                        // are set, so the whole element is moved as one.
                        my2D5Element.Transformeer(myExtrusie.Transformatie);
                        // Elements that end up with no 2.5D scale are dropped rather than added.
                        if (!(my2D5Element.SchaalSet.AllFalse))
                        {
                            myNuwe3DCopy.Add(my2D5Element);
                        }
                    }

                    double[] myPunten;
                    int[] myIndices;
                    long[] myOffsetsIndices;
                    long[] myAantallenIndices;
                    // Gets flat arrays: point data, an index list, and per block an offset and
                    // count into that list. Inside a block, -1 closes an outline and -2 closes a
                    // hole; other values are point indices.
                    myMassief.GeefPolygonen(out myPunten, out myIndices, out myOffsetsIndices, out myAantallenIndices,true);

                    List<DhGePunt> myPolygonenLijst = new List<DhGePunt>();
                    DhGe2DElement myLaatsteElement = null;
                    for (int i2 = 0; i2 < myOffsetsIndices.Length; i2++)
                    {
                        // Copies one block of indices out of the shared index array, using that
                        // block's offset and count.
                        int[] myPunted1 = new int[myAantallenIndices[i2]];
                        Array.Copy(myIndices, myOffsetsIndices[i2], myPunted1, 0, myAantallenIndices[i2]);
                        for (int j = 0; j < myPunted1.Length; j++)
                        {
                            if (myPunted1[j] == -1)
                            {
                                // A -1 with no gathered points is ignored.
                                if (myPolygonenLijst.Count > 0)
                                {
                                    DhGePolygoon myPolygoon = new DhGePolygoon(myPolygonenLijst);
                                    // Cleared before the checks so that a hole following a
                                    // rejected outline finds no target element.
                                    myLaatsteElement = null;
                                    // An outline is kept only if Opschonen succeeds, at least
                                    // three points remain and its area exceeds
                                    // DhGePunt.PuntTolerantie.
                                    if (myPolygoon.Opschonen() && myPolygoon.Count > 2)
                                    {
                                        if (myPolygoon.Oppervlakte() > DhGePunt.PuntTolerantie)
                                        {
                                            // A self-intersecting outline is split, and each part
                                            // becomes its own element; the last part added is the
                                            // one later holes attach to.
                                            foreach (DhGePolygoon myPoly in myPolygoon.SplitsZelfSnijdend())
                                            {
                                                // An exception while building one part skips only
                                                // that part; the remaining parts are still
                                                // processed.
                                                try
                                                {
                                                    DhGeOppervlak myOppervlak = new DhGeOppervlak(myPoly);
                                                    DhGe2DElement my2D5Element = new DhGe2DElement(myMassief, myMassief.AfbeeldInfo);
                                                    my2D5Element.Oppervlak = myOppervlak;
                                                    my2D5Element.SchaalSet = GeefSchaalSet(myMassief, Schalen, UitTeZettenSchalen);
                                                    if (!(my2D5Element.SchaalSet.AllFalse))
                                                    {
                                                        myNuwe3DCopy.Add(my2D5Element);
                                                        myLaatsteElement = my2D5Element;
                                                    }
                                                }
                                                catch { }
                                            }
                                        }
                                    }
                                    // The point list is reset after every non-empty outline,
                                    // whether or not it produced an element.
                                    myPolygonenLijst = new List<DhGePunt>();
                                }
                            }
                            else if (myPunted1[j] == -2)
                            {
                                // in geval van een gat, voeg het gat toe aan het laatst toegevoegde 2,5D element
                                if (myPolygonenLijst.Count > 0)
                                {
                                    // Holes are only gathered when the solid's scale set is not
                                    // all false, the same test the outlines passed.
                                    if (!(GeefSchaalSet(myMassief, Schalen, UitTeZettenSchalen).AllFalse))
                                    {
                                        if (myLaatsteElement != null)
                                        {
                                        DhGePolygoon myPolygoon = new DhGePolygoon(myPolygonenLijst);
                                        // The hole goes to the element made from the preceding
                                        // outline of this solid. It is mapped into
                                        // that element's local plane so it matches the outline's
                                        // coordinates.
                                        DhGeBasisVlakPlat myLokaalVlak = (myLaatsteElement.Oppervlak.BasisVlak) as DhGeBasisVlakPlat;
                                        myPolygoon.Transformeer(myLokaalVlak.NaarLokaal);
                                        myLaatsteElement.Oppervlak.Gaten.Add(myPolygoon);
                                        }
                                        myPolygonenLijst = new List<DhGePunt>();
                                    }
                                }
                            }
                            else
                            {
                                // Point data has a stride of six doubles, of which the first three
                                // are read as x, y, z; point index 2 reads entries 12, 13 and 14.
                                myPolygonenLijst.Add(new DhGePunt(myPunten[myPunted1[j] * 6], myPunten[myPunted1[j] * 6 + 1], myPunten[myPunted1[j] * 6 + 2]));
                            }
                        }
                    }
                }
            }

            // Only Model2D5 is extended here; the 3D model of geometrie is not replaced.
            geometrie.Model2D5.AddRange(myNuwe3DCopy);
            return retval;
        }

        /// <summary>
        /// Bepaalt de 2,5D schaalset van een 3D element
        /// </summary>
        /// <param name="Massief">3D element</param>
        /// <param name="Schalen">De schalen die in het verzoek aangeduid worden</param>
        private DhGeSchaalSet GeefSchaalSet(DhGeElement Massief, int[] Schalen, int[] UitTeZettenSchalen)
        {
            // Starts with every scale off; the result stays so when the element has none of the
            // requested scales.
            DhGeSchaalSet mySchaalSet = new DhGeSchaalSet(false);
            if (ElementInAbstractie(Massief, Schalen))
            {
                // Each band the element belongs to switches on the 2.5D indices listed in that
                // band's mapping; with the default empty mappings nothing is switched on.
                if (ElementInAbstractie(Massief, FineSchalen))
                {
                    for (int i = 0; i < FineSchalenNaar2D5.Length; i++)
                    {
                        mySchaalSet[FineSchalenNaar2D5[i]] = true;
                    }
                }
                if (ElementInAbstractie(Massief, MediumSchalen))
                {
                    for (int i = 0; i < MediumSchalenNaar2D5.Length; i++)
                    {
                        mySchaalSet[MediumSchalenNaar2D5[i]] = true;
                    }
                }
                if (ElementInAbstractie(Massief, CoarseSchalen))
                {
                    for (int i = 0; i < CoarseSchalenNaar2D5.Length; i++)
                    {
                        mySchaalSet[CoarseSchalenNaar2D5[i]] = true;
                    }
                }
                // Excluded scales are cleared after all bands are mapped, so an exclusion wins
                // over any mapping.
                for (int i = 0; i < UitTeZettenSchalen.Length; i++)
                {
                    mySchaalSet[UitTeZettenSchalen[i]] = false;
                }
                // If index 1, 4 or 7 is still set, the whole set is replaced by one built with
                // true. Example: element scale 2, Schalen {2}, FineSchalenNaar2D5 {1, 3},
                // UitTeZettenSchalen {3}: indices 1 and 3 are set, 3 is cleared, 1 remains, so the
                // result is DhGeSchaalSet(true).
                if (mySchaalSet[1] || mySchaalSet[4] || mySchaalSet[7])
                {
                    mySchaalSet = new DhGeSchaalSet(true);
                }
            }
            return mySchaalSet;
        }

        /// <summary>
        /// Bepaalt of het element wel bepaalde schalen heeft
        /// </summary>
        /// <param name="Element">Het 3D element</param>
        private static bool ElementInAbstractie(DhGeElement Element, int[] Schalen)
        {
            // Returns true on the first requested scale the element has; an empty array gives
            // false.
            for (int i = 0; i < Schalen.Length; i++)
            {
                if (Element.SchaalSet[Schalen[i]])
                {
                    return true;
                }
            }
            return false;
        }

        #endregion Methods

        #region Variabelen

        /// <summary>
        /// The 3D scale indices are split into three bands: 0 to 2, 3 to 5, and 6 to 14.
        /// </summary>
        private static int[] mFineSchalen = new int[] { 0, 1, 2 };
        private static int[] mMediumSchalen = new int[] { 3, 4, 5 };
        private static int[] mCoarseSchalen = new int[] { 6, 7, 8, 9, 10, 11, 12, 13, 14 };

        /// <summary>
        /// The mappings to 2.5D scales start empty and must be assigned for any band to produce
        /// 2.5D scales.
        /// </summary>
        private static int[] mFineSchalenNaar2D5 = new int[] { };
        private static int[] mMediumSchalenNaar2D5 = new int[] { };
        private static int[] mCoarseSchalenNaar2D5 = new int[] { };

        #endregion Variabelen

        #region Embedded Classes

        /// <summary>
        /// Holds a reference height, a cut plane height and a name as a simple settable record.
        /// </summary>
        public class PlanViewVerzoek
        {
            #region Constructor(s)

            public PlanViewVerzoek(double refhoogte, double snijhoogte, string naam)
            {
                ReferentieHoogte = refhoogte;
                SnijvlakHoogte = snijhoogte;
                Naam = naam;
            }

            /// <summary>
            /// This constructor leaves Naam at null.
            /// </summary>
            private PlanViewVerzoek(double refhoogte, double snijhoogte)
            {
                ReferentieHoogte = refhoogte;
                SnijvlakHoogte = snijhoogte;
            }

            #endregion Constructor(s)

            #region Properties

            public double ReferentieHoogte { get; set; }
            public double SnijvlakHoogte { get; set; }
            public string Naam { get; set; }

            #endregion Properties
        }

        #endregion Embedded Classes
    }
}
