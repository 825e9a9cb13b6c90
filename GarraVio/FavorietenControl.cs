/*
 * Holds a list of favourite documents, shown by name and tracked by key. Initialiseer and
 * Toevoegen add BoxItems that carry each Document's Naam as text and its Key as tag, and GeefKeys
 * reads those tags back in list order. Selecting an item stores its key in KeyVanSelectie and
 * raises ToonArtikel, so a listener reads the key from that property. The toolbar button removes
 * the selected item after a yes answer.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace GarraVio
{
    /// <summary>
    /// ListBox shows each item through ToString, which returns Text, while Tag holds the value that
    /// is read back later.
    /// </summary>
    public class BoxItem
    {
        private string text;

        public string Text
        {
            get { return text; }
            set { text = value; }
        }
        private object tag;

        public object Tag
        {
            get { return tag; }
            set { tag = value; }
        }

        public BoxItem(string txt, object tag)
        {
            Text = txt;
            Tag = tag;
        }

        public override string ToString()
        {
            return Text;
        }
    }

    public partial class FavorietenControl : UserControl
    {

        private string keyVanSelectie;

        public string KeyVanSelectie
        {
            get { return keyVanSelectie; }
        }

        public event EventHandler ToonArtikel;
        public FavorietenControl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// A null list adds nothing, and the delete button state is set afterwards either way.
        /// </summary>
        public void Initialiseer(List<string> favorieten)
        {
            if (favorieten != null)
            {
                foreach (string s in favorieten)
                {
                    GarraVio.Model.Document doc = new Model.Document(s);
                    Toevoegen(doc);
                }
            }
            ZetVerwijderButtonStatus();
        }

        public List<string> GeefKeys()
        {
            List<string> Resultaat = new List<string>();
            for (int i = 0; i < favorietenListBox.Items.Count; i++)
            {
                string key = GeefKeyVanListBoxIndex(i);
                Resultaat.Add(key);
            }
            return Resultaat;
        }

        public void Toevoegen(GarraVio.Model.Document fav)
        {
            BoxItem item = new BoxItem(fav.Naam, fav.Key);
            this.favorietenListBox.Items.Add(item);
        }

        /// <summary>
        /// Only a non-null selection updates KeyVanSelectie and raises ToonArtikel; the button is
        /// updated either way, so losing the selection disables it.
        /// </summary>
        private void favorietenListBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (favorietenListBox.SelectedItem != null)
            {

                keyVanSelectie = GeefKeyVanListBoxIndex(favorietenListBox.SelectedIndex);
                OnToonArtikel();
            }
            ZetVerwijderButtonStatus();
        }

        private void verwijderFavorietToolStripButton_Click(object sender, EventArgs e)
        {
            if (MessageBox.Show("Weet u zeker dat u deze favoriet wilt verwijderen?", "Vraag", MessageBoxButtons.YesNo) == DialogResult.Yes)
            {
                favorietenListBox.Items.RemoveAt(favorietenListBox.SelectedIndex);
            }
        }

        private string GeefKeyVanListBoxIndex(int index)
        {
            // Each item must be a BoxItem, as Toevoegen adds them.
            return ((BoxItem)(favorietenListBox.Items[index])).Tag.ToString();
        }

        private void ZetVerwijderButtonStatus()
        {
            verwijderFavorietToolStripButton.Enabled = (favorietenListBox.SelectedIndex > -1);
        }

        private void OnToonArtikel()
        {
            if (ToonArtikel != null)
            {
                ToonArtikel(this, EventArgs.Empty);
            }
        }


    }
}
