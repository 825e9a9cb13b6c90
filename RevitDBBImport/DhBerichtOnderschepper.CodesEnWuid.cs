/*
 * Writes type parameters, assembly codes and stored identification data onto Revit elements placed
 * from incoming messages, and finds earlier placed families and wall, floor or roof types again by
 * the WUID stored with them. The OpslaanTypeParameters overloads open a DBBTransaction and fill
 * the comments, manufacturer, model and keynote from the message. They then call ZetAssemblyCode,
 * which tries each family symbol before the element itself and, through ZetAssemblyCodeCommon,
 * also writes the NL-SfB table code. Lookup methods read each candidate's stored keynote, WUID and
 * CAD code through DhIdData.GeefStoredIdData and compare them with the searched values. The form
 * also sends keystrokes to the Revit window and holds the request flags and sender of the message
 * being handled.
 */
namespace RevitDBBImport
{
    using System;
    using System.IO;
    using System.Linq;
    using System.Text;
    using System.Windows.Forms;
    using System.Collections.Generic;

    using Autodesk.Revit.DB;
    using Autodesk.Revit.DB.Architecture;
    using Autodesk.Revit.DB.Electrical;
    using Autodesk.Revit.DB.Structure;
    
    using LorsaLin;
    using DhBasis.CAD;
    using DhBasis.Grafisch;
    using DhBasis.Icoa;

    using DhGeometrie;
    using DhGeometrie.Vlak;
    using DhGeometrie.Lijn;
    using DhGeometrie.Vlak.Bewerkingen;
    using DhGeometrie2 = DhGeometrie;

    using RevitDBBImport.utils;
    using AlroVik;

    using ImportDhRevit;
    using DhBerichtenService;
    using DhBerichtenService.Utils;

    using DBBCommon;

    using DhRevitDBBCommon;
    using DhRevitDBBCommon.DataImport;
    using DhRevitDBBCommon.GeometryAPI;

    using DhRevitAlgemeen;
    
    using ZenneZo;
    using DhRevitCommonUI;

    using FamilyBeheer;
    using DhRevitDBBCommon.Family;
    using Applicatie;

    public partial class DhBerichtOnderschepper : Form
    {
        /// <summary>
        /// Each overload writes its parameters inside its own transaction, created and committed
        /// here. The roof and filled-region overloads still run the parameter writes for a null
        /// message, with no keynote, while the other overloads skip the parameter writes when the
        /// message is null and still set the assembly code.
        /// </summary>
        public static void OpslaanTypeParameters(Document RevitDocument, DhBerichtPlaatsingNaarRevit RevitBericht, RoofType rt, string NlSfb)
        {
            // DBBTransaction holds the transaction as shared state: Create must come before Start,
            // and every parameter write below needs it open until the Commit at the end, since
            // Revit only allows document changes inside a transaction.
            DBBTransaction.Create(RevitDocument, "BCB: Zet parameters");
            DBBTransaction.Start();

            string t;
            string Merk;

            {
                Parameter p = rt.get_Parameter(BuiltInParameter.ALL_MODEL_TYPE_COMMENTS);
                // The type comments receive the system model string built from the message;
                // SetParameter skips the write when that string is null or empty, or when the
                // parameter is missing or read-only.
                t = converteer.GeefRevitSysteemModelStr(RevitBericht);
                SetParameter(p, t);
            }

            {
                Parameter p = rt.get_Parameter(BuiltInParameter.ALL_MODEL_MANUFACTURER);
                // Merk falls back to an empty string for a null message, so the model text below
                // starts from an empty base instead of reading a property of null.
                Merk = RevitBericht != null ? RevitBericht.Merk : "";
                SetManufacturerParameter(p, RevitBericht, Merk);
            }

            {
                Parameter p = rt.get_Parameter(BuiltInParameter.ALL_MODEL_MODEL);
                if (null != p && !p.IsReadOnly)
                {
                    string Baseline = Merk;
                    const string AbstractNaam = "Abstract";

                    // The first occurrence of "Abstract" is found without regard to case, and its
                    // exact spelling is cut out with Substring; Replace is case-sensitive, so it
                    // then removes every occurrence with that same spelling. Example: "Abstract X"
                    // becomes "X" after the Trim.
                    int posAbstract = Baseline.IndexOf(AbstractNaam, StringComparison.OrdinalIgnoreCase);
                    if (posAbstract >= 0)
                    {
                        Baseline = Baseline.Replace(Baseline.Substring(posAbstract, AbstractNaam.Length), "").Trim();
                    }

                    // The separator " - " is added only when the brand is not empty: brand "X" and
                    // t "W1" give "X - W1", while an empty brand gives just "W1". p.Set is called
                    // directly here, so unlike the SetParameter calls an empty t is still written.
                    string ts = Baseline + (string.IsNullOrEmpty(Baseline) ? "" : " - ") + t;
                    p.Set(ts);
                }
            }

            {
                Parameter p = rt.get_Parameter(BuiltInParameter.KEYNOTE_PARAM);
                // A null message gives no keynote, as Merk above allows a null message.
                string value = RevitBericht != null ? RevitBericht.KeyNote : "";
                SetParameter(p, value);
            }

            // The assembly code is written even for a null message, using the default template
            // "00.10" and the non-structural mapping.
            ZetAssemblyCode(RevitDocument, rt, NlSfb);

            // Commit closes the transaction opened at the start; an exception in any step above
            // leaves it uncommitted.
            DBBTransaction.Commit();
        }

        /// <summary>
        /// Floor types get the same parameter writes as roofs, but only for a non-null message, and
        /// both assembly code calls below map the code as structural.
        /// </summary>
        public static void OpslaanTypeParameters(Document RevitDocument, DhBerichtPlaatsingNaarRevit RevitBericht, FloorType ft, string NlSfb)
        {
            DBBTransaction.Create(RevitDocument, "BCB: Zet parameters");
            DBBTransaction.Start();

            if (RevitBericht != null)
            {
                string t;
                string Merk;

                {
                    Parameter p = ft.get_Parameter(BuiltInParameter.ALL_MODEL_TYPE_COMMENTS);
                    t = converteer.GeefRevitSysteemModelStr(RevitBericht);
                    SetParameter(p, t);
                }

                {
                    Parameter p = ft.get_Parameter(BuiltInParameter.ALL_MODEL_MANUFACTURER);
                    Merk = RevitBericht != null ? RevitBericht.Merk : "";
                    SetManufacturerParameter(p, RevitBericht, Merk);
                }

                {
                    Parameter p = ft.get_Parameter(BuiltInParameter.ALL_MODEL_MODEL);
                    if (null != p && !p.IsReadOnly)
                    {
                        string Baseline = Merk;
                        const string AbstractNaam = "Abstract";

                        int posAbstract = Baseline.IndexOf(AbstractNaam, StringComparison.OrdinalIgnoreCase);
                        if (posAbstract >= 0)
                        {
                            Baseline = Baseline.Replace(Baseline.Substring(posAbstract, AbstractNaam.Length), "").Trim();
                        }
     
                        string ts = Baseline + (string.IsNullOrEmpty(Baseline) ? "" : " - ") + t;
                        p.Set(ts);
                    }
                }

                {
                    Parameter p = ft.get_Parameter(BuiltInParameter.KEYNOTE_PARAM);
                    // Within this block the message is non-null, so KeyNote is read directly;
                    // SetParameter still skips a null or empty keynote.
                    string value = RevitBericht.KeyNote;
                    SetParameter(p, value);
                }


            }
            // An NL-SfB code starting with "28" selects the template "28.20" instead of the
            // default "00.10". Example: "28.1" uses "28.20", while "21.3" or a null code uses
            // "00.10".
            if (!string.IsNullOrEmpty(NlSfb) && NlSfb.StartsWith("28"))
            {
                ZetAssemblyCode(RevitDocument, ft, NlSfb, true, "28.20");
            }
            else
            {
                ZetAssemblyCode(RevitDocument, ft, NlSfb, true);
            }

            DBBTransaction.Commit();
        }

        /// <summary>
        /// Ceiling types follow the floor pattern for the parameter writes but use the default,
        /// non-structural assembly code mapping with template "00.10".
        /// </summary>
        public static void OpslaanTypeParameters(Document RevitDocument, DhBerichtPlaatsingNaarRevit RevitBericht, CeilingType ct, string NlSfb)
        {
            DBBTransaction.Create(RevitDocument, "BCB: Zet parameters");
            DBBTransaction.Start();

            if (RevitBericht != null)
            {
                string t;
                string Merk;

                {
                    Parameter p = ct.get_Parameter(BuiltInParameter.ALL_MODEL_TYPE_COMMENTS);
                    t = converteer.GeefRevitSysteemModelStr(RevitBericht);
                    SetParameter(p, t);
                }

                {
                    Parameter p = ct.get_Parameter(BuiltInParameter.ALL_MODEL_MANUFACTURER);
                    Merk = RevitBericht != null ? RevitBericht.Merk : "";
                    SetManufacturerParameter(p, RevitBericht, Merk);
                }

                {
                    Parameter p = ct.get_Parameter(BuiltInParameter.ALL_MODEL_MODEL);
                    if (null != p && !p.IsReadOnly)
                    {
                        string Baseline = Merk;
                        const string AbstractNaam = "Abstract";

                        int posAbstract = Baseline.IndexOf(AbstractNaam, StringComparison.OrdinalIgnoreCase);
                        if (posAbstract >= 0)
                        {
                            Baseline = Baseline.Replace(Baseline.Substring(posAbstract, AbstractNaam.Length), "").Trim();
                        }

                        string ts = Baseline + (string.IsNullOrEmpty(Baseline) ? "" : " - ") + t;
                        p.Set(ts);
                    }
                }

                {
                    Parameter p = ct.get_Parameter(BuiltInParameter.KEYNOTE_PARAM);
                    string value = RevitBericht.KeyNote;
                    SetParameter(p, value);
                }
            }

            ZetAssemblyCode(RevitDocument, ct, NlSfb);

            DBBTransaction.Commit();
        }

        /// <summary>
        /// General overload for any other element type; it runs the same steps as the ceiling
        /// overload.
        /// </summary>
        public static void OpslaanTypeParameters(Document RevitDocument, DhBerichtPlaatsingNaarRevit RevitBericht, ElementType et, string NlSfb)
        {
            DBBTransaction.Create(RevitDocument, "BCB: Zet parameters");
            DBBTransaction.Start();

            if (RevitBericht != null)
            {
                string t;
                string Merk;

                {
                    Parameter p = et.get_Parameter(BuiltInParameter.ALL_MODEL_TYPE_COMMENTS);
                    t = converteer.GeefRevitSysteemModelStr(RevitBericht);
                    SetParameter(p, t);
                }

                {
                    Parameter p = et.get_Parameter(BuiltInParameter.ALL_MODEL_MANUFACTURER);
                    Merk = RevitBericht != null ? RevitBericht.Merk : "";
                    SetManufacturerParameter(p, RevitBericht, Merk);
                }

                {
                    Parameter p = et.get_Parameter(BuiltInParameter.ALL_MODEL_MODEL);
                    if (null != p && !p.IsReadOnly)
                    {
                        string Baseline = Merk;
                        const string AbstractNaam = "Abstract";

                        int posAbstract = Baseline.IndexOf(AbstractNaam, StringComparison.OrdinalIgnoreCase);
                        if (posAbstract >= 0)
                        {
                            Baseline = Baseline.Replace(Baseline.Substring(posAbstract, AbstractNaam.Length), "").Trim();
                        }

                        string ts = Baseline + (string.IsNullOrEmpty(Baseline) ? "" : " - ") + t;
                        p.Set(ts);
                    }
                }

                {
                    Parameter p = et.get_Parameter(BuiltInParameter.KEYNOTE_PARAM);
                    string value = RevitBericht.KeyNote;
                    SetParameter(p, value);
                }
            }

            ZetAssemblyCode(RevitDocument, et, NlSfb);

            DBBTransaction.Commit();
        }

        public static void OpslaanTypeParameters(Document RevitDocument, DhBerichtPlaatsingNaarRevit RevitBericht, FilledRegionType frt, string NlSfb)
        {
            DBBTransaction.Create(RevitDocument, "BCB: Zet parameters");
            DBBTransaction.Start();

            string t;
            string Merk;

            {
                // converteer.GeefRevitSysteemModelStr receives the message here even when it is
                // null, so how it handles null decides both the comment and the model text.
                Parameter p = frt.get_Parameter(BuiltInParameter.ALL_MODEL_TYPE_COMMENTS);
                t = converteer.GeefRevitSysteemModelStr(RevitBericht);
                SetParameter(p, t);
            }

            {
                Parameter p = frt.get_Parameter(BuiltInParameter.ALL_MODEL_MANUFACTURER);
                Merk = RevitBericht != null ? RevitBericht.Merk : "";
                SetManufacturerParameter(p, RevitBericht, Merk);
            }

            {
                Parameter p = frt.get_Parameter(BuiltInParameter.ALL_MODEL_MODEL);
                if (null != p && !p.IsReadOnly)
                {
                    string Baseline = Merk;
                    const string AbstractNaam = "Abstract";

                    int posAbstract = Baseline.IndexOf(AbstractNaam, StringComparison.OrdinalIgnoreCase);
                    if (posAbstract >= 0)
                    {
                        Baseline = Baseline.Replace(Baseline.Substring(posAbstract, AbstractNaam.Length), "").Trim();
                    }
                    // The same brand, separator and system string rule as in the roof overload
                    // applies here.
                    string ts = Baseline + (string.IsNullOrEmpty(Baseline) ? "" : " - ") + t;

                    p.Set(ts);
                }
            }

            {
                Parameter p = frt.get_Parameter(BuiltInParameter.KEYNOTE_PARAM);
                string value = RevitBericht != null ? RevitBericht.KeyNote : "";
                SetParameter(p, value);
            }

            ZetAssemblyCode(RevitDocument, frt, NlSfb);

            DBBTransaction.Commit();
        }

        /// <summary>
        /// Returns true when at least one assembly code write succeeded. For a Family, the code is
        /// written on each of its FamilySymbols; only when none of those succeeded, or the element
        /// is not a Family, is the element itself tried. Exceptions while walking the symbols are
        /// swallowed and lead to that element fallback.
        /// </summary>
        public static bool ZetAssemblyCode(Document RevitDocument, Element elem, string code, bool constructief = false, string NlSfBSjabloon = "00.10")
        {
            bool retVal = false;
            if (elem is Family f)
            {
                if (RevitDocument != null && RevitDocument.IsValidObject)
                {
                    try
                    {
                        ISet<ElementId> elemIds = f.GetFamilySymbolIds();
                        if (elemIds != null)
                        {
                            foreach (var elemId in elemIds)
                            {
                                Element symbol = RevitDocument.GetElement(elemId);
                                FamilySymbol fsymbol = null;
                                if (symbol != null)
                                {
                                    fsymbol = symbol as FamilySymbol;
                                }

                                if (fsymbol != null)
                                {
                                    // One success is enough for a true result, but the loop still
                                    // writes every remaining symbol.
                                    if (ZetAssemblyCodeCommon(symbol, code, constructief, NlSfBSjabloon))
                                    {
                                        retVal = true;
                                    }
                                }
                            }
                        }
                    }
                    catch (Exception)
                    {
                    }
                }
            }

            // Also reached for a Family whose symbols already carried the code, because an
            // unchanged code counts as no success in ZetAssemblyCodeCommon.
            if (!retVal)
            {
                retVal = ZetAssemblyCodeCommon(elem, code, constructief, NlSfBSjabloon);
            }
            return retVal;
        }

        /// <summary>
        /// Writes the mapped code into a shared NL-SfB parameter that is looked up by one of two
        /// names. Returns true only when the value was changed and reads back equal; a value that
        /// is already equal returns false without a write.
        /// </summary>
        private static bool ZetNLSfBCodeCommon(Element elem, string code, bool constructief = false, string NlSfBPatroon = "00.10")
        {
            bool retVal = false;
            if (elem == null || !elem.IsValidObject)
            {
                return retVal;
            }

            // The same mapping as in ZetAssemblyCodeCommon is applied, so both parameters receive
            // identical text for the same inputs.
            string CodeNLSfB = AlroVik.AssemblyCodeMapping.GeefAssemblyCode(code, constructief, NlSfBPatroon);

            Parameter p;
            // The second name is tried when the first lookup gives no writable parameter or the
            // mapped code is empty; in the empty case the second check also fails and nothing is
            // written.
            p = Utils.BCBLookupParameter(elem, "NLRS_C_SfB tabel 1_code");
            if (!ParameterOk(p, CodeNLSfB))
            {
                p = Utils.BCBLookupParameter(elem, "NLRS_C_code_SfB_tabel1");
            }
            if (ParameterOk(p, CodeNLSfB))
            {
                string wasAssemblyCode = p.AsString();
                if (string.IsNullOrEmpty(wasAssemblyCode) || !wasAssemblyCode.Equals(CodeNLSfB))
                {
                    {
                        try
                        {
                            // The write counts only when the stored string reads back exactly
                            // equal to the mapped code; any exception from Set counts as failure
                            // instead of escaping.
                            p.Set(CodeNLSfB);
                            if (p.HasValue)
                            {
                                string sIsAssemblyCode = p.AsString();
                                if (!string.IsNullOrEmpty(sIsAssemblyCode))
                                {
                                    if (sIsAssemblyCode.Equals(CodeNLSfB))
                                    {
                                        retVal = true;
                                    }
                                }
                            }
                        }
                        catch (Exception)
                        {
                            retVal = false;
                        }
                    }
                }
            }

            return retVal;
        }

        /// <summary>
        /// Sets the built-in assembly code (UNIFORMAT_CODE) to the mapped code and returns true
        /// only when it changed and reads back equal. The NL-SfB write is attempted first whenever
        /// the assembly parameter is writable, and once more afterwards if the assembly write
        /// succeeded while that first NL-SfB attempt did not.
        /// </summary>
        private static bool ZetAssemblyCodeCommon(Element elem, string code, bool constructief = false, string NlSfBPatroon = "00.10")
        {
            bool retVal = false;
            if (elem == null || !elem.IsValidObject)
            {
                return retVal;
            }
            bool bIsNLSfBCodeSet = false;
            // AssemblyCodeMapping.GeefAssemblyCode turns the raw code, the structural flag and the
            // template into the value that is stored.
            string CodeBepaling = AlroVik.AssemblyCodeMapping.GeefAssemblyCode(code, constructief, NlSfBPatroon);

            Parameter p = elem.get_Parameter(BuiltInParameter.UNIFORMAT_CODE);
            // When the element has no writable assembly parameter or the mapped code is empty,
            // neither parameter is touched and false is returned.
            if (ParameterOk(p, CodeBepaling))
            {
                bIsNLSfBCodeSet = ZetNLSfBCodeCommon(elem, code, constructief, NlSfBPatroon);

                string wasAssemblyCode = p.AsString();
                // An unchanged code skips the write and leaves retVal false, so an element that
                // already carries the code makes ZetAssemblyCode move on to its fallback.
                if (string.IsNullOrEmpty(wasAssemblyCode) || !wasAssemblyCode.Equals(CodeBepaling))
                {
                    {
                        try
                        {
                            p.Set(CodeBepaling);
                            if (p.HasValue)
                            {
                                string sIsAssemblyCode = p.AsString();
                                if (!string.IsNullOrEmpty(sIsAssemblyCode))
                                {
                                    if (sIsAssemblyCode.Equals(CodeBepaling))
                                    {
                                        retVal = true;
                                    }
                                }
                            }
                        }
                        catch (Exception)
                        {
                            retVal = false;
                        }
                    }
                }
            }

            // The retry result is ignored; the return value reflects only the assembly code write.
            if (retVal && !bIsNLSfBCodeSet)
            {
                ZetNLSfBCodeCommon(elem, code, constructief, NlSfBPatroon);
            }

            return retVal;
        }

        /// <summary>
        /// Returns the result of Parameter.Set, or false when ParameterOk rejects the parameter or
        /// the value.
        /// </summary>
        private static bool SetParameter(Parameter parm, string value)
        {
            bool retVal = false;
            if (ParameterOk(parm, value))
            {
                retVal = parm.Set(value);
            }
            return retVal;
        }

        /// <summary>
        /// A parameter counts as writable only if it exists and is not read-only, and the value is
        /// non-empty; callers using this check never write an empty string.
        /// </summary>
        private static bool ParameterOk(Parameter parm, string value)
        {
            return null != parm && !string.IsNullOrEmpty(value) && !parm.IsReadOnly;
        }

        /// <summary>
        /// Stores search history, WUID, CAD code and a WUID map on the given element ids in its own
        /// transaction. A message, when present, overrides the passed ZoekGeschiedenis and Wuid:
        /// its search history bytes are Base64-encoded and its WUID string is used. If the
        /// transaction cannot start, nothing is stored.
        /// </summary>
        private static void OpslaanZoekGeschiedenisInElementen(Document RevitDocument, DhBerichtPlaatsingNaarRevit RevitBericht, List<ElementId> Ids, string CadCode = "", IDictionary<int, string> Wuids = null,
                                                               string Wuid = "", string ZoekGeschiedenis = "")
        {
            string zgs = ZoekGeschiedenis;
            string wuid = Wuid;

            DBBTransaction.Create(RevitDocument, "BCB: Gegevens opslaan");
            bool bTransactionStarted = DBBTransaction.Start();
            if (!bTransactionStarted)
            {
                return;
            }

            if (RevitBericht != null)
            {
                zgs = System.Convert.ToBase64String(MaakStringVanDhBytes(RevitBericht.GeefZoekgeschiedenisAlsByteArray()));
                wuid = RevitBericht.WUIDAlsString;
            }
   
            DhIdData.StoreDataInStorage(RevitDocument, Ids, zgs, wuid, CadCode, Wuids);

            RevitDocument.Regenerate();

            // Commit runs only when this call started the transaction and it is still open.
            if (bTransactionStarted && DBBTransaction.HasStarted())
            {
                DBBTransaction.Commit();
            }
        }

        /// <summary>
        /// Copies the DhByteArray item by item into a plain byte array of the same length, the form
        /// Convert.ToBase64String needs; an empty input gives an empty array.
        /// </summary>
        private static byte[] MaakStringVanDhBytes(DhByteArray ZoekGeschiedenisBytes)
        {
            int n = ZoekGeschiedenisBytes.Count;
            byte[] bytes = new byte[n];

            for (int i = 0; i < n; i++)
            {
                bytes[i] = ZoekGeschiedenisBytes[i];
            }

            return bytes;
        }

        /// <summary>
        /// Brings the Revit main window to the foreground and sends Ctrl+F8 to it; SendWait blocks
        /// until the keystroke has been processed, and the key goes to whichever window has focus
        /// at that moment.
        /// </summary>
        private static void ZetProjectBrowserAan()
        {
            WindowEnumerator.SetForegroundWindow(WindowEnumerator.LookupRevitHandle());
            System.Windows.Forms.SendKeys.SendWait("^{F8}");
        }

        /// <summary>
        /// Sends Shift+F10 and V, then moves with Tab through three fields in the order fine,
        /// medium, coarse, pressing the minus key on each level that must be hidden, and confirms
        /// with Enter. Example: only coarse hidden gives V, Tab, Tab, minus, Enter. The result
        /// depends on which Revit window has focus and on what these keys open there.
        /// </summary>
        public static void ZetVisibilityViaKeyPress(bool IsShownInCoarse, bool IsShownInMedium, bool IsShownInFine)
        {
            WindowEnumerator.SetForegroundWindow(WindowEnumerator.LookupRevitHandle());
            System.Windows.Forms.SendKeys.SendWait("+{F10}");
            System.Windows.Forms.SendKeys.SendWait("V");
            if (!IsShownInFine)
            {
                System.Windows.Forms.SendKeys.SendWait("{SUBTRACT}");
            }
            System.Windows.Forms.SendKeys.SendWait("{TAB}");
            if (!IsShownInMedium)
            {
                System.Windows.Forms.SendKeys.SendWait("{SUBTRACT}");
            }
            System.Windows.Forms.SendKeys.SendWait("{TAB}");
            if (!IsShownInCoarse)
            {
                System.Windows.Forms.SendKeys.SendWait("{SUBTRACT}");
            }
            System.Windows.Forms.SendKeys.SendWait("{ENTER}");
       }

        public ePostAdres Afzender { get; set; }

        /// <summary>
        /// Write-only; the message is kept in pBericht for use elsewhere in the class.
        /// </summary>
        public DhBericht Bericht
        {
            set { pBericht = value; }
        }

        /// <summary>
        /// The BCB and SOLRADEX flags exclude each other: setting one to true clears the other. Setting
        /// one to false leaves the other as it was.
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

        /// <summary>
        /// Returns the Code of the first DhGeModelPlaatsing with a non-empty code, walking the
        /// sections (Snedes) in order and the elements within each; returns an empty string when
        /// the content or its container is null or no placement carries a code.
        /// </summary>
        public string CadCode(DhGeInhoud Inhoud)
        {
            string retVal = string.Empty;
            if (Inhoud == null)
            {
                return retVal;
            }
            DhGeGeometrie g	= Inhoud.Container;
			if( g != null)
			{
				foreach(DhGe2DModel M in g.Snedes)
				{
					foreach(DhGeElement geometrischElement in M)
					{
						DhGeModelPlaatsing deModelPlaatsing = geometrischElement as DhGeModelPlaatsing;

						if(deModelPlaatsing != null && !string.IsNullOrEmpty(deModelPlaatsing.Code))
                        {
                            return deModelPlaatsing.Code;
                        }
                    }
                }
            }

            return retVal;
        }

        /// <summary>
        /// A code counts as a BcbKozijnModule code when it has at least three characters and starts
        /// with "&gt;". Example: "&gt;AB" gives true, while "&gt;A" and "AB&gt;" give false.
        /// </summary>
        public static bool IsBcbKozijnModuleKozijn(string cadCoder)
        {
            if (string.IsNullOrEmpty(cadCoder))
            {
                return false;
            }
            if (cadCoder.Count() < 3)
            {
                return false;
            }

            if (string.Compare(cadCoder.Substring(0, 1), ">") == 0)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Walks the project families and takes the first whose stored WUID is non-empty and either
        /// equals the searched WUID or, with MetCatalog set, whose stored CAD code equals the
        /// family name. Such a match is then filtered by a placement action read from the
        /// underscore-separated family name. A family that fails the WUID test can still match on
        /// CAD code when the searched code is a BcbKozijnModule code; that match sets Forceer on
        /// the message.
        /// </summary>
        public static Family HaalFamilyUitProjectOpBasisVanWUID(Document doc, string gezochteWuid, DhBerichtPlaatsingNaarRevit.eRevitPlaatsingsActie plaatsingsactie, string cadCode = null, DhBerichtPlaatsingNaarRevit revBericht = null, bool MetCatalog = false)
        {
            List<Family> lijst = FamilyDocBeheer.BepaalFamilieDefinitieLijst(doc);
            if (lijst == null)
            {
                return null;
            }

            Family retValue = null;
            foreach (Family fam in lijst)
            {
                string sKeynote = string.Empty;
                string sWuid    = string.Empty;
                string sCadCode = string.Empty;

                // Families without a stored WUID are skipped entirely, including the CAD code test
                // further down.
                DhIdData.GeefStoredIdData(doc, fam as Element, ref sKeynote, ref sWuid, ref sCadCode);

                if (!string.IsNullOrEmpty(sWuid))
                {
                    if (sWuid == gezochteWuid || (MetCatalog && sCadCode == fam.Name))
                    {
                        string [] parts = fam.Name.Split('_');

                        string sVarNaam = string.Empty;
                        string sRegulierePlaatsingsStraalStr = string.Empty;

                        // Names with more than four underscore parts carry the action in the
                        // second-to-last part; when that part is longer than one character the
                        // third-to-last part is used, and a third-to-last part of "3" also takes
                        // the second-to-last part as the section name. Example: "A_B_C_3_S1_X"
                        // gives sVarNaam "3" and section "S1".
                        if (parts.Length > 4)
                        {
                            sVarNaam = parts[parts.Length - 2];
                            if (sVarNaam.Length > 1)
                            {
                                sVarNaam = parts[parts.Length - 3];
                                if (sVarNaam == "3")
                                {
                                    sRegulierePlaatsingsStraalStr = parts[parts.Length - 2];
                                    sVarNaam = parts[parts.Length - 3];
                                }
                            }
                        }

                        if (!string.IsNullOrEmpty(sVarNaam))
                        {
                            // sVarNaam is read as an eRevitPlaatsingsActie name or number; any
                            // other text falls through to the number check below.
                            if (System.Enum.TryParse(sVarNaam, out DhBerichtPlaatsingNaarRevit.eRevitPlaatsingsActie gelezenActie) && gelezenActie == plaatsingsactie)
                            {
                                // For PlaatsingBcbRM the section part of the name must also equal
                                // the section name of the message's model at ModelIndex; otherwise
                                // the search continues with the next family.
                                if (plaatsingsactie == DhBerichtPlaatsingNaarRevit.eRevitPlaatsingsActie.PlaatsingBcbRM)
                                {
                                    if (revBericht != null && revBericht.ModelIndex >= 0 && (sRegulierePlaatsingsStraalStr == revBericht.Inhoud.Container.Snedes[revBericht.ModelIndex].SnedeNaam))
                                    {
                                        return fam;
                                    }
                                    else
                                    {
                                        continue;
                                    }
                                }
                                else
                                {
                                    return fam;
                                }
                            }
                            {
                                // When the action check does not return, a numeric part outside 0
                                // to 6 accepts the family, while non-numeric text or a number from
                                // 0 to 6 skips it. Example: "3" with a different requested action
                                // skips the family, while "12" returns it.
                                int iSnedeNummer = -1;
                                if (!int.TryParse(sVarNaam, out iSnedeNummer) || (iSnedeNummer >= 0 && iSnedeNummer <= 6))
                                {
                                    continue;
                                }
                                return fam;
                            }
                        }
                        // Names with four or fewer parts, or whose chosen part is empty, are
                        // accepted on the WUID or catalogue match alone.
                        return fam;
                    }

                    // Only reached when the WUID test failed; the two CAD codes are compared
                    // without regard to case.
                    if (!string.IsNullOrEmpty(cadCode) && !string.IsNullOrEmpty(sCadCode) && IsBcbKozijnModuleKozijn(cadCode))
                    {
                        if (0 == string.Compare(cadCode, sCadCode, true))
                        {
                            if (revBericht != null)
                            {
                                revBericht.Forceer = true;
                            }

                            return fam;
                        }
                    }
                }
            }

            return retValue;
        }

        /// <summary>
        /// For a BcbKozijnModule CAD code, returns the first project family whose stored CAD code
        /// equals it without regard to case, and sets Forceer on the message. Otherwise, without
        /// MetCatalog, it asks DhRvFamData for the WUID of the named family and type, and returns
        /// the element found there when that WUID equals the searched one; Wuids is passed on by
        /// reference to that call.
        /// </summary>
        public static Element HaalFamilyUitProjectOpBasisVanWUID(Document doc, string gezochteWuid, string famNaam, string typeNaam, ref IDictionary<int, string> Wuids,
                                                                string cadCode = null, DhBerichtPlaatsingNaarRevit revBericht = null, bool MetCatalog = false)
        {
            Family fam = null;
            Element gevondenElement = null;

            string storedWuid = string.Empty;
            if (!string.IsNullOrEmpty(cadCode) && IsBcbKozijnModuleKozijn(cadCode))
            {
                if (IsBcbKozijnModuleKozijn(cadCode))
                {
                    string sKeynote = string.Empty;
                    string sCadCode = string.Empty;

                    // The stored data of each project family is read and its CAD code compared.
                    foreach (Family kandidaat in FamilyDocBeheer.BepaalFamilieDefinitieLijst(doc) ?? new List<Family>())
                    {
                        sCadCode = string.Empty;
                        // storedWuid and sKeynote are overwritten for each candidate; only the CAD
                        // code decides the match, while sCadCode is reset first so a value from
                        // the previous family cannot carry over.
                        DhIdData.GeefStoredIdData(doc, kandidaat as Element, ref sKeynote, ref storedWuid, ref sCadCode);
                        if (!string.IsNullOrEmpty(sCadCode) && 0 == string.Compare(cadCode, sCadCode, true))
                        {
                            if (revBericht != null)
                            {
                                revBericht.Forceer = true;
                            }
                            fam = kandidaat;
                            return fam;
                        }
                    }
                }
            }
            else
            {
                if (MetCatalog)
                {
                    string sKeynote = string.Empty;
                    string sCadCode = string.Empty;
                    // geen info aanwezig
                    DhIdData.GeefStoredIdData(doc, fam as Element, ref sKeynote, ref storedWuid, ref sCadCode);

                    if (sCadCode == famNaam)
                    {
                        return fam;
                    }
                }
                else
                {
                    storedWuid = DhRvFamData.GeefWuidVanFamily(doc, famNaam, typeNaam, ref gevondenElement, ref Wuids);
                    if (storedWuid == gezochteWuid)
                    {
                        return gevondenElement;
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Tries wall types, then roof types, then floor types, and returns the name of the first
        /// type whose stored WUID matches; returns an empty string when none match.
        /// </summary>
        public static string HaalWallFLoorOfRoofTypeUitProjectOpBasisVanWUID(Document RevitDocument, string WUIDAlsString)
        {
            string retVal = string.Empty;

            WallType wt = HaalWallTypeUitProjectOpBasisVanWUID(RevitDocument, WUIDAlsString);
            if (wt != null)
            {
                retVal = wt.Name;
            }
            else
            {
                RoofType rt = HaalRoofTypeUitProjectOpBasisVanWUID(RevitDocument, WUIDAlsString);
                if (rt != null)
                {
                    retVal = rt.Name;
                }
                else
                {
                    FloorType ft = HaalFloorTypeUitProjectOpBasisVanWUID(RevitDocument, WUIDAlsString);
                    if (ft != null)
                    {
                        retVal = ft.Name;
                    }
                }
            }

            return retVal;
        }

        /// <summary>
        /// Linear search over all wall types, comparing each stored WUID with the searched one; an
        /// empty stored WUID never matches, so an empty search string returns null.
        /// </summary>
        public static WallType HaalWallTypeUitProjectOpBasisVanWUID(Document doc, string gezochteWuid)
        {
            List<Element> lijst = null;
            RevitVersieOndersteuning.getWallTypes(doc, out lijst);

            foreach (WallType wt in lijst)
            {
                string sName = wt.Name;

                string sKeyNote = String.Empty;
                string sGevondenWuid = String.Empty;

                DhIdData.GeefStoredIdData(doc, wt as Element, ref sKeyNote, ref sGevondenWuid);
                if (!string.IsNullOrEmpty(sGevondenWuid) && sGevondenWuid == gezochteWuid)
                {
                    return wt;
                }
            }

            return null;
        }

        /// <summary>
        /// Same search as for wall types, over the floor types collected by
        /// RevitVersieOndersteuning.getFloorTypes.
        /// </summary>
        public static FloorType HaalFloorTypeUitProjectOpBasisVanWUID(Document doc, string gezochteWuid)
        {
            List<Element> lijst = null;
            RevitVersieOndersteuning.getFloorTypes(doc, ref lijst);

            foreach (FloorType ft in lijst)
            {
                string sName = ft.Name;

                string sKeyNote = String.Empty;
                string sGevondenWuid = String.Empty;

                DhIdData.GeefStoredIdData(doc, ft as Element, ref sKeyNote, ref sGevondenWuid);
                if (!string.IsNullOrEmpty(sGevondenWuid) && sGevondenWuid == gezochteWuid)
                {
                    return ft;
                }
            }

            return null;
        }
        
        /// <summary>
        /// Same search as for wall types, over the roof types collected by
        /// RevitVersieOndersteuning.getRoofTypes.
        /// </summary>
        public static RoofType HaalRoofTypeUitProjectOpBasisVanWUID(Document doc, string gezochteWuid)
        {
            List<Element> lijst = null;
            RevitVersieOndersteuning.getRoofTypes(doc, ref lijst);

            foreach (RoofType rt in lijst)
            {
                string sName = rt.Name;

                string sKeyNote = String.Empty;
                string sGevondenWuid = String.Empty;

                DhIdData.GeefStoredIdData(doc, rt as Element, ref sKeyNote, ref sGevondenWuid);
                if (!string.IsNullOrEmpty(sGevondenWuid) && sGevondenWuid == gezochteWuid)
                {
                    return rt;
                }
            }

            return null;
        }

        /// <summary>
        /// Serialises the stored WUID and the name of every family with a non-empty WUID as
        /// length-prefixed UTF-8 records: one length byte and the WUID bytes, then one length byte
        /// and the name bytes. Example: WUID "ab" and name "Fam" give 2, 'a', 'b', 3, 'F', 'a',
        /// 'm'. Returns null when no family list is available and an empty array when no family has
        /// a WUID.
        /// </summary>
        public static DhByteArray VerzamelAlleWUIDGegevensUitFamilies(Document doc)
        {
            DhByteArray result = new DhByteArray();

            List<Family> fameliesLijst = FamilyDocBeheer.BepaalFamilieDefinitieLijst(doc);
            if (fameliesLijst == null)
            {
                return null;
            }

            UTF8Encoding encoder = new UTF8Encoding();

            foreach (Family fam in fameliesLijst)
            {
                string sKeynote = string.Empty;
                string sWuid = string.Empty;
                string sCadCode = string.Empty;

                DhIdData.GeefStoredIdData(doc, fam as Element, ref sKeynote, ref sWuid, ref sCadCode);
                if (!string.IsNullOrEmpty(sWuid))
                {
                    var bytes1 = encoder.GetBytes(sWuid);
                    // The prefix counts UTF-8 bytes, not characters, so a WUID holding one
                    // two-byte character gets a prefix one higher than its character count.
                    byte count1 = (byte)bytes1.Count();
                    int ilen1 = sWuid.Count();

                    result.Add(count1);
                    result.AddRange(bytes1);

                    var bytes2 = encoder.GetBytes(fam.Name);

                    result.Add((byte)bytes2.Count());
                    result.AddRange(bytes2);
                }
            }

            return result;
        }

        public bool IsHeadlessVerzoek { get => mIsHeadlessVerzoek; set => mIsHeadlessVerzoek = value; }

        /// <summary>
        /// Read-only view of m_IsGeforceerdeNaam, which is set elsewhere in the class.
        /// </summary>
        public string FamilyNaamMetOverride { get => m_IsGeforceerdeNaam; }
    }
}
