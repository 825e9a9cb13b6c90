/*
 * Models one room of a building layout: it reads the room's name, 2D location, height, room faces
 * and several kinds of area from a DhInstantie and exposes them through properties. The instance
 * constructor drives the flow. Initialiseren first resets everything to empty collections and -1
 * sentinels. GeefLokatie, GetProperties and GetRoomFaces then fill the fields, with GetProperties
 * using GetAreas to parse surface lists from each property's MeetFlexData XML. Each area getter
 * returns a stored total when one above zero was read, and otherwise the rounded sum of its
 * surface list. OppervlakOpHoogte separately builds a floor outline at a given height from room
 * faces and per-face inner offsets.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;

using LorsaLin;
using DhGebouwModel.Grid;
using DhGeometrie;
using DhObject;
using GalreLin;

namespace Stramien.Ruimte
{
    public class DhRuimte
    {
        private string mNaam = "";
        private Guid mInstantieId;
        private DhRuimteMagazijn.RuimteType mRuimteType;        
        /// <summary>
        /// Only the second constructor fills this from its argument, keeping the caller's list
        /// object. The other constructors start it empty, and Initialiseren never touches it.
        /// </summary>
        private List<int> mRuimtevlakIndexen;
        private List<DhRuimtevlak> mRoomFaces;        
        private DhRuimteMagazijn mRuimteMagazijn;
        private DhRuimteGeometrie mRuimteGeometrie;
        /// <summary>
        /// In the instance constructor this comes from the RoomLokatie property, or from the
        /// layoutOppervlak argument when that property gives null.
        /// </summary>
        private DhGeOppervlak mOppervlak;
        private DhGeGeometrie mVrijtekenenGeo;
        private DhGeGeometrie mBVOVrijtekenenGeo;
        private DhGeGeometrie mNVOVrijtekenenGeo;
        private int mBouwlaag;
        private double mStoreyLevel;
        
        /// <summary>
        /// -1 means no height is known; GetProperties replaces it only with a RoomHeight above
        /// zero.
        /// </summary>
        public double mHeight = -1.0;
        public DhGeOppervlakken mBouwbesluitOppervlakken; // set in GetProperties()
        public DhGeOppervlakken mVloerOppervlakken; // set in GetProperties()
        public DhGeOppervlakken mGebruiksOppervlakken; // set in GetProperties()
        public DhGeOppervlak mBrutoVloerOppervlak;
        public DhGeOppervlakken mNettoVloerOppervlakken; // set in GetProperties()
        public DhGeOppervlakken mVerliesOppervlakken;
        public DhGeOppervlakken mVerhuurbaarVloerOppervlakken; // set in GetProperties()
        
        /// <summary>
        /// -1 marks a total as not given, and the matching property getter then sums the surface
        /// list instead. GetProperties stores only values above zero, so a zero or negative
        /// property value also falls back to the sum.
        /// </summary>
        public double mBouwbesluitOppervlakte = -1;
        public double mVloerOppervlakte = -1;
        public double mGebruiksOppervlakte = -1;
        public double mBrutoVloerOppervlakte = -1;
        public double mNettoVloerOppervlakte = -1;
        public double mVerliesOppervlakte = -1;
        public double mVerhuurbaarVloerOppervlakte = -1;
        
        public DhRuimte()
        {
            mInstantieId = Guid.Empty;
            mRuimtevlakIndexen = new List<int>();
            Initialiseren();
        }
        
        /// <summary>
        /// Initialiseren runs after the two assignments but resets neither the id nor the index
        /// list, so both survive.
        /// </summary>
        public DhRuimte(Guid _InstantieId, List<int> _RuimtevlakIndexen)
        {
            mInstantieId = _InstantieId;
            mRuimtevlakIndexen = _RuimtevlakIndexen;
            Initialiseren();
        }
        
        /// <summary>
        /// Initialiseren must run first here, because it resets areas, height, type and faces;
        /// calling it after the reads below would wipe them.
        /// </summary>
        public DhRuimte(DhInstantie roomInstance, double storeyLevel, DhGeOppervlak layoutOppervlak = null)
        {
            Initialiseren();

            mRuimtevlakIndexen = new List<int>();
            mRoomFaces = new List<DhRuimtevlak>();

            mInstantieId = roomInstance.ObjectId;
            mNaam = roomInstance.GeefEigenschapWaarde<string>(Property.Name(roomInstance));

            mStoreyLevel = storeyLevel;
            // An existing but empty location still wins over layoutOppervlak, because ?? only
            // checks for null.
            var geoOppervlak = GeefLokatie(roomInstance) ?? layoutOppervlak;            
            mOppervlak = geoOppervlak;
            // GetProperties calls GeefLokatie again but only replaces mOppervlak with a non-empty
            // location. Its DhResultaat return value is not used here.
            GetProperties(roomInstance);
            mRoomFaces = GetRoomFaces(roomInstance);
            // Replaces the Verblijf default set by Initialiseren.
            mRuimteType = DhRuimteMagazijn.BepaalRuimteType(roomInstance);
            mBouwlaag = 0;
        }
        
        public Guid InstantieId
        {
            get { return mInstantieId; }
            set { mInstantieId = value; }
        }
        
        public DhRuimteMagazijn.RuimteType RuimteType
        {
            get { return mRuimteType; }
            set { mRuimteType = value; }
        }
        
        public DhGeGeometrie VrijtekenenGeo
        {
            get { return mVrijtekenenGeo; }
            set { mVrijtekenenGeo = value; }
        }
        
        public DhGeGeometrie BVOVrijtekenenGeo
        {
            get { return mBVOVrijtekenenGeo; }
            set { mBVOVrijtekenenGeo = value; }
        }
        
        public DhGeGeometrie NVOVrijtekenenGeo
        {
            get { return mNVOVrijtekenenGeo; }
            set { mNVOVrijtekenenGeo = value; }
        }
        
        public List<int> RuimtevlakIndexen
        {
            get {  return mRuimtevlakIndexen; }
        }
        
        public List<DhRuimtevlak> RoomFaces
        {
            get { return mRoomFaces; }
            set { mRoomFaces = value; }
        }
        
        public DhGeOppervlak Oppervlak
        {
            get { return mOppervlak; }
            set { mOppervlak = value; }
        }
        
        public DhGeOppervlakken GebruiksOppervlakken
        {
            get { return mGebruiksOppervlakken; }
            set { mGebruiksOppervlakken = value; }
        }
        
        public DhGeOppervlak BrutoVloerOppervlak
        {
            get { return mBrutoVloerOppervlak; }
            set { mBrutoVloerOppervlak = value; }
        }
        
        public DhGeOppervlakken NettoVloerOppervlakken
        {
            get { return mNettoVloerOppervlakken; }
            set { mNettoVloerOppervlakken = value; }
        }
        
        public DhGeOppervlakken VloerOppervlakken
        {
            get { return mVloerOppervlakken; }
            set { mVloerOppervlakken = value; }
        }
        
        public DhGeOppervlakken BouwbesluitOppervlakken
        {
            get { return mBouwbesluitOppervlakken; }
            set { mBouwbesluitOppervlakken = value; }
        }
        
        public DhGeOppervlakken VerhuurbaarVloerOppervlakken
        {
            get { return mVerhuurbaarVloerOppervlakken; }
            set { mVerhuurbaarVloerOppervlakken = value; }
        }
        
        public DhGeOppervlakken VerliesOppervlakken
        {
            get { return mVerliesOppervlakken; }
            set { mVerliesOppervlakken = value; }
        }
        
        public double Height
        {
            get
            {
                return mHeight;
            }
            set
            {
                mHeight = value;
            }
        }
        
        /// <summary>
        /// Returns the stored value unless it is still -1; in that case it sums the surfaces, each
        /// divided by 1,000,000 and rounded to two decimals before adding. The sum is not cached,
        /// so it is recomputed on every read. An empty list gives 0 and a null list gives -1.
        /// Example: surfaces of 12,345,678 and 4,000 give 12.35 + 0.00 = 12.35.
        /// </summary>
        public double GebruiksOppervlakte
        {
            get
            {
                if (mGebruiksOppervlakte == -1.0 && mGebruiksOppervlakken != null)
                {
                    double totaal = 0;

                    foreach (var oppervlak in mGebruiksOppervlakken)
                        totaal = totaal + System.Math.Round(oppervlak.Oppervlakte() / 1000 / 1000, 2);

                    return totaal;
                }
                else
                    return mGebruiksOppervlakte;
            }

            set
            {
                mGebruiksOppervlakte = value;
            }
        }
        
        /// <summary>
        /// Same pattern as GebruiksOppervlakte, over mVloerOppervlakken; setting the value back to
        /// -1 restores the computed sum.
        /// </summary>
        public double VloerOppervlakte
        {
            get
            {
                if (mVloerOppervlakte == -1.0 && mVloerOppervlakken != null)
                {
                    double totaal = 0;

                    foreach (var oppervlak in mVloerOppervlakken)
                        totaal = totaal + System.Math.Round(oppervlak.Oppervlakte() / 1000 / 1000, 2);

                    return totaal;
                }
                else
                    return mVloerOppervlakte;
            }

            set
            {
                mVloerOppervlakte = value;
            }
        }
        
        /// <summary>
        /// Same stored-or-summed pattern, over mBouwbesluitOppervlakken, with each surface rounded
        /// before summing.
        /// </summary>
        public double BouwbesluitOppervlakte
        {
            get
            {
                if (mBouwbesluitOppervlakte == -1.0 && mBouwbesluitOppervlakken != null)
                {
                    double totaal = 0;

                    foreach (var oppervlak in mBouwbesluitOppervlakken)
                        totaal = totaal + System.Math.Round(oppervlak.Oppervlakte() / 1000 / 1000, 2);

                    return totaal;
                }
                else
                    return mBouwbesluitOppervlakte;
            }

            set
            {
                mBouwbesluitOppervlakte = value;
            }
        }
        
        /// <summary>
        /// Same stored-or-summed pattern, over mNettoVloerOppervlakken.
        /// </summary>
        public double NettoVloerOppervlakte
        {
            get
            {
                if (mNettoVloerOppervlakte == -1.0 && mNettoVloerOppervlakken != null)
                {
                    double totaal = 0;

                    foreach (var oppervlak in mNettoVloerOppervlakken)
                        totaal = totaal + System.Math.Round(oppervlak.Oppervlakte() / 1000 / 1000, 2);

                    return totaal;
                }
                else
                    return mNettoVloerOppervlakte;
            }

            set
            {
                mNettoVloerOppervlakte = value;
            }
        }
        
        /// <summary>
        /// Same stored-or-summed pattern, over mVerhuurbaarVloerOppervlakken.
        /// </summary>
        public double VerhuurbaarVloerOppervlakte
        {
            get
            {
                if (mVerhuurbaarVloerOppervlakte == -1.0 && mVerhuurbaarVloerOppervlakken != null)
                {
                    double totaal = 0;

                    foreach (var oppervlak in mVerhuurbaarVloerOppervlakken)
                        totaal = totaal + System.Math.Round(oppervlak.Oppervlakte() / 1000 / 1000, 2);

                    return totaal;
                }
                else
                    return mVerhuurbaarVloerOppervlakte;
            }

            set
            {
                mVerhuurbaarVloerOppervlakte = value;
            }
        }

        /// <summary>
        /// Same stored-or-summed pattern, over mVerliesOppervlakken. GetProperties never fills this
        /// list or total, so only callers set them.
        /// </summary>
        public double VerliesOppervlakte
        {
            get
            {
                if (mVerliesOppervlakte == -1.0 && mVerliesOppervlakken != null)
                {
                    double totaal = 0;

                    foreach (var oppervlak in mVerliesOppervlakken)
                        totaal = totaal + System.Math.Round(oppervlak.Oppervlakte() / 1000 / 1000, 2);

                    return totaal;
                }
                else
                    return mVerliesOppervlakte;
            }

            set
            {
                mVerliesOppervlakte = value;
            }
        }
        
        public string Naam
        {
            get { return mNaam; }
            set { mNaam = value; }
        }
        
        public DhRuimteGeometrie RuimteGeometrie
        {
            set { mRuimteGeometrie = value; }
            get { return mRuimteGeometrie; }
        }
        
        public int Bouwlaag
        {
            get { return mBouwlaag; }
            set { mBouwlaag = value; }
        }
        
        public double StoreyLevel
        {
            get { return mStoreyLevel; }
            set { mStoreyLevel = value; }
        }
        
        /// <summary>
        /// Resets every derived value: fresh empty surface collections, a new gross floor surface,
        /// height and all totals back to -1, type Verblijf and Bouwlaag 0. It leaves name, id, face
        /// indexes, location, storey level and the three drawing geometries unchanged. Calling it
        /// on a filled room therefore clears only the computed data.
        /// </summary>
        public void Initialiseren()
        {
            mRuimteMagazijn = new DhRuimteMagazijn();
            mRuimteGeometrie = new DhRuimteGeometrie();
            mRuimteType = DhRuimteMagazijn.RuimteType.Verblijf;
            mBouwlaag = 0;

            ///Initialiseer geometrie
            mGebruiksOppervlakken = new DhGeOppervlakken();
            mNettoVloerOppervlakken = new DhGeOppervlakken();
            mVerliesOppervlakken = new DhGeOppervlakken();
            mVerhuurbaarVloerOppervlakken = new DhGeOppervlakken();
            mBouwbesluitOppervlakken = new DhGeOppervlakken();
            mVloerOppervlakken = new DhGeOppervlakken();
            mBrutoVloerOppervlak = new DhGeOppervlak();
            mHeight = -1.0;
            mBouwbesluitOppervlakte = -1.0;
            mVloerOppervlakte = -1.0;
            mGebruiksOppervlakte = -1.0;
            mBrutoVloerOppervlakte = -1.0;
            mNettoVloerOppervlakte = -1.0;
            mVerliesOppervlakte = -1.0;
            mVerhuurbaarVloerOppervlakte = -1.0;
            mRoomFaces = new List<DhRuimtevlak>();
        }

        public DhGeGeometrie MaakUitInstantieBoom(DhInstantie instantieBoom)
        {
            DhGeGeometrie geo = new DhGeGeometrie();

            return geo;
        }
        
        /// <summary>
        /// Bepaalt alle vlakken van de ruimte
        /// </summary>
        /// <returns></returns>
        public static List<DhRuimtevlak> GetRoomFaces(DhInstantie roomInstance)
        {
            var roomFaces = new List<DhRuimtevlak>();

            // Wraps each face from the IRoom view's RoomFaces() in a DhRuimtevlak, keeping their
            // order, so indexes into the result match that enumeration.
            foreach (var roomFace in roomInstance.Typed<IRoom>().RoomFaces())
            {
                var ruimtevlak = new DhRuimtevlak(roomFace.Instance);
                roomFaces.Add(ruimtevlak);
            }
            return roomFaces;
        }

        /// <summary>
        /// Ruimtevlakken and BinnenOffsets are indexed in parallel, so face i uses
        /// BinnenOffsets[i]. Returns null when no face yields a piece at the height, or when the
        /// pieces cannot be ordered into one surface.
        /// </summary>
        public DhGeOppervlak OppervlakOpHoogte(List<DhRuimtevlak> Ruimtevlakken, List<double> BinnenOffsets, double Hoogte)
        {
            // The global point and angle tolerances are saved, loosened to 1.0 and 0.001 for the
            // cutting and offset steps, and restored on each return path below.
            var currentPunttolerantie = DhGePunt.PuntTolerantie;
            var currentHoektolerantie = DhGeRichting.HoekTolerantie;
            DhGePunt.PuntTolerantie = 1.0;
            DhGeRichting.HoekTolerantie = .001;

            var ruimteIndeling = new DhRuimteIndeling(Hoogte);
            var ruimteGrondSegmenten = new List<DhRuimteGrondSegment>();
            for (int i = 0; i < Ruimtevlakken.Count; i++)
            {
                // Each piece of a face cut at the level becomes a ground segment tagged with the
                // face's index i, so the offset step can find its face again.
                var oppervlakken = ruimteIndeling.SnijOppervlakkenOpNivo(Ruimtevlakken[i].Oppervlak);
                foreach (var oppervlak in oppervlakken)
                {
                    var ruimteGrondSegment = new DhRuimteGrondSegment(oppervlak, i);
                    ruimteGrondSegmenten.Add(ruimteGrondSegment);
                }
            }

            // No face produced a piece at this height, so the tolerances are restored and null is
            // returned.
            if (ruimteGrondSegmenten.Count == 0)
            {
                DhGePunt.PuntTolerantie = currentPunttolerantie;
                DhGeRichting.HoekTolerantie = currentHoektolerantie;
                return null;
            }

            // Orders the segments into one surface; null means they could not be assembled.
            var oppervlak1 = ruimteIndeling.SorteerGrondSegmenten(ruimteGrondSegmenten);

            if (oppervlak1 == null)
            {
                DhGePunt.PuntTolerantie = currentPunttolerantie;
                DhGeRichting.HoekTolerantie = currentHoektolerantie;
                return null;
            }

            // When the global outer boundary's drawing direction is negative, the outer boundary
            // is reversed before the offsets are applied.
            if (oppervlak1.GlobaleBuitenkant.Tekenrichting() < 0)
                oppervlak1.Buitenkant.DraaiOm();

            // The first member is a rectangle over the cut surface's XY bounding box, on a
            // Z-normal plane at its lowest Z. The offset outline becomes the second member, and
            // BepaalDoorsnede combines the two.
            var oppDiepte = new DhGeOppervlakken();

            oppDiepte.Add(new DhGeOppervlak(
                                new DhGeBasisVlakPlat(
                                    DhGeRichting.ZAs(),
                                    new DhGePunt(0, 0, oppervlak1.BoundingBox.ZMin)),
                                new DhGePolygoon(new[] {
                                    new DhGePunt(oppervlak1.BoundingBox.XMin,oppervlak1.BoundingBox.YMin,0),
                                    new DhGePunt(oppervlak1.BoundingBox.XMax,oppervlak1.BoundingBox.YMin,0),
                                    new DhGePunt(oppervlak1.BoundingBox.XMax,oppervlak1.BoundingBox.YMax,0),
                                    new DhGePunt(oppervlak1.BoundingBox.XMin,oppervlak1.BoundingBox.YMax,0)})));
            // Holds one offset per ground segment, in the order of ruimteGrondSegmenten; the
            // capacity only uses the outline's segment count as a hint. Example: a segment cut
            // from face 2 gets
            // Ruimtevlakken[2].CorrigeerOffsetVoorHorizontaalVlak(BinnenOffsets[2]).
            var offsets = new List<double>(oppervlak1.Buitenkant.Segmenten.Count);

            for (int i = 0; i < ruimteGrondSegmenten.Count; i++)
            {
                double offset = Ruimtevlakken[ruimteGrondSegmenten[i].RuimtevlakIndexen[0]].CorrigeerOffsetVoorHorizontaalVlak(BinnenOffsets[ruimteGrondSegmenten[i].RuimtevlakIndexen[0]]);
                offsets.Add(offset);
            }

            //Maak polygoon met offsets
            var newpol = new DhGePolygoon(oppervlak1.Buitenkant.MaakOffset(DhGeRichting.ZAs(), offsets)).VerwijderNegatieveDelen();

            // VerwijderNegatieveDelen can leave no part, and then the outline keeps its un-offset
            // boundary. Otherwise only the first remaining part replaces it.
            if (newpol.Count > 0)
                oppervlak1.Buitenkant = newpol[0];

            // Tolerances are restored before closing the boundary and calling BepaalDoorsnede, so
            // those steps run with the caller's settings.
            DhGePunt.PuntTolerantie = currentPunttolerantie;
            DhGeRichting.HoekTolerantie = currentHoektolerantie;

            oppervlak1.Buitenkant.Sluit();
            oppDiepte.Add(oppervlak1);

            var snijOppervlakken = DhGeOppervlak.BepaalDoorsnede(oppDiepte);
            // First() throws InvalidOperationException when BepaalDoorsnede returns nothing, and
            // any further results are dropped.
            var result = snijOppervlakken.First();

            return result;
        }

        /// <summary>
        /// Sets from the room instance:
        /// - mOppervlak
        /// - mHeight
        /// - mBouwbesluitOppervlakken, mBouwbesluitOppervlakte
        /// - mVloerOppervlakken, mVloerOppervlakte
        /// - mGebruiksOppervlakken, mGebruiksOppervlakte
        /// - mNettoVloerOppervlakken, mNettoVloerOppervlakte
        /// - mVerhuurbaarVloerOppervlakken, mVerhuurbaarVloerOppervlakte
        /// </summary>
        /// <param name="RoomInstance"></param>
        /// <returns>DhResultaat</returns>
        private DhResultaat GetProperties(DhInstantie RoomInstance)
        {
            if (RoomInstance == null)
                throw new System.ArgumentNullException("RoomInstance");

            ///GEOMETRIE
            var localOppervlak = GeefLokatie(RoomInstance);
            // Only a non-null, non-empty location replaces mOppervlak; otherwise the value set by
            // the constructor stays.
            if (localOppervlak != null && !localOppervlak.Empty)
                mOppervlak = localOppervlak;

            var roomHeight = RoomInstance.GeefEigenschapWaarde<double>(Property.RoomHeight);
            // A height of zero or less leaves mHeight at its current value, -1 after
            // Initialiseren.
            if (roomHeight > 0)
            {
                mHeight = roomHeight;
            }

            // Each area kind is read twice from the same property id: GetAreas parses the surface
            // list from MeetFlexData, and GeefEigenschapWaarde gives the scalar total. The list
            // always replaces the field and is empty when there is no data. The scalar is stored
            // only when above zero, so otherwise the getter sums the list.
            var roomBouwbesluitOppervlakken = GetAreas(RoomInstance, Property.RoomBuildingRegulationArea);
            mBouwbesluitOppervlakken = roomBouwbesluitOppervlakken;

            var roomBouwbesluitOppervlak = RoomInstance.GeefEigenschapWaarde<double>(Property.RoomBuildingRegulationArea);
            if (roomBouwbesluitOppervlak > 0)
            {
                mBouwbesluitOppervlakte = roomBouwbesluitOppervlak;                
            }

            var roomVloerOppervlakken = GetAreas(RoomInstance, Property.RoomFloorArea);
            mVloerOppervlakken = roomVloerOppervlakken;

            var roomVloerOppervlak = RoomInstance.GeefEigenschapWaarde<double>(Property.RoomFloorArea);
            if (roomVloerOppervlak > 0)
            {
                 mVloerOppervlakte = roomVloerOppervlak;
            }

            var roomGebruiksOppervlakken = GetAreas(RoomInstance, Property.RoomUsageArea);
            mGebruiksOppervlakken = roomGebruiksOppervlakken;
            
            var roomGebruiksOppervlak = RoomInstance.GeefEigenschapWaarde<double>(Property.RoomUsageArea);
            if (roomGebruiksOppervlak > 0)
            {
                mGebruiksOppervlakte = roomGebruiksOppervlak;
            }
            
            var roomNVOOppervlakken = GetAreas(RoomInstance, Property.NetRoomFloorArea);
            mNettoVloerOppervlakken = roomNVOOppervlakken;

            var roomNVOOppervlak = RoomInstance.GeefEigenschapWaarde<double>(Property.NetRoomFloorArea);
            if (roomNVOOppervlak > 0)
            {
                mNettoVloerOppervlakte = roomNVOOppervlak;
            }

            var roomVVOOppervlakken = GetAreas(RoomInstance, Property.RoomRentalPointsArea);
            mVerhuurbaarVloerOppervlakken = roomVVOOppervlakken;

            var roomVVOOppervlak = RoomInstance.GeefEigenschapWaarde<double>(Property.RoomRentalPointsArea);
            if (roomVVOOppervlak > 0)
            {
                mVerhuurbaarVloerOppervlakte = roomVVOOppervlak;
            }
            
            // A fresh DhResultaat is always returned; no path reports failure through it.
            return new DhResultaat();
        }

        /// <summary>
        /// Geef Location van Room as DhGeOppervlak, result null when Location is absent.
        /// </summary>
        /// <param name="Instantie"></param>
        /// <returns></returns>
        private static DhGeOppervlak GeefLokatie(DhInstantie Instantie)
        {
            // Returns null when the RoomLokatie item is not a DhItemEigenschap or its value is not
            // a DhGe2DElement. Otherwise it returns the object produced by Copy() on the element's
            // surface.
            var in2D = Instantie.Items[Property.RoomLokatie] as DhItemEigenschap;
            if (in2D == null)
                return null;

            var item = in2D.Waarde as DhGe2DElement;
            if (item != null)
                return item.Oppervlak.Copy() as DhGeOppervlak;

            return null;
        }

        /// <summary>
        /// Geef Areas of Room
        /// </summary>
        /// <param name="RuimteInstantie"></param>
        /// <param name="EigenschapId"></param>
        /// <returns></returns>
        private static DhGeOppervlakken GetAreas(DhInstantie RuimteInstantie, Guid EigenschapId)
        {
            // Starts empty, so a missing item, a non-property item or empty MeetFlexData all yield
            // an empty collection rather than null.
            DhGeOppervlakken oppervlakken = new DhGeOppervlakken();

            var instance = RuimteInstantie.GeefItem(EigenschapId) as DhItemEigenschap;
            if (instance != null)
            {
                if (!string.IsNullOrEmpty(instance.MeetFlexData))
                {
                    var content = instance.MeetFlexData;
                    var document = new XmlDocument();
                    // With XmlResolver set to null, LoadXml does not fetch external DTDs or
                    // entities referenced by the stored text.
                    document.XmlResolver = null;
                    // Malformed text makes LoadXml throw XmlException, and nothing here catches
                    // it.
                    document.LoadXml(content);
                    // The surfaces are read from the first child of the element that
                    // DhXml.XmlGetElement returns for the document's first node.
                    var element = DhXml.XmlGetElement(document.FirstChild);
                    oppervlakken.XmlRead(element.FirstChild);
                }
            }

            return oppervlakken;
        }
    }
}
