/*
 * Checks every bitmap file found under the "Texturen" map against a set of image rules and reports
 * the failures. StartTestIntern first resolves the map with BepaalMap and then walks its whole
 * tree, collecting file names that pass the inherited mBestandsFilter. It then hands the collected
 * list, together with a delegate that runs five checks on each image, to the inherited DoeTests. A
 * bad map or a failed file scan ends the test as failed before any image is checked.
 */
namespace DhTestProgramma {
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Drawing;
    using System.Drawing.Imaging;

    /// <summary>
    /// Class is used for testing the specified bitmap requirements for WoonConnect datasets.
    /// </summary>
    public class DhTestBitmapVereistenWC : DhTestBitmapVereisten {
                        
        /// <summary>
        /// Name of this test 
        /// </summary>
        public override string TestNaam { get { return "Vereisten van bitmaps in WoonConnect-dataset"; } }

        /// <summary>
        /// Person you should adress for questions and/or bugs
        /// </summary>
        public override string AanspreekPersoon { get { return "Pieter Jansen"; } }

        /// <summary>
        /// Function to provide info about test for help purposes.
        /// </summary>        
        /// <returns>Description on what test does</returns>
        public override string HelpTekst() {
            // {0} is the newline character and {1} the heading, and each of {2} to {5} becomes a
            // bullet line ended by a newline, so the text is the heading followed by four "• rule"
            // lines.
            return string.Format(@"{1}{0}• {2}{0}• {3}{0}• {4}{0}• {5}{0}",
                '\n',
                "Deze test controleert de vereisten van de bitmaps in een WoonConnect-dataset:",
                "Het bestandstype moet erkend zijn.",
                "Regels voor format worden gecontroleerd.",
                "Regels voor transparantie worden gecontroleerd.",
                "Hoogte en breedte in pixels moeten een macht van twee zijn.");
        }

        #region Overrides for DhTestRoutineInterface methods
        /// <summary>
        /// Overridden actual starting of the test
        /// </summary>
        protected override bool StartTestIntern() {
            string ResultDir;
            // On failure BepaalMap leaves its error text in the out parameter, which is why
            // ResultDir is shown as the error message here.
            if (!BepaalMap("Texturen", out ResultDir)) {
                FoutBoodschap = ResultDir;
                ZetTestGeslaagd(false);
                return false;
            }

            string dirPad = ResultDir;
            List<String> TextuurBestanden = new List<string>();
            Action<Bitmap, FileInfo> actDoCheck;

            try {
                // Accepts every directory, so the walk descends the whole tree and only the file
                // filter decides which files are kept.
                Predicate<string> Directoriefilter = delegate(string Dir) {
                    return true;
                };
                Action<string> ActAlsaFN = delegate(string Filename) {
                    TextuurBestanden.Add(Filename);
                };

                TraverseTree(dirPad, Directoriefilter, mBestandsFilter, ActAlsaFN);
                // A cancel after the walk returns false without marking the test failed, so no
                // image is checked.
                if (CancelPending)
                    return false;
            }
            catch (Exception ex) {
                FoutBoodschap = "Fout bij vergaren van bestanden: " + ex.Message;
                ZetTestGeslaagd(false);
                return false;
            }

            // Runs the type, colour space, bit depth, power-of-two and transparency checks on
            // every image, in that order.
            actDoCheck = new Action<Bitmap, FileInfo>(delegate(Bitmap Img, FileInfo FI) {
                this.DoeBestandstypeTest(Img, FI);
                this.DoeKleurruimteTest(Img, FI);
                this.DoeBitDiepteTest(Img, FI);
                this.DoeMachtVanTweeTest(Img, FI);
                this.DoeTransparantieTest(Img, FI);
            });

            // Passes the whole list, from index 0 with its full count, so every collected file is
            // checked.
            if (!DoeTests(TextuurBestanden, actDoCheck, 0, TextuurBestanden.Count))
                return false;

            SchrijfVoortgang("Klaar");
            return true;
        }
        #endregion Overrrides for DhTestRoutineInterface methods
    }
}
