/*
 * Decides how an imported object is typed for Revit, and reads and writes a few named string
 * properties in BCBEigenschappen.Eigenschappen for the converteer instance. A static rule chain
 * maps a Revit category, description, freedom directions, placement action and class name to a
 * DhRevitObjectTypering, and can rewrite the class name through its ref parameter. The setters for
 * serie, MeetDataString, PNGImageString and IFCClass share one pattern: find the first property
 * with that name, choose between the old and new value, remove the old entry and append a new
 * EigenschapDh. The matching getters read the first entry back. The IFC helpers normalise a class
 * name against IFC4 entity tables and predefined-type mappings, and cache the corrected name in
 * m_ifcclasscorrect, so the first corrected class is reused by later calls on the same instance.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using DhBerichtenService;
using DhBerichtenService.Schemas;
using ZenneZo;
using AlroVik;
using DhRevitCommon.ExtensiondataSchemas;
using Autodesk.Revit.UI;
using DhGeometrie;
using DhHelpers;
using System.Drawing;
using System.IO;
using Autodesk.Revit.UI.Selection;
using System.Windows.Forms;


namespace RevitDBBImport
{
  public partial class converteer
  {
    /// <summary>
    /// Onze conversierules die bepalen hoe we een BCBClass willen omrekenen naar Revit Family
    /// </summary>
    /// <returns></returns>
    public static ZenneZo.DhBCBclassNaarRevit.DhRevitObjectTypering BepaalConversieTyperingFunc(string RevitCategory, string Omschrijving, DhGeRichtingen VrijheidsRichtingen, DhBerichtPlaatsingNaarRevit.eRevitPlaatsingsActie PlaatsingsActie, ref string BCBClassName)
    {
      // Rules are tried in a fixed order and the first match returns: the RVTDETAIL class first,
      // then the reference-point and draag-object placement actions, then the RVTCOLUMN/RVTBEAM
      // class names, and only then the category switch. So an RVTDETAIL object placed as a
      // reference point still becomes a detail, and Electrical Fixtures gives the same generic
      // detail model here as it does in the switch.
      if (BCBClassName == "RVTDETAIL")
      {
        if (RevitCategory == "Electrical Fixtures")
        {
          return ZenneZo.DhBCBclassNaarRevit.DhRevitObjectTypering.revittyperingGeneriekDetailModel;
        }
        return ZenneZo.DhBCBclassNaarRevit.DhRevitObjectTypering.revittyperingDetail;
      }
      if (PlaatsingsActie == DhBerichtPlaatsingNaarRevit.eRevitPlaatsingsActie.PLAATSING3D_REFERENTIEPUNT)
      {
        // Bij referentiepunt willen we alleen het type element aanmaken, we willen de entity niet echt aanmaken.
        return ZenneZo.DhBCBclassNaarRevit.DhRevitObjectTypering.RevittyperingReferentiepunt;
      }
      // A draag object is always typed as a beam, whatever its category or class name, unless its
      // class is RVTDETAIL.
      if (PlaatsingsActie == DhBerichtPlaatsingNaarRevit.eRevitPlaatsingsActie.PLAATSING3D_DRAAG_OBJECT)
      {
        return ZenneZo.DhBCBclassNaarRevit.DhRevitObjectTypering.revittyperingBalk;
      }
      // An explicit class name overrides the category: for example, category Walls with class
      // RVTBEAM gives structural framing, not a wall.
      if (BCBClassName == "RVTCOLUMN")
        return ZenneZo.DhBCBclassNaarRevit.DhRevitObjectTypering.revittyperingOngeladenStructuralColumn;
      if (BCBClassName == "RVTBEAM")
        return ZenneZo.DhBCBclassNaarRevit.DhRevitObjectTypering.revittyperingOngeladenStructuralFraming;
      // Category names are matched exactly and case-sensitively. A null or unlisted category
      // matches no case and falls through to NietGespecificeerd after the switch.
      switch (RevitCategory)
      {
        case "Air Terminals":
          return ZenneZo.DhBCBclassNaarRevit.DhRevitObjectTypering.revittyperingNietGespecificeerd;
        case "Areas":
          return ZenneZo.DhBCBclassNaarRevit.DhRevitObjectTypering.revittyperingNietGespecificeerd;
        case "Cable Tray Fittings":
          return ZenneZo.DhBCBclassNaarRevit.DhRevitObjectTypering.revittyperingGenericModelSparen;
        case "Cable Trays":
          return ZenneZo.DhBCBclassNaarRevit.DhRevitObjectTypering.revittyperingNietGespecificeerd;
        case "Casework":
          return ZenneZo.DhBCBclassNaarRevit.DhRevitObjectTypering.revittyperingGenericModelSparen;
        case "Ceilings":
          return ZenneZo.DhBCBclassNaarRevit.DhRevitObjectTypering.revittyperingNietGespecificeerd;
        // Besides returning the typering, the class name is set to RVTCOLUMN and handed back to
        // the caller through ref, so the caller sees the same class as when RVTCOLUMN had been
        // passed in.
        case "Columns":
          {
            BCBClassName = "RVTCOLUMN";
            return ZenneZo.DhBCBclassNaarRevit.DhRevitObjectTypering.revittyperingOngeladenStructuralColumn;
          }
        case "Communication Devices":
          return ZenneZo.DhBCBclassNaarRevit.DhRevitObjectTypering.revittyperingGenericModelSparen;
        case "Conduit Fittings":
          return ZenneZo.DhBCBclassNaarRevit.DhRevitObjectTypering.revittyperingGenericModelSparen;
        case "Conduits":
          return ZenneZo.DhBCBclassNaarRevit.DhRevitObjectTypering.revittyperingNietGespecificeerd;
        case "Curtain Panels":
          return ZenneZo.DhBCBclassNaarRevit.DhRevitObjectTypering.revittyperingNietGespecificeerd;
        case "Curtain Systems":
          // Curtain Systems map to the door typering, not to a wall or curtain typering.
          return ZenneZo.DhBCBclassNaarRevit.DhRevitObjectTypering.RevittyperingDoor;
        case "Curtain Wall Mullions":
          return ZenneZo.DhBCBclassNaarRevit.DhRevitObjectTypering.revittyperingNietGespecificeerd;
        case "Data Devices":
          return ZenneZo.DhBCBclassNaarRevit.DhRevitObjectTypering.revittyperingGenericModelSparen;
        case "Detail Items":
          return ZenneZo.DhBCBclassNaarRevit.DhRevitObjectTypering.revittyperingDetail;
        case "Doors":
          {
            // The description is lower-cased before matching, so "Roldeur 3m" counts. Such doors
            // become generic models, and the caller's class name becomes Generic Models through
            // ref.
            if (Omschrijving.ToLowerInvariant().Contains("overheaddeur") ||
                Omschrijving.ToLowerInvariant().Contains("rolhefdeur") ||
                Omschrijving.ToLowerInvariant().Contains("roldeur"))
            {
              BCBClassName = "Generic Models";
              RevitCategory = "Generic Models";
              return ZenneZo.DhBCBclassNaarRevit.DhRevitObjectTypering.revittyperingGenericModelSparen;
            }
            else
              return ZenneZo.DhBCBclassNaarRevit.DhRevitObjectTypering.RevittyperingDoor;
          }
        case "Duct Accessories":
          return ZenneZo.DhBCBclassNaarRevit.DhRevitObjectTypering.revittyperingGenericModelSparen;
        case "Duct Fittings":
          return ZenneZo.DhBCBclassNaarRevit.DhRevitObjectTypering.revittyperingGenericModelSparen;
        case "Duct Insulations":
          return ZenneZo.DhBCBclassNaarRevit.DhRevitObjectTypering.revittyperingGenericModelSparen;
        case "Duct Linings":
          return ZenneZo.DhBCBclassNaarRevit.DhRevitObjectTypering.revittyperingGenericModelSparen;
        case "Duct Placeholders":
          return ZenneZo.DhBCBclassNaarRevit.DhRevitObjectTypering.revittyperingNietGespecificeerd;
        case "Ducts":
          return ZenneZo.DhBCBclassNaarRevit.DhRevitObjectTypering.revittyperingGenericModelSparen;
        case "Electrical Equipment":
          return ZenneZo.DhBCBclassNaarRevit.DhRevitObjectTypering.revittyperingNietGespecificeerd;
        case "Electrical Fixtures":
          return ZenneZo.DhBCBclassNaarRevit.DhRevitObjectTypering.revittyperingGeneriekDetailModel;
        case "Entourage":
          return ZenneZo.DhBCBclassNaarRevit.DhRevitObjectTypering.revittyperingNietGespecificeerd;
        case "Fire Alarm Devices":
          return ZenneZo.DhBCBclassNaarRevit.DhRevitObjectTypering.revittyperingNietGespecificeerd;
        case "Flex Ducts":
          return ZenneZo.DhBCBclassNaarRevit.DhRevitObjectTypering.revittyperingNietGespecificeerd;
        case "Flex Pipes":
          return ZenneZo.DhBCBclassNaarRevit.DhRevitObjectTypering.revittyperingNietGespecificeerd;
        case "Floors":
          return ZenneZo.DhBCBclassNaarRevit.DhRevitObjectTypering.RevittyperingFloor;
        case "Furniture":
          return ZenneZo.DhBCBclassNaarRevit.DhRevitObjectTypering.RevittyperingFurniture;
        case "Furniture Systems":
          return ZenneZo.DhBCBclassNaarRevit.DhRevitObjectTypering.revittyperingNietGespecificeerd;
        case "Generic Models":
          return ZenneZo.DhBCBclassNaarRevit.DhRevitObjectTypering.revittyperingGenericModelSparen;
        case "Generic Models WPB":
          // Generic Models WPB gives a separate typering from plain Generic Models.
          return ZenneZo.DhBCBclassNaarRevit.DhRevitObjectTypering.revittyperingGenericModelSparenZonderZichtbaarheidsWijziging;
        case "HVAC Zones":
          return ZenneZo.DhBCBclassNaarRevit.DhRevitObjectTypering.revittyperingNietGespecificeerd;
        case "Lighting Devices":
          return ZenneZo.DhBCBclassNaarRevit.DhRevitObjectTypering.revittyperingGenericModelSparen;
        case "Lighting Fixtures":
          return ZenneZo.DhBCBclassNaarRevit.DhRevitObjectTypering.revittyperingGenericModelSparen;
        case "Lines":
          return ZenneZo.DhBCBclassNaarRevit.DhRevitObjectTypering.revittyperingNietGespecificeerd;
        case "Mass":
          return ZenneZo.DhBCBclassNaarRevit.DhRevitObjectTypering.revittyperingNietGespecificeerd;
        case "Mechanical Equipment":
          return ZenneZo.DhBCBclassNaarRevit.DhRevitObjectTypering.revittyperingNietGespecificeerd;
        case "Nurse Call Devices":
          return ZenneZo.DhBCBclassNaarRevit.DhRevitObjectTypering.revittyperingNietGespecificeerd;
        case "Parking":
          return ZenneZo.DhBCBclassNaarRevit.DhRevitObjectTypering.revittyperingNietGespecificeerd;
        case "Parts":
          return ZenneZo.DhBCBclassNaarRevit.DhRevitObjectTypering.revittyperingNietGespecificeerd;
        case "Pipe Accessories":
          return ZenneZo.DhBCBclassNaarRevit.DhRevitObjectTypering.revittyperingNietGespecificeerd;
        case "Pipe Fittings":
          return ZenneZo.DhBCBclassNaarRevit.DhRevitObjectTypering.revittyperingNietGespecificeerd;
        case "Pipe Insulations":
          return ZenneZo.DhBCBclassNaarRevit.DhRevitObjectTypering.revittyperingNietGespecificeerd;
        case "Pipe Placeholders":
          return ZenneZo.DhBCBclassNaarRevit.DhRevitObjectTypering.revittyperingNietGespecificeerd;
        case "Pipes":
          return ZenneZo.DhBCBclassNaarRevit.DhRevitObjectTypering.revittyperingNietGespecificeerd;
        case "Planting":
          return ZenneZo.DhBCBclassNaarRevit.DhRevitObjectTypering.revittyperingNietGespecificeerd;
        case "Plumbing Fixtures":
          return ZenneZo.DhBCBclassNaarRevit.DhRevitObjectTypering.RevittyperingPlumbingFixture;
        case "Railings":
          return ZenneZo.DhBCBclassNaarRevit.DhRevitObjectTypering.revittyperingGenericModelSparen;
        case "Ramps":
          return ZenneZo.DhBCBclassNaarRevit.DhRevitObjectTypering.revittyperingNietGespecificeerd;
        case "Raster Images":
          return ZenneZo.DhBCBclassNaarRevit.DhRevitObjectTypering.revittyperingNietGespecificeerd;
        case "Roads":
          return ZenneZo.DhBCBclassNaarRevit.DhRevitObjectTypering.revittyperingNietGespecificeerd;
        case "Roofs":
          return ZenneZo.DhBCBclassNaarRevit.DhRevitObjectTypering.revittyperingRoof;
        case "Rooms":
          return ZenneZo.DhBCBclassNaarRevit.DhRevitObjectTypering.revittyperingRoom;
        // The singular "Area" is a different key from "Areas" above, and it is the only category
        // that yields the Revit area typering.
        case "Area":
          return ZenneZo.DhBCBclassNaarRevit.DhRevitObjectTypering.revittyperingRevitArea;
        case "Security Devices":
          return ZenneZo.DhBCBclassNaarRevit.DhRevitObjectTypering.revittyperingNietGespecificeerd;
        case "Shaft Openings":
          return ZenneZo.DhBCBclassNaarRevit.DhRevitObjectTypering.revittyperingNietGespecificeerd;
        case "Site":
          return ZenneZo.DhBCBclassNaarRevit.DhRevitObjectTypering.revittyperingTopography;
        case "Spaces":
          return ZenneZo.DhBCBclassNaarRevit.DhRevitObjectTypering.revittyperingNietGespecificeerd;
        case "Specialty Equipment":
          return ZenneZo.DhBCBclassNaarRevit.DhRevitObjectTypering.revittyperingNietGespecificeerd;
        case "Sprinklers":
          return ZenneZo.DhBCBclassNaarRevit.DhRevitObjectTypering.revittyperingNietGespecificeerd;
        case "Stairs":
          return ZenneZo.DhBCBclassNaarRevit.DhRevitObjectTypering.revittyperingStair;
        case "Structural Area Reinforcement":
          return ZenneZo.DhBCBclassNaarRevit.DhRevitObjectTypering.revittyperingNietGespecificeerd;
        case "Structural Beam Systems":
          return ZenneZo.DhBCBclassNaarRevit.DhRevitObjectTypering.revittyperingOngeladenStructuralFraming;
        case "Structural Columns":
          {
            // Same rewrite as Columns, so both column categories hand RVTCOLUMN back to the
            // caller.
            BCBClassName = "RVTCOLUMN";
            return ZenneZo.DhBCBclassNaarRevit.DhRevitObjectTypering.revittyperingOngeladenStructuralColumn;
          }
        case "Structural Connections":
          return ZenneZo.DhBCBclassNaarRevit.DhRevitObjectTypering.revittyperingNietGespecificeerd;
        case "Structural Foundations":
          // Any freedom direction makes a foundation a framing member. With none it becomes a
          // footing, and the class name is rewritten to RVTFOOTING for the caller.
          if (VrijheidsRichtingen.Count > 0)
            return ZenneZo.DhBCBclassNaarRevit.DhRevitObjectTypering.revittyperingOngeladenStructuralFraming;
          else
          {
            BCBClassName = "RVTFOOTING";
            return ZenneZo.DhBCBclassNaarRevit.DhRevitObjectTypering.revittyperingOngeladenStructuralFoundation;
          }
        case "Structural Framing":
          // Within Structural Framing the placement action decides: a full column placement turns
          // the object into a column with class RVTCOLUMN, a full beam placement keeps it as
          // framing, and other actions fall back to a generic model.
          if (PlaatsingsActie == DhBerichtPlaatsingNaarRevit.eRevitPlaatsingsActie.PLAATSING3D_VOLLEDIG_KOLOM)
          {
            BCBClassName = "RVTCOLUMN";
            return ZenneZo.DhBCBclassNaarRevit.DhRevitObjectTypering.revittyperingOngeladenStructuralColumn;
          }
          else if (PlaatsingsActie == DhBerichtPlaatsingNaarRevit.eRevitPlaatsingsActie.PLAATSING3D_VOLLEDIG_BALK)
          {
            return ZenneZo.DhBCBclassNaarRevit.DhRevitObjectTypering.revittyperingOngeladenStructuralFraming;
          }
          else if (PlaatsingsActie == DhBerichtPlaatsingNaarRevit.eRevitPlaatsingsActie.PLAATSING3D_REFERENTIEPUNT)
          {
            return ZenneZo.DhBCBclassNaarRevit.DhRevitObjectTypering.revittyperingOngeladenStructuralFraming;
          }
          return ZenneZo.DhBCBclassNaarRevit.DhRevitObjectTypering.revittyperingGenericModelSparen;
        case "Structural Path Reinforcement":
          return ZenneZo.DhBCBclassNaarRevit.DhRevitObjectTypering.revittyperingNietGespecificeerd;
        case "Structural Rebar":
          return ZenneZo.DhBCBclassNaarRevit.DhRevitObjectTypering.revittyperingNietGespecificeerd;
        case "Structural Stiffeners":
          return ZenneZo.DhBCBclassNaarRevit.DhRevitObjectTypering.revittyperingNietGespecificeerd;
        case "Structural Trusses":
          return ZenneZo.DhBCBclassNaarRevit.DhRevitObjectTypering.revittyperingNietGespecificeerd;
        case "Telephone Devices":
          return ZenneZo.DhBCBclassNaarRevit.DhRevitObjectTypering.revittyperingNietGespecificeerd;
        case "Topography":
          return ZenneZo.DhBCBclassNaarRevit.DhRevitObjectTypering.revittyperingTopography;
        case "Walls":
          return ZenneZo.DhBCBclassNaarRevit.DhRevitObjectTypering.revittyperingWall;
        case "Windows":
          return ZenneZo.DhBCBclassNaarRevit.DhRevitObjectTypering.revittyperingWindow;
        case "Wires":
          return ZenneZo.DhBCBclassNaarRevit.DhRevitObjectTypering.revittyperingNietGespecificeerd;
      }
      return ZenneZo.DhBCBclassNaarRevit.DhRevitObjectTypering.revittyperingNietGespecificeerd;
    }

    /// <summary>
    /// Serie ophalen en wijzigen voor gebruik in materiaalbeheree
    /// </summary>
    /// <param name="waarde"></param>
    public bool ZetSerie(String waarde, bool overschrijf)
    {
      // Only the first property named serie is considered. An empty stored value forces
      // overschrijf on, so it is always replaced. Example: stored "A", waarde "B" and overschrijf
      // false keeps "A"; with overschrijf true the result is "B"; an empty waarde keeps "A" either
      // way.
      EigenschapDh eigenschap = BCBEigenschappen.Eigenschappen.Where(cata => cata.Naam == "serie").FirstOrDefault();
      if (eigenschap != null)
      {
        if (String.IsNullOrEmpty(eigenschap.Waarde.ToString()))
        {
          overschrijf = true;
        }
        if (String.IsNullOrEmpty(waarde))
        {
          waarde = eigenschap.Waarde.ToString();
        }
        if (overschrijf == false && !String.IsNullOrEmpty(eigenschap.Waarde.ToString()))
        {
          waarde = eigenschap.Waarde.ToString();
        }
        // The old entry is removed before the emptiness check below, so when both the old and the
        // new value are empty the property disappears and false is returned.
        BCBEigenschappen.Eigenschappen.Remove(eigenschap);
      }

      if (String.IsNullOrEmpty(waarde))
      {
        return false;
      }
      // The chosen value is stored as a new entry appended to the end of the list; the old object
      // is not reused.
      eigenschap = new EigenschapDh("serie", "Onbekend", waarde, "", false, ParameterSoort.String, true);
      BCBEigenschappen.Eigenschappen.Add(eigenschap);

      // This lookup finds an entry whenever any serie property exists, so on this path the method
      // returns true.
      eigenschap = BCBEigenschappen.Eigenschappen.Where(cata => cata.Naam == "serie").FirstOrDefault();
      if (eigenschap != null)
      {
          return true;
      }

      return false;
    }

    /// <summary>
    /// MeetData ophalen en wijzigen
    /// </summary>
    /// <param name="waarde"></param>
    public bool ZetMeetData(String waarde, bool overschrijf)
    {
      // Applies the same keep-or-overwrite choice as ZetSerie, here for the MeetDataString
      // property.
      EigenschapDh eigenschap = BCBEigenschappen.Eigenschappen.Where(a => a.Naam == "MeetDataString").FirstOrDefault();
      if (eigenschap != null)
      {
        if (String.IsNullOrEmpty(eigenschap.Waarde.ToString()))
        {
          overschrijf = true;
        }
        if (String.IsNullOrEmpty(waarde))
        {
          waarde = eigenschap.Waarde.ToString();
        }
        if (overschrijf == false && !String.IsNullOrEmpty(eigenschap.Waarde.ToString()))
        {
          waarde = eigenschap.Waarde.ToString();
        }
        BCBEigenschappen.Eigenschappen.Remove(eigenschap);
      }
      // An empty result leaves no MeetDataString entry, because any old one has already been
      // removed.
      if (String.IsNullOrEmpty(waarde))
      {
        return false;
      }
      // Quotes are escaped after choosing between old and new, so a kept value is escaped as well.
      // Example: ab"c becomes ab&#34c. An already escaped value has no quotes and passes
      // unchanged.
      waarde = waarde.Replace("\"", "&#34");
      eigenschap = new EigenschapDh("MeetDataString", "Onbekend", waarde, "", false, ParameterSoort.String, true);
      BCBEigenschappen.Eigenschappen.Add(eigenschap);

      eigenschap = BCBEigenschappen.Eigenschappen.Where(a => a.Naam == "MeetDataString").FirstOrDefault();
      if (eigenschap != null)
      {
        return true;
      }

      return false;
    }

    public String GeefMeetData()
    {
      // Returns the first MeetDataString value as stored, with quotes still escaped as &#34.
      // Returns null when the property is absent or its value is not a string.
      IEnumerable<EigenschapDh> results = BCBEigenschappen.Eigenschappen.Where(eigenschap => eigenschap.Naam == "MeetDataString");
      if (results.Count() > 0)
      {
        Object ResponsObject = results.First().Waarde;
        if (ResponsObject is String)
        {
          return ResponsObject as String;
        }
      }
      return null;
    }

    /// <summary>
    /// Stores a picture under PNGImageString with the same keep-or-overwrite rules as ZetSerie.
    /// GeefPNGImage decodes the stored value as Base64, so waarde must be in that form to read
    /// back.
    /// </summary>
    public bool ZetPNGImage(String waarde, bool overschrijf)
    {
      // eerst opzoeken of er een waarde is
      EigenschapDh eigenschap = BCBEigenschappen.Eigenschappen
        .Where(cata => cata.Naam == "PNGImageString")
        .FirstOrDefault();
      if (eigenschap != null)
      {
        // als de eigenschap geen waarde heeft, dan overschrijven door het PNG beeld uit Revit
        if (String.IsNullOrEmpty(eigenschap.Waarde.ToString()))
        {
          overschrijf = true;
        }
        // als de nieuwe waarde leeg is, neem dan de bestaande waarde over
        if (String.IsNullOrEmpty(waarde))
        {
          waarde = eigenschap.Waarde.ToString();
        }
        // als je niet wil overschrijven en de bestaande waarde is niet leeg, dan de bestaande waarde behouden
        if (overschrijf == false && !String.IsNullOrEmpty(eigenschap.Waarde.ToString()))
        {
          waarde = eigenschap.Waarde.ToString();
        }
        // eigenschap die er al is verwijderen
        BCBEigenschappen.Eigenschappen.Remove(eigenschap);
      }

      if (String.IsNullOrEmpty(waarde))
      {
        return false;
      }
      eigenschap = new EigenschapDh("PNGImageString", "Onbekend", waarde, "", false, ParameterSoort.String, true);
      BCBEigenschappen.Eigenschappen.Add(eigenschap);

      eigenschap = BCBEigenschappen.Eigenschappen
        .Where(cata => cata.Naam == "PNGImageString")
        .FirstOrDefault();
      if (eigenschap != null)
      {
          return true;
      }

      return false;
    }

    /// <summary>
    /// Decodes the first PNGImageString value from Base64 into an image. Returns null when the
    /// property is missing or its value is not a string.
    /// </summary>
    public System.Drawing.Image GeefPNGImage()
    {
      IEnumerable<EigenschapDh> results = BCBEigenschappen.Eigenschappen.Where(eigenschap => eigenschap.Naam == "PNGImageString");
      if (results.Count() > 0)
      {
        Object ResponsObject = results.First().Waarde;
        if (ResponsObject is String)
        {
          // Convert.FromBase64String throws FormatException on text that is not valid Base64. The
          // MemoryStream is not disposed, because an Image created by FromStream reads from its
          // stream for the image's whole lifetime.
          return System.Drawing.Image.FromStream(
              new MemoryStream(Convert.FromBase64String(ResponsObject as String)));
        }
      }
      return null;
    }


    /// <summary>
    /// An empty waarde returns false at once, without touching the property list or Bericht.
    /// </summary>
    public bool ZetIFCClass(String waarde)
    {
      if (String.IsNullOrEmpty(waarde))
      {
        return false;
      }

      EigenschapDh eigenschap = BCBEigenschappen.Eigenschappen
        .Where(cata => cata.Naam == "IFCClass")
        .FirstOrDefault();
      // Any existing IFCClass entry is taken out of the list so that the new entry replaces it.
      if (eigenschap != null)
      {
        BCBEigenschappen.Eigenschappen.Remove(eigenschap);
        eigenschap.Waarde = waarde;
      }
      // The list keeps the class name exactly as given; only Bericht receives the corrected form
      // below.
      eigenschap = new EigenschapDh("IFCClass", "Onbekend", waarde, "", false, ParameterSoort.String, false);
      BCBEigenschappen.Eigenschappen.Add(eigenschap);

      eigenschap = BCBEigenschappen.Eigenschappen
        .Where(cata => cata.Naam == "IFCClass")
        .FirstOrDefault();
      if (eigenschap != null)
      {
        // IsRevit2023OfHoger returns true, so the correction runs with forcetype on and tries to
        // append Type. Bericht must be a DhBerichtPlaatsingNaarCAD, otherwise the cast throws
        // InvalidCastException.
        bool iIsRevit2023OfHoger = IsRevit2023OfHoger();
        waarde = GeefIfcClassCorrect(waarde, iIsRevit2023OfHoger);
        ((DhBerichtPlaatsingNaarCAD)Bericht).IFCKlasse = waarde;
        return true;
      }

      return false;
    }
    /// <summary>
    /// Fixed at true. This is the only forcetype value that ZetIFCClass and GeefIFCClass pass to
    /// GeefIfcClassCorrect.
    /// </summary>
    private bool IsRevit2023OfHoger()
    {
      return true;
    }

    /// <summary>
    /// Reads the first IFCClass value and returns it corrected. When the property is absent it
    /// returns an empty string, not null as GeefMeetData does.
    /// </summary>
    public String GeefIFCClass()
    {
      IEnumerable<EigenschapDh> results = BCBEigenschappen.Eigenschappen.Where(eigenschap => eigenschap.Naam == "IFCClass");
      if (results.Count() > 0)
      {
        Object ResponsObject = results.First().Waarde;
        if (ResponsObject is String)
        {
          string iIfcClass = ResponsObject as string;
          bool iIsRevit2023OfHoger = IsRevit2023OfHoger();
          iIfcClass = GeefIfcClassCorrect(iIfcClass, iIsRevit2023OfHoger);
          return iIfcClass;
        }
      }
      return string.Empty;
    }

    /// <summary>
    /// ifcclass might be changed by the IfcPredefinedType that we get from BCBEigenschappen
    /// </summary>
    /// <param name="ifcclass"></param>
    /// <returns></returns>
    public String GeefIFCPredefinedType(ref string ifcclass)
    {
      string predefinedtype = string.Empty;

      // Two spellings are accepted, IFC_PredefinedType and IFCPredefinedType; whichever comes
      // first in the list is used.
      IEnumerable<EigenschapDh> results = BCBEigenschappen.Eigenschappen.Where(eigenschap => eigenschap.Naam == "IFC_PredefinedType" || eigenschap.Naam == "IFCPredefinedType");
      if (results.Count() > 0)
      {
        Object ResponsObject = results.First().Waarde;
        if (ResponsObject is String)
        {
          predefinedtype = ResponsObject as String;
        }
      }

      // When a predefined type is stored, ifcclass is replaced only if both the current and the
      // mapped class are non-empty and differ, and the predefined type itself is returned
      // unchanged. When none is stored, the work goes to the description-based lookup, whose
      // result is returned directly.
      if (!String.IsNullOrEmpty(predefinedtype))
      {
        string forcedifcclass = GeefIFCClassVanIfcPredefinedType(ifcclass, predefinedtype, this.Omschrijving);
        if (!string.IsNullOrEmpty(ifcclass) &&
          !string.IsNullOrEmpty(forcedifcclass) && forcedifcclass != ifcclass)
        {
          ifcclass = forcedifcclass;
        }
      }
      else if (!String.IsNullOrEmpty(ifcclass))
      {
        // try to get the IfcPredefinedType from the IfcClass/Omschrijving
        return GeefIFCPredefinedTypeVanOmschrijving(ref ifcclass, this.Omschrijving);
      }

      // This is empty when no predefined type was stored and ifcclass was empty.
      return predefinedtype;
    }

    /// <summary>
    /// Normalises an IFC class name to its IFC4 spelling and, when forcetype is set, to its Type
    /// variant.
    /// </summary>
    private string GeefIfcClassCorrect(string ifcclass, bool forcetype = false)
    {
      if (string.IsNullOrEmpty(ifcclass))
      {
        return ifcclass;
      }

      // Once a non-empty result has been computed it is cached here and returned for every later
      // call on this instance, whatever ifcclass or forcetype is passed.
      if (!string.IsNullOrEmpty(m_ifcclasscorrect))
      {
        return m_ifcclasscorrect;
      }

      bool ifc4class = false;
      string ifcclass4 = ifcclass;
      // The lookup key is upper-cased, so "IfcWall" and "IFCWALL" find the same entry in
      // m_IFC4Entities, which is read after LeesIFC4Entities and LeesIFC4EntityTypes have run.
      string ifcclass4up = ifcclass.ToUpper();
      LeesIFC4Entities();
      LeesIFC4EntityTypes();
      string ifc4entity;
      if (m_IFC4Entities.Count > 0 && m_IFC4Entities.TryGetValue(ifcclass4up, out ifc4entity))
      {
        ifcclass4 = ifc4entity;
        ifc4class = true;
      }

      // repair some misspelled IfcClasses related to IfcExtensions
      if (!ifc4class)
      {
        // Names not found in the table are mapped by prefix, checked in this order and ignoring
        // case. For example, "IfcWallStandardCaseX" starts with IFCWALL and becomes "IfcWall". A
        // name that matches no prefix passes through unchanged.
        if (ifcclass.StartsWith("IFCSTAIR", StringComparison.CurrentCultureIgnoreCase))
        {
          ifcclass4 = "IfcStair";
        }
        else if (ifcclass.StartsWith("IFCWINDOW", StringComparison.CurrentCultureIgnoreCase))
        {
          ifcclass4 = "IfcWindow";
        }
        else if (ifcclass.StartsWith("IFCDOOR", StringComparison.CurrentCultureIgnoreCase))
        {
          ifcclass4 = "IfcDoor";
        }
        else if (ifcclass.StartsWith("IFCWALL", StringComparison.CurrentCultureIgnoreCase))
        {
          ifcclass4 = "IfcWall";
        }
        else if (ifcclass.StartsWith("IFCSLAB", StringComparison.CurrentCultureIgnoreCase))
        {
          ifcclass4 = "IfcSlab";
        }
        else if (ifcclass.StartsWith("IFCROOF", StringComparison.CurrentCultureIgnoreCase))
        {
          ifcclass4 = "IfcRoof";
        }
        else if (ifcclass.StartsWith("IFCFURNITURE", StringComparison.CurrentCultureIgnoreCase))
        {
          ifcclass4 = "IfcFurniture";
        }
        else if (ifcclass.StartsWith("IFCFLOWTERMINAL", StringComparison.CurrentCultureIgnoreCase))
        {
          ifcclass4 = "IfcFlowTerminal";
        }
      }

      // when using the FamilyInstance classes or custom Revit Class Type Descriptions in IFCDescription,
      // we must add the Type postfix to be able to create the IfcTypeObjects
      if (!forcetype)
      {
        forcetype = ifcclass4.EndsWith("Type", StringComparison.CurrentCultureIgnoreCase);
      }
      // Type is appended only when the result is a known entity type. With forcetype, "IfcWall"
      // becomes "IfcWallType" if m_IFC4EntityTypes has that key, and otherwise stays "IfcWall". A
      // name already ending in Type is left as it is.
      if (forcetype && !ifcclass4.EndsWith("Type", StringComparison.CurrentCultureIgnoreCase))
      {
        string ifcclassv2x4 = ifcclass4 + "Type";
        // check if still a valid type
        if (m_IFC4EntityTypes.ContainsKey(ifcclassv2x4))
        {
          ifcclass4 = ifcclassv2x4;
        }
      }

      // Setting both fields makes the cache check above return this value on the next call.
      m_ifcclass = ifcclass4;
      m_ifcclasscorrect = ifcclass4;
      return ifcclass4;
    }

    // we get the IfcClasses that match our IfcPredefinedType and match with our Omschrijving
    // or return String.Empty when not found
    private string GeefIFCClassVanIfcPredefinedType(string ifcclass, string predefinedtype, string oms)
    {
      // An empty input gives an empty string, which tells GeefIFCPredefinedType to keep its class.
      if (string.IsNullOrEmpty(ifcclass))
      {
        return String.Empty;
      }
      if (string.IsNullOrEmpty(predefinedtype))
      {
        return String.Empty;
      }

      LeesIFCPredefinedTypes();

      string guessedifcclass = String.Empty;
      // The candidate class comes from CommonIfcClassForIFCPredefinedTypes. Its upper-cased form
      // is the key into m_IFCPredefinedTypeMappings, which is read after LeesIFCPredefinedTypes
      // has run.
      string commonifcpredefinedtype = CommonIfcClassForIFCPredefinedTypes(ifcclass, predefinedtype, oms);
      string ifcpredefinedup = commonifcpredefinedtype.ToUpper();

      Dictionary<string, string> predefinedifcmaps;
      if (m_IFCPredefinedTypeMappings.ContainsKey(ifcpredefinedup) &&
        m_IFCPredefinedTypeMappings.TryGetValue(ifcpredefinedup, out predefinedifcmaps) &&
        null != predefinedifcmaps && predefinedifcmaps.Count > 0)
      {
        // The candidate is accepted when any inner entry's value equals predefinedtype, ignoring
        // case. The name returned is the candidate in its own casing, not the inner key. Example:
        // candidate "IfcSlab", an inner value "FLOOR" and predefinedtype "floor" return "IfcSlab".
        foreach (string ifcclass4predefined in predefinedifcmaps.Keys)
        {
          string ifcpredefinedtype;
          if (predefinedifcmaps.TryGetValue(ifcclass4predefined, out ifcpredefinedtype) &&
            !String.IsNullOrEmpty(ifcpredefinedtype) &&
            predefinedtype.Equals(ifcpredefinedtype, StringComparison.CurrentCultureIgnoreCase))
          {
            guessedifcclass = commonifcpredefinedtype;
            break;
          }
        }
      }

      // The result stays empty when the key is missing, its map is null or empty, or no value
      // matches.
      return guessedifcclass;
    }
  } // class converteer
} // namespace RevitDBBImport
