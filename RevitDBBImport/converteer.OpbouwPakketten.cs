/*
 * Turns the solid elements of an imported geometry model into an ordered list of BladOpbouw layers
 * (thickness, position, material, style, hatch pattern and Revit material function) for walls,
 * floors, toposolids, ceilings and roofs, and adds helpers for openings and family parameters.
 * geefOpbouwLagenPakket walks BcbGeometrie.Model3D and skips solids it cannot use. It derives each
 * layer's thickness and position from the bounding box, the shape transformation or the extrusion,
 * then sorts the list and resolves a function per layer from the BCB property lists.
 * GeefGatAfmeting fits the opening box of a family document to the model's 3D box, rescaling and
 * moving it if needed. GeefGatParameters makes sure width and height properties exist in
 * BCBEigenschappen, adding derived entries there, and computes the diagonal. The methods share the
 * class's BCB geometry, property fields and ArceerPatroon.
 */
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using DhBerichtenService;
using DhGeometrie;
using DhGeometrieBewerkingen;
using TorleVel;
using ZenneZo;
using DhRevitCommonUI;
using DhRevitDBBCommon;
using AlroVik;
using Microsoft.Win32;
using RevitDBBImport.Properties;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using static DhRevitDBBCommon.OpbouwPakket.DhRvOpbouwPakketToRevit;

namespace RevitDBBImport
{
    public partial class converteer
    {
        /// <summary>
        /// Appends one BladOpbouw per usable solid of Model3D to SchilOpbouwLagen, sorts the list
        /// unless magIkSorteren is false, and then sets functieIndex on every layer in the list,
        /// including layers that were already in it. Nothing happens when BcbGeometrie is null.
        /// </summary>
        public void geefOpbouwLagenPakket(List<BladOpbouw> SchilOpbouwLagen, bool magIkSorteren = true)
        {
            if (BcbGeometrie != null)
            {
                DhGe3DModel model3d = BcbGeometrie.Model3D;
                DhGe3DModel model2d = BcbGeometrie.Model2D5;
                Guid materiaalId = Guid.Empty;

                // A null argument is replaced by a list that only this method holds.
                if (SchilOpbouwLagen == null)
                {
                    SchilOpbouwLagen = new List<BladOpbouw>();
                }

                // Counts the solids still usable: it starts at the full count and drops by one on
                // each skip. The air-layer rule below reads it while the loop is still running, so
                // it reflects only the skips made so far.
                int aantalMassiefElementen = model3d.Count;
                for (int i = 0; i < model3d.Count; i++)
                {
                    // Elements that are not DhGeMassiefElement become null here and are skipped.
                    DhGeMassiefElement massief = model3d[i] as DhGeMassiefElement;
                    // verwijder alles alvorens het massief element
                    // omdat deze ook niet in de transaction manager is gegooid
                    if (massief == null)
                    {
                        // element kon niet uitgelezen worden
                        // waarschijnlijk is de DLL van
                        // de ATC RDFEngine.dll ontbreekt 
                        aantalMassiefElementen--;
                        continue;
                    }

                    // Model2D5 is changed in place. Entries at position i are removed until a
                    // DhGeModelPlaatsing sits there or the list ends. This happens before the
                    // material checks, so solids that are skipped later still trigger the removal.
                    int j = i;
                    while (j < model2d.Count && !(model2d[j] is DhGeModelPlaatsing))
                    {
                        model2d.RemoveAt(j);
                    }

                    // A solid without a material id gives no layer.
                    materiaalId = massief.MateriaalId.Id;
                    if (materiaalId == Guid.Empty)
                    {
                        aantalMassiefElementen--;
                        continue;
                    }

                    // These values go by ref into GeefOrigineleGrondstofVoorSchil and may be
                    // replaced there. masterStijlDefObjectId then goes into the layer next to the
                    // solid's own StijlDefObjectId.
                    Guid origineelStijlDefObjectId = massief.StijlDefObjectId;
                    Guid masterStijlDefObjectId = massief.StijlDefObjectId;
                    Guid origineelMateriaalId = massief.MateriaalId.Id;
                    DhGeAfbeeldStempel3D originStamp = null;

                    //textuur van de originele StijlDef overnemen als die er wel is
                    if (origineelStijlDefObjectId != Guid.Empty && originStamp == null)
                    {
                        // The style definition's own 3D stamp is the first choice for the layer's
                        // texture.
                        DhGeAfbeeldstijlDefinitie styleDef = BcbGeometrie.AfbeeldDefinities[origineelStijlDefObjectId]
                            as DhGeAfbeeldstijlDefinitie;
                        if (styleDef != null)
                        {
                            if (styleDef.Stempel3D != null)
                            {
                                originStamp = styleDef.Stempel3D;
                            }
                            //als u materiaal onbekend is, dan de TekenStijl gebruiken.
                            if (DhGeElement.ZonderMateriaalId.Equals(massief.MateriaalId))
                            {
                                // Looks up the 3D draw style with an unspecified user preference,
                                // then copies the surface texture's file, angle, blend colour,
                                // scale and reflection into a new stamp. If no texture is found,
                                // the stamp stays empty but is still used.
                                DhGeAfbeeldInfo afbeeldInfo = new DhGeAfbeeldInfo();
                                DhGeInvalshoek invalshoek = new DhGeInvalshoek();
                                invalshoek.Dimensie = DimensieType.Dimensie3D;
                                invalshoek.GebruikerSmaak = GebruikerSmaakType.Onbepaald;
                                DhGeTekenStijl TekenStijl = styleDef.ZoekTekenStijlDef(afbeeldInfo, invalshoek).TekenStijl;
                                originStamp = new DhGeAfbeeldStempel3D();
                                DhGeVlakTexture texture;
                                BcbGeometrie.AfbeeldDefinities.ZoekStijl(TekenStijl.VlakStijl, 2, out texture);
                                if (texture != null)
                                {
                                    originStamp.BestandsNaam = texture.BestandsNaam;
                                    originStamp.Hoek = texture.Hoek;
                                    originStamp.MengKleur = texture.MengKleur;
                                    originStamp.MengKleurTransparantie = texture.MengKleurTransparantie;
                                    originStamp.SchaalFactorX = texture.SchaalFactorX;
                                    originStamp.SchaalFactorY = texture.SchaalFactorY;
                                    originStamp.WeerschijnFactorTextuur = texture.WeerschijnFactor;

                                    //If there is a height map texture available with the same name plus "_height" attached to the filename, use it.
                                    string hoogteTextuur = Path.GetFileNameWithoutExtension(texture.BestandsNaam) + "_height" + Path.GetExtension(texture.BestandsNaam);
                                    if (File.Exists(hoogteTextuur))
                                    {
                                        originStamp.NormalMap = hoogteTextuur;
                                    }
                                    else
                                    {
                                        originStamp.NormalMap = texture.NormalMap;
                                    }
                                }
                            }
                        }
                    }

                    string masterstijl = string.Empty;
                    // The solid's former hatch pattern travels with the layer. After the function
                    // pass, the first layer's value may fill the class-level ArceerPatroon.
                    string oudArceerPatroon = massief.GeefInfo("ArceerPatroon");

                    // Resolves the base material properties for this solid and may overwrite
                    // materiaalId, both style ids, originStamp and masterstijl through the ref
                    // arguments.
                    DhRevitDBBCommon.Materialen.DhRvGrondstofEigenschappen grondstofEigenschappen = DhGeometrieHelpers.GeefOrigineleGrondstofVoorSchil(
                        BcbGeometrie, model3d[i], i, BCBGrondstoffenEigenschappen, ref materiaalId,
                        ref origineelStijlDefObjectId, ref masterStijlDefObjectId, ref originStamp, ref masterstijl);

                    // Solids whose material has CadCode "ON" give no layer.
                    if ((grondstofEigenschappen != null) && grondstofEigenschappen.CadCode == "ON")
                    {
                        aantalMassiefElementen--;
                        continue;
                    }

                    // An air layer is dropped only when it is the first or last element of Model3D
                    // and more than one usable solid is still counted. An air layer between other
                    // layers is kept.
                    if (grondstofEigenschappen != null && grondstofEigenschappen.Naam == "lucht")
                    {
                        if (aantalMassiefElementen > 1)
                        {
                            // eerste en laatste overslaan
                            if (i == 0 || i == model3d.Count - 1)
                            {
                                aantalMassiefElementen--;
                                continue;
                            }
                        }
                    }

                    // Solids whose SchaalSet entry 4 is false give no layer.
                    if (massief.SchaalSet[4] == false)
                    {
                        aantalMassiefElementen--;
                        continue;
                    }

                    DhGeBoundingBox BBDimensies = new DhGeBoundingBox();
                    double dikteLaag = laagdiktelosseschil;
                    double BeginLaag = 0;

                    bool isLaagBloodLog = false;
                    // Floors, roofs and ceilings use the box's Diepte and the z of its centre.
                    // Every other class uses Hoogte and the y of its centre.
                    bool zijstroomStapelelement = (revitClasse == "Floors" || revitClasse == "Roofs" || revitClasse == "Ceilings");


                    try
                    {
                        BBDimensies = massief.BoundingBox;

                        // A shell thickness of at least 0.8 overrides the box. Thickness 300 gives
                        // BeginLaag 150.
                        if (BcbSchilDikte >= 0.8)
                        {
                            dikteLaag = BcbSchilDikte;
                            BeginLaag = dikteLaag / 2;
                        }
                        else
                        {
                            // A zero or negative laagdiktelosseschil makes the bounding box supply
                            // the thickness.
                            if (dikteLaag <= 0)
                            {
                                if (zijstroomStapelelement)
                                {
                                    dikteLaag = BBDimensies.Diepte;
                                }
                                else
                                {
                                    dikteLaag = BBDimensies.Hoogte;
                                }
                            }

                            // The half-thickness value is replaced at once by the box centre on
                            // the stacking axis, so BeginLaag is the layer's centre coordinate.
                            BeginLaag = dikteLaag / 2;
                            if (zijstroomStapelelement)
                            {
                                BeginLaag = BBDimensies.Midden.z;
                            }
                            else
                            {
                                BeginLaag = BBDimensies.Midden.y;
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        // Only a failure to load RDFEngine.dll sets the flag. Any other exception
                        // leaves BBDimensies as an empty new box and the thickness at its default.
                        isLaagBloodLog = ex.ToString().Contains("Unable to load DLL 'RDFEngine.dll'");
                    }


                    // in som gevallen zijn de x, y en z afmetingen 0, neem de dikte laag uit de extrud
                    if (isLaagBloodLog
                        || Math.Abs(BBDimensies.Hoogte) < 0.000001
                        || Math.Abs(BBDimensies.Lengte) < 0.000001)
                    {
                        // Fallback position when the box cannot be used. The transformation field
                        // is tried first; otherwise the thickness of the layers gathered so far is
                        // added up.
                        bool transformatieGebruikt = false;
                        BeginLaag = 0;

                        if ((massief != null) && (massief.Vorm != null) && (massief.Vorm.Transformatie != null))
                        {
                            try
                            {
                                DhGeTransformatie transformatie = massief.Vorm.Transformatie;
                                // Field 13 of the transformation's first column is read for walls
                                // and other classes, and field 14 for floors, ceilings and roofs.
                                // An exception leaves transformatieGebruikt false, so the summed
                                // fallback applies.
                                int dikteIndex = 13;
                                if ((revitClasse == "Floors") || (revitClasse == "Ceilings") || (revitClasse == "Roofs"))
                                {
                                    dikteIndex = 14;
                                }
                                BeginLaag = transformatie.GeefVeld(dikteIndex, 0);
                                transformatieGebruikt = true;
                            }
                            catch (Exception ex)
                            {
                                string bericht = ex.Message;
                            }
                        }


                        if (!transformatieGebruikt)
                        {
                            // Stacks the new layer after the existing ones. Layers of 100 and 50
                            // give 150, and an extrusion of 200 then adds 100, so BeginLaag
                            // becomes 250.
                            BeginLaag = 0;
                            // de dikte volgt uit de dikte van het gehele pakket, hierdoor 
                            // klopt de ordening ook
                            for (int ii = 0; ii < SchilOpbouwLagen.Count; ii++)
                            {
                                BeginLaag += SchilOpbouwLagen[ii].dikte;
                            }
                        }


                        DhGeExtrudedPolygon extrud = null;
                        // Only the first tree branch is checked for an extrusion, and its length
                        // becomes the thickness.
                        if (massief.BoomViewerTakken.Count > 0)
                        {
                            extrud = massief.BoomViewerTakken[0] as DhGeExtrudedPolygon;
                        }

                        if (extrud != null)
                        {
                            dikteLaag = extrud.ExtrusionLength;
                            if (!transformatieGebruikt)
                            {
                                BeginLaag += extrud.ExtrusionLength * 0.5;
                            }
                        }
                        else
                        {
                            // Without an extrusion the thickness is 100, or laagdiktelosseschil
                            // when that is above 0.2. The position still advances by a fixed 50.
                            dikteLaag = 100;
                            if (laagdiktelosseschil > 0.2)
                            {
                                dikteLaag = laagdiktelosseschil;
                            }

                            if (!transformatieGebruikt)
                            {
                                BeginLaag += 50;
                            }
                        }
                    }

                    if (zijstroomStapelelement)
                    {
                        if (BBDimensies != null && BBDimensies.Midden != null)
                        {
                            double MiddenLaag = BBDimensies.Midden.x;
                        }

                        // Zero-thickness layers are not added for stacked classes. With a thin
                        // shell (below 0.8), a layer is also left out when an existing layer's box
                        // returns true from BoxIn for this solid's box.
                        if (dikteLaag != 0)
                        {
                            bool plaatsen = true;
                            if (BcbSchilDikte < 0.8)//Opbouw geen dikke schil
                            {
                                foreach (BladOpbouw bladop in SchilOpbouwLagen)
                                {
                                    if (BBDimensies != null && BBDimensies.Midden != null && bladop.BoundingBox.BoxIn(BBDimensies))
                                    {
                                        plaatsen = false;
                                        break;
                                    }
                                }
                            }
                            if (plaatsen)
                            {
                                SchilOpbouwLagen.Add(
                                    new BladOpbouw(dikteLaag, BeginLaag, BBDimensies, materiaalId, massief.StijlDefObjectId, masterStijlDefObjectId, originStamp, oudArceerPatroon, masterstijl));
                            }
                        }
                    }
                    else
                    {
                        // Layers of other classes are always added and keep no bounding box.
                        SchilOpbouwLagen.Add(
                            new BladOpbouw(dikteLaag, BeginLaag, null, materiaalId, massief.StijlDefObjectId, masterStijlDefObjectId, originStamp, oudArceerPatroon, masterstijl));
                    }
                }

                // vraag dd 13-02-2018 omgekeerde volgorde parameter wordt nu gehanteerd. 
                // de arcering zit soms in de middelste laag, moet dan wel
                // de parameter van de buitenste laag overnemen zie Hekken
                if (magIkSorteren)
                {
                    // Ordering comes from BladOpbouw's own comparison. Roofs pass false and keep
                    // Model3D order.
                    SchilOpbouwLagen.Sort();
                }

                // Cursor into the per-layer BCB property lists. It advances once per layer and
                // further inside the search loops (GeefBladFunctie can move it by ref), so a later
                // layer resumes after the indices already used.
                int ii_Bcb_laag = -1;
                bool arceerPatroonInVoorlaatstelaag = true;

                foreach (BladOpbouw bl in SchilOpbouwLagen)
                {
                    int lengteOpbouwEigenschappen = 0;
                    ii_Bcb_laag++;
                    string bcbSchilfunctie = string.Empty;

                    #region eigenschappen_uit_BCB_schil_1_naar_9
                    // With several layers the function is searched in this order: the layer
                    // property lists at the cursor, then "Revit_schil" on following indices, then
                    // a lookup keyed by the material id text.
                    if (SchilOpbouwLagen.Count > 1)
                    {
                        lengteOpbouwEigenschappen = GeefLijstLengte(ii_Bcb_laag);
                        if (lengteOpbouwEigenschappen > 0)
                        {
                            while (ii_Bcb_laag <= SchilOpbouwLagen.Count && string.IsNullOrEmpty(bcbSchilfunctie))
                            {
                                if (!GeefBladFunctie(bl, ref bcbSchilfunctie, ref ii_Bcb_laag))
                                {
                                    break;
                                }

                                ii_Bcb_laag++;
                            }
                        }

                        // Steps the cursor forward while the lists hold at most one entry,
                        // stopping at the first "Revit_schil" value or once the cursor reaches the
                        // layer count.
                        while (string.IsNullOrEmpty(bcbSchilfunctie) && lengteOpbouwEigenschappen <= 1 && ii_Bcb_laag < SchilOpbouwLagen.Count)
                        {
                            ii_Bcb_laag++;
                            bcbSchilfunctie = geefOpbouwEigenschapUitBCB(ii_Bcb_laag, "Revit_schil");
                            if (string.IsNullOrEmpty(bcbSchilfunctie))
                            {
                                lengteOpbouwEigenschappen = GeefLijstLengte(ii_Bcb_laag);
                            }
                        }

                        if (string.IsNullOrEmpty(bcbSchilfunctie))
                        {
                            bcbSchilfunctie = geefOpbouwEigenschapUitBCB(bl.materiaalId.ToString(), "Revit_schil");
                        }
                    }
                    #endregion eigenschappen_uit_BCB_schil_1_naar_9

                    // A single layer of a loose shell first uses the element-wide "revit_schil"
                    // property, then the material lookup.
                    if (string.IsNullOrEmpty(bcbSchilfunctie) && SchilOpbouwLagen.Count == 1 && laagdiktelosseschil > 0)
                    {
                        bcbSchilfunctie = geefEigenschapUitBCB("revit_schil").ToLower();
                        if (string.IsNullOrEmpty(bcbSchilfunctie))
                        {
                            bcbSchilfunctie = geefOpbouwEigenschapUitBCB(bl.materiaalId.ToString(), "Revit_schil");
                        }
                    }

                    #region vraag620_eigenschappen_uit_materiaal_naam
                    // vraag 620, naar eigenschappen vanuit het materiaal
                    if (string.IsNullOrEmpty(bcbSchilfunctie))
                    {
                        if (SchilOpbouwLagen.Count > 1)
                        {
                            bcbSchilfunctie = geefOpbouwEigenschapUitBCB(ii_Bcb_laag, "Revit_schil");
                        }
                        else
                        {
                            // A single layer always searches its properties from index 0.
                            ii_Bcb_laag = 0;
                            GeefBladFunctie(bl, ref bcbSchilfunctie, ref ii_Bcb_laag);
                        }
                    }

                    if (string.IsNullOrEmpty(bcbSchilfunctie))
                    {
                        // Last fallback: the element-wide property, whatever the layer count.
                        bcbSchilfunctie = geefEigenschapUitBCB("revit_schil").ToLower();
                    }

                    #endregion vraag620_eigenschappen_uit_materiaal_naam

                    if (!string.IsNullOrEmpty(bcbSchilfunctie))
                    {
                        // vraag 641: nu kleine letters
                        bcbSchilfunctie = bcbSchilfunctie.ToLower();

                        // Reset first so that an unrecognised text leaves the function at None.
                        // Texts are compared after lowercasing, so "Finish 1" matches "finish 1".
                        bl.functieIndex = MaterialFunctionAssignment.None;

                        if ("finish 1" == bcbSchilfunctie)
                        {
                            bl.functieIndex = MaterialFunctionAssignment.Finish1;
                        }
                        else if ("finish 2" == bcbSchilfunctie)
                        {
                            bl.functieIndex = MaterialFunctionAssignment.Finish2;
                        }
                        else if ("thermal/air layer" == bcbSchilfunctie)
                        {
                            bl.functieIndex = MaterialFunctionAssignment.Insulation;
                        }
                        else if ("membrane layer" == bcbSchilfunctie)
                        {
                            // vraag 643 pas hopstapelen toevoegen
                            bl.functieIndex = MaterialFunctionAssignment.Membrane;
                            // A lone membrane layer turns off the structure-to-finish pass and the
                            // hatch-pattern copy below.
                            if (SchilOpbouwLagen.Count == 1)
                            {
                                arceerPatroonInVoorlaatstelaag = false;
                            }
                        }
                        else if ("substrate" == bcbSchilfunctie)
                        {
                            bl.functieIndex = MaterialFunctionAssignment.Substrate;
                        }
                        else if ("structuraldeck" == bcbSchilfunctie)
                        {
                            bl.functieIndex = MaterialFunctionAssignment.StructuralDeck;
                            // CheckFunction gets the layer thickness, and its result replaces the
                            // structural function.
                            bl.functieIndex = CheckFunction(bl.functieIndex, bl.dikte);
                        }
                        else if ("structure" == bcbSchilfunctie)
                        {
                            bl.functieIndex = MaterialFunctionAssignment.Structure;
                            bl.functieIndex = CheckFunction(bl.functieIndex, bl.dikte);
                        }
                    }
                }

                // With several Structure layers, all but the last in list order become Finish1:
                // three give Finish1, Finish1, Structure. An empty ArceerPatroon then takes the
                // first layer's pattern.
                if (arceerPatroonInVoorlaatstelaag)
                {
                    //en alle buitenlagen ook op finish zetten vraag 252 en vraag 275
                    List<BladOpbouw> LocalStructural = SchilOpbouwLagen.Where(d => d.functieIndex == MaterialFunctionAssignment.Structure).ToList();
                    if (LocalStructural.Count > 1)
                    {
                        //lengte > 1, laatste element is structural
                        for (int i = 0; i < LocalStructural.Count - 1; i++)
                        {
                            LocalStructural[i].functieIndex = MaterialFunctionAssignment.Finish1;
                        }
                    }

                    //Toevoeging vraag 643: Hopstapelen
                    if (string.IsNullOrEmpty(ArceerPatroon) && SchilOpbouwLagen.Count > 0)
                    {
                        ArceerPatroon = SchilOpbouwLagen[0].arceerPatroon;
                    }
                }
            }
        }

        /// <summary>
        /// Number of BCB layer properties at index idx. A missing list counts as 0.
        /// </summary>
        private int GeefLijstLengte(int idx)
        {
            int lengteOpbouwEigenschappen = 0;
            List<EigenschapDh> opboweigenglijst = BCBOpbouwEigenschappen.opbouwEigenschappen(idx);
            if (opboweigenglijst != null)
            {
                lengteOpbouwEigenschappen = opboweigenglijst.Count;
            }
            return lengteOpbouwEigenschappen;
        }

        /// <summary>
        /// Walls, floors, toposolids and ceilings share the sorted layer build.
        /// </summary>
        public void geefOpbouwWandPakket(List<BladOpbouw> OpbouwBladen)
        {
            geefOpbouwLagenPakket(OpbouwBladen);
        }

        public void geefOpbouwVloerPakket(List<BladOpbouw> OpbouwBladen)
        {
            geefOpbouwLagenPakket(OpbouwBladen);
        }

        public void geefOpbouwToposolidPakket(List<BladOpbouw> OpbouwBladen)
        {
            geefOpbouwLagenPakket(OpbouwBladen);
        }

        public void geefOpbouwPlafondPakket(List<BladOpbouw> OpbouwBladen)
        {
            geefOpbouwLagenPakket(OpbouwBladen);
        }

        /// <summary>
        /// Roof layers are not sorted, so they stay in the order of the source model.
        /// </summary>
        public void geefOpbouwDakPakket(List<BladOpbouw> bladen)
        {
            geefOpbouwLagenPakket(bladen, false);
        }

        /// <summary>
        /// Renames the template family parameter sjabloonparameter to dataparameter, but only when
        /// the data has a dimension property of that name. Returns true only when the rename
        /// succeeded and a parameter was found.
        /// </summary>
        public bool ControleerSjabloonParameter(Document DoelFamilyDocument, string sjabloonparameter, string dataparameter, bool hoofdlettergevoelig = false)
        {
            bool parametergeit = false;
            if (GeefDimEigenschap(dataparameter) != null)
            {
                FamilyParameter parameter;
                parametergeit = WijzigParameterNaam(DoelFamilyDocument, sjabloonparameter, dataparameter, hoofdlettergevoelig, out parameter);
                if (parametergeit)
                {
                    parametergeit = parameter != null;
                }
            }
            return parametergeit;
        }

        /// <summary>
        /// Returns the opening description of the family document, fitted to the 3D box of the
        /// incoming message. gatbreedte and gathoogte stay 0 when no opening information is found,
        /// and then the Metric conversion is not applied either.
        /// </summary>
        public GatDefinitieInformatie GeefGatAfmeting(Document DoelFamilyDocument, double breedte, double hoogte, double diagonaal, bool parametersbeschikbaar, out double gatbreedte, out double gathoogte, bool Metric = false)
        {
            DhGeBoundingBox doosje = Bericht.Inhoud.Container.Model3D.BoundingBox;
            GatDefinitieInformatie gatvolume;
            bool isgeweest = GeefOpeningAfmetingen(DoelFamilyDocument, out gatvolume);
            // The message's model box is scaled by ZenneZo.Utils.Feet into the units of the Revit
            // XYZ values used below.
            XYZ min = new XYZ(doosje.XMin, doosje.YMin, doosje.ZMin) / ZenneZo.Utils.Feet;
            XYZ max = new XYZ(doosje.XMax, doosje.YMax, doosje.ZMax) / ZenneZo.Utils.Feet;
            gatbreedte = 0;
            gathoogte = 0;
            const double TOLERANTIE = 0.01;
            // Without usable opening information, the model box itself becomes the opening box, in
            // a new object if needed.
            if (isgeweest == false || gatvolume == null)
            {
                if (gatvolume == null)
                {
                    gatvolume = new GatDefinitieInformatie(GatDefinitieInformatie.ObjectTypering.Element, new Autodesk.Revit.DB.BoundingBoxXYZ(), new DhGePunt());
                }
                gatvolume.afmeting = new Autodesk.Revit.DB.BoundingBoxXYZ()
                {
                    Min = min,
                    Max = max,
                };
            }
            else
            {
                // OorspgGat is the centre of the model box, and afstand is its diagonal. One tenth
                // of afstand is the tolerance used for both the scale and the move checks.
                XYZ OorspgGat = new XYZ((max.X + min.X) / 2, (max.Y + min.Y) / 2, (max.Z + min.Z) / 2);
                double afstand = min.DistanceTo(max);
                XYZ minscale = gatvolume.afmeting.Min;
                XYZ maxscale = gatvolume.afmeting.Max;
                XYZ midden = new XYZ((maxscale.X + minscale.X) / 2, (maxscale.Y + minscale.Y) / 2, (maxscale.Z + minscale.Z) / 2);
                gatbreedte = ZenneZo.Utils.MToF(breedte);
                gathoogte = ZenneZo.Utils.MToF(hoogte);
                double diag = ZenneZo.Utils.MToF(diagonaal);
                // Rescales only when a diagonal is given and it differs from the opening box
                // diagonal by more than afstand / 10. With a model diagonal of 10 and an opening
                // diagonal of 3, a given diagonal of 4.5 qualifies.
                if (parametersbeschikbaar && diag > 0 && Math.Abs(diag - minscale.DistanceTo(maxscale)) > afstand / 10)
                {
                    //non uniform schalen aan de hand van parameters
                    //both legacy en revit
                    double oldBreedte = gatvolume.breedte;
                    // The opening's diepte serves as its height in the scale ratio.
                    double oldHoogte = gatvolume.diepte;

                    // Coordinates are multiplied, so the box scales about the origin, not about
                    // its centre. min.X 1 and max.X 3, with old width 2 and new width 4, become 2
                    // and 6, and the centre is then recomputed.
                    minscale = new XYZ(gatbreedte * minscale.X / oldBreedte, gathoogte * minscale.Y / oldHoogte, minscale.Z);
                    maxscale = new XYZ(gatbreedte * maxscale.X / oldBreedte, gathoogte * maxscale.Y / oldHoogte, maxscale.Z);
                    gatvolume.afmeting.Min = minscale;
                    gatvolume.afmeting.Max = maxscale;
                    midden = new XYZ((maxscale.X + minscale.X) / 2, (maxscale.Y + minscale.Y) / 2, (maxscale.Z + minscale.Z) / 2);
                }
                double verschil = OorspgGat.DistanceTo(midden);
                // Moves the box only when its centre is off by more than 0.01 and by more than
                // afstand / 10.
                if (verschil > TOLERANTIE && verschil > afstand / 10)
                {
                    // Verplaats de afmetingen naar de juiste locatie.
                    if ((parametersbeschikbaar == false || gatbreedte <= 0 || gathoogte <= 0 || gatvolume.breedte >= gatbreedte / 1.2) && gatvolume.diepte >= gathoogte / 1.2)
                    {
                        // Shifts both corners by the same vector so the box centre lands on the
                        // model centre while its size stays the same.
                        minscale = minscale + OorspgGat - midden;
                        maxscale = maxscale + OorspgGat - midden;

                        gatvolume.afmeting = new Autodesk.Revit.DB.BoundingBoxXYZ()
                        {
                            Min = minscale,
                            Max = maxscale,
                        };

                        // The origin becomes the box's minimum X and Y, and Z is left as it was.
                        // The returned sizes become the opening's own width and depth.
                        gatvolume.oorsprong.x = minscale.X;
                        gatvolume.oorsprong.y = minscale.Y;
                        gatbreedte = gatvolume.breedte;
                        gathoogte = gatvolume.diepte;
                    }
                }
                // Metric output converts the sizes, origin and box back.
                if (Metric)
                {
                    // Converts the sizes, origin and both box corners from feet to metres for
                    // callers that want metric values.
                    gatbreedte = ZenneZo.Utils.FToM(gatbreedte);
                    gathoogte = ZenneZo.Utils.FToM(gathoogte);
                    gatvolume.oorsprong.x = ZenneZo.Utils.FToM(gatvolume.oorsprong.x);
                    gatvolume.oorsprong.y = ZenneZo.Utils.FToM(gatvolume.oorsprong.y);
                    XYZ metrischMax = gatvolume.afmeting.Max;
                    XYZ metrischMin = gatvolume.afmeting.Min;
                    gatvolume.afmeting.Max = new XYZ(ZenneZo.Utils.FToM(metrischMax.X), ZenneZo.Utils.FToM(metrischMax.Y), ZenneZo.Utils.FToM(metrischMax.Z));
                    gatvolume.afmeting.Min = new XYZ(ZenneZo.Utils.FToM(metrischMin.X), ZenneZo.Utils.FToM(metrischMin.Y), ZenneZo.Utils.FToM(metrischMin.Z));
                }
            }
            return gatvolume;
        }

        /// <summary>
        /// Renames a family parameter and reports success. Invalid or non-family documents, empty
        /// names and names that are equal (case-sensitive) return false without searching.
        /// </summary>
        public bool WijzigParameterNaam(Document famdoc, string orgName, String newName, bool hoofdlettergevoelig, out FamilyParameter parameter)
        {
            bool renamed = false;
            parameter = null;
            if (famdoc == null || !famdoc.IsValidObject || famdoc.IsFamilyDocument == false)
            {
                return renamed;
            }

            if (string.IsNullOrEmpty(orgName) || (string.IsNullOrEmpty(newName)) | (orgName == newName)) // Geen empty name
            {
                return renamed; // Hernoemen lukt niet.
            }

            FamilyManager familyMgr = famdoc.FamilyManager;
            FamilyParameterSet parameters = null;
            if (familyMgr != null)
            {
                parameters = familyMgr.Parameters;
            }

            if (parameters != null)
            {
                // The first parameter whose name matches orgName is taken, ignoring case unless
                // hoofdlettergevoelig is set.
                foreach (FamilyParameter param in parameters)
                {
                    StringComparison sc = StringComparison.CurrentCultureIgnoreCase;
                    if (hoofdlettergevoelig)
                    {
                        sc = StringComparison.CurrentCulture;
                    }

                    if (parameter == null && param != null && param.Definition.Name.Equals(orgName, sc))
                    {
                        parameter = param;
                    }
                    if (parameter != null)
                    {
                        break;
                    }
                }
            }

            if (parameter != null)
            {
                // Revit needs an open transaction for RenameParameter. Any exception is caught, so
                // the method returns false while the out parameter still points at the match.
                try
                {
                    familyMgr.RenameParameter(parameter, newName);
                    renamed = true;
                }
                catch (Exception e)
                {
                    string melding = e.Message;
                }
            }
            return renamed;
        }

        /// <summary>
        /// Finds the properties that give the opening's width and height, adding derived "breedte",
        /// "dagmaatbreedte", "hoogte", "dagmaatlengte" or "dagmaathoogte" entries to
        /// BCBEigenschappen.Eigenschappen when they are missing. Returns true when both are found.
        /// The diagonal is set only when both values parse as numbers.
        /// </summary>
        public bool GeefGatParameters(out EigenschapDh breedte, out EigenschapDh hoogte, out double diagonaal)
        {
            double Breedte = 0;
            double Hoogte = 0;
            diagonaal = 0;
            breedte = null;
            hoogte = null;
            if (BCBEigenschappen != null)
            {
                EigenschapDh inbouwbreedte = null;
                EigenschapDh inbouwlengte = null;
                EigenschapDh breedteDag = null;
                EigenschapDh lengteDag = null;
                bool dimHandmatigMetHoogte = false;
                inbouwbreedte = GeefDimEigenschap("inbouwbreedte");
                EigenschapDh dimBreedte = GeefDimEigenschap("breedte");
                // An installation width without a plain width gets a "breedte" copy with the same
                // value.
                if (inbouwbreedte != null && dimBreedte == null)
                {
                    EigenschapDh nieuwParam = new EigenschapDh("breedte", "Lengte", inbouwbreedte.Waarde, string.Empty, false, ParameterSoort.Normaal, true);
                    BCBEigenschappen.Eigenschappen.Add(nieuwParam);
                    dimBreedte = nieuwParam;
                    breedte = nieuwParam;
                }
                breedteDag = GeefDimEigenschap("dagmaatbreedte");
                // Without a clear-opening width, one is created from the installation width, or
                // from "breedte" if no installation width exists.
                if (breedteDag == null)
                {
                    if (inbouwbreedte == null)
                    {
                        inbouwbreedte = dimBreedte;
                        breedte = inbouwbreedte;
                    }
                    if (inbouwbreedte != null)
                    {
                        EigenschapDh nieuwParam = new EigenschapDh("dagmaatbreedte", "Lengte", inbouwbreedte.Waarde, string.Empty, false, ParameterSoort.Normaal, true);
                        BCBEigenschappen.Eigenschappen.Add(nieuwParam);
                        breedte = nieuwParam;
                    }
                }
                EigenschapDh dimLengte = GeefDimEigenschap("lengte");
                inbouwlengte = GeefDimEigenschap("inbouwlengte");
                // Falls back to "dagmaatlengte" as the length source when there is no installation
                // length.
                if (inbouwlengte == null)
                {
                    inbouwlengte = GeefDimEigenschap("dagmaatlengte");
                    hoogte = inbouwlengte;
                }
                dimHandmatigMetHoogte = false;
                EigenschapDh dimHoogte = GeefDimEigenschap("hoogte");
                // A length source (installation, clear-opening or plain "lengte") fills in missing
                // "hoogte" and "dagmaatlengte" entries with its value.
                if (inbouwlengte != null || dimLengte != null)
                {
                    if (inbouwlengte == null)
                    {
                        inbouwlengte = dimLengte;
                        hoogte = inbouwlengte;
                    }
                    if (dimHoogte == null)
                    {
                        EigenschapDh nieuwParam = new EigenschapDh("hoogte", "Lengte", inbouwlengte.Waarde, string.Empty, false, ParameterSoort.Normaal, true);
                        BCBEigenschappen.Eigenschappen.Add(nieuwParam);
                        dimHoogte = nieuwParam;
                        hoogte = nieuwParam;
                    }
                    lengteDag = GeefDimEigenschap("dagmaatlengte");
                    if (lengteDag == null)
                    {
                        EigenschapDh nieuwParam = new EigenschapDh("dagmaatlengte", "Lengte", inbouwlengte.Waarde, string.Empty, false, ParameterSoort.Normaal, true);
                        BCBEigenschappen.Eigenschappen.Add(nieuwParam);
                        hoogte = nieuwParam;
                    }
                    // When a "dagmaatlengte" is found, no "dagmaathoogte" is created below.
                    dimHandmatigMetHoogte = GeefDimEigenschap("dagmaatlengte") != null;
                }
                // Only "breedte" 900 and "hoogte" 2100: "dagmaatbreedte" 900 and "dagmaathoogte"
                // 2100 are added and returned, and the diagonal is about 2284.7.
                if (dimHandmatigMetHoogte == false && GeefDimEigenschap("hoogte") != null && GeefDimEigenschap("dagmaathoogte") == null)
                {
                    object Hoogtewaarde = null;
                    if (inbouwlengte != null)
                    {
                        Hoogtewaarde = inbouwlengte.Waarde;
                    }
                    else if (dimHoogte != null)
                    {
                        Hoogtewaarde = dimHoogte.Waarde;
                    }
                    if (Hoogtewaarde != null)
                    {
                        EigenschapDh nieuwParam = new EigenschapDh("dagmaathoogte", "Lengte", Hoogtewaarde, string.Empty, false, ParameterSoort.Normaal, true);
                        BCBEigenschappen.Eigenschappen.Add(nieuwParam);
                        hoogte = nieuwParam;
                    }
                }
                // Where nothing else is found, the clear-opening values act as installation sizes
                // for the returned width and height.
                if (inbouwbreedte == null)
                {
                    inbouwbreedte = breedteDag;
                }
                if (inbouwlengte == null)
                {
                    inbouwlengte = lengteDag;
                }
                if (breedte == null && inbouwbreedte != null)
                {
                    breedte = inbouwbreedte;
                }
                if (hoogte == null && inbouwlengte != null)
                {
                    hoogte = inbouwlengte;
                }
            }
            bool diagOK = breedte != null && hoogte != null;
            if (diagOK
                && breedte.GeefDoubleWaarde(breedte.Waarde, out Breedte)
                && hoogte.GeefDoubleWaarde(hoogte.Waarde, out Hoogte))
            {
                diagonaal = Math.Sqrt(Hoogte * Hoogte + Breedte * Breedte);
            }
            return diagOK;
        }
    }
}
