/*
 * Holds an insertion point together with a code string and a type, all set once in the constructor
 * and read through properties. It also supplies two fixed text templates.
 */
using DhGeometrie;
using System;

namespace TelroRix
{
    /// <summary>
    /// DhKozijnInvoegPunt
    /// </summary>
    public class DhKozijnInvoegPunt
    {
        DhGePunt mPunt;
        DhKozijnInvoegPuntTypeEnum mType;
        string mCode = string.Empty;

        public DhKozijnInvoegPunt(DhGePunt punt, string code, DhKozijnInvoegPuntTypeEnum type)
        {
            mPunt = punt;
            mCode = code;
            mType = type;
        }

        public string Code { get { return mCode; } }
        public DhGePunt Punt { get { return mPunt; } }
        public DhKozijnInvoegPuntTypeEnum Type { get { return mType; } }

        /// <summary>
        /// Both methods return constant strings. The definition lists three pipe-separated fields,
        /// and the instance string fills the first and leaves the last two empty.
        /// </summary>
        public static string GeefSOLRADEXGatTekstDef()
        {
            return "FG1:type|oms|draai";
        }
        public static string GeefSOLRADEXGatTekstInst()
        {
            return "VFG1:Gat||"; // type|oms|draai
        }
    }
}
