/*
 * Copies Revit element properties onto an exported DhGeElement. ZetDhElementAttributen is the
 * entry point and calls the other methods in a fixed order. The scale set comes from the element's
 * Fine/Medium/Coarse visibility. The layer comes from an NL-SfB code, found through a chain of
 * fallbacks. The height info is passed through as given, and the build status comes from the
 * element's created phase. The methods share no state; each works only from its arguments and the
 * Revit document.
 */
using Autodesk.Revit.DB;
using DhGeometrie;
using DhGeometrieBewerkingen;
using ZenneZo;
using SolbeDex;
using AlroVik;
using System;
using System.Collections.Generic;



namespace DhExportNaarDhg
{
    public static class DhWCDataNaarDhg
    {
        private static Dictionary<string, string> SublaagTypes = new Dictionary<string, string>();

        /// <summary>
        /// Returns true in every case, including when either element is null and nothing is set on
        /// dhElement.
        /// </summary>
        public static bool ZetDhElementAttributen(Document doc, Element element, DhGeElement dhElement, DhGeHoogteInfo DhHoogteInfo)
        {

            if (dhElement != null && element != null)
            {
                // Always overwritten, because SchaalSetNaarDhg never returns null.
                dhElement.SchaalSet = SchaalSetNaarDhg(doc, element);

                // Layer and height info are only overwritten when a value comes back, so a layer
                // already on dhElement survives when no NL-SfB code is found.
                DhGeLaag laag = LaagNaarDhg(doc, element,dhElement);
                if (laag != null)
                    dhElement.Laag = laag;

                DhGeHoogteInfo HoogteInfo = HoogteInfoNaarDhg(doc, element, DhHoogteInfo);
                if (HoogteInfo != null)
                    dhElement.HoogteInfo = HoogteInfo;

                ZetAfbeeldenIn2D3D(doc, element, dhElement);

                // Always replaced by a new info object, so any earlier AfbeeldInfo on dhElement is
                // discarded.
                dhElement.AfbeeldInfo = AfbeeldInfoNaarDhg(doc, element);
            }

            return true;
        }

        /// <summary>
        /// Retourneert een informatieobject met informatie mbt de afbeelding van het element.
        /// </summary>
        /// <param name="doc">Het Revitdocument waarin het element zich bevindt.</param>
        /// <param name="element">Het Revitelement waarvan de afbeelding eigenschappen gedefinieerd moeten worden.</param>
        /// <returns>Afbeeldinfo.</returns>
        public static DhGeAfbeeldInfo AfbeeldInfoNaarDhg(Document doc, Element element)
        {
            DhGeAfbeeldInfo DhAfbeeldInfo = new DhGeAfbeeldInfo();

            // Elements without phases get the info object exactly as constructed, with its default
            // BouwStatus.
            if (element.HasPhases())
            {
                ElementId DePhaseElementId = element.CreatedPhaseId;
                
                // Nieuw, None and Renvooi map to Nieuwbouw; Aangepast and every other state fall
                // to Sloop.
                switch (ZenneZo.Phases.PhaseStatus(doc, DePhaseElementId))
                {
                    case ZenneZo.Phases.PhaseStates.Nieuw:
                        DhAfbeeldInfo.BouwStatus = BouwStatusType.Nieuwbouw;
                        break;
                    case ZenneZo.Phases.PhaseStates.None:
                        DhAfbeeldInfo.BouwStatus = BouwStatusType.Nieuwbouw;
                        break;
                    case ZenneZo.Phases.PhaseStates.Aangepast:
                        DhAfbeeldInfo.BouwStatus = BouwStatusType.Sloop;
                        break;
                    case ZenneZo.Phases.PhaseStates.Renvooi:
                        DhAfbeeldInfo.BouwStatus = BouwStatusType.Nieuwbouw;
                        break;
                    default:
                        DhAfbeeldInfo.BouwStatus = BouwStatusType.Sloop;
                        break;
                }
            }

            return DhAfbeeldInfo;
        }

        /// <summary>
        /// Brengt de property SchaalSet van alle DhElementen over naar dhg
        /// </summary>
        /// <param name="element">het revitelement waarvan de wijze van afbeelden naar DhGeometrie gebracht moet worden.</param>
        public static DhGeSchaalSet SchaalSetNaarDhg(Document doc, Element element)
        {
            DhGeSchaalSet dhSchaalSet = null;
            FamilyElementVisibility famElVis = null;


            // Only generic forms, model text and import instances give a FamilyElementVisibility
            // here; every other element takes the else branch below.
            if (element is GenericForm)
                famElVis = (element as GenericForm).GetVisibility();
            else if (element is ModelText)
                famElVis = (element as ModelText).GetVisibility();
            else if (element is ImportInstance)
                famElVis = (element as ImportInstance).GetVisibility();

            // Elements with no visibility object get a set built with the true argument instead of
            // a mapped one.
            if (famElVis != null)
                dhSchaalSet = VisibilityNaarSchaalSet(famElVis);
            else
                dhSchaalSet = new DhGeSchaalSet(true);

            return dhSchaalSet;
        }

        public static DhGeSchaalSet VisibilityNaarSchaalSet(FamilyElementVisibility famElemVisibility)
        {
            // Slots 0-2 follow Fine, 3-5 Medium and 6-14 Coarse, and the flags add up: an element
            // shown in Fine and Coarse only sets 0-2 and 6-14, leaving 3-5 as a new set has them.
            DhGeSchaalSet dhSchaalSet = new DhGeSchaalSet();

            if (famElemVisibility.IsShownInFine)
            {
                dhSchaalSet[0] = true;
                dhSchaalSet[1] = true;
                dhSchaalSet[2] = true;
            }

            if (famElemVisibility.IsShownInMedium)
            {
                dhSchaalSet[3] = true;
                dhSchaalSet[4] = true;
                dhSchaalSet[5] = true;
            }

            if (famElemVisibility.IsShownInCoarse)
            {
                dhSchaalSet[6] = true;
                dhSchaalSet[7] = true;
                dhSchaalSet[8] = true;
                dhSchaalSet[9] = true;
                dhSchaalSet[10] = true;
                dhSchaalSet[11] = true;
                dhSchaalSet[12] = true;
                dhSchaalSet[13] = true;
                dhSchaalSet[14] = true;
            }

            return dhSchaalSet;
        }

        /// <summary>
        /// Retourneert de opgegeven hoogteinfo voor een revit element.
        /// </summary>
        /// <param name="doc">Het Revitdocument waarin het element zich bevindt.</param>
        /// <param name="element">het revitelement waarvan de wijze van ophoogging naar DhGeometrie gebracht moet worden.</param>
        /// <param name="DhHoogteInfo">de hoogteinfo die voor het element gebruikt wordt.</param>
        public static DhGeHoogteInfo HoogteInfoNaarDhg(Document doc, Element element, DhGeHoogteInfo DhHoogteInfo)
        {
            // The passed-in value is returned unchanged; doc and element are not read.
            return DhHoogteInfo;
        }


        /// <summary>
        /// Zoekt in een Revitelement naar zijn NL-SfB code en retourneert de bijbehorende laag.
        /// </summary>
        public static DhGeLaag LaagNaarDhg(Document doc, Element element, DhGeElement DhElement)
        {
            DhGeLaag ingevuldeDhGeLaag = null;
            string NLSfb = string.Empty;

            // The whole lookup chain below runs only when the element has the assembly code
            // parameter; without it NLSfb stays empty and null is returned.
            Parameter ooo = element.get_Parameter(BuiltInParameter.UNIFORMAT_CODE);

            if (ooo != null)
            {
                string val = ooo.AsString();
                // First source: the trimmed, upper-cased assembly code mapped through
                // AssemblyCodeMapping.
                if (!string.IsNullOrEmpty(val))
                    NLSfb = AssemblyCodeMapping.GeefNlSfbBijAssemblyCode(val.Trim().ToUpper());

                if (string.IsNullOrEmpty(NLSfb))
                {
                    // Second source: the "NL-SfB tabel 1" parameter on the instance, then on its
                    // type when the instance has none.
                    Parameter SBS = ZenneZo.Utils.BCBLookupParameter(element, "NL-SfB tabel 1");
                    if (SBS == null)
                    {
                        if (element.GetTypeId() != ElementId.InvalidElementId && element.Document != null)
                        {
                            ElementType elType = element.Document.GetElement(element.GetTypeId()) as ElementType;

                            if (elType != null)
                                SBS = ZenneZo.Utils.BCBLookupParameter(elType, "NL-SfB tabel 1");
                        }
                    }

                    if (SBS != null)
                    {
                        NLSfb = SBS.AsString();
                    }

                    if (string.IsNullOrEmpty(NLSfb))
                    {
                        // Third source: the two characters before the first dot of the assembly
                        // code, if they parse as a number. Example "AB21.3": dot at 4, "21"
                        // parses, NLSfb becomes "21.3"; with fewer than two characters before the
                        // dot nothing is taken.
                        if (!string.IsNullOrEmpty(val))
                        {
                            int ivalbasis = -1;
                            var p = val.Trim().IndexOf('.');

                            if (p >= 2)
                            {
                                if (int.TryParse(val.Trim().Substring(p - 2, 2), out ivalbasis))
                                    NLSfb = (val.Trim().Substring(p - 2));
                            }
                        }
                    }

                    if (string.IsNullOrEmpty(NLSfb))
                    {
                        // Final fallback, only for dimension carriers.
                        if(DhElement is DhGeMaatDrager)
                            NLSfb = "YD.Maat";
                    }

                }
            }
        

            if (!string.IsNullOrEmpty(NLSfb))
            {
                string laagBasis = NLSfb;
                // The base is the part before the first dot; for a code without a dot the base is
                // the whole code.
                string[] arrayLaagBasis = laagBasis.Split('.');

                laagBasis = arrayLaagBasis[0];
                string laagSubLaag = string.Empty;

                if(arrayLaagBasis.Length > 1)
                {
                    laagSubLaag = arrayLaagBasis[1];
                }

                ingevuldeDhGeLaag = new DhGeLaag();

                string vooraanNaam = "NLSfb ";

                laagSubLaag = "1";

                // Model placements whose Code starts with "0ON" get base "01" and no sublayer,
                // giving the name "NLSfb 01".
                if (DhElement is DhGeModelPlaatsing && (DhElement as DhGeModelPlaatsing).Code.StartsWith("0ON"))
                {
                    laagBasis = "01";
                    laagSubLaag = string.Empty;
                }

                // When the base already contains "NLSfb " (case-insensitive), Naam is left unset
                // and an unnamed layer is returned. Otherwise, with the sublayer set to "1" above,
                // NLSfb "21.3" yields "NLSfb 21.1".
                if (!laagBasis.ToLower().Contains(vooraanNaam.ToLower()))
                {
                    ingevuldeDhGeLaag.Naam = vooraanNaam + laagBasis + (string.IsNullOrEmpty(laagSubLaag) ? "" : "." + laagSubLaag);
                }
            }

            return ingevuldeDhGeLaag;
        }        

        // retourneert het sublaagnummer
        /// <summary>
        /// retourneert het subLaagNummer van een revit element, n.a.v. de niveausets die op het element van toepassing zijn.
        /// </summary>
        /// <param name="doc">Het Revitdocument waarin het element zich bevindt.</param>
        /// <param name="element">het element waarvan de sublaag bepaald moet worden.</param>
        /// <returns>SubLaagNummer</returns>
        public static int GeefSublaagNummer(Document doc, Element element)
        {
            int retSubLaagNummer = 0;

            return retSubLaagNummer;
        }

        public static void ZetAfbeeldenIn2D3D(Document doc, Element element, DhGeElement DhElement)
        {
            if (DhElement == null)
                return;

        }
    }
}
