/*
 * Builds Revit family names from fixed parts and checks that a name is not already used in the
 * project for a different WUID. The parts are an NLRS prefix, an NL-SfB code, a category code, a
 * hosting code, a manufacturer, a description, a hash derived from the WUID and a
 * content-distributor label. GeefUniekeFamilyNaam and geefUniekeSystemFamilyNaam clean the
 * description, normalise the NL-SfB and category codes, and hand the parts to ControleFamilyWuid.
 * ControleFamilyWuid fills the shared static FamilynameOpbouw, looks the name up in the project,
 * and steps the hash when another WUID already owns that name. The callers then read the result
 * back from that shared builder. Smaller helpers correct placeholder NL-SfB codes, decide which
 * category codes may carry a hosting code, and remove membrane thickness from the "…mm" thickness
 * in a family name.
 */
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Structure;
using Autodesk.Revit.DB.Structure.StructuralSections;
using Autodesk.Revit.UI;
using ZenneZo;
using DhRevitDBBCommon;
using DhRevitDBBCommon.Family;
using DhRevitDBBCommon.OpbouwPakket;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace RevitDBBImport
{
    public partial class converteer
    {
        /// <summary>
        /// geefUniekeSystemFamilyNaam wordt gebruikt om ervoor te zorgen dat het omschrijvings deel van de family naam
        /// korter kan worden gemaakt dan 250 karakters. Als er gevraagd wordt om een family name van 250
        /// karakters lengte wordt die verlengt door onverhoopt de technische druppel van 7 karakters er
        /// achter aan te plakken, met als gevolg het overschrijven van de technische druppel 
        /// </summary>
        /// <param name="omschrijving">Gelezen omschrijving uit rfa bestand</param>
        /// <param name="NLSfb">profide nlrs code</param>
        /// <param name="RevitCategory">Standaard Revit categorie naam</param>
        /// <param name="HostedWijze">Hoe het object uit de rfa bestand hosted plaats moet worden</param>
        public static string geefUniekeSystemFamilyNaam(Document mProjDoc, string omschrijving, string typeNaam, string WUID, DhBerichtenService.DhBerichtPlaatsingNaarRevit.eRevitPlaatsingsActie plaatsingsactie, string NLSfb, string RevitCategory, RevitSystemFamiliesTypes systemfamilytype, bool Shared, DhRvTemplateFunctionData.HostedPlaatsingsWijze HostedWijze = DhRvTemplateFunctionData.HostedPlaatsingsWijze.gebruikTemplate)
        {
            // The result is empty unless WUID is blank; in that case ControleFamilyWuid writes the
            // name into familyNaam through its ref parameter. The NL-SfB and category codes are
            // normalised the same way as in the non-rfa path of GeefUniekeFamilyNaam.
            string familyNaam = string.Empty;
            var isGekozen = false;

            // OM het document te converteren moet wel eerst het hele document opgeslagen zijn en niet alleen routings en kanaalsystemen...
            if (!mProjDoc.IsFamilyDocument && string.IsNullOrWhiteSpace(mProjDoc.PathName))
            {
                DhRevitCommonUI.UIHelperFuncties.ProjectMoetEerstOpgeslagenWordenMelding();
                throw new System.Exception("Project niet opgeslagen.");
            }
            // The manufacturer is read from the shared builder before ControleFamilyWuid runs,
            // because that method resets FamilynameOpbouw on every pass of its loop.
            var fabrikant = string.Empty;
            if (FamilynameOpbouw != null)
            {
                fabrikant = FamilynameOpbouw.Fabrikant;
            }

            familyNaam = string.Empty;
            // familyNaam was emptied on the line above, so this branch runs only when WUID is null
            // or whitespace; for any other WUID the method returns an empty string.
            if (string.IsNullOrWhiteSpace(WUID) || !string.IsNullOrEmpty(familyNaam))
            {
                omschrijving = ZenneZo.Utils.VerwijderVerbodenKaraktersExtended(omschrijving, '_');
                // Only the first two characters of the NL-SfB code are kept, for example "21.14"
                // becomes "21". A code of exactly "--" becomes "00". NLSfb must not be null here,
                // because Length is read without a check.
                if (NLSfb.Length > 2)
                {
                    NLSfb = NLSfb.Remove(2);
                }
                if (NLSfb == "--")
                {
                    NLSfb = "00";
                }

                var catcode = string.Empty;
                // A category code is looked up only under the solradex20 naming scheme and when a
                // category name is given; otherwise catcode stays empty and the name gets no
                // category part.
                if (DHGToRevit.HuidigeMateriaalNaamgeving == MateriaalNaamgeving.solradex20)
                {
                    if (!string.IsNullOrEmpty(RevitCategory))
                    {
                        catcode = CategorieMappingProvider.GeefCategorieNLRSAfkorting(RevitCategory);
                        // When the mapping returns nothing or "FOUT", the system family type
                        // supplies a fixed code. For sweeps and reveals this also forces wall
                        // hosting, and for gutter, fascia and soffit it forces ceiling hosting.
                        // Any other type leaves the code empty.
                        if (string.IsNullOrEmpty(catcode) || catcode == "FOUT")
                        {
                            switch (systemfamilytype)
                            {
                                case RevitSystemFamiliesTypes.WallSweep:
                                    {
                                        catcode = "WAS";
                                        HostedWijze = DhRvTemplateFunctionData.HostedPlaatsingsWijze.wandHost;
                                        break;
                                    }
                                case RevitSystemFamiliesTypes.WallReveal:
                                    {
                                        catcode = "WAR";
                                        HostedWijze = DhRvTemplateFunctionData.HostedPlaatsingsWijze.wandHost;
                                        break;
                                    }
                                case RevitSystemFamiliesTypes.RoofGutter:
                                    {
                                        catcode = "ROG";
                                        HostedWijze = DhRvTemplateFunctionData.HostedPlaatsingsWijze.plafondHost;
                                        break;
                                    }
                                case RevitSystemFamiliesTypes.RoofFascia:
                                    {
                                        catcode = "ROF";
                                        HostedWijze = DhRvTemplateFunctionData.HostedPlaatsingsWijze.plafondHost;
                                        break;
                                    }
                                case RevitSystemFamiliesTypes.RoofSoffit:
                                    {
                                        catcode = "ROS";
                                        HostedWijze = DhRvTemplateFunctionData.HostedPlaatsingsWijze.plafondHost;
                                        break;
                                    }
                                default:
                                    {
                                        catcode = string.Empty;
                                        break;
                                    }
                            }
                        }
                        // The code is prefixed with "_" so it can be joined directly as a name
                        // part, for example "WAS" becomes "_WAS".
                        if (!string.IsNullOrEmpty(catcode))
                        {
                            catcode = "_" + catcode;
                        }
                    }
                }
                var isKozijnModuleKozijn = false;
                var IsVrijTekenen = false;
                if (ControleFamilyWuid(mProjDoc, ref familyNaam, omschrijving, typeNaam, catcode, NLSfb, WUID, plaatsingsactie, Shared, HostedWijze, fabrikant, isKozijnModuleKozijn, IsVrijTekenen))
                {
                    isGekozen = false;
                }
            }
            if (isGekozen)
            {
                familyNaam = string.Empty;
            }

            return familyNaam;
        }



        /// <summary>
        /// Returns the NL-SfB code most recently stored by GeefGecorigeerdeNlSfBCode or set at the
        /// start of GeefUniekeFamilyNaam.
        /// </summary>
        public static string CorrectieNlSfBCode { get { return m_CorrectieNlSfBCode; } }

        /// <summary>
        /// Replaces a placeholder NL-SfB code with one derived from the Revit category name and,
        /// for code "01", from words in the description. An empty category returns an empty string
        /// and leaves the stored correction untouched.
        /// </summary>
        public static string GeefGecorigeerdeNlSfBCode(string RevitCategory, string omschrijving)
        {
            string NLSfB = string.Empty;
            if (string.IsNullOrEmpty(RevitCategory))
            {
                return NLSfB;
            }
            // The comparison below is on upper-case text, so "Walls" and "walls" both give "20".
            // STRUCTURAL FRAMING and STRUCTURAL COLUMNS share code "28".
            RevitCategory = RevitCategory.ToUpper();
            if (RevitCategory == "WALLS")
            {
                NLSfB = "20"; // Muren
            }
            else if (RevitCategory == "FLOORS")
            {
                NLSfB = "23"; // Vloeren
            }
            else if (RevitCategory == "ROOFS")
            {
                NLSfB = "27"; // Daken
            }
            else if (RevitCategory == "STRUCTURAL FRAMING")
            {
                NLSfB = "28"; // Constructief Gebint
            }
            else if (RevitCategory == "STRUCTURAL COLUMNS")
            {
                NLSfB = "28"; // Constructief Gebint
            }
            else if (RevitCategory == "CEILINGS")
            {
                NLSfB = "45"; // Plafonds
            }
            else if (RevitCategory == "CASEWORK")
            {
                NLSfB = "74"; // Opslagunits
            }
            else if (RevitCategory == "FURNITURE")
            {
                NLSfB = "82"; // Losse Elementen
            }
            else if (RevitCategory == "TOPOSOLID")
            {
                NLSfB = "90"; // Algemene Elementen
            }
            // Categories not in the fixed list fall back to the mapping held by the shared
            // FamilynameOpbouw, which is skipped when that builder is still null.
            if (string.IsNullOrEmpty(NLSfB) && FamilynameOpbouw != null)
            {
                NLSfB = FamilynameOpbouw.GetNlSfbFromCategory(RevitCategory);
            }
            if (!string.IsNullOrEmpty(NLSfB))
            {
                // Code "01" is refined by description, with "afvoer" and "drukbuis" checked first.
                // "Afvoer en aanvoer water" gives "52"; "Aanvoer warm water" gives "53"; "aanvoer"
                // without "water" gives "54". The lower-casing only affects this local copy.
                if (NLSfB == "01" && !string.IsNullOrEmpty(omschrijving))
                {
                    omschrijving = omschrijving.ToLower();
                    // AFVOER BUIS EN DRUKBUIS
                    if (omschrijving.Contains("afvoer") || omschrijving.Contains("drukbuis"))
                    {
                        NLSfB = "52";
                    }
                    else if (omschrijving.Contains("aanvoer"))
                    {
                        if (omschrijving.Contains("water"))
                        {
                            NLSfB = "53";
                        }
                        else
                        {
                            NLSfB = "54";
                        }
                    }
                }
                // Only a non-empty result is stored in m_CorrectieNlSfBCode, so a failed lookup
                // keeps the previous correction.
                m_CorrectieNlSfBCode = NLSfB;
            }
            return NLSfB;
        }

        /// <summary>
        /// GeefUniekeFamilyNaam wordt gebruikt om ervoor te zorgen dat het omschrijvings deel van de family naam
        /// korter kan worden gemaakt dan 250 karakters. Als er gevraagd wordt om een family name van 250
        /// karakters lengte wordt die verlengt door onverhoopt de technische druppel van 7 karakters er
        /// achter aan te plakken, met als gevolg het overschrijven van de technische druppel 
        /// </summary>
        /// <param name="doc">Het project dat wordt geanalyseerd</param>
        /// <param name="Omschrijving">Gelezen omschrijving uit rfa bestand</param>
        /// <param name="NLSfB">profide nlrs code</param>
        /// <param name="rfaBestandsnaam">Het rfa-bestand</param>
        /// <param name="RFAvanBCBStorage">true als de rfa uit de bcb-storage komt</param>
        /// <param name="BronIsRfa">true als rfa bron voor de analyse</param>
        /// <param name="isKozijnModuleKozijn">true voor kozijnen uit de kozijnmodule, die krijgen geen hashcode</param>
        /// <param name="HostedWijze">Hoe het object uit de rfa bestand hosted plaats moet worden</param>
        /// <param name="merk">Fabrikantcode</param>
        public static string GeefUniekeFamilyNaam(Document doc, ref string Omschrijving, ref string typeNaam, string WUID, DhBerichtenService.DhBerichtPlaatsingNaarRevit.eRevitPlaatsingsActie plaatsingsactie, string NLSfB, string rfaBestandsnaam, bool RFAvanBCBStorage, bool BronIsRfa, string SnedeNaam, string RevitCategory, bool isKozijnModuleKozijn = false, bool Shared = false, DhRvTemplateFunctionData.HostedPlaatsingsWijze HostedWijze = DhRvTemplateFunctionData.HostedPlaatsingsWijze.gebruikTemplate, string merk = "", bool isVrijTekenen = false, RfaData CurrentRfaData = null, string sRevitTypeNaamOpbouw = "")
        {
            // Returns the family name and may rewrite Omschrijving and typeNaam for the caller
            // through ref. Rfa sources take or build the name directly. All other sources go
            // through ControleFamilyWuid for a WUID-checked name. Both paths end by rebuilding the
            // name in the shared FamilynameOpbouw.
            var FabrikantCode = merk;
            // The stored correction starts as the incoming code and is replaced only if
            // GeefGecorigeerdeNlSfBCode finds a non-empty one below.
            m_CorrectieNlSfBCode = NLSfB;
            // Description clean-up happens only on a non-server version and when
            // FamilyOmschrijvingMerkType carries no Type value.
            bool isAssetSdsHost = true;
            if (ZenneZo.ProjectUtils.IsServerVersie)
            {
                isAssetSdsHost = false;
            }
            else if (FamilyOmschrijvingMerkType != null && !string.IsNullOrEmpty(FamilyOmschrijvingMerkType.Type))
            {
                isAssetSdsHost = false;
            }
            if (FamilyOmschrijvingMerkType != null)
            {
                FamilyOmschrijvingMerkType.ReOrder();
            }
            if (isAssetSdsHost)
            {
                var typeInOmschrijvingGevonden = false;
                typeNaam = typeNaam.Trim();
                // The type name is cut out of the description only when the description is longer
                // than it, so the description never becomes empty this way. Replace removes every
                // occurrence, not only the first.
                if (!string.IsNullOrEmpty(typeNaam) && Omschrijving.Contains(typeNaam.Trim()) && Omschrijving.Length > (typeNaam.Length))
                {
                    Omschrijving = Omschrijving.Replace(typeNaam, string.Empty);
                    typeInOmschrijvingGevonden = true;
                }
                if (!string.IsNullOrEmpty(FabrikantCode))
                {
                    if (Omschrijving.Contains(FabrikantCode.Trim()))
                    {
                        if (Omschrijving.Length > (FabrikantCode.Length))
                        {
                            Omschrijving = Omschrijving.Replace(FabrikantCode, string.Empty);
                        }
                    }
                }
                Omschrijving = Omschrijving.Trim();
                // This is a single pass, so a run of four spaces becomes two rather than one.
                Omschrijving = Omschrijving.Replace("  ", " ");

                // When the full type name was not found, the manufacturer is stripped from a copy
                // of it and the part from its first dash onward is tried instead. For example,
                // type "Wavin PVC-110" with manufacturer "Wavin" becomes " PVC-110" and then
                // "-110".
                if (!typeInOmschrijvingGevonden)
                {
                    // vindt manier om de type naam af te halen uit de omschrijving
                    var typeSave = typeNaam;
                    if (!string.IsNullOrEmpty(FabrikantCode))
                    {
                        if (typeSave.Contains(FabrikantCode.Trim()))
                        {
                            if (typeSave.Length > (FabrikantCode.Length))
                            {
                                // probeer eerst de hele fabrikant code weg te halen
                                typeSave = typeSave.Replace(FabrikantCode, string.Empty);
                                typeSave = typeSave.Replace("  ", " ");
                                // kijk of deze min teken erin staat;.. en neem dan het stuk daarachter, typisch bij buizen...
                                var idx = typeSave.IndexOf("-");
                                // The text before the dash is dropped only when the dash sits at
                                // index 2 or later; the dash itself stays in typeSave.
                                if (idx > 1)
                                {
                                    typeSave = typeSave.Remove(0, idx);
                                }
                            }
                        }
                    }
                    if (!string.IsNullOrEmpty(typeSave))
                    {
                        if (Omschrijving.Contains(typeSave.Trim()))
                        {
                            if (Omschrijving.Length > (typeSave.Length))
                            {
                                Omschrijving = Omschrijving.Replace(typeSave, string.Empty);
                                // After the shortened type has been removed from the description,
                                // leading dashes and spaces are stripped. typeNaam then becomes
                                // that remainder, for example "-110" becomes "110".
                                while (typeSave.IndexOf("-") == 0 || typeSave.IndexOf(" ") == 0)
                                {
                                    typeSave = typeSave.Remove(0, 1);
                                }
                                typeNaam = typeSave.Trim();
                            }
                        }
                    }
                }
                Omschrijving = Omschrijving.Trim();
            }
            // For free drawing without a host on a closed floor or roof, only the five host
            // categories are corrected, and they are compared in upper case as given. For every
            // other action, placeholder codes "00", "01" and "--" are always corrected.
            if (isVrijTekenen && plaatsingsactie == DhBerichtenService.DhBerichtPlaatsingNaarRevit.eRevitPlaatsingsActie.VasttekenenZonderHostDichteVloerOfDak)
            {
                if (RevitCategory == "WALLS" || RevitCategory == "ROOFS" || RevitCategory == "FLOORS" || RevitCategory == "CEILINGS" || RevitCategory == "TOPOSOLID")
                {
                    // When the cleaned description is only a fragment of the type name, the full
                    // type name is used as the description.
                    if (Omschrijving.Length < (typeNaam.Length) && typeNaam.Contains(Omschrijving))
                    {
                        Omschrijving = typeNaam;
                    }
                    if (NLSfB == "00" || NLSfB == "01" || NLSfB == "--")
                    {
                        NLSfB = GeefGecorigeerdeNlSfBCode(RevitCategory, Omschrijving);
                    }
                }
            }
            else
            {
                if (NLSfB == "00" || NLSfB == "01" || NLSfB == "--")
                {
                    NLSfB = GeefGecorigeerdeNlSfBCode(RevitCategory, Omschrijving);
                }
            }
            string uniekeFamilyNaam = string.Empty;
            string catCode = string.Empty;
            // The manufacturer is stripped a second time because the description may have been
            // replaced by the type name above.
            if (isAssetSdsHost)
            {
                if (!string.IsNullOrEmpty(FabrikantCode))
                {
                    if (Omschrijving.Contains(FabrikantCode.Trim()))
                    {
                        if (Omschrijving.Length > (FabrikantCode.Length))
                        {
                            Omschrijving = Omschrijving.Replace(FabrikantCode, string.Empty);
                        }
                    }
                }
                Omschrijving = Omschrijving.Trim();
                Omschrijving = Omschrijving.Replace("  ", " ");
            }

            // FamilynameOpbouw is static and shared with ControleFamilyWuid and
            // geefUniekeSystemFamilyNaam, so it is created once and reset for each new name.
            if (FamilynameOpbouw == null)
            {
                FamilynameOpbouw = new FamilyNameOpbouw();
            }
            else
            {
                FamilynameOpbouw.Clear();
            }

            var isGekozen = false;
            // The category code comes from the NLRS mapping and gets a leading "_" only when the
            // mapping returns something.
            if (!string.IsNullOrEmpty(RevitCategory))
            {
                if (string.IsNullOrEmpty(catCode))
                {
                    catCode = CategorieMappingProvider.GeefCategorieNLRSAfkorting(RevitCategory);
                    if (!string.IsNullOrEmpty(catCode))
                    {
                        catCode = "_" + catCode;
                    }
                }
            }
            bool createFamilyName = true;
            // OM het document te converteren moet wel eerst het hele document opgeslagen zijn en niet alleen routings en kanaalsystemen...
            if (!doc.IsFamilyDocument && string.IsNullOrWhiteSpace(doc.PathName))
            {
                DhRevitCommonUI.UIHelperFuncties.ProjectMoetEerstOpgeslagenWordenMelding();
                throw new System.Exception("Project niet opgeslagen.");
            }
            else
            {
                // moet nu uit de rfa-familiewerkruimte komen!
                if (RFAvanBCBStorage || BronIsRfa)
                {
                    if (RFAvanBCBStorage)
                    {
                        uniekeFamilyNaam = Path.GetFileNameWithoutExtension(rfaBestandsnaam);
                    }
                    // A BCB file name that already starts with "NLRS_" (in any case) forces
                    // hosting to geenHost. When it has more than three "_"-separated parts, its
                    // second part is cut to two characters. For example, "NLRS_2114_WA_Beton"
                    // becomes "NLRS_21_WA_Beton". Every occurrence of that segment in the name is
                    // replaced.
                    if (!string.IsNullOrWhiteSpace(uniekeFamilyNaam) && uniekeFamilyNaam.StartsWith("NLRS_", System.StringComparison.CurrentCultureIgnoreCase))
                    {
                        HostedWijze = DhRvTemplateFunctionData.HostedPlaatsingsWijze.geenHost; // deze waarde voor het eerste gebruik overschrijven;
                        var items = uniekeFamilyNaam.Split("_".ToCharArray());
                        if (items != null && items.Count() > 3)
                        {
                            var itm = items[1];
                            if (itm.Length > 2)
                            {
                                var itm2 = itm.Remove(2);
                                uniekeFamilyNaam = uniekeFamilyNaam.Replace(itm, itm2);
                            }
                        }
                    }
                    // With no usable file name, the description is used, and if that is empty the
                    // rfa file name without extension. From that value the parts are filled and
                    // the name is rebuilt.
                    if (string.IsNullOrEmpty(uniekeFamilyNaam))
                    {
                        uniekeFamilyNaam = Omschrijving;
                        if (string.IsNullOrEmpty(uniekeFamilyNaam))
                        {
                            uniekeFamilyNaam = Path.GetFileNameWithoutExtension(rfaBestandsnaam);
                        }

                        if (string.IsNullOrEmpty(FamilynameOpbouw.FamilyName) || (!string.IsNullOrEmpty(uniekeFamilyNaam) && uniekeFamilyNaam != FamilynameOpbouw.FamilyName))
                        {
                            FamilynameOpbouw.FamilyName = uniekeFamilyNaam;

                            FamilynameOpbouw.HashCode = string.Empty;
                            // A hash is set only when the rfa data asks for one. It is taken from
                            // the WUID with the family-name character set and length 8.
                            if (CurrentRfaData != null && CurrentRfaData.GebruikHashCode)
                            {
                                FamilynameOpbouw.KanHashCodeHebben = true;

                                var hashCode6 = LorsaLin.DhWaarde.WuidStringNaarHash(WUID, SOLRADEXDefines.WuidNaarHashKaraktersVoorFamilyNamen, 8);

                                FamilynameOpbouw.HashCode = hashCode6;
                            }
                            else
                            {
                                FamilynameOpbouw.KanHashCodeHebben = false;
                            }

                            // Fabrikant is assigned while Analyseer is true, and Analyseer is set
                            // back to false before the remaining parts are filled in.
                            FamilynameOpbouw.Analyseer = true;
                            FamilynameOpbouw.Fabrikant = merk;
                            FamilynameOpbouw.Analyseer = false;
                            if (!string.IsNullOrEmpty(catCode))
                            {
                                FamilynameOpbouw.CategoryCode = catCode;
                            }

                            if (!string.IsNullOrEmpty(NLSfB))
                            {
                                FamilynameOpbouw.NlSfbCode = NLSfB;
                            }

                            // The "NLRS_" prefix is added only when it is missing and an NL-SfB
                            // code is present.
                            if (string.IsNullOrEmpty(FamilynameOpbouw.NLRS) && !string.IsNullOrEmpty(NLSfB))
                            {
                                FamilynameOpbouw.NLRS = "NLRS_";
                            }
                            // altijd dooplabel _bcb erachter zetten
                            if ((RFAvanBCBStorage || BronIsRfa) && string.IsNullOrEmpty(FamilynameOpbouw.ContentDistributor))
                            {
                                FamilynameOpbouw.ContentDistributor = "_" + ContentDistributorId;
                            }
                            // Underscores in the description are turned into spaces; "_" is the
                            // separator that the NLRS_ parsing above splits on.
                            string tmpOmschrijving = FamilynameOpbouw.Omschrijving;
                            tmpOmschrijving = tmpOmschrijving.Replace("_", " ");
                            FamilynameOpbouw.Omschrijving = tmpOmschrijving;

                            // The hosting check uses the fixed action
                            // UitSchildVasttekenenZonderHost, so only the category code decides
                            // here. A template setting takes the requested hosting, and a
                            // floor-based setting takes it unless geenHost was requested.
                            if (!CategoryKanHostedZijn(DhBerichtenService.DhBerichtPlaatsingNaarRevit.eRevitPlaatsingsActie.UitSchildVasttekenenZonderHost, catCode))
                            {
                                FamilynameOpbouw.HostedWijzeCode = string.Empty;
                            }
                            else if (FamilynameOpbouw.HostedWijze == DhRvTemplateFunctionData.HostedPlaatsingsWijze.gebruikTemplate)
                            {
                                FamilynameOpbouw.HostedWijze = HostedWijze;
                            }
                            else if (FamilynameOpbouw.HostedWijze == DhRvTemplateFunctionData.HostedPlaatsingsWijze.floorBased &&
                                 HostedWijze != DhRvTemplateFunctionData.HostedPlaatsingsWijze.geenHost)
                            {
                                FamilynameOpbouw.HostedWijze = HostedWijze;
                            }
                            FamilynameOpbouw.Shared = Shared;
                            FamilynameOpbouw.HerbouwFamilyName(false, true);
                        }
                        uniekeFamilyNaam = FamilynameOpbouw.FamilyName;
                    }
                    createFamilyName = false;
                }
                else
                {
                    // A section name is appended to the manufacturer code as " -" plus the name.
                    // The two UitSchild actions below replace this with merk again.
                    if (!string.IsNullOrEmpty(SnedeNaam))
                    {
                        if (!string.IsNullOrWhiteSpace(SnedeNaam))
                        {
                            FabrikantCode = FabrikantCode + " -" + SnedeNaam;
                        }
                    }
                    if (plaatsingsactie == DhBerichtenService.DhBerichtPlaatsingNaarRevit.eRevitPlaatsingsActie.UitSchildVasttekenenZonderHost ||
                        plaatsingsactie == DhBerichtenService.DhBerichtPlaatsingNaarRevit.eRevitPlaatsingsActie.UitSchildVasttekenenDichteVloerOfDak)
                    {
                        FabrikantCode = merk; // moet wel de juiste zijn!
                    }
                    uniekeFamilyNaam = string.Empty;
                    // uniekeFamilyNaam was emptied on the line above, so this block always runs in
                    // the non-rfa path.
                    if (string.IsNullOrWhiteSpace(WUID) || string.IsNullOrEmpty(uniekeFamilyNaam))
                    {
                        Omschrijving = ZenneZo.Utils.VerwijderVerbodenKaraktersExtended(Omschrijving, '_');
                        // The same normalisation as in geefUniekeSystemFamilyNaam: forbidden
                        // characters become "_", the NL-SfB code is cut to two characters, and
                        // "--" becomes "00".
                        if (NLSfB.Length > 2)
                        {
                            NLSfB = NLSfB.Remove(2);
                        }
                        if (NLSfB == "--")
                        {
                            NLSfB = "00";
                        }
                        if (DHGToRevit.HuidigeMateriaalNaamgeving == MateriaalNaamgeving.solradex20)
                        {
                            if (!string.IsNullOrEmpty(RevitCategory))
                            {
                                if (string.IsNullOrEmpty(catCode))
                                {

                                    catCode = CategorieMappingProvider.GeefCategorieNLRSAfkorting(RevitCategory);
                                    if (!string.IsNullOrEmpty(catCode))
                                    {
                                        catCode = "_" + catCode;
                                    }
                                }
                            }
                            // When the category gives no code, one is derived from the NL-SfB code
                            // and the placement action.
                            if (string.IsNullOrEmpty(catCode) && FamilynameOpbouw != null)
                            {
                                // in principe als het tot hier wordt gebruikt is het toch vrij tekenen en zijn het standaard revit objecten die via code
                                // om niet te passen in onze templates worden gebruikt, of tenminste het kan niet ovederijd moeilijk bekend zijn..
                                // veel revit objecten hebben geen lb opgenomen
                                catCode = FamilynameOpbouw.GetCatCodeFromNlSfb(NLSfB, plaatsingsactie);
                            }
                        }
                        // These two placement actions always get a fixed category code, "_DI" or
                        // "_GA", whatever was found above.
                        if (plaatsingsactie == DhBerichtenService.DhBerichtPlaatsingNaarRevit.eRevitPlaatsingsActie.UitSchildVasttekenenDichteVloerOfDak)
                        {
                            catCode = "_DI";
                        }
                        else if (plaatsingsactie == DhBerichtenService.DhBerichtPlaatsingNaarRevit.eRevitPlaatsingsActie.UitSchildVasttekenen)
                        {
                            catCode = "_GA";
                        }
                        // ControleFamilyWuid writes the checked name into uniekeFamilyNaam and
                        // leaves its parts in FamilynameOpbouw. Its return value is not used for
                        // the result.
                        if (ControleFamilyWuid(doc, ref uniekeFamilyNaam, Omschrijving, typeNaam, catCode, NLSfB, WUID, plaatsingsactie, Shared, HostedWijze, FabrikantCode, isKozijnModuleKozijn, isVrijTekenen))
                        {
                            isGekozen = false;
                        }
                    }
                }
            }
            if (isGekozen)
            {
                uniekeFamilyNaam = string.Empty;
            }
            else
            {
                // If the shared builder has no name yet, the parts are filled here. Either way,
                // when createFamilyName is set the name is rebuilt at the end.
                var tempOmschrijvingBeschrijfVanBcb = false;
                var tempOmschrijving = string.Empty;
                if (string.IsNullOrEmpty(FamilynameOpbouw.FamilyName))
                {
                    createFamilyName = true;
                    if ((RFAvanBCBStorage || BronIsRfa) && HostedWijze == DhRvTemplateFunctionData.HostedPlaatsingsWijze.floorBased)
                    {
                        HostedWijze = DhRvTemplateFunctionData.HostedPlaatsingsWijze.geenHost;
                    }

                    // Hash use defaults to on for non-rfa sources and off for rfa sources, and the
                    // rfa data's GebruikHashCode turns it on.
                    if (FamilynameOpbouw.KanHashCodeHebbenDetect)
                    {
                        FamilynameOpbouw.KanHashCodeHebben = !(RFAvanBCBStorage || BronIsRfa);
                        // vragen CAD opdrachten die wuid borgen in de naam
                        if (CurrentRfaData != null && CurrentRfaData.GebruikHashCode)
                        {
                            FamilynameOpbouw.KanHashCodeHebben = true;
                        }

                        // "|" binds tighter than "&&", so this reads KanHashCodeHebben &&
                        // (isKozijnModuleKozijn | isVrijTekenen). Window frames and free drawing
                        // never keep a hash.
                        if (FamilynameOpbouw.KanHashCodeHebben && isKozijnModuleKozijn | isVrijTekenen)
                        {
                            FamilynameOpbouw.KanHashCodeHebben = false;
                        }
                    }
                    // For a BCB name that already starts with "NLRS_", the description part is
                    // parsed out of that name with a temporary builder. When a type name is known,
                    // it later replaces Omschrijving for the caller.
                    if (RFAvanBCBStorage)
                    {
                        if (uniekeFamilyNaam.StartsWith("NLRS_", System.StringComparison.CurrentCultureIgnoreCase))
                        {
                            if (!string.IsNullOrEmpty(typeNaam) || !string.IsNullOrEmpty(sRevitTypeNaamOpbouw))
                            {
                                var tmpnaam = new FamilyNameOpbouw() { FamilyName = uniekeFamilyNaam };
                                tempOmschrijving = tmpnaam.Omschrijving;
                                tempOmschrijvingBeschrijfVanBcb = !string.IsNullOrEmpty(tempOmschrijving);
                            }
                        }
                    }

                    FamilynameOpbouw.HostedWijze = HostedWijze;
                    FamilynameOpbouw.FamilyName = uniekeFamilyNaam;
                    FamilynameOpbouw.Analyseer = false;
                    // For rfa sources the category and NL-SfB parts are only filled when the
                    // builder has none, so values parsed from the file name win.
                    if ((!RFAvanBCBStorage && !BronIsRfa) || string.IsNullOrEmpty(FamilynameOpbouw.FamilyCategory))
                    {
                        FamilynameOpbouw.FamilyCategory = catCode;
                    }
                    if ((!RFAvanBCBStorage && !BronIsRfa) || string.IsNullOrEmpty(FamilynameOpbouw.NlSfbCode))
                    {
                        FamilynameOpbouw.NlSfbCode = NLSfB;
                    }
                    // A geenHost request takes the hosting already held by the builder. A hosting
                    // code is written only when the result is not geenHost.
                    if (HostedWijze == DhRvTemplateFunctionData.HostedPlaatsingsWijze.geenHost)
                    {
                        HostedWijze = FamilynameOpbouw.HostedWijze;
                    }
                    if (HostedWijze != DhRvTemplateFunctionData.HostedPlaatsingsWijze.geenHost)
                    {
                        FamilynameOpbouw.HostedWijzeCode = "_" + DhRvTemplateFunctionData.CodeHostedPlaatsing(HostedWijze);
                    }

                    FamilynameOpbouw.Omschrijving = Omschrijving;
                    FamilynameOpbouw.ContentDistributor = "_" + ContentDistributorId;

                    if (!string.IsNullOrEmpty(merk))
                    {
                        FamilynameOpbouw.Fabrikant = merk;
                    }
                    // An rfa name that may carry a hash gets one from the WUID when it has none
                    // yet or when the value held starts with "_".
                    if (FamilynameOpbouw.KanHashCodeHebben && (RFAvanBCBStorage || BronIsRfa))
                    {
                        if (string.IsNullOrEmpty(FamilynameOpbouw.HashCode) || FamilynameOpbouw.HashCode.StartsWith("_"))
                        {
                            var hashCode6 = LorsaLin.DhWaarde.WuidStringNaarHash(WUID, SOLRADEXDefines.WuidNaarHashKaraktersVoorFamilyNamen, 8);
                            FamilynameOpbouw.HashCode = hashCode6;
                        }
                    }
                }
                // In the non-rfa path createFamilyName is still true, so the name is rebuilt here
                // with merk as the manufacturer. This replaces the value ControleFamilyWuid
                // stored, which may have included the section name.
                if (createFamilyName)
                {
                    FamilynameOpbouw.Fabrikant = merk; // na de shared controle
                    if (tempOmschrijvingBeschrijfVanBcb)
                    {
                        Omschrijving = tempOmschrijving;
                        FamilynameOpbouw.Omschrijving = Omschrijving;
                    }
                    FamilynameOpbouw.HerbouwFamilyName(false, true);
                    uniekeFamilyNaam = FamilynameOpbouw.FamilyName;
                }
            }
            return uniekeFamilyNaam;
        }
        /// <summary>
        /// Builds the name from the parts and asks the project which WUID owns a family of that
        /// name and type. If another WUID owns it, the hash is stepped and the name is tried again,
        /// for at most 10 tries. famNaam receives the last name tried. The return value is true
        /// when the name was free or the hash was stepped on some try, and false otherwise.
        /// </summary>
        public static bool ControleFamilyWuid(Document mProjDoc, ref string famNaam, string Omschrijving, string typeNaam, string CatCode,
                        string NlSfb, string WUID, DhBerichtenService.DhBerichtPlaatsingNaarRevit.eRevitPlaatsingsActie plaatsingsactie, bool Shared,
                        DhRvTemplateFunctionData.HostedPlaatsingsWijze HostedWijze, string fabrikant, bool isKozijnModuleKozijn, bool isVrijtekenen)
        {
            var creeerFamNaam = false;
            var hashCodeFout = false;
            var hashCode = string.Empty;
            var NLRS = "NLRS_";
            var DoopLabel = "_" + ContentDistributorId;
            // The manufacturer is given a leading "_" once, so "ABC" and "_ABC" both become
            // "_ABC".
            if (!string.IsNullOrEmpty(fabrikant))
            {
                if (!fabrikant.StartsWith("_"))
                {
                    fabrikant = "_" + fabrikant;
                }
            }

            try
            {
                // Window frames and free drawing get no hash, so their name cannot be stepped.
                if (isKozijnModuleKozijn | isVrijtekenen)
                {
                    hashCode = string.Empty;
                }
                else
                {
                    hashCode = LorsaLin.DhWaarde.WuidStringNaarHash(WUID, SOLRADEXDefines.WuidNaarHashKaraktersVoorFamilyNamen, 8);
                }
            }
            catch (System.Exception ex)
            {
                hashCodeFout = true;
                _ = ex.Message;
            }
            // When the hash cannot be computed, famNaam is left as passed and false is returned.
            if (!hashCodeFout)
            {
                string gecontroleerdeWuid = string.Empty;
                var teLangeFamilynameEenMaal = false;
                var doorsturen = true;
                // When WUID is the empty string, the condition fails at once because
                // gecontroleerdeWuid starts empty. famNaam then stays unchanged and false is
                // returned.
                for (int i = 0; doorsturen && (gecontroleerdeWuid != WUID) && i < 10; i++)
                {
                    if (teLangeFamilynameEenMaal)
                    {
                        break;
                    }
                    var hp = string.Empty;
                    var toestaan = true;
                    // Floor-based hosting never writes a hosting code. A template setting always
                    // defers to CategoryKanHostedZijn, as does any other setting.
                    if (HostedWijze != DhRvTemplateFunctionData.HostedPlaatsingsWijze.floorBased)
                    {
                        toestaan = CategoryKanHostedZijn(plaatsingsactie, CatCode);
                    }
                    else
                    {
                        toestaan = false;
                    }
                    if (HostedWijze == DhRvTemplateFunctionData.HostedPlaatsingsWijze.gebruikTemplate)
                    {
                        toestaan = CategoryKanHostedZijn(plaatsingsactie, CatCode);
                    }
                    if (toestaan)
                    {
                        hp = "_" + DhRvTemplateFunctionData.CodeHostedPlaatsing(HostedWijze);
                        // A hosting mode with an empty code would leave a bare "_", so no hosting
                        // part is written.
                        if (hp == "_")
                        {
                            hp = string.Empty;
                        }
                    }
                    if (FamilynameOpbouw == null)
                    {
                        FamilynameOpbouw = new FamilyNameOpbouw();
                    }
                    else
                    {
                        FamilynameOpbouw.Clear();
                    }
                    if (!string.IsNullOrEmpty(fabrikant))
                    {
                        FamilynameOpbouw.Fabrikant = fabrikant;
                    }
                    FamilynameOpbouw.Analyseer = false;
                    FamilynameOpbouw.NLRS = NLRS;
                    FamilynameOpbouw.NlSfbCode = NlSfb;
                    FamilynameOpbouw.FamilyCategory = CatCode;
                    FamilynameOpbouw.Shared = Shared;
                    FamilynameOpbouw.HostedWijze = HostedWijze;
                    // eenmaal berekend
                    FamilynameOpbouw.HostedWijzeCode = hp;
                    // The description is cut to 246 characters, leaving room in a 250-character
                    // name for the other parts.
                    FamilynameOpbouw.Omschrijving = Omschrijving.Substring(0, Omschrijving.Length > 246 ? 246 : Omschrijving.Length);
                    FamilynameOpbouw.ContentDistributor = DoopLabel;
                    // A window frame from the frame module takes its name as built, without a
                    // hash. Setting gecontroleerdeWuid to WUID ends the loop after this one pass,
                    // and creeerFamNaam stays false.
                    if (isKozijnModuleKozijn)
                    {
                        // maximaal 250 karakters lang maken indien nodig
                        FamilynameOpbouw.Omschrijving = Omschrijving.Substring(0, Omschrijving.Length > 246 ? 246 : Omschrijving.Length);

                        FamilynameOpbouw.HashCode = string.Empty;
                        if (FamilynameOpbouw.KanHashCodeHebben & isKozijnModuleKozijn)
                        {
                            FamilynameOpbouw.KanHashCodeHebben = false;
                        }
                        FamilynameOpbouw.HerbouwFamilyName(false, true);
                        famNaam = FamilynameOpbouw.FamilyName;

                        gecontroleerdeWuid = WUID;
                    }
                    else
                    {
                        // maximaal 250 karakters lang maken indien nodig
                        FamilynameOpbouw.Omschrijving = Omschrijving.Substring(0, Omschrijving.Length > 246 ? 246 : Omschrijving.Length);
                        FamilynameOpbouw.HashCode = hashCode;

                        FamilynameOpbouw.HerbouwFamilyName(false, true);
                        famNaam = FamilynameOpbouw.FamilyName;

                        Element elm = null;
                        System.Collections.Generic.IDictionary<int, string> typeUit = null;
                        // The lookup returns the WUID of an existing family with this name and
                        // type, or an empty string when there is none. A match with WUID ends the
                        // loop and leaves creeerFamNaam at its earlier value.
                        gecontroleerdeWuid = DhRevitDBBCommon.Family.DhRvFamData.GeefWuidVanFamily(mProjDoc, famNaam, typeNaam, ref elm, ref typeUit);
                        if (gecontroleerdeWuid != WUID)
                        {
                            // Another WUID owns this name, so the next hash in the family-name
                            // character set is written into hashCode. The next pass tries the new
                            // name, unless GeefOpvolgendeCode returns false.
                            if (gecontroleerdeWuid != string.Empty)
                            {
                                try
                                {
                                    doorsturen = LorsaLin.DhWaarde.GeefOpvolgendeCode(SOLRADEXDefines.WuidNaarHashKaraktersVoorFamilyNamen, hashCode, ref hashCode);
                                }
                                catch (System.Exception ex)
                                {
                                    // This specific message makes the loop stop at the start of
                                    // the next pass. doorsturen keeps its previous value, so
                                    // creeerFamNaam is set from that.
                                    if (ex.Message == "Index was outside the bounds of the array.")
                                    {
                                        teLangeFamilynameEenMaal = true;
                                    }
                                }
                                creeerFamNaam = doorsturen;
                            }
                            else
                            {

                                // No family carries this name, so it is free. The loop ends and a
                                // new family must be created.
                                gecontroleerdeWuid = WUID;
                                creeerFamNaam = true;
                            }
                        }
                    }

                    // After each pass the shared builder is filled again with the name just tried
                    // and the current hash. A stepped hash is therefore already in the builder's
                    // parts while famNaam still holds the tried name.
                    if (FamilynameOpbouw == null)
                    {
                        FamilynameOpbouw = new FamilyNameOpbouw();
                    }
                    else
                    {
                        FamilynameOpbouw.Clear();
                    }
                    FamilynameOpbouw.FamilyName = famNaam;
                    if (!string.IsNullOrEmpty(fabrikant))
                    {
                        FamilynameOpbouw.Fabrikant = fabrikant;
                    }
                    FamilynameOpbouw.Analyseer = false;
                    FamilynameOpbouw.NLRS = NLRS;
                    FamilynameOpbouw.NlSfbCode = NlSfb;
                    FamilynameOpbouw.FamilyCategory = CatCode;
                    FamilynameOpbouw.Shared = Shared;
                    FamilynameOpbouw.HostedWijze = HostedWijze;
                    // eenmaal berekend
                    FamilynameOpbouw.HostedWijzeCode = hp;
                    FamilynameOpbouw.Omschrijving = Omschrijving.Substring(0, Omschrijving.Length > 246 ? 246 : Omschrijving.Length);
                    FamilynameOpbouw.HashCode = hashCode;
                    FamilynameOpbouw.ContentDistributor = DoopLabel;

                    FamilynameOpbouw.HerbouwFamilyName(false, true);
                }
            }
            return creeerFamNaam;
        }


        /// <summary>
        /// Returns false for a closed floor or roof placed without a host, and for any category
        /// code in the host list or containing LVL, LAB or GRD. An empty code returns true for
        /// every other action.
        /// </summary>
        public static bool CategoryKanHostedZijn(DhBerichtenService.DhBerichtPlaatsingNaarRevit.eRevitPlaatsingsActie PlaatsingsActie, string CatCode = "")
        {
            bool ret = PlaatsingsActie != DhBerichtenService.DhBerichtPlaatsingNaarRevit.eRevitPlaatsingsActie.VasttekenenZonderHostDichteVloerOfDak;
            if (ret)
            {
                if (!string.IsNullOrEmpty(CatCode))
                {
                    // A leading "_" is added before comparing, so "STWA" and "_STWA" both match
                    // and return false.
                    if (!CatCode.StartsWith("_"))
                    {
                        CatCode = "_" + CatCode;
                    }
                    if (ret)
                    {
                        if (CatCode == "_WA" || // wanden
                            CatCode == "_STWA" || // wanden structureel
                            CatCode == "_RO" || // roofs
                            CatCode == "_FL" || // floors
                            CatCode == "_CEI" || // ceilings
                            CatCode == "_SFO" || // vloeren structureel
                            CatCode == "_SBS" || // waspaal structureel
                            CatCode == "_RAH" || // railing host
                            CatCode == "_RAIH" || // railing host
                            CatCode == "_PR" || // profielen
                            CatCode.Contains("LVL") ||
                            CatCode.Contains("LAB") ||
                            CatCode.Contains("GRD")
                            )
                        {
                            ret = false; // die kunnen niet gehost worden...
                        }
                    }
                }
            }
            return ret;
        }

        /// <summary>
        /// Geeft de standaard wijze van hosted plaatsing
        /// </summary>
        /// <returns></returns>
        public static DhRvTemplateFunctionData.HostedPlaatsingsWijze GeefHostedWijze()
        {
            // Always returns the template setting, so the template decides the hosting.
            return DhRvTemplateFunctionData.HostedPlaatsingsWijze.gebruikTemplate;
        }

        public static string geefCategoryName(DhRvFamEigenschappen famEigenschappen)
        {
            // Delegates directly to DhRvFamData for the category name.
            return DhRvFamData.GeefCategoryNaam(famEigenschappen);
        }
        public static string geefSubCategoryName(DhRvFamEigenschappen famEigenschappen)
        {
            // The return value of this call is not used; the method returns the Soort property of
            // famEigenschappen after the call.
            DhRvFamData.GeefSubCategoryNaam(famEigenschappen);
            return famEigenschappen.Soort;
        }

        public double geefDikteTotaal(List<DhRvOpbouwPakketToRevit.BladOpbouw> SchilOpbouwLagen)
        {
            // Sums the thickness of every layer; a null list gives 0.
            double ret = 0.0;

            if (SchilOpbouwLagen != null)
            {
                foreach (DhRvOpbouwPakketToRevit.BladOpbouw blad in SchilOpbouwLagen)
                {
                    ret += blad.dikte;
                }
            }

            return ret;
        }

        /// <summary>
        /// Telt de dikte van de membraanlagen op
        /// </summary>
        /// <param name="SchilOpbouwLagen"></param>
        /// <returns></returns>
        public double geefTotaalFolieDikte(List<DhRvOpbouwPakketToRevit.BladOpbouw> SchilOpbouwLagen)
        {
            // Only layers that IsMembrane classifies by function index and thickness are added. An
            // exception returns the sum reached so far.
            double vSchildikte = 0.0;
            try
            {
                if (SchilOpbouwLagen != null)
                {
                    foreach (DhRvOpbouwPakketToRevit.BladOpbouw blad in SchilOpbouwLagen)
                    {
                        if (DhRvOpbouwPakketToRevit.IsMembrane(blad.functieIndex, blad.dikte))
                        {
                            vSchildikte += blad.dikte;
                        }
                    }
                }
            }
            catch (System.Exception ex)
            {
                // tbv debugging
                _ = ex.Message;
            }
            return vSchildikte;
        }

        /// <summary>
        /// Replaces the total layer thickness in a family name with the total minus the membrane
        /// thickness. The name is returned unchanged when there is no membrane, no layers, no name,
        /// the token is not found, or an exception occurs.
        /// </summary>
        public string GeefFamilyNaamGecorrigeerdeDikte(List<DhRvOpbouwPakketToRevit.BladOpbouw> SchilOpbouwLagen, string familienaam)
        {
            try
            {
                if (SchilOpbouwLagen != null && !string.IsNullOrEmpty(familienaam))
                {
                    double vSchildikte = geefTotaalFolieDikte(SchilOpbouwLagen);
                    if (vSchildikte > 0.0)
                    {
                        double vschheel = geefDikteTotaal(SchilOpbouwLagen);
                        // Both numbers are formatted with ToString and any "." is turned into ",".
                        // For example, layers of 150 and 0.5 membrane turn "150,5mm" into "150mm".
                        // The replace only matches when the name uses that same formatting.
                        string vsch = vschheel.ToString();
                        vsch = vsch.Replace(".", ",");
                        string frsch = (vschheel - vSchildikte).ToString();
                        frsch = frsch.Replace(".", ",");
                        familienaam = familienaam.Replace(vsch + "mm", frsch + "mm");
                    }
                }
            }
            catch (System.Exception ex)
            {
                // tbv debugging
                _ = ex.Message;
            }
            return familienaam;
        }

        /// <summary>
        /// Static accessor for m_laagdiktelosseschil.
        /// </summary>
        private static double laagdiktelosseschil
        {
            get { return m_laagdiktelosseschil; }
            set { m_laagdiktelosseschil = value; }
        }

        /// <summary>
        /// Looks up a layer function from the BCB build-up data for the rounded thickness and
        /// index. It returns false only when the list is empty, and true otherwise, including after
        /// a thickness error.
        /// </summary>
        private bool GeefBladFunctie(DhRvOpbouwPakketToRevit.BladOpbouw blad, ref string functie, ref int idx)
        {
            bool gerage = true;
            // Rounds the thickness to one decimal through Math.Round, which rounds halves to even.
            // For example, 12.34 gives 12.3, and 12.25 becomes 122.5, which rounds to 122 and
            // gives 12.2.
            double ddddd = System.Math.Round(blad.dikte * 10.0f) / 10.0f;
            functie = geefOpbouwEigenschapUitBCB(ddddd, idx, "Revit_schil");
            // On a thickness error the function stays empty and idx is advanced by one for the
            // caller.
            if (functie == "DikteFout")
            {
                functie = string.Empty; // waarde moet leeg blijven als het niet goed gaat
                idx = idx + 1;
            }
            else if (functie == "lijstleeg")
            {
                functie = string.Empty; // geen default value gebruiken, of andere waarde
                // With an empty list, only a membrane layer gets a function, "Membrane Layer"; any
                // other layer gets none.
                if (DhRvOpbouwPakketToRevit.IsMembrane(blad.functieIndex, ddddd))
                {
                    functie = "Membrane Layer";
                }
                gerage = false;
            }
            return gerage;

        }
    }
}
