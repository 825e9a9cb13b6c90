/*
 * Builds a store of room data from an instance tree and writes room data back into the building
 * model. AnalyseerInstantieBoom walks every layout of the building and records one gross-area
 * entry per layout that has a location, plus one DhRuimte per room. Rooms do not hold their faces
 * directly; they keep indexes into a shared face list in which each face appears once, even when
 * several rooms touch it. The static helpers work the other way round: they create a room instance
 * of a chosen RuimteType, write name, height, location and area properties onto it, and classify
 * an existing instance back into a RuimteType. A room instance has to exist before
 * ZetEigenschappenRuimte or ZetEigenschappenAreas can be called for it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using LorsaLin;
using DhObject;
using DhGebouwModel;
using DhGebouwModel.Grid;
using DhGeometrie;
using GalreLin;
using Stramien.Geometrie;

namespace Stramien.Ruimte
{
    public class DhRuimteMagazijn
    {
        /// <summary>
        /// Room categories that select which instance creator is used. EnergiePrestatieRuimte and
        /// Geen have no creator, so asking for them produces no instance.
        /// </summary>
        public enum RuimteType
        {
            Verblijf,
            Bad,
            Toilet,
            Verkeer,
            Overig,
            Technisch,
            EnergiePrestatieRuimte,
            Geen
        }

        private List<DhRuimte> mRuimteLijst;
        /// <summary>
        /// Faces shared by all rooms. DhRuimte.RuimtevlakIndexen stores positions in this list, so
        /// removing or reordering entries would make existing rooms point at the wrong faces.
        /// </summary>
        private List<DhRuimtevlak> mRuimteVlakkenLijst;
        private List<DhRuimte> mBVORuimteLijst;
        private List<DhRuimtevlak> mBVORuimteVlakkenLijst;
        /// <summary>
        /// Unlike the four lists above, this list and mRestGebieden are not created by the
        /// constructor and stay null until a setter assigns them.
        /// </summary>
        private List<DhRuimte> mVerblijfsGebieden;
        private List<DhRuimte> mRestGebieden;

        public DhRuimteMagazijn()
        {
            mRuimteLijst = new List<DhRuimte>();
            mRuimteVlakkenLijst = new List<DhRuimtevlak>();
            mBVORuimteLijst = new List<DhRuimte>();
            mBVORuimteVlakkenLijst = new List<DhRuimtevlak>();
        }
        public List<DhRuimte> RuimteLijst
        {
            get { return mRuimteLijst; } 
            set { mRuimteLijst = value; }
        }
        /// <summary>
        /// Replacing this list through the setter leaves the indexes held by rooms in RuimteLijst
        /// pointing into the new list, so the two lists have to be replaced together.
        /// </summary>
        public List<DhRuimtevlak> RuimteVlakkenLijst
        {
            get { return mRuimteVlakkenLijst; }
            set { mRuimteVlakkenLijst = value; }
        }
        public List<DhRuimte> BVORuimteLijst
        {
            get { return mBVORuimteLijst; }
            set { mBVORuimteLijst = value; }
        }
        public List<DhRuimtevlak> BVORuimteVlakkenLijst
        {
            get { return mBVORuimteVlakkenLijst; }
            set { mBVORuimteVlakkenLijst = value; }
        }
        public List<DhRuimte> VerblijfsGebieden
        {
            get { return mVerblijfsGebieden; }
            set { mVerblijfsGebieden = value; }
        }
        public List<DhRuimte> RestGebieden
        {
            get { return mRestGebieden; }
            set { mRestGebieden = value; }
        }

        /// <summary>
        /// Results are appended to the existing lists and never cleared, so a second call adds the
        /// same rooms and gross-area entries again. Faces are the exception: they are matched by
        /// ObjectId and are not added twice. The returned DhResultaat is always a new default
        /// instance.
        /// </summary>
        public DhResultaat AnalyseerInstantieBoom(DhInstantie instantieBoom)
        {
            foreach (ITypedInstance<ILayoutConstruction> shellLayout in instantieBoom.Typed<IBuilding>().Layouts())
            {
                // The storey level is the z value of the last column returned for the layout's
                // top-level construction transformation. It is shared by the gross-area entry and
                // by every room of this layout.
                double storeyLelvel =
                        ConstructionGeometry.GetTopLevelConstructionTransformation(shellLayout.Instance, false).GeefKolommen().Last().z;

                // A layout without a location item, or with an empty location value, gets no
                // gross-area entry but its rooms are still processed.
                if (shellLayout.Instance.Items["lokatie"] != null && shellLayout.Instance.Items["lokatie"].Waarde != null)
                {
                    object geometry = shellLayout.Instance.Items["lokatie"].Waarde;
                    DhRuimte bvoRuimte = new DhRuimte();
                    bvoRuimte.StoreyLevel= storeyLelvel;
                    bvoRuimte.BrutoVloerOppervlak = (geometry as DhGe2DElement).Oppervlak;
                    this.BVORuimteLijst.Add(bvoRuimte);
                }
                List<DhInstantie> rooms = shellLayout.Rooms().Instances();
                if (rooms != null)
                {
                    foreach (DhInstantie room in rooms)
                    {
                        room.GeefEigenschapWaarde<string>(Property.Name(room), null, true, true);
                        DhRuimte ruimte = null;

                        // alle vlakken - ook de buitenvlakken
                        List<DhInstantie> roomFaces = room.Typed<IRoom>().RoomFaces().Instances();
                        // Every room gets its own DhRuimte, built from the instance and the storey
                        // level of its layout.
                        ruimte = new DhRuimte(room, storeyLelvel, null);

                        foreach (DhInstantie roomFace in roomFaces)
                        {
                            // controleer op bestaan
                            int index = mRuimteVlakkenLijst.FindIndex(existingFace => existingFace.InstantieId == roomFace.ObjectId);
                            // Index assignment, traced: room A with faces f1 and f2 gets indexes 0
                            // and 1. Room B with faces f2 and f3 finds f2 at index 1 and appends
                            // f3 at index 2, so B stores indexes 1 and 2.
                            if (index < 0)
                            {
                                DhRuimtevlak ruimtevlak = new DhRuimtevlak(roomFace);
                                Guid constructieId = ruimtevlak.ConstructieId;
                                mRuimteVlakkenLijst.Add(ruimtevlak);
                                // Right after the Add, the new face is the last entry, so Count -
                                // 1 is its index.
                                ruimte.RuimtevlakIndexen.Add(mRuimteVlakkenLijst.Count - 1);
                            }
                            else 
                            {
                                ruimte.RuimtevlakIndexen.Add(index);
                            }
                        }
                        if (ruimte != null)
                        {
                            mRuimteLijst.Add(ruimte);
                        }
                    } // ruimte behandeld
                }
            }
            return new DhResultaat();
        }
        /// <summary>
        /// Each old area passes its InstantieId to the first new area with exactly the same Naam.
        /// The comparison is case-sensitive. New areas without a match keep their own id, and later
        /// duplicates of a name receive nothing. The lists themselves are not changed.
        /// </summary>
        public DhResultaat WijzigGebieden(List<DhRuimte> OudeVerblijfsGebieden, List<DhRuimte> NieuweGebieden)
        {
            foreach (DhRuimte OudVerblijfsGebied in OudeVerblijfsGebieden)
            {
                bool bFound = false;
                foreach (DhRuimte NieuwGebied in NieuweGebieden)
                    if (OudVerblijfsGebied.Naam == NieuwGebied.Naam)
                    {
                        NieuwGebied.InstantieId = OudVerblijfsGebied.InstantieId;
                        bFound = true;
                        break;
                    }
            }
            foreach (DhRuimte NieuwGebied in NieuweGebieden)
            {
                Guid id = NieuwGebied.InstantieId;
            }
            return new DhResultaat();
        }
        // maakt instantie
        public static DhInstantie MaakRuimteInstantie(DhGebouwModel.DhInstantiesModel buildingModel, DhModel searchModel, DhRuimte Ruimte, RuimteType _RuimteType)
        {
            DhInstantie RoomInstance= null;
            // Toilet rooms are renamed to "Toiletruimte" on the DhRuimte the caller passed in, so
            // the caller sees the new name. For EnergiePrestatieRuimte and Geen, RoomInstance
            // stays null.
            switch (_RuimteType)
            {
                case RuimteType.Verblijf:
                    RoomInstance = DhInstanceCreator.InstantiateResidentialRoom(buildingModel, searchModel, Ruimte.Naam);
                    break;
                case RuimteType.Bad:
                    RoomInstance = DhInstanceCreator.InstantiateBathRoom(buildingModel, searchModel, Ruimte.Naam);
                    break;
                case RuimteType.Toilet:
                    Ruimte.Naam = "Toiletruimte";
                    RoomInstance = DhInstanceCreator.InstantiateToiletRoom(buildingModel, searchModel, Ruimte.Naam);
                    break;
                case RuimteType.Verkeer:
                    RoomInstance = DhInstanceCreator.InstantiateCirculation(buildingModel, searchModel, Ruimte.Naam);
                    break;
                case RuimteType.Overig:
                    RoomInstance = DhInstanceCreator.InstantiatemiscRoom(buildingModel, searchModel, Ruimte.Naam);
                    break;
                case RuimteType.Technisch:
                    RoomInstance = DhInstanceCreator.InstantiateTechnicalRoom(buildingModel, searchModel, Ruimte.Naam);
                    break;
                case RuimteType.EnergiePrestatieRuimte:
                    break;
                case RuimteType.Geen:
                    break;
            }
            // Linking the DhRuimte to its instance happens only when an instance was created. For
            // the types without a creator, the room keeps its previous InstantieId and the method
            // returns null.
            if (RoomInstance != null)
                Ruimte.InstantieId = RoomInstance.ObjectId;
            return RoomInstance;
        }
        /// <summary>
        /// Same choice of creator as MaakRuimteInstantie. In addition, each created instance is
        /// added to the given tree under the ConstructionRooms structure item. For
        /// EnergiePrestatieRuimte and Geen, nothing is created or added.
        /// </summary>
        public static DhInstantie MaakRuimteInInstantieboom(DhInstantie Instantieboom, DhGebouwModel.DhInstantiesModel buildingModel, DhModel searchModel, DhRuimte Ruimte, RuimteType _RuimteType)
        {
            DhInstantie RoomInstance= null;
            switch (_RuimteType)
            {
                case RuimteType.Verblijf:
                    RoomInstance = DhInstanceCreator.InstantiateResidentialRoom(buildingModel, searchModel, Ruimte.Naam);
                    InstanceTree.AddStructureItem(Instantieboom, StructureItem.ConstructionRooms, RoomInstance);
                    break;
                case RuimteType.Bad:
                    RoomInstance = DhInstanceCreator.InstantiateBathRoom(buildingModel, searchModel, Ruimte.Naam);
                    InstanceTree.AddStructureItem(Instantieboom, StructureItem.ConstructionRooms, RoomInstance);
                    break;
                case RuimteType.Toilet:
                    Ruimte.Naam = "Toiletruimte";
                    RoomInstance = DhInstanceCreator.InstantiateToiletRoom(buildingModel, searchModel, Ruimte.Naam);
                    InstanceTree.AddStructureItem(Instantieboom, StructureItem.ConstructionRooms, RoomInstance);
                    break;
                case RuimteType.Verkeer:
                    RoomInstance = DhInstanceCreator.InstantiateCirculation(buildingModel, searchModel, Ruimte.Naam);
                    InstanceTree.AddStructureItem(Instantieboom, StructureItem.ConstructionRooms, RoomInstance);
                    break;
                case RuimteType.Overig:
                    RoomInstance = DhInstanceCreator.InstantiatemiscRoom(buildingModel, searchModel, Ruimte.Naam);
                    InstanceTree.AddStructureItem(Instantieboom, StructureItem.ConstructionRooms, RoomInstance);
                    break;
                case RuimteType.Technisch:
                    RoomInstance = DhInstanceCreator.InstantiateTechnicalRoom(buildingModel, searchModel, Ruimte.Naam);
                    InstanceTree.AddStructureItem(Instantieboom, StructureItem.ConstructionRooms, RoomInstance);
                    break;
                case RuimteType.EnergiePrestatieRuimte:
                    break;
                case RuimteType.Geen:
                    break;
            }
            if (RoomInstance != null)
                Ruimte.InstantieId = RoomInstance.ObjectId;

            return RoomInstance;
        }
        /// <summary>
        /// The instance location is always replaced by a 2D element made from Room.Oppervlak. The
        /// name and the height are written only when they carry a value, so an empty name or a
        /// height of zero or less leaves the current property untouched.
        /// </summary>
        public static DhResultaat ZetEigenschappenRuimte(DhRuimte Room, DhInstantie RoomInstance, DhGebouwModel.DhInstantiesModel buildingModel)
        {
            // verwerk eventueel aanpassing zone van de ruimte
            buildingModel.WijzigInstantieLokatie(RoomInstance.ObjectId, new DhGe2DElement(Room.Oppervlak, new DhGeSchaalSet(true)));

            // naam
            if (Room.Naam != "")
            {
                // The name item is looked up by the name property that belongs to this instance,
                // and its value is overwritten directly.
                RoomInstance.Items[Property.Name(RoomInstance)].Waarde = Room.Naam;
            }

            // hoogte
            double hoogte = Room.Height;
            if (hoogte > 0)
            {
                RoomInstance.ZetEigenschap(Property.RoomHeight, hoogte);
            }
            return new DhResultaat();
        }
        /// <summary>
        /// Writes five areas. The building-regulation, floor and usage areas are always written,
        /// even when they are zero. The net floor area and the rental area are written only when
        /// greater than zero. For all five, SetAreas then stores the detailed surfaces behind the
        /// total, when the room has them.
        /// </summary>
        public static DhResultaat ZetEigenschappenAreas(DhRuimte Room, DhInstantie RoomInstance, DhGebouwModel.DhInstantiesModel buildingModel)
        {
            // bbl oppervlakte
            double bblArea = Room.BouwbesluitOppervlakte;
            RoomInstance.ZetEigenschap(Property.RoomBuildingRegulationArea, bblArea);
            SetAreas(RoomInstance, Property.RoomBuildingRegulationArea, Room.BouwbesluitOppervlakken);

            // vloerOppervlak
            double vloerOppervlak = Room.VloerOppervlakte;
            RoomInstance.ZetEigenschap(Property.RoomFloorArea, vloerOppervlak);
            SetAreas(RoomInstance, Property.RoomFloorArea, Room.mVloerOppervlakken);

            // gebruiksoppervlak
            double gebrOppervlak = Room.GebruiksOppervlakte;
            RoomInstance.ZetEigenschap(Property.RoomUsageArea, gebrOppervlak);
            SetAreas(RoomInstance, Property.RoomUsageArea, Room.mGebruiksOppervlakken);

            // netto vloeroppervlak
            double netVloerOpp = Room.NettoVloerOppervlakte;
            if (netVloerOpp > 0)
            {
                RoomInstance.ZetEigenschap(Property.NetRoomFloorArea, netVloerOpp);
            }
            SetAreas(RoomInstance, Property.NetRoomFloorArea, Room.mNettoVloerOppervlakken);

            // verhuurbaar vloeroppervlak
            double verhuurbaarVloerOpp = Room.VerhuurbaarVloerOppervlakte;
            if (verhuurbaarVloerOpp > 0)
            {
                RoomInstance.ZetEigenschap(Property.RoomRentalPointsArea, verhuurbaarVloerOpp);
            }
            SetAreas(RoomInstance, Property.RoomRentalPointsArea, Room.mVerhuurbaarVloerOppervlakken);
            return new DhResultaat();
        }

        /// <summary>
        /// Starts from Verblijf and runs every check in order, each match overwriting the previous
        /// one. The last matching check therefore wins: EnergiePrestatieRuimte beats Bad, Bad beats
        /// Verkeer, and so on. Example: an instance that is both a toilet room and a bath room
        /// gives Bad. An instance that matches no check gives Verblijf.
        /// </summary>
        public static RuimteType BepaalRuimteType(DhInstantie RuimteInstantie)
        {
            RuimteType RuimTp= RuimteType.Verblijf;
            if (DhInstanceQuery.IsResidentialRoom(RuimteInstantie))
                RuimTp = RuimteType.Verblijf;
            if (DhInstanceQuery.IsToiletRoom(RuimteInstantie))
                RuimTp = RuimteType.Toilet;
            if (DhInstanceQuery.IsMiscRoom(RuimteInstantie))
                RuimTp = RuimteType.Overig;
            if (DhInstanceQuery.IsTechnicalRoom(RuimteInstantie))
                RuimTp = RuimteType.Technisch;
            if (DhInstanceQuery.IsCirculationRoom(RuimteInstantie))
                RuimTp = RuimteType.Verkeer;
            if (DhInstanceQuery.IsBathRoom(RuimteInstantie))
                RuimTp = RuimteType.Bad;
            if (DhInstanceQuery.IsEnergiePrestatieRuimte(RuimteInstantie))
                RuimTp = RuimteType.EnergiePrestatieRuimte;

            return RuimTp;

        }
        /// <summary>
        /// Runs only when the property item exists as a DhItemEigenschap and surfaces were
        /// supplied. Otherwise it does nothing and keeps any earlier data.
        /// </summary>
        private static void SetAreas(DhInstantie RuimteInstantie, Guid EigenschapId, DhGeOppervlakken Oppervlakken)
        {
            if (RuimteInstantie.GeefItem(EigenschapId) is DhItemEigenschap item
                && Oppervlakken != null)
            {
                XmlDocument docMeet = new XmlDocument();
                // The surfaces are written under an element named "DhGeOppervlakken", created for
                // a fresh document. The resulting XML text is stored as the item's MeetFlexData,
                // replacing its previous value.
                XmlNode docMeetNode = DhXml.XmlCreateElement(docMeet, "DhGeOppervlakken");
                Oppervlakken.XmlWrite(docMeetNode);
                item.MeetFlexData = docMeet.InnerXml;
            }

        }
     
    }
}
