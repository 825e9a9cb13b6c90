namespace DhDbData.Opdrachten.AlgObject
{
    using System.Collections.Generic;
    using DorviNo;
    using DhDbData.Info;
    using DhDbData.MemoryDb;

    /// <summary>
    /// Opdracht: te defaulten attributen van een set algobjecten van een bepaalde klasse lezen
    /// </summary>
    internal class DhDbOpdrachtLeesLijstAlgObject : AldeRenOpdrachtLeesLijst
    {
        #region private data
        private System.Guid KlasseId;
        private DhDbAlgObjectType AlgObjectType;
        private bool InclusiefSynoniemen;
        private bool InclusiefFlexData;
        /// <summary>
        /// Keyed on object Id so each object appears only once in the result, even if reads
        /// overlap.
        /// </summary>
        private Dictionary<DhDbHashKeyAlgObject, DhDbInfoAlgObject> DHash =
            new Dictionary<DhDbHashKeyAlgObject, DhDbInfoAlgObject>();
        #endregion private data

        /// <summary>
        /// De in te lezen algobjecten, staat na BewerkDatabase in het object
        /// </summary>
        internal List<DhDbInfoAlgObject> InfoLijst;

        #region constructors van een instantie
        // -------------------------------------------------
        /// <summary>
        /// Initialiseert alle (niet-statische) data van een instantie
        /// </summary>
        /// <param name="klasseId">Id van de klasse (als Guid.Empty: alle AlgObjecten)</param>
        /// <param name="algObjectType">
        /// Filter op algobjecttype; alleen lezen algobjecten van dit type, of alles
        /// als het type Unknown is)
        /// </param>
        /// <param name="inclusiefSynoniemen">Bepaalt of ook de synoniemen moeten worden gelezen</param>
        /// <param name="inclusiefFlexData">Bepaalt of ook de FlexData moet worden gelezen</param>
        /// <param name="niveau">
        /// Indicatie over gewenste diepgang van informatie; 1-basis, 2=schaal/posities+algemene locatie,
        /// 3=exacte posities+alle locaties
        /// </param>
        // --------------------------------------------------
        internal DhDbOpdrachtLeesLijstAlgObject(
                        System.Guid klasseId,
                        DhDbAlgObjectType algObjectType,
                        bool inclusiefSynoniemen,
                        bool inclusiefFlexData,
                        byte niveau)
        {
            this.KlasseId = klasseId;
            this.AlgObjectType = algObjectType;
            this.InclusiefSynoniemen = inclusiefSynoniemen;
            this.InclusiefFlexData = inclusiefFlexData;
            base.mActieDbpNivo = niveau;
            DhDbLog.LogTrace(
                "OPDRLEESLIJSTALGOBJECT_CTOR_ALGEMEEN",
                AldeRenOpdrachtLeesLijst.TraceLevelFysDb,
                "Maak DB-opdracht:LELY-AO,par=" +
                klasseId.ToString() + "|" +
                algObjectType.ToString() + "|" +
                inclusiefSynoniemen.ToString() + "|" +
                inclusiefFlexData.ToString() + "|" +
                niveau.ToString());
            // Shared static trace level; this changes it for every later list-read command.
            AldeRenOpdrachtLeesLijst.TraceLevelFysDb = DhDbLogSeverity.DBL_DATA;
        }
        #endregion constructors van een instantie

        /// <summary>
        /// Beeindigt de opdracht
        /// </summary>
        internal override void Beeindig()
        {
            // The list is built from the dictionary so it holds no duplicates; its order is that
            // of the dictionary.
            this.InfoLijst = new List<DhDbInfoAlgObject>(this.DHash.Count);
            foreach (KeyValuePair<DhDbHashKeyAlgObject, DhDbInfoAlgObject> vp in this.DHash)
            {
                DhDbInfoAlgObject o = vp.Value;
                this.InfoLijst.Add(o);
            }
        }

        /// <summary>
        /// Bewerkt de opdracht: updaten memorydatabase o.m. op basis
        /// van de informatie die in de fysieke DB wordt gevonden
        /// </summary>
        /// <param name="Db">Kluisdatabase waarin gewerkt wordt</param>
        /// <param name="IMemDbpManager">
        /// In te lezen database (inclusief beheerder memorydatabase)
        /// </param>
        internal override void BewerkDatabase(DhDbKluisDatabase Db, IDhDbMemDbpManager IMemDbpManager)
        {
            DhDbLog.LogAssert(Db != null, "OPDRLEESLIJSTALGOBJECT_BEWERKDB_DBISNULL");
            DhDbLog.LogAssert(IMemDbpManager != null, "OPDRLEESLIJSTALGOBJECT_BEWERKDB_MEMDBISNULL");

            DhDbMemDbpManager o = (DhDbMemDbpManager)IMemDbpManager;
            List<DhDbInfoAlgObject> s = o.AlgObjectSet.LeesLijstDoorUser(
                this.KlasseId,
                this.AlgObjectType,
                this.InclusiefSynoniemen,
                this.InclusiefFlexData);
            for (int i = 0; i < s.Count; i++)
            {
                this.MergeRecordErBij(s[i]);
            }

            // The level is updated once after all records are merged, also when the list is empty.
            this.UpdateCurDbNivo(DhDbFunctie.RecordlijstGelezen);
        }

        private void MergeRecordErBij(DhDbInfoAlgObject InfoAlgObj)
        {
            DhDbHashKeyAlgObject h = new DhDbHashKeyAlgObject(InfoAlgObj);
            DhDbInfoAlgObject o;
            this.DHash.TryGetValue(h, out o);
            // A stored value is never null, so null here means the Id is not yet present.
            if (o == null)
            {
                this.DHash.Add(h, InfoAlgObj); // Nieuw AO, hele AO erin
            }
            else
            {
                // The existing entry wins; the newly read copy is dropped and only the kept one's
                // location info is updated.
                InfoAlgObj = o; // Bestaand AO; alleen LocatieInfo updaten
            }

            // Force is always true here, unlike the single read, which passes the command's own
            // flag.
            InfoAlgObj.LocatieInfo.UpdateLocatieInfo(base.mCurDbpNivo, base.mActieDbpNivo, true);
        }
    }
}
