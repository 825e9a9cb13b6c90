using System;
using System.Collections.Generic;

using DorviNo;
using DhGeometrie;
using LorsaLin;
using DhObject;
using DhDbData;
using DhDbData.Info;
using DhDocument;

namespace DhGebouwModel
{
    /// <summary>
    /// Instantiemodel met specifieke instantiefuncties
    /// </summary>
    public partial class DhInstantiesModel
    {
        #region Lees functies

        /// <summary>
        /// Geef de deelobjecten (Discipline, Naam, Kenmerk) van een persoonsinstantie
        /// </summary>
        /// <param name="PersoonId">persooninstantie</param>
        /// <param name="Naam">naam van de persoon</param>
        /// <param name="Discipline">naam van de discipline waarbij de persoon hoort</param>
        /// <param name="Kenmerk">optioneel volgende kenmerk</param>
        public void GeefPersoonDeelObjecten(Guid PersoonId, out string Naam, out string Discipline, out string Kenmerk)
        {
            // *** Controles ***
            if (mGebouwModel == null)
            {
                throw new LorsaLin.DhException("Er is nog geen gebouwmodel geopend");
            }
            DhDbObject PersoonObject = mGebouwModel[PersoonId];
            if (!(PersoonObject is DhObject.DhInstantie))
            {
                throw new LorsaLin.DhException("Object is geen instantie in het gebouwmodel");
            }
            DhInstantie PersoonInstantie = PersoonObject as DhInstantie;
            // Persoon instantie heeft deelobjecten: (Discipline, Naam, Kenmerk)
            if (PersoonInstantie.Klasse != DorviNo.DhDbKlasseEnum.PS)
            {
                throw new LorsaLin.DhException(PersoonId.ToString() + " is geen persoon");
            }
            // Each of name, discipline and feature must occur exactly once; zero or more than one
            // part throws, even though the messages speak only of missing.
            DhDbObjectenLijst DeelObjecten = PersoonInstantie.GeefDeelObjecten(DorviNo.DhDbKlasseEnum.PSNM);
            if (DeelObjecten.Count != 1)
            {
                throw new LorsaLin.DhException("Persoon instantie heeft geen naam");
            }
            Naam = DeelObjecten[0].Naam;
            DeelObjecten = PersoonInstantie.GeefDeelObjecten(DorviNo.DhDbKlasseEnum.PSDIS);
            if (DeelObjecten.Count != 1)
            {
                throw new LorsaLin.DhException("Persoon instantie heeft geen discipline");
            }
            Discipline = DeelObjecten[0].Naam;
            DeelObjecten = PersoonInstantie.GeefDeelObjecten(DorviNo.DhDbKlasseEnum.PSKM);
            if (DeelObjecten.Count != 1)
            {
                throw new LorsaLin.DhException("Persoon instantie heeft geen kenmerk");
            }
            Kenmerk = DeelObjecten[0].Naam;
        }

        /// <summary>
        /// Return alle instanties van het klasse Persoon
        /// </summary>
        public DhBasisGuidLijst GeefAllePersonen()
        {
            // *** Controles ***
            if (mGebouwModel == null)
            {
                throw new LorsaLin.DhException("Er is nog geen gebouwmodel geopend");
            }
            // *** Alle Instanties van het type persoon ***
            DhBasisGuidLijst InstantieIds = GeefInstantiesVanType(DorviNo.DhDbKlasseEnum.PS);
            return InstantieIds;
        }

        /// <summary>
        /// Geef alle personen van een bepaalde aktiviteit instantie (bestaat uit alle personen die via specificeren, standaard, inhoud en/of uitsluiten) met de aktiviteit in relatie staan
        /// </summary>
        public DhBasisGuidLijst GeefAktiviteitPersonen(Guid AktiviteitId)
        {
            // *** Controles ***
            if (mGebouwModel == null)
            {
                throw new LorsaLin.DhException("Er is nog geen gebouwmodel geopend");
            }
            // A missing id and an object that is not an instance give the same not-found error.
            DhInstantie Instantie = mGebouwModel[AktiviteitId] as DhInstantie;
            if (Instantie == null)
            {
                throw new LorsaLin.DhException("Object " + AktiviteitId.ToString() + " niet gevonden");
            }
            if (Instantie.Klasse != DorviNo.DhDbKlasseEnum.AKT)
            {
                throw new LorsaLin.DhException(AktiviteitId.ToString() + " is geen aktiviteit");
            }
            // The relation id held in mStandaardRelatie is used here.
            return GeefRelaties(Instantie, DorviNo.DhDbKlasseEnum.PS, mStandaardRelatie);
        }

        /// <summary>
        /// Geef de personen van een aktiviteit in een bepaalde relatie (implementatie met RelatieId)
        /// </summary>
        public DhBasisGuidLijst GeefAktiviteitPersonen(Guid AktiviteitId, Guid RelatieId)
        {
            // *** Controles ***
            if (mGebouwModel == null)
            {
                throw new LorsaLin.DhException("Er is nog geen gebouwmodel geopend");
            }
            DhInstantie Instantie = mGebouwModel[AktiviteitId] as DhInstantie;
            if (Instantie == null)
            {
                throw new LorsaLin.DhException("Object " + AktiviteitId.ToString() + " niet gevonden");
            }
            if (Instantie.Klasse != DorviNo.DhDbKlasseEnum.AKT)
            {
                throw new LorsaLin.DhException(AktiviteitId.ToString() + " is geen aktiviteit");
            }
            return GeefRelaties(Instantie, DorviNo.DhDbKlasseEnum.PS, RelatieId);
        }


        /// <summary>
        /// Geef de personen van een aktiviteit in een bepaalde relatie (implementatie met RelatieNaam)
        /// </summary>
        public DhBasisGuidLijst GeefAktiviteitPersonen(Guid AktiviteitId, string RelatieNaam)
        {
            // *** Controles ***
            if (mGebouwModel == null)
            {
                throw new LorsaLin.DhException("Er is nog geen gebouwmodel geopend");
            }
            DhInstantie Instantie = mGebouwModel[AktiviteitId] as DhInstantie;
            if (Instantie == null)
            {
                throw new LorsaLin.DhException("Object " + AktiviteitId.ToString() + " niet gevonden");
            }
            if (Instantie.Klasse != DorviNo.DhDbKlasseEnum.AKT)
            {
                throw new LorsaLin.DhException(AktiviteitId.ToString() + " is geen aktiviteit");
            }
            // The relation is looked up by name among the items of this instance; an item that is
            // not a structure item counts as unknown.
            DhItemOpbouw Relatie = Instantie.Items[RelatieNaam] as DhItemOpbouw;
            if (Relatie == null)
            {
                throw new LorsaLin.DhException("Object " + AktiviteitId.ToString() + " kent geen relatie " + RelatieNaam);
            }
            return GeefRelaties(Instantie, DorviNo.DhDbKlasseEnum.PS, Relatie.ObjectId);
        }

        /// <summary>
        /// Bepaal de relatie van een ruimte met een gat 
        /// </summary>
        public bool HoortGatBijRuimte(DhGe3DExtrusie ruimte, DhGePolylijn kozijnLokatie)
        {
            // Without a frame location no opening can belong to the room, so a null location is
            // answered with false instead of an exception.
            if (kozijnLokatie == null) return false;

            //De kozijnLijn verticaal uitrekken met 500 aan beide zijden
            DhGePolygoon ruimteLokatie = ruimte.Basis.BasisVlak.TransformeerNaarGlobaal(ruimte.Basis.Buitenkant);
            ruimteLokatie = ruimteLokatie.Projecteer(new DhGeBasisVlakPlat());
            DhGeRichting normaalRichting = kozijnLokatie.GeefStartRichting();
            normaalRichting.Normaliseer();
            // Crossing the plan direction of the frame's start with the Z axis gives a horizontal
            // vector perpendicular to the frame, scaled to 500 units. For a frame from (0,0) to
            // (1000,0), this vector has length 500 along the Y axis.
            DhGeRichting lengteRichting = 500.0 * normaalRichting.UitProduct(DhGeRichting.ZAs());
            // Only the first segment of the frame polyline is used. Its ends are flattened to z =
            // 0 and shifted 500 to both sides, which makes a rectangle. In the example above, the
            // rectangle is 1000 long and spans y from -500 to 500, so it also catches a room
            // outline that lies against either face of the wall.
            DhGePolygoon kozijnLokatieVlak = new DhGePolygoon(new DhGePunt[] {
                new DhGePunt(kozijnLokatie[0].BeginPunt.x, kozijnLokatie[0].BeginPunt.y, 0.0) + (DhGePunt)lengteRichting,
                new DhGePunt(kozijnLokatie[0].EindPunt.x, kozijnLokatie[0].EindPunt.y, 0.0) + (DhGePunt)lengteRichting,
                new DhGePunt(kozijnLokatie[0].EindPunt.x, kozijnLokatie[0].EindPunt.y, 0.0) - (DhGePunt)lengteRichting,
                new DhGePunt(kozijnLokatie[0].BeginPunt.x, kozijnLokatie[0].BeginPunt.y, 0.0) - (DhGePunt)lengteRichting
            });

            //splitsen van de lijnen
            ruimteLokatie.SnijEnSplits(kozijnLokatieVlak);
            kozijnLokatieVlak.SnijEnSplits(ruimteLokatie);

            //bepalen overkomende polygonen
            DhGeOppervlakken lijnVlakken = new DhGeOppervlakken();
            lijnVlakken.Add(new DhGeOppervlak(ruimteLokatie));
            lijnVlakken.Add(new DhGeOppervlak(kozijnLokatieVlak));

            //bepalen doorsnede lijn en de polygoon
            return (ruimteLokatie.GeefDoorsnede(kozijnLokatieVlak).Count > 0 || DhGeOppervlak.BepaalDoorsnede(lijnVlakken).Count > 0);
        }

        /// <summary>
        /// Geeft een object uit het model met het objectId
        /// </summary>
        public DhObject.DhDbObject GeefDbObject(Guid ObjectId)
        {
            return mGebouwModel[ObjectId];
        }
        #endregion

        #region Protected members

        /// <summary>
        /// Lees alle instanties van het type uit het magazijn in in het model
        /// </summary>
        public void LeesMagazijnObjectenIn(DorviNo.DhDbKlasseEnum Klasse)
        {
            // A class without an object type gives null here, and reading it would then fail.
            DhDbObjectType ObjectType = AldeRenDictionary.ObjectType(Klasse);
            LeesMagazijnObjectenIn(ObjectType);
        }

        /// <summary>
        /// Voegt een object direkt aan het model toe, maar slaat het niet op
        /// </summary>
        public void VoegTijdelijkBouwObjectToe(DhObject.DhBouwObject BouwObject)
        {
            // The object only lives in memory; its change status is left alone here.
            mGebouwModel.VoegObjectToe(BouwObject);
        }

        /// <summary>
        /// Registreer de (bronmodel) magazijn id en database groep id
        /// </summary>
        protected void RegistreerMagazijnEnDatabaseGroep(DhInstantiesModel bronModel, bool IsLokaal)
        {
            mLokaalMagazijn = IsLokaal;
            // The store and database group are taken over from the source model, so both models
            // read from the same store.
            mMagazijnDbId = bronModel.mMagazijnDbId;
            mLokaleDbgId = bronModel.mLokaleDbgId;
        }

        /// <summary>
        /// Registreer de database van waaruit het model gelezen wordt
        /// </summary>
        protected void ZetDatabase(DhGebouwModelDatabase database)
        {
            mDatabase = database;
        }

        /// <summary>
        /// Zet het ZP id (bestanden id van het zelfferproduct in diens bestanden database)
        /// </summary>
        protected void ZetZPid(Guid ZPid)
        {
            mZPid = ZPid;
        }

        /// <summary>
        /// Geef de id van de database in wat het magazijn en het object model ondergebracht is
        /// </summary>
        protected Guid GeefDatabaseId()
        {
            // Requires ZetDatabase to have been called first.
            return mDatabase.DbId;
        }

        /// <summary>
        /// Geef de globale database groep
        /// </summary>
        protected Guid GeefDatabaseGroep()
        {
            return mLokaleDbgId;
        }

        /// <summary>
        /// De instanties zonder bron zijn het magazijn voor het gebouwmodel
        /// </summary>
        protected DhModel GeefBronModel()
        {
            return mGebouwModel.BronModel;
        }       

        /// <summary>
        /// Registreer de magazijn id
        /// </summary>
        protected void RegistreerMagazijn(Guid MagazijnDbId, bool IsLokaal)
        {
            mLokaalMagazijn = IsLokaal;
            mMagazijnDbId = MagazijnDbId;
        }

        /// <summary>
        /// Registreer de lokale database groep
        /// </summary>
        protected void RegistreerDatabaseGroep(Guid DatabaseGroepId)
        {
            mLokaleDbgId = DatabaseGroepId;
        }

        /// <summary>
        /// De instanties zonder bron zijn het magazijn voor het gebouwmodel
        /// Het resultaat is een lijst met bouwobjecten van het uit het model gebouwde gebouwmodel
        /// </summary>
        protected DhDbObjectenLijst LeesModel(DhGebouwModel bronModel, bool LeesCompleet, string Naam)
        {
            // The store of the given model is used as source, and its database id as the id of the
            // new model.
            return LeesModel(bronModel.mGebouwModel.BronModel, bronModel.mGebouwModel.DatabaseId, LeesCompleet, Naam);
        }

        /// <summary>
        /// De instanties zonder bron zijn het magazijn voor het gebouwmodel
        /// Het resultaat is een lijst met bouwobjecten van het uit het model gebouwde gebouwmodel
        /// </summary>
        protected DhDbObjectenLijst LeesModel(DhModel MagazijnModel, Guid ModelDbId, bool LeesCompleet, string Naam)
        {
            //maakt een nieuwe gebouwmodel
            mGebouwModel = new DhModel();
            // The database id, group id and source model must be set before reading, because
            // reading and resolving sources use them.
            mGebouwModel.DatabaseId = ModelDbId;
            mGebouwModel.DatabaseGroepId = mLokaleDbgId;
            mGebouwModel.BronModel = MagazijnModel; //Hierdoor worden ook de bronverwijzingen van alle instanties in het gebouwmodel beschikbaar
            mGebouwModel.InstantiesModel = (object)this; // Hierdoor worden ook de instanties fucties van dit model toegegankelijk via de instantie class

            //lees het gebouwmodel
            bool ConverterenMoet = false;
            if (LeesCompleet)
            {
                mGebouwModel.Lezen();
            }
            else
            {
                // In incomplete mode the building objects are read along with the model; the
                // return value says whether stored records still need conversion.
                ConverterenMoet = mGebouwModel.LezenIncompleet(true); //bouwobjecten worden automatisch bij deze mode gelezen
            }

            // Lees alle Instanties in uit de database
            DhDbObjectenLijst InstantieLijst = LeesInstantiesIn(ConverterenMoet);

            // Reading marks objects as changed; the status is reset so that a freshly read model
            // counts as unchanged.
            mGebouwModel.WijzigStatus = LorsaLin.eWijzigStatus.DhOnbepaald;

            //geeft het gebouwmodel een naam
            mGebouwModel.Naam = Naam;

            return InstantieLijst;
        }

        #endregion

        #region Private

        #region Lees functies van het magazijn

        private Guid ZoekDeelObject(DorviNo.DhDbKlasseEnum DeelObjectType, string Naam)
        {
            Guid DeelObjectId = System.Guid.Empty;

            // *** lees alle objecten uit het DeelObjectType uit het magazijn in het model ***
            DhDbObjectType DbObjectType = AldeRenDictionary.ObjectType(DeelObjectType);
            if (DbObjectType == null)
            {
                return DeelObjectId;
            }
            LeesMagazijnObjectenIn(DbObjectType);
            DhBasisGuidLijst Ids = mGebouwModel.GeefObjecten(DeelObjectType);
            // *** Zoek het deelobject ***
            int i = 0;
            // The loop stops at the first match, so with duplicate names the first id in model
            // order wins. Guid.Empty means nothing was found, or the class has no object type.
            while (i < Ids.Count && DeelObjectId == System.Guid.Empty)
            {
                DhDbObject DbObject = mGebouwModel[Ids[i]];
                string ObjectNaam = DbObject.Naam;
                // A null or empty search name matches an object whose name is empty or a single
                // space.
                if (string.IsNullOrEmpty(Naam))
                {
                    if ((ObjectNaam == "") || (ObjectNaam == " "))
                    {
                        DeelObjectId = Ids[i];
                    }
                }
                else if (ObjectNaam == Naam)
                {
                    DeelObjectId = Ids[i];
                }
                i++;
            }
            return DeelObjectId;
        }
        private Guid ZoekBouwObject(DorviNo.DhDbKlasseEnum BouwObjectType, DhBasisGuidLijst DeelObjectIds)
        {
            Guid BouwObjectId = System.Guid.Empty;

            // *** lees alle bouwobjecten uit het BouwObjectType uit het magazijn in het model ***
            DhDbObjectType DbObjectType = AldeRenDictionary.ObjectType(BouwObjectType);
            if (DbObjectType == null)
            {
                return BouwObjectId;
            }
            LeesMagazijnObjectenIn(DbObjectType);
            DhBasisGuidLijst Ids = mGebouwModel.GeefObjecten(BouwObjectType);

            // *** Zoek het bouwobject ***
            int i = 0;
            // Returns the first building object of the type whose parts contain every id in
            // DeelObjectIds. Extra parts on the object are allowed. An empty id list matches the
            // first object read.
            while (i < Ids.Count && BouwObjectId == System.Guid.Empty)
            {
                DhDbObject DbObject = mGebouwModel[Ids[i]];
                DhBouwObject BouwObject = DbObject as DhBouwObject;
                // This assumes every object of the building-object type is a DhBouwObject; any
                // other object would be null here.
                DhDbObjectenLijst BouwObjectDelen = BouwObject.GeefDeelObjecten();
                bool Gevonden = true;
                int j = 0;
                while (j < DeelObjectIds.Count & Gevonden)
                {
                    int Index = BouwObjectDelen.IndexOf(DeelObjectIds[j]);
                    Gevonden = Index >= 0;
                    j++;
                }
                if (Gevonden)
                {
                    BouwObjectId = Ids[i];
                }
                i++;
            }
            return BouwObjectId;
        }

        #endregion

        #region Lees functies van het gebouwmodel

        /// <summary>
        /// Lees alle hulpzinvolle objecten in
        /// </summary>
        void LeesMagazijnObjectenIn(DorviNo.DhDbObjectType ObjectType)
        {
            // *** Controleer of het object al gelezen is ***
            if (!mKlasseGelezen[ObjectType.KlasseIndex])
            {
                // *** Check of er objecten van dit type in het magazijn staan ***
                System.Collections.Generic.List<DhDbInfoAlgObject> MagazijnObjecten = DhDbAlgObject.LeesLijst(
                    ObjectType.KlasseId, DhDbAlgObjectType.Onbepaald, false, false, mMagazijnDbId, 0);
                // When the store returns no list, the class is not marked as read, so a later call
                // tries again.
                if (MagazijnObjecten == null)
                {
                    return;
                }

                // *** Lees de instanties in van het model ***
                for (int i = 0; i < MagazijnObjecten.Count; i++)
                {
                    DhDbInfoAlgObject Info = MagazijnObjecten[i];

                    // Kijk of het object al in het gebouwmodel aanwezig is
                    if (mGebouwModel[Info.Record.Id] == null)
                    {
                        mGebouwModel.LeesObjectUitDb(Info.Record.Id);
                    }
                }
                // Markeer dat de klasse gelezen is
                mKlasseGelezen[ObjectType.KlasseIndex] = true;
            }
        }

        /// <summary>
        /// Lees alle instanties in uit de database in dit tijdelijke gebouwmodel
        /// </summary>
        DhDbObjectenLijst LeesInstantiesIn(bool ConverterenMoet)
        {
            DhDbObjectenLijst InstantieLijst = new DhDbObjectenLijst();
            DhDbAlgObjectType ObjectType = DhDbAlgObjectType.InstantiePlaatsingBouwobject;
            // When the incomplete read reports that conversion is needed, plain records are read
            // instead of instances. Converteer below then brings them up to date.
            if (ConverterenMoet)
            {
                ObjectType = DhDbAlgObjectType.Onbepaald;
            }
            var InstantieRecs = DhDbAlgObject.LeesLijst(DhDbDataManager.WildCardGuid, ObjectType, false, false, mGebouwModel.DatabaseId, 0);
            if (InstantieRecs == null)
            {
                return InstantieLijst;
            }

            // *** Lees alle instanties van het gebouwmodel ***
            for (int i = 0; i < InstantieRecs.Count; i++)
            {
                DhDbInfoAlgObject Info = InstantieRecs[i];

                // Kijk of het object al in het gebouwmodel aanwezig is
                if (mGebouwModel[Info.Record.Id] == null)
                {
                    mGebouwModel.LeesObjectUitDb(Info.Record.Id);
                }
            }

            // *** Zoek alle bouwobjecten op ***
            for (int i = 0; i < InstantieRecs.Count; i++)
            {
                DhDbInfoAlgObject Info = InstantieRecs[i];
                // Records that are not building objects are loaded but left out of the result.
                DhBouwObject BouwObject = mGebouwModel.Objecten[Info.Record.Id] as DhBouwObject;
                if (BouwObject != null)
                {
                    InstantieLijst.Add(BouwObject);
                    BouwObject.BepaalBronnen();
                }
            }
            // Conversion runs after all sources are determined, on the fully loaded model.
            mGebouwModel.Converteer("");
            return InstantieLijst;
        }

        #endregion

        #region Instantie functies

        DhBouwObject GeefInstantieBronObject(DhInstantie Instantie)
        {
            DhInstantie DeInstantie = Instantie;
            DhBouwObject Bronobject = null;
            // Follows the source chain from instance to instance. The result is the first
            // non-instance building object found. When the chain ends at a missing or other
            // object, the result is the last instance visited that is itself a building object,
            // which can be null.
            while (DeInstantie != null)
            {
                Bronobject = DeInstantie as DhBouwObject;
                Guid BronId = DeInstantie.BronVerwijzing;
                DhDbObject BronObject = mGebouwModel[BronId];
                if (BronObject is DhInstantie)
                {
                    DeInstantie = BronObject as DhInstantie;
                }
                else if (BronObject is DhBouwObject)
                {
                    Bronobject = BronObject as DhBouwObject;
                    DeInstantie = null;
                }
                else
                {
                    DeInstantie = null;
                }
            }
            return Bronobject;
        }

        #region Relatie functies

        void VoegRelatieToe(DhInstantie InstantieVan, Guid RelatieId, DhInstantie InstantieNaar)
        {
            // Ensures the relation item exists on the source instance. When it is missing, it is
            // derived from the item in the class item container, which is created first when
            // needed.
            DhItemOpbouw Relatie = InstantieVan.Items[RelatieId] as DhItemOpbouw;
            if (Relatie == null)
            {
                DhDbObject ItemContainer = mGebouwModel.GeefItemContainer(InstantieVan.Klasse);
                DhItemOpbouw VanItem = ItemContainer.Items[RelatieId] as DhItemOpbouw;
                if (VanItem == null)
                {
                    // *** Als het item niet bekend is toevoegen aan het item container ***
                    VanItem = new DhItemOpbouw(RelatieId);
                    // The new container item takes the display name of the target class, because
                    // it is shared by every instance of the source class.
                    VanItem.Naam = InstantieNaar.KlasseAfbeeldNaam; //de naam van relatie is zo globaal
                    // Container items made here allow several targets and are fixed and hidden.
                    VanItem.MeerMag = true;
                    VanItem.Vastgelegd = true;
                    VanItem.Verborgen = true;
                    ItemContainer.Items.Add(VanItem);
                    VanItem.WijzigStatus = LorsaLin.eWijzigStatus.DhNieuw;
                }
                // *** Toevoegen van de lokale item ***
                Relatie = VanItem.MaakAfhankelijkItem(VanItem) as DhItemOpbouw;
                InstantieVan.Items.Add(Relatie);
                Relatie.WijzigStatus = LorsaLin.eWijzigStatus.DhNieuw;
            }
            DhRelatie Refs = Relatie.Relatie;
            if (Refs == null)
            {
                Relatie.Relatie = new DhRelatie();
                Refs = Relatie.Relatie;
            }
            // *** Toevoegen als de referentie nog niet bestaat ***
            if (Refs.IndexOf(InstantieNaar.ObjectId) < 0)
            {
                // A relation that allows only one target throws when a different target is added
                // while one is present; the existing target is not replaced.
                if ((!Relatie.MeerMag) && (Refs.Count > 0))
                {
                    throw new LorsaLin.DhException("Meerdere objecten in relatie niet toegestaan");
                }
                Refs.Add(InstantieNaar.ObjectId);
                Relatie.WijzigStatus = LorsaLin.eWijzigStatus.DhGewijzigd;
            }
        }

        void VerwijderRelatie(DhInstantie InstantieVan, Guid RelatieId, DhInstantie InstantieNaar)
        {
            // Removing from a missing relation, an empty relation or an absent target does nothing
            // and does not mark anything changed.
            DhItemOpbouw Relatie = InstantieVan.Items[RelatieId] as DhItemOpbouw;
            if (Relatie != null)
            {
                DhRelatie Refs = Relatie.Relatie;
                if (Refs != null)
                {
                    // *** Verwijderen van de relatie ***
                    int Index = Refs.IndexOf(InstantieNaar.ObjectId);
                    if (Index >= 0)
                    {
                        Refs.RemoveAt(Index);
                        Relatie.WijzigStatus = LorsaLin.eWijzigStatus.DhGewijzigd;
                    }
                }
            }
        }
        #endregion

        #region Specifieke instantie functies

        private DhBasisGuidLijst GeefInstantiesVanType(DorviNo.DhDbKlasseEnum KlasseEnum)
        {
            DhBasisGuidLijst InstantieIds = new DhBasisGuidLijst();
            // Scans every object in the memory model, so instances not yet read from the database
            // are not found.
            foreach (DhDbObject DbObject in mGebouwModel.Objecten)
            {
                if (DbObject is DhInstantie)
                {
                    DhInstantie Instantie = (DhDbObject)DbObject as DhInstantie;
                    if (Instantie.Klasse == KlasseEnum)
                    {
                        InstantieIds.Add(Instantie.ObjectId);
                    }
                }
            }
            return InstantieIds;
        }

        /// <summary>
        /// Geeft de lokatie id voor deze object
        /// </summary>
        private Guid GeefLokatieId(DhInstantie Instantie)
        {
            // Controleren of deze instantie wel een lokatie kan hebben
            DhDbObjectType ObjectType = AldeRenDictionary.ObjectType(Instantie.Klasse);
            if (ObjectType == null)
            {
                throw new LorsaLin.DhException("Onbekend objecttype bij bepalen van lokatie");
            }
            // An object type without a location id cannot carry a location, and that throws
            // instead of returning Guid.Empty. The two configure lookups below follow the same
            // rule.
            Guid LokatieId = ObjectType.LokatieGuid;
            if (LokatieId == Guid.Empty)
            {
                throw new LorsaLin.DhException("Object kan geen lokatie hebben");
            }
            return LokatieId;
        }

        /// <summary>
        /// Geeft de configureer lokatie id voor deze object
        /// </summary>
        private Guid GeefConfigureerLokatieId(DhInstantie Instantie)
        {
            // Controleren of deze instantie wel een lokatie kan hebben
            DhDbObjectType ObjectType = AldeRenDictionary.ObjectType(Instantie.Klasse);
            if (ObjectType == null)
            {
                throw new LorsaLin.DhException("Onbekend objecttype bij bepalen van configureer lokatie");
            }
            Guid ConfigureerLokatieId = ObjectType.ConfigureerLokatieGuid;
            if (ConfigureerLokatieId == Guid.Empty)
            {
                throw new LorsaLin.DhException("Object kan geen configureer lokatie hebben");
            }
            return ConfigureerLokatieId;
        }

        /// <summary>
        /// Geeft de configureer aanwezig id voor deze object
        /// </summary>
        private Guid GeefConfigureerAanwezigId(DhInstantie Instantie)
        {
            // Controleren of deze instantie wel een lokatie kan hebben
            DhDbObjectType ObjectType = AldeRenDictionary.ObjectType(Instantie.Klasse);
            if (ObjectType == null)
            {
                throw new LorsaLin.DhException("Onbekend objecttype bij bepalen van configureer aanwezig");
            }
            Guid ConfigureerAanwezigId = ObjectType.ConfigureerAanwezigGuid;
            if (ConfigureerAanwezigId == Guid.Empty)
            {
                throw new LorsaLin.DhException("Object kan geen configureer aanwezig hebben");
            }
            return ConfigureerAanwezigId;
        }

        /// <summary>
        /// Een element is de postitie van het object van de site => MaakElementEigenschap
        /// </summary>
        private void MaakLokatieEigenschap(DhInstantie instantie, DhGeElement element)
        {
            // *** Zoek de lokatie eigenschap ***
            Guid LokatieId = GeefLokatieId(instantie);
            // The instance item is derived from the class item container, so that all instances of
            // a class share one location definition. The value is set and marked as changed in
            // both cases, new item or existing one.
            DhItem LokatieItem = instantie.Items[LokatieId];
            if (LokatieItem == null)
            {
                // Toevoegen als nog niet bekend uit het magazijn
                DhDbObject ItemContainer = mGebouwModel.GeefItemContainer(instantie.Klasse);
                DhItem VanLokatieItem = ItemContainer.Items[LokatieId];
                if (VanLokatieItem == null)
                {
                    // Als het item niet bekend is toevoegen aan het item container
                    VanLokatieItem = VoegLokatieEigenschapToeAanItemContainer(ItemContainer, instantie);
                }
                // *** Toevoegen van de lokale item ***
                LokatieItem = VanLokatieItem.MaakAfhankelijkItem(VanLokatieItem);
                instantie.Items.Add(LokatieItem);
                LokatieItem.WijzigStatus = LorsaLin.eWijzigStatus.DhNieuw;
            }
            // *** Zet en markeer de lokatie ***
            LokatieItem.Waarde = element;
            LokatieItem.WijzigStatus = LorsaLin.eWijzigStatus.DhGewijzigd;
        }

        /// <summary>
        /// Een Itemcontainer is voor dit Instantie type eventueel uit het magazijn
        /// Als dit zo is wordt de lokatie van het magazijn gecontroleerd
        /// </summary>
        private void ControleerLokatieEigenschap(DhInstantie instantie)
        {
            // *** Controleer de lokatie eigenschap ***
            Guid LokatieId = GeefLokatieId(instantie);
            // When the instance has a location item but the container lacks one, the container
            // item is created and becomes the source item of the existing instance item.
            DhItem LokatieItem = instantie.Items[LokatieId];
            if (LokatieItem != null)
            {
                // Hij wordt vaak in het geheugen gemaakt, daarmee is ook de bronitem bekend
                DhDbObject ItemContainer = mGebouwModel.GeefItemContainer(instantie.Klasse);
                DhItem VanLokatieItem = ItemContainer.Items[LokatieId];
                if (VanLokatieItem == null)
                {
                    // De bronitem is nu van het magazijn
                    LokatieItem.BronItem = VoegLokatieEigenschapToeAanItemContainer(ItemContainer, instantie);
                }
            }
        }

        /// <summary>
        /// Zet de eigenschap van de lokatie op het itemcontainer
        /// en als de naam/Id niet beschikbaar is voor deze instantietype
        /// </summary>
        private DhItemEigenschap VoegLokatieEigenschapToeAanItemContainer(DhDbObject itemContainer, DhInstantie instantie)
        {
            // Throws through GeefLokatieId when the class cannot have a location.
            DhItemEigenschap VanLokatieItem = new DhItemEigenschap(GeefLokatieId(instantie));
            VanLokatieItem.Naam = "Lokatie";
            VanLokatieItem.WaardeType = LorsaLin.eItemWaardeType.DhGeometrie;
            itemContainer.Items.Add(VanLokatieItem);
            VanLokatieItem.WijzigStatus = LorsaLin.eWijzigStatus.DhNieuw;
            return VanLokatieItem;
        }

        /// <summary>
        /// Een element is de postitie van het object van de site => MaakElementEigenschap
        /// </summary>
        private void MaakRelatieveLokatieEigenschap(DhInstantie Instantie, DhGeElement Element)
        {
            // The relative location id and its item come from the instance itself, not from the
            // class item container.
            Guid LokatieId = Instantie.GeefRelatieveLokatieId();
            // Behoort deze bij het instantie object of bij het Itemcontainer object
            DhItemEigenschap LokatieItem = Instantie.Items[LokatieId] as DhItemEigenschap;
            if (LokatieItem == null)
            {
                // Toevoegen als nog niet bekend uit het magazijn
                LokatieItem = Instantie.MaakRelatieveLokatieEigenschap(mGebouwModel);
                LokatieItem.WijzigStatus = LorsaLin.eWijzigStatus.DhNieuw;
            }
            // Zet en markeer de lokatie
            LokatieItem.Waarde = Element;
            LokatieItem.WijzigStatus = LorsaLin.eWijzigStatus.DhGewijzigd;
        }

        /// <summary>
        /// De lokatie eigenschap opzoeken van dit object
        /// </summary>
        DhItemEigenschap GeefLokatieEigenschap(DhInstantie Instantie)
        {
            Guid LokatieId = GeefLokatieId(Instantie);
            return Instantie.Items[LokatieId] as DhItemEigenschap;
        }

        /// <summary>
        /// De relatieve lokatie eigenschap opzoeken van dit object
        /// </summary>
        DhItemEigenschap GeefRelatieveLokatieEigenschap(DhInstantie Instantie)
        {
            Guid LokatieId = Instantie.GeefRelatieveLokatieId();
            return Instantie.Items[LokatieId] as DhItemEigenschap;
        }

        private void MaakConfigureerLokatieEigenschap(DhInstantie Instantie, DhGeGeometrie Container)
        {
            // *** Zoek de lokatie eigenschap ***
            Guid ConfigureerLokatieId = GeefConfigureerLokatieId(Instantie);
            // De eigenschap volgen
            DhItemEigenschap ConfigureerLokatieItem = Instantie.Items[ConfigureerLokatieId] as DhItemEigenschap;
            if (ConfigureerLokatieItem == null)
            {
                // Toevoegen als nog niet bekend uit het magazijn
                DhDbObject ItemContainer = mGebouwModel.GeefItemContainer(Instantie.Klasse);
                DhItemEigenschap VanConfigureerLokatieItem = ItemContainer.Items[ConfigureerLokatieId] as DhItemEigenschap;
                if (VanConfigureerLokatieItem == null)
                {
                    // Als het item niet bekend is toevoegen aan het item container
                    VanConfigureerLokatieItem = new DhItemEigenschap(ConfigureerLokatieId);
                    VanConfigureerLokatieItem.Naam = "ConfigureerLokatie";
                    VanConfigureerLokatieItem.WaardeType = LorsaLin.eItemWaardeType.DhGeometrie;
                    ItemContainer.Items.Add(VanConfigureerLokatieItem);
                    VanConfigureerLokatieItem.WijzigStatus = LorsaLin.eWijzigStatus.DhNieuw;
                }
                // *** Toevoegen van de lokale item ***
                ConfigureerLokatieItem = VanConfigureerLokatieItem.MaakAfhankelijkItem(VanConfigureerLokatieItem) as DhItemEigenschap;
                Instantie.Items.Add(ConfigureerLokatieItem);
                ConfigureerLokatieItem.WijzigStatus = LorsaLin.eWijzigStatus.DhNieuw;
            }
            // *** Zet en markeer de lokatie ***
            ConfigureerLokatieItem.Waarde = Container;
            ConfigureerLokatieItem.WijzigStatus = LorsaLin.eWijzigStatus.DhGewijzigd;
        }

        DhItemEigenschap GeefConfigureerLokatieEigenschap(DhInstantie Instantie)
        {
            Guid LokatieId = GeefConfigureerLokatieId(Instantie);
            return Instantie.Items[LokatieId] as DhItemEigenschap;
        }

        private void MaakConfigureerAanwezigEigenschap(DhInstantie Instantie, string Voorwaarden)
        {
            Guid ConfigureerAanwezigId = GeefConfigureerAanwezigId(Instantie);
            // Same pattern; the conditions are stored as a string value.
            DhItemEigenschap ConfigureerAanwezigItem = Instantie.Items[ConfigureerAanwezigId] as DhItemEigenschap;
            if (ConfigureerAanwezigItem == null)
            {
                // Toevoegen als nog niet bekend uit het magazijn
                DhDbObject ItemContainer = mGebouwModel.GeefItemContainer(Instantie.Klasse);
                DhItemEigenschap VanConfigureerAanwezigItem = ItemContainer.Items[ConfigureerAanwezigId] as DhItemEigenschap;
                if (VanConfigureerAanwezigItem == null)
                {
                    // Als het item niet bekend is toevoegen aan het item container
                    VanConfigureerAanwezigItem = new DhItemEigenschap(ConfigureerAanwezigId);
                    VanConfigureerAanwezigItem.Naam = "ConfigureerAanwezig";
                    VanConfigureerAanwezigItem.WaardeType = LorsaLin.eItemWaardeType.DhString;
                    ItemContainer.Items.Add(VanConfigureerAanwezigItem);
                    VanConfigureerAanwezigItem.WijzigStatus = LorsaLin.eWijzigStatus.DhNieuw;
                }
                // *** Toevoegen van de lokale item ***
                ConfigureerAanwezigItem = VanConfigureerAanwezigItem.MaakAfhankelijkItem(VanConfigureerAanwezigItem) as DhItemEigenschap;
                Instantie.Items.Add(ConfigureerAanwezigItem);
                ConfigureerAanwezigItem.WijzigStatus = LorsaLin.eWijzigStatus.DhNieuw;
            }
            // *** Zet en markeer de lokatie ***
            ConfigureerAanwezigItem.Waarde = Voorwaarden;
            ConfigureerAanwezigItem.WijzigStatus = LorsaLin.eWijzigStatus.DhGewijzigd;
        }

        DhItemEigenschap GeefConfigureerAanwezigEigenschap(DhInstantie Instantie)
        {
            Guid LokatieId = GeefConfigureerAanwezigId(Instantie);
            return Instantie.Items[LokatieId] as DhItemEigenschap;
        }

        #endregion

        #region BOT

        /// <summary>
        /// Bepaalt de opbouwrichting tussen twee klassen
        /// 1 = KlasseEnum1 kan KlasseEnum2 opbouwen
        /// 2 = KlasseEnum2 kan KlasseEnum1 opbouwen
        /// 0 = geen verband
        /// </summary>
        private int GeefObjectTypeRelatie(DorviNo.DhDbKlasseEnum KlasseEnum1, DorviNo.DhDbKlasseEnum KlasseEnum2)
        {
            DhDbObjectType Klasse1 = AldeRenDictionary.ObjectType(KlasseEnum1);
            DhDbObjectType Klasse2 = AldeRenDictionary.ObjectType(KlasseEnum2);
            // The check of class 1 comes first, so when both classes can build each other, the
            // result is 1.
            if (Klasse1.GeefInstantieOpbouwGuid(Klasse2.KlasseIndex) != Guid.Empty)
            {
                return 1;
            }
            else if (Klasse2.GeefInstantieOpbouwGuid(Klasse1.KlasseIndex) != Guid.Empty)
            {
                return 2;
            }
            return 0;
        }

        /// <summary>
        /// Geeft de opbouw relatie id van KlasseEnum1 naar KlasseEnum2
        /// </summary>
        private Guid GeefObjectTypeRelatieId(DorviNo.DhDbKlasseEnum KlasseEnum1, DorviNo.DhDbKlasseEnum KlasseEnum2)
        {
            DhDbObjectType Klasse1 = AldeRenDictionary.ObjectType(KlasseEnum1);
            DhDbObjectType Klasse2 = AldeRenDictionary.ObjectType(KlasseEnum2);
            // Guid.Empty means class 1 cannot build class 2.
            return Klasse1.GeefInstantieOpbouwGuid(Klasse2.KlasseIndex);
        }

        /// <summary>
        /// Bepaal of de opbouw van KlasseEnumVan naar KlasseEnumNaar mag
        /// </summary>
        private bool MagOpbouwNaarBOT(DorviNo.DhDbKlasseEnum KlasseEnumVan, DorviNo.DhDbKlasseEnum KlasseEnumNaar)
        {
            DhDbObjectType KlasseVan = AldeRenDictionary.ObjectType(KlasseEnumVan);
            DhDbObjectType KlasseNaar = AldeRenDictionary.ObjectType(KlasseEnumNaar);
            return KlasseVan.GeefInstantieOpbouwGuid(KlasseNaar.KlasseIndex) != Guid.Empty;
        }
        #endregion


        #region Error
        /// <summary>
        /// Fouten in de model database zijn uitzonderlijk en worden daarom apart afgehandeld
        /// </summary>
        private void FouteDoelBOTAfhandeling(DhInstantie InstantieBoven, DhInstantie InstantieOnder)
        {
            string Error = "Illegale relatie tussen " + InstantieBoven.KlasseAfbeeldNaam + " en " + InstantieOnder.KlasseAfbeeldNaam;
            // The flag is local and false, so this method always throws.
            bool mLazyApproach = false;
            if (mLazyApproach)
            {
                mLogger.Error(Error);
            }
            else
            {
                throw new LorsaLin.DhException(Error);
            }

        }
        #endregion

        #endregion
        #endregion
    }
}
