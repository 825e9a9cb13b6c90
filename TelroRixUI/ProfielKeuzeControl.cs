/*
 * Lets the user pick a profile set from two views kept in step: a name list on the left,
 * optionally grouped, and a virtual icon view of 128-pixel section images on the right. Assigning
 * Profielen resets the item caches and runs Toon, which builds the images first, then the name
 * rows, then sizes the virtual view. The icon view creates its items on demand in
 * RetrieveVirtualItem and finds each image by the set's name. A choice in either view goes through
 * SelectedItem, which raises SelectieVeranderd and then selects the same set in both views.
 * Double-clicks raise ProfielDubbelKlick once something is selected.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using TelroRix;

namespace TelroRixUI
{
    public class ProfielKeuzeControl : UserControl
    {

        /// <summary>
        /// Source list; its order is the index order of the virtual icon view.
        /// </summary>
        private List<DhKozijnProfielSet> mProfielen;
        private DhKozijnProfielSet mSelectedItem;
        private ImageList mImgListProfielen;
        /// <summary>
        /// Optional window of prebuilt items for the virtual view, starting at EersteIndexInCache;
        /// while null, each request builds a new item.
        /// </summary>
        private ListViewItem[] mListCache = null;
        private int EersteIndexInCache;
        private bool mGroepGat;
        private bool mKwartSlagDraaien;
        private bool mSpiegelen;

        private IContainer components = null;
        private SplitContainer splitContainer1;
        private ListView list_lijst;
        private ListView list_image;
        private ColumnHeader columnHeader1;


        [DllImport("User32.dll")]
        static extern int SendMessage(IntPtr Handle, int wMsg, IntPtr wParam, IntPtr lParam);

        /// <summary>
        /// LVM_SETICONSPACING is 0x1000 + 53 = 0x1035, the list-view message that sets icon
        /// spacing, with the horizontal spacing in the low word of lParam and the vertical spacing
        /// in the high word.
        /// </summary>
        private const int LVM_FIRST = 0x1000;         //List messages
        private const int LVM_SETICONSPACING = (LVM_FIRST + 53);
        /// <summary>
        /// Indices of the virtual view for which an item has been built, each recorded once.
        /// </summary>
        private List<int> mIndexCache = new List<int>();

        public List<DhKozijnProfielSet> Profielen
        {
            get
            {
                return mProfielen;
            }
            set
            {
                // A new list invalidates items built for the old one, so both caches are reset;
                // assigning null resets them but leaves the views as they were.
                mProfielen = value;
                mIndexCache = new List<int>();
                mListCache = null;
                if (mProfielen != null)
                {
                    Toon();
                }
            }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public DhKozijnProfielSet SelectedItem
        {
            set
            {
                // The equality guard ends the loop that the selections below would start, since
                // those selections fire handlers that assign SelectedItem again with the same
                // value.
                if (value != mSelectedItem)
                {
                    mSelectedItem = value;
                    // Listeners hear of the change before either view is updated.
                    if (SelectieVeranderd != null)
                        SelectieVeranderd(this, new DhKozijnProfielKeuzeSelectieVeranderdEventArgs(mSelectedItem));

                    list_lijst.SelectedItems.Clear();
                    list_image.SelectedIndices.Clear();
                    int indexSelected = 0;
                    if (list_lijst.Items.Count > 0)
                    {
                        foreach (ListViewItem item in list_lijst.Items)
                        {
                            // Matching uses EqualsStructuur, so a structurally equal set counts as
                            // the same one, and the first match wins.
                            if ((item.Tag as DhKozijnProfielSet).EqualsStructuur(mSelectedItem))
                            {
                                item.Selected = true;
                                indexSelected = item.Index;
                                list_lijst.EnsureVisible(item.Index);
                                break;
                            }
                        }
                        // The icon view is selected at the row index found in the name list, which
                        // lines up only when both follow the Profielen order; with no match the
                        // index stays 0.
                        list_image.Items[indexSelected].Selected = true;
                        list_image.EnsureVisible(indexSelected);
                        list_image.Invalidate();
                    }
                }
            }
            get
            {
                return mSelectedItem;
            }
        }

        /// <summary>
        /// Read only by MaakProfielAfbeeldingen, so a change to this or KwartSlagDraaien shows at
        /// the next Profielen assignment.
        /// </summary>
        public bool Spiegelen
        {
            get { return mSpiegelen; }
            set { mSpiegelen = value; }
        }
        public bool KwartSlagDraaien
        {
            get { return mKwartSlagDraaien; }
            set { mKwartSlagDraaien = value; }
        }

        public bool GroepeerKaderaansluiting
        {
            get { return mGroepGat; }
            set
            {
                mGroepGat = false;
            }
        }

        /// <summary>
        /// True collapses the name-list panel, leaving only the image view.
        /// </summary>
        [Browsable(true)]
         public bool AlleenGrafisch
         {
             get
             {
                 return splitContainer1.Panel1Collapsed;
             }
             set
             {
                 splitContainer1.Panel1Collapsed = value;
             }
         }


        public ProfielKeuzeControl()
        {
            InitializeComponent();
        }

        private void ProfielKeuzeControl_Load(object sender, EventArgs e)
        {
            // Each icon cell becomes 132 by 152 pixels, 4 wider and 24 taller than the 128-pixel
            // images.
            SetListViewSpacing(list_image, 132, 152);
        }


        private void list_image_CacheVirtualItems(object sender, CacheVirtualItemsEventArgs e)
        {
        }

        private void list_image_Click(object sender, EventArgs e)
        {
            // A click that leaves nothing selected clears SelectedItem, unlike the name-list
            // handler.
            if (list_image.SelectedIndices.Count > 0)
            {
                SelectedItem = list_image.Items[list_image.SelectedIndices[0]].Tag as DhKozijnProfielSet;
            }
            else
            {
                SelectedItem = null;
            }
        }

        private void list_image_DrawItem(object sender, DrawListViewItemEventArgs e)
        {
        }

        /// <summary>
        /// Needed for VirtualMode: the view asks for each index it shows. An index inside the
        /// mListCache window is served from it; otherwise a new item is built from Profielen.
        /// </summary>
        private void list_image_RetrieveVirtualItem(object sender, RetrieveVirtualItemEventArgs e)
        {
            ImageList imgl = (sender as ListView).LargeImageList;
            if (mListCache != null &&
                e.ItemIndex >= EersteIndexInCache &&
                e.ItemIndex < EersteIndexInCache + mListCache.Length)
            {
                //A cache hit, so get the ListViewItem from the cache instead of making a new one.
                e.Item = mListCache[e.ItemIndex - EersteIndexInCache];
            }
            else
            {
                string profielNaam = Profielen[e.ItemIndex].Naam;
                e.Item = new ListViewItem(Profielen[e.ItemIndex].Naam);
                e.Item.Tag = Profielen[e.ItemIndex];
                // IndexOfKey returns the first image stored under that name, or -1 when there is
                // none, so sets sharing a name show the same image.
                e.Item.ImageIndex = imgl.Images.IndexOfKey(profielNaam);
                if (!mIndexCache.Contains(e.ItemIndex))
                    mIndexCache.Add(e.ItemIndex);
            }
        }

        private void list_lijst_Click(object sender, EventArgs e)
        {
        }

        private void list_lijst_SelectedIndexChanged(object sender, EventArgs e)
        {
            ListView lv = (sender as ListView);
            // A cleared selection returns early and leaves SelectedItem as it is.
            if (lv.SelectedIndices.Count == 0)
                return;
            int index = lv.SelectedIndices[0];
            SelectedItem = lv.Items[index].Tag as DhKozijnProfielSet;
        }

        public delegate void SelectieVeranderdDelegate(object sender, DhKozijnProfielKeuzeSelectieVeranderdEventArgs e);
        public event SelectieVeranderdDelegate SelectieVeranderd;

        public event MouseEventHandler ProfielDubbelKlick;

        private void list_image_ItemSelectionChanged(object sender, ListViewItemSelectionChangedEventArgs e)
        {
            // Reacts only to items becoming selected; deselection events are ignored.
            if (e.IsSelected && e.Item != null)
            {
                SelectedItem = e.Item.Tag as DhKozijnProfielSet;
            }
        }

        private void list_lijst_ClientSizeChanged(object sender, EventArgs e)
        {
            BepaalLijstKolomBreedte();
        }

        private void Toon()
        {
            // Images are rebuilt before the name rows. The icon view gets its size and image list
            // inside BeginUpdate/EndUpdate so it repaints once.
            MaakProfielAfbeeldingen();
            list_lijst.Items.Clear();
            if (Profielen != null)
            {
                ListViewItem lijsitem;
                // Als groepeer Gat aktief is
                if (GroepeerKaderaansluiting)
                {
                    // Haal de losse profielgat in kombinatie met Progielset op.
                    List<string> gatList = new List<string>();
                    // Group names are the distinct PasvormB.Naam values in first-seen order; sets
                    // with B names "A", "B", "A" give groups A, then B.
                    foreach (DhKozijnProfielSet profiel in Profielen)
                    {
                        if (!gatList.Contains(profiel.PasvormB.Naam))
                        {
                            gatList.Add(profiel.PasvormB.Naam);
                        }
                    }
                    foreach (string gat in gatList)
                    {
                        // Haal het groepnaam gat op
                        ListViewGroup item = new ListViewGroup(gat);
                        // selecteer alle profieldsets die wet het gat te maken hebben
                        List<DhKozijnProfielSet> profielSetGegroepeerd;
                        profielSetGegroepeerd = Profielen.Where(c => c.PasvormB.Naam == gat).ToList();
                        // Within a group, sets are sorted by SorteerOpKaderaansluiting, so row
                        // order can differ from the Profielen order.
                        profielSetGegroepeerd.Sorteer(DhKozijnProfielSet.SorteerOpKaderaansluiting);

                        // Voeg de items aan de lijst toe
                        foreach (DhKozijnProfielSet profielset in profielSetGegroepeerd)
                        {
                            lijsitem = new ListViewItem(profielset.Naam);
                            lijsitem.Tag = profielset;
                            lijsitem.Group = item;
                            list_lijst.Items.Add(lijsitem);
                        }
                        //  Voeg de Groep toe aan de Groepenlijst.
                        list_lijst.Groups.Add(item);
                    }
                }
                else
                {
                    // Without grouping, rows follow the Profielen order one to one.
                    foreach (DhKozijnProfielSet profielset in Profielen)
                    {
                        lijsitem = new ListViewItem(profielset.Naam);
                        lijsitem.Tag = profielset;
                        list_lijst.Items.Add(lijsitem);
                    }
                }
            }
            list_image.BeginUpdate();
            // The view will ask RetrieveVirtualItem for indices 0 to Count-1.
            list_image.VirtualListSize = Profielen.Count;
            list_image.LargeImageList = mImgListProfielen;
            list_image.EndUpdate();

            BepaalLijstKolomBreedte();
        }

        private void MaakProfielAfbeeldingen()
        {
            // A new ImageList is built on each call, with images rendered at 128x128.
            mImgListProfielen = new ImageList();
            mImgListProfielen.ImageSize = new Size(128, 128);
            for (int index = 0; index < Profielen.Count; index++)
            {
                DhKozijnProfielSet profiel = Profielen[index];
                // Each section image is copied into a new Bitmap, so the flips below leave the
                // set's own Snede untouched.
                Image image = new Bitmap(Profielen[index].Snede);
                if (KwartSlagDraaien)
                {
                    // When both flags are on, the quarter-turn with flip runs first, then the
                    // 90-degree turn, on the same copy.
                    image.RotateFlip(RotateFlipType.Rotate270FlipX);
                }
                if (Spiegelen)
                {
                    image.RotateFlip(RotateFlipType.Rotate90FlipNone);
                }
                // The set's name is the key that RetrieveVirtualItem looks up.
                mImgListProfielen.Images.Add(profiel.Naam, image);
            }
        }

        private void BepaalLijstKolomBreedte()
        {
            // Keeps the single headerless column 2 pixels inside the client width; it runs again
            // on resize and after refilling.
            list_lijst.Columns[0].Width = list_lijst.ClientSize.Width - 2;
        }


        static long MakeLong(short lowPart, short highPart)
        {
            // Packs two 16-bit values into the lParam layout: for 132 and 152, (152 << 16) | 132 =
            // 0x00980084 = 9961604. The low part goes through ushort so a negative value does not
            // spread sign bits into the high word.
            return (ushort)lowPart | (int)(highPart << 16);
        }

        static void SetListViewSpacing(ListView lst, short x, short y)
        {
            SendMessage(lst.Handle, LVM_SETICONSPACING, IntPtr.Zero, (IntPtr)MakeLong(x, y));
        }

        private void list_image_MouseDoubleClick(object sender, MouseEventArgs e)
        {
            // Raised only when a handler is attached and a set is selected; the list view that was
            // double-clicked is passed as sender.
            if (ProfielDubbelKlick != null)
            {
                if (SelectedItem != null)
                {
                    ProfielDubbelKlick(sender, e);
                }
            }        
        }

        private void list_lijst_MouseDoubleClick(object sender, MouseEventArgs e)
        {
            if (ProfielDubbelKlick != null)
            {
                if (SelectedItem != null)
                {
                    ProfielDubbelKlick(sender, e);
                }
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// VirtualMode on list_image depends on the RetrieveVirtualItem handler wired below;
        /// FixedPanel.Panel1 keeps the name list at 165 pixels when the control resizes.
        /// </summary>
        private void InitializeComponent()
        {
            this.splitContainer1 = new SplitContainer();
            this.list_lijst = new ListView();
            this.columnHeader1 = new ColumnHeader();
            this.list_image = new ListView();
            ((ISupportInitialize)(this.splitContainer1)).BeginInit();
            this.splitContainer1.Panel1.SuspendLayout();
            this.splitContainer1.Panel2.SuspendLayout();
            this.splitContainer1.SuspendLayout();
            this.SuspendLayout();
            // 
            // splitContainer1
            // 
            this.splitContainer1.Dock = DockStyle.Fill;
            this.splitContainer1.FixedPanel = FixedPanel.Panel1;
            this.splitContainer1.Location = new Point(0, 0);
            this.splitContainer1.Name = "splitContainer1";
            // 
            // splitContainer1.Panel1
            // 
            this.splitContainer1.Panel1.Controls.Add(this.list_lijst);
            // 
            // splitContainer1.Panel2
            // 
            this.splitContainer1.Panel2.Controls.Add(this.list_image);
            this.splitContainer1.Size = new Size(516, 369);
            this.splitContainer1.SplitterDistance = 165;
            this.splitContainer1.TabIndex = 0;
            // 
            // list_lijst
            // 
            this.list_lijst.Columns.AddRange(new ColumnHeader[] { this.columnHeader1 });
            this.list_lijst.Dock = DockStyle.Fill;
            this.list_lijst.HeaderStyle = ColumnHeaderStyle.None;
            this.list_lijst.HideSelection = false;
            this.list_lijst.Location = new Point(0, 0);
            this.list_lijst.Name = "list_lijst";
            this.list_lijst.ShowItemToolTips = true;
            this.list_lijst.Size = new Size(165, 369);
            this.list_lijst.TabIndex = 0;
            this.list_lijst.UseCompatibleStateImageBehavior = false;
            this.list_lijst.View = View.Details;
            this.list_lijst.SelectedIndexChanged += new EventHandler(this.list_lijst_SelectedIndexChanged);
            this.list_lijst.ClientSizeChanged += new EventHandler(this.list_lijst_ClientSizeChanged);
            this.list_lijst.Click += new EventHandler(this.list_lijst_Click);
            this.list_lijst.MouseDoubleClick += new MouseEventHandler(this.list_lijst_MouseDoubleClick);
            // 
            // columnHeader1
            // 
            this.columnHeader1.Width = 213;
            // 
            // list_image
            // 
            this.list_image.Activation = ItemActivation.OneClick;
            this.list_image.Dock = DockStyle.Fill;
            this.list_image.HideSelection = false;
            this.list_image.Location = new Point(0, 0);
            this.list_image.Name = "list_image";
            this.list_image.ShowItemToolTips = true;
            this.list_image.Size = new Size(347, 369);
            this.list_image.TabIndex = 0;
            this.list_image.TileSize = new Size(128, 128);
            this.list_image.UseCompatibleStateImageBehavior = false;
            this.list_image.VirtualMode = true;
            this.list_image.CacheVirtualItems += new CacheVirtualItemsEventHandler(this.list_image_CacheVirtualItems);
            this.list_image.ItemSelectionChanged += new ListViewItemSelectionChangedEventHandler(this.list_image_ItemSelectionChanged);
            this.list_image.RetrieveVirtualItem += new RetrieveVirtualItemEventHandler(this.list_image_RetrieveVirtualItem);
            this.list_image.Click += new EventHandler(this.list_image_Click);
            this.list_image.MouseDoubleClick += new MouseEventHandler(this.list_image_MouseDoubleClick);
            // 
            // ProfielKeuzeControl
            // 
            this.AutoScaleMode = AutoScaleMode.None;
            this.Controls.Add(this.splitContainer1);
            this.Name = "ProfielKeuzeControl";
            this.Size = new Size(516, 369);
            this.Load += new EventHandler(this.ProfielKeuzeControl_Load);
            this.splitContainer1.Panel1.ResumeLayout(false);
            this.splitContainer1.Panel2.ResumeLayout(false);
            ((ISupportInitialize)(this.splitContainer1)).EndInit();
            this.splitContainer1.ResumeLayout(false);
            this.ResumeLayout(false);
        }
    }
}
