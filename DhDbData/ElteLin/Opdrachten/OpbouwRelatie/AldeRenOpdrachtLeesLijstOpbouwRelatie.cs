/*
 * Collects build relations matching an upper object, an item specification and a lower object from
 * the in-memory sets, level by level. Each BewerkDatabase call merges that level's rows into a
 * dictionary keyed on the three ids. A relation seen on several levels therefore appears once, and
 * its location info is updated on each occurrence. Beeindig turns the dictionary into InfoLijst
 * once the walk is done.
 */
using System;
using System.Collections.Generic;
using DorviNo;
using DhDbData.Info;
using DhDbData.MemoryDb;

namespace DhDbData.Opdrachten.OpbouwRelatie
{
    /// <summary>
    /// Dictionary key that treats two relation infos as equal when their three ids match, whatever
    /// the other fields are.
    /// </summary>
    internal class AldeRenHashKeyOpbouwRelatie
    {
        internal DhDbInfoOpbouwRelatie Info;
        private int hashCode;

        internal AldeRenHashKeyOpbouwRelatie(DhDbInfoOpbouwRelatie BestaandOR)
        {
            Info = BestaandOR;
            int hA = Info.Record.BovenObjectId.GetHashCode();
            int hB = Info.Record.OpbouwItemId.GetHashCode();
            int hC = Info.Record.OnderBouwobjectId.GetHashCode();
            // XOR of the three hashes, computed once in the constructor. Ids swapped between
            // positions give the same hash, but Equals still tells them apart because it compares
            // position by position.
            hashCode = hA ^ hB ^ hC;
        }

        public override bool Equals(object obj)
        {
            bool res = false;
            if (obj is AldeRenHashKeyOpbouwRelatie)
            {
                var anderRecord = ((AldeRenHashKeyOpbouwRelatie)obj).Info.Record;
                res =
                        (anderRecord.BovenObjectId == Info.Record.BovenObjectId) &&
                        (anderRecord.OpbouwItemId == Info.Record.OpbouwItemId) &&
                        (anderRecord.OnderBouwobjectId == Info.Record.OnderBouwobjectId);
            }
            return res;
        }

        public override int GetHashCode()
        {
            return hashCode;
        }
    }

    internal class AldeRenOpdrachtLeesLijstOpbouwRelatie : AldeRenOpdrachtLeesLijst
    {
        private readonly Guid BovenObjectId;
        private readonly object ItemSpec;
        private readonly Guid OnderBouwobjectId;

        /// <summary>
        /// Stays null until Beeindig runs. Its order follows the dictionary enumeration order.
        /// </summary>
        internal List<DhDbInfoOpbouwRelatie> InfoLijst;
        private readonly Dictionary<AldeRenHashKeyOpbouwRelatie, DhDbInfoOpbouwRelatie> DHash =
            new Dictionary<AldeRenHashKeyOpbouwRelatie, DhDbInfoOpbouwRelatie>();

        /// <summary>
        /// ItemSpec must not be null, because the trace message calls ToString on it.
        /// </summary>
        internal AldeRenOpdrachtLeesLijstOpbouwRelatie(Guid BovenObjectId, object ItemSpec, Guid OnderBouwobjectId, byte niveau)
        {
            this.BovenObjectId = BovenObjectId;
            this.ItemSpec = ItemSpec;
            this.OnderBouwobjectId = OnderBouwobjectId;
            this.mActieDbpNivo = niveau;
            DhDbLog.LogTrace("OPDRLEESLIJSTOPBREL_CTOR_ALGEMEEN", AldeRenOpdrachtLeesLijst.TraceLevelFysDb, 
                    "Maak DB-opdracht:LELY-OR,id=" + BovenObjectId.ToString() + 
                        "|" + ItemSpec.ToString() + 
                        "|" + OnderBouwobjectId.ToString()
                        + ",Nivo=" + niveau.ToString());
            AldeRenOpdrachtLeesLijst.TraceLevelFysDb = DhDbLogSeverity.Level19;
        }

        /// <summary>
        /// Copies each merged relation once into a list sized to the dictionary count.
        /// </summary>
        internal override void Beeindig()
        {
            InfoLijst = new List<DhDbInfoOpbouwRelatie>(DHash.Count);
            foreach (KeyValuePair<AldeRenHashKeyOpbouwRelatie, DhDbInfoOpbouwRelatie> kvp in DHash)
            {
                DhDbInfoOpbouwRelatie orInfo = kvp.Value;
                InfoLijst.Add(orInfo);
            }
        }

        internal override void BewerkDatabase(DhDbKluisDatabase db, IDhDbMemDbpManager IMemDbpManager)
        {
            DhDbLog.LogAssert(db != null, "OPDRLEESLIJSTOPBREL_BEWERKDB_DBISNULL");
            DhDbLog.LogAssert(IMemDbpManager != null, "OPDRLEESLIJSTOPBREL_BEWERKDB_MEMDBISNULL");

            List<DhDbInfoOpbouwRelatie> InfoOpbRelLijst =
                ((DhDbMemDbpManager)IMemDbpManager).OpbouwRelatieSet.LeesLijstDoorUser(BovenObjectId, ItemSpec, OnderBouwobjectId);
            for (int i = 0; i < InfoOpbRelLijst.Count; i++)
            {
                this.MergeRecordErBij(InfoOpbRelLijst[i]);
            }

            // The two-argument overload passes Gevonden false, so a hit never ends the walk.
            // Example with 3 levels and no fixed level: levels 0, 1 and 2 are each read, and then
            // the level becomes 252.
            UpdateCurDbNivo(DhDbFunctie.LeesLijst);
        } // Bewerkdatabse

        /// <summary>
        /// For a new triple, the incoming info object is stored and updated. For a duplicate, the
        /// stored object is updated and the incoming one is dropped. The update always passes force
        /// as true.
        /// </summary>
        private void MergeRecordErBij(DhDbInfoOpbouwRelatie InfoOpbRel)
        {
            AldeRenHashKeyOpbouwRelatie tt = new AldeRenHashKeyOpbouwRelatie(InfoOpbRel);
            DhDbInfoOpbouwRelatie ZelfdeInfoOpbRel;
            DHash.TryGetValue(tt, out ZelfdeInfoOpbRel);
            if (ZelfdeInfoOpbRel == null)
                DHash.Add(tt, InfoOpbRel);
            else
                InfoOpbRel = ZelfdeInfoOpbRel;

            //veilige merge
            InfoOpbRel.LocatieInfo.UpdateLocatieInfo(mCurDbpNivo, mActieDbpNivo, true);
        }
    } // AldeRenOpdrachtLeesLijstOpbouwRelatie
} // namespace
