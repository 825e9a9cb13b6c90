using DorviNo;
using System;



namespace DhDbData.MemoryDb
{
	// Deze class bevat een representatie van een 2-dimensionale bit-array.
	// Deze BitArray omvat twee verzamelingen: een BatchObject-verzameling ("BO") en een filter-batchobject-verzameling ("FBO").
	// De dimensies van de BO-verzameling en de FBO-verzameling kunnen (door de aanroeper) ingesteld worden via SetDimensies().
	// Een cel representeert de "match" tussen de verzameling BO's en de verzameling FBO's.
	internal partial class DhDbFilterMatch
	{
		/// <summary>
		/// A cell that is off holds this value; a set cell is any nonzero result after masking.
		/// </summary>
		internal const byte DEFAULT_BIT_WAARDE = 0;
		internal const byte AANT_CEL_PER_BYTE = 8;
		/// <summary>
		/// BoIndex &amp; 7 is the bit within the byte and BoIndex &gt;&gt; 3 is the byte within the
		/// row. Both assume 8 cells per byte.
		/// </summary>
		internal const byte BO_INDEX_MASKER = 7;
		internal const byte BO_SHIFT = 3;
		internal const byte BYTE_TO_WAARDE_MASKER = 1;
		/// <summary>
		/// The growable form reserves AantXMax/10 rounded up, kept between 10 and 50. For example,
		/// 300 gives 30, 40 gives 10 and 900 gives 50.
		/// </summary>
		internal const int MARGE_FACTOR = 10;
		internal const int MARGE_MIN = 10;
		internal const int MARGE_MAX = 50;
		/// <summary>
		/// A resize first checks for a tighter margin of AantBoMax/20 rounded up, kept between 5
		/// and 25.
		/// </summary>
		internal const int MARGE_KRAP_FACTOR = 20;
		internal const int MARGE_KRAP_MIN = 5;
		internal const int MARGE_KRAP_MAX = 25;

		internal uint AantBoMax;
		internal uint AantFboMax;
		internal bool MagGroeien;
		internal uint AantBoMaxOorspronkelijk;
		internal uint BoLenInclMarge;
		internal uint FboLenInclMarge;
		/// <summary>
		/// The "in use" lengths are one past the highest index ever set true. Reads and walks
		/// beyond them report false or the end of the walk without touching ByteRow.
		/// </summary>
		internal uint BoLenInGebruik;
		internal uint FboLenInGebruik;
		internal uint BoByteLen;
		internal uint ByteRowLengte;
		/// <summary>
		/// The layout is one row of BoByteLen bytes per FBO, so cell (bo, fbo) sits at byte
		/// fbo*BoByteLen + bo/8, bit bo%8. ByteRow stays null until the first true value is
		/// written.
		/// </summary>
		internal byte[] ByteRow;

		static DhDbFilterMatch()
		{
			DhDbDataManager.CheckInitialisatieIsGedaan();
		}

		/// <summary>
		/// Only the lengths are computed here. Nothing is allocated, and all cells read as false
		/// until SetWaarde writes a true value.
		/// </summary>
		internal DhDbFilterMatch( uint AantBoMax, uint AantFboMax, bool MagGroeien )
		{
		// Bij het initialiseren zijn de waarden van alle BO's niet actief en zijn er geen FBO's.
		//
		// Initialiseer standaardvelden
			this.AantBoMax = AantBoMax;
			this.AantFboMax = AantFboMax;
			this.MagGroeien = MagGroeien;
			this.AantBoMaxOorspronkelijk = AantBoMax;

		// Voor het FilterMatch-ALGEMEEN-gebruik: bereken de lengtes die geboekt worden in de byte-array incl. marge voor later uitbreiden
			if ( this.MagGroeien ) // algemeen gebruik
			{
			// Berekenen 'marge'-lengtes: minimaal een bepaalde waarde (10) en maximaal een bepaalde waarde (50) maar ligt normaal op 10% 
			// van de opgegeven dimensie (aantXMax)
				uint margeBo = DhDbTools.UintDelingCeiling( AantBoMax, MARGE_FACTOR );
				margeBo = Math.Max( margeBo, MARGE_MIN );
				margeBo = Math.Min( margeBo, MARGE_MAX );
				// Example: AantBoMax 100 gives a margin of 10, so BoLenInclMarge is 110 before
				// rounding.
				this.BoLenInclMarge = AantBoMax + margeBo;

				uint margeFbo = DhDbTools.UintDelingCeiling( AantFboMax, MARGE_FACTOR );
				margeFbo = Math.Max( margeFbo, MARGE_MIN );
				margeFbo = Math.Min( margeFbo, MARGE_MAX );
				this.FboLenInclMarge = AantFboMax + margeFbo;
			}
			else // 'normaal' gebruik
			{
				this.BoLenInclMarge = AantBoMax;
				this.FboLenInclMarge = AantFboMax;
			}
			// Berekenen rij+kolom-lengtes (byte-array)
			this.BoByteLen = DhDbTools.UintDelingCeiling( BoLenInclMarge, AANT_CEL_PER_BYTE );
			// Bij het algemene gebruik: rond BoLenInclMarge af op het volledige aantal cellen in de byte-array
			if ( this.MagGroeien )
			{
				// Rounding up to whole bytes makes the padding bits usable as margin. For example,
				// 110 cells become 14 bytes, which is 112 cells.
				this.BoLenInclMarge = this.BoByteLen * AANT_CEL_PER_BYTE;
			}
			// FboLenInclMarge rows of BoByteLen bytes each. For example, 20 FBOs with 14 bytes per
			// row give 280 bytes.
			this.ByteRowLengte = this.FboLenInclMarge * this.BoByteLen;

		// De eigenlijke array met bytes is (nog) niet alloceerd, dit gebeurt bij het ESSENTIEEL zijn!
		}

		// Functie om eerste FboIndex te vinden met actieve cel bij de opgegeven Bo
		internal int GeefEersteFboIndexMetActieveCel( uint BoIndex, DhDbFilterMatchBoCursor FilterMatchBoCursor )
		{
			DhDbLog.LogAssert( FilterMatchBoCursor != null, "MDBFLTMT_G1FBAC_NOCURS" );

			// UInt32.MaxValue is taken as "no BO" and ends the walk at once. The range assert
			// below only runs after this check.
			if ( BoIndex == UInt32.MaxValue )
			{
				FilterMatchBoCursor.Valid = false;
				return -1;
			}

			DhDbLog.LogAssert( BoIndex < AantBoMax, "MDBFLTMT_G1FBAC_OFLWFBOIDX" );

			if ( ( this.ByteRow == null ) || ( BoIndex >= this.BoLenInGebruik ) )
			{
				// matrix is leeg (dus ook alle rijen en/of boIndex valt buiten bereik
				FilterMatchBoCursor.Valid = false;
				return -1;
			}

			// Reset sets Valid, FboIndex 0 and a placeholder mask. RowIndex and Mask are then
			// overwritten for this BO.
			FilterMatchBoCursor.Reset();

			// indexberekening (kolom)
			FilterMatchBoCursor.RowIndex = BoIndex >> BO_SHIFT;

			// bereken bitmask (rij)
			uint BitInByte = BoIndex & BO_INDEX_MASKER;
			FilterMatchBoCursor.Mask = (byte)( BYTE_TO_WAARDE_MASKER << (int)BitInByte );

			// With IsOpvolger false the first step tests row 0 without advancing, so FBO 0 is
			// included.
			return GeefFboIndexMetActieveCel( FilterMatchBoCursor, false );
		}

		/// <summary>
		/// The cursor must come from a successful first call for the same matrix. A resize in
		/// between leaves its RowIndex pointing at the old layout.
		/// </summary>
		internal int GeefVolgendeFboIndexMetActieveCel( DhDbFilterMatchBoCursor FilterMatchBoCursor )
		{
			DhDbLog.LogAssert( FilterMatchBoCursor != null, "MDBFLTMT_GVFBAC_NOCURS" );
			DhDbLog.LogAssert( FilterMatchBoCursor.Valid, "MDBFLTMT_GVFBAC_CURSINVD" );
			return this.GeefFboIndexMetActieveCel( FilterMatchBoCursor, true );
		}

		// Functie om eerste BoIndex te vinden met actieve cel bij de opgegeven Fbo
		internal int GeefEersteBoIndexMetActieveCel( uint FboIndex, DhDbFilterMatchFboCursor FilterMatchFboCursor )
		{
			DhDbLog.LogAssert( FboIndex < AantFboMax, "MDBFLTMT_G1BAC_OFLWFBOIDX" );
			DhDbLog.LogAssert( FilterMatchFboCursor != null, "MDBFLTMT_G1BAC_NOCURS" );

			if ( ( ByteRow == null ) || ( FboIndex >= FboLenInGebruik ) )
			{
				// matrix is leeg (dus ook alle rijen en/of fboIndex valt buiten bereik
				FilterMatchFboCursor.Valid = false;
				return -1;
			}

			FilterMatchFboCursor.Reset();

			// index aan begin van de rij in de byte-array en het actuele byte te vinden in de byte-array
			FilterMatchFboCursor.ByteIndex = FboIndex * BoByteLen;
			// The walk starts at bit 0 of the first byte of this FBO's row. CurByte is shifted
			// right as the walk moves through that row.
			FilterMatchFboCursor.CurByte = ByteRow[ FilterMatchFboCursor.ByteIndex ];

			return GeefBoIndexMetActieveCel( FilterMatchFboCursor, false );
		}

		internal int GeefVolgendeBoIndexMetActieveCel( DhDbFilterMatchFboCursor FilterMatchFboCursor )
		{
			DhDbLog.LogAssert( FilterMatchFboCursor != null, "MDBFLTMT_GVBAC_NOCURS" );
			DhDbLog.LogAssert( FilterMatchFboCursor.Valid, "MDBFLTMT_GVBAC_CURSINVD" );
			return this.GeefBoIndexMetActieveCel( FilterMatchFboCursor, true );
		}

		/// <summary>
		/// Only the logical maxima change here. Storage grows later, inside SetWaarde, once an
		/// index passes the margin. A non-growable matrix must be given the same dimensions again.
		/// </summary>
		internal void SetDimensies( uint AantBoMaxNew, uint AantFboMaxNew )
		{
			if ( this.MagGroeien )
			{
				DhDbLog.LogAssert( AantBoMaxNew >= AantBoMax, "MDBFLTMT_SETDIM_NBOSML" );
				DhDbLog.LogAssert( AantFboMaxNew >= AantFboMax, "MDBFLTMT_SETDIM_NFBOSML" );
			}
			else
			{
				DhDbLog.LogAssert( AantBoMaxNew == AantBoMax, "MDBFLTMTD_SETDIM_NBONEQ" );
				DhDbLog.LogAssert( AantFboMaxNew == AantFboMax, "MDBFLTMTD_SETDIM_NFBONEQ" );
			}

			AantBoMax = AantBoMaxNew;
			AantFboMax = AantFboMaxNew;
		}

		// Functie om een bit te 'lezen' (onderliggende byte-array wordt hiertoe gebruikt)
		internal bool GetWaarde( uint BoIndex, uint FboIndex )
		{
			DhDbLog.LogAssert( BoIndex < AantBoMax, "MDBFLTMT_GETWRD_OFLWBOIDX" );
			DhDbLog.LogAssert( FboIndex < AantFboMax, "MDBFLTMT_GETWRD_OFLWFBOIDX" );

			// Deze methode levert false op als de byteArray nog niet gealloceerd is (geen actieve FBO) of de opgegeven BO (nog) niet ingebruikt is. 
			// Deze eventualiteit wordt hier dus expliciet gecontroleerd.
			if ( ( BoIndex >= this.BoLenInGebruik ) || ( FboIndex >= this.FboLenInGebruik ) )
			{
				return false;
			}

			DhDbLog.LogAssert( ByteRow != null, "MDBFLTMT_GETWRD_NOBTARR" );

			// Berekenen index tot de juiste byte in de bitarray
			uint ByteIndex = BoIndex >> BO_SHIFT; // /8, index tot de byte welke de waarde bevat

			// Deze index berekenen en gebruiken om het juiste byte op te halen
			int RowIndex = ( int )( FboIndex * BoByteLen + ByteIndex );
			byte rowByte = ByteRow[ RowIndex ]; // waarde in de cel (op de juiste algemeen-(byte)plek in de array) inclusief die andere celwaarden

			// bereken de bit-in-byte waarde en pakt deze bij het shiften uit, de overige bits worden dan 0'en
			uint BitInByte = BoIndex & BO_INDEX_MASKER; // indexberekening, in de index op de byte, rest na '/8'
			byte celInByte = ( byte )( ( rowByte >> ( int )BitInByte ) & BYTE_TO_WAARDE_MASKER ); // is de waarde op de plek

			return ( celInByte != DEFAULT_BIT_WAARDE ); // geef waarde terug (convert van byte naar bool)
		}

		// Functie om ergens in het bitarray het boolean vorm van getal (0 of 1) te zetten.
		internal void SetWaarde( uint BoIndex, uint FboIndex, bool Waarde )
		{
			DhDbLog.LogAssert( BoIndex < AantBoMax, "MDBFLTMT_SETWRD_OFLWBOIDX" );
			DhDbLog.LogAssert( FboIndex < AantFboMax, "MDBFLTMT_SETWRD_OFLWFBOIDX" );

			if ( this.MagGroeien )
			{
				// Past the reserved area a false value needs no storage, since unset cells already
				// read false. Only a true value triggers growth.
				if ( ( BoIndex >= BoLenInclMarge ) || ( FboIndex >= FboLenInclMarge ) )
				{
					if ( Waarde )
					{
						ResizeFilterMatchData();
					}
					else
					{
						return; // alles met index buiten bereik zijn toch al dalijk FALSE
					}
				}
			}

			// Bits beyond the in-use lengths are all still zero, either from allocation or from a
			// resize copy. Raising the in-use length therefore exposes only false cells besides
			// this one.
			bool boriv = ( BoIndex >= BoLenInGebruik );
			bool fboriv = ( FboIndex >= FboLenInGebruik );
			if ( boriv || fboriv )
			{
				if ( Waarde )
				{
					// Allocation is deferred to the first true value, so a matrix that is only
					// written with false values never uses memory.
					if ( ByteRow == null )
					{
						AlloceerByteRow();
					}

					if ( boriv )
					{
						// bijwerken ingebruik volgenummer/#BOs BO
						BoLenInGebruik = BoIndex + 1;
					}
					if ( fboriv )
					{
						// bijwerken ingebruik volgenummer/#FBOs FBO
						FboLenInGebruik = FboIndex + 1;
					}
				}
				else
				{
					return; // alles met index buiten bereik zijn toch al dalijk FALSE
				}
			}

			// Berekenen index tot de juiste byte in de bitarray
			uint ByteIndex = BoIndex >> BO_SHIFT;
			int RowIndex = ( int )( FboIndex * BoByteLen + ByteIndex );

			// Berekenen 'byte in de byte', deze byte moeten we op een bepaalde manier bitwise manipuleren (aan/uitzetten)
			byte RowByte = ByteRow[ RowIndex ];

			// Bereken index 'bit in de byte', wordt gebruikt voor bitshift-berekening waarde op de juiste plek
			uint BitInByte = BoIndex & BO_INDEX_MASKER; // indexberekening, in de index op de byte, rest na '/8'
			byte bitmask = ( byte )( BYTE_TO_WAARDE_MASKER << ( int )BitInByte );

			byte NewRowByte;
			if ( Waarde )
			{
				// zet op TRUE, dus de bit op de juiste plek op 1
				NewRowByte = ( byte )( RowByte | bitmask );
			}
			else
			{
				// zet op FALSE, dus de bit op de juiste plek op 0, dus eerst complement van mask berekenen
				byte bitmaskResult = ( byte )~bitmask;
				NewRowByte = ( byte )( RowByte & bitmaskResult );
			}
			ByteRow[ RowIndex ] = NewRowByte;
		}

		/// <summary>
		/// Clears this BO's bit in every in-use FBO row by stepping BoByteLen bytes at a time.
		/// BoLenInGebruik is left unchanged.
		/// </summary>
		internal void WisBo( uint BoIndex )
		{
			DhDbLog.LogAssert( BoIndex < AantBoMax, "MDBFLTMT_WISBO_OFLWBOIDX" );

			if ( BoIndex >= this.BoLenInGebruik )
			{
				return;
			}
			DhDbLog.LogAssert( ByteRow != null, "MDBFLTMT_WISBO_NOBTARR" );

			// Berekenen index tot de juiste byte in de bitarray
			int curIndex = ( int )( BoIndex >> BO_SHIFT );
			uint BitInByte = BoIndex & BO_INDEX_MASKER; // indexberekening, in de index op de byte, rest na '/8'
			byte bitmask = ( byte )( BYTE_TO_WAARDE_MASKER << ( int )BitInByte );
			byte bitmaskResult = ( byte )~bitmask;

			for ( int i = 0; i < FboLenInGebruik; i++ )
			{
				ByteRow[ curIndex ] = ( byte )( ByteRow[ curIndex ] & bitmaskResult );
				curIndex += ( int )BoByteLen;
			}
		}

		/// <summary>
		/// Zeroes this FBO's whole row. FboLenInGebruik is left unchanged, so walks still visit the
		/// row and find nothing set.
		/// </summary>
		internal void WisFBo( uint FboIndex )
		{
			DhDbLog.LogAssert( FboIndex < AantFboMax, "MDBFLTMT_WISFBO_OFLWFBOIDX" );
			if ( FboIndex >= FboLenInGebruik )
			{
				return;
			}
			DhDbLog.LogAssert( ByteRow != null, "MDBFLTMT_WISFBO_NOBTARR" );

			// Berekenen start-index tot de juiste byte in de bitarray
			int StartIndex = ( int )( FboIndex * BoByteLen );

			Array.Clear( ByteRow, StartIndex, ( int )BoByteLen );
		}

		// Geeft FboIndex bij ActieveCel-terugzoekactie met index die zelf reeds bekend is via FilterMatchBoCursor
		private int GeefFboIndexMetActieveCel( DhDbFilterMatchBoCursor FilterMatchBoCursor, bool IsOpvolger )
		{
			// The loop runs until a row has this BO's bit set, or until the end at
			// FboLenInGebruik, which returns -1 and invalidates the cursor.
			do
			{
				if ( IsOpvolger )
				{
					FilterMatchBoCursor.FboIndex++;
					// This relies on BoIndex < BoLenInGebruik, checked by the caller, so at least
					// the row bounds stay within ByteRow.
					if ( FilterMatchBoCursor.FboIndex == FboLenInGebruik )
					{
						// geen volgende gevonden meer
						FilterMatchBoCursor.Valid = false;
						return -1;
					}
					FilterMatchBoCursor.RowIndex += BoByteLen;
				}
				else
				{
					IsOpvolger = true;
				}
			} while ( ( ByteRow[ FilterMatchBoCursor.RowIndex ] & FilterMatchBoCursor.Mask ) == 0 );

			return ( int )FilterMatchBoCursor.FboIndex;
		}

		// Geeft BoIndex bij ActieveCel-terugzoekactie met index die zelf reeds bekend is via FilterMatchFboCursor
		private int GeefBoIndexMetActieveCel( DhDbFilterMatchFboCursor FilterMatchFboCursor, bool IsOpvolger )
		{
			do
			{
				if ( IsOpvolger )
				{
					FilterMatchFboCursor.BoIndex++;
					if ( FilterMatchFboCursor.BoIndex == BoLenInGebruik )
					{
						// geen volgende gevonden meer
						FilterMatchFboCursor.Valid = false;
						return -1;
					}
					// Once all 8 bits are used the walk loads the next byte. Otherwise it shifts
					// right so the bit under test is always bit 0.
					if ( FilterMatchFboCursor.BitInByteIndex == BO_INDEX_MASKER )
					{
						FilterMatchFboCursor.BitInByteIndex = 0;
						FilterMatchFboCursor.ByteIndex++;
						FilterMatchFboCursor.CurByte = ByteRow[ FilterMatchFboCursor.ByteIndex ];
					}
					else
					{
						FilterMatchFboCursor.BitInByteIndex++;
						FilterMatchFboCursor.CurByte >>= BYTE_TO_WAARDE_MASKER;
					}
				}
				else
				{
					IsOpvolger = true;
				}
			} while ( ( FilterMatchFboCursor.CurByte & BYTE_TO_WAARDE_MASKER ) == DEFAULT_BIT_WAARDE );

			return ( int )FilterMatchFboCursor.BoIndex;
		}

		// Alloceren van de benodigde byte-array
		private void AlloceerByteRow()
		{
			DhDbLog.LogAssert( ByteRowLengte != 0, "MDBFLTMT_ALLOCBTR_BTRWLEN" );
			ByteRow = new byte[ ByteRowLengte ];
		}

		/// <summary>
		/// The whole state is adopted from NewData, including its array reference. NewData must not
		/// be used afterwards.
		/// </summary>
		private void ImporteerData( DhDbFilterMatch NewData )
		{
			// Kopieer alle waarden in de huidige instantie
			this.AantBoMax = NewData.AantBoMax;
			this.AantFboMax = NewData.AantFboMax;
			this.MagGroeien = NewData.MagGroeien;
			this.AantBoMaxOorspronkelijk = NewData.AantBoMaxOorspronkelijk;

			this.BoLenInclMarge = NewData.BoLenInclMarge;
			this.FboLenInclMarge = NewData.FboLenInclMarge;
			this.BoLenInGebruik = NewData.BoLenInGebruik;
			this.FboLenInGebruik = NewData.FboLenInGebruik;
			this.BoByteLen = NewData.BoByteLen;
			this.ByteRowLengte = NewData.ByteRowLengte;
			this.ByteRow = NewData.ByteRow;
		}

		// Vergroting van de FilterMatchData.
		private void ResizeFilterMatchData()
		{
			DhDbLog.LogAssert( MagGroeien, "MDBFLTMT_RESFMD_MGGROEI" );

			// Berekenen krappe marge voor BO: minimaal een bepaalde waarde (5) en maximaal een bepaalde waarde (25) maar ligt normaal op 5% 
			// van de opgegeven dimensie (aantXMax)
			uint margeBo = DhDbTools.UintDelingCeiling( AantBoMax, MARGE_KRAP_FACTOR );
			margeBo = Math.Max( margeBo, MARGE_KRAP_MIN );
			margeBo = Math.Min( margeBo, MARGE_KRAP_MAX );
			// If the current allocation still leaves a tight margin for BOs, the row width is kept
			// and only more FBO rows are added. In that case the rows can be copied as one block.
			bool boMargeOk = AantBoMax + margeBo <= BoLenInclMarge;
			uint AantBoMaxImport;
			if ( boMargeOk )
			{
				// BO-marge nog voldoende: oorspronkelijke instelling gebruiken zodat de BO-bytelengte gelijk blijft
				AantBoMaxImport = this.AantBoMaxOorspronkelijk;
			}
			else
			{
				// BO-marge te krap: huidige AantBoMax gebruiken zodat er een nieuwe marge bijkomt
				AantBoMaxImport = this.AantBoMax;
			}

			// Maak newData met huidige BO-/FBO-Max (om te gebruiken als defaults)
			DhDbFilterMatch newData = new DhDbFilterMatch( AantBoMaxImport, this.AantFboMax, this.MagGroeien );

			if ( boMargeOk )
			{
				newData.SetDimensies( AantBoMax, AantFboMax );
			}

			// Was de oude filtermatch echt ingebruik: maak FilterMatch-data echt aan en bewerk deze
			if ( ByteRow != null )
			{
				newData.AlloceerByteRow();

				// Huidige instelling op de nieuwe overbrengen
				byte[] DstByteRow = newData.ByteRow;
				if ( boMargeOk ) // bytewise-copy van inhoud van passend gebied in nieuwe array
				{
					DhDbLog.LogAssert( BoByteLen == newData.BoByteLen, "MDBFLTMT_RESFMD_RWLENDIF" );
					// Only the in-use rows are copied. The rest of the new array is already zero.
					Buffer.BlockCopy( ByteRow, 0, DstByteRow, 0, ( int )( FboLenInGebruik * BoByteLen ) );
				}
				else // row-per-row-copy van inhoud van zoveel-als-past-gebied in nieuwe array
				{
					DhDbLog.LogAssert( BoByteLen < newData.BoByteLen, "MDBFLTMT_RESFMD_RWLENEQ" );
					int SrcStartIndex = 0;
					int DstStartIndex = 0;
					int DstRowLen = ( int )newData.BoByteLen;
					// Only the bytes that hold in-use BOs are copied per row. For example, 21
					// in-use BOs give 3 bytes even if the old row had 14.
					int CpyRowLen = ( int )DhDbTools.UintDelingCeiling( BoLenInGebruik, DhDbFilterMatch.AANT_CEL_PER_BYTE );
					// The loop covers every old reserved row, so nothing is lost even past
					// FboLenInGebruik. The new array has at least as many rows.
					for ( int fbo = 0; fbo < FboLenInclMarge; fbo++ )
					{
						Buffer.BlockCopy( ByteRow, SrcStartIndex, DstByteRow, DstStartIndex, CpyRowLen );
						SrcStartIndex += ( int )this.BoByteLen;
						DstStartIndex += DstRowLen;
					}
				}

				// The in-use lengths move over only when data was copied. A matrix that was never
				// allocated stays at 0/0.
				newData.BoLenInGebruik = BoLenInGebruik;
				newData.FboLenInGebruik = FboLenInGebruik;
			}

			ImporteerData( newData );
		}
	}
}
