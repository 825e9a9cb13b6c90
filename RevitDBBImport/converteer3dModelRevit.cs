/*
 * Imports BCB 3D geometry into a Revit document. Callers set the import options as properties and
 * then call converteer3DNaarDocument, which takes the geometry from the Geom argument or reads it
 * from fileName, copies the options into an ImporteerDhg3Data importer, and runs either a
 * material-only import when GebruikRfa is set or a full geometry import. A successful import
 * stores the resulting material in ElementMateriaal; a failed full import shows ImportErrorDlg or,
 * with LoggingVoorRalviTia set, adds a line to ErrorLog.
 */
using PN = Autodesk.Revit.DB.BuiltInParameter;
using UnitUtils = Autodesk.Revit.DB.UnitUtils;
using Autodesk.Revit.DB.Visual;
using Autodesk.Revit.DB.Structure;
using DhGeometrie;
using DhObject;
using DhRevitDBBCommon.Materialen;
using DhRevitDBBCommon.Family;
using System;
using System.Collections.Generic;
using System.Linq;
using FamilyBeheer;
using Autodesk.Revit.DB;
using AlroVik;

namespace RevitDBBImport
{
    /// <summary>
    /// Deze class converteert een geïmporteerde BCB 3d geometrie naar
    /// het Revit document. 
    /// </summary>
    public class Converteer3dModelRevit
    {
        #region Public Interfaces
        /// <summary>
        /// Converteert de geometrie naar het doeldocument.
        /// </summary>
        /// <param name="doelDoc"></param>
        /// <param name="BCBGrondstoffenEigenschappen"></param>
        /// <param name="PlaatsingsLaag"></param>
        /// <param name="CoarseSchaal"></param>
        /// <param name="MediumSchaal"></param>
        /// <param name="FineSchaal"></param>
        /// <param name="Is2DConversieGewenst"></param>
        /// <param name="VulMateriaalOverride"></param>
        /// <param name="SubCat"></param>
        /// <returns>true als gelukt</returns>
        public bool converteer3DNaarDocument(Document doelDoc, Dictionary<Guid, DhRvGrondstofEigenschappen> BCBGrondstoffenEigenschappen,
                                             string PlaatsingsLaag, int CoarseSchaal, int MediumSchaal, int FineSchaal,
                                             bool Is2DConversieGewenst, bool VulMateriaalOverride, Category SubCat, DhRvTemplateFunctionData.ConverteerFunctie ConversieFunctie, Object Geom = null, bool Forceer = false)
        {
            // Geom is used only when it is a DhGeGeometrie; any other object, like null, makes the
            // method read fileName, which defaults to an empty string.
            if (Geom != null && Geom is DhGeGeometrie)
            {
                DhGeometrie = Geom as DhGeGeometrie;
            }
            else
            {
                DhGeometrie = new DhGeGeometrie();
                try
                {
                    // A read failure returns false straight away, with no dialog and no ErrorLog
                    // entry.
                    DhGeometrie.Read(fileName);
                }
                catch (Exception ex)
                {
                    string s = "Unhandled Communicatielaag Exception " + ex.Message;
                    return false;
                }

            }
            if (DhGeometrie == null)
                return false;

            try
            {
                int nlsfb = 0;
                // Nlsfb is the first two characters of PlaatsingsLaag as a number: "21.22" gives
                // 21, "4" gives 4, and "ab" leaves 0 because TryParse fails; a null PlaatsingsLaag
                // throws and ends in the catch below, so the method returns false.
                int.TryParse(PlaatsingsLaag.Length > 2 ? PlaatsingsLaag.Substring(0, 2) : PlaatsingsLaag, out nlsfb);
                // The importer takes its project document from ProjectDocument but its application
                // from doelDoc; the Is2DConversieGewenst flag is passed as alleenIn3D.
                ImporteerDhg3Data importer = new ImporteerDhg3Data()
                {
                    ProjectDocument = ProjectDocument,
                    CurrentApplication = doelDoc.Application,
                    CoarseSchaal = CoarseSchaal,
                    MediumSchaal = MediumSchaal,
                    FineSchaal = FineSchaal,
                    alleenIn3D = Is2DConversieGewenst,
                    GebruikFamilyGeometrie = GebruikRfaGeometrie,
                    X_Rotatie = X_Rotatie, Y_Rotatie = Y_Rotatie,
                    Verplaatsing = Verplaatsing,
                    MaakGroup = MaakGroup,
                    VulMateriaalOverride = VulMateriaalOverride,
                    Nlsfb = nlsfb,
                    HoofdmateriaalId = HoofdmateriaalId,
                    BCBGrondstoffenEigenschappen = BCBGrondstoffenEigenschappen,
                    SubCategory = SubCat,
                    OwnerCategory = OwnerCategory,
                    MateriaalByCategory = MateriaalByCategory
                   
                };
                Autodesk.Revit.DB.Material mat = null;

                // Material-only path: it imports only when converteer.ElementMaterial is null, or
                // when KenmerkendeGrondstofNaam is non-empty and not contained in that material's
                // name. E.g. material "Beton grijs" with name "Hout" imports, while name "Beton"
                // skips the import and the method returns false. This path shows no dialog and
                // writes no log.
                if (GebruikRfa)
                {
                    if (converteer.ElementMaterial == null ||
                        ((!string.IsNullOrEmpty(converteer.KenmerkendeGrondstofNaam))&&(!converteer.ElementMaterial.Name.Contains(converteer.KenmerkendeGrondstofNaam))) )
                    {
                        if (importer.ImportMaterialFromGeometrie(DhGeometrie, doelDoc, out mat))
                        {
                            m_ElementMateriaal = mat;
                            return true;
                        }
                    }
                }
                else
                {
                    if (importer.ImportFromGeometrie(DhGeometrie, doelDoc, out mat, ConversieFunctie, Forceer))
                    {
                        m_ElementMateriaal = mat;
                        return true;
                    }
                    // When 2D conversion is wanted, a failed geometry import still counts as
                    // success and reports nothing.
                    if (Is2DConversieGewenst)
                        return true;

                    // With LoggingVoorRalviTia set, the failure goes to ErrorLog instead of a
                    // modal dialog, so no user interaction is needed.
                    if (!LoggingVoorRalviTia)
                    {
                        ImportErrorDlg dlg = new ImportErrorDlg();
                        dlg.ShowDialog();
                    }
                    else
                    {
                        ErrorLog.Add("Kon geometrie niet importeren");
                    }
                }
            }
            catch (Exception ex)
            {
            }

            // Reached on every failed or skipped import and on any exception caught above;
            // ElementMateriaal then keeps whatever an earlier call stored.
            return false;
        }
        #endregion

        #region Properties
        /// <summary>
        /// Guid.Empty until a caller sets HoofdmateriaalId; it is passed to the importer unchanged.
        /// </summary>
        private Guid mHoofdmateriaalId = Guid.Empty; // Default;
        public Document ProjectDocument { get { return m_ProjectDocument; } set { m_ProjectDocument = value; } }
        public Category OwnerCategory { get { return m_OwnerCategory; } set { m_OwnerCategory = value; } }
        public bool MateriaalByCategory { get { return m_MateriaalByCategory; } set { m_MateriaalByCategory = value; } }
        public bool GebruikRfa { get { return m_GebruikRfa; } set { m_GebruikRfa = value; } }
        public bool GebruikRfaGeometrie { get { return m_GebruikRfaGeometrie; } set { m_GebruikRfaGeometrie = value; } }
        /// <summary>
        /// Replaced on every call to converteer3DNaarDocument, either by Geom or by a fresh read,
        /// so a value set here beforehand is not used for the import.
        /// </summary>
        public DhGeGeometrie DhGeometrie { get { return mDhGeometrie; } set { mDhGeometrie = value; } }
		public string fileName { get { return mFileNaam; } set { mFileNaam = value; } }
        #endregion
        #region Constructors
        /// <summary>
        /// Logging is off by default, so a failed import shows the error dialog unless a caller
        /// sets LoggingVoorRalviTia.
        /// </summary>
        public Converteer3dModelRevit()
        {
            LoggingVoorRalviTia = false;
            m_X_Rotatie = 0;
        }
        #endregion
        #region Properties
        /// <summary>
        /// Verplaatsing, the rotations and MaakGroup are only copied into the importer; this class
        /// applies no transformation itself.
        /// </summary>
        public XYZ Verplaatsing { get { return mVerplaatsing; } set { mVerplaatsing = value; } }
        public double X_Rotatie { get { return m_X_Rotatie; } set { m_X_Rotatie = value; } }
        public double Y_Rotatie { get { return m_Y_Rotatie; } set { m_Y_Rotatie = value; } }
        public bool MaakGroup { get { return mMaakGroup; } set { mMaakGroup = value; } }
        public bool new3Dengine { get { return mNew3DEngine; } set { mNew3DEngine = value; } }
        public Guid HoofdmateriaalId { get { return mHoofdmateriaalId; } set { mHoofdmateriaalId = value; } }
        /// <summary>
        /// Set only by a successful import and not cleared at the start of a call.
        /// </summary>
        public Autodesk.Revit.DB.Material ElementMateriaal { get { return m_ElementMateriaal; } }
        public bool LoggingVoorRalviTia { get; set; }
        /// <summary>
        /// Returns the live list; nothing in this class clears it, so entries build up across calls
        /// on the same instance.
        /// </summary>
        public List<string> ErrorLog { get { return mErrorLog; } }
        #endregion

        #region private data
        private Document m_ProjectDocument;
        private Category m_OwnerCategory;
        private bool m_MateriaalByCategory;
        private bool m_GebruikRfa;
        private bool m_GebruikRfaGeometrie;
        private Autodesk.Revit.DB.Material m_ElementMateriaal;
        private bool mNew3DEngine;
        private XYZ mVerplaatsing;
        private string mFileNaam = string.Empty;
        private double m_X_Rotatie;
        private double m_Y_Rotatie;
        private bool mMaakGroup;

        private DhGeGeometrie mDhGeometrie;
        private List<string> mErrorLog = new List<string>();
        #endregion


    }



}
