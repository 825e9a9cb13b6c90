using System;
using System.Collections.Generic;
using DorviNo;
using ValleZa;
using ElteLin.Info;
using ElteLin.Kluis2;
using System.Runtime.InteropServices;

namespace ElteLin
{
  /// <summary>
  /// Retired cluster type: every constructor and operation only logs a failed assertion under its
  /// own code and returns a default (false or null); nothing is stored or read.
  /// </summary>
  public class AldeRenAlgObjectCluster
    {
    public Guid Id;
    public string Naam;
    public AldeRenAlgObjectClusterType AlgObjectClusterType;

    private const string TypeTag = "AOC";

    /// <summary>
    /// Marked Obsolete so any remaining caller gets a compiler warning; the body logs
    /// ALGOBJCLUS_ALLFUNC_001 instead of setting fields, so Id, Naam and the type keep their
    /// defaults.
    /// </summary>
    [Obsolete("Deze class is niet in gebruik")]
    public AldeRenAlgObjectCluster() { AldeRenLog.LogAssert(false, "ALGOBJCLUS_ALLFUNC_001"); }
    [Obsolete("Deze class is niet in gebruik")]
    public AldeRenAlgObjectCluster(Guid id, string naam, AldeRenAlgObjectClusterType algobjectclustertype) { AldeRenLog.LogAssert(false, "ALGOBJCLUS_ALLFUNC_002"); }
    [Obsolete("Deze class is niet in gebruik")]
    internal AldeRenAlgObjectCluster(MemoryDb.AldeRenAlgObjectClusterRec AocRec) { AldeRenLog.LogAssert(false, "ALGOBJCLUS_ALLFUNC_003"); }

    [Obsolete("Deze class is niet in gebruik")]
    public static void VoegToe(AldeRenAlgObjectCluster o) { AldeRenLog.LogAssert(false, "ALGOBJCLUS_ALLFUNC_004"); }
    [Obsolete("Deze class is niet in gebruik")]
    public static void VoegToe(AldeRenAlgObjectCluster o, byte niveau) { AldeRenLog.LogAssert(false, "ALGOBJCLUS_ALLFUNC_005"); }
    [Obsolete("Deze class is niet in gebruik")]
    internal static void VoegAlleToe(AldeRenDBPartitie Database) { AldeRenLog.LogAssert(false, "ALGOBJCLUS_ALLFUNC_006"); }

    [Obsolete("Deze class is niet in gebruik")]
    public static void Wijzig(AldeRenAlgObjectCluster o) { AldeRenLog.LogAssert(false, "ALGOBJCLUS_ALLFUNC_007"); }
    [Obsolete("Deze class is niet in gebruik")]
    public static void Wijzig(AldeRenAlgObjectCluster o, byte niveau) { AldeRenLog.LogAssert(false, "ALGOBJCLUS_ALLFUNC_008"); }
    [Obsolete("Deze class is niet in gebruik")]
    private static void WijzigGeneriek(AldeRenAlgObjectCluster o, byte niveau) { AldeRenLog.LogAssert(false, "ALGOBJCLUS_ALLFUNC_009"); }
    
    [Obsolete("Deze class is niet in gebruik")]
    public static void Verwijder(Guid id) { AldeRenLog.LogAssert(false, "ALGOBJCLUS_ALLFUNC_010"); }
    [Obsolete("Deze class is niet in gebruik")]
    public static void Verwijder(Guid id, byte niveau) { AldeRenLog.LogAssert(false, "ALGOBJCLUS_ALLFUNC_011"); }
    
    [Obsolete("Deze class is niet in gebruik")]
    public static bool Bestaat(Guid id) { AldeRenLog.LogAssert(false, "ALGOBJCLUS_ALLFUNC_012"); return false; }
    [Obsolete("Deze class is niet in gebruik")]
    public static bool Bestaat(Guid id, byte niveau) { AldeRenLog.LogAssert(false, "ALGOBJCLUS_ALLFUNC_013"); return false; }
    [Obsolete("Deze class is niet in gebruik")]
    private static bool BestaatIntern(Guid id, byte niveau, bool InFysiekeDb) { AldeRenLog.LogAssert(false, "ALGOBJCLUS_ALLFUNC_014"); return false; }
    [Obsolete("Deze class is niet in gebruik")]
    public static AldeRenLocatieInfo Bestaat(Guid id, bool forceer) { AldeRenLog.LogAssert(false, "ALGOBJCLUS_ALLFUNC_015"); return null; }
    [Obsolete("Deze class is niet in gebruik")]
    public static AldeRenLocatieInfo Bestaat(Guid id, bool forceer, byte niveau) { AldeRenLog.LogAssert(false, "ALGOBJCLUS_ALLFUNC_016"); return null; }
    [Obsolete("Deze class is niet in gebruik")]
    private static AldeRenLocatieInfo BestaatIntern(Guid id, bool forceer, byte niveau, bool InFysiekeDb) { AldeRenLog.LogAssert(false, "ALGOBJCLUS_ALLFUNC_017"); return null; }
    
    [Obsolete("Deze class is niet in gebruik")]
    public static AldeRenInfoAlgObjectCluster Lees(Guid id, bool forceer) { AldeRenLog.LogAssert(false, "ALGOBJCLUS_ALLFUNC_018"); return null; }
    [Obsolete("Deze class is niet in gebruik")]
    public static AldeRenInfoAlgObjectCluster Lees(Guid id, bool forceer, byte niveau) { AldeRenLog.LogAssert(false, "ALGOBJCLUS_ALLFUNC_019"); return null; }
    [Obsolete("Deze class is niet in gebruik")]
    public static List<AldeRenInfoAlgObjectCluster> LeesLijst(AldeRenAlgObjectClusterType algObjClusType) { AldeRenLog.LogAssert(false, "ALGOBJCLUS_ALLFUNC_020"); return null; }
    [Obsolete("Deze class is niet in gebruik")]
    public static List<AldeRenInfoAlgObjectCluster> LeesLijst(AldeRenAlgObjectClusterType algObjClusType, byte niveau) { AldeRenLog.LogAssert(false, "ALGOBJCLUS_ALLFUNC_021"); return null; }

    private static string IdString(Guid Id) { return IdString(Id, null); }
    /// <summary>
    /// A null name leaves the brackets out entirely; an empty name still gives "[]". Example: name
    /// "X" gives "AOC [X]" followed by the Guid text.
    /// </summary>
    private static string IdString(Guid Id, string Naam)
      {
      string n = (Naam == null) ? string.Empty : ("[" + Naam + "]");
      return "AOC " + n + ElteLinManager.Guid2String(Id);
      }
    private string IdString() { return IdString(Id, Naam); }
    }
}
