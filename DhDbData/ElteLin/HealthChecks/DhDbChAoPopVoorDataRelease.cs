/*
 * Checks before a data release that no object has a popularity value that is not allowed in a
 * release database. It logs each offender as a major error and adds one to AantError for each. DOs
 * of all classes are checked first, then normal and template building objects.
 */
using System.Data.SqlClient;

using LorsaLin;

using DorviNo;

using ValleZa;

using DhDbData.MemoryDb;
using DhDbData.Opdrachten;

namespace DhDbData.HealthChecks
{
    /// <summary>
    /// Content:  
    ///      DhDbChAoPopVoorDataRelease  -> 01. CheckAlgObjectPopulariteitVoorDataRelease
    /// </summary>
    internal class DhDbChAoPopVoorDataRelease
    {
        /// <summary>
        /// Health-check command whose MemDbpManager provides the object type sets and their
        /// per-class object queues.
        /// </summary>
        internal DhDbOpdrachtHealthCheck HC;
        internal DhDbChAoPopVoorDataRelease(DhDbOpdrachtHealthCheck HC)
        {
            this.HC = HC;
        }

        /// <summary> 1b-. Check of er geen DO's met pop 95 of 96, en geen BO's met een andere pop dan 0, 10 of 88-94 zijn.
        ///  </summary>
        internal void CheckAlgObjectPopulariteitVoorDataRelease(string HcNaam, ref int AantError, ref string ExtraLogInfo, DhDbKluisDatabase DB)
        {
            DhDbAlgObjectTypeRec doType = HC.MemDbpManager.AlgObjectTypeSet.Verzameling[(int)DhDbAlgObjectType.Deelobject];

            // Start met DO's
            for (int KlasseNr = 0; KlasseNr < doType.RelatieAoType2KlasseEnAoType.Length; KlasseNr++)
            {
                DhDbKlasseEnAoTypeRec KlasseEnAoTypeRec = doType.RelatieAoType2KlasseEnAoType[KlasseNr];
                if (KlasseEnAoTypeRec.QOmvatAlgObjecten != null)
                {
                    // Circular queue: iteration starts after the head and stops on returning to
                    // it, so an empty queue is skipped.
                    for (DhDbQueueItem Qi = KlasseEnAoTypeRec.QOmvatAlgObjecten.Next; Qi != Qi.QHead; Qi = Qi.Next)
                    {
                        DhDbAlgObjectRec AoRec = (DhDbAlgObjectRec)Qi.Data;

                        // For DOs only popularity 95 and 96 are rejected; any other value passes.
                        if (AoRec.Populariteit > 94 && AoRec.Populariteit < 97)
                        {
                            // AantError is passed by reference, so the caller receives the total
                            // over both the DO and the BO checks.
                            AantError++;
                            string AoStr = AoRec.MaakAlgObjStrMetType();
                            DhDbLog.LogError("CHAOPOPVDR_CHAOPOPVDR_DOPOP", DhDbLogSeverity.Major, "DO heeft pop=" + AoRec.Populariteit + " die niet mag in een datarelease-DB: " + AoStr);
                        }
                    }
                }
            }

            // Template BOs are held to the same popularity rule as normal BOs.
            DhDbAlgObjectType[] AlleBoTypen = new DhDbAlgObjectType[] { DhDbAlgObjectType.Bouwobject, DhDbAlgObjectType.SjabloonBouwobject };
            foreach (DhDbAlgObjectType BoTyp in AlleBoTypen)
            {
                DhDbAlgObjectTypeRec boType = HC.MemDbpManager.AlgObjectTypeSet.Verzameling[(int)BoTyp];

                // Ga verder met BO's
                for (int KlasseNr = 0; KlasseNr < boType.RelatieAoType2KlasseEnAoType.Length; KlasseNr++)
                {
                    DhDbKlasseEnAoTypeRec KlasseEnAoTypeRec = boType.RelatieAoType2KlasseEnAoType[KlasseNr];
                    if (KlasseEnAoTypeRec.QOmvatAlgObjecten != null)
                    {
                        for (DhDbQueueItem Qi = KlasseEnAoTypeRec.QOmvatAlgObjecten.Next; Qi != Qi.QHead; Qi = Qi.Next)
                        {
                            DhDbAlgObjectRec AoRec = (DhDbAlgObjectRec)Qi.Data;

                            // Allowed BO values are 0, 10 and 88 to 94 inclusive; for example 93
                            // passes, while 50 and 95 fail.
                            if (AoRec.Populariteit != 0 && AoRec.Populariteit != 10)
                            {
                                if (AoRec.Populariteit < 88 || AoRec.Populariteit > 94)
                                {
                                    AantError++;
                                    string AoStr = AoRec.MaakAlgObjStrMetType();
                                    DhDbLog.LogError("CHAOPOPVDR_CHAOPOPVDR_BOPOP", DhDbLogSeverity.Major, "BO heeft pop=" + AoRec.Populariteit + " die niet mag in een datarelease-DB: " + AoStr);
                                }
                            }
                        }
                    }
                }
            }
        }
    }
}
