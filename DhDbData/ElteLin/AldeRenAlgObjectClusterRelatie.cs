/*
 * Declares a relation record that links a cluster id to an object id, with static add, delete,
 * existence and list-read operations, each paired with an overload taking a byte niveau. Every
 * constructor and operation is marked Obsolete and only calls DhDbLog.LogAssert with false and its
 * own code, returning false or null where a result is needed. The private IdString helpers build
 * an identifier for messages from both ids.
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
  public class AldeRenAlgObjectClusterRelatie
    {
    public Guid AlgObjectClusterId;
    public Guid AlgObjectId;

    private const string TypeTag = "AOCR";

    /// <summary>
    /// Each constructor body only passes false and a distinct code to DhDbLog.LogAssert.
    /// AlgObjectClusterId and AlgObjectId therefore stay Guid.Empty after construction.
    /// </summary>
    [Obsolete("Deze class is niet in gebruik")]
    public AldeRenAlgObjectClusterRelatie() { DhDbLog.LogAssert(false, "ALGOBJCLUSREL_ALLFUNC_001"); }
    [Obsolete("Deze class is niet in gebruik")]
    public AldeRenAlgObjectClusterRelatie(Guid algObjectClusterId, Guid algObjectId) { DhDbLog.LogAssert(false, "ALGOBJCLUSREL_ALLFUNC_002"); }
    [Obsolete("Deze class is niet in gebruik")]
    internal AldeRenAlgObjectClusterRelatie(MemoryDb.AldeRenAlgObjectClusterRelatieRec AocrRec) { DhDbLog.LogAssert(false, "ALGOBJCLUSREL_ALLFUNC_003"); }

    
    [Obsolete("Deze class is niet in gebruik")]
    public static void VoegToe(AldeRenAlgObjectClusterRelatie o) { DhDbLog.LogAssert(false, "ALGOBJCLUSREL_ALLFUNC_004"); }
    [Obsolete("Deze class is niet in gebruik")]
    public static void VoegToe(AldeRenAlgObjectClusterRelatie o, byte niveau) { DhDbLog.LogAssert(false, "ALGOBJCLUSREL_ALLFUNC_005"); }
    /// <summary>
    /// Takes a whole partition but, like the other members, only makes the assert call.
    /// </summary>
    [Obsolete("Deze class is niet in gebruik")]
    internal static void VoegAlleToe(DhDbDBPartitie Database) { DhDbLog.LogAssert(false, "ALGOBJCLUSREL_ALLFUNC_006"); }

    /// <summary>
    /// A relation is addressed by the pair of ids, not by an id of its own. The niveau overload
    /// below has the same assert-only body.
    /// </summary>
    [Obsolete("Deze class is niet in gebruik")]
    public static void Verwijder(Guid algObjectClusterId, Guid algObjectId) { DhDbLog.LogAssert(false, "ALGOBJCLUSREL_ALLFUNC_007"); }
    [Obsolete("Deze class is niet in gebruik")]
    public static void Verwijder(Guid algObjectClusterId, Guid algObjectId, byte niveau) { DhDbLog.LogAssert(false, "ALGOBJCLUSREL_ALLFUNC_008"); }

    /// <summary>
    /// Returns false for any pair of ids without any lookup.
    /// </summary>
    [Obsolete("Deze class is niet in gebruik")]
    public static bool Bestaat(Guid algObjectClusterId, Guid algObjectId) { DhDbLog.LogAssert(false, "ALGOBJCLUSREL_ALLFUNC_009"); return false; }
    [Obsolete("Deze class is niet in gebruik")]
    public static bool Bestaat(Guid algObjectClusterId, Guid algObjectId, byte niveau) { DhDbLog.LogAssert(false, "ALGOBJCLUSREL_ALLFUNC_010"); return false; }
    [Obsolete("Deze class is niet in gebruik")]
    private static bool BestaatIntern(Guid algObjectClusterId, Guid algObjectId, byte niveau, bool InFysiekeDb) { DhDbLog.LogAssert(false, "ALGOBJCLUSREL_ALLFUNC_011"); return false; }
    /// <summary>
    /// The forceer overloads return a DhDbLocatieInfo reference and always give null here.
    /// </summary>
    [Obsolete("Deze class is niet in gebruik")]
    public static DhDbLocatieInfo Bestaat(Guid algObjectClusterId, Guid algObjectId, bool forceer) { DhDbLog.LogAssert(false, "ALGOBJCLUSREL_ALLFUNC_012"); return null; }
    [Obsolete("Deze class is niet in gebruik")]
    public static DhDbLocatieInfo Bestaat(Guid algObjectClusterId, Guid algObjectId, bool forceer, byte niveau) { DhDbLog.LogAssert(false, "ALGOBJCLUSREL_ALLFUNC_013"); return null; }
    [Obsolete("Deze class is niet in gebruik")]
    private static DhDbLocatieInfo BestaatIntern(Guid algObjectClusterId, Guid algObjectId, bool forceer, byte niveau, bool InFysiekeDb) { DhDbLog.LogAssert(false, "ALGOBJCLUSREL_ALLFUNC_014"); return null; }

    /// <summary>
    /// Returns null rather than an empty list, so callers must check for null before iterating.
    /// </summary>
    [Obsolete("Deze class is niet in gebruik")]
    public static List<DhDbInfoAlgObjectClusterRelatie> LeesLijst(Guid algObjectClusterId, Guid algObjectId) { DhDbLog.LogAssert(false, "ALGOBJCLUSREL_ALLFUNC_015"); return null; }
    [Obsolete("Deze class is niet in gebruik")]
    public static List<DhDbInfoAlgObjectClusterRelatie> LeesLijst(Guid algObjectClusterId, Guid algObjectId, byte niveau) { DhDbLog.LogAssert(false, "ALGOBJCLUSREL_ALLFUNC_016"); return null; }

    /// <summary>
    /// Joins both Guid2String texts with a pipe after the "AOCR " prefix, so cluster c and object o
    /// give "AOCR c|o". Swapping the two ids gives a different identifier.
    /// </summary>
    private static string IdString(Guid AlgObjectClusterId, Guid AlgObjectId)
      {
      return "AOCR " + DhDbDataManager.Guid2String(AlgObjectClusterId) + "|" + DhDbDataManager.Guid2String(AlgObjectId);
      }
    /// <summary>
    /// The instance form reads the two public id fields.
    /// </summary>
    private string IdString() { return IdString(AlgObjectClusterId, AlgObjectId); }
    }
}
