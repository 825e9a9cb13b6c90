/*
 * Holds static catalog state: up to two OLE DB database connections, a native server object and a
 * lazily built web service client. Openen finds the catalog folder, opens the databases that are
 * present and initialises the native server from the highest numbered stabusdb file;
 * mStabuOfflineBestaat becomes true only when that initialisation succeeds. SnkAlg uses that flag
 * to route each query either to the native server or to the STB* handler classes. Snk and
 * connection call Openen on first use, so callers need not open first, and Sluiten closes what was
 * opened.
 */
using LorsaLin;
using DhDocument;
using System;
using System.Data;
using System.Data.OleDb;
using System.IO;

namespace BelroRia
{
    public class Catalogus
    {
        static private WebserviceStabu2OSF.WebserviceStabu2OSF mWebserviceStabu2OSF;
        static private STB2SNKLib.StabuSnoekServer mSnk;
        static private OleDbConnection mConnection = null;
        static private OleDbConnection mConnectionwps = null;
        static private DhBestekStabuPadHandler mStabuPadHandler = null;
        static private string[] fabrikanten;
        static private bool mStabuOfflineBestaat = false;

        public static DhBestekStabuPadHandler StabuPadHandler
        {
            get
            {
                return mStabuPadHandler;
            }
            set
            {
                mStabuPadHandler = value;
            }
        }
        /// <summary>
        /// The retry loop only runs when a path handler is set. It repeats while Catindex.wpd is
        /// missing and the handler returns true, rereading StabuPad each time; without a handler
        /// the current path is used unchecked.
        /// </summary>
        public static bool Openen()
        {
            var stabupad = DhGebruikersInstellingen.StabuPad + Path.DirectorySeparatorChar.ToString();
            var tweedeKans = mStabuPadHandler != null;

            while (tweedeKans)                                    // eventueel 2e kans om StabuPad te wijzigen
            {
                if (File.Exists(stabupad + "Catindex.wpd"))     // prima pad
                    tweedeKans = false;                         
                else
                {
                    if (mStabuPadHandler != null)               // StabuPad niet OK
                    {
                        if (mStabuPadHandler() == true)         // nieuwe stabupad
                            stabupad = DhGebruikersInstellingen.StabuPad + Path.DirectorySeparatorChar.ToString();
                        else
                            tweedeKans = false;
                    }
                }                    
            }

            // The copy runs only when Catindex.wpp is absent, so an existing .wpp, which receives
            // inserted rows, is never overwritten.
            if (!File.Exists(stabupad + "Catindex.wpp") && File.Exists(stabupad + "Catindex.wpd"))   // nog een stabu3 CatCD
                File.Copy(stabupad + "Catindex.wpd", stabupad + "Catindex.wpp", true);

            if (File.Exists(stabupad + "Catindex.wpp"))             // Catindex.wpp    => gebruikelijkbepalingstabel
            {
                mConnection = new OleDbConnection();
                mConnection.ConnectionString = "Provider=Microsoft.Jet.OLEDB.4.0;Data Source= " + stabupad + "Catindex.wpp";
                // A connection that does not reach Open is reset to null, which makes the
                // connection getter retry the whole open sequence later.
                mConnection.Open();
                if (mConnection.State != ConnectionState.Open)
                {
                    mConnection = null;
                }
            }

            if (File.Exists(stabupad + "Catindex.wps"))
            {
                mConnectionwps = new OleDbConnection();
                mConnectionwps.ConnectionString = "Provider=Microsoft.Jet.OLEDB.4.0;Data Source= " + stabupad + "Catindex.wps";
                mConnectionwps.Open();
                if (mConnectionwps.State != ConnectionState.Open)
                {
                    mConnectionwps = null;
                }
            }

            // Extensions of stabusdb.* files are compared as strings and the greatest wins, e.g.
            // "12" beats "11". With no such file Openen returns false, though any database
            // connections opened above stay open.
            string versie = "";
            DirectoryInfo info = new DirectoryInfo(stabupad);
            for (int i = 0; i < info.GetFiles("stabusdb.*").Length; i++)
            {
                string ext = info.GetFiles("stabusdb.*")[i].Extension.Substring(1);
                if (ext.CompareTo(versie) > 0)
                    versie = ext;
            }
            if (versie.Length == 0)
                return false;

            if (mSnk == null)
                mSnk = new STB2SNKLib.StabuSnoekServerClass();
            // This is the only place mStabuOfflineBestaat is set to true; a failed init leaves it
            // false, so SnkAlg will not use the native server.
            if (mSnk.SNK_Init(stabupad + "stabusdb." + versie.ToString()))
            {
                mStabuOfflineBestaat = true;
                return true;
            }
            else
                return false;
        }
        public static string GeefVersie()
        {
            // STB_GetInfo is not routed to the native server, so this goes to STBGetInfo. It takes
            // the first element and removes commas, so an empty result array throws here.
            return SnkAlg(STB_GetInfo, "", 0, 0, "")[0].Replace(",","");
        }
        /// <summary>
        /// Function codes passed as lngFunction to SnkAlg.
        /// </summary>
        public const short STB_KT = 1;
        public const short STB_AT = 2;
        public const short STB_Cat = 3;
        public const short STB_Rel = 4;
        public const short STB_SPT = 5;
        public const short STB_Trefw = 6;
        public const short STB_Fps = 7;
        public const short STB_RelVer = 8;
        public const short STB_GetInfo = 9;
        public const short STB_CatXr = 10;
        public const short STB_Naw = 11;
        public const short STB_Xr = 12;
        public const short STB_Help = 13;
        public const short STB_HelpKey = 14;
        public const short STB_Path = 15;

        public static STB2SNKLib.StabuSnoekServer Snk
        {
            get
            {
                // Sets mSnk before calling Openen, so Openen reuses this instance instead of
                // creating another.
                if (mSnk == null)
                {
                    mSnk = new STB2SNKLib.StabuSnoekServerClass();
                    Openen();
                }
                return mSnk;
            }
        }

        public static WebserviceStabu2OSF.WebserviceStabu2OSF WebserviceStabu2OSF
        {
            get
            {
                // Built once; both tokens are set before the client is first returned, and the
                // endpoint comes from DH_STABU_WEBSERVICE_URL when that variable is set.
                if (mWebserviceStabu2OSF == null)
                {
                    mWebserviceStabu2OSF = new WebserviceStabu2OSF.WebserviceStabu2OSF(Environment.GetEnvironmentVariable("DH_STABU_WEBSERVICE_URL") ?? "https://stabu.nl/webservicestabu2osfv2/StabuWebservice.asmx");
                    //Invullen token
                    var WebserviceUsertoken = "<WEBSERVICE_USER_TOKEN>";
                    var Softwarehousetoken = "<SOFTWAREHOUSE_TOKEN>";
                    mWebserviceStabu2OSF.SetSoftwarehousetoken(Softwarehousetoken);
                    mWebserviceStabu2OSF.UpdateWebserviceUser(WebserviceUsertoken);
                }
                return mWebserviceStabu2OSF;
            }
        }

        public static string[] SnkAlg(int lngFunction, string strKey, int lngFilter, int lngCount, string strRef)
        {
            // Only four cases go to the native server: STB_SPT with a key of length 1 or 3,
            // STB_Cat or STB_HelpKey with an empty key or one starting "02" or "03", and
            // STB_Trefw. E.g. STB_Cat with "0310" uses the native server, while "04" goes to
            // STBCat.
            bool OfflineCommando = true;

            if (lngFunction == STB_SPT)
            {
                if (strKey.Length == 1 || strKey.Length == 3)
                    OfflineCommando = false;
            }
            if (lngFunction == STB_Cat)
            {
                if (strKey.StartsWith("02") || strKey.StartsWith("03") || string.IsNullOrEmpty(strKey))
                    OfflineCommando = false;
            }
            if (lngFunction == STB_HelpKey)
            {
                if (strKey.StartsWith("02") || strKey.StartsWith("03") || string.IsNullOrEmpty(strKey))
                    OfflineCommando = false;
            }
            if (lngFunction == STB_Trefw)
            {
                OfflineCommando = false;
            }

            if (!OfflineCommando)
            {
                if (mStabuOfflineBestaat)
                {
                    var Resultaat = Snk.SNK_Alg(lngFunction, strKey, lngFilter, lngCount, strRef);
                    // The result is cast to string[] before FreeArray is given the original
                    // reference; a result of another type yields null.
                    var resultaatarray = Resultaat as string[];
                    mSnk.FreeArray(ref Resultaat);

                    return resultaatarray;
                }
                else
                {
                    // eventuele melding voor geen stabu modules aanwezig
                    return new string[] { };
                }
            }


            // Any exception from a handler becomes an empty array, as do codes without a case
            // here, such as STB_Fps or STB_HelpKey with other keys.
            try
            {
                switch (lngFunction)
                {
                    case STB_KT:
                        return STBKT.Uitvoeren(strKey);
                    case STB_AT:
                        return STBAT.Uitvoeren(strKey);
                    case STB_Cat:
                        return STBCat.Uitvoeren(strKey);
                    case STB_Rel:
                        return STBRel.Uitvoeren(strKey);
                    case STB_SPT:
                        // The static fabrikanten array is passed by reference, so STBSPT can
                        // replace it and the new value persists across calls.
                        return STBSPT.Uitvoeren(strKey, lngFilter, ref fabrikanten); // ref string
                    case STB_Path:
                        return STBPath.Uitvoeren(strKey);
                    case STB_Xr:
                        return STBXr.Uitvoeren(strKey);
                    case STB_GetInfo:
                        return STBGetInfo.Uitvoeren(strKey);
                    default:
                        return new string[] { };
                }
            }
            catch
            {
                return new string[] { };
            }
        }

        public static void Sluiten()
        {
            // SNK_Close is called only after a successful init; the fields are not cleared, so the
            // connection getter still sees a non-null mConnection.
            if (mSnk != null && mStabuOfflineBestaat)
                mSnk.SNK_Close();

            if (mConnection != null)
                mConnection.Close();
            if (mConnectionwps != null)
                mConnectionwps.Close();
        }

        public static string Variantnr(string Variant)
        {
            // Splits a 13-character value 7+3+3, e.g. "ABCDEFGHIJKLM" becomes "ABCDEFG.HIJ.KLM";
            // other lengths are returned as is.
            if (Variant.Length == 13)
                return Variant.Substring(0, 7) + "." + Variant.Substring(7, 3) + "." + Variant.Substring(10, 3);
            else
                return Variant;
        }

        public static OleDbConnection connection
        {
            get
            {
                // A null connection triggers a full reset: everything is closed, the offline flag
                // is cleared and a new server is created before reopening. If Catindex.wpp is
                // still missing, null is returned.
                if (mConnection == null)
                {
                    Sluiten();
                    mStabuOfflineBestaat = false;
                    mSnk = new STB2SNKLib.StabuSnoekServerClass();
                    Openen();
                }
                return mConnection;
            }
        }
        /// <summary>
        /// Unlike connection, this is never reopened on demand and is null when Catindex.wps was
        /// absent.
        /// </summary>
        public static OleDbConnection connectionwps { get { return mConnectionwps; } }
        public static bool StabuOfflineBestaat { get { return mStabuOfflineBestaat; } }
        /// <summary>
        /// The values are distinct powers of two, so they can be combined with bitwise OR.
        /// </summary>
        public const short STBALL = 1;
        public const short STBNO_OLD_VERS = 2;
        public const short STBOLD_VERS = 4;
        public const short STBW_ONLY = 8;
        public const short STBNO_FPS = 16;
        public const short STBFPS_ONLY = 32;
    }
}
