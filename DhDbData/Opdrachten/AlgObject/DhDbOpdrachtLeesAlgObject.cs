namespace DhDbData.Opdrachten.AlgObject
{
    using System;
    using DorviNo;
    using DhDbData.Info;
    using DhDbData.MemoryDb;

    /// <summary>
    /// Opdracht: alle attributen van een algobject lezen 
    /// </summary>
    internal class DhDbOpdrachtLeesAlgObject : AldeRenOpdrachtLees
    {
        #region private data
        /// <summary>
        /// Holds either a Guid Id or a uint sequence number; KeyIsGuid records which one so the
        /// trace text can be built.
        /// </summary>
        private object IdOfVolgNr;
        private bool KeyIsGuid;
        #endregion private data

        #region internal data
        /// <summary>
        /// Gelezen DhDbAlgObject, komt na BewerkDatabase in het object
        /// </summary>
        internal DhDbInfoAlgObject Info;

        // -------------------------------------------------
        /// <summary>
        /// Initialiseert alle (niet-statische) data van een instantie
        /// </summary>
        /// <param name="IdOfVolgNr">Guid Id of integer Volgnummer</param>
        /// <param name="Forceer">Bepaalt of Force toegestaan is (anders exceptie)</param>
        /// <param name="Niveau">
        /// Indicatie over gewenste diepgang van informatie; 1-basis, 2=schaal/posities+algemene locatie,
        /// 3=exacte posities+alle locaties
        /// </param>
        // -------------------------------------------------
        internal DhDbOpdrachtLeesAlgObject(object IdOfVolgNr, bool Forceer, byte Niveau)
        {
            this.IdOfVolgNr = IdOfVolgNr;
            base.mForce = Forceer;
            base.mActieDbpNivo = Niveau;
            this.KeyIsGuid = IdOfVolgNr is Guid;
            string s;
            if (this.KeyIsGuid)
            {
                s = ((Guid)IdOfVolgNr).ToString();
            }
            else
            {
                // Any key that is neither a Guid nor a uint fails this assertion; the cast below
                // would then throw.
                DhDbLog.LogAssert(IdOfVolgNr is uint, "OPDRLEESALGOBJECT_CTOR_KEYTP");
                s = ((uint)IdOfVolgNr).ToString();
            }

            DhDbLog.LogTrace(
                "OPDRLEESALGOBJECT_CTOR_ALGEMEEN",
                AldeRenOpdrachtLees.TraceLevelFysDb,
                string.Format(
                    "{0}LEES-AO,key={1},Force={2},Nivo={3}", "Maak DB-opdracht:", s, Forceer, Niveau));
            // The trace level is static and shared, so this switch affects the trace of every
            // later read command, not just this one.
            AldeRenOpdrachtLees.TraceLevelFysDb = DhDbLogSeverity.DBL_DATA;
        }
        #endregion internal data

        /// <summary>
        /// Bewerkt de opdracht: updaten memorydatabase o.m. op basis
        /// van de informatie die in de fysieke DB wordt gevonden
        /// </summary>
        /// <param name="Db">Kluisdatabase waarin gewerkt wordt</param>
        /// <param name="IMemDbpManager">In te lezen tabel (inclusief beheerder memorydatabase)</param>
        internal override void BewerkDatabase(DhDbKluisDatabase Db, IDhDbMemDbpManager IMemDbpManager)
        {
            DhDbLog.LogAssert(Db != null, "OPDRLEESALGOBJECT_BEWERKDB_DBISNULL");
            DhDbLog.LogAssert(IMemDbpManager != null, "OPDRLEESALGOBJECT_BEWERKDB_MEMDBISNULL");

            DhDbMemDbpManager o = (DhDbMemDbpManager)IMemDbpManager;
            DhDbInfoAlgObject s = o.AlgObjectSet.LeesDoorUser(this.IdOfVolgNr);
            bool t = s != null;
            if (t)
            {
                // An Info set earlier is kept, and only its location info is updated with the
                // found object's levels.
                if (this.Info == null)
                {
                    this.Info = s;
                }

                this.Info.LocatieInfo.UpdateLocatieInfo(
                    base.mCurDbpNivo, base.mActieDbpNivo, base.mForce);
            }

            // The current level is updated even when nothing was found, so the caller sees the
            // not-found outcome through it.
            this.UpdateCurDbNivo(t, base.mForce, DhDbFunctie.ArgumentGevonden);
        }

        /// <summary>
        /// Converteert een database-record (in een array) naar een algobject
        /// </summary>
        /// <param name="Velden">Waarden van de velden van het record</param>
        /// <param name="InclusiefSynoniemen">Bepaalt of ook synoniemen gevuld moeten worden</param>
        /// <param name="InclusiefFlexData">Bepaalt of ook flexdata gevuld moeten worden</param>
        /// <param name="DbSoort">
        /// Databasessoort (in sommige databases worden enums anders opgeslagen)
        /// </param>
        /// <returns>Ingevuld algobject-object</returns>
        internal static DhDbInfoAlgObject VeldenArrayNaarInfoObject(
                object[] Velden,
                bool InclusiefSynoniemen,
                bool InclusiefFlexData,
                DhDbKluis2Manager.eDhDbDatabaseSoort DbSoort)
        {
            DhDbLog.LogAssert(Velden != null, "OPDRLEESALGOBJECT_VA2IO_VELDENISNULL");

            DhDbInfoAlgObject s = new DhDbInfoAlgObject();
            // Offset for columns that follow optional ones: each skipped optional column moves
            // later columns one index back.
            int i = 0;
            DhDbAlgObject o = new DhDbAlgObject();
            try
            {
                o.Id = DhDbDataManager.GeefGuidVeldWaarde(Velden[0]);
                o.VolgNr = (uint)DhDbDataManager.GeefInt32VeldWaarde(Velden[4], true, 0);
                o.KlasseId = DhDbDataManager.GeefGuidVeldWaarde(Velden[5]);
                o.Naam = DhDbDataManager.GeefStringVeldWaarde(Velden[6], true);
                if (InclusiefSynoniemen)
                {
                    o.Synoniemen = DhDbDataManager.GeefStringVeldWaarde(Velden[7], false);
                }
                else
                {
                    // Without synonyms every later index shifts down by one, e.g. the type column
                    // moves from 8 to 7.
                    i--;
                }

                // The byte decoding depends on DbSoort because some database kinds store enums
                // differently.
                o.AlgObjectType = (DhDbAlgObjectType)DhDbDataManager.GeefByteVeldWaarde(Velden[8 + i], DbSoort);
                o.Populariteit = DhDbDataManager.GeefByteVeldWaarde(Velden[9 + i], DbSoort);
                if (InclusiefFlexData)
                {
                    o.FlexData = DhDbDataManager.GeefStringVeldWaarde(Velden[10 + i], false);
                }
                else
                {
                    // With both optional columns left out the offset is -2, so the tree parent
                    // moves from index 11 to 9.
                    i--;
                }

                o.BoomouderAlgObjectId = DhDbDataManager.GeefGuidVeldWaarde(Velden[11 + i]);

                Guid j = DhDbDataManager.GeefGuidVeldWaarde(Velden[12 + i]);  // Intern
                Guid k = DhDbDataManager.GeefGuidVeldWaarde(Velden[13 + i]);  // Extern
                // An empty external id means the internal column is used, even when that is also
                // empty.
                if (k == Guid.Empty)
                {
                    o.DefinitieBouwobjectId = j;
                    o.DefinitieBouwobjectIsIntern = true;
                }
                else
                {
                    // Both columns filled is a data error; only one of internal and external may
                    // hold an id.
                    if (j != Guid.Empty)
                    {
                        throw new DhDbException(
                            "OPDRLEESALGOBJECT_VA2IO_2DEFBOS",
                            DhDbLogSeverity.DBL_ERROR,
                            "AlgObject " + o.Id.ToString() + " heeft in DB 2 DefinitieBouwobjectIds",
                            null);
                    }

                    o.DefinitieBouwobjectId = k;
                    o.DefinitieBouwobjectIsIntern = false;
                }

                o.KnijpObjectId = DhDbDataManager.GeefGuidVeldWaarde(Velden[14 + i]);
            }
            catch (Exception x)
            {
                // This wraps every failure, including the two-definition error above, so callers
                // always see this one code.
                throw new DhDbException(
                    "OPDRLEESALGOBJECT_VA2IO_VULERR",
                    DhDbLogSeverity.DBL_ERROR,
                    "Aanmaken AlgObject faalt: [" + o.Id.ToString() + "]",
                    x);
            }

            s.Record = o;
            // A freshly read object starts with fresh location info, to be raised later by the
            // commands.
            s.LocatieInfo = new DhDbLocatieInfo();
            return s;
        }
    }
}
