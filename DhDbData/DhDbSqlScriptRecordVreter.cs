using System;
using DorviNo;

namespace DhDbData
{
	/// <summary>
	/// Methoden worden alleen aangeroepen als er VerwerkModus==3 staat op de regel met het sleutelwoord "settings".
	/// Deze methods moeten de output zelf behandelen, b.v. op het Scherm printen.
	/// De bovenklasse drukt alleen maar de REGEL_HEAD en OutRegel af
	/// </summary>
	public class DhDbSqlScriptRecordVreter
	{
		private DhDbSqlScriptSettings mSqlScriptSettings;
		protected bool QueryActief;
		protected int NRecords;
		protected string REGEL_HEAD;

		// ---------- Overridables:

		public DhDbSqlScriptRecordVreter()
		{
			// Een regel zou kunnen zijn "321\321\321\321\321\321\n"
			REGEL_HEAD = "Record=";
		}

		internal DhDbSqlScriptSettings SqlScriptSettings
		{
			set
			{
				// Setting the value also logs it once; OpenQuery requires it to be set first.
				mSqlScriptSettings = value;
				mSqlScriptSettings.LogSettings();
			}
		}

		// Aangeroepen als een SQL-query wordt uitgevoerd op de Sql-server
		protected internal virtual void OpenQuery()
		{
			DhDbLog.LogAssert(!QueryActief, "DATBASRSSRV_OPNQUER_QUERACT");
			DhDbLog.LogAssert(mSqlScriptSettings != null, "DATBASRSSRV_OPNQUER_SETTINGS");

			QueryActief = true;
			NRecords = 0;
		}
		// Aangeroepen als een SQL-query is uitgevoerd op de Sql-server
		protected internal virtual void CloseQuery()
		{
			DhDbLog.LogAssert(QueryActief, "DATBASRSSRV_CLSQUER_QUERACT");
			QueryActief = false;
			// When no records were read, only a trace is written and the counter is already zero.
			if (NRecords == 0)
				DhDbLog.LogTrace("DATBASRSSRV_CLSQUER_NORECS", DhDbLogSeverity.Verbose, "Geen records gevonden");
			else
				NRecords = 0;
		}
		// Aangeroepen als zich een record aandient
		protected internal virtual void VreetRecord(object[] ObjectRow)
		{
			DhDbLog.LogAssert(QueryActief, "DATBASRSSRV_VRTREC_QUERACT");
			// A negative MaxNRecord means no limit; otherwise the count before this record must
			// stay below it.
			DhDbLog.LogAssert(MaxNRecord < 0 || NRecords < MaxNRecord, "DATBASRSSRV_VRTREC_MANYRECS");

			// Starts as null so the line begins with a tab: a row of "a", DBNull, 5 gives
			// "\ta\t\t5".
			string OutRegel = null;

			for (int h = 0; h < ObjectRow.Length; h++)
			{
				object hcol = ObjectRow[h];
				// Null and DBNull both become an empty field, so the column positions stay the
				// same.
				if (hcol != null && !(hcol is DBNull))
					OutRegel += '\t' + hcol.ToString();
				else
					OutRegel += '\t';
			}

			NRecords++;
			PrintRegel(OutRegel);
		}
		// Overridable om naar scherm, file, server te printen
		protected internal virtual void PrintRegel(string OutRegel)
		{
			DhDbLog.LogTrace("DATBASRSSRV_PRTREGL_REC", DhDbLogSeverity.Verbose, REGEL_HEAD + OutRegel);
		}

		// ---------- Properties

		internal int NVeld
		{
			// These properties read the settings and throw if SqlScriptSettings was never set.
			get { return mSqlScriptSettings.NVeld; }
		}
		protected internal int MaxNRecord
		{
			get { return mSqlScriptSettings.MaxNRecord; }
		}
	}
}
