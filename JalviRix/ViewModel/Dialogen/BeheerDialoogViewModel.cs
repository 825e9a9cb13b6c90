/*
 * Runs maintenance jobs and shows their log and progress. Each command passes a long-running
 * BeheerDiensten or RapportageDiensten job to Context.SubmitObjectDocument, together with a
 * BeheerResultaat. That object's callbacks add rows to LogItems and set Voortgang and
 * VoortgangTotaal. MaakVoorBeheer and MaakVoorVoortgang differ only in whether BeheerKnoppenActief
 * is set. DoeBeheerCommand uses the m_Bezig flag so that a new job is ignored while one is
 * running. The collected log can be copied to the clipboard as tab-separated text.
 */
using System;
using System.Text;
using System.Windows;
using System.Windows.Forms;
using JalviRix.ObjectenLaag;
using static JalviRix.ObjectenLaag.BeheerDiensten;
using JalviRix.ViewModel.Events;
using GalaSoft.MvvmLight.Command;
using DataFormats = System.Windows.Forms.DataFormats;

namespace JalviRix.ViewModel.Dialogen
{
    /// <summary>
    /// One log line as reported by a maintenance job; Info carries the job's boolean flag and is
    /// not part of the clipboard text.
    /// </summary>
    public class LogItemViewModel : VullenViewModelBase
    {
        public string Tag { get; set; }
        public string Object { get; set; }
        public string Details { get; set; }
        public bool Info { get; set; }
    }

    public class BeheerDialoogViewModel : DialoogViewModel
    {
        /// <summary>
        /// Private so that instances are made only through the two factories below; the OK button
        /// is enabled from the start.
        /// </summary>
        private BeheerDialoogViewModel()
        {
            KanOk = true;
        }

        /// <summary>
        /// Dialog variant with the maintenance buttons enabled; LogItems must exist before any
        /// reporting callback adds to it.
        /// </summary>
        public static BeheerDialoogViewModel MaakVoorBeheer()
        {
            return new BeheerDialoogViewModel { LogItems = new ObservableCollectionEx<LogItemViewModel>(), BeheerKnoppenActief = true  };
        }

        /// <summary>
        /// Progress-only variant: BeheerKnoppenActief stays at its default false.
        /// </summary>
        public static BeheerDialoogViewModel MaakVoorVoortgang()
        {
            return new BeheerDialoogViewModel { LogItems = new ObservableCollectionEx<LogItemViewModel>() };
        }

        private double _VoortgangTotaal;
        private double _Voortgang;
        private string _Tekst;

        public string Tekst
        {
            get => _Tekst;
            set
            {
                _Tekst = value;
                RaisePropertyChanged("Tekst");
            }
        }

        /// <summary>
        /// Resets both progress values to 0 and builds a reporting object from three callbacks: one
        /// turns (tag, object, details, info) into a LogItemViewModel in LogItems, one replaces the
        /// total, and one adds a step. For example, total 10 followed by steps 2 and 3 gives
        /// Voortgang 5.
        /// </summary>
        public BeheerResultaat MaakUIReporting()
        {
            Voortgang = 0;
            VoortgangTotaal = 0;

            BeheerResultaat reporting = BeheerDiensten.MaakReportingObject(
                (s1, s2, s3, b1) =>
                {
                    var logItem = new LogItemViewModel {Tag = s1, Object = s2, Details = s3, Info = b1 };
                    LogItems.Add(logItem);
                },
                d =>
                {
                    VoortgangTotaal = d;
                },
                d =>
                {
                    // Steps add up rather than replace, so the job reports deltas; the reset at
                    // the top keeps a second run from starting where the first one ended.
                    Voortgang += d;
                });
            return reporting;
        }

        public double VoortgangTotaal
        {
            get => _VoortgangTotaal;
            set
            {
                if (_VoortgangTotaal != value)
                {
                    _VoortgangTotaal = value;
                }
                // Raised even when the value is unchanged, so a bound progress bar is told about
                // every total the job reports.
                RaisePropertyChanged("VoortgangTotaal");
            }
        }

        public double Voortgang
        {
            get => _Voortgang;
            set
            {
                _Voortgang = value;
                RaisePropertyChanged("Voortgang");
            }
        }


        /// <summary>
        /// Guards against starting a second job before the first one has finished; it is set before
        /// submitting and cleared only after the action returns.
        /// </summary>
        private bool m_Bezig = false;
        public void DoeBeheerCommand(Action<BeheerResultaat> action)
        {
            if (!m_Bezig)
            {
                m_Bezig = true;
                Context.SubmitObjectDocument(() =>
                {
                    // The reporting object is created inside the submitted work, so the progress
                    // reset happens when the job actually starts and not when it is queued.
                    BeheerResultaat reporting = MaakUIReporting();
                    action.Invoke(reporting);
                    m_Bezig = false;
                });
            }
        }

        public RelayCommand VerwijderenCommand
        {
            get
            {
                // A new RelayCommand is built on every read of this property; the value 95 is
                // passed unchanged to BeheerDiensten.
                return new RelayCommand(() =>
                {
                    DoeBeheerCommand((reporting) => BeheerDiensten.VerwijderAlleBouwObjectenBovenPopulariteit(reporting, 95));
                } );

            }
        }

        /// <summary>
        /// Opens the wizard editor for the wizards.xml file under the database location. No dialog
        /// is shown when WizardsXMLEditViewModel.Maak returns null.
        /// </summary>
        private void Run_WizardsXML()
        {
            var loc = DocumentDiensten.GeefDatabaseLokatie();
            // The path is built by plain concatenation, so GeefDatabaseLokatie is expected to
            // return a folder without a trailing backslash.
            var filename = loc + "\\Data\\Wizards\\wizards.xml";
            var vm = WizardsXMLEditViewModel.Maak(filename);
            if (vm != null)
            {
                ToonDialoogEvent.Stuur("WizardsXMLEditView", "Wizard eigenschappen", vm);
            }
        }

        public RelayCommand WizardsXMLCommand
        {
            get
            {
                return new RelayCommand(() =>
                {
                    Run_WizardsXML();
                } );
            }
        }

        public RelayCommand VerkleinDatabaseCommand
        {
            get
            {
                return new RelayCommand(() =>
                {
                    DoeBeheerCommand((reporting) => BeheerDiensten.VerkleinDatabase(reporting));
                } );
            }
        }

        public ObservableCollectionEx<LogItemViewModel> LogItems { get; private set; }

        public RelayCommand KopieerNaarClipboard
        {
            get
            {
                return new RelayCommand(() =>
                {
                    KopieerNaarKlembord();
                } );
            }
        }

        /// <summary>
        /// Writes one line per log item, with Tag, Object and Details separated by tabs. An empty
        /// log puts an empty string on the clipboard.
        /// </summary>
        private void KopieerNaarKlembord()
        {
            var sb = new StringBuilder();
            foreach (var item in LogItems)
            {
                sb.AppendLine(item.Tag + "\t" + item.Object + "\t" + item.Details);
            }
            try
            {
                System.Windows.Clipboard.SetData(DataFormats.Text, sb.ToString());
            }
            catch (Exception e)
            {
                // A failing clipboard call is caught and reported to the user with the exception
                // text, so copying never throws out of the command.
                GebruikerBerichtEvent.Stuur("Kon tekst niet op klembord plaatsen" + e.ToString());
            }
        }

        public RelayCommand MaakSoortOverzichtCommand
        {
            get
            {
                return new RelayCommand(() =>
                {
                    FolderBrowserDialog dialog = new FolderBrowserDialog();
                    dialog.Description = "Geef de directory aan waar de lijsten moeten komen";
                    dialog.RootFolder = Environment.SpecialFolder.MyComputer;
                    // Nothing happens when the folder dialog is cancelled.
                    if (dialog.ShowDialog() == DialogResult.OK)
                    {
                        // Unlike DoeBeheerCommand, the reporting object is made before submitting
                        // and m_Bezig is not used, so this report can be started while a job is
                        // running.
                        BeheerResultaat reporting = MaakUIReporting();
                        Context.SubmitObjectDocument(() =>
                        {
                            RapportageDiensten.GenereerAlleEboRapporten(dialog.SelectedPath, reporting);

                            // The completion message is handed to Context.SubmitUI after report
                            // generation returns.
                            Context.SubmitUI(() =>
                            {
                                System.Windows.Forms.MessageBox.Show("Klaar met genereren");
                            });
                        });
                    }

                }
                );
            }
        }


        /// <summary>
        /// Only MaakVoorBeheer sets this to true; the setter is private, so it stays fixed for the
        /// life of the dialog.
        /// </summary>
        public bool BeheerKnoppenActief { get; private set; }
    }
}
