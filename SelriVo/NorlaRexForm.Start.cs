using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using ExcelDataReader;

namespace SelriVo
{
    public partial class NorlaRexForm
    {
        /// <summary>
        /// "Start Batch": elke regel van het eerste werkblad na de kopregel wordt een dak- (Dakstijlen) of wandtype
        /// (Wandisolatie) in het template: kolom A de typenaam, kolom B de opbouw (diktes in mm gescheiden door ';', in de
        /// volgorde van maakDakOpbouw), de volgende kolommen de waarden van de typeparameters die de kopregel noemt. Het
        /// template wordt bewaard als "NorlaRex PRODUCT.rvt" in de save locatie; Cancel breekt af zonder te bewaren.
        /// </summary>
        private void btOk_Click(object sender, EventArgs e)
        {
            var regels = new List<object[]>();
            try
            {
                // Only the first worksheet is read, with no NextResult. Every row is kept and the
                // header becomes regels[0], so a value column matches its header by index.
                using (var stroom = File.OpenRead(tbExcelData.Text))
                using (IExcelDataReader lezer = ExcelReaderFactory.CreateReader(stroom))
                    while (lezer.Read())
                        regels.Add(Enumerable.Range(0, lezer.FieldCount).Select(lezer.GetValue).ToArray());
            }
            catch (Exception ex)
            {
                TaskDialog.Show("Fout", "Excel data niet te lezen: " + ex.Message);
                return;
            }
            // Index 0 of cbProduct is the roof product. Any other index builds wall types.
            bool dak = cbProduct.SelectedIndex == 0;
            Document doc;
            try
            {
                doc = mUIApp.Application.OpenDocumentFile(tbTemplate.Text);
            }
            catch (Exception ex)
            {
                TaskDialog.Show("Fout", "Template niet te openen: " + ex.Message);
                return;
            }
            // A type whose GetCompoundStructure is null cannot take a layer build-up. The first
            // layered type is therefore duplicated for every row.
            var basis = new FilteredElementCollector(doc).OfClass(dak ? typeof(RoofType) : typeof(WallType)).Cast<HostObjAttributes>().FirstOrDefault(t => t.GetCompoundStructure() != null);
            if (basis == null)
            {
                // The template is closed without saving, so a failed run leaves the file as it
                // was.
                doc.Close(false);
                TaskDialog.Show("Fout", "Het template heeft geen " + (dak ? "daktype" : "wandtype") + " met een opbouw.");
                return;
            }
            stoppen = false;
            // The bar moves one step per data row. A sheet of 11 rows (header plus 10) gives
            // Maximum 10, and an empty sheet gives 0 instead of -1.
            progressBar1.Maximum = Math.Max(regels.Count - 1, 0);
            int aantal = 0;
            using (Transaction t = new Transaction(doc, "NorlaRex"))
            {
                t.Start();
                foreach (object[] regel in regels.Skip(1))
                {
                    // Pumping window messages keeps the form responsive and lets stoppen change
                    // during the loop.
                    System.Windows.Forms.Application.DoEvents();
                    if (stoppen) break;
                    progressBar1.Value++;
                    string naam = Tekst(regel, kolom('A'));
                    // A row with an empty column A is skipped and not counted in aantal.
                    if (naam.Length == 0) continue;
                    var type = (HostObjAttributes)basis.Duplicate(naam);
                    if (dak) maakDakOpbouw(doc, (RoofType)type, Tekst(regel, kolom('B')));
                    else maakWandOpbouw(doc, (WallType)type, Tekst(regel, kolom('B')));
                    // Column numbers are 1-based, since Tekst reads regel[k - 1]. Empty cells,
                    // unknown header names and read-only parameters keep the value copied from
                    // basis, and ElementId parameters are never set.
                    for (int k = kolom('C'); k <= regel.Length; k++)
                    {
                        Parameter p = getParameter(type, Tekst(regels[0], k));
                        string waarde = Tekst(regel, k);
                        if (p == null || p.IsReadOnly || waarde.Length == 0) continue;
                        if (p.StorageType == StorageType.String) p.Set(waarde);
                        else if (p.StorageType == StorageType.Double) p.Set(ZenneZo.Utils.doubleParse(waarde));
                        else if (p.StorageType == StorageType.Integer) p.Set(ZenneZo.Utils.intParse(waarde));
                    }
                    aantal++;
                }
                if (stoppen)
                {
                    // Stopping rolls back every type made in this run, and nothing is saved.
                    t.RollBack();
                    doc.Close(false);
                    return;
                }
                t.Commit();
            }
            string pad = Path.Combine(tbSaveLocatie.Text, "NorlaRex " + cbProduct.Text + ".rvt");
            // An existing file of the same name is overwritten. For example, product
            // "Wandisolatie" writes "NorlaRex Wandisolatie.rvt".
            doc.SaveAs(pad, new SaveAsOptions { OverwriteExistingFile = true });
            doc.Close(false);
            lbSaveInfo.Text = aantal + " types bewaard in " + pad;
        }

        /// <summary>
        /// InvariantCulture turns an Excel number 2.5 into "2.5" whatever the Windows culture. Null
        /// or DBNull cells give "", and so does a column past the end of the row.
        /// </summary>
        private static string Tekst(object[] regel, int k) => k <= regel.Length ? Convert.ToString(regel[k - 1], CultureInfo.InvariantCulture)?.Trim() ?? "" : "";
    }
}
