/*
 * Writes an in-memory building model to an indented XML file. The model holds layouts, common
 * walls, facades, roofs and balconies, each with 3D outlines, 2D openings and door or window
 * fillings, all as Revit XYZ and UV points. Callers fill Model and choose a target, either through
 * ToonSaveDialoog or by passing path and name to CreateXml, which opens the XmlWriter. They then
 * call WriteBuildingModel and finally OpslaanEnSluiten to finish and release the file. Before
 * writing, every X and Y is shifted by an offset taken from the lowest layout coordinates. A
 * private stack of open element names lets each write method close its own element together with
 * anything left open inside it.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Xml;
using Autodesk.Revit.DB;
using ZenneZo;

namespace RevitWoonConnect.ConvertBELNELOR
{
    /// <summary>
    /// One instance writes one file at a time, because the writer, the target path and the
    /// open-element stack are shared by all write methods.
    /// </summary>
    internal class Building
    {
        #region Definitions

        /// <summary>
        /// Default for BuildingModel.version, which WriteBuildingModel emits as the Version
        /// element.
        /// </summary>
        private const string Def_Version = "1";

        /// <summary>
        /// Element names of the output; XMLWriteEndElement matches these same strings against its
        /// stack, so a start and its end must use the same constant.
        /// </summary>
        private const string sBuildingModel = "BuildingModel";
        private const string sVersion = "Version";
        private const string sLayouts = "Layouts";
        private const string sLayout = "Layout";
        private const string sName = "Name";
        private const string sWuid = "Wuid";

        private const string sPolygon3D = "Polygon3D";
        private const string sPolygon2D = "Polygon2D";
        private const string sPoint3D = "Point3D";
        private const string sPoint2D = "Point2D";

        private const string sRotation = "Rotation";

        private const string sOpenings = "Openings";
        private const string sOpening = "Opening";

        private const string sLayoutConstructions = "LayoutConstructions";

        private const string sInteriorWall = "InteriorWall";

        private const string sFilling = "Filling";
        private const string sDoor = "Door";
        private const string sWindow = "Window";

        private const string sPhysicalObjects = "PhysicalObjects";
        private const string sPhysicalObject = "PhysicalObject";
        private const string sLocation = "Location";
        private const string sFacades = "Facades";
        private const string sFacade = "Facade";
        private const string sCommonWalls = "CommonWalls";
        private const string sCommonWall = "CommonWall";
        private const string sLine3D = "Line3D";

        private const string sRoofs = "Roofs";
        private const string sRoof = "Roof";

        private const string sBalconies = "Balconies";
        private const string sBalcony = "Balcony";

        /// <summary>
        /// When non-empty, this always ends in ".xml" because only the Filename setter assigns it.
        /// </summary>
        private string m_filename;
        private string m_path;
        private BuildingModel m_Model = new BuildingModel();
        /// <summary>
        /// Names of the elements currently open in Xml, in opening order; XMLWriteStartElement
        /// pushes and XMLWriteEndElement pops, so it must stay in step with the writer.
        /// </summary>
        private List<string> m_XMLWriteElements = new List<string>();

        #endregion //Definitions

        #region Properties

        public BuildingModel Model
        {
            get { return m_Model; }
        }

        /// <summary>
        /// Replaced by CreateXml and cleared by OpslaanEnSluiten; the private writers use it
        /// without checks, so Ok guards only the entry point WriteBuildingModel.
        /// </summary>
        public XmlWriter Xml { get; set; }

        public string Filename
        {
            get { return m_filename; }
            set
            {
                m_filename = value;
                // The test is case-sensitive: "plan" becomes "plan.xml", but "plan.XML" becomes
                // "plan.XML.xml".
                if (!string.IsNullOrEmpty(m_filename) && !m_filename.EndsWith(".xml"))
                    m_filename += ".xml";
            }
        }

        public string FilePath
        {
            get { return m_path; }
            set { m_path = value; }
        }

        public string FullPath
        {
            get
            {
                // Path.Combine throws on a null part, so FilePath and Filename must both be set
                // before this is read.
                return System.IO.Path.Combine(FilePath, Filename);
            }
        }

        /// <summary>
        /// Opens a save dialog in FilePath, or in the user's documents folder when that is empty. A
        /// returned file name is split into FilePath and Filename. Returns Abort when either part
        /// ends up empty, otherwise the dialog's own result.
        /// </summary>
        public DialogResult ToonSaveDialoog()
        {
            SaveFileDialog sfd = new SaveFileDialog
            {
                Filter = "XML bestand|*.xml",
                Title = "Bewaar XML bestand",
            };
            string path = FilePath;
            if (string.IsNullOrEmpty(path))
            {
                path = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
            }

            sfd.InitialDirectory = path;
            DialogResult result = sfd.ShowDialog();

            string fullname = sfd.FileName;
            if (!string.IsNullOrEmpty(fullname))
            {
                // The extension is stripped here and put back as ".xml" by the setter, so a chosen
                // "huis.xml" is stored as "huis.xml".
                Filename = System.IO.Path.GetFileNameWithoutExtension(fullname);
                FilePath = System.IO.Path.GetDirectoryName(fullname);
                if (string.IsNullOrEmpty(Filename) || string.IsNullOrEmpty(FilePath))
                    return DialogResult.Abort;
            }
            return result;
        }

        /// <summary>
        /// Stores Naam and Pad, then opens a new XmlWriter at FullPath after closing any writer
        /// still open. Returns false when either value is empty; in that case the new values are
        /// already stored but the existing writer is left untouched.
        /// </summary>
        public bool CreateXml(string Pad, string Naam)
        {
            bool result = false;
            Filename = Naam;
            FilePath = Pad;
            if (string.IsNullOrEmpty(Filename))
                return result;
            if (string.IsNullOrEmpty(FilePath))
                return result;

            // The earlier writer is flushed and closed. An exception from that is caught and
            // dropped, and the finally block disposes and clears the writer either way.
            if (Xml != null)
            {
                try
                {
                    Xml.Flush();
                    Xml.Close();
                }
                catch (Exception e1)
                {
                    string str = e1.Message;

                }
                finally
                {
                    Xml.Dispose();
                    Xml = null;
                }
            }
            if (Xml == null)
            {
                // WriteEndDocumentOnClose makes Close end any elements still open, so closing in
                // OpslaanEnSluiten completes the document. XmlWriter.Create overwrites an existing
                // file at FullPath.
                XmlWriterSettings settings = new XmlWriterSettings()
                {
                    ConformanceLevel = ConformanceLevel.Auto,
                    Indent = true,
                    WriteEndDocumentOnClose = true
                };
                Xml = XmlWriter.Create(FullPath, settings);
            }
            // XmlWriter.Create throws rather than returning null on failure, so reaching this line
            // with a writer means success.
            if (Xml != null)
                result = true;
            return result;
        }

        /// <summary>
        /// Entry check for WriteBuildingModel: it needs an open writer, a non-empty path and a
        /// model.
        /// </summary>
        private bool Ok()
        {
            bool ok = false;
            if (Xml == null)
                return ok;
            if (string.IsNullOrEmpty(FullPath))
                return ok;

            if (m_Model == null)
                return ok;
            ok = true;
            return ok;
        }

        /// <summary>
        /// Writes the whole model as one BuildingModel element: Version, then Layouts, CommonWalls,
        /// Facades, Roofs and Balconies in that order. A group is skipped entirely when its list is
        /// null or empty. Nothing is written unless Ok passes. The writer stays open afterwards, so
        /// OpslaanEnSluiten must still be called.
        /// </summary>
        public void WriteBuildingModel()
        {
            if (!Ok())
                return;

            // Must run before any point is written, because both Translate overloads read
            // m_Model.trans.
            m_Model.trans = GetTranslation();

            XMLWriteStartElement(sBuildingModel);

            Xml.WriteElementString(sVersion, m_Model.version);

            if (m_Model.Layouts != null && m_Model.Layouts.Count > 0)
            {
                XMLWriteStartElement(sLayouts);
                foreach (var layout in m_Model.Layouts)
                {
                    WriteLayout(layout);
                }
                XMLWriteEndElement(sLayouts);
            }

            if (m_Model.CommonWalls != null && m_Model.CommonWalls.Count > 0)
            {
                XMLWriteStartElement(sCommonWalls);
                foreach (var commonwall in m_Model.CommonWalls)
                {
                    WriteCommonWall(commonwall);
                }
                XMLWriteEndElement(sCommonWalls);

            }


            if (m_Model.Facades != null && m_Model.Facades.Count > 0)
            {
                XMLWriteStartElement(sFacades);
                foreach (var facade in m_Model.Facades)
                {
                    WriteFacade(facade);
                }
                XMLWriteEndElement(sFacades);
            }

            if (m_Model.Roofs != null && m_Model.Roofs.Count > 0)
            {
                XMLWriteStartElement(sRoofs);
                foreach (var roof in m_Model.Roofs)
                {
                    WriteRoof(roof);
                }
                XMLWriteEndElement(sRoofs);
            }

            if (m_Model.Balconies != null && m_Model.Balconies.Count > 0)
            {
                XMLWriteStartElement(sBalconies);
                foreach (var balcony in m_Model.Balconies)
                {
                    WriteBalcony(balcony);
                }
                XMLWriteEndElement(sBalconies);
            }

            XMLWriteEndElement(sBuildingModel);

        }

        /// <summary>
        /// Returns the negated smallest X and smallest Y over all layout polygon points, with Z set
        /// to zero. Adding this offset moves the lowest layout X and lowest layout Y to zero. The
        /// search starts at 5000, so coordinates above that never lower the minimum. Example:
        /// points (1200,300) and (800,900) give the minimum (800,300) and the offset (-800,-300,0),
        /// while points all beyond 5000 give (-5000,-5000,0). Without layouts the offset is zero.
        /// Points of facades, roofs and other parts are not searched, but they are shifted by the
        /// same offset.
        /// </summary>
        private XYZ GetTranslation()
        {
            XYZ result = new XYZ(0, 0, 0);
            if (m_Model.Layouts != null && m_Model.Layouts.Count > 0)
            {
                result = new XYZ(5000, 5000, 5000);
                foreach (var layout in m_Model.Layouts)
                {
                    foreach (var pl3d in layout.Polygon3Ds)
                        foreach (var point3d in pl3d.Points3D)
                        {
                            if (point3d.X < result.X)
                                result = new XYZ(point3d.X, result.Y, 0);
                            if (point3d.Y < result.Y)
                                result = new XYZ(result.X, point3d.Y, 0);
                        }
                }
            }

            result = new XYZ(-result.X, -result.Y, 0);
            return result;
        }

        /// <summary>
        /// Every opened element goes through here so the name stack mirrors the writer. Elements
        /// written with WriteElementString open and close at once and stay off the stack.
        /// </summary>
        private void XMLWriteStartElement(string element)
        {
            if (Xml != null)
            {
                m_XMLWriteElements.Add(element);
                Xml.WriteStartElement((element));

            }
        }

        /// <summary>
        /// Closes the most recently opened element with this name, first closing and popping every
        /// element opened after it. Example: with the stack BuildingModel, Layouts, Layout,
        /// Openings, ending Layout writes two end tags and leaves BuildingModel, Layouts. Callers
        /// pass a name that an earlier XMLWriteStartElement pushed.
        /// </summary>
        private void XMLWriteEndElement(string element)
        {
            if (Xml != null)
            {
                var list = m_XMLWriteElements;
                // Walks down from the top of the stack and stops at the first entry matching the
                // name, closing each entry above it.
                for (int i = m_XMLWriteElements.Count - 1; list.Count > 0 && i >= 0; i--)
                {
                    if (list[i] == element)
                        break;
                    Xml.WriteEndElement();
                    m_XMLWriteElements.RemoveAt(i);
                }
                // The top of the stack is now the matching entry, which is closed and popped last.
                if (m_XMLWriteElements[m_XMLWriteElements.Count - 1] == element)
                {
                    Xml.WriteEndElement();
                    if (m_XMLWriteElements.Count > 0)
                        m_XMLWriteElements.RemoveAt(m_XMLWriteElements.Count - 1);
                    else
                        m_XMLWriteElements = new List<string>();
                }
            }
        }

        /// <summary>
        /// Writes a layout's Name, Wuid and 3D outlines, then its Openings, LayoutConstructions and
        /// PhysicalObjects groups, each omitted when empty. The lists are read without null checks;
        /// the class initialisers supply empty lists.
        /// </summary>
        private void WriteLayout(Layout layout)
        {
            XMLWriteStartElement(sLayout);
            WriteName(layout.Name);
            WriteWuid(layout.Wuid);
            foreach (var pl3d in layout.Polygon3Ds)
            {
                WritePolygon3D(pl3d);
            }

            if (layout.Openings.Count > 0)
            {
                XMLWriteStartElement(sOpenings);
                foreach (var opnenig in layout.Openings)
                {
                    // Layout openings pass trans true, so their 2D points get the same XY shift as
                    // the 3D points.
                    WriteOpening(opnenig, true);
                }
                XMLWriteEndElement(sOpenings);
            }

            if (layout.LayoutConstructions.Count > 0)
            {
                XMLWriteStartElement(sLayoutConstructions);
                foreach (var layoutConstruction in layout.LayoutConstructions)
                {
                    WriteLayoutConstruction(layoutConstruction);
                }
                XMLWriteEndElement(sLayoutConstructions);
            }

            if (layout.PhysicalObjects.Count > 0)
            {
                XMLWriteStartElement(sPhysicalObjects);
                foreach (var physicalObject in layout.PhysicalObjects)
                {
                    WritePhysicalObject(physicalObject);
                }
                XMLWriteEndElement(sPhysicalObjects);
            }


            XMLWriteEndElement(sLayout);
        }

        /// <summary>
        /// Follows the same pattern as WriteLayout, but without a name; facade openings keep their
        /// 2D points unshifted.
        /// </summary>
        private void WriteFacade(Facade facade)
        {
            XMLWriteStartElement(sFacade);
            WriteWuid(facade.Wuid);
            foreach (var pl3d in facade.Polygon3Ds)
            {
                WritePolygon3D(pl3d);
            }

            if (facade.Openings.Count > 0)
            {
                XMLWriteStartElement(sOpenings);
                foreach (var opnenig in facade.Openings)
                {
                    WriteOpening(opnenig);
                }
                XMLWriteEndElement(sOpenings);
            }

            XMLWriteEndElement(sFacade);
        }


        /// <summary>
        /// Geometry is written as Line3D elements instead of Polygon3D; openings keep their 2D
        /// points unshifted.
        /// </summary>
        private void WriteCommonWall(CommonWall commonwall)
        {
            XMLWriteStartElement(sCommonWall);
            WriteWuid(commonwall.Wuid);
            foreach (var pl3d in commonwall.Line3Ds)
            {
                WriteLine3D(pl3d);
            }

            if (commonwall.Openings.Count > 0)
            {
                XMLWriteStartElement(sOpenings);
                foreach (var opnenig in commonwall.Openings)
                {
                    WriteOpening(opnenig);
                }
                XMLWriteEndElement(sOpenings);
            }

            XMLWriteEndElement(sCommonWall);
        }

        /// <summary>
        /// Roof openings, like layout openings, get their 2D points shifted.
        /// </summary>
        private void WriteRoof(Roof roof)
        {
            XMLWriteStartElement(sRoof);
            WriteWuid(roof.Wuid);
            foreach (var pl3d in roof.Polygon3Ds)
            {
                WritePolygon3D(pl3d);
            }

            if (roof.Openings.Count > 0)
            {
                XMLWriteStartElement(sOpenings);
                foreach (var opnenig in roof.Openings)
                {
                    WriteOpening(opnenig, true);
                }
                XMLWriteEndElement(sOpenings);
            }

            XMLWriteEndElement(sRoof);
        }

        /// <summary>
        /// Writes only the Wuid and 3D outlines; balconies carry no openings.
        /// </summary>
        private void WriteBalcony(Balcony balcony)
        {
            XMLWriteStartElement(sBalcony);
            WriteWuid(balcony.Wuid);
            foreach (var pl3d in balcony.Polygon3Ds)
            {
                WritePolygon3D(pl3d);
            }
            XMLWriteEndElement(sBalcony);
        }

        /// <summary>
        /// Writes no element of its own, so the interior walls of all constructions in a layout
        /// appear side by side directly under LayoutConstructions.
        /// </summary>
        private void WriteLayoutConstruction(LayoutConstruction layoutConstruction)
        {
            foreach (var interiorWall in layoutConstruction.InteriorWalls)
            {
                WriteInteriorWall(interiorWall);
            }
        }

        /// <summary>
        /// Openings here are written without the 2D shift, as the trans default of WriteOpening is
        /// false.
        /// </summary>
        private void WriteInteriorWall(InteriorWall interiorwall)
        {
            XMLWriteStartElement(sInteriorWall);
            WriteWuid(interiorwall.Wuid);
            foreach (var pl3d in interiorwall.Polygon3Ds)
            {
                WritePolygon3D(pl3d);
            }

            if (interiorwall.Openings.Count > 0)
            {
                XMLWriteStartElement(sOpenings);
                foreach (var opnenig in interiorwall.Openings)
                {
                    WriteOpening(opnenig);
                }
                XMLWriteEndElement(sOpenings);
            }

            XMLWriteEndElement(sInteriorWall);
        }

        /// <summary>
        /// Each point is shifted, because WritePoint3D defaults trans to true.
        /// </summary>
        private void WritePolygon3D(Polygon3D polygon3D)
        {
            XMLWriteStartElement(sPolygon3D);
            foreach (var pt in polygon3D.Points3D)
            {
                WritePoint3D(pt);
            }
            XMLWriteEndElement(sPolygon3D);
        }

        /// <summary>
        /// Has the same shape as WritePolygon3D under a different element name; points are shifted
        /// as well.
        /// </summary>
        private void WriteLine3D(Line3D line3D)
        {
            XMLWriteStartElement(sLine3D);
            foreach (var pt in line3D.Points3D)
            {
                WritePoint3D(pt);
            }
            XMLWriteEndElement(sLine3D);
        }

        /// <summary>
        /// trans is passed down to each point; only layout and roof openings set it to true.
        /// </summary>
        private void WritePolygon2D(Polygon2D polygon2D, bool trans = false)
        {
            XMLWriteStartElement(sPolygon2D);
            foreach (var pt in polygon2D.Points2D)
            {
                WritePoint2D(pt, trans);
            }
            XMLWriteEndElement(sPolygon2D);
        }

        /// <summary>
        /// Writes every 2D outline of the opening and then its fillings; trans applies to the
        /// outlines only.
        /// </summary>
        private void WriteOpening(Opening opening, bool trans = false)
        {
            XMLWriteStartElement(sOpening);
            foreach (Polygon2D polygon2D in opening.Polygon2Ds)
            {
                WritePolygon2D(polygon2D, trans);
            }
            foreach (Filling fill in opening.Fillings)
            {
                WriteFilling(fill);
            }
            XMLWriteEndElement(sOpening);
        }

        /// <summary>
        /// Writes doors first and then windows, each as an element holding only its Wuid; their
        /// Location and Rotation fields are not written.
        /// </summary>
        private void WriteFilling(Filling filling)
        {
            XMLWriteStartElement(sFilling);
            foreach (Door door in filling.Doors)
            {
                XMLWriteStartElement(sDoor);
                WriteWuid(door.Wuid);
                XMLWriteEndElement(sDoor);
            }
            foreach (Window window in filling.Windows)
            {
                XMLWriteStartElement(sWindow);
                WriteWuid(window.Wuid);
                XMLWriteEndElement(sWindow);
            }
            XMLWriteEndElement(sFilling);
        }

        /// <summary>
        /// Writes the Wuid, Location and Rotation; Name is not written. The location point is
        /// shifted like every other 3D point.
        /// </summary>
        private void WritePhysicalObject(PhysicalObject physicalObject)
        {
            XMLWriteStartElement(sPhysicalObject);
            WriteWuid(physicalObject.Wuid);
            WriteLocation(physicalObject.Location);
            WriteRotation(physicalObject.Rotation);
            XMLWriteEndElement(sPhysicalObject);
        }

        private void WriteLocation(Location location)
        {
            XMLWriteStartElement(sLocation);
            WritePoint3D(location.Coord);
            XMLWriteEndElement(sLocation);
        }

        /// <summary>
        /// Writes one Point3D element with x, y and z attributes formatted by LenToStr. X and Y are
        /// shifted by the model offset unless trans is false; Z is never shifted.
        /// </summary>
        private void WritePoint3D(XYZ xyz, bool trans = true)
        {
            XMLWriteStartElement(sPoint3D);
            if (trans)
            {
                xyz = Translate(xyz);
            }
            Xml.WriteAttributeString("x", LenToStr(xyz.X));
            Xml.WriteAttributeString("y", LenToStr(xyz.Y));
            Xml.WriteAttributeString("z", LenToStr(xyz.Z));
            XMLWriteEndElement(sPoint3D);
        }

        /// <summary>
        /// U and V become the x and y attributes. Unlike 3D points, the shift is off by default.
        /// </summary>
        private void WritePoint2D(UV uv, bool trans = false)
        {
            XMLWriteStartElement(sPoint2D);
            if (trans)
            {
                uv = Translate(uv);
            }

            Xml.WriteAttributeString("x", LenToStr(uv.U));
            Xml.WriteAttributeString("y", LenToStr(uv.V));
            XMLWriteEndElement(sPoint2D);
        }

        /// <summary>
        /// Written as a plain element with the angle formatted by AngleToStr, so it stays off the
        /// name stack.
        /// </summary>
        private void WriteRotation(double rotation)
        {
            Xml.WriteElementString(sRotation, AngleToStr(rotation));
        }

        /// <summary>
        /// Adds the stored offset to X and Y and keeps Z. With the offset (-800,-300,0), the point
        /// (1000,450,30) becomes (200,150,30).
        /// </summary>
        private XYZ Translate(XYZ coord)
        {
            var trans = m_Model.trans;
            return new XYZ(coord.X + trans.X, coord.Y + trans.Y, coord.Z);
        }

        /// <summary>
        /// Uses the X and Y of the 3D offset as the U and V shift.
        /// </summary>
        private UV Translate(UV coord)
        {
            var trans = new UV(m_Model.trans.X, m_Model.trans.Y);
            return new UV(coord.U + trans.U, coord.V + trans.V);
        }

        /// <summary>
        /// Rounds to dec decimals, one by default, and forces a comma as decimal separator. A value
        /// whose text is one character, such as 0 or 7, is returned as it is. double.ToString
        /// follows the current culture and Math.Round rounds half to even, so 12.25 gives "12,2"
        /// and 1234.567 gives "1234,6".
        /// </summary>
        private string LenToStr(double inputValue, int dec = 1)
        {
            string result = inputValue.ToString();
            if (result.Length > 1)
            {
                result = Math.Round(inputValue, dec).ToString();
                result = result.Replace(".", ",");
            }
            return result;
        }

        /// <summary>
        /// Formats like LenToStr with two decimals, converting through Utils.RToD first when
        /// degrees is true. The length test runs on the unconverted value, so an input whose text
        /// is one character, such as 0, is written unconverted and unrounded.
        /// </summary>
        private string AngleToStr(double inputValue, int dec = 2, bool degrees = true)
        {
            string result = inputValue.ToString();
            if (result.Length > 1)
            {
                if (degrees) inputValue = Utils.RToD(inputValue);

                result = Math.Round(inputValue, dec).ToString();
                result = result.Replace(".", ",");
            }
            return result;
        }

        /// <summary>
        /// Writes a complete element at once and is not tracked on the name stack; an empty Wuid
        /// still produces the element.
        /// </summary>
        private void WriteWuid(string wuid)
        {
            Xml.WriteElementString(sWuid, wuid);
        }

        private void WriteName(string name)
        {
            Xml.WriteElementString(sName, name);
        }

        /// <summary>
        /// Flushes, closes and disposes the writer, then clears Xml. Returns false only when no
        /// writer was open. Because the writer ends open elements on close, the file is a complete
        /// document even when writing stopped part-way.
        /// </summary>
        public bool OpslaanEnSluiten()
        {
            bool result = false;
            if (Xml == null)
                return result;
            Xml.Flush();
            Xml.Close();
            Xml.Dispose();
            result = true;
            Xml = null;
            return result;
        }
        #endregion //Methods

        #region Classes

        /// <summary>
        /// Root of the data written by WriteBuildingModel. Callers fill the lists, and trans is
        /// overwritten on every WriteBuildingModel call.
        /// </summary>
        public class BuildingModel
        {
            public string version = Def_Version;
            public List<Layout> Layouts = new List<Layout>();
            public List<Facade> Facades = new List<Facade>();
            public List<CommonWall> CommonWalls = new List<CommonWall>();
            public List<Roof> Roofs = new List<Roof>();
            public List<Balcony> Balconies = new List<Balcony>();

            public XYZ trans = new XYZ();
        }

        /// <summary>
        /// Polygon3Ds are the only points searched by GetTranslation, so they set the offset
        /// applied to the whole file.
        /// </summary>
        public class Layout
        {
            public string Name = string.Empty;
            public string Wuid = string.Empty;
            public List<Polygon3D> Polygon3Ds = new List<Polygon3D>();
            public List<Opening> Openings = new List<Opening>();
            public List<LayoutConstruction> LayoutConstructions = new List<LayoutConstruction>();
            public List<PhysicalObject> PhysicalObjects = new List<PhysicalObject>();
        }

        public class GenericWall
        {
            public string Wuid = string.Empty;
            public Line3D Line3D = new Line3D();
            public List<Polygon3D> Polygon3Ds = new List<Polygon3D>();
            public List<Opening> Openings = new List<Opening>();
        }

        public class InteriorWall
        {
            public string Wuid = string.Empty;
            public List<Polygon3D> Polygon3Ds = new List<Polygon3D>();
            public List<Opening> Openings = new List<Opening>() ;
        }

        public class Facade
        {
            public string Wuid = string.Empty;
            public List<Polygon3D> Polygon3Ds = new List<Polygon3D>();
            public List<Opening> Openings = new List<Opening>();
        }

        public class CommonWall
        {
            public string Wuid = string.Empty;
            public List<Line3D> Line3Ds = new List<Line3D>();
            public List<Opening> Openings = new List<Opening>();
        }

        public class Roof
        {
            public string Wuid = string.Empty;
            public List<Polygon3D> Polygon3Ds = new List<Polygon3D>();
            public List<Opening> Openings = new List<Opening>();
        }

        public class Balcony
        {
            public string Wuid = string.Empty;
            public List<Polygon3D> Polygon3Ds = new List<Polygon3D>();
        }

        public class InteriorFloor
        {
            public string Name = string.Empty;
            public string Wuid = string.Empty;
            public List<Polygon3D> Polygon3Ds = new List<Polygon3D>();
            public List<Opening> Openings = new List<Opening>() ;
        }

        public class LayoutConstruction
        {
            public List<InteriorWall> InteriorWalls = new List<InteriorWall>();
        }

        public class PhysicalObjects
        {
            public List<PhysicalObject> PhysicalObjs = new List<PhysicalObject>();
        }

        /// <summary>
        /// Outlines are 2D UV points, so shifting them uses only the X and Y of the model offset.
        /// </summary>
        public class Opening
        {
            public List<Polygon2D> Polygon2Ds = new List<Polygon2D>();
            public List<Filling> Fillings = new List<Filling>();
        }

        public class Filling
        {
            public List<Door> Doors = new List<Door>();
            public List<Window> Windows = new List<Window>();
        }

        public class PhysicalObject
        {
            public string Name = string.Empty;
            public string Wuid = string.Empty;
            public Location Location = new Location();
            public double Rotation = 0;
        }

        public class Door
        {
            public string Wuid = string.Empty;
            public Location Location = new Location();
            public double Rotation = 0;
        }

        public class Window
        {
            public string Wuid = string.Empty;
            public Location Location = new Location();
            public double Rotation = 0;
        }

        /// <summary>
        /// Has the same shape as Polygon3D; the two differ only in the element name they are
        /// written under.
        /// </summary>
        public class Line3D
        {
            public List<XYZ> Points3D = new List<XYZ>();
        }

        public class Polygon3D
        {
            public List<XYZ> Points3D = new List<XYZ>();
        }

        public class Polygon2D
        {
            public List<UV> Points2D = new List<UV>();
        }

        public class Location
        {
            public XYZ Coord = new XYZ();
        }

        #endregion //Classes
    }
}
