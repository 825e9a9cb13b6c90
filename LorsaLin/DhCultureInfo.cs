/*
 * Provides one shared culture: a copy of the invariant culture with a comma for decimals, a dot
 * for grouping and a d-M-yyyy short date, so 1234.5 formatted as N1 becomes 1.234,5.
 */
using System.Globalization;
using System.Runtime.InteropServices;

namespace LorsaLin
{
    [ComVisible( false )]
    public class DhCultureInfo
    {
        private static CultureInfo mStandaardCultureInfo;

        static DhCultureInfo() {
            // The clone is needed because the invariant culture is read-only and cannot be
            // changed.
            mStandaardCultureInfo = CultureInfo.InvariantCulture.Clone() as CultureInfo;
            mStandaardCultureInfo.NumberFormat.NumberDecimalSeparator = ",";
            mStandaardCultureInfo.NumberFormat.NumberGroupSeparator = ".";
            mStandaardCultureInfo.DateTimeFormat.DateSeparator = "-";
            mStandaardCultureInfo.DateTimeFormat.ShortDatePattern = "d-M-yyyy";
		}

        public static CultureInfo Standaard
        {
            get { return mStandaardCultureInfo; }
        }
    }
}
