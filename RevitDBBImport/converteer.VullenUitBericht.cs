/*
 * Loads the converter's state from an incoming Revit placement message. VulConverteerVanuitBericht
 * parses the message's property bytes and build-up bytes into the static BCBEigenschappen and
 * BCBOpbouwEigenschappen sets. It then calls VulConverteerVanuitBCBEigenschappen to record a
 * family property set per WUID and a property set per material GUID. CheckCategory then remaps the
 * Revit category, and VerwerkUitzonderingen swaps dimension properties for one product kind. Along
 * the way it decides whether an .rfa file is the basis and copies scales, layer and a
 * two-character code onto the converter. ToonDialoogLibraries is separate: it warns that a content
 * library is missing.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using LorsaLin;
using DhBerichtenService;
using DhGeometrie;
using DhGeometrieBewerkingen;
using ZenneZo;
using DhRevitDBBCommon.Family;
using DhRevitDBBCommon.Materialen;
using SolbeDex;
using AlroVik;
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Linq;
#nullable disable
namespace RevitDBBImport
{
  public partial class converteer
  {
    /// <summary>
    /// Builds and shows a modal warning with a single Ok button. The text contains two hyperlinks
    /// taken from ASDVRHelp.GeefLink, and its wording depends on the Revit version number.
    /// </summary>
    public void ToonDialoogLibraries(int VersieNummer)
    {
      // Chooses the value passed to GeefLink by version. For example, 2023 gives 1053, and any
      // version not listed, such as 2020, keeps 1049. The second link always uses 1051.
      int num1 = 1049;
      if (VersieNummer == 2021)
        num1 = 1050;
      else if (VersieNummer == 2022)
        num1 = 1052;
      else if (VersieNummer == 2023)
        num1 = 1053;
      else if (VersieNummer == 2024)
        num1 = 1054;
      var Link1 = ASDVRHelp.GeefLink(num1);
      Link1 = Link1.Trim();
      // The link is trimmed before the comparison. If the help service returns exactly its generic
      // base link, a content download page built from VersieNummer is used instead.
      if (Link1.Equals("https://help.example/help/"))
        Link1 = "https://knowledge.autodesk.com/support/revit-products/downloads/caas/downloads/content/autodesk-revit-" + VersieNummer.ToString() + "-content.html";
      string utilityInputLink1 = Utils.GetHyperlinkText(Link1, "Revit-Libraries");
      string Link2 = ASDVRHelp.GeefLink(1051);
      if (Link2.Equals("https://help.example/help/ "))
        Link2 = "https://help.example/help/0/02/";
      string utilityInputLink2 = Utils.GetHyperlinkText(Link2, "BCB Help");
      var taskDialog = new TaskDialog("Autodesk bibliotheken");
      taskDialog.MainInstruction = "English - Netherlands library ontbreekt!";
      // From 2022 on, both the instruction and the body drop the Netherlands-only wording, and the
      // body names the two content packages to install for that version.
      if (VersieNummer >= 2022)
        taskDialog.MainInstruction = "Library ontbreekt!";
      string str1 = "Een aanvullende Nederlandse Autodesk bibliotheek is niet geïnstalleerd. ";
      string str2 = "Eventueel kan ook gebruik gemaakt worden van de functie 'Get Autodesk Content' via het Revit-menu 'Insert'.";
      if (VersieNummer >= 2022)
      {
        str1 = "Een aanvullende Autodesk bibliotheek is niet geïnstalleerd. ";
        str2 = "Download en installeer: 'US English Content én International English - Netherlands Content for Revit " + VersieNummer.ToString() + "'";
      }
      // The body is joined from the reason, the library link, the alternative hint and the extra
      // help link, with blank lines between them.
      taskDialog.MainContent = str1 + "Deze is vereist voor een optimale werking. De bibliotheken zijn te installeren via onderstaande link.\n\n" + utilityInputLink1 + "\n\n" + str2 + "\n\nAanvullende toelichting: " + utilityInputLink2;
      taskDialog.CommonButtons = TaskDialogCommonButtons.Ok;
      taskDialog.DefaultButton = TaskDialogResult.Ok;
      taskDialog.MainIcon = TaskDialogIcon.TaskDialogIconWarning;
      taskDialog.Show();
    }

    /// <summary>
    /// Geeft aan dat er slechts in éen richting gerekt kan worden
    /// </summary>
    public bool IsRekbaarInEenRichting => this.m_IsRekbaarInEenRichting;

    /// <summary>
    /// Remaps the message's RevitCategory from its placement layer prefix, its upper-cased category
    /// and the family's subcategory. Most remaps also set CategoryNaam in BCBFamilyEigenschappen
    /// for the message's WUID. That entry must already exist, which VulConverteerVanuitBericht
    /// ensures by calling VulConverteerVanuitBCBEigenschappen first. A null message, null category
    /// or empty layer text returns without changes.
    /// </summary>
    public void CheckCategory(ref DhBerichtPlaatsingNaarRevit Bericht)
    {
      if (Bericht == null || Bericht.RevitCategory == null)
        return;
      string str1 = Bericht.PlaatsingsLaag.ToString();
      string str2 = Bericht.RevitCategory.ToString().ToUpper();
      string str3 = string.Empty;
      // str3 stays empty when there is no family property set. The layer 65 and 82 branches then
      // return without changing anything.
      if (this.BCBFamilyEigenschappen != null)
        str3 = this.BCBFamilyEigenschappen[Bericht.WUIDAlsString].SubCategoryNaam;
      if (string.IsNullOrEmpty(str1) || string.IsNullOrEmpty(str2))
        return;
      // The 73.12 and 83.12 test must come before the general 73 branch. Otherwise layer 73.12
      // with Furniture would become Casework instead of Specialty Equipment.
      if (str1.StartsWith("73.12") || str1.StartsWith("83.12"))
      {
        if (str2 == "FURNITURE")
        {
          Bericht.RevitCategory = "Specialty Equipment";
          // str2 is updated as well, so the IFC check below sees the new category in the same
          // pass.
          str2 = "SPECIALTY EQUIPMENT";
          if (this.BCBFamilyEigenschappen != null)
            this.BCBFamilyEigenschappen[Bericht.WUIDAlsString].CategoryNaam = "Specialty Equipment";
        }
        // The IFC class is only changed for a furnishing element whose category is now Specialty
        // Equipment, whether it came in that way or was just remapped.
        if (Bericht.IFCKlasse.ToUpper() == "IFCFURNISHINGELEMENT" && str2 == "SPECIALTY EQUIPMENT")
        {
          Bericht.IFCKlasse = "IfcElectricApplianceType";
        }
      }
      else if (str1.StartsWith("73") && str2 == "FURNITURE")
      {
        Bericht.RevitCategory = "Casework";
        if (this.BCBFamilyEigenschappen == null)
          return;
        this.BCBFamilyEigenschappen[Bericht.WUIDAlsString].CategoryNaam = "Casework";
      }
      else if (str1.StartsWith("YF") && str2 == "GENERIC ANNOTATIONS" && (this.SOLRADEXAanroepType == converteer.eSOLRADEXAanroep.SOLRADEXLijnvormig && Bericht.Omschrijving.StartsWith("bouwkundig kenmerk symbool")))
      {
        Bericht.PlaatsingsLaag = "07";
        Bericht.RevitCategory = "Detail Items";
        if (this.BCBFamilyEigenschappen != null)
          this.BCBFamilyEigenschappen[Bericht.WUIDAlsString].CategoryNaam = "Detail Items";
        this.MaakSOLRADEXLijnvormigePlaatsing();
      }
      else if (str1.StartsWith("65") && str2 == "SPECIALTY EQUIPMENT")
      {
        // Layer 65 Specialty Equipment becomes Fire Protection only when the subcategory is Fire
        // Safety Equipment, compared case-insensitively.
        if (!str3.Equals("Fire Safety Equipment", StringComparison.CurrentCultureIgnoreCase))
          return;
        Bericht.RevitCategory = "Fire Protection";
        if (this.BCBFamilyEigenschappen == null)
          return;
        this.BCBFamilyEigenschappen[Bericht.WUIDAlsString].CategoryNaam = "Fire Protection";
      }
      else
      {
        // The last case is layer 82 Specialty Equipment with subcategory Appliances. Everything
        // else returns unchanged.
        if (!(str1.StartsWith("82") && str2 == "SPECIALTY EQUIPMENT") || !str3.Equals("Appliances", StringComparison.CurrentCultureIgnoreCase))
          return;
        string str4 = Bericht.Omschrijving.ToLower();
        // The lower-cased description must contain one of the keywords. For example, "Flatscreen
        // Televisie" matches and becomes Audio Visual Devices, while "koelkast" keeps its
        // category.
        if (!str4.Contains("televisie") && !str4.Contains("beeld") && !str4.Contains("screen") && !str4.Contains("radio") && !str4.Contains("hifi") && !str4.Contains("geluid"))
          return;
        Bericht.RevitCategory = "Audio Visual Devices";
        if (this.BCBFamilyEigenschappen == null)
          return;
        this.BCBFamilyEigenschappen[Bericht.WUIDAlsString].CategoryNaam = "Audio Visual Devices";
      }
    }

    /// <summary>
    /// Sets the converter up for one message, and the order of steps matters. Static material state
    /// is reset first. The property sets are parsed and distributed before CheckCategory, which
    /// indexes BCBFamilyEigenschappen by WUID. The .rfa basis flags, type names, template override,
    /// main material and exceptions are resolved only after that.
    /// </summary>
    private void VulConverteerVanuitBericht(DhBerichtPlaatsingNaarRevit RevitBericht)
    {
      converteer.ElementMaterial = null;
      converteer.m_StrucMaterialNaam = string.Empty;
      this.Bericht = RevitBericht;
      this.revitClasse = RevitBericht.RevitCategory;
      this.RfaBron = converteer.RfaBronType.None;
      // Storage is the starting guess whenever the message names an .rfa file. It can be
      // overwritten below by BCB or Autodesk.
      if (!string.IsNullOrEmpty(this.Bericht.RfaBestandsnaam))
        this.RfaBron = converteer.RfaBronType.Storage;
      try
      {
        DhByteArray dhByteArray = RevitBericht.GeefBIMDataAlsByteArray();
        // Null or empty data leaves BCBEigenschappen as it was, because it is a static field that
        // keeps the previous message's set.
        if (dhByteArray != null && dhByteArray.Count > 0)
          converteer.BCBEigenschappen = new EigenschapVanDh(dhByteArray);
      }
      catch (Exception ex)
      {
        string message = ex.Message;
        // When parsing fails outside an SOLRADEX call, an empty property set is used. During an SOLRADEX
        // call, the set from before is kept.
        if (!this.SOLRADEXAanroep)
          converteer.BCBEigenschappen = new EigenschapVanDh();
      }
      try
      {
        // A parse failure is ignored, and BCBOpbouwEigenschappen then keeps its earlier value.
        converteer.BCBOpbouwEigenschappen = new OpbouwEigenschapVanDh(RevitBericht.GeefOpbouwDataAlsByteArray());
      }
      catch (Exception ex)
      {
        string message = ex.Message;
      }
      this.VulConverteerVanuitBCBEigenschappen(RevitBericht.WUIDAlsString, RevitBericht.Soort, converteer.BCBEigenschappen);
      this.CheckCategory(ref RevitBericht);
      // FirstOrDefault returns null when a property name is absent. When a name occurs more than
      // once, the first match wins.
      EigenschapDh eigenschapDh1 = converteer.BCBEigenschappen.Eigenschappen.Where<EigenschapDh>(cata => cata.Naam == EigRevitTypeNameOpbouw).FirstOrDefault<EigenschapDh>();
      EigenschapDh eigenschapDh2 = converteer.BCBEigenschappen.Eigenschappen.Where<EigenschapDh>(a => a.Naam == EigRevitType).FirstOrDefault<EigenschapDh>();
      EigenschapDh eigenschapDh3 = converteer.BCBEigenschappen.Eigenschappen.Where<EigenschapDh>(a => a.Naam == EigRevitTypeCatalogContent).FirstOrDefault<EigenschapDh>();
      EigenschapDh eigenschapDh4 = converteer.BCBEigenschappen.Eigenschappen.Where<EigenschapDh>(a => a.Naam == EigRevitTypeCatalogEntry).FirstOrDefault<EigenschapDh>();
      EigenschapDh eigenschapDh5 = null;
      this.RevitTypeCatalogContent = string.Empty;
      bool flag1 = false;
      bool flag2 = false;
      // An .rfa basis is only looked for when there is no catalog-content property. flag3 marks
      // the choose-in-session and draw actions. For those actions, only annotation and detail
      // categories are checked, and only against BCB.
      if (eigenschapDh3 == null)
      {
        bool flag3 = RevitBericht.PlaatsingsActie == DhBerichtPlaatsingNaarRevit.eRevitPlaatsingsActie.KiesOntwerpInSession || RevitBericht.PlaatsingsActie == DhBerichtPlaatsingNaarRevit.eRevitPlaatsingsActie.Tekenen;
        if (!flag3 || RevitBericht.RevitCategory == "Generic Annotations" || RevitBericht.RevitCategory == "Detail Items")
        {
          // BCB is tried first. Autodesk is tried only when BCB fails and the action is not a
          // flag3 action. Either success marks the element as stretchable in one direction.
          flag2 = this.CheckGebruikRfa(RevitBericht, converteer.RfaBronType.BCB);
          if (flag2)
          {
            this.RfaBron = converteer.RfaBronType.BCB;
            this.m_IsRekbaarInEenRichting = true;
          }
          else if (!flag3 && !flag2)
          {
            flag1 = this.CheckGebruikRfa(RevitBericht, converteer.RfaBronType.Autodesk);
            if (flag1)
            {
              this.RfaBron = converteer.RfaBronType.Autodesk;
              this.m_IsRekbaarInEenRichting = true;
            }
          }
          // GebruikRfaBasis is only assigned inside this block. When the block is skipped, it
          // keeps the value it had before.
          this.GebruikRfaBasis = flag1 | flag2;
        }
        if (this.GebruikRfaBasis)
        {
          // Looked up again after the CheckGebruikRfa calls. The basis then also requires an .rfa
          // file-name property.
          eigenschapDh3 = converteer.BCBEigenschappen.Eigenschappen.Where<EigenschapDh>(a => a.Naam == EigRevitTypeCatalogContent).FirstOrDefault<EigenschapDh>();
          eigenschapDh5 = converteer.BCBEigenschappen.Eigenschappen.Where<EigenschapDh>(a => a.Naam == EigRevitRfaFileName).FirstOrDefault<EigenschapDh>();
          this.GebruikRfaBasis = eigenschapDh5 != null;
        }
      }
      // A non-empty catalog content and a non-empty .rfa name are both required to keep the basis.
      // BronIsNativeRfa reflects whichever of these checks ran last.
      if (eigenschapDh3 != null)
      {
        this.RevitTypeCatalogContent = eigenschapDh3.Waarde.ToString();
        this.BronIsNativeRfa = !string.IsNullOrEmpty(this.RevitTypeCatalogContent);
        if (this.GebruikRfaBasis)
          this.GebruikRfaBasis = this.BronIsNativeRfa;
      }
      if (eigenschapDh5 == null)
        eigenschapDh5 = converteer.BCBEigenschappen.Eigenschappen.Where<EigenschapDh>(a => a.Naam == EigRevitRfaFileName).FirstOrDefault<EigenschapDh>();
      if (eigenschapDh5 != null)
      {
        string str = eigenschapDh5.Waarde.ToString();
        if (this.RevitRfaName != str)
          this.RevitRfaName = str;
        this.BronIsNativeRfa = !string.IsNullOrEmpty(this.RevitRfaName);
        if (this.GebruikRfaBasis)
          this.GebruikRfaBasis = this.BronIsNativeRfa;
      }
      if (eigenschapDh2 == null)
        eigenschapDh2 = converteer.BCBEigenschappen.Eigenschappen.Where<EigenschapDh>(a => a.Naam == EigRevitType).FirstOrDefault<EigenschapDh>();
      if (eigenschapDh2 != null)
        this.RevitFamilyTypeName = eigenschapDh2.Waarde.ToString();
      // When there is no catalog content, the catalog-entry property fills eigenschapDh3. The
      // family type name, when set, takes precedence over the entry. For example, type "A" and
      // entry "B" give an entry of "A".
      if (eigenschapDh3 == null)
        eigenschapDh3 = converteer.BCBEigenschappen.Eigenschappen.Where<EigenschapDh>(a => a.Naam == EigRevitTypeCatalogEntry).FirstOrDefault<EigenschapDh>();
      if (eigenschapDh3 != null)
      {
        if (eigenschapDh4 != null && string.IsNullOrEmpty(this.RevitFamilyTypeName))
          this.RevitTypeCatalogEntry = eigenschapDh4.Waarde.ToString();
        if (!string.IsNullOrEmpty(this.RevitFamilyTypeName))
        {
          converteer.ConversieLogBronVariabele = EigRevitType;
          this.RevitTypeCatalogEntry = this.RevitFamilyTypeName;
        }
      }
      if (eigenschapDh1 == null)
        eigenschapDh1 = converteer.BCBEigenschappen.Eigenschappen.Where<EigenschapDh>(a => a.Naam == EigRevitTypeNameOpbouw).FirstOrDefault<EigenschapDh>();
      if (eigenschapDh1 != null)
        this.RevitFamilyTypeNameOpbouw = eigenschapDh1.Waarde.ToString();
      else
        this.RevitFamilyTypeNameOpbouw = string.Empty;
      this.RevitFamilyOmschrijving = string.Empty;
      EigenschapDh eigenschapDh6 = converteer.BCBEigenschappen.Eigenschappen.Where<EigenschapDh>(a => a.Naam == EigRevitTypeName).FirstOrDefault<EigenschapDh>();
      if (eigenschapDh6 != null)
        this.RevitFamilyOmschrijving = eigenschapDh6.Waarde.ToString();
      try
      {
        // Copies the category from the current .rfa data onto this WUID's family entry. Any
        // exception here is ignored.
        if (this.CurrentRfaData != null)
          this.BCBFamilyEigenschappen[RevitBericht.WUIDAlsString].CategoryNaam = this.CurrentRfaData.CategoryRfa;
      }
      catch (Exception ex)
      {
        string message = ex.Message;
      }
      string str1 = string.Empty;
      // When the message carries no file name, the path is built as the directory of
      // RfaBronFileName plus RevitRfaName plus ".rfa". For example, "C:\lib\x.rfa" and "Deur" give
      // "C:\lib\Deur.rfa". With no directory the path becomes the relative "Deur.rfa". A missing
      // file clears the name, but BronIsNativeRfa is still set.
      if (this.GebruikRfaBasis && eigenschapDh3 != null)
      {
        if (string.IsNullOrEmpty(RevitBericht.RfaBestandsnaam))
        {
          if (!string.IsNullOrEmpty(this.RfaBronFileName))
            str1 = Path.GetDirectoryName(this.RfaBronFileName);
          RevitBericht.RfaBestandsnaam = Path.Combine(str1, this.RevitRfaName) + ".rfa";
          if (!File.Exists(RevitBericht.RfaBestandsnaam))
            RevitBericht.RfaBestandsnaam = string.Empty;
          this.BronIsNativeRfa = true;
        }
      }
      if (this.GebruikBCBRfaUitStorage)
        this.FamilyParametersReadOnly = false;
      EigenschapDh eigenschapDh7 = null;
      this.BcbRevitTemplateOverride = string.Empty;
      // With an .rfa basis, the parameters become editable and the template override is not read.
      // Otherwise the override value is read.
      if (this.GebruikRfaBasis)
      {
        this.FamilyParametersReadOnly = false;
        RevitBericht.FamilyParametersReadOnly = false;
      }
      else
      {
        eigenschapDh7 = converteer.BCBEigenschappen.Eigenschappen.Where<EigenschapDh>(a => a.Naam == CYMELIA.BerichtenGenerator.RevitTemplateOverrideItemNaam).FirstOrDefault<EigenschapDh>();
        if (eigenschapDh7 != null)
          this.BcbRevitTemplateOverride = eigenschapDh7.Waarde.ToString();
      }
      if (RevitBericht.Inhoud != null)
        this.BcbGeometrie = RevitBericht.Inhoud.Container;
      // The override property is removed from the shared set after reading, so later users of
      // BCBEigenschappen no longer see it.
      if (!string.IsNullOrEmpty(this.BcbRevitTemplateOverride))
        converteer.BCBEigenschappen.Eigenschappen.Remove(eigenschapDh7);
      // The main material is matched by the characteristic raw-material name when one is known.
      // Otherwise the first material in the dictionary's enumeration is used. An empty dictionary
      // leaves it unchanged.
      string naam = converteer.KenmerkendeGrondstofNaam;
      if (!string.IsNullOrEmpty(naam))
      {
        this.IModelleer.HoofdmateriaalId = DhRvGrondstofEigenschappen.GeefMateriaalIdBijNaam(this.BCBGrondstoffenEigenschappen, naam);
      }
      else
      {
        foreach (DhRvGrondstofEigenschappen grondstofEigenschappen in this.BCBGrondstoffenEigenschappen.Values)
        {
          this.IModelleer.HoofdmateriaalId = grondstofEigenschappen.MateriaalId;
          break;
        }
      }
      // Resets the rotation to zero, replacing any value that VulConverteerVanuitBCBEigenschappen
      // derived from afbeeldrichting.
      this.IModelleer.X_Rotatie = 0.0;
      this.VerwerkUitzonderingen(RevitBericht);
      this.Is2DConversieGewenst = RevitBericht.Is2DConversieGewenst;
      this.Forceer = RevitBericht.Forceer;
      this.CoarseSchaal = RevitBericht.CoarseSchaal;
      this.MediumSchaal = RevitBericht.MediumSchaal;
      this.FineSchaal = RevitBericht.FineSchaal;
      this.PlaatsingsLaag = RevitBericht.PlaatsingsLaag;
      this.VulMateriaalOverride = RevitBericht.VulMateriaalOverride;
      // The code is the first two characters of the layer, with a single character padded by a
      // leading zero. For example, "73.12" gives "73" and "7" gives "07". An empty layer stays
      // empty.
      this.NlSfbCode = RevitBericht.PlaatsingsLaag;
      if (this.NlSfbCode.Count<char>() > 2)
        this.NlSfbCode = this.NlSfbCode.Substring(0, 2);
      if (this.NlSfbCode.Count<char>() == 1)
        this.NlSfbCode = this.NlSfbCode.Insert(0, "0");
      converteer.ContentDistributorId = this.SOLRADEXAanroep ? "solradex" : "bcb";
    }

    /// <summary>
    /// Only acts on the lichtstraat kind in the Windows category. Width prefers inbouwbreedte over
    /// breedte, depth prefers inbouwdiepte over diepte, and height is optional. Without both width
    /// and depth nothing changes.
    /// </summary>
    private void VerwerkUitzonderingen(DhBerichtPlaatsingNaarRevit RevitBericht)
    {
      if (!(RevitBericht.Soort == "lichtstraat") || !(RevitBericht.RevitCategory == "Windows"))
        return;
      EigenschapDh dimEigenschap1 = this.GeefDimEigenschap("inbouwbreedte", null);
      if (dimEigenschap1 == null)
        dimEigenschap1 = this.GeefDimEigenschap("breedte", null);
      EigenschapDh dimEigenschap2 = this.GeefDimEigenschap("inbouwdiepte", null);
      if (dimEigenschap2 == null)
        dimEigenschap2 = this.GeefDimEigenschap("diepte", null);
      EigenschapDh dimEigenschap3 = this.GeefDimEigenschap("hoogte", null);
      if (dimEigenschap2 == null || dimEigenschap1 == null)
        return;
      double n1 = 0.0;
      double n2 = 0.0;
      bool flag;
      // n1 is the height when present, and otherwise the depth. The method stops if that value
      // cannot be parsed.
      if (dimEigenschap3 != null)
        flag = dimEigenschap3.GeefDoubleWaarde(dimEigenschap3.Waarde, out n1);
      else
        flag = dimEigenschap2.GeefDoubleWaarde(dimEigenschap2.Waarde, out n1);
      if (!flag)
        return;
      dimEigenschap2.GeefDoubleWaarde(dimEigenschap2.Waarde, out n2);
      // With a height property, nothing changes when height is at least the depth. Without one,
      // the swap always happens. For example, hoogte 300 and diepte 1200 swap the names of the two
      // properties.
      if (n1 >= n2 && dimEigenschap3 != null)
        return;
      // The properties are removed and re-added at the end of the list, which changes the order
      // that later FirstOrDefault lookups see.
      converteer.BCBEigenschappen.Eigenschappen.Remove(dimEigenschap1);
      converteer.BCBEigenschappen.Eigenschappen.Remove(dimEigenschap2);
      string strAfmeting = "hoogte";
      if (dimEigenschap3 != null)
      {
        converteer.BCBEigenschappen.Eigenschappen.Remove(dimEigenschap3);
        strAfmeting = dimEigenschap3.NaamEx;
      }
      string nameEx = dimEigenschap2.NaamEx;
      string name1 = "hoogte";
      if (dimEigenschap3 != null)
        name1 = dimEigenschap3.Naam;
      string name2 = dimEigenschap2.Naam;
      // The depth property takes the height's names, and the height takes the depth's. Without a
      // height property, the depth is simply renamed to "hoogte".
      dimEigenschap2.NaamEx = strAfmeting;
      if (dimEigenschap3 != null)
        dimEigenschap3.NaamEx = nameEx;
      dimEigenschap2.Naam = name1;
      if (dimEigenschap3 != null)
        dimEigenschap3.Naam = name2;
      dimEigenschap1.NaamEx = "breedte (mm)";
      dimEigenschap1.Naam = "breedte";
      converteer.BCBEigenschappen.Eigenschappen.Add(dimEigenschap1);
      converteer.BCBEigenschappen.Eigenschappen.Add(dimEigenschap2);
      if (dimEigenschap3 != null)
        converteer.BCBEigenschappen.Eigenschappen.Add(dimEigenschap3);
      // Supplies a type-name pattern from series, width and height when no build-up type name was
      // given.
      if (string.IsNullOrEmpty(this.RevitFamilyTypeNameOpbouw))
        this.RevitFamilyTypeNameOpbouw = "[serie] [breedte]x[hoogte]";
    }

    /// <summary>
    /// Clears and then re-reads catalog content, .rfa name, catalog entry and template override
    /// from the given set. It also sets the main material and rotation, and fills the per-WUID and
    /// per-material property sets that CheckCategory and the material lookups rely on.
    /// </summary>
    public void VulConverteerVanuitBCBEigenschappen(
      string Wuid,
      string Soort,
      EigenschapVanDh BCBEigenschappen)
    {
      this.RevitTypeCatalogContent = string.Empty;
      this.RevitRfaName = string.Empty;
      this.RevitTypeCatalogEntry = string.Empty;
      EigenschapDh eigenschapDh1 = BCBEigenschappen.Eigenschappen.Where<EigenschapDh>(cata => cata.Naam == EigRevitTypeCatalogContent).FirstOrDefault<EigenschapDh>();
      if (eigenschapDh1 != null)
        this.RevitTypeCatalogContent = eigenschapDh1.Waarde.ToString();
      EigenschapDh eigenschapDh2 = BCBEigenschappen.Eigenschappen.Where<EigenschapDh>(cata => cata.Naam == EigRevitRfaFileName).FirstOrDefault<EigenschapDh>();
      if (eigenschapDh2 != null)
      {
        string str = eigenschapDh2.Waarde.ToString();
        this.RevitRfaName = str;
      }
      EigenschapDh eigenschapDh3 = BCBEigenschappen.Eigenschappen.Where<EigenschapDh>(cata => cata.Naam == EigRevitTypeCatalogEntry).FirstOrDefault<EigenschapDh>();
      if (eigenschapDh3 != null)
        this.RevitTypeCatalogEntry = eigenschapDh3.Waarde.ToString();
      EigenschapDh eigenschapDh4 = BCBEigenschappen.Eigenschappen.Where<EigenschapDh>(cata => cata.Naam == CYMELIA.BerichtenGenerator.RevitTemplateOverrideItemNaam).FirstOrDefault<EigenschapDh>();
      this.BcbRevitTemplateOverride = string.Empty;
      if (eigenschapDh4 != null)
        this.BcbRevitTemplateOverride = eigenschapDh4.Waarde.ToString();
      string naam = converteer.KenmerkendeGrondstofNaam;
      if (!string.IsNullOrEmpty(naam))
        this.IModelleer.HoofdmateriaalId = DhRvGrondstofEigenschappen.GeefMateriaalIdBijNaam(this.BCBGrondstoffenEigenschappen, naam);
      EigenschapDh eigenschapDh5 = BCBEigenschappen.Eigenschappen.Where<EigenschapDh>(eig => eig.Naam == "afbeeldrichting").FirstOrDefault<EigenschapDh>();
      if (eigenschapDh5 != null)
      {
        try
        {
          // The afbeeldrichting value is parsed and passed through Utils.DToR. If parsing fails,
          // the earlier rotation is kept.
          this.IModelleer.X_Rotatie = Utils.DToR(Utils.doubleParse(eigenschapDh5.Waarde.ToString()));
        }
        catch (Exception ex)
        {
          string message = ex.Message;
        }
      }
      // Stores every property under its ParameterNaam, or under Naam when that is empty, and adds
      // the set under Wuid. These names are read before the loop below strips material prefixes,
      // so prefixed names land here unchanged.
      DhRvFamEigenschappen grondstofEigenschappen1 = new DhRvFamEigenschappen(Wuid, Soort.Trim());
      foreach (EigenschapDh eigenschap in BCBEigenschappen.Eigenschappen)
      {
        string parameterNaam = eigenschap.ParameterNaam;
        if (string.IsNullOrEmpty(parameterNaam))
          parameterNaam = eigenschap.Naam;
        grondstofEigenschappen1.ZetEigenschapWaarde(parameterNaam, eigenschap.WaardeType, eigenschap.Waarde);
      }
      this.BCBFamilyEigenschappen.Add(Wuid, grondstofEigenschappen1);
      // Properties named "guid_rest" belong to a material. Names whose first part is not a GUID
      // are skipped.
      List<EigenschapDh> list = BCBEigenschappen.Eigenschappen.Where<EigenschapDh>(eig => eig.Naam.Contains("_")).ToList<EigenschapDh>();
      List<Guid> guidList = new List<Guid>();
      DhRvGrondstofEigenschappen grondstofEigenschappen2 = null;
      foreach (EigenschapDh eigenschapDh6 in list)
      {
        string[] strArray = eigenschapDh6.Naam.Split('_');
        if (strArray.Length >= 2)
        {
          Guid result = Guid.Empty;
          if (Guid.TryParse(strArray[0], out result))
          {
            // The first time a GUID appears, a new material set is created and registered. On a
            // repeat, the code switches back to the registered set if the current set belongs to a
            // different GUID.
            if (!guidList.Contains(result))
            {
              grondstofEigenschappen2 = new DhRvGrondstofEigenschappen(result);
              guidList.Add(result);
              if (grondstofEigenschappen2 != null)
                this.BCBGrondstoffenEigenschappen.Add(result, grondstofEigenschappen2);
            }
            else if (grondstofEigenschappen2.MateriaalId != result)
              grondstofEigenschappen2 = DhRvGrondstofEigenschappen.GeefGrondstofEigBijMateriaalId(this.BCBGrondstoffenEigenschappen, result);
            // Strips the GUID prefix and rejoins the remaining parts with "_", so
            // "{guid}_dichtheid_kg" becomes "dichtheid_kg". This renames the shared property in
            // BCBEigenschappen itself.
            eigenschapDh6.Naam = strArray[1];
            for (int index = 2; index < strArray.Length; ++index)
              eigenschapDh6.Naam = eigenschapDh6.Naam + "_" + strArray[index];
            grondstofEigenschappen2.ZetEigenschapWaarde(eigenschapDh6.Naam, eigenschapDh6.WaardeType, eigenschapDh6.Waarde);
          }
        }
      }
    }
  }
}
