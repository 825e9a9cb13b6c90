/*
 * Collects timed measurements of a run, each holding a part name, an item count and the time since
 * construction, and writes them as trace lines. It works in one of two modes. In buffered mode Add
 * stores measurements in MetingList; in flush mode each one is logged at once. Flush mode is on
 * from the start at FullTrace level. Otherwise the first Add past DrempelTijd, or
 * ForceerFlushModus, logs the whole buffer and switches to flush mode for good. Close reports the
 * total time and how many records were buffered.
 */
using System;
using System.Collections.Generic;


namespace DorviNo
{
public class AldeRenTijdStatistiek
{
private struct sAldeRenTijdMeting
{
internal string OnderdeelNaam;
internal long AantalItems;
internal TimeSpan Tijd;

internal sAldeRenTijdMeting(string OnderdeelNaam, long AantalItems, TimeSpan Tijd)
{
this.OnderdeelNaam = OnderdeelNaam;
this.AantalItems = AantalItems;
this.Tijd = Tijd;
}
}
private List<sAldeRenTijdMeting> MetingList;
private int MetingListMaxCount;
private DateTime StartTijd;
/// <summary>
/// Once true it never returns to false; while true MetingList is null and only PrevMeting carries
/// state between LogMeting calls.
/// </summary>
private bool FlushModus;

/// <summary>
/// In buffered mode this starts as the default value, which equals the zero count at time zero set
/// explicitly in flush mode.
/// </summary>
private sAldeRenTijdMeting PrevMeting;
private TimeSpan OnderdeelStartTijd;

private int    StartCapacity;
private string OnderwerpNaam;
private TimeSpan DrempelTijd;
private string OnderdeelPrefix;
private string SpeedPostfix;
private int    SpeedFactor;
private string ItemLabel;
private int ChunkNr;

public AldeRenTijdStatistiek(string OnderwerpNaam, TimeSpan DrempelTijd,
		int Capacity, string OnderdeelPrefix, int SpeedFactor, string SpeedPostfix, string ItemLabel)
{
StartTijd = System.DateTime.Now;
this.OnderwerpNaam = OnderwerpNaam;
this.DrempelTijd = DrempelTijd;
StartCapacity = Capacity;
this.OnderdeelPrefix = OnderdeelPrefix;
this.SpeedFactor = SpeedFactor;
this.SpeedPostfix = SpeedPostfix;
this.ItemLabel = ItemLabel;

FlushModus = DhDbLog.CurTraceLevel >= DhDbLogSeverity.FullTrace;
if (FlushModus)
	{
	// A zero count at time zero stands for "no previous measurement".
	PrevMeting = new sAldeRenTijdMeting(null!, 0, TimeSpan.Zero);
	}
else
	{
	MetingList = new List<sAldeRenTijdMeting>(Capacity);
	}

string tekst = DhDbTools.MaakTimeSpanString(DrempelTijd);
DhDbLog.LogTrace("COMTOLTDST_CTR_CTR", DhDbLogSeverity.MultiTrace, "Start tijdstatistiek-registratie voor " +
                 "[" + OnderwerpNaam + "] DrempelTijd=" + tekst + " Capacity=" + StartCapacity);
}
/// <summary>
/// The count drives LogMeting: zero starts a part, a negative count is step 1 of a two-step part,
/// and a positive count is a running total within the part.
/// </summary>
public void Add(string OnderdeelNaam, long AantalItems)
{
TimeSpan tijd;
sAldeRenTijdMeting meting;

tijd = DateTime.Now - StartTijd;

meting = new sAldeRenTijdMeting(OnderdeelNaam, AantalItems, tijd);

if (FlushModus)
	{
	LogMeting(meting);
	return;
	}

MetingList.Add(meting);

// The measurement is stored before the threshold check, so the one that crosses DrempelTijd is
// logged with the rest of the buffer.
if (tijd > this.DrempelTijd)
	{
	DhDbLog.LogTrace("COMTOLTDST_ADD_DRMPLT", DhDbLogSeverity.MultiTrace, "Drempeltijd overschreden in tijdstatistiek-registratie voor " +
                 "[" + OnderwerpNaam + "], flush volgt");

	Flush();
	}
}


public void ForceerFlushModus()
{
if (FlushModus)
	{
	return;
	}

DhDbLog.LogTrace("COMTOLTDST_FRCFLSMOD_FRCFLSMOD", DhDbLogSeverity.MultiTrace, "Forceer flush-modus voor tijdstatistiek-registratie voor " +
                 "[" + OnderwerpNaam + "], flush volgt");

Flush();
}


public void Close()
{
string tekst;

if (!FlushModus)
	{
	ControleerCapacity();
	// Saved before the list is dropped so the Close message can report it; it stays 0 when flush
	// mode was on from construction.
	MetingListMaxCount = MetingList.Count;
	MetingList = null!;
	}

tekst = DhDbTools.MaakTimeSpanString(DateTime.Now - StartTijd);

DhDbLog.LogTrace("COMTOLTDST_CLOSE_CLOS", DhDbLogSeverity.MultiTrace, "Stop tijdstatistiek-registratie voor " +
                 "[" + OnderwerpNaam + "] tijd: " + tekst + ". Max " + MetingListMaxCount +
                 " metingrecords gebruikt, capacity=" + StartCapacity);
}


/// <summary>
/// Replays the buffer through LogMeting in insertion order, so each delta is taken against the
/// measurement before it, starting from the zero-count default in PrevMeting.
/// </summary>
private void Flush()
{
sAldeRenTijdMeting meting;
int Index;

FlushModus = true;

for (Index = 0; Index < MetingList.Count; Index++)
	{
	meting = MetingList[Index];
	LogMeting(meting);
	}

ControleerCapacity();
MetingListMaxCount = MetingList.Count;
MetingList = null!;
}


private void LogMeting(sAldeRenTijdMeting Meting)
{
string tijdTekst;
string onderdeelNaamTekst;
long totaalAantalItems;
string totaalAantalItemsTekst;
TimeSpan onderdeelTijd;
string onderdeelTijdTekst;
long onderdeelSpeed;
string onderdeelSpeedTekst;
long deltaAantalItems;
string deltaAantalItemsTekst;
TimeSpan deltaTijd;
string deltaTijdTekst;
long deltaSpeed;
string deltaSpeedTekst;

tijdTekst = DhDbTools.MaakTimeSpanString(Meting.Tijd);

if (Meting.AantalItems == 0)
	{
	// Start onderdeel
	ChunkNr = 0;
	OnderdeelStartTijd = Meting.Tijd;

	DhDbLog.LogTrace("COMTOLTDST_LOGMTNG_STRTONDD", DhDbLogSeverity.MultiTrace, tijdTekst + ": " +
		"start " + OnderdeelPrefix + Meting.OnderdeelNaam + " N" + ItemLabel + "=0 t=0");
	}

else
	{
	if (Meting.AantalItems < 0)
		{
		// Stap 1 van 2-staps onderdeel
		onderdeelNaamTekst = Meting.OnderdeelNaam;
		totaalAantalItems = Meting.AantalItems;
		// Time since the latest zero-count measurement; before any such measurement
		// OnderdeelStartTijd is zero, which is construction time.
		onderdeelTijd = Meting.Tijd - OnderdeelStartTijd;

		onderdeelTijdTekst = DhDbTools.MaakTimeSpanString(onderdeelTijd);
		totaalAantalItemsTekst = totaalAantalItems.ToString();

		DhDbLog.LogTrace("COMTOLTDST_LOGMTNG_STAP1", DhDbLogSeverity.MultiTrace, tijdTekst + ": " +
			OnderdeelPrefix + onderdeelNaamTekst + " N" + ItemLabel + "=" + totaalAantalItemsTekst + " t=" + onderdeelTijdTekst);
		}

	else
		{
		// Doorstroom onderdeel, of eerste onderdeel of chunk in tweestaps-onderdeel
		totaalAantalItems = Meting.AantalItems;
		totaalAantalItemsTekst = totaalAantalItems.ToString();
		onderdeelNaamTekst = Meting.OnderdeelNaam;

		deltaAantalItems = totaalAantalItems - PrevMeting.AantalItems;
		onderdeelTijd = Meting.Tijd - OnderdeelStartTijd;

		// When the total did not rise since the previous measurement nothing is logged, but
		// PrevMeting is still updated below.
		if (deltaAantalItems > 0)
			{
			// Meting van chunk
			ChunkNr += 1;
			onderdeelTijdTekst = DhDbTools.MaakTimeSpanString(onderdeelTijd);

			// Speed is time per SpeedFactor items: 2 s (20,000,000 ticks) for 500 items with
			// SpeedFactor 1000 gives 20,000,000 × 1000 / 500 = 40,000,000 ticks, shown as 4 s.
			onderdeelSpeed = DhDbTools.LongDelingPosRound(onderdeelTijd.Ticks * SpeedFactor, totaalAantalItems);
			onderdeelSpeedTekst = DhDbTools.MaakTimeSpanString(new TimeSpan(onderdeelSpeed));

			deltaTijd = Meting.Tijd - PrevMeting.Tijd;
			deltaAantalItemsTekst = deltaAantalItems.ToString();

			deltaTijdTekst = DhDbTools.MaakTimeSpanString(deltaTijd);
			// Chunk speed uses only the items and time added since the previous measurement.
			deltaSpeed = DhDbTools.LongDelingPosRound(deltaTijd.Ticks * SpeedFactor, deltaAantalItems);
			deltaSpeedTekst = DhDbTools.MaakTimeSpanString(new TimeSpan(deltaSpeed));

			DhDbLog.LogTrace("COMTOLTDST_LOGMTNG_STAP2", DhDbLogSeverity.MultiTrace, tijdTekst + ": " +
				OnderdeelPrefix + onderdeelNaamTekst + " N" + ItemLabel + "=" + totaalAantalItemsTekst +
				" t=" + onderdeelTijdTekst + " speed=" + onderdeelSpeedTekst + SpeedPostfix +
				". Voor chunk " + ChunkNr + ": d" + "N" + ItemLabel + "=" + deltaAantalItemsTekst +
				" dt=" + deltaTijdTekst + " speed=" + deltaSpeedTekst + SpeedPostfix + ".");
			}
		}
	}

PrevMeting = Meting;
}


private void ControleerCapacity()
{
// MetingList still grows past StartCapacity; going over it is reported as an error, not prevented.
if (MetingList.Count > StartCapacity)
	{
	DhDbLog.LogError("COMTOLTDST_CONTCAP_OVERFL", DhDbLogSeverity.Reraise, "Voor TijdStatistiek tbv " + OnderwerpNaam +
			" is Capacity overschreden: " + StartCapacity + "-->" + MetingList.Count);
	}
}
}
}
