/*
 * Loads the NL-SfB layer table from DhLagen.txt in the database folder into one process-wide
 * Hashtable keyed on the code column, and serves lookups and a cursor walk over it. The table is
 * loaded on the first access to NLSfBTabel and then kept for the process; its path override is
 * separate from the one DhGrondstoffenDbInfo uses. Lookups cut a code at its first dot, so
 * sub-codes resolve to their main entry. Unlike the raw-material reader, this reader rejects
 * duplicate codes and throws when the file is missing.
 */
using System;
using System.Collections;
using System.IO;
using System.Text;
using System.Runtime.InteropServices;
using IDhAppDhInfoLos;
using LorsaLin;
using DhPSetReader;

namespace DhAppDhInfoLos
{
    [Guid("A49453D8-9A02-4341-BDF4-FE8EF8F21CBA")]
    [ClassInterface(ClassInterfaceType.None)]
    public class DhLagenDbInfo : IDhLagenDbInfo
    {
        /// <summary>
        /// Null until NLSfBTabel is first read; a failed load leaves it null, so the next access
        /// tries again.
        /// </summary>
        static private Hashtable mNLSfBTabel = null;
        /// <summary>
        /// Independent of DhGrondstoffenDbInfo's path; setting one does not change the other, and
        /// empty means the configured DigiHuis path.
        /// </summary>
        static private string mDatabasePad = string.Empty;

        private const string cOleDbInvariantProvidernaam = "System.Data.OleDb";
        private const string cOleDbProvidernaam = "Microsoft.Jet.OLEDB.4.0";
        private const string cOleDbDatabasenaam = "DhLagen.mdb";
        private const string cDatabasenaamtxt = "DhLagen.txt";

        private const string cTabelnaam = "Tab_Lagen";

        // Namen van velden in de database

        private const string cVeldnaamCode = "nl-sfb";
        private const string cVeldnaamOmschr = "omschrijving";
        private const string cVeldnaamSolradex = "solradex";
        private const string cVeldnaamAlfa = "alfa";
        private const string cVeldnaamRevit = "revit";

        /// <summary>
        /// Everything from the first occurrence of this character on is dropped before a lookup.
        /// </summary>
        private const string cNLSfBScheidingsteken = ".";

        /// <summary>
        /// Cursor of this instance over the shared table; null means no walk is in progress.
        /// </summary>
        IDictionaryEnumerator mEnumerator;

        static public Hashtable NLSfBTabel
        {
            get
            {
                if (mNLSfBTabel == null)
                {
                    mNLSfBTabel = LeesNLSfBTabelIn();
                }
                return mNLSfBTabel;
            }
        }

        /// <summary>
        /// An empty override is not cached, so each read asks DhConfiguratie again.
        /// </summary>
        static public string DatabasePad
        {
            get
            {
                if (mDatabasePad.Equals(string.Empty))
                {
                    return DhConfiguratie.GeefDatabasePad(DhConfiguratie.NivoType.DigiHuis);
                }
                return mDatabasePad;
            }
            set { mDatabasePad = value; }
        }

        public DhLagenDbInfo()
        {
            mEnumerator = null;
        }

        #region IDhLagenDbInfo Members

        /// <summary>
        /// Not part of IDhLagenDbInfo, so callers that hold only the interface read from the
        /// configured path.
        /// </summary>
        public void ZetDatabasePad(string Pad)
        {
            DatabasePad = Pad;
        }

        /// <summary>
        /// Geeft het laag dat bij Code hoort
        /// </summary>
        /// <param name="Code">De code waarvoor de laag wordt gezocht.</param>
        /// <returns>De laagInfo voor het laag met code Code. Als de laag niet bestaat wordt null returned.</returns>
        public DhLaagInfo GeefLagenInfo(string Code)
        {
            DhLaagInfo LagenInfo = null;

            if (NLSfBTabel != null)
            {
                if (Code.Contains(cNLSfBScheidingsteken))
                {
                    int indexComma = Code.IndexOf(cNLSfBScheidingsteken);
                    Code = Code.Substring(0, indexComma);
                }
                if (NLSfBTabel.ContainsKey(Code))
                {
                    LagenInfo = NLSfBTabel[Code] as DhLaagInfo;
                }
            }

            return LagenInfo;
        }

        /// <summary>
        /// Restarts the walk on each call; the order is Hashtable order, and an empty table returns
        /// null with the cursor cleared.
        /// </summary>
        public IDhLagenInfo GetFirst()
        {
            IDhLagenInfo RetVal = null;

            if (NLSfBTabel != null)
            {
                mEnumerator = mNLSfBTabel.GetEnumerator();
                if (mEnumerator.MoveNext())
                {
                    RetVal = (mEnumerator.Value as IDhLagenInfo);
                }
                else
                {
                    mEnumerator = null;
                }
            }
            return RetVal;
        }

        /// <summary>
        /// Returns null at the end and clears the cursor, so a further call throws just as a call
        /// without GetFirst does.
        /// </summary>
        public IDhLagenInfo GetNext()
        {
            if (mEnumerator == null)
            {
                throw new DhException("GetNext zonder GetFirst in DhLagenDbInfo");
            }

            IDhLagenInfo RetVal = null;
            if (mEnumerator.MoveNext())
            {
                RetVal = (mEnumerator.Value as IDhLagenInfo);
            }
            else
            {
                mEnumerator = null;
            }
            return RetVal;
        }
        #endregion

        /// <summary>
        /// Leest de hashtabel in die de NL-SfB codes bevat uit de database.
        /// </summary>
        /// <returns>De lijst met NL-SfB codes</returns>
        static private Hashtable LeesNLSfBTabelIn()
        {
            Hashtable RetVal = new Hashtable();
            string DatabaseMap = DatabasePad;
            if (string.IsNullOrEmpty(DatabaseMap))
            {
                throw new DhException("Geen databasemap aangetroffen.");
            }

            string DatabaseNaam = System.IO.Path.Combine(DatabaseMap, cDatabasenaamtxt);
            if (System.IO.File.Exists(DatabaseNaam))
            {
                RetVal = LeesAlsTekst(DatabaseNaam);
            }
            else
            {
                throw new DhException("Kan " + DatabaseNaam + " niet lezen.");
            }
            return RetVal;
        }


        /// <summary>
        /// Same header mapping as the grondstoffen reader, but reads to end of file. The last field
        /// is taken up to the end of the line: "21\tWanden" and "21\tWanden\t" both yield code and
        /// description. An empty line has no tab, so it fails as an empty entry. A duplicate code
        /// aborts the read, and a missing file throws instead of returning an empty table.
        /// </summary>
        static public Hashtable LeesAlsTekst(string VolledigeBestandsNaam)
        {
            Hashtable Tabel = new Hashtable();

            if (System.IO.File.Exists(VolledigeBestandsNaam))
            {
                System.IO.StreamReader BestandsLezer = null;

                try
                {
                    // Decoded with Encoding.Default; a byte-order mark, if present, still decides
                    // the encoding.
                    BestandsLezer = new System.IO.StreamReader(VolledigeBestandsNaam, System.Text.Encoding.Default);
                    string ivar;
                    ivar = BestandsLezer.ReadLine();
                    if (ivar != null)
                    {
                        // The header fixes the column order for every row; a row with more cells
                        // than header names goes out of range and ends up as the DhException
                        // below.
                        string[] KopRegel = VerwerkKopRegel(ivar);

                        ivar = BestandsLezer.ReadLine();
                        while (ivar != null)
                        {
                            int Start = 0;
                            int Einde = 0;
                            Einde = ivar.IndexOf('\t', Start);

                            // variabelen om entries in de databank in te kunnen lezen
                            string NLSfBCode = "";
                            string Omschrijving = "";
                            // Stays -1 when the file has no solradex column. An empty or non-numeric
                            // cell throws.
                            int SOLRADEXInfo = -1;
                            string ALFAInfo = "";
                            string RevitInfo = "";

                            int opties = 0;
                            // Trace with header "NL-SfB\tOmschrijving\tSOLRADEX" and line
                            // "21\tWanden\t3": tab at 2 gives "21", Start 3 and tab at 9 give
                            // "Wanden", Start 10 finds no tab, so Einde becomes the length 11 and
                            // gives 3.
                            while (Einde > 0 && Start < ivar.Length)
                            {
                                // Each column is checked against every name with separate ifs;
                                // since the names differ, at most one matches.
                                if (KopRegel[opties].ToLower() == cVeldnaamCode)
                                {
                                    NLSfBCode = ivar.Substring(Start, Einde - Start);
                                }
                                if (KopRegel[opties].ToLower() == cVeldnaamOmschr)
                                {
                                    Omschrijving = ivar.Substring(Start, Einde - Start);
                                }
                                if (KopRegel[opties].ToLower() == cVeldnaamSolradex)
                                {
                                    SOLRADEXInfo = System.Convert.ToInt32(ivar.Substring(Start, Einde - Start));
                                }
                                if (KopRegel[opties].ToLower() == cVeldnaamAlfa)
                                {
                                    ALFAInfo = ivar.Substring(Start, Einde - Start);
                                }
                                if (KopRegel[opties].ToLower() == cVeldnaamRevit)
                                {
                                    RevitInfo = ivar.Substring(Start, Einde - Start);
                                }

                                Start = Einde + 1;

                                if (Start < ivar.Length)
                                {
                                    Einde = ivar.IndexOf('\t', Start);
                                }
                                if (Einde < 0 && Start < ivar.Length)
                                {
                                    Einde = ivar.Length;
                                }

                                opties++;
                            } // while einde>0                              

                            // controleer of data wel correct is
                            if (!Convert.IsDBNull(NLSfBCode) && NLSfBCode != null &&
                                !Convert.IsDBNull(Omschrijving) && Omschrijving != null)
                            {
                                // An empty code aborts the whole read.
                                if (string.IsNullOrEmpty(NLSfBCode))
                                {
                                    throw new DhException("Lege database entry aangetroffen.");
                                }
                                else if (Tabel.ContainsKey(NLSfBCode) == false)
                                {
                                    DhLaagInfo NLSfBInfo = new DhLaagInfo();
                                    NLSfBInfo.Code = NLSfBCode;
                                    NLSfBInfo.Omschrijving = Omschrijving;
                                    NLSfBInfo.SOLRADEXInfo = SOLRADEXInfo;
                                    NLSfBInfo.ALFAInfo = ALFAInfo;
                                    NLSfBInfo.RevitInfo = RevitInfo;

                                    // Keyed on the code text exactly as in the file; a code with a
                                    // dot in it can never be found, because GeefLagenInfo strips
                                    // the dot part before looking up.
                                    Tabel.Add(NLSfBCode, NLSfBInfo);
                                } // if
                                else {
                                    throw new DhException("Dubbele database entry aangetroffen.");
                                }
                            }// if lezen
                            else
                            {
                                throw new DhException("Database entry bevat onjuist geformateerde informatie.");
                            }
                            ivar = BestandsLezer.ReadLine();
                        } // while
                    } // if ivar != null
                } // try
                catch
                {
                    throw new DhException("Fout bij lezen " + VolledigeBestandsNaam);
                }
                finally
                {
                    if (BestandsLezer != null)
                    {
                        BestandsLezer.Close();
                    }
                }
            }// IF System.IO.File.Exists(VolledigeBestandsNaam)
            else
            {
                throw new DhException("Bestand " + VolledigeBestandsNaam + " bestaat niet");
            }

            return Tabel;
        }

        /// <summary>
        /// Splitst de kopregel in de kolomnamen.
        /// </summary>
        /// <param name="KopRegel">De kopregel van het bestand.</param>
        /// <returns>De kolomnamen uit de kopregel.</returns>
        static private string[] VerwerkKopRegel(string KopRegel)
        {
            // Header cells are not trimmed, so a name with surrounding spaces matches no column
            // and that column is ignored.
            return KopRegel.Split('\t');
        }

    } // Class
}
