using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using LorsaLin;
using DhObject;
using DhDocument;
using DhDbData;
using DhDbData.Kluis2;
using DorviNo;
using DhGeometrie;

namespace DhGebouwModel
{
    /// <summary>
    /// One entry per tree in the store: the top id and its fingerprint, which is worked out lazily
    /// when IsWuidActueel is false.
    /// </summary>
    internal class DhInstantieWuid
    {
        public Guid TopInstantieId;
        public byte[] Wuid;
        public bool IsWuidActueel;
    }

    /// <summary>
    /// Het projectmagazijn biedt de mogelijkheid om ontdubbeling van instanties en tekenen te realiseren bij
    /// het kopieren van instancies uit een model naar een project. Het kopierend proces hoeft dan niet te kiezen.
    /// 
    /// Het objectmagazijn bestaat uit twee delen:
    /// - Een database waarin informatie over de instanties in het magazijn wordt opgeslagen. Deze
    ///   database heeft eenzelfde structuur als de projectdatabase.
    /// - Een logbestand waarin informatie over het huidigde gebruik van het magazijn in wordt opgeslagen.
    ///   Het huidige gebruik bestaat uit het aantal gebruikers dat op een modelmagazijn is ingeschreven,
    ///   en uit het aantal projecten dat het modelmagazijn gebruikt om mee te synchroniseren.
    /// </summary>
    [Guid("694F1086-1618-4D0E-AAD0-26F76F243060"), ClassInterface(ClassInterfaceType.None)]
    public class DhProjectMagazijn : DhInstantiesModel
    {
        #region private data

        /// <summary>
        /// After MaakInstantieAdministratie each key maps straight to the final top of its tree,
        /// and a top maps to itself.
        /// </summary>
        private Dictionary<Guid, Guid> mInstantieToppen;              //!< Koppelt top id's van instanties in het magazijn aan de top id's van de boom waarvan ze onderdeel zijn
        private Dictionary<Guid, DhInstantieWuid> mInstantieWuids;    //!< Koppelt wuids aan top id's van instantie bomen
        private DhProjectMagazijnLog mLog;                            //!< Bevat het lezen/schrijven van het log bestand
        private DhProjectMagazijnBelangstellenden mBelangstellenden;  //!< Bevat het aanmelden van belangstellenden

        #endregion

        #region public members

        #region constructor

        /// <summary>
        /// De standaard constructor
        /// </summary>
        public DhProjectMagazijn()
        {
            mInstantieToppen = null;
            mInstantieWuids = null;
            mLog = null;
            mBelangstellenden = null;
        }

        #endregion

        #region publieke methoden

        /// <summary>
        /// Het projectmagazijn open zetten alvorens ermee te werken
        /// </summary>
        /// <param name="MagazijnModel">het model dat als magazijn gebruikt wordt</param>
        /// <param name="ModelPad">het pad waar de model database en het logbestand zich bevinden</param>
        /// <param name="ReadOnly">het aangeven of het magazijn al dan niet read only moet worden geopend</param>
        /// <param name="MaakDatabaseGroep">geef aan of een database groep moet worden aangemaakt</param>
        /// <returns>als false dan is er iets misgegaan.</returns>
        public IDhBasis.IDhResultaat Open(DhModel MagazijnModel, string ModelPad, bool ReadOnly, bool MaakDatabaseGroep)
        {
            DhResultaat ret = new DhResultaat();

            // Only one store can be open per instance; a second Open throws instead of returning a
            // failed result.
            if (HeeftModelGeopend == true)
            {
                throw new DhException("Er is al een projectmagazijn geopend");
            }

            // aanmelden van gebruik van het magazijn zodat we weten hoeveel projecten en gebruikers het magazijn gebruiken
            mBelangstellenden = new DhProjectMagazijnBelangstellenden(ModelPad);
            // When registering fails, the result is a failure message and no log lock is taken, so
            // work carries on without the store.
            bool isAangemeld = mBelangstellenden.MeldAan();
            if (isAangemeld == false)
            {
                return new DhResultaat("Het projectmagazijn is in gebruik, er zal zonder projectmagazijn gewerkt gaan worden.");
            }

            // lock het log bestand zodat we tijdens het openen niet worden gestoord door andere gebruikers
            mLog = new DhProjectMagazijnLog(ModelPad);
            // The lock can be null when another user holds it; the caller then also gets a failure
            // result.
            DhBestandsLock aLock = mLog.MaakLogLock(mBelangstellenden.GebruikersNaam);
            if (aLock == null)
            {
                return new DhResultaat("Het projectmagazijn is in gebruik, er zal zonder projectmagazijn gewerkt gaan worden.");
            }

            // Every step below runs under the log lock, and the finally releases it whether or not
            // opening succeeds.
            try
            {
                // open het magazijn database 
                bool AlleenLezen = false;
                bool LanceerUpdateProcedures = true;
                bool WilAlleReadOnly = ReadOnly;
                bool Opgericht = false;
                bool WasAandachtNodig = false;
                // The version-update permission takes the value of ReadOnly, and AlleenLezen is
                // fixed to false.
                bool MagUpdatenDbVersie = ReadOnly;
                DhDbKluis2Manager.DhDbDbPartitieType DbPartitieType = DhDbKluis2Manager.DhDbDbPartitieType.Hoofd;
                string DbLogName = "ProjectMagazijn";
                Guid DatabaseKey = DhDbKluis2Manager.OpenBestaandeSinglePartitieDatabaseEnPartitie(DbLogName, ModelPad, AlleenLezen, LanceerUpdateProcedures, WilAlleReadOnly, MagUpdatenDbVersie, DbPartitieType, false, DhDbUpgradeAction.GetUpgradeStatus(ModelPad), -1, out Opgericht, out WasAandachtNodig);

                 //als we wel schrijfrechten hebben op het databasepad, den zetten we een db lock
                if (Opgericht == false)
                {
                    // The directory log is written only when Opgericht is false.
                    DatabaseLock.AccessDirectoryLog(ModelPad, "GebouwModel Open", null);
                }

                // probeer partitie writer te worden
                if (DhDbKluis2Manager.ProbeerDbPartitieWriterTeWorden_MWA(DatabaseKey, DatabaseKey, DhDbDBPartitieWriterInfo.eDhDbDBPartitieWriterGroep.VulProgramma) == false)
                {
                    throw new DhException("Geen partitiewriter toegang verleend");
                }

                // registreer magazijn model
                RegistreerMagazijn(MagazijnModel.DatabaseId, false);

                // maak database groep aan
                if (MaakDatabaseGroep == true)
                {
                    // The group joins the store database with the model database.
                    Guid[] DbIDs = new Guid[] { DatabaseKey, MagazijnModel.DatabaseId };
                    Guid DatabaseGroepKey = DhDbKluis2Manager.OpenDatabasePartitieGroep("GebouwModelDbg", DbIDs);
                    RegistreerDatabaseGroep(DatabaseGroepKey);
                }

                // lees het model
                DhDbObjectenLijst Instanties = LeesModel(MagazijnModel, DatabaseKey, false, DbLogName);

                // maak administraties
                MaakInstantieAdministratie(Instanties);
                // The log position is read after the administration is built, so later
                // LeesMutaties calls start from here.
                mLog.LeesLogPositie();
            }
            catch (Exception aFout)
            {
                // Errors are returned, not thrown, with every inner exception message added as ",
                // message".
                ret.Resultaat = false;
                ret.Melding = aFout.Message;
                Exception aInner = aFout.InnerException;
                while (aInner != null)
                {
                    ret.Melding += String.Format(", {0}", aInner.Message);
                    aInner = aInner.InnerException;
                }
            }
            finally
            {
                if (aLock != null)
                {
                    aLock.Unlock();
                }
            }

            return ret;
        }

        /// <summary>
        /// Het projectmagazijn afsluiten
        /// </summary>
        public override void Sluit()
        {
            // Afmelden uses mLog, so it has to run before mLog is cleared; after Sluit the store
            // counts as not open.
            if (mBelangstellenden != null)
            {
                mBelangstellenden.MeldAf(mLog);
                mBelangstellenden = null;
                mLog = null;
            }

            base.Sluit();
        }

        /// <summary>
        /// Een wuid aan het magazijn toevoegen, als de wuid nog niet in het magazijn voorkomt dan wordt
        /// er een instantie boom aangemaakt in het magazijn. Als de wuid al voorkomt in het magazijn dan
        /// wordt er niets gedaan.
        /// </summary>
        /// <param name="Wuid">de toe te voegen wuid</param>
        /// <returns>als niet leeg dan het topid van de instantie uit het magazijn die de zelfde wuid had</returns>
        public Guid VoegWuidToe(byte[] Wuid)
        {
            if (HeeftModelGeopend == false)
            {
                throw new DhException("Er is nog geen projectmagazijn geopend");
            }

            Guid GevondenTopInstantieId = Guid.Empty;

            // If the lock cannot be taken, nothing is done and Guid.Empty is returned, the same
            // value as "not found".
            DhBestandsLock aLock = mLog.MaakLogLock(mBelangstellenden.GebruikersNaam);
            if (aLock != null)
            {
                try
                {
                    // verwerk andere mutaties
                    List<DhProjectMagazijnMutatie> Mutaties = mLog.LeesMutaties();
                    // Mutations from other users are applied first, so a fingerprint they already
                    // added is reused instead of being added twice.
                    GevondenTopInstantieId = VerwerkMutaties(Mutaties, Wuid);

                    // voeg wuid toe
                    if (GevondenTopInstantieId == Guid.Empty)
                    {
                        DhInstantie GevondenTopInstantie;
                        DhBasisGuidLijst GevondenInstantieIds = new DhBasisGuidLijst();
                        DhResultaten Resultaten = VoegWuidToe(Wuid, out GevondenTopInstantie, GevondenInstantieIds);
                        // Only when there are no results is the new tree recorded, marked new,
                        // saved and logged; otherwise Guid.Empty is still returned.
                        if (Resultaten.Count == 0)
                        {
                            VoegWuidToeInAdministratie(Wuid, GevondenInstantieIds);
                            for (int i = 0; i < GevondenInstantieIds.Count; i++)
                            {
                                WijzigInstantieWijzigStatus(GevondenInstantieIds[i], eWijzigStatus.DhNieuw);
                            }

                            // Saving comes before logging the mutation, so other users never read
                            // a mutation whose data is missing from the database.
                            Opslaan();
                            DhProjectMagazijnMutatie Mutatie = new DhProjectMagazijnMutatie(eProjectMagazijnMutatieType.Toevoegen, Wuid, GevondenInstantieIds);
                            mLog.VoegMutatieToe(Mutatie);
                        }
                    }
                }
                finally
                {
                    aLock.Unlock();
                }
            }

            return GevondenTopInstantieId;
        }

        /// <summary>
        /// Instantie boom in het projectmagazijn bijwerken na wijziging
        /// </summary>
        public void MeldMutatie(Guid TopObjectId, byte[] Wuid, bool IsNieuw)
        {
            if (HeeftModelGeopend == false)
            {
                throw new DhException("Er is nog geen projectmagazijn geopend");
            }

            DhBestandsLock aLock = mLog.MaakLogLock(mBelangstellenden.GebruikersNaam);
            if (aLock != null)
            {
                try
                {
                    // verwerk andere mutaties
                    List<DhProjectMagazijnMutatie> Mutaties = mLog.LeesMutaties();
                    VerwerkMutaties(Mutaties, Wuid);

                    // wuid bijwerken
                    DhBasisGuidLijst InstantieIds = GeefInstantieBoom(TopObjectId);
                    if (IsNieuw == true)
                    {
                        VoegWuidToeInAdministratie(Wuid, InstantieIds);
                    }
                    else
                    {
                        // An existing tree is changed in place: the entry for the top id stays and
                        // its sub-ids are replaced.
                        WijzigWuidInAdministratie(Wuid, InstantieIds);
                    }

                    Opslaan();
                    DhProjectMagazijnMutatie Mutatie;
                    if (IsNieuw == true)
                    {
                        Mutatie = new DhProjectMagazijnMutatie(eProjectMagazijnMutatieType.Toevoegen, Wuid, InstantieIds);
                    }
                    else
                    {
                        Mutatie = new DhProjectMagazijnMutatie(eProjectMagazijnMutatieType.Wijzigen, Wuid, InstantieIds);
                    }

                    mLog.VoegMutatieToe(Mutatie);
                }
                finally
                {
                    aLock.Unlock();
                }
            }
        }

        /// <summary>
        /// Zoeken van een instantie boom in het magazijn aan de hand van een wuid
        /// </summary>
        /// <param name="Wuid">De te zoeken wuid</param>
        /// <returns>Als niet leeg dan het topid van de instantieboom in het magazijn die de zelfde wuid had</returns>
        public Guid ZoekWuid(byte[] Wuid)
        {
            // Entries that are out of date get their fingerprint worked out here and cached, so a
            // search can write to the administration.
            foreach (DhInstantieWuid aInstantieWuid in mInstantieWuids.Values)
            {
                if (aInstantieWuid.IsWuidActueel == false)
                {
                    aInstantieWuid.Wuid = BepaalInstantieWuid(aInstantieWuid.TopInstantieId);
                    aInstantieWuid.IsWuidActueel = true;
                }

                // The first tree found with an equal fingerprint wins; if none matches, Guid.Empty
                // is returned.
                if (DhWaarde.WuidEquals(aInstantieWuid.Wuid, Wuid) == true)
                {
                    return aInstantieWuid.TopInstantieId;
                }
            }

            return Guid.Empty;
        }

        /// <summary>
        /// Alle topinstanties van het projectmagazijn teruggeven
        /// </summary>
        /// <returns>De topinstanties</returns>
        public DhBasisGuidLijst GeefAlleTopInstanties()
        {
            DhBasisGuidLijst Toppen = new DhBasisGuidLijst();
            foreach (DhInstantieWuid aInstantieWuid in mInstantieWuids.Values)
            {
                Toppen.Add(aInstantieWuid.TopInstantieId);
            }

            return Toppen;
        }

        #endregion

        #region private methoden

        /// <summary>
        /// De administratie van het magazijn opzetten
        /// </summary>
        private void MaakInstantieAdministratie(DhDbObjectenLijst Instanties)
        {
            // Step one links each instance to its first sub-instance, or to itself when it has
            // none.
            mInstantieToppen = new Dictionary<Guid, Guid>();

            for (int i = 0; i < Instanties.Count; i++)
            {
                DhBasisGuidLijst Subinstanties = GeefSubInstantieInstanties(Instanties[i].ObjectId, new List<DhDbKlasseEnum>(), false, true);
                Guid TopInstantieId = Instanties[i].ObjectId;
                if (Subinstanties.Count > 0)
                {
                    TopInstantieId = Subinstanties[0];
                }

                mInstantieToppen.Add(Instanties[i].ObjectId, TopInstantieId);
            }

            // Step two follows those links until an id points to itself and stores that id as the
            // top. Example: A->B, B->C, C->C gives A->C. A chain that reaches an id that is not a
            // key throws KeyNotFoundException.
            foreach (Guid InstantieId in mInstantieToppen.Keys.ToList<Guid>())
            {
                Guid TopInstantieId = mInstantieToppen[InstantieId];
                Guid OldTopInstantieId = InstantieId;
                while (TopInstantieId != OldTopInstantieId)
                {
                    OldTopInstantieId = TopInstantieId;
                    TopInstantieId = mInstantieToppen[TopInstantieId];
                }
                
                mInstantieToppen[InstantieId] = OldTopInstantieId;
            }

            mInstantieWuids = new Dictionary<Guid, DhInstantieWuid>();
            foreach (Guid TopInstantieId in mInstantieToppen.Keys)
            {
                // Only ids that are their own top get a fingerprint entry; it starts empty and is
                // marked out of date.
                if (mInstantieToppen[TopInstantieId] == TopInstantieId)
                {
                    DhInstantieWuid InstantieWuid = new DhInstantieWuid();
                    InstantieWuid.TopInstantieId = TopInstantieId;
                    InstantieWuid.Wuid = new byte[0];
                    InstantieWuid.IsWuidActueel = false;
                    mInstantieWuids.Add(TopInstantieId, InstantieWuid);
                }
            }
        }
        /// <summary>
        /// Voeg een wuid toe aan de administratie
        /// </summary>
        /// <param name="Wuid">de toe te voegen wuid</param>
        /// <param name="InstantieIds">de subinstantie id's van de toegevoegde instantieboom</param>
        private void VoegWuidToeInAdministratie(byte[] Wuid, DhBasisGuidLijst InstantieIds)
        {
            DhInstantieWuid InstantieWuid = new DhInstantieWuid();
            // The first id in the list is taken to be the top. An empty list throws, and an id
            // that is already present makes Add throw.
            InstantieWuid.TopInstantieId = InstantieIds[0];
            InstantieWuid.Wuid = Wuid;
            InstantieWuid.IsWuidActueel = true;
            mInstantieWuids.Add(InstantieIds[0], InstantieWuid);

            for (int i = 0; i < InstantieIds.Count; i++)
            {
                // The top itself is added too, so it maps to itself, as MaakInstantieAdministratie
                // also does.
                mInstantieToppen.Add(InstantieIds[i], InstantieIds[0]);
            }
        }
        /// <summary>
        /// Wijking van een instantie boom: toevoegen van de nieuwe instantieboom en verwijderen van de oude.
        /// </summary>
        /// <param name="Wuid">De te wijzigen wuid</param>
        /// <param name="InstantieIds">De te wijzigen instantie id's</param>
        private void WijzigWuidInAdministratie(byte[] Wuid, DhBasisGuidLijst InstantieIds)
        {
            DhBasisGuidLijst VerwijderInstantieIds = new DhBasisGuidLijst();
            foreach (Guid InstantieId in mInstantieToppen.Keys)
            {
                // The old sub-ids of this top are gathered first, because the dictionary cannot be
                // changed while its keys are being enumerated.
                if (mInstantieToppen[InstantieId] == InstantieIds[0] && InstantieId != InstantieIds[0])
                {
                    VerwijderInstantieIds.Add(InstantieId);
                }
            }

            for (int i = 0; i < VerwijderInstantieIds.Count; i++)
            {
                mInstantieToppen.Remove(VerwijderInstantieIds[i]);
            }

            // The top has to be present already; a tree that is not known throws
            // KeyNotFoundException.
            DhInstantieWuid InstantieWuid = mInstantieWuids[InstantieIds[0]];
            InstantieWuid.Wuid = Wuid;
            InstantieWuid.IsWuidActueel = true;

            // The loop starts at 1 because the top's own self-mapping was kept while the old
            // sub-ids were removed.
            for (int i = 1; i < InstantieIds.Count; i++)
            {
                mInstantieToppen.Add(InstantieIds[i], InstantieIds[0]);
            }
        }
        /// <summary>
        /// Verwerken van mutaties.
        /// </summary>
        /// <param name="Mutaties">De nog niet verwerkte mutaties uit het log bestand</param>
        /// <param name="HuidigeWuid">De huidige wuid waarvoor de mutaties worden verwerkt</param>
        /// <returns>Als niet leeg dan het topid van de subinstanties die met HuidigeWuid verband houden</returns>
        private Guid VerwerkMutaties(List<DhProjectMagazijnMutatie> Mutaties, byte[] HuidigeWuid)
        {
            Guid GevondenTopInstantieId = Guid.Empty;
            for (int i = 0; i < Mutaties.Count; i++)
            {
                DhProjectMagazijnMutatie Mutatie = Mutaties[i];
                if (Mutatie.MutatieType == eProjectMagazijnMutatieType.Toevoegen)
                {
                    DhInstantie TopInstantie;
                    // The logged instance ids are passed in, so every user rebuilds the tree with
                    // the same ids.
                    DhResultaten Resultaten = VoegWuidToe(Mutatie.Wuid, out TopInstantie, Mutatie.InstantieIds);
                    if (Resultaten.Count == 0)
                    {
                        VoegWuidToeInAdministratie(Mutatie.Wuid, Mutatie.InstantieIds);
                    }
                }
                else if (Mutatie.MutatieType == eProjectMagazijnMutatieType.Wijzigen)
                {
                    // A change removes the old tree and adds it again, with the same ids, before
                    // the administration is updated.
                    VerwijderInstantieBoom(Mutatie.InstantieIds[0], true);
                    DhInstantie TopInstantie;
                    VoegWuidToe(Mutatie.Wuid, out TopInstantie, Mutatie.InstantieIds);
                    WijzigWuidInAdministratie(Mutatie.Wuid, Mutatie.InstantieIds);
                }
                else
                {
                    throw new DhException("Onbekend mutatietype in VerwerkMutaties");
                }

                // When several mutations carry the current fingerprint, the last one wins.
                if (DhWaarde.WuidEquals(HuidigeWuid, Mutatie.Wuid) == true)
                {
                    GevondenTopInstantieId = Mutatie.InstantieIds[0];
                }
            }

            return GevondenTopInstantieId;
        }

        #endregion

        #endregion
    }
}
