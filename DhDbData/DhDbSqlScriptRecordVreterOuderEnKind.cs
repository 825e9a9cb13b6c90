using DorviNo;

namespace DhDbData
{
	/// <summary>
	/// Van de lees-SQL-query moet in de eerste twee va te records dezelfde sleutel staan bovenaan.
	/// Deze methods moeten de output zelf behandelen, b.v. op het Scherm printen.
	/// </summary>
	public class DhDbSqlScriptRecordVreterOuderEnKind : DhDbSqlScriptRecordVreter
	{
		private string OutRegel;
		private string CurOuderStr;

		// ---------- Overridables:

		public DhDbSqlScriptRecordVreterOuderEnKind()
		{
			REGEL_HEAD = "Recordset=";
		}
		// Aangeroepen als een SQL-query is uitgevoerd op de Sql-server
		protected internal override void CloseQuery()
		{
			// The base resets NRecords before the last group is printed, so the "no records" trace
			// depends only on the count.
			base.CloseQuery();
			if (OutRegel != null)
			{
				// The last group is only printed here, because no later parent key arrives to
				// flush it.
				PrintRegel(OutRegel);
				OutRegel = null;
			}
		}
		// Aangeroepen als zich een record aandient
		protected internal override void VreetRecord(object[] ObjectRow)
		{
			DhDbLog.LogAssert(QueryActief, "DATBASRSSRVOK_VRTREC_QUERACT");
			DhDbLog.LogAssert(MaxNRecord < 0 || NRecords < MaxNRecord, "DATBASRSSRVOK_VRTREC_MANYRECS");

			//	/*< regelnummer < */					--> OPGESLAGEN IN DhDbSqlScriptSettings
			//	select ouder	BedrijfId										var 1
			//			,kind	BedrijfId										var 2
			string OuderStr = ObjectRow[0].ToString();
			string KindStr = ObjectRow[1].ToString();
			// Grouping only works when rows with the same parent come one after another; the rows
			// must be sorted on the first column.
			if (OuderStr == CurOuderStr)
				OutRegel += '\t' + KindStr;
			else
			{
				if (OutRegel != null)
				{
					PrintRegel(OutRegel);
					OutRegel = null;
				}
				CurOuderStr = OuderStr;
				// Example: rows (1,a),(1,b),(2,c) give "\t1\ta\tb" and then "\t2\tc".
				OutRegel = '\t' + OuderStr + '\t' + KindStr;
			}

			NRecords++;
		}
	}
}
