/*
 * Keeps one List<T> for reuse across fill-and-clear rounds and shrinks it back when it stays much
 * larger than needed. WisLijst does all the work. While the capacity is unchanged and at least
 * BasisCapaciteit + MinimumDeltaCapaciteit, it counts non-empty clears and tracks the largest
 * Count. After MeetIntervalAantal such clears it may swap Lijst for a new, smaller list. Because
 * Lijst can be replaced, callers must read the field again after each WisLijst.
 */
using System.Collections.Generic;


namespace DorviNo
{
public class AldeRenListVoorHergebruik<T>
{
/// <summary>
/// Index 0 to 2 share one row (interval 10, margin 20, minimum delta 100) and index 3 to 5 share
/// another (interval 10, margin 15, minimum delta 50).
/// </summary>
private class AldeRenListVoorHergebruikSettings
{
internal int MeetIntervalAantal;
internal int MargeOpMaxCount;
internal int MinimumDeltaCapaciteit;

internal static readonly AldeRenListVoorHergebruikSettings[] ListVoorHergebruikSettingsRow;

static AldeRenListVoorHergebruikSettings()
{
ListVoorHergebruikSettingsRow = new AldeRenListVoorHergebruikSettings[6];
ListVoorHergebruikSettingsRow[0] = new AldeRenListVoorHergebruikSettings(10, 20, 100);
ListVoorHergebruikSettingsRow[1] = ListVoorHergebruikSettingsRow[0];
ListVoorHergebruikSettingsRow[2] = ListVoorHergebruikSettingsRow[0];
ListVoorHergebruikSettingsRow[3] = new AldeRenListVoorHergebruikSettings(10, 15, 50);
ListVoorHergebruikSettingsRow[4] = ListVoorHergebruikSettingsRow[3];
ListVoorHergebruikSettingsRow[5] = ListVoorHergebruikSettingsRow[3];
}

private AldeRenListVoorHergebruikSettings(int MeetIntervalAantal, int MargeOpMaxCount,
		int MinimumDeltaCapaciteit)
{
this.MeetIntervalAantal = MeetIntervalAantal;
this.MargeOpMaxCount = MargeOpMaxCount;
this.MinimumDeltaCapaciteit = MinimumDeltaCapaciteit;
}
}
private AldeRenListVoorHergebruikSettings Settings;
private int TellerInMeetInterval;
/// <summary>
/// -1 means nothing has been measured yet in the current interval, so the first non-empty clear
/// always replaces it.
/// </summary>
private int MaxCountInMeetInterval = -1;
/// <summary>
/// Capacity left by the previous WisLijst; a different capacity at the next call means the list
/// grew or shrank elsewhere, which restarts the measuring.
/// </summary>
private int PrevCapaciteit;
private int BasisCapaciteit;
public List<T> Lijst;
public AldeRenListVoorHergebruik(int BasisCapaciteit, int SettingsIndex)
{
this.BasisCapaciteit = BasisCapaciteit;
PrevCapaciteit = BasisCapaciteit;

DhDbLog.LogAssert(SettingsIndex >= 0, "COMTOLLVH_CTR_STIDXSML");
DhDbLog.LogAssert(SettingsIndex < AldeRenListVoorHergebruikSettings.ListVoorHergebruikSettingsRow.Length, "COMTOLLVH_CTR_STIDXBIG");

Settings = AldeRenListVoorHergebruikSettings.ListVoorHergebruikSettingsRow[SettingsIndex];

Lijst = new List<T>(BasisCapaciteit);
}

public void WisLijst()
{
bool NieuweLijst;
int LijstCount;
int Capaciteit;
int NieuweCapaciteit;

LijstCount = Lijst.Count;

if (LijstCount == 0)
	{
	return;     // Lijst is al leeg
	}

NieuweLijst = false;

Capaciteit = Lijst.Capacity;

if (Capaciteit == PrevCapaciteit)
	{
	// Example with settings index 0 and BasisCapaciteit 100: capacity 400 is at least 200, so
	// clears are counted. If the largest Count over 10 clears is 150, the new capacity is 170, and
	// since 170 ≤ 400 − 100 the list is replaced.
	if (Capaciteit >= BasisCapaciteit + Settings.MinimumDeltaCapaciteit)
		{
		// Wordt in tijdens deze meet-intervallen maar k.w.f. gebruikgemaakt
		TellerInMeetInterval += 1;

		// Meetinterval: wordt de MaxCount_xx ge-updated
		if (LijstCount > MaxCountInMeetInterval)
			{
			MaxCountInMeetInterval = LijstCount;
			}

		if (TellerInMeetInterval == Settings.MeetIntervalAantal)
			{
			// Kijk bij elke MeetIntervalAantalte of de verz kleiner gemaakt moet worden
			NieuweCapaciteit = MaxCountInMeetInterval + Settings.MargeOpMaxCount;
			if (NieuweCapaciteit < BasisCapaciteit)
				{
				NieuweCapaciteit = BasisCapaciteit;
				}

			if (NieuweCapaciteit <= Capaciteit - Settings.MinimumDeltaCapaciteit)
				{
				// The new list is already empty, so the old one is dropped rather than cleared.
				Lijst = new List<T>(NieuweCapaciteit);
				NieuweLijst = true;
				PrevCapaciteit = NieuweCapaciteit;
				}

			TellerInMeetInterval = 0;
			MaxCountInMeetInterval = -1;
			}
		}
	}

else
	{
	// Capaciteit <> PrevCapaciteit: Verz is vergroot (of gekrompen) buiten deze methode om
	// ==> begin opnieuw te meten
	TellerInMeetInterval = 0;
	MaxCountInMeetInterval = -1;
	PrevCapaciteit = Capaciteit;
	}

// Gebruik nieuwe verz als die er is gemaakt, anders de bestaande verz
if (!NieuweLijst)
	{
	Lijst.Clear();
	}
}
}
}
