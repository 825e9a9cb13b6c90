/*
 * Loads the sferen list from the tab-separated file DhGrondstoffen_Sferen.txt and offers it by id
 * or as a walk from GetFirst through GetNext. The table is built on first access to SferenTabel,
 * cached in a static field and shared by every instance. Nothing here clears it, so a DatabasePad
 * set after that first access does not change the loaded data. Parsing takes the column order from
 * the header line and fills one DhSfeerInfo for each later line, keyed by its soort_id value.
 */
using System;
using System.Collections;
using System.IO;
using System.Runtime.InteropServices;
using IDhAppDhInfoLos;
using LorsaLin;


namespace DhAppDhInfoLos
{
    /// <summary>
    /// COM guid voor class DhSferenDbInfo
    /// </summary>
    [ClassInterface(ClassInterfaceType.None)]
    [GuidAttribute("F9879A43-A610-447C-8C61-D8A315BCFB6F")]
    public class DhSferenDbInfo : IDhSferenDbInfo
    {
        #region Eigen functies

        private const string cOleDbInvariantProvidernaam = "System.Data.OleDb";
        private const string cOleDbProvidernaam = "Microsoft.Jet.OLEDB.4.0";
        private const string cOleDbDatabasenaam = "DhGrondstoffen.mdb";

        private const string cDatabasenaamtxt = "DhGrondstoffen_Sferen.txt";
        private const string cTabelnaam = "Tab_Sferen";
        /// <summary>
        /// Header cells are lowered before they are compared with these names; the values keep
        /// their original case.
        /// </summary>
        private const string cVeldnaamId = "soort_id";
        private const string cVeldnaamOmschr = "omschrijving";
        private const string cVeldnaamCadCode = "cadcode_soort";
        private const string cVeldnaamAfbeeldstijl = "afbeeldstijl";
        /// <summary>
        /// Stays null until SferenTabel is first read, and stays null after a failed load, so the
        /// next access retries.
        /// </summary>
        private static Hashtable mSferenTabel = null;
        private static string mDatabasePad = System.String.Empty;

        #endregion



        public static Hashtable SferenTabel
        {
            get
            {
                if (mSferenTabel == null)
                {
                    mSferenTabel = LeesSferenTabelIn();
                }
                return mSferenTabel;
            }
        }

        /// <summary>
        /// Each instance walks the shared table on its own; null means no walk is active.
        /// </summary>
        IDictionaryEnumerator mEnumerator;
        public DhSferenDbInfo()
        {
            mEnumerator = null;
        }

        public int AantalSferen
        {
            get
            {
                // Touching SferenTabel may load the file, so asking for the count can throw the
                // loader's exceptions.
                if (SferenTabel != null)
                    return mSferenTabel.Count;
                return 0;
            }
        }

        public static string DatabasePad
        {
            get
            {
                // With no path set, the DigiHuis database folder from the configuration is used,
                // looked up again on each read.
                if (mDatabasePad.Equals(System.String.Empty))
                    return DhConfiguratie.GeefDatabasePad(DhConfiguratie.NivoType.DigiHuis);
                return mDatabasePad;
            }
            set { mDatabasePad = value; }
        }

        public void ZetDatabasePad(string Pad)
        {
            DatabasePad = Pad;
        }

        public DhSfeerInfo GeefSferenInfo(string SfeerId)
        {
            DhSfeerInfo SfeerInfo = null;

            // Brings the id into braced form: "7" becomes "{7}", "7}" becomes "{7}", and an id
            // that already holds both braces anywhere is left alone.
            if (!SfeerId.Contains("{"))
                SfeerId = "{" + SfeerId;
            if (!SfeerId.Contains("}"))
                SfeerId = SfeerId + "}";
            // Exact, case-sensitive match against the key as read from the file; an unknown id
            // yields null.
            if (SferenTabel != null && SferenTabel.ContainsKey(SfeerId))
            {
                SfeerInfo = SferenTabel[SfeerId] as DhSfeerInfo;
            }
            return SfeerInfo;
        }

        public IDhSfeerInfo GetFirst()
        {
            IDhSfeerInfo SfeerInfo = null;

            if (SferenTabel != null)
            {
                // A new enumerator on each call restarts the walk. Entries come in Hashtable
                // order, not in file order.
                mEnumerator = mSferenTabel.GetEnumerator();
                if (mEnumerator.MoveNext())
                {
                    SfeerInfo = mEnumerator.Value as IDhSfeerInfo;
                }
                else
                    mEnumerator = null;
            }

            return SfeerInfo;
        }


        public IDhSfeerInfo GetNext()
        {
            // No walk is active when GetFirst was never called, when it found the table empty, or
            // when the walk already ended with a null from GetNext.
            if (mEnumerator == null)
                throw new DhException("GetNext zonder GetFirst in DhSferenDbInfo");

            IDhSfeerInfo result = null;

            if (mEnumerator.MoveNext())
            {
                result = mEnumerator.Value as IDhSfeerInfo;
            }
            else
                mEnumerator = null;
            return result;
        }

        /// <summary>
        /// Leest de sferen in uit het onderliggende bestand.
        /// </summary>
        private static Hashtable LeesSferenTabelIn()
        {
            Hashtable result = new Hashtable();

            string Pad = DatabasePad;

            // Fails when the configuration itself yields no folder.
            if (String.IsNullOrEmpty(Pad))
            {
                throw new DhException("Geen databasemap aangetroffen.");
            }
            string BestandsNaam = Path.Combine(Pad, cDatabasenaamtxt);

            if (File.Exists(BestandsNaam))
            {
                result = LeesAlsTekst(BestandsNaam);
            }
            else
            {
                throw new DhException("Kan " + BestandsNaam + " niet lezen.");
            }

            return result;
        }

        public static Hashtable LeesAlsTekst(string VolledigeBestandsNaam)
        {
            Hashtable result = new Hashtable();


            if (File.Exists(VolledigeBestandsNaam))
            {
                StreamReader sr = null;

                try
                {
                    int LineNr = 0;
                    // The finally block closes this reader on both success and failure.
                    sr = new StreamReader(VolledigeBestandsNaam, System.Text.Encoding.Default);

                    string LineTekst = sr.ReadLine();

                    // A file that is empty or holds only the header produces an empty table.
                    if (LineTekst != null)
                    {
                        string[] KopRegel = VerwerkKopRegel(LineTekst);
                        LineTekst = sr.ReadLine();
                        while (LineTekst != null)
                        {
                            LineNr++;
                            // indx is where the current value starts, indxNext the tab or line end
                            // where it stops, and TabCharreeksNr its column in the header.
                            int indx = 0;
                            int indxNext = -1;
                            indxNext = LineTekst.IndexOf('\t', indx);
                            //params
                            string soort_id = "";
                            string omschrijving = "";
                            string cadcode_soort = "";
                            string afbeeldstijl = "";
                            int TabCharreeksNr = 0;
                            // A line without a tab, or with a tab as its first character, skips
                            // this loop, leaves soort_id empty and is rejected below. With header
                            // "soort_id\tomschrijving\tcadcode_soort" and line "{S}\tVloer\tC1",
                            // the values land in soort_id, omschrijving and cadcode_soort in
                            // column order.
                            while (indxNext > 0)
                            {
                                // Each value goes to whichever of the four names its header cell
                                // carries, and other columns are ignored. A line with more
                                // tab-separated values than header columns makes this index fail.
                                if (KopRegel[TabCharreeksNr].ToLower() == cVeldnaamId)
                                    soort_id = LineTekst.Substring(indx, indxNext - indx);
                                if (KopRegel[TabCharreeksNr].ToLower() == cVeldnaamOmschr)
                                    omschrijving = LineTekst.Substring(indx, indxNext - indx);
                                if (KopRegel[TabCharreeksNr].ToLower() == cVeldnaamCadCode)
                                    cadcode_soort =
                                        LineTekst.Substring(indx, indxNext - indx);
                                if (KopRegel[TabCharreeksNr].ToLower() == cVeldnaamAfbeeldstijl)
                                    afbeeldstijl =
                                        LineTekst.Substring(indx, indxNext - indx);

                                indx = indxNext + 1;
                                // A tab as the final character ends the line here, so it adds no
                                // empty value.
                                if (indx < LineTekst.Length)
                                {
                                    indxNext = LineTekst.IndexOf('\t', indx);
                                    TabCharreeksNr++;

                                    // Lets the last value on the line end at the end of the line;
                                    // e.g. "{S}\tVloer" with two or more headers yields "Vloer"
                                    // as omschrijving.
                                    if (
                                        (TabCharreeksNr < KopRegel.Length) &&
                                        (indxNext < 0))
                                    {
                                        indxNext = LineTekst.Length;
                                    }
                                }
                                else
                                    indxNext = -1;

                            }
                            //Foutafhandeling

                            if (!
                                (Convert.IsDBNull(soort_id))
                                &&
                                (soort_id != null)
                                &&
                                (!
                                    Convert.IsDBNull(omschrijving)
                                 )
                                && (omschrijving != null))
                            {
                                // An empty soort_id rejects the line; an empty description, CAD
                                // code or display style is stored as an empty string.
                                if (string.IsNullOrEmpty(soort_id))
                                {
                                    throw new DhException("Lege database entry aangetroffen.");
                                }
                                else
                                {
                                    // A repeated soort_id stops the whole read instead of
                                    // overwriting the first entry.
                                    if (!result.ContainsKey(System.Convert.ToString(soort_id)))
                                    {
                                        DhSfeerInfo sfeer = new DhSfeerInfo();
                                        sfeer.SfeerId =
                                            soort_id;
                                        sfeer.Omschrijving =
                                            omschrijving;
                                        sfeer.CadCode =
                                            cadcode_soort;
                                        sfeer.Afbeeldstijl =
                                            afbeeldstijl;
                                        result.Add(soort_id, sfeer);
                                    }
                                    else
                                        throw new DhException("Dubbele database entry aangetroffen.");
                                }
                            }
                            else
                                throw new DhException("Database entry bevat onjuist geformateerde informatie.");

                            LineTekst = sr.ReadLine();
                        }
                    }
                }
                catch
                {
                    // Replaces every exception from the try, the empty-id and duplicate-id ones
                    // included, so callers see only this message and get no partial table.
                    throw new DhException("Fout bij lezen " + VolledigeBestandsNaam);
                }
                finally
                {
                    if (sr != null)
                        sr.Close();
                }
            }
            else
            {
                // Thrown outside the try, so this message reaches the caller unchanged.
                throw new DhException("Bestand " + VolledigeBestandsNaam + " bestaat niet");
            }
            return result;
        }

        private static string[] VerwerkKopRegel(string KopRegel)
        {
            // Column names are not trimmed, so surrounding spaces keep a header from matching.
            return KopRegel.Split('\t');
        }

    }
}
