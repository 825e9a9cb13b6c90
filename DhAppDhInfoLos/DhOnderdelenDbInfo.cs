/*
 * Loads the onderdelen list from a tab-separated text file in the database folder and hands it out
 * by id or by enumeration. The first read of OnderdelenTabel builds the table through
 * LeesOnderdelenTabelIn and LeesAlsTekst and caches it in a static field, so every instance shares
 * one table. Nothing here reloads that table afterwards, so ZetDatabasePad only has effect when
 * called before the table is first touched. GetFirst starts a per-instance walk over the table,
 * and GetNext continues it until it returns null.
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
    /// COM guid voor class DhOnderdelenDbInfo
    /// </summary>
    [ClassInterface(ClassInterfaceType.None)]
    [GuidAttribute("1E57EB2C-674B-480B-B51D-2FEAC3C01FD6")]
    public class DhOnderdelenDbInfo : IDhOnderdelenDbInfo
    {
        #region Eigen functies

        private const string cOleDbInvariantProvidernaam = "System.Data.OleDb";
        private const string cOleDbProvidernaam = "Microsoft.Jet.OLEDB.4.0";
        private const string cOleDbDatabasenaam = "DhGrondstoffen.mdb";

        /// <summary>
        /// Looked up inside DatabasePad. The first line of this file names the columns, and every
        /// later line is one onderdeel.
        /// </summary>
        private const string cDatabasenaamtxt = "DhGrondstoffen_Onderdelen.txt";
        private const string cTabelnaam = "Tab_Onderdelen";
        /// <summary>
        /// Header cells are lowered before they are compared with these names, so a header of
        /// Onderdeel_ID still matches; the values themselves keep their case.
        /// </summary>
        private const string cVeldnaamId = "onderdeel_id";
        private const string cVeldnaamOmschr = "omschrijving";
        private const string cVeldnaamCadCode = "cadcode_vrijtekenen";
        private const string cVeldnaamAfbeeldstijl = "afbeeldstijl";
        /// <summary>
        /// Null until the first read, shared by all instances and never reset in this class.
        /// </summary>
        private static Hashtable mOnderdelenTabel = null;
        private static string mDatabasePad = System.String.Empty;

        #endregion



        public static Hashtable OnderdelenTabel
        {
            get
            {
                // If loading throws, the field stays null and the next access tries again.
                if (mOnderdelenTabel == null)
                {
                    mOnderdelenTabel = LeesOnderdelenTabelIn();
                }
                return mOnderdelenTabel;
            }
        }

        /// <summary>
        /// Position of this instance's walk through the shared table; null before GetFirst and
        /// again once the walk has passed the last entry.
        /// </summary>
        IDictionaryEnumerator mEnumerator;

        public DhOnderdelenDbInfo()
        {
            mEnumerator = null;

        }

        public int AantalOnderdelen
        {
            get
            {
                // Reading OnderdelenTabel here loads the file if needed, so asking for the count
                // can throw the loader's exceptions.
                if (OnderdelenTabel != null)
                    return mOnderdelenTabel.Count;
                return 0;
            }
        }

        public static string DatabasePad
        {
            get
            {
                // An empty stored path falls back to the configured DigiHuis database folder,
                // which is asked for again on every read.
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

        public DhOnderdeelInfo GeefOnderdelenInfo(string OnderdeelId)
        {
            DhOnderdeelInfo OnderdeelInfo = null;

            // Brings the id into braced form before lookup: "A" becomes "{A}" and "{A" becomes
            // "{A}". The test finds a brace anywhere in the id, so an id that already has both
            // braces is left as given.
            if (!OnderdeelId.Contains("{"))
                OnderdeelId = "{" + OnderdeelId;
            if (!OnderdeelId.Contains("}"))
                OnderdeelId = OnderdeelId + "}";

            // Returns null for an unknown id. The lookup is an exact, case-sensitive match on the
            // key as it was read from the file.
            if (OnderdelenTabel != null && OnderdelenTabel.ContainsKey(OnderdeelId))
            {
                OnderdeelInfo = OnderdelenTabel[OnderdeelId] as DhOnderdeelInfo;
            }
            return OnderdeelInfo;
        }

        /// <summary>
        /// Geeft het eerste hashtable item uit OnderdelenTabel terug of null.
        /// </summary>
        public IDhOnderdeelInfo GetFirst()
        {
            IDhOnderdeelInfo OnderdeelInfo = null;

            if (OnderdelenTabel != null)
            {
                // Every call starts a fresh enumerator, so GetFirst restarts the walk. Entries
                // come in Hashtable order, not in file order.
                mEnumerator = mOnderdelenTabel.GetEnumerator();
                if (mEnumerator.MoveNext())
                {
                    OnderdeelInfo = mEnumerator.Value as IDhOnderdeelInfo;
                }
                else
                    mEnumerator = null;
            }

            return OnderdeelInfo;
        }

        public IDhOnderdeelInfo GetNext()
        {
            // Throws when no walk is active: before any GetFirst, after GetFirst on an empty
            // table, and after an earlier GetNext has returned null.
            if (mEnumerator == null)
                throw new DhException("GetNext zonder GetFirst in DhOnderdelenDbInfo");

            IDhOnderdeelInfo result = null;

            if (mEnumerator.MoveNext())
            {
                result = mEnumerator.Value as IDhOnderdeelInfo;
            }
            else
                mEnumerator = null;
            return result;
        }


        /// <summary>
        /// Leest de onderdelen in uit het onderliggende bestand.
        /// </summary>
        private static Hashtable LeesOnderdelenTabelIn()
        {
            Hashtable result = new Hashtable();

            string Pad = DatabasePad;

            // An empty stored path has already been replaced by the configured one, so this is
            // reached only when the configuration itself yields no folder.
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

        /// <summary>
        /// Leest de tekst uit een ascii-bestand en maakt een hashtable.
        /// </summary>
        /// <param name="VolledigeBestandsNaam">Het te lezen bestand.</param>
        public static Hashtable LeesAlsTekst(string VolledigeBestandsNaam)
        {
            Hashtable result = new Hashtable();

            if (File.Exists(VolledigeBestandsNaam))
            {
                StreamReader sr = null;

                try
                {
                    int LineNr = 0;
                    // Read with the system's default encoding; the finally block closes the reader
                    // whether parsing succeeds or throws.
                    sr = new StreamReader(VolledigeBestandsNaam, System.Text.Encoding.Default);

                    string LineTekst = sr.ReadLine();

                    // An empty file yields an empty table, and so does a file that holds only the
                    // header line.
                    if (LineTekst != null)
                    {
                        string[] KopRegel = VerwerkKopRegel(LineTekst);
                        LineTekst = sr.ReadLine();
                        while (LineTekst != null)
                        {
                            LineNr++;
                            // indx marks where the current value starts and indxNext the tab that
                            // ends it. TabCharreeksNr is the value's column, used to pick its
                            // header name.
                            int indx = 0;
                            int indxNext = -1;
                            indxNext = LineTekst.IndexOf('\t', indx);
                            //params
                            string onderdeel_id = "";
                            string omschrijving = "";
                            string cadcode_vrijtekenen = "";
                            string afbeeldstijl = "";
                            int TabCharreeksNr = 0;
                            // A line with no tab, or one that starts with a tab, never enters this
                            // loop, leaves onderdeel_id empty and fails below. Example with header
                            // "onderdeel_id\tomschrijving" and line "{A}\tDeur": indxNext 3 gives
                            // onderdeel_id "{A}"; then indx 4 finds no further tab, indxNext
                            // becomes the line length 8, and omschrijving is "Deur".
                            while (indxNext > 0)
                            {
                                // Columns with other header names are skipped. A line with more
                                // tab-separated values than there are header columns indexes past
                                // the end of KopRegel, and the read fails.
                                if (KopRegel[TabCharreeksNr].ToLower() == cVeldnaamId)
                                    onderdeel_id = LineTekst.Substring(indx, indxNext - indx);
                                if (KopRegel[TabCharreeksNr].ToLower() == cVeldnaamOmschr)
                                    omschrijving = LineTekst.Substring(indx, indxNext - indx);
                                if (KopRegel[TabCharreeksNr].ToLower() == cVeldnaamCadCode)
                                    cadcode_vrijtekenen =
                                        LineTekst.Substring(indx, indxNext - indx);
                                if (KopRegel[TabCharreeksNr].ToLower() == cVeldnaamAfbeeldstijl)
                                    afbeeldstijl =
                                        LineTekst.Substring(indx, indxNext - indx);

                                indx = indxNext + 1;
                                if (indx < LineTekst.Length)
                                {
                                    indxNext = LineTekst.IndexOf('\t', indx);
                                    TabCharreeksNr++;

                                    // The last value on the line has no closing tab, so the end
                                    // of the line stands in for it, also on a line with fewer
                                    // values than header columns.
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
                                (Convert.IsDBNull(onderdeel_id))
                                &&
                                (onderdeel_id != null)
                                &&
                                (!
                                    Convert.IsDBNull(omschrijving)
                                 )
                                && (omschrijving != null))
                            {
                                // Only the id must be non-empty; an empty description, CAD code or
                                // display style is stored as the empty string.
                                if (string.IsNullOrEmpty(onderdeel_id))
                                {
                                    throw new DhException("Lege database entry aangetroffen.");
                                }
                                else
                                {
                                    // Ids are compared exactly, so "{A}" and "{a}" count as
                                    // different entries, while a repeat of the same id aborts the
                                    // whole read.
                                    if (!result.ContainsKey(System.Convert.ToString(onderdeel_id)))
                                    {
                                        DhOnderdeelInfo onderdeel = new DhOnderdeelInfo();
                                        onderdeel.OnderdeelId =
                                            onderdeel_id;
                                        onderdeel.Omschrijving =
                                            omschrijving;
                                        onderdeel.CadCode =
                                            cadcode_vrijtekenen;
                                        onderdeel.Afbeeldstijl =
                                            afbeeldstijl;
                                        result.Add(onderdeel_id, onderdeel);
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
                    // Every failure inside the try, including the empty-id and duplicate-id
                    // exceptions above, reaches the caller only as this general message, and no
                    // partial table is returned.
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
                // Thrown outside the try, so this message is not replaced by the general one.
                throw new DhException("Bestand " + VolledigeBestandsNaam + " bestaat niet");
            }
            return result;
        }

        private static string[] VerwerkKopRegel(string KopRegel)
        {
            // Header cells are not trimmed, so a space around a column name stops it from
            // matching.
            return KopRegel.Split('\t');
        }

    }
}
