/*
 * Reads and writes a frame view's profile and filling placements as XML, and builds the view's
 * geometries on demand: the edited 3D model, a 2.5D model, the front and back views, the plan and
 * the vertical section. Each geometry field means "not built yet" while it is null, and the
 * matching Bepaal method fills it only then; the plan and section methods rebuild on every call.
 * When a session is passed in, it is installed with DhKozijnSessieFactory.ZetKozijnSessieFunctie
 * so that later Huidig() calls resolve to it, which the background worker in
 * MaakGeometrieEchteWerk relies on. MaakGeometrieVoorbereiden forces and redraws all placements
 * inside a cache optimisation session, and MaakGeometrieEchteWerk then builds the 3D model first,
 * either on a BackgroundWorker or inline. The 2.5D model depends on the 3D model, and the two
 * default-profile methods pick a profile set for a segment from ProfielVerlengden, which XmlRead
 * fills.
 */
#region Using-directives

using LorsaLin;
using DhGeometrie;
using DhGeometrieBewerkingen;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading;
using System.Xml;

#endregion Using-directives

namespace TelroRix
{
    public partial class FrameView
    {
        /// <summary>
        /// Het 3D model uit Geometrie 3D mag niet mee gaan met xml aangezien dit bij nieuwe kozijnen 
        /// wordt opgebouwd via kozijngenerator.getModelVoor3d
        /// De ModelBibliotheek wordt ook NIET meegenomen
        /// </summary>
        internal void XmlRead(XmlNode ParentNode)
        {
            // Reads the sections from the first child of ParentNode, which matches the layout
            // XmlWrite creates under its class element.
            XmlNode lProfielenVullingenNode = ParentNode.FirstChild;
            // Only the two lists are replaced here; ProfielVerlengden and Relaties are not cleared
            // in this method and only get entries added.
            this.Profielen = new List<DhKozijnProfielKaderPlaatsing>();
            this.Vullingen = new List<DhKozijnVullingPlaatsing>();
            // Sections are handled in document order, and "Vullingen" needs Profielen filled first
            // because each filling looks up its profiles there. XmlWrite writes "Profielen" before
            // "Vullingen", so its own output satisfies this. "AanzichtSchematisch" and unknown
            // names are skipped.
            foreach (XmlNode lNode in lProfielenVullingenNode.ChildNodes.OfType<XmlNode>().ToList())
            {
                switch (lNode.Name)
                {
                    case "Profielen":
                        foreach (XmlNode lPrNode in lNode.ChildNodes.OfType<XmlNode>().ToList())
                        {
                            // Each parsed frame placement is also registered in ProfielVerlengden
                            // under its segment, so the default-profile lookups can find
                            // placements by segment.
                            var lProfielPlaatsing = new DhKozijnProfielKaderPlaatsing(lPrNode);
                            this.Profielen.Add(lProfielPlaatsing);
                            this.ProfielVerlengden.Add(lProfielPlaatsing.Segment, lProfielPlaatsing);
                        }
                        break;

                    case "Vullingen":
                        foreach (XmlNode lVlNode in lNode.ChildNodes.OfType<XmlNode>().ToList())
                        {
                            var lVulling = DhKozijnVullingPlaatsing.MaakVullingPlaatsing(lVlNode);

                            //de profieloosten in de relaties aanmaken.
                            var lProfielOosten = new List<DhKozijnProfielPlaatsing>();
                            // The outer boundary points of the filling's base surface are brought
                            // to global coordinates, and each point is matched to a profile
                            // placement. The relation list therefore has one entry per boundary
                            // point, in boundary order. For example, four corner points give four
                            // entries, and entry i belongs to point i.
                            var lGevGlobaal = lVulling.Basisvlak.Oppervlak.BasisVlak.TransformeerNaarGlobaal(lVulling.Basisvlak.Oppervlak.Buitenkant);
                            int i;
                            for (i = 0; i < lGevGlobaal.Count; ++i)
                            {
                                var lGlobPunt = lGevGlobaal[i];
                                // Only profiles read before this section are candidates, so a
                                // "Vullingen" section placed before "Profielen" would be matched
                                // against an empty list.
                                var lOost = DhKozijnGeometrieHelper.BepaalParallelPlaatsing(lGlobPunt, this.Profielen.Cast<DhKozijnProfielPlaatsing>().ToList());
                                lProfielOosten.Add(lOost);
                            }

                            this.Vullingen.Add(lVulling);
                            // The relation stores a new list built with Cast and ToList that holds
                            // the same placements.
                            this.Relaties.Add(lVulling, lProfielOosten.Cast<DhKozijnProfielPlaatsing>().ToList());
                        }
                        break;

                    case "AanzichtSchematisch":
                        break;
                }
            }
        }

        internal void XmlWrite(XmlNode ParentNode)
        {
            // Writes a versioned element named after the class, with "Profielen" first and
            // "Vullingen" second, in the order XmlRead depends on.
            XmlElement lKozijnAanzichtNode = DhXml.XmlCreateElement(ParentNode, FrameView.mKlasseNaam);
            DhXml.XmlWriteVersion(lKozijnAanzichtNode, 1);

            XmlElement lProfielenVullingenNode = DhXml.XmlCreateElement(lKozijnAanzichtNode, "Profielen");

            foreach (DhKozijnProfielKaderPlaatsing lProfielen in Profielen)
            {
                lProfielen.XmlWrite(lProfielenVullingenNode);
            }

            XmlElement lVullingenNode = DhXml.XmlCreateElement(lKozijnAanzichtNode, "Vullingen");

            foreach (DhKozijnVullingPlaatsing lVulling in this.Vullingen)
            {
                lVulling.XmlWrite(lVullingenNode);
            }
        }

        /// <summary>
        /// Picks a profile set for a segment by trying three sources in turn and returning at the
        /// first hit. First come the non-intermediate placements under the segment that lie on
        /// another segment and run the same way. Next comes the already placed edge: a parallel one
        /// if any, else its first entry. Last comes the first edge of rand that has any placement.
        /// It returns null when all three fail.
        /// </summary>
        private DhKozijnProfielSet BepaalDefaultProfielVoorkeur2(DhGeSegment segment, List<DhKozijnProfielKaderPlaatsing> reedsGeplaatsteRand, DhGePolygoon rand = null)
        {
            DhKozijnProfielSet lDefaultProfielKleur = null;
            // Both start directions are normalised, so their dot product is the cosine of the
            // angle, and > 0.9 accepts up to about 25.8 degrees. For example, (1,0) against a
            // normalised (0.95,0.31) gives about 0.95 and matches, while (-1,0) gives -1, so
            // profiles running the opposite way never match.
            var lNewRichting = segment.GeefStartRichting().Genormaliseerd();

            //op basis van segmenten op deze element
            foreach (var lKozijnProfielPlaatsing in this.ProfielVerlengden[segment])
            {
                // Intermediate placements are skipped, and so is a placement whose segment equals
                // the requested one under EqualsKozijnen, so a segment does not inherit its own
                // profile set.
                if (!lKozijnProfielPlaatsing.IsTussenPlaatsing)
                {
                    var lKozijnProfielRichting = lKozijnProfielPlaatsing.Segment.GeefStartRichting().Genormaliseerd();

                    if (!lKozijnProfielPlaatsing.Segment.EqualsKozijnen(segment))
                    {
                        if (lKozijnProfielRichting.InProduct(lNewRichting) > 0.9)
                        {
                            return lKozijnProfielPlaatsing.ProfielSet;
                        }
                    }
                }
            }

            // lDefaultProfielKleur is still null at this point, because every hit above returns
            // directly.
            if (lDefaultProfielKleur == null && reedsGeplaatsteRand != null && reedsGeplaatsteRand.Count > 0)
            {
                //kijk of het er 1 is die parallel loopt
                DhKozijnProfielKaderPlaatsing lDefaultProfiel = null;
                foreach (var lKoProf in reedsGeplaatsteRand)
                {
                    if (lKoProf.Segment.GeefStartRichting().Genormaliseerd().InProduct(lNewRichting) > 0.9)
                    {
                        lDefaultProfielKleur = lKoProf.ProfielSet;
                        return lDefaultProfielKleur;
                    }
                }

                // lDefaultProfiel is not assigned in the loop above, so when no edge is parallel
                // the first entry of reedsGeplaatsteRand supplies the set.
                if (lDefaultProfiel == null)
                    lDefaultProfiel = reedsGeplaatsteRand[0];
                lDefaultProfielKleur = lDefaultProfiel.ProfielSet;
                return lDefaultProfielKleur;
            }

            //nog steeds nog niets gevonden dan kijken naar de rand van het kozijn
            if (lDefaultProfielKleur == null && rand != null)
            {
                int i;
                // The edges of rand are used as keys into ProfielVerlengden, and the first edge
                // with at least one placement gives the set of that edge's first placement.
                for (i = 0; i < rand.Count; ++i)
                {
                    var lProfielPlaatsingen = this.ProfielVerlengden[rand[i]];
                    if (lProfielPlaatsingen.Count > 0)
                    {
                        lDefaultProfielKleur = lProfielPlaatsingen[0].ProfielSet;
                        return lDefaultProfielKleur;
                    }
                }
            }

            return lDefaultProfielKleur;
        }

        /// <summary>
        /// This is the simpler variant of BepaalDefaultProfielVoorkeur2. It takes the first
        /// placement under the segment that lies on a different segment, ignoring direction and
        /// intermediate status. Failing that, it takes the first already placed edge and then the
        /// first rand edge with a placement, passing from one source to the next through the null
        /// checks instead of returning early.
        /// </summary>
        private DhKozijnProfielSet BepaalDefaultProfielVoorkeur(DhGeSegment segment, List<DhKozijnProfielKaderPlaatsing> reedsGeplaatsteRand, DhGePolygoon rand = null)
        {
            DhKozijnProfielSet lDefaultProfielKleur = null;
            //op basis van segmenten op deze element
            foreach (var lKozijnProfielPlaatsing in this.ProfielVerlengden[segment])
            {
                if (!lKozijnProfielPlaatsing.Segment.EqualsKozijnen(segment))
                {
                    lDefaultProfielKleur = lKozijnProfielPlaatsing.ProfielSet;
                    break;
                }
            }
            if (lDefaultProfielKleur == null && reedsGeplaatsteRand != null && reedsGeplaatsteRand.Count > 0)
            {
                lDefaultProfielKleur = reedsGeplaatsteRand[0].ProfielSet;
            }
            //nog steeds nog niets gevonden dan kijken naar de rand van het kozijn
            if (lDefaultProfielKleur == null && rand != null)
            {
                int i;
                for (i = 0; i < rand.Count; ++i)
                {
                    var lProfielPlaatsingen = this.ProfielVerlengden[rand[i]];
                    if (lProfielPlaatsingen.Count > 0)
                    {
                        lDefaultProfielKleur = lProfielPlaatsingen[0].ProfielSet;
                        break;
                    }
                }
            }
            return lDefaultProfielKleur;
        }

        /// <summary>
        /// Zorgt dat alleen de benodigde geometrie wordt berekend indien deze null was.
        /// Voorziening tegen dat b.v. het opslaan van een kozijn in de huidige taak waardes wordt afgesneden die door blokallesUitvoer werden uitgezet.
        /// </summary>
        /// <param name="mSessie"></param>
        private void BepaalGeometrie3DBewerktIndienNietAanwezig(DhKozijnSessie mSessie = null)
        {
            // Without fillings nothing is built and mGeometrie3DBewerkt stays null, so a later
            // call tries again. Once built, the model is reused until the field is cleared.
            try
            {
                if (this.Vullingen.Count == 0)
                    return;
                if (mGeometrie3DBewerkt == null)
                {
                    DhGeGeometrie lGemergedeGeometrie = new DhGeGeometrie();
                    List<DhGeGeometrie> lGeometrieLijst = new List<DhGeGeometrie>();

                    DhKozijnSessie sessie = DhKozijnSessieFactory.Huidig();
                    // The passed session is installed globally so that Huidig(), used below for
                    // colours, is this session. This matters when the method runs on the
                    // background worker.
                    if (mSessie != null)
                    {
                        DhKozijnSessieFactory.ZetKozijnSessieFunctie(() => mSessie);
                        sessie = mSessie;
                    }
                    // Draught profiles are placed before the fillings' edited geometry is
                    // collected.
                    this.PlaatsTochtprofielen();
                    foreach (var v in this.Vullingen)
                    {
                        lGeometrieLijst.Add(v.Geometrie3DBewerkt);
                    }
                    // ZetHulsKleurKlaar(null) is paired with ResetHulsKleur after all profile
                    // geometry is collected, so the colour setting covers only that stretch.
                    sessie.Aanzicht.ProfielKleuren.ZetHulsKleurKlaar(null);
                    // In merged mode the profile models are fused into solids by
                    // DhGeVerstek.VoegSamen. Otherwise each profile's sawn 3D geometry is added
                    // separately.
                    if (sessie.GebruikerInstellingen.ProfielSamensmelten3D)
                    {
                        DhGeGeometrie g = new DhGeGeometrie();
                        List<DhGe3DModel> profiellen = new List<DhGe3DModel>();
                        DhGeObjectId vorigeId = null;
                        DhGeObjectId sillId = null;
                        foreach (var profiel in this.Profielen)
                        {
                            // A profile is included by orientation: a vertical one only when
                            // Teken3DProfielenVerticaal is set, any other only when
                            // Teken3DProfielenHorizontaal is set.
                            if ((profiel.IsVerticaal(true) && sessie.Teken3DProfielenVerticaal) || !profiel.IsVerticaal(true) && sessie.Teken3DProfielenHorizontaal)
                            {
                                var gg = profiel.Geometrie3DBewerkt;
                                if (gg != null)
                                {
                                    var mdl = gg.Model2D5;
                                    DhKozijnProfielKaderPlaatsing lParentKozijnPro = profiel as DhKozijnProfielKaderPlaatsing;
                                    // The material check uses the last 2.5D element of each frame
                                    // placement. The first non-sill material id seen is kept in
                                    // vorigeId. A sill ("onderdorpel", matched case-insensitively)
                                    // whose material differs from it gets all its solid elements
                                    // tagged "Kozijnkleur" = "niet kleuren". This depends on the
                                    // order of Profielen: a sill met before any other profile is
                                    // not tagged, because vorigeId is still null.
                                    if(lParentKozijnPro != null)
                                        if(mdl.Count > 0)
                                        {
                                            DhGeElement lTempMdlElement = mdl.Last();
                                            if(lTempMdlElement is DhGeMassiefElement)
                                            {
                                                DhGeMassiefElement lMEl = lTempMdlElement as DhGeMassiefElement;
                                                if(lParentKozijnPro.ToepassingOmschrijving.ToLower().Contains("onderdorpel"))
                                                {
                                                    if(vorigeId != null && vorigeId != lMEl.MateriaalId)
                                                    {
                                                        if (sillId == null)
                                                            sillId = lMEl.MateriaalId;
                                                        foreach (DhGeMassiefElement lmEle in mdl.Where(d => d is DhGeMassiefElement))
                                                        {
                                                            lmEle.ZetInfo("Kozijnkleur", "niet kleuren");
                                                        }
                                                    }
                                                }
                                                else
                                                {
                                                    if (vorigeId == null)
                                                        vorigeId = lTempMdlElement.MateriaalId;
                                                }
                                            }
                                        }
                                    // This sits outside the frame and material checks, so every
                                    // included profile's model goes into the fusion and its
                                    // definitions into g.
                                    profiellen.Add(mdl);
                                    g.MergeDefinities(profiel.Geometrie3DBewerkt);
                                }
                            }
                        }
                        var massief = DhGeVerstek.VoegSamen(profiellen);
                        if (massief != null && massief.Count > 0)
                        {
                            // Every fused element gets the same info tags. The wuid comes from the
                            // first profile's base instance, or is an empty string when that
                            // instance is null.
                            var myWuid = this.Profielen[0].ProfielSet.BasisProfiel.Instantie==null ? "" : this.Profielen[0].ProfielSet.BasisProfiel.Instantie.WriteWuidString();
                            foreach (DhGeMassiefElement e in massief)
                            {
                                e.ZetInfo("Kozijninfo", "Kozijnprofielen");
                                e.ZetInfo("Kozijnwuid", myWuid);
                            }
                        }
                        if (massief != null)
                        {
                            // Colours are applied to the fused solids before they join g's 2.5D
                            // model. When VoegSamen returns null, both steps are skipped, and g
                            // joins the list with only the merged definitions.
                            DhKozijnSessieFactory.Huidig().Aanzicht.ProfielKleuren.PasKleurToeOp(massief, g);
                            g.Model2D5.AddRange(massief);
                        }
                        lGeometrieLijst.Add(g);
                    }
                    else
                    {
                        foreach (DhKozijnProfielKaderPlaatsing profiel in this.Profielen)
                        {
                            if ((profiel.IsVerticaal(true) && sessie.Teken3DProfielenVerticaal) || !profiel.IsVerticaal(true) && sessie.Teken3DProfielenHorizontaal)
                            {
                                // Each included profile contributes its own sawn geometry, and its
                                // 3D elements get the same info tags as in merged mode.
                                DhGeGeometrie pGeom3d = profiel.GeefGeometrie3DGezaagd();
                                if (pGeom3d != null)
                                {
                                    if (pGeom3d.Model3D.Count > 0)
                                    {
                                        var myWuid = this.Profielen[0].ProfielSet.BasisProfiel.Instantie == null ? "" : this.Profielen[0].ProfielSet.BasisProfiel.Instantie.WriteWuidString();
                                        foreach (DhGeMassiefElement e in pGeom3d.Model3D)
                                        {
                                            e.ZetInfo("Kozijninfo", "Kozijnprofielen");
                                            e.ZetInfo("Kozijnwuid", myWuid);
                                        }
                                    }
                                }
                                lGeometrieLijst.Add(pGeom3d);
                            }
                        }
                    }
                    sessie.Aanzicht.ProfielKleuren.ResetHulsKleur();
                    if (lGeometrieLijst.Count > 0)
                    {
                        // Fillings and profiles are combined into one geometry, and its sections
                        // are cleared so only models and definitions remain.
                        lGemergedeGeometrie = DhKozijnGeometrieHelper.GeometrieSamenVoegen(lGeometrieLijst);
                        lGemergedeGeometrie.Snedes.Clear();
                    }

                    // The style object ids for both the 2.5D and the 3D model are taken from a 3D
                    // viewpoint with the presentation taste.
                    DhGeInvalshoek invalshoek = new DhGeInvalshoek(DimensieType.Dimensie3D);
                    invalshoek.GebruikerSmaak = GebruikerSmaakType.Presentatie;
                    lGemergedeGeometrie.Model2D5.ZetStijlObjectIdsUitDef(lGemergedeGeometrie, invalshoek);
                    lGemergedeGeometrie.Model3D.ZetStijlObjectIdsUitDef(lGemergedeGeometrie, invalshoek);
                    // mGeometrie3D and mGeometrie3DBewerkt each get their own Copy() of the merged
                    // geometry and of its 2.5D model. Only the edited one then gets swing
                    // directions and insertion points drawn.
                    mGeometrie3D = new DhKozijnGeometrie(lGemergedeGeometrie.Copy() as DhGeGeometrie, lGemergedeGeometrie.Model2D5.Copy() as DhGe3DModel, lGemergedeGeometrie.Model2D5.GeefAfbeeldModel(), DhKozijnGeoModelEnum.DrieD);

                    //bepaal oorsprong
                    var boundbox = this.Gat.BoundingBox;
                    if (boundbox != null)
                    {
                        mOorsprong = boundbox.LinksOnderVoor;
                    }

                    mGeometrie3DBewerkt = new DhKozijnGeometrie(lGemergedeGeometrie.Copy() as DhGeGeometrie, lGemergedeGeometrie.Model2D5.Copy() as DhGe3DModel, lGemergedeGeometrie.Model2D5.GeefAfbeeldModel(), DhKozijnGeoModelEnum.DrieD);
                    this.TekenDraaiRichtingen3D(mGeometrie3DBewerkt);
                    this.TekenInvoegPunten3D(mGeometrie3DBewerkt);
                }
            }
            catch (Exception lEx)
            {
                // Exceptions are logged to the current session's errors instead of being thrown,
                // so a background caller sees a normal finish.
                DhKozijnSessieFactory.Huidig().Errors.Exception(lEx);
            }
        }

        private void BepaalGeometrie2D5IndienNietAanwezig(DhKozijnSessie mSessie = null)
        {
            // Built once while mGeometrie2D5 is null, from the profile extrusions and a 2.5D
            // projection of the 3D model.
            if (mGeometrie2D5 == null)
            {
                if (mSessie != null)
                    DhKozijnSessieFactory.ZetKozijnSessieFunctie(() => mSessie);
                DhGeGeometrie lGemergedeGeometrie = new DhGeGeometrie();
                DhGeGeometrie lSamengevoegdeGeometrie = new DhGeGeometrie();
                List<DhGeGeometrie> lGeometrieLijst = new List<DhGeGeometrie>();

                DhKozijnSessie sessie = DhKozijnSessieFactory.Huidig();
                // Extrusions come from AlleProfielen, filtered by the same orientation flags as
                // the 3D build. Their definitions are merged as they are collected.
                foreach (DhKozijnProfielPlaatsing profiel in this.AlleProfielen)
                {
                    if ((profiel.IsVerticaal(true) && sessie.Teken3DProfielenVerticaal) || !profiel.IsVerticaal(true) && sessie.Teken3DProfielenHorizontaal)
                    {
                        var pGeom2d5 = profiel.GeometrieExtrusie;
                        if (pGeom2d5 != null)
                        {
                            lSamengevoegdeGeometrie.MergeDefinities(pGeom2d5);
                            lGeometrieLijst.Add(pGeom2d5);
                        }
                    }
                }
                if (lGeometrieLijst.Count > 0)
                {
                    // When there are extrusions, the combined result replaces the merge above, and
                    // its sections and 2.5D model are then cleared.
                    lSamengevoegdeGeometrie = DhKozijnGeometrieHelper.GeometrieSamenVoegen(lGeometrieLijst);
                    lSamengevoegdeGeometrie.Snedes.Clear();
                    lSamengevoegdeGeometrie.Model2D5.Clear();
                }

                // The projection runs only when a 3D model with a 2.5D part exists. Otherwise
                // mGeometrie2D5 wraps the new lGemergedeGeometrie created at the start.
                if (Heeft3D && Geometrie3D.Geometrie.Model2D5 != null)
                {
                    var originalModel = Geometrie3D.Geometrie.Model2D5.Copy() as DhGe3DModel;
                    var target = new DhGe3DModel();
                    target.Parent = Geometrie3D.Geometrie;
                    // From a copy of the 3D 2.5D model, only elements whose scale set has entry 5
                    // set are kept. Each gets a new DhGeSchaalSet(true), and target is parented to
                    // the 3D geometry.
                    foreach (var elem in originalModel.AsEnumerable().Where(c => c.SchaalSet[5]).ToList())
                    {
                        elem.SchaalSet = new DhGeSchaalSet(true);
                        target.Add(elem);
                    }
                    DhGe3DModel projectie = null;
                    var vlakkenProjectie = new DhGe3DModel();
                    try
                    {
                        // The projected polygons get the extrusion 2.5D elements added, and their
                        // scale range is set to 0 to 15. Any exception here is swallowed, leaving
                        // vlakkenProjectie as it stood, which is the empty model created before
                        // the try if the projection call itself threw.
                        vlakkenProjectie = DhGe3DModel.Model3DNaar2D5Polygonen(target, true);
                        vlakkenProjectie.Parent = lGemergedeGeometrie;
                        lGemergedeGeometrie.MergeDefinities(lSamengevoegdeGeometrie);
                        vlakkenProjectie.AddRange(lSamengevoegdeGeometrie.Model2D5);
                        DhKozijnGeometrieHelper.ZetSchaalBereik(vlakkenProjectie, 0, 15);
                    }
                    catch {; }
                    DhGe3DModel uitvlakken2d5 = null;
                    if (projectie != null)
                    {
                        uitvlakken2d5 = projectie.Copy() as DhGe3DModel;
                    }
                    // The projection result is copied, and that copy becomes the new 2.5D model.
                    if (vlakkenProjectie != null)
                    {
                        if (uitvlakken2d5 == null)
                            uitvlakken2d5 = vlakkenProjectie.Copy() as DhGe3DModel;
                        else
                            uitvlakken2d5.AddRange(vlakkenProjectie);
                    }
                    // The definitions of the edited 3D geometry are merged in. The projected model
                    // then replaces Model2D5 and is marked with the info
                    // "DezeGeometrieIsDoorEenReceptGemaakt" = "TRUE".
                    lGemergedeGeometrie.MergeDefinities(Geometrie3DBewerkt.Geometrie);
                    if (uitvlakken2d5 != null)
                    {
                        lGemergedeGeometrie.Model2D5 = uitvlakken2d5;
                        lGemergedeGeometrie.Model2D5.ZetInfo("DezeGeometrieIsDoorEenReceptGemaakt", "TRUE");
                    }
                    else
                    {
                        uitvlakken2d5 = new DhGe3DModel();
                    }
                }
                // Swing directions are drawn on the 2.5D result as well.
                mGeometrie2D5 = new DhKozijnGeometrie(lGemergedeGeometrie, lGemergedeGeometrie.Model2D5, DhKozijnGeoModelEnum.TweeDvijf);
                this.TekenDraaiRichtingen3D(mGeometrie2D5);
            }
        }

        private void BepaalAchterAanzichtIndienNietAanwezig(DhKozijnSessie mSessie = null)
        {
            // The back view is built only while mAchteraanzicht is null. The section view object
            // is created for the current session's frame the first time and redrawn on later
            // builds. Creation and redraw sit outside the try, so their exceptions propagate, and
            // only building the geometry is guarded.
            if (mAchteraanzicht == null)
            {
                if (mSessie != null)
                    DhKozijnSessieFactory.ZetKozijnSessieFunctie(() => mSessie);
                if (mSnedeAchteraanzicht == null)
                    mSnedeAchteraanzicht = new DhKozijnSnedeAanzicht(DhKozijnSessieFactory.Huidig().Kozijn, SnedeType.AchterAanzicht);
                else
                    mSnedeAchteraanzicht.Herteken();
                try
                {
                    mAchteraanzicht = new DhKozijnGeometrie(this.mSnedeAchteraanzicht.Geometrie, this.mSnedeAchteraanzicht.Geometrie.Snedes[mSnedeAchteraanzicht.Type], DhKozijnGeoModelEnum.Achteraanzicht);
                }
                catch (Exception lException)
                {
                    // The fallback is an empty geometry with an empty back-view 2D model, plus an
                    // error entry. Because the fallback is not null, this method does not retry
                    // until mAchteraanzicht is cleared.
                    mAchteraanzicht = new DhKozijnGeometrie(new DhGeGeometrie(), new DhGe2DModel(SnedeType.AchterAanzicht), DhKozijnGeoModelEnum.Achteraanzicht);
                    DhKozijnSessieFactory.Huidig().Errors.Add(new DhKozijnError(DhKozijnErrorEnum.Fout, "Achteraanzicht", "Fout bij het maken van achteraanzicht: " + lException.Message + "."));
                }
            }
        }

        private void BepaalCadCodes()
        {
            return;
        }

        /// <summary>
        /// The plan view is not cached: every call rebuilds it from the section to the right of
        /// Plattegronden.Snede.
        /// </summary>
        private void BepaalOfUpdateHorizontaleSnede(DhKozijnSessie mSessie = null)
        {
            try
            {
                if (mSessie != null)
                    DhKozijnSessieFactory.ZetKozijnSessieFunctie(() => mSessie);

                int lSegmentatieDelen = DhGeRDFEngineConcept.SegmentatieDelen;
                // The global SegmentatieDelen is set to 12 only while the plan geometry is built
                // and is then restored to the saved value.
                DhGeRDFEngineConcept.SegmentatieDelen = 12;
                mPlattegrond = new DhKozijnGeometrie(this.Plattegronden.Snede, Plattegronden.Snede.Snedes[SnedeType.SnedeNaarRechts], DhKozijnGeoModelEnum.Plattegrond);
                DhGeRDFEngineConcept.SegmentatieDelen = lSegmentatieDelen;
            }
            catch (Exception lException)
            {
                // On failure the plan becomes an empty geometry with an empty 2D model for the
                // section to the right, and an error entry is added.
                mPlattegrond = new DhKozijnGeometrie(new DhGeGeometrie(), new DhGe2DModel(SnedeType.SnedeNaarRechts), DhKozijnGeoModelEnum.Plattegrond);
                DhKozijnSessieFactory.Huidig().Errors.Add(new DhKozijnError(DhKozijnErrorEnum.Fout, "Plattegrond", "Fout bij het maken van plattegrond: " + lException.Message + "."));
            }
        }

        /// <summary>
        /// This follows the same pattern as the plan, using Doorsneden and the section to the left
        /// to rebuild mDoorsnede on every call.
        /// </summary>
        private void BepaalOfUpdateVerticaleSnedes(DhKozijnSessie mSessie = null)
        {
            try
            {
                if (mSessie != null)
                    DhKozijnSessieFactory.ZetKozijnSessieFunctie(() => mSessie);

                var lSegmentatieDelen = DhGeRDFEngineConcept.SegmentatieDelen;
                DhGeRDFEngineConcept.SegmentatieDelen = 12;
                this.mDoorsnede = new DhKozijnGeometrie(this.Doorsneden.Snede, Doorsneden.Snede.Snedes[SnedeType.SnedeNaarLinks], DhKozijnGeoModelEnum.Doorsnede);
                DhGeRDFEngineConcept.SegmentatieDelen = lSegmentatieDelen;
            }
            catch (Exception lException)
            {
                this.mDoorsnede = new DhKozijnGeometrie(new DhGeGeometrie(), new DhGe2DModel(SnedeType.SnedeNaarLinks), DhKozijnGeoModelEnum.Doorsnede);
                DhKozijnSessieFactory.Huidig().Errors.Add(new DhKozijnError(DhKozijnErrorEnum.Fout, "Doorsnede", "Fout bij het maken van doorsnede: " + lException.Message + "."));
            }
        }

        private void BepaalVoorAanzichtIndienNietAanwezig(DhKozijnSessie mSessie = null)
        {
            // This follows the same lazy pattern as the back view: create or redraw the front
            // section view, then wrap its geometry, with an empty fallback and an error entry on
            // failure.
            if (mVooraanzicht == null)
            {
                if (mSessie != null)
                    DhKozijnSessieFactory.ZetKozijnSessieFunctie(() => mSessie);
                if (mSnedeVooraanzicht == null)
                    mSnedeVooraanzicht = new DhKozijnSnedeAanzicht(DhKozijnSessieFactory.Huidig().Kozijn, SnedeType.VoorAanzicht);
                else
                    mSnedeVooraanzicht.Herteken();
                try
                {
                    mVooraanzicht = new DhKozijnGeometrie(this.mSnedeVooraanzicht.Geometrie, this.mSnedeVooraanzicht.Geometrie.Snedes[mSnedeVooraanzicht.Type], DhKozijnGeoModelEnum.Vooraanzicht);
                }
                catch (Exception lException)
                {
                    mVooraanzicht = new DhKozijnGeometrie(new DhGeGeometrie(), new DhGe2DModel(SnedeType.VoorAanzicht), DhKozijnGeoModelEnum.Vooraanzicht);
                    DhKozijnSessieFactory.Huidig().Errors.Add(new DhKozijnError(DhKozijnErrorEnum.Fout, "Vooraanzicht", "Fout bij het maken van vooraanzicht: " + lException.Message + "."));
                }
            }
        }

        /// <summary>
        /// Bepaal de oorsprong van de geometrie op basis van het begin van het gat van het kozijn.
        /// </summary>
        internal DhGePunt GeefOorsprong()
        {
            // This returns the value that BepaalGeometrie3DBewerktIndienNietAanwezig sets from the
            // opening's bounding box; no computation happens here.
            return mOorsprong;
        }

        /// <summary>
        /// Looks up the definition by code in container and uses it only if it is a
        /// DhGe2DVormvasteDefinitie. A placement made from it is moved by (x, y, 0) and added to
        /// snede. An unknown code or another definition type adds nothing.
        /// </summary>
        private void MaakEnPlaatsSnedeAlsModelDefinitie(DhGeGeometrie container, DhGe2DModel snede, DhGeElementen toevoegen, string code, double x, double y, bool snedelinks = false)
        {
            var lMijnKozijn = DhKozijnSessieFactory.Huidig();
            DhGeTransformatie transform = new DhGeTransformatie(new DhGePunt(x, y, 0));
            var def = container.ModelDefinities[code] as DhGe2DVormvasteDefinitie;
            if (def != null)
            {
                var voegtoe2D = def.MaakPlaatsing() as DhGe2DVormvastePlaatsing;
                voegtoe2D.Transformeer(transform);
                snede.Add(voegtoe2D);
            }
        }

        private void MaakGeometrieVoorbereiden()
        {
            if (!this.IsEmpty)
            {
                // Empty frames are skipped. Running geometry computations are cancelled first, and
                // then a cache optimisation session wraps all the forcing and redrawing.
                this.AnnuleerGeometrieBerekeningen();
                try
                {
                    mGeometrieAanHetMaken = true;
                    // The end of the cache optimisation is reported through
                    // OptimaliseerGeometrieCompleted.
                    DhKozijnGeometrieCache.OptimaliseerGeometrieCompleted += this.OptimaliseerGeometrieCompleted;
                    DhKozijnGeometrieCache.StartGeometrieOptimalisatie(string.Empty, "Start optimalisatie");
                    foreach (DhKozijnBasisObject lBasicObj in this.AllePlaatsingen) // De profielen binnen de vullingen worden ook meegenomen omdat deze in de lijst hierboven hangen.
                    {
                        if (lBasicObj != null) // Er kan nog een instantie ontbreken en null zijn.
                        {
                            lBasicObj.ForceerGeometrie();
                        }
                    }
                    // Each profile's set geometry is regenerated before the profile redraws.
                    // Fillings redraw after all profiles, and draught profiles are placed last,
                    // before the optimisation session is closed.
                    foreach (var profiel in this.AlleProfielen)
                    {
                        profiel.ProfielSet.GeometrieOpnieuw();
                        profiel.Herteken();
                    }
                    foreach (DhKozijnVullingPlaatsing v in this.AlleVullingen)
                    {
                        v.Herteken();
                    }
                    this.PlaatsTochtprofielen();
                    DhKozijnGeometrieCache.EindGeometrieOptimalisatie(string.Empty);
                }
                catch (Exception lEx)
                {
                    // Failures are wrapped in a DhKozijnException and logged to the current
                    // session instead of being thrown.
                    DhKozijnException lException = new DhKozijnException("Kan geometrie van dit kozijn niet bepalen.", lEx);
                    DhKozijnSessieFactory.Huidig().Errors.Exception(lException);
                }
            }
        }

        private void MaakGeometrieEchteWerk()
        {
            if (!this.IsEmpty)
            {
                try
                {
                    // mGeometrieCompleet is cleared first. The 3D model is then built, either on a
                    // background worker or inline, before the remaining geometry.
                    this.mGeometrieCompleet = null;
                    var sessie = DhKozijnSessieFactory.Huidig();
                    if (sessie.IsMultiThread)
                    {
                        // The worker and its description are tracked in the two lists and removed
                        // again when it completes.
                        var bg3D = new BackgroundWorker();
                        mAchtergrondThreads.Add(bg3D);
                        mAchtergrondTheadsGeometrieOmschrijving.Add("Basis model");
                        bg3D.DoWork += (sender, args) =>
                        {
                            // A thread's Name can be set only once, so it is set only when it is
                            // still empty.
                            if (Thread.CurrentThread.Name == null)
                                Thread.CurrentThread.Name = "Basis 3D model";
                            // The session captured on the calling thread is passed on, so Huidig()
                            // resolves to it on the worker thread.
                            this.BepaalGeometrie3DBewerktIndienNietAanwezig(sessie);
                        };
                        // BackgroundWorker raises this event on the synchronization context
                        // captured by RunWorkerAsync, if there is one. The 3D build catches its
                        // own exceptions, so its failures normally arrive here as success.
                        // MaakGeometrieAfgebroken is raised only for exceptions outside that
                        // method or for cancellation.
                        bg3D.RunWorkerCompleted += (sender, args) =>
                        {
                            mAchtergrondThreads.Remove(bg3D);
                            mAchtergrondTheadsGeometrieOmschrijving.Remove("Basis model");
                            if (args.Error == null && !args.Cancelled)
                            {
                                // On the threaded path the remaining geometry is built before
                                // MaakGeometrieCompleted is raised.
                                this.MaakGeometrieMultiThread();
                                this.MaakGeometrieCompleted?.Invoke(this, new DhKozijnMaakGeometrieEventArgs(this.Geometrie3DBewerkt));
                            }
                            else
                            {
                                this.MaakGeometrieAfgebroken?.Invoke(this, new DhKozijnMaakGeometrieEventArgs(DhKozijnGeoModelEnum.DrieD));
                            } 
                        };
                        bg3D.RunWorkerAsync();
                        // MaakGeometrieStarted carries no geometry, since the 3D model is still
                        // being built on the worker.
                        MaakGeometrieStarted?.Invoke(this, new DhKozijnMaakGeometrieEventArgs((DhKozijnGeometrie)null));
                    }
                    else
                    {
                        // The inline path uses the current session and raises
                        // MaakGeometrieCompleted before MaakGeometrieSingleThread runs, which is
                        // the reverse of the threaded order.
                        this.BepaalGeometrie3DBewerktIndienNietAanwezig(null);
                        MaakGeometrieCompleted?.Invoke(this, new DhKozijnMaakGeometrieEventArgs(this.Geometrie3DBewerkt));
                        this.MaakGeometrieSingleThread();
                    }
                }
                catch (Exception lEx)
                {
                    DhKozijnException lException = new DhKozijnException("Kan geometrie van dit kozijn niet bepalen.", lEx);
                    DhKozijnSessieFactory.Huidig().Errors.Exception(lException);
                }
            }
        }
    }
}
