using System;
using DorviNo;
using DhDbData.Opdrachten.NlsfbIcode;
using DhDbData.Opdrachten.OpbouwItemRelatie;
using DhDbData.Kluis2;

namespace DhDbData
{
  /// <summary>
  /// Deze databaseklasse biedt schrijftoegang tot een NSIC object.
  /// </summary>
  internal class DhDbNlsfbIcode
  {
    /// <summary>
    /// The object id and code together form the identity of an NSIC object, as IdString shows; the
    /// flag VanBereik is not part of it.
    /// </summary>
    internal Guid AlgObjectId;
    internal Int16 NlsfbIcode;
    internal bool VanBereik;
    /// <summary>
    /// The prefix of every identifying string of this type, so log texts can tell NSIC objects from
    /// other types.
    /// </summary>
    private const string TypeTag = "NSIC";

    /// <summary>
    /// Only stores the values; nothing is written to the database here.
    /// </summary>
    internal DhDbNlsfbIcode(Guid AlgObjectId, Int16 NlsfbIcode, bool VanBereik)
    {
      this.AlgObjectId = AlgObjectId;
      this.NlsfbIcode = NlsfbIcode;
      this.VanBereik = VanBereik;
    }

    /// <summary>
    /// Deze static klasse methode voegt alle NSIC objecten toe in de opgegeven database partitie.
    /// </summary>
    /// <param name="DbPartitie">De database partitie van de toe te voegen NSIC objecten.</param>
    internal static void VoegAlleToe(DhDbDBPartitie DbPartitie)
    {
      try
      {
        // All NSIC objects are added by a single command for the whole partition.
        DhDbKluis2Manager.VoerOpdrachtUitVoorDbp(new DhDbOpdrachtVoegAlleToeNlsfbIcode(), DbPartitie);
      }
      catch (Exception x)
      {
        // Any failure is wrapped with its own error code, so callers only see DhDbException. The
        // original exception is kept as the inner exception.
        throw new DhDbException("NLSFBICODE_VOEGALLETOE_ALGEMEEN", DhDbLogSeverity.Error, "Toevoegen allen mislukt,NSIC", x);
      }
    }

    /// <summary>
    /// Statische methode om een identificerende string te verkrijgen voor een NSIC object gegeven de id en de code.
    /// </summary>
    /// <param name="AlgObjectId">Het id van het te beschouwen algemeen object.</param>
    /// <param name="NlsfbIcode">Het nlsfb-i code.</param>
    /// <returns>Een identificerende string.</returns>
    private static string IdString(Guid AlgObjectId, Int16 NlsfbIcode)
    {
      // Example: code 12 gives "NSIC " + the converted guid + "|12". The code is appended as a
      // decimal number.
      return TypeTag + " " + DhDbDataManager.Guid2String(AlgObjectId) + "|" + NlsfbIcode;
    }

    /// <summary>
    /// Methode om een identificerende string te verkrijgen voor het NSIC object gegeven de id.
    /// </summary>
    /// <returns>Een identificerende string.</returns>
    private string IdString()
    {
      return IdString(AlgObjectId, NlsfbIcode);
    }
  } //DhDbNlsfbIcode


}
