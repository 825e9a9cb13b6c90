using System;
using System.Text;

namespace DorviNo
{
    /// <summary>
    /// Kleine hulpfuncties voor logteksten, delingen en bytes.
    /// </summary>
    public static class DhDbTools
    {
        public static string Bool2String(bool B)
        {
            return B ? "T" : "F";
        }

        /// <summary>
        /// Een teken per bool, bijv. "TFT".
        /// </summary>
        public static string Bools2String(params bool[] Bs)
        {
            StringBuilder Sb = new StringBuilder(Bs.Length);
            foreach (bool B in Bs)
                Sb.Append(Bool2String(B));
            return Sb.ToString();
        }

        public static string Bool2JaNeeString(bool B)
        {
            return B ? "Ja" : "Nee";
        }

        public static string Bool2PlusMinString(bool B)
        {
            return B ? "+" : "-";
        }

        public static int IntDelingCeiling(int Teller, int Noemer)
        {
            return (Teller + Noemer - 1) / Noemer;
        }

        public static uint UintDelingCeiling(uint Teller, uint Noemer)
        {
            return (Teller + Noemer - 1) / Noemer;
        }

        public static long LongDelingPosCeiling(long Teller, long Noemer)
        {
            return (Teller + Noemer - 1) / Noemer;
        }

        public static long LongDelingPosRound(long Teller, long Noemer)
        {
            return (Teller + Noemer / 2) / Noemer;
        }

        /// <summary>
        /// Tweelogaritme van Waarde, naar beneden of (NaarBoven) naar boven afgerond: Log2(8, true) = 3,
        /// Log2(9, true) = 4, Log2(9, false) = 3.
        /// </summary>
        public static byte Log2(ulong Waarde, bool NaarBoven)
        {
            byte Log = 0;
            while (Waarde >> Log > 1)
                Log++;
            if (NaarBoven && Waarde > (1UL << Log))
                Log++;
            return Log;
        }

        public static ulong IntEnInt2Ulong(int Hoog, int Laag)
        {
            return ((ulong)(uint)Hoog << 32) | (uint)Laag;
        }

        public static void Ulong2IntEnInt(ulong Packed, out int Hoog, out int Laag)
        {
            Hoog = (int)(Packed >> 32);
            Laag = (int)(uint)Packed;
        }

        public static bool ByteArrayCompare(byte[] A, byte[] B)
        {
            if (A == null || B == null)
                return A == B;
            if (A.Length != B.Length)
                return false;
            for (int i = 0; i < A.Length; i++)
                if (A[i] != B[i])
                    return false;
            return true;
        }

        public static string ByteArrayToString(byte[] Bytes)
        {
            StringBuilder Sb = new StringBuilder();
            ByteArrayToStringBuilder(Bytes, Sb);
            return Sb.ToString();
        }

        /// <summary>
        /// Hexadecimaal, bijv. "0A-FF"; null wordt "null".
        /// </summary>
        public static void ByteArrayToStringBuilder(byte[] Bytes, StringBuilder Sb)
        {
            Sb.Append(Bytes == null ? "null" : BitConverter.ToString(Bytes));
        }

        /// <summary>
        /// De bytes als getallen, gescheiden door Scheider (null: niets ertussen).
        /// </summary>
        public static string Bytes2String(string Scheider, byte[] Bytes)
        {
            if (Bytes == null)
                return "null";
            string[] Delen = new string[Bytes.Length];
            for (int i = 0; i < Bytes.Length; i++)
                Delen[i] = Bytes[i].ToString();
            return string.Join(Scheider ?? "", Delen);
        }

        public static string GeefTimeStampYMDHM()
        {
            return DateTime.Now.ToString("yyyyMMdd_HHmm");
        }

        public static string GeefTimeStampHMSM()
        {
            return DateTime.Now.ToString("HHmmss_fff");
        }

        /// <summary>
        /// Bijv. "1:02:03.004" of "2.500" (seconden) onder een minuut; met dagen "3d 1:02:03.004".
        /// </summary>
        public static string MaakTimeSpanString(TimeSpan Tijd)
        {
            string Tekst = Tijd.TotalMinutes < 1
                ? ((int)Tijd.TotalSeconds).ToString() + "." + Tijd.Milliseconds.ToString("000")
                : Tijd.Hours.ToString() + ":" + Tijd.Minutes.ToString("00") + ":" + Tijd.Seconds.ToString("00") + "." + Tijd.Milliseconds.ToString("000");
            return Tijd.Days > 0 ? Tijd.Days.ToString() + "d " + Tekst : Tekst;
        }

        /// <summary>
        /// Telt Waarde mee in zijn bak; waarden voorbij de laatste bak tellen in de laatste.
        /// </summary>
        public static void VoegHitToeAanHistogram(int[] Histogram, int Waarde)
        {
            Histogram[Math.Max(0, Math.Min(Waarde, Histogram.Length - 1))]++;
        }

        /// <summary>
        /// Bijv. "0:5,1:2,2+:1": per bak de waarde (bak maal BakBreedte) en het aantal. Lege bakken
        /// alleen MetLegeBakken; AantBakken -1 toont alle bakken. De laatste bak telt ook alles
        /// daarboven (zie VoegHitToeAanHistogram).
        /// </summary>
        public static string MaakHistogramString(int[] Histogram, int BakBreedte, bool MetLegeBakken, int AantBakken)
        {
            int Aant = AantBakken < 0 ? Histogram.Length : Math.Min(AantBakken, Histogram.Length);
            StringBuilder Sb = new StringBuilder();
            for (int i = 0; i < Aant; i++)
            {
                if (Histogram[i] == 0 && !MetLegeBakken)
                    continue;
                if (Sb.Length > 0)
                    Sb.Append(',');
                Sb.Append(i * BakBreedte).Append(i == Histogram.Length - 1 ? "+:" : ":").Append(Histogram[i]);
            }
            return Sb.ToString();
        }
    }
}
