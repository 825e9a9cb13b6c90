/*
 * Wraps a property-relation info object as a hash-table key whose identity is the triple of
 * building-object id, part-item id and part-object id. The hash is XORed from those three ids
 * once, at construction. Equals compares the same three ids, so keys made from different info
 * objects with equal ids match.
 */
using DhDbData.Info;
using LorsaLin;




namespace DhDbData.Opdrachten.DeelobjectRelatie
{
   #region ================================================================ HASHKEY VOOR DEELOBJECTRELATIES

   internal class DhDbHashKeyDeelobjectRelatie
   {
      internal DhDbInfoDeelobjectRelatie Info;
      private int             hashCode;




      internal DhDbHashKeyDeelobjectRelatie(DhDbInfoDeelobjectRelatie o)
      {
         Info = o;

         int hashBO = Info.Record.BouwobjectId.GetHashCode(); 
         int hashIT = Info.Record.DeelobjectItemId.GetHashCode();
         int hashDO = Info.Record.DeelobjectId.GetHashCode();
         // The hash is cached here, so the three ids must not change while this key sits in a
         // hash-based collection, or lookups will miss it.
         hashCode = hashBO ^ hashIT ^ hashDO;
      }

      public override bool Equals(object obj)
      {
         bool AreTheyEqual = false;
         if (obj is DhDbHashKeyDeelobjectRelatie)
         {
            DhDbDeelobjectRelatie RRec = ((DhDbHashKeyDeelobjectRelatie)obj).Info.Record;
            AreTheyEqual = (RRec.BouwobjectId == Info.Record.BouwobjectId) &&
                           (RRec.DeelobjectItemId == Info.Record.DeelobjectItemId) &&
                           (RRec.DeelobjectId == Info.Record.DeelobjectId); 
         }
         return AreTheyEqual;
      }

      public override int GetHashCode()
      {
         return hashCode;
      }
   }

   #endregion
}
