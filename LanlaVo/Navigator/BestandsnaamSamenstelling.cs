/*
 * Builds the file name and folder for a printed sheet or view of a Revit document. Setting doc and
 * then ViewSheet or View fills the project and sheet fields: number, name and revision. Reading
 * Bestandsnaam or Bestandslocatie then expands a template by replacing %[...] tokens with those
 * fields, the current date or time, and sheet parameter values. The template comes from the
 * configuration properties or, when those are empty, from SOLRADEXProjectUtils. With no name
 * template, a default of project number, sheet number and a timestamp is used, and the location
 * getter resolves relative paths against the project folder and can create the folder.
 */
using Autodesk.Revit.DB;
using ZenneZo;
using System;
using System.IO;

namespace LanlaVo.Navigator
{
    /// <summary>
    /// Dit is de Object die helpt met het samenstellen van een complete bestandsnaam voor een afdruk.
    /// </summary>
    public class BestandsnaamSamenstelling
    {
        private string m_BestandsnaamConfiguratie = string.Empty;
        private string m_BestandsnaamTekenFilter = string.Empty;
        private string m_BestandslocatieConfiguratie = string.Empty;
        private string m_BestandsnaamResultaat = string.Empty;
        private string m_BestandslocatieResultaat = string.Empty;
        /// <summary>
        /// Set by the Bestandslocatie getter; it stays false until that getter has run once.
        /// </summary>
        private bool m_StationBestaat = false;

        private Autodesk.Revit.DB.Document m_doc;
        /// <summary>
        /// Used only when no name template is found: the two formats are joined as
        /// "dd-MM-yyyy_hh-mm-ss" and appended to the default name.
        /// </summary>
        private string datumformat = "dd-MM-yyyy";
        private string tijdformat = "hh-mm-ss";
        private string m_Projectnummer = string.Empty;
        private string m_Projectnaam = string.Empty;
        private string m_Projectadres = string.Empty;
        private string m_BladNummer = string.Empty;
        private string m_BladOmschrijving = string.Empty;
        private string m_Revisie = string.Empty;
        private bool m_MapAanmakenIndienNodig = false;
        private Autodesk.Revit.DB.View m_View;
        private Autodesk.Revit.DB.ViewSheet m_ViewSheet;

        /// <summary>
        /// Project Document waarmee we bezig zijn.
        /// </summary>
        public Autodesk.Revit.DB.Document doc
        {
            get
            {
                return m_doc;
            }
            set
            {
                m_doc = value;
                // Setting doc to null leaves the earlier project values in place. The placeholder
                // texts are cleared so they never end up in a file name, while the address is
                // copied as is.
                if (m_doc != null)
                {
                    Projectnummer = m_doc.ProjectInformation.Number;
                    if (Projectnummer == "<projectnummer>")
                    {
                        Projectnummer = string.Empty;
                    }
                    Projectnaam = m_doc.ProjectInformation.Name;
                    if (Projectnaam == "<projectomschrijving>")
                    {
                        Projectnaam = string.Empty;
                    }
                    Projectadres = m_doc.ProjectInformation.Address;
                }
            }
        }

        /// <summary>
        /// View waarvan we een document willen maken.
        /// </summary>
        public View View
        {
            get
            {
                return m_View;
            }
            set
            {
                m_View = value;
                // Sheet data wins: once a ViewSheet is set, setting View does not touch
                // BladNummer, BladOmschrijving or Revisie. For a plain view, the view name becomes
                // the sheet number and the other two are cleared. So setting View before ViewSheet
                // lets the sheet overwrite them.
                if (m_ViewSheet == null)
                {
                    if (m_View != null && m_View.IsValidObject)
                    {
                        BladNummer = m_View.Name;
                    }
                    else
                    {
                        BladNummer = string.Empty;
                    }
                    BladOmschrijving = string.Empty;
                    Revisie = string.Empty;
                }
            }
        }

        /// <summary>
        /// Viewsheet waarvan we een document willen maken.
        /// </summary>
        public ViewSheet ViewSheet
        {
            get
            {
                return m_ViewSheet;
            }
            set
            {
                m_ViewSheet = value;
                // Needs doc to be set first: with no doc, or for a family document, the sheet is
                // stored but no sheet fields are filled.
                if (m_ViewSheet != null && doc != null && !doc.IsFamilyDocument)
                {
                    // Any other view type is dropped again (m_ViewSheet becomes null), so the View
                    // setter keeps control of the sheet fields.
                    if (m_ViewSheet.ViewType == ViewType.DrawingSheet)
                    {
                        BladNummer = m_ViewSheet.SheetNumber;
                        BladOmschrijving = m_ViewSheet.Name;
                        ElementId currentviewsheetRevisionID = m_ViewSheet.GetCurrentRevision();
                        if (currentviewsheetRevisionID != null)
                        {
                            // The revision element's own RevisionNumber is tried first. If that is
                            // empty or throws, the number as shown on this sheet is read with
                            // GetRevisionNumberOnSheet. When no revision element is found, Revisie
                            // ends up empty.
                            Revision currentviewsheetRevision = doc.GetElement(currentviewsheetRevisionID) as Revision;
                            try
                            {
                                if (currentviewsheetRevision != null)
                                {
                                    Revisie = currentviewsheetRevision.RevisionNumber;
                                }
                                else
                                {
                                    Revisie = string.Empty;
                                }
                            }
                            catch (Exception curex)
                            {
                                var curmes = curex.Message;
                                Revisie = string.Empty;
                            }
                            if (String.IsNullOrEmpty(Revisie))
                            {
                                try
                                {
                                    if (currentviewsheetRevision != null)
                                    {
                                        Revisie = m_ViewSheet.GetRevisionNumberOnSheet(currentviewsheetRevisionID);
                                    }
                                    else
                                    {
                                        Revisie = string.Empty;
                                    }
                                }
                                catch (Exception curex)
                                {
                                    var curmes = curex.Message;
                                    Revisie = string.Empty;
                                }
                            }
                        }
                    }
                    else
                    {
                        m_ViewSheet = null;
                    }
                }
            }
        }

        /// <summary>
        /// Tekenfilter waarvan we het document, eventueel zelf willen maken.
        /// </summary>
        /// <remarks>
        /// Enkel voor SOLRADEX gebruik.
        /// </remarks>
        public string BestandsnaamTekenFilter
        {
            get
            {
                return m_BestandsnaamTekenFilter;
            }
            set
            {
                // An explicit empty filter is stored as the marker "<LEEG>", which GetBestandsnaam
                // reads as "no filter". The initial empty value or a null value instead makes
                // GetBestandsnaam fetch a filter from the configuration.
                if (value == string.Empty)
                {
                    value = "<LEEG>";
                }
                m_BestandsnaamTekenFilter = value;
            }
        }

        /// <summary>
        /// Configuratie waarvan we de naam willen maken, en eventueel zelf willen maken.
        /// </summary>
        /// <remarks>
        /// Enkel voor SOLRADEX gebruik.
        /// </remarks>
        public string BestandsnaamConfiguratie
        {
            get
            {
                return m_BestandsnaamConfiguratie;
            }
            set
            {
                m_BestandsnaamConfiguratie = value;
            }
        }

        /// <summary>
        /// Configuratie waarvan we de locatie willen maken, en eventueel zelf willen maken.
        /// </summary>
        /// <remarks>
        /// Enkel voor SOLRADEX gebruik.
        /// </remarks>
        public string BestandslocatieConfiguratie
        {
            get
            {
                return m_BestandslocatieConfiguratie;
            }
            set
            {
                m_BestandslocatieConfiguratie = value;
            }
        }

        /// <summary>
        /// De locatie waarvan het project geöpend is.
        /// </summary>
        public string ProjectLocatie
        {
            get
            {
                string Resultaat = string.Empty;
                // Empty without a document or for a family document; otherwise the folder part of
                // the path from ProjectUtils.GeefProjectPad. Bestandslocatie uses this to anchor
                // relative locations.
                if (doc != null && !doc.IsFamilyDocument)
                {
                    Resultaat = doc.PathName;
                    Resultaat = ProjectUtils.GeefProjectPad(doc);
                    if (!string.IsNullOrEmpty(Resultaat))
                    {
                        Resultaat = System.IO.Path.GetDirectoryName(Resultaat);
                    }
                }
                return Resultaat;
            }
        }

        /// <summary>
        /// Is de map ProjectLocatie aan te maken indien nodig.
        /// </summary>
        /// <remarks>
        /// Enkel voor SOLRADEX gebruik.
        /// </remarks>
        ///Default=False;
        public bool MapAanmakenIndienNodig
        {
            get
            {
                return m_MapAanmakenIndienNodig;
            }
            set
            {
                m_MapAanmakenIndienNodig = value;
            }
        }

        /// <summary>
        /// Het geselecteerde projectnummer.
        /// </summary>
        public string Projectnummer
        {
            get
            {
                return m_Projectnummer;
            }
            set
            {
                m_Projectnummer = value;
            }
        }

        /// <summary>
        /// De naam van het geselecteerde project.
        /// </summary>
        public string Projectnaam
        {
            get
            {
                return m_Projectnaam;
            }
            set
            {
                m_Projectnaam = value;
            }
        }

        /// <summary>
        /// Het adres van het geselecteerde project.
        /// </summary>
        public string Projectadres
        {
            get
            {
                return m_Projectadres;
            }
            set
            {
                m_Projectadres = value;
            }
        }

        /// <summary>
        /// Het Bladnummer.
        /// </summary>
        public string BladNummer
        {
            get
            {
                return m_BladNummer;
            }
            set
            {
                m_BladNummer = value;
            }
        }

        /// <summary>
        /// De naam van het Blad.
        /// </summary>
        public string BladOmschrijving
        {
            get
            {
                return m_BladOmschrijving;
            }
            set
            {
                m_BladOmschrijving = value;
            }
        }

        /// <summary>
        /// Het Revisienummer van het Blad.
        /// </summary>
        /// <remarks>
        /// Eerst wordt het revisienummer van de huidige revisie gebruikt,
        /// is dat leeg dan het revisienummer zoals het op het blad staat.
        /// </remarks>
        public string Revisie
        {
            get
            {
                return m_Revisie;
            }
            set
            {
                m_Revisie = value;
            }
        }

        /// <summary>
        /// Gegenereerde bestandsnaam.
        /// </summary>
        public string Bestandsnaam
        {
            get
            {
                // Rebuilt on every read, so date and time tokens take the moment of reading and
                // two reads can differ.
                m_BestandsnaamResultaat = GetBestandsnaam();
                return m_BestandsnaamResultaat;
            }
        }

        /// <summary>
        /// Gegenereerde locatie waar de PDF opgeslagen moet worden.
        /// </summary>
        public string Bestandslocatie
        {
            get
            {
                string blatt = GetBestandslocatie();
                // Adds a trailing backslash unless one is there: "C:\PDF" (last backslash at 2,
                // length 6) becomes "C:\PDF\". An empty location stays empty, since -1 is not
                // below -1.
                if (blatt.LastIndexOf("\\") < blatt.Length - 1)
                {
                    blatt = blatt + "\\";
                }
                m_StationBestaat = true;
                string Tdr = string.Empty;
                try
                {
                    // Only a rooted path has its root checked, e.g. "C:\" for "C:\PDF\"; a
                    // relative path counts as existing. An exception here marks the drive as
                    // missing.
                    if (Path.IsPathRooted(blatt))
                    {
                        Tdr = Path.GetPathRoot(blatt); //Als de root bestaat dan is bestandspad mogelijk.
                        m_StationBestaat = Directory.Exists(Tdr);
                    }
                    else
                    {
                        m_StationBestaat = true;
                    }
                }
                catch(Exception Driveinexistent)
                {
                    string controle = Driveinexistent.Message;
                    m_StationBestaat = false;
                }
                // Tdr stays empty for relative paths, and also when the root check threw, so these
                // are placed under ProjectLocatie: "PDF\" under project folder "D:\Proj" becomes
                // "D:\Proj\PDF\". A failing combine leaves blatt unchanged.
                if (string.IsNullOrEmpty(Tdr))
                {
                    try
                    {
                        blatt = Path.Combine(ProjectLocatie, blatt);
                    }
                    catch (Exception PipeError)
                    {
                        string controle = PipeError.Message;
                    }
                }
                // The folder is created only when MapAanmakenIndienNodig is on and the root was
                // found. Creation errors are swallowed and the path is still returned.
                if (MapAanmakenIndienNodig && !String.IsNullOrEmpty(blatt) && StationBestaat)
                {
                    try
                    {
                        if (!System.IO.Directory.Exists(blatt))
                        {
                            System.IO.Directory.CreateDirectory(blatt);
                        }
                    }
                    catch (Exception eNullpad)
                    {
                        var controle = eNullpad.Message;
                    }
                }
                m_BestandslocatieResultaat = blatt;
                return m_BestandslocatieResultaat;
            }
        }

        /// <summary>
        /// Geeft aan of de root van de samengestelde bestandslocatie bestaat.
        /// </summary>
        public bool StationBestaat
        {
            get
            {
                return m_StationBestaat;
            }
        }

        /// <summary>
        /// Geef de gegenereerde Bestandslocatie.
        /// </summary>
        /// <returns>Samengestelde bestandslocatie volgens Projectinstelling.</returns>
        private string GetBestandslocatie()
        {
            // The configured location wins. Only when it is empty is SOLRADEXProjectUtils asked,
            // via GetBestandslocatieConf with an empty input, so any submap found there becomes
            // the whole location.
            string blatt = BestandslocatieConfiguratie;
            if (string.IsNullOrEmpty(blatt))
            {
                blatt = GetBestandslocatieConf(blatt);
            }
            string Resultaat = blatt;
            if (!String.IsNullOrEmpty(blatt))
            {
                Resultaat = ConverteerString(blatt);
            }
            return Resultaat;
        }

        /// <summary>
        /// Geef de gegenereerde Bestandsnaam.
        /// </summary>
        /// <returns>Samengestelde bestandsnaam volgens Projectinstelling.</returns>
        private string GetBestandsnaam()
        {
            string Resultaat = string.Empty;
            string waardeblatt = BestandsnaamConfiguratie;
            if (string.IsNullOrEmpty(waardeblatt))
            {
                waardeblatt = GetBestandsnaamConf(waardeblatt);
            }
            //De tekens uit het filter worden in de bestandsnaam vervangen door spaties.
            string waardefilter = BestandsnaamTekenFilter;
            // The marker turns the filter off; only an unset filter (empty or null) is looked up
            // in the configuration.
            if (waardefilter == "<LEEG>")
            {
                waardefilter = string.Empty;
            }
            else if (String.IsNullOrEmpty(waardefilter))
            {
                waardefilter = GetBestandsnaamFilter(waardefilter);
            }
            if (!String.IsNullOrEmpty(waardeblatt))
            {
                Resultaat = ConverteerString(waardeblatt);
            }
            else
            {
                // Default name when no template is found: "P12" and "A101" give "P12_A101_"
                // followed by the current time in dd-MM-yyyy_hh-mm-ss. Without a project number
                // the name starts at the sheet number. The underscore before the timestamp is left
                // out only if both formats are empty.
                string LinkStreep = string.Empty;
                string Datumtijd = datumformat;
                if (!string.IsNullOrEmpty(tijdformat))
                {
                    if (string.IsNullOrEmpty(Datumtijd))
                    {
                        Datumtijd = tijdformat;
                    }
                    else
                    {
                        Datumtijd = Datumtijd + "_" + tijdformat;
                    }
                }
                if (!string.IsNullOrEmpty(Datumtijd))
                {
                    LinkStreep = "_";
                }
                if (string.IsNullOrEmpty(Projectnummer))
                {
                    Resultaat = BladNummer;
                }
                else
                {
                    Resultaat = Projectnummer + "_" + BladNummer;
                }
                Resultaat = Resultaat + LinkStreep + DateTime.Now.ToString(Datumtijd);
            }
            // Applied to templated and default names alike, before the filter step.
            Resultaat = ZenneZo.Utils.VerwijderVerbodenKaraktersExtended(Resultaat, '_');
            if (!String.IsNullOrEmpty(waardefilter) && !String.IsNullOrEmpty(Resultaat))
            {
                // Each filter character becomes a space, and double spaces are then collapsed once
                // per character: filter "-" turns "A-B--C" into "A B  C" and then "A B C". A "-"
                // filter also turns the dashes of the default timestamp into spaces.
                for (int Zonaam = 0; Zonaam < waardefilter.Length; Zonaam++)
                {
                    string CheckChar = waardefilter[Zonaam].ToString();
                    Resultaat = Resultaat.Replace(CheckChar, " ");
                    Resultaat = Resultaat.Replace("  ", " ");
                }
            }
            return Resultaat;
        }

        /// <summary>
        /// Conversie van string tokens.
        /// </summary>
        /// <param name="invoer">De invoer met tokens.</param>
        /// <returns>Geconverteerde bestandsnaam</returns>
        private string ConverteerString(string invoer)
        {
            string Resultaat = invoer;
            // Date and time tokens are expanded first. The fixed tokens are matched
            // case-sensitively, so only the spellings listed here are replaced; "%[sheetname]" and
            // "%[revision]" have one spelling each. Sheet parameter tokens come last, after all
            // other text is filled.
            Resultaat = VulDatumTijdInString(Resultaat, "%[datestamp:");
            Resultaat = VulDatumTijdInString(Resultaat, "%[D:");
            Resultaat = VulDatumTijdInString(Resultaat, "%[T:");
            Resultaat = Resultaat.Replace("%[projectnumber]", Projectnummer);
            Resultaat = Resultaat.Replace("%[project number]", Projectnummer);
            Resultaat = Resultaat.Replace("%[Project Number]", Projectnummer);
            Resultaat = Resultaat.Replace("%[projectname]", Projectnaam);
            Resultaat = Resultaat.Replace("%[project name]", Projectnaam);
            Resultaat = Resultaat.Replace("%[Project Name]", Projectnaam);
            Resultaat = Resultaat.Replace("%[projectadress]", Projectadres);
            Resultaat = Resultaat.Replace("%[project adress]", Projectadres);
            Resultaat = Resultaat.Replace("%[Project Adress]", Projectadres);
            Resultaat = Resultaat.Replace("%[sheetnumber]", BladNummer);
            Resultaat = Resultaat.Replace("%[sheet number]", BladNummer);
            Resultaat = Resultaat.Replace("%[Sheet Number]", BladNummer);
            Resultaat = Resultaat.Replace("%[sheetname]", BladOmschrijving);
            Resultaat = Resultaat.Replace("%[revision]", Revisie);
            Resultaat = VulParameterInString(Resultaat, "%[P:");
            Resultaat = VulParameterInString(Resultaat, "%[parm:");
            return Resultaat;
        }

        /// <summary>
        /// Datum en/of tijd Omzetten naar de string waarde van vandaag.
        /// </summary>
        /// <param name="invoer">Instelkarakteristieken.</param>
        /// <param name="Code">De code van het type datum/tijd.</param>
        /// <returns>Datum/Tijd in tekst...</returns>
        private string VulDatumTijdInString(string invoer, string Code)
        {
            string Resultaat = invoer;
            // Each pass takes the text between the code and the next "]" as a .NET date format. It
            // replaces every copy of that full token with the current time in that format, then
            // searches again from the start: "Plan_%[D:yyyy]" becomes "Plan_" plus the current
            // year. Without a closing "]" the loop stops and the token stays as written.
            int pos = Resultaat.IndexOf(Code);
            while (pos >= 0)
            {
                pos = pos + Code.Length;
                int closingpos = 0;
                for (int i = pos + 1; i < Resultaat.Length; i++)
                {
                    if (Resultaat.Substring(i, 1) == "]")
                    {
                        closingpos = i;
                        break;
                    }
                }
                if (closingpos > 0)
                {
                    string formaat = Resultaat.Substring(pos, closingpos - pos);
                    Resultaat = Resultaat.Replace(Code + formaat + "]", DateTime.Now.ToString(formaat));
                    pos = Resultaat.IndexOf(Code);
                }
                else
                {
                    pos = -1;
                }
            }
            return Resultaat;
        }

        /// <summary>
        /// Parameterwaarden van het blad invullen in de string.
        /// </summary>
        /// <param name="invoer">Instelkarakteristieken.</param>
        /// <param name="Code">De code van de parameter.</param>
        /// <returns>Tekst met ingevulde parameterwaarden.</returns>
        private string VulParameterInString(string invoer, string Code)
        {
            string Resultaat = invoer;
            int pos = Resultaat.IndexOf(Code);
            // Works like VulDatumTijdInString, but the text inside the token is a parameter name
            // on the current ViewSheet. That parameter's value, passed through
            // VerwijderVerbodenKaraktersExtended with '_', replaces every copy of the token.
            // "%[P:Fase]" with no sheet or no such parameter becomes an empty string.
            while (pos >= 0)
            {
                pos = pos + Code.Length;
                int closingpos = 0;
                for (int i = pos + 1; i < Resultaat.Length; i++)
                {
                    if (Resultaat.Substring(i, 1) == "]")
                    {
                        closingpos = i;
                        break;
                    }
                }
                if (closingpos > 0)
                {
                    string parameternaam = Resultaat.Substring(pos, closingpos - pos);
                    var parameterwaardetekst = getParameterWaarde(parameternaam);
                    parameterwaardetekst = ZenneZo.Utils.VerwijderVerbodenKaraktersExtended(parameterwaardetekst, '_');
                    Resultaat = Resultaat.Replace(Code + parameternaam + "]", parameterwaardetekst);
                    pos = Resultaat.IndexOf(Code);
                }
                else
                {
                    pos = -1;
                }
            }
            return Resultaat;
        }

        private string getParameterWaarde(string parameternaam)
        {
            string invoer = string.Empty;
            // Reads only from ViewSheet, so for a plain View every parameter token is empty. Text
            // parameters give their stored string; other types give AsValueString, the value as
            // Revit displays it with units.
            if (ViewSheet != null)
            {
                var parameter = ViewSheet.LookupParameter(parameternaam);
                if (parameter != null && parameter.HasValue)
                {
                    if (parameter.StorageType == StorageType.String)
                    {
                        invoer = parameter.AsString();
                    }
                    else
                    {
                        invoer = parameter.AsValueString();
                    }
                }
            }
            return invoer;
        }

        /// <summary>
        /// Without a submap from SOLRADEXProjectUtils the input is returned as is. With an empty
        /// input the submap alone is used. Otherwise the submap is placed under the full path of
        /// the input, created on disk, and returned only if it exists afterwards. Any exception
        /// keeps the input.
        /// </summary>
        public string GetBestandslocatieConf(string filelocation)
        {
            //Eerst kijken of het nodig is om een submap te gebruiken om naar pdf te schrijven
            //"Pdfniveausubmap": uitgaande van de output middel Filelocation.
            string Resultaat = filelocation;
            try
            {
                string PdfSubmap = SOLRADEXProjectUtils.GetSubMapPDFLocatie(filelocation);
                if (!String.IsNullOrEmpty(PdfSubmap))
                {
                    string subdir = PdfSubmap;
                    if (String.IsNullOrEmpty(filelocation))
                    {
                        Resultaat = subdir;
                    }
                    else
                    {
                        filelocation = System.IO.Path.GetFullPath(filelocation);
                        subdir = System.IO.Path.Combine(filelocation, PdfSubmap);
                        subdir = System.IO.Path.GetFullPath(subdir);
                        System.IO.Directory.CreateDirectory(subdir);
                        if (System.IO.Directory.Exists(subdir))
                        {
                            Resultaat = subdir;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                string message = ex.Message;
            }
            return Resultaat;
        }

        /// <summary>
        /// An exception leaves the input unchanged. Path.Combine returns the configured name alone
        /// when that name is a rooted path.
        /// </summary>
        public string GetBestandsnaamConf(string bestandsnaamconfiguratie)
        {
            string Resultaat = bestandsnaamconfiguratie;
            try
            {
                string bestandsnaamn = SOLRADEXProjectUtils.GetBestandsnaamConfiguratiePDF(bestandsnaamconfiguratie);
                if (!String.IsNullOrEmpty(bestandsnaamn))
                {
                    // With no input the configured name is used as is; otherwise it is combined
                    // under the full path of the input.
                    if (String.IsNullOrEmpty(bestandsnaamconfiguratie))
                    {
                        Resultaat = bestandsnaamn;
                    }
                    else
                    {
                        bestandsnaamconfiguratie = System.IO.Path.GetFullPath(bestandsnaamconfiguratie);
                        Resultaat = System.IO.Path.Combine(bestandsnaamconfiguratie, bestandsnaamn);
                    }
                }
            }
            catch (Exception badex)
            {
                string message = badex.Message;
            }
            return Resultaat;
        }

        /// <summary>
        /// Returns the configured filter unless it is empty; an input of "&lt;LEEG&gt;" is always
        /// returned unchanged. Exceptions keep the input.
        /// </summary>
        public string GetBestandsnaamFilter(string bestandsnaamfilter)
        {
            string Resultaat = bestandsnaamfilter;
            try
            {
                string filterfilter = SOLRADEXProjectUtils.GetBestandsnaamAfdrukTekenFilter(bestandsnaamfilter);
                if (!String.IsNullOrEmpty(filterfilter) && bestandsnaamfilter != "<LEEG>")
                {
                    Resultaat = filterfilter;
                }
            }
            catch (Exception badex)
            {
                string message = badex.Message;
            }

            return Resultaat;
        }

    }
}
