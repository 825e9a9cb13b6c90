/*
 * Caches, per property record, the range lookup and the outcome of matching a range criterion in
 * the absolute, structural and current categories, using one flag byte as the memo.
 * MaakEigenschapEvalInfo finds or creates the instance through one of two optional dictionaries,
 * filling a shared key record from the search session for each lookup. A property with no record,
 * or one filtered out as not searchable, gets the shared dummy instance, whose flags make every
 * query answer "no range, no match". MatchBereikCriteriumAanBereikMetKategorie gets the range, may
 * answer structural and current queries from a per-pair match cache, and otherwise dispatches to a
 * per-category matcher. Static counters tally hits, misses and present categories across all
 * instances.
 */
using System;
using System.Collections.Generic;
using LorsaLin;
using System.Text.RegularExpressions;
using DorviNo;

namespace DhDbData.MemoryDb
{
#region DhDbEigenschapEvalInfo.
    /// Weet alles van de evaluatie van eigenschappen.
    /// <summary>
    /// Houdt per eigenschap het bereik en de uitkomsten van de criterium evaluaties (absoluut, bouwkundig en courant) bij,
    /// zodat herhaalde matches in een doorzoekingslus niet opnieuw hoeven te worden uitgerekend.
    /// </summary>
    internal class DhDbEigenschapEvalInfo
    {
        /// <summary>
        /// Shared record-less instance; its flags mark the range as already looked up (left null)
        /// and all three categories as evaluated with no match bit, so every query on it returns
        /// false or null without touching a record.
        /// </summary>
        internal static DhDbEigenschapEvalInfo DummyEigenschapEvalInfo = new DhDbEigenschapEvalInfo(null,false);

        /// <summary>
        /// Incremented only when a fresh evaluation finds the category present; cached answers do
        /// not count, and ResetStatistiek zeroes them.
        /// </summary>
        internal static int AantBereikMatchesAbsoluut = 0;
        internal static int AantBereikMatchesBouwkundig = 0;
        internal static int AantBereikMatchesCourant = 0;

        /// <summary>
        /// Hit and miss counts for the last-match shortcut in
        /// GebruikKfboEigEnDoEig2MatchDHashVoorBereikMatching; ResetStatistiek leaves them
        /// untouched.
        /// </summary>
        internal static uint NMisLaatsteMatchKfboEigOpDoOfBoEig = 0;
        internal static uint NRaakLaatsteMatchKfboEigOpDoOfBoEig = 0;

        /// <summary>
        /// Bits of mVlaggen: a GEEVALUEERD bit means the matching MATCHT bit holds the stored
        /// answer for that category; bit 128 enables storing answers at all.
        /// </summary>
        const byte VLAG_BEREIK_GEZOCHT = 1;
        const byte VLAG_CRITERIUM_GEEVALUEERD_ABSOLUUT = 2;
        const byte VLAG_CRITERIUM_MATCHT_ABSOLUUT = 4;
        const byte VLAG_CRITERIUM_GEEVALUEERD_BOUWKUNDIG = 8;
        const byte VLAG_CRITERIUM_MATCHT_BOUWKUNDIG = 16;
        const byte VLAG_CRITERIUM_GEEVALUEERD_COURANT = 32;
        const byte VLAG_CRITERIUM_MATCHT_COURANT = 64;
        const byte VLAG_CRITERIUM_EVALUATIES_BEWAREN = 128;

        const byte VLAG_CRITERIUM_GEEVALUEERD_ALLEN = VLAG_CRITERIUM_GEEVALUEERD_ABSOLUUT | VLAG_CRITERIUM_GEEVALUEERD_BOUWKUNDIG | VLAG_CRITERIUM_GEEVALUEERD_COURANT;
        /// <summary>
        /// Flags for an instance without a record: 2|8|32 = 42, plus 1 and 128, gives 171, with
        /// every match bit clear.
        /// </summary>
        const byte VLAG_SETTINGS_ZONDER_EIG = VLAG_CRITERIUM_GEEVALUEERD_ALLEN | VLAG_BEREIK_GEZOCHT | VLAG_CRITERIUM_EVALUATIES_BEWAREN;

        /// <summary>
        /// Null until GeefBereik runs, and may stay null afterwards when the record yields no
        /// range.
        /// </summary>
        DhDbBereik mBereik;
        DhDbEigenschapRec mEigRec;

        /// Als we een thuishoorder can een kenmerk is, dan kennen we bij een match poging ook fboEig (en dhboEig) met eenzelfde AlgObjectKenmerk. We kunnen dan
        /// snelkoppelingen over pakken m.b.t. bouwkundig en courante waarde match criteria. Deze pakt laatste KfboEigRec.
        internal DhDbMatchKfboEigOpDoOfBoEig LaatsteMatchKfboEigOpDoOfBoEig = null;

        /// <summary>
        /// Zero for a record-backed instance that does not keep evaluations, so each match call
        /// evaluates again.
        /// </summary>
        byte mVlaggen;
  
        /// <summary>
        /// With a null record CriteriumEvaluatiesBewaren is ignored, because the fixed flags
        /// already answer everything.
        /// </summary>
        internal DhDbEigenschapEvalInfo(DhDbEigenschapRec EigRec, bool CriteriumEvaluatiesBewaren)
        {
            mEigRec = EigRec;
            if (EigRec == null)
            {
                mVlaggen = VLAG_SETTINGS_ZONDER_EIG;
            }
            else
            {
                if (CriteriumEvaluatiesBewaren) mVlaggen = VLAG_CRITERIUM_EVALUATIES_BEWAREN;
            }
        }
        /// <summary>
        /// Ao2EvalInfoDHash takes precedence over Eig2EvalInfoDHash; with both null a new or dummy
        /// instance is returned every time, uncached. EvalInfoDHashHitCount is raised only on a
        /// dictionary hit.
        /// </summary>
        internal static DhDbEigenschapEvalInfo MaakEigenschapEvalInfo(Guid AoId, Guid ItemId, bool AlleenZoekbareEigs, bool CriteriumEvaluatiesBewaren, 
               Dictionary<Guid, DhDbEigenschapEvalInfo> Ao2EvalInfoDHash, Dictionary<iDhDbEigenschapKeyRec, DhDbEigenschapEvalInfo> Eig2EvalInfoDHash, ref int EvalInfoDHashHitCount, DhDbMemDbpManager MemDbpManager)
        {
            DhDbEigenschapEvalInfo EigEvalInfo;
            bool EigKeyRecREUSEVulAlGedaan = false;

            // Bepaal eerst EigEvalInfo.
            if (Ao2EvalInfoDHash != null)
            {
                Ao2EvalInfoDHash.TryGetValue(AoId, out EigEvalInfo);
                if (EigEvalInfo == null)
                {
                    DhDbZoekApi.NMisAo2EvalInfoDHash++;
                }
                else
                {
                    DhDbZoekApi.NRaakAo2EvalInfoDHash++;
                }
            }
            else if (Eig2EvalInfoDHash!= null)
            {
                // The static shared key is refilled in place, and the flag stops the miss path
                // below from filling it a second time.
                DhDbMemDbpZoekSessie.EigKeyRecREUSE.Vul(AoId, ItemId);
                EigKeyRecREUSEVulAlGedaan = true;
                Eig2EvalInfoDHash.TryGetValue(DhDbMemDbpZoekSessie.EigKeyRecREUSE, out EigEvalInfo);
                if (EigEvalInfo == null)
                {
                    DhDbPlusFilterCache.NMisEig2EvalInfoDHash++ ;
                }
	            else 
                {
                    DhDbPlusFilterCache.NRaakEig2EvalInfoDHash++;
                }
            }
            else
            {
                EigEvalInfo = null;
            }

            // Eventuele miss, maak dan DhDbEigenschapEvalInfo aan.
            if (EigEvalInfo == null)
            {
                DhDbEigenschapRec EigRec;
                if (!EigKeyRecREUSEVulAlGedaan)
                {
                    DhDbMemDbpZoekSessie.EigKeyRecREUSE.Vul(AoId, ItemId);
                }
                // The record set is looked up with the shared key; the key's hash is built from
                // the same two ids as the record it stands for.
                MemDbpManager.EigenschapSet.DHash.TryGetValue(DhDbMemDbpZoekSessie.EigKeyRecREUSE, out EigRec);
                // The dummy is used when no record exists, or when only searchable properties are
                // wanted and bit 1 of EigVlaggen is clear.
                if (EigRec == null || (AlleenZoekbareEigs && (EigRec.EigVlaggen & 1) == 0))
                {
                    EigEvalInfo = DummyEigenschapEvalInfo;
                }
                else
                {
                    EigEvalInfo = new DhDbEigenschapEvalInfo(EigRec, CriteriumEvaluatiesBewaren);                  
                }

                // Plaats EigEvalInfo in EigEvalInfoDHash als de relevante DHash niet NULL is.
                if (Ao2EvalInfoDHash != null)
                {
                    // Add cannot collide here, because the lookup just missed for this AoId and no
                    // null value is ever stored.
                    Ao2EvalInfoDHash.Add(AoId, EigEvalInfo);
                }
                else if (Eig2EvalInfoDHash != null)
                {
                    if (EigRec == null)
                    {
                        // Without a record the shared key itself becomes the stored key, so a
                        // fresh shared key replaces it; otherwise a later Vul would change a key
                        // already held in the dictionary.
                        Eig2EvalInfoDHash.Add(DhDbMemDbpZoekSessie.EigKeyRecREUSE, EigEvalInfo);
                        DhDbMemDbpZoekSessie.EigKeyRecREUSE = new DhDbEigenschapKeyRec();
                    }
                    else
                    {
                        // The record itself serves as the key, so the shared key is not stored and
                        // can be refilled freely.
                        Eig2EvalInfoDHash.Add(EigRec, EigEvalInfo);
                    }
                }
            }
            else
            {
                EvalInfoDHashHitCount++;
            }

            return EigEvalInfo;
        }
    
#region DhDbEigenschapEvalInfo gegeven DhDbEigenschapRec
    internal DhDbEigenschapRec EigRec { get { return mEigRec; } }

    internal bool IsKenmerk()
    {
			if (mEigRec == null) return false;

			// Reads the owning object from the head of QHoortBijAlgObject; true only for a
			// Deelobject class whose subtype is Kenmerk.
			DhDbKlasseRec KlasseRec = ((DhDbAlgObjectRec)mEigRec.QHoortBijAlgObject.QHead.Data).GeefKlasseRec();
			return KlasseRec.KlasseBasisRec.KlasseType == DhDbKlasseType.Deelobject && KlasseRec.KlasseBasisRec.DeelobjectType == DhDbDeelobjectType.Kenmerk;
    }
        
    internal bool HeeftWaarde
		{
			get 
			{
				if (mEigRec == null) return false;
				return mEigRec.Waarde!=null;
			}
		}
		
    /// Als <paramref name="WaardePuur"/> dan wordt de inhoud terug gegegeven. Zoniet dan de gecontroleerde en genormaliseerde representatie.
    internal string WaardeRepresentatie(bool WaardePuur)
    {
			if (mEigRec == null) return null;
			return mEigRec.WaardeRepresentatie(WaardePuur);
    }  
    /// <summary>
    /// Computed once: StrengParse only counts on the first call, and a null range is cached as
    /// well. For example, after GeefBereik(false), a later GeefBereik(true) returns that same
    /// cached result.
    /// </summary>
    internal DhDbBereik GeefBereik(bool StrengParse)
    {
			if ((mVlaggen & VLAG_BEREIK_GEZOCHT)==0)
			{
				if (mEigRec != null) mBereik = mEigRec.GeefBereik(StrengParse);
				mVlaggen |= VLAG_BEREIK_GEZOCHT;
			}
			return (mBereik);
    }  

    internal bool HeeftMethode()
    {
        bool heeftMethode;
			if (mEigRec == null) heeftMethode = false;
        else
        {                
				    heeftMethode = mEigRec.HeeftMethode();
        }
      return heeftMethode;
    }
    
    internal bool HeeftDynBereik()
    {
			return (mEigRec!=null) && mEigRec.HeeftDynBereik();
    }

    /// <summary>
    /// Uses strict parsing unless the range was already fetched. With no range it marks all
    /// categories evaluated without match bits, so stored answers for them read as "no match".
    /// </summary>
    internal bool HeeftKat(eBereikKategorie Kat)
	{
		DhDbBereik EigBereik;
			
		EigBereik = GeefBereik(true);
		if (EigBereik==null) 
		{
			mVlaggen |= VLAG_CRITERIUM_GEEVALUEERD_ALLEN;
			return false;
		}
		return EigBereik.HeeftKat(Kat);
	}

 	/// <summary>
 	/// Returns false when there is no range. Otherwise the per-pair cache may settle a structural
 	/// or current query and clear GaDoor; if not, the category matcher evaluates or reads the flag
 	/// memo.
 	/// </summary>
 	internal bool MatchBereikCriteriumAanBereikMetKategorie(DhBereikRegel BereikCriterium, bool MatchAlsSubString, eBereikKategorie Kat,
        Dictionary<sDhDbKfboEigEnDoOfBoEigEvalInfo, DhDbData.MemoryDb.DhDbMatchKfboEigOpDoOfBoEig> KfboEigEnDoEig2MatchDHash, DhDbEigenschapRec KfboEigRec,
        out bool HeeftKat)
	{
		HeeftKat = false;

        DhDbBereik EigBereik = GeefBereik(false);
		if (EigBereik==null) 
		{
			mVlaggen |= VLAG_CRITERIUM_GEEVALUEERD_ALLEN;
			return false;
		}
        
		bool Match = false;
        bool GaDoor = true;        

        DhDbMatchKfboEigOpDoOfBoEig MatchKfboEigOpDoOfBoEig = null;

        // For any category other than structural or current, the helper logs an assertion but
        // leaves GaDoor true, so normal matching still runs.
        if (KfboEigEnDoEig2MatchDHash != null)
        {
            GebruikKfboEigEnDoEig2MatchDHashVoorBereikMatching(KfboEigEnDoEig2MatchDHash, KfboEigRec, Kat, out MatchKfboEigOpDoOfBoEig, ref HeeftKat, ref Match, out GaDoor);
        }

        if (GaDoor)
        {
            MatchBereik(EigBereik, BereikCriterium, MatchAlsSubString, Kat, MatchKfboEigOpDoOfBoEig, ref HeeftKat, ref Match);
        }
        return Match;
	}

    private void MatchBereik(DhDbBereik MyBereik, DhBereikRegel BereikCriterium, bool MatchAlsSubString, eBereikKategorie Kat, DhDbMatchKfboEigOpDoOfBoEig MatchKfboEigOpDoOfBoEig, ref bool HeeftKat, ref bool Match)
    {
        // On an unknown category only an assertion is logged, and HeeftKat and Match keep the
        // values passed in.
        switch (Kat)
        {
            case eBereikKategorie.DhAbsoluut:
                MatchABereik(MyBereik, BereikCriterium, MatchAlsSubString, out HeeftKat, out Match);
                break;

            case eBereikKategorie.DhBouwkundig:
                MatchBBereik(MyBereik, BereikCriterium, MatchAlsSubString, MatchKfboEigOpDoOfBoEig, out HeeftKat, out Match);
                break;

            case eBereikKategorie.DhCourant:
                MatchCBereik(MyBereik, BereikCriterium, MatchAlsSubString, MatchKfboEigOpDoOfBoEig, out HeeftKat, out Match);
            break;

            default:
              DhDbLog.LogAssert(false, "MDBEIGEVI_MTCHBREK_KATERR");
                break;
        }
    }

    /// In pairs met GebruikKfboEigEnDoEig2MatchDHashVoorBereikMatching voor courant.
    private void MatchCBereik(DhDbBereik MyBereik, DhBereikRegel BereikCriterium, bool MatchAlsSubString, DhDbMatchKfboEigOpDoOfBoEig MatchKfboEigOpDoOfBoEig, out bool HeeftKat, out bool Match)
    {
        eBereikKategorie CBereikKat = eBereikKategorie.DhCourant;
		    // Once the flag is set, the criterion and substring setting of later calls are ignored
		    // and the stored answer is returned. HeeftKat is still asked of the range.
		    if ((mVlaggen & VLAG_CRITERIUM_GEEVALUEERD_COURANT)==0)
        {
			    Match = MyBereik.MatchBereikCriteriumAanBereikMetKategorie(BereikCriterium, MatchAlsSubString, CBereikKat, out HeeftKat);

			    if (HeeftKat) AantBereikMatchesCourant++;
			    // Without the keep bit nothing is stored, so the next call evaluates again.
			    if ((mVlaggen & VLAG_CRITERIUM_EVALUATIES_BEWAREN)!=0) 
			    {
				    mVlaggen |= VLAG_CRITERIUM_GEEVALUEERD_COURANT;
				    if (Match) mVlaggen |= VLAG_CRITERIUM_MATCHT_COURANT;
			    }
            // Stores a three-state outcome for the pair, for example HeeftKat true and Match false
            // becomes MatchtNiet, which a later call cannot use as a shortcut.
            if (MatchKfboEigOpDoOfBoEig!= null)  MatchKfboEigOpDoOfBoEig.CBereikMatch = BepaalEigMatch(HeeftKat, Match);
        }
			  else
			  {
				  HeeftKat = MyBereik.HeeftKat(CBereikKat);
				  Match = (mVlaggen & VLAG_CRITERIUM_MATCHT_COURANT)!=0;
			  }
    }

    /// In pairs met GebruikKfboEigEnDoEig2MatchDHashVoorBereikMatching voor bouwkundig.
    private void MatchBBereik(DhDbBereik MyBereik, DhBereikRegel BereikCriterium, bool MatchAlsSubString, DhDbMatchKfboEigOpDoOfBoEig MatchKfboEigOpDoOfBoEig, out bool HeeftKat, out bool Match)
    {
       eBereikKategorie BBereikKat = eBereikKategorie.DhBouwkundig;

		  // Same scheme as MatchCBereik, but for the structural category and its own flag bits.
		  if ((mVlaggen & VLAG_CRITERIUM_GEEVALUEERD_BOUWKUNDIG)==0)
        {
			    Match = MyBereik.MatchBereikCriteriumAanBereikMetKategorie(BereikCriterium, MatchAlsSubString, BBereikKat, out HeeftKat);

			    if (HeeftKat) AantBereikMatchesBouwkundig++;
			    if ((mVlaggen & VLAG_CRITERIUM_EVALUATIES_BEWAREN)!=0) 
			    {
				    mVlaggen |= VLAG_CRITERIUM_GEEVALUEERD_BOUWKUNDIG;
				    if (Match) mVlaggen |= VLAG_CRITERIUM_MATCHT_BOUWKUNDIG;
			    }
            // Gives the pair cache the structural outcome read by
            // GebruikMatchKfboEigOpDoOfBoEigVoorBereikMatching.
            if (MatchKfboEigOpDoOfBoEig!= null)  MatchKfboEigOpDoOfBoEig.BBereikMatch = BepaalEigMatch(HeeftKat, Match);
            }
			      else
			      {
				      HeeftKat = MyBereik.HeeftKat(BBereikKat);
				      Match = (mVlaggen & VLAG_CRITERIUM_MATCHT_BOUWKUNDIG)!=0;
			      }
    }

    private void MatchABereik(DhDbBereik MyBereik, DhBereikRegel BereikCriterium, bool MatchAlsSubString, out bool HeeftKat, out bool Match)
    {
       eBereikKategorie ABereikKat = eBereikKategorie.DhAbsoluut;

       // The absolute category keeps no per-pair outcome, so only the flag memo can save a
       // re-evaluation.
       if ((mVlaggen & VLAG_CRITERIUM_GEEVALUEERD_ABSOLUUT) == 0)
        {
			    Match = MyBereik.MatchBereikCriteriumAanBereikMetKategorie(BereikCriterium, MatchAlsSubString, ABereikKat, out HeeftKat);

			    if (HeeftKat) AantBereikMatchesAbsoluut++;
			    if ((mVlaggen & VLAG_CRITERIUM_EVALUATIES_BEWAREN)!=0) 
			    {
				    mVlaggen |= VLAG_CRITERIUM_GEEVALUEERD_ABSOLUUT;
				    if (Match) mVlaggen |= VLAG_CRITERIUM_MATCHT_ABSOLUUT;
			    }
            }
			      else
			      {
				      HeeftKat = MyBereik.HeeftKat(ABereikKat);
				      Match = (mVlaggen & VLAG_CRITERIUM_MATCHT_ABSOLUUT)!=0;
			      }
    }

    /// In pairs met GebruikKfboEigEnDoEig2MatchDHashVoorBereikMatching voor B en C bereiken.
    private void GebruikKfboEigEnDoEig2MatchDHashVoorBereikMatching(Dictionary<sDhDbKfboEigEnDoOfBoEigEvalInfo, DhDbMatchKfboEigOpDoOfBoEig> KfboEigEnDoEig2MatchDHash, DhDbEigenschapRec KfboEigRec, eBereikKategorie Kat, out DhDbMatchKfboEigOpDoOfBoEig MatchKfboEigOpDoOfBoEig, ref bool HeeftKat, 
        ref bool Match, out bool GaDoor)
    {
            // Set only when the answer comes from an existing dictionary entry, not from the
            // last-match field or a newly added one.
            bool IsRaakInKfboEigEnDoEig2MatchDHash = false;
            // One-entry cache compared by reference to KfboEigRec; on a mismatch it is cleared and
            // the dictionary is consulted.
            if (LaatsteMatchKfboEigOpDoOfBoEig != null && object.ReferenceEquals(LaatsteMatchKfboEigOpDoOfBoEig.KfboEigRec, KfboEigRec))
            {
                MatchKfboEigOpDoOfBoEig = LaatsteMatchKfboEigOpDoOfBoEig;
                NRaakLaatsteMatchKfboEigOpDoOfBoEig++;
            }
            else
            {
                LaatsteMatchKfboEigOpDoOfBoEig = null;
                MatchKfboEigOpDoOfBoEig = null;
                NMisLaatsteMatchKfboEigOpDoOfBoEig++;
            }
            
            if (MatchKfboEigOpDoOfBoEig == null)
            {
                // The key pairs KfboEigRec with this instance, so each combination gets its own
                // match record.
                sDhDbKfboEigEnDoOfBoEigEvalInfo Eig2MatchInfoKey = new sDhDbKfboEigEnDoOfBoEigEvalInfo(KfboEigRec, this);

                KfboEigEnDoEig2MatchDHash.TryGetValue(Eig2MatchInfoKey, out MatchKfboEigOpDoOfBoEig);

                if (MatchKfboEigOpDoOfBoEig == null)
                {
                    DhDbPlusFilterCache.NMisKfboEigEnDoEig2MatchDHash++;
                    
                    // A miss adds a new match record at once, so the outcome stored by the
                    // category matcher is found on the next lookup.
                    MatchKfboEigOpDoOfBoEig = new DhDbMatchKfboEigOpDoOfBoEig(KfboEigRec);
                    
                    KfboEigEnDoEig2MatchDHash.Add(Eig2MatchInfoKey, MatchKfboEigOpDoOfBoEig);
                }
                else
                {
                    DhDbPlusFilterCache.NRaakKfboEigEnDoEig2MatchDHash++;
                    IsRaakInKfboEigEnDoEig2MatchDHash = true;
                }

                // Remembered for the next call with the same KfboEigRec.
                LaatsteMatchKfboEigOpDoOfBoEig = MatchKfboEigOpDoOfBoEig;
            }
            
        GebruikMatchKfboEigOpDoOfBoEigVoorBereikMatching(MatchKfboEigOpDoOfBoEig, Kat, IsRaakInKfboEigEnDoEig2MatchDHash, ref HeeftKat, ref Match, out GaDoor);
    }

        private static void GebruikMatchKfboEigOpDoOfBoEigVoorBereikMatching(DhDbMatchKfboEigOpDoOfBoEig MatchKfboEigOpDoOfBoEig, eBereikKategorie Kat, bool IsRaakInKfboEigEnDoEig2MatchDHash, ref bool HeeftKat, ref bool Match, out bool GaDoor)
        {
            // Only Matcht and Afwezig settle the answer; MatchtNiet leaves GaDoor true, so the
            // range is evaluated again. Example: stored Afwezig gives HeeftKat false, Match false,
            // GaDoor false.
            GaDoor = true;
            // Hier kunnen voordelen m.b.t. tijd en geheugenruimte worden behaald.
            if (Kat == eBereikKategorie.DhBouwkundig)
            {
                if (MatchKfboEigOpDoOfBoEig.BBereikMatch != eDhDbEigMatch.MatchtNiet)
                {
                    HeeftKat = MatchKfboEigOpDoOfBoEig.BBereikMatch != eDhDbEigMatch.Afwezig;
                    Match = HeeftKat && MatchKfboEigOpDoOfBoEig.BBereikMatch == eDhDbEigMatch.Matcht;
                    GaDoor = false;
                }
            }
            else if (Kat == eBereikKategorie.DhCourant)
            {
                if (MatchKfboEigOpDoOfBoEig.CBereikMatch != eDhDbEigMatch.MatchtNiet)
                {
                    HeeftKat = MatchKfboEigOpDoOfBoEig.CBereikMatch != eDhDbEigMatch.Afwezig;
                    Match = HeeftKat && MatchKfboEigOpDoOfBoEig.CBereikMatch == eDhDbEigMatch.Matcht;
                    GaDoor = false;
                }
            }
            else
            {
                DhDbLog.LogAssert(false, "MDBEIGEVI_GBRMKEODBE_KATERR");
            }

            // Counts present or absent outcomes only for answers taken from a dictionary hit.
            if (!GaDoor & IsRaakInKfboEigEnDoEig2MatchDHash)
			    {
				      if (HeeftKat) DhDbPlusFilterCache.NAanwezigKfboEigEnDoEig2MatchDHash++; else DhDbPlusFilterCache.NAfwezigKfboEigEnDoEig2MatchDHash++;
			    }
        }
#endregion DhDbEigenschapEvalInfo gegeven DhDbEigenschapRec
        /// <summary>
        /// Match wins over presence: Match true yields Matcht even when HeeftBereikKatOfWaarde is
        /// false; false and false yields Afwezig.
        /// </summary>
        internal static eDhDbEigMatch BepaalEigMatch(bool HeeftBereikKatOfWaarde, bool Match)
        {
            eDhDbEigMatch FboEigMatch;
            if (Match)
            {
                FboEigMatch = eDhDbEigMatch.Matcht;
            }
            else if (HeeftBereikKatOfWaarde)
            {
                FboEigMatch = eDhDbEigMatch.MatchtNiet;
            }
            else
            {
                FboEigMatch = eDhDbEigMatch.Afwezig;
            }
            return FboEigMatch;
        }

        /// <summary>
        /// Resets only the three category counters.
        /// </summary>
        internal static void ResetStatistiek()
        {
            AantBereikMatchesAbsoluut = 0;
            AantBereikMatchesBouwkundig = 0;
            AantBereikMatchesCourant = 0;
        }
	}
#endregion DhDbEigenschapEvalInfo
}
