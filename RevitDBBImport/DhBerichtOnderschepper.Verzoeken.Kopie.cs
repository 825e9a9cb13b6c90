/*
 * Sends requests from Revit to the DBB message service and resolves the element data those
 * requests need. Registration and deregistration pass the form's window handle and the numeric
 * sender code. Search and window-module requests are stored in Bericht when the DBB first has to
 * be started, and are sent straight away when it already runs. Material and geometry requests send
 * a message and take the answer from the same call, and material answers are cached per Guid in
 * afbeeldstijlCache, which two methods share. WUID and Sjabloon lookups read stored id data, named
 * parameters and URL parameters, and they feed the search request built for the current selection.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using DhBerichtenService;
using DhRevitDBBCommon;
using ZenneZo;
using Autodesk.Revit.UI;
using ImportDhData2022;
using LorsaLin;
using Autodesk.Revit.DB;

using Autodesk.Revit.UI.Events;
using Autodesk.Revit.DB.Events;
using Autodesk.Revit.Exceptions;
using Autodesk.Revit.DB.Structure;
using Autodesk.Revit.DB.Analysis;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using DhGeometrie;
using DhObject;
using IDhBerichtenService;

namespace RevitDBBImport
{
    public partial class DhBerichtOnderschepper : Form
    {
        /// <summary>
        /// Copies a bitmap into a BcbBitmaps folder under ProjectUtils.projDir, together with its
        /// height image when one exists, and returns the path of the copy in that folder. An empty
        /// name, or a file that does not exist, is returned unchanged. Copy errors are only shown
        /// in a message box, so the returned path can point at a file that was never written.
        /// </summary>
        private string VerplaatsNaarProjectFolder(string bmpNaam)
        {
            if (string.IsNullOrEmpty(bmpNaam))
                return bmpNaam;

            if (!System.IO.File.Exists(bmpNaam))
                return bmpNaam;

            string bcbBmpFolder = System.IO.Path.Combine(ProjectUtils.projDir, "BcbBitmaps");

            // CreateDirectory does nothing when the folder already exists, so it can run on every
            // call.
            if (!string.IsNullOrEmpty(ProjectUtils.projDir))
            {
                try
                {
                    System.IO.Directory.CreateDirectory(bcbBmpFolder);
                }
                catch (Exception exc)
                {
                    MessageBox.Show(exc.Message);
                }
            }

            string storedBmpNaam = System.IO.Path.Combine(bcbBmpFolder, System.IO.Path.GetFileName(bmpNaam));
            try
            {
                // An existing file with the same name is kept and not overwritten, so two source
                // bitmaps that share a file name end up as one stored file.
                if (!System.IO.File.Exists(storedBmpNaam))
                {
                    System.IO.File.Copy(bmpNaam, storedBmpNaam);
                }
            }
            catch (Exception exc)
            {
                MessageBox.Show(exc.Message);
            }

            // The height image has the same name with _height before the extension and sits in the
            // source folder: tegel.bmp looks for tegel_height.bmp next to it.
            string heightPNGPath = System.IO.Path.GetFileNameWithoutExtension(bmpNaam) + "_height" + System.IO.Path.GetExtension(bmpNaam);
            string heightPNGPathFull = System.IO.Path.Combine(System.IO.Path.GetDirectoryName(bmpNaam), heightPNGPath);
            string storedHeightPNGPathFull = System.IO.Path.Combine(bcbBmpFolder, heightPNGPath);

            if (System.IO.File.Exists(heightPNGPathFull))
            {
                try
                {
                    if (!System.IO.File.Exists(storedHeightPNGPathFull))
                        System.IO.File.Copy(heightPNGPathFull, storedHeightPNGPathFull);
                }
                catch (Exception exc)
                {
                    MessageBox.Show(exc.Message);
                }
            }

            // The stored path is returned even when the copy failed.
            return storedBmpNaam;
        }
        public string UniekeCode { get; set; }



        public UIApplication UIApplication
        {
            get { return mUIApplication; }
            set { mUIApplication = value; }
        }



        /// <summary>
        /// De NL-SfB laagwaarde is opgeslagen in het geparseerde BCB-bericht dat
        /// naar Revit wordt gestuurd.
        /// Ten behoeve van het ombouwen van BCB-objecten naar Revit-objecten kan eventueel hier de laagwaarde
        /// worden vastgelegd.
        /// </summary>
        public string NlSfbLaag
        {
            get { return mNlSfbLaag; }
            set 
            {
                // je wilt van een string 77 van 2 karakters maken.
                mNlSfbLaag = value; // zeg nooit nooit, dus ja
                // Normalises the layer to two characters. Longer values keep their first two
                // characters, so "123" becomes "12", and a single character gets a leading zero,
                // so "7" becomes "07". Empty and two-character values pass through unchanged. The
                // setter expects a non-null string, because Count() throws on null.
                if (mNlSfbLaag.Count() > 2)//clip voorkeur
                    mNlSfbLaag = mNlSfbLaag.Substring(0, 2);
                if (mNlSfbLaag.Count() == 1)
                    mNlSfbLaag = mNlSfbLaag.Insert(0, "0");
            }
        }

        public Autodesk.Revit.DB.Document RevitDocument
        {
            // Returns null both when no UIApplication is set and when Revit has no active
            // document, so callers must check the result.
            get
            {
                if (UIApplication != null)
                {
                    if (UIApplication.ActiveUIDocument == null)
                        return null;

                    return UIApplication.ActiveUIDocument.Document;
                }
                return null;
            }
        }

        public void ToonBCBOnline()
        {
            // Process.Start hands the URL to the shell, which opens it with the default handler.
            System.Diagnostics.Process.Start(converteer.BCBOnlineUrl);
        }
        
        public IntPtr revitWindowHandle
        {
            get { return handleVanRevit; }
            set { handleVanRevit = value; }
        }
        public bool MeldRevitAanBijDBB()
        {
            // Reading Handle creates the form's window handle if it does not exist yet. That
            // handle is passed to the DBB together with the sender code cast to int.
            handleVanDePostbus = this.Handle;
            return DhBericht.MeldJeAanBijDBB(handleVanDePostbus, (int)Afzender);
        }
        public string DocumentId { get; set; }

        /// <summary>
        /// Deze list met element id's wordt gevuld tijdens een transactie voor
        /// het plaatsen van BCB-producten. Wanneer direct na deze plaatscyclus nog een
        /// selectie wordt verzocht naar BCB, worden de op te halen data alleen
        /// opgehaald voor de elementen in deze lijst
        /// </summary>
        public List<ElementId> AddedElementIds
        {
            get { return m_added_element_ids; }
        }

        /// <summary>
        /// De servermap (kanaal) van de uitwisseling, toegankelijk via deze property
        /// </summary>
        public string ServerDoneMap
        {
            get { return mServerDoneMap; }
            set { mServerDoneMap = value; }
        }

        public bool MeldRevitAanBijDBBEnProject(string Project)
        {
            handleVanDePostbus = this.Handle;
            bool meld = DhBericht.MeldJeAanBijDBBEnProject(handleVanDePostbus, (int)Afzender, Project);
            // A message held in pBericht is sent only after a successful registration and is then
            // cleared, so it goes out once.
            if (meld && pBericht != null)
            {
                pBericht.Verstuur();
                pBericht = null;
            }
            return meld;
        }

        public bool MeldRevitAanBijDBBEnProjectEnVersieCad(string Project, string VersieCadPakket)
        {
            handleVanDePostbus = this.Handle;
            bool meld;
            // Without a version the plain project registration is used. That method already sends
            // and clears pBericht, so the check below finds null and does not send it a second
            // time.
            if (string.IsNullOrEmpty(VersieCadPakket))
            {
                meld = MeldRevitAanBijDBBEnProject(Project);
            }
            else
            {
                // The version is wrapped in XML, so a version of 2022 gives <CadVersie>Revit
                // 2022</CadVersie>.
                string XmlVersie = "<CadVersie>Revit " + VersieCadPakket + "</CadVersie>";
                meld = DhBericht.MeldJeAanBijDBBEnProjectEnVersieCad(handleVanDePostbus, (int)Afzender, Project, XmlVersie); 
            }
            
            if (meld && pBericht != null)
            {
                pBericht.Verstuur();
                pBericht = null;
            }
            return meld;
        }
        
        public bool MeldRevitAfBijDBB()
        {
            // Deregistration also refreshes the stored handle before passing it on.
            handleVanDePostbus = this.Handle;
            return DhBericht.MeldJeAfBijDBB(handleVanDePostbus);
        }
        /// <summary>
        /// When the DBB is not running it is started, and the search message is only built and
        /// stored in Bericht. When it already runs, the message is sent at once. Wuid defaults to
        /// empty, and the selection-based overload calls this with two empty strings as its
        /// fallback.
        /// </summary>
        public void ZoekopdrachtNaarDBB(string ZoekTerm, string Wuid = "")
        {
            DhBerichtenService.DhBerichtenService app = new DhBerichtenService.DhBerichtenService();

            if (!app.DraaitDBB())
            {
                string par = string.Empty;
                app.StartDBB(par);
                Bericht = BCBBerichtenHelper.MaakZoekOpdrachtNaarBCB(ZoekTerm, Wuid);
            }
            else
            {
                BCBBerichtenHelper.VerstuurZoekOpdrachtNaarBCB(ZoekTerm, Wuid);
            }
        }
        /// <summary>
        /// Follows the same start-or-send pattern as the single-term overload, for a list of search
        /// terms.
        /// </summary>
        public void ZoekopdrachtNaarDBB(List<string> ZoekTermen)
        {
            DhBerichtenService.DhBerichtenService app = new DhBerichtenService.DhBerichtenService();

            if (!app.DraaitDBB())
            {
                app.StartDBB();
                Bericht = BCBBerichtenHelper.MaakZoekOpdrachtenNaarBCB(ZoekTermen);
            }
            else
            {
                BCBBerichtenHelper.VerstuurZoekOpdrachtenNaarBCB(ZoekTermen);
            }
        }

        /// <summary>
        /// Start de kozijnmodule met het gegeven sjabloon
        /// </summary>
        public void StartKozijnModuleOpdrachtNaarDBB(string sjabloonAlsXml)
        {
            DhBerichtenService.DhBerichtenService app = new DhBerichtenService.DhBerichtenService();

            // A freshly started DBB receives the template request through Bericht; a running one
            // receives it directly.
            if (!app.DraaitDBB())
            {
                app.StartDBB();
                Bericht = BCBBerichtenHelper.MaakStartKozijnModuleOpdrachtNaarBCB(sjabloonAlsXml);
            }
            else
            {
                BCBBerichtenHelper.VerstuurStartKozijnModuleOpdrachtNaarBCB(sjabloonAlsXml);
            }
        }

        /// <summary>
        /// Resolves the WUID of an element. ZoekGeschiedenis is filled from stored id data, and
        /// wuidPar ends as the last parameter that was inspected. For walls, floors, roofs,
        /// ceilings and filled regions the stored id data on the type is tried first, and a
        /// parameter only when that gives no WUID. For other family instances the order is
        /// reversed. The result is empty when the element is not found or no source gives a value.
        /// </summary>
        public string GeefWuidVanElement(Autodesk.Revit.DB.Document doc, ElementId eId, out string ZoekGeschiedenis, 
            ref Autodesk.Revit.DB.Parameter wuidPar)
        {
            // Wuid staat in het element zelf, of in het Family of het FamilyType
            string wuid = string.Empty;
            string BibNm = string.Empty;
            ZoekGeschiedenis = string.Empty;
            
            Element elem = doc.GetElement(eId);
            if (elem != null)
            {
                if (elem is Wall)
                {
                    Wall wall = elem as Wall;

                    DhIdData.GeefStoredIdData(doc, wall.WallType, ref ZoekGeschiedenis, ref wuid);

                    if (string.IsNullOrEmpty(wuid))
                        wuid = GeefWuidUitParameter(doc, wall.WallType, ref wuidPar);
                }
                else if (elem is Floor)
                {
                    Floor floor = elem as Floor;

                    DhIdData.GeefStoredIdData(doc, floor.FloorType, ref ZoekGeschiedenis, ref wuid);

                    if (string.IsNullOrEmpty(wuid))
                        wuid = GeefWuidUitParameter(doc, floor.FloorType, ref wuidPar);
                }
                else if (elem is RoofBase)
                {
                    RoofBase roof = elem as RoofBase;

                    DhIdData.GeefStoredIdData(doc, roof.RoofType, ref ZoekGeschiedenis, ref wuid);

                    if (string.IsNullOrEmpty(wuid))
                        wuid = GeefWuidUitParameter(doc, roof.RoofType, ref wuidPar);
                }
                else if (elem is Ceiling)
                {
                    // Ceilings are handled through GetTypeId, and the type is checked for validity
                    // before it is read.
                    ElementId typeElemId = elem.GetTypeId();
                    if (typeElemId != null)
                    {
                        ElementType ct = doc.GetElement(typeElemId) as ElementType;
                        if (ct != null && ct.IsValidObject)
                        {
                            DhIdData.GeefStoredIdData(doc, ct, ref ZoekGeschiedenis, ref wuid);

                            if (string.IsNullOrEmpty(wuid))
                                wuid = GeefWuidUitParameter(doc, ct, ref wuidPar);
                        }
                    }
                }
                else if (elem is FamilyInstance)
                {
                    FamilyInstance famInst = elem as FamilyInstance;
                    IDictionary<int, string> BibTekeningNr = null;

                    // Family instances hosted by a beam system take their WUID from the beam
                    // system itself, not from their own family.
                    if (famInst.Host is BeamSystem)
                    {
                        DhIdData.GeefStoredIdData(doc, famInst.Host, ref ZoekGeschiedenis, ref wuid, ref BibNm, ref BibTekeningNr);

                        if (string.IsNullOrEmpty(wuid))
                            wuid = GeefWuidUitParameter(doc, famInst.Host, ref wuidPar);
                    }
                    else
                    {
                        // Other family instances read their symbol's parameters first, and the
                        // stored data on the Family is consulted only when that yields nothing.
                        wuid = GeefWuidUitParameter(famInst, ref wuidPar);
                        if (string.IsNullOrEmpty(wuid))
                            DhIdData.GeefStoredIdData(doc, famInst.Symbol.Family, ref ZoekGeschiedenis, ref wuid, ref BibNm, ref BibTekeningNr);
                    }
                }
                else if (elem is FilledRegion)
                {
                    ElementId typeElemId = (elem as FilledRegion).GetTypeId();
                    FilledRegionType frt = doc.GetElement(typeElemId) as FilledRegionType;

                    IDictionary<int, string> BibTekeningNr = null;

                    DhIdData.GeefStoredIdData(doc, frt, ref ZoekGeschiedenis, ref wuid, ref BibNm, ref BibTekeningNr);

                    // The fallback reads the parameters of the filled region itself, and the
                    // called overload can still fall back to the URL parameter of its type.
                    if (string.IsNullOrEmpty(wuid))
                        wuid = GeefWuidUitParameter(doc, elem, ref wuidPar);
                }
                else
                {
                    // rest wall floor type
                    IDictionary<int, string> BibTekeningNr = null;
                    // Any other element is treated as carrying the stored id data and parameters
                    // itself.
                    DhIdData.GeefStoredIdData(doc, elem, ref ZoekGeschiedenis, ref wuid, ref BibNm, ref BibTekeningNr);

                    if (string.IsNullOrEmpty(wuid))
                        wuid = GeefWuidUitParameter(doc, elem, ref wuidPar);
                }
            }
            return wuid;
        }

        /// <summary>
        /// Static, so the value is shared by all instances of the form.
        /// </summary>
        public static string ProjectPath
        {
            get { return m_ProjectPath; }
            set { m_ProjectPath = value; }
        }


        /// <summary>
        /// Eventueel is de waarde van de parameter "Sjabloon" van een kozijn meegeven in een Zoekopdracht naar BCB
        /// Zo kan er in BCBWEb een soortgelijk kozijn worden gezocht.
        /// Sjabloon wordt overgenomen in het kozijn FamilyType dat in BCBOnline wordt gekozen. Sjabloon wordt gebruikt om
        /// Bcb-familytypen te plaatsen die samenhorende kozijnmodules bevatten middels xml
        /// Een sjabloon kan ook worden opgesteld in een kozijnmodule.
        /// Wanneer een Revit gebruiker geen kozijnmodules gebruikt, maar er wel kan BCB-gebruiken, dan wordt
        /// in BCB opgezocht of er een kozijn is als in het model waarbinnen kozijntypen zijn vastgelegd met Sjabloon
        /// met dezelfde naam.
        /// Het is voor de BCB WW geinefficient dit steeds te vragen, dus wordt de waarde gewoon aan de geuploade bcbfiles toegevoegd
        /// tijdens een standaard upload
        /// </summary>
        public string GeefKozijnSjabloonVanElement(UIDocument uidoc, Autodesk.Revit.DB.Document doc, ElementId elemId = null)
        {
            // Two sources are tried in order: first the explicit elemId, then, if that gives
            // nothing, the current selection of uidoc. A value that is found is also stored in
            // converteer.DefaultKozijnSjabloon.
            string sjabloon = string.Empty;

            // Categories are matched by their label in Revit's current UI language, which is the
            // same text as Category.Name. Only windows and doors qualify.
            string[] categoriesThatCanHaveASjabloon = { LabelUtils.GetLabelFor(BuiltInCategory.OST_Windows), LabelUtils.GetLabelFor(BuiltInCategory.OST_Doors) };

            if (elemId != null)
                if (doc != null)
                    if (doc.IsValidObject)
                    {
                        Element elem = doc.GetElement(elemId);
                        if (ElementIsInCategory(elem, categoriesThatCanHaveASjabloon))
                        {
                            Parameter par;
                            sjabloon = GeefStringWaardeUitParameter(doc, elemId, out par, "Sjabloon");
                        }
                        // This check sits outside the category test. An element that is not a
                        // window or door leaves sjabloon empty, and the method falls through to
                        // the selection.
                        if (!string.IsNullOrEmpty(sjabloon))
                        {
                            converteer.DefaultKozijnSjabloon = sjabloon;
                            return sjabloon;
                        }
                    }
            if (uidoc != null)
                if (uidoc.IsValidObject)
                {
                    ICollection<ElementId> elemIds = null;
                    if (uidoc.Selection != null)
                        elemIds = uidoc.Selection.GetElementIds();

                    // The default is cleared before the selection is scanned, so a selection
                    // without a template leaves it empty instead of keeping an earlier value. When
                    // uidoc is null, the default is not touched.
                    converteer.DefaultKozijnSjabloon = string.Empty;

                    if (elemIds != null)
                        if (elemIds.Count > 0)
                            foreach (ElementId eId in elemIds)
                            {
                                // The first selected window or door with a non-empty Sjabloon
                                // wins, and the loop stops there.
                                Element elem = doc.GetElement(eId);
                                if (ElementIsInCategory(elem, categoriesThatCanHaveASjabloon))
                                {
                                    Parameter par;
                                    sjabloon = GeefStringWaardeUitParameter(doc, eId, out par, "Sjabloon");
                                }
                                if (!string.IsNullOrEmpty(sjabloon))
                                {
                                    converteer.DefaultKozijnSjabloon = sjabloon;
                                    break;
                                }
                            }
                }
            return sjabloon;
        }
        /// <summary>
        /// Returns true only for a valid FamilyInstance whose category name exactly equals one of
        /// the given labels. A null or invalid element, or any other kind of element, gives false.
        /// </summary>
        private bool ElementIsInCategory(Element elem, string[] categories)
        {
            bool returner = false;

            if (elem != null)
                if (elem.IsValidObject)
                    if (elem is FamilyInstance)
                    {
                        foreach (string category in categories)
                            if (elem.Category.Name.Equals(category))
                            {
                                returner = true;
                                break;
                            }
                    }
            return returner;
        }
        /// <summary>
        /// Builds a search for the current selection. Each selected element overwrites wuid and
        /// zoekterm, so the values of the last element are the ones sent. The template lookup stops
        /// at the first element that has one, and sample ends as the last selected id.
        /// </summary>
        public void ZoekopdrachtNaarDBB(Autodesk.Revit.DB.Document doc, Autodesk.Revit.UI.Selection.Selection Sel)
        {
            string zoekterm = string.Empty;
            string wuid = string.Empty;
            Parameter wuidPar = null;
            ElementId sample = null;

            bool doSetSjabloon = true;
            foreach (ElementId eId in Sel.GetElementIds())
            {
                wuid = GeefWuidVanElement(doc, eId, out zoekterm, ref wuidPar);
                if (doSetSjabloon)
                {
                    // Called for its effect on converteer.DefaultKozijnSjabloon; the returned text
                    // is only used to stop further lookups.
                    string sj = GeefKozijnSjabloonVanElement(uidoc: null, doc: doc, elemId: eId);
                    if (!string.IsNullOrEmpty(sj))
                    {
                        doSetSjabloon = false;
                    }
                }
                sample = eId;
            }
            // When no element gave a WUID or search history, an empty search is started instead.
            if (!string.IsNullOrEmpty(zoekterm) || !string.IsNullOrEmpty(wuid))
            {
                if (sample != null)
                {
                    Element elem = doc.GetElement(sample);
                    Image img = GetPNGImageFromFamily(elem);
                    if (img != null)
                    {
                        // The preview image of the last selected element is written to the path
                        // from GetPathToPNGImage. Save errors are ignored and the search
                        // continues.
                        string pngPath = GetPathToPNGImage(null);
                        try
                        { 
                            img.Save(pngPath);
                        }
                        catch (Exception exc)
                        {
                        }
                    }
                }
                // In web-placer mode a known WUID is opened directly as a BCBOnline page and no
                // message is sent. Without a WUID, the message route below is used.
                if (DhBericht.IsBCBWebplaatser())
                {
                    if (wuid != "")
                    {
                        System.Diagnostics.Process.Start(converteer.BCBOnlineWUIDUrl + wuid);
                        return;
                    }
                }

                DhBerichtenService.DhBerichtenService app = new DhBerichtenService.DhBerichtenService();

                string par = string.Empty;
                // The DBB is started with an empty parameter string, and the search is then sent
                // directly instead of being stored in Bericht.
                app.StartDBB(par);

                DhBerichtenService.DhBerichtZoekOpdrachtNaarDBB bericht = app.NewDhBerichtZoekOpdrachtNaarDBB();
                bericht.Afzender = ePostAdres.atDigikoppeling;
                // The search history is sent as a byte array built by MaakByteArray, alongside the
                // WUID as a string.
                DhByteArray ZoekGeschiedenisArray = MaakByteArray(zoekterm);
                bericht.WUIDAlsString = wuid;
                bericht.ZetZoekgeschiedenisAlsByteArray(ZoekGeschiedenisArray);
                bericht.Verstuur();
            }
            else
            {
                ZoekopdrachtNaarDBB("", "");
            }
        }
        /// <summary>
        /// Reads a WUID from a family instance's symbol: first the BCB WUID parameter, then the
        /// built-in URL parameter. A URL that starts with BCBOnlineWUIDUrl yields the text after
        /// that prefix, so the prefix followed by ABC gives ABC. This URL value replaces the
        /// parameter value whenever it is non-empty. The prefix test here is case-sensitive, and
        /// the result is trimmed.
        /// </summary>
        private string GeefWuidUitParameter(FamilyInstance famInst, ref Parameter wuidPar)
        {
            string wuid = string.Empty;
            string WuidSjabloonOnline = string.Empty;
            if (famInst != null)
            {
                wuidPar = ZenneZo.Utils.BCBLookupParameter(famInst.Symbol, converteer.ParameterNameBCBWUID);
                if (wuidPar != null && wuidPar.HasValue)
                {
                    wuid = wuidPar.AsString();
                }

                // wuidPar is overwritten with the URL parameter, so after the call it refers to
                // that parameter, or null, even when the WUID came from the other parameter.
                wuidPar = famInst.Symbol.get_Parameter(BuiltInParameter.ALL_MODEL_URL);
                if (wuidPar != null && wuidPar.HasValue)
                {
                    string wuidUrl = converteer.BCBOnlineWUIDUrl;

                    string StoredWuidUrl = wuidPar.AsString();
                    if ((!string.IsNullOrEmpty(StoredWuidUrl)) && StoredWuidUrl.StartsWith(wuidUrl))
                    {
                        WuidSjabloonOnline = StoredWuidUrl.Remove(0, wuidUrl.Length);
                    }
                }
                if (string.IsNullOrEmpty(wuid))
                    wuid = WuidSjabloonOnline;

                if (!string.IsNullOrEmpty(WuidSjabloonOnline))
                {
                    if (WuidSjabloonOnline != wuid)
                        wuid = WuidSjabloonOnline;
                }
            }
            if (!string.IsNullOrEmpty(wuid))
            {
                wuid = wuid.Trim();
            }
            return wuid;
        }
        /// <summary>
        /// Reads a WUID from the named parameter on the element itself. Only when that is empty
        /// does it look for a URL, in this order: the built-in URL parameter, a parameter named
        /// URL, then the URL parameter of the element's type.
        /// </summary>
        private string GeefWuidUitParameter(Autodesk.Revit.DB.Document doc, Autodesk.Revit.DB.Element elem, ref Parameter wuidPar)
        {
            string wuid = string.Empty;
            if (elem != null)
            {
                wuidPar = elem.LookupParameter(converteer.ParameterNameBCBWUID);// Functie "ParameterNameBCBWUID"
                if (wuidPar != null)
                {
                    wuid = wuidPar.AsString();// Haal Wuid Parameter
                }
                if (string.IsNullOrEmpty(wuid))
                {
                    wuidPar = elem.get_Parameter(BuiltInParameter.ALL_MODEL_URL);
                    if (wuidPar == null)
                        wuidPar = elem.LookupParameter("URL");
                    if (wuidPar == null)
                    {
                        ElementId typeElemId = elem.GetTypeId();
                        if (typeElemId != null)
                            if (doc != null)
                                if (doc.IsValidObject)
                                {
                                    ElementType ct = doc.GetElement(typeElemId) as ElementType;
                                    if (ct != null)
                                        if (ct.IsValidObject)
                                        {
                                            wuidPar = ct.get_Parameter(BuiltInParameter.ALL_MODEL_URL);// URL-parameter van het type
                                        }
                                }
                    }
                    if (wuidPar != null)
                    {
                        string StoredWuidUrl = wuidPar.AsString();// vraag stringwaarde van parameter
                        string wuidUrl = converteer.BCBOnlineWUIDUrl;
                        string wuidUrlSlash = converteer.BCBOnlineWUIDUrlSlash;
                        // The prefix is stripped whether or not it has a trailing slash, ignoring
                        // case. A URL that matches neither prefix leaves wuid without a value.
                        if (!string.IsNullOrEmpty(StoredWuidUrl))
                        {
                            if (StoredWuidUrl.StartsWith(wuidUrl, StringComparison.CurrentCultureIgnoreCase))
                            {
                                wuid = StoredWuidUrl.Remove(0, wuidUrl.Length);
                            }
                            else if (StoredWuidUrl.StartsWith(wuidUrlSlash, StringComparison.CurrentCultureIgnoreCase))
                            {
                                wuid = StoredWuidUrl.Remove(0, wuidUrlSlash.Length);
                            }
                        }
                    }
                }
            }
            return wuid;
        }
        /// <summary>
        /// Reads a string parameter by name. For a family instance the lookup goes to its symbol,
        /// so type parameters are found but instance parameters are not. A null document, an
        /// invalid document or a null id gives an empty result with parm null.
        /// </summary>
        public string GeefStringWaardeUitParameter(Autodesk.Revit.DB.Document doc, ElementId eId, out Parameter parm, string parmnaam)
        {
            string wert = string.Empty;
            parm = null;

            if (doc == null)
                return wert;

            if (!doc.IsValidObject)
                return wert;

            if (eId == null)
                return wert;

            // Exceptions during the lookup are caught, and whatever result was reached so far is
            // returned.
            try
            {
                Element elem = doc.GetElement(eId);
                if (elem != null)
                    if (elem.IsValidObject)
                    {
                        if (elem is FamilyInstance)
                        {
                            elem = (elem as FamilyInstance).Symbol;
                        }
                        parm = elem.LookupParameter(parmnaam);
                        // parm can be returned set while the value stays empty, when the parameter
                        // exists but has no value. AsString gives null for parameters that are not
                        // strings, so the result can also be null.
                        if (parm != null)
                            if (parm.HasValue)
                            {
                                wert = parm.AsString();
                            }
                    }
            }
            catch (Exception exc)
            {
                string s = exc.Message;
            }
            return wert;
        }

        public static Dictionary<string, ConversieResultaat> GeometrieVerzoeken
        {
            get
            {
                // Created lazily on first read, and assigning null makes the next read create a
                // new empty dictionary. Static, so all instances share it.
                if (m_GeometrieVerzoeken == null)
                {
                    m_GeometrieVerzoeken = new Dictionary<string, ConversieResultaat>();
                }
                return m_GeometrieVerzoeken;
            }
            set
            {
                m_GeometrieVerzoeken = value;
            }
        }

        /// <summary>
        /// Asks the DBB for the display style of a material. Answers are cached per material Guid
        /// in afbeeldstijlCache, so a cached material returns at once without any messaging. Only a
        /// DhBerichtPlaatsingNaarRevit answer with content is cached and reported as success. Any
        /// other outcome gives false with both outputs null, and the material is asked for again on
        /// the next call.
        /// </summary>
        public bool AfbeeldstijlVerzoekNaarDBB(Guid MateriaalId, out string MaterialClass, out DhGeometrie.DhGeGeometrie AfbeeldstijlGeometrie)
        {
            if (afbeeldstijlCache.ContainsKey(MateriaalId))
            {
                MaterialClass = afbeeldstijlCache[MateriaalId].GrondstofMaterialClass;
                AfbeeldstijlGeometrie = afbeeldstijlCache[MateriaalId].Inhoud.Container;
                return true;
            }

            DhBerichtenService.DhBerichtenService app = new DhBerichtenService.DhBerichtenService();
            if (!app.DraaitDBB())
            {
                app.StartDBB();
            }
            // The request identifies the material only by its Guid.
            DhBerichtenService.DhBerichtAfbeeldstijlVerzoekNaarDBB bericht = new DhBerichtenService.DhBerichtAfbeeldstijlVerzoekNaarDBB();
            bericht.Afzender = ePostAdres.atDigikoppeling;
            bericht.GrondstofId = MateriaalId;

            IntPtr ptrW = IntPtr.Zero;
            // When an active interceptor exists, its handle is passed on; it can be a different
            // instance from this form.
            DhBerichtOnderschepper existingActiveBO = StartApp.ActiveBerichtOnderschepper;
            if (existingActiveBO != null)
            {
                ptrW = existingActiveBO.Handle;
            }

            // Handle van de actieve berichtonderschepper, ptrW, mag 0 zijn
            IDhBerichtenService.IDhBericht antwoordBericht = bericht.VerstuurEnWachtOpAntwoord(ptrW, ePostAdres.atDigikoppeling);

            if (antwoordBericht != null)
                if (antwoordBericht is DhBerichtenService.DhBerichtPlaatsingNaarRevit)
                {
                    DhBerichtenService.DhBerichtPlaatsingNaarRevit bericht2 = antwoordBericht as DhBerichtenService.DhBerichtPlaatsingNaarRevit;

                    if (bericht2.Inhoud != null)
                    {
                        // The ContainsKey check at the start keeps this Add from meeting an
                        // existing key within one call.
                        afbeeldstijlCache.Add(MateriaalId, bericht2);

                        AfbeeldstijlGeometrie = bericht2.Inhoud.Container;
                        MaterialClass = bericht2.GrondstofMaterialClass;

                        return true;
                    }
                }
            AfbeeldstijlGeometrie = null;
            MaterialClass = null;
            return false;
        }

        /// <summary>
        /// Shares afbeeldstijlCache and the request type with AfbeeldstijlVerzoekNaarDBB, so an
        /// answer fetched by either method also serves the other. A cache hit returns true even
        /// when GrondstofData is null. Grondstof is set to null only when no usable answer arrives.
        /// </summary>
        public bool GrondstofVerzoekNaarBCB( Guid MateriaalId, out DhDeelObject Grondstof)
        {
            string matClass = string.Empty;

            if (afbeeldstijlCache.ContainsKey(MateriaalId))
            {
                matClass = afbeeldstijlCache[MateriaalId].GrondstofMaterialClass;
                Grondstof = afbeeldstijlCache[MateriaalId].GrondstofData;

                return true;
            }

            DhBerichtenService.DhBerichtenService app = new DhBerichtenService.DhBerichtenService();
            if (!app.DraaitDBB())
            {
                app.StartDBB();
            }
            DhBerichtenService.DhBerichtAfbeeldstijlVerzoekNaarDBB bericht = new DhBerichtenService.DhBerichtAfbeeldstijlVerzoekNaarDBB();
            bericht.Afzender = ePostAdres.atDigikoppeling;
            bericht.GrondstofId = MateriaalId;

            IntPtr ptrW = IntPtr.Zero;
            DhBerichtOnderschepper existingActiveBO = StartApp.ActiveBerichtOnderschepper;
            if (existingActiveBO != null)
            {
                ptrW = existingActiveBO.Handle;
            }

            // Handle van de actieve berichtonderschepper, ptrW, mag 0 zijn
            IDhBerichtenService.IDhBericht antwoordBericht = bericht.VerstuurEnWachtOpAntwoord(ptrW, ePostAdres.atDigikoppeling);

            if (antwoordBericht != null)
                if (antwoordBericht is DhBerichtenService.DhBerichtPlaatsingNaarRevit)
                {
                    DhBerichtenService.DhBerichtPlaatsingNaarRevit bericht2 = antwoordBericht as DhBerichtenService.DhBerichtPlaatsingNaarRevit;

                    if (bericht2.Inhoud != null)
                    {
                        afbeeldstijlCache.Add(MateriaalId, bericht2);

                        matClass = bericht2.GrondstofMaterialClass;
                        Grondstof = bericht2.GrondstofData;

                        return true;
                    }
                }
            Grondstof = null;
            return false;
        }

        /// <summary>
        /// Requests the property geometrie for a WUID and returns its value as geometry. It returns
        /// null for an empty or blank WUID, a missing or differently typed answer, or a value that
        /// is not a DhGeGeometrie. Being static, it takes its handle from the active interceptor
        /// rather than from a form.
        /// </summary>
        public static DhGeometrie.DhGeGeometrie GeometrieVerzoekNaarBCB(string wuid)
        {
            DhGeGeometrie geo = null;
            List<DhEigenschap> Eigenschappen = new List<DhEigenschap>();
            if (string.IsNullOrWhiteSpace(wuid))
            {
                return null;
            }

            DhBerichtenService.DhBerichtenService app = new DhBerichtenService.DhBerichtenService();
            if (!app.DraaitDBB())
            {
                app.StartDBB();
            }

            string sEigenschap = "geometrie";

            DhBerichtenService.DhBerichtEigenschapVerzoekNaarDBB bericht = new DhBerichtenService.DhBerichtEigenschapVerzoekNaarDBB();
            // Ticks are 100 ns units, so dividing by 10,000,000 gives whole seconds since
            // DateTime.MinValue in UTC.
            bericht.Timestamp = DateTime.UtcNow.Ticks / 10000000L;
            bericht.Afzender = ePostAdres.atDigikoppeling;
            bericht.WUIDAlsString = wuid;

            bericht.VoegEigenschapToe(sEigenschap);

            byte[] result;
            {
                // The requested property names are joined, and each character is cast to one byte,
                // which keeps only its low eight bits.
                IEnumerable<byte> hierbericht = from c in string.Join("", bericht.Eigenschappen)
                                                select (byte)c;

                result = hierbericht.ToArray<byte>();
            }

            // The array is padded with zeros to a multiple of 16, so 9 bytes become (9+15)/16*16 =
            // 16, while an empty array stays empty. This keeps the 8-byte reads below inside the
            // array.
            Array.Resize(ref result, (result.Length + 15) / 16 * 16);

            // checksum voor DBB
            long cs = bericht.Timestamp;

            // The checksum starts at the timestamp and XORs in each 8-byte word read by
            // BitConverter; 16 bytes give two words. It depends on both Timestamp and the property
            // names, so it must be computed after both are set.
            for (int i = 0; i < result.Length; i += 8)
            {
                cs ^= BitConverter.ToInt64(result, i);
            }
            bericht.Checksum = cs;

            IntPtr ptrW = IntPtr.Zero;
            DhBerichtOnderschepper existingActiveBO = StartApp.ActiveBerichtOnderschepper;
            if (existingActiveBO != null)
            {
                ptrW = existingActiveBO.Handle;
            }

            // Handle van de actieve berichtonderschepper, ptrW, mag 0 zijn
            IDhBerichtenService.IDhBericht antwoordBericht = bericht.VerstuurEnWachtOpAntwoord(ptrW, ePostAdres.atDigikoppeling);
            if (antwoordBericht != null)
                if (antwoordBericht is DhBerichtenService.DhBerichtEigenschappenNaarApplicatie)
                {
                    DhBerichtenService.DhBerichtEigenschappenNaarApplicatie bericht2 = antwoordBericht as DhBerichtenService.DhBerichtEigenschappenNaarApplicatie;

                    foreach (var eigenschap in bericht2.Eigenschappen)
                    {
                        // If several properties carry this name, the last one wins.
                        if (eigenschap.Naam == sEigenschap)
                            geo = eigenschap.Waarde as DhGeGeometrie;
                    }
                }
            return geo;
        }
    }
}
