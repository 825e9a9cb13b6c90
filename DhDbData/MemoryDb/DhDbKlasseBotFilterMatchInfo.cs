/*
 * Holds filter-match state for one class: two AlgObject record sets, two uint index sets, a
 * DhDbFilterMatch, and a flag that starts true.
 */
using DorviNo;
using static DorviNo.DhDbRelaties;


namespace DhDbData.MemoryDb
{
  internal class DhDbKlasseBotFilterMatchInfo
  {
    internal sDhDbR1NElementSet<DhDbAlgObjectRec> BoList;
    internal sDhDbR1NElementSet<DhDbAlgObjectRec> FboList;
    internal sDhDbR1NAbElementSet<uint>           BoListHerbruikbareEnTeEvaluerenIndexen;  
    internal sDhDbR1NAbElementSet<uint>           FboListHerbruikbareEnTeEvaluerenIndexen;
    internal DhDbFilterMatch FilterMatch;

    internal bool IsEersteEvaluatie = true;

  } // internal class DhDbKlasseBotFilterMatchInfo


}
