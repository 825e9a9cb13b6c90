/*
 * Measures geometry in Revit and reports it as a measurement result. The geometry comes from lines
 * the user draws or places, from filled regions, or from selected area, overhang or obstruction
 * elements. Each measuring method fills the shared AddedPoints and AddedElements lists. It adds
 * DhGe geometry to mInhoud.Container.Model2D5 and stores a measured value in m_GemetenWaarde.
 * pakMeetwaardenOpOmTeVersturen then turns that state into DhMeetwaarde entries on meetResultaat,
 * and Verstuur sends the result. Slope handling goes through a dialog (InputBoxHellingshoek),
 * which GeefHellingshoek uses to store the accepted angle and axis; GeefUiterstePunt then picks a
 * reference point along that axis.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Architecture;
using Autodesk.Revit.Exceptions;
using Autodesk.Revit.UI;
using Autodesk.Revit.UI.Selection;
using DhBerichtenService;
using DhGeometrie;
using ZenneZo;
using SolbeDex;
using System.Linq;
using System.Windows.Forms;

namespace RevitDBBImport {

    public partial class BCBMetenInRevit {

        /// <summary>
        /// Rebuilds a polyline from curve elements that are already placed and sends its length as
        /// the measurement. AddedPoints is cleared first, but AddedElements is not. The start point
        /// of every valid curve is collected, and the end point of the last curve closes the list.
        /// For example, lines A→B, B→C and C→A give A,B,C,A. Because the last point equals the
        /// first, the result becomes A,B,C.
        /// </summary>
        public void VerwerkGeplaatsteLines(List<ElementId> geplaatsteLines, string Tag) {
            // Re-enables sending of measurement requests, which tekenEnMeetEenPolylijn switches
            // off after the new drawing method.
            this.MeetVerzoekVerzendenToestaan = true;
            var doc = UIApplication.ActiveUIDocument.Document;
            var view = doc.ActiveView;
            bool ingekortePolylijn = false;
            if (geplaatsteLines.Count > 0) {
                Curve fbCurve = null;
                this.AddedPoints.Clear();
                foreach (ElementId id in geplaatsteLines) {
                    var element = doc.GetElement(id) as CurveElement;
                    if (element.IsValidObject) {
                        this.AddedElementsAdd(element);
                        // fbCurve keeps the curve of the last processed element, so its end point
                        // becomes the final polyline point after the loop.
                        fbCurve = (element.Location as LocationCurve).Curve;
                        if (fbCurve != null) {
                            XYZ point = fbCurve.getEndpoint(ZenneZo.RevitVersieOndersteuning.Eindpunt.Start);
                            this.AddedPoints.Add(point); // startpunt eerste;
                        }
                    }
                }
                if (this.AddedPoints != null && this.AddedPoints.Count > 0 && fbCurve != null) {
                    XYZ lastPoint = fbCurve.getEndpoint(ZenneZo.RevitVersieOndersteuning.Eindpunt.End); // eindpunt laatste
                    this.AddedPoints.Add(lastPoint);
                    // Set whenever at least one curve had a location, so an empty or curveless id
                    // list builds and sends nothing.
                    ingekortePolylijn = true;
                }
                // A closed chain repeats its first point at the end; dropping that copy keeps the
                // polygon's points unique.
                if (this.AddedPoints.Count > 0 && AddedPoints.Last().EqualsPoint(this.AddedPoints.First())) {
                    this.AddedPoints.RemoveAt(this.AddedPoints.Count - 1);
                }
                if (ingekortePolylijn) {
                    var dhPolylijn = new DhGePolylijn(this.AddedPoints.Select(point => GeoConv.NaarPunt(point)));
                    this.mInhoud.Container.Model2D5.Add(new DhGe1DElement(dhPolylijn));
                    this.m_GemetenWaarde = dhPolylijn.Lengte();
                    this.meetResultaat.MetenGelukt = DhBerichtMeetResultaatNaarDBB.eMetingGelukt.metingGelukt;
                    // Without added elements there is nothing to attach measurement values to, so
                    // the result is sent as it is.
                    if (this.AddedElements.Count == 0) {
                        this.meetResultaat.Verstuur();
                        return;
                    }
                    // Passing true replaces any earlier Meetwaarden list, so values from a
                    // previous measurement are not sent again.
                    pakMeetwaardenOpOmTeVersturen(this.BerichtMeetVerzoek, true);
                    this.meetResultaat.Verstuur();
                }
            }
        }

        public DhBerichtMeetVerzoekNaarCAD BerichtMeetVerzoek {
            get {
                return m_BerichtMeetVerzoek;
            }
            set {
                m_BerichtMeetVerzoek = value;
            }
        }

        /// <summary>
        /// True allows a measurement request to be sent. VerwerkGeplaatsteLines sets it to true,
        /// and the new polyline method sets it to false after drawing.
        /// </summary>
        public bool MeetVerzoekVerzendenToestaan {
            get { return m_MeetVerzoekVerzendenToestaan; }
            set { m_MeetVerzoekVerzendenToestaan = value; }
        }

        #region TekenEnMeetEenPolylijn

        /// <summary>
        /// Lets the user pick points until the pick is cancelled or the chain closes on its first
        /// point. Each segment is created as a model curve on the active view's sketch plane, in
        /// its own transaction. The polyline through AddedPoints is added to Model2D5, and its
        /// length becomes the measured value.
        /// </summary>
        public Autodesk.Revit.UI.Result tekenEnMeetEenPolylijn() {

            Result returnCode = Result.Failed;

            // The new method handles the whole drawing itself; afterwards sending is disabled
            // until VerwerkGeplaatsteLines enables it again.
            if (MeetPolylijnNieuweMethode) {
                returnCode = tekenEnMeetEenPolylijnNieuw();
                MeetVerzoekVerzendenToestaan = false;
                return returnCode;
            }

            try {
                UIDocument uiDoc = UIApplication.ActiveUIDocument;
                Autodesk.Revit.UI.Selection.Selection sel = uiDoc.Selection;

                // The same snap set is used for the first point and for every later pick.
                const ObjectSnapTypes snaps = ObjectSnapTypes.Endpoints | ObjectSnapTypes.Midpoints | ObjectSnapTypes.Nearest | ObjectSnapTypes.Intersections | ObjectSnapTypes.Perpendicular | ObjectSnapTypes.Points;

                XYZ ptStart = null;
                XYZ ptEnd = null;
                try {
                    this.SetActiveWorkPlane();
                    ptStart = sel.PickPoint(snaps, "Geef eerste punt :");
                } catch (Exception excep) {
                    string s = excep.Message;
                    DBBTransaction.RollBack();
                    return returnCode;
                }
                AddedPoints.Add(ptStart);

                // PickPoint returns a point or throws, so the loop ends only through a break or a
                // return.
                while (ptStart != null) {
                    ptEnd = new XYZ(0, 0, 0);

                    try {
                        ptEnd = sel.PickPoint(snaps, "Geef volgende punt :");
                    } catch (Exception) {
                        if (AddedPoints.Count == 1) {
                            returnCode = Result.Cancelled;
                            return returnCode;
                        }
                        returnCode = Result.Succeeded;
                        break;
                    }

                    Document doc = uiDoc.Document;
                    // Each segment gets its own transaction, so segments already committed stay in
                    // the model when a later pick is cancelled.
                    DBBTransaction.Create(doc, "BCB: Teken en meet een polylijn");
                    DBBTransaction.Start();
                    try {
                    AddedPoints.Add(ptEnd);
                    Autodesk.Revit.DB.Line geom_line = RevitVersieOndersteuning.createLineBound(doc, ptStart, ptEnd);

                    var myLine = doc.Create.NewModelCurve((Curve)geom_line, doc.ActiveView.SketchPlane);

                    AddedElementsAdd(myLine);
                    DBBTransaction.Commit();
                    } catch (Exception) {
                        DBBTransaction.RollBack();
                        throw;
                    }

                    // The end of this segment becomes the start of the next, so consecutive model
                    // lines share their points.
                    ptStart = ptEnd;

                    // Picking the first point again closes the shape. The duplicate closing point
                    // is removed and drawing stops with Succeeded.
                    if (AddedPoints.Count > 0 && AddedPoints.Last().EqualsPoint(AddedPoints.First())) {
                        AddedPoints.RemoveAt(AddedPoints.Count - 1);
                        returnCode = Result.Succeeded;
                        break;
                    }
                }
            } catch (Exception exception) {
                var s = exception.Message;
            }
            var polylijn = new DhGePolylijn(this.AddedPoints.Select(point => GeoConv.NaarPunt(point)));
            this.mInhoud.Container.Model2D5.Add(new DhGe1DElement(polylijn));
            this.m_GemetenWaarde = polylijn.Lengte();
            return returnCode;
        }
        #endregion

        /// <summary>
        /// Measures the first boundary loop of a filled region and sends the result as a surface in
        /// Model2D5, marked as a successful measurement. When VraagHellinghoek is set, the user
        /// enters a slope angle and every point is moved through VerplaatstPuntVolgensHellingshoek
        /// before the polygon is built. A null region returns Failed without sending anything.
        /// </summary>
        public Autodesk.Revit.UI.Result meetFilledRegion(FilledRegion fr, DhBerichtMeetVerzoekNaarCAD MetenBericht) {
            this.meetResultaat.Afzender = ePostAdres.DhACAD;
            this.meetResultaat.Ontvanger = ePostAdres.DhRevit;
            this.meetResultaat.SessieID = MetenBericht.SessieID;
            AddedElements.Clear();
            Result returnCode = Result.Failed;
            if (fr == null) {
                return returnCode;
            }

            try {
                XYZ ptStart = null;
                XYZ extremePunt = null;

                IList<Autodesk.Revit.DB.CurveLoop> cls = fr.GetBoundaries();
                AddedElementsAdd(fr);
                this.AddedPoints.Clear();
                List<XYZ> foundPoints = new List<XYZ>();

                // Only the first loop is read, so inner loops of the region, such as holes, are
                // not measured.
                foreach (Curve c in cls[0]) {

                    // A straight line contributes only its start point, because the next curve's
                    // start supplies its end point.
                    Line l = c as Autodesk.Revit.DB.Line;
                    if (l != null) {
                        ptStart = c.getEndpoint(ZenneZo.RevitVersieOndersteuning.Eindpunt.Start); // begin punt van de lijn;
                        foundPoints.Add(ptStart);
                        continue;
                    }

                    IList<XYZ> points = c.Tessellate();
                    // Curved edges are tessellated. The loop stops one short of the end, so the
                    // last point, which the next curve also starts with, is not added twice; for
                    // example, five tessellated points add four.
                    for (int j = 0; j < points.Count - 1; j++) {
                        ptStart = (XYZ)points[j];
                        foundPoints.Add(ptStart);
                    }
                }
                // With no slope requested the axis stays 3, and m_Hellingshoek is set to 0.0
                // below.
                int KantelAs = 3;
                if (this.VraagHellinghoek) {
                    KantelAs = GeefAsPlatteVlak(foundPoints);
                    // The axis offered as the dialog's starting choice is 2 when GeefAsPlatteVlak
                    // returns 1, and 0 otherwise. The returned value itself is passed on as
                    // PlatteVlak to restrict the choices.
                    int NewKantelAs = 0;
                    if (KantelAs == 1) {
                        NewKantelAs = 2;
                    }
                    GeefHellingshoek(NewKantelAs, 0.0, KantelAs);
                    extremePunt = GeefUiterstePunt(foundPoints);
                } else {
                    m_Hellingshoek = 0.0;
                }
                foreach (XYZ item in foundPoints) {
                    XYZ point = item;
                    ptStart = item;
                    // Without a slope no extreme point was computed, so the first point becomes
                    // the fixed reference for all others.
                    if (extremePunt == null) {
                        extremePunt = ptStart;
                    }
                    point = VerplaatstPuntVolgensHellingshoek(ptStart, extremePunt, KantelAs);
                    AddedPoints.Add(point);
                }

            } catch (Exception exception) {
                var s = exception.Message;
            }
            this.meetResultaat.MetenGelukt = DhBerichtMeetResultaatNaarDBB.eMetingGelukt.metingGelukt;
            var polylijn = new DhGePolylijn(this.AddedPoints.Select(point => GeoConv.NaarPunt(point)));
            // The point list is wrapped as a polygon surface, while the measured value is the
            // length of the polyline through the same points.
            this.mInhoud.Container.Model2D5.Add(new DhGe2DElement(new DhGeOppervlak(new DhGePolygoon(polylijn))));
            this.m_GemetenWaarde = polylijn.Lengte();
            returnCode = Result.Succeeded;
            // pak de meetwaarden erbij met geforceerd new op ja 
            pakMeetwaardenOpOmTeVersturen(MetenBericht, true);
            this.meetResultaat.Verstuur();
            return returnCode;
        }

        /// <summary>
        /// Fills meetResultaat.Meetwaarden from AddedElements and the current measured value. A run
        /// of more than one element, where every element is a model curve or passes
        /// LinearElementFilter, becomes a single combined value that lists every UniqueId.
        /// Otherwise each element gets its own value, with a WUID looked up where one can be found.
        /// </summary>
        private void pakMeetwaardenOpOmTeVersturen(DhBerichtMeetVerzoekNaarCAD MetenBericht, bool forceerNewMeetwaarden) {
            this.meetResultaat.Bestandsnaam = UIApplication.ActiveUIDocument.Document.PathName;
            // The list is replaced when it is missing or when replacement is forced; otherwise new
            // values are appended to it.
            if (this.meetResultaat.Meetwaarden == null | forceerNewMeetwaarden) {
                this.meetResultaat.Meetwaarden = new List<DhMeetwaarde>();
            }
            var linearFilter = new LinearElementFilter();
            if (AddedElements.Count > 1 && AddedElements.All(e => (e.elem is ModelCurve) || (linearFilter.AllowElement(e.elem)))) {
                DhMeetwaarde meetwaarde = null;
                meetwaarde = new DhMeetwaarde();
                meetwaarde.PAIDs = AddedElements.Select(e => e.elem.UniqueId).ToList();

                // A numeric request takes the measured number. A position request keeps only the
                // last geometry in Model2D5, which must be a surface, and sends that geometry as
                // content. Any other request sends all gathered geometry.
                if (MetenBericht.TeMetenWaardeType == DhBerichtMeetVerzoekNaarApplicatie.eTeMetenWaardeType.getal) {
                    meetwaarde.GemetenWaardeAlsDouble = GemetenWaarde;
                } else if (MetenBericht.TeMetenWaarde == DhBerichtMeetVerzoekNaarApplicatie.eTeMetenWaarde.positie) {
                    var location = GeoConv.NaarPunt(this.AddedPoints.First());

                    DhGeOppervlak opp = (((DhGe2DElement)mInhoud.Container.Model2D5.Last)).Oppervlak;
                    mInhoud.Container.Model2D5.Clear();
                    mInhoud.Container.Model2D5.Add(new DhGe2DElement(opp));

                    meetwaarde.Inhoud = this.mInhoud;
                    meetwaarde.TeMetenWaarde = MetenBericht.TeMetenWaarde;
                } else {
                    meetwaarde.Inhoud = this.mInhoud;
                }
                meetwaarde.TeMetenWaarde = MetenBericht.TeMetenWaarde;
                this.meetResultaat.Meetwaarden.Add(meetwaarde);
                return;
            }
            foreach (ElementMeetWaarde element in this.AddedElements) {
                // An element that already carries a value reuses it. Its requested value type then
                // overwrites the request's, which also affects every later element and the
                // assignment at the end of the loop.
                DhMeetwaarde meetwaarde = element.meetwaarde;
                if (meetwaarde == null) {
                    meetwaarde = new DhMeetwaarde();
                } else {
                    MetenBericht.TeMetenWaarde = meetwaarde.TeMetenWaarde;
                }
                // Element ids are attached only when the request is a link request.
                if (MetenBericht.IsKoppeling) {
                    meetwaarde.PAIDs = new List<string> { element.elem.UniqueId };
                }
                ;
                if (!string.IsNullOrEmpty(this.GemetenWaardeAlsString)) {
                    meetwaarde.GemetenWaardeAlsString = this.GemetenWaardeAlsString;
                }
                // A numeric request sends the number. Without a text value the geometry is sent as
                // content; otherwise the text value is used.
                if (MetenBericht.TeMetenWaardeType == DhBerichtMeetVerzoekNaarApplicatie.eTeMetenWaardeType.getal) {
                    meetwaarde.GemetenWaardeAlsDouble = this.GemetenWaarde;
                } else if (string.IsNullOrEmpty(this.GemetenWaardeAlsString)) {
                    meetwaarde.Inhoud = this.mInhoud;
                } else {
                    meetwaarde.GemetenWaardeAlsString = this.GemetenWaardeAlsString;

                }
                try {
                    var BCBIdData = string.Empty;
                    Parameter wuid = null;
                    var Modelnaam = string.Empty;
                    var Script = string.Empty;
                    var document = UIApplication.ActiveUIDocument.Document;
                    // For each element kind, stored id data is read from its type, family or host
                    // first. The "BCB WUID" parameter is used only when no stored data is found.
                    // Family instances on a beam system use the host; other family instances read
                    // stored data from the family but the parameter from the symbol.
                    if (element.elem is Wall) {
                        Wall wall = element.elem as Wall;
                        DhRevitDBBCommon.DhIdData.GeefStoredIdData(document, wall.WallType, out Modelnaam, out BCBIdData);
                        if (string.IsNullOrEmpty(BCBIdData)) {
                            wuid = Utils.BCBLookupParameter(wall.WallType, "BCB WUID");
                            if (wuid != null) {
                                BCBIdData = wuid.AsString();
                            }
                        }
                    } else if (element.elem is Floor) {
                        Floor floor = element.elem as Floor;
                        DhRevitDBBCommon.DhIdData.GeefStoredIdData(document, floor.FloorType, out Modelnaam, out BCBIdData);
                        if (string.IsNullOrEmpty(BCBIdData)) {
                            wuid = Utils.BCBLookupParameter(floor.FloorType, "BCB WUID");
                            if (wuid != null) {
                                BCBIdData = wuid.AsString();
                            }
                        }
                    } else if (element.elem is RoofBase) {
                        RoofBase roof = element.elem as RoofBase;
                        DhRevitDBBCommon.DhIdData.GeefStoredIdData(document, roof.RoofType, out Modelnaam, out BCBIdData);
                        if (string.IsNullOrEmpty(BCBIdData)) {
                            wuid = Utils.BCBLookupParameter(roof.RoofType, "BCB WUID");
                            if (wuid != null) {
                                BCBIdData = wuid.AsString();
                            }
                        }
                    } else if (element.elem is FamilyInstance) {
                        FamilyInstance famInst = element.elem as FamilyInstance;
                        if (famInst.Host is BeamSystem) {
                            IDictionary<int, string> Families = null;
                            DhRevitDBBCommon.DhIdData.GeefStoredIdData(document, famInst.Host, out Modelnaam, out BCBIdData, out Script, out Families);
                            if (string.IsNullOrEmpty(BCBIdData)) {
                                wuid = Utils.BCBLookupParameter(famInst.Host, "BCB WUID");
                                if (wuid != null) {
                                    BCBIdData = wuid.AsString();
                                }
                            }
                        } else {
                            IDictionary<int, string> Families = null;
                            DhRevitDBBCommon.DhIdData.GeefStoredIdData(document, famInst.Symbol.Family, out Modelnaam, out BCBIdData, out Script, out Families);
                            if (string.IsNullOrEmpty(BCBIdData)) {
                                wuid = Utils.BCBLookupParameter(famInst.Symbol, "BCB WUID");
                                if (wuid != null) {
                                    BCBIdData = wuid.AsString();
                                }
                            }
                        }
                    } else {
                        IDictionary<int, string> Families = null;
                        DhRevitDBBCommon.DhIdData.GeefStoredIdData(document, element.elem, out Modelnaam, out BCBIdData, out Script, out Families);
                        if (string.IsNullOrEmpty(BCBIdData)) {
                            wuid = Utils.BCBLookupParameter(element.elem, "BCB WUID");
                            if (wuid != null) { BCBIdData = wuid.AsString(); }
                        }
                    }
                    if (!string.IsNullOrEmpty(BCBIdData)) {
                        meetwaarde.WUID = BCBIdData;
                    }
                } catch (Exception) {
                };
                meetwaarde.TeMetenWaarde = MetenBericht.TeMetenWaarde;
                this.meetResultaat.Meetwaarden.Add(meetwaarde);
            }
        }

        /// <summary>
        /// Lets the user pick one area element through selecteerEenElement. Surface geometry is
        /// added to Model2D5 only for spatial elements, walls, floors, roofs and filled regions;
        /// other element kinds are returned without geometry.
        /// </summary>
        public Autodesk.Revit.UI.Result selecteerEenOppervlakteElement(string statusPrompt) {
            var oppervlakPlatLiggend = false;
            Autodesk.Revit.UI.Result ret = selecteerEenElement(statusPrompt, new AreaElementFilter(), "Area", oppervlakPlatLiggend);

            // Reads the first added element, so it relies on the selection having added at least
            // one.
            var selectedElement = this.AddedElements.First().elem;
            if (selectedElement is SpatialElement || selectedElement is Wall
                || selectedElement is Floor || selectedElement is RoofBase
                || selectedElement is FilledRegion) {
                foreach (DhGe2DElement item in OppervlakteGeometrie(selectedElement, true)) {
                    this.mInhoud.Container.Model2D5.Add(item);
                }
            }
            return ret;
        }

        /// <summary>
        /// Picks one overhang element and always adds its surface geometry, whatever the element
        /// kind.
        /// </summary>
        public Autodesk.Revit.UI.Result selecteerEenOverstekElement(string statusPrompt) {
            Result returnCode = selecteerEenElement(statusPrompt, new OverstekElementFilter(), "", false);
            foreach (DhGe2DElement item in OppervlakteGeometrie(this.AddedElements.First().elem, true)) {
                this.mInhoud.Container.Model2D5.Add(item);
            }
            return returnCode;
        }

        /// <summary>
        /// Picks one obstruction element. Walls are added as volume extrusions, and every other
        /// kind as surface geometry.
        /// </summary>
        public Autodesk.Revit.UI.Result selecteerEenBelemmeringElement(string statusPrompt) {
            Autodesk.Revit.UI.Result ret = selecteerEenElement(statusPrompt, new BelemmeringElementFilter(), "", false);
            var el = this.AddedElements.First().elem;

            if (el is Wall) {
                foreach (DhGe3DExtrusie item in DhRevitDBBCommon.DhRvRevitToDhg.VolumeGeometrie(el as Wall)) {
                    this.mInhoud.Container.Model2D5.Add(item);
                }
            } else {
                foreach (DhGe2DElement item in OppervlakteGeometrie(el, true)) {
                    this.mInhoud.Container.Model2D5.Add(item);
                }
            }
            return ret;
        }

        #region private medhods

        #region InputBox
        /// <summary>
        /// Builds and shows a modal dialog that asks for a slope angle and an axis choice. value
        /// receives the text field contents. As receives the chosen axis (0 to 3) when the dialog
        /// ends with an accepted result. PlatteVlak 1 or 2 disables the radio buttons that do not
        /// fit that plane.
        /// </summary>
        public static DialogResult InputBoxHellingshoek(
            string title,
            string promptText,
            ref string value,
            ref int As,
            int PlatteVlak = 3
            ) {
            // Out-of-range axes fall back to 0, which keeps the switch below and the radio
            // selection consistent.
            if (As < 0 || As > 3) {
                As = 0;
            }

            System.Windows.Forms.Form form = new System.Windows.Forms.Form();
            Label label = new Label();
            System.Windows.Forms.TextBox textBox = new System.Windows.Forms.TextBox();
            Button button1 = new Button();
            Button button2 = new Button();
            Button button3 = new Button();
            Button button4 = new Button();
            Button buttonOk = new Button();
            Button buttonCancel = new Button();

            GroupBox groupBox = new GroupBox();
            RadioButton radioButton1 = new RadioButton();
            RadioButton radioButton2 = new RadioButton();
            RadioButton radioButton3 = new RadioButton();
            RadioButton radioButton4 = new RadioButton();


            groupBox.Controls.Add(radioButton1);
            groupBox.Controls.Add(radioButton2);
            groupBox.Controls.Add(radioButton3);
            groupBox.Controls.Add(radioButton4);

            // The switch further down checks the button that matches As.
            radioButton1.Checked = true;
            radioButton2.Checked = true;
            radioButton3.Checked = true;
            radioButton4.Checked = true;


            PictureBox picBox = new PictureBox();
            form.Text = title;
            label.Text = promptText;
            textBox.Text = value;

            button1.Text = "X";
            button1.DialogResult = DialogResult.Retry;
            button2.Text = "-X";
            button2.DialogResult = DialogResult.Ignore;
            button3.Text = "Y";
            button3.DialogResult = DialogResult.Yes;
            button4.Text = "-Y";
            button4.DialogResult = DialogResult.No;
            buttonOk.Text = "OK";
            buttonCancel.Text = "Annuleren";
            buttonOk.DialogResult = DialogResult.OK;
            buttonCancel.DialogResult = DialogResult.Cancel;

            int xPos = 16;
            int yPos = 372;     // 16 + 36 + 180 + 140
            // SetBounds takes x, y, width and height, so the label sits at (9,16) and is 372 wide.
            label.SetBounds(9, xPos, yPos, 13);

            yPos = 180;
            textBox.SetBounds(12, 36, yPos, 20);

            int standardWidth = 23;
            xPos = 72;
            yPos = 40;
            // The four direction buttons sit in one row 46 apart, each 40 wide and 23 high, at the
            // same top of 72 as the group box.
            button1.SetBounds(12, xPos, yPos, standardWidth);
            button2.SetBounds(12 + 46, xPos, yPos, standardWidth);
            button3.SetBounds(12 + 92, xPos, yPos, standardWidth);
            button4.SetBounds(12 + 138, xPos, yPos, standardWidth);

            groupBox.Location = new System.Drawing.Point(12, xPos);
            groupBox.Text = "Positie";
            // The radio buttons form a 2 by 2 grid: A at top left, B at top right, C at bottom
            // left and D at bottom right. Their As values are A=0, C=1, B=2 and D=3.
            radioButton1.Location = new System.Drawing.Point(11, 20);
            radioButton1.Name = "radioButton1";
            radioButton1.Size = new Size(52, 17);
            radioButton1.Text = "A";
            radioButton2.Location = new System.Drawing.Point(11, 20 + 33);
            radioButton2.Name = "radioButton2";
            radioButton2.Size = new Size(52, 17);
            radioButton2.Text = "C";
            radioButton3.Location = new System.Drawing.Point(11 + 59, 20);
            radioButton3.Name = "radioButton3";
            radioButton3.Size = new Size(52, 17);
            radioButton3.Text = "B";
            radioButton4.Location = new System.Drawing.Point(11 + 59, 20 + 33);
            radioButton4.Name = "radioButton4";
            radioButton4.Size = new Size(52, 17);
            radioButton4.Text = "D";

            switch (As) {
                case 0:
                    radioButton1.Checked = true;
                    break;
                case 1:
                    radioButton2.Checked = true;
                    break;
                case 2:
                    radioButton3.Checked = true;
                    break;
                case 3:
                    radioButton4.Checked = true;
                    break;
            }

            // PlatteVlak 2 leaves only A and C enabled, and PlatteVlak 1 leaves only B and D
            // enabled. The checked button is never disabled, so the current choice stays visible.
            if (PlatteVlak == 2) {
                if (!radioButton3.Checked) {
                    radioButton3.Enabled = false;
                }
                if (!radioButton4.Checked) {
                    radioButton4.Enabled = false;
                }
            } else if (PlatteVlak == 1) {
                if (!radioButton1.Checked) {
                    radioButton1.Enabled = false;
                }
                if (!radioButton2.Checked) {
                    radioButton2.Enabled = false;
                }
            }

            // The group height follows the last radio button: its bottom is 53 + 17 = 70, plus 23
            // gives 93.
            xPos = radioButton4.Bottom;
            xPos += 23;

            groupBox.Size = new Size(130, xPos);

            xPos = groupBox.Top;
            yPos = 200;

            // The picture is 200 by 200, at x 150 and level with the group top. Its bottom at 72 +
            // 200 = 272 places the OK and Cancel row at 295.
            picBox.SetBounds(150, xPos, yPos, yPos);
            picBox.Image = Properties.Resources.BCB_MetenInRevitDialoogHellingshoek_200;

            xPos = picBox.Bottom;
            xPos += 23;

            buttonOk.SetBounds(228, xPos, 75, 23);
            buttonCancel.SetBounds(309, xPos, 75, 23);

            label.AutoSize = true;
            button1.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            button2.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            button3.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            button4.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            buttonOk.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            buttonCancel.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;

            yPos = (buttonCancel.Right + 10);
            int formHeight = buttonOk.Bottom + 6;
            // The client size is recomputed after the controls are added: the width is the larger
            // of Cancel's right edge 384 + 10 = 394 and the picture's 350 + 10 = 360. The height
            // is 295 + 23 + 6 = 324.
            form.ClientSize = new Size(yPos, formHeight);

            form.Controls.AddRange(new Control[] { label, textBox, groupBox, picBox, buttonOk, buttonCancel });
            form.ClientSize = new Size(Math.Max((buttonCancel.Right + 10), (picBox.Right + 10)), form.ClientSize.Height);
            form.FormBorderStyle = FormBorderStyle.FixedDialog;
            form.StartPosition = FormStartPosition.CenterScreen;
            form.MinimizeBox = false;
            form.MaximizeBox = false;
            form.AcceptButton = buttonOk;
            form.CancelButton = buttonCancel;

            DialogResult dialogResult = form.ShowDialog();

            value = textBox.Text;
            var intRightSignDialogResult = (int)dialogResult;
            // Retry, Ignore, Yes and No map to axes 0, 1, 2 and 3 by subtracting Retry (4 to 7
            // gives 0 to 3). OK takes the checked radio button instead. All of these are returned
            // as OK, while Cancel is returned unchanged.
            if ((intRightSignDialogResult >= (int)DialogResult.Retry && intRightSignDialogResult <= (int)DialogResult.No) || (dialogResult == DialogResult.OK)) {
                if (dialogResult == DialogResult.OK) {
                    if (radioButton1.Checked) { As = 0; }
                    else if (radioButton2.Checked) { As = 1; }
                    else if (radioButton3.Checked) { As = 2; }
                    else if (radioButton4.Checked) { As = 3; }
                } else {
                    // kies de nieuwe datumin van wat de gebruiker selecteerde
                    As = ((int)dialogResult) - ((int)DialogResult.Retry);
                }
                if (As < 0) {
                    As = 0;
                }
                dialogResult = DialogResult.OK;
            }
            return (dialogResult);
        }

        #endregion InputBox

        /// <summary>
        /// Asks for a slope angle, starting from the given angle and axis. The entered angle is
        /// kept only when the dialog returns OK, the text parses as a double and its absolute value
        /// is at most 89.9. For example, "30" gives 30, while "95" or "abc" keeps the starting
        /// value. m_KantelAs changes only on acceptance, while m_Hellingshoek is always set to the
        /// returned angle.
        /// </summary>
        private double GeefHellingshoek(int As, double hellingshoek, int PlatteVlak) {
            double oldHellingshoek = hellingshoek;
            string textHellingshoek = hellingshoek.ToString();
            if ((InputBoxHellingshoek("Hellingshoek", "Hoek t.o.v. projectievlak (min 0, max 89.9):", ref textHellingshoek, ref As, PlatteVlak) == DialogResult.OK)) {
                if (Double.TryParse(textHellingshoek, out hellingshoek)) {
                    if (Math.Abs(hellingshoek) <= 89.9) {
                        oldHellingshoek = hellingshoek;
                        this.m_KantelAs = As;
                    }
                }
            }
            this.m_Hellingshoek = oldHellingshoek;
            return oldHellingshoek;

        }

        /// <summary>
        /// Returns the point furthest in the direction of the KantelAs property: As 0 takes the
        /// smallest Y, 1 the largest Y, 2 the largest X and 3 the smallest X. For example, with As
        /// 0 the points (0,5), (2,1) and (3,4) give (2,1). Ties keep the earlier point. An empty or
        /// null list gives null, and any other axis value gives the first point.
        /// </summary>
        private XYZ GeefUiterstePunt(List<XYZ> Points) {
            XYZ maxPoint = null;
            if (Points == null || Points.Count <= 0) {
                return maxPoint;
            }
            maxPoint = Points[0];
            int As = this.KantelAs;
            Double extreme = 0.0;
            Double getal = 0.0;
            // The search starts from the first point's coordinate, so a later point must be
            // strictly beyond it to replace it.
            if (As == 0 || As == 1) {
                extreme = Points[0].Y;
            }
            if (As == 2 || As == 3) {
                extreme = Points[0].X;
            }
            foreach (XYZ item in Points) {
                if (As == 0) {
                    getal = Math.Min(extreme, item.Y);
                    if (getal < extreme) {
                        maxPoint = item;
                        extreme = getal;
                    }
                } else if (As == 1) {
                    getal = Math.Max(extreme, item.Y);
                    if (getal > extreme) {
                        maxPoint = item;
                        extreme = getal;
                    }
                } else if (As == 2) {
                    getal = Math.Max(extreme, (item.X));
                    if (getal > extreme) {
                        maxPoint = item;
                        extreme = getal;
                    }
                } else if (As == 3) {
                    getal = Math.Min(extreme, item.X);
                    if (getal < extreme) {
                        maxPoint = item;
                        extreme = getal;
                    }
                }
            }
            return maxPoint;
        }

        /// <summary>
        /// Scales a projected area up to the sloped area by dividing it by the cosine of the stored
        /// angle. For example, a cosine of 0.5 turns an area of 10 into 20. Zero or negative areas
        /// are returned unchanged.
        /// </summary>
        private Double GeefOppervlakMetHellingsHoek(Double Area) {
            double Oppervlak = Area;
            if (Oppervlak <= 0.0) {
                return Oppervlak;
            }
            double Hellingshoek = this.Hellingshoek;
            if (Math.Abs(Hellingshoek) <= 89.9) {
                double cos = Math.Cos(Utils.DToR(Hellingshoek));
                // A cosine of 0.01 or less leaves the area unscaled, so angles near 89.9 do not
                // blow it up.
                if (cos > 0.01) {
                    this.m_Hellingshoek = Hellingshoek;
                    Oppervlak = Oppervlak / cos;
                }
            }
            return Oppervlak;
        }
        #endregion
    }
}
