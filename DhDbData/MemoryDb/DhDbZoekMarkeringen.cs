using DhDbData;
using DhDbData.MemoryDb;

namespace DorviNo
{
  /// <summary>
  /// Markeringen die buiten het zoeken op AlgObjecten worden gezet (o.a. bij het vullen van de NL-SfB-administratie).
  /// </summary>
  internal static class DhDbMarkering
  {
    internal const uint Hoofdmarkering = 0x01;
    internal const uint Alternatieve_markering_1 = 0x02;
  }

  /// <summary>
  /// Indexen in de AlgObjectTypeSet voor de rapportages per soort.
  /// </summary>
  internal enum DhDbAlgObjectTypeEnum
  {
    L3DZ1 = DhDbAlgObjectType.Bouwobject,
    L3DO_ID1 = DhDbAlgObjectType.Deelobject,
    Eigenschap = DhDbAlgObjectType.Deelobject
  }

  /// <summary>
  /// Populariteit met vaste betekenis.
  /// </summary>
  internal enum DhDbPopulariteit : byte
  {
    ArchiefArchief = DhDbAlgObjectRec.POPULARITEIT_VAN_BETALEND_BEDRIJF_BO_MAX
  }
}

namespace DhDbData.MemoryDb
{
  /// <summary>
  /// Markeringen op AlgObjecten tijdens het zoeken.
  /// </summary>
  internal enum DhDbAlgObjMark : uint
  {
    MemDbZoek_Processed = DhDbAlgObjectRec.MZ_BDO_IN_NLSFB_CRITERIUM_GEBRUIKT,
    MemDbZoek_Dirty = DhDbAlgObjectRec.MZ_GKDO_IN_NLSFB_CRITERIUM_GEBRUIKT,
    MemDbZoek_ColFilter = DhDbAlgObjectRec.MZ_BEDRIJF_BO_DOET_MEE
  }

  /// <summary>
  /// Lijstmarkeringen van een ZkEbo, zoals de consistentietest van de zoekgraaf ze leest.
  /// </summary>
  internal static class DhDbEboMark
  {
    internal const ushort BronnenlijstMarkering = DhDbZkEboRec.M_IS_BRON;
    internal const ushort OpbouwBaselijstMarkering = DhDbZkEboRec.M_BASIS_EBO_VAN_OPBOUWZOEKEN;
    internal const ushort FabrikantlijstMarkering = DhDbZkEboRec.M_IS_VAN_FABRIKANT;
    internal const ushort ToegevoegdMarkering = DhDbZkEboRec.M_TEST;
  }

  internal static class DhDbBoMark
  {
    internal const byte NorootlijstMarkering = DhDbZkBoRec.M_TEST;
  }

  internal class DhDbMemDbpZoekSessieEbo
  {
    internal enum DhDbMemDbpZoekSessieEboMark : ushort
    {
      MemDbZoekSet_Review = DhDbZkEboRec.M_IN_DEELRESULTAATSET,
      MemDbZoekBron = DhDbZkEboRec.M_HOORT_BIJ_BOVENEBO,
      MemDbZoekBron_Gepasst = DhDbZkEboRec.M_IS_OERBRON,
      MemDbZoekBron_Primair = DhDbZkEboRec.M_BASIS_EBO_VAN_OPBOUWZOEKEN
    }
  }

  internal partial class DhDbMemDbpZoekSessieBot
  {
    internal enum DhDbMemDbpZoekSessieBotMark : byte
    {
      MemDbZoekSet_ColFilter = M_BOT_DOET_MEE,
      MemDbZoekSet_ReviewVoorBedrijf = M_PROD_BOT_HEEFT_MARKED_EBOS
    }
  }

  /// <summary>
  /// Bits van EigVlaggen (zie DhDbEigenschap.VLAGBIT_*).
  /// </summary>
  internal static class DhDbEigVlag
  {
    internal const byte IsZoekbaar = DhDbEigenschap.VLAGBIT_ZOEKBAAR;
    internal const byte IsVerplichtOmTeTonen = DhDbEigenschap.VLAGBIT_VERPLICHTEINVOER;
  }

  /// <summary>
  /// Bits van ItemVlaggen (zie DhDbItem.HaalVlaggenUitDbVelden): 1 speciaal, 2 zoekbaarheid en 4 verplicht-invoer overrulebaar.
  /// Eigenschappen van speciale items blijven altijd in het geheugen.
  /// </summary>
  internal static class DhDbItemVlag
  {
    internal const byte SpecialeItem = 0x01;
    internal const byte IsZoekbaarInDelenDoorBgg = SpecialeItem;
    internal const byte IsZoekbaarZonderReferentie = 0x02;
    internal const byte IsZoekbaar = IsZoekbaarZonderReferentie;
    internal const byte IsVerplichtInvoerbaarZonderReferentie = 0x04;
  }

  /// <summary>
  /// Bits van OirVlaggen in de volgorde van de vlagkolommen (zie DhDbOpbouwItemRelatie.VLAGBIT_*).
  /// </summary>
  internal enum eDhDbOirVlag : byte
  {
    NogNietBewaard = DhDbOpbouwItemRelatie.VLAGBIT_VERPLICHTBIJSAMENSTELLEN,
    NietGebruiktWorden = DhDbOpbouwItemRelatie.VLAGBIT_VASTGELEGD,
    NietGewijzigdWorden = DhDbOpbouwItemRelatie.VLAGBIT_MEERMAG,
    NietVerwijderdWorden = DhDbOpbouwItemRelatie.VLAGBIT_VERBORGEN
  }

  internal partial class DhDbKladblokVoorSorterenDoirsBinnenBo
  {
    internal const byte MARK_DOR_IS_NORMAAL = 1;
    internal const byte MARK_DOR_IS_BASISDOTREFERENTIE = 2;
    internal const byte MARK_DOR_IS_GKDOTREFERENTIE = 3;
    internal const byte MARK_DOR_IS_KOPDOTREFERENTIE = 4;
  }
}
