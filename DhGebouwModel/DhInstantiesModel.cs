using System;
using System.Collections.Generic;
using System.Linq;

using LorsaLin;

using DhDbData;
using DhDbData.Kluis2;

using DhObject;

using IDhBasis;
using IDhGeometrie;
using DhGeometrie;
using DorviNo;
using System.Runtime.InteropServices;
using System.IO;

namespace DhGebouwModel
{
    /// <summary>
    /// This is the Gebouwmodel library of functions for using Gebouwmodellen
    /// </summary>
    [Guid("F32C909E-F715-4A3F-AEBB-DAF3E9C28C4A")]
    [ClassInterface(ClassInterfaceType.None)]
    public partial class DhInstantiesModel
    {
        private DhModel mGebouwModel;
        private Guid mMagazijnDbId;
        private bool mLokaalMagazijn = true;
        /// <summary>
        /// Fixed relation type id, kept for the whole life of this object.
        /// </summary>
        private Guid mStandaardRelatie = new Guid("5508E77D-23E9-4206-B673-7E6F0A508D54");
        private Guid RekenConstructie = new Guid("a9f0e645-33c6-48fe-9d99-06df0c8915c2");
        private Guid mZPid = Guid.Empty;
        private bool[] mKlasseGelezen;
        private Guid mLokaleDbgId = Guid.Empty;
        private DhGebouwModelDatabase mDatabase;

        /// <summary>
        /// Constructor voor gebruik binnen de assembly, gebruik CreateDhInstantiesModel van buitenaf
        /// </summary>
        protected DhInstantiesModel()
        {
            mGebouwModel = null;
            // One read flag per dictionary class; all of them start at false.
            mKlasseGelezen = new bool[AldeRenDictionary.AantKlassen];
            for (int i = 0; i < AldeRenDictionary.AantKlassen; i++)
            {
                mKlasseGelezen[i] = false;
            }
            mMagazijnDbId = Guid.Empty;
            mLokaalMagazijn = true;
        }

        /// <summary>
        /// True from Nieuw or Open until Sluit; the properties below read mGebouwModel directly and
        /// throw when no model is open.
        /// </summary>
        public bool HeeftModelGeopend { get { return mGebouwModel != null; } }

        /// <summary>
        /// BCB info over de versie van de modelsoftware toegevoegd aan het gebouwmodel
        /// </summary>
        public string BCBDataVersieInfo
        {
            get { return mGebouwModel.BCBDataVersieInfo; }
            set { mGebouwModel.BCBDataVersieInfo = value; }
        }

        /// <summary>
        /// Informatie over het BCB/NLsfB data configuratie object met name idn en versienr
        /// </summary>
        public string ConfiguratorInfo
        {
            get { return mGebouwModel.ConfiguratorInfo; }
            set { mGebouwModel.ConfiguratorInfo = value; }
        }

        /// <summary>
        /// Het type model, een Bouwobject, een bouwdeel of instantie of gebouwmodel
        /// </summary>
        public InstantiesModelType ModelType
        {
            get { return mGebouwModel.ModelTypeInfo; }
            set { mGebouwModel.ModelTypeInfo = value; }
        }

        public Guid ZPid
        {
            get { return mZPid; }
        }
        //Aan het begin van een sessie moeten we de Lordelix dll opstarten
        public void DhDllOpstarten()
        {
            DhDll.Opstarten();
        }

        //Aan het eind van een sessie moeten we de Lordelix dll afsluiten
        //zorgt ervoor dat het proces netjes wordt afgesloten
        public void DhDllAfsluiten()
        {
            DhDll.Afsluiten();
        }

        ///<summary>
        /// Creëer een nieuw gebouwmodel op basis van een vaste database
        /// </summary>
        /// <param name="Magazijn"></param>
        public void Nieuw(DhModel Magazijn)
        {
            mGebouwModel = new DhModel();
            // The store model becomes the source, and the new model is filled from its database
            // straight away.
            mGebouwModel.BronModel = Magazijn;
            mGebouwModel.InstantiesModel = this;

            mMagazijnDbId = Magazijn.DatabaseId;
            mLokaalMagazijn = false;
            mGebouwModel.LezenUitBron(Magazijn.DatabaseId);
        }

        /// <summary>
        /// Open een gebouwmodel, eventueel met het bronmodel van een ander gebouwmodel
        /// </summary>
        /// <param name="Model">Het te openen model</param>
        /// <param name="MagazijnId">Id van het magazijn</param>
        /// <param name="Bron">Optioneel gebouwmodel waarvan het bronmodel wordt overgenomen</param>
        public void Open(DhModel Model, Guid MagazijnId, DhGebouwModel Bron = null)
        {
            mGebouwModel = Model;
            mGebouwModel.InstantiesModel = this;
            if (Bron != null)
            {
                // Only the source model of the other building model is taken over; the database id
                // passed in is still used as the store.
                mGebouwModel.BronModel = Bron.mGebouwModel.BronModel;
            }

            mMagazijnDbId = MagazijnId;
            // A store passed in from outside is never closed by Sluit.
            mLokaalMagazijn = false;
        }

        /// <summary>
        /// Slaat het aanwezige gebouwmodel op
        /// </summary>
        public void Opslaan()
        {
            // als het gebouwmodel niet is opgestart, dan kan het niet opgeslagen worden
            if (!BestaatGebouwmodel()) return;

            //Controleer de relaties. 
            ControleerRelaties();

            // Controlleer of nieuwe instanties aan de bron moeten worden toegevoegd, dit heet eboVanaf
            lock (DhDbDataManager.LOCK_OBJECT)
            {
                Guid databasePartitieId = Guid.Empty;
                try
                {
                    if (mDatabase!=null)
                    {
                        if (mDatabase.IsSqlServer)
                        {
                            databasePartitieId=ZPid;
                        } else
                        {
                            databasePartitieId = ZPid;
                        }
                    
                    }   else
                    {
                        databasePartitieId = mGebouwModel.DatabaseId;
                    
                    }
                    // The partition id depends on the storage: with a separate database object it
                    // is the opened partition (ZPid), and without one it is the model's DatabaseId;
                    // the same id must be passed to the matching close in the finally block.
                    DhDbKluis2Manager.OpenPartitieMutatieReeks(databasePartitieId, DhDbDBPartitieWriterInfo.eDhDbDBPartitieWriterGroep.VulProgramma, Guid.Empty);
                    DhDbDataManager.AccepteerDataMetVolgNummer = true;

                    // doorloop alle bouwobjecten en controlleer op welke wijze? instanties toegevoegd:
                    // kijk of instantie bovenliggend object eigenschap gezet heeft
                    // maak nieuwe instanties aan 
                    DhDbObjectenLijst lijst = new DhDbObjectenLijst();
                    // Only objects still marked Nieuw are collected here; any new object that is
                    // not an instance stops the whole save before anything is written.
                    foreach (DhDbObject obj in (DhBasisObjecten)mGebouwModel.Objecten)
                    {
                        if (obj.WijzigStatus == eWijzigStatus.DhNieuw)
                        {
                            DhInstantie inst = obj as DhInstantie;
                            if (inst == null)
                                throw new DhException("In een gebouwmodel kunnen alleen instanties toegevoegd worden");
                            lijst.Add(inst);
                        }
                    }
                    for (int i = 0; i < lijst.Count; i++) // gebruik lijst omdat die ook bouwdelen kan bevatten
                    {
                        Guid[] gKoppelObjecten;
                        DhInstantie inst = lijst[i] as DhInstantie;
                        {
                            DhDbObjectenLijst koppelObjecten = inst.GeefDeelObjecten();
                            gKoppelObjecten = new Guid[koppelObjecten.Count];
                            for (int j = 0; j < koppelObjecten.Count; j++)
                            {
                                gKoppelObjecten[j] = koppelObjecten[j].ObjectId;
                            }
                            Guid gBronVerwijzing = inst.BronVerwijzing;
                            // When the source reference points at a DhKnijpFilter, the instance is
                            // registered against the building object that filter stands for, not
                            // against the filter itself.
                            DhKnijpFilter knijpFilter = mGebouwModel[inst.BronVerwijzing] as DhKnijpFilter;
                            if (knijpFilter != null)
                                gBronVerwijzing = knijpFilter.GeknepenBouwObjectId;

                            // Registers each new instance in the source store with the ids of its
                            // part objects, so this must run before mGebouwModel.Opslaan writes
                            // the instance properties.
                            DhDbAlgObject.InstantieerEboVanafBo(gBronVerwijzing, inst.ObjectId, inst.Naam, inst.Synoniemen, (byte)inst.Populariteit, mMagazijnDbId, mGebouwModel.DatabaseId, gKoppelObjecten);
                        }
                        // als relatie gevuld is dan controllleren of relatie gemaakt mag  worden
                        // we gaan er nu vanuit dat alles in orde is
                        // lees kolom met deel objecten en maak record aan in instantie deelobject (3 kolommen)

                        // De eigenschappen worden zo weggeschreven.
                        // De relaties lopen mee via de relatie/opbouw eigenschappen. Opdat de opbouw eigenschappen niet dubbel worden weggeschreven zet objectstatus op eWijzigStatus.DhOnbepaald en daarna op eWijzigStatus.DhGewijzigd
                        inst.WijzigStatus = eWijzigStatus.DhOnbepaald;
                        // Setting Ongewijzigd and then Gewijzigd moves the instance out of the
                        // Nieuw state after its source record is created; the build-up properties
                        // then go out through the normal change path and are not written twice.
                        inst.WijzigStatus = eWijzigStatus.DhGewijzigd;
                    }
                    // sla model  op: dit zorgt voor opslag o.a. attributen instanties, dit werkt hetzelfde als bij bouwobjecten maar dan precies andersom
                    DhResultaat resultaat = mGebouwModel.Opslaan();
                    // A failed model save is turned into an exception so that the finally block
                    // still closes the mutation sequence.
                    if (!resultaat.Resultaat) throw new DhException(resultaat.Melding);
                }
                finally
                {
                    // Runs even when an earlier step throws, so the mutation sequence opened above
                    // is always closed and AccepteerDataMetVolgNummer is always reset to false;
                    // only the first try statement runs before OpenPartitieMutatieReeks, so a
                    // failure there still reaches this close.
                    DhDbKluis2Manager.ClosePartitieMutatieReeks(databasePartitieId, DhDbDBPartitieWriterInfo.eDhDbDBPartitieWriterGroep.VulProgramma, Guid.Empty);
                    DhDbDataManager.AccepteerDataMetVolgNummer = false;
                }
            }
        }
        /// <summary>
        /// Slaat het aanwezige gebouwmodel op: 
        /// Kopieër gebouwmodel
        /// </summary>
        public void Opslaan(string NieuwModelPad)
        {
            // als het gebouwmodel niet is opgestart, dan kan het niet opgeslagen worden
            if (!BestaatGebouwmodel()) return;

            string sNieuweDBPad = System.IO.Path.Combine(NieuwModelPad, "Opslag.sdf");
            if (System.IO.File.Exists(sNieuweDBPad))
                System.IO.File.Delete(sNieuweDBPad);    // Oude model bestaat al, anders krijgen we een foutmelding bij het klonen
            // The model database is cloned to the new folder first, and the normal save follows;
            // so pending changes are written through the same database id as before, after the
            // copy was made.
            DhDbKluis2Manager.KloonDatabase(mGebouwModel.DatabaseId, NieuwModelPad);

            Opslaan();
        }

        /// <summary>
        /// Sluit het gebouwmodel af en geeft het geheugen vrij
        /// </summary>
        public virtual void Sluit()
        {
            //ruim op het geheugen op!
            if (mGebouwModel != null)
            {
                // A model database is closed directly only when no separate database object
                // exists; otherwise only the partition is closed, in the next step.
                if (mGebouwModel.DatabaseId != Guid.Empty && mDatabase == null)
                {
                    DhDbKluis2Manager.CloseDatabase(mGebouwModel.DatabaseId);
                }

            }
            if (mDatabase != null)
            {
                DhDbKluis2Manager.CloseDatabasePartitie(mZPid);
            }
            // The store database is closed only when this model opened it locally; after Nieuw or
            // Open mLokaalMagazijn is false and the caller keeps owning it.
            if (mLokaalMagazijn)
            {
                if (mMagazijnDbId != Guid.Empty)
                {
                    DhDbKluis2Manager.CloseDatabase(mMagazijnDbId);
                    mMagazijnDbId = Guid.Empty;
                }
            }
            if (mLokaleDbgId != Guid.Empty)
            {
                DhDbKluis2Manager.CloseDatabasePartitieGroep(mLokaleDbgId);
                mLokaleDbgId = Guid.Empty;
            }
            // Cleared last, so HeeftModelGeopend turns false and the guarded methods become no-ops
            // after closing.
            mGebouwModel = null;
        }

        /// <summary>
        /// Zet de bewaarstatus van het gebouwmodel
        /// </summary>
        public void ZetModelWijzigStatus(eWijzigStatus Status)
        {
            // als het gebouwmodel niet is opgestart, dan kan het niet opgeslagen worden
            if (!BestaatGebouwmodel()) return;

            mGebouwModel.WijzigStatus = Status;
        }

        /// <summary>
        /// Geeft de bewaarstatus van het gebouwmodel terug 
        /// </summary>
        ///<returns>de bewaarstatus van het model</returns>
        public eWijzigStatus GeefModelWijzigStatus()
        {
            // als het gebouwmodel niet is opgestart, dan kan het niet opgeslagen worden
            if (!BestaatGebouwmodel()) return eWijzigStatus.DhOnbepaald;

            return mGebouwModel.WijzigStatus;
        }

        /// <summary>
        /// Geef de naam van het gebouwmodel  
        /// </summary>
        /// <returns>De naam van het Model</returns>
        public string GeefModelNaam()
        {
            // als het gebouwmodel niet is opgestart, dan kan het niet opgeslagen worden
            if (!BestaatGebouwmodel()) return "";

            return mGebouwModel.Naam;
        }

        /// <summary>
        /// Zet de naam van het gebouwmodel 
        /// </summary>
        public void ZetModelNaam(string Naam)
        {
            // als het gebouwmodel niet is opgestart, dan kan het niet opgeslagen worden
            if (!BestaatGebouwmodel()) return;

            mGebouwModel.Naam = Naam;
        }

        /// <summary>
        /// Geef een lijst met alle niet-lege itemcontainers
        /// </summary>
        /// <returns>Items onder een Instantie object</returns>
        public DhDbObjectenLijst GeefAlleItemContainers()
        {
            // als het gebouwmodel niet is opgestart, dan kan het niet opgeslagen worden
            if (!BestaatGebouwmodel()) return new DhDbObjectenLijst();

            return mGebouwModel.GeefAlleItemContainers();
        }

        /// <summary>
        /// Voeg een Instantie van een opgegeven type BouwObject toe
        /// </summary>
        /// <param name="ObjectGuids">GUIDs van de BouwObjecten of gedeeltelijke BouwObjecten van de instantie</param>
        /// <param name="Element">Optioneel</param>
        /// <returns>De GUID van de nieuwe instantie</returns>
        public Guid VoegInstantieToe(IDhBasisGuidLijst ObjectGuids, IDhGeElement Element = null)
        {
            // als het gebouwmodel niet is opgestart, dan kan niets toegevoegd worden
            if (!BestaatGebouwmodel()) return Guid.Empty;

            // zoek naar bouw object
            Guid BouwObjectId = Guid.Empty;

            DhBasisGuidLijst Deelobjecten = new DhBasisGuidLijst();

            // All given objects must share one building object type: a part object counts by its
            // BOTIndex, and a type with a negative BOTIndex falls back to its own KlasseIndex. For
            // example, indexes 3, 3 and 3 are accepted, but 3 and 5 throw.
            int BotIndex = -1;
            for (int i = 0; i < ObjectGuids.Count; i++)
            {
                DhDbObject obj = mGebouwModel[ObjectGuids[i]];
                if (obj == null)
                    throw new DhException("Object " + ObjectGuids[i].ToString() + " niet gevonden");
                if (obj is DhBouwObject)
                {
                    // At most one building object may be among the ids; when there is none,
                    // BouwObjectId stays Guid.Empty and the instance is made from part objects
                    // only.
                    if (BouwObjectId == Guid.Empty)
                        BouwObjectId = ObjectGuids[i];
                    else
                        throw new DhException("Instantie kan niet aan twee bouwobjecten gekoppeld worden");
                }
                else
                if (obj is DhDeelObject)
                    Deelobjecten.Add(ObjectGuids[i]);

                DhDbObjectType type = AldeRenDictionary.ObjectType(obj.Klasse);
                if (type == null)
                    throw new DhException("Illegaal deelobjecttype in VoegInstantieToe");
                int index = type.BOTIndex;
                if (index < 0)
                    index = type.KlasseIndex;

                if (BotIndex == -1)
                    BotIndex = index;
                else if (BotIndex != index)
                    throw new DhException("Instantie kan niet aan objecten van verschillend bouwobjecttype worden gekoppeld");
            }

            // Maak nieuwe instantie
            DhInstantie inst = new DhInstantieDefinitie(mGebouwModel, BouwObjectId, Deelobjecten);
            inst.WijzigStatus = eWijzigStatus.DhNieuw;
            if (Element != null)
            {
                DhGeElement element = Element as DhGeElement;
                MaakLokatieEigenschap(inst, element);
            }
            return inst.ObjectId;
        }


        /// <summary>
        /// Voeg een Instantie van een opgegeven type BouwObject toe
        /// </summary>
        /// <param name="BouwObjectId">GUID van het BouwObject van de instantie</param>
        /// <param name="DeelObjectGuids">GUIDs van de Deelobjecten van de instantie</param>
        /// <param name="Element">Optioneel</param>
        /// <returns>De GUID van de nieuwe instantie</returns>
        public Guid VoegInstantieToe(Guid BouwObjectId, IDhBasisGuidLijst DeelObjectGuids, IDhGeElement Element = null)
        {
            // als het gebouwmodel niet is opgestart, dan kan niets toegevoegd worden
            if (!BestaatGebouwmodel()) return Guid.Empty;
            DhBouwObject bouwObject = mGebouwModel[BouwObjectId] as DhBouwObject;
            if (bouwObject == null)
                throw new DhException("BouwObject " + BouwObjectId.ToString() + " niet gevonden");

            // Test klasse van de deelobjecten met klasse bouwobject
            DhDbObjectType bouwType = AldeRenDictionary.ObjectType(bouwObject.Klasse);
            for (int i = 0; i < DeelObjectGuids.Count; i++)
            {
                DhDeelObject deelObj = mGebouwModel[DeelObjectGuids[i]] as DhDeelObject;
                if (deelObj == null)
                    throw new DhException("Object " + DeelObjectGuids[i].ToString() + " niet gevonden");
                DhDbObjectType deelType = AldeRenDictionary.ObjectType(deelObj.Klasse);
                if (deelType == null)
                    throw new DhException("Illegaal deelobjecttype in VoegInstantieToe");
                // Every part object has to belong to the class of the given building object;
                // unlike the overload above, the KlasseIndex fallback is not applied here.
                if (bouwType.KlasseIndex != deelType.BOTIndex)
                    throw new DhException("Instantie kan niet aan objecten van verschillend bouwobjecttype worden gekoppeld");
            }

            // Maak nieuwe instantie
            DhInstantie inst = new DhInstantieDefinitie(mGebouwModel, BouwObjectId, DeelObjectGuids as DhBasisGuidLijst);
            inst.WijzigStatus = eWijzigStatus.DhNieuw;
            if (Element != null)
            {
                DhGeElement element = Element as DhGeElement;
                MaakLokatieEigenschap(inst, element);
            }
            return inst.ObjectId;
        }

        /// <summary>
        /// Voeg een Instantie, zelf aangemaakt via DhInstantieDefinitie, toe
        /// </summary>
        /// <param name="Instantie">De toe te voegen Instantie</param>
        /// <param name="Element">Optioneel</param>
        /// <returns>Retourneert true indien successol, false indien er nog geen gebouwmodel geopend was</returns>
        public bool VoegInstantieToe(DhInstantie Instantie, IDhGeElement Element = null)
        {
            // als het gebouwmodel niet is opgestart, dan kan niets toegevoegd worden
            if (!BestaatGebouwmodel()) return false;

            // The instance is added to the model before its status is set to Nieuw, so the next
            // save creates its source record. Without a geometry element the existing location
            // property is only checked.
            mGebouwModel.Objecten.Add(Instantie);
            Instantie.WijzigStatus = eWijzigStatus.DhNieuw;
            if (Element == null)
            {
                ControleerLokatieEigenschap(Instantie);
            }
            else
            {
                DhGeElement element = Element as DhGeElement;
                MaakLokatieEigenschap(Instantie, element);
            }
            return true;
        }

        /// <summary>
        /// Voeg een instantie toe via een WUID bestand ( het originele wuid bestand wordt niet aangepast )
        /// </summary>
        /// <param name="BestandsNaam">Volledige bestandsnaam van het WUID bestand</param>
        /// <returns>Foutmelding</returns>
        public DhResultaten VoegWuidToe(string BestandsNaam, out DhInstantie Instantie)
        {
            // The out parameter is set before the model check, so the caller gets null together
            // with an empty result when no model is open.
            Instantie = null;

            if (!BestaatGebouwmodel()) return new DhResultaten();

            Instantie = new DhInstantieDefinitie();
            // The instance is read from the file but not added to the model here; the caller
            // decides whether to add it.
            DhResultaten resultaten = Instantie.ReadWuid(BestandsNaam, mGebouwModel);

            return resultaten;
        }

        /// <summary>
        /// Voeg een instantie toe via een WUID interne structuur (als byte array)
        /// </summary>
        /// <param name="Wuid">De interne structuur als bytearray</param>
        /// <param name="Instantie">De gegenereerde instantie</param>
        /// <returns>Foutmelding</returns>
        public DhResultaten VoegWuidToe(byte[] Wuid, out DhInstantie Instantie, DhBasisGuidLijst InstantieIds = null)
        {
            Instantie = null;
            if (!BestaatGebouwmodel()) return new DhResultaten();

            Instantie = new DhInstantieDefinitie();
            DhResultaten resultaten = Instantie.ReadWuid(Wuid, mGebouwModel, InstantieIds);

            return resultaten;
        }

        /// <summary>
        /// Voeg een Instantie toe via een WuidString
        /// </summary>
        /// <param name="WuidString">Een string representatie van de Wuid-bestandsinhoud</param>
        /// <param name="Instantie"></param>
        /// <returns></returns>
        public DhResultaten VoegWuidStringToe(string WuidString, out DhInstantie Instantie)
        {
            Instantie = null;
            if (!BestaatGebouwmodel()) return new DhResultaten();

            Instantie = new DhInstantieDefinitie();
            DhResultaten resultaten = Instantie.ReadWuidString(WuidString, mGebouwModel);

            return resultaten;
        }

        /// <summary>
        /// Dupliceert de gegeven instantie.
        /// </summary>
        /// <param name="instantie">De te dupliceren instantie</param>
        /// <returns>De gedupliceerde instantie</returns>
        public DhInstantie KopieerInstantieBoom(DhInstantie instantie)
        {
            Dictionary<Guid, Guid> instantieIdMappings = new Dictionary<Guid, Guid>();
            return KopieerInstantieBoom(instantie, out instantieIdMappings);
        }

        /// <summary>
        /// Dupliceert de gegeven instantie.
        /// </summary>
        /// <param name="instantie">De te dupliceren instantie</param>
        /// <returns>De gedupliceerde instantie</returns>
        public DhInstantie KopieerInstantieBoom(DhInstantie instantie, out Dictionary<Guid, Guid> instantieIdMappings)
        {
            // A single instance is wrapped in a list, so the mapping from original ids to copy ids
            // is built the same way as for several instances.
            List<DhInstantie> instanties = new List<DhInstantie>() { instantie };
            return KopieerInstanties(instanties, out instantieIdMappings);
        }

        /// <summary>
        /// Dupliceert de gegeven instanties en alle subinstanties.
        /// </summary>
        /// <param name="instanties">De te kopiëren instanties</param>
        /// <param name="instantieIdMappings">Mappings van oude instantie Id's naar nieuwe instantie Id's</param>
        /// <returns>De gekopiëerde hoofdinstantie</returns>
        public DhInstantie KopieerInstanties(List<DhInstantie> instanties, out Dictionary<Guid, Guid> instantieIdMappings)
        {
            instantieIdMappings = new Dictionary<Guid, Guid>();

            // An empty list throws here, because the model is taken from the first instance below.
            if (instanties.Count() == 0)
            {
                throw new DhException("Geen instantie aangeleverd om te kopiëren");
            }

            DhBasisGuidLijst boomInstantieIds = new DhBasisGuidLijst();

            // Verzamel alle subinstanties
            foreach (DhInstantie instantie in instanties)
            {
                // Every root adds itself and all instances below it to one shared id list; the
                // first id is the first root, so the copy returned at the end is that root's copy.
                instantie.VerzamelInstantieIDs(boomInstantieIds, instantie.Model, null);
            }

            // De instanties moeten met behoud van volgorde worden teruggegeven, anders worden de relaties niet goed hersteld na het kopieëren.
            List<DhInstantie> boomInstanties = boomInstantieIds.Cast<Guid>().Select(id => instanties.First().Model[id] as DhInstantie).ToList();

            // Kopieer alle subinstanties
            List<DhInstantie> boomInstantieKopieen = boomInstanties.Select(boomInstantie => boomInstantie.Copy() as DhInstantie).ToList();

            // Creeer mapping tussen originele id's en kopiëen
            for (int i = 0; i < boomInstanties.Count; i++)
            {
                // Add throws on a duplicate key, so an instance reached from two roots stops the
                // copy before anything is added to the model.
                instantieIdMappings.Add(boomInstanties[i].ObjectId, boomInstantieKopieen[i].ObjectId);
            }

            foreach (var instantieKopie in boomInstantieKopieen)
            {
                // Eerst vervangen alle opbouw relaties die naar andere instanties die worden gekopiëerd wijzen.
                instantieKopie.WijzigStatus = eWijzigStatus.DhNieuw;
                foreach (DhItemOpbouw opbouw in instantieKopie.GeefOpbouwItems())
                {
                    DhRelatie relatie = opbouw.Waarde as DhRelatie;
                    for (int j = 0; j < relatie?.Count; j++)
                    {
                        // Every relation target must be inside the copied tree; a target that is
                        // not in the mapping throws KeyNotFoundException.
                        relatie[j] = instantieIdMappings[relatie[j]];
                    }
                }

                // Zet vervolgens voor alle items de waardeteller op 1, zodat die op nul komt bij het opslaan
                // en de OPS-bron vervolgens op de goede waarde instelt.
                foreach (DhItem item in instantieKopie.Items)
                {
                    // Marking the items Toegevoegd makes the save write them as new data for the
                    // copy, not as changes to the original's data.
                    item.WijzigStatus = eWijzigStatus.DhNieuw;
                }

                // VoegInstantieToe returns false only when no model is open; copies added before
                // this point stay in the model.
                if (!VoegInstantieToe(instantieKopie))
                {
                    throw new DhException("Instantie wordt gekopieerd in ongeldig gebouwmodel");
                }
            }
            DhInstantie boomInstantieKopie = boomInstantieKopieen.FirstOrDefault();

            return boomInstantieKopie;
        }

        /// <summary>
        /// Verwijder een Instantie 
        /// </summary>
        /// <param name="InstantieId">InstantieId in het gebouwmodel</param>
        public void VerwijderInstantie(Guid InstantieId)
        {
            // als het gebouwmodel niet is opgestart, dan kan niets verwijderd worden
            if (!BestaatGebouwmodel()) return;

            // A missing id gives null and also throws here, because null is not a DhInstantie.
            DhDbObject obj = mGebouwModel[InstantieId];
            if (!(obj is DhInstantie))
                throw new DhException("Object is geen instantie in het gebouwmodel");

            // haal alle terugverwijzingen op en verwijder deze ook
            DhDbObjectTerugVerwijzingen terugVerwijzingen = mGebouwModel.GeefAlleTerugVerwijzingen(InstantieId);

            if (terugVerwijzingen != null)
            {
                for (int i = 0; i < terugVerwijzingen.Count; i++)
                {
                    DhTerugVerwijzingen terugVerwijzing = terugVerwijzingen[i];
                    // Walks the referrers backwards; the relation entries removed below then do
                    // not shift the referrers still to be visited.
                    for (int j = terugVerwijzing.Verwijzers.Count - 1; j >= 0; j--)
                    {
                        DhItemReferentie referentie = terugVerwijzing.Verwijzers[j] as DhItemReferentie;
                        if (referentie != null)
                        {
                            DhItemOpbouw itemopbouw = mGebouwModel[referentie] as DhItemOpbouw;
                            if (itemopbouw != null)
                            {
                                // Only a direct parent should hold this instance in its relation;
                                // a negative index means the back reference belongs to a higher
                                // level, and that is treated as an error.
                                int relatieindex = itemopbouw.Relatie.IndexOf(InstantieId); // relatie bevat geen terugverwijzingen naar grootouders
                                if (relatieindex < 0)
                                    throw new DhException("Instantie opbouw terugverwijzing is naar zijn grootje");
                                itemopbouw.Relatie.RemoveAt(relatieindex);
                                // Marking the parent's build-up item Gewijzigd makes the save
                                // resolve the whole build-up again without the removed instance.
                                itemopbouw.WijzigStatus = eWijzigStatus.DhGewijzigd; // Zal gehele opbouw rijmenamen opnieuw oplossen
                            }
                        }
                    }
                }

            }
            mGebouwModel.VerwijderObject(InstantieId);
        }

        /// <summary>
        /// Controleert de relaties van alle instanties in het model. Indien ongeldige relaties gevonden worden dan wordt
        /// een exceptie gegenereerd. 
        /// </summary>
        public void ControleerRelaties()
        {
            DhBasisGuidLijst instantieLijst = GeefAlleInstanties();
            for (int i = 0; i < instantieLijst.Count; i++)
            {
                DhInstantie instantie = GeefInstantie(instantieLijst[i]);
                DhItemLijst itemLijst = instantie.GeefOpbouwItems();
                for (int j = 0; j < itemLijst.Count; j++)
                {
                    // Assumes every item from GeefOpbouwItems is a DhItemOpbouw; any other type
                    // gives null and fails on the next line.
                    DhItemOpbouw itemOpbouw = itemLijst[j] as DhItemOpbouw;
                    DhRelatie relatie = itemOpbouw.Relatie;
                    if (relatie != null)
                    {
                        for (int k = 0; k < relatie.Count; k++)
                        {
                            // Every relation target must still be an instance in the model; a
                            // deleted or unknown target throws with the instance, the build-up
                            // name and the position in the relation.
                            DhInstantie relatieInstantie = GeefInstantie(relatie[k]); // relatieInstantie.Naam geeft de naam na wijzigen!!
                            if (relatieInstantie == null)
                            {
                                throw new DhException("Instantie " + instantie.ObjectId.ToString() + ", opbouw " + itemOpbouw.Naam + ", relatie " + k + " niet gevonden");
                            }
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Verwijder een Instantie inclusief (boomstructuur) alle subinstanties
        /// </summary>
        /// <param name="InstantieId">InstantieId in het gebouwmodel</param>
        /// <param name="InclusiefInstantieZelf">Met true wordt de instantie zelf ook verwijderd, anders enkel de subinstanties.</param>
        public void VerwijderInstantieBoom(Guid InstantieId, bool InclusiefInstantieZelf = true)
        {
            // als het gebouwmodel niet is opgestart, dan kan niets verwijderd worden
            if (!BestaatGebouwmodel()) return;

            DhDbObject obj = mGebouwModel[InstantieId];
            if (!(obj is DhInstantie))
                throw new DhException("Object is geen instantie in het gebouwmodel");

            // Verzamel alle onderliggende relaties
            DhInstantie instantie = obj as DhInstantie;
            DhBasisGuidLijst boomInstantieIds = new DhBasisGuidLijst();
            instantie.VerzamelInstantieIDs(boomInstantieIds, mGebouwModel, null);
            // Zodadelijk wordt met deze lijst in de foreach over objecten verwijderd uit het gebouwmodel, dat is compensatie
            if (!InclusiefInstantieZelf) boomInstantieIds.RemoveAt(0);

            for (int i = 0; i < boomInstantieIds.Count; i++)
            {
                // Each instance is deleted one by one, and each delete also removes that instance
                // from its parents' relations.
                VerwijderInstantie(boomInstantieIds[i]);
            }

        }

        public void KoppelInstantie(Guid InstantieOnderId, Guid InstantieBovenId)
        {
            if (mGebouwModel == null)
            {
                throw new DhException("Er is nog geen gebouwmodel geopend");
            }

            // Deze methode koppelt een instantie met behulp van het Type van het object aan de instantie, 
            // OntkoppelInstantieOud en KoppelInstantieVrij doen hetzelfde maar dan met opgave van 
            // het type relatie of de naam van de relatie

            // controlleer of de instantie objects wel bestaan
            DhInstantie instantieOnder = mGebouwModel[InstantieOnderId] as DhInstantie;
            if (instantieOnder == null)
                throw new DhException("Object " + InstantieOnderId.ToString() + " niet gevonden");
            DhInstantie instantieBoven = mGebouwModel[InstantieBovenId] as DhInstantie;
            if (instantieBoven == null)
                throw new DhException("Object " + InstantieBovenId.ToString() + " niet gevonden");

            // The relation type comes from the classes of the two instances; Guid.Empty means the
            // pair may not be linked.
            Guid opbouwRelatieTypeId = GeefObjectTypeRelatieId(instantieBoven.Klasse, instantieOnder.Klasse);
            if (opbouwRelatieTypeId == Guid.Empty)
                throw new DhException("Relatie tussen twee instanties is niet toegestaan");
            // Linking an instance to itself is refused only after the class check, so a pair that
            // is not allowed reports that error first.
            if (InstantieOnderId == InstantieBovenId) throw new DhException("Kan een instantie niet aan zichzelf koppelen");

            VoegRelatieToe(instantieBoven, opbouwRelatieTypeId, instantieOnder);
        }

        public void KoppelInstantie(Guid InstantieOnderId, Guid RelatieId, Guid InstantieBovenId)
        {
            if (mGebouwModel == null)
            {
                throw new DhException("Er is nog geen gebouwmodel geopend");
            }

            // Deze methode koppelt middels een opgegeven opbouw type id
            // OntkoppelInstantieOud en KoppelInstantieVrij doen hetzelfde maar dan met opgave van 
            // het type relatie of de naam van de relatie

            // controlleer of de instantie objects wel bestaan
            DhInstantie instantieOnder = mGebouwModel[InstantieOnderId] as DhInstantie;
            if (instantieOnder == null)
                throw new DhException("Object " + InstantieOnderId.ToString() + " niet gevonden");
            DhInstantie instantieBoven = mGebouwModel[InstantieBovenId] as DhInstantie;
            if (instantieBoven == null)
                throw new DhException("Object " + InstantieBovenId.ToString() + " niet gevonden");

            if (!MagOpbouwNaarBOT(instantieBoven.Klasse, instantieOnder.Klasse))
            {
                // A target class that does not match only goes to FouteDoelBOTAfhandeling; the
                // linking goes on when that method returns.
                FouteDoelBOTAfhandeling(instantieBoven, instantieOnder);
            }

            DhItemOpbouw itemOpbouw = instantieBoven.Items[RelatieId] as DhItemOpbouw;
            if (itemOpbouw == null)
            {
                // A relation id the upper instance does not have as an item is still accepted when
                // it equals the relation type for these two classes.
                if(RelatieId != GeefObjectTypeRelatieId(instantieBoven.Klasse, instantieOnder.Klasse))
                {
                    throw new DhException("Object " + InstantieBovenId.ToString() + " kent geen relatie " + RelatieId.ToString());
                }
            }
            VoegRelatieToe(instantieBoven, RelatieId, instantieOnder);
        }

        public void KoppelInstantie(Guid InstantieOnderId, string RelatieNaam, Guid InstantieBovenId)
        {
            if (mGebouwModel == null)
            {
                throw new DhException("Er is nog geen gebouwmodel geopend");
            }

            // Deze methode koppelt middels een opgegeven naam van de relatie een instantie aan een andere instantie
            // OntkoppelInstantieOud en KoppelInstantieVrij doen hetzelfde maar dan met opgave van 
            // het type relatie of de naam van de relatie

            // controlleer of de instantie objects wel bestaan
            DhInstantie instantieOnder = mGebouwModel[InstantieOnderId] as DhInstantie;
            if (instantieOnder == null)
                throw new DhException("Object " + InstantieOnderId.ToString() + " niet gevonden");
            DhInstantie instantieBoven = mGebouwModel[InstantieBovenId] as DhInstantie;
            if (instantieBoven == null)
                throw new DhException("Object " + InstantieBovenId.ToString() + " niet gevonden");

            if (!MagOpbouwNaarBOT(instantieBoven.Klasse, instantieOnder.Klasse))
            {
                FouteDoelBOTAfhandeling(instantieBoven, instantieOnder);
            }

            // zoek opbouw Eigenschap
            DhItemOpbouw itemOpbouw = instantieBoven.Items[RelatieNaam] as DhItemOpbouw;
            if (itemOpbouw == null)
                throw new DhException("Object " + InstantieBovenId.ToString() + " kent geen relatie " + RelatieNaam);

            // The name is resolved to the id of the build-up item, and the link goes through that
            // id.
            VoegRelatieToe(instantieBoven, itemOpbouw.ObjectId, instantieOnder);
        }

        public void KoppelInstantieVrij(Guid InstantieOnderId, string RelatieNaam, Guid InstantieBovenId)
        {
            if (mGebouwModel == null)
            {
                throw new DhException("Er is nog geen gebouwmodel geopend");
            }

            // Deze methode koppelt een instantie. 
            // Indien de relatie niet aangemaakt is dan wordt er automatisch een opbouw object voor deze koppeling aangemaakt.
            // OntkoppelInstantieOud en KoppelInstantieVrij doen hetzelfde maar dan met opgave van 
            // het type relatie of de naam van de relatie

            // controlleer of de instantie objects wel bestaan
            DhInstantie instantieOnder = mGebouwModel[InstantieOnderId] as DhInstantie;
            if (instantieOnder == null)
                throw new DhException("Object " + InstantieOnderId.ToString() + " niet gevonden");
            DhInstantie instantieBoven = mGebouwModel[InstantieBovenId] as DhInstantie;
            if (instantieBoven == null)
                throw new DhException("Object " + InstantieBovenId.ToString() + " niet gevonden");

            DhItemOpbouw itemOpbouw = instantieBoven.Items[RelatieNaam] as DhItemOpbouw;
            if (itemOpbouw == null)
            {
                // Kijk of het opbouw object via itemcontainer aangemaakt kan worden
                DhDbObject itemContainer = mGebouwModel.GeefItemContainer(instantieBoven.Klasse);
                DhItemOpbouw typeOpbouw = itemContainer.Items[RelatieNaam] as DhItemOpbouw;
                if (typeOpbouw == null)
                {
                    // Maak het opbouw object aan
                    Guid gId = Guid.NewGuid();
                    typeOpbouw = new DhItemOpbouw(gId);

                    typeOpbouw.Naam = RelatieNaam;
                    // zet eigenschappen
                    typeOpbouw.MeerMag = true;
                    typeOpbouw.Vastgelegd = true;
                    typeOpbouw.Verborgen = true;
                    typeOpbouw.IsVrijeRelatie = true;
                    itemContainer.Items.Add(typeOpbouw);
                    typeOpbouw.WijzigStatus = eWijzigStatus.DhNieuw;
                }
                else
                {
                    // An existing build-up with the same name may be reused only when it is a free
                    // relation, at container level and at instance level alike.
                    if (!typeOpbouw.IsVrijeRelatie)
                    {
                        throw new DhException("In " + instantieBoven.KlasseAfbeeldNaam + " is de relatie " + RelatieNaam + " geen vrije relatie");
                    }
                }
                // Maak en koppel instantie eigenschap
                itemOpbouw = typeOpbouw.MaakAfhankelijkItem(typeOpbouw) as DhItemOpbouw;
                instantieBoven.Items.Add(itemOpbouw);
                itemOpbouw.WijzigStatus = eWijzigStatus.DhNieuw;
            }
            else
            {
                if (!itemOpbouw.IsVrijeRelatie)
                {
                    throw new DhException("In object " + InstantieBovenId.ToString() + " is de relatie " + RelatieNaam + " geen vrije relatie");
                }
            }
            // The class check comes after the build-up may have been created, so a free build-up
            // added above stays in place even when the check fails.
            if (!MagOpbouwNaarBOT(instantieBoven.Klasse, instantieOnder.Klasse))
            {
                FouteDoelBOTAfhandeling(instantieBoven, instantieOnder);
            }
            VoegRelatieToe(instantieBoven, itemOpbouw.ObjectId, instantieOnder);
        }

        public void OntkoppelInstantie(Guid InstantieOnderId, Guid InstantieBovenId)
        {
            // controlleer of de instantie objects wel bestaan
            DhInstantie instantieOnder = mGebouwModel[InstantieOnderId] as DhInstantie;
            if (instantieOnder == null)
                throw new DhException("Object " + InstantieOnderId.ToString() + " niet gevonden");
            DhInstantie instantieBoven = mGebouwModel[InstantieBovenId] as DhInstantie;
            if (instantieBoven == null)
                throw new DhException("Object " + InstantieBovenId.ToString() + " niet gevonden");

            // Unlinking uses the relation type derived from the two classes, so only links made
            // through that type can be removed here.
            Guid opbouwRelatieTypeId = GeefObjectTypeRelatieId(instantieBoven.Klasse, instantieOnder.Klasse);
            if (opbouwRelatieTypeId == Guid.Empty)
                throw new DhException("Relatie tussen twee instanties is niet toegestaan");
            VerwijderRelatie(instantieBoven, opbouwRelatieTypeId, instantieOnder);
        }
    }
}
