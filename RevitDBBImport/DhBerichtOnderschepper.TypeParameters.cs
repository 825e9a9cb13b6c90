/*
 * Writes descriptive values from a placement message onto Revit elements and element types: model
 * text, manufacturer, type comment, keynote and the assembly and NL/SfB codes. Each save method
 * wraps its writes in a DBBTransaction that is created, started and committed around them. All the
 * save methods share SetParameter and ParameterOk, which skip missing, read-only or empty targets.
 * They route code writing through ZetAssemblyCode, which fans out over a family's symbols and then
 * falls back to the element itself. Other helpers store search history and IDs in elements, drive
 * Revit through simulated keystrokes, read a CAD code from geometry and find an already loaded
 * family by its stored WUID or cadcode.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ZenneZo;
using LorsaLin;
using DhObject;
using DhGeometrie;
using AlroVik;
using TorleVel;
using DhGeometrieBewerkingen;
using DhRevitDBBCommon;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using DhAppDhInfoLos;
using DhBerichtenService;
using Autodesk.Revit.DB;
using Autodesk.Revit.ApplicationServices;
using RevitDBBImport;
using DhRevitDBBCommon.Family;
using DhRevitAlgemeen;

namespace RevitDBBImport
{
    //#38 BimCompas dialog voor kozijnen
    // drie hoofdstappen
    // 1 filter definitiebestanden, plaats bestanden
    // 2 toon scherm
    // 3 plaats het gekozen object
    public partial class DhBerichtOnderschepper : System.Windows.Forms.Form
    {
        /// <summary>
        /// Writes the model, manufacturer, keynote and type comment onto one element, then its
        /// assembly code, and then its specific parameters and type function when those apply.
        /// Unlike the type overloads below, it returns without writing anything if the transaction
        /// does not start. Omschrijving and KeynoteStr must not be null, because their string
        /// methods are called without a guard. Merk must also be non-null once the type-comment
        /// parameter is found writable.
        /// </summary>
        public static void OpslaanTypeParametersElement(Document RevitDocument, DhBerichtPlaatsingNaarRevit RevitBericht, Element ele,
            string NlSfb, string Merk, string Omschrijving, string KeynoteStr)
        {
            DBBTransaction.Create(RevitDocument, "BCB: Zet parameters");
            if (!DBBTransaction.Start(""))
                return;

            // tbv #23
            int c1 = Omschrijving.LastIndexOf("-");
            // The model text is the trimmed part of Omschrijving after its last hyphen, so "Kozijn
            // - K12 " gives "K12". When there is no hyphen, or nothing follows the last one (as in
            // "K12-"), the whole Omschrijving is used instead.
            string Cad = string.Empty;
            if (c1 >= 0)
                Cad = Omschrijving.Substring(c1 + 1).Trim();
            if (string.IsNullOrEmpty(Cad))
                Cad = Omschrijving;

            Parameter parm = ele.get_Parameter(BuiltInParameter.ALL_MODEL_MODEL);
            // A blank model value becomes a single space, because ParameterOk rejects empty
            // strings and the parameter would otherwise not be written at all. Cad is set back to
            // empty after the write so that the type-comment logic below treats it as absent.
            if (string.IsNullOrEmpty(Cad))
                Cad = " ";
            SetParameter(parm, Cad);
            // Dit is gedaan en daarom kan deze lege string nu worden teruggezet
            if (string.IsNullOrWhiteSpace(Cad))
                Cad = string.Empty;

            // Fabrikant
            parm = ele.get_Parameter(BuiltInParameter.ALL_MODEL_MANUFACTURER);
            SetManufacturerParameter(parm, RevitBericht, Merk);

            // Keynote
            if (KeynoteStr.StartsWith("lagen stapelen", StringComparison.CurrentCultureIgnoreCase))
                KeynoteStr = string.Empty;

            // A keynote starting with "lagen stapelen" was dropped just above, using a
            // case-insensitive current-culture comparison. An empty keynote is written as a single
            // space for the same reason as the model value, and is reset to empty after the write.
            if (string.IsNullOrEmpty(KeynoteStr))
                KeynoteStr = " ";
            parm = ele.get_Parameter(BuiltInParameter.KEYNOTE_PARAM);
            SetParameter(parm, KeynoteStr);
            // Dit is gedaan en daarom kan deze lege string nu worden teruggezet
            if (string.IsNullOrWhiteSpace(KeynoteStr))
                KeynoteStr = string.Empty;

            // Typebeschrijving
            parm = ele.get_Parameter(BuiltInParameter.ALL_MODEL_TYPE_COMMENTS);
            // The type comment is only built when the parameter exists and is writable. It joins
            // manufacturer, model and keynote with " - " and leaves out the empty parts.
            if (parm != null && !parm.IsReadOnly)
            {
                string fabrikant = Merk;
                // The first case-insensitive "Abstract" fixes which 8 characters are cut out.
                // Replace is ordinal, so it then removes every occurrence with exactly that
                // casing, and the result is trimmed. For example, "Abstract Merk" becomes "Merk",
                // and "abstract" alone becomes empty.
                int index = fabrikant.IndexOf("Abstract", 0, StringComparison.OrdinalIgnoreCase);
                if (index >= 0)
                    fabrikant = fabrikant.Replace(fabrikant.Substring(index, 8), "").Trim();

                string connector = string.Empty;
                // The separator is only added when there is a non-blank manufacturer and a
                // non-empty model. "Merk" with "K12" gives "Merk - K12", while an empty
                // manufacturer with "K12" gives just "K12".
                if (!string.IsNullOrEmpty(fabrikant) && !string.IsNullOrWhiteSpace(fabrikant) && !string.IsNullOrEmpty(Cad))
                    connector = " - ";

                string comment = fabrikant + connector + Cad;

                // The keynote is appended only when the comment does not already contain it,
                // compared case-insensitively. "Merk - K12" with keynote "k12" stays unchanged,
                // while keynote "21.1" gives "Merk - K12 - 21.1".
                if (!string.IsNullOrEmpty(KeynoteStr) && comment.IndexOf(KeynoteStr, 0, StringComparison.OrdinalIgnoreCase) < 0)
                {
                    connector = string.Empty;
                    if (!string.IsNullOrEmpty(comment) && !string.IsNullOrEmpty(KeynoteStr))
                        connector = " - ";
                    comment = comment + connector + KeynoteStr;
                }

                // An empty result is written as a single space, matching how the model and keynote
                // values are handled above.
                if (string.IsNullOrEmpty(comment))
                    comment = " ";

                parm.Set(comment);
            }

            #region Assemblycode
            bool constructief = false;
            if (!string.IsNullOrEmpty(NlSfb))
            {
                // NL/SfB codes starting with "13", "23" or "28" mark the element as constructive.
                // That flag goes to ZetAssemblyCode with its default template "00.10", and from
                // there to AssemblyCodeMapping.GeefAssemblyCode.
                if (NlSfb.StartsWith("13") || NlSfb.StartsWith("23") || NlSfb.StartsWith("28"))
                    constructief = true;
            }
            ZetAssemblyCode(RevitDocument, ele, NlSfb, constructief); // #23 default 00.10.
            #endregion

            #region Extensions
            // The specific parameters and type function are only written when
            // GeefObjectEnElementsVoorSpecifiekeParams returns an object. Its IsExternal flag is
            // passed on to SetTypeFunction.
            Utils.ObjectEnElements objEnElements = GeefObjectEnElementsVoorSpecifiekeParams();
            if (objEnElements != null)
            {
                ZetSpecifiekeParameters(ele);
                SetTypeFunction(ele, objEnElements.IsExternal);
            }
            #endregion

            DBBTransaction.Commit();
        }

        #region OpslaanTypeParameters
        /// <summary>
        /// Writes the type parameters of a wall type. RevitBericht may be null here: the model
        /// text, manufacturer and keynote then become empty strings, which SetParameter skips, and
        /// the type comment is set to an empty string.
        /// </summary>
        public static void OpslaanTypeParameters(Document RevitDocument, DhBerichtPlaatsingNaarRevit RevitBericht, WallType wt, string NlSfb)
        {
            // The system model string derived from the message by converteer serves twice: as the
            // model value and as the text after the manufacturer in the type comment.
            string System = RevitBericht != null ? converteer.GeefRevitSysteemModelStr(RevitBericht) : "";

            DBBTransaction.Create(RevitDocument, "BCB: Zet parameters");
            DBBTransaction.Start("");

            // Het model is de opmaak waarop het element is opgemaakt,
            // bijvoorbeeld gevelvoeg, binnenwand, buitenwand, vloerafwerking,
            // vloeraansluiting, plintafwerking, gootafwerking, kozijn, vloeropbouw, inkraalspecie enzovoort.
            Parameter parm = ((Element)wt).get_Parameter(BuiltInParameter.ALL_MODEL_MODEL);
            string Tekst = System;
            SetParameter(parm, Tekst);

            // Fabrikant
            parm = ((Element)wt).get_Parameter(BuiltInParameter.ALL_MODEL_MANUFACTURER);
            string Merk = RevitBericht != null ? RevitBericht.Merk : "";
            SetManufacturerParameter(parm, RevitBericht, Merk);

            #region Advanced
            // Omschrijving
            // de omschrijving is opgebouwd uit fabrikant
            parm = ((Element)wt).get_Parameter(BuiltInParameter.ALL_MODEL_TYPE_COMMENTS);
            if (parm != null && !parm.IsReadOnly)
            {
                string fabrikant = Merk;
                int index = fabrikant.IndexOf("Abstract", 0, StringComparison.OrdinalIgnoreCase);
                if (index >= 0)
                    fabrikant = fabrikant.Replace(fabrikant.Substring(index, 8), "").Trim();

                // For types the comment is manufacturer plus model text, so "Merk" and
                // "Binnenwand" give "Merk - Binnenwand". An empty manufacturer gives just the
                // model text. The keynote goes to its own parameter and is not part of the
                // comment.
                string Comment = fabrikant + (string.IsNullOrEmpty(fabrikant) ? "" : " - ") + Tekst;
                parm.Set(Comment);
            }

            parm = ((Element)wt).get_Parameter(BuiltInParameter.KEYNOTE_PARAM);
            // The keynote is taken as given; an empty or null keynote is skipped by ParameterOk
            // instead of being written as a space.
            string kn = RevitBericht != null ? RevitBericht.KeyNote : "";
            SetParameter(parm, kn);
            #endregion

            #region Assemblycode
            // NL/SfB codes starting with "28" are written as constructive with template "28.20".
            // All other codes, and an empty code, use the non-constructive template "00.10".
            if (!string.IsNullOrEmpty(NlSfb) && NlSfb.StartsWith("28")) // #33
                ZetAssemblyCode(RevitDocument, wt, NlSfb, true, "28.20");
            else
                ZetAssemblyCode(RevitDocument, wt, NlSfb, false, "00.10");
            #endregion

            #region Extensions
            // Same rule as in OpslaanTypeParametersElement: the specific parameters and type
            // function are only set when an object is returned.
            Utils.ObjectEnElements objEnElements = GeefObjectEnElementsVoorSpecifiekeParams();
            if (objEnElements != null)
            {
                ZetSpecifiekeParameters(wt);
                SetTypeFunction(wt, objEnElements.IsExternal);
            }
            #endregion

            DBBTransaction.Commit();
        }

        /// <summary>
        /// Writes the same four values as the wall overload. It has no "28" branch and no specific
        /// parameters, so every NL/SfB code is written non-constructive with template "00.10".
        /// </summary>
        public static void OpslaanTypeParameters(Document RevitDocument, DhBerichtPlaatsingNaarRevit RevitBericht, RoofType rt, string NlSfb)
        {
            string System = converteer.GeefRevitSysteemModelStr(RevitBericht);

            DBBTransaction.Create(RevitDocument, "BCB: Zet parameters");
            DBBTransaction.Start("");

            // Het model is de opmaak waarop het element is opgemaakt,
            // bijvoorbeeld gevelvoeg, binnenwand, buitenwand, vloerafwerking,
            // vloeraansluiting, plintafwerking, gootafwerking, kozijn, vloeropbouw, inkraalspecie enzovoort.
            Parameter parm = ((Element)rt).get_Parameter(BuiltInParameter.ALL_MODEL_MODEL);
            string Tekst = System;
            SetParameter(parm, Tekst);

            // Fabrikant
            parm = ((Element)rt).get_Parameter(BuiltInParameter.ALL_MODEL_MANUFACTURER);
            string Merk = RevitBericht != null ? RevitBericht.Merk : "";
            SetManufacturerParameter(parm, RevitBericht, Merk);

            #region Advanced
            // Omschrijving
            // de omschrijving is opgebouwd uit fabrikant
            parm = ((Element)rt).get_Parameter(BuiltInParameter.ALL_MODEL_TYPE_COMMENTS);
           
            if (parm != null && !parm.IsReadOnly)
            {
                string fabrikant = Merk;
                int index = fabrikant.IndexOf("Abstract", 0, StringComparison.OrdinalIgnoreCase);
                if (index >= 0)
                    fabrikant = fabrikant.Replace(fabrikant.Substring(index, 8), "").Trim();

                string Comment = fabrikant + (string.IsNullOrEmpty(fabrikant) ? "" : " - ") + Tekst;
                parm.Set(Comment);
            }

            parm = ((Element)rt).get_Parameter(BuiltInParameter.KEYNOTE_PARAM);
            string kn = RevitBericht != null ? RevitBericht.KeyNote : "";
            SetParameter(parm, kn);

            #endregion

            #region Assemblycode
            ZetAssemblyCode(RevitDocument, rt, NlSfb, false, "00.10");
            #endregion

            DBBTransaction.Commit();
        }

        /// <summary>
        /// The model, manufacturer, type comment and keynote are only written when a message is
        /// present. The assembly code is written in every case, as constructive, using template
        /// "28.20" for codes starting with "28" and "00.10" for all others.
        /// </summary>
        public static void OpslaanTypeParameters(Document RevitDocument, DhBerichtPlaatsingNaarRevit RevitBericht, FloorType ft, string NlSfb)
        {
            DBBTransaction.Create(RevitDocument, "BCB: Zet parameters");
            DBBTransaction.Start("");

            if (RevitBericht != null)
            {
                // Het model is de opmaak waarop het element is opgemaakt,
                // bijvoorbeeld gevelvoeg, binnenwand, buitenwand, vloerafwerking,
                // vloeraansluiting, plintafwerking, gootafwerking, kozijn, vloeropbouw, inkraalspecie enzovoort.
                Parameter parm = ((Element)ft).get_Parameter(BuiltInParameter.ALL_MODEL_MODEL);
                string Tekst = converteer.GeefRevitSysteemModelStr(RevitBericht);
                SetParameter(parm, Tekst);

                // Fabrikant
                parm = ((Element)ft).get_Parameter(BuiltInParameter.ALL_MODEL_MANUFACTURER);
                string Merk = RevitBericht != null ? RevitBericht.Merk : "";
                SetManufacturerParameter(parm, RevitBericht, Merk);

                #region Advanced
                // Omschrijving
                // de omschrijving is opgebouwd uit fabrikant
                parm = ((Element)ft).get_Parameter(BuiltInParameter.ALL_MODEL_TYPE_COMMENTS);
                if (parm != null && !parm.IsReadOnly)
                {
                    string fabrikant = Merk;
                    int index = fabrikant.IndexOf("Abstract", 0, StringComparison.OrdinalIgnoreCase);
                    if (index >= 0)
                        fabrikant = fabrikant.Replace(fabrikant.Substring(index, 8), "").Trim();

                    string Comment = fabrikant + (string.IsNullOrEmpty(fabrikant) ? "" : " - ") + Tekst;
                    parm.Set(Comment);
                }

                parm = ((Element)ft).get_Parameter(BuiltInParameter.KEYNOTE_PARAM);
                string kn = RevitBericht.KeyNote;
                SetParameter(parm, kn);

                #endregion
            }

            #region Assemblycode
            if (!string.IsNullOrEmpty(NlSfb) && NlSfb.StartsWith("28")) // #33
                ZetAssemblyCode(RevitDocument, ft, NlSfb, true, "28.20");
            else
                ZetAssemblyCode(RevitDocument, ft, NlSfb, true, "00.10");
            #endregion

            DBBTransaction.Commit();
        }

        /// <summary>
        /// As in the floor overload, the message values are only written when RevitBericht is
        /// present. The assembly code uses ZetAssemblyCode's defaults: non-constructive with
        /// template "00.10".
        /// </summary>
        public static void OpslaanTypeParameters(Document RevitDocument, DhBerichtPlaatsingNaarRevit RevitBericht, CeilingType ct, string NlSfb)
        {
            DBBTransaction.Create(RevitDocument, "BCB: Zet parameters");
            DBBTransaction.Start("");

            if (RevitBericht != null)
            {
                // Het model is de opmaak waarop het element is opgemaakt,
                // bijvoorbeeld gevelvoeg, binnenwand, buitenwand, vloerafwerking,
                // vloeraansluiting, plintafwerking, gootafwerking, kozijn, vloeropbouw, inkraalspecie enzovoort.
                Parameter parm = ((Element)ct).get_Parameter(BuiltInParameter.ALL_MODEL_MODEL);
                string Tekst = converteer.GeefRevitSysteemModelStr(RevitBericht);
                SetParameter(parm, Tekst);

                // Fabrikant
                parm = ((Element)ct).get_Parameter(BuiltInParameter.ALL_MODEL_MANUFACTURER);
                string Merk = RevitBericht != null ? RevitBericht.Merk : "";
                SetManufacturerParameter(parm, RevitBericht, Merk);

                #region Advanced
                // Omschrijving
                // de omschrijving is opgebouwd uit fabrikant
                parm = ((Element)ct).get_Parameter(BuiltInParameter.ALL_MODEL_TYPE_COMMENTS);
                if (parm != null && !parm.IsReadOnly)
                {
                    string fabrikant = Merk;
                    int index = fabrikant.IndexOf("Abstract", 0, StringComparison.OrdinalIgnoreCase);
                    if (index >= 0)
                        fabrikant = fabrikant.Replace(fabrikant.Substring(index, 8), "").Trim();

                    string Comment = fabrikant + (string.IsNullOrEmpty(fabrikant) ? "" : " - ") + Tekst;
                    parm.Set(Comment);
                }

                parm = ((Element)ct).get_Parameter(BuiltInParameter.KEYNOTE_PARAM);
                string kn = RevitBericht.KeyNote;
                SetParameter(parm, kn);

                #endregion
            }

            #region Assemblycode
            ZetAssemblyCode(RevitDocument, ct, NlSfb);
            #endregion

            DBBTransaction.Commit();
        }

        /// <summary>
        /// Serves any ElementType whose compile-time type matches none of the more specific
        /// overloads, since C# picks the most specific overload at compile time. The parameter
        /// steps and defaults are those of the ceiling overload.
        /// </summary>
        public static void OpslaanTypeParameters(Document RevitDocument, DhBerichtPlaatsingNaarRevit RevitBericht, ElementType et, string NlSfb)
        {
            DBBTransaction.Create(RevitDocument, "BCB: Zet parameters");
            DBBTransaction.Start("");
            if (RevitBericht != null)
            {
                // Het model is de opmaak waarop het element is opgemaakt,
                // bijvoorbeeld gevelvoeg, binnenwand, buitenwand, vloerafwerking,
                // vloeraansluiting, plintafwerking, gootafwerking, kozijn, vloeropbouw, inkraalspecie enzovoort.
                Parameter parm = ((Element)et).get_Parameter(BuiltInParameter.ALL_MODEL_MODEL);
                string Tekst = converteer.GeefRevitSysteemModelStr(RevitBericht);
                SetParameter(parm, Tekst);

                // Fabrikant
                parm = ((Element)et).get_Parameter(BuiltInParameter.ALL_MODEL_MANUFACTURER);
                string Merk = RevitBericht != null ? RevitBericht.Merk : "";
                SetManufacturerParameter(parm, RevitBericht, Merk);

                #region Advanced
                // Omschrijving
                // de omschrijving is opgebouwd uit fabrikant
                parm = ((Element)et).get_Parameter(BuiltInParameter.ALL_MODEL_TYPE_COMMENTS);
                if (parm != null && !parm.IsReadOnly)
                {
                    string fabrikant = Merk;
                    int index = fabrikant.IndexOf("Abstract", 0, StringComparison.OrdinalIgnoreCase);
                    if (index >= 0)
                        fabrikant = fabrikant.Replace(fabrikant.Substring(index, 8), "").Trim();

                    string Comment = fabrikant + (string.IsNullOrEmpty(fabrikant) ? "" : " - ") + Tekst;
                    parm.Set(Comment);
                }

                parm = ((Element)et).get_Parameter(BuiltInParameter.KEYNOTE_PARAM);
                string kn = RevitBericht.KeyNote;
                SetParameter(parm, kn);

                #endregion
            }

            #region Assemblycode
            ZetAssemblyCode(RevitDocument, et, NlSfb);
            #endregion

            DBBTransaction.Commit();
        }

        /// <summary>
        /// Writes all four values without a null check on the message and uses the non-constructive
        /// "00.10" assembly template, like the roof overload.
        /// </summary>
        public static void OpslaanTypeParameters(Document RevitDocument, DhBerichtPlaatsingNaarRevit RevitBericht, FilledRegionType frt, string NlSfb)
        {
            DBBTransaction.Create(RevitDocument, "BCB: Zet parameters");
            DBBTransaction.Start("");

            // Het model is de opmaak waarop het element is opgemaakt,
            // bijvoorbeeld gevelvoeg, binnenwand, buitenwand, vloerafwerking,
            // vloeraansluiting, plintafwerking, gootafwerking, kozijn, vloeropbouw, inkraalspecie enzovoort.
            Parameter parm = ((Element)frt).get_Parameter(BuiltInParameter.ALL_MODEL_MODEL);
            string Tekst = converteer.GeefRevitSysteemModelStr(RevitBericht);
            SetParameter(parm, Tekst);

            // Fabrikant
            parm = ((Element)frt).get_Parameter(BuiltInParameter.ALL_MODEL_MANUFACTURER);
            string Merk = RevitBericht != null ? RevitBericht.Merk : "";
            SetManufacturerParameter(parm, RevitBericht, Merk);

            #region Advanced
            // Omschrijving
            // de omschrijving is opgebouwd uit fabrikant
            parm = ((Element)frt).get_Parameter(BuiltInParameter.ALL_MODEL_TYPE_COMMENTS);
            if (parm != null && !parm.IsReadOnly)
            {
                string fabrikant = Merk;
                int index = fabrikant.IndexOf("Abstract", 0, StringComparison.OrdinalIgnoreCase);
                if (index >= 0)
                    fabrikant = fabrikant.Replace(fabrikant.Substring(index, 8), "").Trim();

                string Comment = fabrikant + (string.IsNullOrEmpty(fabrikant) ? "" : " - ") + Tekst;
                parm.Set(Comment);
            }

            parm = ((Element)frt).get_Parameter(BuiltInParameter.KEYNOTE_PARAM);
            string kn = RevitBericht != null ? RevitBericht.KeyNote : "";
            SetParameter(parm, kn);

            #endregion

            #region Assemblycode
            ZetAssemblyCode(RevitDocument, frt, NlSfb, false, "00.10");
            #endregion

            DBBTransaction.Commit();
        }
        #endregion //OpslaanTypeParameters

        #region ZetAssemblyCode
        // bij een familie wordt de code op alle types van de familie gezet
        public static bool ZetAssemblyCode(Document RevitDocument, Element elem, string code, bool constructief = false, string NlSfBSjabloon = "00.10")
        {
            // For a Family, each symbol id that resolves to a FamilySymbol gets the code through
            // ZetAssemblyCodeCommon, and the result is true if any of those writes succeeded. If
            // none succeeded, or elem is not a family, the code is written to elem itself, so a
            // family is also tried directly.
            bool retVal = false;

            Family familie = elem as Family;
            if (familie != null && RevitDocument != null && RevitDocument.IsValidObject)
            {
                try
                {
                    ISet<ElementId> symbolIds = familie.GetFamilySymbolIds();
                    if (symbolIds != null)
                    {
                        foreach (ElementId symbolId in symbolIds)
                        {
                            Element symbolElement = RevitDocument.GetElement(symbolId);
                            FamilySymbol symbol = null;
                            if (symbolElement != null)
                                symbol = symbolElement as FamilySymbol;

                            if (symbol != null && ZetAssemblyCodeCommon(symbolElement, code, constructief, NlSfBSjabloon))
                                retVal = true;
                        }
                    }
                }
                catch (Exception ex)
                {
                    // An exception while reading the symbols ends the symbol loop. It is only
                    // captured in a local, and control falls through to the direct write on elem.
                    string msg = ex.Message;
                }
            }

            if (!retVal)
                retVal = ZetAssemblyCodeCommon(elem, code, constructief, NlSfBSjabloon);

            return retVal;
        }

        // Zet Nl/SfB code
        #region Zetten NL/SfB
        private static Boolean ZetNLSfBCodeCommon(Element elem, string code, bool constructief = false, string NlSfBPatroon = "00.10")
        {
            // Writes the mapped NL/SfB code to a text parameter found by name through
            // BCBLookupParameter. The name "NLRS_C_SfB tabel 1_code" is tried first;
            // "NLRS_C_code_SfB_tabel1" is used when the first is missing or read-only, or when the
            // mapped code is empty. Returns true only when a write happened and reading the value
            // back gives the same string. When the parameter already holds that value, nothing is
            // written and false is returned.
            bool retVal = false;

            if (elem == null || !elem.IsValidObject) return retVal;

            // The same GeefAssemblyCode call is made in ZetAssemblyCodeCommon, so the Uniformat
            // parameter and the NL/SfB parameter receive the same string.
            string nlsfb = AssemblyCodeMapping.GeefAssemblyCode(code, constructief, NlSfBPatroon);

            bool bool1 = false;

            var parameter = elem.BCBLookupParameter("NLRS_C_SfB tabel 1_code");
            if (!ParameterOk(parameter, nlsfb))
                parameter = elem.BCBLookupParameter("NLRS_C_code_SfB_tabel1");

            if (ParameterOk(parameter, nlsfb))
            {
                string oudeWaarde = parameter.AsString();
                if (string.IsNullOrEmpty(oudeWaarde) || !oudeWaarde.Equals(nlsfb))
                {
                    try
                    {
                        // A failed Set or a value that reads back differently leaves retVal false.
                        // A thrown exception is caught and also yields false.
                        parameter.Set(nlsfb);
                        bool1 = parameter.HasValue;
                        if (bool1)
                        {
                            string nieuweWaarde = parameter.AsString();
                            if (!string.IsNullOrEmpty(nieuweWaarde) && nieuweWaarde.Equals(nlsfb))
                                retVal = true;
                            else
                                retVal = false;
                        }
                    }
                    catch (Exception ex)
                    {
                        string msg = ex.Message;
                        retVal = false;
                    }
                }
            }
            return retVal;
        }

        private static bool ZetAssemblyCodeCommon(Element elem, string code, bool constructief = false, string NlSfBPatroon = "00.10")
        {
            // Writes the mapped code to the built-in Uniformat parameter and to the NL/SfB
            // parameter. The return value reflects only the Uniformat write. It is true when the
            // value was changed and reads back equal, and false when it was already equal, the
            // parameter was unusable, or Set threw.
            bool retVal = false;

            if (elem == null || !elem.IsValidObject) return retVal;

            bool working = false;
            string ac = AssemblyCodeMapping.GeefAssemblyCode(code, constructief, NlSfBPatroon);

            var parameter = elem.get_Parameter(BuiltInParameter.UNIFORMAT_CODE);
            if (ParameterOk(parameter, ac))
            {
                // The NL/SfB write runs as soon as the Uniformat parameter is usable, so it
                // happens even when the Uniformat value is already current. working records
                // whether it succeeded; if it did not but the Uniformat write did, it is tried
                // once more below.
                working = ZetNLSfBCodeCommon(elem, code, constructief, NlSfBPatroon);
                string oudeWaarde = parameter.AsString();
                if (string.IsNullOrEmpty(oudeWaarde) || !oudeWaarde.Equals(ac))
                {
                    try
                    {
                        parameter.Set(ac);
                        if (parameter.HasValue)
                        {
                            string nieuweWaarde = parameter.AsString();
                            if (!string.IsNullOrEmpty(nieuweWaarde) && nieuweWaarde.Equals(ac))
                                retVal = true;
                        }
                    }
                    catch (Exception ex)
                    {
                        string msg = ex.Message;
                        retVal = false;
                    }
                }
            }

            // het standaard assemblycode-mechanisme heeft een mapping ingemaakt
            // tbv #33 betreft het de NL/SfB code. Deze is verplaatst naar het MMO bestand
            if (retVal && !working)
                ZetNLSfBCodeCommon(elem, code, constructief, NlSfBPatroon);

            return retVal;
        }
        #endregion

        /// <summary>
        /// Returns Set's result when ParameterOk allows the write, otherwise false. Because a
        /// single space passes the check, callers substitute " " when they need to write a blank
        /// value.
        /// </summary>
        private static bool SetParameter(Parameter parm, string value)
        {
            bool retVal = false;
            if (ParameterOk(parm, value))
                retVal = parm.Set(value);
            return retVal;
        }

        /// <summary>
        /// Usable means the parameter is present and writable and the value is non-empty.
        /// Whitespace-only values count as non-empty.
        /// </summary>
        private static bool ParameterOk(Parameter parm, string value)
        {
            return parm != null && !string.IsNullOrEmpty(value) && !parm.IsReadOnly;
        }
        #endregion

        #region Hulpmethodes
        // #117893
        private static void OpslaanZoekGeschiedenisInElementen(Document RevitDocument, DhBerichtPlaatsingNaarRevit RevitBericht, List<ElementId> Ids,
            string CadCode = "", IDictionary<int, string> Wuids = null, string Wuid = "", string ZoekGeschiedenis = "")
        {
            // Stores the search history, WUID, cadcode and per-object WUIDs on the elements in Ids
            // through DhIdData.StoreDataInStorage, inside this method's own transaction. If the
            // transaction does not start, nothing is stored.
            DBBTransaction.Create(RevitDocument, "BCB: Gegevens opslaan");
            bool isStarted = DBBTransaction.Start("");
            if (!isStarted)
                return;

            string stringZoekGeschiedenis = ZoekGeschiedenis;
            string stringWuid = Wuid;
            // With a message present, its search history and WUID replace the ZoekGeschiedenis and
            // Wuid arguments. The history is stored as the Base64 text of its raw bytes. The
            // message is cast to DhBerichtPlaatsingNaarApplicatie, so it must be of that type or a
            // derived one, or the cast throws InvalidCastException.
            if (RevitBericht != null)
            {
                // #124 zet zoekgeschiedenis op het onderdeel
                stringZoekGeschiedenis = Convert.ToBase64String(MaakStringVanDhBytes(((DhBerichtPlaatsingNaarApplicatie)RevitBericht).GeefZoekgeschiedenisAlsByteArray()));
                stringWuid = ((DhBerichtPlaatsingNaarApplicatie)RevitBericht).WUIDAlsString;
            }

            // tbv issue 117893
            // kozijnen in Revit kunnen Wuids bevatten per object vanuit CAD
            // die resliberdata moeten naar het kozijn in Revit worden geschreven
            DhIdData.StoreDataInStorage(RevitDocument, Ids, stringZoekGeschiedenis, stringWuid, CadCode, Wuids);

            RevitDocument.Regenerate();
            
            // Commits only while DBBTransaction still reports a started transaction, so that an
            // already closed transaction is not committed again.
            if(isStarted && DBBTransaction.HasStarted())
                DBBTransaction.Commit();
        }

        /// <summary>
        /// Copies the DhByteArray into a plain byte array, index by index, so that
        /// Convert.ToBase64String can encode it. An empty input gives an empty array, which encodes
        /// to an empty string.
        /// </summary>
        private static byte[] MaakStringVanDhBytes(DhByteArray ZoekGeschiedenisBytes)
        {
            int count =ZoekGeschiedenisBytes.Count;
            byte[] zgBytes = new byte[count];
            for (int i = 0; i < count; i++)
            {
                zgBytes[i] = ZoekGeschiedenisBytes[i];
            }
            return zgBytes;
        }
        #endregion

        private static void ZetProjectBrowserAan()
        {
            // The Revit main window is brought to the foreground first because SendKeys types into
            // whichever window is active. SendWait then blocks until Ctrl+F8 has been processed.
            IntPtr RevitWindow = WindowEnumerator.LookupRevitHandle();
            WindowEnumerator.SetForegroundWindow(RevitWindow);

            System.Windows.Forms.SendKeys.SendWait("^{F8}");
        }

        #region ZetVisibilityViaKeyPress
        // een eenvoudige wijze om visibility te zetten
        // minteken zet de optie uit. {ENTER} zet naar ok in het dialoogvenster
        public static void ZetVisibilityViaKeyPress(bool IsShownInCoarse, bool IsShownInMedium, bool IsShownInFine)
        {
            // The Revit window must be active before any key is sent, or the keystrokes land in
            // another window.
            IntPtr RevitWindow = WindowEnumerator.LookupRevitHandle();
            WindowEnumerator.SetForegroundWindow(RevitWindow);

            // Shift+F10 and then V come before the field keys. The three fields are then visited
            // in the order Fine, Medium, Coarse, which is the reverse of the parameter order. A
            // minus key is sent only for each level that must be hidden.
            System.Windows.Forms.SendKeys.SendWait("+{F10}");

            System.Windows.Forms.SendKeys.SendWait("V");

            if (!IsShownInFine)
                System.Windows.Forms.SendKeys.SendWait("{SUBTRACT}");

            // Each TAB moves one field forward. For example, (coarse true, medium false, fine
            // true) sends +{F10}, V, {TAB}, {SUBTRACT}, {TAB}, {ENTER}.
            System.Windows.Forms.SendKeys.SendWait("{TAB}");
            if (!IsShownInMedium)
                System.Windows.Forms.SendKeys.SendWait("{SUBTRACT}");

            System.Windows.Forms.SendKeys.SendWait("{TAB}");
            if (!IsShownInCoarse)
                System.Windows.Forms.SendKeys.SendWait("{SUBTRACT}");

            System.Windows.Forms.SendKeys.SendWait("{ENTER}");   //The {ENTER} equals the "enter" selection key.

        }
        #endregion

        #region CadCode
        /// <summary>
        /// Scans the container's sections (Snedes) in order, and each section's elements in order.
        /// It returns the Code of the first DhGeModelPlaatsing that has a non-empty code. It
        /// returns an empty string when the content, its container or any such placement is
        /// missing.
        /// </summary>
        public string CadCode(DhGeInhoud Inhoud)
        {
            string CadCode = string.Empty;
            if (Inhoud == null)
                return CadCode;

            DhGeGeometrie Geometrie = Inhoud.Container;
            if (Geometrie == null)
                return CadCode;

            foreach (DhGe2DModel snede2 in Geometrie.Snedes)
            {
                foreach (DhGeElement element in snede2)
                {
                    DhGeModelPlaatsing plaatsingsElement = element as DhGeModelPlaatsing;
                    if (plaatsingsElement != null && !string.IsNullOrEmpty(plaatsingsElement.Code))
                        return plaatsingsElement.Code;
                }
            }

            return CadCode;
        }

        // tbv kozijnmodules
        // #115081 - panelen cadcode >02. 37.
        // #115433 gewijzigd naar >*
        public static bool IsBcbKozijnModuleKozijn(string cadCoder)
        {
            // niet resp. leeg en korter dan 3 posities
            if (string.IsNullOrEmpty(cadCoder) || cadCoder.Count() < 3)
                return false;

                // A code counts as a module code when it has at least three characters and starts
                // with ">". ">02.37" is true, ">1" is false because it is too short, and "02.37"
                // is false.
                if (string.Compare(cadCoder.Substring(0, 1), ">") == 0 )
                    return true;
                return false;
        }

        #endregion

        #region HaalFamilyUitProjectOpBasisVanWUID

        /// <summary>
        /// Searches the project's family definitions for one whose stored WUID equals gezochteWuid,
        /// or, with MetCatalog, whose stored cadcode equals its own name. It then checks the
        /// placement action encoded in that family's name. Families without a stored WUID are
        /// skipped entirely, including for the cadcode fallback. Returns null when nothing matches.
        /// </summary>
        public static Family HaalFamilyUitProjectOpBasisVanWUID(Document doc, string gezochteWuid, DhBerichtPlaatsingNaarRevit.eRevitPlaatsingsActie plaatsingsactie,
            string cadCode = null, DhBerichtPlaatsingNaarRevit revBericht = null, bool MetCatalog = false)
        {
            // Haal relevante groep op en daarvan weer de wuids
            List<Family> familieLijst = FamilyBeheer.FamilyDocBeheer.BepaalFamilieDefinitieLijst(doc);
            if (familieLijst == null)
                return null;

            Family retVal = null;

            foreach (Family f in familieLijst)
            {
                // tbv #117893
                string onderdeel = string.Empty;
                string localWuid = string.Empty;
                string localCadCode = string.Empty;
                DhRevitDBBCommon.DhIdData.GeefStoredIdData(doc, f, out onderdeel, out localWuid, out localCadCode);

                if (string.IsNullOrEmpty(localWuid))
                    continue;

                // In het geval van cad objecten gaat het om een wuid, voor kozijnen gaat het om een cadcode
                if (localWuid == gezochteWuid || (MetCatalog && localCadCode == f.Name))
                {
                    // Cat_TU_2_6_0_VT_ONB_F_cs_6x8_1
                    string[] objecten = f.Name.Split('_');
                    // For the name shown above, Split gives 11 parts, and the second-to-last part
                    // "6x8" is longer than one character, so the third-to-last part "cs" is taken
                    // instead. That part is not "3", so no rotation is read. Unless "cs" is a
                    // member name of the action enum, neither parse below succeeds and the family
                    // is skipped.
                    string aantalInString = string.Empty;
                    string rotatie = string.Empty;
                    if (objecten.Length > 4)
                    {
                        aantalInString = objecten[objecten.Length - 2];

                        // A one-character second-to-last part is taken as the action. A longer one
                        // moves the choice to the third-to-last part, and when that is "3" the
                        // longer part is kept in rotatie as a section name. A name ending in
                        // "_3_Snede1_1" gives action "3" and rotatie "Snede1".
                        if (aantalInString.Length > 1)
                        {
                            aantalInString = objecten[objecten.Length - 3];
                            if (aantalInString == "3")
                            {
                                rotatie = objecten[objecten.Length - 2];
                                aantalInString = objecten[objecten.Length - 3];
                            }
                        }
                    }

                    if (!string.IsNullOrEmpty(aantalInString))
                    {
                        // Enum.TryParse accepts either a member name or a numeric string; any
                        // other text falls through to the number check below. The parsed
                        // action must equal the requested one.
                        if (Enum.TryParse(aantalInString, out DhBerichtPlaatsingNaarRevit.eRevitPlaatsingsActie gelezenActie) && gelezenActie == plaatsingsactie)
                        {
                            // For WandEnPaneelKozijnen the family only matches when rotatie equals
                            // the name of the message's section at ModelIndex. Otherwise the
                            // search goes on with the next family.
                            if (plaatsingsactie == DhBerichtPlaatsingNaarRevit.eRevitPlaatsingsActie.WandEnPaneelKozijnen)
                            {
                                if (revBericht != null && revBericht.ModelIndex >= 0)
                                {
                                    if (rotatie == revBericht.Inhoud.Container.Snedes[revBericht.ModelIndex].SnedeNaam)
                                        return f;
                                }
                                continue;
                            }
                            return f;
                        }
                        // When the enum parse fails or gives another action, a non-numeric part or
                        // a number from 0 to 6 skips the family. Any other integer, such as "7" or
                        // "-1", returns it.
                        int aantalHeuristieken = -1;
                        if (!Int32.TryParse(aantalInString, out aantalHeuristieken)
                            || (aantalHeuristieken >= 0 && aantalHeuristieken <= 6))
                            continue;
                        return f;
                    }
                    // Names with at most four parts, or with an empty chosen part, return the
                    // matched family without any action check.
                    return f;
                }
                else
                {
                    // When neither the WUID nor the catalog match holds, a module cadcode that
                    // equals the stored cadcode case-insensitively returns the family. It also
                    // sets Forceer on the message.
                    if (!string.IsNullOrEmpty(cadCode) && !string.IsNullOrEmpty(localCadCode) && IsBcbKozijnModuleKozijn(cadCode))
                    {
                        if (string.Compare(cadCode, localCadCode, true) == 0)
                        {
                            if (revBericht != null)
                                revBericht.Forceer = true;

                            return f;
                        }
                    }
                }
            }

            return retVal;
        }

        public static Element HaalFamilyUitProjectOpBasisVanWUID(Document doc, string gezochteWuid, string famNaam, string typeNaam,
            ref IDictionary<int, string> Wuids, string cadCode = null, DhBerichtPlaatsingNaarRevit revBericht = null, bool MetCatalog = false)
        {
            // For a module cadcode, returns the first project family whose stored cadcode equals
            // it case-insensitively, and sets Forceer on the message. Otherwise it asks
            // DhRvFamData.GeefWuidVanFamily for the WUID of the named family type. It returns the
            // element filled in there when that WUID equals gezochteWuid.
            string localWuid = string.Empty;
            Family f = null;
            Element element = null;

            // tbv #89357 foutieve plaatsing, vereenvoudiging ervan
            // tbv #92953 categorie in gyvel aangebracht.
            string localCadCode = string.Empty;
            if (!string.IsNullOrEmpty(cadCode) && IsBcbKozijnModuleKozijn(cadCode))
            {
                if (IsBcbKozijnModuleKozijn(cadCode))
                {
                    // tbv #117893
                    string onderdeel = string.Empty;
                    string wuid = string.Empty;
                    // The stored data of each project family is read and its cadcode compared.
                    foreach (Family kandidaat in FamilyBeheer.FamilyDocBeheer.BepaalFamilieDefinitieLijst(doc) ?? new List<Family>())
                    {
                        DhRevitDBBCommon.DhIdData.GeefStoredIdData(doc, kandidaat, out onderdeel, out wuid, out localCadCode);
                        if (string.Compare(cadCode, localCadCode, true) == 0)
                        {
                            if (revBericht != null)
                                revBericht.Forceer = true;
                            return kandidaat;
                        }
                    }
                }
            }
            else 
            {
                if (MetCatalog)
                {
                    // tbv #117893 familienaaam
                    string onderdeel = string.Empty;
                    string cadcode = string.Empty;
                    DhRevitDBBCommon.DhIdData.GeefStoredIdData(doc, f, out onderdeel, out localWuid, out cadcode);

                    // f.Name is de categorienaam {categorie}_{familienaam} - zonder formatieversie
                    if (cadcode == famNaam)
                    {
                        return f;
                    }

                    return f;
                }
                else
                    localWuid = DhRevitDBBCommon.Family.DhRvFamData.GeefWuidVanFamily(doc, famNaam, typeNaam, ref element, ref Wuids);
                // GeefWuidVanFamily fills element and Wuids by ref, so Wuids comes back updated to
                // the caller even when the WUID does not match.
                if (localWuid == gezochteWuid)
                {
                    return element;
                }
            }

            // Reaching this point means no match was found on either path, and null is returned.
            return f;
        }

        #endregion
    }
}
