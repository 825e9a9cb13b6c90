/*
 * Packs two sets of uint values, A and B, into one uint[]. Slot 0 holds A's count and slot 1 holds
 * B's count. A's values start at index 2, B's values follow directly, and spare slots sit at the
 * end. A null array means both sets are empty, and resizing methods take the array by ref, so
 * callers must keep the array handed back. Values are unordered; inserts and removals move at most
 * one element across the A/B boundary instead of shifting blocks.
 */
using static System.Buffer;


namespace DorviNo
{
public static class AldeRenTweeSetsInUintArray
{
private const uint KRIMP_RUIMTE = 8;
private const uint GROEI_RUIMTE = 8;
private const uint COUNT_A_INDEX = 0;
private const uint COUNT_B_INDEX = 1;
private const uint DATA_INDEX_OFFSET = 2;
private const uint SIZE_OF_UINT = 4;

/// <summary>
/// Called only when the array is full; copies the header and all values into an array with room for
/// Count_AB + 9 values. For example, a full array holding 9 values grows from length 11 to 20.
/// </summary>
private static void Groei(uint Count_AB, ref uint[]? Row)
{
uint[] NieuweRow;
uint DatasLengte;

DatasLengte = DATA_INDEX_OFFSET + Count_AB;

NieuweRow = new uint[DatasLengte + GROEI_RUIMTE + 1];

BlockCopy(Row!, 0, NieuweRow, 0, (int) (DatasLengte * SIZE_OF_UINT));
Row = NieuweRow;
}


/// <summary>
/// Becomes null when no values remain. Otherwise it reallocates only when at least 16 slots are
/// spare, leaving 8. For example, capacity 30 holding 10 shrinks to capacity 18, while capacity 25
/// holding 10 is kept.
/// </summary>
private static void KrimpAlsKan(uint Count_AB, uint Capacity, ref uint[]? Row)
{
uint[] NieuweRow;
uint DatasLengte;

if (Count_AB == 0)
	{
	Row = null;
	return;
	}

if (Capacity >= Count_AB + GROEI_RUIMTE + KRIMP_RUIMTE)
	{
	DatasLengte = DATA_INDEX_OFFSET + Count_AB;

	NieuweRow = new uint[DatasLengte + KRIMP_RUIMTE];

	BlockCopy(Row!, 0, NieuweRow, 0, (int) (DatasLengte * SIZE_OF_UINT));
	Row = NieuweRow;
	}
}
public static void KrimpAlsKan(ref uint[]? Row)
{
uint Capacity;
uint Count_A;
uint Count_B;
uint Count_AB;

if (Row == null)
	{
	return;
	}

DhDbLog.LogAssert((uint) Row.Length >= DATA_INDEX_OFFSET, "COMTOL2SUIA_KRMP_LENSML");

Capacity = (uint) (Row.Length - DATA_INDEX_OFFSET);
Count_A = Row[COUNT_A_INDEX];
Count_B = Row[COUNT_B_INDEX];

Count_AB = Count_A + Count_B;
DhDbLog.LogAssert(Count_AB <= Capacity, "COMTOL2SUIA_KRMP_CNTABBIG");

KrimpAlsKan(Count_AB, Capacity, ref Row);
}



/// <summary>
/// Adding to A while B is non-empty moves B's first value to the free end slot and writes the new
/// value in its place. For example, 5 | 7 9 (A | B) plus 3 for A becomes 5 3 | 9 7.
/// </summary>
public static void VoegToe(uint Waarde, bool IsVoorSetA, ref uint[]? Row)
{
uint Capacity;
uint Count_A;
uint Count_B;
uint Count_AB;

DhDbLog.LogAssert(Waarde >= 0, "COMTOL2SUIA_VOTO_WRDNEG");

if (Row == null)
	{
	Row = new uint[DATA_INDEX_OFFSET + 1 + GROEI_RUIMTE];
	Row[DATA_INDEX_OFFSET] = Waarde;
	Count_A = IsVoorSetA ? (uint) 1 : 0;
	Count_B = IsVoorSetA ? (uint) 0 : 1;
	Row[COUNT_A_INDEX] = Count_A;
	Row[COUNT_B_INDEX] = Count_B;
	return;
	}

DhDbLog.LogAssert((uint) Row.Length >= DATA_INDEX_OFFSET, "COMTOL2SUIA_VOTO_LENSML");

Capacity = (uint) (Row.Length - DATA_INDEX_OFFSET);
Count_A = Row[COUNT_A_INDEX];
Count_B = Row[COUNT_B_INDEX];

Count_AB = Count_A + Count_B;
DhDbLog.LogAssert(Count_AB <= Capacity, "COMTOL2SUIA_VOTO_CNTABBIG");

// Growing first guarantees that slot DATA_INDEX_OFFSET + Count_AB exists for both branches below.
if (Count_AB == Capacity)
	{
	Groei(Count_AB, ref Row);
	}

if (IsVoorSetA)
	{
	if (Count_B > 0)
		{
		Row![DATA_INDEX_OFFSET + Count_AB] = Row[DATA_INDEX_OFFSET + Count_A];
		}

	Row![DATA_INDEX_OFFSET + Count_A] = Waarde;
	Row[COUNT_A_INDEX] = Count_A + 1;
	}
else
	{
	Row![DATA_INDEX_OFFSET + Count_AB] = Waarde;
	Row[COUNT_B_INDEX] = Count_B + 1;
	}
}


/// <summary>
/// Removes and returns the last value of the chosen set; returns uint.MaxValue with Gevonden false
/// when the array is null or that set is empty.
/// </summary>
public static uint Verwijder(bool IsUitSetA, ref uint[]? Row, out bool Gevonden)
{
uint Capacity;
uint Count_A;
uint Count_B;
uint Count_AB;
uint UitSet;

Gevonden = true;

if (Row == null)
	{
	Gevonden = false;
	return (uint.MaxValue);
	}

DhDbLog.LogAssert((uint) Row.Length >= DATA_INDEX_OFFSET, "COMTOL2SUIA_VERW_LENSML");

Capacity = (uint) (Row.Length - DATA_INDEX_OFFSET);
Count_A = Row[COUNT_A_INDEX];
Count_B = Row[COUNT_B_INDEX];

Count_AB = Count_A + Count_B;
DhDbLog.LogAssert(Count_AB <= Capacity, "COMTOL2SUIA_VERW_CNTABBIG");

if (IsUitSetA)
	{
	if (Count_A == 0)
		{
		Gevonden = false;
		return (uint.MaxValue);
		}

	UitSet = Row[DATA_INDEX_OFFSET + Count_A - 1];

	if (Count_B > 0)
		{
		// B's last value fills the slot freed by A's last value, so B stays contiguous right after
		// the shortened A.
		Row[DATA_INDEX_OFFSET + Count_A - 1] = Row[DATA_INDEX_OFFSET + Count_AB - 1];
		}

	Row[COUNT_A_INDEX] = Count_A - 1;

	KrimpAlsKan(Count_AB - 1, Capacity, ref Row);
	}

else
	{
	if (Count_B == 0)
		{
		Gevonden = false;
		return (uint.MaxValue);
		}

	UitSet = Row[DATA_INDEX_OFFSET + Count_AB - 1];

	Row[COUNT_B_INDEX] = Count_B - 1;

	// Removing from B shrinks only when no values are left at all, which makes the array null;
	// otherwise the capacity stays as is.
	if (Count_AB == 1)
		{
		KrimpAlsKan(0, Capacity, ref Row);
		}
	}

return (UitSet);
}


public static void VerwijderWaardeUitSetB(uint Waarde, ref uint[]? Row)
{
uint Capacity;
uint Count_A;
uint Count_B;
uint Count_AB;
int IndexV1STdB;
int IndexV2STdB;
int IndexVanSet;
int Index;
bool Gevonden;
uint Waarde2;

DhDbLog.LogAssert(Row != null, "COMTOL2SUIA_VERWWB_ROWNULL");
DhDbLog.LogAssert((uint) Row!.Length >= DATA_INDEX_OFFSET, "COMTOL2SUIA_VERWWB_LENSML");

Capacity = (uint) (Row.Length - DATA_INDEX_OFFSET);
Count_A = Row[COUNT_A_INDEX];
Count_B = Row[COUNT_B_INDEX];

Count_AB = Count_A + Count_B;
DhDbLog.LogAssert(Count_AB <= Capacity, "COMTOL2SUIA_VERWWB_CNTABBIG");
DhDbLog.LogAssert(Count_B != 0, "COMTOL2SUIA_VERWWB_CNTBSML");

// Inclusive bounds of B in the array; the search stops at the first match, so with duplicates only
// one copy is removed.
IndexV1STdB = (int) (DATA_INDEX_OFFSET + Count_A);
IndexV2STdB = (int) (DATA_INDEX_OFFSET + Count_AB - 1);
IndexVanSet = -1;

for (Index = IndexV1STdB; Index <= IndexV2STdB; Index++)
	{
	if (Row[Index] == Waarde)
		{
		IndexVanSet = Index;
		break;
		}
	}

DhDbLog.LogAssert(IndexVanSet != -1, "COMTOL2SUIA_VERWWB_WNOTFND");

// Swapping the value into B's last slot lets Verwijder, which always takes B's last value, remove
// exactly this one.
if (IndexVanSet != IndexV2STdB)
	{
	Row[IndexVanSet] = Row[IndexV2STdB];
	Row[IndexV2STdB] = Waarde;
	}

Waarde2 = Verwijder(false, ref Row, out Gevonden);

DhDbLog.LogAssert(Gevonden, "COMTOL2SUIA_VERWWB_VERWERR1");
DhDbLog.LogAssert(Waarde == Waarde2, "COMTOL2SUIA_VERWWB_VERWERR2");
}


public static void VerplaatsWaardeUitSetBNaarSetA(uint Waarde, ref uint[]? Row)
{
uint Capacity;
uint Count_A;
uint Count_B;
uint Count_AB;
int Index1STdB;
int Index2STdB;
int IndexVanWaarde;
int Index;

DhDbLog.LogAssert(Row != null, "COMTOL2SUIA_VERPLWB2A_ROWNULL");
DhDbLog.LogAssert((uint) Row!.Length >= DATA_INDEX_OFFSET, "COMTOL2SUIA_VERPLWB2A_LENSML");

Capacity = (uint) (Row.Length - DATA_INDEX_OFFSET);
Count_A = Row[COUNT_A_INDEX];
Count_B = Row[COUNT_B_INDEX];

Count_AB = Count_A + Count_B;
DhDbLog.LogAssert(Count_AB <= Capacity, "COMTOL2SUIA_VERPLWB2A_CNTABBIG");
DhDbLog.LogAssert(Count_B != 0, "COMTOL2SUIA_VERPLWB2A_CNTBSML");

Index1STdB = (int) (DATA_INDEX_OFFSET + Count_A);
Index2STdB = (int) (DATA_INDEX_OFFSET + Count_AB - 1);
IndexVanWaarde = -1;

for (Index = Index1STdB; Index <= Index2STdB; Index++)
	{
	if (Row[Index] == Waarde)
		{
		IndexVanWaarde = Index;
		break;
		}
	}

DhDbLog.LogAssert(IndexVanWaarde != -1, "COMTOL2SUIA_VERPLWB2A_WNOTFND");

// Putting the value in B's first slot places it right after A, so raising Count_A and lowering
// Count_B moves it into A without copying or resizing.
if (IndexVanWaarde != Index1STdB)
	{
	Row[IndexVanWaarde] = Row[Index1STdB];
	Row[Index1STdB] = Waarde;
	}

Row[COUNT_A_INDEX] += 1;
Row[COUNT_B_INDEX] -= 1;
}


public static bool GeefRangeVanSet(bool IsVanSetA, uint[]? Row, out uint Index1, out uint Index2)
{
uint Capacity;
uint Count_A;
uint Count_B;
uint Count_AB;

if (Row == null)
	{
	Index1 = uint.MaxValue;
	// MaxValue − 1 is below Index1, so an inclusive loop from Index1 to Index2 runs zero times; an
	// empty set gives the same kind of range, for example 2 to 1 for an empty A.
	Index2 = Index1 - 1;

	return (false);     // Row is een "lege verz."
	}

DhDbLog.LogAssert((uint) Row.Length >= DATA_INDEX_OFFSET, "COMTOL2SUIA_GRNGVST_LENSML");

Capacity = (uint) (Row.Length - DATA_INDEX_OFFSET);
Count_A = Row[COUNT_A_INDEX];
Count_B = Row[COUNT_B_INDEX];

Count_AB = Count_A + Count_B;
DhDbLog.LogAssert(Count_AB <= Capacity, "COMTOL2SUIA_GRNGVST_CNTABBIG");

if (IsVanSetA)
	{
	Index1 = DATA_INDEX_OFFSET;
	Index2 = DATA_INDEX_OFFSET + Count_A - 1;
	return (Count_A != 0);
	}
Index1 = DATA_INDEX_OFFSET + Count_A;
Index2 = DATA_INDEX_OFFSET + Count_AB - 1;
return (Count_B != 0);
}
public static void MaakSetBLeeg(ref uint[]? Row)
{
uint Count_A;
uint Count_B;
uint Capacity;

if (Row == null)
	{
	return;
	}

DhDbLog.LogAssert((uint) Row.Length >= DATA_INDEX_OFFSET, "COMTOL2SUIA_MKSETBLG_LENSML");

Capacity = (uint) (Row.Length - DATA_INDEX_OFFSET);
Count_A = Row[COUNT_A_INDEX];
Count_B = Row[COUNT_B_INDEX];
DhDbLog.LogAssert((Count_A + Count_B) <= Capacity, "COMTOL2SUIA_MKSETBLG_CNTABBIG");

if (Count_B == 0)
	{
	return;
	}

// B's values stay in the array past the counts; the array is released only when A is empty too,
// and no shrinking happens otherwise.
Row[COUNT_B_INDEX] = 0;

if (Count_A == 0)
	{
	KrimpAlsKan(0, Capacity, ref Row);
	}
}
}
}
