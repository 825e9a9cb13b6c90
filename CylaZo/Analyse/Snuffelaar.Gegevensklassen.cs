/*
 * Nested data types for Snuffelaar: a read-only frame record, guarded accessors and a cached frame
 * check for GebouwModelInstantie, a face paired with a thickness, and survey annotations. The
 * annotations share position, rotation and source fields through an abstract base, and each of the
 * three concrete kinds (measure, choice, replacement) names itself through GeefType.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using CYMELIA;
using LorsaLin;
using DorviNo;
using DhGebouwModel;
using DhGeometrie;
using DhObject;
using CylaZo.BlokDefinitie;

namespace CylaZo.Analyse
{
    public partial class Snuffelaar
    {
        /// <summary>
        /// Links a polygon to the instance and building part it came from; the setters are private,
        /// so the values are fixed at construction and are not checked for null.
        /// </summary>
        private class KozijnInfo
        {
            public DhGePolygoon Polygoon { get; private set; }
            public DhInstantie Instantie { get; private set; }
            public Gebouwdeel Gebouwdeel { get; private set; }


            public KozijnInfo(DhGePolygoon polygoon, DhInstantie instantie, Gebouwdeel gebouwdeel)
            {
                Polygoon = polygoon;
                Instantie = instantie;
                Gebouwdeel = gebouwdeel;
            }
        }

        public partial class GebouwModelInstantie
        {
            /// <summary>
            /// Reading the name throws an ApplicationException while the backing field is null, so
            /// callers must only read it after a name has been assigned.
            /// </summary>
            public string naam {
                get
                {
                    if(m_Naam == null)
                    {
                        throw new ApplicationException("Naam is null, onverwacht opgevraagd");
                    }
                    return m_Naam;
                }
                private set
                {
                    m_Naam = value;
                }
            }

            public DhInstantie instantie
            {
                get
                {
                    return m_Instantie;
                }
                private set
                {
                    m_Instantie = value;
                }
            }
            /// <summary>
            /// Nothing is created here: it throws when there is no instance and either the model or
            /// Wuid is null, and otherwise returns the stored instance. The model argument is only
            /// compared with null.
            /// </summary>
            public DhInstantie GeefInstantie(DhInstantiesModel model)
            {
                if(instantie == null && model == null)
                {
                    throw new ApplicationException("Instantie nog niet geinstantieerd en ook geen model bekend.");
                }

                if (instantie == null && Wuid == null)
                {
                    throw new ApplicationException("Instantie nog niet geinstantieerd en ook geen wuid bekend.");
                }

                return instantie;
            }

            /// <summary>
            /// Requires an existing instance and decides by its ObjectId through
            /// GebouwModelDataExtractor.
            /// </summary>
            internal bool IsRuimte(DhInstantiesModel gebouwModel)
            {
                if(instantie == null)
                {
                    throw new ApplicationException("Onverwacht. Ruimte is nog niet geinstantieerd");
                }
                return GebouwModelDataExtractor.IsRuimte(gebouwModel, instantie.ObjectId);
            }

            /// <summary>
            /// The answer is computed once and cached in m_IsKozijn, so a later call with a
            /// different gebouwModel returns the first result.
            /// </summary>
            internal bool IsKozijn(DhInstantiesModel gebouwModel)
            {
                if (!m_IsKozijn.HasValue)
                {
                    // Set before any lookup so that every early exit below leaves a cached false.
                    m_IsKozijn = false;
                    if (m_Instantie != null)
                    {
                        m_IsKozijn = GebouwModelDataExtractor.IsKozijn(gebouwModel, m_Instantie.ObjectId);
                    }
                    else
                    {
                        // Without an instance, the Wuid is resolved instead: the call fills
                        // hoofdobjectIds with the main objects and returns the id of the source
                        // object.
                        DhBasisGuidLijst hoofdobjectIds = new DhBasisGuidLijst();
                        var sourceId = gebouwModel.LeesWuidStringHoofdObjecten(Wuid, hoofdobjectIds);
                        if (gebouwModel.GeefDbObject(sourceId).Klasse != DhDbKlasseEnum.ModelTekst)
                        {
                            // m_IsKozijn was already set to false above, so this rejection is
                            // cached as well.
                            return false;
                        }
                        // The loop does not stop at a hit: the result is true when at least one
                        // main object has class Kozijn and a name accepted by
                        // GebouwModelDataExtractor.IsKozijn.
                        foreach (var x in hoofdobjectIds)
                        {
                            var dbObject = gebouwModel.GeefDbObject(x);
                            if (dbObject.Klasse == DhDbKlasseEnum.Kozijn)
                            {
                                if(GebouwModelDataExtractor.IsKozijn(dbObject.Naam))
                                {
                                    m_IsKozijn = true;
                                }
                            }
                        }
                    }

                }

                return m_IsKozijn.Value;
            }
        }

        /// <summary>
        /// Pairs a polygon with a thickness; neither value is validated.
        /// </summary>
        public class VlakMetDikte
        {
            public DhGePolygoon Vlak { get; private set; }
            public double Dikte { get; private set; }

            public VlakMetDikte(DhGePolygoon vlak, double dikte)
            {
                Vlak = vlak;
                Dikte = dikte;
            }
        }

        /// <summary>
        /// Common data for a survey marker: a 3D position, a whole-number rotation, an optional
        /// section name and the relation and building part it stems from. GeefType returns the
        /// string that identifies the concrete kind.
        /// </summary>
        public abstract class EnqueteAanduiding
        {
            public double X { get; set; }
            public double Y { get; set; }
            public double Z { get; set; }
            public int Rotatie { get; set; }
            public string SnedeNaam { get; set; }
            public Relaties BronRelatie { get; set; }
            public Gebouwdeel BronGebouwdeel { get; set; }


            public abstract string GeefType();

        }

        [DebuggerDisplay("Maat")]
        public class EnqueteMaat : EnqueteAanduiding
        {
            /// <summary>
            /// The empty list is replaced in the constructor by the list that is passed in, which
            /// may be null.
            /// </summary>
            private List<string> mMaten = new List<string>();

            public EnqueteMaat(double x, double y, double z, int rotatie, List<string> maten, Relaties bronRelatie, Gebouwdeel bronGebouwdeel, string snedeNaam = null)
            {
                X = x;
                Y = y;
                Z = z;
                Rotatie = rotatie;
                Maten = maten;
                SnedeNaam = snedeNaam;
                BronRelatie = bronRelatie;
                BronGebouwdeel = bronGebouwdeel;
            }

            public List<string> Maten
            {
                get => mMaten;
                set => mMaten = value;
            }

            public override string GeefType()
            {
                return "maat";
            }
        }

        /// <summary>
        /// Shows the building part name in the debugger.
        /// </summary>
        [DebuggerDisplay("Keuze: {GebouwdeelNaam}")]
        public class EnqueteKeuze : EnqueteAanduiding
        {
            /// <summary>
            /// Like Maten in EnqueteMaat, this empty list is overwritten by the constructor
            /// argument.
            /// </summary>
            private List<string> mVervolgVragen = new List<string>();

            public EnqueteKeuze(string gebouwdeelNaam, List<string> vervolgVragen, double x, double y, double z, int rotatie, Relaties bronRelatie, Gebouwdeel bronGebouwdeel, string snedeNaam = null)
            {
                GebouwdeelNaam = gebouwdeelNaam;
                Vervolgvragen = vervolgVragen;
                X = x;
                Y = y;
                Z = z;
                Rotatie = rotatie;
                SnedeNaam = snedeNaam;
                BronRelatie = bronRelatie;
                BronGebouwdeel = bronGebouwdeel;
            }

            public string GebouwdeelNaam { get; set; }

            public List<string> Vervolgvragen
            {
                get => mVervolgVragen;
                set => mVervolgVragen = value;
            }

            public override string GeefType()
            {
                return "keuze";
            }
        }

        [DebuggerDisplay("Vervanging: {Wuid}")]
        public class EnqueteVervanging : EnqueteAanduiding
        {
            /// <summary>
            /// BronRelatie and BronGebouwdeel are not set here and stay null unless assigned
            /// afterwards.
            /// </summary>
            public EnqueteVervanging(string wuid, DhGeBoundingBox boundingBox, double x, double y, double z, int rotatie,
                string snedeNaam = null)
            {
                Wuid = wuid;
                BoundingBox = boundingBox;
                X = x;
                Y = y;
                Z = z;
                Rotatie = rotatie;
                SnedeNaam = snedeNaam;
            }

            public string Wuid { get; set; }

            /// <summary>
            /// The bounding box is stored as given, next to the Wuid of the object to be replaced.
            /// </summary>
            public DhGeBoundingBox BoundingBox { get; set; }

            public override string GeefType()
            {
                return "vervanging";
            }
        }
    }
}
