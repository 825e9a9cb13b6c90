/*
 * Chooses how an element is placed in Revit from its category, placement action and class name,
 * and maintains the "serie", "MeetDataString", "PNGImageString" and "IFCClass" entries in
 * BCBEigenschappen.Eigenschappen. Each setter follows the same pattern: find the first property
 * with that name, merge its old value with the new one, remove it, then add a fresh property. The
 * IFC helpers normalise class names through the tables that LeesIFC4Entities, LeesIFC4EntityTypes
 * and LeesIFCPredefinedTypes load, and these must be loaded before any lookup. The first corrected
 * class is cached in m_ifcclasscorrect and returned by every later correction call. ZetIFCClass
 * also passes the corrected class on to Bericht.IFCKlasse.
 */
namespace RevitDBBImport
{
    using Autodesk.Revit.Attributes;
    using System;
    using System.Collections.Generic;
    using System.Drawing;
    using System.Linq;
    using ZenneZo;
    using DhBerichtenService;
    using DhGeometrie;
    using System.IO;
    using DhGeometrieBewerkingen;
    using Microsoft.CSharp.RuntimeBinder;
    using Autodesk.Revit.UI;
    using static ZenneZo.DhBCBclassNaarRevit;

    public partial class converteer
    {
        #region //methoden 

        /// <summary>
        /// The checks run in a fixed order, and the first match returns: class RVTDETAIL, then
        /// placement actions Doorn and PaalAlsVliesgevelpaal, then class RVTCOLUMN or RVTBEAM, and
        /// only then the category switch. BCBClassName is passed by ref because some cases rewrite
        /// it (to RVTCOLUMN, RVTFOOTING or "Generic Models"), and the caller sees the new class
        /// name.
        /// </summary>
        public static DhRevitObjectTypering BepaalConversieTyperingFunc(string RevitCategory, string Omschrijving, DhGeRichtingen VrijheidsRichtingen, DhBerichtPlaatsingNaarRevit.eRevitPlaatsingsActie PlaatsingsActie, ref string BCBClassName)
        {
            DhRevitObjectTypering result;
            // Detail elements never reach the action or category rules. Example: class "RVTDETAIL"
            // with category "Electrical Fixtures" gives
            // PlaatsEvenredigSchalenMetSchaalfactorTotaalDagvlak, and with any other category it
            // gives PlaatsAltiJdZichtbaar.
            if (BCBClassName == "RVTDETAIL")
            {
                if (RevitCategory == "Electrical Fixtures")
                {
                    result = DhRevitObjectTypering.PlaatsEvenredigSchalenMetSchaalfactorTotaalDagvlak;
                }
                else
                {
                    result = DhRevitObjectTypering.PlaatsAltiJdZichtbaar;
                }

                return result;
            }

            // The placement action is tested before the class name, so a Doorn action gives
            // PlaatsTegenSchaalbaarNavulling even when the class is RVTCOLUMN or RVTBEAM.
            if (PlaatsingsActie == DhBerichtPlaatsingNaarRevit.eRevitPlaatsingsActie.Doorn)
            {
                result = DhRevitObjectTypering.PlaatsTegenSchaalbaarNavulling;
                return result;
            }

            if (PlaatsingsActie == DhBerichtPlaatsingNaarRevit.eRevitPlaatsingsActie.PaalAlsVliesgevelpaal)
            {
                result = DhRevitObjectTypering.PlaatsTegenDagvlakInNonRef;
                return result;
            }

            // A class already set to column or beam decides the result whatever the category is.
            if (BCBClassName == "RVTCOLUMN")
            {
                result = DhRevitObjectTypering.PlaatsKolom;
                return result;
            }

            if (BCBClassName == "RVTBEAM")
            {
                result = DhRevitObjectTypering.PlaatsLigger;
                return result;
            }

            #region RevitCategory1 = Switch

            // Case labels are compared exactly and case-sensitively. A category with other
            // spelling or casing, or a null category, falls through to the default
            // PlaatsOprechtZichtbaar.
            switch (RevitCategory)
            {
                case "Air Terminals": result = DhRevitObjectTypering.PlaatsOprechtZichtbaar; break;
                case "Areas": result = DhRevitObjectTypering.PlaatsOprechtZichtbaar; break;
                case "Cable Tray Fittings": result = DhRevitObjectTypering.PlaatsInPunt; break;
                case "Cable Trays": result = DhRevitObjectTypering.PlaatsOprechtZichtbaar; break;
                case "Casework": result = DhRevitObjectTypering.PlaatsInPunt; break;
                case "Ceilings": result = DhRevitObjectTypering.PlaatsOprechtZichtbaar; break;
                // The "Columns" category is turned into the column class, so later steps that read
                // BCBClassName treat the element as RVTCOLUMN.
                case "Columns":
                {
                    result = DhRevitObjectTypering.PlaatsKolom;
                    BCBClassName = "RVTCOLUMN";
                    break;
                }
                case "Communication Devices": result = DhRevitObjectTypering.PlaatsInPunt; break;
                case "Conduit Fittings": result = DhRevitObjectTypering.PlaatsInPunt; break;
                case "Conduits": result = DhRevitObjectTypering.PlaatsOprechtZichtbaar; break;
                case "Curtain Panels": result = DhRevitObjectTypering.PlaatsOprechtZichtbaar; break;
                case "Curtain Systems": result = DhRevitObjectTypering.PlaatsEvenredigSchalenMetSchaalfactorNonRef; break;
                case "Curtain Wall Mullions": result = DhRevitObjectTypering.PlaatsOprechtZichtbaar; break;
                case "Data Devices": result = DhRevitObjectTypering.PlaatsInPunt; break;
                case "Detail Items": result = DhRevitObjectTypering.PlaatsAltiJdZichtbaar; break;
                case "Doors":
                {
                    // For doors Omschrijving must not be null, or ToLowerInvariant throws.
                    // Lowercasing makes the search ignore case: "Sectionale OverheadDeur" contains
                    // "overheaddeur", so it is placed as a point element and its class becomes
                    // "Generic Models".
                    var omslower = Omschrijving.ToLowerInvariant();
                    // The single | evaluates all three Contains calls, but the outcome is the same
                    // as with ||: any one match is enough.
                    if (omslower.Contains("overheaddeur") | omslower.Contains("rolhefdeur") | omslower.Contains("roldeur"))
                    {
                        result = DhRevitObjectTypering.PlaatsInPunt;
                        BCBClassName = "Generic Models";
                        RevitCategory = "Generic Models";
                    }
                    else
                    {
                        // Doors whose description names none of the three door kinds are scaled
                        // proportionally without a reference.
                        result = DhRevitObjectTypering.PlaatsEvenredigSchalenMetSchaalfactorNonRef;
                    }

                    break;
                }
                case "Duct Accessories": result = DhRevitObjectTypering.PlaatsInPunt; break;
                case "Duct Fittings": result = DhRevitObjectTypering.PlaatsInPunt; break;
                case "Duct Insulations": result = DhRevitObjectTypering.PlaatsInPunt; break;
                case "Duct Linings": result = DhRevitObjectTypering.PlaatsInPunt; break;
                case "Duct Placeholders": result = DhRevitObjectTypering.PlaatsOprechtZichtbaar; break;
                case "Ducts": result = DhRevitObjectTypering.PlaatsInPunt; break;
                case "Electrical Equipment": result = DhRevitObjectTypering.PlaatsOprechtZichtbaar; break;
                case "Electrical Fixtures": result = DhRevitObjectTypering.PlaatsEvenredigSchalenMetSchaalfactorTotaalDagvlak; break;
                case "Entourage": result = DhRevitObjectTypering.PlaatsOprechtZichtbaar; break;
                case "Fire Alarm Devices": result = DhRevitObjectTypering.PlaatsOprechtZichtbaar; break;
                case "Flex Ducts": result = DhRevitObjectTypering.PlaatsOprechtZichtbaar; break;
                case "Flex Pipes": result = DhRevitObjectTypering.PlaatsOprechtZichtbaar; break;
                // Floors, roofs and stairs each get their own placement against the daylight
                // surface (Dagvlak), not the generic upright placement.
                case "Floors": result = DhRevitObjectTypering.PlaatsVloerTegenDagvlak; break;
                case "Furniture": result = DhRevitObjectTypering.PlaatsTegenPictogram; break;
                case "Furniture Systems": result = DhRevitObjectTypering.PlaatsOprechtZichtbaar; break;
                case "Generic Models": result = DhRevitObjectTypering.PlaatsInPunt; break;
                // "Generic Models WPB" is a separate category label from "Generic Models" and has
                // its own placement.
                case "Generic Models WPB": result = DhRevitObjectTypering.PlaatsTegenDagvlakWPB; break;
                case "HVAC Zones": result = DhRevitObjectTypering.PlaatsOprechtZichtbaar; break;
                case "Lighting Devices": result = DhRevitObjectTypering.PlaatsInPunt; break;
                case "Lighting Fixtures": result = DhRevitObjectTypering.PlaatsInPunt; break;
                case "Lines": result = DhRevitObjectTypering.PlaatsOprechtZichtbaar; break;
                case "Mass": result = DhRevitObjectTypering.PlaatsOprechtZichtbaar; break;
                case "Mechanical Equipment": result = DhRevitObjectTypering.PlaatsOprechtZichtbaar; break;
                case "Nurse Call Devices": result = DhRevitObjectTypering.PlaatsOprechtZichtbaar; break;
                case "Parking": result = DhRevitObjectTypering.PlaatsOprechtZichtbaar; break;
                case "Parts": result = DhRevitObjectTypering.PlaatsOprechtZichtbaar; break;
                case "Pipe Accessories": result = DhRevitObjectTypering.PlaatsOprechtZichtbaar; break;
                case "Pipe Fittings": result = DhRevitObjectTypering.PlaatsOprechtZichtbaar; break;
                case "Pipe Insulations": result = DhRevitObjectTypering.PlaatsOprechtZichtbaar; break;
                case "Pipe Placeholders": result = DhRevitObjectTypering.PlaatsOprechtZichtbaar; break;
                case "Pipes": result = DhRevitObjectTypering.PlaatsOprechtZichtbaar; break;
                case "Planting":result = DhRevitObjectTypering.PlaatsOprechtZichtbaar; break;
                case "Plumbing Fixtures":
                    result = DhRevitObjectTypering.PlaatsSanitairInPunt;
                    break;
                case "Railings": result = DhRevitObjectTypering.PlaatsInPunt; break;
                case "Ramps": result = DhRevitObjectTypering.PlaatsOprechtZichtbaar; break;
                case "Raster Images": result = DhRevitObjectTypering.PlaatsOprechtZichtbaar; break;
                case "Roads": result = DhRevitObjectTypering.PlaatsOprechtZichtbaar; break;
                case "Roofs": result = DhRevitObjectTypering.PlaatsDakTegenDagvlak; break;
                case "Rooms": result = DhRevitObjectTypering.PlaatsOprechtZichtbaarInNonRef; break;
                // "Area" (singular) is a separate case from "Areas" above, which gets the plain
                // upright placement.
                case "Area": result = DhRevitObjectTypering.PlaatsEvenredigSchalenMetSchaalfactorTotaalDagvlakInNonRef; break;
                case "Security Devices": result = DhRevitObjectTypering.PlaatsOprechtZichtbaar; break;
                case "Shaft Openings": result = DhRevitObjectTypering.PlaatsOprechtZichtbaar; break;
                // "Site" and "Topography" both use the topography scaling typing.
                case "Site": result = DhRevitObjectTypering.PlaatsEvenredigSchalenMetSchaalfactorTopografie; break;
                case "Spaces": result = DhRevitObjectTypering.PlaatsOprechtZichtbaar; break;
                case "Specialty Equipment": result = DhRevitObjectTypering.PlaatsOprechtZichtbaar; break;
                case "Sprinklers": result = DhRevitObjectTypering.PlaatsOprechtZichtbaar; break;
                case "Stairs": result = DhRevitObjectTypering.PlaatsTrapTegenDagvlak; break;
                case "Structural Area Reinforcement": result = DhRevitObjectTypering.PlaatsOprechtZichtbaar; break;
                // Beam systems use beam placement but, unlike the column categories, leave
                // BCBClassName unchanged.
                case "Structural Beam Systems": result = DhRevitObjectTypering.PlaatsLigger; break;
                // Structural columns are also turned into RVTCOLUMN, just like "Columns".
                case "Structural Columns":
                {
                    result = DhRevitObjectTypering.PlaatsKolom;
                    BCBClassName = "RVTCOLUMN";
                    break;
                }
                case "Structural Connections": result = DhRevitObjectTypering.PlaatsOprechtZichtbaar; break;
                case "Structural Foundations":
                {
                    // VrijheidsRichtingen must not be null here. Any directions of freedom make a
                    // foundation behave like a beam and leave the class as it was. With zero
                    // directions it is placed as an upright footing and the class becomes
                    // RVTFOOTING.
                    if (VrijheidsRichtingen.Count > 0)
                    {
                        result = DhRevitObjectTypering.PlaatsLigger;
                    }
                    else
                    {
                        result = DhRevitObjectTypering.PlaatsOprechtInfundering;
                        BCBClassName = "RVTFOOTING";
                    }

                    break;
                }
                case "Structural Framing":
                {
                    // For framing, the placement action decides. Staaf becomes a column and
                    // switches the class to RVTCOLUMN, Ligger gives beam placement, and any other
                    // action places the element at a point.
                    if (PlaatsingsActie == DhBerichtPlaatsingNaarRevit.eRevitPlaatsingsActie.Staaf)
                    {
                        result = DhRevitObjectTypering.PlaatsKolom;
                        BCBClassName = "RVTCOLUMN";
                    }
                    else if (PlaatsingsActie == DhBerichtPlaatsingNaarRevit.eRevitPlaatsingsActie.Ligger)
                    {
                        result = DhRevitObjectTypering.PlaatsLigger;
                    }
                    else if (PlaatsingsActie == DhBerichtPlaatsingNaarRevit.eRevitPlaatsingsActie.Doorn)
                    {
                        result = DhRevitObjectTypering.PlaatsLigger;
                    }
                    else
                    {
                        result = DhRevitObjectTypering.PlaatsInPunt;
                    }
                break;
                }
                case "Structural Path Reinforcement": result = DhRevitObjectTypering.PlaatsOprechtZichtbaar; break;
                case "Structural Rebar": result = DhRevitObjectTypering.PlaatsOprechtZichtbaar; break;
                case "Structural Stiffeners": result = DhRevitObjectTypering.PlaatsOprechtZichtbaar; break;
                case "Structural Trusses": result = DhRevitObjectTypering.PlaatsOprechtZichtbaar; break;
                case "Telephone Devices": result = DhRevitObjectTypering.PlaatsOprechtZichtbaar; break;
                case "Topography": result = DhRevitObjectTypering.PlaatsEvenredigSchalenMetSchaalfactorTopografie; break;
                // Walls are placed against a wall and windows inside a wall; no other case uses
                // these two typings.
                case "Walls": result = DhRevitObjectTypering.PlaatsTegenMuur; break;
                case "Windows": result = DhRevitObjectTypering.PlaatsInMuur; break;
                case "Wires": result = DhRevitObjectTypering.PlaatsOprechtZichtbaar; break;
                // Any category not listed gets upright visible placement, so new categories need
                // an explicit case to behave differently.
                default: result = DhRevitObjectTypering.PlaatsOprechtZichtbaar; break;
            }
            #endregion RevitCategory1 = Switch
            
            return result;
        }

        /// <summary>
        /// Merges a new series value with an existing "serie" property. An empty old value forces
        /// overwrite, an empty new value falls back to the old one, and without overwrite a
        /// non-empty old value wins. Example: old "A", new "B": with overschrijf false it stores
        /// "A", with true it stores "B", and with new "" it stores "A".
        /// </summary>
        public bool ZetSerie(string waarde, bool overschrijf)
        {
            //verwijder zojuist toegevoegde eigenschap en zet de originele als die niet leeg is en overschrijven niet aanstaat
            var eigenschap = BCBEigenschappen.Eigenschappen.Where(cata => cata.Naam == "serie").FirstOrDefault();
            if (eigenschap != null)
            {
                // The old property's Waarde must not be null, because ToString is called on it
                // here and in the checks below.
                if (String.IsNullOrEmpty(eigenschap.Waarde.ToString()))
                {
                    overschrijf = true;
                }

                if (String.IsNullOrEmpty(waarde))
                {
                    waarde = eigenschap.Waarde.ToString();
                }

                if ((overschrijf == false))
                {
                    if (!String.IsNullOrEmpty(eigenschap.Waarde.ToString()))
                    {
                        waarde = eigenschap.Waarde.ToString();
                    }
                }

                // The old property is removed before the empty check. The result is empty only
                // when both the old and the new value were empty; in that case the method returns
                // false and no "serie" property is left.
                BCBEigenschappen.Eigenschappen.Remove(eigenschap);
            }

            if (String.IsNullOrEmpty(waarde))
            {
                return false;
            }

            // A new property is always created instead of updating the old object in place, so any
            // other data the old property held is replaced by these fixed constructor arguments.
            eigenschap = new AlroVik.EigenschapDh("serie", "Onbekend", waarde, "", false, AlroVik.ParameterSoort.tekst, true, "",  false);
            BCBEigenschappen.Eigenschappen.Add(eigenschap);
            // The list is searched again after adding, and true is returned only if a "serie"
            // property can be found.
            eigenschap = BCBEigenschappen.Eigenschappen.Where(cata => cata.Naam == "serie").FirstOrDefault();
            if (eigenschap != null)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Uses the same merge rules as ZetSerie, applied to the "MeetDataString" property.
        /// </summary>
        public bool ZetMeetData(string waarde, bool overschrijf)
        {
            //verwijder zojuist toegevoegde eigenschap en zet de originele als die niet leeg is en overschrijven niet aanstaat
            var eigenschap = BCBEigenschappen.Eigenschappen.Where(a => a.Naam == "MeetDataString").FirstOrDefault();
            // Only the first property with this name is examined and removed.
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

                if ((overschrijf == false))
                {
                    if (!String.IsNullOrEmpty(eigenschap.Waarde.ToString()))
                    {
                        waarde = eigenschap.Waarde.ToString();
                    }
                }

                BCBEigenschappen.Eigenschappen.Remove(eigenschap);
            }

            // Both values empty gives false, and the old measurement property has already been
            // removed at this point.
            if (String.IsNullOrEmpty(waarde))
            {
                return false;
            }

            // Double quotes are replaced with "&#34" before storing. GeefMeetData returns the
            // stored text without reversing this.
            waarde = waarde.Replace("\"", "&#34");
            // When an old value is kept it was already escaped on an earlier call. Running Replace
            // again leaves it unchanged, because the "&#34" text contains no double quote; for
            // example, "a&#34b" stays "a&#34b".
            eigenschap = new AlroVik.EigenschapDh("MeetDataString", "Onbekend", waarde, "", false, AlroVik.ParameterSoort.tekst, true, "", false);
            BCBEigenschappen.Eigenschappen.Add(eigenschap);
            eigenschap = BCBEigenschappen.Eigenschappen.Where(a => a.Naam == "MeetDataString").FirstOrDefault();
            if (eigenschap != null)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Returns the value of the first "MeetDataString" property as a string, still escaped. It
        /// returns null when no such property exists or its value is not a string.
        /// </summary>
        public string GeefMeetData()
        {
            var eigenschappen = BCBEigenschappen.Eigenschappen.Where(eigenschap => eigenschap.Naam == "MeetDataString");
            if (eigenschappen.Count() > 0)
            {
                var eigenschap = eigenschappen.First();
                object waarde = eigenschap.Waarde;
                if (waarde is string)
                {
                    return waarde as string;
                }
            }

            return null;
        }

        /// <summary>
        /// Uses the same merge rules as ZetSerie for the "PNGImageString" property. The stored text
        /// is decoded as base64 by GeefPNGImage, so callers should pass base64 image data.
        /// </summary>
        public bool ZetPNGImage(string waarde, bool overschrijf)
        {
            //verwijder zojuist toegevoegde eigenschap en zet de originele als die niet leeg is en overschrijven niet aanstaat
            var eigenschap = BCBEigenschappen.Eigenschappen.Where(cata => cata.Naam == "PNGImageString").FirstOrDefault();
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

                if ((overschrijf == false))
                {
                    if (!String.IsNullOrEmpty(eigenschap.Waarde.ToString()))
                    {
                        waarde = eigenschap.Waarde.ToString();
                    }
                }

                BCBEigenschappen.Eigenschappen.Remove(eigenschap);
            }

            // An empty result returns false after the old image property was removed, so an empty
            // old value and an empty new value leave no image stored.
            if (String.IsNullOrEmpty(waarde))
            {
                return false;
            }

            eigenschap = new AlroVik.EigenschapDh("PNGImageString", "Onbekend", waarde, "", false, AlroVik.ParameterSoort.tekst, true, "", false);
            BCBEigenschappen.Eigenschappen.Add(eigenschap);
            eigenschap = BCBEigenschappen.Eigenschappen.Where(cata => cata.Naam == "PNGImageString").FirstOrDefault();
            if (eigenschap != null)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Decodes the first "PNGImageString" value from base64 into an image. It returns null when
        /// there is no property or the value is not a string.
        /// </summary>
        public Image GeefPNGImage()
        {
            var eigenschappen = BCBEigenschappen.Eigenschappen.Where(eigenschap => eigenschap.Naam == "PNGImageString");
            if (eigenschappen.Count()>0)
            {
                var eigenschap = eigenschappen.First();
                object waarde = eigenschap.Waarde;
                if (waarde is string)
                {
                    // Convert.FromBase64String throws a FormatException on text that is not valid
                    // base64, and Image.FromStream throws when the bytes are not an image. The
                    // MemoryStream is not disposed here; GDI+ images need their source stream to
                    // stay open while the image is in use.
                    var img = Image.FromStream(new MemoryStream(Convert.FromBase64String(waarde as string)));
                    return img;
                }
            }

            return null;
        }

        /// <summary>
        /// Unlike the other setters, this one always overwrites. An empty input returns false and
        /// leaves any existing property untouched, while a non-empty input replaces the old
        /// "IFCClass" property with the raw input.
        /// </summary>
        public bool ZetIFCClass(string waarde)
        {
            if (string.IsNullOrEmpty(waarde))
            {
                return false;
            }

            var eigenschap = BCBEigenschappen.Eigenschappen.Where(cata => cata.Naam == "IFCClass").FirstOrDefault();
            if (eigenschap != null)
            {
                BCBEigenschappen.Eigenschappen.Remove(eigenschap);
                eigenschap.Waarde = waarde;
            }

            // The property stores the value exactly as passed in, without correction. GeefIFCClass
            // corrects it again each time it is read.
            eigenschap = new AlroVik.EigenschapDh("IFCClass", "Onbekend", waarde, "", false, AlroVik.ParameterSoort.tekst, false, "", false);
            BCBEigenschappen.Eigenschappen.Add(eigenschap);
            eigenschap = BCBEigenschappen.Eigenschappen.Where(cata => cata.Naam == "IFCClass").FirstOrDefault();
            if (eigenschap != null)
            {
                // IsRevit2023OfHoger returns false, so forcetype starts false. GeefIfcClassCorrect
                // can still turn it on when the resolved class already ends in "Type".
                bool forcetype = IsRevit2023OfHoger();
                // The corrected class goes only to the message; the property keeps the raw input.
                waarde = GeefIfcClassCorrect(waarde, forcetype);
                //zorg dat de ifclass op een geschikte manier wordt doorgegeven naar de tekening
                Bericht.IFCKlasse = waarde;
                return true;
            }

            return false;
        }

        /// <summary>
        /// Returns a constant false, so every caller in this class passes forcetype false to
        /// GeefIfcClassCorrect.
        /// </summary>
        private bool IsRevit2023OfHoger()
        {
            return false;
        }

        /// <summary>
        /// Reads the first "IFCClass" property and returns its corrected form. It returns an empty
        /// string, not null, when the property is missing or its value is not a string.
        /// </summary>
        public string GeefIFCClass()
        {
            var eigenschappen = BCBEigenschappen.Eigenschappen.Where(eigenschap => eigenschap.Naam == "IFCClass");
            if (eigenschappen.Count() > 0)
            {
                var eigenschap = eigenschappen.First();
                object waarde = eigenschap.Waarde;
                if (waarde is string)
                {
                    string ifcclass = waarde as string;
                    bool forcetype = IsRevit2023OfHoger(); ;

                    // Because GeefIfcClassCorrect caches its first result, this returns the cached
                    // class once one exists, even if the stored property has changed since.
                    ifcclass = GeefIfcClassCorrect(ifcclass, forcetype);
                    return ifcclass;
                }
            }

            return string.Empty;
        }

        /// <summary>
        /// Reads the predefined type from either "IFC_PredefinedType" or "IFCPredefinedType",
        /// taking the first match. The ref parameter ifcclass can be replaced on the way, so the
        /// caller receives both a predefined type and a possibly changed class.
        /// </summary>
        public string GeefIFCPredefinedType(ref string ifcclass)
        {
            string ifcpredefinedtype = string.Empty;
            var eigenschappen = BCBEigenschappen.Eigenschappen.Where(eigenschap => (eigenschap.Naam == "IFC_PredefinedType" || eigenschap.Naam == "IFCPredefinedType"));
            if (eigenschappen.Count() > 0)
            {
                var eigenschap = eigenschappen.First();
                object waarde = eigenschap.Waarde;
                if (waarde is string)
                {
                    ifcpredefinedtype = waarde as string;
                }
            }

            // With a stored predefined type, the class is checked against the predefined type
            // tables. The ref class is swapped only when both it and the class returned from the
            // table are non-empty and they differ.
            if (!string.IsNullOrEmpty(ifcpredefinedtype))
            {
                string ifcclassvanpredef = GeefIFCClassVanIfcPredefinedType(ifcclass, ifcpredefinedtype, Omschrijving);
                if (!string.IsNullOrEmpty(ifcclass) && !string.IsNullOrEmpty(ifcclassvanpredef))
                {
                    if (ifcclassvanpredef != ifcclass)
                    {
                        ifcclass = ifcclassvanpredef;
                    }
                }
            }
            else
            {
                // Without a stored predefined type, the result comes from
                // GeefIFCPredefinedTypeVanOmschrijving, which also receives ifcclass by ref. With
                // an empty class as well, the empty string is returned.
                if (!string.IsNullOrEmpty(ifcclass))
                {
                    return this.GeefIFCPredefinedTypeVanOmschrijving(ref ifcclass, this.Omschrijving);
                }
            }

            // The stored predefined type is returned as read, even when no table entry confirmed
            // it.
            return ifcpredefinedtype;
        }


        /// <summary>
        /// Geef correcte IFC klasse
        /// </summary>
        /// <param name="ifcclass"></param>
        /// <param name="forcetype"></param>
        /// <returns></returns>
        private string GeefIfcClassCorrect(string ifcclass, bool forcetype = false)
        {
            // Null or empty input is returned as is, before the cache is consulted, so it never
            // sets or returns the cached class.
            if (string.IsNullOrEmpty(ifcclass))
            {
                return ifcclass;
            }

            // After the first successful call, every non-empty input returns this cached value
            // regardless of its own text. Clearing m_ifcclasscorrect is the only way to correct a
            // different class again.
            if (!string.IsNullOrEmpty(m_ifcclasscorrect))
            {
                return m_ifcclasscorrect;
            }

            bool correctclassfound = false;
            string ifcclasscorrect = ifcclass;
            string ifcclasscorrectupper = ifcclass.ToUpper();

            // The entity tables must be loaded before the lookups below. The key used is the
            // upper-cased input, and a hit replaces the input with the table's own spelling.
            LeesIFC4Entities();
            LeesIFC4EntityTypes();
            if (m_IFC4Entities.Count > 0)
            {
                if (m_IFC4Entities.TryGetValue(ifcclasscorrectupper, out string ifcclas))
                {
                    ifcclasscorrect = ifcclas;
                    correctclassfound = true;
                }
            }

            // Used only when the table has no exact entry: a case-insensitive prefix check where
            // the first matching prefix wins. Example: "IfcWallStandardCase" missing from the
            // table becomes "IfcWall", and "IFCDOORTYPE" becomes "IfcDoor". Input that matches
            // none of the prefixes is kept unchanged.
            if (!correctclassfound)
            {
                if (ifcclass.StartsWith("IFCSTAIR", StringComparison.CurrentCultureIgnoreCase))
                {
                    ifcclasscorrect = "IfcStair";
                }
                else
                    if (ifcclass.StartsWith("IFCWINDOW", StringComparison.CurrentCultureIgnoreCase))
                {
                    ifcclasscorrect = "IfcWindow";
                }
                else
                    if (ifcclass.StartsWith("IFCDOOR", StringComparison.CurrentCultureIgnoreCase))
                {
                    ifcclasscorrect = "IfcDoor";
                }
                else
                    if (ifcclass.StartsWith("IFCWALL", StringComparison.CurrentCultureIgnoreCase))
                {
                    ifcclasscorrect = "IfcWall";
                }
                else
                    if (ifcclass.StartsWith("IFCSLAB", StringComparison.CurrentCultureIgnoreCase))
                {
                    ifcclasscorrect = "IfcSlab";
                }
                else
                        if (ifcclass.StartsWith("IFCROOF", StringComparison.CurrentCultureIgnoreCase))
                {
                    ifcclasscorrect = "IfcRoof";
                }
                else
                        if (ifcclass.StartsWith("IFCFURNITURE", StringComparison.CurrentCultureIgnoreCase))
                {
                    ifcclasscorrect = "IfcFurniture";
                }
                else
                        if (ifcclass.StartsWith("IFCFLOWTERMINAL", StringComparison.CurrentCultureIgnoreCase))
                {
                    ifcclasscorrect = "IfcFlowTerminal";
                }
            }

            // A class that already ends in "Type" turns forcetype on. The test below then fails
            // for that class, so "Type" is appended only when the caller passed forcetype true.
            if (!forcetype)
            {
                forcetype = ifcclasscorrect.EndsWith("Type", StringComparison.CurrentCultureIgnoreCase);
            }

            // Example with forcetype true: "IfcWall" becomes "IfcWallType" only if
            // m_IFC4EntityTypes contains that key; otherwise "IfcWall" is kept.
            if (forcetype && !ifcclasscorrect.EndsWith("Type", StringComparison.CurrentCultureIgnoreCase))
            {
                string ifcclasscorrectType = ifcclasscorrect + "Type";
                if (m_IFC4EntityTypes.ContainsKey(ifcclasscorrectType))
                {
                    ifcclasscorrect = ifcclasscorrectType;
                }
            }

            // Both fields receive the result. m_ifcclasscorrect is the cache checked at the start
            // of this method.
            m_ifcclass = ifcclasscorrect;
            m_ifcclasscorrect = ifcclasscorrect;
            //altijd overschrijven 
            return ifcclasscorrect;
        }

        /// <summary>
        /// Returns commonifcclass when the predefined type is one of the values listed for that
        /// class in m_IFCPredefinedTypeMappings, and an empty string otherwise, including when
        /// either input is empty. GeefIFCPredefinedType uses a non-empty result to replace its
        /// class.
        /// </summary>
        private string GeefIFCClassVanIfcPredefinedType(string ifcclass, string predefinedtype, string oms)
        {
            if (string.IsNullOrEmpty(ifcclass))
            {
                return string.Empty;
            }

            if (string.IsNullOrEmpty(predefinedtype))
            {
                return string.Empty;
            }

            // The predefined type tables must be loaded before m_IFCPredefinedTypeMappings is read
            // below.
            this.LeesIFCPredefinedTypes();

            var predefval = string.Empty;

            string commonifcclass = this.CommonIfcClassForIFCPredefinedTypes(ifcclass, predefinedtype, oms);
            // The outer mapping is looked up with the upper-cased common class name.
            string ifcclassupper = commonifcclass.ToUpper();

            if (m_IFCPredefinedTypeMappings.ContainsKey(ifcclassupper) && m_IFCPredefinedTypeMappings.TryGetValue(ifcclassupper, out Dictionary<string, string> predeftypemapping))
            {
                if (predeftypemapping != null && predeftypemapping.Count > 0)
                {
                    // Only the values of the inner dictionary are compared, case-insensitively;
                    // its keys are just used to reach them. Example: if the values for the class
                    // "IfcDoor" include "GATE", the predefined type "gate" returns "IfcDoor".
                    foreach (var typevalue in predeftypemapping.Keys)
                    {
                        if (predeftypemapping.TryGetValue(typevalue, out string valuetypestring))
                        {
                            if (!string.IsNullOrEmpty(valuetypestring))
                            {
                                if (predefinedtype.Equals(valuetypestring, StringComparison.CurrentCultureIgnoreCase))
                                {
                                    predefval = commonifcclass;
                                    // The first matching value is enough, so the loop stops there.
                                    break;
                                }
                            }
                        }
                    }
                }
            }

            // Empty when the class has no mapping, its mapping is empty, or no value matches.
            return predefval;

        }

        #endregion
    }
}
