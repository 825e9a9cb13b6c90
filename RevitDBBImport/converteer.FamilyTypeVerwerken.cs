/*
 * Sets catalogue identifiers and imported parameter values on Revit elements and family documents
 * during a conversion. VerwerkWUIDInUrlVanElementen reads each active-view element's WUID through
 * GeefWuid and writes the target WUID to the type that lacks it, with one transaction per write.
 * FamilyTypeNaamVerwerken runs one transaction on a family document, uses GetElementsInFamily and
 * VerwerkFamilyElementTypeParameter for nested-family references, and consumes entries from
 * class-level collections such as MaakTypeParameter and RevitFamilyParameterVerwijzingen. The
 * other members pick a family type name, decide whether a sweep system family is requested and
 * look it up, derive door hand names and push dimension values onto a symbol, sharing fields such
 * as stat, familytypebestaat and m_ProjectProfileId.
 */
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using DhDocument;
using TorleVel;
using ZenneZo;
using ZenneZo.UI;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Linq;
using DhUtils = DhRevitDBBCommon.Family.DhRvFamData;

namespace RevitDBBImport
{
    public partial class converteer
    {

        #region privates

        /// <summary>
        /// Writes the given WUID into the URL parameter of the types behind the active view's
        /// elements and returns whether the last write succeeded. Each element name is visited
        /// once, tracked through clproef. Elements whose GeefWuid already equals the target are
        /// only recorded. Otherwise a system family type found by the element's name is preferred,
        /// and failing that the instance's FamilySymbol is used. Each write opens and closes the
        /// shared transaction on its own.
        /// </summary>
        private Boolean VerwerkWUIDInUrlVanElementen(Document doc, String WUIDAlsString)
        {
            // res only changes after a started write, so an empty view, or a view whose elements
            // all carry the WUID already, returns false.
            Boolean res = false;
            if (String.IsNullOrEmpty(WUIDAlsString))
                return res;
            if (null == doc || !doc.IsValidObject)
                return res;
            // Only the active view's elements are considered, so the outcome depends on which view
            // is open when this runs.
            ElementId viewid = doc.ActiveView.Id;
            List<String> clproef = new List<String>();
            // Element types are excluded here; type-level targets are reached through each
            // instance in the steps below.
            FilteredElementCollector alleenDezeView = new FilteredElementCollector(doc, viewid).WhereElementIsNotElementType();
            if (null != alleenDezeView && alleenDezeView.IsValidObject && alleenDezeView.Count() > 0)
            {
                // One Transaction object is reused for every write. Each write starts it just
                // before ZetWUIDUrlinParameter and commits or rolls it back right after, so no
                // change stays open between elements.
                using (Transaction tr = new Transaction(doc))
                {
                    FailureHandlingOptions failOpt = tr.GetFailureHandlingOptions();
                    Boolean eersteKeer = true;
                    foreach (Element elem in alleenDezeView)
                    {
                        String n = elem.Name;
                        // clproef holds element names, not ids, so elements that share a name get
                        // only one write. Elements with an empty name are skipped entirely.
                        if (!String.IsNullOrEmpty(n) && !clproef.Contains(n))
                        {
                            // GeefWuid resolves walls, floors, roofs and family instances to their
                            // type or beam-system host before reading, so this compares type-level
                            // values.
                            String wuidElem = GeefWuid(elem);
                            if (!String.IsNullOrEmpty(wuidElem) && wuidElem == WUIDAlsString)
                            {
                                // element heeft de beoogde wuid al
                                if (!clproef.Contains(n))
                                    clproef.Add(n);
                            }
                            else
                            {
                                // The name lookup comes first: when the element's name matches a
                                // system family type, that type is the write target, even for a
                                // family instance.
                                Element systemFamily = DhUtils.GeefSystemFamilyType(doc, n);
                                FamilyInstance fi = elem as FamilyInstance;
                                ElementType et = elem as ElementType;
                                // A family instance is redirected to its FamilySymbol, so the URL
                                // goes onto the type shared by all its instances.
                                if (null != fi && null == et)
                                    et = fi.Symbol;
                                if (null != systemFamily)
                                {
                                    // een system family
                                    String wuidNaarUrlParameter = WUIDAlsString;
                                    // The preprocessor is attached to failOpt before each start;
                                    // failOpt was read once from the transaction above.
                                    failOpt.SetFailuresPreprocessor(new FailurePreproccessor());
                                    stat = tr.Start("BCB: Zet URL parameter");
                                    Boolean gelukt = false;
                                    // WUID_UrlGezet is cleared before each write attempt.
                                    WUID_UrlGezet = false;
                                    gelukt = ZetWUIDUrlinParameter(wuidNaarUrlParameter, systemFamily);
                                    // Commit or rollback happens only when Start actually opened
                                    // the transaction; if it did not, res keeps its previous
                                    // value.
                                    if (tr.HasStarted())
                                    {
                                        if (gelukt)
                                            tr.Commit();
                                        else
                                            tr.RollBack();
                                        res = gelukt;
                                        clproef.Add(n);
                                    }
                                    // eersteKeer is not changed in this method, so any failed
                                    // write ends the whole pass with false and later elements are
                                    // not visited.
                                    if (eersteKeer && !res)
                                        return res;
                                }
                                else
                                {
                                    // Elements that are neither a system family by name nor a
                                    // family instance get no write, but their name is still
                                    // recorded below.
                                    if (fi != null || et != null)
                                    {
                                        String wuidNaarUrlParameter = WUIDAlsString;
                                        failOpt.SetFailuresPreprocessor(new FailurePreproccessor());
                                        stat = tr.Start("BCB: Zet URL parameter");
                                        WUID_UrlGezet = false;
                                        Boolean gelukt = ZetWUIDUrlinParameter(wuidNaarUrlParameter, et);
                                        if (tr.HasStarted())
                                        {
                                            if (gelukt)
                                                tr.Commit();
                                            else
                                                tr.RollBack();
                                            res = gelukt;
                                            clproef.Add(n);
                                        }
                                        if (eersteKeer && !res)
                                            return res;
                                    }
                                }
                                // The name is recorded whatever the outcome, so a failed or
                                // skipped name is not retried for later elements carrying it.
                                // Repeated entries in clproef do no harm because only Contains is
                                // used on it.
                                clproef.Add(n);
                            }
                        }
                    }
                }
            }

            return res;
        }

        /// <summary>
        /// Returns an element's WUID, or an empty string when none is found. Walls, floors and
        /// roofs are first replaced by their type. A family instance is replaced by its beam-system
        /// host when it has one, otherwise by its symbol. The value comes from the "BCB WUID"
        /// parameter, then from the "BCB Wuid" spelling, and last from the built-in model URL with
        /// the catalogue prefix removed.
        /// </summary>
        public String GeefWuid(Element elem)
        {
            String sRes = String.Empty;
            if (elem is Wall)
                elem = (elem as Wall).WallType;
            else if (elem is Floor)
                elem = (elem as Floor).FloorType;
            else if (elem is RoofBase)
                elem = (elem as RoofBase).RoofType;

            if (elem is WallType)
                elem = elem as WallType;
            else if (elem is FloorType)
                elem = elem as FloorType;
            else if (elem is FamilyInstance)
            {
                // sRes is still empty at this point, so every instance not hosted by a BeamSystem
                // is switched to its FamilySymbol.
                FamilyInstance fi = elem as FamilyInstance;
                if (fi.Host is BeamSystem)
                    elem = fi.Host;
                else if (String.IsNullOrEmpty(sRes))
                    elem = fi.Symbol;
            }
            if (String.IsNullOrEmpty(sRes) && String.IsNullOrEmpty(sRes))
            {
                // The two spellings are tried in turn, and the first one found is used even if its
                // value is empty; in that case the URL fallback below still applies.
                Parameter pWuid = Utils.BCBLookupParameter(elem, "BCB WUID");
                if (null == pWuid)
                    pWuid = Utils.BCBLookupParameter(elem, "BCB Wuid");
                if (null != pWuid)
                    sRes = pWuid.AsString();
                // The URL fallback runs when no WUID parameter exists or its value is empty. The
                // assignment inside the condition reuses pWuid for the built-in parameter.
                if (((null == pWuid) || String.IsNullOrEmpty(sRes)) && null != (pWuid = elem.get_Parameter(BuiltInParameter.ALL_MODEL_URL)))
                {
                    String sMark = pWuid.AsString();
                    // Only a URL starting with the catalogue prefix counts: the prefix followed by
                    // "A12" yields "A12", while any other URL leaves the result empty.
                    if (!String.IsNullOrEmpty(sMark) && sMark.StartsWith("https://catalogus.example?WUID="))
                    {
                        sRes = sMark.Remove(0, "https://catalogus.example?WUID=".Length);
                    }
                }
            }
            return sRes;
        }

        /// <summary>
        /// Sets the ElementId-type family parameter fp to a nested family given by name. The value
        /// object passed to ImportNaarDh.ZetParameterWaarde carries NestedFamilyName as Waarde,
        /// with WaardeType "ElementId". Returns true only when that call reports success; an
        /// exception is caught and yields false. Callers run this inside their open transaction on
        /// FamilyDocument, and FamilyTypeNaamVerwerken passes the full reference text, including
        /// anything after a colon.
        /// </summary>
        private Boolean VerwerkFamilyElementTypeParameter(Document FamilyDocument, String NestedFamilyName, String name, FamilyManager famMgr, FamilyParameter fp)
        {
            Boolean res = false;

            if (null == FamilyDocument || !FamilyDocument.IsValidObject)
                return res;

            String beschrijving = String.Empty;

            AlroVik.EigenschapDh cpDh = new AlroVik.EigenschapDh(name,
                beschrijving,
                NestedFamilyName,
                "", // eenheid
                false, // is formule
                AlroVik.ParameterSoort.Tekst,
                true, // read only
                "", // welke eenheid
                false); // aangepast door gebruiker?
            if (cpDh != null)
            {
                // The constructor marks the property read-only; that flag and the formula flag are
                // switched off here before the value is written.
                cpDh.ReadOnly = false;
                cpDh.IsFormula = false;
                cpDh.Waarde = NestedFamilyName;
                cpDh.WaardeType = "ElementId";
                try
                {
                    if (AlroVik.ImportNaarDh.ZetParameterWaarde(null, FamilyDocument, famMgr, fp, cpDh))
                    {
                        res = true;
                    }
                }
                catch (Exception exc)
                {
                    // The message is read and then discarded, so a throwing setter simply gives
                    // false.
                    String v = exc.Message;
                }
            }
            return res;
        }

        /// <summary>
        /// Maps the name of each Family element in the document to its id; callers use it to check
        /// that a referenced nested family is loaded. Unnamed families are skipped. Dictionary.Add
        /// throws on a repeated name. In FamilyTypeNaamVerwerken that exception reaches the outer
        /// catch, and the transaction there is disposed without commit, which rolls it back.
        /// </summary>
        private Dictionary<String, ElementId> GetElementsInFamily(Document FamilyDocument)
        {
            Dictionary<String, ElementId> res = new Dictionary<string, ElementId>();

            ElementClassFilter fFam = new ElementClassFilter(typeof(Family));
            FilteredElementCollector col = new FilteredElementCollector(FamilyDocument);
            col.WherePasses(fFam);

            foreach (Element el in col)
            {
                if (!String.IsNullOrEmpty(el.Name))
                    res.Add(el.Name, el.Id);
            }

            return res;
        }

        /// <summary>
        /// Says whether instance parameters may be turned into type parameters.
        /// m_ToestemmingInstantieNaarTypeParameter caches the answer: below zero means not yet
        /// read, 0 forbids and 1 allows. The first read looks for the "Revit_TypeParameter"
        /// property in BCBEigenschappen and stores its logical value; when that property is absent,
        /// conversion is allowed. Later reads skip the lookup.
        /// </summary>
        public Boolean ToestemmingInstantieNaarTypeParameter
        {
            get
            {
                Boolean bReturnValue = true;
                if (m_ToestemmingInstantieNaarTypeParameter < 0)
                {
                    AlroVik.EigenschapDh cpVarToegestaan = BCBEigenschappen.Eigenschappen.Where<AlroVik.EigenschapDh>(cata => cata.Naam == "Revit_TypeParameter").FirstOrDefault();
                    if (null != cpVarToegestaan)
                    {
                        Boolean b = AlroVik.EigenschapDh.GeefLogischeWaarde(cpVarToegestaan.Waarde.ToString());
                        m_ToestemmingInstantieNaarTypeParameter = b ? 1 : 0;
                    }
                    else
                        m_ToestemmingInstantieNaarTypeParameter = 1;

                }
                // Only a cached 0 gives false.
                if (m_ToestemmingInstantieNaarTypeParameter == 0)
                    bReturnValue = false;

                return bReturnValue;
            }
        }

        /// <summary>
        /// Applies the imported type name and parameter data to an open family document inside one
        /// transaction. ZetFamilyType must return a non-empty name and TypeNaamUitOpbouw must be
        /// set. Only then does the method move parameters between instance and type, fill
        /// parameters from RevitFamilyParameterVerwijzingen, and finally handle the blokverband
        /// mapping from RevitFamilyTypeNameOpbouwEigenschappen. Handled entries are removed from
        /// these shared collections, so what remains afterwards could not be applied. Any exception
        /// is swallowed.
        /// </summary>
        private void FamilyTypeNaamVerwerken(Document FamilyDocument, Boolean TypeNaamUitOpbouw)
        {
            if (null == FamilyDocument || !FamilyDocument.IsValidObject)
                return;
            try
            {
                Dictionary<String, ElementId> elementsInFamily = null;
                using (Transaction tr = new Transaction(FamilyDocument))
                {
                    FailureHandlingOptions failOpt = tr.GetFailureHandlingOptions();
                    // The failure preprocessor is set on failOpt, which is passed to Commit at the
                    // end.
                    failOpt.SetFailuresPreprocessor(new FailurePreproccessor());
                    stat = tr.Start("BCB: Naam familytype zetten");
                    FamilyManager famMgr = FamilyDocument.FamilyManager;
                    // ZetFamilyType runs inside this transaction. An empty result skips all
                    // parameter work, and the transaction is committed with only what
                    // ZetFamilyType changed.
                    String FamilyTypeNaam = ZetFamilyType(FamilyDocument, TypeNaamUitOpbouw, "");
                    if (!String.IsNullOrEmpty(FamilyTypeNaam))
                    {
                        if (TypeNaamUitOpbouw)
                        {
                            Boolean gelukt;
                            // First pass: a family parameter whose name matches a type-name
                            // property by Naam or NaamEx, and which is an instance parameter, is
                            // turned into a type parameter, and that property is removed. Matches
                            // that are already type parameters keep their entry for the
                            // blokverband step below.
                            foreach (FamilyParameter fpPar in famMgr.Parameters)
                            {
                                if (null != fpPar)
                                {
                                    foreach (AlroVik.EigenschapDh cpDh in RevitFamilyTypeNameOpbouwEigenschappen)
                                    {
                                        if (cpDh.Naam == fpPar.Definition.Name || cpDh.NaamEx == fpPar.Definition.Name)
                                        {
                                            if (fpPar.IsInstance)
                                            {
                                                Utils.InstanceToTypeParamMetControle(ToestemmingInstantieNaarTypeParameter, fpPar, famMgr, cpDh.Naam);
                                                // The entry is removed from the list being
                                                // enumerated, so the break right after is needed;
                                                // continuing that foreach would throw
                                                // InvalidOperationException.
                                                RevitFamilyTypeNameOpbouwEigenschappen.Remove(cpDh);
                                                break;
                                            }
                                        }
                                    }
                                }
                                // Stops walking parameters once every type-name property has been
                                // used.
                                if (RevitFamilyTypeNameOpbouwEigenschappen.Count == 0)
                                    break;
                            }
                            // Second pass: each named instance parameter is converted to a type
                            // parameter, skipping formula-driven ones. This pass only runs when
                            // conversion is permitted.
                            if (ToestemmingInstantieNaarTypeParameter && MaakTypeParameter.Count > 0)
                            {
                                foreach (FamilyParameter fp in famMgr.Parameters)
                                {
                                    if (null != fp)
                                    {
                                        foreach (string s in MaakTypeParameter)
                                        {
                                            if (s == fp.Definition.Name && !fp.IsDeterminedByFormula && fp.IsInstance)
                                            {
                                                Utils.InstanceToTypeParamMetControle(ToestemmingInstantieNaarTypeParameter, fp, famMgr, s);
                                                // As above, removing s from MaakTypeParameter while
                                                // enumerating it works only because of the break
                                                // that follows.
                                                if ((MaakTypeParameter.Count > 0) && MaakTypeParameter.Contains(s))
                                                    MaakTypeParameter.Remove(s);
                                                break;
                                            }
                                        }
                                    }
                                    if (MaakTypeParameter.Count == 0)
                                        break;
                                }
                            }
                            // Third pass: listed type parameters are turned into instance
                            // parameters. It is gated by the same permission flag as the
                            // instance-to-type direction.
                            if (ToestemmingInstantieNaarTypeParameter && MaakInstanceParameter.Count > 0)
                            {
                                foreach (FamilyParameter fp in famMgr.Parameters)
                                {
                                    if (null != fp)
                                    {
                                        foreach (string s in MaakInstanceParameter)
                                        {
                                            if (s == fp.Definition.Name && !fp.IsDeterminedByFormula && !fp.IsInstance)
                                            {
                                                Utils.TypeToInstanceParam(famMgr, s);
                                                if ((MaakInstanceParameter.Count > 0) && MaakInstanceParameter.Contains(s))
                                                    MaakInstanceParameter.Remove(s);
                                                break;
                                            }
                                        }
                                    }
                                    if (MaakInstanceParameter.Count == 0)
                                        break;
                                }
                            }
                            // Both request lists are emptied whether or not a parameter with each
                            // name was found, so unmatched names do not carry over to a later
                            // call.
                            MaakTypeParameter.Clear();
                            MaakInstanceParameter.Clear();
                            gelukt = false;
                            // Fourth pass: each parameter named as a key in
                            // RevitFamilyParameterVerwijzingen gets the referenced value.
                            // ElementId parameters take a nested family by name. Other parameters
                            // take a yes/no, numeric, property or formula value, depending on how
                            // GetParameterValue classifies the text. gelukt ends up holding the
                            // result of the last matched parameter, which decides whether the
                            // blokverband step runs.
                            if (RevitFamilyParameterVerwijzingen.Count > 0)
                            {
                                foreach (FamilyParameter fp in famMgr.Parameters)
                                {
                                    if (null != fp)
                                    {
                                        String fpName = fp.Definition.Name;
                                        AlroVik.EigenschapDh cpOut;
                                        if (RevitFamilyParameterVerwijzingen.TryGetValue(fpName, out cpOut))
                                        {
                                            gelukt = false;
                                            String waardeVoorParidee = cpOut.Waarde.ToString();
                                            if (fp.StorageType == StorageType.ElementId)
                                            {
                                                // The family list is built lazily, at most once per
                                                // call, and is shared with the blokverband step.
                                                if (null == elementsInFamily)
                                                    elementsInFamily = GetElementsInFamily(FamilyDocument);
                                                if (null != elementsInFamily && elementsInFamily.Count > 0)
                                                {
                                                    String elementInFamilyKey = waardeVoorParidee;
                                                    if (!String.IsNullOrEmpty(elementInFamilyKey))
                                                    {
                                                        // eerst juist maken.
                                                        String elementInFamilyKey2 = elementInFamilyKey;

                                                        // bij excel staat in eenvoudig detailitempart1, in kolom KozijnEnHWAfwater RS317Ver_50:RS_317_Vleugel_50
                                                        // eerste deel kunnen we hebben. Alles na de eerste : kunnen we wegwerken
                                                        if (elementInFamilyKey.Contains(":"))
                                                        {
                                                            Int32 iPos = elementInFamilyKey.IndexOf(":");
                                                            // The key is cut before the first colon and trimmed,
                                                            // so "Kozijn A : Type 1" is looked up as "Kozijn A".
                                                            // A value starting with a colon gives iPos 0 and is
                                                            // looked up unchanged.
                                                            if (iPos > 0)
                                                            {
                                                                elementInFamilyKey2 = elementInFamilyKey.Remove(iPos);
                                                                elementInFamilyKey2 = elementInFamilyKey2.Trim();
                                                            }
                                                        }

                                                        ElementId elementInFamilyWaarde;
                                                        // Only the part before the colon must match a loaded
                                                        // family, but the full original text is handed to
                                                        // VerwerkFamilyElementTypeParameter.
                                                        if (elementsInFamily.TryGetValue(elementInFamilyKey2, out elementInFamilyWaarde))
                                                        {
                                                            gelukt = VerwerkFamilyElementTypeParameter(FamilyDocument, elementInFamilyKey, fpName, famMgr, fp);
                                                        }
                                                    }
                                                }
                                            }
                                            else
                                            {
                                                // We hebben mogelijk een waarde uit een formule in de referentie mee gegeven
                                                // we kunnen deze van de waardeInvulling uit de excelsheet krijgen
                                                // het kan zijn dat de waardeInvulling uit de formule niet te verwerken is
                                                // daarna krijgen we de waarde uit de excelsheet
                                                EParameterValues pv = GetParameterValue(waardeVoorParidee, out object OutvarveldWaarde, out AlroVik.EigenschapDh inProjectExcelfield);
                                                // When GetParameterValue finds no matching project
                                                // field, the reference entry itself supplies the
                                                // unit and value type.
                                                if (null == inProjectExcelfield)
                                                    inProjectExcelfield = cpOut;
                                                // "mm" becomes the unit only when neither source is
                                                // available.
                                                String sEenh = String.Empty;
                                                String sWaardeType = String.Empty;
                                                if (null != inProjectExcelfield)
                                                {
                                                    sEenh = inProjectExcelfield.Eenheid;
                                                    sWaardeType = inProjectExcelfield.WaardeType;
                                                }
                                                else
                                                    sEenh = "mm";

                                                // A yes/no value is written through a new "Logisch"
                                                // property holding the raw text. pv alone is not
                                                // enough: WaardeIsLogisch must also accept the text,
                                                // otherwise the formula branch below handles it.
                                                if (pv == EParameterValues.EPLogisch && AlroVik.EigenschapDh.WaardeIsLogisch(waardeVoorParidee))
                                                {
                                                    inProjectExcelfield = new AlroVik.EigenschapDh(fpName, "Logisch",
                                                        waardeVoorParidee, "");
                                                    if (null != inProjectExcelfield)
                                                    {
                                                        inProjectExcelfield.ReadOnly = false;
                                                        inProjectExcelfield.IsFormula = false;
                                                        try
                                                        {
                                                            gelukt = AlroVik.ImportNaarDh.ZetParameterWaarde(null, FamilyDocument, famMgr, fp, inProjectExcelfield);
                                                        }
                                                        catch (Exception exc)
                                                        {
                                                            String v = exc.Message;
                                                        }
                                                    }
                                                }
                                                else if (pv == EParameterValues.EPNumeriek || pv == EParameterValues.EPInteger)
                                                {
                                                    // The parsed value's runtime type picks the kind. An
                                                    // Int32, or a field typed "Aantal", becomes a
                                                    // "Getal" with unit "st". A double becomes "Lengte"
                                                    // when the unit is mm and "Onbekend" otherwise.
                                                    // Anything else becomes a unitless "Getal". For
                                                    // example, 12 from an "Aantal" field is written as
                                                    // 12 st.
                                                    Type t = OutvarveldWaarde.GetType();
                                                    if (t.Equals(typeof(Int32)) || sWaardeType == "Aantal")
                                                    {
                                                        // number
                                                        sEenh = "st";
                                                        inProjectExcelfield = new AlroVik.EigenschapDh(fpName, "Getal",
                                                            OutvarveldWaarde, sEenh);
                                                    }
                                                    else if (t.Equals(typeof(double)))
                                                    {
                                                        if (sEenh.ToLower() == "mm")
                                                            inProjectExcelfield = new AlroVik.EigenschapDh(fpName, "Lengte", waardeVoorParidee,
                                                                sEenh);
                                                        else
                                                            inProjectExcelfield = new AlroVik.EigenschapDh(fpName, "Onbekend", waardeVoorParidee,
                                                                sEenh);
                                                    }
                                                    else
                                                    {
                                                        sEenh = string.Empty;
                                                        inProjectExcelfield = new AlroVik.EigenschapDh(fpName, "Getal",
                                                            OutvarveldWaarde, sEenh);
                                                    }
                                                    if (null != inProjectExcelfield)
                                                    {
                                                        inProjectExcelfield.ReadOnly = false;
                                                        inProjectExcelfield.IsFormula = false;
                                                        // Waarde is replaced by the parsed value, so the raw
                                                        // text given to the constructor in the double branch
                                                        // is not what gets written.
                                                        inProjectExcelfield.Waarde = OutvarveldWaarde;
                                                        try
                                                        {
                                                            if (AlroVik.ImportNaarDh.ZetParameterWaarde(null, FamilyDocument, famMgr, fp, inProjectExcelfield))
                                                            {
                                                                gelukt = true;
                                                            }
                                                        }
                                                        catch (Exception exc)
                                                        {
                                                            String v = exc.Message;
                                                        }
                                                    }
                                                }
                                                else // formule, or not possible
                                                {
                                                    // Reached for formulas and for values that could not
                                                    // be classified. A BCB property matched by
                                                    // ParameterNaam is tried first.
                                                    inProjectExcelfield = null;
                                                    if (pv == EParameterValues.EPBCBEigenschap)
                                                    {
                                                        inProjectExcelfield = BCBEigenschappen.Eigenschappen.Find(x => x.ParameterNaam == waardeVoorParidee);
                                                        if (inProjectExcelfield != null)
                                                        {
                                                            // waardeVoorParidee takes the property's value so
                                                            // that, if writing the property fails, the formula
                                                            // fallback below uses that value rather than the
                                                            // property name.
                                                            waardeVoorParidee = inProjectExcelfield.Waarde.ToString();
                                                            try
                                                            {
                                                                gelukt = AlroVik.ImportNaarDh.ZetParameterWaarde(null, FamilyDocument, famMgr, fp, inProjectExcelfield);
                                                            }
                                                            catch (Exception exc)
                                                            {
                                                                String v = exc.Message;
                                                            }
                                                        }
                                                    }
                                                    // Last resort: the text is written as a formula,
                                                    // carrying the parameter definition's own data type,
                                                    // and the same text is passed as both value
                                                    // arguments.
                                                    if (!gelukt)
                                                    {
                                                        inProjectExcelfield = new AlroVik.EigenschapDh(fpName, "Onbekend", waardeVoorParidee, "");
                                                        if (null != inProjectExcelfield)
                                                        {
                                                            inProjectExcelfield.ParameterTypeId = fp.Definition.GetDataType();
                                                            inProjectExcelfield.IsFormula = true;
                                                            try
                                                            {
                                                                gelukt = AlroVik.ImportNaarDh.ZetFormulaInParameter(famMgr, fp, inProjectExcelfield, LorsaLin.eItemWaardeType.DhOnbepaald, waardeVoorParidee, waardeVoorParidee);
                                                            }
                                                            catch (Exception exc)
                                                            {
                                                                String v = exc.Message;
                                                            }
                                                        }
                                                    }
                                                }
                                            }
                                            // On success, an instance parameter is moved to type
                                            // level (InstanceToTypeParamMetControle receives the
                                            // permission flag) and the entry is removed. Failed
                                            // entries stay in the dictionary.
                                            if (gelukt)
                                            {
                                                if (fp.IsInstance)
                                                    try
                                                    {
                                                        Utils.InstanceToTypeParamMetControle(ToestemmingInstantieNaarTypeParameter, fp, famMgr, fp.Definition.Name);
                                                    }
                                                    catch (Exception exc)
                                                    {
                                                        String v = exc.Message;
                                                    }

                                                // Removing from the dictionary here is fine, because
                                                // the loop walks famMgr.Parameters, a different
                                                // collection.
                                                RevitFamilyParameterVerwijzingen.Remove(fpName);
                                            }
                                        }
                                    }
                                    // Stops once every reference has been applied.
                                    if (RevitFamilyParameterVerwijzingen.Count == 0)
                                        break;
                                }
                            }
                            // Fallback step. It runs when the last reference attempt failed, or
                            // none was attempted, and type-name properties remain: the family
                            // parameter "blokverband" is filled from the property whose NaamEx is
                            // "uitvoering".
                            if (!gelukt && RevitFamilyTypeNameOpbouwEigenschappen.Count > 0)
                            {
                                // Maps a family parameter name to its spreadsheet property name;
                                // only one pair is listed.
                                Dictionary<String, String> dicParameterCvsEigenschap = new Dictionary<String, String> { { "blokverband", "uitvoering" } };
                                foreach (FamilyParameter fp in famMgr.Parameters)
                                {
                                    String naamInExcel = "";
                                    if ((null != fp) && dicParameterCvsEigenschap.TryGetValue(fp.Definition.Name, out naamInExcel))
                                    {
                                        foreach (AlroVik.EigenschapDh cpDh in RevitFamilyTypeNameOpbouwEigenschappen)
                                        {
                                            if (cpDh.NaamEx == naamInExcel)
                                            {
                                                String fpName = fp.Definition.Name;
                                                // For an ElementId parameter, the property value
                                                // must name a loaded family. That entry is neither
                                                // removed nor followed by a break, so later matching
                                                // entries are tried too.
                                                if (fp.StorageType == StorageType.ElementId)
                                                {
                                                    if (null == elementsInFamily)
                                                        elementsInFamily = GetElementsInFamily(FamilyDocument);
                                                    if (null != elementsInFamily && elementsInFamily.Count > 0)
                                                    {
                                                        String waardeVoorParidee = cpDh.Waarde.ToString();
                                                        ElementId elementInFamilyWaarde;
                                                        if (elementsInFamily.TryGetValue(waardeVoorParidee, out elementInFamilyWaarde))
                                                        {
                                                            if (VerwerkFamilyElementTypeParameter(FamilyDocument, waardeVoorParidee, fpName, famMgr, fp))
                                                            {
                                                                gelukt = true;
                                                            }
                                                        }
                                                    }
                                                }
                                                else
                                                {
                                                    // Otherwise a copy of the property is written under
                                                    // the parameter's name with a true/false value. The
                                                    // value is true when the property's RevitWaarde text
                                                    // equals the parameter name, so RevitWaarde
                                                    // "blokverband" gives true.
                                                    AlroVik.EigenschapDh cpDhWaarde = new AlroVik.EigenschapDh(cpDh);
                                                    cpDhWaarde.Waarde = cpDh.RevitWaarde.ToString() == fpName;
                                                    cpDhWaarde.Naam = fpName;
                                                    Boolean bHeeftGewerktAanExcell = false;

                                                    try
                                                    {
                                                        bHeeftGewerktAanExcell = AlroVik.ImportNaarDh.ZetParameterWaarde(null, FamilyDocument, famMgr, fp, cpDhWaarde);
                                                    }
                                                    catch (Exception exc)
                                                    {
                                                        String v = exc.Message;
                                                    }

                                                    // The single & evaluates both booleans; the
                                                    // instance-to-type conversion only follows a
                                                    // successful write.
                                                    if (fp.IsInstance & bHeeftGewerktAanExcell)
                                                    {
                                                        Utils.InstanceToTypeParamMetControle(ToestemmingInstantieNaarTypeParameter, fp, famMgr, fp.Definition.Name);
                                                    }
                                                    // The entry is removed even when the write failed.
                                                    // Removing it from the list being enumerated needs
                                                    // the break that follows.
                                                    RevitFamilyTypeNameOpbouwEigenschappen.Remove(cpDh);
                                                    break;
                                                }
                                            }
                                        }
                                    }
                                    if (RevitFamilyTypeNameOpbouwEigenschappen.Count == 0)
                                        break;
                                }
                            }
                        }
                    }

                    if (null != tr && tr.HasStarted())
                    {
                        // Committing with failOpt lets the preprocessor set above handle failures
                        // raised by all the writes of this call.
                        stat = tr.Commit(failOpt);
                    }

                }
            }
            catch (Exception exc)
            {
                // Any exception ends the method silently. Leaving the using block disposes the
                // transaction uncommitted, rolling back all changes of this call.
                String v = exc.Message;
            }
        }

        /// <summary>
        /// Chooses which family type name to use and fills typeNamen with the family document's
        /// non-blank type names. The wanted name is RevitFamilyTypeName, or FamilyTypeNaam when
        /// that is empty. An exact match wins; next comes the first name containing the wanted
        /// text, then the first type in the family. With no types, FamilyTypeNaam is returned. For
        /// types "K 900" and "K 1000", wanted "1000" gives "K 1000" and wanted "X" gives "K 900".
        /// </summary>
        private string BepaalFamilyType(Document doc, Document FamilyDocument, ref List<String> typeNamen)
        {
            String sRes = string.Empty;
            // typeNamen is always replaced by a new list, whatever the caller passed.
            typeNamen = new List<String>();
            try
            {
                foreach (FamilyType ft in FamilyDocument.FamilyManager.Types)
                {
                    if (!String.IsNullOrEmpty(ft.Name) && !String.IsNullOrWhiteSpace(ft.Name)) typeNamen.Add(ft.Name);
                }
            }
            catch (Exception exc)
            {
                // A failure while reading types is only traced. Names read before it stay in
                // typeNamen, and the selection below uses them.
                Trace.WriteLine(DateTime.Now.ToString("dd-MMM-yyyy HH:mm:ss") + " Converteer.OpenRevitFamilyOfRevitProject: " + exc.ToString());
            }
            Boolean gevonden = false;
            String tStade = RevitFamilyTypeName;
            if (String.IsNullOrEmpty(tStade))
                tStade = FamilyTypeNaam;
            if (null != typeNamen && typeNamen.Count > 0)
            {
                foreach (String n in typeNamen)
                {
                    if (n == tStade)
                    {
                        gevonden = true;
                        break;
                    }
                }
                if (!gevonden)
                {
                    foreach (String n in typeNamen)
                    {
                        // Containment is case-sensitive and tests whether the type name contains
                        // the wanted text. An empty wanted text is contained in every name, so the
                        // first type is chosen.
                        if (n.Contains(tStade))
                        {
                            tStade = n;
                            gevonden = true;
                            break;
                        }
                    }
                }
            }
            if (!gevonden)
            {
                if (typeNamen.Count >= 1)
                    tStade = typeNamen[0];
                else
                    tStade = FamilyTypeNaam;
            }
            sRes = tStade;
            return sRes;
        }

        /// <summary>
        /// True only when all four conditions hold: the line-placement type's numeric value exceeds
        /// 1, a Bericht exists, its placement action is not PlaatsableOpbouwen, and the BCB rfa
        /// from storage is not used. Each check runs only after the previous one passed, so Bericht
        /// is tested for null before its PlaatsingsActie is read.
        /// </summary>
        public bool SweepSystemFamilyMogelijk()
        {
            bool bRes = ((int)plaatsLijnVormigfamilytype > 1);
            if (bRes)
                bRes = null != Bericht;
            if (bRes)
                bRes = Bericht.PlaatsingsActie != DhBerichtenService.DhBerichtPlaatsingNaarRevit.eRevitPlaatsingsActie.PlaatsableOpbouwen;
            if (bRes)
                bRes = !GebruikBCBRfaUitStorage;
            return bRes;
        }

        /// <summary>
        /// Narrows SweepSystemFamilyMogelijk to the two conversion functions IsHekwerk and
        /// IsTussenschot.
        /// </summary>
        public bool SweepSystemFamilyGevraagd()
        {
            bool bRes = SweepSystemFamilyMogelijk();
            if (bRes)
                bRes = (ConversieFunctie == DhRevitDBBCommon.Family.DhRvTemplateFunctionData.ConverteerFunctie.IsHekwerk || ConversieFunctie == DhRevitDBBCommon.Family.DhRvTemplateFunctionData.ConverteerFunctie.IsTussenschot);
            return bRes;
        }

        /// <summary>
        /// Returns a ConversieResultaat for an existing family type, possibly swapped for a
        /// sweep-based type. It first finds a FamilySymbol by family and type name and records
        /// familybestaatinproject and familytypebestaat. It returns a result only when that exact
        /// type exists, the action is not forced, FamilynameOpbouw is set, a sweep is requested and
        /// the project profile is found. In every other case the result is null. The placement type
        /// selects both the name builder and the Revit category searched.
        /// </summary>
        public ConversieResultaat GeefSweepSystemFamily(Document doc, String fName, String typeNaam)
        {
            ConversieResultaat res = null;
            ElementType etRes = null;
            FamilySymbol fsRes = null;
            // familytypebestaat is reset here, so the lookup below runs on each call.
            this.familytypebestaat = false;
            if (!this.familytypebestaat)
            {
                FilteredElementCollector flterSymb = new FilteredElementCollector(doc);
                fsRes = Utils.GetFamilySymbolByName(flterSymb.OfClass(typeof(FamilySymbol)).ToElements(), fName, typeNaam);
                this.familybestaatinproject = (null != fsRes);
                this.familytypebestaat = this.familybestaatinproject;
                if (this.familytypebestaat)
                {
                    // familybestaatinproject can be true while familytypebestaat is false, when
                    // the returned symbol's name differs from typeNaam.
                    this.familytypebestaat = (fsRes.Name).Equals(typeNaam);
                }
            }
            if (this.familytypebestaat && !this.IsForceerActie())
            {
                String famnamesweep = String.Empty;
                String nameProjProfile = String.Empty;
                if (null != FamilynameOpbouw && SweepSystemFamilyGevraagd())
                {
                    // The message's description is preferred; the FamilynameOpbouw description is
                    // used only when that is empty.
                    String s1 = Bericht.Omschrijving;
                    if (String.IsNullOrEmpty(s1))
                        s1 = FamilynameOpbouw.Omschrijving;
                    String nametemp = VoorstelOmschrijvingProfiel(null, null, null, null, s1);
                    nameProjProfile = GeefFamilyNaamProjectProfile(this.ProjectDocument, nametemp);
                    FilteredElementCollector flterSymb = new FilteredElementCollector(doc);
                    FamilySymbol projProfile = Utils.GetFamilySymbolByName(flterSymb.OfClass(typeof(FamilySymbol)).ToElements(), nameProjProfile);
                    if (null != projProfile)
                    {
                        // The profile id is stored on the instance before it is known whether a
                        // sweep type exists.
                        m_ProjectProfileId = projProfile.Id;
                        FamilyNameOpbouw opbouwSweepSystemFamily = null;
                        // A placement type not listed here leaves etRes null and fsRes at the
                        // symbol found above.
                        switch (this.plaatsLijnVormigfamilytype)
                        {
                            case RevitSystemFamiliesTypes.WallSweep: // Muurafwerking
                                famnamesweep = GeefFamilyNaamWallSweep(s1, ref opbouwSweepSystemFamily);
                                etRes = GetSweepFamily(ref famnamesweep, BuiltInCategory.OST_Cornices, ref fsRes);
                                break;
                            case RevitSystemFamiliesTypes.SlabEdge: // Vloerrand
                                famnamesweep = GeefFamilyNaamSlabEdge(s1, ref opbouwSweepSystemFamily);
                                etRes = GetSweepFamily(ref famnamesweep, BuiltInCategory.OST_EdgeSlab, ref fsRes);
                                break;
                            case RevitSystemFamiliesTypes.RoofGutter: // Dakgoot
                                famnamesweep = GeefFamilyNaamRoofGutter(s1, ref opbouwSweepSystemFamily);
                                etRes = GetSweepFamily(ref famnamesweep, BuiltInCategory.OST_Gutter, ref fsRes);
                                break;
                            case RevitSystemFamiliesTypes.RoofFascia: // Loodlijn dakrand
                                famnamesweep = GeefFamilyNaamRoofFascia(s1, ref opbouwSweepSystemFamily);
                                etRes = GetSweepFamily(ref famnamesweep, BuiltInCategory.OST_Fascia, ref fsRes);
                                break;
                            case RevitSystemFamiliesTypes.Railing: // Leuning
                                famnamesweep = GeefFamilyNaamRailing(s1, ref opbouwSweepSystemFamily);
                                etRes = GetSweepFamily(ref famnamesweep, BuiltInCategory.OST_StairsRailing, ref fsRes);
                                break;
                        }

                        // fsRes comes first. If the sweep type found is a FamilySymbol, fsRes
                        // holds it; if GetSweepFamily found nothing, fsRes still holds the symbol
                        // from the first lookup. A found sweep type that is not a FamilySymbol
                        // clears fsRes and is returned through etRes. A found type with a
                        // different name clears both, giving null.
                        if (null != fsRes)
                        {
                            // we hebben een bestaande waarde
                            res = new ConversieResultaat(fsRes, this.Wuid, "", "", "");
                        }
                        else if (null != etRes)
                        {
                            // we hebben een nieuw gemaakte waarde
                            res = new ConversieResultaat(etRes, this.Wuid, "", "", "");
                        }
                        else
                            res = null;
                    }
                }
            }
            return res;
        }

        /// <summary>
        /// Looks up a type of category biCat in ProjectDocument, not in the caller's doc. A result
        /// counts only when its name equals famnamesweep exactly. famS is set only when the lookup
        /// returns something: to the type as a FamilySymbol, or to null when the name differs or
        /// the type is not a FamilySymbol. When nothing is found, famS keeps the caller's value.
        /// </summary>
        private ElementType GetSweepFamily(ref String famnamesweep, BuiltInCategory biCat, ref FamilySymbol famS)
        {
            ElementType etRes = null;
            if (!String.IsNullOrEmpty(famnamesweep))
            {
                etRes = FindSweepFamily(ProjectDocument, biCat, famnamesweep);
                if (null != etRes)
                {
                    if (etRes.Name != famnamesweep)
                        etRes = null;
                    famS = etRes as FamilySymbol;
                }
            }
            return etRes;
        }

        /// <summary>
        /// For a door symbol, gives the left- and right-handed type names by appending the class's
        /// two codes to typeNaam, and returns true. For any other category, or for a null or
        /// invalid symbol, both names are empty and the result is false.
        /// </summary>
        private bool DeurLinksRechtsDraaiend(FamilySymbol famS, String typeNaam, out String Linksdraaiende, out String Rechtsdraaiende)
        {
            Boolean res = false;
            Linksdraaiende = String.Empty;
            Rechtsdraaiende = String.Empty;
            if (null == famS || !famS.IsValidObject)
                return res;

            // The comparison uses the built-in Doors category id, whatever the Revit language.
            if (famS.Category.Id.Equals(new ElementId(BuiltInCategory.OST_Doors)))
            {
                Linksdraaiende = typeNaam + converteer.CodeLinksDraaiend;
                Rechtsdraaiende = typeNaam + converteer.CodeRechtsDraaiend;
                res = true;
            }
            return res;
        }

        /// <summary>
        /// Writes the shared FamilyDimensionParameters values onto the symbol inside one
        /// transaction. Each value's parameter is found by name, and read-only parameters are
        /// skipped. A value is set only when it differs from the current one by more than 0.0001.
        /// Returns true when at least one value was changed and reads back within that tolerance;
        /// it stays false when nothing needed changing.
        /// </summary>
        private Boolean ControleerDimensionParameters(Document doc, FamilySymbol fs)
        {
            Boolean res = false;
            if (null == fs || !fs.IsValidObject)
                return res;

            if (null == doc || !doc.IsValidObject)
                return res;

            if ((null != FamilyDimensionParameters) && FamilyDimensionParameters.Count > 0)
            {
                using (Transaction tr = new Transaction(doc))
                {
                    FailureHandlingOptions failOpt = tr.GetFailureHandlingOptions();
                    failOpt.SetFailuresPreprocessor(new FailurePreproccessor());
                    stat = tr.Start("BCB: Parameters controleren");

                    foreach (FamilyDimensionParameter fdp in converteer.FamilyDimensionParameters)
                    {
                        try
                        {
                            Parameter pWIDTH = fs.LookupParameter(fdp.Naam);
                            if (null != pWIDTH)
                            {
                                // eventuele formules en readyonly overslaan
                                if (!pWIDTH.IsReadOnly)
                                {
                                    // The tolerance avoids rewriting values that are equal up to
                                    // rounding: a current 1.00005 against 1.0 is left alone, while
                                    // 1.001 is overwritten.
                                    if (Math.Abs(pWIDTH.AsDouble() - fdp.Value) > 0.0001)
                                    {
                                        pWIDTH.Set(fdp.Value);
                                        // res is raised at most once; later writes keep it true
                                        // unless an exception occurs.
                                        if (!res && Math.Abs(pWIDTH.AsDouble() - fdp.Value) <= 0.0001)
                                            res = true;
                                    }
                                }
                            }
                        }
                        catch (Exception exc)
                        {
                            String v = exc.Message;
                            // An exception resets res to false, but the loop continues, so a later
                            // successful write can set it true again.
                            res = false;
                        }
                    }

                    if (null != tr && tr.HasStarted())
                    {
                        tr.Commit();
                    }
                }
            }
            return res;
        }
        

        #endregion
    }
}
