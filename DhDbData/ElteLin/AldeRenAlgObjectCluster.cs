/*
 * Declares a cluster record with an id, a name and a cluster type, plus static add, change,
 * delete, existence and read operations, each paired with an overload that also takes a byte
 * niveau. Every constructor and every operation carries the Obsolete attribute and only calls
 * DhDbLog.LogAssert with false and a code of its own, then returns false or null where a value is
 * due. Only the private IdString helpers do real work: they format an identifier from the id and
 * name for messages.
 */
using System;
using System.Collections.Generic;
using DorviNo;
using ValleZa;
using DhDbData.Info;
using DhDbData.Kluis2;
using System.Runtime.InteropServices;

namespace DhDbData
{
  public class AldeRenAlgObjectCluster
    {
    public Guid Id;
    public string Naam;
    public DhDbAlgObjectClusterType AlgObjectClusterType;

    private const string TypeTag = "AOC";

    /// <summary>
    /// The Obsolete attribute makes the compiler warn at each call site. The body only passes false
    /// and its own code to DhDbLog.LogAssert, so none of the three fields is assigned by any
    /// constructor.
    /// </summary>
    [Obsolete("Deze class is niet in gebruik")]
    public AldeRenAlgObjectCluster() { DhDbLog.LogAssert(false, "ALGOBJCLUS_ALLFUNC_001"); }
    [Obsolete("Deze class is niet in gebruik")]
    public AldeRenAlgObjectCluster(Guid id, string naam, DhDbAlgObjectClusterType algobjectclustertype) { DhDbLog.LogAssert(false, "ALGOBJCLUS_ALLFUNC_002"); }
    [Obsolete("Deze class is niet in gebruik")]
    internal AldeRenAlgObjectCluster(MemoryDb.AldeRenAlgObjectClusterRec AocRec) { DhDbLog.LogAssert(false, "ALGOBJCLUS_ALLFUNC_003"); }

    /// <summary>
    /// Each overload pair differs only by the trailing byte niveau. Both halves, like the private
    /// WijzigGeneriek and BestaatIntern variants, share the same assert-only body and differ only
    /// in the code they pass.
    /// </summary>
    [Obsolete("Deze class is niet in gebruik")]
    public static void VoegToe(AldeRenAlgObjectCluster o) { DhDbLog.LogAssert(false, "ALGOBJCLUS_ALLFUNC_004"); }
    [Obsolete("Deze class is niet in gebruik")]
    public static void VoegToe(AldeRenAlgObjectCluster o, byte niveau) { DhDbLog.LogAssert(false, "ALGOBJCLUS_ALLFUNC_005"); }
    [Obsolete("Deze class is niet in gebruik")]
    internal static void VoegAlleToe(DhDbDBPartitie Database) { DhDbLog.LogAssert(false, "ALGOBJCLUS_ALLFUNC_006"); }

    [Obsolete("Deze class is niet in gebruik")]
    public static void Wijzig(AldeRenAlgObjectCluster o) { DhDbLog.LogAssert(false, "ALGOBJCLUS_ALLFUNC_007"); }
    [Obsolete("Deze class is niet in gebruik")]
    public static void Wijzig(AldeRenAlgObjectCluster o, byte niveau) { DhDbLog.LogAssert(false, "ALGOBJCLUS_ALLFUNC_008"); }
    [Obsolete("Deze class is niet in gebruik")]
    private static void WijzigGeneriek(AldeRenAlgObjectCluster o, byte niveau) { DhDbLog.LogAssert(false, "ALGOBJCLUS_ALLFUNC_009"); }
    
    [Obsolete("Deze class is niet in gebruik")]
    public static void Verwijder(Guid id) { DhDbLog.LogAssert(false, "ALGOBJCLUS_ALLFUNC_010"); }
    [Obsolete("Deze class is niet in gebruik")]
    public static void Verwijder(Guid id, byte niveau) { DhDbLog.LogAssert(false, "ALGOBJCLUS_ALLFUNC_011"); }
    
    /// <summary>
    /// Returns false without any lookup, whatever id or niveau is passed.
    /// </summary>
    [Obsolete("Deze class is niet in gebruik")]
    public static bool Bestaat(Guid id) { DhDbLog.LogAssert(false, "ALGOBJCLUS_ALLFUNC_012"); return false; }
    [Obsolete("Deze class is niet in gebruik")]
    public static bool Bestaat(Guid id, byte niveau) { DhDbLog.LogAssert(false, "ALGOBJCLUS_ALLFUNC_013"); return false; }
    [Obsolete("Deze class is niet in gebruik")]
    private static bool BestaatIntern(Guid id, byte niveau, bool InFysiekeDb) { DhDbLog.LogAssert(false, "ALGOBJCLUS_ALLFUNC_014"); return false; }
    /// <summary>
    /// The overloads taking bool forceer return a DhDbLocatieInfo reference and here always give
    /// null, so callers must expect null rather than a location.
    /// </summary>
    [Obsolete("Deze class is niet in gebruik")]
    public static DhDbLocatieInfo Bestaat(Guid id, bool forceer) { DhDbLog.LogAssert(false, "ALGOBJCLUS_ALLFUNC_015"); return null; }
    [Obsolete("Deze class is niet in gebruik")]
    public static DhDbLocatieInfo Bestaat(Guid id, bool forceer, byte niveau) { DhDbLog.LogAssert(false, "ALGOBJCLUS_ALLFUNC_016"); return null; }
    [Obsolete("Deze class is niet in gebruik")]
    private static DhDbLocatieInfo BestaatIntern(Guid id, bool forceer, byte niveau, bool InFysiekeDb) { DhDbLog.LogAssert(false, "ALGOBJCLUS_ALLFUNC_017"); return null; }
    
    /// <summary>
    /// Lees also returns null for any id, so a caller that dereferences the result directly throws
    /// NullReferenceException.
    /// </summary>
    [Obsolete("Deze class is niet in gebruik")]
    public static DhDbInfoAlgObjectCluster Lees(Guid id, bool forceer) { DhDbLog.LogAssert(false, "ALGOBJCLUS_ALLFUNC_018"); return null; }
    [Obsolete("Deze class is niet in gebruik")]
    public static DhDbInfoAlgObjectCluster Lees(Guid id, bool forceer, byte niveau) { DhDbLog.LogAssert(false, "ALGOBJCLUS_ALLFUNC_019"); return null; }
    /// <summary>
    /// Returns null, not an empty list, so looping over the result without a null check throws.
    /// </summary>
    [Obsolete("Deze class is niet in gebruik")]
    public static List<DhDbInfoAlgObjectCluster> LeesLijst(DhDbAlgObjectClusterType algObjClusType) { DhDbLog.LogAssert(false, "ALGOBJCLUS_ALLFUNC_020"); return null; }
    [Obsolete("Deze class is niet in gebruik")]
    public static List<DhDbInfoAlgObjectCluster> LeesLijst(DhDbAlgObjectClusterType algObjClusType, byte niveau) { DhDbLog.LogAssert(false, "ALGOBJCLUS_ALLFUNC_021"); return null; }

    /// <summary>
    /// Forwards with a null name, which leaves out the bracketed part.
    /// </summary>
    private static string IdString(Guid Id) { return IdString(Id, null); }
    private static string IdString(Guid Id, string Naam)
      {
      // Example: Naam "Noord" gives "AOC [Noord]" followed directly by the Guid2String text, with
      // no space after the bracket. A null Naam gives "AOC " followed by that text, and an empty
      // Naam still gives "[]".
      string n = (Naam == null) ? string.Empty : ("[" + Naam + "]");
      return "AOC " + n + DhDbDataManager.Guid2String(Id);
      }
    /// <summary>
    /// The instance form uses the object's own Id and Naam fields.
    /// </summary>
    private string IdString() { return IdString(Id, Naam); }
    }
}
