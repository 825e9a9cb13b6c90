/*
 * Loads a tab-separated raw-material table from the database folder into one process-wide
 * Hashtable keyed on the id column, and serves lookups, in-memory replacements and a cursor-style
 * walk over it. The table is read on the first access to GrondstoffenTabel, from
 * DhGrondstoffen_Grondstoffen.txt or, when that file is absent, from DhGrondstoffen_Materialen.txt
 * with its own column names, and is kept for the rest of the process. The table and the path are
 * static and shared by every instance, while each instance keeps its own enumerator for GetFirst
 * and GetNext. Set the path before the first lookup, because a later change does not reload the
 * table.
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
    [Guid("4EBA4516-4DF6-46C6-A247-CAAF97F0E4A7")]
    [ClassInterface(ClassInterfaceType.None)]
    public class DhGrondstoffenDbInfo : IDhGrondstoffenDbInfo
    {
        /// <summary>
        /// Null until GrondstoffenTabel is first read, then holds the loaded table; a failed load
        /// leaves it null, so the next access tries again.
        /// </summary>
        static private Hashtable mGrondstoffenTabel = null;
        /// <summary>
        /// Override set through DatabasePad or ZetDatabasePad; the empty string means the
        /// configured DigiHuis path is used instead.
        /// </summary>
        static private string mDatabasePad = string.Empty;

        /// <summary>
        /// Preferred input file; the materials file below is read only when this one does not exist
        /// in the folder.
        /// </summary>
        private const string cDatabasenaamtxt = "DhGrondstoffen_Grondstoffen.txt";
        private const string cDatabasenaamMaterialentxt = "DhGrondstoffen_Materialen.txt"; //alternatief invoerbestand
        private const string cTabelnaam = "Tab_Grondstoffen";

        // Namen van velden in de database
        private const string cVeldnaamId = "grondstof_id";
        private const string cVeldnaamOmschr = "omschrijving";
        private const string cVeldnaamCadCode = "cadcode_grondstof";
        private const string cVeldnaamAlfa = "alfa_code";
        private const string cVeldnaamSteenachtig = "steenachtig";
        private const string cVeldnaamAfbeeldstijl = "afbeeldstijl";
        private const string cVeldnaamRevit = "revit_id";

        // Namen van velden in de alternatieve database materialen
        private const string cVeldnaamboid = "bo-id";
        /// <summary>
        /// Column names of the materials file; its reader matches steenachtig and afbeeldstijl
        /// through cVeldnaamSteenachtig and cVeldnaamAfbeeldstijl, which hold the same text.
        /// </summary>
        private const string cDoId = "doid";
        private const string cOmschr = "donaam";
        private const string cDot = "dot";
        private const string cCadCode = "cadcode";
        private const string cAlfa = "alfacode";
        private const string cSteenachtig = "steenachtig";
        private const string cAfbeeldstijl = "afbeeldstijl";
        private const string cRevit = "revitid";
        
        /// <summary>
        /// Cursor of this instance over the shared table; null means no walk is in progress, and
        /// GetNext then throws.
        /// </summary>
        IDictionaryEnumerator mEnumerator;

        /// <summary>
        /// Loads the table lazily through LeesGrondstoffenTabelIn, so the first access can throw
        /// DhException when the folder or both files are missing.
        /// </summary>
        static public Hashtable GrondstoffenTabel
        {
            get
            {
                if (mGrondstoffenTabel == null)
                {
                    mGrondstoffenTabel = LeesGrondstoffenTabelIn();
                }
                return mGrondstoffenTabel;
            }
        }

        public DhGrondstoffenDbInfo()
        {
            mEnumerator = null;
        }

        /// <summary>
        /// Reading the count forces the table to load, so it can throw just as GrondstoffenTabel
        /// can.
        /// </summary>
        public int AantalGrondstoffen
        {
            get
            {
                if (GrondstoffenTabel != null)
                {
                    return mGrondstoffenTabel.Count;
                }
                else
                {
                    return 0;
                }
            }
        }

        /// <summary>
        /// An empty override is not cached, so every read returns the value from DhConfiguratie at
        /// that moment.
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

        #region IDhGrondstoffenDbInfo Members

        /// <summary>
        /// Sets the static path, so it applies to every instance and also to
        /// DhVoorrangsRegelsDBInfo, which builds its file path from this property.
        /// </summary>
        public void ZetDatabasePad(string Pad)
        {
            DatabasePad = Pad;
        }

        /// <summary>
        /// Geeft de grondstof die bij GrondstofId hoort
        /// </summary>
        /// <param name="GrondstofId">De id waarvoor de grondstof wordt gezocht.</param>
        /// <returns>De grondstofInfo voor de grondstof met id GrondstofId. Als de grondstof niet bestaat wordt null returned.</returns>
        public DhGrondstofInfo GeefGrondstoffenInfo(string GrondstofId)
        {
            // GrondstofId must not be null, because the Contains calls below throw on null.
            DhGrondstofInfo Grondstof = null;

            // Adds braces only where they are missing anywhere in the text: "ABC" becomes "{ABC}",
            // "{ABC" becomes "{ABC}" and "{ABC}" stays as it is. Keys are stored exactly as read
            // from the file, so an id in the file needs both braces to be found.
            if (!GrondstofId.Contains("{"))
                GrondstofId = "{" + GrondstofId;
            if (!GrondstofId.Contains("}"))
                GrondstofId = GrondstofId + "}";

            if (GrondstoffenTabel != null)
            {
                if (GrondstoffenTabel.ContainsKey(GrondstofId))
                {
                    // The as-cast gives null when the stored value is null, which
                    // SchrijfGrondstoffenInfo can place in the table.
                    Grondstof = GrondstoffenTabel[GrondstofId] as DhGrondstofInfo;
                }
            }

            return Grondstof;
        }

        /// <summary>
        /// Replaces an existing entry in the in-memory table only; the file is not written, an
        /// unknown id returns false without adding anything, and the id inside GrondstofInfo is not
        /// compared with the key.
        /// </summary>
        public bool SchrijfGrondstoffenInfo(string GrondstofId, DhGrondstofInfo GrondstofInfo)
        {
            // Same brace normalisation as GeefGrondstoffenInfo, so both methods address the same
            // key for the same input.
            if (!GrondstofId.Contains("{"))
            {
                GrondstofId = "{" + GrondstofId;
            }
            if (!GrondstofId.Contains("}"))
            {
                GrondstofId = GrondstofId + "}";
            }

            if (GrondstoffenTabel != null)
            {
                if (GrondstoffenTabel.ContainsKey(GrondstofId))
                {
                    GrondstoffenTabel[GrondstofId] = GrondstofInfo;
                    return true;
                }
            }

            return false;

        }


        /// <summary>
        /// Each call starts a fresh enumerator and so restarts the walk; the order is Hashtable
        /// order, not file order, and an empty table returns null with the cursor cleared.
        /// </summary>
        public IDhGrondstofInfo GetFirst()
        {
            IDhGrondstofInfo RetVal = null;

            if (GrondstoffenTabel != null)
            {
                mEnumerator = mGrondstoffenTabel.GetEnumerator();
                if (mEnumerator.MoveNext())
                {
                    RetVal = (mEnumerator.Value as IDhGrondstofInfo);
                }
                else
                {
                    mEnumerator = null;
                }
            }
            return RetVal;
        }

        /// <summary>
        /// Call GetFirst first and then GetNext until it returns null; at the end the cursor is
        /// cleared, so one more GetNext throws the same exception as a GetNext without GetFirst.
        /// </summary>
        public IDhGrondstofInfo GetNext()
        {
            if (mEnumerator == null)
            {
                throw new DhException("GetNext zonder GetFirst in DhGrondstoffenDbInfo");
            }

            IDhGrondstofInfo RetVal = null;
            if (mEnumerator.MoveNext())
            {
                RetVal = (mEnumerator.Value as IDhGrondstofInfo);
            }
            else
            {
                mEnumerator = null;
            }
            return RetVal;
        }
        #endregion

        /// <summary>
        /// Leest de hashtabel in die de lijst met grondstoffen bevat uit de database.
        /// </summary>
        /// <returns>De lijst met grondstoffen</returns>
        static private Hashtable LeesGrondstoffenTabelIn()
        {
            Hashtable RetVal = new Hashtable();
            string DatabaseMap = DatabasePad;

            // DatabasePad has already fallen back to the configuration here, so this throws only
            // when that configured value is also null or empty.
            if (string.IsNullOrEmpty(DatabaseMap))
            {
                throw new DhException("Geen databasemap aangetroffen.");
            }

            string AltDatabaseNaam = System.IO.Path.Combine(DatabaseMap, cDatabasenaamMaterialentxt);
            string DatabaseNaam = System.IO.Path.Combine(DatabaseMap, cDatabasenaamtxt);
            if (System.IO.File.Exists(DatabaseNaam))
            {
                RetVal = LeesAlsTekst(DatabaseNaam);
            }
            else if (System.IO.File.Exists(AltDatabaseNaam))
            {
                RetVal = LeesMaterialenAlsTekst(AltDatabaseNaam);
            }
            else
            {
                throw new DhException("Kan " + AltDatabaseNaam + " niet lezen.");
            }
            return RetVal;
        }

        /// <summary>
        /// Reads only the main file into a new table without touching the cache, and throws instead
        /// of falling back when that file is absent.
        /// </summary>
        static private Hashtable SchrijfGrondstoffenTabel()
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
        /// Reads a tab-separated file whose first line names the columns; a missing file gives an
        /// empty table instead of an exception. When an id appears twice, the first row is kept and
        /// later rows are skipped without error. Any failure, including the checks below, is
        /// rethrown as DhException with the file name and the original exception attached.
        /// </summary>
        static public Hashtable LeesAlsTekst(string VolledigeBestandsNaam)
        {
            Hashtable Tabel = new Hashtable();

            if (System.IO.File.Exists(VolledigeBestandsNaam))
            {
                System.IO.StreamReader BestandsLezer = null;
                try
                {
                    int rijtel = 0;
                    // Decodes with Encoding.Default; a byte-order mark, if present, still decides
                    // the encoding with this constructor.
                    BestandsLezer = new System.IO.StreamReader(VolledigeBestandsNaam, System.Text.Encoding.Default);
                    string ivar;
                    ivar = BestandsLezer.ReadLine();
                    // An empty file has no header line and yields an empty table.
                    if (ivar != null)
                    {
                        string[] KopRegel = VerwerkKopRegel(ivar);

                        ivar = BestandsLezer.ReadLine();
                        // Reading stops at the first empty line, so any rows after a blank line
                        // are ignored.
                        while (ivar != null && ivar != "")
                        {
                            rijtel++;
                            int Start = 0;
                            int Einde = -1;
                            // A line without a tab gives -1 and a line that starts with a tab
                            // gives 0; both skip the field loop, leave the id empty and so fail
                            // the empty-entry check.
                            Einde = ivar.IndexOf('\t', Start);

                            // variabelen om entries in de databank in te kunnen lezen
                            string GrondstofId = "";
                            string Omschrijving = "";
                            string CadCode = "";
                            // Stays 0 when the file has no alfa_code column and becomes -1 for an
                            // empty cell, so the two cases can be told apart.
                            int ALFACode = 0;
                           
                            // ook lezen we de volgende velden if available:
                            bool Steenachtig = false;
                            string Afbeeldstijl = "";
                            string revitId = "";
                            int opties = 0;
                            // Trace with header "grondstof_id\tomschrijving\talfa_code" and line
                            // "{A}\tSteen\t5" (length 11): tab at 3 gives "{A}", Start 4 and tab
                            // at 9 give "Steen", Start 10 finds no tab so Einde becomes 11 and
                            // gives "5", then Start 12 ends the loop.
                            while (Einde > 0 && Start < ivar.Length)
                            {
                                // A row with more cells than the header has names makes this index
                                // go out of range, which ends up as the wrapped DhException.
                                string veld = KopRegel[opties].ToLower();

                                if (veld == cVeldnaamId)
                                {
                                    GrondstofId = ivar.Substring(Start, Einde - Start);
                                }
                                else if (veld == cVeldnaamOmschr)
                                {
                                    Omschrijving = ivar.Substring(Start, Einde - Start);
                                }
                                else if (veld == cVeldnaamCadCode)
                                {
                                    CadCode = ivar.Substring(Start, Einde - Start);
                                }
                                else if (veld == cVeldnaamAlfa)
                                {
                                    // A non-numeric cell makes Convert.ToInt32 throw a
                                    // FormatException, which aborts the whole read.
                                    string aTeksten = ivar.Substring(Start, Einde - Start);
                                    if (aTeksten != "")
                                    {
                                        ALFACode = System.Convert.ToInt32(aTeksten);
                                    }
                                    else
                                    {
                                        ALFACode = -1;
                                    }
                                }
                                else if (veld == cVeldnaamSteenachtig)
                                {
                                        // Convert.ToBoolean accepts only "True" or "False" in any
                                        // letter case; "1", "ja" or an empty cell throw and abort
                                        // the read.
                                        Steenachtig = System.Convert.ToBoolean(ivar.Substring(Start, Einde - Start));
                                }
                                else if (veld == cVeldnaamAfbeeldstijl)
                                {
                                    Afbeeldstijl = ivar.Substring(Start, Einde - Start);
                                }
                                else if (veld == cVeldnaamRevit)
                                {
                                    revitId = ivar.Substring(Start, Einde - Start);
                                }
                                // Moves past the tab; when no tab follows, the last field runs to
                                // the end of the line, and a trailing tab leaves Start equal to
                                // the length, which ends the loop.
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
                            if (!Convert.IsDBNull(GrondstofId) && GrondstofId != null &&
                                !Convert.IsDBNull(Omschrijving) && Omschrijving != null)
                            {
                                // A row whose id cell is empty aborts the whole read rather than
                                // being skipped.
                                if (string.IsNullOrEmpty(GrondstofId))
                                {
                                    throw new DhException("Lege database entry aangetroffen.");
                                }
                                else if (!string.IsNullOrEmpty(GrondstofId) &&
                                    Tabel.ContainsKey(GrondstofId) == false                         
                                )
                                {
                                    DhGrondstofInfo gInfo = new DhGrondstofInfo();
                                    gInfo.GrondstofId = GrondstofId;
                                    gInfo.Omschrijving = Omschrijving;
                                    gInfo.CadCode = CadCode;
                                    gInfo.ALFACode = ALFACode;
                                    
                                    //de volgende zijn optioneel
                                    gInfo.Steenachtig = Steenachtig;
                                    gInfo.Afbeeldstijl = Afbeeldstijl;
                                    gInfo.RevitGrondstofId = revitId;

                                    // Keys are the id text exactly as in the file, braces
                                    // included, which is the form GeefGrondstoffenInfo looks up.
                                    Tabel.Add(GrondstofId, gInfo);
                                } // if
                            }// if lezen
                            else
                            {
                                throw new DhException("Database entry bevat onjuist geformateerde informatie.");
                            }
                            ivar = BestandsLezer.ReadLine();
                        } // while
                    } // if ivar != null
                } // try
                catch (Exception e)
                {
                    // Also wraps the DhException thrown above, so callers see this message with
                    // the specific cause as the inner exception.
                    throw new DhException("Fout bij lezen " + VolledigeBestandsNaam, e);
                }
                finally
                {
                    if (BestandsLezer != null)
                    {
                        BestandsLezer.Close();
                    }
                }
            }// IF System.IO.File.Exists(VolledigeBestandsNaam)

            return Tabel;
        }

        /// <summary>
        /// Alternatieve wijze van invoeren, via database materialen
        /// </summary>
        /// <param name="VolledigeBestandsNaam"></param>
        /// <returns></returns>
        static public Hashtable LeesMaterialenAlsTekst(string VolledigeBestandsNaam)
        {
            Hashtable Tabel = new Hashtable();

            if (System.IO.File.Exists(VolledigeBestandsNaam))
            {
                System.IO.StreamReader BestandsLezer = null;
                try
                {
                    int rijtel = 0;
                    // Decoded with Encoding.Default, as in LeesAlsTekst.
                    BestandsLezer = new System.IO.StreamReader(VolledigeBestandsNaam, System.Text.Encoding.Default);
                    string ivar;
                    ivar = BestandsLezer.ReadLine();
                    if (ivar != null)
                    {
                        string[] KopRegel = VerwerkKopRegel(ivar);

                        ivar = BestandsLezer.ReadLine();
                        // As in the main reader, an empty line ends the read.
                        while (ivar != null && ivar != "")
                        {
                            rijtel++;
                            int Start = 0;
                            int Einde = -1;
                            Einde = ivar.IndexOf('\t', Start);

                            // variabelen om entries in de databank in te kunnen lezen
                            string GrondstofId = "";
                            string Omschrijving = "";
                            string DOT = "";
                            string CadCode = "";
                            int ALFACode = 0;

                            // ook lezen we de volgende velden if available:
                            bool Steenachtig = false;
                            string Afbeeldstijl = "";
                            string revitId = "";
                            int opties = 0;
                            // The field walk and the last-field handling are the same as in
                            // LeesAlsTekst.
                            while (Einde > 0 && Start < ivar.Length)
                            {
                                string veld = KopRegel[opties].ToLower();

                                if (veld == cDoId)
                                {
                                    GrondstofId = ivar.Substring(Start, Einde - Start);
                                }
                                else if (veld == cOmschr)
                                {
                                    Omschrijving = ivar.Substring(Start, Einde - Start);
                                }
                                else if (veld == cDot)
                                {
                                    DOT = ivar.Substring(Start, Einde - Start);
                                }
                                else if (veld == cCadCode)
                                {
                                    CadCode = ivar.Substring(Start, Einde - Start);
                                }
                                else if (veld == cAlfa)
                                {
                                    // Empty cell gives -1 and a missing alfacode column leaves 0;
                                    // a non-numeric cell throws and aborts the read.
                                    string aTeksten = ivar.Substring(Start, Einde - Start);
                                    if (aTeksten != "")
                                    {
                                        ALFACode = System.Convert.ToInt32(aTeksten);
                                    }
                                    else
                                    {
                                        ALFACode = -1;
                                    }
                                }
                                else if (veld == cVeldnaamSteenachtig)
                                {
                                    Steenachtig = System.Convert.ToBoolean(ivar.Substring(Start, Einde - Start));
                                }
                                else if (veld == cVeldnaamAfbeeldstijl)
                                {
                                    Afbeeldstijl = ivar.Substring(Start, Einde - Start);
                                }
                                else if (veld == cRevit)
                                {
                                    revitId = ivar.Substring(Start, Einde - Start);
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
                            if (!Convert.IsDBNull(GrondstofId) && GrondstofId != null &&
                                !Convert.IsDBNull(Omschrijving) && Omschrijving != null)
                            {
                                // An empty doid cell aborts the whole read.
                                if (string.IsNullOrEmpty(GrondstofId))
                                {
                                    throw new DhException("Lege database entry aangetroffen.");
                                }
                                else if (!string.IsNullOrEmpty(GrondstofId) &&
                                    Tabel.ContainsKey(GrondstofId) == false
                                )
                                {
                                    DhGrondstofInfo gInfo = new DhGrondstofInfo();
                                    gInfo.GrondstofId = GrondstofId;
                                    gInfo.Omschrijving = Omschrijving;
                                    gInfo.DOT = DOT;
                                    gInfo.CadCode = CadCode;
                                    gInfo.ALFACode = ALFACode;

                                    //de volgende zijn optioneel
                                    gInfo.Steenachtig = Steenachtig;
                                    gInfo.Afbeeldstijl = Afbeeldstijl;
                                    gInfo.RevitGrondstofId = revitId;

                                    // Keyed on the doid text as read, so lookups through
                                    // GeefGrondstoffenInfo need it in braces.
                                    Tabel.Add(GrondstofId, gInfo);
                                } // if
                            }// if lezen
                            else
                            {
                                throw new DhException("Database entry bevat onjuist geformateerde informatie.");
                            }
                            ivar = BestandsLezer.ReadLine();
                        } // while
                    } // if ivar != null
                } // try
                catch (Exception e)
                {
                    throw new DhException("Fout bij lezen " + VolledigeBestandsNaam, e);
                }
                finally
                {
                    if (BestandsLezer != null)
                    {
                        BestandsLezer.Close();
                    }
                }
            }// IF System.IO.File.Exists(VolledigeBestandsNaam)

            return Tabel;
        }

        /// <summary>
        /// Header cells are neither trimmed nor deduplicated; with a repeated name, each column of
        /// that name is read in turn and the last one wins.
        /// </summary>
        static private string[] VerwerkKopRegel(string KopRegel)
        {
            return KopRegel.Split('\t');
        }


    } // class

}
