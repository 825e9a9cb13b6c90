/*
 * Models a table read from a delimited file. DhReTabel holds the separator, a list of column
 * descriptors and a list of rows, and DhTabelKolom gives each column a header, a value type that
 * defaults to string, and a number. DhReOperatieTabelWaarde matches headers ignoring case and uses
 * Nummer as the index into a row's cell values.
 */
using System.Collections.Generic;
using System.Runtime.InteropServices;
using LorsaLin;


namespace FenteNia
{
    [ClassInterface(ClassInterfaceType.None)]
    public class DhReTabel : DhBasisObject
    {
        private string mScheidingsTeken;
        private List<DhTabelKolom> mTabelKolommen;
        private List<DhTabelRij> mTabelRijen;

        public DhReTabel()
        {
            mTabelRijen = new List<DhTabelRij>();
            mTabelKolommen = new List<DhTabelKolom>();
            mScheidingsTeken = "";
        }

        /// <summary>
        /// The new lists hold the same row and column objects as the source, so a change to a row
        /// or column shows in both tables; only adding or removing entries is independent.
        /// </summary>
        private DhReTabel(DhReTabel bron)
        {
            mTabelRijen = new List<DhTabelRij>(bron.mTabelRijen);
            mTabelKolommen = new List<DhTabelKolom>(bron.mTabelKolommen);
            mScheidingsTeken = bron.mScheidingsTeken;
        }

        /// <summary>
        /// The setter replaces the whole list, so a list obtained earlier from the getter no longer
        /// belongs to the table.
        /// </summary>
        public List<DhTabelRij> Rijen
        {
            get
            {
                return mTabelRijen;
            }
            set
            {
                mTabelRijen = value;
            }
        }

        public List<DhTabelKolom> Kolommen
        {
            get
            {
                return mTabelKolommen;
            }
            set
            {
                mTabelKolommen = value;
            }
        }

        public string ScheidingsTeken
        {
            get
            {
                return mScheidingsTeken;
            }
            set
            {
                mScheidingsTeken = value;
            }
        }
    }

    public class DhTabelKolom
    {
        private string mKolomKop;
        private eItemWaardeType mWaardeType;
        /// <summary>
        /// Index into a row's cell values; starts at 0.
        /// </summary>
        private int mNummer;

        public DhTabelKolom()
        {
            mKolomKop = "";
            mNummer = 0;
            mWaardeType = eItemWaardeType.DhString;
        }

        public string KolomKop
        {
            get
            {
                return mKolomKop;
            }
            set
            {
                mKolomKop = value;
            }
        }

        public eItemWaardeType WaardeTypeKolom
        {
            get
            {
                return mWaardeType;
            }
            set
            {
                mWaardeType = value;
            }
        }

        public int Nummer
        {
            get
            {
                return mNummer;
            }
            set
            {
                mNummer = value;
            }
        }
    }
}
