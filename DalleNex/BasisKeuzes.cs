/*
 * Shows four cascading list boxes. A choice in one list refills every list after it through
 * VulVanaf, and a new DataContext refills all four from the view model's applications. While
 * filling, mVullen is raised so that the selection changes caused by filling start no nested
 * refill. mInhoud holds the keys behind each level's shown names, so a selected row maps back to a
 * key. The other two controls fill on demand: through a callback given to the view model, or when
 * Ververs is called.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Controls;
using LantaLio;

namespace DalleNex
{
    /// <summary>
    /// First wizard step: the lists toepassing, basistype, categorie and kenmerk of the SchillenViewModel (DataContext), each
    /// filled from the choice in the list before it, starting on the view model's initial selections.
    /// GeselecteerdeSchil is the shell the wizard edits.
    /// </summary>
    public partial class BasisKeuzes : UserControl
    {
        public static DhSchil GeselecteerdeSchil;
        public string SchilNaam { get; set; }
        public event EventHandler EventSelectieGewijzigd;

        private readonly ListBox[] mLijsten = { new ListBox(), new ListBox(), new ListBox(), new ListBox() };
        private readonly Dictionary<int, string>[] mInhoud = { new Dictionary<int, string>(), new Dictionary<int, string>(), new Dictionary<int, string>(), new Dictionary<int, string>() };
        private bool mVullen;

        public BasisKeuzes()
        {
            var Paneel = new StackPanel { Orientation = Orientation.Horizontal };
            for (int i = 0; i < mLijsten.Length; i++)
            {
                // Copied per iteration because all lambdas would otherwise share the single loop
                // variable i.
                int Nivo = i;
                mLijsten[i].MinWidth = 180;
                // For the last list Nivo + 1 is 4, so the loop does nothing and the choice only
                // raises EventSelectieGewijzigd.
                mLijsten[i].SelectionChanged += (s, e) => { if (!mVullen) VulVanaf(Nivo + 1, null); };
                Paneel.Children.Add(mLijsten[i]);
            }
            Content = Paneel;
            // Without a SchillenViewModel, VulVanaf returns at once and the lists stay as they
            // were.
            DataContextChanged += (s, e) => VulVanaf(0, ViewModel?.m_AlleToepassingen);
        }

        private SchillenViewModel ViewModel => DataContext as SchillenViewModel;

        /// <summary>
        /// Returns -1 when nothing is selected. This relies on a Dictionary's Keys and Values
        /// enumerating in the same order, since ItemsSource was built from Values.
        /// </summary>
        private int Keuze(int Nivo) => mLijsten[Nivo].SelectedIndex < 0 ? -1 : mInhoud[Nivo].Keys.ElementAt(mLijsten[Nivo].SelectedIndex);

        /// <summary>Fills the list at Nivo and those after it; on the first fill each takes the view model's initial selection.</summary>
        private void VulVanaf(int Nivo, Dictionary<int, string> Toepassingen)
        {
            if (ViewModel == null) return;
            // The initial selections are applied only when Toepassingen is given, that is, on the
            // DataContext fill. A refill after a user choice leaves the later lists unselected, so
            // deeper levels are asked with key -1.
            ViewModel.GeefInitieleListBoxSelecties(out int tp, out int bt, out int ct, out int km);
            int[] Initieel = { tp, bt, ct, km };
            mVullen = true;
            for (int i = Nivo; i < mLijsten.Length; i++)
            {
                var Lijst = mInhoud[i];
                // Levels 1 to 3 hand their dictionary to the view model to fill from the keys
                // chosen above.
                if (i == 0) { Lijst.Clear(); foreach (var p in Toepassingen) Lijst.Add(p.Key, p.Value); }
                else if (i == 1) ViewModel.GeefBasisTypesBijToepasingenIndex(Keuze(0), Lijst);
                else if (i == 2) ViewModel.GeefCategorieenBijToepassingEnBasisType(Keuze(0), Keuze(1), Lijst);
                else ViewModel.GeefKenmerkenBijToepassingBasisTypeEnCat(Keuze(0), Keuze(1), Keuze(2), Lijst);
                mLijsten[i].ItemsSource = Lijst.Values.ToList();
                // If the initial basistype key is 7 and level 1 holds keys 3, 7, 9, row 1 is
                // selected.
                if (Toepassingen != null && Lijst.ContainsKey(Initieel[i])) mLijsten[i].SelectedIndex = Lijst.Keys.ToList().IndexOf(Initieel[i]);
            }
            mVullen = false;
            // Raised once per fill, after mVullen is lowered, so listeners see the finished lists.
            EventSelectieGewijzigd?.Invoke(this, EventArgs.Empty);
        }

        public bool LstBoxenGevuldEnSelectiesGemaakt()
        {
            return mLijsten.All(l => l.Items.Count > 0 && l.SelectedIndex >= 0);
        }

        public void EnableDisableListboxen()
        {
            foreach (var l in mLijsten) l.IsEnabled = l.Items.Count > 0;
        }
    }

    /// <summary>The general properties of the shell: the items of the instance its ResultaatController holds.</summary>
    public partial class AlgemeneEigenschappen : UserControl
    {
        public AlgemeneEigenschappenViewModel ViewModel { get; } = new AlgemeneEigenschappenViewModel();
        private readonly ListBox mItems = new ListBox();

        public AlgemeneEigenschappen()
        {
            Content = mItems;
            // The view model calls Vul whenever the list must be refreshed, and Vul reads the
            // instance as it is at that moment.
            ViewModel.ControlVullen = Vul;
        }

        private void Vul()
        {
            var Instantie = ViewModel.ResCtrlr.Instantie;
            mItems.ItemsSource = Instantie == null ? null : Instantie.Items.OfType<DhObject.DhItem>().Select(i => i.Naam + ": " + i.Waarde).ToList();
        }
    }

    /// <summary>The 2D section of the shell chosen in BasisKeuzes.</summary>
    public partial class ViewOpbouw : UserControl
    {
        public ViewOpbouwViewModel ViewModel { get; } = new ViewOpbouwViewModel();

        public void Ververs()
        {
            // Reads the static shell that BasisKeuzes holds, so it shows whatever the wizard last
            // put there.
            var Bitmap = BasisKeuzes.GeselecteerdeSchil?.GeefBasisBitmap();
            if (Bitmap == null) { Content = null; return; }
            var Stroom = new System.IO.MemoryStream();
            Bitmap.Save(Stroom, System.Drawing.Imaging.ImageFormat.Png);
            // Rewound so the decoder reads the PNG from its start.
            Stroom.Position = 0;
            Content = new Image { Source = System.Windows.Media.Imaging.BitmapFrame.Create(Stroom) };
        }
    }
}
