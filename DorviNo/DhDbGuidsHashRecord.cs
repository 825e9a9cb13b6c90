using System;

namespace DorviNo
{
    /// <summary>
    /// Sleutel-object voor een Dictionary op basis van een combinatie van Guids. Het object bevat de 
    /// oorspronkelijke sub-sleutels met daaraan parallel een HashCode die op basis van alle Guids is ontwikkeld.
    /// </summary>
    public class DhDbGuidsHashRecord
    {
        private Guid[] Ids;
        private int HashCode;

        /// <summary>
        /// De constructor produceert alleen de hash-code op basis van de opgegeven entiteit-Guids.
        /// </summary>
        public DhDbGuidsHashRecord(params Guid[] Ids)
        {
            DhDbLog.LogAssert(Ids != null, "COMTOLGUHR_CTR_PARNULL");
            DhDbLog.LogAssert(Ids.Length > 0, "COMTOLGUHR_CTR_PARN0");
            // The array is kept as a reference; changing it afterwards breaks Equals while the
            // stored HashCode stays the same.
            this.Ids = Ids;
            // Combining with XOR ignores the order and cancels out pairs of equal Guids. Equals
            // still compares by position, so the hash stays consistent with it.
            HashCode = Ids[0].GetHashCode();
            for (int i = 1; i < Ids.Length; i++)
            {
                HashCode = HashCode ^ Ids[i].GetHashCode();
            }
        }

        /// <summary>
        /// De procedure <c>Equals</c> ingeval van een vraag naar vergelijkbaarheid met een tweede object
        /// </summary>
        public override bool Equals(Object Obj)
        {
            //Checkt alleen vergelijkbaarheid met andere DhDbGuidsHashRecord-objecten
            if (Obj is DhDbGuidsHashRecord)
            {
                DhDbGuidsHashRecord Other = (DhDbGuidsHashRecord)Obj;
                if (this.Ids.Length == Other.Ids.Length)
                {
                    for (int i = 0; i < Ids.Length; i++)
                    {
                        if (this.Ids[i] != Other.Ids[i])
                        {
                            return false;
                        }
                    }
                    return true;
                }
                else
                {
                    return false;
                }
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// De procedure <c>GetHashCode</c> retourneert de hash-code die bij de opgegeven sleutels is ontwikkeld.
        /// </summary>
        public override int GetHashCode()
        {
            return HashCode;
        }
    }
}
