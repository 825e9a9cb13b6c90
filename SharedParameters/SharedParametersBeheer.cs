/*
 * Manages Revit shared parameter files for several fixed file kinds. A file path is resolved per
 * SharedParamFileType from settings, a program folder or local application data, then set as the
 * application's active shared parameter file and opened. Lookups search the opened file's groups
 * for a definition by name, and the results can be added to, or swapped into, a family document's
 * parameters. The active file path is global to the Revit application, so most entry points save
 * the original path and set it back and reopen it afterwards, unless a flag says not to. The
 * static fields for the default file type, the last opened file, and the last found group and GUID
 * are shared by all calls and overwritten by each lookup.
 */
using System;
using System.IO;
using System.Linq;
using ZenneZo;
using Autodesk.Revit.DB;
using Autodesk.Revit.ApplicationServices;
using Autodesk.Revit.UI;
using System.Windows.Forms;

namespace SharedParameters
{
    /// <summary>
    /// Every member is static, and the shared parameter file set on a document's Application is
    /// application-wide, so calls here change which file other code then sees as active.
    /// </summary>
    public static class SharedParametersBeheer
    {
        #region Properties
        /// <summary>
        /// SPF_Invalid also serves as "use the current default" in GetSharedParamsDefFile and
        /// GetFullParamFileNaam, which replace it with SharedParamsType. SPF_TREE is handled only
        /// by GetSharedParam, as a search over several kinds in turn.
        /// </summary>
        public enum SharedParamFileType
        {
            SPF_Invalid = -1,
            SPF_Project = 0,
            SPF_RevitGG = 1,
            SPF_BCB = 2,
            SPF_BCB_HIDDEN = 3,
            SPF_TREE = 4,
            SPF_NLRS = 11,
            Tijdelijk = 12
        }

        /// <summary>
        /// Default kind used whenever a caller passes SPF_Invalid; while it is still SPF_Invalid,
        /// GetFullParamFileNaam reaches its default case and returns an empty string.
        /// </summary>
        private static SharedParamFileType m_SharedParamsType = SharedParamFileType.SPF_Invalid;
        /// <summary>
        /// Pairs an opened definition file with the kind it was resolved for; FileType starts as
        /// SPF_Invalid until set.
        /// </summary>
        private class DefinitionFileClass
        {
            private DefinitionFile m_DefFile;

            public DefinitionFile DefFile
            {
                get { return m_DefFile; }
                set { m_DefFile = value; }
            }

            public SharedParamFileType FileType
            {
                get { return m_FileType; }
                set { m_FileType = value; }

            }
            private SharedParamFileType m_FileType = SharedParamFileType.SPF_Invalid;
        }

        /// <summary>
        /// Holds the file last opened by GetSharedParamsDefFile and is exposed read-only through
        /// SharedParamsDefinitionFile; no other method here refreshes it.
        /// </summary>
        private static DefinitionFile m_SharedParamsDefinitionFile = null;
        /// <summary>
        /// Both are cleared at the start of every GetSharedParam and GetExSharedParam call and set
        /// when a definition is found, so read SharedParamGroup and SharedParamGuid straight after
        /// the lookup. Only GetExSharedParam sets the GUID; after GetSharedParam it stays
        /// Guid.Empty.
        /// </summary>
        private static DefinitionGroup m_SharedParamGroup = null;
        private static Guid m_SharedParamGuid = Guid.Empty;
        #endregion

        /// <summary>
        /// Group and parameter names used by the two-argument AddSharedParamToFile overload.
        /// </summary>
        private const string m_paramGroupName = "DBBGroup";
        private const string m_paramName = "DBBZoekGeschiedenis";

        /// <summary>
        /// Finds or creates a text parameter in a fixed group of the file resolved for the given
        /// kind. If opening throws, a message box is shown and null is returned; a null file also
        /// gives null. The active shared parameter file is left pointing at the resolved file, not
        /// set back.
        /// </summary>
        private static Definition AddSharedParamToFile(Document doc, SharedParamFileType SharedParamFileTyp)
        {
            string Origineel = doc.Application.SharedParametersFilename;
            DefinitionFile definitionFile = null;
            try
            {
                definitionFile = OpenSharedParamFile(doc, SharedParamFileTyp);
            }
            catch (Exception exc)
            {
                MessageBox.Show(string.Format("Can't open Shared Parameters file. (Exception: {0})", exc.Message));
                return null;
            }
            Definition paramDefinition = null;
            if (definitionFile != null)
            {
                // The Groups and Definitions indexers return null for a missing name, so each item
                // is created only when absent, and repeated calls reuse the existing group and
                // definition.
                DefinitionGroup defGroup = definitionFile.Groups[m_paramGroupName];
                if (defGroup == null)
                    defGroup = definitionFile.Groups.Create(m_paramGroupName);
                paramDefinition = defGroup.Definitions[m_paramName];
                if (paramDefinition == null)
                {
                    // The definition is created as a text parameter and marked visible so it shows
                    // in the user interface.
                    ExternalDefinitionCreationOptions paramOptions = new ExternalDefinitionCreationOptions(m_paramName, SpecTypeId.String.Text);
                    paramOptions.Visible = true;
                    paramDefinition = defGroup.Definitions.Create(paramOptions);
                }
            }
            return paramDefinition;
        }
        /// <summary>
        /// Same find-or-create flow as the overload above, but the group and parameter names come
        /// from the caller.
        /// </summary>
        private static Definition AddSharedParamToFile(Document doc, SharedParamFileType SharedParamFileTyp, string GroepNaam, string ParamNaam)
        {
            string Origineel = doc.Application.SharedParametersFilename;
            DefinitionFile definitionFile = null;
            try
            {
                definitionFile = OpenSharedParamFile(doc, SharedParamFileTyp);
            }
            catch (Exception exc)
            {
                MessageBox.Show(string.Format("Can't open Shared Parameters file. (Exception: {0})", exc.Message));
                return null;
            }

            // OpenSharedParamFile can return null when no path resolves and no file is active.
            if (definitionFile == null)
                return null;
            DefinitionGroup defGroup = definitionFile.Groups[GroepNaam];
            if (defGroup == null)
                defGroup = definitionFile.Groups.Create(GroepNaam);
            Definition paramDefinition = defGroup.Definitions[ParamNaam];
            if (paramDefinition == null)
            {
                ExternalDefinitionCreationOptions paramOptions = new ExternalDefinitionCreationOptions(ParamNaam, SpecTypeId.String.Text);
                paramOptions.Visible = true;
                paramDefinition = defGroup.Definitions.Create(paramOptions);
            }

            return paramDefinition;
        }

        /// <summary>
        /// Resolves the path for the kind and, when it is non-empty, makes it the active file and
        /// opens it. An empty or failed result falls back to GetSharedParamsDefFile with
        /// SPF_Invalid, which uses the default kind rather than the requested one.
        /// </summary>
        private static DefinitionFile OpenSharedParamFile(Document doc, SharedParamFileType SharedParamFileTyp)
        {
            Autodesk.Revit.ApplicationServices.Application App = doc.Application;

            string path = GetFullParamFileNaam(doc, SharedParamFileTyp);
            DefinitionFile spDefFile = null;
            // An empty path comes back, for example, for SPF_Project or a kind whose file could
            // not be found; those go straight to the fallback below.
            if (path != null && path != string.Empty)
            {
                FileInfo SPFileInfo = new FileInfo(path);
                // A missing file is created empty, but only when its folder exists, so
                // OpenSharedParameterFile has a file to open. For an NLRS path whose template copy
                // was absent, this produces an empty local file.
                if (!SPFileInfo.Exists && SPFileInfo.Directory.Exists)
                {
                    var dsfsf = File.Create(path);
                    dsfsf.Close();
                }
                // The setter runs only when the path differs, leaving an already active file
                // untouched before it is reopened.
                if (App.SharedParametersFilename != path)
                    App.SharedParametersFilename = path;
                spDefFile = App.OpenSharedParameterFile();
            }
            // Example: a request for SPF_Project while SharedParamsType is SPF_BCB resolves an
            // empty path and then returns the BCB file. If SharedParamsType is also SPF_Invalid,
            // the currently active file is returned when it has a file name.
            if (spDefFile == null)
                spDefFile = GetSharedParamsDefFile(doc, SharedParamFileType.SPF_Invalid);

            return spDefFile;
        }
        /// <summary>
        /// Fixed file name for the BCB kind, joined to a folder by GetFullPathSharedParamsFile.
        /// </summary>
        public static string SharedParamsBCBFileName() { return "BCB_master_shared_parameters.txt"; }
        /// <summary>
        /// Fixed file name for the NLRS kind, joined either to local application data or to the
        /// templates folder.
        /// </summary>
        public static string SharedParamsNLRSFileName()
        {
            string NLRSSharedParamsFile = "160222_NLRSv2.5.2_Shared Parameters - Algemeen.txt";
            NLRSSharedParamsFile = "RSF_NLRS_3.0.1_SharedParameters_TOTAAL.txt";
            return NLRSSharedParamsFile;
        }

        /// <summary>
        /// Changing this changes which file every SPF_Invalid request resolves to.
        /// </summary>
        public static SharedParamFileType SharedParamsType { get => m_SharedParamsType; set => m_SharedParamsType = value; }
        public static DefinitionFile SharedParamsDefinitionFile { get => m_SharedParamsDefinitionFile; }

        /// <summary>
        /// Returns null for a null or no longer valid document. It first opens and caches the
        /// active file and returns it when no kind is in effect and it has a name. Otherwise it
        /// computes the local file for the kind, switches to it when it exists and differs from the
        /// open one, and returns the cached file.
        /// </summary>
        public static DefinitionFile GetSharedParamsDefFile(Document doc, SharedParamFileType ShParamsType = SharedParamFileType.SPF_Invalid)
        {
            if (doc == null || !doc.IsValidObject)
                return null;

            Autodesk.Revit.ApplicationServices.Application App = doc.Application;

            // Once the default has replaced SPF_Invalid, the early return below only happens when
            // the default itself is still SPF_Invalid.
            if (ShParamsType == SharedParamFileType.SPF_Invalid)
                ShParamsType = SharedParamsType;

            string FileNaam = string.Empty;
            // This opens the active file before any switch, so FileNaam holds the currently active
            // path for the comparison further down.
            m_SharedParamsDefinitionFile = App.OpenSharedParameterFile();
            // The using block disposes the timer at block exit, including on the early return.
            using (var pt = new PerfTimer("SharedParametersBeheer.GetSharedParamsDefFile"))
            {
                if (m_SharedParamsDefinitionFile != null)
                {
                    FileNaam = m_SharedParamsDefinitionFile.Filename;
                    if (!string.IsNullOrEmpty(FileNaam) && ShParamsType == SharedParamFileType.SPF_Invalid)
                    {
                        return m_SharedParamsDefinitionFile;
                    }
                }

                // Only BCB and NLRS get a file name; for other kinds the path ends in a bare
                // backslash, File.Exists is false for it, and the currently open file is returned
                // unchanged.
                string path = GetFullPathSharedParamsFile(ShParamsType);
                // NLRS has a second location: the Revit templates folder for the running version.
                if (!File.Exists(path) && ShParamsType == SharedParamFileType.SPF_NLRS)
                {
                    // Voor NLRS zoeken op de NLRS-doc-locaties
                    string NLRSPath = GetPathNLRSSharedParamsFile(doc);
                    path = GetFullPathSharedParamsFile(ShParamsType, NLRSPath);
                }

                // A missing BCB file is created empty. Its folder exists because
                // GetFullPathSharedParamsFile creates it, so the switch below can then open it.
                if (!File.Exists(path) && ShParamsType == SharedParamFileType.SPF_BCB)
                {
                    StreamWriter sw = new StreamWriter(path);
                    sw.Close();
                }

                // The comparison is an exact string match, so the same file written with different
                // case or separators still triggers a reopen.
                if (FileNaam != path && File.Exists(path))
                {
                    App.SharedParametersFilename = path;
                    m_SharedParamsDefinitionFile = App.OpenSharedParameterFile();
                }

            }

            return m_SharedParamsDefinitionFile;
        }

        /// <summary>
        /// Searches the file for the given kind for a definition named ParamName, scanning groups
        /// in order and stopping at the first match, whose group is stored. Only the NLRS, BCB and
        /// hidden BCB branch restores the original active file, and only when SluitOudeFileAan is
        /// true. After the RevitGG branch, the RevitGG file stays active.
        /// </summary>
        public static Definition GetSharedParam(Document ProjDoc, SharedParamFileType SharedParamFileTyp, string ParamName, bool SluitOudeFileAan = true)
        {
            m_SharedParamGroup = null;
            m_SharedParamGuid = Guid.Empty;
            string OrigPath = ProjDoc.Application.SharedParametersFilename;
            Definition paramDefinition = null;
            // SPF_TREE tries the kinds in order and returns the first hit, and each nested call
            // restores the active file. The SPF_Project step always gives null, since the else
            // branch handles only RevitGG, NLRS and the two BCB kinds.
            if (SharedParamFileTyp == SharedParamFileType.SPF_TREE)
            {
                paramDefinition = GetSharedParam(ProjDoc, SharedParamFileType.SPF_Project, ParamName, true);
                if (paramDefinition == null)
                    paramDefinition = GetSharedParam(ProjDoc, SharedParamFileType.SPF_NLRS, ParamName, true);
                if (paramDefinition == null)
                    paramDefinition = GetSharedParam(ProjDoc, SharedParamFileType.SPF_RevitGG, ParamName, true);
                if (paramDefinition == null)
                    paramDefinition = GetSharedParam(ProjDoc, SharedParamFileType.SPF_BCB, ParamName, true);
            }
            else
            {
                DefinitionFile informationFile = null;
                // paramDefinition is still null here; the check keeps the two branches in the same
                // form.
                if (paramDefinition == null && SharedParamFileTyp == SharedParamFileType.SPF_RevitGG)
                {
                    informationFile = OpenSharedParamFile(ProjDoc, SharedParamFileTyp);
                    if (informationFile != null)
                    {
                        // A name present in several groups resolves to the first group in
                        // enumeration order.
                        foreach (DefinitionGroup group in informationFile.Groups)
                        {
                            paramDefinition = group.Definitions[ParamName];
                            if (paramDefinition != null)
                            {
                                m_SharedParamGroup = group;
                                break;
                            }
                        }
                    }
                }
                // SPF_Project, SPF_TREE in a nested call, and Tijdelijk reach neither branch, so
                // they return null without opening any file.
                if (paramDefinition == null && (SharedParamFileTyp == SharedParamFileType.SPF_NLRS || SharedParamFileTyp == SharedParamFileType.SPF_BCB || SharedParamFileTyp == SharedParamFileType.SPF_BCB_HIDDEN))
                {
                    informationFile = OpenSharedParamFile(ProjDoc, SharedParamFileTyp);
                    if (informationFile != null)
                    {
                        foreach (DefinitionGroup group in informationFile.Groups)
                        {
                            paramDefinition = group.Definitions[ParamName];
                            if (paramDefinition != null)
                            {
                                m_SharedParamGroup = group;
                                break;
                            }
                        }
                    }
                    // The original path is set back only when it actually changed, and reopening
                    // makes it the active file again.
                    if (SluitOudeFileAan && ProjDoc.Application.SharedParametersFilename != OrigPath)
                    {
                        ProjDoc.Application.SharedParametersFilename = OrigPath;
                        ProjDoc.Application.OpenSharedParameterFile();
                    }
                }
            }
            return paramDefinition;
        }
        /// <summary>
        /// These reflect only the most recent GetSharedParam or GetExSharedParam call.
        /// </summary>
        public static DefinitionGroup SharedParamGroup { get => m_SharedParamGroup; }
        public static Guid SharedParamGuid { get => m_SharedParamGuid; }

        /// <summary>
        /// Maps a small fixed set of owner group names to built-in groups; any other name, or null
        /// or empty, gives INVALID. Example: "Common_Slope" maps to PG_GEOMETRY, while
        /// "common_slope" gives INVALID because == compares case-sensitively.
        /// </summary>
        public static BuiltInParameterGroup GetParameterGroup(string OwnerGroupName)
        {
            if (string.IsNullOrEmpty(OwnerGroupName))
                return BuiltInParameterGroup.INVALID;
            else if (OwnerGroupName == "Common_Length")
                return BuiltInParameterGroup.PG_GEOMETRY;
            else if (OwnerGroupName == "Common_Slope")
                return BuiltInParameterGroup.PG_GEOMETRY;
            else if (OwnerGroupName == "Common_Text")
                return BuiltInParameterGroup.PG_TEXT;
            else if (OwnerGroupName == "Common_Area")
                return BuiltInParameterGroup.PG_AREA;
            else if (OwnerGroupName == "Common_URL")
                return BuiltInParameterGroup.PG_DATA;

            return BuiltInParameterGroup.INVALID;
        }
        /// <summary>
        /// Returns the type id that Utils.ForgeTypeIdGroup gives for the same owner group name.
        /// </summary>
        public static ForgeTypeId GetParameterGroupTypeId(string OwnerGroupName)
        {
            return Utils.ForgeTypeIdGroup(OwnerGroupName);
        }

        /// <summary>
        /// Like GetSharedParam, but it handles only NLRS, BCB and hidden BCB, and it returns an
        /// ExternalDefinition. It sets that definition's OwnerGroup to the group it was found in
        /// and records both the group and its GUID. Any other kind returns null.
        /// </summary>
        public static ExternalDefinition GetExSharedParam(Document ProjDoc, SharedParamFileType SharedParamFileTyp, string ParamName, bool SluitOudeFileAan)
        {
            m_SharedParamGroup = null;
            m_SharedParamGuid = Guid.Empty;
            string OrigPath = ProjDoc.Application.SharedParametersFilename;
            ExternalDefinition paramDefinition = null;
            Definition defXX = null;
            // SPF_TREE is skipped entirely and gives null.
            if (SharedParamFileTyp != SharedParamFileType.SPF_TREE)
            {
                DefinitionFile informationFile = null;
                if (defXX == null && SharedParamFileTyp == SharedParamFileType.SPF_NLRS)
                {
                    informationFile = OpenSharedParamFile(ProjDoc, SharedParamFileTyp);
                    if (informationFile != null)
                    {
                        foreach (DefinitionGroup group in informationFile.Groups)
                        {
                            defXX = group.Definitions[ParamName];
                            if (defXX != null)
                            {
                                paramDefinition = (defXX as ExternalDefinition) as ExternalDefinition;
                                // OwnerGroup is set on the found definition, so later AddParameter
                                // or ReplaceParameter calls see the group it came from.
                                paramDefinition.OwnerGroup = group;
                                m_SharedParamGroup = group;
                                m_SharedParamGuid = paramDefinition.GUID;
                                break;
                            }
                        }
                    }
                }
                // After an NLRS miss, defXX is null but the kind is not a BCB kind, so no second
                // file is searched.
                if (defXX == null && (SharedParamFileTyp == SharedParamFileType.SPF_BCB || SharedParamFileTyp == SharedParamFileType.SPF_BCB_HIDDEN))
                {
                    informationFile = OpenSharedParamFile(ProjDoc, SharedParamFileTyp);
                    if (informationFile != null)
                    {
                        foreach (DefinitionGroup group in informationFile.Groups)
                        {
                            defXX = group.Definitions[ParamName];
                            if (defXX != null)
                            {
                                paramDefinition = (defXX as ExternalDefinition) as ExternalDefinition;
                                paramDefinition.OwnerGroup = group;
                                m_SharedParamGroup = group;
                                m_SharedParamGuid = paramDefinition.GUID;
                                break;
                            }
                        }
                    }
                    // Only this BCB branch restores, and it does so without checking whether the
                    // path changed. After an NLRS lookup, the NLRS file stays active whatever the
                    // flag says.
                    if (SluitOudeFileAan)
                    {
                        ProjDoc.Application.SharedParametersFilename = OrigPath;
                        ProjDoc.Application.OpenSharedParameterFile();
                    }
                }
            }
            return paramDefinition;
        }

        /// <summary>
        /// Moves a family parameter into the visibility group and, when a matching shared
        /// definition is found, swaps it onto that definition via MoveParameter. Lookups pass
        /// false, so the active shared parameter file is not set back here.
        /// </summary>
        public static FamilyParameter MoveParameterToVisibilityGroup(Document doc, FamilyManager famMgr, FamilyParameter famParm, string paramName = "")
        {
            BuiltInParameterGroup GroupToUse = BuiltInParameterGroup.PG_VISIBILITY;
            var ParamDef = famParm.Definition;
            var ParamName = famParm.Definition.Name;
            ExternalDefinition SharedBCBParm = null;
            // Names starting with "NLRS" are tried in the NLRS file first; a miss there, or any
            // other name, then tries BCB and NLRS in that order.
            if (ParamName.StartsWith("NLRS"))
                SharedBCBParm = GetExSharedParam(doc, SharedParamFileType.SPF_NLRS, ParamName, false);
            // GetSharedParam returns a Definition; the as-cast turns anything that is not an
            // ExternalDefinition into null, so the NLRS fallback runs.
            if (SharedBCBParm == null)
            {
                // BCB/RevitGG/NLRS shared parameter?
                SharedBCBParm = GetSharedParam(doc, SharedParamFileType.SPF_BCB, ParamName, false) as ExternalDefinition;
                if (SharedBCBParm == null)
                    SharedBCBParm = GetExSharedParam(doc, SharedParamFileType.SPF_NLRS, ParamName, false);

                if (SharedBCBParm != null && Utils.GroupIsInvalid(GroupToUse) || SharedParamGroup != null)
                    SharedBCBParm.OwnerGroup = SharedParamGroup;
            }


            // paramName is passed through: when empty, MoveParameter keeps the parameter's own
            // name.
            return MoveParameter(famMgr, famParm, SharedBCBParm, GroupToUse, paramName);
        }

        /// <summary>
        /// Regroups a family parameter and optionally ties it to a shared definition. The new name
        /// is paramName when given, otherwise the current name. An invalid target group keeps the
        /// parameter's current group. Returns null for a null parameter.
        /// </summary>
        public static  FamilyParameter MoveParameter(FamilyManager famMgr, FamilyParameter famParm, ExternalDefinition SharedBCBParm, BuiltInParameterGroup toGroup, string paramName = "")
        {
            if (famParm == null)
                return null;

            var ParamDef = famParm.Definition;
            string FamParamName = paramName;
            if (string.IsNullOrEmpty(FamParamName))
                FamParamName = ParamDef.Name;

            bool ParmIsShared = famParm.IsShared;
            bool ParmIsInstance = famParm.IsInstance;
            bool BCBparamAanwezig = SharedBCBParm != null;
            // An invalid target keeps the parameter's own group, so the steps below change only
            // the name or the sharing.
            if (Utils.GroupIsInvalid(toGroup))
                toGroup = famParm.Definition.ParameterGroup;

            try
            {
                // A shared parameter without a new name is first swapped for a family parameter
                // named "tempParameter", which frees its name. It then goes onto the shared
                // definition if one was given; otherwise it gets its old name back as a non-shared
                // parameter. With a new name, it becomes a non-shared parameter under that name in
                // one step.
                if (ParmIsShared)
                {
                    if (string.IsNullOrEmpty(paramName))
                    {
                        //' --- first create a dummy parameter to replace the original parameter
                        famParm = famMgr.ReplaceParameter(famParm, "tempParameter", toGroup, ParmIsInstance);

                        //' --- set the parameter to use the shared BCB parameter
                        if (BCBparamAanwezig)
                            famParm = famMgr.ReplaceParameter(famParm, SharedBCBParm, toGroup, ParmIsInstance);
                        else
                            famMgr.RenameParameter(famParm, FamParamName);
                    }
                    else
                        famParm = famMgr.ReplaceParameter(famParm, FamParamName, toGroup, ParmIsInstance);
                }
                else if (BCBparamAanwezig)
                {
                    // The non-shared parameter is renamed first so its name is free for the shared
                    // definition that replaces it.
                    famMgr.RenameParameter(famParm, "tempParameter");

                    // set the parameter to use the BCB parameter, properties from the BCB parameter
                    famParm = famMgr.ReplaceParameter(famParm, SharedBCBParm, toGroup, ParmIsInstance);
                }
                else
                {
                    if (SharedBCBParm != null)
                        famParm = famMgr.ReplaceParameter(famParm, SharedBCBParm, toGroup, ParmIsInstance);

                    famParm = famMgr.ReplaceParameter(famParm, FamParamName, toGroup, ParmIsInstance);
                }
            }
            catch (Exception exc)
            {
                // Any failure is swallowed. The result is the parameter from the last completed
                // step, which can still be the one named "tempParameter".
                var dsdsdf = exc.Message;
            }
            // The return can differ from the object passed in, because ReplaceParameter returns a
            // new FamilyParameter.
            return famParm;
        }

        /// <summary>
        /// Adds a shared definition, looked up by name, to the current family document and returns
        /// the new family parameter. For a project document, or when no definition is found, the
        /// result is null. Lookups do not restore the active file; that is done once near the end.
        /// Exceptions are caught and dropped.
        /// </summary>
        public static FamilyParameter GetSharedParamEnVoegToeAanFam(Document doc, SharedParamFileType SharedParamFileTyp, string ParamNaam, bool IsInstantie, bool ReplaceToestaan = false, BuiltInParameterGroup ParameterGroep = BuiltInParameterGroup.INVALID)
        {
            FamilyParameter famParm = null;
            try
            {
                var OrigPath = doc.Application.SharedParametersFilename;
                // Family parameters exist only in family documents, so for a project document
                // nothing is added and only the original path is restored.
                if (doc.IsFamilyDocument)
                {
                    ExternalDefinition SharedBCBParm = null;
                    // Same lookup order as MoveParameterToVisibilityGroup: NLRS first for names
                    // with that prefix, then BCB, then NLRS.
                    if (ParamNaam.StartsWith("NLRS"))
                        SharedBCBParm = GetExSharedParam(doc, SharedParamFileType.SPF_NLRS, ParamNaam, false);
                    if (SharedBCBParm == null)
                    {
                        // BCB/RevitGG/NLRS shared parameter?
                        SharedBCBParm = GetSharedParam(doc, SharedParamFileType.SPF_BCB, ParamNaam, false) as ExternalDefinition;
                        if (SharedBCBParm == null)
                            SharedBCBParm = GetExSharedParam(doc, SharedParamFileType.SPF_NLRS, ParamNaam, false);
                        if (SharedBCBParm != null && Utils.GroupIsInvalid(ParameterGroep) || SharedParamGroup != null)
                            SharedBCBParm.OwnerGroup = SharedParamGroup;
                    }


                    FamilyManager ThisFamilyManager = doc.FamilyManager;
                    // A definition is required: without one nothing is added and famParm stays
                    // null.
                    if (ThisFamilyManager != null && SharedBCBParm != null)
                    {
                        try
                        {
                            // An INVALID group falls back to the group recorded on the shared
                            // definition.
                            if (Utils.GroupIsInvalid(ParameterGroep))
                                ParameterGroep = SharedBCBParm.ParameterGroup;
                            // IsInstantie selects an instance parameter (true) or a type parameter
                            // (false).
                            famParm = ThisFamilyManager.AddParameter(SharedBCBParm, ParameterGroep, IsInstantie);
                        }
                        catch (Exception exc)
                        {
                            var sdfsfdf = exc.Message;
                            // When adding fails, for example because a parameter with that name
                            // already exists, the existing one is converted only if
                            // ReplaceToestaan is set; otherwise null is returned.
                            if (ReplaceToestaan)
                            {
                                try
                                {
                                    if (Utils.GroupIsInvalid(ParameterGroep))
                                        ParameterGroep = SharedBCBParm.ParameterGroup;
                                    // The family parameter is looked up by the requested name and
                                    // moved onto the shared definition. If no such parameter
                                    // exists, the result stays null.
                                    var ExFamParm = ThisFamilyManager.get_Parameter(ParamNaam);
                                    if (ExFamParm != null)
                                    {
                                        ExFamParm = MoveParameter(ThisFamilyManager, ExFamParm, SharedBCBParm, ParameterGroep);
                                    }
                                    famParm = ExFamParm;
                                }
                                catch (Exception exc1)
                                {
                                    var dsdsdf = exc1.Message;
                                }
                            }
                        }
                    }
                }

                // The original path is restored and reopened whatever the lookups switched to, but
                // only when nothing before this point threw out of the outer try.
                doc.Application.SharedParametersFilename = OrigPath;
                doc.Application.OpenSharedParameterFile();
            }
            catch (Exception exc2)
            {
                var wuefw = exc2.Message;
            }

            return famParm;
        }

        /// <summary>
        /// Builds MergedFile with every group and definition name found in Origineel and in
        /// TeMergenFile. New definitions keep the source's name and data type, are created visible,
        /// and get new GUIDs, because no GUID is set on the creation options. Matching is by name
        /// only, so a definition already in the merged group is kept as it is.
        /// </summary>
        public static bool MergeSharedParameterFiles(Autodesk.Revit.ApplicationServices.Application App, string Origineel, string TeMergenFile, string MergedFile)
        {
            bool RetValue = false;
            string OrigPath = App.SharedParametersFilename;
            try
            {
                // Each file is opened in turn by making it active, since OpenSharedParameterFile
                // reads only the active file.
                App.SharedParametersFilename = TeMergenFile;
                DefinitionFile FromFile = App.OpenSharedParameterFile();
                App.SharedParametersFilename = Origineel;
                DefinitionFile ToFile = App.OpenSharedParameterFile();

                // A new merged file starts as a copy of Origineel, so its definitions keep their
                // original GUIDs. When MergedFile equals either input, that input file is written
                // to directly.
                if (MergedFile != Origineel && MergedFile != TeMergenFile)
                {
                    if (!System.IO.File.Exists(MergedFile))
                    {
                        // Only a missing file gets its extension forced, e.g. "merged" becomes
                        // "merged.txt", before the copy.
                        if (Path.GetExtension(MergedFile) == "" || Path.GetExtension(MergedFile) != ".txt")
                            MergedFile = Path.ChangeExtension(MergedFile, ".txt");
                        File.Copy(Origineel, MergedFile);
                    }
                }

                // All additions go into MergedFileObj, which is the active file from here until
                // the finally block.
                App.SharedParametersFilename = MergedFile;
                DefinitionFile MergedFileObj = App.OpenSharedParameterFile();

                // If either input failed to open, nothing is merged, but the method still
                // completes and reaches the prompt.
                if (ToFile != null && FromFile != null)
                {
                    foreach (DefinitionGroup paramGroup in ToFile.Groups)
                    {
                        DefinitionGroup defGroup = MergedFileObj.Groups[paramGroup.Name];
                        if (defGroup == null)
                            defGroup = MergedFileObj.Groups.Create(paramGroup.Name);

                        foreach (Definition paramDefinition in paramGroup.Definitions)
                        {
                            // Example: ToFile has group A with X, FromFile has group A with X and
                            // Y, and the merged copy already holds A with X, so only A with Y is
                            // created.
                            if (defGroup.Definitions[paramDefinition.Name] == null)
                            {
                                // GetDataType carries the source's spec type over, so a length
                                // parameter stays a length parameter.
                                ExternalDefinitionCreationOptions paramOptions = new ExternalDefinitionCreationOptions(paramDefinition.Name, paramDefinition.GetDataType());
                                paramOptions.Visible = true;
                                defGroup.Definitions.Create(paramOptions);
                            }
                        }
                    }
                    // FromFile is merged after ToFile, so for a shared name the definition already
                    // present, or the one from ToFile, is kept.
                    foreach (DefinitionGroup paramGroup in FromFile.Groups)
                    {
                        DefinitionGroup defGroup = MergedFileObj.Groups[paramGroup.Name];
                        if (defGroup == null)
                            defGroup = MergedFileObj.Groups.Create(paramGroup.Name);

                        foreach (Definition paramDefinition in paramGroup.Definitions)
                        {
                            if (defGroup.Definitions[paramDefinition.Name] == null)
                            {
                                ExternalDefinitionCreationOptions paramOptions = new ExternalDefinitionCreationOptions(paramDefinition.Name, paramDefinition.GetDataType());
                                paramOptions.Visible = true;
                                defGroup.Definitions.Create(paramOptions);
                            }
                        }
                    }
                }
                RetValue = true;
            }
            catch
            {
                RetValue = false;
            }
            finally
            {
                // After a successful merge into a file other than the original, the user is asked
                // whether to keep the merged file active. Declining, or any failure, sets the
                // original path back if it changed. An empty original path skips both.
                bool HergelaadNodig = true;
                if (RetValue && OrigPath != "" && MergedFile != OrigPath)
                {
                    if (MessageBox.Show("Wilt u " + MergedFile + " aansluiten als shared parameter file?", "Shared Parameter File aansluiten", MessageBoxButtons.YesNo) == DialogResult.Yes)
                    {
                        App.SharedParametersFilename = MergedFile;
                        App.OpenSharedParameterFile();
                        HergelaadNodig = false;
                    }
                }
                if (HergelaadNodig && OrigPath != "" && App.SharedParametersFilename != OrigPath)
                {
                    App.SharedParametersFilename = OrigPath;
                    App.OpenSharedParameterFile();
                }

                RetValue = true;
            }
            return RetValue;

        }

        /// <summary>
        /// Finds a group by name and creates it when missing, then reads it back by name rather
        /// than using Create's return value. A null file throws.
        /// </summary>
        private static DefinitionGroup GetGroup(string Naam, DefinitionFile informationFile)
        {
            DefinitionGroup DefGroep = null;
            DefGroep = informationFile.Groups[Naam];
            if (DefGroep == null)
            {
                informationFile.Groups.Create(Naam);
                DefGroep = informationFile.Groups[Naam];
            }
            return DefGroep;
        }

        public static string SharedParamsFileGroup() { return "BCB"; }
        public static string SharedParamsFileProjectFolder() { return "BCB_ProjectFolder"; }
        public static string SharedParamsFileHatchFolder() { return "BCB_HatchFolder"; }
        public static string SharedParamsBCBSubFolderName() { return "BCB Data"; }

        /// <summary>
        /// Builds the file path for a kind in the given folder, defaulting to local application
        /// data. The folder is created if missing, even on a plain lookup. Example: BCB gives
        /// "&lt;LocalAppData&gt;\BCB_master_shared_parameters.txt". Kinds other than BCB and NLRS
        /// get an empty name, so the path ends in a backslash.
        /// </summary>
        private static string GetFullPathSharedParamsFile(SharedParamFileType ShParamsType, string path = "")
        {
            if (string.IsNullOrEmpty(path))
                path = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);

            if (!Directory.Exists(path))
                Directory.CreateDirectory(path);

            string naam = string.Empty;

            if (ShParamsType == SharedParamFileType.SPF_BCB)
                naam = SharedParamsBCBFileName();
            else if (ShParamsType == SharedParamFileType.SPF_NLRS)
                naam = SharedParamsNLRSFileName();

            // The parts are joined with a literal backslash rather than Path.Combine.
            return path + "\\" + naam;
        }

        /// <summary>
        /// Returns "&lt;general program path&gt;\Revit\&lt;Revit version number&gt;\Templates\",
        /// where the program path comes from the configuration helper; this folder is not checked
        /// for existence.
        /// </summary>
        private static string GetPathNLRSSharedParamsFile(Document doc)
        {
            string RevitVersie = doc.Application.VersionNumber;
            string NLRSSharedPath = System.IO.Path.Combine(LorsaLin.DhConfiguratie.GeefAlgemeenProgrammaPad() + @"\Revit\", RevitVersie) + @"\Templates\";
            return NLRSSharedPath;
        }


        /// <summary>
        /// Resolves the shared parameter file path for a kind, with SPF_Invalid meaning the default
        /// kind. An empty string means no usable path, which OpenSharedParamFile treats as a reason
        /// to fall back.
        /// </summary>
        public static string GetFullParamFileNaam(Document doc, SharedParamFileType SharedParamFileTyp = SharedParamFileType.SPF_Invalid)
        {
            if (SharedParamFileTyp == SharedParamFileType.SPF_Invalid)
                SharedParamFileTyp = SharedParamsType;

            Autodesk.Revit.ApplicationServices.Application App = doc.Application;

            switch (SharedParamFileTyp)
            {
                // The setting BCBSharedParamFolder is used as a full file path. If that file is
                // missing, the local application data file is used, or an empty string when it is
                // also missing.
                case SharedParamFileType.SPF_BCB:
                    {
                        var BCBSPFile = SharedParamConfig.Default.BCBSharedParamFolder;
                        if (!File.Exists(BCBSPFile))
                        {
                            BCBSPFile = SharedParametersBeheer.GetFullPathSharedParamsFile(SharedParamFileTyp);
                            if (!File.Exists(BCBSPFile))
                                BCBSPFile = string.Empty;
                            return BCBSPFile;
                        }
                        return BCBSPFile;
                    }
                // The NLRS file is always used from local application data. When it is missing, it
                // is first copied there from the version's templates folder.
                case SharedParamFileType.SPF_NLRS:
                    {
                        string LocalPath = SharedParametersBeheer.GetFullPathSharedParamsFile(SharedParamFileTyp);
                        // If no template copy exists, this returns the missing local path, and
                        // OpenSharedParamFile then creates an empty file there.
                        if (!File.Exists(LocalPath))
                        {
                            string NLRSPath = GetPathNLRSSharedParamsFile(doc);
                            if (!string.IsNullOrEmpty(NLRSPath))
                            {
                                string ShPaFile = SharedParametersBeheer.GetFullPathSharedParamsFile(SharedParamFileTyp, NLRSPath);
                                if (!string.IsNullOrEmpty(ShPaFile) && File.Exists(ShPaFile))
                                {
                                    try
                                    {
                                        // The copy overwrites any existing file; a copy error
                                        // gives an empty path instead of an exception.
                                        File.Copy(ShPaFile, LocalPath, true);
                                        if (!File.Exists(LocalPath))
                                            LocalPath = string.Empty;
                                        else
                                        {
                                            FileInfo fi = new FileInfo(LocalPath);
                                            // The copy can carry the source's read-only attribute;
                                            // clearing it lets new definitions be written to the
                                            // local file.
                                            if (fi.IsReadOnly && fi.Exists)
                                                fi.IsReadOnly = false;
                                        }
                                    }
                                    catch (Exception exc)
                                    {
                                        var df = exc.Message;
                                        LocalPath = string.Empty;
                                    }
                                }
                            }
                        }
                        return LocalPath;
                    }
                // The path is built from the office-level data folder plus configured folder and
                // file names, and it is returned without checking that the file exists.
                case SharedParamFileType.SPF_RevitGG:
                    {
                        string path = LorsaLin.DhConfiguratie.GeefDataPad(LorsaLin.DhConfiguratie.NivoType.Buro);
                        return System.IO.Path.Combine(System.IO.Path.Combine(path, SharedParamConfig.Default.RevitGGDataFolder), SharedParamConfig.Default.RevitGGBouwkundigFileNaam);
                    }
                // Unlike SPF_BCB, there is no fallback to local application data: only the
                // configured file, or an empty string.
                case SharedParamFileType.SPF_BCB_HIDDEN:
                    {
                        string ParamFileNaam = SharedParamConfig.Default.BCBSharedParamFolder;
                        if (!File.Exists(ParamFileNaam))
                            ParamFileNaam = string.Empty;
                        return ParamFileNaam;
                    }
                // No file is resolved for the project kind, so callers fall back to the default
                // kind.
                case SharedParamFileType.SPF_Project:
                    return string.Empty;
                default:
                    break;
            }

            return string.Empty;
        }
    }
}
