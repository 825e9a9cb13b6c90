/*
 * Offers one menu command that writes the current value as CUF XML to a file the user picks. The
 * command passes the Provider's current item back to ZetNieuwItem with true, then reads the value
 * and requires it to be a DhCuInhoud. After the save dialog is confirmed, it writes the XML from
 * GenereerCufXml. Each failure and the success are reported with a MessageBox. Double-click is not
 * handled and UpdateUI does nothing.
 */
using System.Collections.Generic;
using System.Windows.Forms;
using System.Xml;
using DhCufDef;
using JalviRix.BouwModel;
using JalviRix.Support;
using JalviRix.ViewModel.Gedeeld;
using GalaSoft.MvvmLight.Command;
using MenuItem = JalviRix.ViewModel.Gedeeld.MenuItem;

namespace JalviRix.ViewModel.Waarde
{
    internal class WaardeCufViewModel : WaardeViewModel
    {
        public static WaardeCufViewModel Maak()
        {
            return new WaardeCufViewModel();
        }

        public override List<MenuItem> MijnMenuOpties()
        {
            // Maak CUF
            return new List<MenuItem>
            {
                new MenuItem("Geneeer CUF XML file")
                {
                    Command = MaakCuf
                }
            };
        }

        public override void UpdateUI()
        {
        }

        public override bool DubbelKlik(bool voorBereik)
        {
            return false;
        }

        public RelayCommand MaakCuf
        {
            get
            {
                // A new command is created on every read of MaakCuf.
                return new RelayCommand(() =>
                {
                    Item HuidigItem = Provider.GeefItem();
                    Provider.ZetNieuwItem(HuidigItem, true);

                    // Als we de waarde via Provider.SetWaarde zouden doen gaat het fout.
                    object CUFInhoud = Provider.GeefWaarde();
                    if(CUFInhoud == null)
                    {
                        MessageBox.Show("Geen geldige CUF kunnen maken");
                        return;
                    }
                    // A null value and a value of another type get separate messages, the second
                    // marked (v2).
                    if (!(CUFInhoud is DhCuInhoud cufInhoud))
                    {
                        MessageBox.Show("Geen geldige CUF kunnen maken (v2)");
                        return;
                    }

                    // Maak CUF XML
                    SaveFileDialog saveFileDialog = new SaveFileDialog();
                    // Cancelling the dialog ends the command without writing anything.
                    if (saveFileDialog.ShowDialog() == DialogResult.OK)
                    {
                        double totaalPrijs;
                        XmlDocument cufdoc = cufInhoud.GenereerCufXml(out totaalPrijs);

                        // With a null encoding, XmlTextWriter writes UTF-8 and leaves the encoding
                        // attribute out of the declaration.
                        XmlTextWriter writer = new XmlTextWriter(saveFileDialog.FileName, null);
                        writer.WriteStartDocument();
                        cufdoc.WriteContentTo(writer);
                        writer.WriteEndDocument();
                        writer.Flush();
                        writer.Close();
                        MessageBox.Show("XML gemaakt");
                    }
                });
            }
        }
    }
}
