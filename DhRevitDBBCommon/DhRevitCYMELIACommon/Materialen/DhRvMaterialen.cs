/*
 * Converts drawing-style definitions into Revit materials, fill patterns and imported drawings.
 * AfbeeldDefinitieNaarRevitMaterial is the main entry. It picks the 3D and 2D drawing styles,
 * builds or imports the 3D material through TekenStijlNaar3DMateriaal, and then attaches surface
 * and cut fill patterns that TekenStijlNaarArceerPatroonElem and MaakArceerPatroon build from
 * hatch definitions. Textured or coloured materials are made by writing a DWG with a
 * DhDhgToDwgConversie, importing it with importeerAutoCADTekening so the material enters the
 * document, then deleting the import instance again. The static DhgToDwgConversie field carries
 * the latest converter from the writer to importeerAutoCADTekening, which reads its error flag and
 * cleans up through it, so each writer stores its converter before calling the importer. Where
 * these methods open transactions, they do so only when the document is not already modifiable.
 */
using Autodesk.Revit.DB;
using DhAfbeeldstijl;
using DhGeometrie;
using ZenneZo;
using SolbeDex;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using Autodesk.Revit.DB.Visual;
using static ZenneZo.ProjectUtils;
using LorsaLin;

namespace DhRevitDBBCommon.Materialen
{
    public static class DhRvMaterialen
    {
        public static object RevitUtils { get; private set; }

        /// <summary>
        /// Builds or updates the Revit material for one drawing-style definition and returns it,
        /// also through the ref parameter. The order is fixed. The 3D material is produced first.
        /// Only if that yields a material are the BELNELOR id, the surface and cut fill patterns
        /// and the cut background colour added. Patterns are always built for scale-set index 5, at
        /// half the scale that index yields.
        /// </summary>
        public static Autodesk.Revit.DB.Material AfbeeldDefinitieNaarRevitMaterial(Autodesk.Revit.DB.Document werkDocument,
                                                                                    DhGeometrie.DhGeDefinities afbeeldstijlDefs,
                                                                                    DhGeometrie.DhGeAfbeeldstijlDefinitie afbeeldstijlDef,
                                                                                    string elementMateriaalNaam,
                                                                                    ref Autodesk.Revit.DB.Material elementMateriaal,
                                                                                    DhRvGrondstofEigenschappen GrondstofEigenschappen,
                                                                                    int GekozenSchaalIndex,
                                                                                    DhGeometrie.DhGeAfbeeldStempel3D Stempel3DWeergave,
                                                                                    string StijdefObjectId2D = "",
                                                                                    string OverridePatroonSurface = "")
        {
            // Omdat we stijdef hebben, gaan we eerst 3D configuratie stijl configureren:

            DhGeometrie.DhGeAfbeeldInfo DeAfbeeldingInfo3D = new DhGeometrie.DhGeAfbeeldInfo();
            // The 3D style is looked up in 3D with presentation taste. If no definition matches,
            // DeDhGeTekenStijl stays null; TekenStijlNaar3DMateriaal then returns at once and
            // leaves the passed material unchanged.
            DhGeometrie.DhGeInvalshoek DeInvalshoek3D = new DhGeometrie.DhGeInvalshoek { Dimensie = DhGeometrie.DimensieType.Dimensie3D, GebruikerSmaak = DhGeometrie.GebruikerSmaakType.Presentatie };
            DhGeometrie.DhGeTekenStijlDefinitie dhGeTekenStijlDefinitie = afbeeldstijlDef.ZoekTekenStijlDef(DeAfbeeldingInfo3D, DeInvalshoek3D);
            DhGeometrie.DhGeTekenStijl DeDhGeTekenStijl = null;
            if (dhGeTekenStijlDefinitie != null)
            {
                DeDhGeTekenStijl = dhGeTekenStijlDefinitie.TekenStijl;
            }

            // The 2D definition defaults to the main definition. It is replaced only when
            // StijdefObjectId2D holds a non-empty GUID that differs from the main ObjectId.
            // Guid.Parse throws on a non-empty string that is not a GUID, so callers pass either
            // "" or a valid GUID. An indexer entry that is not a DhGeAfbeeldstijlDefinitie becomes
            // null through the as cast.
            DhGeometrie.DhGeAfbeeldstijlDefinitie DeStijDef2D = afbeeldstijlDef;
            if (StijdefObjectId2D != "")
            {
                var datGuid = Guid.Parse(StijdefObjectId2D);
                if (Guid.Parse(StijdefObjectId2D) != Guid.Empty)
                {
                    var Id = Guid.Parse(StijdefObjectId2D);
                    if (Id != afbeeldstijlDef.ObjectId)
                    {
                        DeStijDef2D = afbeeldstijlDefs[Id] as DhGeometrie.DhGeAfbeeldstijlDefinitie;
                    }
                }
            }

            // Holds the style whose solid fill later gives the 3D material its colour. This is a
            // technical 2D elevation style when no stamp produces colour, and otherwise the 3D
            // presentation style itself.
            DhGeometrie.DhGeTekenStijl DeDhGeTekenstijl2DLicht = null;

            // als er geen stempel is hebben we configuratie en stijl. De stijdefinitie met 3d in dat geval een gebruikersmaak van "licht".
            // In Revit gaan we de stempel presenteren als er een is, zoniet de configuratie presenteren, maar met kijkwijze normaal en typering prefabbetons
            if ((afbeeldstijlDef.Stempel3D == null || afbeeldstijlDef.Stempel3D.IsLeeg || !afbeeldstijlDef.Stempel3D.MaaktKleur) && (Stempel3DWeergave == null || Stempel3DWeergave.IsLeeg || !Stempel3DWeergave.MaaktKleur))
            {
                // Reached only when neither the definition's own Stempel3D nor the passed
                // Stempel3DWeergave is present, non-empty and colour-producing. The lookup on the
                // 2D definition passes DeAfbeeldingInfo3DFicitief with a 2D, technical, elevation
                // viewpoint. If it finds nothing, the 3D presentation style is used instead.
                DhGeometrie.DhGeAfbeeldInfo DeAfbeeldingInfo3DFicitief = new DhGeometrie.DhGeAfbeeldInfo();
                DeAfbeeldingInfo3D.Kijkwijze = DhGeometrie.KijkwijzeType.Aanzicht;
                DeAfbeeldingInfo3D.BouwStatus = DhGeometrie.BouwStatusType.Informatie;
                DhGeometrie.DhGeInvalshoek DeInvalshoek3DGeenStempel = new DhGeometrie.DhGeInvalshoek { Dimensie = DhGeometrie.DimensieType.Dimensie2D, GebruikerSmaak = DhGeometrie.GebruikerSmaakType.Technisch, Kijkwijze = DhGeometrie.KijkwijzeType.Aanzicht };
                DhGeometrie.DhGeTekenStijlDefinitie dhGeTekenStijlDefinitieGeenStempel = DeStijDef2D.ZoekTekenStijlDef(DeAfbeeldingInfo3DFicitief, DeInvalshoek3DGeenStempel);
                DeDhGeTekenstijl2DLicht = dhGeTekenStijlDefinitieGeenStempel != null ? dhGeTekenStijlDefinitieGeenStempel.TekenStijl : DeDhGeTekenStijl;
            }
            else
            {
                // With a colour-producing stamp, the same 3D presentation style serves as both
                // texture source and colour source in TekenStijlNaar3DMateriaal.
                DeDhGeTekenstijl2DLicht = DeDhGeTekenStijl;
            }

            // The target scale is half the value the scale set gives for index 5. It goes to the
            // 3D step and to both pattern builds, where non-absolute hatch distances are divided
            // by it.
            double doelschaal = DhGeometrie.DhGeSchaalSet.GeefSchaal(5);
            doelschaal = doelschaal / 2.0;

            // DeDhGeTekenStijl supplies the texture and solid-fill entries, and
            // DeDhGeTekenstijl2DLicht supplies the colour written to the material.
            // elementMateriaal may be replaced here by an imported or newly created material.
            TekenStijlNaar3DMateriaal(werkDocument, DeDhGeTekenStijl, DeDhGeTekenstijl2DLicht, elementMateriaalNaam, ref elementMateriaal, doelschaal, Stempel3DWeergave);

            if (elementMateriaal != null)
            {
                // Ook 2D ArceerPatroon bij het materiaal voegen:
                Autodesk.Revit.DB.Color BackroundSurfaceColor = null;
                Autodesk.Revit.DB.Color BackroundCutColor = null;

                Autodesk.Revit.DB.Color CutPatternColor = null;
                Autodesk.Revit.DB.Color SurfacePatternColor = null;

                // Links the Revit material to the definition's ObjectId before any pattern is
                // attached.
                DhRvMatData.ZetBELNELORMateriaalIdInMaterial(werkDocument, elementMateriaal.Id, afbeeldstijlDef.ObjectId);

                // The surface pattern comes from the 2D definition's elevation style.
                // GeefTekenStijlKijkwijze needs a matching definition for that viewing mode to
                // exist.
                DhGeometrie.DhGeTekenStijl dhGeTekenStijlAanzicht = GeefTekenStijlAanzicht(DeStijDef2D);

                // Pattern names come from the underscore parts of the material name. For "A_B_C_D"
                // the surface pattern becomes "A_B_DP_C". With two or fewer parts the fixed
                // fallback name is used.
                string[] tekenstijlnaamdelen = elementMateriaalNaam.Split('_');
                string arceerpatroonnaam = "NLRS_Onbekend";
                if (tekenstijlnaamdelen.Count() > 2)
                {
                    arceerpatroonnaam = $"{tekenstijlnaamdelen[0]}_{tekenstijlnaamdelen[1]}_DP_{tekenstijlnaamdelen[2]}";
                }


                FillPatternElement arceerPatroonElemAanzicht;
                // Builds the pattern with the Model target at scale index 5. A non-empty
                // OverridePatroonSurface replaces the hatch grids with grids read from it. The out
                // colour is the colour of the last hatch line, or Color.InvalidColorValue when the
                // override was used or no hatch existed.
                TekenStijlNaarArceerPatroonElem(werkDocument, dhGeTekenStijlAanzicht, arceerpatroonnaam, FillPatternTarget.Model, 5, doelschaal, out arceerPatroonElemAanzicht, out BackroundSurfaceColor, OverridePatroonSurface);
                // The element is null when no pattern was built, or when the document is neither a
                // family document nor modifiable. In either case the material keeps its current
                // surface pattern.
                if (arceerPatroonElemAanzicht != null)
                {
                    // Zet de kleur van het patroon juist in het materiaal
                    ZetMateriaalPattern(elementMateriaal, false, arceerPatroonElemAanzicht, BackroundSurfaceColor);
                }
                // The cut pattern name is built like the surface name. When a separate 2D
                // definition was chosen and the name has four or more parts, the fourth part is
                // appended, so "A_B_C_D" becomes "A_B_DP_C_D".
                string[] tekenstijlnaamdelensnede = elementMateriaalNaam.Split('_');
                string arceerpatroonnaamsnede = "NLRS_onbekend";
                if (tekenstijlnaamdelensnede.Count() > 2)
                {
                    arceerpatroonnaamsnede = $"{tekenstijlnaamdelensnede[0]}_{tekenstijlnaamdelensnede[1]}_DP_{tekenstijlnaamdelensnede[2]}";

                    if (StijdefObjectId2D != "")
                    {
                        var datGuid = Guid.Parse(StijdefObjectId2D);
                        if (Guid.Parse(StijdefObjectId2D) != Guid.Empty)
                        {
                            var Id = Guid.Parse(StijdefObjectId2D);
                            // This holds only when DeStijDef2D was replaced earlier by a
                            // definition other than the main one.
                            if (DeStijDef2D.ObjectId != afbeeldstijlDef.ObjectId)
                            {
                                if (tekenstijlnaamdelensnede.Count() > 3)
                                    arceerpatroonnaamsnede = $"{tekenstijlnaamdelensnede[0]}_{tekenstijlnaamdelensnede[1]}_DP_{tekenstijlnaamdelensnede[2]}_{tekenstijlnaamdelensnede[3]}";
                            }
                        }
                    }
                }

                // The cut style is the 2D definition's section style. The colour of its first
                // solid fill is kept for the cut background.
                DhGeometrie.DhGeTekenStijl dhGeTekenStijlSnede = GeefTekenStijlSnede(DeStijDef2D);
                SurfacePatternColor = GeefKleurVanTekenstijl(dhGeTekenStijlSnede);

                FillPatternElement arceerPatroonElemSnede;
                // The cut pattern uses the Drafting target and is always built from the hatch
                // styles, never from an override string.
                TekenStijlNaarArceerPatroonElem(werkDocument, dhGeTekenStijlSnede, arceerpatroonnaamsnede, FillPatternTarget.Drafting, 5, doelschaal, out arceerPatroonElemSnede, out CutPatternColor, "");
                if (arceerPatroonElemSnede != null)
                {
                    // Zet de kleur van het patroon juist in het materiaal
                    ZetMateriaalPattern(elementMateriaal, true, arceerPatroonElemSnede, CutPatternColor);
                }

                // Kleur van het materiaal achter het arceerpatroon zetten:
                if (BackroundCutColor != null)
                {
                    ZetMaterialBackgroundColor(werkDocument, ref elementMateriaal, BackroundCutColor, DhGeometrie.KijkwijzeType.Aanzicht);
                }

                if (SurfacePatternColor != null)
                {
                    // The colour from the section style's solid fill is set as the cut background
                    // through the Snede branch of ZetMaterialBackgroundColor. A null or pure white
                    // colour leaves the material unchanged.
                    ZetMaterialBackgroundColor(werkDocument, ref elementMateriaal, SurfacePatternColor, DhGeometrie.KijkwijzeType.Snede);
                }
            }

            // The result is null only when no material was passed in and the 3D style had no
            // surface style. Otherwise TekenStijlNaar3DMateriaal creates one as a last resort.
            return elementMateriaal;
        }

        /// <summary>
        /// Elevation-mode wrapper around GeefTekenStijlKijkwijze, used for the surface pattern.
        /// </summary>
        private static DhGeometrie.DhGeTekenStijl GeefTekenStijlAanzicht(DhGeometrie.DhGeAfbeeldstijlDefinitie afbeeldstijlDef2D)
        {
            DhGeometrie.DhGeTekenStijl dhGeTekenStijlAanzicht = GeefTekenStijlKijkwijze(afbeeldstijlDef2D, KijkwijzeType.Aanzicht);
            return dhGeTekenStijlAanzicht;
        }

        /// <summary>
        /// Section-mode wrapper around GeefTekenStijlKijkwijze, used for the cut pattern and the
        /// cut background colour.
        /// </summary>
        private static DhGeometrie.DhGeTekenStijl GeefTekenStijlSnede(DhGeometrie.DhGeAfbeeldstijlDefinitie afbeeldstijlDef2D)
        {
            DhGeometrie.DhGeTekenStijl dhGeTekenStijlSnede = GeefTekenStijlKijkwijze(afbeeldstijlDef2D, KijkwijzeType.Snede);
            return dhGeTekenStijlSnede;
        }
        /// <summary>
        /// Looks up a 2D presentation style for the given viewing mode, with information build
        /// status and the Bouwen viewpoint status. The lookup result is dereferenced directly, so a
        /// definition must exist for the mode. Callers also need a non-null style, because
        /// TekenStijlNaarArceerPatroonElem reads its VlakStijl without a check.
        /// </summary>
        private static DhGeometrie.DhGeTekenStijl GeefTekenStijlKijkwijze(DhGeometrie.DhGeAfbeeldstijlDefinitie afbeeldstijlDef2D, DhGeometrie.KijkwijzeType kijkwijze)
        {

            DhGeometrie.DhGeAfbeeldInfo afbeeldInfoAanzicht = new DhGeometrie.DhGeAfbeeldInfo { Kijkwijze = kijkwijze, BouwStatus = DhGeometrie.BouwStatusType.Informatie };
            DhGeometrie.DhGeInvalshoek invalsHoekAanzicht = new DhGeometrie.DhGeInvalshoek { Dimensie = DhGeometrie.DimensieType.Dimensie2D, Kijkwijze = afbeeldInfoAanzicht.Kijkwijze, GebruikerSmaak = DhGeometrie.GebruikerSmaakType.Presentatie, BouwStatusInvalshoek = BouwStatusInvalshoekType.Bouwen };
            return afbeeldstijlDef2D.ZoekTekenStijlDef(afbeeldInfoAanzicht, invalsHoekAanzicht).TekenStijl; ;
        }

        /// <summary>
        /// Returns the colour of the first solid-fill entry in the style's surface styles as a
        /// Revit colour, with the alpha dropped. Returns null when the style is null or has no
        /// solid fill, or when enumeration throws; that exception is swallowed.
        /// </summary>
        private static Autodesk.Revit.DB.Color GeefKleurVanTekenstijl(DhGeometrie.DhGeTekenStijl dhGeTekenStijl)
        {
            Autodesk.Revit.DB.Color DeArceerKleur = null;
            if (dhGeTekenStijl != null)
            {
                System.Drawing.Color DeKleur;
                DhGeometrie.DhGeVlakStijl deVlakStijl = dhGeTekenStijl.VlakStijl;

                try
                {
                    foreach (DhGeometrie.DhGeSchaalVlakStijl schaalvlakstijl in deVlakStijl)
                    {
                        if (schaalvlakstijl is DhGeometrie.DhGeVlakMassief volVlak)
                        {
                            DeKleur = volVlak.Kleur;
                            DeArceerKleur = new Autodesk.Revit.DB.Color(DeKleur.R, DeKleur.G, DeKleur.B);
                            // Stopping at the first solid fill means earlier entries take
                            // precedence over later ones.
                            break;
                        }
                    }
                }
                catch (System.Exception ex)
                {
                    var j = ex.Message;
                }
            }

            return DeArceerKleur;
        }

        /// <summary>
        /// Puts a solid fill in BackgroundColor behind the material's surface pattern (Aanzicht) or
        /// cut pattern (Snede); any other viewing mode does nothing. Pure white (255,255,255) is
        /// skipped, so the existing background stays. The material is changed in place, so the
        /// document needs an open transaction.
        /// </summary>
        private static void ZetMaterialBackgroundColor(Autodesk.Revit.DB.Document doc, ref Autodesk.Revit.DB.Material elementMateriaal, Autodesk.Revit.DB.Color BackgroundColor, DhGeometrie.KijkwijzeType kijkwijze)
        {
            if (elementMateriaal != null && BackgroundColor != null)
            {
                if (!(BackgroundColor.Blue == 255 && BackgroundColor.Green == 255 && BackgroundColor.Red == 255))
                {
                    // geen witte achtergrond:
                    FillPatternElement DeVolVlakElem = GeefSolidFill(doc);

                    // If the document has no solid fill pattern, nothing is set, not even the
                    // colour.
                    if (DeVolVlakElem != null)
                    {
                        if (kijkwijze == KijkwijzeType.Aanzicht)
                        {
                            if (DeVolVlakElem != null)
                            {
                                elementMateriaal.SurfaceBackgroundPatternId = DeVolVlakElem.Id;
                            }

                            elementMateriaal.SurfaceBackgroundPatternColor = BackgroundColor;
                        }
                        else if (kijkwijze == KijkwijzeType.Snede)
                        {
                            if (DeVolVlakElem != null)
                            {
                                elementMateriaal.CutBackgroundPatternId = DeVolVlakElem.Id;
                            }

                            elementMateriaal.CutBackgroundPatternColor = BackgroundColor;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Finds the solid fill first by its standard drafting name. If that fails, it scans every
        /// FillPatternElement for one whose pattern IsSolidFill. Returns null if the document has
        /// none.
        /// </summary>
        private static FillPatternElement GeefSolidFill(Document doc)
        {
            // A lookup by name can fail when the document uses another language or has renamed the
            // pattern; the scan below covers that case.
            FillPatternElement DeVolVlakElem = FillPatternElement.GetFillPatternElementByName(doc, FillPatternTarget.Drafting, "<Solid fill>");
            if (DeVolVlakElem == null)
            {
                FilteredElementCollector fillpatterncollector = new FilteredElementCollector(doc);
                foreach (FillPatternElement fpe in fillpatterncollector.OfClass(typeof(FillPatternElement)))
                {
                    if (fpe.GetFillPattern().IsSolidFill)
                    {
                        DeVolVlakElem = fpe as FillPatternElement;
                        break;
                    }
                }
            }

            return DeVolVlakElem;
        }

        /// <summary>
        /// Convenience entry with no stamp. It uses one style both as the texture/solid-fill source
        /// and as the colour source, and also writes the result to the ref parameter.
        /// </summary>
        public static Autodesk.Revit.DB.Material TekenstijlNaarRevitMaterial(Autodesk.Revit.DB.Document werkDocument,
                                                                      DhGeometrie.DhGeTekenStijl dhGeTekenStijl3D,
                                                                      string elementMateriaalNaam,
                                                                      ref Autodesk.Revit.DB.Material elementMateriaal,
                                                                      double GekozenSchaalWaardeVoorVlakStijl)
        {
            TekenStijlNaar3DMateriaal(werkDocument, dhGeTekenStijl3D, dhGeTekenStijl3D, elementMateriaalNaam, ref elementMateriaal, GekozenSchaalWaardeVoorVlakStijl, null);

            return elementMateriaal;
        }

        /// <summary>
        /// Arceerpatroon maken voor materiaal in Revit.
        /// </summary>
        /// <param name="werkDocument"></param>
        /// <param name="DeDhGeTekenStijl"></param>
        /// <param name="arceerPatroonNaam"></param>
        /// <param name="DeFillPatternTarget"></param>
        /// <param name="GekozenSchaalIndex"></param>
        /// <param name="GekozenDoelSchaal"></param>
        /// <param name="arceerPatroonElem"></param>
        /// <param name="arceerKleur"></param>
        /// <param name="OverridePat">Pad naar patroon waarmee override kan worden toegepast indien niet leeg</param>
        /// <returns></returns>
        public static bool TekenStijlNaarArceerPatroonElem(Autodesk.Revit.DB.Document werkDocument,
                                                    DhGeometrie.DhGeTekenStijl DeDhGeTekenStijl,
                                                    string arceerPatroonNaam,
                                                    Autodesk.Revit.DB.FillPatternTarget DeFillPatternTarget,
                                                    int GekozenSchaalIndex,
                                                    double GekozenDoelSchaal,
                                                    out Autodesk.Revit.DB.FillPatternElement arceerPatroonElem,
                                                    out Autodesk.Revit.DB.Color arceerKleur,
                                                    string OverridePat = "")
        {
            // In materialen in Revit kunnen arceerpatronen worden gedefinieerd. Die zitten verwerkt in het NLRS binnen de stijlen.
            // We pakken het arceerpatroon uit de tekenstijl. Deze bestaat uit  Als er geen patroon is, dan bestaat het uit een vlak

            DhGeometrie.DhGeVlakStijl deVlakStijl = DeDhGeTekenStijl.VlakStijl;

            // Keeps only hatch and solid-fill entries that are switched on for the given scale-set
            // index. Solid fills pass this filter, but MaakArceerPatroon turns only hatches into
            // grids. DeDhGeTekenStijl must not be null, because its VlakStijl is read without a
            // check.
            List<DhGeometrie.DhGeSchaalVlakStijl> vlakgeomstijlen = new List<DhGeometrie.DhGeSchaalVlakStijl>();
            for (int i = 0; i < deVlakStijl.Count; i++)
            {
                if (deVlakStijl[i] is DhGeometrie.DhGeVlakArcering || deVlakStijl[i] is DhGeometrie.DhGeVlakMassief)
                {
                    // SchaalSet is indexed by GekozenSchaalIndex, so the index must be valid for
                    // each entry's scale set.
                    if (deVlakStijl[i].SchaalSet[GekozenSchaalIndex] == true)
                    {
                        vlakgeomstijlen.Add(deVlakStijl[i]);
                    }
                }
            }

            // The method returns true whatever the outcome, so callers check arceerPatroonElem
            // instead. The element is created in family documents, and in project documents only
            // when they are already modifiable; otherwise it stays null.
            arceerPatroonElem = null;
            FillPattern arceerpatroon;
            if (MaakArceerPatroon(werkDocument, vlakgeomstijlen, arceerPatroonNaam, DeFillPatternTarget, GekozenDoelSchaal, OverridePat, out arceerpatroon, out arceerKleur))
            {
                if (werkDocument.IsFamilyDocument == true)
                {
                    arceerPatroonElem = FillPatternElement.Create(werkDocument, arceerpatroon);
                }
                else if (werkDocument.IsModifiable == true)
                {
                    arceerPatroonElem = Autodesk.Revit.DB.FillPatternElement.Create(werkDocument, arceerpatroon);
                }
            }

            return true;
        }

        /// <summary>
        /// Builds a FillPattern either from an override pattern string or from the hatch entries.
        /// The return value tells whether a pattern was made.
        /// </summary>
        public static bool MaakArceerPatroon(Autodesk.Revit.DB.Document werkDocument,
                                      List<DhGeometrie.DhGeSchaalVlakStijl> vlakSchaalStijlen,
                                      string arceerPatroonNaam,
                                      Autodesk.Revit.DB.FillPatternTarget DeFillPatternTarget,
                                      double GekozenSchaalWaardeVoorVlakStijl,
                                      string OverridePatroon,
                                      out FillPattern arceerPatroon,
                                      out Autodesk.Revit.DB.Color arceerKleur)
        {
            arceerPatroon = null;
            // InvalidColorValue means "no hatch colour" to ZetMateriaalPattern, which then skips
            // the colour.
            arceerKleur = Autodesk.Revit.DB.Color.InvalidColorValue;

            List<Autodesk.Revit.DB.FillGrid> fillgrids = new List<FillGrid>();

            // als de overridevlakstijl bepaald is overschrijven:
            if (!string.IsNullOrEmpty(OverridePatroon))
            {
                // The override is read with LeesPatroonFromStream. If that returns null, no
                // pattern is built, and the hatch styles are not tried either, because the two
                // sources are an if/else.
                List<Autodesk.Revit.DB.FillGrid> arceerPatroongridsOverride = ZenneZo.Utils.LeesPatroonFromStream(OverridePatroon);
                if (arceerPatroongridsOverride != null)
                {
                    if (arceerPatroon == null)
                    {
                        // The pattern takes the caller's name and target and is oriented to the
                        // host element.
                        arceerPatroon = new Autodesk.Revit.DB.FillPattern(arceerPatroonNaam, DeFillPatternTarget, Autodesk.Revit.DB.FillPatternHostOrientation.ToHost);
                    }
                    arceerPatroon.SetFillGrids(arceerPatroongridsOverride);
                }
            }
            else if (vlakSchaalStijlen != null && vlakSchaalStijlen.Count > 0)
            {
                // Each hatch adds one grid, in list order. arceerKleur is overwritten each time,
                // so the colour of the last hatch wins. Solid fills in the list add nothing.
                for (int i = 0; i < vlakSchaalStijlen.Count; i++)
                {
                    // Gaan arceerpatroon voor de materiaal invulling samenstellen:
                    if (vlakSchaalStijlen[i] is DhGeometrie.DhGeVlakArcering)
                    {
                        DhGeometrie.DhGeVlakArcering vlakArcering = vlakSchaalStijlen[i] as DhGeometrie.DhGeVlakArcering;

                        bool DelenDoorSchaal = false;
                        // Absolute distances are used as they are. Relative ones are divided by
                        // the chosen scale in MaakFillGrid.
                        if (vlakArcering.AfstandAbsoluut)
                        {
                            DelenDoorSchaal = false;
                        }
                        else
                        {
                            DelenDoorSchaal = true;
                        }

                        Autodesk.Revit.DB.FillGrid Fillg = MaakFillGrid(vlakArcering, GekozenSchaalWaardeVoorVlakStijl, DelenDoorSchaal, out arceerKleur);

                        fillgrids.Add(Fillg);
                    }
                }

                // en is er een arceerpatroon gemaakt, dan gaan we het gebruiken voor het materiaal:
                if (fillgrids.Count > 0)
                {
                    arceerPatroon = new Autodesk.Revit.DB.FillPattern(arceerPatroonNaam, DeFillPatternTarget, Autodesk.Revit.DB.FillPatternHostOrientation.ToHost);
                    arceerPatroon.SetFillGrids(fillgrids);
                }
            }

            // True only when a FillPattern object exists. With only solid fills or an empty list,
            // it stays null and false is returned.
            return arceerPatroon != null ? true : false;
        }


        /// <summary>
        /// Turns one hatch entry into a Revit FillGrid. The angle is copied. The offset
        /// (perpendicular repeat) and shift (parallel repeat) are divided by the scale when needed
        /// and converted to Revit length units. The origin comes from the start point, and the dash
        /// segments follow the first line style.
        /// </summary>
        public static Autodesk.Revit.DB.FillGrid MaakFillGrid(DhGeometrie.DhGeVlakArcering vlakArcering, double GekozenSchaalWaardeVoorVlakStijl, bool DelenDoorSchaal, out Autodesk.Revit.DB.Color ArceerKleur)
        {
            ArceerKleur = null;

            Autodesk.Revit.DB.FillGrid fillg = new Autodesk.Revit.DB.FillGrid();

            fillg.Angle = vlakArcering.Hoek;
            if (DelenDoorSchaal)
            {
                if (GekozenSchaalWaardeVoorVlakStijl > 0)
                {
                    // Example: RepeteerLoodrecht 100 at scale 50 gives 2 before unit conversion.
                    // With a scale of zero or less, Offset and Shift keep the FillGrid's initial
                    // values.
                    fillg.Offset = GeoConv.ToRevitLenUnits(vlakArcering.RepeteerLoodrecht / GekozenSchaalWaardeVoorVlakStijl);
                    fillg.Shift = GeoConv.ToRevitLenUnits(vlakArcering.RepeteerParallel / GekozenSchaalWaardeVoorVlakStijl);
                }
            }
            else
            {
                fillg.Offset = GeoConv.ToRevitLenUnits(vlakArcering.RepeteerLoodrecht);
                fillg.Shift = GeoConv.ToRevitLenUnits(vlakArcering.RepeteerParallel);
            }

            double beginX = vlakArcering.StartX;
            double beginY = vlakArcering.StartY;

            // The start point is divided by the same scale as the spacing. With a non-positive
            // scale the origin stays undivided.
            if (DelenDoorSchaal && GekozenSchaalWaardeVoorVlakStijl > 0)
            {
                beginX = vlakArcering.StartX / GekozenSchaalWaardeVoorVlakStijl;
                beginY = vlakArcering.StartY / GekozenSchaalWaardeVoorVlakStijl;
            }

            fillg.Origin = new Autodesk.Revit.DB.UV(GeoConv.ToRevitLenUnits(beginX),
                                                    GeoConv.ToRevitLenUnits(beginY));

            // Only the first line style of the hatch is used, for both colour and dash pattern, so
            // the hatch needs at least one.
            DhGeometrie.DhGeSchaalLijnStijl schaallijnstijl = vlakArcering.LijnStijl[0];

            // ArceerKleur was set to null above, so the colour always comes from the first line
            // style.
            if (ArceerKleur == null)
            {
                ArceerKleur = new Autodesk.Revit.DB.Color(schaallijnstijl.Kleur.R, schaallijnstijl.Kleur.G, schaallijnstijl.Kleur.B);
            }
            // This System.Drawing copy of the colour is needed only for the Pen built for the
            // standard dash styles below.
            System.Drawing.Color DhgArceerKleur = System.Drawing.Color.FromArgb((int)ArceerKleur.Red, (int)ArceerKleur.Green, (int)ArceerKleur.Blue);

            switch (schaallijnstijl.LijnType)
            {
                case System.Drawing.Drawing2D.DashStyle.Custom:
                    {
                        // Custom patterns are taken from the line style's own list of lengths.
                        // Only lists with more than one entry get the gap handling below.
                        List<double> lijnpatroondouble = schaallijnstijl.LijnPatroon.ToList<double>();
                        if (lijnpatroondouble.Count > 1)
                        {
                            // When the pattern starts with a gap (zero or negative), that gap
                            // moves to the end and the origin shifts along the hatch direction by
                            // its length, so the dash sequence keeps its position. Example: [-2,
                            // 5, -3] becomes [5, -3, 2], and the origin moves 2 units along the
                            // hatch angle, divided by the scale when relative.
                            if (lijnpatroondouble[0] <= 0)
                            {
                                double firstcomponent = lijnpatroondouble[0];
                                lijnpatroondouble.RemoveAt(0);
                                lijnpatroondouble.Add(Math.Abs(firstcomponent));

                                // We gaan het lijnstuk draaien met de lijnhoek van de arcering.
                                DhGeometrie.DhGeTransformatie roteren = new DhGeometrie.DhGeTransformatie();
                                // A segment as long as the gap is rotated about Z by the hatch
                                // angle. Its end point is the offset added to the origin.
                                roteren.RoteerZ(fillg.Angle);
                                DhGeometrie.DhGeLijnSegment lijnsegmentdraaien = new DhGeometrie.DhGeLijnSegment(new DhGeometrie.DhGePunt(0, 0, 0), new DhGeometrie.DhGePunt(Math.Abs(firstcomponent), 0, 0));
                                lijnsegmentdraaien.Transformeer(roteren);
                                DhGeometrie.DhGePunt lijnsegmenteindpuntgedraaid = lijnsegmentdraaien.EindPunt;

                                double scaledX = lijnsegmenteindpuntgedraaid.x;
                                double scaledY = lijnsegmenteindpuntgedraaid.y;
                                if (DelenDoorSchaal && GekozenSchaalWaardeVoorVlakStijl > 0)
                                {
                                    scaledX = lijnsegmenteindpuntgedraaid.x / GekozenSchaalWaardeVoorVlakStijl;
                                    scaledY = lijnsegmenteindpuntgedraaid.y / GekozenSchaalWaardeVoorVlakStijl;
                                }
                                beginX += scaledX;
                                beginY += scaledY;

                                fillg.Origin = new Autodesk.Revit.DB.UV(GeoConv.ToRevitLenUnits(beginX),
                                                        GeoConv.ToRevitLenUnits(beginY));
                            }
                        }

                        // Every segment is made positive after unit conversion. The sign that
                        // marked gaps is dropped, so only the order separates dashes from gaps.
                        List<double> lijnpatroon = lijnpatroondouble.ConvertAll(f => Math.Abs(GeoConv.ToRevitLenUnits(f)));
                        fillg.SetSegments(lijnpatroon);

                        break;
                    }
                case System.Drawing.Drawing2D.DashStyle.Dash:
                case System.Drawing.Drawing2D.DashStyle.Dot:
                case System.Drawing.Drawing2D.DashStyle.DashDot:
                case System.Drawing.Drawing2D.DashStyle.DashDotDot:
                    {
                        // The standard dash styles take their segment lengths from a
                        // System.Drawing Pen's DashPattern for that style. Those values are
                        // multiples of the pen width (1 here) and are converted with
                        // ToRevitLenUnits like drawing lengths.
                        using (Pen lijnkleur = new Pen(DhgArceerKleur))
                        {
                            lijnkleur.DashStyle = schaallijnstijl.LijnType;
                            var defaultdashPattern = lijnkleur.DashPattern.ToList<float>().ConvertAll(f => GeoConv.ToRevitLenUnits(f));
                            fillg.SetSegments(defaultdashPattern);
                        }

                        break;
                    }
                // Solid lines and unlisted styles leave the grid without segments, which gives a
                // continuous hatch line.
                case System.Drawing.Drawing2D.DashStyle.Solid:
                default:
                    break;
            }

            return fillg;
        }

        /// <summary>
        /// Produces the 3D material for a style. Texture and solid-fill entries come from
        /// DeDhGeTekenStijl, the colour comes from dhGeTekenStijl3DPresentatie, and an optional
        /// stamp may supply the bitmap and colour. Materials are imported through
        /// importeerMateriaalVanAutoCAD; if that yields nothing, a plain material is created by
        /// name, and then colour, transparency and shininess are written. If DeDhGeTekenStijl or
        /// its VlakStijl is null, it returns null and leaves the ref parameter untouched.
        /// </summary>
        public static Autodesk.Revit.DB.Material TekenStijlNaar3DMateriaal(Autodesk.Revit.DB.Document werkDocument, DhGeometrie.DhGeTekenStijl DeDhGeTekenStijl, DhGeometrie.DhGeTekenStijl dhGeTekenStijl3DPresentatie,
                                                                    string elementMateriaalNaam,
                                                                    ref Autodesk.Revit.DB.Material ElementMateriaal,
                                                                    double GekozenSchaalWaardeInVlakStijl,
                                                                    DhGeometrie.DhGeAfbeeldStempel3D Stempel3DWeergave)
        {
            DhGeometrie.DhGeVlakStijl deVlakStijl = null;
            if (DeDhGeTekenStijl != null)
            {
                deVlakStijl = DeDhGeTekenStijl.VlakStijl;
            }

            DhGeometrie.DhGeVlakTexture bitmapvlak = null;
            DhGeometrie.DhGeVlakMassief volVlak = null;
            if (deVlakStijl == null)
                return null;

            if (deVlakStijl != null)
            {
                // When a style holds several textures or solid fills, the last one of each kind
                // wins.
                for (int i = 0; i < deVlakStijl.Count; i++)
                {
                    if (deVlakStijl[i] is DhGeometrie.DhGeVlakTexture)
                    {
                        bitmapvlak = deVlakStijl[i] as DhGeometrie.DhGeVlakTexture;
                    }
                    if (deVlakStijl[i] is DhGeometrie.DhGeVlakMassief)
                    {
                        volVlak = deVlakStijl[i] as DhGeometrie.DhGeVlakMassief;
                    }
                }
            }

            DhGeometrie.DhGeVlakMassief volVlak3D = null;
            if (dhGeTekenStijl3DPresentatie != null)
            {
                DhGeometrie.DhGeVlakStijl deVlakStijl3D = dhGeTekenStijl3DPresentatie.VlakStijl;

                for (int i = 0; i < deVlakStijl3D.Count; i++)
                {
                    if (deVlakStijl3D[i] is DhGeometrie.DhGeVlakMassief)
                    {
                        volVlak3D = deVlakStijl3D[i] as DhGeometrie.DhGeVlakMassief;
                    }
                }

            }

            // A texture or stamp takes the bitmap route, and a solid fill alone gets a
            // colour-tagged name. A style with none of the three is still imported, with no
            // bitmap. When only volVlak3D exists and volVlak is null, no import happens and the
            // fallback below creates the material.
            if ((bitmapvlak != null || volVlak3D != null || Stempel3DWeergave != null))
            {
                if ((bitmapvlak != null || Stempel3DWeergave != null))
                {
                    string BitmapNaam = string.Empty;
                    if (bitmapvlak != null)
                    {
                        double BitmapSchaalX = bitmapvlak.SchaalFactorX;
                        double BitmapSchaalY = bitmapvlak.SchaalFactorY;
                        double BitmapHoek = bitmapvlak.Hoek;

                        BitmapNaam = bitmapvlak.BestandsNaam;
                    }

                    // als het bitmap ontbreekt in de 3d, dan gebruiken we het bitmap uit de stempel
                    if (Stempel3DWeergave != null && string.IsNullOrEmpty(BitmapNaam))
                    {
                        BitmapNaam = Stempel3DWeergave.BestandsNaam;
                        double BitmapSchaalX = Stempel3DWeergave.SchaalFactorX ?? 0;
                        double BitmapSchaalY = Stempel3DWeergave.SchaalFactorY ?? 0;
                        double BitmapHoek = Stempel3DWeergave.Hoek ?? 0;
                    }

                    if (!string.IsNullOrEmpty(BitmapNaam))
                    {
                        if (!Path.IsPathRooted(BitmapNaam))
                        {
                            // A relative path under "pngs\" (matched in any case) is looked up by
                            // file name in the temp folder. If it is found there and missing from
                            // the folder ProjectUtils.GeefMap returns for TexturesPdf, it is
                            // copied into that folder and BitmapNaam switches to the copy. Copy
                            // errors are swallowed.
                            if (BitmapNaam.ToLower().StartsWith(@"pngs\"))
                            {
                                string bitmapfilenaam = Path.GetFileName(BitmapNaam);
                                string tempbitmapnaam = Path.Combine(Path.GetTempPath(), bitmapfilenaam);
                                try
                                {
                                    if (File.Exists(tempbitmapnaam) == true)
                                    {
                                        var bitmapnaamwerkpad = Path.Combine(ZenneZo.ProjectUtils.GeefMap(ZenneZo.ProjectUtils.ConfigNivo.SolsaRen, ZenneZo.ProjectUtils.ConfigMap.TexturesPdf), bitmapfilenaam);

                                        if (File.Exists(bitmapnaamwerkpad) == false)
                                        {
                                            DhDocument.DhBestandsSysteem.KopieerBestand(tempbitmapnaam, bitmapnaamwerkpad, true);
                                            BitmapNaam = bitmapnaamwerkpad;
                                        }
                                    }
                                }
                                catch
                                {
                                }

                            }
                            else
                            {
                                // Every other relative bitmap path is resolved against the
                                // SolsaRen base path.
                                BitmapNaam = Path.Combine(LorsaLin.DhConfiguratie.GeefAlgemeenProgrammaPad(), BitmapNaam);
                            }
                        }

                        // The import runs only when the resolved bitmap file exists. Otherwise
                        // ElementMateriaal keeps its incoming value, and the fallback below
                        // creates a plain material if that value is null.
                        if (DhDocument.DhBestandsSysteem.BestandBestaat(BitmapNaam))
                        {
                            DhGeometrie.DhGeVlakMassief StempelVulVlak = volVlak;
                            // With a colour-producing stamp, the fill is taken from the 3D
                            // presentation style and its Kleur is overwritten with the stamp
                            // colour. This changes the style object itself, so the new colour
                            // stays for later users of that style. It is also the colour written
                            // to ElementMateriaal.Color further down.
                            if (Stempel3DWeergave != null && Stempel3DWeergave.MaaktKleur)
                            {
                                StempelVulVlak = volVlak3D;
                                if (Stempel3DWeergave.Kleur.Value != StempelVulVlak.Kleur)
                                {
                                    StempelVulVlak.Kleur = Stempel3DWeergave.Kleur.Value;
                                }
                            }
                            ElementMateriaal = importeerMateriaalVanAutoCAD(werkDocument, elementMateriaalNaam, BitmapNaam, bitmapvlak, StempelVulVlak, Stempel3DWeergave);
                        }
                    }
                    else
                    {
                        // There is no bitmap name from either source. The material is still
                        // imported with that empty bitmap path, and the same stamp colour rule
                        // applies.
                        DhGeometrie.DhGeVlakMassief StempelVulVlak = volVlak;
                        if (Stempel3DWeergave != null && Stempel3DWeergave.MaaktKleur)
                        {
                            StempelVulVlak = volVlak3D;
                            if (Stempel3DWeergave.Kleur.Value != StempelVulVlak.Kleur)
                            {
                                StempelVulVlak.Kleur = Stempel3DWeergave.Kleur.Value;
                            }
                        }
                        ElementMateriaal = importeerMateriaalVanAutoCAD(werkDocument, elementMateriaalNaam, BitmapNaam, bitmapvlak, StempelVulVlak, Stempel3DWeergave);
                    }
                }
                else if (volVlak != null)
                {
                    Autodesk.Revit.DB.Color revitKleur = new Autodesk.Revit.DB.Color(volVlak.Kleur.R, volVlak.Kleur.G, volVlak.Kleur.B);

                    // Each part of the name that parses as a GUID is replaced by the fill colour.
                    // Example: "Beton_<guid>_X" with colour (12,34,56) becomes
                    // "Beton_rgb(123456)_X". The three values are joined with no separator.
                    var delen = elementMateriaalNaam.Split('_');
                    elementMateriaalNaam = string.Empty;
                    Guid elementMateriaalId = Guid.Empty;
                    foreach (var naamdeel in delen)
                    {
                        if (Guid.TryParse(naamdeel, out elementMateriaalId))
                        {
                            elementMateriaalNaam = elementMateriaalNaam + "_rgb(" + revitKleur.Red.ToString() + revitKleur.Green.ToString() + revitKleur.Blue.ToString() + ")";
                        }
                        else
                        {
                            // Parts that are not GUIDs are re-joined with underscores. A GUID in
                            // the first position gives a name that starts with "_rgb(".
                            elementMateriaalNaam = elementMateriaalNaam + (elementMateriaalNaam.Length > 0 ? "_" : "") + naamdeel;
                        }
                    }

                    ElementMateriaal = importeerMateriaalVanAutoCAD(werkDocument, elementMateriaalNaam, null, bitmapvlak, volVlak, null);
                }
            }
            else
            {
                // There is nothing to import from. The bitmap path is null and no stamp is passed.
                ElementMateriaal = importeerMateriaalVanAutoCAD(werkDocument, elementMateriaalNaam, null, bitmapvlak, volVlak, null);
            }

            if (ElementMateriaal == null)
            {
                // Runs when no import produced a material. A material is created under the name as
                // it stands, which may be the renamed one; this needs a modifiable document.
                var elem = Autodesk.Revit.DB.Material.Create(werkDocument, elementMateriaalNaam);
                ElementMateriaal = werkDocument.GetElement(elem) as Autodesk.Revit.DB.Material;
                var assetelement = ElementMateriaal.AppearanceAssetId;
            }

            // The presentation colour and transparency override anything the import set. Shininess
            // comes from the texture when it has a blend colour and a positive reflection factor,
            // and otherwise from the presentation fill.
            if (volVlak3D != null)
            {
                System.Drawing.Color kleur3d = volVlak3D.Kleur;
                ElementMateriaal.Color = new Autodesk.Revit.DB.Color(kleur3d.R, kleur3d.G, kleur3d.B);
                ElementMateriaal.Transparency = volVlak3D.KleurTransparantie;
                if (bitmapvlak != null && bitmapvlak.MengKleur != null && bitmapvlak.WeerschijnFactor > 0)
                {
                    ElementMateriaal.Shininess = bitmapvlak.WeerschijnFactor;
                }
                else
                {
                    ElementMateriaal.Shininess = volVlak3D.WeerschijnFactor;
                }
            }
            else if (bitmapvlak != null)
            {
                if ((bitmapvlak.MengKleur != null && bitmapvlak.WeerschijnFactor > 0))
                {
                    ElementMateriaal.Shininess = bitmapvlak.WeerschijnFactor;
                }
            }
            else
            {
                // With no colour or texture source, the material is reset to opaque white.
                ElementMateriaal.Transparency = 0;
                ElementMateriaal.Color = new Autodesk.Revit.DB.Color(255, 255, 255);
            }

            return ElementMateriaal;
        }

        /// <summary>
        /// ImporteerTekeningVanAutoCAD
        /// </summary>
        /// <param name="document"></param>
        /// <param name="tekening"></param>
        /// <param name="Schaal">Waarde van de schaal indien deze anders is dan 1:1. Default = 1, d.w.z. 1:1</param>
        /// <param name="Referentiepunt">Fysieke horizontale en verticale positie van de geimporteerde tekening</param>
        /// <returns></returns>
        public static ElementId importeerTekeningVanAutoCAD(Autodesk.Revit.DB.Document document,
                                                             List<DhGePolylijn> Polygons,
                                                             List<Autodesk.Revit.DB.Color> Kleuren,
                                                             double Schaal,
                                                             XYZ Referentiepunt = null,
                                                             bool Opruimen = true,
                                                             bool GebruikViaDXF = true)
        {
            // Writes the polygons to a DWG (optionally by way of DXF) and imports it. Returns the
            // import's ElementId, or null if writing or importing fails.
            ElementId tekeningId = null;

            string importtekening = string.Empty;
            string importtekeninglines = string.Empty;
            try
            {
                // The converter is stored in the static DhgToDwgConversie field, so
                // importeerAutoCADTekening can read its error flag and clean up its files.
                var dhg2dwg = new ZenneZo.DhDhgToDwgConversie();
                dhg2dwg.MateriaalNaam = string.Empty;
                dhg2dwg.BitmapPad = string.Empty;
                dhg2dwg.GebruikViaDXF = GebruikViaDXF;
                Guid filenameguid = Guid.NewGuid();
                // Each call writes under a new GUID file name, which is recorded in the
                // converter's UsedFilenames list.
                ZenneZo.DhDhgToDwgConversie.UsedFilenames.Add(filenameguid);
                dhg2dwg.Filename = filenameguid.ToString();
                dhg2dwg.FilenameBase = dhg2dwg.Filename;
                if (dhg2dwg.MaakTekeningInDWG(Polygons, Kleuren, false))
				{
                    importtekening = dhg2dwg.DwgPad;

                    // TEST: ga als dxf exporteren in eerste instantie
                    if (dhg2dwg.GebruikViaDXF)
                    {
                        string pathName = Path.GetDirectoryName(importtekening);
                        string fileNameBase = Path.GetFileNameWithoutExtension(importtekening);
                        // If the DXF round trip succeeds, the DWG path is imported; otherwise the
                        // DXF path is imported directly.
                        if (dhg2dwg.MaakTekeningViaImportDxf(pathName, fileNameBase))
                        {
                            importtekening = dhg2dwg.DwgPad;
                        }
                        else
                        {
                            importtekening = dhg2dwg.DxfPad;
                        }

                        // With colours, a second drawing holding the lines is written under the
                        // same base name plus FileNameAanvullingLines. This happens only on the
                        // DXF route.
                        if (Kleuren != null && Kleuren.Count > 0)
                        {
                            dhg2dwg.Filename += ZenneZo.DhDhgToDwgConversie.FileNameAanvullingLines;
                            if (dhg2dwg.MaakTekeningInDWG(Polygons, Kleuren, true))
                            {
                                importtekeninglines = dhg2dwg.DwgPad;
                            }
                        }
                    }
                }

                DhgToDwgConversie = dhg2dwg;
            }
            catch (Exception ex)
            {
                var bericht = ex.Message;
                importtekening = string.Empty;
                // On any exception nothing is imported, and the shared converter is cleared, so
                // the importer skips its error check and clean-up.
                DhgToDwgConversie = null;
            }

            if (string.IsNullOrEmpty(importtekening))
            {
                return tekeningId;
            }

            // The lines drawing is imported first. The main drawing is imported only if that
            // import succeeded or there is no lines drawing, and its id replaces the lines id. If
            // the lines import fails, null is returned and the main drawing is not imported.
            if (!string.IsNullOrEmpty(importtekeninglines))
            {
                tekeningId = importeerAutoCADTekening(document, importtekeninglines, Schaal, Referentiepunt, Opruimen);
            }

            if (!string.IsNullOrEmpty(importtekening))
            {
                if (tekeningId != null || string.IsNullOrEmpty(importtekeninglines))
                {
                    tekeningId = importeerAutoCADTekening(document, importtekening, Schaal, Referentiepunt, Opruimen);
                }
            }

            return tekeningId;
        }


        /// <summary>
        /// Helper functie voor ImporteerTekeningVanAutoCAD om te kijken of bestand nog in gebruik is
        /// </summary>
        /// <param name="file">File om te kijken of deze locked is</param>
        /// <returns></returns>
        private static bool IsFileLocked(FileInfo file)
        {
            // Opens the file for reading with no sharing allowed. Any IOException, including a
            // missing file, counts as locked.
            FileStream stream = null;

            try
            {
                stream = file.Open(FileMode.Open, FileAccess.Read, FileShare.None);
            }
            catch (IOException)
            {
                //the file is unavailable because it is:
                //still being written to
                //or being processed by another thread
                //or does not exist (has already been processed)
                return true;
            }
            finally
            {
                if (stream != null)
                    stream.Close();
            }

            //file is not locked
            return false;
        }

        /// <summary>
        /// Helper functie voor importeerTekeningVanAutoCAD, wacht op bestand totdat de timeout werkelijk voorbij is
        /// </summary>
        /// <param name="millisecondsToWait"></param>
        private static void wait(int millisecondsToWait)
        {
            // Polls the stopwatch in a tight loop with no sleep, so the calling thread stays busy
            // for the whole interval.
            System.Diagnostics.Stopwatch watch = System.Diagnostics.Stopwatch.StartNew();
            while (watch.ElapsedMilliseconds < millisecondsToWait)
            { }
        }

        /// <summary>
        /// Backing field for ConversieFout. It is reset at the start of each
        /// importeerAutoCADTekening and then copied from the shared converter's ConversieFout()
        /// result.
        /// </summary>
        private static bool m_ConversieFout = false;
        public static bool ConversieFout
        {
            get { return m_ConversieFout; }
            private set { m_ConversieFout = value; }
        }

        /// <summary>
        /// ImporteerTekeningVanAutoCAD
        /// </summary>
        /// <param name="document"></param>
        /// <param name="tekening"></param>
        /// <param name="Schaal">Waarde van de schaal indien deze anders is dan 1:1. Default = 1, d.w.z. 1:1</param>
        /// <param name="Referentiepunt">Fysieke horizontale en verticale positie van de geimporteerde tekening</param>
        /// <returns></returns>
        public static ElementId importeerAutoCADTekening(Autodesk.Revit.DB.Document document,
                                                         string tekening,
                                                         double Schaal,
                                                         XYZ Referentiepunt = null,
                                                         bool Opruimen = true)
        {
            // Imports a DWG or DXF file and returns the ImportInstance id, or null on any failure;
            // exceptions inside are swallowed. It also refreshes ConversieFout and, when Opruimen
            // is set, cleans up through the shared converter.
            ElementId tekeningId = null;
            ConversieFout = false;

            Autodesk.Revit.DB.Transaction DeTransactie = null;


            DWGImportOptions dwgImportOptions = null;

            // selecteer een plattegrond, doorsnede of aanzicht om de tekening te importeren:
            Autodesk.Revit.DB.View DeActieveView = null;
            // The first plan view found is the preferred import view. If it cannot be printed, the
            // active view is tried.
            List<Autodesk.Revit.DB.Element> plattegrondElems = Utils.GetElementsOfType(document, typeof(Autodesk.Revit.DB.ViewPlan));

            if (plattegrondElems != null && plattegrondElems.Count > 0)
            {
                DeActieveView = plattegrondElems.First() as Autodesk.Revit.DB.View;
            }

            // Imports in millimetres, centred, into all views, with colours inverted. A Schaal
            // other than 1.0 sets CustomScale, and a given Referentiepunt sets the reference
            // point.
            dwgImportOptions = new DWGImportOptions
            {
                ColorMode = ImportColorMode.Inverted,
                Unit = ImportUnit.Millimeter,
                VisibleLayersOnly = false,
                Placement = ImportPlacement.Centered,
                ThisViewOnly = false,
                OrientToView = true,
                AutoCorrectAlmostVHLines = false
            };

            if (Referentiepunt != null)
            {
                dwgImportOptions.ReferencePoint = Referentiepunt;
            }

            if (Schaal != 1.0)
            {
                dwgImportOptions.CustomScale = Schaal;
            }

            // A transaction is opened only if none is running. It is committed after the import
            // even when the import failed.
            if (document.IsModifiable == false)
            {
                DeTransactie = new Transaction(document);
                DeTransactie.Start("BCB: Importeer AutoCAD tekening");
            }

            try
            {
                Autodesk.Revit.DB.View huidigeView = DeActieveView;
                if (huidigeView != null && huidigeView.CanBePrinted == false)
                {
                    huidigeView = document.ActiveView;
                }

                // Door documentation in andere talen zie je niet welke views er zijn en het printable niet klopt
                if (huidigeView == null || huidigeView.CanBePrinted == false)
                {
                    // This fallback search runs only when more than one view exists. It takes the
                    // first non-template floor plan, 3D view, engineering plan or sheet that can
                    // be printed. If none qualifies, nothing is imported.
                    var viewsFEC = new FilteredElementCollector(document).OfClass(typeof(Autodesk.Revit.DB.View));
                    if (viewsFEC != null && viewsFEC.Count() > 1)
                    {
                        foreach (var view in viewsFEC)
                        {
                            var v = (Autodesk.Revit.DB.View)view;
                            // Template hoeft niet geschikt te zijn
                            if (v.IsTemplate == false)
                            {
                                if (v.ViewType == ViewType.FloorPlan || v.ViewType == ViewType.ThreeD || v.ViewType == ViewType.EngineeringPlan || v.ViewType == ViewType.DrawingSheet)
                                {
                                    if (v.CanBePrinted == true)
                                    {
                                        // eerste view die printable is kiezen!
                                        huidigeView = v;
                                        break;
                                    }
                                }
                            }
                        }
                    }
                }

                if (huidigeView != null && huidigeView.CanBePrinted == true && !string.IsNullOrEmpty(tekening))
                {
                    // Waits for the file to appear, with at most two waits of 500 ms.
                    if (!File.Exists(tekening))
                    {
                        int waitTime = 1000;
                        int elapsedTime = 0;
                        while (!File.Exists(tekening) && elapsedTime < waitTime)
                        {
                            wait(500);
                            elapsedTime += 500;
                        }
                    }
                    // importeer de tekening!
                    if (File.Exists(tekening))
                    {
                        //de kap eraf halen!
                        var atts = File.GetAttributes(tekening);
                        FileInfo f = new FileInfo(tekening);
                        // Then waits while the file is locked, with at most six waits of 500 ms,
                        // and tries the import after that either way.
                        int waitTime = 3000;
                        int elapsedTime = 0;
                        while (IsFileLocked(f) && elapsedTime < waitTime)
                        {
                            wait(500);
                            elapsedTime += 500;
                        }
                        // Import can report success without leaving a usable element, so the id is
                        // dropped when it does not resolve to a valid ImportInstance.
                        if (document.Import(tekening, dwgImportOptions, huidigeView, out tekeningId) == true)
                        {
                            ImportInstance importInstancevorigetekening = null;
                            importInstancevorigetekening = document.GetElement(tekeningId) as ImportInstance;
                            if (importInstancevorigetekening == null || importInstancevorigetekening.IsValidObject == false)
                            {
                                tekeningId = null;
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                var bericht = ex.Message;
            }

            if (DeTransactie != null)
            {
                DeTransactie.Commit();
                DeTransactie.Dispose();
                DeTransactie = null;
            }
            // The error flag and clean-up use the converter last stored in the shared field, not
            // the file passed in.
            if (DhgToDwgConversie != null) ConversieFout = DhgToDwgConversie.ConversieFout();


            if (Opruimen && DhgToDwgConversie != null)
            {
                // Clean-up runs only when that converter has a DWG or DXF path.
                if (!string.IsNullOrEmpty(DhgToDwgConversie.DwgPad) || !string.IsNullOrEmpty(DhgToDwgConversie.DxfPad))
                {
                    DhgToDwgConversie.Verwijder();
                }
            }

            return tekeningId;
        }

        /// <summary>
        /// Assigned by importeerTekeningVanAutoCAD and the importeerMateriaalVanAutoCAD overloads
        /// and read by importeerAutoCADTekening. As a static field it holds one converter for the
        /// whole process.
        /// </summary>
        public static DhDhgToDwgConversie DhgToDwgConversie = new DhDhgToDwgConversie();

        /// <summary>
        /// Maakt een gebundeld 2D/3D materiaalbitmap en importeert deze tekening.
        /// </summary>
        /// <param name="document"></param>
        /// <param name="materiaalNaam"></param>
        /// <param name="bitmapNaam"></param>
        /// <param name="VlakTexture"></param>
        /// <param name="VlakMassief"></param>
        /// <returns></returns>
        public static Autodesk.Revit.DB.Material importeerMateriaalVanAutoCAD(Document document,
                                                                              string materiaalNaam,
                                                                              string BitmapNaam,
                                                                              DhGeometrie.DhGeVlakTexture VlakTexture,
                                                                              DhGeometrie.DhGeVlakMassief VlakMassief,
                                                                              DhGeometrie.DhGeAfbeeldStempel3D stempel)
        {
            // Gets a material by writing a drawing that carries it and importing that drawing. The
            // import instance is then deleted and the material looked up by name. Returns null if
            // the drawing cannot be written or no material of that name is found.
            Autodesk.Revit.DB.Material deMateriaal = null;

            string tekeningnaam = string.Empty;
            try
            {
                var materiaal2dwg = new DhDhgToDwgConversie();
                materiaal2dwg.MateriaalNaam = materiaalNaam;
                materiaal2dwg.BitmapPad = BitmapNaam;
                // Errors while writing are swallowed. The method goes on only with a non-empty
                // DwgPad.
                if (materiaal2dwg.MaakMateriaalInDWG(null, VlakTexture, VlakMassief, stempel))
                {
                    tekeningnaam = materiaal2dwg.DwgPad;
                }

                DhgToDwgConversie = materiaal2dwg;
            }
            catch
            {
            }

            if (string.IsNullOrEmpty(tekeningnaam))
            {
                return null;
            }

            // The converter's DwgPad equals tekeningnaam here, since both come from the same
            // converter. Opruimen defaults to true, so the written files are cleaned up inside
            // this call.
            ElementId tekeningId = importeerAutoCADTekening(document, DhgToDwgConversie.DwgPad, 1.0, null);

            ImportInstance importInstance = tekeningId == null ? null : document.GetElement(tekeningId) as ImportInstance;

            if (importInstance != null)
            {
                Autodesk.Revit.DB.Transaction DeTransactie = null;
                if (document.IsModifiable == false)
                {
                    DeTransactie = new Transaction(document);
                    DeTransactie.Start($"BCB: Wis materiaalelement {BitmapNaam}");
                }

                ICollection<ElementId> verwijderdeElementIds = new List<ElementId>();
                // The instance is deleted in its own transaction when none is running. The
                // material is looked up by name only after that.
                RevitVersieOndersteuning.delete(document, importInstance, out verwijderdeElementIds);

                if (DeTransactie != null)
                {
                    DeTransactie.Commit();
                    DeTransactie.Dispose();
                    DeTransactie = null;
                }

                deMateriaal = ZenneZo.Utils.GeefMateriaalMetNaam(document, materiaalNaam);
            }

            // For a pure solid-fill material (no texture), colour and transparency are copied from
            // the fill onto the found material. This runs after the transaction above is
            // committed, so it needs a modifiable document.
            if (deMateriaal != null && VlakTexture == null && VlakMassief != null)
            {
                System.Drawing.Color kleur = VlakMassief.Kleur;
                deMateriaal.Color = new Autodesk.Revit.DB.Color(kleur.R, kleur.G, kleur.B);
                deMateriaal.Transparency = VlakMassief.KleurTransparantie;
            }

            return deMateriaal;
        }

        /// <summary>
        /// importeert materiaal met een BCB bitmapnaam
        /// </summary>
        /// <param name="document"></param>
        /// <param name="materiaalNaam"></param>
        /// <param name="stempel"></param>
        /// <param name="bitmapNaam"></param>
        /// <returns></returns>
        public static string importeerMateriaalVanAutoCAD(Document document, string materiaalNaam, DhGeometrie.DhGeAfbeeldStempel3D stempel, string BitmapNaam)
        {
            // controleren of deze materiaalnaam al bestaat:
            Autodesk.Revit.DB.Material deMateriaal = ZenneZo.Utils.GeefMateriaalMetNaam(document, materiaalNaam);
            // If a material with that name already exists, the name is returned at once and no
            // drawing is written.
            if (deMateriaal != null)
            {
                return materiaalNaam;
            }

            DhDhgToDwgConversie materiaal2dwg = null;

            // The bitmap file and its "_height" companion are renamed to the stamp's file name
            // before the drawing is written, so stempel must not be null.
            BitmapNaam = HernoemBitmapInProjectFolder(BitmapNaam, stempel.BestandsNaam);

            string tekeningnaam = string.Empty;
            try
            {
                materiaal2dwg = new DhDhgToDwgConversie();
                materiaal2dwg.MateriaalNaam = materiaalNaam;

                // The converter is called without arguments, with only MateriaalNaam set on it.
                if (materiaal2dwg.MaakMateriaalInDWG())
                {
                    tekeningnaam = materiaal2dwg.DwgPad;
                }
                DhgToDwgConversie = materiaal2dwg;
            }
            catch (Exception)
            {
            }

            if (string.IsNullOrEmpty(tekeningnaam))
            {
                return string.Empty;
            }

            // The import both brings the material in and, through the shared converter, cleans up
            // the written files.
            ElementId tekeningId = importeerAutoCADTekening(document, tekeningnaam, 1.0, null);

            ImportInstance importInstance = tekeningId == null ? null : document.GetElement(tekeningId) as ImportInstance;

            if (importInstance != null)
            {
                Autodesk.Revit.DB.Transaction DeTransactie = null;

                if (document.IsModifiable == false)
                {
                    DeTransactie = new Transaction(document);
                    DeTransactie.Start($"BCB: Wis materiaalelement{BitmapNaam}");
                }

                ICollection<ElementId> verwijderdeElementIds = new List<ElementId>();
                RevitVersieOndersteuning.delete(document, importInstance, out verwijderdeElementIds);

                if (DeTransactie != null)
                {
                    DeTransactie.Commit();
                    DeTransactie.Dispose();
                    DeTransactie = null;
                }

                deMateriaal = ZenneZo.Utils.GeefMateriaalMetNaam(document, materiaalNaam);
            }

            // Returns the written drawing path, or "" when nothing was written. The material found
            // above is not returned.
            return tekeningnaam;
        }

        /// <summary>
        /// Works on a converter the caller prepared. The existence check uses the converter's
        /// MateriaalNaam, while the bitmap is renamed after the materiaalNaam argument and
        /// BitmapPad is updated to the new path. Unlike the other overloads, its transaction also
        /// covers the material lookup, and it is opened even when the import produced nothing.
        /// </summary>
        public static string importeerMateriaalVanAutoCAD(Document document, string materiaalNaam,
                                                          ZenneZo.DhDhgToDwgConversie conversieResultaat)
        {
            // controleren of deze materiaalnaam al bestaat:
            Autodesk.Revit.DB.Material deMateriaal = ZenneZo.Utils.GeefMateriaalMetNaam(document, conversieResultaat.MateriaalNaam);
            if (deMateriaal != null)
            {
                return conversieResultaat.MateriaalNaam;
            }

            conversieResultaat.BitmapPad = HernoemBitmapInProjectFolder(conversieResultaat.BitmapPad, materiaalNaam);

            string tekeningnaam = string.Empty;
            try
            {
                if (conversieResultaat.MaakMateriaalInDWG())
                {
                    tekeningnaam = conversieResultaat.DwgPad;
                }
                // The caller's converter becomes the shared one, so the import call below cleans
                // up through it.
                DhgToDwgConversie = conversieResultaat;
            }
            catch (Exception)
            {
            }

            if (string.IsNullOrEmpty(tekeningnaam))
            {
                return string.Empty;
            }

            ElementId tekeningId = importeerAutoCADTekening(document, tekeningnaam, 1.0, null);

            Autodesk.Revit.DB.Transaction DeTransactie = null;

            if (document.IsModifiable == false)
            {
                DeTransactie = new Transaction(document);
                DeTransactie.Start($"BCB: Wis materiaalelement{conversieResultaat.BitmapPad}");
            }

            ImportInstance importInstance = tekeningId == null ? null : document.GetElement(tekeningId) as ImportInstance;

            if (importInstance != null)
            {
                ICollection<ElementId> verwijderdeElementIds = new List<ElementId>();
                RevitVersieOndersteuning.delete(document, importInstance, out verwijderdeElementIds);
            }

            // The material is looked up while the transaction, if this method opened one, is still
            // running.
            deMateriaal = ZenneZo.Utils.GeefMateriaalMetNaam(document, conversieResultaat.MateriaalNaam);

            if (DeTransactie != null)
            {
                DeTransactie.Commit();
                DeTransactie.Dispose();
                DeTransactie = null;
            }

            return tekeningnaam;
        }

        /// <summary>
        /// Assigns the fill pattern as the material's cut pattern (IsSnede) or surface pattern,
        /// then applies the colour unless it equals Color.InvalidColorValue. A null pattern element
        /// skips the assignment only. Always returns true.
        /// </summary>
        public static bool ZetMateriaalPattern(Autodesk.Revit.DB.Material elementMateriaal,
                                            bool IsSnede,
                                            Autodesk.Revit.DB.FillPatternElement arceerPatroonElem,
                                            Autodesk.Revit.DB.Color arceerKleurSnede)
        {
            if (arceerPatroonElem != null)
            {
                if (IsSnede)
                {
                    ZenneZo.ExtensionMethods.setMaterialCutPatternID(ref elementMateriaal, arceerPatroonElem.Id);
                }
                else
                {
                    ZenneZo.ExtensionMethods.setMaterialSurfacePatternID(ref elementMateriaal, arceerPatroonElem.Id);
                }
            }
            if (arceerKleurSnede != Autodesk.Revit.DB.Color.InvalidColorValue)
            {
                if (IsSnede)
                {
                    ZenneZo.ExtensionMethods.setMaterialSurfacePatternColor(ref elementMateriaal, arceerKleurSnede);
                }
                else
                {
                    ZenneZo.ExtensionMethods.setMaterialCutPatternColor(ref elementMateriaal, arceerKleurSnede);
                }
            }

            return true;
        }

        /// <summary>
        /// Reads a pattern definition string, builds a Model fill pattern from it and sets it as
        /// the material's surface pattern. Returns silently on an empty string, an unreadable
        /// pattern or any exception.
        /// </summary>
        public static void ZetArceerPatroonOpMateriaal(Document ProjectDocument, Material md, string ArceerPatroon, string ArceerPatroonNaam)
        {
            if (string.IsNullOrEmpty(ArceerPatroon))
            {
                return;
            }
            try
            {
                var arceerPatroongrids = ZenneZo.Utils.LeesPatroonFromStream(ArceerPatroon);
                if (arceerPatroongrids == null)
                {
                    return;
                }

                // If no name is given, the name stored in the pattern string is used.
                if (string.IsNullOrEmpty(ArceerPatroonNaam))
                {
                    ArceerPatroonNaam = ZenneZo.Utils.LeesPatroonNaamFromStream(ArceerPatroon);
                }

                Autodesk.Revit.DB.Document DeArceerPatroonDocument = null;
                DeArceerPatroonDocument = ProjectDocument;

                // A name with neither "NLRS_" nor "BCB_" anywhere in it gets "BCB_" in front.
                // "Baksteen" becomes "BCB_Baksteen", and "NLRS_Baksteen" stays as it is.
                if (!ArceerPatroonNaam.Contains("NLRS_") && !ArceerPatroonNaam.Contains("BCB_"))
                {
                    ArceerPatroonNaam = "BCB_" + ArceerPatroonNaam;
                }
                Autodesk.Revit.DB.FillPattern arceerpatroon = new Autodesk.Revit.DB.FillPattern(ArceerPatroonNaam,
                                                                        Autodesk.Revit.DB.FillPatternTarget.Model,
                                                    FillPatternHostOrientation.ToHost);
                arceerpatroon.SetFillGrids(arceerPatroongrids);

                if (DeArceerPatroonDocument != null)
                {
                    // The transaction is started only when the document is not already modifiable.
                    // HasStarted then decides whether this method commits it.
                    Transaction tr = new Transaction(DeArceerPatroonDocument, "BCB: Bepaal bestaan van materiaal");
                    if (DeArceerPatroonDocument.IsModifiable == false)
                    {
                        tr.Start();
                    }
                    // A new FillPatternElement is created on every call.
                    FillPatternElement fpe = FillPatternElement.Create(ProjectDocument, arceerpatroon);
                    ZenneZo.ExtensionMethods.setMaterialSurfacePatternID(ref md, fpe.Id);
                    if (tr.HasStarted())
                    {
                        tr.Commit();
                    }
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Renames a bitmap and its "&lt;name&gt;_height&lt;ext&gt;" companion to nieuweNaam by
        /// replacing the old file name in the full path, and returns the new main path. Example:
        /// "map\steen.png" with "mat1" gives "map\mat1.png", and "map\steen_height.png" moves to
        /// "map\mat1_height.png". The replacement hits every occurrence, including folder names
        /// that contain the old name.
        /// </summary>
        private static string HernoemBitmapInProjectFolder(string bmpNaam, string nieuweNaam)
        {
            // An empty path, an empty new name or a missing file returns the original path
            // unchanged.
            if (string.IsNullOrEmpty(bmpNaam))
            {
                return bmpNaam;
            }

            if (string.IsNullOrEmpty(nieuweNaam))
            {
                return bmpNaam;
            }
            if (File.Exists(bmpNaam) == false)
            {
                return bmpNaam;
            }

            string stripPath = bmpNaam;
            string bumpMap = Path.Combine(Path.GetDirectoryName(bmpNaam), Path.GetFileNameWithoutExtension(bmpNaam) + "_height" + Path.GetExtension(bmpNaam));
            string oldname = Path.GetFileNameWithoutExtension(bmpNaam);
            string newstripPath = stripPath.Replace(oldname, nieuweNaam);
            string newBumpMap = bumpMap.Replace(oldname, nieuweNaam);

            try
            {
                // If the main move throws an IOException, for example because a file already
                // exists at the new path, the new path is still returned and the companion is not
                // moved. Other exceptions propagate.
                System.IO.File.Move(stripPath, newstripPath);
            }
            catch (IOException)
            {
                return newstripPath;
            }

            try
            {
                // A missing height map or a failed move of it is ignored.
                System.IO.File.Move(bumpMap, newBumpMap);
            }
            catch (Exception)
            {
            }

            return newstripPath;
        }
    }
}
