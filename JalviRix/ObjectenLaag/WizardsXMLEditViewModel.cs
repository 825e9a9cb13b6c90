/*
 * Lets a dialog edit the wizard definitions in a Wizards.xml file. Maak opens the file with an
 * exclusive FileStream that stays open for the dialog's lifetime. ReadXML parses the Wizard
 * elements from that stream into WizardObjectViewModel records, and the commands add, remove and
 * re-read rows. On OK, CheckOpdoublures blocks duplicate names with a warning that hides itself
 * after four seconds; otherwise the stream is closed and WriteXML rewrites the whole file. The
 * file name, selection, stream, reader and timer sit in static fields, so all instances share
 * them.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.IO;
using System.Xml;
using System.Xml.XPath;

using System.Windows.Forms;
using System.Windows.Threading;

using System.Timers;

using GalaSoft.MvvmLight.Command;

using JalviRix.ViewModel.Dialogen;


namespace JalviRix.ObjectenLaag
{
    // viewmodel voor individuele wizards
    public class WizardObjectViewModel : GalaSoft.MvvmLight.ViewModelBase
        {

            private string varNaam = null;

            /// <summary>
            /// Only Naam raises PropertyChanged. The other properties are plain stored strings
            /// without change notification, and window sizes are kept as text exactly as read from
            /// the XML.
            /// </summary>
            public string Naam
            {
                 get { return varNaam; }
                 set { varNaam = value;  RaisePropertyChanged("Naam"); }
            }

            private string varZoekstring = null;

            public string Zoekstring
            {
                 get { return varZoekstring; }
                 set { varZoekstring = value; }
            }

            private string varWizardeigenschapswaarde = null;

            public string Wizardeigenschapswaarde
            {
                 get { return varWizardeigenschapswaarde; }
                 set { varWizardeigenschapswaarde = value; }
            }

            private string varPad = null;

            public string Pad
            {
                 get { return varPad; }
                 set { varPad = value; }
            }

            private string varEntrypoint = null;

            public string Entrypoint
            {
                 get { return varEntrypoint; }
                 set { varEntrypoint = value; }
            }

            private string varImage = null;

            public string Image
            {
                 get { return varImage; }
                 set { varImage = value; }
            }

            private string varIcon = null;

            public string Icon
            {
                 get { return varIcon; }
                 set { varIcon = value; }
            }
            
            private string varWindowwidth = null;

            public string Windowwidth
            {
                 get { return varWindowwidth; }
                 set { varWindowwidth = value; }
            }

            private string varWindowheight = null;

            public string Windowheight
            {
                 get { return varWindowheight; }
                 set { varWindowheight = value; }
            }

            private string varWindowwidthoffline = null;

            public string Windowwidthoffline
            {
                 get { return varWindowwidthoffline; }
                 set { varWindowwidthoffline = value; }
            }
    
            private string varWindowheightoffline = null;

            public string Windowheightoffline
            {
                 get { return varWindowheightoffline; }
                 set { varWindowheightoffline = value; }
            }   
        }


    public class WizardsXMLEditViewModel : DialoogViewModel
    {
        #region public operations
        /// <summary>
        /// Both failure paths show a message box and return null, so callers must check the result.
        /// A missing file is detected before any stream is opened.
        /// </summary>
        public static WizardsXMLEditViewModel Maak(string xmlWizardsFilename)
        {
            // Initialiseert de viewmodel met alle wizards.
            // Als de XML file niet gevonden wordt, wordt dit gemeld en komt er null terug.

            if (!System.IO.File.Exists(xmlWizardsFilename))
            {
		        string sMes3 = "Wizards.xml (" + xmlWizardsFilename + ") niet aanwezig";
		        string sCap3 = "Wizards.xml niet aanwezig";
		        MessageBoxButtons eKnoppen = MessageBoxButtons.OK; 
                MessageBox.Show (sMes3, sCap3, eKnoppen);
                return null;
            }

            WizardsXMLEditViewModel output = new WizardsXMLEditViewModel();
            output.xmlWizardsFilename = xmlWizardsFilename;

            // open file met een nieuwe stream en lock it zodat andere programma niet in het file kunnen wijzigen
            try
            {
                // FileShare.None keeps the file from being opened elsewhere until OnClose or
                // OnOkCommand closes this stream. Any exception while opening is treated as a lock
                // held by another process.
                fileStream = new FileStream(xmlWizardsFilename, FileMode.Open, FileAccess.Read, FileShare.None);
            }
            catch
            {
                string sMes3 = "Wizards.xml (" + xmlWizardsFilename + ") is gelocked door een ander proces";
                string sCap3 = "Wizards.xml gelocked door ander een proces";
                MessageBoxButtons eKnoppen = MessageBoxButtons.OK;
                MessageBox.Show(sMes3, sCap3, eKnoppen);
                return null;
            }

            // The records are read from the stream just opened, not by opening the file a second
            // time, which the exclusive share mode would refuse.
            output.ReadXML();
            
            // selecteer als default de eerste record in de lijst van wizards
            if (output.WizardObjectList != null && output.WizardObjectList.Count > 0)
            {
                // With an empty or missing list nothing is selected, and the name search then
                // starts from the top.
                output.WizardObject_selected = output.WizardObjectList[0]; 
            }

            output.KanOk = true; 

            return output;
        }

        #endregion public operations

        #region public properties
        // Deze variabel wordt gebruikt in de view bij de foutmelding bij een dubbele naam
        // voor het verbergen of tonen van foutmelding
        private string priv_Red_Error = "Hidden";
        /// <summary>
        /// Holds the text Hidden or Visible for the view. The setter raises no notification, so
        /// Geef_Rode_Warning and ZetRodeWarningUit raise it themselves.
        /// </summary>
        public string Red_Error
        {
            get { return this.priv_Red_Error; }
            set { priv_Red_Error = value; }
        }

        // de zoektekst van de eigenschap waarop gezocht wordt
        private string priv_ZoekTekst = "";
        public string ZoekTekst
        {
            get { return this.priv_ZoekTekst;}
            // Each assignment searches again, even with the same text, so setting the same text
            // repeatedly moves the selection to the next match.
            set { priv_ZoekTekst = value;
                // zoek volgende record in de viewmodel tot het is gevonden
                ZoekInNaam(value);
            }
        }
        /// <summary>
        /// The match is a case-insensitive substring test on Naam, starting just after the current
        /// selection and wrapping around. With five rows and row 2 selected, rows 3, 4, 0 and 1 are
        /// checked; the selected row itself is not. Null or empty text changes nothing.
        /// </summary>
        private void ZoekInNaam(string zoekstring)
        {

            if (zoekstring != null && zoekstring.Length>0 && WizardObjectList != null)
            {
                int ibegin = 0;
                int iantalRecords = WizardObjectList.Count;
                // ga vanaf huidig cursor positie verder zoeken
                if (WizardObject_selected != null)
                {
                    ibegin = WizardObjectList.IndexOf(WizardObject_selected);
                }
                // If no match is found in either loop, the selection stays where it was.
                for (int i = ibegin + 1; i < iantalRecords; i++)
                {
                    if (WizardObjectList[i].Naam != null && WizardObjectList[i].Naam.ToLower().Contains(zoekstring.ToLower()))
                    {
                        WizardObject_selected = WizardObjectList[i];
                        RaisePropertyChanged("WizardObject_selected");
                        return;
                    }
                }
                // indien niets gevonden vanaf de cursor positie begin vanaf het begin     
                for (int i = 0; i < ibegin; i++)
                {
                    if (WizardObjectList[i].Naam != null && WizardObjectList[i].Naam.ToLower().Contains(zoekstring.ToLower()))
                    {
                        WizardObject_selected = WizardObjectList[i];
                        RaisePropertyChanged("WizardObject_selected");
                        return;
                    }
                }
           }
        }
        private static string _xmlWizardsFilename = "";
        /// <summary>
        /// The value is stored in a static field that WriteXML reads directly, so it holds the last
        /// file name set by any instance.
        /// </summary>
        public string xmlWizardsFilename
        {
            get { return _xmlWizardsFilename; }
            set { _xmlWizardsFilename = value; }
        }
        // variabel wordt gebruikt in de display
        public ObservableCollection<WizardObjectViewModel> WizardObjectList { get; set; }

        // is het emenent dat geselecteerd wordt in de list
        private static WizardObjectViewModel priv_WizardObject_selected = null;
        public WizardObjectViewModel WizardObject_selected
        {
            // The backing field is static, so the selection survives into the next instance
            // created by Maak.
            get { return priv_WizardObject_selected; }
            set { priv_WizardObject_selected = value; 
            RaisePropertyChanged("WizardObject_selected"); }
        }

        /// <summary>
        /// Melding bij dubbele namen.
        /// </summary>
        public string Doublure { get; set; }
        #endregion


        #region private methods
        // Memberfunctions
        private static ObservableCollection<WizardObjectViewModel> varWizardObjectList;

        
        //<Wizards><Wizard><Naam>titanium</Naam><Entrypoint>VVInvullenVanObjectProdukt</Entrypoint><Image>VVBeamer_Titanium_zw.png</Image><Icon>VVBeamer_Titanium.ico</Icon><Windowwidth>750</Windowwidth><Windowheight>500</Windowheight><Windowwidthoffline>1100</Windowwidthoffline><Windowheightoffline>750</Windowheightoffline></Wizard></Wizards>

        private void ReadXML()
        {
            WizardObjectViewModel recordWizard;

            // Each read builds a new collection and assigns it to the WizardObjectList property at
            // the end. Rows added or removed in the view since the previous read are dropped.
            varWizardObjectList = new ObservableCollection<WizardObjectViewModel>();
            // gebruik XMLReader vanwege snelheid

            fileStream.Seek(0, SeekOrigin.Begin);
            reader = new XmlTextReader(fileStream);
            // With no resolver, external resources referenced by the document are not fetched
            // while parsing.
            reader.XmlResolver = null;

            recordWizard = null;
            bool isOpen = false;
            string sElementname = "";

            // This is a small state machine: isOpen is false between Wizard records, and true from
            // a Wizard start tag up to its end tag.
            while (reader.Read())
            {
                if (!(isOpen))
                {
                    // Outside a record, whitespace and the Wizards root start tag are passed over.
                    // Any other node is ignored unless it opens a Wizard element.
                    if (reader.NodeType == XmlNodeType.Whitespace) continue;

                    // het XML bestand bevat de element Wizards (met of zonder attributen), deze element moeten overgeslagen worden
                    if (reader.NodeType == XmlNodeType.Element && reader.Name == "Wizards") continue;
                    if (reader.NodeType == XmlNodeType.Element && reader.Name == "Wizards" && reader.NodeType == XmlNodeType.EndElement) continue;

                    if (reader.NodeType == XmlNodeType.Element && reader.Name == "Wizard" &&
                        reader.NodeType == XmlNodeType.Element)
                    {
                        // A Wizard start tag begins a fresh record whose fields stay null until a
                        // matching child text is read.
                        recordWizard = new WizardObjectViewModel();
                        isOpen = true;
                    }
                }
                else
                {
                    if (isOpen && reader.NodeType != XmlNodeType.Whitespace)
                    {
                        if (reader.Name == "Wizard" && reader.NodeType == XmlNodeType.EndElement)
                        {
                            // The record is added to the list only when its closing Wizard tag is
                            // reached. Attributes are never read, since the reader's Read call
                            // does not visit them as nodes.
                            varWizardObjectList.Add(recordWizard);
                            isOpen = false;
                        }
                        else
                        {

                            if (reader.NodeType == XmlNodeType.Element)
                            {
                                // The last child element name is remembered, so the following text
                                // node knows which field it belongs to.
                                sElementname = reader.Name;
                            }
                            else if (reader.NodeType == XmlNodeType.EndElement)
                            {
                            }
                            else if (reader.NodeType == XmlNodeType.Text)
                            {
                                // zet de waarden in het record
                                switch (sElementname.ToLower())
                                {
                                    case "naam":
                                        recordWizard.Naam = reader.Value;
                                        break;

                                    case "zoekstring":
                                        recordWizard.Zoekstring = reader.Value;
                                        break;

                                    case "wizardeigenschapswaarde":
                                        recordWizard.Wizardeigenschapswaarde = reader.Value;
                                        break;

                                    case "pad":
                                        recordWizard.Pad = reader.Value;
                                        break;

                                    case "entrypoint":
                                        recordWizard.Entrypoint = reader.Value;
                                        break;

                                    case "image":
                                        recordWizard.Image = reader.Value;
                                        break;

                                    case "icon":
                                        recordWizard.Icon = reader.Value;
                                        break;

                                    case "windowwidth":
                                        recordWizard.Windowwidth = reader.Value;
                                        break;

                                    case "windowheight":
                                        recordWizard.Windowheight = reader.Value;
                                        break;

                                    case "windowwidthoffline":
                                        recordWizard.Windowwidthoffline = reader.Value;
                                        break;

                                    case "windowheightoffline":
                                        recordWizard.Windowheightoffline = reader.Value;
                                        break;
                                    default:
                                        break;
                                }
                            }
                        }
                    }
                }
            }

            // zet de nieuwe collection in de viewmodel
            WizardObjectList = varWizardObjectList;
            // The list was assigned through a property that does not notify, so the change is
            // announced here for the view.
            RaisePropertyChanged("WizardObjectList");
        }

        private void WriteXML()
        {
            // sla de nieuwe wijzigingen op.
            XmlWriterSettings settings = new XmlWriterSettings();
            // The file is written with tab indentation, without an XML declaration, and with each
            // attribute on its own line.
            settings.Indent = true;
            settings.IndentChars = ("\t");
            settings.OmitXmlDeclaration = true;
            settings.NewLineOnAttributes = true;

            // Writing to the file name requires the exclusive read stream to be closed first;
            // OnOkCommand closes it before calling this method.
            using (XmlWriter writer = XmlWriter.Create(_xmlWizardsFilename, settings))
            {
                writer.WriteStartDocument();
                writer.WriteStartElement("Wizards");
                // Every row becomes one Wizard element in list order. Most fields are written only
                // when they are neither null nor empty, so such a value comes back as null on the
                // next read.
                foreach (WizardObjectViewModel VVwizardObject in WizardObjectList)
                {
                    writer.WriteStartElement("Wizard");

                    // de naam is verplicht in de XML
                    if (VVwizardObject.Naam != null && VVwizardObject.Naam != "")
                    {
                        // A wizard with an empty name gets no Naam element at all, while its other
                        // fields are still written.
                        writer.WriteElementString("Naam", VVwizardObject.Naam);
                    }

                    // een entry in de XML krijgt alleen een zoekstring als deze specifiek ingevuld is.
                    if (VVwizardObject.Zoekstring != null && VVwizardObject.Naam != "")
                    {
                        writer.WriteElementString("Zoekstring", VVwizardObject.Zoekstring);
                    }

                    if (VVwizardObject.Wizardeigenschapswaarde != null && VVwizardObject.Wizardeigenschapswaarde != "")
                    {
                      writer.WriteElementString("Wizardeigenschapswaarde", VVwizardObject.Wizardeigenschapswaarde);
                    }

                    if (VVwizardObject.Pad != null && VVwizardObject.Pad != "")
                    {
                        writer.WriteElementString("Pad", VVwizardObject.Pad);
                    }

                    if (VVwizardObject.Entrypoint != null && VVwizardObject.Entrypoint != "")
                    {
                        writer.WriteElementString("Entrypoint", VVwizardObject.Entrypoint);
                    }

                    if (VVwizardObject.Image != null && VVwizardObject.Image != "")
                    {
                        writer.WriteElementString("Image", VVwizardObject.Image);
                    }

                    if (VVwizardObject.Icon != null && VVwizardObject.Icon != "")
                    {
                        writer.WriteElementString("Icon", VVwizardObject.Icon);
                    }

                    if (VVwizardObject.Windowwidth != null && VVwizardObject.Windowwidth != "")
                    {
                        writer.WriteElementString("Windowwidth", VVwizardObject.Windowwidth.ToString());
                    }

                    if (VVwizardObject.Windowheight != null && VVwizardObject.Windowheight != "")
                    {
                        writer.WriteElementString("Windowheight", VVwizardObject.Windowheight.ToString());
                    }

                    if (VVwizardObject.Windowwidthoffline != null && VVwizardObject.Windowwidthoffline != "")
                    {
                        writer.WriteElementString("Windowwidthoffline", VVwizardObject.Windowwidthoffline.ToString());
                    }

                    if (VVwizardObject.Windowheightoffline != null && VVwizardObject.Windowheightoffline != "")
                    {
                        writer.WriteElementString("Windowheightoffline", VVwizardObject.Windowheightoffline.ToString());
                    }

                    writer.WriteEndElement();
                }

                writer.WriteEndElement();
                writer.WriteEndDocument();
            }
        }

        private string CheckOpdoublures()
        {
            // The Hashtable is used only as a set of names already seen; the stored values are
            // null.
            System.Collections.Hashtable hashTable = new System.Collections.Hashtable();
            
            foreach (WizardObjectViewModel VVWizardObject in WizardObjectList)
            {
                if (VVWizardObject.Naam == null) continue;
                // Names are compared exactly and case-sensitively. The first name that occurs a
                // second time is returned; null names are skipped, and the empty string signals no
                // duplicates.
                if (hashTable.ContainsKey(VVWizardObject.Naam))
                {
                    return VVWizardObject.Naam;
                }
                else
                {
                    hashTable.Add(VVWizardObject.Naam, null);
                }
            }
            return "";
        }

        /// <summary>
        /// Shows the red warning with the duplicate name, then starts a 4000 ms timer whose handler
        /// hides the warning again.
        /// </summary>
        private void Geef_Rode_Warning(string Doublure)
        {
            this.Red_Error = "Visible";
            RaisePropertyChanged("Red_Error");
            this.Doublure = "Dubbele namen niet toegestaan: " + Doublure;
            RaisePropertyChanged("Doublure");
            // A new timer is created on every call and stored in the static field, so the handler
            // stops the timer the field refers to when it fires.
            myTimer = new System.Timers.Timer();
            myTimer.Elapsed += new ElapsedEventHandler(DisplayTimeEvent);
            myTimer.Interval = 4000;
            myTimer.Start();

        }

        // Specify what is to happen when the Elapsed event is raised.
        public void DisplayTimeEvent(object source, ElapsedEventArgs e)
        {
            // The timer is stopped on its first tick, so the warning is hidden only once rather
            // than every four seconds.
            myTimer.Stop();
            ZetRodeWarningUit();
        }

        /// <summary>
        /// Only Red_Error is reset; the Doublure text keeps its last message.
        /// </summary>
        public void ZetRodeWarningUit()
        {
            this.Red_Error = "Hidden";
            RaisePropertyChanged("Red_Error");
        }

        #endregion private methods

        #region Commands

        // rij verwijderen
        public GalaSoft.MvvmLight.Command.RelayCommand VerwijderRecord
        {
            get
            {
                // Each read of the property returns a new command. Deleting does nothing when
                // there is no list, no rows or no selection.
                return new GalaSoft.MvvmLight.Command.RelayCommand(() =>
                 {
                     if (WizardObjectList != null && WizardObjectList.Count > 0 && WizardObject_selected != null)
                     {
                         WizardObjectList.Remove(WizardObject_selected);

                         RaisePropertyChanged("WizardObjectList");
                     }
                 });
            }
        }

        /// <summary>
        /// A per-instance counter, so the generated names are numbered 1, 2, 3 and so on within one
        /// dialog.
        /// </summary>
        int nieuw_counter = 0;
        // rij toevoegen

        public GalaSoft.MvvmLight.Command.RelayCommand VoegToeRecord
        {
            get
            {
                return new GalaSoft.MvvmLight.Command.RelayCommand(() =>
                {
                    WizardObjectViewModel nieuweWizard = new WizardObjectViewModel();
                    // Generated names can still clash with existing ones; CheckOpdoublures catches
                    // such clashes when OK is pressed.
                    nieuweWizard.Naam = "Nieuwe wizard " + (++nieuw_counter).ToString();
                    // A missing or empty list is replaced by a new collection containing only the
                    // new row; otherwise the row is appended.
                    if (WizardObjectList != null && WizardObjectList.Count > 0)
                    {
                        WizardObjectList.Add(nieuweWizard);
                    }
                    else
                    {
                        ObservableCollection<WizardObjectViewModel> newWizardObjectList = new ObservableCollection<WizardObjectViewModel>();
                        newWizardObjectList.Add(nieuweWizard);
                        WizardObjectList = newWizardObjectList;
                    }
                    RaisePropertyChanged("WizardObjectList");
                });
            }
        }

        // lees wizards in


        public GalaSoft.MvvmLight.Command.RelayCommand LeesXMLWizardsIn
        {
            get
            {
                return new GalaSoft.MvvmLight.Command.RelayCommand(() =>
                {
                    // Re-reading discards all unsaved edits and reloads from the locked stream,
                    // then selects the first row when there is one.
                    ReadXML();
                    if (WizardObjectList != null && WizardObjectList.Count > 0)
                    {
                        WizardObject_selected = WizardObjectList[0];
                    }
                });
            }
        }

        #endregion

        /// <summary>
        /// Returns false and shows the warning when a duplicate name exists; otherwise it hides any
        /// warning and returns true.
        /// </summary>
        private bool SetDoublureWarning()
        {
            string doublure = CheckOpdoublures();
           if (doublure != "")
           {
               Geef_Rode_Warning(doublure);
               return false;
           }
           else
           {
               ZetRodeWarningUit();
               return true;
           }
        }

        #region DialoogViewModel
        public override void  OnClose()
        {
            // Closing the stream releases the exclusive share on Wizards.xml so other programs can
            // open it again.
            fileStream.Close();
            Cleanup();
        }

        protected override bool OnOkCommand()
        {
            
            // With a duplicate name, nothing is written, the stream stays open and false is
            // returned.
            if (SetDoublureWarning())
             {
                // The exclusive read stream must be closed before WriteXML opens the same file for
                // writing.
                fileStream.Close();
                WriteXML();
                return true;
             }

 	        return false;
        }
        #endregion

        /// <summary>
        /// These static fields are shared by every instance. Maak assigns the stream, ReadXML the
        /// reader, and Geef_Rode_Warning the timer.
        /// </summary>
        private static XmlTextReader reader;
        private static FileStream fileStream;
        private static System.Timers.Timer myTimer;
    }
}
