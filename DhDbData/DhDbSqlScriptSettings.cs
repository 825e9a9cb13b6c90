using DorviNo;
using System;

namespace DhDbData
{
	/// <summary>
	/// Code voor het verwerken van speciale SQL-scriptregels, met operationele parameters.
	/// De regel moet beginnen met het woord "settings".
	/// 
	///		settings Tag NveldInDataregel MaxRegels EverwerkModus
	///		- NveldInDataregel meestal 1.
	///		- MaxRegels = -1 voor onbeperkt
	///		- EverwerkModus is 1, 2 of 3 (NOOIT 0)
	///	
	/// </summary>
	internal class DhDbSqlScriptSettings
	{
		/// <summary>
		/// The trailing space is part of the keyword, so a word that merely starts with "settings"
		/// is not taken as a settings line.
		/// </summary>
		private const string KeyWord = "settings ";
		/// <summary>
		/// Must stay equal to KeyWord.Length (9); IsEenSettingsRegel compares exactly this many
		/// leading characters.
		/// </summary>
		private const int KeyWordLen = 9;	// KeyWord.Length

		internal string Tag;
		internal int NVeld;
		internal int MaxNRecord;
		internal DhDbVerwerkModus VerwerkModus;

		/// <summary>
		/// Lees scriptsettings
		/// </summary>
		/// <param name="ScriptRegel"></param>
		internal DhDbSqlScriptSettings(string ScriptRegel)
		{
			try
			{
				//	/*< regelnummer < */settings <tag> <nveld> <maxnrecord> <record-verwerk-modus>
				string[] Velds = ScriptRegel.Split(' ');
				// Exactly five space-separated fields; a double space yields an empty field and
				// fails this count.
				DhDbLog.LogAssert(Velds.Length == 5, "DATBASRSSS_CTR_NPARS");

				DhDbLog.LogAssert(Velds[0].ToLower() + " " == KeyWord, "DATBASRSSS_CTR_KEYWRD");

				Tag = Velds[1];
				NVeld = Int32.Parse(Velds[2]);
				MaxNRecord = Int32.Parse(Velds[3]);
				// The cast does not check the range, so a value such as 0 or 4 is stored as an
				// undefined mode.
				VerwerkModus = (DhDbVerwerkModus)(Int32.Parse(Velds[4]));
			}
			catch (Exception Ex)
			{
				// Any split, count or parse failure is rethrown with the whole script line and the
				// inner exception.
				throw new DhDbException(
					"DATBASRSSS_CTR_SCREGL",
					DhDbLogSeverity.Error,
					"Scriptregel niet correct: [" + ScriptRegel + "]",
					Ex);
			}
		}

		internal void LogSettings()
		{
			DhDbLog.LogTrace("DATBASRSSS_CTR_LOG",
				DhDbLogSeverity.Verbose,
				"SQL-scriptsetting: " + Tag + " NVeld=" + NVeld.ToString()
					+ " MaxNRecord=" + MaxNRecord.ToString()
					+ " VerwerkModus=" + VerwerkModus.ToString());
		}

		/// <summary>
		/// Is een regel => TRUE
		/// </summary>
		/// <param name="Regel"></param>
		/// <returns></returns>
		internal static bool IsEenSettingsRegel(string Regel)
		{
			if (string.IsNullOrEmpty(Regel))
				return false;

			if (Regel.Length < DhDbSqlScriptSettings.KeyWordLen)
				return false;

			// The comparison ignores case, so "SETTINGS " also marks a settings line.
			if (Regel.Substring(0, DhDbSqlScriptSettings.KeyWordLen).ToLower() == DhDbSqlScriptSettings.KeyWord)
				return true;
			else
				return false;
		}

		internal enum DhDbVerwerkModus : int
		{
			PrintOp1Regel = 1, PrintOpNRegels, ViaRecordVreter
		}
	}
}
