/*
 * Repairs a loaded Woning model in place and writes its cost chapters to a one-sheet Excel file.
 * Sanitize runs a fixed sequence of steps. It first moves Details to the top level, drops parts
 * with a repeated Id and rebuilds Parent links with SanitizeParents. It then moves legacy values
 * returned by GetObsoleteProperties into groups, options and camera viewpoints. Last, it re-links
 * picture orders, materialisation rules and favourites to the parts that survived. Throughout, the
 * model's own Typologieen, CameraStandpunten and MateriaalSets lists supply the instances that
 * stray references are swapped for. ExporteerKostenNaarExcel is separate and only reads
 * KostenHoofdstukken.
 */
using Common.Logging;
using BelvoRia;
using DhGeometrie;
using FenteNia;
using FlexCel.Core;
using FlexCel.XlsAdapter;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows;
using CylaZo.Dependencies;

namespace CylaZo.BlokDefinitie
{
    public partial class Woning : INotifyPropertyChanged
    {
        #region Methodes

        /// <summary>
        /// Changes the model in place, and the order of the steps matters. Duplicates must be gone
        /// and Parent links set before groups are migrated. Parts must be final before picture
        /// orders, materialisation rules and favourites are re-linked to them.
        /// </summary>
        public void Sanitize()
        {
            // Details naar het hoogste niveau verplaatsen.
            foreach (Gebouwdeel details in Details)
            {
                // Details is enumerated here and only cleared after the loop, because clearing it
                // during enumeration would invalidate the enumerator.
                Gebouwbrokken.Add(details);
            }
            Details.Clear();

            // Afbeeldvolgorde zonder sleutel verwijderen
            if (AfbeeldVolgordes.ContainsKey(null))
            {
                // A null key cannot be matched to any typologie, so that whole picture order is
                // dropped before the later passes walk AfbeeldVolgordes.
                AfbeeldVolgordes.RemoveKey(null);
            }

            // Verwijder dubbele gebouwbrokken (met dezelfde Ids)
            SanitizeParents(Gebouwbrokken);
            // Groups every part in the tree by Id and keeps only groups with two or more members;
            // the first member of each group survives. Example: Ids A, B, A give group A with two
            // members, and the second A is removed. ToList materialises the groups first, so
            // removing parts does not disturb the enumeration. The Parent values used just below
            // come from the SanitizeParents call made before this loop.
            foreach (var groep in AlleGebouwbrokken.GroupBy(brok => brok.Id).Where(groep => groep.Skip(1).Any()).ToList())
            {
                foreach (Gebouwbrok dubbeleBrok in groep.Skip(1))
                {
                    m_Logger.Warn("Dubbel gebouwbrok verwijderd: " + string.Join("\\", dubbeleBrok.GeefPad()));
                    // A top-level duplicate has a null Parent and is removed from the model's
                    // own list.
                    if (dubbeleBrok.Parent != null)
                        dubbeleBrok.Parent.Gebouwbrokken.Remove(dubbeleBrok);
                    else
                        Gebouwbrokken.Remove(dubbeleBrok);
                }
            }

            // Parent links are rebuilt again after duplicates are gone. Top-level parts get a null
            // Parent because no currentParent is passed.
            SanitizeParents(Gebouwbrokken);

            // Groepen hebben nieuwe properties gekregen, vul voor oude modellen in die
            // properties op basis van andere parameters van deze groepen.
            foreach (GebouwdeelGroep groep in GebouwdeelGroepen)
            {
                // CameraStandpunten must hold at least one entry for this fallback, since First
                // throws on an empty sequence.
                if (!CameraStandpunten.Contains(groep.CameraStandpunt))
                {
                    groep.CameraStandpunt = CameraStandpunten.First();
                }

                // The obsolete values are stored as text and are read with "as string" below, so
                // each one is parsed before it is assigned.
                Dictionary<string, object> properties = GetObsoleteProperties(groep);

                // gebouwbrokken id's dubbel in groep voorkomen? filter indien wel
                groep.Gebouwbrokken = new ObservableCollection<Gebouwbrok>(groep.Gebouwbrokken.Distinct());

                foreach (Gebouwbrok brok in groep.Gebouwbrokken)
                {
                    // Checking Any on the key is the same as a key lookup here. Enum.Parse needs
                    // the stored text to be a member name of WeergaveInMenu, or it throws.
                    if (properties.Any(property => property.Key == nameof(Gebouwdeel.WeergaveStijl)))
                    {
                        if (brok is Gebouwdeel)
                        {
                            (brok as Gebouwdeel).WeergaveStijl = (WeergaveInMenu)Enum.Parse(typeof(WeergaveInMenu), properties[nameof(Gebouwdeel.WeergaveStijl)] as string);
                        }
                    }

                    if (properties.Any(property => property.Key == nameof(Gebouwdeel.AantalKolommen)))
                    {
                        if (brok is Gebouwdeel)
                        {
                            (brok as Gebouwdeel).AantalKolommen = int.Parse(properties[nameof(Gebouwdeel.AantalKolommen)] as string);
                        }
                    }

                    // leeg camerastandpunt (zoals bij snelle gui-load) vervangen door eerste camerastandpunt in lijst
                    if (brok is Gebouwdeel)
                    {
                        // Only Gebouwdeel and Materiaalbrok carry a CameraStandpunt. Any other
                        // kind of part keeps its value unchanged.
                        if (!CameraStandpunten.Contains((brok as Gebouwdeel).CameraStandpunt)) (brok as Gebouwdeel).CameraStandpunt = CameraStandpunten.First();
                    }
                    else if (brok is Materiaalbrok)
                    {
                        if (!CameraStandpunten.Contains((brok as Materiaalbrok).CameraStandpunt)) (brok as Materiaalbrok).CameraStandpunt = CameraStandpunten.First();
                    }

                    // Gebouwdeeloptienamen moeten uniek zijn
                    var optieNamen = new List<string>();
                    if (brok is Gebouwdeel)
                    {
                        Gebouwdeel gebouwdeel = brok as Gebouwdeel;

                        // Verwijder afbeeldingen ahv typologieen van deze model
                        gebouwdeel.AfbeeldnamenPerTypologie = new ObservableDictionary<Typologie, string>(gebouwdeel.AfbeeldnamenPerTypologie.Where(kv => Typologieen.Contains(kv.Key)));
                        // Drops entries whose typologie is not in the model. Each surviving key is
                        // then replaced by the Typologieen instance with the same ID, so the
                        // dictionary refers to the model's own objects. ToList copies the entries
                        // before their keys are rewritten.
                        foreach (var kv in gebouwdeel.AfbeeldnamenPerTypologie.ToList()) kv.Key = Typologieen.First(typologie => typologie.ID == kv.Key.ID)
;
                        foreach (GebouwdeelOptie optie in gebouwdeel.Opties)
                        {
                            // Unlike the group and part fallbacks, an unknown icon viewpoint is
                            // cleared to null rather than set to the first viewpoint.
                            if ((optie.IcoonGeneratieSettings.Standpunt != null) && (!CameraStandpunten.Contains(optie.IcoonGeneratieSettings.Standpunt)))
                            {
                                optie.IcoonGeneratieSettings.Standpunt = null;
                            }
                            Dictionary<string, object> obsoleteOptieProperties = GetObsoleteProperties(optie);
                            // A non-empty legacy AfbeeldNaam is written for every typologie of the
                            // model and overwrites any value already there. An empty or missing
                            // value leaves the dictionary untouched.
                            if (obsoleteOptieProperties.Any(property => property.Key == nameof(GebouwdeelOptie.AfbeeldNaam)) && !string.IsNullOrEmpty(obsoleteOptieProperties[nameof(GebouwdeelOptie.AfbeeldNaam)] as string))
                            {
                                // Alle afbeeldingen per typologie default naar de oude
                                foreach (Typologie typologie in Typologieen)
                                {
                                    if (optie.AfbeeldnamenPerTypologie.ContainsKey(typologie)) optie.AfbeeldnamenPerTypologie[typologie] = obsoleteOptieProperties[nameof(GebouwdeelOptie.AfbeeldNaam)] as string;
                                    else optie.AfbeeldnamenPerTypologie.Add(typologie, obsoleteOptieProperties[nameof(GebouwdeelOptie.AfbeeldNaam)] as string);
                                }
                            }

                            if (obsoleteOptieProperties.Any(property => property.Key == nameof(GebouwdeelOptie.Afbeelding)) && !string.IsNullOrEmpty(obsoleteOptieProperties[nameof(GebouwdeelOptie.Afbeelding)] as string))
                            {
                                // Alle afbeeldingen per typologie default naar de oude
                                foreach (Typologie typologie in Typologieen)
                                {
                                    if (optie.AfbeeldingenPerTypologie.ContainsKey(typologie)) optie.AfbeeldingenPerTypologie[typologie] = obsoleteOptieProperties[nameof(GebouwdeelOptie.Afbeelding)] as string;
                                    else optie.AfbeeldingenPerTypologie.Add(typologie, obsoleteOptieProperties[nameof(GebouwdeelOptie.Afbeelding)] as string);
                                }
                            }

                            // The legacy text goes through the bool TypeConverter, so "True" or
                            // "False" become the IsDefault of each typologie. Every typologie is
                            // also marked as allowed.
                            if (obsoleteOptieProperties.Any(property => property.Key == nameof(GebouwdeelOptie.IsSiteDefault)))
                            {
                                // Alle status per typologie default naar de oude
                                foreach (Typologie typologie in Typologieen)
                                {
                                    if (optie.StatusPerTypologie.ContainsKey(typologie)) optie.StatusPerTypologie[typologie] = new TypologieStatus
                                    {
                                        IsToegestaan = true,
                                        IsDefault = (bool)TypeDescriptor.GetConverter(typeof(bool)).ConvertFromString(obsoleteOptieProperties[nameof(GebouwdeelOptie.IsSiteDefault)] as string)
                                    };
                                    else optie.StatusPerTypologie.Add(typologie, new TypologieStatus
                                    {
                                        IsToegestaan = true,
                                        IsDefault = (bool)TypeDescriptor.GetConverter(typeof(bool)).ConvertFromString(obsoleteOptieProperties[nameof(GebouwdeelOptie.IsSiteDefault)] as string)
                                    });
                                }
                            }

                            // Verwijder afbeeldingen ahv typologieen van deze model
                            optie.AfbeeldingenPerTypologie = new ObservableDictionary<Typologie, string>(optie.AfbeeldingenPerTypologie.Where(kv => Typologieen.Contains(kv.Key)));
                            // The filtering runs after the legacy fill. Entries added there use
                            // keys from Typologieen, so they always pass the Contains check.
                            optie.AfbeeldnamenPerTypologie = new ObservableDictionary<Typologie, string>(optie.AfbeeldnamenPerTypologie.Where(kv => Typologieen.Contains(kv.Key)));
                            foreach (var kv in optie.AfbeeldnamenPerTypologie.ToList()) kv.Key = Typologieen.First(typologie => typologie.ID == kv.Key.ID);
                            foreach (var kv in optie.AfbeeldingenPerTypologie.ToList()) kv.Key = Typologieen.First(typologie => typologie.ID == kv.Key.ID);

                            // Only one "_kopie" suffix is added. The changed name is recorded, so
                            // later options in this part are checked against it too.
                            if (optieNamen.Contains(optie.Naam))
                            {
                                optie.Naam = optie.Naam + "_kopie";
                            }
                            optieNamen.Add(optie.Naam);
                            // Called after the renaming, so the option cleans itself up with its
                            // final name.
                            optie.Sanitize();
                        }
                    }
                    else if (brok is Materiaalbrok)
                    {
                        Materiaalbrok materiaalbrok = brok as Materiaalbrok;
                        // Verwijder afbeeldingen ahv typologieen van deze model
                        materiaalbrok.AfbeeldnamenPerTypologie = new ObservableDictionary<Typologie, string>(materiaalbrok.AfbeeldnamenPerTypologie.Where(kv => Typologieen.Contains(kv.Key)));
                        foreach (var kv in materiaalbrok.AfbeeldnamenPerTypologie.ToList()) kv.Key = Typologieen.First(typologie => typologie.ID == kv.Key.ID)
;

                        foreach (MateriaalbrokOptie materiaalOptie in materiaalbrok.Opties) // van oudere modellen kan een DefaultMateriaal ontbreken en is MateriaalSet=null
                        {
                            // A set that is not the model's own instance is swapped for the
                            // model's set with the same Naam. Failing that, the first set is used,
                            // or null when MateriaalSets is empty. An option whose set is already
                            // null is left alone.
                            if (materiaalOptie.MateriaalSet != null && !MateriaalSets.Contains(materiaalOptie.MateriaalSet)) // Vervang met materiaalset uit lijst
                            {
                                materiaalOptie.MateriaalSet = MateriaalSets.FirstOrDefault(set => set.Naam == materiaalOptie.MateriaalSet.Naam) ?? MateriaalSets.FirstOrDefault();
                            }

                            // Runs after the swap above, so the default material comes from the
                            // model's own set instance.
                            if (materiaalOptie.MateriaalSet != null && materiaalOptie.DefaultMateriaal == null)
                            {
                                materiaalOptie.DefaultMateriaal = materiaalOptie.MateriaalSet.Materialen.FirstOrDefault(); // zoals oudere modellen, die gebruiken DefaultMateriaal (bestaat bij nieuwe modellen niet)
                            }
                            // Verwijder afbeeldingen ahv typologieen van deze model
                            materiaalOptie.AfbeeldingenPerTypologie = new ObservableDictionary<Typologie, string>(materiaalOptie.AfbeeldingenPerTypologie.Where(kv => Typologieen.Contains(kv.Key)));
                            materiaalOptie.AfbeeldnamenPerTypologie = new ObservableDictionary<Typologie, string>(materiaalOptie.AfbeeldnamenPerTypologie.Where(kv => Typologieen.Contains(kv.Key)));
                            foreach (var kv in materiaalOptie.AfbeeldnamenPerTypologie.ToList()) kv.Key = Typologieen.First(typologie => typologie.ID == kv.Key.ID);
                            foreach (var kv in materiaalOptie.AfbeeldingenPerTypologie.ToList()) kv.Key = Typologieen.First(typologie => typologie.ID == kv.Key.ID);
                        }

                        // Only options whose set actually contains materials can give a fallback
                        // active material.
                        MateriaalbrokOptie optieMetMateriaal = materiaalbrok.Opties.FirstOrDefault(optie => optie.MateriaalSet != null && optie.MateriaalSet.Materialen.Any());
                        if (materiaalbrok.ActiefMateriaal == null && optieMetMateriaal != null) materiaalbrok.ActiefMateriaal = optieMetMateriaal.MateriaalSet.Materialen.First();
                        // Looks up the active material again by Naam in AlleMaterialen, so the
                        // part refers to an instance from its own material list. If no name
                        // matches, the result is null.
                        materiaalbrok.ActiefMateriaal = materiaalbrok.AlleMaterialen.FirstOrDefault(materiaal => materiaal.Naam == materiaalbrok.ActiefMateriaal.Naam); // materiaalset kan los van materiaal zitten
                    }
                }
            }

            // Van (oudere) modellen de UI camerastand van belichting terugzetten in standpunt
            foreach (CameraStandpunt standpunt in CameraStandpunten)
            {
                // Once ZonRichtingX is present, ZonRichtingY and ZonRichtingZ are read as well.
                // double.Parse reads each value with the current culture's number format.
                Dictionary<string, object> standpuntProperties = GetObsoleteProperties(standpunt);
                if (standpuntProperties.Any(property => property.Key == "ZonRichtingX"))
                {
                    double zonRichtingX = double.Parse(standpuntProperties["ZonRichtingX"] as string);
                    double zonRichtingY = double.Parse(standpuntProperties["ZonRichtingY"] as string);
                    double zonRichtingZ = double.Parse(standpuntProperties["ZonRichtingZ"] as string);
                    // Builds a new Belichting from the existing one, then sets its light direction
                    // from the three parsed components.
                    standpunt.Belichting = new Belichting(standpunt.Belichting);
                    standpunt.Belichting.Lichtval = new DhGeRichting(zonRichtingX, zonRichtingY, zonRichtingZ);
                }
            }

            // Verwijder alle lege gebouwdeelgroepen
            foreach (var gebouwdeelgroep in GebouwdeelGroepen.Where(groep => !groep.Gebouwbrokken.Any()).ToList()) GebouwdeelGroepen.Remove(gebouwdeelgroep);

            // Update alle afbeeldvolgordes met de daadwerkelijke Gebouwdeel-objectinstantie
            var gebouwdelen = AlleGebouwdelen.ToList();
            // GeefAlleNietGroepen flattens each order into its non-group entries, and ToList
            // allows removal while looping. Each entry is re-linked to the live Gebouwdeel with
            // the same Id, or else to one with the same Naam. If neither matches, the entry keeps
            // its stale reference until the removal passes below.
            foreach (var afbeeldvolgorde in AfbeeldVolgordes)
                foreach (var info in afbeeldvolgorde.Value.SelectMany(info => info.GeefAlleNietGroepen()).ToList())
                {
                    if (info.Gebouwdeel == null) // alle gebouwdeelafbeeldinstellingen verwijderd
                    {
                        afbeeldvolgorde.Value.Remove(info);
                        continue;
                    }

                    // The list was taken after the empty groups were removed, so it holds the
                    // final set of parts.
                    Gebouwdeel gebouwdeelFoundById = gebouwdelen.FirstOrDefault(gebouwdeel => gebouwdeel.Id == info.Gebouwdeel.Id);
                    if (gebouwdeelFoundById == null) // Daadwerkelijke gebouwdeelinstantie zoeken op naam
                    {
                        // After a match by name, the entry holds the live instance, whose Id is in
                        // the list. That is why it survives the Id-based removal passes that
                        // follow.
                        Gebouwdeel gebouwdeelFoundByName = gebouwdelen.FirstOrDefault(gebouwdeel => gebouwdeel.Naam == info.Gebouwdeel.Naam);
                        if (gebouwdeelFoundByName != null)
                        {
                            info.Gebouwdeel = gebouwdeelFoundByName;
                        }
                    }
                    else info.Gebouwdeel = gebouwdeelFoundById;
                }

            // Verwijder ontbrekende gebouwdelen uit afbeeldvolgordegroepen
            foreach (var afbeeldvolgorde in AfbeeldVolgordes)
                foreach (var groep in afbeeldvolgorde.Value.Where(info => info.IsGroep).ToList())
                    foreach (var kind in groep.Kinderen.ToList())
                    {
                        // Children inside group entries are checked separately, because the pass
                        // below only looks at top-level entries that are not groups.
                        if (kind.Gebouwdeel == null || !gebouwdelen.Any(gebouwdeel => gebouwdeel.Id == kind.Gebouwdeel.Id)) // gebouwdeel verwijderd
                        {
                            groep.Kinderen.Remove(kind);
                            continue;
                        }
                    }

            // Removes top-level non-group entries whose Gebouwdeel Id no longer matches any part.
            foreach (var afbeeldvolgorde in AfbeeldVolgordes)
                foreach (var afbeeldInfo in afbeeldvolgorde.Value.Where(info => !info.IsGroep).ToList())
                    if (!gebouwdelen.Any(gebouwdeel => gebouwdeel.Id == afbeeldInfo.Gebouwdeel.Id)) // gebouwdeel verwijderd
                    {
                        afbeeldvolgorde.Value.Remove(afbeeldInfo);
                        continue;
                    }

            // Handles older rules in two steps. A rule with only the single Gebouwdeel set gets it
            // as the one-item Gebouwdelen list, and null entries are then stripped from every
            // list.
            foreach (MaterialisatieRegel materialisatieRegel in MaterialisatieRegels)
            {
                // Vul eventueel het tweede gebouwdeel in van MaterialisatieRegels
                if (materialisatieRegel.Gebouwdeel != null && !materialisatieRegel.Gebouwdelen.Any())
                {
                    materialisatieRegel.Gebouwdelen = (new[] { materialisatieRegel.Gebouwdeel }).ToList();
                }

                // Verwijder eventueel lege gebouwdelen uit MaterialisatieRegels
                materialisatieRegel.Gebouwdelen = materialisatieRegel.Gebouwdelen.Where(gebouwdeel => gebouwdeel != null).ToList();
            }

            // An empty favourites list is filled from all building modules. A non-empty list keeps
            // only favourites whose Pad still resolves to a Gebouwmodule in the current tree, and
            // those are then sorted again.
            if (!Favorieten.Any())
            {
                UpdateFavorieten(AlleGebouwmodules, NotifyCollectionChangedAction.Add);
            }
            else
            {
                // Update Favorieten met Gebouwbrokken
                Favorieten = new ObservableCollection<Favoriet>(Favorieten.Where(favoriet => DependencyGraph.ZoekPad(favoriet.Pad, Gebouwbrokken, Gebouwbrokken, false) is Gebouwmodule));
                SorteerFavorieten();
            }

            // Called after all parts and references above have been repaired.
            BijzondereReferenties.UpdateBuurReferenties(this);

            // The last step, run on the fully repaired model.
            UpdateActieveOpties(null);
        }

        /// <summary>
        /// Writes one block per cost chapter, starting at row 1. Each block is a header row, then
        /// one row per cost line, then one blank row. Example: chapters with 3 and 1 lines fill
        /// rows 1 to 4, leave row 5 blank, fill rows 6 and 7, and leave row 8 blank.
        /// </summary>
        public void ExporteerKostenNaarExcel(string fileName)
        {
            int spreadsheetRowIndex = 1;
            // Passing true lets Save overwrite a file that already exists at fileName.
            XlsFile file = new XlsFile(true);
            file.NewFile(1);
            file.ActiveSheet = 1;
            file.ClearSheet();

            // Stijltjes
            TFlxFormat boldFormat = file.GetDefaultFormat.Clone() as TFlxFormat;
            boldFormat.Font.Style = FlexCel.Core.TFlxFontStyles.Bold;
            file.AddFormat(boldFormat);

            TFlxFormat cenetered = file.GetDefaultFormat.Clone() as TFlxFormat;
            cenetered.HAlignment = FlexCel.Core.THFlxAlignment.center;
            file.AddFormat(cenetered);

            TFlxFormat rightAligned = file.GetDefaultFormat.Clone() as TFlxFormat;
            rightAligned.HAlignment = THFlxAlignment.right;
            rightAligned.Format = "#,##0.00";
            file.AddFormat(rightAligned);

            TFlxFormat rightAlignedBold = rightAligned.Clone() as TFlxFormat;
            rightAlignedBold.Font.Style = TFlxFontStyles.Bold;
            file.AddFormat(rightAlignedBold);

            // Kolombredtes
            if (KostenHoofdstukken.SelectMany(hoofdstuk => hoofdstuk.KostenRegels).Any()) file.SetColWidth(1, 256 * KostenHoofdstukken.SelectMany(hoofdstuk => hoofdstuk.KostenRegels).Select(regel => regel.GeefAfbeeldNaam().Length).Max());
            // The width of column 3 is sized to its header text, 13 characters, which gives 3328.
            file.SetColWidth(3, 256 * ("Eenheidsprijs").Length);
            // Sets whole-column formats for columns 2 and 3. The header rows then set their own
            // formats per cell.
            file.SetColFormat(2, 2);
            file.SetColFormat(3, 3);

            foreach (var hoofdstuk in KostenHoofdstukken)
            {
                // The chapter name in upper case goes in column 1, with fixed headers for columns
                // 2 and 3.
                file.SetCellValue(spreadsheetRowIndex, 1, hoofdstuk.Naam.ToUpperInvariant());
                file.SetCellValue(spreadsheetRowIndex, 2, "Eenheid");
                file.SetCellValue(spreadsheetRowIndex, 3, "Eenheidsprijs");
                file.SetCellFormat(spreadsheetRowIndex, 1, spreadsheetRowIndex, 2, 1);
                file.SetCellFormat(spreadsheetRowIndex, 3, 4);
                spreadsheetRowIndex++;
                foreach (var kostenregel in hoofdstuk.KostenRegels)
                {
                    file.SetCellValue(spreadsheetRowIndex, 1, kostenregel.GeefAfbeeldNaam());
                    file.SetCellValue(spreadsheetRowIndex, 2, kostenregel.Eenheid);
                    // EenheidsPrijs is text. Dots are turned into commas before SetCellFromString
                    // reads it, so "12.50" is passed as "12,50". A value that already uses a comma
                    // is passed unchanged.
                    file.SetCellFromString(spreadsheetRowIndex, 3, kostenregel.EenheidsPrijs.Replace(".", ","));
                    spreadsheetRowIndex++;
                }
                // This extra increment leaves a blank row between chapters.
                spreadsheetRowIndex++;
            }

            file.Save(fileName);
        }

        /// <summary>
        /// Walks the tree depth-first. Each part gets the enclosing module as Parent, and parts at
        /// the top level get null. Any parent that is not a Gebouwmodule also becomes null through
        /// the "as" cast. Only modules are descended into. A Gebouwdeel only links its options back
        /// to itself, and a Materiaalbrok's options are not touched.
        /// </summary>
        private void SanitizeParents(IEnumerable<Gebouwbrok> gebouwbrokken, object currentParent = null)
        {
            foreach (Gebouwbrok brok in gebouwbrokken)
            {
                brok.Parent = currentParent as Gebouwmodule;
                if (brok is Gebouwmodule)
                {
                    SanitizeParents((brok as Gebouwmodule).Gebouwbrokken, brok);
                }
                else if (brok is Gebouwdeel)
                {
                    foreach (GebouwdeelOptie gebouwdeeloptie in (brok as Gebouwdeel).Opties)
                    {
                        gebouwdeeloptie.Parent = brok as Gebouwdeel;
                    }
                }
            }
        }

        #endregion Methodes
    } // end Woning
} // WoningGenerator
