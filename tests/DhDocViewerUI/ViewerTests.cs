/*
 * Checks that the text viewer panel of the main form shows the content of text documents only. It
 * finds the one rich text box inside the TekstViewer control and opens documents through the
 * shared test helpers. The box is expected to empty when the file is gone or the document is not a
 * .txt file.
 */
using System.Linq;
using System.Windows.Forms;
using DhTests.EldaRio;
using EldaRio;
using Microsoft.VisualStudio.TestTools.UnitTesting;

namespace DhTests.DhDocViewerUI
{
    [TestClass]
    public class ViewerTests
    {
        [TestMethod]
        public void TekstViewerToontAlleenTekstbestanden()
        {
            using (DhWinForm Hoofd = EldaRioTests.MaakHoofd())
            {
                Hoofd.Dialoog.ShowAllControls();
                RichTextBox Tekst = (Hoofd.Dialoog.GetControl("TekstViewer") as Control).Controls.OfType<RichTextBox>().Single();
                EldaRioTests.Open(Hoofd, EldaRioTests.Document("a.txt", "regel een\nregel twee"));
                StringAssert.Contains(Tekst.Text, "regel twee");
                DhObject.DhTekstbestandDocument Weg = EldaRioTests.Document("b.txt", "");
                // The file behind the document is deleted before opening, so nothing can be read
                // and the box is cleared.
                System.IO.File.Delete(Weg.BestandsNaam);
                EldaRioTests.Open(Hoofd, Weg);
                Assert.AreEqual("", Tekst.Text);
                EldaRioTests.Open(Hoofd, EldaRioTests.Document("a.txt", "weer tekst"));
                // Text is shown first so that the HTML document has content to clear.
                EldaRioTests.Open(Hoofd, EldaRioTests.Document("c.html", "<p>web</p>"));
                Assert.AreEqual("", Tekst.Text);
            }
        }
    }
}
