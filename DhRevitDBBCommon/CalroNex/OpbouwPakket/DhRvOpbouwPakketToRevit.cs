/*
 * Turns a list of material layer records into the layers of a Revit CompoundStructure and works
 * out which layers form the structural core and which form the exterior and interior shells.
 * GeefOpbouwLagenPakket gives each record a function from its material property number and
 * thickness, and finds the load-bearing layer as a 1-based position (strucmat). It then reads a
 * core description string (kernstring) to count the layers before the core (lbi) and after it
 * (lbu). It applies all of this through ZetLagenStructuur, then runs Revit's IsValid check and
 * repairs reported errors over a few passes, showing any messages in a TaskDialog unless it runs
 * headless. vindArceerPatroon builds the same kind of layer records from 3D model elements, adding
 * to and sorting the list it is given, and returns the hatch pattern of the highest layer.
 */
using Autodesk.Revit.DB;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using DhGeometrie;
using ZenneZo;

namespace DhRevitDBBCommon.OpbouwPakket
{
    /// <summary>
    /// Stateless helper class: every method works only on its arguments and the Revit objects
    /// passed in, and none keeps data between calls.
    /// </summary>
    public static class DhRvOpbouwPakketToRevit
    {
        /// <summary>
        /// One layer of a build-up: its thickness, its position across the element, its material
        /// and style ids and its hatch pattern. GeefOpbouwLagenPakket reads these records and
        /// writes LayerId back into each one it keeps.
        /// </summary>
        public class BladOpbouw : IComparable
        {
            /// <summary>
            /// The bounding box is copied through the DhGeBoundingBox copy constructor, so later
            /// changes to the caller's box do not reach this record. functieIndex keeps its default
            /// value 0, which GeefOpbouwLagenPakket treats as "no function chosen yet".
            /// </summary>
            public BladOpbouw(double dik, double plek, DhGeBoundingBox ytje, Guid matId, Guid StijlDefObjectId, Guid StijlDefObjectId2D,  DhGeAfbeeldStempel3D AfbeeldStempel3D, string pat = "", string CadCod = "")
            {
                dikte = dik;
                positie = plek;
                materiaalId = matId;
                BoundingBox = ytje != null ? new DhGeBoundingBox(ytje) : null;
                arceerPatroon = pat;
                stijlDefObjectId = StijlDefObjectId;
                stijlDefObjectId2D = StijlDefObjectId2D;
                afbeeldStempel3D = AfbeeldStempel3D;
                CadCode = CadCod;
            }
            /// <summary>
            /// Short form used when there is no geometry: the bounding box stays null, both style
            /// ids stay Guid.Empty and the function is set to None explicitly.
            /// </summary>
            public BladOpbouw(double dik, double plek, Guid matId, string pat = "", string CadCod = "")
            {
                dikte = dik;
                positie = plek;
                materiaalId = matId;
                arceerPatroon = pat;
                functieIndex = MaterialFunctionAssignment.None;
                CadCode = CadCod;
            }

            public BladOpbouw()
            {
            }

            /// <summary>
            /// Thickness in the units of the source model; GeefOpbouwLagenPakket compares it raw
            /// against the limits 0.2, 1, 14 and 70 before converting it with MToF.
            /// </summary>
            public double dikte { get; set; }
            /// <summary>
            /// Position across the element; it is the only sort key used by CompareTo.
            /// </summary>
            public double positie { get; set; }
            /// <summary>
            /// Te maken geometrie als er meer dan 1 materiaal is voor 1 element
            /// </summary>
            public DhGeBoundingBox BoundingBox { get; set; }
            public Guid materiaalId { get; set; }
            public string arceerPatroon { get; set; }
            public Guid stijlDefObjectId { get; set; }
            public Guid stijlDefObjectId2D { get; set; }
            public DhGeAfbeeldStempel3D afbeeldStempel3D { get; set; }
            /// <summary>
            /// When 0 (None), GeefOpbouwLagenPakket picks the function from the material's AlfaNr.
            /// Any other value is kept, apart from the thickness checks.
            /// </summary>
            public MaterialFunctionAssignment functieIndex { get; set; }
            public string CadCode;
            /// <summary>
            /// Set by GeefOpbouwLagenPakket: Revit's LayerId when that is positive, otherwise the
            /// number of layers already collected at the moment this record was processed.
            /// </summary>
            public int LayerId;

            /// <summary>
            /// Negates the normal comparison, so List.Sort puts the highest positie first. For
            /// example, positions 10, 50 and 30 sort to 50, 30, 10. A null or a non-BladOpbouw
            /// argument fails the pattern test and throws ArgumentException.
            /// </summary>
            public int CompareTo(object obj)
            {
                if (obj is DhRevitDBBCommon.OpbouwPakket.DhRvOpbouwPakketToRevit.BladOpbouw p)
                {
                    return -(positie.CompareTo(p.positie));
                }
                else
                {
                    throw new ArgumentException("object is not a bladOpbouw");
                }
            }
        }


        /// <summary>
        /// Rebuilds the layers of compoundstructure from OpbouwLagen, in list order, and returns
        /// false only when no layer is left or an exception escapes the core and validation stage.
        /// It returns true even when IsValid still fails after the repair passes. The kernstring
        /// must not be null, because it is lowercased at once.
        /// </summary>
        public static bool GeefOpbouwLagenPakket(Autodesk.Revit.DB.Document ProjectDocument, DhGeometrie.DhGeGeometrie Geometrie
            , List<BladOpbouw> OpbouwLagen, ref CompoundStructure compoundstructure, string mogelijkeSchil, string kernstring
            , Dictionary<Guid, Materialen.DhRvGrondstofEigenschappen> BCBGrondstoffenEigenschappen, bool isHeadLess)
        {
            // The layer list is fetched only to be emptied and refilled; the structure itself
            // changes only when SetLayers is called further down.
            IList<CompoundStructureLayer> layers = compoundstructure.GetLayers();
            // Lowercasing lets 'X' and 'x' match the lowercase markers searched for below.
            kernstring = kernstring.ToLower();
            // Teller is the 1-based position the current record would take. It is decremented
            // again whenever a record is skipped before its layer is created, so strucmat = Teller
            // points at that layer.
            int Teller = 0;
            // strucmat is the 1-based position of the load-bearing layer, with -1 meaning none
            // found yet; GeefDragendeLaag replaces a negative value by a search.
            int strucmat = -1;
            // n is the expected number of layers. It shrinks with every dropped record and is used
            // only by the rule that keeps an air layer off the ends.
            int n = OpbouwLagen.Count;
            layers.Clear();

            foreach (var laag in OpbouwLagen)
            {
                MaterialFunctionAssignment functie = 0;
                Teller++;
                string grondstof_eig_naam = string.Empty;
                double materialthickness = laag.dikte;
                functie = laag.functieIndex;

                // Looks up the material properties for this record's material id; their AlfaNr and
                // Naam drive the function choice and the air-layer rule.
                var eigenschap = Materialen.DhRvGrondstofEigenschappen.GeefGrondstofEigBijMateriaalId(BCBGrondstoffenEigenschappen, laag.materiaalId);
                
                Material RevitMaterial = DhRevitDBBCommon.Materialen.DhRvDhgMatNaarRevit.MaakMaterialVanDhg(ProjectDocument, laag.materiaalId, Geometrie, laag.stijlDefObjectId,
                    Guid.Empty, laag.afbeeldStempel3D, eigenschap,
                    laag.stijlDefObjectId2D, laag.arceerPatroon, false);

                // A material that cannot be built falls back to the project material named
                // "default"; if that is missing too, the record is dropped at the layer == null
                // check.
                if (RevitMaterial == null)
                {
                    RevitMaterial = ZenneZo.Utils.GeefMateriaalMetNaam(ProjectDocument, "default", false);
                }

                // The layer stays null when there is no material or when its constructor throws;
                // the check after this block then skips the record.
                CompoundStructureLayer layer = null;
                if (RevitMaterial != null)
                {
                    if (eigenschap != null)
                    {
                        grondstof_eig_naam = eigenschap.Naam;
                    }

                    // geef laag de juiste function
                    switch (eigenschap.AlfaNr)
                    {
                        // AlfaNr -1 means no property match. Such a record thinner than 0.2 is
                        // dropped completely, without a layer and without counting in Teller.
                        // Otherwise an unassigned function becomes Insulation and an explicit one
                        // is kept.
                        case -1:// niet gevonden. Laat de functie zoals die is.
                            if (materialthickness < 0.2) // Er zijn lagen van 5mm dik in het bcb gevonden zonder synoniem
                            {
                                Teller--;
                                continue; // Deze wil je eigenlijk niet op de schil hebben. 
                            }
                            if (functie == 0)
                            {
                                functie = MaterialFunctionAssignment.Insulation; // 2010 kader 29: waarschijnlijk een vergeten synoniem            
                            }
                            break;
                        // For these property numbers only an unassigned function is filled, with
                        // Insulation; an explicitly given function is left alone.
                        case 34:
                        case 35:
                        case 36:
                        case 37:
                        case 38:
                        case 39:
                        case 40:
                        case 41:
                        case 43:
                        case 44:
                        case 45:
                        case 46:
                        case 48:
                        case 102:
                        case 103:
                        case 104:
                        case 105:
                        case 106:
                        case 107:
                        case 108: // isolatie
                        case 115:
                        case 123: // spouw
                            if (functie == 0) functie = MaterialFunctionAssignment.Insulation; // 2010 kader 29: waarschijnlijk een vergeten synoniem
                            break;
                        // Every other property number: an unassigned function becomes Finish1. A
                        // non-structural layer thicker than 70 marks strucmat but keeps its
                        // function. Otherwise CheckFunction may turn thin Structure into Finish1
                        // or very thin layers into Membrane, and a function still structural after
                        // that marks strucmat. Later layers overwrite earlier marks, so the last
                        // qualifying layer wins. Example: Finish1 at thickness 100 as third layer
                        // sets strucmat to 3, and the layer stays Finish1.
                        default:    // Alle andere AlfaNr bij uitsluiting
                            if (functie == 0) functie = MaterialFunctionAssignment.Finish1;

                            if (functie != MaterialFunctionAssignment.Membrane)
                            {
                                if ((!IsStructural(functie)) && materialthickness > 70)
                                {
                                    strucmat = Teller;
                                }
                                else
                                {
                                    functie = CheckFunction(functie, materialthickness);
                                }
                                if (IsStructural(functie))
                                {
                                    strucmat = Teller;
                                }
                            }
                            break;
                    }

                    try
                    {
                        // Exceptions from the name lookup are caught and ignored so that one bad
                        // value does not stop the loop.
                        if (!string.IsNullOrEmpty(mogelijkeSchil) && (functie == 0))
                        {
                            functie = GeefFunctionUitRevitSchil(mogelijkeSchil);
                        }
                    }
                    catch (Exception ee)
                    {
                        string error = ee.Message;
                    }

                    // Zet alle geometrische lagen als membrane in het schil
                    if (functie != MaterialFunctionAssignment.Membrane)
                    {
                        // Any layer thinner than 1 becomes Membrane, whatever its property number
                        // or given function.
                        if (IsMembrane(functie, materialthickness))
                        {
                            functie = MaterialFunctionAssignment.Membrane;
                        }
                    }
                    // Membrane layers get zero width. For example, a 0.5 thick Insulation layer
                    // ends up as a Membrane of width 0.
                    if (functie == MaterialFunctionAssignment.Membrane)
                    {
                        materialthickness = 0;
                    }

                    try
                    {
                        // Thickness is converted with MToF before Revit receives it. If the
                        // constructor throws, layer stays null and the record is skipped below.
                        layer = new CompoundStructureLayer(ZenneZo.Utils.MToF(materialthickness), functie, RevitMaterial.Id);
                        // The fallback value layers.Count is the index this layer gets if it is
                        // appended next; it is not corrected if the air-layer rule drops the layer
                        // afterwards.
                        if (layer.LayerId > 0)
                        {
                            laag.LayerId = layer.LayerId;
                        }
                        else
                        {
                            laag.LayerId = layers.Count;
                        }
                    }
                    catch (Exception fout)
                    {
                        string error = fout.Message;
                    }
                }
                // A record without a layer lowers both Teller and n, so later positions and the
                // air-layer end check stay in step.
                if (layer == null)
                {
                    Teller--;
                    n--;
                    continue;
                }
                bool addlayer = true;
                // An air layer ("lucht") is not added as first layer (layers.Count == 0) or as
                // last layer (layers.Count == n - 1) while more than one layer is expected.
                // Example: n = 4 with three layers already added gives Count 3 == n - 1, so it is
                // dropped and n becomes 3. A single expected layer is always kept.
                if (grondstof_eig_naam == "lucht")
                {
                    if (n > 1)
                    {
                        //Grondstof lucht mag niet als eerste of laatste laag
                        if (layers.Count == n - 1 || layers.Count == 0)
                        {
                            addlayer = false;
                        }
                    }
                    if (!addlayer)
                    {
                        n--;
                    }
                }
                if (addlayer)
                {
                    layers.Add(layer);
                }
            }
            // With nothing to build, false is returned and the structure is left without
            // SetLayers.
            if (layers.Count <= 0) return false;
            // Resolves strucmat: a position already found is kept, and -1 is replaced by the last
            // structural layer (see GeefDragendeLaag).
            strucmat = GeefDragendeLaag(layers, strucmat);

            // Layers must be in the structure before shell counts, structural index and IsValid
            // can refer to them.
            compoundstructure.SetLayers(layers);

            try
            {
                // lbi counts the layers before the core (from index 0) and lbu those after it; -1
                // means not set. bladen records that kernstring gave core information, so the
                // single-layer-core default further down is not applied.
                int lbi = -1;
                int lbu = -1;
                bool bladen = false;
                if (!string.IsNullOrEmpty(kernstring))
                {
                    // Comma form "a,b[,c]": b becomes lbi, and c becomes lbu if present, otherwise
                    // a does. A part that fails to parse gives 0. Example "3,5": lbi 5 and lbu 3,
                    // which the swap turns into lbi 3 and lbu 5. If the first part is not a
                    // number, nothing is set and bladen stays false.
                    char[] delim = { ',' };
                    string[] splitted = kernstring.Split(delim);
                    int nr = -1;
                    if (splitted.Length > 1)
                    {
                        if (int.TryParse(splitted[0], out nr))
                        {
                            lbi = 0;
                            lbu = nr;
                            bladen = true;
                            if (splitted.Length > 1)
                            {
                                int.TryParse(splitted[1], out lbi);
                            }
                            if (splitted.Length > 2)
                            {
                                int.TryParse(splitted[2], out lbu);
                            }
                            if (lbi > lbu)
                            {
                                int temp = lbi;
                                lbi = lbu;
                                lbu = temp;
                            }
                        }
                    }
                    else
                    {
                        // Pattern form: one character per layer, '.' ignored; leading and trailing
                        // '-' count as shell layers, and 'x' or '+' mark the core.
                        bladen = true;
                        StringBuilder SB_kernstring = new StringBuilder(kernstring.Length);
                        // Removes '.' and replaces SB_kernstring with a builder holding the
                        // cleaned characters; its length is the pattern length before any padding
                        // below.
                        kernstring = GeefKernString(kernstring, ref SB_kernstring);
                        int n_kernstring = kernstring.Length;
                        int KernPosBu = -1;
                        int KernPosBi = -1;
                        if (!string.IsNullOrEmpty(kernstring))
                        {
                            // A pattern with fewer characters than layers is padded with '+' and
                            // '-' until it lines up with the layers.
                            if (n_kernstring < layers.Count)
                            {
                                GeefKernPos(kernstring, 'x', ref KernPosBi, ref KernPosBu);
                                // Index of the first Structure or value-200 layer, or -1;
                                // ZetLagenOmDeKern uses it to move the first 'x' onto this layer.
                                int StructuralPos = -1;
                                for (int i = 0; i < layers.Count; ++i)
                                {
                                    if (IsStructural(layers[i].Function))
                                    {
                                        StructuralPos = i;
                                        break;
                                    }
                                }
                                // uitvinden op de strings 
                                bool ZetLagenString = false;
                                // A one-character pattern gets one '+' for each matching layer
                                // from ZetLaagopbouwString, before the padding step.
                                if (n_kernstring == 1)
                                {
                                    ZetLagenString = ZetLaagopbouwString(layers, ref kernstring, SB_kernstring);
                                }
                                if (n_kernstring != 1 || ZetLagenString)
                                {
                                    ZetLagenOmDeKern(layers, ref kernstring, KernPosBu, StructuralPos, SB_kernstring);
                                }
                                // When '+' marks were added, the original 'x' becomes '-', so only
                                // the '+' run defines the core from here on.
                                if (ZetLagenString)
                                {
                                    kernstring = kernstring.Replace("x", "-");
                                }
                                // From here KernPosBu and KernPosBi are the first and last '+'
                                // (both -1 if there is none), and they later feed lbi and lbu.
                                GeefKernPos(kernstring, '+', ref KernPosBi, ref KernPosBu);
                                // strucmat is 1-based and the positions are 0-based, hence
                                // strucmat - 1. A load-bearing layer outside the '+' run is moved
                                // to the last '+'. Example: "-++-" gives positions 1 and 2;
                                // strucmat 4 fails 3 <= 2, so it becomes 3.
                                if ((strucmat - 1 < KernPosBu) || (strucmat - 1 > KernPosBi))
                                {
                                    if (KernPosBu >= 0)
                                    {
                                        strucmat = KernPosBi + 1;
                                    }
                                }
                            }
                            else
                            {
                                // A pattern at least as long as the layers is trimmed instead:
                                // markers are looked up as 'x', or '+' if no 'x' exists. When the
                                // first marker lies past index 1 the surplus is cut from the
                                // start, otherwise from the end. Example with 3 layers: "--x--"
                                // becomes "x--", and "x----" becomes "x--".
                                GeefKernPos(kernstring, 'x', ref KernPosBi, ref KernPosBu);
                                if (KernPosBu < 0)
                                {
                                    GeefKernPos(kernstring, '+', ref KernPosBi, ref KernPosBu);
                                }
                                if (KernPosBu > 1)
                                {
                                    if ((n_kernstring - layers.Count) > 0)
                                    {
                                        kernstring = kernstring.Remove(0, n_kernstring - layers.Count);
                                    }
                                }
                                else
                                {
                                    if (layers.Count < kernstring.Length)
                                        kernstring = kernstring.Remove(layers.Count);
                                }
                                // Same rule as for the padded pattern: a load-bearing layer
                                // outside the marker run moves to the last marker.
                                if ((strucmat - 1 < KernPosBu) || (strucmat - 1 > KernPosBi))
                                {
                                    if (KernPosBu >= 0)
                                    {
                                        strucmat = KernPosBi + 1;
                                    }
                                }
                            }
                        }
                        //Volle structuur - terugzetten, verderop mogelijk weer aanpassen
                        strucmat = GeefDragendeLaag(layers, strucmat);
                        // Both counts start from 0, so a pattern of one character yields no shell
                        // layers.
                        lbi = 0;
                        lbu = 0;
                        if (kernstring.Length > 1)
                        {
                            // With markers found, everything before the first marker is lbi and
                            // everything after the last is lbu. Example "--xx-": first 2 and last
                            // 3 give lbi 2 and lbu 5 - 1 - 3 = 1.
                            if (KernPosBu > -1 && KernPosBi > -1)
                            {
                                lbi = KernPosBu;
                                lbu = kernstring.Length - 1 - KernPosBi;
                            }
                            else
                            {
                                // Without markers, leading '-' are counted up to strucmat
                                // characters and trailing '-' down to the leading run. Example
                                // "---" with strucmat 2: lbi 2 and then lbu 1, so the two counts
                                // never overlap.
                                int minLengte = Math.Min(kernstring.Length, strucmat);
                                for (int i = 0; i < minLengte; i++)
                                {
                                    if (kernstring[i] != '-') break;
                                    lbi++;
                                }
                                for (int i = kernstring.Length - 1; i > lbi - 1; i--)
                                {
                                    if (kernstring[i] != '-') break;
                                    lbu++;
                                }
                            }
                        }
                    }
                    // Applies to both forms: if strucmat lies outside the core range lbi + 1 ..
                    // Count - lbu and the pattern has a marker, it becomes the last core layer.
                    // Example: 5 layers with lbi 1 and lbu 1 turn strucmat 5 into 4.
                    if (strucmat < lbi + 1 || strucmat > layers.Count - lbu)
                    {
                        if (kernstring.Contains('x') || kernstring.Contains('+'))
                        {// draagkern in situatie niet gemeld 
                            strucmat = layers.Count - lbu;
                        }
                    }
                    strucmat = GeefDragendeLaag(layers, strucmat);
                    // Clears values left at -1 before they are summed.
                    CheckBiBu(ref lbu, ref lbi);
                    // Shells that would take up every layer are reduced to a core of just the
                    // load-bearing layer, or to no shells when no such layer is known.
                    if (lbu + lbi >= layers.Count)
                    {
                        if (strucmat < 0)
                        {
                            lbi = 0;
                            lbu = 0;
                        }
                        else
                        {
                            lbi = strucmat - 1;
                            lbu = layers.Count - strucmat;
                            CheckBiBu(ref lbu, ref lbi);
                        }
                    }
                }
                strucmat = GeefDragendeLaag(layers, strucmat);
                // Without usable kernstring data the core is exactly the load-bearing layer.
                // Example: 5 layers with strucmat 3 give lbi 2 and lbu 2.
                if (!bladen || string.IsNullOrEmpty(kernstring))
                {
                    lbi = strucmat - 1;

                    lbu = layers.Count - strucmat;
                }
                // lbu is passed where ZetLagenStructuur expects lbi and the other way round.
                // Through ZetShellLayers this sets the exterior shell count to lbi (layers counted
                // from index 0) and the interior count to lbu. The layers were already set above,
                // so false skips SetLayers.
                ZetLagenStructuur(ref compoundstructure, layers, strucmat - 1, lbu, lbi, false); // Stap 1


                // Any message added here ends the repair loop at its next check and is shown to
                // the user afterwards.
                List<string> lstMeldingen = new List<string>();

                // Deel 2 Error handling en correctie
                IDictionary<int, CompoundStructureError> problematic;
                IDictionary<int, int> correspondingVerticalLayers;

                // Corrections are counted over all passes together, with at most 3. A pass that
                // makes no correction stops the loop through the break at its end.
                int aantalCorrecties = 0;
                bool bValid = false;

                while (lstMeldingen.Count == 0 && !bValid && aantalCorrecties < 3)
                {
                    int vorigeCorrecties = aantalCorrecties;
                    // problematic maps a layer index to the error Revit reports for that layer;
                    // the repairs below index layers by that key.
                    bValid = compoundstructure.IsValid(ProjectDocument, out problematic, out correspondingVerticalLayers);

                    // Kijk eerst of alle foutmeldingen te verhelpen zijn.
                    if (!bValid && problematic != null)
                    {
                        foreach (var errorLayer in problematic)
                        {
                            // A core that is too thin is handled by KernDikteControle, which works
                            // on copies of lbi and lbu, so later ZetLagenStructuur calls here
                            // still use the original counts. It does not count as a correction; it
                            // adds a message only when it cannot make the structure valid.
                            if (errorLayer.Value == CompoundStructureError.CoreThickness)
                            {
                                // Te dunne kern
                                if (!KernDikteControle(ProjectDocument, ref compoundstructure, lbi, lbu))
                                {
                                    if (!lstMeldingen.Contains("De kern van de schil is te dun. Alle lagen zijn samengevoegd in de kern - ‘Core Boundary’."))
                                    {
                                        lstMeldingen.Add("De kern van de schil is te dun. Alle lagen zijn samengevoegd in de kern - ‘Core Boundary’.");
                                    }
                                }

                            }
                            // A Membrane layer with thickness inside the wrapping gets no function
                            // and the structure is rebuilt. Its message ends the loop after this
                            // pass.
                            if (errorLayer.Value == CompoundStructureError.MembraneInWrapping)
                            {
                                aantalCorrecties++;

                                if (!lstMeldingen.Contains("Laagdikte groter dan 0 met functie 'Membrane'. De laag is gezet zonder functie."))
                                {
                                    lstMeldingen.Add("Laagdikte groter dan 0 met functie 'Membrane'. De laag is gezet zonder functie.");
                                }

                                // Verhelp door laag zonder functie te zetten
                                layers[errorLayer.Key].Function = MaterialFunctionAssignment.None;
                                ZetLagenStructuur(ref compoundstructure, layers, strucmat - 1, lbu, lbi, true); // Stap 2
                            }

                            // The layer Revit reports for this error becomes a Membrane; its width
                            // is not changed here.
                            if (errorLayer.Value == CompoundStructureError.ZeroLayersBeforeStructural)
                            {
                                aantalCorrecties++;

                                // Verhelp door laag als membraan te zetten
                                layers[errorLayer.Key].Function = MaterialFunctionAssignment.Membrane;
                                ZetLagenStructuur(ref compoundstructure, layers, strucmat - 1, lbu, lbi, true); // Stap 2
                            }

                            if (errorLayer.Value == CompoundStructureError.DuplicatedShellFunction)
                            {
                                // meerdere lagen achtereenvolgens met Finish 1 of Finish 2 functie. 
                                aantalCorrecties++;

                                // corrigeer opbouw 
                                // controleer of alle lagen Finish 1, Finish 2 of isolatie zijn

                                int iFinish1Functions = layers.Where(x => x.Function == MaterialFunctionAssignment.Finish1).Count();
                                // The three counts test whether the build-up has only Finish1,
                                // Finish2 and Insulation layers, meaning there is no core function
                                // to orient by.
                                int iFinish2Functions = layers.Where(x => x.Function == MaterialFunctionAssignment.Finish2).Count();
                                int iInsulationFunctions = layers.Where(x => x.Function == MaterialFunctionAssignment.Insulation).Count();
                                // If it has only those layers, the first correction overall swaps
                                // the reported layer between Finish1 and Finish2, and later ones
                                // repaint the outer side through RepareerLayerFunctionsBuitenkant.
                                // Otherwise a layer with width on the outer side of strucmat
                                // copies its outer neighbour's function, and one on the inner side
                                // copies its inner neighbour's, when that neighbour's function has
                                // a lower enum value.
                                if ((iFinish1Functions + iFinish2Functions + iInsulationFunctions) == layers.Count)
                                {
                                    if (aantalCorrecties <= 1)
                                    {
                                        if (layers[errorLayer.Key].Function == MaterialFunctionAssignment.Finish1)
                                        {
                                            layers[errorLayer.Key].Function = MaterialFunctionAssignment.Finish2;
                                        }
                                        else if (layers[errorLayer.Key].Function == MaterialFunctionAssignment.Finish2)
                                        {
                                            layers[errorLayer.Key].Function = MaterialFunctionAssignment.Finish1;
                                        }
                                    }
                                    else
                                    {
                                        // draagkern is niet bepaald dus hier wellicht het verkeerd om, rest repareren o.b.v. positie bekendere laag...
                                        RepareerLayerFunctionsBuitenkant(errorLayer.Key, strucmat, ref layers);
                                    }
                                }
                                else if (strucmat > errorLayer.Key && errorLayer.Key > 0 && (int)layers[errorLayer.Key -1].Function < (int)layers[errorLayer.Key].Function && layers[errorLayer.Key].Width>0)
                                {
                                    // Layer aan de buitenkant
                                    layers[errorLayer.Key].Function = layers[errorLayer.Key - 1].Function;
                                }
                                else if (strucmat < errorLayer.Key && errorLayer.Key < layers.Count - 1 && ((int)layers[errorLayer.Key + 1].Function < (int)layers[errorLayer.Key].Function) && layers[errorLayer.Key].Width > 0)
                                {
                                    // Layer aan de binnenkant
                                    layers[errorLayer.Key].Function = layers[errorLayer.Key + 1].Function;
                                }
                                else if (layers[errorLayer.Key].Function == MaterialFunctionAssignment.Finish1)
                                {
                                    // Reached when neither neighbour rule applies: Finish1 and
                                    // Finish2 are swapped for each other.
                                    layers[errorLayer.Key].Function = MaterialFunctionAssignment.Finish2;
                                }
                                else if (layers[errorLayer.Key].Function == MaterialFunctionAssignment.Finish2)
                                {
                                    layers[errorLayer.Key].Function = MaterialFunctionAssignment.Finish1;
                                }
                                else
                                {
                                    // Any other function is cleared to None, with a message that
                                    // ends the loop after this pass.
                                    if (!lstMeldingen.Contains("Fout in opbouwvolgorde. Een laag is gezet zonder functie."))
                                    {
                                        lstMeldingen.Add("Fout in opbouwvolgorde. Een laag is gezet zonder functie.");
                                    }
                                    layers[errorLayer.Key].Function = MaterialFunctionAssignment.None;
                                }

                                // The changed functions live on the local layer objects, so they
                                // must be pushed back with SetLayers (true) before the next
                                // IsValid.
                                ZetLagenStructuur(ref compoundstructure, layers, strucmat - 1, lbu, lbi, true); // Stap 2
                            }
                        }
                    }
                    // Stops when the structure is still invalid but this pass changed nothing.
                    if (!bValid && aantalCorrecties == vorigeCorrecties) break;
                }

                // Messages are joined one per line and shown in one dialog; in headless runs they
                // are dropped.
                if (lstMeldingen.Count != 0 && !isHeadLess)
                {
                    string foutmelding = string.Empty;
                    foreach (var melding in lstMeldingen)
                    {
                        foutmelding = foutmelding + melding + "\n";
                    }
                    Autodesk.Revit.UI.TaskDialog td = new Autodesk.Revit.UI.TaskDialog("Schilopbouw")
                    {
                        MainInstruction = "Fout in structuur",
                        MainContent = foutmelding,
                        CommonButtons = Autodesk.Revit.UI.TaskDialogCommonButtons.Close
                    };

                    td.Show();
                }
            }
            catch (Exception Fout)
            {
                // Any exception from core parsing, validation or the dialog gives false, even
                // though the layers were already set at that point.
                string error = Fout.Message;
                return false;
            }
            return true;
        }

        /// <summary>
        /// Only for a reported layer that is neither first nor last. It picks that layer's
        /// function, or Finish2 if it is not a finish, and gives it to every layer on the outer
        /// side: before the layer when its index is below the 1-based strucmat, after it otherwise.
        /// Example: 5 layers, key 1 holding Finish1, strucmat 3: layer 0 becomes Finish1. Example:
        /// key 3 holding Insulation, strucmat 2: layer 4 becomes Finish2.
        /// </summary>
        private static void RepareerLayerFunctionsBuitenkant(int erKey, int strucmat, ref IList<CompoundStructureLayer> layers)
        {
            if (erKey > 0 && erKey < layers.Count - 1)
            {
                // kijk of de laag dan MF1 of MF2 moet hebben en zet de lagen aan de buitenkant daarop
                MaterialFunctionAssignment buitenlaag = layers[erKey].Function;
                if (buitenlaag != MaterialFunctionAssignment.Finish1 && buitenlaag != MaterialFunctionAssignment.Finish2)
                {
                    buitenlaag = MaterialFunctionAssignment.Finish2;
                }
                if (erKey < strucmat)
                {
                    // voor de volwaardige lagen in ieder geval corrigeren
                    for (int i = 0; i < erKey; i++)
                    {
                        layers[i].Function = buitenlaag;
                    }
                }
                else
                {
                    for (int i = erKey + 1; i < layers.Count; i++)
                    {
                        layers[i].Function = buitenlaag;
                    }
                }
            }
        }

        /// <summary>
        /// Controle om te kijken we de dikte/rol van de laag wel/niet goed ingedeeld is.
        /// </summary>
        /// <param name="matfunc"></param>
        /// <param name="dikte"></param>
        /// <returns></returns>
        public static MaterialFunctionAssignment CheckFunction(MaterialFunctionAssignment matfunc, double dikte)
        {
            // Structural functions thinner than 14 become Finish1, and then anything thinner than
            // 1 becomes Membrane. Example: Structure at 10 gives Finish1, Structure at 0.5 gives
            // Membrane, and Insulation at 20 is returned unchanged.
            if ((IsStructural(matfunc)) && (!IsStructural(matfunc, dikte)))
            {
                matfunc = MaterialFunctionAssignment.Finish1;
            }
            if (IsMembrane(matfunc, dikte))
            {
                matfunc = MaterialFunctionAssignment.Membrane;
            }
            return matfunc;
        }

        /// <summary>
        /// Applies a full layout in a fixed order: layers (when ZetLayers is true), shell counts,
        /// structural material index, and wrapping for layer 0. lbi and lbu are passed on to
        /// ZetShellLayers in the same order. A null structure, a null list or an empty list does
        /// nothing.
        /// </summary>
        private static void ZetLagenStructuur(ref CompoundStructure compoundstructure, IList<CompoundStructureLayer> layers, int structuralmaterialindx, int lbi, int lbu, bool ZetLayers = true)
        {
            if (compoundstructure != null)
            {
                if (layers != null)
                {
                    if (layers.Count > 0)
                    {
                        if (ZetLayers)
                        {
                            compoundstructure.SetLayers(layers);
                        }
                        ZetShellLayers(ref compoundstructure, lbi, lbu);

                        ZetStructuralMaterialIndex(ref compoundstructure, layers, structuralmaterialindx);

                        if (layers.Count > 1)
                        {
                            try
                            {
                                // The first layer is set to take part in wrapping only when there
                                // are at least two layers; a Revit refusal is ignored.
                                compoundstructure.SetParticipatesInWrapping(0, true);
                            }
                            catch (Exception Fout)
                            {
                                string message = Fout.Message;
                            }
                        }

                    }
                }
            }


        }

        /// <summary>
        /// Does nothing for fewer than two layers. Counts below 0 become 0 and counts above the
        /// layer count are capped. They are applied only when at least one layer is left for the
        /// core. Example: 4 layers with 2 and 2 sum to 4, so the current shell settings stay. With
        /// 1 and 2 the exterior gets 2 and the interior gets 1.
        /// </summary>
        private static void ZetShellLayers(ref CompoundStructure compoundstructure, int lbi, int lbu)
        {
            if (compoundstructure != null)
            {
                int aantallagen = compoundstructure.LayerCount;
                if (aantallagen > 1)
                {
                    CheckBiBu(ref lbi, ref lbu);
                    if (lbu > aantallagen) lbu = aantallagen;
                    if (lbi > aantallagen) lbi = aantallagen;
                    if (lbi + lbu < aantallagen)
                    {
                        compoundstructure.SetNumberOfShellLayers(ShellLayerType.Exterior, lbu);
                        compoundstructure.SetNumberOfShellLayers(ShellLayerType.Interior, lbi);
                    }
                }
            }
        }

        /// <summary>
        /// A single layer always gets index 0 if structural, otherwise -1. An index past the last
        /// layer is replaced by GeefDragendeLaag's search result. Revit rejecting the value is
        /// ignored, which leaves the previous index.
        /// </summary>
        private static void ZetStructuralMaterialIndex(ref CompoundStructure compoundstructure, IList<CompoundStructureLayer> layers, int structuralmaterialindx)
        {
            if (compoundstructure != null)
            {
                if (layers != null)
                {
                    if (layers.Count > 0)
                    {
                        if (compoundstructure.LayerCount > 0)
                        {
                            if (layers.Count == 1)
                            {
                                //laag bepalen
                                if (IsStructural(layers.First().Function))
                                {
                                    structuralmaterialindx = 0;
                                }
                                else
                                {
                                    structuralmaterialindx = -1;
                                }
                            }
                            if (structuralmaterialindx > layers.Count - 1)
                            {
                                structuralmaterialindx = GeefDragendeLaag(layers, -1);
                            }
                            try
                            {
                                compoundstructure.StructuralMaterialIndex = structuralmaterialindx;
                            }
                            catch (Exception Fout)
                            {
                                string message = Fout.Message;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Only raises negative counts to 0; it sets no upper limit.
        /// </summary>
        private static void CheckBiBu(ref int lbi, ref int lbu)
        {
            if (lbi < 0)
                lbi = 0;
            if (lbu < 0)
                lbu = 0;
        }

        /// <summary>
        /// A value of 0 or more is returned unchanged. A negative one is replaced by the 1-based
        /// position of the last Structure or value-200 layer, searching from the end. Example: 4
        /// layers with Structure only at index 2 give 3. If no layer after index 0 is structural
        /// the result is 1, and an empty list gives 0.
        /// </summary>
        private static int GeefDragendeLaag(IList<CompoundStructureLayer> layers, int dragend)
        {
            if (dragend < 0)
            {

                if (dragend <= 0 || dragend > layers.Count)
                    dragend = layers.Count;
                int i = dragend;
                while (i > 1)
                {
                    if (IsStructural(layers, i - 1)) break;
                    i--;
                }
                // Soms heeft de draagkern geen structuurfunctie en was het dus fout.
                if (i > 1 && !IsStructural(layers, i - 1))
                {
                    i = dragend;
                    while (i > 1)
                    {
                        if (layers[i - 1].Width >= 0.001) break; //Thin layers would cause an error. So the ignorethreshold is set to 1mm. 
                        i--;
                    }
                }
                dragend = i;
            }

            return dragend;
        }

        /// <summary>
        /// Indexes outside the list, a null list and an empty list all count as not structural.
        /// </summary>
        private static bool IsStructural(IList<CompoundStructureLayer> layers, int layerindx)
        {
            bool structuraal = false;
            if (layers != null)
            {
                if (layers.Count > 0)
                {
                    if (layerindx >= 0 && layerindx < layers.Count)
                    {
                        structuraal = IsStructural(layers[layerindx].Function);
                    }
                }
            }
            return structuraal;
        }

        private static bool IsStructural(MaterialFunctionAssignment function)
        {
            // Besides Structure, the function whose integer value is 200 is also treated as
            // load-bearing.
            return ((function == MaterialFunctionAssignment.Structure) || ((int)function == 200));
        }

        /// <summary>
        /// Controleert  of laag overeenkomt met de bepaling draagkern in AHU2 standaard
        /// </summary>
        /// <param name="function"></param>
        /// <param name="dikte"></param>
        /// <returns></returns>
        public static bool IsStructural(MaterialFunctionAssignment function, double dikte)
        {
            // Only a structural function at a thickness of 14 or more counts for the core.
            // Structure at 14 qualifies, at 13.9 it does not.
            return IsStructural(function) && dikte >= 14;
        }

        /// <summary>
        /// Controle op functie, dikte
        /// </summary>
        /// <param name="function"></param>
        /// <param name="dikte"></param>
        /// <returns></returns>
        public static bool IsMembrane(MaterialFunctionAssignment function, double dikte)
        {
            // A thickness below 1 is enough on its own, whatever the function.
            return ((function == MaterialFunctionAssignment.Membrane) || (dikte < 1));
        }

        /// <summary>
        /// er wordt gekeken naar ShellLayers voor als er te dicht bij gezeten word
        /// </summary>
        /// <param name="doc"></param>
        /// <param name="compoundstructure"></param>
        /// <param name="lbu"></param>
        /// <param name="lbi"></param>
        /// <returns></returns>
        private static bool KernDikteControle(Autodesk.Revit.DB.Document doc, ref CompoundStructure compoundstructure, int lbu, int lbi)
        {
            bool checked_ = true;
            IDictionary<int, CompoundStructureError> problematic = null;
            IDictionary<int, int> correspondingVerticalLayers = null;

            // kernlagen corrigeren
            int corr = 0;
            bool valid = false;
            // Runs at most 6 corrections, and stops once the structure is valid or no shell layers
            // are left.
            while (!valid && corr < 6 && checked_)
            {
                valid = compoundstructure.IsValid(doc, out problematic, out correspondingVerticalLayers);
                if (!valid)
                {
                    if (problematic != null)
                    {
                        foreach (var errorLayer in problematic)
                        {
                            if (errorLayer.Value == CompoundStructureError.CoreThickness)
                            {
                               
                                // Verhelp door van de buitenste laag eerst de ShellLayer weg te nemen en dan van de andere
                                corr++;
                                // Example: starting from lbi 2 and lbu 1 the steps go (1,1),
                                // (0,1), (0,0), and the last one ends the loop with false.
                                if (lbi > 0)
                                {
                                    lbi--;
                                }
                                else if (lbu > 0)
                                {
                                    lbu--;
                                }
                                ZetShellLayers(ref compoundstructure, lbi, lbu);
                                if (lbu == 0 && lbi == 0)
                                {
                                    checked_ = false;
                                }
                            }
                        }
                    }
                }

            }

            if (checked_)
            {
                checked_ = compoundstructure.IsValid(doc, out problematic, out correspondingVerticalLayers);
            }

            return checked_;
        }


        /// <summary>
        /// Pads kernstring with '-' so the core marker lines up with the layers, never making it
        /// longer than the layer count. If the first structural layer lies beyond the first 'x',
        /// the gap is prefixed: "x-" with 4 layers and the structure at index 2 becomes "--x-".
        /// Otherwise '-' is appended, at most once for each layer beyond the cleaned pattern length
        /// in w. It returns whether anything was added.
        /// </summary>
        private static bool ZetLagenOmDeKern(IList<CompoundStructureLayer> layers, ref string kernstring, int KernPosBu, int StructuralPos, StringBuilder w)
        {
            bool ok = false;
            if ((KernPosBu != -1) && (StructuralPos != -1) || (kernstring.Contains("+") && kernstring.Length < layers.Count))
            {
                if (StructuralPos > KernPosBu)
                {
                    for (int i = 0; i < StructuralPos - KernPosBu; i++)
                    {
                        if (kernstring.Length < layers.Count)
                        {
                            kernstring = "-" + kernstring;
                            ok = true;
                        }
                    }
                }
                else if (StructuralPos <= KernPosBu)
                {
                    for (int i = 0; i < layers.Count - w.Length; i++)
                    {
                        if (kernstring.Length < layers.Count)
                        {
                            kernstring = kernstring + "-";
                            ok = true;
                        }
                    }
                }
            }
            return ok;
        }


        /// <summary>
        /// Appends one '+' for each layer, among the first Count - w.Length layers, that has the
        /// first function found there in this order: Structure, Substrate, Insulation, and
        /// otherwise any function. Example: 5 layers, w length 1 and Structure at indices 1 and 2
        /// turn "x" into "x++". It returns false only when that range is empty.
        /// </summary>
        private static bool ZetLaagopbouwString(IList<CompoundStructureLayer> layers, ref string laagopbouw, StringBuilder w)
        {
            bool ok = false;
            for (int i = 0; i < layers.Count - w.Length; i++)
            {
                if (layers[i].Function == MaterialFunctionAssignment.Structure)
                {
                    ok = true;
                    laagopbouw = laagopbouw + "+";
                }
            }
            if (!ok)
            {
                for (int i = 0; i < layers.Count - w.Length; i++)
                {
                    if (layers[i].Function == MaterialFunctionAssignment.Substrate)
                    {
                        ok = true;
                        laagopbouw = laagopbouw + "+";
                    }
                }
            }
            if (!ok)
            {
                for (int i = 0; i < layers.Count - w.Length; i++)
                {
                    if (layers[i].Function == MaterialFunctionAssignment.Insulation)
                    {
                        ok = true;
                        laagopbouw = laagopbouw + "+";
                    }
                }
            }
            if (!ok)
            {
                for (int i = 0; i < layers.Count - w.Length; i++)
                {
                    ok = true;
                    laagopbouw = laagopbouw + "+";
                }
            }
            return ok;
        }

        /// <summary>
        /// Sets KernPosBu to the first and KernPosBi to the last occurrence of teken, both -1 when
        /// it is absent. For a null or empty string the refs are left untouched and false is
        /// returned.
        /// </summary>
        private static bool GeefKernPos(string kernstring, char teken, ref int KernPosBi, ref int KernPosBu)
        {
            bool ok = false;
            if (!string.IsNullOrEmpty(kernstring))
            {
                KernPosBu = kernstring.IndexOf(teken);
                KernPosBi = kernstring.LastIndexOf(teken);
                if (KernPosBi < KernPosBu)
                {
                    KernPosBi = KernPosBu;
                }
                ok = true;
            }
            return ok;
        }

        /// <summary>
        /// Strips every '.' and lowercases: "--.X.--" gives "--x--". If only dots were present, the
        /// original string is kept. The caller's builder is replaced by one holding the stripped
        /// characters.
        /// </summary>
        private static string GeefKernString(string kernstring, ref StringBuilder w)
        {
            w = new StringBuilder(kernstring.Length);
            foreach (char ch in kernstring)
            {
                if ('.' != ch)
                    w.Append(ch);
            }
            if (w.Length > 0)
            {
                kernstring = w.ToString();
            }
            return kernstring.ToLower();
        }

        /// <summary>
        /// Case-insensitive mapping of Revit function names; "thermal/air layer" maps to
        /// Insulation, "membrane layer" to Membrane, and anything unknown to None.
        /// </summary>
        public static MaterialFunctionAssignment GeefFunctionUitRevitSchil(string mogelijkeSchil)
        {
            switch (mogelijkeSchil.ToLower())
            {
                case "structure":
                    return MaterialFunctionAssignment.Structure;
                case "substrate":
                    return MaterialFunctionAssignment.Substrate;
                case "insulation":
                    return MaterialFunctionAssignment.Insulation;
                case "thermal/air layer":
                    return MaterialFunctionAssignment.Insulation;
                case "finish 1":
                    return MaterialFunctionAssignment.Finish1;
                case "finish 2":
                    return MaterialFunctionAssignment.Finish2;
                case "membrane":
                    return MaterialFunctionAssignment.Membrane;
                case "membrane layer":
                    return MaterialFunctionAssignment.Membrane;
                case "structuraldeck":
                    return MaterialFunctionAssignment.StructuralDeck;
                default:
                    return MaterialFunctionAssignment.None;
            }
        }

        /// <summary>
        /// Adds one BladOpbouw for each solid model element that has a material, then sorts Bladen
        /// and returns the first tab-separated part of the top layer's hatch pattern, or an empty
        /// string. The caller's list is changed in place and comes back sorted with the highest
        /// positie first.
        /// </summary>
        public static string vindArceerPatroon(DhGeometrie.DhGeGeometrie Geo, List<BladOpbouw> Bladen, string revitClasse, string FamilyNaam)
        {
            string arceerpatroon = string.Empty;

            string temp = string.Empty;
            if (!string.IsNullOrEmpty(temp))
            {
                // Pak het eerste, wat bij global hoort
                arceerpatroon = temp.Split('\t')[0];
                return arceerpatroon;
            }
            // Lagen bepalen vanuit de geometrie 2D vloeren
            DhGe3DModel _Model = Geo.Model3D;
            Guid materiaalID = Guid.Empty;
            // Holds the last non-empty pattern seen, so the brickwork fallback further down can
            // reuse it.
            string actpat = null;
            for (int z = 0; z < _Model.Count; z++)
            {
                DhGeMassiefElement el3d = _Model[z] as DhGeMassiefElement;
                if (el3d != null)
                {
                    materiaalID = el3d.MateriaalId.Id;
                    // Elements with an empty material id are skipped and add no layer.
                    if (materiaalID != Guid.Empty)
                    {
                        // For the placeholder "no material" id, the id stored in the element's
                        // "OrigineelMateriaalId" info is used instead; new Guid throws on a badly
                        // formatted value.
                        if (DhGeElement.ZonderMateriaalId.Equals(el3d.MateriaalId))
                        {
                            string OrigineelMateriaalId = el3d.GeefInfo("OrigineelMateriaalId");
                            if (!string.IsNullOrEmpty(OrigineelMateriaalId))
                            {
                                materiaalID = new Guid(OrigineelMateriaalId);
                            }
                        }

                        string PatrcheckLaag = el3d.GeefInfo("ArceerPatroon");
                        if (!string.IsNullOrEmpty(PatrcheckLaag))
                        {
                            actpat = PatrcheckLaag;
                        }
                        DhGeBoundingBox YTJE = new DhGeBoundingBox();
                        double laagdikte = 0;
                        double midden = 0;
                        bool oudelibrary = false;
                        // Floors, roofs and ceilings take their layer thickness from the
                        // bounding-box depth, and every other class from its height. In all cases
                        // the box centre's y gives the position.
                        bool usehoogte = revitClasse == "Floors" || revitClasse == "Roofs" || revitClasse == "Ceilings";
                        try
                        {

                            YTJE = el3d.BoundingBox;
                            if (usehoogte)
                                laagdikte = YTJE.Diepte;
                            else
                                laagdikte = YTJE.Hoogte;
                            midden = YTJE.Midden.y;
                        }
                        catch (Exception fout)
                        {
                            // A failure to load that library is recorded and sends the element to
                            // the fallback below. Other exceptions are swallowed, and the values
                            // read before the failure are used.
                            oudelibrary = fout.ToString().Contains("Unable to load DLL 'RDFEngine.dll'");
                        }
                        // Fallback for that library failure or for a box with near-zero height or
                        // length: the position comes from the element's transformation, and the
                        // thickness from its first extruded branch.
                        if ((oudelibrary) || ((Math.Abs(YTJE.Hoogte) < 0.000001) || ((Math.Abs(YTJE.Lengte) < 0.000001))))
                        {
                            bool foundByVorm = false;
                            midden = 0;
                            if (el3d != null && el3d.Vorm != null && el3d.Vorm.Transformatie != null)
                            {
                                try
                                {
                                    //ik denk dat ik deze hier wel kan pakken omdat ik bij detectie, dan met rotatie om de y hoogte heb alleen kan ook met z 
                                    var tf = el3d.Vorm.Transformatie;
                                    // Field 13 of the transformation is read, or field 14 for the
                                    // horizontal classes; if this throws, the position is built by
                                    // stacking instead.
                                    int veld = 13;
                                    if (usehoogte)
                                    {
                                        veld = 14;
                                    }
                                    midden = tf.GeefVeld(veld, 0); //veld blanco voor verticaal geknikte vloeren
                                    foundByVorm = true;
                                }
                                catch (Exception ex)
                                {
                                    string test = ex.Message;
                                }
                            }
                            // Stacking: the position becomes the sum of the layers already listed,
                            // plus half this layer's thickness. Example: existing thicknesses 100
                            // and 50 and an extrusion of 60 give 150 + 30 = 180.
                            if (!foundByVorm)
                            {
                                midden = 0;
                                for (int i = 0; i < Bladen.Count; ++i)
                                {
                                    midden += Bladen[i].dikte;
                                }
                            }
                            DhGeExtrudedPolygon LaagOrigineel = null;
                            if (el3d.BoomViewerTakken.Count > 0)
                            {
                                LaagOrigineel = el3d.BoomViewerTakken[0] as DhGeExtrudedPolygon;
                            }
                            if (LaagOrigineel != null)
                            {
                                laagdikte = LaagOrigineel.ExtrusionLength;
                                if (!foundByVorm)
                                {
                                    midden = midden + (LaagOrigineel.ExtrusionLength * 0.5);
                                }
                            }
                            else
                            {
                                // Without an extruded branch the layer is given thickness 100, and
                                // its stacked position gets half of that.
                                laagdikte = 100;
                                if (!foundByVorm)
                                {
                                    midden = midden + 50;
                                }
                            }
                        }
                        DhGeAfbeeldStempel3D AfbeeldStempel3D = null;
                        Guid StijlDefObjectId = el3d.StijlDefObjectId;
                        Guid StijlDefObjectId2D = StijlDefObjectId; // in dit geval hetzelfde
                        // No bounding box is stored; the 2D style id is the same as the 3D one,
                        // and the pattern is this element's own pattern, which may be null or
                        // empty.
                        Bladen.Add(new BladOpbouw(laagdikte, midden, null, materiaalID, StijlDefObjectId, StijlDefObjectId2D, AfbeeldStempel3D, PatrcheckLaag, ""));
                    }
                }
            }
            // Used only when no solid element gave a layer and the family name contains
            // "metselwerk": one layer is read from the first offset placement in the section named
            // "snede".
            if (Bladen.Count == 0 && (FamilyNaam.ToLower()).Contains("metselwerk"))
            {
                // dan is er detectie vanuit de snede om een schilopbouw te verkrijgen.
                var snede = Geo.Snedes.Where(s => s.SnedeNaam == "snede").FirstOrDefault();
                if (snede != null)
                {
                    var metselwerk = snede.FirstOrDefault(p => p is DhGe2DOffsetPlaatsing) as DhGe2DOffsetPlaatsing;
                    if (metselwerk != null)
                    {
                        // The placement found in the section is replaced by the first offset
                        // placement in the model definition stored under its Code.
                        metselwerk = Geo.ModelDefinities[metselwerk.Code].Elementen.FirstOrDefault(p => p is DhGe2DOffsetPlaatsing) as DhGe2DOffsetPlaatsing;
                        var Actcode = metselwerk.Code.Substring(1, 2);
                        // Its thickness is the width between its two offsets, and its position is
                        // 0 because it is the only layer.
                        double dikte = metselwerk.TotOffset - metselwerk.VanOffset;
                        Bladen.Add(new BladOpbouw(dikte, 0, metselwerk.MateriaalId.Id, actpat, ""));
                    }
                }
            }
            // Controle op posities
            Bladen.Sort();
            // After the sort, index 0 holds the highest positie, so its pattern is the one
            // returned.
            if (Bladen.Count > 0)
            {
                // Only the part before the first tab is returned; an empty or missing pattern
                // leaves the result empty.
                var tempP = Bladen[0].arceerPatroon;
                if (!string.IsNullOrEmpty(tempP))
                {
                    // Gebruik alleen het eerste deel (de abd patroon, dan wel revit patroon.
                    arceerpatroon = tempP.Split('\t')[0];
                }
            }
            return arceerpatroon;
        }
    }
}
