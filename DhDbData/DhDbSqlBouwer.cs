using System;
using System.Collections.Generic;
using System.Text;
using System.Data;
using System.Data.Common;
using System.Data.SqlServerCe;
using ValleZa;
using DorviNo;

namespace DhDbData
{
  /// <summary>
  /// Hulpklasse voor opbouwen DML voor update, insert;
  /// Deze klasse is statisch
  /// </summary>
  public static class DhDbSqlBouwer
  {
    /// <summary>
    /// Shared by all callers; it picks the Compact and Access branches in ParameterToevoegen, and
    /// while it stays Onbepaald neither branch applies.
    /// </summary>
    public static DhDbKluis2Manager.eDhDbDatabaseSoort DbSoort = DhDbKluis2Manager.eDhDbDatabaseSoort.Onbepaald;

    /// <summary>
    /// som met komma het opgegeven lijst van velden
    /// telkens met eerst een komma, velden, parameters dubbele punt velden, velden met notnull
    /// of velden gescheiden met " AND " ten behoeve van update
    /// </summary>
    public static string MaakVeldenOpsomming(List<DhDbVeld> Velden, VeldenOpsomming VeldenOpsomming)
    {
      var deel = new StringBuilder();

      // An empty list yields an empty string; the separator is added only between items, never
      // after the last one.
      for (int i = 0; i < Velden.Count; i++)
      {
        switch (VeldenOpsomming)
        {
          case DhDbData.VeldenOpsomming.KommaGescheiden:
            deel.Append(Velden[i].Naam);
            if (i != Velden.Count - 1) { deel.Append(", "); }
            break;

          case DhDbData.VeldenOpsomming.KommaGescheidenParameter:
            deel.Append("@" + Velden[i].Naam);
            if (i != Velden.Count - 1) { deel.Append(", "); }
            break;
          // Produces "A=@A, B=@B", the form for an update SET list.
          case DhDbData.VeldenOpsomming.KommaGescheidenWaardeIsParameter:
            deel.Append(Velden[i].Naam + "=@" + Velden[i].Naam);
            if (i != Velden.Count - 1) { deel.Append(", "); }
            break;

          // Produces "A=@A AND B=@B" for a WHERE clause; parameter names match those from
          // ParameterToevoegen without a number.
          case DhDbData.VeldenOpsomming.AndGescheidenWaardeIsParameter:
            deel.Append(Velden[i].Naam + "=@" + Velden[i].Naam);
            if (i != Velden.Count - 1) { deel.Append(" AND "); }
            break;
          case DhDbData.VeldenOpsomming.OrGescheidenIsNietNull:
            deel.Append(Velden[i].Naam + " IS NOT NULL");
            if (i != Velden.Count - 1) { deel.Append(" OR "); }
            break;
        }
      }
      return deel.ToString();
    }
    /// <summary>
    /// som met komma de parameters van het opgegeven lijst van velden op,
    /// elke parameternaam voorzien van een oplopend nummer vanaf StartParamNr
    /// </summary>
    public static string MaakParameterOpsommingMetNummers(List<DhDbVeld> Velden, int StartParamNr)
    {
      StringBuilder Deel = new StringBuilder();
      // With fields A, B and StartParamNr 3 this gives "@A_3, @B_4".
      int xccttr = StartParamNr;
      for (int i = 0; i < Velden.Count; i++)
      {
        Deel.Append("@" + Velden[i].Naam + "_" + xccttr.ToString());
        xccttr++;
        if (i != Velden.Count - 1) { Deel.Append(", "); }
      }

      return Deel.ToString();
    }


    /// <summary>
    /// parameter value zetten en paramindex ophogen
    /// </summary>
    public static void ParameterZettenGuid(DbCommand Command, ref int ParameterIndex, Guid Waarde, bool MagNull, string Tag)
    {
      object ParamWaarde;
      // Guid.Empty stands for no value: it is stored as NULL when MagNull is true and raises a
      // fatal exception otherwise, with Tag naming the field.
      if (Waarde == Guid.Empty)
      {
        if (MagNull)
        {
          ParamWaarde = DBNull.Value;
        }
        else
        {
          throw new DorviNo.DhDbException("SQLBOUW_PARZETGD_GDEMPTY", DhDbLogSeverity.Fatal, "Guid mag niet empty-guid zijn: " + Tag, null);
        }
      }
      else
      {
        ParamWaarde = Waarde;
      }

      // Parameters are filled by position, so the call order must match the order they were added;
      // ParameterIndex is advanced for the next call.
      Command.Parameters[ParameterIndex].Value = ParamWaarde;
      ParameterIndex = ParameterIndex + 1;
    }
    /// <summary>
    /// parameter value zetten en paramindex ophogen
    /// </summary>
    public static void ParameterZetten(DbCommand Command, ref int ParameterIndex, object Waarde)
    {
      object ParamWaarde;
      if (Waarde == null)
      {
        ParamWaarde = DBNull.Value;
      }
      else
      {
        ParamWaarde = Waarde;
      }

      Command.Parameters[ParameterIndex].Value = ParamWaarde;
      ParameterIndex = ParameterIndex + 1;
    }

    /// <summary>
    /// Voeg een (reeds gecreeerd) DbParameter toe aan het Command-object.
    /// De waarde van het DbParameter-object wordt ingesteld volgens opgegeven
    /// - Veld.DataType
    /// - Waarde
    /// 
    /// </summary>
    public static void ParameterToevoegen(DbCommand Command, DhDbVeld Veld, object Waarde)
    {
      ParameterToevoegen(Command, Veld, true, Waarde, false);
    }
    public static void ParameterToevoegenMetNr(DbCommand Command, DhDbVeld Veld, object Waarde)
    {
      ParameterToevoegen(Command, Veld, true, Waarde, true);
    }



    /// <summary>
    /// Voeg een (reeds gecreeerd) DbParameter toe aan het Command-object.
    /// De waarde van het DbParameter-object wordt ingesteld volgens opgegeven
    /// - Veld.DataType
    /// 
    /// </summary>
    public static void ParameterToevoegen(DbCommand Command, DhDbVeld Veld)
    {
      // Creates the parameter without setting a value, to be filled later with ParameterZetten.
      ParameterToevoegen(Command, Veld, false, null, false);
    }


    public static void ParameterToevoegen(DbCommand Command, string VeldNaam, DbType VeldType, object Waarde)
    {
      var Veld = new DhDbVeld(VeldNaam, VeldType);
      ParameterToevoegen(Command, Veld, true, Waarde, false);
    }
    #region ParameterToevoegen onderliggend
    /// <param name="ParameterMetNummer">
    /// Het reguliere gebruik is dat de parameternaam gelijk is aan de veldnaam.
    /// Omdat bij bepaalde sql-statements er overlap in parameternamen ontstaat, is er de mogelijkheid om daar een uniek IDx instelbaar te maken middels ParameterMetNummer
    /// </param>
    private static void ParameterToevoegen(DbCommand Command, DhDbVeld Veld, bool MetWaarde, object Waarde, bool ParameterMetNummer)
    {
      DhDbLog.LogAssert(Command != null, "SQLBOUW_PARTOVO_NOCOM");
      DhDbLog.LogAssert(Veld != null, "SQLBOUW_PARTOVO_NOVLD");
      DbParameter ParamNieuw;
      // -------------------------
      // Een SQLce-parameter betreft DbParameter, lees: een base-class.
      // De properties die er toe doen zitten in SqlParameter.
      // Vandaar dit onderscheid
      // -------------------------
      if ((Veld.HeeftSsceDataType) && (DbSoort == DhDbKluis2Manager.eDhDbDatabaseSoort.SqlServerCE))
      {
        var Cmd = Command as SqlCeCommand;
        // If the command is not a SqlCeCommand this assert fires and Cmd is null, so the next line
        // throws.
        DhDbLog.LogAssert(Cmd != null, "SQLBOUW_PARTOVO_NOTSSCEC");

        SqlCeParameter ParamSsce = Cmd.CreateParameter();
        ParamSsce.SqlDbType = Veld.SsceDataType;
        ParamNieuw = ParamSsce;
      }
      else
      {
        ParamNieuw = Command.CreateParameter();
      }
      
      if (ParameterMetNummer)
      {
        // The suffix is the parameter count before this one is added, so numbering matches
        // MaakParameterOpsommingMetNummers only when StartParamNr equals Command.Parameters.Count
        // and parameters are added in the same order as the listed fields.
        int xccttr = Command.Parameters.Count;
        ParamNieuw.ParameterName = "@" + Veld.Naam + "_" + xccttr.ToString();
      }
      else
      {
        ParamNieuw.ParameterName = "@" + Veld.Naam;
      }

      // Aan de parameter de (mdb) database type opgeven
      // -------------------------
      if (DbSoort == DhDbKluis2Manager.eDhDbDatabaseSoort.Access && Veld.DataType == DbType.String)
      {
        ParamNieuw.DbType = DbType.StringFixedLength;
      }
      else
      {
        ParamNieuw.DbType = Veld.DataType;
      }

      if (MetWaarde)
      {
        object ParamWaarde;
        // A null value becomes DBNull.Value so the provider sends SQL NULL; without MetWaarde the
        // Value is left untouched.
        if (Waarde == null)
        {
          ParamWaarde = DBNull.Value;
        }
        else
        {
          ParamWaarde = Waarde;
        }

        ParamNieuw.Value = ParamWaarde;
      }

      Command.Parameters.Add(ParamNieuw);
    }

    #endregion

  }
}
