/*
 * Looks up Revit wall, floor, roof and family data by a stored WUID, and exchanges request
 * messages with an external module that DhBerichtenService starts and checks through DraaitDBB and
 * StartDBB. WUIDs are read from stored id data through DhIdData first, with element parameters as
 * the fallback. When the module is already running, a request is sent at once. Otherwise the
 * module is started and the request is kept in Bericht, and the registration methods send it after
 * a successful sign-on. Style and material replies share afbeeldstijlCache, keyed by material
 * Guid, so one blocking round trip serves both the style request and the material request.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Structure;
using LorsaLin;
using DhBerichtenService;
using DhGeometrie;
using TorleVel;
using DhObject;
using DhRevitAlgemeen;
using ZenneZo;
using FamilyBeheer;
using RevitDBBImport.Properties;
using DhRevitDBBCommon;
using DhGeometrieBewerkingen;
using SolbeDex;
using Microsoft.Win32;
using Autodesk.Revit.UI;
using Autodesk.Revit.UI.Selection;

namespace RevitDBBImport
{
	public partial class DhBerichtOnderschepper : Form
	{
        /// <summary>
        /// Tries wall types first, then roof types, then floor types, and returns the name of the
        /// first match. If no type of any kind carries the WUID, the result is string.Empty, not
        /// null.
        /// </summary>
        public static string HaalWallFLoorOfRoofTypeUitProjectOpBasisVanWUID(Document RevitDocument, string WUIDAlsString)
        {
            string typeNaam = string.Empty;
            WallType wallType = HaalWallTypeUitProjectOpBasisVanWUID(RevitDocument, WUIDAlsString);
            if (wallType != null)
            {
                typeNaam = wallType.Name;
            }
            else
            {
                RoofType roofType = HaalRoofTypeUitProjectOpBasisVanWUID(RevitDocument, WUIDAlsString);
                if (roofType != null)
                {
                    typeNaam = roofType.Name;
                }
                else
                {
                    FloorType floorType = HaalFloorTypeUitProjectOpBasisVanWUID(RevitDocument, WUIDAlsString);
                    if (floorType != null)
                    {
                        typeNaam = floorType.Name;
                    }
                }
            }
            return typeNaam;
        }

        /// <summary>
        /// Does a linear scan over all wall types. A type whose stored WUID is empty never matches,
        /// so an empty search string also finds nothing and returns null. The comparison uses ==,
        /// which is ordinal and case-sensitive.
        /// </summary>
        public static WallType HaalWallTypeUitProjectOpBasisVanWUID(Document doc, string gezochteWuid)
        {
            List<Autodesk.Revit.DB.Element> wallTypes = null;
            RevitVersieOndersteuning.getWallTypes(doc, out wallTypes);
            foreach (WallType wallType in wallTypes)
            {
                string zoekGeschiedenis = string.Empty;
                string wuid = string.Empty;
                DhIdData.GeefStoredIdData(doc, wallType, out zoekGeschiedenis, out wuid);
                // The IsNullOrEmpty check keeps types without stored id data from matching an
                // empty search value.
                if (!string.IsNullOrEmpty(wuid) && wuid == gezochteWuid)
                {
                    return wallType;
                }
            }
            return null;
        }

        /// <summary>
        /// Works like the wall type lookup, but scans floor types.
        /// </summary>
        public static FloorType HaalFloorTypeUitProjectOpBasisVanWUID(Document doc, string gezochteWuid)
        {
            List<Autodesk.Revit.DB.Element> floorTypes = null;
            RevitVersieOndersteuning.getFloorTypes(doc, out floorTypes);
            foreach (FloorType floorType in floorTypes)
            {
                string zoekGeschiedenis = string.Empty;
                string wuid = string.Empty;
                DhIdData.GeefStoredIdData(doc, floorType, out zoekGeschiedenis, out wuid);
                if (!string.IsNullOrEmpty(wuid) && wuid == gezochteWuid)
                {
                    return floorType;
                }
            }
            return null;
        }

        /// <summary>
        /// Works like the wall type lookup, but scans roof types.
        /// </summary>
        public static RoofType HaalRoofTypeUitProjectOpBasisVanWUID(Document doc, string gezochteWuid)
        {
            List<Autodesk.Revit.DB.Element> roofTypes = null;
            RevitVersieOndersteuning.getRoofTypes(doc, out roofTypes);
            foreach (RoofType roofType in roofTypes)
            {
                string zoekGeschiedenis = string.Empty;
                string wuid = string.Empty;
                DhIdData.GeefStoredIdData(doc, roofType, out zoekGeschiedenis, out wuid);
                if (!string.IsNullOrEmpty(wuid) && wuid == gezochteWuid)
                {
                    return roofType;
                }
            }
            return null;
        }

        /// <summary>
        /// Serialises every family that has a stored WUID into one flat byte stream. Each record is
        /// a single length byte followed by the UTF-8 bytes of the WUID, then a single length byte
        /// followed by the UTF-8 bytes of the family name. For example, WUID "abc" with name "Deur"
        /// gives 3,'a','b','c',4,'D','e','u','r'. The method returns null when the family list
        /// cannot be built, and an empty array when no family has a WUID.
        /// </summary>
        public static DhByteArray VerzamelAlleWUIDGegevensUitFamilies(Document doc)
        {
            DhByteArray gegevens = new DhByteArray();
            List<Family> families = FamilyDocBeheer.BepaalFamilieDefinitieLijst(doc);
            if (families == null)
            {
                return null;
            }
            System.Text.UTF8Encoding encoding = new System.Text.UTF8Encoding();
            foreach (Family family in families)
            {
                string zoekGeschiedenis = string.Empty;
                string wuid = string.Empty;
                string boudWuid = string.Empty;
                // The boudWuid output is read here but not written to the stream. Only the main
                // WUID decides whether a family is included.
                DhIdData.GeefStoredIdData(doc, family, out zoekGeschiedenis, out wuid, out boudWuid);
                if (!string.IsNullOrEmpty(wuid))
                {
                    byte[] bytes = encoding.GetBytes(wuid);
                    // Each length is stored in one byte, so a reader must take one length byte and
                    // then exactly that many bytes for each field.
                    gegevens.Add((byte)bytes.Length);
                    gegevens.AddRange(bytes);
                    bytes = encoding.GetBytes(family.Name);
                    gegevens.Add((byte)bytes.Length);
                    gegevens.AddRange(bytes);
                }
            }
            return gegevens;
        }

		public ePostAdres Afzender { get; set; }
        /// <summary>
        /// Holds a message that still has to be sent. The registration methods send it after a
        /// successful sign-on and then clear it, so it goes out once.
        /// </summary>
        public DhBericht Bericht
        {
            set
            {
                pBericht = value;
            }
        }

        /// <summary>
        /// The two request-origin flags exclude each other: setting this one to true clears the
        /// other flag. Setting it to false leaves the other flag unchanged.
        /// </summary>
        public bool IsPlaatsverzoekVanBCB
        {
            get { return mIsPlaatsverzoekVanBCB; }
            private set
            {
                mIsPlaatsverzoekVanBCB = value;
                if (mIsPlaatsverzoekVanBCB)
                {
                    mIsPlaatsverzoekVanSOLRADEX = false;
                }
            }
        }

        /// <summary>
        /// Mirrors IsPlaatsverzoekVanBCB. Setting this flag to true clears the other one.
        /// </summary>
        public bool IsPlaatsverzoekVanSOLRADEX
		{
			get { return mIsPlaatsverzoekVanSOLRADEX; }
			private set
			{
				mIsPlaatsverzoekVanSOLRADEX = value;
				if (mIsPlaatsverzoekVanSOLRADEX)
				{
					mIsPlaatsverzoekVanBCB = false;
				}
			}
		}

        public bool IsHeadlessVerzoek {
            get { return mIsHeadlessVerzoek; }
            set { mIsHeadlessVerzoek = value; }
        }

        public string FamilyNaamMetOverride
        {
            get { return m_IsGeforceerdeNaam; }
        }

        /// <summary>
        /// Copies a bitmap into a BcbBitmaps folder under the project directory and returns the new
        /// path. An existing copy is never overwritten. For C:\x\a.bmp, the method copies a.bmp
        /// and, if present, a_height.bmp. An empty or missing source path is returned unchanged.
        /// </summary>
        private string VerplaatsNaarProjectFolder(string bmpNaam)
        {
            if (string.IsNullOrEmpty(bmpNaam)) return bmpNaam;
            if (!File.Exists(bmpNaam)) return bmpNaam;
            // The folder is only created when a project directory is set. A creation error is
            // shown in a message box and the method goes on.
            string bMapNaam = Path.Combine(ProjectUtils.projDir, "BcbBitmaps");
            if (!string.IsNullOrEmpty(ProjectUtils.projDir))
            {
                try
                {
                    Directory.CreateDirectory(bMapNaam);
                }
                catch (Exception ex)
                {
                    MessageBox.Show(ex.Message);
                }
            }
            // The target path is returned even if the copy below fails. Copy errors are only shown
            // in a message box, not rethrown.
            string bmpNaamBase = Path.Combine(bMapNaam, Path.GetFileName(bmpNaam));
            try
            {
                if (!File.Exists(bmpNaamBase))
                {
                    File.Copy(bmpNaam, bmpNaamBase);
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }

            //hiermee kopieer je de Start/height bestanden naar je project zodat je een werkende thumbnail krijgt
            string startheightfilename = Path.GetFileNameWithoutExtension(bmpNaam) + "_height" + Path.GetExtension(bmpNaam);
            // The sibling file name is built from the base name plus "_height" and the original
            // extension. It is looked for next to the source bitmap.
            string startheightorigfile = Path.Combine(Path.GetDirectoryName(bmpNaam), startheightfilename);
            string startheightdestfile = Path.Combine(bMapNaam, startheightfilename);
            if (File.Exists(startheightorigfile))
            {
                try
                {
                    if (!File.Exists(startheightdestfile))
                    {
                        File.Copy(startheightorigfile, startheightdestfile);
                    }
                }
                catch (Exception ex)
                {
                    MessageBox.Show(ex.Message);
                }
            }

            return bmpNaamBase;
        }

        public string ServerDoneMap
        {
            get { return mServerDoneMap; }
            set { mServerDoneMap = value; }
        }

        public string UniekeCode { get; set; }
        public UIApplication UIApplication
		{
			get { return mUIApplication; }
			set { mUIApplication = value; }
		}

        /// <summary>
        /// Keeps at most the first two characters. For example, "21.22" becomes "21".
        /// </summary>
        public string NlSfbLaag
        {
            get { return mNlSfbLaag; }
            set
            {
                mNlSfbLaag = value;
                if (mNlSfbLaag.Length > 2)
                {
                    mNlSfbLaag = mNlSfbLaag.Substring(0, 2);
                    if (mNlSfbLaag.Length == 1)
                        mNlSfbLaag.Insert(0, "0");
                }
            }
        }

        /// <summary>
        /// Is null when no UIApplication is set or no document is active in Revit.
        /// </summary>
        public Document RevitDocument
		{
			get
			{
				if (UIApplication != null)
				{
                    if (UIApplication.ActiveUIDocument == null) return null;
					return UIApplication.ActiveUIDocument.Document;
				}
				return null;
			}
		}

        public IntPtr revitWindowHandle
        {
            get { return handleVanRevit; }
            set { handleVanRevit = value; }
        }

        public string DocumentId { get; set; }

        /// <summary>
        /// Returns the list object itself, not a copy. Changes made by callers are seen by this
        /// instance.
        /// </summary>
        public List<Autodesk.Revit.DB.ElementId> AddedElementIds
        {
            get { return m_added_element_ids; }
        }


        #region methoden

        /// <summary>
        /// The form's window handle acts as the mailbox address that is passed to the module.
        /// Reading Handle creates the window handle if it does not exist yet.
        /// </summary>
        public bool MeldRevitAanBijDBB()
		{
			handleVanDePostbus = this.Handle;

            return DhBericht.MeldJeAanBijDBB(handleVanDePostbus, (int)Afzender);
        }

        /// <summary>
        /// After a successful sign-on, any request queued in Bericht is sent and cleared, so a
        /// request made while the module was still starting is delivered now.
        /// </summary>
        public bool MeldRevitAanBijDBBEnProject(string Project)
		{
			handleVanDePostbus = this.Handle;
            bool result = DhBericht.MeldJeAanBijDBBEnProject(handleVanDePostbus, (int)Afzender, Project);

            if (result && pBericht != null)
            {
                pBericht.Verstuur();
                pBericht = null;
            }

            return result;
        }

        /// <summary>
        /// For a version such as "N", the extra parameter becomes "&lt;CadVersie&gt;Revit
        /// N&lt;/CadVersie&gt;". Without a version, this falls back to the plain project
        /// registration.
        /// </summary>
        public bool MeldRevitAanBijDBBEnProjectEnVersieCad(string Project, string VersieCadPakket)
        {
            handleVanDePostbus = this.Handle;

            bool result;
            if (string.IsNullOrEmpty(VersieCadPakket))
            {
                result = MeldRevitAanBijDBBEnProject(Project);
            }
            else
            {
                string extraParameters = "<CadVersie>Revit " + VersieCadPakket + "</CadVersie>";

                result = DhBericht.MeldJeAanBijDBBEnProjectEnVersieCad(handleVanDePostbus, (int)Afzender, Project, extraParameters);
            }

            // When the fallback path was taken, MeldRevitAanBijDBBEnProject has already sent and
            // cleared the pending message, so this check finds null and nothing is sent twice.
            if (result && pBericht != null)
            {
                pBericht.Verstuur();
                pBericht = null;
            }

            return result;
        }

        /// <summary>
        /// Signs off with the same form handle that was used for registration.
        /// </summary>
        public bool MeldRevitAfBijDBB()
		{
			handleVanDePostbus = this.Handle;
            return DhBericht.MeldJeAfBijDBB(handleVanDePostbus);
        }



        /// <summary>
        /// Process.Start on a URL opens it with the shell's default handler, usually the browser.
        /// </summary>
        public void ToonBCBOnline()
        {
            System.Diagnostics.Process.Start(converteer.BCBOnlineUrl);
        }

        /// <summary>
        /// If the module is running, the search is sent right away. Otherwise the module is started
        /// and the search is stored in Bericht, to be sent after the next successful registration.
        /// </summary>
        public void ZoekopdrachtNaarDBB(string ZoekTerm, string Wuid = "")
        {
            DhBerichtenService.DhBerichtenService dhBS = new DhBerichtenService.DhBerichtenService();
            if (dhBS.DraaitDBB())
            {
                BCBBerichtenHelper.VerstuurZoekOpdrachtNaarBCB(ZoekTerm, Wuid);
            }
            else
            {
                // Start 64 bits BCB basismodule!
                string datamap = string.Empty;
                dhBS.StartDBB(datamap);
                Bericht = BCBBerichtenHelper.MaakZoekOpdrachtNaarBCB(ZoekTerm, Wuid);
            }
        }

        // Een overloaded methode om de array van parameters die naar BCB verstuurd worden aan te kunnen passen aan de input vanuit Basis Driven Ontwerpen.
        public void ZoekopdrachtNaarDBB(List<String> ZoekTermen)
        {
            // Follows the same send-now-or-queue pattern for a list of search terms.
            DhBerichtenService.DhBerichtenService dhBS = new DhBerichtenService.DhBerichtenService();
            if (dhBS.DraaitDBB())
            {
                BCBBerichtenHelper.VerstuurZoekOpdrachtenNaarBCB(ZoekTermen);
            }
            else
            {
                // Start 64 bits BCB basismodule!
                dhBS.StartDBB();
                Bericht = BCBBerichtenHelper.MaakZoekOpdrachtenNaarBCB(ZoekTermen);
            }
        }

        // Hier wordt de methode voor het starten van de sjablonenmodule van hieruit opgeroepen vanuit de BCB.Connect add-in
        // Het is een identieke methode als de ZoekOpdrachtNaarDBB, maar dan met de juiste bericht klasses kozijnsjabloon
        public void StartKozijnModuleOpdrachtNaarDBB(string sjabloonAlsXml)
        {
            // Follows the same send-now-or-queue pattern for a window-template XML.
            DhBerichtenService.DhBerichtenService dhBS = new DhBerichtenService.DhBerichtenService();
            if (dhBS.DraaitDBB())
            {
                BCBBerichtenHelper.VerstuurStartKozijnModuleOpdrachtNaarBCB(sjabloonAlsXml);
            }
            else
            {
                // Start 64 bits BCB basismodule!
                dhBS.StartDBB();
                Bericht = BCBBerichtenHelper.MaakStartKozijnModuleOpdrachtNaarBCB(sjabloonAlsXml);
            }
        }

        /// <summary>
        /// Resolves the WUID of an element from the element's type, or for some kinds from a
        /// related element. Stored id data is read first and a parameter is the fallback, except
        /// for plain family instances, where the parameter is read first. wuidPar is only
        /// overwritten when a parameter lookup runs. ZoekGeschiedenis stays empty when the WUID
        /// came from a parameter.
        /// </summary>
        public string GeefWuidVanElement(Document doc, Autodesk.Revit.DB.ElementId eId, out string ZoekGeschiedenis, ref Autodesk.Revit.DB.Parameter wuidPar)
        {
            string BCBWUID = string.Empty;
            string boudWUID = string.Empty;
            ZoekGeschiedenis = string.Empty;
            Autodesk.Revit.DB.Element elem = doc.GetElement(eId);
            if (elem != null)
            {
                // Walls, floors, roofs and ceilings keep their id data on the type, not on the
                // instance.
                if (elem is Wall)
                {
                    Wall wall = elem as Wall;
                    DhIdData.GeefStoredIdData(doc, wall.WallType, out ZoekGeschiedenis, out BCBWUID);
                    if (string.IsNullOrEmpty(BCBWUID))
                    {
                        BCBWUID = GeefWuidUitParameter(doc, wall.WallType, ref wuidPar);
                    }
                }
                else if (elem is Floor)
                {
                    Floor floor = elem as Floor;
                    DhIdData.GeefStoredIdData(doc, floor.FloorType, out ZoekGeschiedenis, out BCBWUID);
                    if (string.IsNullOrEmpty(BCBWUID))
                    {
                        BCBWUID = GeefWuidUitParameter(doc, floor.FloorType, ref wuidPar);
                    }
                }
                else if (elem is RoofBase)
                {
                    RoofBase roofBase = elem as RoofBase;
                    DhIdData.GeefStoredIdData(doc, roofBase.RoofType, out ZoekGeschiedenis, out BCBWUID);
                    if (string.IsNullOrEmpty(BCBWUID))
                    {
                        BCBWUID = GeefWuidUitParameter(doc, roofBase.RoofType, ref wuidPar);
                    }
                }
                else if (elem is Ceiling)
                {
                    Autodesk.Revit.DB.ElementId typeId = elem.GetTypeId();
                    Autodesk.Revit.DB.ElementType type = doc.GetElement(typeId) as Autodesk.Revit.DB.ElementType;
                    DhIdData.GeefStoredIdData(doc, type, out ZoekGeschiedenis, out BCBWUID);
                    if (string.IsNullOrEmpty(BCBWUID))
                    {
                        BCBWUID = GeefWuidUitParameter(doc, type, ref wuidPar);
                    }
                }
                else if (elem is FamilyInstance)
                {
                    FamilyInstance FamInstance = elem as FamilyInstance;
                    IDictionary<int, string> sjablonen = null;
                    // Instances hosted by a beam system take their id from the host system.
                    if (FamInstance.Host is BeamSystem)
                    {
                        DhIdData.GeefStoredIdData(doc, FamInstance.Host, out ZoekGeschiedenis, out BCBWUID, out boudWUID, out sjablonen);
                        if (string.IsNullOrEmpty(BCBWUID))
                        {
                            BCBWUID = GeefWuidUitParameter(doc, FamInstance.Host, ref wuidPar);
                        }
                    }
                    else
                    {
                        // For other family instances, the symbol's parameters win, and the
                        // family's stored data is only read when they give nothing.
                        BCBWUID = GeefWuidUitParameter(FamInstance, ref wuidPar);
                        if (string.IsNullOrEmpty(BCBWUID))
                        {
                            DhIdData.GeefStoredIdData(doc, FamInstance.Symbol.Family, out ZoekGeschiedenis, out BCBWUID, out boudWUID, out sjablonen);
                        }
                    }
                }
                else if (elem is FilledRegion)
                {
                    // For filled regions, stored data is read from the region type, but the
                    // parameter fallback reads the element itself.
                    Autodesk.Revit.DB.ElementId typeId = elem.GetTypeId();
                    Autodesk.Revit.DB.FilledRegionType filledRegionType = doc.GetElement(typeId) as Autodesk.Revit.DB.FilledRegionType;
                    IDictionary<int, string> sjablonen = null;
                    DhIdData.GeefStoredIdData(doc, filledRegionType, out ZoekGeschiedenis, out BCBWUID, out boudWUID, out sjablonen);
                    if (string.IsNullOrEmpty(BCBWUID))
                    {
                        BCBWUID = GeefWuidUitParameter(doc, elem, ref wuidPar);
                    }
                }
                else
                { 
                    // Any other element kind is read directly from the element itself.
                    IDictionary<int, string> sjablonen = null;
                    DhIdData.GeefStoredIdData(doc, elem, out ZoekGeschiedenis, out BCBWUID, out boudWUID, out sjablonen);
                    if (string.IsNullOrEmpty(BCBWUID))
                    {
                        BCBWUID = GeefWuidUitParameter(doc, elem, ref wuidPar);
                    }
                }
            }
            return BCBWUID;
        }

        /// <summary>
        /// Finds a window or door template value in the "Sjabloon" parameter and records it in
        /// converteer.DefaultKozijnSjabloon. A given element is tried first, and a non-empty value
        /// there is returned at once. Otherwise the current selection is scanned, and the first
        /// selected window or door with a value wins.
        /// </summary>
        public string GeefKozijnSjabloonVanElement(UIDocument uidoc, Document doc, Autodesk.Revit.DB.ElementId elemId = null)
        {
            string sjabloon = string.Empty;
            // Default alleen met element
            string[] categories = new string[] { LabelUtils.GetLabelFor(BuiltInCategory.OST_Windows), LabelUtils.GetLabelFor(BuiltInCategory.OST_Doors) };



            // Categories are compared by their display label, so this matches the label text that
            // LabelUtils returns.
            if (elemId != null && doc != null && doc.IsValidObject)
            {
                Autodesk.Revit.DB.Element elem = doc.GetElement(elemId);
                if (ElementIsInCategory(elem, categories))
                {
                    Autodesk.Revit.DB.Parameter wuidPar;
                    sjabloon = GeefStringWaardeUitParameter(doc, elemId, out wuidPar, "Sjabloon");
                }
                if (!string.IsNullOrEmpty(sjabloon))
                {
                    converteer.DefaultKozijnSjabloon = sjabloon;
                    return sjabloon;
                }
            }

            if (uidoc != null && uidoc.IsValidObject)
            {
                ICollection<Autodesk.Revit.DB.ElementId> eIds = null;
                if (uidoc.Selection != null)
                {
                    eIds = uidoc.Selection.GetElementIds();
                }

                // The default is only reset when the selection path runs. A call with only an
                // element id and no match leaves the earlier default in place.
                converteer.DefaultKozijnSjabloon = string.Empty;
                if (eIds != null && eIds.Count > 0)
                {
                    foreach (Autodesk.Revit.DB.ElementId eId in eIds)
                    {
                        Autodesk.Revit.DB.Element elem = doc.GetElement(eId);
                        if (ElementIsInCategory(elem, categories))
                        {
                            Autodesk.Revit.DB.Parameter wuidPar;
                            sjabloon = GeefStringWaardeUitParameter(doc, eId, out wuidPar, "Sjabloon");
                        }
                        if (!string.IsNullOrEmpty(sjabloon))
                        {
                            converteer.DefaultKozijnSjabloon = sjabloon;
                            break;
                        }
                    }
                }

            }

            return sjabloon;
        }
        
        /// <summary>
        /// Only family instances can match. The element's category name must equal one of the given
        /// labels exactly.
        /// </summary>
        private bool ElementIsInCategory(Autodesk.Revit.DB.Element elem, string[] categories)
        {
            bool isInCategory = false;
            if (elem != null && elem.IsValidObject && elem is FamilyInstance)
            {
                foreach (string cat in categories)
                {
                    if (elem.Category.Name.Equals(cat))
                    {
                        isInCategory = true;
                        break;
                    }
                }

            }
            return isInCategory;
        }

        /// <summary>
        /// Sends a search for the current selection. The loop overwrites the WUID, the search
        /// history and elemId for each element, so only the last selected element decides what is
        /// sent. With an empty selection, or when neither value was found, a plain empty search is
        /// sent instead.
        /// </summary>
        public void ZoekopdrachtNaarDBB(Document doc, Autodesk.Revit.UI.Selection.Selection Sel)
        {
            string ZoekGeschiedenis = string.Empty;
            string BCBWUID = string.Empty;

            Autodesk.Revit.DB.Parameter wuidPar = null;

            Autodesk.Revit.DB.ElementId elemId = null;
            bool eerstKeerCheckVoorKozijnmodule = true;
            foreach (Autodesk.Revit.DB.ElementId eId in Sel.GetElementIds())
            {
                // wuidPar is passed by ref through every iteration, so it can keep a parameter
                // found for an earlier element.
                BCBWUID = GeefWuidVanElement(doc, eId, out ZoekGeschiedenis, ref wuidPar);

                // Controleer of we de uuid in moeten vullen voor de kozijnmodule. Dit is eerste keer alleen van belang.
                if (eerstKeerCheckVoorKozijnmodule)
                {
                    // Template detection runs per element until one element yields a template.
                    // After that, no more elements are checked.
                    string sjabloon = GeefKozijnSjabloonVanElement(null, doc, eId);
                    if (!string.IsNullOrEmpty(sjabloon))
                    {
                        eerstKeerCheckVoorKozijnmodule = false;
                    }
                }

                elemId = eId;
            }
            if (!string.IsNullOrEmpty(ZoekGeschiedenis) || !string.IsNullOrEmpty(BCBWUID))
            {
                if (elemId != null)
                {
                    Autodesk.Revit.DB.Element elem = doc.GetElement(elemId);
                    // A preview image of the last element is saved to a fixed path. Save errors
                    // are caught and ignored, so the search still goes out.
                    System.Drawing.Image img = GetPNGImageFromFamily(elem);
                    if (img != null)
                    {
                        string bestandsnaam = GetPathToPNGImage(null);
                        try
                        {
                            img.Save(bestandsnaam);
                        }
                        catch (Exception ex)
                        {
                            string message = ex.Message;
                        }
                    }
                }
                // With a WUID and the web-placer mode, the online page for that WUID is opened in
                // place of a message.
                if (DhBericht.IsBCBWebplaatser() && BCBWUID != "")
                {
                    System.Diagnostics.Process.Start(converteer.BCBOnlineWUIDUrl + BCBWUID);
                }
                else
                {
                    // This path starts the module without waiting, then sends the search with the
                    // Revit sender, the WUID and the search history as bytes.
                    DhBerichtenService.DhBerichtenService dhBS = new DhBerichtenService.DhBerichtenService();
                    string datamap = string.Empty;
                    dhBS.StartDBB(datamap);

                    DhBerichtZoekOpdrachtNaarDBB zoekdata = dhBS.NewDhBerichtZoekOpdrachtNaarDBB();
                    zoekdata.Afzender = ePostAdres.Revit;
                    DhByteArray dhBArray = MaakByteArray(ZoekGeschiedenis);
                    zoekdata.WUIDAlsString = BCBWUID;
                    zoekdata.ZetZoekgeschiedenisAlsByteArray(dhBArray);

                    zoekdata.Verstuur();
                }
            }
            else
            {
                ZoekopdrachtNaarDBB(string.Empty, string.Empty);
            }
        }

        /// <summary>
        /// Reads the WUID from the symbol's WUID parameter and from the model URL parameter. The id
        /// taken from the URL wins whenever it is non-empty. For example, a URL of BCBOnlineWUIDUrl
        /// + "XYZ" gives "XYZ" even if the WUID parameter says something else.
        /// </summary>
        private string GeefWuidUitParameter(Autodesk.Revit.DB.FamilyInstance famInst, ref Autodesk.Revit.DB.Parameter wuidPar)
        {
            string wuid = string.Empty;
            string boudWuid = string.Empty;
            if (famInst != null)
            {
                wuidPar = ZenneZo.Utils.BCBLookupParameter(famInst.Symbol, converteer.ParameterNameBCBWUID);
                if (wuidPar != null && wuidPar.HasValue)
                {
                    wuid = wuidPar.AsString();
                }

                // wuidPar is reassigned here, so afterwards it refers to the URL parameter, or
                // null, and not to the WUID parameter.
                wuidPar = famInst.Symbol.get_Parameter(Autodesk.Revit.DB.BuiltInParameter.ALL_MODEL_URL);
                if (wuidPar != null && wuidPar.HasValue)
                {
                    string url = wuidPar.AsString();
                    string extractKeyword = converteer.BCBOnlineWUIDUrl;
                    // This prefix test uses the default StartsWith, which is case-sensitive,
                    // unlike the element overload below.
                    if (!string.IsNullOrEmpty(url) && url.StartsWith(extractKeyword))
                    {
                        boudWuid = url.Remove(0, extractKeyword.Length);
                    }
                }

                if (string.IsNullOrEmpty(wuid))
                {
                    wuid = boudWuid;
                }
                else if (!string.IsNullOrEmpty(boudWuid) && boudWuid != wuid)
                {
                    wuid = boudWuid;
                }
            }
            if (!string.IsNullOrEmpty(wuid))
            {
                // Only this overload trims the result.
                wuid = wuid.Trim();
            }
            return wuid;
        }

        /// <summary>
        /// Reads the WUID parameter first. If that gives nothing, the model URL is tried on the
        /// element, then a parameter named "URL", then the type's model URL. A URL without one of
        /// the two known prefixes gives no WUID. The result can be null when AsString returns null.
        /// </summary>
        private string GeefWuidUitParameter(Document doc, Autodesk.Revit.DB.Element elem, ref Autodesk.Revit.DB.Parameter wuidPar)
        {
            string wuid = string.Empty;
            if (elem != null)
            {
                wuidPar = elem.LookupParameter(converteer.ParameterNameBCBWUID);
                if (wuidPar != null)
                {
                    wuid = wuidPar.AsString();
                }
                // If it hasn't been stored with BCB wuid. try URL
                if (string.IsNullOrEmpty(wuid))
                {
                    wuidPar = elem.get_Parameter(Autodesk.Revit.DB.BuiltInParameter.ALL_MODEL_URL);
                    if (wuidPar == null)
                    {
                        wuidPar = elem.LookupParameter("URL");
                    }
                    // The type's URL is only consulted when the element itself has neither URL
                    // parameter.
                    if (wuidPar == null)
                    {
                        Autodesk.Revit.DB.ElementId typeId = elem.GetTypeId();
                        if (typeId != null && doc != null && doc.IsValidObject)
                        {
                            Autodesk.Revit.DB.ElementType elemType = doc.GetElement(typeId) as Autodesk.Revit.DB.ElementType;
                            if (elemType != null && elemType.IsValidObject)
                            {
                                wuidPar = elemType.get_Parameter(Autodesk.Revit.DB.BuiltInParameter.ALL_MODEL_URL);
                            }
                        }
                    }
                    if (wuidPar != null)
                    {
                        string url = wuidPar.AsString();
                        string typeExtractKeyword = converteer.BCBOnlineWUIDUrl;
                        string typeExtractKeyword2 = converteer.BCBOnlineWUIDUrlSlash;
                        if (!string.IsNullOrEmpty(url))
                        {
                            // Both prefixes are compared ignoring case. The first prefix is tried
                            // before the second, and only the prefix that matches is stripped.
                            if (url.StartsWith(typeExtractKeyword, StringComparison.CurrentCultureIgnoreCase))
                            {
                                wuid = url.Remove(0, typeExtractKeyword.Length);
                            }
                            else if (url.StartsWith(typeExtractKeyword2, StringComparison.CurrentCultureIgnoreCase))
                            {
                                wuid = url.Remove(0, typeExtractKeyword2.Length);
                            }
                        }
                    }
                }
            }
            return wuid;
        }

            /// <summary>
            /// Reads a string parameter, looking on the symbol when the element is a family
            /// instance. parm is set even if the parameter has no value, and then the string stays
            /// empty. Any exception is swallowed and the method returns empty.
            /// </summary>
            public string GeefStringWaardeUitParameter(Document doc, Autodesk.Revit.DB.ElementId eId, out Autodesk.Revit.DB.Parameter parm, string parmnaam)
        {
            string strwaarde = string.Empty;
            parm = null;

            if (doc == null || !doc.IsValidObject) return strwaarde;
            if (eId == null) return strwaarde;
            try
            {
                Autodesk.Revit.DB.Element elem = doc.GetElement(eId);
                if (elem != null && elem.IsValidObject)
                {
                    // Als familyInstance is haal dan het symbool op, hier kan de parameter infromatie in zitten
                    if (elem is FamilyInstance)
                    {
                        // Template parameters live on the family type, so instances are redirected
                        // to their symbol.
                        elem = (elem as FamilyInstance).Symbol;
                    }
                    parm = elem.LookupParameter(parmnaam);
                    if (parm != null && parm.HasValue)
                    {
                        strwaarde = parm.AsString();
                    }
                }
            }
            catch (Exception ex)
            {
                string message = ex.Message;
            }
            return strwaarde;
        }

        

        /// <summary>
        /// Returns the display-style geometry and material class for a material. A cache hit
        /// returns immediately. Otherwise the method starts the module if needed and waits for the
        /// reply to a blocking request. Only replies with content are cached, so an empty or wrong
        /// reply is requested again on the next call. On failure, both outputs are null and the
        /// result is false.
        /// </summary>
        public bool AfbeeldstijlVerzoekNaarDBB(Guid MateriaalId, out string MaterialClass, out DhGeGeometrie AfbeeldstijlGeometrie)
        {
            // This cache is shared with GrondstofVerzoekNaarBCB, which fills it from the same kind
            // of request.
            if (afbeeldstijlCache.ContainsKey(MateriaalId))
            {
                MaterialClass = afbeeldstijlCache[MateriaalId].GrondstofMaterialClass;
                AfbeeldstijlGeometrie = ((DhBerichtPlaatsingNaarCAD)afbeeldstijlCache[MateriaalId]).Inhoud.Container;
                return true;
            }
            DhBerichtenService.DhBerichtenService dhBS = new DhBerichtenService.DhBerichtenService();
            if (!dhBS.DraaitDBB())
            {
                dhBS.StartDBB();
            }

            DhBerichtAfbeeldstijlVerzoekNaarDBB afbeeldstijlVerzoek = new DhBerichtAfbeeldstijlVerzoekNaarDBB();
            afbeeldstijlVerzoek.Afzender = ePostAdres.Revit;
            afbeeldstijlVerzoek.GrondstofId = MateriaalId;
            // The reply is addressed to the active interceptor's window. With no active
            // interceptor, a zero handle is passed.
            IntPtr postbusHandle = System.IntPtr.Zero;
            DhBerichtOnderschepper DhBO = StartApp.ActiveBerichtOnderschepper;
            if (DhBO != null)
                postbusHandle = DhBO.Handle;
            
            IDhBerichtenService.IDhBericht teOntvangenAntwoord = afbeeldstijlVerzoek.VerstuurEnWachtOpAntwoord(postbusHandle, ePostAdres.Revit);
            if (teOntvangenAntwoord != null && teOntvangenAntwoord is DhBerichtPlaatsingNaarRevit)
            {
                DhBerichtPlaatsingNaarRevit afbeeldstijlEnGrondstof = teOntvangenAntwoord as DhBerichtPlaatsingNaarRevit;
                // An entry is added only after a ContainsKey miss, so Add never sees a duplicate
                // key within this sequential flow.
                if (afbeeldstijlEnGrondstof.Inhoud != null)
                {
                    afbeeldstijlCache.Add(MateriaalId, afbeeldstijlEnGrondstof);
                    AfbeeldstijlGeometrie = afbeeldstijlEnGrondstof.Inhoud.Container;
                    MaterialClass = afbeeldstijlEnGrondstof.GrondstofMaterialClass;
                    return true;
                }
            }

            AfbeeldstijlGeometrie = null;
            MaterialClass = null;
            return false;
        }

        //Dit is hetzelfde als hierboven alleen retourneert hij ipv een afbeeldstijlGeometrie een grondstof dit is ivm. niet dubbel laten onrtekenen van kozijnen
        public bool GrondstofVerzoekNaarBCB(Guid MateriaalId, out DhDeelObject Grondstof)
        {
            // Sends the same request as AfbeeldstijlVerzoekNaarDBB and shares its cache, but
            // returns the material data. A material fetched by either method is served from the
            // cache by both.
            string MaterialClass = string.Empty;
            if (afbeeldstijlCache.ContainsKey(MateriaalId))
            {
                MaterialClass = afbeeldstijlCache[MateriaalId].GrondstofMaterialClass;
                Grondstof = afbeeldstijlCache[MateriaalId].GrondstofData;
                return true;
            }
            DhBerichtenService.DhBerichtenService dhBS = new DhBerichtenService.DhBerichtenService();
            if (!dhBS.DraaitDBB())
            {
                dhBS.StartDBB();
            }

            DhBerichtAfbeeldstijlVerzoekNaarDBB afbeeldstijlVerzoek = new DhBerichtAfbeeldstijlVerzoekNaarDBB();
            afbeeldstijlVerzoek.Afzender = ePostAdres.Revit;
            afbeeldstijlVerzoek.GrondstofId = MateriaalId;
            IntPtr postbusHandle = System.IntPtr.Zero;
            DhBerichtOnderschepper DhBO = StartApp.ActiveBerichtOnderschepper;
            if (DhBO != null)
                postbusHandle = DhBO.Handle;

            IDhBerichtenService.IDhBericht teOntvangenAntwoord = afbeeldstijlVerzoek.VerstuurEnWachtOpAntwoord(postbusHandle, ePostAdres.Revit);
            if (teOntvangenAntwoord != null && teOntvangenAntwoord is DhBerichtPlaatsingNaarRevit)
            {
                DhBerichtPlaatsingNaarRevit afbeeldstijlEnGrondstof = teOntvangenAntwoord as DhBerichtPlaatsingNaarRevit;

                if (afbeeldstijlEnGrondstof.Inhoud != null)
                {
                    // Caching here means a later display-style request for the same material needs
                    // no round trip.
                    afbeeldstijlCache.Add(MateriaalId, afbeeldstijlEnGrondstof);
                    MaterialClass = afbeeldstijlEnGrondstof.GrondstofMaterialClass;
                    Grondstof = afbeeldstijlEnGrondstof.GrondstofData;
                    return true;
                }
            }

            Grondstof = null;
            return false;
        }

        /// <summary>
        /// Asks the module for the "geometrie" property of a WUID and returns it as geometry. A
        /// blank or whitespace WUID returns null before any module is started. The result is also
        /// null when the reply has another type or lacks the property.
        /// </summary>
        public static DhGeGeometrie GeometrieVerzoekNaarBCB(string wuid)
        {
            DhGeGeometrie geometrie = null;
            List<DhBerichtenService.DhEigenschap> eigenschappen = new List<DhBerichtenService.DhEigenschap>();

            if (string.IsNullOrWhiteSpace(wuid))
            {
                return null;
            }
            DhBerichtenService.DhBerichtenService dhBS = new DhBerichtenService.DhBerichtenService();
            if (!dhBS.DraaitDBB())
            {
                dhBS.StartDBB();
            }

            string idGeometrie = "geometrie";

            DhBerichtEigenschapVerzoekNaarDBB dataBericht = new DhBerichtEigenschapVerzoekNaarDBB();
            // The timestamp is UtcNow in whole seconds. It seeds the checksum below.
            dataBericht.Timestamp = (DateTime.UtcNow.Ticks) / TimeSpan.TicksPerSecond;
            dataBericht.Afzender = ePostAdres.Revit;
            dataBericht.WUIDAlsString = wuid;
            dataBericht.VoegEigenschapToe(idGeometrie);

            // Each character of the joined property names is cast to one byte, which keeps only
            // its low 8 bits.
            Byte[] dataBytes = string.Join("", dataBericht.Eigenschappen).Select(c => (byte)c).ToArray();
            // The length is rounded up to a multiple of 16 with zero padding, so every 8-byte read
            // in the loop stays in bounds. For example, "geometrie" has 9 bytes and is padded to
            // 16.
            Array.Resize(ref dataBytes, ((dataBytes.Length + 15) / 16) * 16);

            // The checksum XORs each 8-byte block, read as an Int64, into the timestamp. With 16
            // bytes there are two blocks, and with no bytes the checksum equals the timestamp.
            long Checksum = dataBericht.Timestamp;
            for (int i = 0; i < dataBytes.Length; i += 8)
            {
                Checksum ^= BitConverter.ToInt64(dataBytes, i);
            }

            dataBericht.Checksum = Checksum;

            IntPtr postbusHandle = IntPtr.Zero;
            DhBerichtOnderschepper DhBO = StartApp.ActiveBerichtOnderschepper;
            if (DhBO != null)
                postbusHandle = DhBO.Handle;

            // Blocks until the reply arrives. The reply goes to the active interceptor's window,
            // or to a zero handle when none is active.
            IDhBerichtenService.IDhBericht teOntvangenAntwoord = dataBericht.VerstuurEnWachtOpAntwoord(postbusHandle, ePostAdres.Revit);
            if (teOntvangenAntwoord != null && teOntvangenAntwoord is DhBerichtEigenschappenNaarApplicatie)
            {
                foreach (DhBerichtenService.DhEigenschap eigenschap in (teOntvangenAntwoord as DhBerichtEigenschappenNaarApplicatie).Eigenschappen)
                {
                    // When several properties carry this name, the last one wins.
                    if (eigenschap.Naam == idGeometrie)
                    {
                        geometrie = eigenschap.Waarde as DhGeGeometrie;
                    }
                }
            }

            return geometrie;
        }

        #endregion
    }

}
