/*
 * WijkBuilder gathers dwellings with typology and neighbours, then builds a WcGrWijkInfo from them
 * once and links the neighbours inside it. AddWoning must be called for every dwelling first.
 * GeefWijk then creates the wijk, stores the returned graph instance ids on each GraphInstantie,
 * and translates neighbour dwelling ids into graph instance ids to add the links. A private
 * registry of added links keeps a pair from being linked twice. Close releases the wijk and clears
 * that registry, so a later GeefWijk builds it again from the same dwellings.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CylaZo.WoonConnectGraph.Helpers;
using ElriTra;

namespace CylaZo.WoonConnectGraph.Wijken
{
    public class WijkBuilder
    {
        private int mId;
        private bool mWijkGemaakt;
        private List<string> mTypologien;
        private ElriTra.WcGrWijkInfo mWcGrWijkInfo;
        private NLog.Logger m_Logger = NLog.LogManager.GetCurrentClassLogger();
        // ReSharper disable once InconsistentNaming
        private readonly bool mKoppelingenOokAndersom = true;     

        /// <summary>
        /// Keyed by dwelling id, not by graph instance id.
        /// </summary>
        private Dictionary<int, GraphInstantie> mGraphInstantieDefinities = new Dictionary<int, GraphInstantie>();
        
        #region Lock Object
        private static readonly object mLockObject = new object();
        #endregion Lock Object

        #region Public Methods
        public WijkBuilder(int Id, List<string> typologien)
        {
            mId = Id;
            mTypologien = typologien;
        }

        /// <summary>
        /// Adding a dwelling id that is already present does nothing, so its first typology and
        /// neighbours are kept.
        /// </summary>
        public void AddWoning(int woningId, int? linkerBuurId, int? rechterBuurId, string typologieAsString)
        {
            if (!mGraphInstantieDefinities.ContainsKey(woningId))
            {
                #region Parameter checks
                // Matching trims both sides and ignores case, so " rijwoning" matches "Rijwoning".
                // FindIndex gives -1 when nothing matches, which the check below rejects.
                int typologieIndex = mTypologien.FindIndex(t => t.Trim().Equals(typologieAsString.Trim(), StringComparison.InvariantCultureIgnoreCase));

                if (typologieIndex < 0 || typologieIndex >= mTypologien.Count)
                {
                    string typologienString = string.Join(", ", mTypologien.ToArray());
                    throw new ApplicationException(string.Format("Definitie fout: Woning heeft ongeldige typologie! WoningId={0}, Ongeldige Typologie={1}, Toegestane typologien={2}", woningId, typologieAsString, typologienString));
                }
                #endregion Parameter checks

                // The index is cast to byte, so it is the typology's position in the list given to
                // the constructor.
                var graphInstantieDefinitie = new WcGrWijkInfo.sWcGrGraphInstantieDefinitie(woningId, (byte)typologieIndex);
                mGraphInstantieDefinities.Add(woningId, new GraphInstantie(graphInstantieDefinitie, typologieAsString, typologieIndex, linkerBuurId, rechterBuurId));
            }
        }

        /// <summary>
        /// Builds the wijk only on the first call after construction or Close, and only if
        /// dwellings were added. Without dwellings it returns null.
        /// </summary>
        public WcGrWijkInfo GeefWijk()
        {
            if (!mWijkGemaakt && mGraphInstantieDefinities.Any())
            {
                #region Initialiseer WoonConnect wijk
                var graphInstantieDefinitiesList = mGraphInstantieDefinities.Values.Select(x => x.WcGrGraphInstantieDefinitie).ToList();

                int[] graphInstantieIds;
                try
                {
                    // The out array gives one graph instance id per definition, in the order of
                    // the list passed in.
                    mWcGrWijkInfo = new WcGrWijkInfo(mId, "WcGrWijkInfo " + mId, graphInstantieDefinitiesList, out graphInstantieIds);
                }
                catch (Exception ex)
                {
                    WoonConnectGraphHelper.LogGraphException(ex, m_Logger, "new WcGrWijkInfo");
                    throw;
                }

                // Bewaar ingevoerde types en huidig ingestelde type:
                for (int i = 0; i < graphInstantieDefinitiesList.Count; i++)
                {
                    // Finds each GraphInstantie back by comparing its definition with the list
                    // entry at the same position and copies the matching id from the out array.
                    mGraphInstantieDefinities.Values.First(x => x.WcGrGraphInstantieDefinitie.Equals(graphInstantieDefinitiesList[i])).GraphInstantieId = graphInstantieIds[i];
                }
                #endregion Initialiseer WoonConnect wijk

                #region Set up Buur Relaties
                // Neighbours are stored as dwelling ids and mapped to graph instance ids through
                // the dictionary. A neighbour that was never added makes the indexer throw
                // KeyNotFoundException.
                foreach (var instantieKeyValuePair in mGraphInstantieDefinities)
                {
                    int graphInstantieId = instantieKeyValuePair.Value.GraphInstantieId;
                    int? linkerBuurId = null;
                    if (instantieKeyValuePair.Value.LinkerBuurId != null)
                        linkerBuurId = mGraphInstantieDefinities[instantieKeyValuePair.Value.LinkerBuurId.Value].GraphInstantieId;

                    int? rechterBuurId = null;
                    if (instantieKeyValuePair.Value.RechterBuurId != null)
                        rechterBuurId = mGraphInstantieDefinities[instantieKeyValuePair.Value.RechterBuurId.Value].GraphInstantieId;

                    MaakBuurKoppelingen(graphInstantieId, linkerBuurId, rechterBuurId);
                } 
                #endregion Set up Buur Relaties

                mWijkGemaakt = true;
            }
            return mWcGrWijkInfo;

        }

        /// <summary>
        /// Returns null until the wijk has been built, or when the dwelling id is unknown.
        /// </summary>
        public GraphInstantie GeefGraphInstantie(int woningId)
        {
            GraphInstantie instantie = null;
            if (mWijkGemaakt && mGraphInstantieDefinities.ContainsKey(woningId))
            {
                instantie = mGraphInstantieDefinities[woningId];
            }
                

            return instantie;
        }

        public Dictionary<int, GraphInstantie> GeefGraphInstanties()
        {
            return mGraphInstantieDefinities;
        }
        #endregion
        #region Private methods
        private void MaakBuurKoppelingen(int woningId, int? linkerBuurId, int? rechterBuurId)
        {
            if (linkerBuurId != null)
            {
                MaakBuurKoppeling(woningId, linkerBuurId.Value, WcGrBuurRelatie.eWcGrBuurMan.Links);
            }

            if (rechterBuurId != null)
            {
                MaakBuurKoppeling(woningId, rechterBuurId.Value, WcGrBuurRelatie.eWcGrBuurMan.Rechts);
            }
        }

        /// <summary>
        /// Example: dwellings with graph ids 10 and 11, where 10 has 11 on its right and 11 has 10
        /// on its left. Pivot 10 adds (10,11,Rechts) and records it under 10. For pivot 11, the
        /// reverse check finds 11 under key 10 and ignores the side, so no second link is added.
        /// </summary>
        private void MaakBuurKoppeling(int pivotGraphInstantieId, int buurGraphInstantieId, WcGrBuurRelatie.eWcGrBuurMan soortBuurman)
        {
            if (!CheckToegevoegdeKoppeling(pivotGraphInstantieId, buurGraphInstantieId, soortBuurman))
            {
                if (mKoppelingenOokAndersom == false || !CheckToegevoegdeKoppeling(buurGraphInstantieId, pivotGraphInstantieId, soortBuurman))
                {
                    try
                    {
                        mWcGrWijkInfo.VoegToeBuurKoppeling(pivotGraphInstantieId, soortBuurman, buurGraphInstantieId,
                            mKoppelingenOokAndersom);
                    }
                    catch (Exception ex)
                    {
                        WoonConnectGraphHelper.LogGraphException(ex, m_Logger, "wcGrWijkInfo.VoegToeBuurKoppeling");
                        throw;
                    }
                    // Recorded only after the wijk accepted the link, so a failed add is not
                    // marked as done.
                    BewaarToegevoegdeKoppeling(pivotGraphInstantieId, buurGraphInstantieId, soortBuurman);
                }
            }
        }

        private class ToegevoegdeKoppeling
        {
            internal int BuurGraphInstantieId;
            internal WcGrBuurRelatie.eWcGrBuurMan SoortBuurman;
        }

        /// <summary>
        /// With mKoppelingenOokAndersom true the side is not compared, so any stored link from the
        /// pivot to that neighbour counts.
        /// </summary>
        private bool CheckToegevoegdeKoppeling(int pivotGraphInstantieId, int buurGraphInstantieId, WcGrBuurRelatie.eWcGrBuurMan soortBuurman)
        {
            bool koppelingBestaat = false;

            if (mToegevoegdeKoppelingen.ContainsKey(pivotGraphInstantieId))
            {
                var Koppelingen = mToegevoegdeKoppelingen[pivotGraphInstantieId];
                koppelingBestaat = Koppelingen != null && Koppelingen.Any(koppeling => koppeling.BuurGraphInstantieId == buurGraphInstantieId && 
                                                                                        (mKoppelingenOokAndersom || koppeling.SoortBuurman == soortBuurman));
            }

            return koppelingBestaat;
        }

        /// <summary>
        /// Creates the list for a pivot on its first link, and also when a null list is stored
        /// under the key.
        /// </summary>
        private void BewaarToegevoegdeKoppeling(int pivotGraphInstantieId, int buurGraphInstantieId, WcGrBuurRelatie.eWcGrBuurMan soortBuurman)
        {
            List<ToegevoegdeKoppeling> Koppelingen;
            if (mToegevoegdeKoppelingen.ContainsKey(pivotGraphInstantieId))
            {
                if (mToegevoegdeKoppelingen[pivotGraphInstantieId] == null)
                {
                    mToegevoegdeKoppelingen[pivotGraphInstantieId] = new List<ToegevoegdeKoppeling>();
                }
                Koppelingen = mToegevoegdeKoppelingen[pivotGraphInstantieId];
            }
            else
            {
                Koppelingen = new List<ToegevoegdeKoppeling>();
                mToegevoegdeKoppelingen.Add(pivotGraphInstantieId, Koppelingen);
            }

            Koppelingen.Add(new ToegevoegdeKoppeling() { BuurGraphInstantieId = buurGraphInstantieId, SoortBuurman = soortBuurman});
        }

        private Dictionary<int, List<ToegevoegdeKoppeling>> mToegevoegdeKoppelingen = new Dictionary<int, List<ToegevoegdeKoppeling>>();

        #endregion

        // ReSharper disable once InconsistentNaming
        public void Close()
        {
            // State is reset only after Close succeeds. If it throws, the wijk stays marked as
            // built. The dwellings and their GraphInstantieId values are kept in both cases.
            if (mWcGrWijkInfo != null)
            {
                try
                {
                    mWcGrWijkInfo.Close();
                    mWijkGemaakt = false;
                    mWcGrWijkInfo = null;
                    mToegevoegdeKoppelingen.Clear();
                }
                catch (Exception ex)
                {
                    WoonConnectGraphHelper.LogGraphException(ex, m_Logger, "wcGrWijkInfo.Close");
                    throw;
                }
            }
        }
    }
}
