/*
 * Runs two checks over the whole search tree of a search session and collects text rows in one
 * shared list. DoeDeTest searches every leaf term and records a semicolon-separated row per item
 * with its hit count and manufacturers. DoeAllesGevondenTest copies every product icon to a
 * scratch folder, deletes the copy of each building part a leaf search returns, and records the
 * icons left over as objects that no search finds. ExporteerWaardes then writes a version header,
 * a column header or the found counts, and the collected rows to a CSV file. The list is never
 * cleared, so running both tests on one instance mixes their rows.
 */
using TelteNor.Helpers;
using CYMELIA;
using DorviNo;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Web;
using System.Web.Hosting;

namespace TelteNor.Models
{
    public class ZoekboomStructuurTest
    {
        ZoekSessie mSessie;
        /// <summary>
        /// Rows gathered by both tests, in the order they are added.
        /// </summary>
        List<string> deHeleTest = new List<string>();
        string mResultaat = "";
        /// <summary>
        /// Copied icons and copies deleted because a search returned them; ExporteerWaardes reports
        /// their difference as not found.
        /// </summary>
        int mAantalGekopieerd = 0;
        int mAantalGewist = 0;

        public ZoekboomStructuurTest(ZoekSessie sessie)
        {
            mSessie = sessie;
        }

        public void DoeAllesGevondenTest(bool ToonGerelateerdVoorZoekTest = false)
        {
            // Scratch copy of all .jpg icons from the session's icon folder, subfolders included.
            string testFolder = HostingEnvironment.MapPath(Path.Combine("~", "Content", "pngTest"));
            string allFiles = Sessie.ProductIconPad;
            DirectoryCopy(allFiles, testFolder, true);

            Sessie.ToonGerelateerdVoorZoekTest = ToonGerelateerdVoorZoekTest;

            // Each top-level item starts a depth-first walk through its subgroups.
            foreach (var item in Sessie.Zoekboom.Zoekboom())
            {
                testZoekbaarAlles(item, 0);
            }

            // Only emptied folders disappear, because each folder is deleted non-recursively;
            // folders still holding unmatched icons remain for the next step.
            DeleteDirectory(testFolder);
            // Records and deletes the icons that no search reached.
            ZoekAlleRestJpgs(testFolder);

            // Reset only when the walk completes; an exception leaves the flag as it was set.
            Sessie.ToonGerelateerdVoorZoekTest = false;
        }

        private void DeleteDirectory(string sourceDirName)
        {
            // Children go first, so a parent can be removed once its subfolders are gone; Delete
            // throws on a folder that still holds files, and that error is ignored.
            DirectoryInfo dir = new DirectoryInfo(sourceDirName);
            foreach (var di in dir.GetDirectories())
            {
                DeleteDirectory(di.FullName);
            }
            try
            {
                dir.Delete();
            }
            catch (Exception)
            {
            }
        }

        private void ZoekAlleRestJpgs(string sourceDirName)
        {
            DirectoryInfo dir = new DirectoryInfo(sourceDirName);
            if (!dir.Exists)
            {
                return;
            }
            // Subfolders are listed before the files are deleted, and the walk continues into them
            // afterwards.
            DirectoryInfo[] dirs = dir.GetDirectories();

            var isJpg = dir.GetFiles().Where(x => x.Extension.ToLower() == ".jpg").ToList();
            foreach (var fi in isJpg)
            {
                // Stores the name lower-cased with ".jpg" removed, e.g. "Deur_Kozijn.JPG" becomes
                // "deur_kozijn".
                deHeleTest.Add(fi.Name.ToLower().Replace(".jpg", ""));
                try
                {
                    File.Delete(fi.FullName);
                }
                catch (Exception)
                {
                }
            }

            foreach (DirectoryInfo subdir in dirs)
            {
                ZoekAlleRestJpgs(subdir.FullName);
            }
        }

        private void DirectoryCopy(string sourceDirName, string destDirName, bool copySubDirs)
        {
            DirectoryInfo dir = new DirectoryInfo(sourceDirName);

            if (!dir.Exists)
            {
                // A missing source stops the whole test before any search runs.
                throw new DirectoryNotFoundException("Source directory does not exist or could not be found: " + sourceDirName);
            }

            DirectoryInfo[] dirs = dir.GetDirectories();

            if (!Directory.Exists(destDirName))
            {
                Directory.CreateDirectory(destDirName);
            }

            // Only .jpg files, matched case-insensitively on the extension, are copied,
            // overwriting existing copies; each one counts towards AantalGekopieerd.
            var isJpg = dir.GetFiles().Where(x => x.Extension.ToLower() == ".jpg").ToList();
            foreach (var file in isJpg)
            {
                string temppath = Path.Combine(destDirName, file.Name);
                file.CopyTo(temppath, true);
                mAantalGekopieerd++;
            }

            if (copySubDirs)
            {
                foreach (DirectoryInfo subdir in dirs)
                {
                    string temppath = Path.Combine(destDirName, subdir.Name);
                    DirectoryCopy(subdir.FullName, temppath, copySubDirs);
                }
            }
        }

        //==================================================

        private bool testZoekbaarAlles(ZoekboomItem item, int nivo)
        {
            if (item.Iszoekbaar)
            {
                // Clears the session before each searchable item so that earlier searches do not
                // affect it.
                Sessie.Reset(false);

                if (item.Subgroepen.Count > 0)
                {
                    foreach (var subItem in item.Subgroepen)
                    {
                        testZoekbaarAlles(subItem, nivo + 1);
                    }
                }
                else
                {
                    // Link-through groups are not searched.
                    if (!item.DoorlinkGroep)
                    {
                        Sessie.ToonGerelateerdVoorZoekTest = true;

                        Sessie.GeefZoekOpZoekterm(item.ZoekTerm, "", "");

                        var zr = Sessie.ZoekResultaat().Count;
                        // An empty result is retried once after a fresh reset before the item is
                        // taken as unfound.
                        if (zr == 0)
                        {
                            Sessie.Reset(false);
                            Sessie.GeefZoekOpZoekterm(item.ZoekTerm, "", "");
                            zr = Sessie.ZoekResultaat().Count;
                        }


                        if (zr != 0)
                        {
                            foreach (ZoekResultaatItem zri in Sessie.ZoekResultaat())
                            {
                                ZoekResultaatBouwdeel bd = zri as ZoekResultaatBouwdeel;
                                if (bd != null)
                                {
                                    try
                                    {
                                        // Must mirror the folder layout produced by DirectoryCopy,
                                        // with subfolders derived from WegSchrijfNaam by
                                        // SubfoldersUitBestandNaam, so that the copy of each found
                                        // building part is located and removed.
                                        string fileName = HostingEnvironment.MapPath(Path.Combine("~", "Content", "pngtest",
                                                                            Sessie.SubfoldersUitBestandNaam(bd.WegSchrijfNaam, 3),
                                                                            bd.WegSchrijfNaam + ".jpg"));
                                        // Deleting only existing files keeps AantalGewist from
                                        // counting a part twice when several searches return it.
                                        if (File.Exists(fileName))
                                        {
                                            File.Delete(fileName);
                                            mAantalGewist++;
                                        }
                                    }
                                    catch (Exception)
                                    {
                                    }
                                }
                            }
                        }
                    }
                }
            }

            return true;
        }

        private bool testZoekbaarItem(ZoekboomItem item, int nivo, string tekst)
        {
            string buff = tekst;
            buff += ";";
            // Semicolons in names become '/' so they cannot split a CSV cell.
            buff += item.Naam.Replace(';', '/');

            if (item.Iszoekbaar)
            {
                Sessie.Reset(false);

                if (item.Subgroepen.Count > 0)
                {
                    foreach (var subItem in item.Subgroepen)
                    {
                        // Children receive the path built so far, and their rows are added before
                        // this group's row.
                        testZoekbaarItem(subItem, nivo + 1, buff);
                    }


                    // Pads to three level columns, so for example ";Deuren;;;;plaat;groep;;;" puts
                    // plaat under Plaatje and the word groep under Zoekterm in the header
                    // ExporteerWaardes writes.
                    for (int i = nivo; i < 3; i++)
                    {
                        buff += ";";
                    }

                    buff += string.Format(";{0};{1};{2};{3};", item.Plaatje, "groep", "", "");
                }
                else
                {
                    // A link-through group gets a row with only its level columns filled.
                    if (!item.DoorlinkGroep)
                    {
                        Sessie.GeefZoekOpZoekterm(item.ZoekTerm, "", "");
                        for (int i = nivo; i < 3; i++)
                        {
                            buff += ";";
                        }
                        var zr = Sessie.ZoekResultaat().Count;
                        if (zr != 0)
                        {
                            // Example at level 1 under "Deuren":
                            // ";Deuren;Binnen;;;deur.png;binnen;12;A,B", with the manufacturers
                            // comma-joined in the last column.
                            buff += string.Format(";{0};{1};{2};", item.Plaatje, item.ZoekTerm, zr);
                            foreach (var fab in Sessie.Fabrikanten())
                            {
                                buff += fab;
                                buff += ",";
                            }
                            buff = buff.TrimEnd(',');
                        }
                        else
                        {
                            // No hits puts "NIETS VINDBAAR" in the Aantal column.
                            buff += string.Format(";{0};{1};{2};{3};", item.Plaatje, item.ZoekTerm, "NIETS VINDBAAR", "");
                        }
                    }
                }
            }
            else //Not Zoekbaar
            {
                // Pads only two levels because the marker fills the Opmerkingen column, e.g.
                // ";Deuren;;;(NOG)GEEN ZOEKTERM;plaat".
                for (int i = nivo; i < 2; i++)
                {
                    buff += ";";
                }
                buff += string.Format(";{0};{1}", "(NOG)GEEN ZOEKTERM", item.Plaatje);

            }

            deHeleTest.Add(buff);

            return true;
        }

        public bool DoeDeTest()
        {
            foreach (var item in Sessie.Zoekboom.Zoekboom())
            {
                testZoekbaarItem(item, 0, "");
            }
            // Rows are joined with line feeds; the list keeps growing if the test is run again.
            mResultaat = string.Join("\n", deHeleTest);
            return true;
        }

        public string Resultaat
        {
            get { return mResultaat; }
        }

        public ZoekSessie Sessie
        {
            get { return mSessie; }
        }

        public int AantalGekopieerd
        {
            get { return mAantalGekopieerd; }
        }

        public int AantalGewist
        {
            get { return mAantalGewist; }
        }

        public string ExporteerWaardes(string csvBestandsNaam, HttpServerUtilityBase Server, bool voorZoekAlles = false)
        {
            string buff = "";

            // The leading ';' shifts the header text into the second column so it lines up with
            // the rows.
            if (!voorZoekAlles)
            {
                buff += ";";
            }

            // Version of the assembly that contains this class.
            var BCBversion = System.Reflection.Assembly.GetExecutingAssembly().GetName().Version.ToString();

            buff += string.Format("BCB Online versie: {0}", BCBversion);
            buff += "\n;";
            var hdhVersie = SessieHelper.DhBasisVersie;
            buff += string.Format("HDH Versie: {0}", hdhVersie);
            buff += "\n;";

            var appDataVersie = "onbekend";
            FileInfo FiVersie = new FileInfo(Path.Combine(LorsaLin.DhConfiguratie.GeefDigiHuisPad(), "Data", "versie.dat"));
            if (FiVersie.Exists)
            {
                StreamReader swVersie = new StreamReader(FiVersie.FullName, Encoding.Default);
                // Keeps the last line of versie.dat; a missing file leaves "onbekend".
                while (swVersie.EndOfStream == false)
                {
                    appDataVersie = swVersie.ReadLine();
                }
                swVersie.Close();
            }
            buff += string.Format("Dataset: {0}", appDataVersie);
            buff += "\n";


            if (!voorZoekAlles) 
            {
                buff += "\n;Nivo 1;Nivo 2;Nivo 3;Opmerkingen;Plaatje;Zoekterm;Aantal;Fabrikanten";
            }
            else
            {
                 // The unfound count is copies made minus copies deleted, e.g. 120 copied and 100
                 // deleted report 20 not found; only DoeAllesGevondenTest fills both counts.
                 buff += string.Format("Aantal objecten {0}, aantal NIET gevonden {1} ", AantalGekopieerd, AantalGekopieerd - AantalGewist);
            }

            buff += "\n";

            foreach (var t in deHeleTest)
            {
                buff += t;
                buff += "\n";
            }

            // Overwrites any existing file and returns the file name it was given.
            File.WriteAllText(csvBestandsNaam, buff);
            return csvBestandsNaam;
        }
    }
}
