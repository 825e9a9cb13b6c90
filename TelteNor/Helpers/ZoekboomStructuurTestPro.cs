/*
 * Checks which product images can be reached through the search tree. Every .jpg under the data
 * folder's ProductIcon directory is listed, every searchable leaf of the tree is searched, and
 * each image that belongs to a building part found by a search is struck from the list. The images
 * left over become the lines of the test, and ExporteerWaardes writes them to a CSV file together
 * with version and dataset information. The list, the counters and the result lines are instance
 * state, so DoeAllesGevondenTest must run before ExporteerWaardes on the same object, and a second
 * run adds to the earlier totals.
 */
using TelteNor.Models;
using CYMELIA;
using DhDocument;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Reflection;
using System.IO;
using LorsaLin;

namespace TelteNor.Helpers
{
    public class ZoekboomStructuurTestPro
    {
        /// <summary>
        /// Output lines written after the header. ZoekAlleRestJpgs fills it with the names of
        /// images that no search found.
        /// </summary>
        List<String> deHeleTest = new List<string>();
        /// <summary>
        /// mAantalGekopieerd counts the images listed and mAantalGewist those removed because a
        /// search found them. The difference is reported as not found, so 120 listed and 100
        /// removed gives 20.
        /// </summary>
        int mAantalGekopieerd = 0;
        int mAantalGewist = 0;
        /// <summary>
        /// Relative image paths still waiting to be matched; entries are removed as searches find
        /// them.
        /// </summary>
        List<string> AlleBestanden;

        public ZoekboomStructuurTestPro()
        {
            AlleBestanden = new List<string>();
        }

        public void DoeAllesGevondenTest(string Doelpad)
        {
            ZoekboomStructuur zbs = new ZoekboomStructuur();
            List<ZoekboomItem> zoekboom = zbs.Zoekboom();

            String tmpProdBasisPad = Path.Combine(DhConfiguratie.GeefDigiHuisPad(), "Data", "ProductIcon");
            // Source and base are the same folder, so every listed path is relative to
            // ProductIcon.
            this.CopyDirToStringList(tmpProdBasisPad, tmpProdBasisPad, true);



            //doe start
            foreach (ZoekboomItem zi in zoekboom)
            {
                // Each top-level item is checked recursively, depth first.
                testZoekbaarAlles(Doelpad, zi, 0);
            }

            // This must come after all searches, because whatever is still listed at that point is
            // reported as not found.
            ZoekAlleRestJpgs();  
        }

        private bool testZoekbaarAlles(String Pad, ZoekboomItem item ,int  nivo)
        {
            // A fresh search session is created for each item, so no selection carries over
            // between leaves.
            ZoekSessie ZS = new ZoekSessie(new ZoekController());

            // A non-searchable item returns false, and its subgroups are not visited.
            if (item.Iszoekbaar)
            {
                ZS.Reset(false);

                if (item.Subgroepen.Count != 0)
                {
                    foreach (ZoekboomItem zi in item.Subgroepen)
                    {
                        testZoekbaarAlles(Pad, zi, nivo + 1);
                    }
                }
                else if (!item.DoorlinkGroep)
                {
                    // Leaves that are not link groups are searched on their term. When there are
                    // no hits, the session is reset and the same search is tried once more before
                    // the item counts as failing.
                    ZS.ToonGerelateerdVoorZoekTest = true;
                    ZS.GeefZoekOpZoekterm(item.ZoekTerm, "", "");
                    int tmpAantal = ZS.ZoekResultaat().Count;
                    if (tmpAantal == 0)
                    {
                        ZS.Reset(false);

                        ZS.GeefZoekOpZoekterm(item.ZoekTerm, "", "");
                        tmpAantal = ZS.ZoekResultaat().Count;
                    }
                    if (tmpAantal != 0)
                    {
                        foreach (ZoekResultaatItem zo in ZS.ZoekResultaat())
                        {
                            ZoekResultaatBouwdeel tmpProd = zo as ZoekResultaatBouwdeel;
                            if (tmpProd != null)
                            {
                                // The expected image path is built from the result's write name
                                // with three subfolder levels. It is struck only if it matches the
                                // relative form stored by CopyDirToStringList, and only the first
                                // matching entry is removed.
                                string s1 = Path.Combine(ZS.SubfoldersUitBestandNaam(tmpProd.WegSchrijfNaam, 3), tmpProd.WegSchrijfNaam + ".jpg");
                                int tmpIndex = AlleBestanden.IndexOf(s1);
                                if (tmpIndex >= 0)
                                {
                                    AlleBestanden.RemoveAt(tmpIndex);
                                    mAantalGewist += 1;
                                }
                            }
                        }

                    }
                    else
                    {
                        return false;
                    }
                }
            }
            else
            {
                return false;
            }


            // Groups and link-group leaves count as passed.
            return true;
        }

        public string ExporteerWaardes(string csvBestandsNaam, bool voorZoekAlles = false)
        {
            String houer = "";
            if (!voorZoekAlles)
            {
                // Without voorZoekAlles, the header lines are shifted one column to the right by a
                // leading separator.
                houer += ";";
            }
            String versie = Assembly.GetExecutingAssembly().GetName().Version.ToString();
            houer += String.Format("HDH versie: {0}", versie);
            houer += "\n;";   

              string dataSet = "onbekend";
            // The dataset name is the last line of versie.dat. It stays "onbekend" when the file
            // is missing or empty.
            FileInfo tmpVersieInfo = new FileInfo(Path.Combine(LorsaLin.DhConfiguratie.GeefDigiHuisPad(), "Data", "versie.dat"));
            if (tmpVersieInfo.Exists)
            {
                StreamReader sr = new StreamReader(tmpVersieInfo.FullName,Encoding.Default);
                while (!sr.EndOfStream)
                {
                    dataSet = sr.ReadLine();
                }
                sr.Close();
            }
            houer += String.Format("Dataset: {0}", dataSet);
            houer += "\n";

            if (!voorZoekAlles)
            {
                houer += "\n;Nivo 1;Nivo 2;Nivo 3;Opmerkingen;Plaatje;Zoekterm;Aantal;Fabrikanten";
            }
            else
            {
                // For the image test, the header reports the listed count and the
                // listed-minus-removed count instead of column titles.
                houer += String.Format("Aantal objecten {0}, aantal NIET gevonden {1} ", this.mAantalGekopieerd, this.mAantalGekopieerd - this.mAantalGewist);
            }

            houer += "\n";

            foreach (string houerItem in deHeleTest)
            {
                houer += houerItem;
                houer += "\n";
            }

            // The file is overwritten, and the same name is returned.
            System.IO.File.WriteAllText(csvBestandsNaam, houer);
            return csvBestandsNaam;
        }

        private void CopyDirToStringList(string sourceDirName, string destDirName, bool copySubDirs)
        {
            List<string> tmpBestanden = DhBestandsSysteem.GeefBestandenLijst(sourceDirName);
            List<string> tmpSubs = DhBestandsSysteem.GeefDirectoryLijst(sourceDirName);



            // Names are kept if they contain ".jpg" anywhere, in any case. The base folder plus a
            // backslash is cut off to make them relative, and because the recursion passes the
            // same base, files in subfolders keep their subfolder part.
            foreach (string tmpBestand in tmpBestanden.Where(x => x.ToLower().Contains(".jpg")))
            {
                   
                AlleBestanden.Add(tmpBestand.Replace(destDirName + @"\", ""));
                mAantalGekopieerd += 1;
            }


            if (copySubDirs)
            {
                foreach (string tmpSubdir in tmpSubs)
                {
                    CopyDirToStringList(tmpSubdir, destDirName, copySubDirs);
                }
            }
        }

        private void ZoekAlleRestJpgs()
        {
            foreach (string tmpBestand in AlleBestanden)
            {
                // Keeps the part after the last directory separator, or the whole string when
                // there is none, then lowercases it and removes ".jpg". With a backslash
                // separator, "Deuren\Voordeur.JPG" gives "voordeur".
                string nameZonderExt = tmpBestand.Substring(tmpBestand.LastIndexOf(Path.DirectorySeparatorChar) + 1, tmpBestand.Length - (tmpBestand.LastIndexOf(Path.DirectorySeparatorChar) + 1));
                deHeleTest.Add(nameZonderExt.ToLower().Replace(".jpg", (""))
                     );
            }
        }

    }
}
