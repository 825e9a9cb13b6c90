/*
 * A two-page wizard window: the Basis page chooses a shell, the Opbouw page edits its build-up,
 * and only one is visible at a time. Every page switch or Basis selection change calls
 * SchakelKnoppen to recompute the navigation buttons. Window size and maximized state are read
 * from user settings on construction and written back by BewaarGrootte on cancel or finish. When
 * an existing instance is passed in, it becomes the selected shell and the window opens directly
 * on the Opbouw page.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using LantaLio;

namespace DalleNex
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow : Window
    {
        /// <summary>
        /// With no arguments the Basis page starts empty and SchilSoort is the enum's default
        /// value.
        /// </summary>
        public MainWindow(DhObject.DhInstantie ResInstantie = null, WatVoorSchillen SchilSoort = default(WatVoorSchillen))
        {
            this.Height = Properties.Settings.Default.MainWindowHoogte;
            this.Width = Properties.Settings.Default.MainWindowBreedte;
            if (Properties.Settings.Default.MainWIndowMaximized)
            {
                WindowState = WindowState.Maximized;
            }

            // The view model is set before InitializeComponent so bindings in the XAML find it on
            // creation; its constructor also stores the shell kind statically, which later drives
            // help lookup.
            DataContext = new SchillenViewModel(SchilSoort);

            if (ResInstantie != null)
            {
                // The selected shell is set before InitializeComponent, so it is already in place
                // when the XAML controls are constructed.
                BasisKeuzes.GeselecteerdeSchil = new LantaLio.DhSchil(ResInstantie);
            }
            else
            {
                BasisKeuzes.GeselecteerdeSchil = null;
            }

            InitializeComponent();

            // The page's SchilNaam only takes a name when a shell was wrapped; otherwise it is the
            // empty string.
            if (ResInstantie != null && BasisKeuzes.GeselecteerdeSchil != null)
            {
                Basis.SchilNaam = BasisKeuzes.GeselecteerdeSchil.Naam;
            }
            else
            {
                Basis.SchilNaam = "";
            }

            if (Basis != null)
            {
                Basis.EventSelectieGewijzigd += Basis_EventSelectieGewijzigd;
                Basis.Visibility = Visibility.Visible;
            }

            if (Opbouw != null)
            {
                Opbouw.Visibility = Visibility.Hidden;
            }

            SchakelKnoppen();

            // Passing an instance skips the selection page by running the Volgende handler
            // directly; it uses neither sender nor args, so nulls are acceptable.
            if (ResInstantie != null)
            {
                BtnVolgende_Click(null, null);
            }
        }

        private void Basis_EventSelectieGewijzigd(object sender, EventArgs e)
        {
            SchakelKnoppen();
        }

        public SchillenViewModel ViewModel => DataContext as SchillenViewModel;

        private void btnAnnuleren_Click(object sender, RoutedEventArgs e)
        {
            BewaarGrootte();
            Close();
        }

        private void BtnVolgende_Click(object sender, RoutedEventArgs e)
        {
            // The shell name is copied into the Opbouw page's description label before that page
            // becomes visible.
            Opbouw.CtrlOpbEnSpecs.CtrlOpbEnSpecs.LblOmschrijving.Content = Basis.SchilNaam;
            Basis.Visibility = Visibility.Hidden;
            Opbouw.Visibility = Visibility.Visible;
            SchakelKnoppen();
        }

        private void BtnVorige_Click(object sender, RoutedEventArgs e)
        {
            Basis.Visibility = Visibility.Visible;
            Opbouw.Visibility = Visibility.Hidden;
            SchakelKnoppen();
        }

        /// <summary>
        /// Settings are saved and Onvoltooien runs before DialogResult is set, because setting
        /// DialogResult on a dialog opened with ShowDialog closes it.
        /// </summary>
        private void BtnVoltooid_Click(object sender, RoutedEventArgs e)
        {
            BewaarGrootte();
            Opbouw.SchilOpbouwCtrl.Onvoltooien();
            this.DialogResult = true;
        }

        private void Basis_Loaded(object sender, RoutedEventArgs e)
        {
        }

        /// <summary>
        /// When maximized, RestoreBounds holds the normal size, so that size is stored with the
        /// flag and the window restores correctly later.
        /// </summary>
        private void BewaarGrootte()
        {
            if (WindowState == WindowState.Maximized)
            {
                Properties.Settings.Default.MainWindowHoogte = RestoreBounds.Height;
                Properties.Settings.Default.MainWindowBreedte = RestoreBounds.Width;
                Properties.Settings.Default.MainWIndowMaximized = true;
            }
            else
            {
                Properties.Settings.Default.MainWindowHoogte = Height;
                Properties.Settings.Default.MainWindowBreedte = Width;
                Properties.Settings.Default.MainWIndowMaximized = false;
            }
            Properties.Settings.Default.Save();
        }

        /// <summary>
        /// Example: on Basis with incomplete selections, Vorige, Volgende and Voltooien are all
        /// disabled; once complete, Volgende and Voltooien enable. On Opbouw, Volgende is disabled
        /// while Vorige and Voltooien stay enabled whatever bIsCompleet is.
        /// </summary>
        private void SchakelKnoppen()
        {
            Boolean bVorige = true;
            Boolean bVolgende = true;
            Boolean bVoltooien = true;
            Boolean bIsCompleet = Basis.LstBoxenGevuldEnSelectiesGemaakt();

            if (Basis.Visibility == Visibility.Visible)
            {
                bVorige = false;

                if (!bIsCompleet)
                {
                    bVolgende = false;
                    bVoltooien = false;
                }
            }

            if (Opbouw.Visibility == Visibility.Visible)
            {
                bVolgende = false;
            }

            BtnVorige.IsEnabled = bVorige;
            BtnVolgende.IsEnabled = bVolgende;
            // Copying page visibility shows Vorige only on Opbouw and Volgende only on Basis.
            BtnVorige.Visibility = Opbouw.Visibility;
            BtnVolgende.Visibility = Basis.Visibility;
            BtnVoltooien.IsEnabled = bVoltooien;

            Basis.EnableDisableListboxen();
        }
    }
}
