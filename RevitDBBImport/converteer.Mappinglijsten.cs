/*
 * Supplies helpers for importing into Revit: arc and ellipse angle maths, point conversion to
 * Revit coordinates, lookup of Revit library and data folders, readers for semicolon-separated
 * mapping lists, and a search of the imported message geometry for opening outlines. Every mapping
 * reader gets its stream from GetStreamReaderMappinglijst, which first tries a file resolved
 * against the assembly folder and then an embedded resource. The RFA and parameter readers clear
 * the list for the given source type before filling it, so reading again replaces that list. The
 * exclusion list and the manufacturer code table are never cleared here, so they only grow.
 * Results land in class fields that the class's other methods read.
 */
using System;
using System.Collections.Generic;
using System.Drawing.Drawing2D;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Structure;
using Autodesk.Revit.UI;
using Autodesk.Revit.Attributes;
using System.Reflection;
using FamilyBeheer;
using LorsaLin;
using DhGeometrie;
using DhGeometrieBewerkingen;
using ZenneZo;
using DhRevitCommonUI;
using DhRevitDBBCommon;
using AlroVik;
using System.ComponentModel;
using Autodesk.Revit.UI.Selection;
using System.Security.Policy;
using Autodesk.Revit.Exceptions;
using System.Collections;
using Autodesk.Revit.DB.Structure.StructConnections;
using Application = Autodesk.Revit.ApplicationServices.Application;
using Autodesk.Revit.DB.Analysis;


namespace RevitDBBImport
{
    public partial class converteer
    {
        /// <summary>
        /// Gives the angles of the arc's two end points, measured in the arc's plane from
        /// XDirection about Normal and brought into the range 0 to 2π. For an arc whose start point
        /// lies along YDirection from the centre, startAngle is π/2.
        /// </summary>
        private static void GetArcStartEndAngle(Autodesk.Revit.DB.Arc arc, out double startAngle, out double endAngle)
        {
            XYZ center = arc.Center;
            XYZ vectorStart = (arc.GetEndPoint(0) - center).Normalize();
            XYZ vectorEnd = (arc.GetEndPoint(1) - center).Normalize();

            // AngleOnPlaneTo measures from XDirection to the end-point vector, so the sign follows
            // that order of arguments.
            startAngle = arc.XDirection.AngleOnPlaneTo(vectorStart, arc.Normal);
            endAngle = arc.XDirection.AngleOnPlaneTo(vectorEnd, arc.Normal);

            //Negative angle indicates circular sorting is opposite from default direction
            while (startAngle < 0)
                startAngle += (2 * Math.PI);
            while (endAngle < 0)
                endAngle += (2 * Math.PI);
        }

        /// <summary>
        /// Divides each coordinate by the same Utils.Feet factor, so x, y and z are scaled alike.
        /// Revit's API takes XYZ values in its internal length unit, feet.
        /// </summary>
        private XYZ NaarXYZ(DhGePunt punt)
        {
            return new XYZ(punt.x / Utils.Feet, punt.y / Utils.Feet, punt.z / Utils.Feet);
        }

        /// <summary>
        /// Turns a polar angle around an ellipse's centre into the ellipse's parametric angle, with
        /// MaxRadius taken along X and MinRadius along Y. It solves tan(t) =
        /// MaxRadius·tan(Hoek)/MinRadius and puts t in the same quadrant as Hoek, so the result
        /// lies in (-π, π]. Example: Hoek = π/4, MaxRadius 2 and MinRadius 1 give atan2(2, 1) ≈
        /// 1.107. The point (2·cos t, sin t) ≈ (0.894, 0.894) then lies at 45° again.
        /// </summary>
        private static double HoekNaarParameter(double Hoek, double MaxRadius, double MinRadius)
        {
            double factorY = 1;
            double factorX = 1;

            // In C# the % operator keeps the sign of the dividend, so -π/2 stays -π/2 here. That
            // is why a positive copy is made for the quadrant tests below.
            Hoek %= (2 * Math.PI);
            double hoekPositief = Hoek;
            if (hoekPositief < 0)
                hoekPositief += (2 * Math.PI);

            // Angles in the second and third quadrants need a negative X term for atan2. At
            // exactly π/2 the factor stays +1, and tan is huge there, so the result is about π/2.
            if (hoekPositief > Math.PI / 2 && hoekPositief <= 3 * Math.PI / 2)
                factorX = -1;
            // Angles in the third and fourth quadrants need a negative Y term. Example: Hoek =
            // 5π/4 with radii 2 and 1 gives atan2(-2, -1) ≈ -2.03.
            if (hoekPositief > Math.PI && hoekPositief <= 2 * Math.PI)
                factorY = -1;

            // Tan has period π, so using the unnormalised Hoek gives the same value. The sign is
            // dropped by Math.Abs, and the quadrant factors put it back.
            double tangens = Math.Tan(Hoek);
            return Math.Atan2(factorY * MaxRadius * Math.Abs(tangens), factorX * MinRadius);
        }

        /// <summary>
        /// Static, so the setting is shared by every converteer instance.
        /// </summary>
        public static bool AutodeskRfaToestaan
        {
            get { return m_AutodeskRfaToestaan; }
            set { m_AutodeskRfaToestaan = value; }
        }

        public static double SymboolSchaalFactor
        {
            get { return m_SymboolSchaalFactor; }
            set { m_SymboolSchaalFactor = value; }
        }

        /// <summary>
        /// Can only be set inside the class. Other code can only read which source file was used.
        /// </summary>
        public string RfaBronFileName
        {
            get { return m_RfaBronFileName; }
            private set { m_RfaBronFileName = value; }
        }

        public List<string> LijstFamParameters
        {
            get { return m_LijstFamParameters; }
            set { m_LijstFamParameters = value; }
        }

        /// <summary>
        /// Returns false in two cases: the path is empty or null while GebruikRfaBasis is set, or
        /// the path is already in LijstFamParameters. Every other case returns true, including an
        /// empty path when GebruikRfaBasis is off. LijstFamParameters must not be null, or the
        /// Count check throws.
        /// </summary>
        private bool LinkFamilyParameters(string familypath)
        {
           if (string.IsNullOrEmpty(familypath))
           {
              if (GebruikRfaBasis)
              {
                 return false;
              }
           }

           if (LijstFamParameters.Count > 0 && LijstFamParameters.Contains(familypath))
           {
              return false;
           }

           return true;
        }

        public RfaBronType GebruikteRfaBronType
        {
            get { return m_GebruikteRfaBronType; }
            private set { m_GebruikteRfaBronType = value; }
        }

        public RfaData CurrentRfaData
        {
            get { return m_CurrentRfaData; }
            private set { m_CurrentRfaData = value; }
        }

        public RfaParametersData CurrentRfaParametersData
        {
            get { return m_CurrentRfaParametersData; }
            private set { m_CurrentRfaParametersData = value; }
        }

        /// <summary>
        /// Builds the path %AppData%\Autodesk\Revit\Autodesk Revit &lt;VersionNumber&gt;\Revit.ini
        /// from the running Revit's version. It returns an empty string when that file does not
        /// exist, which callers treat as "no ini".
        /// </summary>
        private string GeefRevitIniFilePath()
        {
            string appDataPath = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData);
            
            string revitversion = ProjectDocument.Application.VersionNumber;
            string folder = "Autodesk Revit " + revitversion;
            string iniFilePath = Path.Combine($"{appDataPath}\\Autodesk\\Revit\\{folder}\\", "Revit.ini");

            if (!File.Exists(iniFilePath))
            {
                iniFilePath = string.Empty;
            }

            return iniFilePath;
        }

        /// <summary>
        /// Finds the base folder of Revit's data library from Revit.ini. A non-empty value already
        /// in m_GeefPathDataLibraryLocations is returned at once and the file is not read.
        /// </summary>
        private string GeefPathDataLibraryLocations()
        {
            string result = string.Empty;

            if (!string.IsNullOrEmpty(m_GeefPathDataLibraryLocations))
            {
                result = m_GeefPathDataLibraryLocations;
                return result;
            }

            string iniFilePath = GeefRevitIniFilePath();

            if (string.IsNullOrEmpty(iniFilePath))
            {
                return result;
            }

            //ini bestand uitlezen
            StreamReader sReader = null;

            FileInfo revitInifile = new FileInfo(iniFilePath);
            if (revitInifile.Exists)
            {
                sReader = new StreamReader(iniFilePath);

                bool thisisDataLibraryLocations = false;
                string[] librayspaths = null;
                string defaultENGlibrarypath = string.Empty;
                string pathDataLibraryLocations = string.Empty;

                while (!sReader.EndOfStream)
                {
                    string data = sReader.ReadLine();

                    // Blank lines and lines starting with // are skipped before any tests are
                    // made.
                    if (string.IsNullOrEmpty(data) || data.StartsWith("//"))
                    {
                        continue;
                    }

                    if (data.StartsWith("DataLibraryLocations=") && librayspaths == null)
                    {
                        librayspaths = data.Split('=');
                    }

                    // Records the first DataLibraryLocations=Library= line found anywhere in the
                    // file. It serves as a fallback when the [DirectoriesENG] section gives no
                    // path.
                    if (data.StartsWith("DataLibraryLocations=Library=") && string.IsNullOrEmpty(defaultENGlibrarypath))
                    {
                        defaultENGlibrarypath = data;
                    }

                    // The flag is tested before the header line sets it below, so the header
                    // itself is never taken as data. Only the lines after [DirectoriesENG] count.
                    if (thisisDataLibraryLocations)
                    {
                        if (data.StartsWith("DataLibraryLocations="))
                        {
                            // Splitting on '=' keeps only the third piece as the path.
                            // "DataLibraryLocations=Library=X" yields "X". A path that itself
                            // contains '=' keeps only the part before it.
                            string[] libraydata = data.Split('=');
                            if (libraydata.Count() <= 2)
                            {
                                // The first matching line in the section ends the scan whether or
                                // not it held a path. A line with too few pieces therefore leaves
                                // the fallback to decide.
                                break;
                            }

                            pathDataLibraryLocations = libraydata[2];
                            break;
                        }
                    }

                    if (data == "[DirectoriesENG]")
                    {
                        thisisDataLibraryLocations = true;
                    }

                 }

                if (string.IsNullOrEmpty(pathDataLibraryLocations))
                {
                   if (!string.IsNullOrEmpty(defaultENGlibrarypath))
                   {
                      string[] libraydata = defaultENGlibrarypath.Split('=');
                      if (libraydata.Count() > 2)
                      {
                         pathDataLibraryLocations = libraydata[2];
                      }
                   }
                }

                if (!string.IsNullOrEmpty(pathDataLibraryLocations))
                {
                    // Cuts the path at the first \Generic\ folder. "D:\Lib\Generic\Doors" becomes
                    // "D:\Lib". When the marker is missing or at position 0, the whole path is
                    // kept after trimming.
                    int genericpisition = pathDataLibraryLocations.IndexOf("\\Generic\\");
                    if (genericpisition > 0)
                    {
                        result = pathDataLibraryLocations.Remove(genericpisition);
                    }
                    if (string.IsNullOrEmpty(result))
                    {
                        result = pathDataLibraryLocations.Trim();
                    }
                }

            }


            return result;
        }

        /// <summary>
        /// Picks the folder that holds the RFA data, in this order. First comes the installation
        /// path reported by ProjectUtils, with a trailing backslash. Without one, a fixed folder
        /// under CommonApplicationData for this Revit version is used. If the chosen folder does
        /// not exist, DhConfiguratie.GeefDigiHuisPad()\Revit\&lt;version&gt;\ is tried. The result
        /// is empty when that is missing too.
        /// </summary>
        private string GeefPathBCBRfaLocations()
        {
            string result = string.Empty;

            string rvtDataPath = ProjectUtils.GeefRVTDataInstallatiePad(ProjectDocument);
            string revitversion = ProjectDocument.Application.VersionNumber;

            if (!string.IsNullOrEmpty(rvtDataPath))
            {
                rvtDataPath += "\\";
                result = rvtDataPath;
            }
            else if (string.IsNullOrEmpty(result))
            {
                result = $@"{Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData)}\BouwConnect\DigiHuis\Revit\{revitversion}\";
            }


            // This existence check also applies to an installation path that was reported, so a
            // reported folder that is missing still falls through to the configured path.
            if (!Directory.Exists(result))
            {
                result = $@"{DhConfiguratie.GeefDigiHuisPad()}\Revit\{revitversion}\";
                if (!Directory.Exists(result))
                {
                    result = string.Empty;
                }
            }
            return result;
        }

        /// <summary>
        /// Opens a mapping list and hands ownership of the reader to the caller. It returns null
        /// when neither the file nor the resource can be opened.
        /// </summary>
        private static StreamReader GetStreamReaderMappinglijst(string filname)
        {
            StreamReader sReader = null;
            string huidigepad = Environment.CurrentDirectory;
            string assemblypath = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
            // Changes the working directory of the whole process, so a relative filname given to
            // FileInfo resolves against the assembly folder rather than Revit's current folder.
            // FileInfo fixes its full path when it is constructed.
            Environment.CurrentDirectory = assemblypath;

            DirectoryInfo dirAssemblyInfo = new DirectoryInfo(assemblypath);
            FileInfo fiMappinglijst = new FileInfo(filname);

            string szAssemblyPath = dirAssemblyInfo.FullName;
            string szFilePath = fiMappinglijst.FullName;

            try
            {
                if (fiMappinglijst.Exists)
                {
                    sReader = new StreamReader(szFilePath);
                }
                if (sReader == null)
                {
                    //Van Resource inlezen
                    szFilePath = recourcename + filname;
                    // Falls back to the embedded resource named recourcename + filname. If there
                    // is no such resource, GetManifestResourceStream returns null and the
                    // StreamReader constructor throws, which the catch below absorbs.
                    sReader = new StreamReader(Assembly.GetExecutingAssembly().GetManifestResourceStream(szFilePath));
                }

                // Puts back the working directory saved before the change, so code run later sees
                // the folder it had before.
                Environment.CurrentDirectory = huidigepad;
            }
            catch (Exception e)
            {
                string err = e.Message;
            }

            return sReader;
        }

        /// <summary>
        /// Fills AutodeskRfaList or BCBRfaList from a mapping list. The target list is cleared only
        /// when a reader was obtained, so a file that cannot be opened leaves the old entries in
        /// place.
        /// </summary>
        private void LeesMappinglijstRfa(string mappinglijstfilename, RfaBronType brontype)
        {
            try
            {
                StreamReader sReader = GetStreamReaderMappinglijst(mappinglijstfilename);
                
                if (sReader != null)
                {
                    if (brontype == RfaBronType.Autodesk)
                    {
                        AutodeskRfaList.Clear();
                    }
                    else if (brontype == RfaBronType.BCB)
                    {
                        BCBRfaList.Clear();
                    }

                    while (!sReader.EndOfStream)
                    {
                        string data = sReader.ReadLine();
                        if (string.IsNullOrEmpty(data) || data.StartsWith("//"))
                        {
                            continue;
                        }
                        string[] tmp = data.Split(';');
                        // Lines with six or more fields become RfaData entries, but only when
                        // SetData accepts them. A brontype other than Autodesk or BCB parses the
                        // line but stores nothing.
                        if (tmp.Length >= 6)
                        {
                            RfaData rfaData = new RfaData();
                            if (rfaData.SetData(tmp))
                            {
                                if (brontype == RfaBronType.Autodesk)
                                {
                                    AutodeskRfaList.Add(rfaData);
                                }
                                else if (brontype == RfaBronType.BCB)
                                {
                                    BCBRfaList.Add(rfaData);
                                }
                            }
                        }
                        else if (tmp.Length >= 2)
                        {
                            if (tmp[1] == "UITSLUITEN")
                            {
                                string itemToAdd = tmp[0];
                                if (!string.IsNullOrEmpty(itemToAdd))
                                {
                                    if (!AutodeskRfaListUitsluiten.Contains(itemToAdd))
                                    {
                                        AutodeskRfaListUitsluiten.Add(itemToAdd);
                                    }
                                }
                            }
                        }
                    }
                }
            }
            catch
            {
                // Any failure, including one thrown from SetData, is replaced by an exception
                // naming the file, and the original exception is not attached.
                throw new Exception("Fout bij het inlezen van de mappinglijst '" + mappinglijstfilename + "'.");
            }
        }

        /// <summary>
        /// Same scheme as LeesMappinglijstRfa, for parameter mappings: any line with at least two
        /// fields is offered to RfaParametersData.SetData. Accepted entries go to the list that
        /// matches brontype.
        /// </summary>
        private void LeesMappinglijstRfaParameters(string rfaparametersfilename, RfaBronType brontype)
        {
            try
            {
                StreamReader sReader = GetStreamReaderMappinglijst(rfaparametersfilename);

                if (sReader != null)
                {
                    if (brontype == RfaBronType.Autodesk)
                    {
                        AutodeskRfaParametersList.Clear();
                    }
                    else if (brontype == RfaBronType.BCB)
                    {
                        BCBRfaParametersList.Clear();
                    }
                    while (!sReader.EndOfStream)
                    {
                        string data = sReader.ReadLine();
                        if (string.IsNullOrEmpty(data) || data.StartsWith("//"))
                        {
                            continue;
                        }
                        string[] tmp = data.Split(';');
                        if (tmp.Length >= 2)
                        {
                            RfaParametersData rfaParameterData = new RfaParametersData();
                            if (rfaParameterData.SetData(tmp))
                            {
                                if (brontype == RfaBronType.Autodesk)
                                {
                                    AutodeskRfaParametersList.Add(rfaParameterData);
                                }
                                else if (brontype == RfaBronType.BCB)
                                {
                                    BCBRfaParametersList.Add(rfaParameterData);
                                }
                            }
                        }
                    }
                }
                sReader.Close();
                sReader.Dispose();
            }
            catch
            {
                throw new Exception("Fout bij het inlezen van de mappinglijst '" + rfaparametersfilename + "'.");
            }
        }

        /// <summary>
        /// Fills the static FabrikantCodeLijst, which maps a cleaned, upper-case manufacturer name
        /// to a lower-case code. A null or empty file name falls back to mappinglijstFabrikanten.
        /// Any error is swallowed, so the table may be left partly filled.
        /// </summary>
        private static void LeesMappinglijstFabrikanten(string mappinglijstfilename)
        {
            try
            {
                if (string.IsNullOrEmpty(mappinglijstfilename))
                {
                    mappinglijstfilename = mappinglijstFabrikanten;
                }
                //Mappinglijst inlezen
                StreamReader sReader = GetStreamReaderMappinglijst(mappinglijstfilename);

                if (sReader != null)
                {
                    while (!sReader.EndOfStream)
                    {
                        string data = sReader.ReadLine();
                        if (string.IsNullOrEmpty(data) || data.StartsWith("//"))
                        {
                            continue;
                        }

                        if (!data.Contains(";"))
                        {
                            continue;
                        }

                        string[] tmp = data.Split(';');
                        if (tmp.Length >= 4)
                        {
                            if (string.IsNullOrEmpty(tmp[0]))
                            {
                                continue;
                            }

                            // The key is the third field when it is non-empty, otherwise the first
                            // field. "Name;x;Short;AB12" yields the key
                            // FabrikantOpgeschoond("Short") in upper case with the value "ab12".
                            string mapping2add = tmp[0];

                            string shortname = tmp[2];
                            if (!string.IsNullOrEmpty(shortname))
                            {
                                if (!shortname.Equals(mapping2add))
                                {
                                    mapping2add = shortname;
                                }
                            }

                            mapping2add = FabrikantOpgeschoond(mapping2add);
                            mapping2add = mapping2add.ToUpper();

                            string fabrikantcode = tmp[3];
                            fabrikantcode = fabrikantcode.ToLower();
                            // The first line for a key wins. Later lines with the same cleaned
                            // name, and names already loaded by an earlier call, are ignored.
                            if (!FabrikantCodeLijst.ContainsKey(mapping2add))
                            {
                                FabrikantCodeLijst.Add(mapping2add, fabrikantcode);
                            }
                        }
                    }
                }
            }
            catch(Exception e)
            {
                String err = e.Message;
            }
        }

        /// <summary>
        /// Reads the first property whose NaamEx is "scherpkantig" and turns its value into a
        /// boolean with EigenschapDh.GeefLogischeWaarde. A missing property or a null value gives
        /// false.
        /// </summary>
        private bool ProfielIsScherpkantig()
        {
           bool result = false;

           EigenschapDh scherpkantig = BCBEigenschappen.Eigenschappen.Where<EigenschapDh>(x => x.NaamEx == "scherpkantig").FirstOrDefault<EigenschapDh>();
           if (scherpkantig != null)
           {
              object prssh_scherpkantig = scherpkantig.Waarde;

              if (prssh_scherpkantig != null)
              {
                 result = EigenschapDh.GeefLogischeWaarde(prssh_scherpkantig.ToString());
              }

           }
           return result;
        }

        /// <summary>
        /// Appends hole-definition surfaces to the caller's list; the list is not replaced.
        /// Model2D5 is searched first. Model3D is searched only when the list is still empty, so a
        /// list passed in with items skips the 3D search. Returns true when the list holds
        /// anything.
        /// </summary>
        private bool zoekOpenbreekPolygonen(ref List<DhGeElement> resultaat)
        {
            if (resultaat == null)
                return false;

            if (m_Bericht == null)
                return false;

            DhGeInhoud Polygonen = null;
            Polygonen = m_Bericht.Inhoud;
            if (Polygonen == null)
                return false;

            DhGeGeometrie container = Polygonen.Container;
            foreach (DhGe2DVlakvormigePlaatsing vlakvormigPlaatsingen in container.Model2D5.OfType<DhGe2DVlakvormigePlaatsing>())
            {
                if (vlakvormigPlaatsingen != null)
                    if (vlakvormigPlaatsingen.Code == DhGeCadCode.GatDefinitieCode)
                    {
                        DhGeOppervlak Opp = vlakvormigPlaatsingen.GlobaalOppervlak;
                        resultaat.Add(vlakvormigPlaatsingen);
                    }
            }

            if (resultaat.Count == 0)
            {
                IEnumerable<DhGe2DVlakvormigePlaatsing> vlakvormigPlaatsingen_3d = container.Model3D.OfType<DhGe2DVlakvormigePlaatsing>();
                foreach (DhGe2DVlakvormigePlaatsing vlakvormigPlaatsing in vlakvormigPlaatsingen_3d)
                {
                    if (vlakvormigPlaatsing != null)
                        if (vlakvormigPlaatsing.Code == DhGeCadCode.GatDefinitieCode)
                        {
                            DhGeOppervlak Opp = vlakvormigPlaatsing.GlobaalOppervlak;
                            resultaat.Add(vlakvormigPlaatsing);
                        }
                }
            }

            if (resultaat.Count == 0)
            {
                return false;
            }
            else
               return true;
        }

        /// <summary>
        /// Collects opening outlines as polygons through a chain of fallbacks. Each step runs only
        /// when the steps before it added nothing. Past the null checks it always returns true and
        /// always leaves at least one polygon in resultaat.
        /// </summary>
        private bool zoekOpenbreekPolygonen_new(ref DhGePolygonen resultaat)
        {
            if (resultaat == null)
                return false;

            if (m_Bericht == null)
                return false;

            DhGeInhoud Polygonen = null;
            Polygonen = m_Bericht.Inhoud;
            if (Polygonen == null)
                return false;

            DhGeGeometrie container = Polygonen.Container;

            // Step 1: plan sections. For each placement inside a section, the placed definition is
            // looked up by the placement's Code. The outer boundary of each of its hole surfaces
            // is copied, then moved with the section plane's NaarGlobaal and then the placement's
            // NaarGlobaal, in that order.
            foreach (DhGe2DModel snede in container.Snedes.Where(e => DhGe2DModel.BasisVlakNaarSnede(e.SnedeVlak) == SnedeType.Plattegrond))
            {
                DhGe2DVormvasteDefinitie vormvasteDefinitie = snede as DhGe2DVormvasteDefinitie;
                if (vormvasteDefinitie != null)
                {
                    foreach (DhGe2DVormvastePlaatsing vormvastePlaatsing in vormvasteDefinitie.OfType<DhGe2DVormvastePlaatsing>())
                    {
                        DhGe2DVormvasteDefinitie vormvasteDefinitionInPlaatsing = container.ModelDefinities[vormvastePlaatsing.Code] as DhGe2DVormvasteDefinitie;
                        if (vormvasteDefinitionInPlaatsing != null)
                        {
                            foreach (DhGe2DVlakvormigePlaatsing vlakvormigPlaatsing in vormvasteDefinitionInPlaatsing.OfType<DhGe2DVlakvormigePlaatsing>())
                            {
                                if (vlakvormigPlaatsing != null)
                                    if (vlakvormigPlaatsing.Code == DhGeCadCode.GatDefinitieCode)
                                    {
                                        DhGePolygoon polygon = new DhGePolygoon(vlakvormigPlaatsing.GlobaalOppervlak.Buitenkant);
                                        polygon.Transformeer(vormvasteDefinitie.SnedeVlak.NaarGlobaal);
                                        polygon.Transformeer(vormvastePlaatsing.NaarGlobaal);
                                        resultaat.Add(polygon);
                                    }
                            }
                        }
                    }
                }
            }

            // Step 2 repeats step 1 for cross sections.
            if (resultaat.Count <= 0)
            {
                // This loop only visits cross sections that are a DhGe2DVormvasteDefinitie. The
                // plan-section loop above tests for this with 'as' instead.
                foreach (DhGe2DVormvasteDefinitie vormvasteDefinitie in container.Snedes.Where(e => DhGe2DModel.BasisVlakNaarSnede(e.SnedeVlak) == SnedeType.Dwarsdoorsnede).OfType<DhGe2DVormvasteDefinitie>())
                {
                    foreach (DhGe2DVormvastePlaatsing vormvastePlaatsing in vormvasteDefinitie.OfType<DhGe2DVormvastePlaatsing>())
                    {
                        DhGe2DVormvasteDefinitie vormvasteDefinitionInPlaatsing = container.ModelDefinities[vormvastePlaatsing.Code] as DhGe2DVormvasteDefinitie;
                        if (vormvasteDefinitionInPlaatsing != null)
                        {
                            foreach (DhGe2DVlakvormigePlaatsing vlakvormigPlaatsing in vormvasteDefinitionInPlaatsing.OfType<DhGe2DVlakvormigePlaatsing>())
                            {
                                if (vlakvormigPlaatsing != null)
                                    if (vlakvormigPlaatsing.Code == DhGeCadCode.GatDefinitieCode)
                                    {
                                        DhGePolygoon polygon = new DhGePolygoon(vlakvormigPlaatsing.GlobaalOppervlak.Buitenkant);
                                        polygon.Transformeer(vormvasteDefinitie.SnedeVlak.NaarGlobaal);
                                        polygon.Transformeer(vormvastePlaatsing.NaarGlobaal);
                                        resultaat.Add(polygon);
                                    }
                            }
                        }
                    }
                }
            }

            // Step 3 takes hole outlines from Model2D5 as they are, using GlobaalOppervlak with no
            // extra transform.
            if (resultaat.Count <= 0)
            {
                foreach (DhGe2DVlakvormigePlaatsing vlakvormigPlaatsingen in container.Model2D5.OfType<DhGe2DVlakvormigePlaatsing>())
                {
                    if (vlakvormigPlaatsingen != null)
                        if (vlakvormigPlaatsingen.Code == DhGeCadCode.GatDefinitieCode)
                        {
                            DhGeOppervlak Opp = vlakvormigPlaatsingen.GlobaalOppervlak;
                            resultaat.Add(Opp.Buitenkant);
                        }
                }
            }

            if (resultaat.Count == 0)
            {
                foreach (DhGe2DVlakvormigePlaatsing vlakvormigPlaatsingen in container.Model3D.OfType<DhGe2DVlakvormigePlaatsing>())
                {
                    if (vlakvormigPlaatsingen != null)
                        if (vlakvormigPlaatsingen.Code == DhGeCadCode.GatDefinitieCode)
                        {
                            DhGeOppervlak Opp = vlakvormigPlaatsingen.GlobaalOppervlak;
                            // Step 4 uses Model3D. A hole with ElementHoogte below 5 keeps its
                            // outline. Taller ones become a rectangle in the XZ plane at y = 0.
                            // Example: XMin 0, XMax 900, ReferentieHoogte 0 and ElementHoogte 2100
                            // give (0,0,0), (0,0,2100), (900,0,2100) and (900,0,0).
                            if (vlakvormigPlaatsingen.HoogteInfo.ElementHoogte < 5)
                            {
                               resultaat.Add(Opp.Buitenkant);
                            }
                            else
                            {
                                DhGePunten p = new DhGePunten(4);
                                p.Add(new DhGePunt(Opp.Buitenkant.BoundingBox.XMin, 0, vlakvormigPlaatsingen.HoogteInfo.ReferentieHoogte));
                                p.Add(new DhGePunt(Opp.Buitenkant.BoundingBox.XMin, 0, vlakvormigPlaatsingen.HoogteInfo.ReferentieHoogte + vlakvormigPlaatsingen.HoogteInfo.ElementHoogte));
                                p.Add(new DhGePunt(Opp.Buitenkant.BoundingBox.XMax, 0, vlakvormigPlaatsingen.HoogteInfo.ReferentieHoogte + vlakvormigPlaatsingen.HoogteInfo.ElementHoogte));
                                p.Add(new DhGePunt(Opp.Buitenkant.BoundingBox.XMax, 0, vlakvormigPlaatsingen.HoogteInfo.ReferentieHoogte));
                                DhGePolygoon pp = new DhGePolygoon(p);
                                resultaat.Add(pp);
                            }
                        }
                }
            }
            // Last resort: a rectangle from the Model3D bounding box at y = 0. For NlSfbCode "31"
            // or "32" it spans X and Z. Otherwise it spans X and Y, with the Y range placed in the
            // z coordinate.
            if (resultaat.Count == 0)
            {
                DhGePunten p = new DhGePunten(4);
                if (NlSfbCode == "31" || NlSfbCode == "32")
                {
                        p.Add(new DhGePunt(container.Model3D.BoundingBox.XMin, 0, container.Model3D.BoundingBox.ZMin));
                        p.Add(new DhGePunt(container.Model3D.BoundingBox.XMin, 0, container.Model3D.BoundingBox.ZMax));
                        p.Add(new DhGePunt(container.Model3D.BoundingBox.XMax, 0, container.Model3D.BoundingBox.ZMax));
                        p.Add(new DhGePunt(container.Model3D.BoundingBox.XMax, 0, container.Model3D.BoundingBox.ZMin));
                }
                else 
                {
                        p.Add(new DhGePunt(container.Model3D.BoundingBox.XMin, 0, container.Model3D.BoundingBox.YMin));
                        p.Add(new DhGePunt(container.Model3D.BoundingBox.XMin, 0, container.Model3D.BoundingBox.YMax));
                        p.Add(new DhGePunt(container.Model3D.BoundingBox.XMax, 0, container.Model3D.BoundingBox.YMax));
                        p.Add(new DhGePunt(container.Model3D.BoundingBox.XMax, 0, container.Model3D.BoundingBox.YMin));
                }
                DhGePolygoon pp = new DhGePolygoon(p);
                resultaat.Add(pp);
            }


            return true;
        }

        /// <summary>
        /// An element counts as symbolic only when its layer name contains "symbool" in any case
        /// and its WeergaveStatus text is neither "Niet" nor "Wit". An element without a layer is
        /// never symbolic.
        /// </summary>
        private bool IsSymbolic(DhGeElement Element)
        {
            bool isSymbolic = false;
            if (Element.Laag != null)
            {
                if (Element.Laag.Naam.ToLower().Contains("symbool"))
                {
                    if (Element.WeergaveStatus.ToString() != "Niet")
                        if (Element.WeergaveStatus.ToString() != "Wit")
                           isSymbolic = true;

                }

            }
            return isSymbolic;
        }
    }
}
