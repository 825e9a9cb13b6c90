/*
 * Lets an opbouw-item-relatie info act as a hash key: two keys match when their Records share both
 * BovenObjectId and OpbouwItemId, whichever info object each wraps. The hash is worked out once in
 * the constructor, and Equals compares the same two ids.
 */
using DhDbData.Info;

namespace DhDbData.Opdrachten.OpbouwItemRelatie
{
  internal class DhDbHashKeyOpbouwItemRelatie
  {

    internal DhDbInfoOpbouwItemRelatie Info;
    private int hashCode;

    internal DhDbHashKeyOpbouwItemRelatie(DhDbInfoOpbouwItemRelatie oai)
    {
      Info = oai;

      int h1, h2;
      h1 = Info.Record.BovenObjectId.GetHashCode();
      h2 = Info.Record.OpbouwItemId.GetHashCode();
      // The hash is cached here, so changing the Record's ids afterwards leaves the key hashing
      // under its old values. XOR of the two Guid hashes is symmetric, but Equals still compares
      // each id with its own counterpart.
      hashCode = h1 ^ h2;
    }

    public override bool Equals(object obj)
    {
      bool eq = false;
      if (obj is DhDbHashKeyOpbouwItemRelatie)
      {
        DhDbOpbouwItemRelatie rec = ((DhDbHashKeyOpbouwItemRelatie)obj).Info.Record;
        eq = ( (rec.BovenObjectId == Info.Record.BovenObjectId) &&
               (rec.OpbouwItemId == Info.Record.OpbouwItemId) );
      }
      return eq;
    }

    public override int GetHashCode()
    {
      return hashCode;
    }
  }
}
