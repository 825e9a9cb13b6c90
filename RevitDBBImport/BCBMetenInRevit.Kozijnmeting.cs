/*
 * Loads measurement XML for a window family instance, and provides the interactive pick helpers
 * that fill a shared list of selected elements, a list of picked points and a measured value.
 * kozijnMeetData derives a brand, model name, product name and code from the instance and its
 * type. It then prefers XML text stored in the element's MeetDataString parameter, and otherwise
 * searches ".meet" files in the project's CAD folders through GetPadMeetgegevens. The element pick
 * methods go through selecteerEenElement, which appends picked elements to AddedElements; the
 * polyline and window methods then read that list, add geometry to mInhoud.Container.Model2D5 and
 * set m_GemetenWaarde, exposed as GemetenWaarde. Document-changed handlers append newly added
 * family instances or areas to the same list.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Linq;
using System.Xml;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Autodesk.Revit.UI.Selection;
using DhGeometrie;
using DhRevitAlgemeen;
using ZenneZo;
using DhRevitDBBCommon;
using SolbeDex;
using LorsaLin;
using Autodesk.Revit.UI.Events;

namespace RevitDBBImport
{
    public partial class BCBMetenInRevit
    {
        private XmlDocument kozijnMeetData(FamilyInstance kozijn)
        {
            XmlDocument doc = null;
            try
            {
                string xmlstr = string.Empty;
                // Starts as the literal word "merk". It is replaced only when the lowercased
                // element name does not contain that word.
                string merk = "merk";
                string modelNaam = string.Empty;
                string productnaamStandaard = string.Empty;
                string kozijnNaamLower = string.Empty;
                string kozijnkode = string.Empty;
                string typeMerk = string.Empty;

                FamilySymbol kozijnsymbol = kozijn.Symbol;
                if (kozijnsymbol != null)
                {
                    // probeer ook via elementnaam het kozijnmerk te herkennen
                    string kozijnNaamSplit = string.Empty;
                    try
                    {
                        kozijnNaamSplit = kozijn.Name.ToLower();
                        kozijnNaamSplit = kozijnNaamSplit.Trim();
                    }
                    catch (Exception) { }
                    // Splits the element name on spaces. A single word becomes the model name and
                    // clears merk. With two or more words, the first is merk and the second is the
                    // model. Example: "abc k12 wit" gives merk "abc" and modelNaam "k12", and the
                    // rest is ignored.
                    if (!string.IsNullOrEmpty(kozijnNaamSplit) && !kozijnNaamSplit.Contains(merk))
                    {
                        string[] kozijnnaam = kozijnNaamSplit.Split(' ');
                        if (kozijnnaam != null && kozijnnaam.Count() > 0)
                        {
                            if (kozijnnaam.Count() == 1)
                            {
                                merk = string.Empty;
                                modelNaam = kozijnnaam[0];
                            }
                            if (kozijnnaam.Count() > 1)
                            {
                                merk = kozijnnaam[0];
                                modelNaam = kozijnnaam[1];
                            }
                        }
                    }


                    // A "Model" type parameter overrides the model name taken from the element
                    // name.
                    var param = kozijnsymbol.get_Parameter("Model");
                    if (param != null)
                    {
                        // AsString can return null for a parameter without a value; the current
                        // modelNaam is then kept.
                        modelNaam = (param.AsString() ?? modelNaam).ToLower();
                    }
                    // Holds the lowercased family-and-type name. It is used later as one of the
                    // file names to try.
                    param = kozijnsymbol.get_Parameter(BuiltInParameter.SYMBOL_FAMILY_AND_TYPE_NAMES_PARAM);
                    if (param != null)
                    {
                        kozijnNaamLower = param.AsString().ToLower();
                    }
                    // Falls back to the element name as the model name when the element name
                    // contains merk but the model name does not.
                    if (!string.IsNullOrEmpty(merk) && !modelNaam.Contains(merk) && kozijnNaamSplit.Contains(merk))
                    {
                        modelNaam = kozijnNaamSplit;
                        if (!modelNaam.Contains(merk) && kozijnNaamSplit.Contains(merk))
                        {
                            modelNaam = kozijnNaamLower;
                        }
                    }
                    modelNaam = modelNaam.Trim();

                    // Strips a trailing "_sp" from the first occurrence of that text onward.
                    // Example: "k12_sp" has index 3 and becomes "k12". A name such as "a_sp" has
                    // index 1 and is left unchanged.
                    if (!string.IsNullOrEmpty(modelNaam) && modelNaam.EndsWith("_sp"))
                    {
                        int spIndex = modelNaam.IndexOf("_sp");
                        if (spIndex > 1)
                        {
                            modelNaam = modelNaam.Remove(spIndex);
                        }
                    }

                    //bepaal kozijnkode op basis van modelnaam
                    if (!string.IsNullOrEmpty(merk))
                    {
                        int merkIndx = modelNaam.IndexOf(merk, StringComparison.CurrentCultureIgnoreCase);
                        if (merkIndx > 0)
                        {
                            // Cuts off everything up to the first match plus the length of merk.
                            // Example: modelNaam "x merk k12" with merk "merk"
                            // gives merkIndx 2, and the remainder "k12" becomes kozijnkode. A
                            // match at index 0 is skipped, so a name that starts with merk yields
                            // no code.
                            kozijnkode = modelNaam.Remove(0, merkIndx + merk.Length).Trim();
                        }
                    }

                    //verwijder het woord merk uit de modelnaam
                    if (!string.IsNullOrEmpty(merk))
                    {
                        // The merk removal here is case-sensitive, unlike the IndexOf search
                        // above. Double quotes are dropped as well.
                        modelNaam = modelNaam.Replace(merk, "").Replace("\"", "").Trim();
                    }

                    //bepaal productnaam voor de productbibliotheek door te zoeken op eventuele naam achter het streepje.
                    productnaamStandaard = modelNaam;
                    // Keeps only the part before " - ". Example: "k12 - wit" has index 3 and gives
                    // "k12". A name that starts with " - " is left as it is.
                    if (productnaamStandaard.Contains(" - "))
                    {
                        int pNaam = productnaamStandaard.IndexOf(" - ");
                        if (pNaam >= 1)
                        {
                            productnaamStandaard = productnaamStandaard.Remove(pNaam);
                        }
                    }



                    // zoek nu op parameter meetdatastring In Revit
                    param = kozijn.get_Parameter("MeetDataString");
                    // A parameter that is absent or has no value leaves xmlstr empty, so the file
                    // search below runs.
                    if ((param != null) && (param.HasValue))
                    {
                        xmlstr = param.AsString();
                        if (!string.IsNullOrEmpty(xmlstr))
                        {
                            // Text stored in the element takes priority over any .meet file. The
                            // CAD placeholder is replaced by the actual model name, and "&#34"
                            // sequences are turned back into double quotes before parsing.
                            if (xmlstr.Contains(converteer.KozijnVolgensCAD))
                            {
                                xmlstr = xmlstr.Replace("merk " + converteer.KozijnVolgensCAD, "Merk " + modelNaam);
                            }
                            xmlstr = xmlstr.Replace("&#34", "\"");
                        }
                    }

                }

                // No stored XML was found, so ".meet" files are searched on disk.
                if (string.IsNullOrEmpty(xmlstr))
                {
                    // The first folder tried is the CAD folder for the current .rvt file name
                    // inside the configured IFC project subfolder.
                    string projectSubMap = ProjectUtils.GeefMap(ProjectUtils.ConfigNivo.SubMap, ProjectUtils.ConfigMap.IFCMap);
                    string rvtMap = Path.Combine(projectSubMap, ProjectUtils.GeefRvtBestandNaam());
                    string cadMap = Path.Combine(rvtMap, DhConfiguratie.GeefCADPad(DhConfiguratie.NivoType.Buro));

                    //bekijk eerst in huidige projectmap
                    string meetgegevensPad = GetPadMeetgegevens(cadMap, modelNaam);

                    // In the current CAD folder, names are tried in this order: the model name,
                    // then the product name, then the window code (only when non-empty), then the
                    // family-and-type name. The first file that exists wins.
                    if (string.IsNullOrEmpty(meetgegevensPad))
                    {
                        string bestand = GetPadMeetgegevens(cadMap, productnaamStandaard);
                        bool bestandGevonden = !string.IsNullOrEmpty(bestand);
                        if (bestandGevonden)
                        {
                            meetgegevensPad = bestand;
                        }
                        if (!bestandGevonden)
                        {
                            if (!string.IsNullOrEmpty(kozijnkode))
                            {
                                string bestanddel1 = GetPadMeetgegevens(cadMap, kozijnkode);
                                bool bestandkozijnkodeGevonden = !string.IsNullOrEmpty(bestanddel1);
                                if (bestandkozijnkodeGevonden)
                                {
                                    meetgegevensPad = bestanddel1;
                                }
                                if (!bestandkozijnkodeGevonden)
                                {
                                    if (!string.IsNullOrEmpty(kozijnNaamLower))
                                    {
                                        string bestandkozijnkodeTypeGevonden = GetPadMeetgegevens(cadMap, kozijnNaamLower);
                                        if (!string.IsNullOrEmpty(bestandkozijnkodeTypeGevonden))
                                        {
                                            meetgegevensPad = bestandkozijnkodeTypeGevonden;
                                        }
                                    }
                                }
                            }

                        }
                    }

                    //zoek nu in alle projectmappen op de huidige locatie
                    if (string.IsNullOrEmpty(meetgegevensPad) || !File.Exists(meetgegevensPad))
                    {
                        // Directory.GetDirectories returns full paths, so the Path.Combine on the
                        // next line yields the subfolder path itself.
                        foreach (var submap in Directory.GetDirectories(projectSubMap))
                        {
                            rvtMap = Path.Combine(projectSubMap, submap);
                            // Subfolders whose path contains the backup marker are skipped.
                            if (!rvtMap.Contains("HDH Backup"))
                            {
                                cadMap = Path.Combine(rvtMap, DhConfiguratie.GeefCADPad(DhConfiguratie.NivoType.Buro));

                                //bekijk eerst in huidige projectmap
                                meetgegevensPad = GetPadMeetgegevens(cadMap, modelNaam);
                                if (!string.IsNullOrEmpty(meetgegevensPad))
                                {
                                    break;
                                }

                                string bestand = GetPadMeetgegevens(cadMap, productnaamStandaard);
                                if (!string.IsNullOrEmpty(bestand))
                                {
                                    meetgegevensPad = bestand;
                                    break;
                                }
                                string bestandkozijnkode = GetPadMeetgegevens(cadMap, kozijnNaamLower);
                                if (!string.IsNullOrEmpty(bestandkozijnkode))
                                {
                                    meetgegevensPad = bestandkozijnkode;
                                    break;
                                }
                                string bestanddel1 = GetPadMeetgegevens(cadMap, kozijnkode);
                                if (!string.IsNullOrEmpty(bestanddel1))
                                {
                                    meetgegevensPad = bestanddel1;
                                    break;
                                }
                                string bestanddel2 = GetPadMeetgegevens(cadMap, typeMerk);
                                if (!string.IsNullOrEmpty(bestanddel2))
                                {
                                    meetgegevensPad = bestanddel2;
                                    break;
                                }
                            }
                        }


                        // Still no file: a missing-data dialog may be shown, and null is returned.
                        if (string.IsNullOrEmpty(meetgegevensPad) || !File.Exists(meetgegevensPad))
                        {
                            bool meldMeetDataOntbreekt = false;
                            // m_MeetDataOntbreektLijst records reported paths, so each path
                            // triggers at most one dialog while the list lives. The dialog appears
                            // only when GeefDataOntbreektMelding is true at the time the path is
                            // first recorded.
                            if (m_MeetDataOntbreektLijst == null)
                            {
                                m_MeetDataOntbreektLijst = new List<string>();
                            }
                            if (!m_MeetDataOntbreektLijst.Contains(meetgegevensPad))
                            {
                                meldMeetDataOntbreekt = GeefDataOntbreektMelding;
                                m_MeetDataOntbreektLijst.Add(meetgegevensPad);
                            }
                            if (meldMeetDataOntbreekt)
                            {
                                string padEersteRegel = meetgegevensPad;
                                string padTweedeRegel = string.Empty;
                                // Long paths are split for the dialog. Example: an 80-character
                                // path shows its first 53 characters, then a newline and the
                                // remaining 27.
                                if (meetgegevensPad.Length > 60)
                                {
                                    padEersteRegel = meetgegevensPad.Remove(53);
                                    padTweedeRegel = "\n" + meetgegevensPad.Remove(0, 53);
                                }
                                TaskDialog td = new TaskDialog("Kozijn gegevens opzoeken");
                                td.MainInstruction = "Gegevens ontbreken.";
                                td.MainContent = "Bij het opzoeken van gegevens is het volgende bestand niet gevonden:\n\n" + padEersteRegel;
                                if (!string.IsNullOrEmpty(padTweedeRegel))
                                {
                                    td.MainContent += padTweedeRegel;
                                }
                                td.CommonButtons = TaskDialogCommonButtons.Close;
                                td.DefaultButton = TaskDialogResult.Close;
                                td.Show();
                            }
                            return doc;
                        }
                    }

                    // Setting XmlResolver to null stops external resources from being resolved
                    // while reading. MoveToContent skips past the declaration and whitespace to
                    // the root element.
                    XmlTextReader reader = new XmlTextReader(meetgegevensPad);
                    reader.XmlResolver = null;
                    reader.MoveToContent();
                    doc = new XmlDocument();
                    doc.Load(reader);
                    reader.Close();
                }
                else
                {
                    // Stored XML text is parsed directly, without any file access.
                    doc = new XmlDocument();
                    doc.LoadXml(xmlstr);
                }
            }
            catch (Exception ex)
            {
                string foutAlsString = ex.Message;
            }


            return doc;
        }

        /// <summary>
        /// Builds "&lt;projectpad&gt;\&lt;kozijnmerk&gt;.meet" and returns it only if that file
        /// exists; otherwise it returns an empty string. Example: "C:\p\cad" and "k12" give
        /// "C:\p\cad\k12.meet". An empty projectpad returns an empty string without touching the
        /// disk.
        /// </summary>
        private string GetPadMeetgegevens(string projectpad, string kozijnmerk)
        {
            string result = string.Empty;
            if (string.IsNullOrEmpty(projectpad))
            {
                return result;
            }

            result = Path.Combine(projectpad, kozijnmerk + ".meet");
            if (string.IsNullOrEmpty(result) || !File.Exists(result))
            {
                result = string.Empty;
            }
            return result;
        }

        /// <summary>
        /// Lets the user pick one linear element and measures it as a polyline.
        /// </summary>
        public Result selecteerEenPolylijn(string statusPrompt)
        {
            Result res = selecteerEenElement(statusPrompt, new LinearElementFilter(), "Length");
            if (res != Result.Succeeded)
            {
                return res;
            }

            // Points are the start of each model curve in list order, plus the end of the last
            // curve. Example: three consecutive curves give four points. Only ModelCurve entries
            // in AddedElements count.
            IEnumerable<Curve> pLines = AddedElements.Select(e => e.elem).OfType<ModelCurve>().Select(line => line.GeometryCurve);
            var points = pLines.Select(curve => RevitVersieOndersteuning.getEndpoint(curve, ZenneZo.RevitVersieOndersteuning.Eindpunt.start).NaarPunt())
                            .Concat(new[] { RevitVersieOndersteuning.getEndpoint(pLines.Last(), ZenneZo.RevitVersieOndersteuning.Eindpunt.end).NaarPunt() });
            // The polyline is drawn in the 2.5D model, and its total length becomes the measured
            // value.
            DhGePolylijn polyPlijn = new DhGePolylijn(points.ToList());
            mInhoud.Container.Model2D5.Add(new DhGe1DElement(polyPlijn));
            m_GemetenWaarde = polyPlijn.Lengte();

            return res;
        }

        /// <summary>
        /// Lets the user pick a window and measures the direction polyline derived from it. It
        /// returns Cancelled when the first added element is not a family instance.
        /// </summary>
        public Result selecteerEenKozijnLocatie(string statusPrompt)
        {
            FamilyInstance familieInstanceKozijn = null;
            Result res = selecteerEenElement(statusPrompt, new WindowElementFilter(), "Window");
            if (res != Result.Succeeded)
            {
                return res;
            }
            if (AddedElements.Count > 0)
            {
                familieInstanceKozijn = AddedElements.First().elem as FamilyInstance;
            }
            if (familieInstanceKozijn == null)
            {
                return Result.Cancelled;
            }
            var doc = UIApplication.ActiveUIDocument.Document;
            double wdtetest = 0;
            // GeefRichtingPuntenVanKozijn also returns a width through wdtetest. That width is
            // written into the layer name as "wd=<value>".
            DhGePolylijn wortel = new DhGePolylijn(DhRvRevitToDhg.GeefRichtingPuntenVanKozijn(doc, familieInstanceKozijn, out wdtetest));
            DhGe1DElement gpt5 = new DhGe1DElement(wortel);
            gpt5.Laag.Naam = "wd=" + wdtetest.ToString();
            mInhoud.Container.Model2D5.Add(gpt5);
            m_GemetenWaarde = wortel.Lengte();

            return res;
        }

        /// <summary>
        /// Picks one element, or several when meerdereElementen is true, through the given filter.
        /// Each picked element is appended to AddedElements through AddedElementsAdd.
        /// </summary>
        private Result selecteerEenElement(string statusPrompt, ISelectionFilter elementFilter, string welkeParameter, bool meerdereElementen = false)
        {
            Result res = Result.Failed;
            UIDocument uidoc = UIApplication.ActiveUIDocument;
            Document doc = uidoc.Document;
            IList<Reference> refElements = null;

            Selection selection = uidoc.Selection;
            // The loop ends after one pass: a successful pick sets Succeeded, and every exception
            // returns directly.
            while (res != Result.Succeeded)
            {
                string statusFoutmelding = string.Empty;
                try
                {
                    if (meerdereElementen)
                    {
                        refElements = selection.PickObjects(ObjectType.Element, elementFilter, statusPrompt);
                    }
                    else
                    {
                        refElements = (new Reference[] { selection.PickObject(ObjectType.Element, elementFilter, statusPrompt) }).ToList();
                    }
                }
                catch (Exception pickEx)
                {
                    statusFoutmelding = pickEx.Message;
                    res = Result.Failed;
                    // Exceptions whose message starts with "The user abort" are returned as Failed
                    // without a dialog. Any other non-empty message is shown to the user.
                    if (!string.IsNullOrEmpty(statusFoutmelding) && !statusFoutmelding.StartsWith("The user abort"))//die is gelokaliseerd
                    {
                        TaskDialog dialog = new TaskDialog("Selecteer een element");
                        dialog.MainInstruction = "Selectie niet gelukt.";
                        dialog.MainContent = statusFoutmelding;
                        dialog.CommonButtons = TaskDialogCommonButtons.Close;
                        dialog.DefaultButton = TaskDialogResult.Close;
                        dialog.Show();
                    }
                    return res;
                }

                foreach (Reference refi in refElements)
                {
                    Element elem = doc.GetElement(refi);
                    AddedElementsAdd(elem);
                }
                res = Result.Succeeded;
            }
            return res;
        }

        /// <summary>
        /// Asks for one point with no object snaps. The point is stored in pickedPoint and
        /// AddedPoints, and drawn as a 0D element.
        /// </summary>
        public Result prikEenPunt(string statusPrompt)
        {
            Result res = Result.Failed;
            UIDocument uidoc = UIApplication.ActiveUIDocument;
            Selection selection = uidoc.Selection;
            // pickedPoint is reset to the origin, so a cancelled pick leaves it at (0,0,0).
            pickedPoint = new XYZ(0, 0, 0);
            while (res != Result.Succeeded)
            {
                ObjectSnapTypes snapChoice = ObjectSnapTypes.None;
                try
                {
                    pickedPoint = selection.PickPoint(snapChoice, statusPrompt);
                    AddedPoints.Add(pickedPoint);
                    mInhoud.Container.Model2D5.Add(new DhGe0DElement(pickedPoint.NaarPunt()));
                    res = Result.Succeeded;
                }
                catch (Exception ex)
                {
                    // User can press ESC, so not show the error.
                    return Result.Cancelled;
                }
            }
            return res;
        }

        /// <summary>
        /// Shared list filled by the pick methods and the document-changed handlers; the measuring
        /// methods read from it.
        /// </summary>
        public List<ElementMeetWaarde> AddedElements
        {
            get { return m_added_elements; }
        }

        public List<XYZ> AddedPoints
        {
            get { return m_added_points; }
        }

        public UIApplication UIApplication
        {
            get
            {
                return mUIApplication;
            }

            set
            {
                mUIApplication = value;
            }
        }

        public bool VraagHellinghoek
        {
            get { return m_VraagHellingshoek; }
            set { m_VraagHellingshoek = value; }
        }

        /// <summary>
        /// The getter stores the absolute value back into m_Hellingshoek, so negative angles are
        /// turned positive on first read.
        /// </summary>
        public double Hellingshoek
        {
            get
            {
                m_Hellingshoek = Math.Abs(m_Hellingshoek);
                return m_Hellingshoek;
            }
        }
        public int KantelAs
        {
            get { return m_KantelAs; }
        }

        /// <summary>
        /// Set by selecteerEenPolylijn and selecteerEenKozijnLocatie to the length of the polyline
        /// they build.
        /// </summary>
        public double GemetenWaarde
        {
            get { return m_GemetenWaarde; }
        }

        public string GemetenWaardeAlsString
        {
            get { return m_GemetenWaardeAlsString; }
        }

        /// <summary>
        /// For each element added in the change, wraps every FamilyInstance in an ElementMeetWaarde
        /// and appends it to AddedElements. All other element types are ignored.
        /// </summary>
        private void OnDocumentChanged(object sender, Autodesk.Revit.DB.Events.DocumentChangedEventArgs e)
        {
            foreach (Autodesk.Revit.DB.ElementId id in e.GetAddedElementIds() as List<Autodesk.Revit.DB.ElementId>)
            {
                Autodesk.Revit.DB.Element elem = e.GetDocument().GetElement(id);
                if (elem is Autodesk.Revit.DB.FamilyInstance)
                {
                    ElementMeetWaarde elmw = new ElementMeetWaarde();
                    elmw.elem = elem;
                    AddedElements.Add(elmw);
                }
            }
        }

        /// <summary>
        /// Works the same way as OnDocumentChanged, but collects Area elements instead of family
        /// instances.
        /// </summary>
        private void OnDocumentChangedArea(object sender, Autodesk.Revit.DB.Events.DocumentChangedEventArgs e)
        {
            foreach (Autodesk.Revit.DB.ElementId id in e.GetAddedElementIds() as List<Autodesk.Revit.DB.ElementId>)
            {
                Autodesk.Revit.DB.Element elem = e.GetDocument().GetElement(id);

                if (elem is Area)
                {
                    ElementMeetWaarde elmw = new ElementMeetWaarde();
                    elmw.elem = elem;
                    AddedElements.Add(elmw);
                }
            }
        }

        #region subClasses
        /// <summary>
        /// Pairs a Revit element with a measurement value. The measurement value is created
        /// together with the object, so it is not null unless it is set to null later.
        /// </summary>
        public class ElementMeetWaarde
        {
            private Element m_elem;
            public Element elem
            {
                get { return m_elem; }
                set { m_elem = value; }
            }
            public DhBerichtenService.DhMeetwaarde meetwaarde
            {
                get { return m_meetwaarde; }
                set { m_meetwaarde = value; }
            }
            private DhBerichtenService.DhMeetwaarde m_meetwaarde = new DhBerichtenService.DhMeetwaarde();
        }
        #endregion
    }
}
