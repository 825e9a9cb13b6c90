/*
 * Stress-tests the bit matrix by mirroring every write in a plain bool array and then comparing
 * the two through GetWaarde and both cursor scans. Each run builds a growable matrix with random
 * sizes, fills it, checks it, wipes some BOs and FBOs, grows it twice with SetDimensies and checks
 * again after every step. The two cursor classes carry the scan position between the first and
 * next lookups, so one cursor object can be reused for any number of scans.
 */
using System;
using System.Diagnostics.CodeAnalysis;

using DorviNo;

namespace DhDbData.MemoryDb
{
	internal partial class DhDbFilterMatch
	{
		/// <summary>
		/// Holds a scan down one BO across the FBO rows: RowIndex steps by BoByteLen per FBO and
		/// Mask selects the BO's bit within each byte.
		/// </summary>
		internal class DhDbFilterMatchBoCursor // een beunde class, ze hoeft niet nodeloos veel functionaliteit hebben
		{
			/// <summary>
			/// Stays false until Reset; the scan sets it false again when it runs past
			/// FboLenInGebruik, and the next-lookup asserts on it, so a new scan must start with
			/// the first-lookup.
			/// </summary>
			internal bool Valid = false;
			internal uint FboIndex = 0xFFFFFFFF;
			internal uint RowIndex = 0xFFFFFFFF;
			internal byte Mask = 0xFF;

			internal DhDbFilterMatchBoCursor()
			{
			}

			internal void Reset()
			{
				FboIndex = 0;
				// RowIndex and Mask are placeholders here; GeefEersteFboIndexMetActieveCel
				// overwrites both straight after Reset.
				RowIndex = UInt32.MaxValue;
				Mask = 0xFF;
				Valid = true;
			}
		}

		/// <summary>
		/// Holds a scan along one FBO row: CurByte is shifted right once per BO, and after bit 7
		/// the next byte at ByteIndex is loaded.
		/// </summary>
		internal class DhDbFilterMatchFboCursor // een beunde class, deze hoeft niet nodeloos veel functionaliteit hebben
		{
			internal bool Valid = false;
			internal uint BoIndex = 0xFFFFFFFF;
			internal uint BitInByteIndex = 0xFFFFFFFF;
			internal uint ByteIndex = 0xFFFFFFFF;
			internal byte CurByte = 0xFF;

			internal DhDbFilterMatchFboCursor()
			{
			}

			internal void Reset()
			{
				BoIndex = 0;
				BitInByteIndex = 0;
				// ByteIndex and CurByte are overwritten by GeefEersteBoIndexMetActieveCel with the
				// row start FboIndex * BoByteLen and that byte.
				ByteIndex = UInt32.MaxValue;
				CurByte = 0xFF;
				Valid = true;
			}
		}

		internal static class DhDbTestFilterMatch
		{
			internal static void TestFilterMatch()
			{
				DhDbLog.LogTrace( "MDBTFLTMT_TSTFMT_START", DhDbLogSeverity.Report, "START TEST" );
				bool magGroeien = true;

				// herhaaltoets: o.a. incrementele grootte-wijziging
				int nRun = 0;
				long aantOkTotal = 0;
				long aantOk, aantTrue;
				DhDbFilterMatch FilterMatch;
				DhDbFilterMatchBoCursor BoCursor = new DhDbFilterMatchBoCursor();
				DhDbFilterMatchFboCursor FboCursor = new DhDbFilterMatchFboCursor();
				bool[ , ] TestRow;
				Random MyRandom = new Random();
				// Runs until the summed check count reaches one billion, so the number of runs
				// depends on the random sizes drawn.
				while ( aantOkTotal < 1000000000 )
				{
					nRun++;

					// nieuwe basis-filtermatch: bepaal willekeurige dimensies (en margebreedtes voor later)
					uint AantBoMax = ( uint )MyRandom.Next( 10000 ) + 1;
					uint AantFboMax = ( uint )MyRandom.Next( 250 ) + 1;
					uint AantBoMarge = ( uint )MyRandom.Next( DhDbFilterMatch.MARGE_MAX ) + 1;
					// The FBO growth of 1 to 10 always fits the reserve of at least 10 that the
					// constructor gives. A BO growth of up to 50 can exceed it: a BO limit of 100
					// reserves about 110 cells, so growing to 150 makes a true write go through
					// ResizeFilterMatchData.
					uint AantFboMarge = ( uint )MyRandom.Next( DhDbFilterMatch.MARGE_MIN ) + 1;

					// dus: basis-dimensies en testmatrix aanmaken
					uint newAantBoMax = AantBoMax + AantBoMarge;
					uint newAantFboMax = AantFboMax + AantFboMarge;
					AantBoMarge = ( uint )MyRandom.Next( DhDbFilterMatch.MARGE_MAX ) + 1;
					AantFboMarge = ( uint )MyRandom.Next( DhDbFilterMatch.MARGE_MIN ) + 1;
					uint laatsteAantBoMax = newAantBoMax + AantBoMarge;
					uint laatsteAantFboMax = newAantFboMax + AantFboMarge;
					FilterMatch = new DhDbFilterMatch( AantBoMax, AantFboMax, magGroeien );
					// Sized to the final dimensions up front so that all three stages index the
					// same reference array.
					TestRow = new bool[ laatsteAantBoMax, laatsteAantFboMax ];

					// vul filter-match met random waarden
					VulWaarden( FilterMatch, TestRow, MyRandom, 0, 0, AantBoMax - 1, AantFboMax - 1 );

					// controleer gevulde waarden op juistheid
					TestWaarden( out aantOk, out aantTrue, FilterMatch, TestRow, 0, 0, AantBoMax - 1, AantFboMax - 1, BoCursor, FboCursor, "1" );
					aantOkTotal += aantOk;
					DhDbLog.LogTrace( "MDBTFLTMT_TSTFMT_STAT1", DhDbLogSeverity.Report, "na vul 1, #OK=" + aantOk + ",#T=" + aantTrue );

					// wis random boIndices en controleer nogmaals alleen die gevulde waarden die niet in gewiste indices voorkomen
					WisKolommenEnRijen( 3, 3, FilterMatch, TestRow, MyRandom, AantBoMax, AantFboMax );
					TestWaarden( out aantOk, out aantTrue, FilterMatch, TestRow, 0, 0, AantBoMax - 1, AantFboMax - 1, BoCursor, FboCursor, "2" );
					aantOkTotal += aantOk;
					DhDbLog.LogTrace( "MDBTFLTMT_TSTFMT_STAT2", DhDbLogSeverity.Report, "na wis kol/rij 2, #OK=" + aantOk + ",#T=" + aantTrue );

					// vergroting-test: de oude margeruimte wordt in gebruik genomen
					FilterMatch.SetDimensies( newAantBoMax, newAantFboMax );
					VulWaarden( FilterMatch, TestRow, MyRandom, AantBoMax, 0, newAantBoMax - 1, newAantFboMax - 1 );
					VulWaarden( FilterMatch, TestRow, MyRandom, 0, AantFboMax, AantBoMax - 1, newAantFboMax - 1 );

					// resultaten vergelijken.
					TestWaarden( out aantOk, out aantTrue, FilterMatch, TestRow, 0, 0, newAantBoMax - 1, newAantFboMax - 1, BoCursor, FboCursor, "3" );
					aantOkTotal += aantOk;
					DhDbLog.LogTrace( "MDBTFLTMT_TSTFMT_STAT3", DhDbLogSeverity.Report, "na vul 3, #OK=" + aantOk + ",#T=" + aantTrue );

					// ...nog eens wissen...
					WisKolommenEnRijen( 3, 3, FilterMatch, TestRow, MyRandom, newAantBoMax, newAantFboMax );
					TestWaarden( out aantOk, out aantTrue, FilterMatch, TestRow, 0, 0, newAantBoMax - 1, newAantFboMax - 1, BoCursor, FboCursor, "4" );
					aantOkTotal += aantOk;
					DhDbLog.LogTrace( "MDBTFLTMT_TSTFMT_STAT4", DhDbLogSeverity.Report, "na wis kol/rij 4, #OK=" + aantOk + ",#T=" + aantTrue );

					// tweede vergroting-test: nogmaals vergroten met een nieuwe marge
					FilterMatch.SetDimensies( laatsteAantBoMax, laatsteAantFboMax );

					// Reads back the limits the matrix stores after SetDimensies and uses those as
					// the bounds for the last fills and checks.
					uint aantBoMaxTest = FilterMatch.AantBoMax;
					uint aantFboMaxTest = FilterMatch.AantFboMax;
					VulWaarden( FilterMatch, TestRow, MyRandom, 0, newAantFboMax, aantBoMaxTest - 1, aantFboMaxTest - 1 );
					VulWaarden( FilterMatch, TestRow, MyRandom, newAantBoMax, 0, aantBoMaxTest - 1, newAantFboMax - 1 );

					// resultaten vergelijken.
					TestWaarden( out aantOk, out aantTrue, FilterMatch, TestRow, 0, 0, aantBoMaxTest - 1, aantFboMaxTest - 1, BoCursor, FboCursor, "5" );
					aantOkTotal += aantOk;
					DhDbLog.LogTrace( "MDBTFLTMT_TSTFMT_STAT5", DhDbLogSeverity.Report, "na vul 5, #OK=" + aantOk + ",#T=" + aantTrue );

					// ...nog eens wissen...
					WisKolommenEnRijen( 3, 3, FilterMatch, TestRow, MyRandom, aantBoMaxTest, aantFboMaxTest );
					TestWaarden( out aantOk, out aantTrue, FilterMatch, TestRow, 0, 0, aantBoMaxTest - 1, aantFboMaxTest - 1, BoCursor, FboCursor, "6" );
					aantOkTotal += aantOk;
					DhDbLog.LogTrace( "MDBTFLTMT_TSTFMT_STAT6", DhDbLogSeverity.Report, "na wis kol/rij 6, #OK=" + aantOk + ",#T=" + aantTrue );
				}
				DhDbLog.LogTrace( "MDBTFLTMT_TSTFMT_END", DhDbLogSeverity.Report, "EINDE TEST, #run=" + nRun + ", #OK=" + aantOkTotal );
			}

			private static void WisKolommenEnRijen( uint NX_WIS, uint NY_WIS, DhDbFilterMatch FilterMatch, bool[ , ] TestRow, Random MyRandom, uint NX, uint NY )
			{
				for ( uint i = 1; i <= NX_WIS; ++i )
				{
					// Clears the same BO in the reference array for every FBO below NY, matching
					// what WisBo clears up to FboLenInGebruik.
					uint columnIndex = ( uint )MyRandom.Next( ( int )NX );
					FilterMatch.WisBo( columnIndex );
					for ( int fbo = 0; fbo < NY; ++fbo )
					{
						TestRow[ columnIndex, fbo ] = false;
					}
				}
				for ( uint j = 1; j <= NY_WIS; ++j )
				{
					uint rowIndex = ( uint )MyRandom.Next( ( int )NY );
					FilterMatch.WisFBo( rowIndex );
					for ( int bo = 0; bo < NX; ++bo )
					{
						TestRow[ bo, rowIndex ] = false;
					}
				}
			}

			/// <summary>
			/// AantOk counts one per matching cell, plus one per cell of the strip for each BO or
			/// FBO scan whose hit count matches. For example, a 2 by 3 range gives 6 + 2*3 + 3*2 =
			/// 18 when all checks pass.
			/// </summary>
			private static void TestWaarden( out long AantOk, out long AantTrue, DhDbFilterMatch FilterMatch, bool[ , ] TestRow, uint NX_Lo, uint NY_Lo, uint NX_Hi, uint NY_Hi,
				DhDbFilterMatchBoCursor BoCursor, DhDbFilterMatchFboCursor FboCursor, string Tag )
			{
				AantOk = AantTrue = 0;
				for ( uint bo = NX_Lo; bo <= NX_Hi; ++bo )
				{
					for ( uint fbo = NY_Lo; fbo <= NY_Hi; ++fbo )
					{
						bool TestRowWaarde = TestRow[ bo, fbo ];
						bool ActWaarde = FilterMatch.GetWaarde( bo, fbo );
						if ( TestRowWaarde != ActWaarde )
						{
							DhDbLog.LogAssert( false, "MDBTFLTMT_TSTWRD_WAARDE1_"+Tag );
						}
						else
						{
							AantOk++;
						}
						if ( TestRowWaarde )
						{
							AantTrue++;
						}
					}
				}
				for ( uint bo = NX_Lo; bo <= NX_Hi; ++bo )
				{
					// BO-zoekactie loopt over de FBO's heen, de verstrekte cursor wordt voor elke BO opnieuw ingesteld
					int fbo = FilterMatch.GeefEersteFboIndexMetActieveCel( bo, BoCursor );
					int aantalVirtFbo = 0;
					int aantalFbo = 0;

					// resultaat-code en resultaat controleren m.b.v. eigen active matrix
					while ( fbo >= 0 )
					{
						if ( TestRow[ bo, fbo ] != true )
						{
							DhDbLog.LogAssert( false, "MDBTFLTMT_TSTWRD_WAARDE2_"+Tag );
						}
						aantalVirtFbo++;
						// The loop stops on -1, so GeefVolgende is never called on a cursor that
						// has become invalid.
						fbo = FilterMatch.GeefVolgendeFboIndexMetActieveCel( BoCursor );
					}

					// tel het aantal true's op de bo-strip
					for ( uint fbo2 = NY_Lo; fbo2 <= NY_Hi; ++fbo2 )
					{
						if ( TestRow[ bo, fbo2 ] )
						{
							aantalFbo++;
						}
					}

					// controleer op array-match
					if ( aantalVirtFbo != aantalFbo )
					{
						DhDbLog.LogAssert( false, "MDBTFLTMT_TSTWRD_WAARDE3_"+Tag );
					}
					else
					{
						// A matching count adds the whole FBO range for this BO, not only the hits
						// found.
						AantOk += NY_Hi - NY_Lo + 1;
					}
				}
				for ( uint fbo = NY_Lo; fbo <= NY_Hi; ++fbo )
				{
					// FBO-zoekactie loopt over de BO's heen, de verstrekte cursor wordt voor elke FBO opnieuw ingesteld
					int bo = FilterMatch.GeefEersteBoIndexMetActieveCel( fbo, FboCursor );
					int aantalVirtFbo = 0;
					int aantalBo = 0;

					// resultaat-code en resultaat controleren m.b.v. eigen active matrix
					while ( bo >= 0 )
					{
						if ( TestRow[ bo, fbo ] != true )
						{
							DhDbLog.LogAssert( false, "MDBTFLTMT_TSTWRD_WAARDE4_"+Tag );
						}
						aantalVirtFbo++;
						bo = FilterMatch.GeefVolgendeBoIndexMetActieveCel( FboCursor );
					}

					// tel het aantal true's op de fbo-strip
					for ( uint bo2 = NX_Lo; bo2 <= NX_Hi; ++bo2 )
					{
						if ( TestRow[ bo2, fbo ] )
						{
							aantalBo++;
						}
					}

					// controleer op array-match
					if ( aantalVirtFbo != aantalBo )
					{
						DhDbLog.LogAssert( false, "MDBTFLTMT_TSTWRD_WAARDE5_"+Tag );
					}
					else
					{
						// A matching count adds the whole BO range for this FBO.
						AantOk += NX_Hi - NX_Lo + 1;
					}
				}
			}

			// Willekeurig vullen (prop. 50/50)
			private static void VulWaarden( DhDbFilterMatch FilterMatch, bool[ , ] TestRow, Random MyRandom, uint NX_Lo, uint NY_Lo, uint NX_Hi, uint NY_Hi )
			{
				for ( uint bo = NX_Lo; bo <= NX_Hi; ++bo )
				{
					for ( uint fbo = NY_Lo; fbo <= NY_Hi; ++fbo )
					{
						// Each cell is true or false with equal chance; false writes outside the
						// cells in use return early in SetWaarde and still match the false default
						// in the reference array.
						bool NewFbr = MyRandom.Next( 2 ) != 0;  // 0 ofwel 1
						TestRow[ bo, fbo ] = NewFbr;
						FilterMatch.SetWaarde( bo, fbo, NewFbr );
					}
				}
			}
		}
	}



	/// <summary>
	/// Public entry point for running the test from outside the assembly.
	/// </summary>
	public static class DhDbTestFilterMatch
	{
		public static void TestFilterMatch()
		{
			// Holds DhDbDataManager.LOCK_OBJECT for the whole run, so other code that locks on the
			// same object waits until the test is done.
			lock ( DhDbDataManager.LOCK_OBJECT )
			{
			DhDbFilterMatch.DhDbTestFilterMatch.TestFilterMatch();
			}
		}
	}
}
