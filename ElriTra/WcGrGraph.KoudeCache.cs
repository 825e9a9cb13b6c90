namespace ElriTra {
	using DorviNo;
	using System;
	using System.Collections.Generic;
	using System.Threading;


// Beheert de hele graaf met toekomstboompjes voor een applicatie in de WoonConnect-familie
public partial class WcGrGraph {

#region Vullen van KoudeCache

	// Bepalen van aantal threads, parts en inputs per part (verbeterd i.v.m. bug met MIN_AANT_PART_PER_THREAD=1)
	private void BepaalPartsEnThreads( // IN
	                                   int AantInputCombinaties,
	                                   byte NBits,
	                                   int TotaalAantBytesNodig,
	                                   WcGrTuningVoorVullenKoudCache Tuning,
	                                   // OUT
	                                   out int AantThread,
	                                   out int AantPart,
	                                   out int AantInputCombisPerPart,
	                                   out int AantBytesPerPart ) {

		// The outputs are set before branching because the serial path below overwrites them, and
		// C# requires out parameters to be assigned.
		AantPart = 0;
		AantInputCombisPerPart = 0;
		AantBytesPerPart = 0;
		
		// Bepaal basis voor aantal threads: owv "MIN_AANT_INPUTCOMBIS_PER_THREAD"
		AantThread = AantInputCombinaties / Tuning.MIN_AANT_INPUTCOMBIS_PER_THREAD;

		// Niet meer threads dan het maximum
		if (AantThread > MAX_AANTAL_THREADS_VOOR_CPU_VRETERS)
			AantThread = MAX_AANTAL_THREADS_VOOR_CPU_VRETERS;

		if (AantThread > 1) {
			// Meer dan 1 thread ...

			// Niet je er tuning op gericht om precies de juiste aantal parts te hebben
			// (owv cache-performance)
			if (Tuning.MIN_AANT_PART_PER_THREAD == 1) {
				AantPart = AantThread;
				// This is a ceiling division, so the parts together cover every combination. For
				// example, 1000 combinations over 3 parts gives 334 per part.
				AantInputCombisPerPart = (AantInputCombinaties + AantPart - 1) / AantPart;
				// Rounding up keeps the number of parts at most the number of threads after the
				// final recount.
				HerbepaalPartParameters( AantInputCombinaties, NBits, ref AantInputCombisPerPart,
				                         out AantBytesPerPart, true );
			} else {
				// Bepaal basis aantal parts, gebaseerd op aantal threads en met minimum aantal parties per thread
				AantPart = Tuning.MIN_AANT_PART_PER_THREAD * AantThread;

				// Aantal inputcombinaties per eval-part
				AantInputCombisPerPart = AantInputCombinaties / AantPart;

				// Niet te veel inputcombinaties per part (owv timeout-risico)
				if (AantInputCombisPerPart > Tuning.MAX_AANT_INPUTCOMBIS_PER_PART) {
					// A lower count per part gives more parts than MIN_AANT_PART_PER_THREAD per
					// thread. The part count is recomputed further down.
					AantInputCombisPerPart = Tuning.MAX_AANT_INPUTCOMBIS_PER_PART;
				}

				// Niet te weinig inputcombinaties (i.v.m. overhead)
				if (AantInputCombisPerPart > Tuning.MIN_AANT_INPUTCOMBIS_PER_PART) {
					// Rounding down here keeps each part at or below
					// MAX_AANT_INPUTCOMBIS_PER_PART.
					HerbepaalPartParameters( AantInputCombinaties, NBits, ref AantInputCombisPerPart,
					                         out AantBytesPerPart, false );
				}

				// Als te weinig inputcombinaties per part: toch weer in delen splitsen
				if( AantInputCombisPerPart <= Tuning.MIN_AANT_INPUTCOMBIS_PER_PART ) {
					// If this minimum gives fewer than 2*AantThread+1 parts, the split falls back
					// to one part per thread.
					AantInputCombisPerPart = Tuning.MIN_AANT_INPUTCOMBIS_PER_PART;
					// hier kun je testen op "onvoldoende parallelisatie"; als je ziet dat de eval gedurende 20% (=1/AantThread)
					// van de tijd serieel is, dan is het keurig: serieel stuk (tijd) is 1/(2*AantThread) en het parallele stuk is
					// 19/(20*AantThread), oftewel dan is er dus een Amdahls speedup bij het vullen van KoudeCache.
                    // Als dit niet haalbaar is, dan nemen we er genoegen mee (erg ongebruikelijk), en dan wijzigen we tijdelijk
					// MIN_AANT_PART_PER_THREAD naar 1 en dan maken we twee parts per thread, dus gelijk aan aantal threads.
					if ((AantInputCombinaties + AantInputCombisPerPart - 1) / AantInputCombisPerPart < 2 * AantThread + 1) {
						// There is one part per thread, each with the ceiling share, rounded up to
						// whole bytes.
						AantPart = AantThread;
						AantInputCombisPerPart = (AantInputCombinaties + AantPart - 1) / AantPart;
						HerbepaalPartParameters( AantInputCombinaties, NBits, ref AantInputCombisPerPart,
						                         out AantBytesPerPart, true );
					} else {
						// Aanroep hierna is legio; bij te weinig InputCombis per part: maken we dit er owv volledige bits toch maar
						// wat meer (bits zijn immers gratis).
						// Voordeel is namelijk dat het aantal parts nu is verlaagd -en daarmee de kans op de
						// eventuele 2x waarde-berekening.
						HerbepaalPartParameters( AantInputCombinaties, NBits, ref AantInputCombisPerPart,
						                         out AantBytesPerPart, true );
					}
				}
			}

			// Aantal parts kan -bij uitzondering- meep gewijzigd zijn (dan wel naar boven)
			AantPart = (AantInputCombinaties + AantInputCombisPerPart - 1) / AantInputCombisPerPart;

			// Aantal threads niet meer dan aantal parts
			if (AantThread > AantPart)
				AantThread = AantPart;
		}

		// This also catches the case of zero threads, when there are fewer combinations than
		// MIN_AANT_INPUTCOMBIS_PER_THREAD. The whole array then becomes one part.
		if (AantThread <= 1) {
			// Aantal threads 1: serieel
			AantThread = 1;
			AantPart = 1;
			AantInputCombisPerPart = AantInputCombinaties;
			AantBytesPerPart = TotaalAantBytesNodig;
		}
	}

	// Herbepaal part parameters: aantal inputcombinaties per part is 8,4,2 of 1 maal het aantal gehele bytes per part.
	// We maken het aantal inputcombinaties per part zo dat aantal bytes per part geheel is.
	private static void HerbepaalPartParameters(
	// IN
	                                            int AantInputCombinaties,
	                                            byte NBits,
	// IN/OUT
	                                            ref int AantInputCombinatiesPerPart,
	// OUT
	                                            out int AantBytesPerPart,
	// IN
	                                            bool NaarBoven) {

		int Offset = 0;

		// A bit width that is a multiple of 8 always ends on a byte boundary, so the count stays
		// as it is and NaarBoven has no effect.
		if ((NBits & 7) == 0) {
			// 8-adje, ongetwijfeld de meest voorkomende in de praktijk
			AantBytesPerPart = AantInputCombinatiesPerPart * (NBits >> 3);
		} else if ((NBits & 3) == 0) {
			// 4-adje
			if (NaarBoven)
				Offset = 1;
			// Four-bit-multiple values pack two combinations per byte, so the count per part is
			// made even. Rounding up adds 1 before clearing bit 0. For example, with NBits=12 and
			// 101 combinations rounded up, the count becomes 102 and the part takes 51*6/...
			// (102>>1)*(12>>2) = 153 bytes.
			AantInputCombinatiesPerPart = (AantInputCombinatiesPerPart + Offset) & (~1);
			AantBytesPerPart = (AantInputCombinatiesPerPart >> 1) * (NBits >> 2);
		} else if ((NBits & 1) == 0) {
			// 2-tje
			if (NaarBoven)
				Offset = 3;
			// With an even width that is not a multiple of 4, four combinations fill whole bytes,
			// so the count becomes a multiple of 4. For example, NBits=6 with 10 combinations
			// rounded up gives 12 combinations and 3*3 = 9 bytes.
			AantInputCombinatiesPerPart = (AantInputCombinatiesPerPart + Offset) & (~3);
			AantBytesPerPart = (AantInputCombinatiesPerPart >> 2) * (NBits >> 1);
		} else {
			// 1-tje
			if (NaarBoven)
				Offset = 7;
			// With an odd bit width, only eight combinations together fill whole bytes, so the
			// count becomes a multiple of 8. For example, NBits=3 with 13 combinations rounded up
			// gives 16 combinations and (16>>3)*3 = 6 bytes. Without rounding up, the 13 drops to
			// 8.
			AantInputCombinatiesPerPart = (AantInputCombinatiesPerPart + Offset) & (~7);
			AantBytesPerPart = (AantInputCombinatiesPerPart >> 3) * NBits;
		}
	}

	// Vullen van KoudCache-byte-array met KC2-invulling (voor een hulp-thread)
	private void VulEvalNodeKoudCacheByteArrayPart_MTS( object Obj ) {

		WcGrVulEvalNodeKoudCacheByteArrayPartParameters_MTS P
		     = Obj as WcGrVulEvalNodeKoudCacheByteArrayPartParameters_MTS;

		if (P == null) {
			throw new DhDbException("WG_GR_G_VENKCBAPTHRD_HTHREADPARAM", DhDbLogSeverity.Critical,
			                        "Crash in hulpthread voor vullen KoudeCache-part bij inputgroepen-analyse: type van parameter is fout");
		}

		try {
			VulEvalNodeKoudCacheByteArrayParts_MT( P.Node, P.ThreadNr, P.InputGroepenInfoList, P.OuderNodeWaarden, P.InputKeuzeRow,
			                                  P.KoudCacheArray,
			                                  P.AantalPart, P.AantalInputCombinaties, P.AantalInputCombinatiesPerPart,
			                                  P.TotaalAantalBytesNodig, P.AantalBytesPerPart, P.TypologieIndex, P.NBits,
			                                  P.PartNrVerdeler, P.Tuning, out P.MogelijkeWaardenTotaal.Getal);
		} catch (Exception E) {
			// This is a separate try so that a failure while signalling the other threads cannot
			// stop the logging that follows.
			try {
				// Zet zodanig partnr dat andere threads ook per direct stoppen
				Interlocked.Exchange(ref P.PartNrVerdeler.Getal, PARTNR_BIJ_EXCEPTION);
			} catch (Exception E1) {
				DhDbLog.LogError("WG_GR_G_VENKCBAPTHRD_THREADPTVD", DhDbLogSeverity.Critical, "Kan PartNrVerdeler niet zetten bij Exception [" + E1.Message + "]");
			}
			
			string ThreadInfo = null;
			// ThreadInfo is built in steps so that the thread number is still shown if getting the
			// node id fails.
			try {
				ThreadInfo = ",thread=" + P.ThreadNr.ToString();
				string NodeStr = P.Node.GeefNodeIdStr();
				ThreadInfo = ",node=" + NodeStr + ThreadInfo;
			} catch (Exception E2) {
				DhDbLog.LogError("WG_GR_G_VENKCBAPTHRD_THREADINFO", DhDbLogSeverity.Critical, "Kan info-string niet maken bij Exception [" + E2.Message + "]");
			}

			new DhDbException("WG_GR_G_VENKCBAPTHRD_HTHREADEXEP", DhDbLogSeverity.Critical,
			                  "Crash in hulpthread voor vullen KoudeCache-part bij inputgroepen-analyse" + ThreadInfo, E);
		}
	}

	// Vullen van Groepen-KoudCache-byte-array met KC2-invulling (voor een hulp-thread)
	private void VulEvalNodeKoudCacheByteArrayVoorGroepenPart_MTS( object Obj ) {

		WcGrVulEvalNodeKoudCacheByteArrayVoorGroepenPartParameters_MTS P
		      = Obj as WcGrVulEvalNodeKoudCacheByteArrayVoorGroepenPartParameters_MTS;

		if (P == null) {
			throw new DhDbException("WG_GR_G_VENKCBAGPTHRD_HTHREADPARAM", DhDbLogSeverity.Critical,
			                        "Crash in hulpthread voor vullen KoudeCache-part voor groepen bij inputgroepen-analyse: type van parameter is fout");
		}

		try {
			VulEvalNodeKoudCacheByteArrayVoorGroepenParts_MT( P.Node, P.ThreadNr, P.InputGroepenInfoList,
			                                              P.OuderNodeWaarden, P.InputKeuzeRow,
			                                              P.GroepKoudCacheArray,
			                                              P.AantalPart, P.AantalInputCombinaties, P.AantalInputCombinatiesPerPart,
			                                              P.TotaalAantalBytesNodig, P.AantalBytesPerPart, P.TypologieIndex, P.NBits,
			                                              P.SkipOptie0VoorKc2Correctie, P.PartNrVerdeler, P.Tuning,
			                                              out P.MogelijkeWaardenTotaal.Getal);
		} catch (Exception E) {
			try {
				// Zet zodanig partnr dat andere threads ook per direct stoppen
				Interlocked.Exchange(ref P.PartNrVerdeler.Getal, PARTNR_BIJ_EXCEPTION);
			} catch (Exception E1) {
				DhDbLog.LogError("WG_GR_G_VENKCBAGPTHRD_THREADPTVD", DhDbLogSeverity.Critical, "Kan PartNrVerdeler niet zetten bij Exception [" + E1.Message + "]");
			}

			string ThreadInfo = null;
			try {
				ThreadInfo = ",thread=" + P.ThreadNr.ToString();
				string NodeStr = P.Node.GeefNodeIdStr();
				ThreadInfo = ",node=" + NodeStr + ThreadInfo;
			} catch (Exception E2) {
				DhDbLog.LogError("WG_GR_G_VENKCBAGPTHRD_THREADINFO", DhDbLogSeverity.Critical, "Kan info-string niet maken bij Exception [" + E2.Message + "]");
			}

			new DhDbException("WG_GR_G_VENKCBAGPTHRD_HTHREADEXEP", DhDbLogSeverity.Critical,
			                  "Crash in hulpthread voor vullen KoudeCache-part voor groepen bij inputgroepen-analyse" + ThreadInfo, E);
		}
	}

	// Vullen van KoudCache-byte-array met KC2-invulling (voor een specifieke thread)
	private void VulEvalNodeKoudCacheByteArrayParts_MT( // IN
	                                                    WcGrGraphNode Node,
	                                                    int ThreadNr,
	                                                    List<WcGrInputGroepenInfoVoorEval> InputGroepenInfoList,
	                                                    List<WcGrNodeInputWaarde> OuderNodeWaarden,
	                                                    byte[] InputKeuzeRow,
	                                                    byte[] KoudCacheArray,
	                                                    int AantalPart,
	                                                    int AantalInputCombinaties,
	                                                    int AantalInputCombinatiesPerPart,
	                                                    int TotaalAantalBytesNodig,
	                                                    int AantalBytesPerPart,
	                                                    int TypologieIndex,
	                                                    byte NBits,
	                                                    WcGrInterlockedInt PartNrVerdeler,
	                                                    WcGrTuningVoorVullenKoudCache Tuning,
	                                                    // OUT
	                                                    out uint MogelijkeWaardenTotaal ) {

		int ProgressieAantEvalStap = Tuning.PROGRESSIE_AANT_EVAL_STAP_MT;
		int ProgressieCountdown = ProgressieAantEvalStap;
		MogelijkeWaardenTotaal = 0;

		eWcGrBronKoudeCache BronKoudeCache = BepaalBronKoudeCache(Node);
		// A new KC-1 may only be the source in the single-value path, never while this
		// multithreaded fill writes the array.
		DhDbLog.LogAssert(BronKoudeCache != eWcGrBronKoudeCache.NieuweKC1, "WG_GR_G_VLEVNKCABAP_BRONKCNKC1");
		
		byte OudeSkipOptie0VoorKc2Correctie = BepaalOudeSkipOptie0VoorKc2Correctie( Node, BronKoudeCache);
					
		int PartNr;
		
		// Increment returns the new value, so the shared counter must start one below the first
		// part number. Each part is claimed by exactly one thread.
		PartNr = Interlocked.Increment(ref PartNrVerdeler.Getal);
		while (PartNr < AantalPart) {

			bool IsLaatstePart = (PartNr == AantalPart - 1);

			// eerste en laatste inputcombinatie van deze part
			int EersteInputCombinatieVanPart = PartNr * AantalInputCombinatiesPerPart;
			int LaatsteInputCombinatieVanPart;

			// Start voor array
			// De array staat resultaten v.n. input-combinaties in omgekeerde volgorde: eerste int bevat laatste inputcombinatie
			int NullArrayIndex = TotaalAantalBytesNodig - 1 - PartNr * AantalBytesPerPart;
			int EersteArrayIndex;

			// Bepaal eerste en laatste input-combinatie van deze part, alsmede de eerste array-index
			if (IsLaatstePart) {
				// The last part takes all remaining combinations, so it may be shorter than the
				// others. It writes down to index 0, which leaves the index at -1 when it is done.
				LaatsteInputCombinatieVanPart = AantalInputCombinaties;
				EersteArrayIndex = -1;
			} else {
				LaatsteInputCombinatieVanPart = EersteInputCombinatieVanPart + AantalInputCombinatiesPerPart;
				EersteArrayIndex = NullArrayIndex - AantalBytesPerPart;
			}

			int ArrayIndex = NullArrayIndex;

			// Loop
			byte BitPos = 0;
			byte Mask = 0;

			for (int InputCombinatie = EersteInputCombinatieVanPart; InputCombinatie < LaatsteInputCombinatieVanPart; InputCombinatie++) {

				bool MagOudeKoudeCacheGebruiken = true;
				
				// Bepaal invoerwaarden (zod dat we een keuzewaarde voor alle inputs hebben)
				int TempInputCombi = InputCombinatie;
				for (int i = 0; i < InputGroepenInfoList.Count; i++) {
					WcGrInputGroepenInfoVoorEval Info = InputGroepenInfoList[i];
					// The combination number is decoded in mixed radix, with the first input as
					// the lowest digit. For example, with 3 and 4 effective choices, combination 7
					// gives choice 7%3=1 for input 0, then 7/3=2 gives choice 2 for input 1, each
					// plus its skip correction.
					byte Keuze = (byte)((TempInputCombi % Info.AantalKeuzesMetSkipOuderKeuze0Correctie) + Info.SkipOuderKeuze0Correctie);

					if (Info.OudeSkipOuderKeuze0Correctie == 1 && Keuze == 0) {
						// Keuze v.e. skip-ouder-keuze-0: oude cachewaarde voor keuze=1 mocht gevonden worden, maar dat is niet de goede waarde voor keuze=0
						MagOudeKoudeCacheGebruiken = false;
					}
					InputKeuzeRow[i] = Keuze;
					TempInputCombi /= Info.AantalKeuzesMetSkipOuderKeuze0Correctie;
				}
				// A remainder here means the combination number was at least the product of all
				// choice counts.
				DhDbLog.LogAssert(TempInputCombi == 0, "WG_GR_G_VLEVNKCABAP_PRODREST");

				// Bepaal de mogelijke waarden voor deze invoerwaarden
				uint MogelijkeWaarden = BepaalMogelijkeWaarden( Node, BronKoudeCache, InputGroepenInfoList,
				                                                OuderNodeWaarden, InputKeuzeRow, TypologieIndex, NBits, MagOudeKoudeCacheGebruiken, OudeSkipOptie0VoorKc2Correctie);

				// In de cache-arrayy opbergen
				BergOpInEvalNodeKoudCache(MogelijkeWaarden, KoudCacheArray, NBits, ref ArrayIndex, ref Mask, ref BitPos);
				MogelijkeWaardenTotaal |= MogelijkeWaarden;

				// Voortgangs-teller
				ProgressieCountdown--;
				if (ProgressieCountdown == 0) {
					// Voortgang loggen
					int AantalInCurrentPart = LaatsteInputCombinatieVanPart - EersteInputCombinatieVanPart;
					// This is the fraction of the current part done. For example, the 250th
					// combination of a 1000-combination part shows 25.00%.
					double Progres = (double)(InputCombinatie - EersteInputCombinatieVanPart + 1) / (double)AantalInCurrentPart;
					DhDbLog.LogTrace("WG_GR_G_VLEVNKCABAP_PROGRES", DhDbLogSeverity.All, ApplicatieGraphIdStr,
					                 "Progressie vullen KoudCache: " + Node.GeefNodeIdStr()
					                 + ": thread=" + ThreadNr.ToString() + " part=" + PartNr.ToString()
					                 + " InputCombi=" + InputCombinatie.ToString("N0") + " in "
					                 + EersteInputCombinatieVanPart.ToString("N0") +".."
					                 + (LaatsteInputCombinatieVanPart - 1).ToString("N0") + ": " + Progres.ToString("P2"));
					// The countdown continues across parts, so a log line can come at any point in
					// a part.
					ProgressieCountdown = ProgressieAantEvalStap;
				}
			}

			// Only the last part can end in a partly filled byte. Its Mask has not been stored yet
			// and is written here.
			if (IsLaatstePart) {
				// Zet ev laatste byte
				if (BitPos != 0) {
					KoudCacheArray[ArrayIndex] = Mask;
					ArrayIndex--;
				}
			} else {
				// Every part except the last has a count per part fixed by HerbepaalPartParameters
				// so that it ends exactly on a byte boundary. A leftover bit position here would
				// mean two parts share a byte.
				DhDbLog.LogAssert(BitPos == 0, "WG_GR_G_VLEVNKCABAP_RESTBYT");
			}

			DhDbLog.LogAssert(ArrayIndex == EersteArrayIndex, "WG_GR_G_VLEVNKCABAP_GETALIDX");

			PartNr = Interlocked.Increment(ref PartNrVerdeler.Getal);
		}

		// After a failure, another thread sets the counter to PARTNR_BIJ_EXCEPTION. Later
		// increments only go higher, so every thread leaves the loop and reports here. A normal
		// end gives a value only slightly above AantalPart.
		if (PartNr >= PARTNR_BIJ_EXCEPTION) {
			// Thread stopt wegens exception in andere thread
			DhDbLog.LogError("WG_GR_G_VLEVNKCABAP_THRDEXCEP", DhDbLogSeverity.Critical, ApplicatieGraphIdStr, "Thread " + ThreadNr.ToString() + " stopt wegens exception in andere thread, Node=" + Node.GeefNodeIdStr());
		}		
	}


	// Vullen van Groepen-KoudCache-byte-array met KC2-invulling (voor een specifieke thread)
	private void VulEvalNodeKoudCacheByteArrayVoorGroepenParts_MT( // IN
	                                                               WcGrGraphNode Node,
	                                                               int ThreadNr,
	                                                               List<WcGrInputGroepenInfoVoorEval> InputGroepenInfoList,
	                                                               List<WcGrNodeInputWaarde> OuderNodeWaarden,
	                                                               byte[] InputKeuzeRow,
	                                                               byte[] GroepKoudCacheArray,
	                                                               int AantalPart,
	                                                               int AantalInputCombinaties,
	                                                               int AantalInputCombinatiesPerPart,
	                                                               int TotaalAantalBytesNodig,
	                                                               int AantalBytesPerPart,
	                                                               int TypologieIndex,
	                                                               byte NBits,
	                                                               byte SkipOptie0VoorKc2Correctie,
	                                                               WcGrInterlockedInt PartNrVerdeler,
	                                                               WcGrTuningVoorVullenKoudCache Tuning,
	                                                               // OUT
	                                                               out uint MogelijkeWaardenTotaal) {

		int ProgressieAantEvalStap = Tuning.PROGRESSIE_AANT_EVAL_STAP_MT;
		int ProgressieCountdown = ProgressieAantEvalStap;
		MogelijkeWaardenTotaal = 0;

		// Bepaal aantal nieuwe bits: 
		byte NieuweNBits = (byte)(NBits - SkipOptie0VoorKc2Correctie);

		eWcGrBronKoudeCache BronKoudeCache = BepaalBronKoudeCache(Node);
		byte OudeSkipOptie0VoorKc2Correctie = BepaalOudeSkipOptie0VoorKc2Correctie( Node, BronKoudeCache);
		
		int PartNr;

		PartNr = Interlocked.Increment(ref PartNrVerdeler.Getal);
		while (PartNr < AantalPart) {

			bool IsLaatstePart = (PartNr == AantalPart - 1);

			// eerste en laatste inputcombinatie van deze part
			int EersteInputCombinatieVanPart = PartNr * AantalInputCombinatiesPerPart;
			int LaatsteInputCombinatieVanPart;

			// Start voor array
			// De array staat resultaten v.n. input-combinaties in omgekeerde volgorde: eerste int bevat laatste inputcombinatie
			int NullArrayIndex = TotaalAantalBytesNodig - 1 - PartNr * AantalBytesPerPart;
			int EersteArrayIndex;

			// Bepaal eerste en laatste input-combinatie van deze part, alsmede de eerste array-index
			if (IsLaatstePart) {
				LaatsteInputCombinatieVanPart = AantalInputCombinaties;
				EersteArrayIndex = -1;
			} else {
				LaatsteInputCombinatieVanPart = EersteInputCombinatieVanPart + AantalInputCombinatiesPerPart;
				EersteArrayIndex = NullArrayIndex - AantalBytesPerPart;
			}

			int ArrayIndex = NullArrayIndex;

			// Loop
			byte BitPos = 0;
			byte Mask = 0;

			for (int InputCombinatie = EersteInputCombinatieVanPart; InputCombinatie < LaatsteInputCombinatieVanPart; InputCombinatie++) {

				bool MagOudeKoudeCacheGebruiken = true;

				// Bepaal invoerwaarden (zod dat we een keuzewaarde voor alle inputs hebben)
				int TempInputCombi = InputCombinatie;
				for (int i = 0; i < InputGroepenInfoList.Count; i++) {
					WcGrInputGroepenInfoVoorEval Info = InputGroepenInfoList[i];

					byte AantalGroepen = Info.AantalGroepen;

					// We weten op basis van ArraySize dat AantalGroepen<=250
					byte GroepNr = (byte)((TempInputCombi) % AantalGroepen);
					byte GroepStartIndex = Info.GroepStartIndexenRow[GroepNr];
					byte Keuze = Info.KeuzesGegroepeerdRow[GroepStartIndex];

					if (Info.OudeSkipOuderKeuze0Correctie == 1 && Keuze == 0) {
						// Keuze v.e. skip-ouder-keuze-0: oude cachewaarde voor keuze=1 mocht gevonden worden, maar dat is niet de goede waarde voor keuze=0
						MagOudeKoudeCacheGebruiken = false;
					}
					InputKeuzeRow[i] = Keuze;
					TempInputCombi /= AantalGroepen;
				}
				DhDbLog.LogAssert(TempInputCombi == 0, "WG_GR_G_VLEVNKCABAGP_PRODREST");

				// Bepaal de mogelijke waarden voor deze invoerwaarden (normale KC2-inhoud)
				uint MogelijkeWaarden = BepaalMogelijkeWaarden(Node, BronKoudeCache, InputGroepenInfoList, OuderNodeWaarden, InputKeuzeRow, TypologieIndex, NBits, MagOudeKoudeCacheGebruiken, OudeSkipOptie0VoorKc2Correctie);

				// In de cache-arrayy opbergen, ivm correctie (if any) met een paar bits minder dan normale KC2-inhoud
				BergOpInEvalNodeKoudCache(MogelijkeWaarden >> SkipOptie0VoorKc2Correctie, GroepKoudCacheArray, NieuweNBits, ref ArrayIndex, ref Mask, ref BitPos);
				// The total is built from the unshifted value, so it still includes bit 0 even
				// though the stored entries do not.
				MogelijkeWaardenTotaal |= MogelijkeWaarden;

				// Voortgangs-teller
				ProgressieCountdown--;
				if (ProgressieCountdown == 0) {
					// Voortgang loggen
					int AantalInCurrentPart = LaatsteInputCombinatieVanPart - EersteInputCombinatieVanPart;
					double Progres = (double)(InputCombinatie - EersteInputCombinatieVanPart + 1) / (double)AantalInCurrentPart;
					DhDbLog.LogTrace("WG_GR_G_VLEVNKCABAGP_PROGRES", DhDbLogSeverity.All, ApplicatieGraphIdStr,
					                 "Progressie vullen Groepen-KoudCache: " + Node.GeefNodeIdStr()
					                 + ": thread=" + ThreadNr.ToString() + " part=" + PartNr.ToString()
					                 + " InputCombi=" + InputCombinatie.ToString("N0") + " in "
					                 + EersteInputCombinatieVanPart.ToString("N0") + ".."
					                 + (LaatsteInputCombinatieVanPart - 1).ToString("N0") + ": " + Progres.ToString("P2"));
					ProgressieCountdown = ProgressieAantEvalStap;
				}
			}

			if (IsLaatstePart) {
				// Zet ev laatste byte
				if (BitPos != 0) {
					GroepKoudCacheArray[ArrayIndex] = Mask;
					ArrayIndex--;
				}
			} else {
				DhDbLog.LogAssert(BitPos == 0, "WG_GR_G_VLEVNKCABAGP_RESTBYT");
			}

			DhDbLog.LogAssert(ArrayIndex == EersteArrayIndex, "WG_GR_G_VLEVNKCABAGP_GETALIDX");

			PartNr = Interlocked.Increment(ref PartNrVerdeler.Getal);
		}

		if (PartNr >= PARTNR_BIJ_EXCEPTION) {
			// Thread stopt wegens exception in andere thread
			DhDbLog.LogError("WG_GR_G_VLEVNKCABAGP_THRDEXCEP", DhDbLogSeverity.Critical, ApplicatieGraphIdStr, "Thread " + ThreadNr.ToString() + " stopt wegens exception in andere thread, Node=" + Node.GeefNodeIdStr());
		}
	}

	// Deze routine bepaalt de skip-optie-0-correctie bij het lezen uit een oude KC-2
	// Dit is 1 als de bron een oude KC-2 is en Node van het skip-optie-0-type is, anders 0
	private static byte BepaalOudeSkipOptie0VoorKc2Correctie( WcGrGraphNode Node,
	                                                          eWcGrBronKoudeCache BronKoudeCache) {
		
		// The correction is only 1 for a grouped old cache whose node also has SkipOptie0 set. For
		// a KC-1 or a new cache it is always 0.
		return ((BronKoudeCache == eWcGrBronKoudeCache.OudeKC2)
						&& ((Node.EvalNodeCacheType & WcGrGraphNode.eWcGrEvalNodeCacheType.SkipOptie0) != 0)
				? (byte)1 : (byte)0);			
	}
	
	// Bepaal de mogelijke waarden voor de opgegeven input-keuzes
	private uint BepaalMogelijkeWaarden( // IN
	                                     WcGrGraphNode Node,
	                                     eWcGrBronKoudeCache BronKoudeCache,
	                                     List<WcGrInputGroepenInfoVoorEval> InputGroepenInfoList,
	                                     List<WcGrNodeInputWaarde> OuderNodeWaarden,
	                                     byte[] InputKeuzeRow,
	                                     int TypologieIndex,
	                                     byte NBits,
	                                     bool MagOudeKoudeCacheGebruiken,
	                                     byte OudeSkipOptie0VoorKc2Correctie) {

		uint MogelijkeWaarden = 0;
		bool OnderwaardenMogenBerekendWorden = true;

		switch (BronKoudeCache) {
			case eWcGrBronKoudeCache.NieuweKC1:
				// Invoerwaarden uit nog te vullen KC-1 ophalen
				MogelijkeWaarden = HaalOpUitEvalNodeKoudCache(BerekenProductVoorLezenKoudCache(InputGroepenInfoList, InputKeuzeRow),
				                                              Node.EvalNodeKoudCache, NBits);
				// The new KC-1 is filled from the values being read here, so the application layer
				// is never called for this source.
				OnderwaardenMogenBerekendWorden = false;
				break;
			case eWcGrBronKoudeCache.OudeKC1:
				if (MagOudeKoudeCacheGebruiken) {
					// Invoerwaarden uit nog bestaande KC-1 ophalen
					int ProductVoorLezenOudeKoudCache = BerekenProductVoorLezenOudeKoudCache(InputGroepenInfoList, InputKeuzeRow);
					DhDbLog.LogAssert(ProductVoorLezenOudeKoudCache != -1, "WG_GR_G_BPMOGWRD_NOTINOLDKC1");
					MogelijkeWaarden = HaalOpUitEvalNodeKoudCache(ProductVoorLezenOudeKoudCache, Node.EvalNodeKoudCache, NBits);
					OnderwaardenMogenBerekendWorden = false;
				}
				break;
			case eWcGrBronKoudeCache.OudeKC2:	
				if (MagOudeKoudeCacheGebruiken) {
					// Invoerwaarden uit nog bestaande KC-2 ophalen
					int ProductVoorLezenOudeKoudCache = BerekenProductVoorLezenOudeKoudCacheMetGroepen(InputGroepenInfoList, InputKeuzeRow, Node);
					DhDbLog.LogAssert(ProductVoorLezenOudeKoudCache != -1, "WG_GR_G_BPMOGWRD_NOTINOLDKC2");
					// An old KC-2 of a skip-option-0 node stores values one bit narrower. Shifting
					// left puts the bits back in their normal positions, with bit 0 cleared.
					MogelijkeWaarden = HaalOpUitEvalNodeKoudCache(ProductVoorLezenOudeKoudCache, Node.EvalNodeKoudCache, (byte)(NBits-OudeSkipOptie0VoorKc2Correctie)) << OudeSkipOptie0VoorKc2Correctie ;
					OnderwaardenMogenBerekendWorden = false;
				}
				break;
			case eWcGrBronKoudeCache.Geen:
				// If any, alles op applicatieniveau berekenen
				break;
			default:
				// Kan eigenlijk niet voorkomen
				DhDbLog.LogAssert(false, "WG_GR_G_BPMOGWRD_BRONKDCACH");
				break;
		}

		// This is reached for source Geen, and for old caches when the choice set touches a
		// skipped choice 0.
		if (OnderwaardenMogenBerekendWorden) {
			// Als nog niet gevraagd op applicatieniveau: gebruik dat nu
			MogelijkeWaarden = EvalueerKeuzesInNodeViaApplicatieLaag( Node,
			                                                          InputKeuzeRow, InputGroepenInfoList, OuderNodeWaarden,
			                                                          TypologieIndex);
		}
		return MogelijkeWaarden;
	}

	private uint EvalueerKeuzesInNodeViaApplicatieLaag( WcGrGraphNode Node,
	                                                    byte[] InputKeuzeRow,
	                                                    List<WcGrInputGroepenInfoVoorEval> InputGroepenInfoList,
	                                                    List<WcGrNodeInputWaarde> OuderNodeWaarden,
	                                                    int TypologieIndex ) {

		// Vul ouder-node-waarden
		ZetOuderNodeWaardenEnTypologie( InputKeuzeRow, InputGroepenInfoList, OuderNodeWaarden, TypologieIndex,
		                                out byte Typologie);

		// Voer mogelijke keuzes/sets uit
		return EvalueerNodeViaApplicatieLaag( Node, OuderNodeWaarden, Typologie);
	}
	
	// Zet invoer-node-waarden (en evt typologie-waarde
	private static void ZetOuderNodeWaardenEnTypologie(	byte[] InputKeuzeRow,
	                                                    List<WcGrInputGroepenInfoVoorEval> InputGroepenInfoList,
	                                                    List<WcGrNodeInputWaarde> OuderNodeWaarden,
	                                                    int TypologieIndex,
	                                                    out byte Typologie ) {
		
		for (int i = 0; i < OuderNodeWaarden.Count; i++) {
			WcGrNodeInputWaarde WcGrWaarde = OuderNodeWaarden[i];
			byte KeuzeVoorInput = InputKeuzeRow[i];
			// For an input with BuurMan set, the last choice stands for "no value" and is passed
			// as null.
			if ((byte)WcGrWaarde.BuurMan != 0 && KeuzeVoorInput + 1 == InputGroepenInfoList[i].AantalKeuzes) {
				WcGrWaarde.Waarde = null;
			} else {
				WcGrWaarde.Waarde = KeuzeVoorInput;
			}
		}

		if (TypologieIndex == -1) {
			// Typologie is null
			Typologie = 0;
		} else {
			// Laatste input is Typologie-input
			Typologie = InputKeuzeRow[InputKeuzeRow.Length - 1];
		}
	}
	
	// Bepaal soort EvalNodeKoudCache van een node
	private static eWcGrBronKoudeCache BepaalBronKoudeCache(WcGrGraphNode Node) {

		eWcGrBronKoudeCache BronKoudeCache;

		// A missing cache is checked first because the type flags say nothing without a cache
		// array.
		if (Node.EvalNodeKoudCache == null) {
			// Geen invulling van de evalnode-koud-cache
			BronKoudeCache = eWcGrBronKoudeCache.Geen;
		} else if (Node.EvalNodeCacheType == WcGrGraphNode.eWcGrEvalNodeCacheType.Geen) {
			// Alleen te vullen, dus geen bron => "nieuwe" KC-1
			BronKoudeCache = eWcGrBronKoudeCache.NieuweKC1;
		} else if ((Node.EvalNodeCacheType & WcGrGraphNode.eWcGrEvalNodeCacheType.Gegroepeerd) != 0 ) {
			// Gegroepeerde koudecache (oude versie)
			BronKoudeCache = eWcGrBronKoudeCache.OudeKC2;
		} else {
			BronKoudeCache = eWcGrBronKoudeCache.OudeKC1;
		}
		return BronKoudeCache;
	}

	// Bepaal omschr van Node en de gebruikte EvalNodeKoudCache
	private static string GeefBronKoudeCacheString( WcGrGraphNode Node ) {
		eWcGrBronKoudeCache BronKoudeCache = BepaalBronKoudeCache(Node);
		// The table is indexed by the enum's byte value, so its order must follow the enum.
		return BronKoudeCache2String[(byte)BronKoudeCache];
	}

	// Bepaal keuzes van inputs, uitgaande van InputKeuzeRow en InputCombinatieVanHypervlak;
	// Tevens bepalen of KoudeCache voldoende informatie bevat.
	private void BepaalKeuzesInHypervlak( ulong InputCombinatieVanHypervlak,
	                                      List<WcGrInputGroepenInfoVoorEval> InputGroepenInfoList,
	                                      int PivotIndex,
	                                      int TypologieIndex,
	                                      eWcGrBronKoudeCache BronKoudeCache,

	                                      byte[] InputKeuzeRow, // Eigenaar bovenstaand en onderstaande wisselt tussen oproeps
	                                      List<WcGrNodeInputWaarde> OuderNodeWaarden, // " " " " " " " " " " "
	                                      ref byte Typologie, // Eigenaar bovenstaand
	                                      out eWcGrKoudCacheDekking KoudCacheDekking ) {

		bool PivotKeuzeForceerde0Keuze = false;
		bool VrijeInputgroepRaaktAan0 = false;
		ulong TempInputCombi = InputCombinatieVanHypervlak;
		for (int i = 0; i < InputGroepenInfoList.Count; i++) {
			WcGrInputGroepenInfoVoorEval Info = InputGroepenInfoList[i];

			if (i == PivotIndex) {
				// Pivot-keuze
				InputKeuzeRow[i] = 0;
				if (Info.OudeSkipOuderKeuze0Correctie == 1)
					PivotKeuzeForceerde0Keuze = true;
			} else {
				// Gewone "vrije" input
				byte AantalGroepen = Info.AantalGroepen;
				byte Keuze;
				// An AantalGroepen of 255 marks an input whose choices are not grouped. It is
				// decoded by its choice count instead of by group.
				if (AantalGroepen != 255) {
					// Alle inputs van gelijk keuzetype
					byte GroepNr = (byte)((TempInputCombi) % AantalGroepen);
					byte GroepStartIndex = Info.GroepStartIndexenRow[GroepNr];
					Keuze = Info.KeuzesGegroepeerdRow[GroepStartIndex];
					TempInputCombi /= AantalGroepen;
				} else {
					// Inputtype met gemend keuzebereik
					Keuze = (byte)((TempInputCombi % Info.AantalKeuzesMetSkipOuderKeuze0Correctie)
					                   + Info.SkipOuderKeuze0Correctie);
					TempInputCombi /= Info.AantalKeuzesMetSkipOuderKeuze0Correctie;
				}
				if (Info.OudeSkipOuderKeuze0Correctie == 1 && Keuze == 0) {
					// Keuze v.e. skip-ouder-keuze-0: oude cachewaarde voor keuze=1 mocht gevonden worden, maar dat is niet de goede waarde voor keuze=0
					VrijeInputgroepRaaktAan0 = true;
				}
				InputKeuzeRow[i] = Keuze;
			}
		}
		DhDbLog.LogAssert(TempInputCombi == 0, "WG_GR_G_BKZIHYVK_PRODREST");

		KoudCacheDekking = eWcGrKoudCacheDekking.Geen;
		// The cache only covers this choice set if no free input uses a choice 0 that the old
		// cache skipped. The pivot choice 0 is added only if the pivot itself did not force such a
		// skipped 0.
		if (BronKoudeCache != eWcGrBronKoudeCache.Geen && !VrijeInputgroepRaaktAan0) {
			// KC kan worden gebruikt, en er is geen vrije input met keuze 0 (alle vrije keuzes zijn dan > 0):
			// dan niet-lege MogelijkeWaarden aanwezig
			KoudCacheDekking |= eWcGrKoudCacheDekking.KeuzesGroterDan0;
			if (!PivotKeuzeForceerde0Keuze) {
				KoudCacheDekking |= eWcGrKoudCacheDekking.Keuze0;
			}
		}

		// Parent values and typology are only set when the cache does not cover both parts. When
		// it covers both, the caller reads everything from the cache and the values are left as
		// they were.
		if (KoudCacheDekking != (eWcGrKoudCacheDekking.Keuze0 | eWcGrKoudCacheDekking.KeuzesGroterDan0)) {
			// Vulling MogelijkeWaarden niet volledig vanuit KoudeCache mogelijk: ouder-node-waarden en evt typologie zetten
			ZetOuderNodeWaardenEnTypologie(InputKeuzeRow, InputGroepenInfoList, OuderNodeWaarden, TypologieIndex, out Typologie);
		}
	}

	// Specifiek voor checks-routines: verkrijg set van mogelijke waarden, geheel zelfst werkend op applic-laag omdat node geen cache heeft
	internal uint EvalueerNodeViaApplicatieLaag( WcGrGraphNode Node, List<WcGrNodeInputWaarde> OuderNodeWaarden,
	                                             byte Typologie ) {
		uint MogelijkeWaarden;

		iWcGrApplicatieNode ApplicNode = Node.ApplicNode;

		if (ApplicNode is WcGrKeuzeNode) {
			WcGrKeuzeNode KeuzeNode = (WcGrKeuzeNode)ApplicNode;
			try {
				MogelijkeWaarden = KeuzeNode.MogelijkeKeuzes(OuderNodeWaarden, Typologie);
			} catch (Exception E) {
				// Applicatielaag crasht
				// Informative message

				string Inputs = NodeInputWaardeListNaarString(OuderNodeWaarden);

				throw new DhDbException("WG_GR_G_EVLNODVAL_KNMOGKZ",
				                        DhDbLogSeverity.Critical, ApplicatieGraphIdStr,
				                        "KeuzeNode " + Node.GeefNodeIdStr()
				                              + " crasht in call naar MogelijkeKeuzes, Inputs=" + Inputs + ",Typologie=" + Typologie.ToString(), E);
			}
			// The application layer must return at least one value, and only values within the
			// node's full set.
			DhDbLog.LogAssert(MogelijkeWaarden != 0, "WG_GR_G_EVLNODVAL_MOGWRD");
			DhDbLog.LogAssert((MogelijkeWaarden & ~KeuzeNode.AlleMogelijkeKeuzes) == 0, "WG_GR_G_EVLNODVAL_MOGWRDBITS");
		} else if (ApplicNode is WcGrSetNode) {
			WcGrSetNode SetNode = (WcGrSetNode)ApplicNode;
			try {
				MogelijkeWaarden = SetNode.MogelijkeSets(OuderNodeWaarden, Typologie);
			} catch (Exception E) {
				// Applicatielaag crasht
				// Informative message

				string Inputs = NodeInputWaardeListNaarString(OuderNodeWaarden);
				throw new DhDbException("WG_GR_G_EVLNODVAL_SNMOGST",
				                        DhDbLogSeverity.Critical, ApplicatieGraphIdStr,
				                        "SetNode " + Node.GeefNodeIdStr()
				                              + " crasht in call naar MogelijkeSets, Inputs=" + Inputs + ",Typologie=" + Typologie.ToString(), E);
			}
			DhDbLog.LogAssert(MogelijkeWaarden != 0, "WG_GR_G_EVLNODVAL_MOGSET");
			DhDbLog.LogAssert((MogelijkeWaarden & ~SetNode.AlleMogelijkeSets) == 0, "WG_GR_G_EVLNODVAL_MOGSETBITS");
		} else {
			// Kan niet
			DhDbLog.LogAssert(false, "WG_GR_G_EVLNODVAL_APLNODTP");
			MogelijkeWaarden = (uint)0;
		}

		// Bit 0 must appear alone or not at all. A set with bit 0 plus other bits, or an empty
		// set, fails this check.
		bool OptieNullNietLeeg = ((MogelijkeWaarden & ~(uint)1) != 0);
		bool HeeftOptieNull = ((MogelijkeWaarden & 1) != 0);
		DhDbLog.LogAssert(OptieNullNietLeeg != HeeftOptieNull, "WG_GR_G_EVLNODVAL_OPTIEBOTS");

		return MogelijkeWaarden;
	}


    // Vermenigvuldigt CurUlong met CurByte: bij overflow wordt 0 geretourneerd
	private static ulong VermenigvuldigUlongMetByte(ulong CurUlong, byte CurByte, out bool Overflow) {
		Overflow = false;
		// The product is computed with wrapping, and Overflow tells the caller whether it can be
		// used.
		ulong Return = CurUlong * CurByte;
		if (((CurUlong >> 56) != 0) && (Return / CurByte != CurUlong)) {
			Overflow = true;
			Return = 0;
		}
		return Return;
	}
	
	// Deelt CurUlong door 2**ExponentVan2, rondt af naar boven
	private static ulong DeelUlongDoorMachtVan2EnRondAfNaarBoven(ulong CurUlong, byte ExponentVan2 ) {
		
		// Shifting by 64 or more is not a real division in C#, because the shift count is masked,
		// so the exponent must stay below 64.
		DhDbLog.LogAssert(ExponentVan2 < 64, "WG_GR_G_DUDMV2RB_EXPONTBIG");
		// For example, 13 divided by 2^3 gives mask 7, remainder 5 and quotient 1, which rounds up
		// to 2.
		ulong BitMask = ((ulong)1 << ExponentVan2) - 1;
		ulong Modulo = CurUlong & BitMask;
		ulong Quotient = CurUlong >> ExponentVan2;

		if (Modulo != 0)
			Quotient += 1;	

		return Quotient;
	}

#endregion

}

}
