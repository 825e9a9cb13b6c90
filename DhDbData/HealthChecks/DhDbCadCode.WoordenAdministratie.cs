/*
 * Tracks which word and cluster numbers are in use, and maps alphabet characters to positions and
 * back. CadCodeSpecificatie builds two CadCodeWoordenAdministratie instances, one over the word
 * range and one over the matching cluster range. It sends each query or claim to one of them,
 * chosen by the VoorWoord flag. Each administration keeps two bit rows, normal and kenmerk, over
 * numbers shifted by the range start, plus a count of free numbers and the lowest free one.
 * ZetWoordenEnClusterAdmin must run before the routing methods, because they use the
 * administrations it creates.
 */
namespace DhDbData.HealthChecks
{
	using DorviNo;
	using System.Collections;

	partial class DhDbCadCode
	{

		private partial class CadCodeSpecificatie
		{
			internal void ZetWoordenEnClusterAdmin(
				int WoordRangeMin,
				int WoordRangeMax)
			{
				int AantalWoorden, AantalClusters;

				BerekenAantalWoordenEnClusters(
					out AantalWoorden,
					out AantalClusters
					);

				DhDbLog.LogAssert(
					AantalWoorden >= 1,
					"CADCDCCSP_ZETWCADM_NWORDB");
				DhDbLog.LogAssert(
					AantalClusters >= 1,
					"CADCDCCSP_ZETWCADM_NCLUSTB");

				// A negative bound stands for the open end: the minimum becomes 0 and the maximum
				// becomes the last word. For example, with 100 words, (-1, -1) gives 0..99. Only
				// non-negative bounds are checked against the word count.
				if (WoordRangeMin < 0)
				{
					WoordRangeMin = 0;
				}
				else
				{
					DhDbLog.LogAssert(
						WoordRangeMin < AantalWoorden,
						"CADCDCCSP_ZETWCADM_WRANMIN");
				}

				if (WoordRangeMax < 0)
				{
					WoordRangeMax = AantalWoorden - 1;
				}
				else
				{
					DhDbLog.LogAssert(
						WoordRangeMax < AantalWoorden,
						"CADCDCCSP_ZETWCADM_WRANMAX");
				}

				DhDbLog.LogAssert(
					WoordRangeMin <= WoordRangeMax,
					"CADCDCCSP_ZETWCADM_WRANG");

				this.WoordRangeMin = WoordRangeMin;
				this.WoordRangeMax = WoordRangeMax;

				// The cluster range runs from the cluster of the first word in the range to the
				// cluster of the last word.
				ClusterRangeMin = WordNr2ClusterNr(WoordRangeMin);
				ClusterRangeMax = WordNr2ClusterNr(WoordRangeMax);

				// Sizes are inclusive: the range 5..9 gives 5 words.
				int AantWoorden =
					this.WoordRangeMax -
					WoordRangeMin + 1;
				int AantClusters =
					ClusterRangeMax -
					ClusterRangeMin + 1;

				DhDbLog.LogAssert(
					AantWoorden >= 1,
					"CADCDCCSP_ZETWCADM_NWORDN");
				DhDbLog.LogAssert(
					AantClusters >= 1,
					"CADCDCCSP_ZETWCADM_NCLUSTN");

				// Each administration covers only its range and uses the range start as its
				// offset, so callers pass absolute word or cluster numbers.
				WoordenAdmin =
					new CadCodeWoordenAdministratie(
						AantWoorden,
						WoordRangeMin
						);

				ClusterAdmin =
					new CadCodeWoordenAdministratie(
						AantClusters,
						ClusterRangeMin
						);
			}

			/// <summary>
			/// Goes to the word administration when VoorWoord is true, otherwise to the cluster
			/// one. Nr is an absolute number inside that range.
			/// </summary>
			internal bool IsBezetDoorNormaalDo(int Nr, bool VoorWoord)
			{
				if (VoorWoord)
				{
					return WoordenAdmin.IsBezetDoorNormaalDo(Nr);
				}
				else
				{
					return ClusterAdmin.IsBezetDoorNormaalDo(Nr);
				}
			}

			internal bool IsBezetDoorKenmerkDo(int Nr, bool VoorWoord)
			{
				if (VoorWoord)
				{
					return WoordenAdmin.IsBezetDoorKenmerkDo(Nr);
				}
				else
				{
					return ClusterAdmin.IsBezetDoorKenmerkDo(Nr);
				}
			}

			/// <summary>
			/// Claims Nr in the chosen administration; the result follows the ReturnInfo rules of
			/// DoeVanAllesMetStatus.
			/// </summary>
			internal bool MaakBezet(
				int Nr,
				bool IsKenmerk,
				bool ReturnOudeBezetStatus,
				bool VoorWoord)
			{
				if (VoorWoord)
				{
					return
						WoordenAdmin.MaakBezet(
							Nr,							
							IsKenmerk,
							ReturnOudeBezetStatus
							);
				}
				else
				{
					return
						ClusterAdmin.MaakBezet(
							Nr,							
							IsKenmerk,
							ReturnOudeBezetStatus
							);
				}
			}

			/// <summary>
			/// Returns the lowest free number of the chosen administration and can claim it; throws
			/// when no number is free.
			/// </summary>
			internal int GeefVrijNr(
				bool MaakHemBezet,
				bool IsKenmerk,
				bool VoorWoord)
			{
				if (VoorWoord)
				{
					return
						WoordenAdmin.GeefVrijNr(
							MaakHemBezet,
							IsKenmerk
							);
				}
				else
				{
					return
						ClusterAdmin.GeefVrijNr(
							MaakHemBezet,
							IsKenmerk
							);
				}
			}

		}

		/// <summary>
		/// Maps each character of the alphabet string to its index and back. A repeated character
		/// makes Hashtable.Add throw in the constructor.
		/// </summary>
		private class CadCodeAlfabet
		{
			string mAlfabetStr;
			Hashtable Char2PosHash = new Hashtable();

			internal CadCodeAlfabet(string AlfabetStr)
			{
				mAlfabetStr = AlfabetStr;
				char[] Chars = AlfabetStr.ToCharArray();
				for (int i = 0; i < Chars.Length; i++)
				{
					Char2PosHash.Add(Chars[i], i);
				}
			}

			internal int Lengte
			{
				get
				{
					return mAlfabetStr.Length;
				}
			}

			/// <summary>
			/// Returns -1 for a character that is not in the alphabet.
			/// </summary>
			internal int Char2Nr(char CurChar)
			{
				object PosObj = Char2PosHash[CurChar];
				if (PosObj == null)
				{
					return -1;
				}
				return (int) PosObj;
			}

			internal char Nr2Char(int Nr)
			{
				DhDbLog.LogAssert(
					Nr < mAlfabetStr.Length,
					"CADCDCCALF_NR2CH_NRBIG");
				DhDbLog.LogAssert(
					Nr >= 0,
					"CADCDCCALF_NR2CH_NRNEG");

				return mAlfabetStr.ToCharArray(Nr,1)[0];
			}

		}

		/// <summary>
		/// Keeps two bits per number: normal and kenmerk. A number is free only when neither bit is
		/// set. Internal indexes run from 0 to AantWoorden-1. The public methods take external
		/// numbers, which are the internal index plus WoordOffset.
		/// </summary>
		private class CadCodeWoordenAdministratie
		{
			int AantWoorden;
			int WoordOffset;
			/// <summary>
			/// While AantFreeNr &gt; 0 this holds the lowest free internal index; claims and
			/// releases keep it that way.
			/// </summary>
			int FreeNr;
			int AantFreeNr;
			int mAantBezetteWoordenNormaal;
			int mAantBezetteWoordenKenmerk;
			
			byte[] ByteRowNormaal;
			byte[] ByteRowKenmerk;

			internal CadCodeWoordenAdministratie(
				int AantalWoorden,
				int WoordOffset)
			{
				DhDbLog.LogAssert(
					AantalWoorden > 0,
					"CADCDCCWAD_CTR_NWRD0");
				DhDbLog.LogAssert(
					WoordOffset >= 0,
					"CADCDCCWAD_CTR_WRDOFST");

				AantWoorden = AantalWoorden;
				this.WoordOffset = WoordOffset;

				// One bit per number, rounded up to whole bytes: 10 numbers need 2 bytes. The
				// unused high bits of the last byte stay 0.
				int ByteLen = (AantWoorden + 7) / 8;
				ByteRowNormaal = new byte[ByteLen];
				ByteRowKenmerk = new byte[ByteLen];

				Clear();
			}

			internal void Clear()
			{
				FreeNr = 0;
				AantFreeNr = AantWoorden;
				mAantBezetteWoordenNormaal = 0;
				mAantBezetteWoordenKenmerk = 0;

				int ByteLen = (AantWoorden + 7) / 8;
				for (int i = 0; i < ByteLen; i++)
				{
					ByteRowNormaal[i] = 0;
					ByteRowKenmerk[i] = 0;
				}
			}

			/// <summary>
			/// Scans upward from StartNrExtern for the first number whose combined bit, the OR of
			/// the selected rows, is 0 when ZoekVrijePlek is true and 1 otherwise. Returns its
			/// external number, or -1 if there is none.
			/// </summary>
			internal int ZoekVolgendeVrijeOfBezettePlek(int StartNrExtern, bool ZoekVrijePlek, bool CheckNormaal, bool CheckKenmerk)
			{
				int StartNrIntern = StartNrExtern - WoordOffset;

				DhDbLog.LogAssert(
					StartNrIntern < AantWoorden, 
					"CADCDCCWAD_ZKVVBP_NRBIG");
				DhDbLog.LogAssert(
					StartNrIntern >= 0 , 
					"CADCDCCWAD_ZKVVBP_NRNEG");

				DhDbLog.LogAssert(
					CheckNormaal | CheckKenmerk,
					"CADCDCCWAD_ZKVVBP_CHECKS");

				// A byte equal to StatusVerboden has no matching bit, so it can be skipped whole.
				// When seeking a free place that byte is all ones; when seeking an occupied one it
				// is all zeros.
				byte StatusVerboden;
				if (ZoekVrijePlek)
				{
					StatusVerboden = 255;
				}
				else
				{
					StatusVerboden = 0;
				}

				// A mask of 0 leaves that row out of the OR when its check is off.
				byte OpCheck;
				if (CheckNormaal)
				{
					OpCheck = 255;
				}
				else
				{
					OpCheck = 0;
				}

				byte OpAndereCheck;
				if (CheckKenmerk)
				{
					OpAndereCheck = 255;
				}
				else
				{
					OpAndereCheck = 0;
				}

				int NrToCheck = StartNrIntern;
				int ByteNr = NrToCheck >> 3;
				int NrBitInByte = NrToCheck & 0x7;

				DhDbLog.LogAssert(
					ByteNr < ByteRowNormaal.Length,
					"CADCDCCWAD_ZKVVBP_BTXERR0");

				byte NuByte = (byte) ((OpCheck & ByteRowNormaal[ByteNr]) 
					| (OpAndereCheck & ByteRowKenmerk[ByteNr]));

				// Example: a free search from 3 in a full first byte moves to 7, and the loop then
				// steps on to 8, the first number of the next byte.
				if (NuByte == StatusVerboden)
				{
					NrToCheck += 7 - NrBitInByte; // 7, want NrToCheck wordt later nog met 1 opgehoogd
					NrBitInByte = 7;

					if (NrToCheck >=AantWoorden)
					{
						return -1;
					}
				}

				// Moves one bit at a time. On crossing into a new byte, it skips whole forbidden
				// bytes, 8 numbers each. Example: with 10 numbers, byte 0 = 0xFF and byte 1 =
				// 0x00, a free search from 3 returns 8.
				while (true)
				{
					byte NrBitInByteMask = (byte) (1 << NrBitInByte);
					bool MaskCheckOK =
						(NuByte & NrBitInByteMask) != 0;

					if (ZoekVrijePlek == MaskCheckOK)
					{
						NrToCheck++;
						NrBitInByte++;
						// Stops at the end of the range even in the middle of a byte, so the
						// unused trailing bits are never returned.
						if (NrToCheck >= AantWoorden)
						{
							return -1;
						}
						if (NrBitInByte > 7)
						{
							NrBitInByte = 0;
							ByteNr++;
							bool ByteGevonden = false;
							do
							{
								DhDbLog.LogAssert(
									ByteNr < ByteRowNormaal.Length,
									"CADCDCCWAD_ZKVVBP_BTXERR1");

								NuByte = (byte) ((OpCheck & ByteRowNormaal[ByteNr]) 
									| (OpAndereCheck & ByteRowKenmerk[ByteNr]));

								if (NuByte != StatusVerboden)
								{
									ByteGevonden = true;
									break;
								}
								ByteNr++;
								NrToCheck+= 8;
							} while (NrToCheck < AantWoorden);
							if (!ByteGevonden)
							{
								return -1;
							}
						}
					}
					else
					{
						break;
					}
				}

				return NrToCheck + WoordOffset;
			}

			/// <summary>
			/// Opvragen reads the OR of both bits. The ZetOpTrue actions claim a number, and
			/// ZetOpFalse clears both bits.
			/// </summary>
			private enum DhDbStatusActie
			{
				Opvragen,
				OpvragenNormaal,
				OpvragenKenmerk,
				ZetOpTrueNormaal,
				ZetOpTrueKenmerk,
				ZetOpFalse,
			}
			private enum DhDbStatusActieReturnInfo
			{
				WasBezet,
				NieuweBotsing,
			}
			/// <summary>
			/// Reads or changes the bits of internal index Nr and keeps the counters and FreeNr in
			/// step. For claims, ReturnInfo picks the result: WasBezet gives the old bit of the
			/// requested kind, and NieuweBotsing gives whether this call left both bits set. All
			/// other actions must pass WasBezet.
			/// </summary>
			private bool DoeVanAllesMetStatus(
				int Nr,
				DhDbStatusActie StatusActie,
				DhDbStatusActieReturnInfo ReturnInfo
				)
			{
				DhDbLog.LogAssert(Nr < AantWoorden, "CADCDCCWAD_DVAMS_NRBIG");
				DhDbLog.LogAssert(Nr >= 0, "CADCDCCWAD_DVAMS_NRNEG");

				if (StatusActie != DhDbStatusActie.ZetOpTrueNormaal
					&& StatusActie != DhDbStatusActie.ZetOpTrueKenmerk)
				{
					DhDbLog.LogAssert(
						ReturnInfo == DhDbStatusActieReturnInfo.WasBezet,
						"CADCDCCWAD_DVAMS_RETINFO");
				}

				int ByteNr = Nr >> 3;
				int NrBitInByte = Nr & 0x7;
				byte NrBitInByteMask = (byte) (1 << NrBitInByte);

				byte OldByteNormaal = ByteRowNormaal[ByteNr];
				byte OldByteKenmerk = ByteRowKenmerk[ByteNr];
				byte CheckMaskNormaal = (byte) (OldByteNormaal & NrBitInByteMask);
				byte CheckMaskKenmerk = (byte) (OldByteKenmerk & NrBitInByteMask);
				
				bool IsBezetNormaal = CheckMaskNormaal != 0;
				bool IsBezetKenmerk = CheckMaskKenmerk != 0;
				bool IsBezetTot = IsBezetNormaal | IsBezetKenmerk;

				switch (StatusActie)
				{
					case DhDbStatusActie.Opvragen:
						return IsBezetTot;
					case DhDbStatusActie.OpvragenNormaal:
						return IsBezetNormaal;
					case DhDbStatusActie.OpvragenKenmerk:
						return IsBezetKenmerk;
					case DhDbStatusActie.ZetOpTrueNormaal:
					case DhDbStatusActie.ZetOpTrueKenmerk:
						// Both bits are already set, so nothing changes. The collision is not new,
						// so NieuweBotsing gives false.
						if (IsBezetNormaal && IsBezetKenmerk)
						{
							if (ReturnInfo == DhDbStatusActieReturnInfo.WasBezet)
							{
								return true;
							}
							else
							{
								return false;
							}
						}
						else
						{
							bool DoSetTrueNormaal = false;
							bool DoSetTrueKenmerk = false;

							bool OldBezetSpec;

							// A normal claim on a number whose normal bit is already set takes the
							// kenmerk bit instead, so a second normal claim shows up as a
							// collision. A kenmerk claim only ever sets the kenmerk bit.
							if (StatusActie == DhDbStatusActie.ZetOpTrueNormaal)
							{
								if (!IsBezetNormaal)
								{
									DoSetTrueNormaal = true;
								}
								else if (!IsBezetKenmerk)
								{
									DoSetTrueKenmerk = true;
								}
								OldBezetSpec = IsBezetNormaal;
							}
							else
							{
								if (!IsBezetKenmerk)
								{
									DoSetTrueKenmerk = true;
								}
								OldBezetSpec = IsBezetKenmerk;
							}

							if (DoSetTrueNormaal)
							{
								byte NieuweByteNormaal = (byte) (OldByteNormaal | NrBitInByteMask);
								ByteRowNormaal[ByteNr] = NieuweByteNormaal;
								IsBezetNormaal = true;

								mAantBezetteWoordenNormaal++;
							}

							if (DoSetTrueKenmerk)
							{
								byte NieuweByteKenmerk = (byte) (OldByteKenmerk | NrBitInByteMask);
								ByteRowKenmerk[ByteNr] = NieuweByteKenmerk;
								IsBezetKenmerk = true;

								mAantBezetteWoordenKenmerk++;
							}

							// Only a change from free to occupied lowers AantFreeNr and may move
							// FreeNr.
							if (!IsBezetTot)
							{
								// Je was beiden false en moet nu een van beiden true worden
								// Doe alvast de administratie:
								DhDbLog.LogAssert(
									AantFreeNr > 0,
									"CADCDCCWAD_DVAMS_NFREEERR");
								AantFreeNr--;
								// If the lowest free number was just taken, the search continues
								// from the next one. Since FreeNr was the lowest free number,
								// another free number lies above it while AantFreeNr > 0.
								if (AantFreeNr > 0 && Nr == FreeNr)
								{
									int NewFreeNrExtern = FreeNr + WoordOffset;

									NewFreeNrExtern = ZoekVolgendeVrijeOfBezettePlek(
										NewFreeNrExtern+1,
										true, true, true);
									FreeNr = NewFreeNrExtern -WoordOffset; 
									DhDbLog.LogAssert(
										FreeNr >=0,
										"CADCDCCWAD_DVAMS_FREENRERR");
								}
							}

							if (ReturnInfo == DhDbStatusActieReturnInfo.WasBezet)
							{
								return OldBezetSpec;
							}
							else
							{
								// Return of er sinds laatst een woordnummer-botsing is ontstaan
								return IsBezetNormaal && IsBezetKenmerk;
							}


						}
					case DhDbStatusActie.ZetOpFalse:
						// Clearing frees the number once, whatever bits were set. It becomes
						// FreeNr when no number was free before, or when it lies below the current
						// FreeNr.
						if (IsBezetTot)
						{
							// Hij is bezet, dus hij moet nu naar false worden gezet
							// Doe alvast de administratie:
							if (IsBezetNormaal)
							{
								byte NieuweByteNormaal = (byte) (OldByteNormaal & ~NrBitInByteMask);
								ByteRowNormaal[ByteNr] = NieuweByteNormaal;

								mAantBezetteWoordenNormaal--;
							}
							if (IsBezetKenmerk)
							{
								byte NieuweByteKenmerk = (byte) (OldByteKenmerk & ~NrBitInByteMask);
								ByteRowKenmerk[ByteNr] = NieuweByteKenmerk;

								mAantBezetteWoordenKenmerk--;
							}

							AantFreeNr += 1;
							if (AantFreeNr == 1 || Nr < FreeNr)
							{
								FreeNr = Nr;
							}

						}

						// Returns whether the number was occupied before the call.
						return IsBezetTot;
					default:
						DhDbLog.LogAssert(false, "CADCDCCWAD_DVAMS_ACTERR");
						return false;
				}
			}

			/// <summary>
			/// Like the other public methods, IsVrij and GeefVrij take external numbers and
			/// subtract the offset.
			/// </summary>
			internal bool IsVrij(int Nr)
			{
				return !DoeVanAllesMetStatus(Nr - WoordOffset,
					DhDbStatusActie.Opvragen,
					DhDbStatusActieReturnInfo.WasBezet);
			}

			internal bool IsBezet(int NrExtern)
			{
				int Nr = NrExtern - WoordOffset;
				return DoeVanAllesMetStatus(Nr,
					DhDbStatusActie.Opvragen,
					DhDbStatusActieReturnInfo.WasBezet);
			}

			internal bool IsBezetDoorNormaalDo(int NrExtern)
			{
				int Nr = NrExtern - WoordOffset;
				return DoeVanAllesMetStatus(Nr,
					DhDbStatusActie.OpvragenNormaal,
					DhDbStatusActieReturnInfo.WasBezet);
			}

			internal bool IsBezetDoorKenmerkDo(int NrExtern)
			{
				int Nr = NrExtern - WoordOffset;
				return DoeVanAllesMetStatus(Nr,
					DhDbStatusActie.OpvragenKenmerk,
					DhDbStatusActieReturnInfo.WasBezet);
			}

			internal bool MaakBezet(
				int NrExtern,
				bool IsKenmerk,
				bool ReturnOudeBezetStatus)
			{
				int Nr = NrExtern - WoordOffset;
				DhDbStatusActie StatusActieSpec;
				if (IsKenmerk)
				{
					StatusActieSpec = DhDbStatusActie.ZetOpTrueKenmerk;
				}
				else
				{
					StatusActieSpec = DhDbStatusActie.ZetOpTrueNormaal;
				}

				DhDbStatusActieReturnInfo RI;
				if (ReturnOudeBezetStatus)
				{
					RI = DhDbStatusActieReturnInfo.WasBezet;
				}
				else
				{
					RI = DhDbStatusActieReturnInfo.NieuweBotsing;
				}
				return DoeVanAllesMetStatus(Nr,
					StatusActieSpec,
					RI);
			}

			internal bool GeefVrij(int Nr)
			{
				return DoeVanAllesMetStatus(Nr - WoordOffset,
					DhDbStatusActie.ZetOpFalse,
					DhDbStatusActieReturnInfo.WasBezet);
			}

			/// <summary>
			/// With MaakHemBezet set, the number is claimed through MaakBezet inside the assertion.
			/// A free number cannot report a collision, so the assertion passes.
			/// </summary>
			internal int GeefVrijNr(bool MaakHemBezet, bool IsKenmerk)
			{
				if (AantFreeNr > 0)
				{
					int FreeNrExtern = FreeNr + WoordOffset;
					if (MaakHemBezet)
					{
						DhDbLog.LogAssert(
							!MaakBezet(FreeNrExtern, IsKenmerk, false),
							"CADCDCCWAD_GFVRYNR_BOTS");
					}
					return FreeNrExtern;
				}

				throw new DhDbException(
					"CADCDCCWAD_GFVRYNR_NOFREE",
					DhDbLogSeverity.Error,
					"Geen vrije nummers over in woorden-administratie",
					null);
			}

			internal int AantalOngebruikteWoorden
			{
				get
				{
					return AantFreeNr;
				}
			}

			internal int AantalMogelijkeWoorden
			{
				get
				{
					return AantWoorden;
				}
			}

			/// <summary>
			/// Counts numbers with at least one bit set. A number with both bits set counts once
			/// here but appears in both per-kind counts.
			/// </summary>
			internal int AantalBezetteWoorden
			{
				get
				{
					return AantWoorden - AantFreeNr;
				}
			}

			internal int AantalBezetteWoordenNormaal
			{
				get
				{
					return mAantBezetteWoordenNormaal;
				}
			}

			internal int AantalBezetteWoordenKenmerk
			{
				get
				{
					return mAantBezetteWoordenKenmerk;
				}
			}
		}

	}

}
