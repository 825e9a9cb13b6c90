/*
 * Defines plain data holders for a floor layout (constructions with shells and frames, rooms,
 * furnishings and room groups) and a geometry class that copies 3D model content into a target
 * geometry. PlaatsSchilGeometrie and PlaatsInstantieGeometrie each first merge the source
 * definitions into DoelGeo and then append transformed copies to its Model3D. MaakLossePlaatsing
 * handles loose placements whose part-object ids contain BDSO.Trap or ODSO.ToiletCombinatie in the
 * same way as PlaatsInstantieGeometrie, and passes every other placement to the base class. The
 * source geometry is never modified, because elements are always copied before they are
 * transformed.
 */
using Stramien.Gevel;
using System;
using System.Collections.Generic;
using LorsaLin;
using DhObject;
using DhGeometrie;
using DhGeometrieBewerkingen;
using DhGebouwModel;
using DhStramien;
using GalreLin;
using Stramien.Geometrie;
using Stramien.Ruimte;
using PropertyNames = DhGeometrie.DhGeCadCode;


namespace Stramien.Indeling
{
    /// <summary>
    /// DhIndelingsDeelConstructie
    /// </summary>
    public class DhIndelingsDeelConstructie
    {
        // Schil
        public DhGeEnkelvoudigeSchil SchilOrigineel;
        /// <summary>
        /// The depth range and layer of the shell as first supplied; SchilDiepteVan and
        /// SchilDieptetot below hold the range of the working Schil, so the two can differ.
        /// </summary>
        public double SchilOrigineelDiepteVan;
        public double SchilOrigineelDieptetot;
        public DhGeLaag SchilOrigineelLaag;
        public string SchilOrigineelCadCode;
        /// <summary>
        /// Starts as true, so a construction counts as line-shaped unless a caller clears the flag.
        /// </summary>
        public bool IsLijnvormig = true;

        public DhGeCadCode.SchillenEnum SchilType;
        public DhGeEnkelvoudigeSchil Schil;
        public double SchilDiepteVan;
        public double SchilDieptetot;
        public DhGeHoogteInfo SchilOrigineelHoogteInfo;

        public DhGePolylijn PlaatsingsLijn;
        public DhGePolygoon PlaatsingsPolygoon;
        /// <summary>
        /// Initialised to an empty list so callers can add frames without a null check.
        /// </summary>
        public List<DhIndelingsDeelKozijn> Kozijnen = new List<DhIndelingsDeelKozijn>();
        public int Model3DIndex;
        public string ConstructieNaam;
        public Guid ObjectId;

        public DhIndelingsDeelConstructie()
        {
            // The id stays Guid.Empty until a caller assigns one.
            ObjectId = Guid.Empty;
        }

    }

    /// <summary>
    /// DhIndelingObject
    /// </summary>
    public class DhIndelingObject
    {
        public string ConstructieNaam;
        public DhGePunt Offset;
        /// <summary>
        /// Used as 100 when the caller does not set a thickness.
        /// </summary>
        public double Dikte = 100;
    }

    /// <summary>
    /// DhIndelingsDeelKozijn
    /// </summary>
    public class DhIndelingsDeelKozijn
    {
        public DhGeGeometrie Kozijn;
        public string KozijnCadCode;

        // KozijnOrigineel
        public DhGeGeometrie KozijnOrigineel;
        public string OrigineelCadCode;
        public DhGeModelPlaatsing OrigineelPlaatsing;
        public int Model3DIndex;

    }
    /// <summary>
    /// DhIndelingsDeelRuimte
    /// </summary>
    public class DhIndelingsDeelRuimte
    {
        public string Naam;
        public DhGeGeometrie RuimteSjabloon;
        public string RuimteNaamInSjabloon;
        public double Lengte;
        public double Breedte;
        public double Hoogte;
        public DhGeModelPlaatsing RuimtePlaatsingInSjabloon;
        /// <summary>
        /// Finishes and furnishings are lists, while the stair is held apart as a single element
        /// that may be null.
        /// </summary>
        public List<DhIndelingsDeelConstructie> Afwerkingen = new List<DhIndelingsDeelConstructie>();
        public List<DhIndelingsDeelInrichting> InrichtingElementen = new List<DhIndelingsDeelInrichting>();
        public DhIndelingsDeelInrichting Trap;

        public string Ruimtefunctie = "ruimte";
        public string RuimteCode = "9--BM--5";  // CAD 9--BM--5
        public DhGeGeometrie RuimteInstantie;

        // Gerelateerd objecten
        public List<DhIndelingsDeelRuimteGroep> BehorendBijRuimteGroepen = new List<DhIndelingsDeelRuimteGroep>();

    }

    /// <summary>
    /// DhIndelingsDeelInrichting
    /// </summary>
    public class DhIndelingsDeelInrichting
    {
        public string OrigineelCadCode;
        public DhGeModelPlaatsing OrigineelPlaatsing;
        public string CadCode;
        public DhGeModelPlaatsing Plaatsing;
        public int Model3DIndex;

    }
    /// <summary>
    /// DhIndelingsDeelRuimteGroep, Object met overkoepelende naam en geleed o.b.v. LOD klassen 
    /// </summary>
    public class DhIndelingsDeelRuimteGroep
    {
        public string Naam;
        public double Lengte;
        public double Breedte;
        public double Hoogte;

        public string RuimteGroepCode = "9--BG--5";  // CAD 9--BG--5
        public List<DhIndelingsDeelRuimte> Ruimtes = new List<DhIndelingsDeelRuimte>();
    }


    //*******************************************************
    /// <summary>
    /// DhIndelingDeelGeometrie
    /// </summary>
    public class DhIndelingDeelGeometrie : DhConstructieDeelVloerVlakGeometrie
    {
        public DhIndelingDeelGeometrie(DhConstructieDeel _ConstructieDeel) : base(_ConstructieDeel) { }
        /// <summary>
        /// Places the wall geometry at the construction's placement surface. It rotates about Z by
        /// the angle of the flat base plane's X axis, then moves to that plane's origin in global
        /// coordinates.
        /// </summary>
        public DhResultaat PlaatsSchilGeometrie(DhIndelingConceptueleConstructie Constructie,
                                                DhGeGeometrie WandGeo, ref DhGeGeometrie DoelGeo)
        {
            // A null or empty wall model leaves DoelGeo untouched, but a new DhResultaat is still
            // returned.
            if (WandGeo != null)
            {
                if (WandGeo.Model3D != null)
                {
                    if (WandGeo.Model3D.Count > 0)
                    {
                        // Definitions are merged before any copies are added, so every definition
                        // that the copied elements refer to is present in DoelGeo.
                        DoelGeo.MergeDefinities(WandGeo);

                        // Plaatsing van het element
                        DhGeOppervlak opv = Constructie.PlaatsingsOppervlak;
                        // Requires a DhGeBasisVlakPlat; any other base plane gives null from the
                        // cast, and reading XAs then throws NullReferenceException.
                        DhGeRichting schilAs = (opv.BasisVlak as DhGeBasisVlakPlat).XAs;
                        // The point made by DhGePunt's default constructor, converted from plane
                        // coordinates to global coordinates, is used as the insertion point.
                        DhGePunt plaatsingsPunt = opv.BasisVlak.TransformeerNaarGlobaal(new DhGePunt());
                        DhGeTransformatie trans = new DhGeTransformatie();
                        // Plaatsing (globaal) wordt eerst bepaald en aan de hand van schilas geroteerd..
                        trans.RoteerZ(schilAs.HoekX());
                        trans.Verplaats(plaatsingsPunt);
                        // De geometrie opuitpakken en met transformatie in doelgeo ondersuining plaatsen
                        DhGe3DVormvastePlaatsing mpl = WandGeo.Model3D[0] as DhGe3DVormvastePlaatsing;
                        // When the first element is a fixed-shape placement, only that first
                        // element is copied and any later ones are skipped; otherwise every
                        // element is copied with the same transform.
                        if (mpl != null)
                        {
                            // The copy is transformed, not the original, so WandGeo keeps its own
                            // coordinates.
                            DhGeElement mplCopy = mpl.Copy() as DhGeElement;
                            mplCopy.Transformeer(trans);
                            DoelGeo.Model3D.Add(mplCopy);
                        }
                        else
                        {

                            foreach (DhGeElement element in WandGeo.Model3D)
                            {
                                DhGeElement ge = element.Copy() as DhGeElement;
                                ge.Transformeer(trans);
                                DoelGeo.Model3D.Add(ge);
                            }
                        }

                    }
                }
            }
            return new DhResultaat();
        }
        /// <summary>
        /// Reads the source geometry of the instance and, when that geometry is a single model
        /// placement, adds a new fixed-shape placement by model code at the construction's
        /// PlaatsingsTransformatie.
        /// </summary>
        public DhResultaat PlaatsInstantieGeometrie(DhIndelingConceptueleConstructie IndelingConstructie,
                                                    ref DhGeGeometrie DoelGeo)
        {
            string modelNaam = "";
            DhGeGeometrie instGeo = IndelingConstructie.Instantie.GeefEigenschapWaarde<DhGeGeometrie>
                                        (Property.ConstructionSourceGeometry, null, true, true);
            if (instGeo != null)
            {
                DhGeTransformatie trans = IndelingConstructie.PlaatsingsTransformatie;
                DoelGeo.MergeDefinities(instGeo);
                // The copy is only used to check the element count and type; it is never added to
                // DoelGeo.
                DhGeElementen bgEle = instGeo.Model3D.Copy() as DhGeElementen;
                // For example, a single DhGeModelPlaatsing with Code "A" gives modelNaam "A". Two
                // elements, or one element of another type, leave modelNaam empty, so nothing is
                // added even though the definitions were already merged.
                if (bgEle.Count == 1 && bgEle[0] is DhGeModelPlaatsing)
                {
                    modelNaam = (bgEle[0] as DhGeModelPlaatsing).Code;
                }
                if (modelNaam != "")
                {
                    // The new placement takes the construction's transform rather than the
                    // transform of the source placement, and it is tagged with the construction's
                    // ObjectVerwijzing.
                    DhGe3DVormvastePlaatsing mplCopy = new DhGe3DVormvastePlaatsing(modelNaam, trans, new DhGeSchaalSet(true));
                    mplCopy.ZetTekstWaarde(PropertyNames.ObjectVerwijzingCode, IndelingConstructie.ObjectVerwijzing);
                    // 'ObjectVerwijzing op zetten..'
                    DoelGeo.Model3D.Add(mplCopy);
                }
            }
            return new DhResultaat();
        }

        /// <summary>
        /// Loose placements whose part-object ids contain the stair or toilet-combination id are
        /// rebuilt from the layout store as model-code placements. All other loose placements go to
        /// the base implementation.
        /// </summary>
        public override void MaakLossePlaatsing(DhGeGeometrie ContainerNaar, DhGeGeometrie ContainerVan,
                                    DhInstantie LossePlaatsing,
                                    DhGeTransformatie Trans = null, string ObjectVerwijzing = "")
        {
            // Voor haksels met een geometrie uit de bibliotheek (warehouse) ophalen..

            if (LossePlaatsing.GeefDeelObjectIds().Contains(BDSO.Trap))
            {
                // Requires mConstructieDeel to be a DhIndelingDeel. Every conceptual construction
                // whose instance ObjectId matches the loose placement gets its own placement, so
                // duplicate ids give duplicate placements.
                foreach (DhIndelingConceptueleConstructie IndelingConstructie in (mConstructieDeel as
                                        DhIndelingDeel).IndelingMagazijn.ConceptueleConstructies)
                {
                    if (IndelingConstructie.Instantie.ObjectId == LossePlaatsing.ObjectId)
                    {
                        string modelNaam = "";

                        // A null ContainerVan adds nothing, and the store is still scanned to the
                        // end.
                        if (ContainerVan != null)
                        {
                            DhGeTransformatie trans = IndelingConstructie.PlaatsingsTransformatie;
                            ContainerNaar.MergeDefinities(ContainerVan);
                            DhGeElementen bgEle = ContainerVan.Model3D.Copy() as DhGeElementen;
                            if (bgEle.Count == 1 && bgEle[0] is DhGeModelPlaatsing)
                            {
                                modelNaam = (bgEle[0] as DhGeModelPlaatsing).Code;
                            }
                            if (modelNaam != "")
                            {
                                DhGe3DVormvastePlaatsing mplCopy = new DhGe3DVormvastePlaatsing(modelNaam, trans, new DhGeSchaalSet(true));
                                mplCopy.ZetTekstWaarde(PropertyNames.ObjectVerwijzingCode, IndelingConstructie.ObjectVerwijzing);
                                
                                // 'ObjectVerwijzing op zetten..'
                                ContainerNaar.Model3D.Add(mplCopy);
                            }
                        }
                    }
                }
            }
            else if (LossePlaatsing.GeefDeelObjectIds().Contains(ODSO.ToiletCombinatie))
            {
                // Same steps as the stair branch: match on ObjectId, merge definitions, then add a
                // fixed-shape placement when the source holds exactly one model placement.
                foreach (DhIndelingConceptueleConstructie IndelingConstructie in (mConstructieDeel as
                                        DhIndelingDeel).IndelingMagazijn.ConceptueleConstructies)
                {
                    if (IndelingConstructie.Instantie.ObjectId == LossePlaatsing.ObjectId)
                    {
                        string modelNaam = "";

                        if (ContainerVan != null)
                        {
                            DhGeTransformatie trans = IndelingConstructie.PlaatsingsTransformatie;
                            ContainerNaar.MergeDefinities(ContainerVan);
                            DhGeElementen bgEle = ContainerVan.Model3D.Copy() as DhGeElementen;
                            if (bgEle.Count == 1 && bgEle[0] is DhGeModelPlaatsing)
                            {
                                modelNaam = (bgEle[0] as DhGeModelPlaatsing).Code;
                            }
                            if (modelNaam != "")
                            {
                                DhGe3DVormvastePlaatsing mplCopy = new DhGe3DVormvastePlaatsing(modelNaam, trans, new DhGeSchaalSet(true));
                                mplCopy.ZetTekstWaarde(PropertyNames.ObjectVerwijzingCode, IndelingConstructie.ObjectVerwijzing);
                                // 'ObjectVerwijzing op zetten..'
                                ContainerNaar.Model3D.Add(mplCopy);
                            }
                        }
                    }
                }
            }
            else
            {
                // Trans and ObjectVerwijzing are passed through only on this path; the two
                // branches above take the transform and reference from the matching conceptual
                // construction.
                base.MaakLossePlaatsing(ContainerNaar, ContainerVan, LossePlaatsing, Trans, ObjectVerwijzing);
            }

        }


    }

}
