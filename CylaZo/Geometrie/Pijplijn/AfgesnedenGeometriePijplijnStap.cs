namespace CylaZo.Geometrie.Pijplijn
{
    using System.Collections.Generic;
    using System.Linq;
    using Common.Logging;
    using LorsaLin;
    using DhGeometrie;
    using DhGeometrieBewerkingen;
    using CylaZo;
    using CylaZo.Performance;
    using CylaZo.Sessie;

    /// <summary>
    /// Cuts the display geometry off at a relative height along the chosen axis, keeping plants and
    /// small objects, with results cached per session under the cut-off operation type.
    /// </summary>
    public class AfgesnedenGeometriePijplijnStap : GeometriePijplijnStap<List<Mesh>, List<Mesh>>
    {
        private static readonly ILog m_Logger = LogManager.GetLogger<AfgesnedenGeometriePijplijnStap>();

        private readonly AfbeeldGeometriePijplijnStap mAfbeeldGeometriePijplijnStap;

        private readonly BoundingBoxGeometriePijplijnStap mBoundingBoxGeometriePijplijnStap;

        public AfgesnedenGeometriePijplijnStap(
            SessieManager sessieManager,
            AfbeeldGeometriePijplijnStap afbeeldGeometriePijplijnStap,
            BoundingBoxGeometriePijplijnStap boundingBoxGeometriePijplijnStap)
        {
            this.SessieManager = sessieManager;
            this.mAfbeeldGeometriePijplijnStap = afbeeldGeometriePijplijnStap;
            this.mBoundingBoxGeometriePijplijnStap = boundingBoxGeometriePijplijnStap;
            this.CacheMananager = GeometrieCacheManager<List<Mesh>, string>.MaakCacheManager(
                "Afgesneden geometrie",
                BlokOperatieType.Afsnijden);
        }

        public List<Mesh> GeefGeometrie(AfgesnedenGeometrieVerzoek verzoek)
        {
            var vervangenGeometrieVerzoek = verzoek.MaakVervangenGeometrieVerzoek();
            var boundingBox = this.mBoundingBoxGeometriePijplijnStap.GeefBoundingBox(vervangenGeometrieVerzoek);
            var relatieveSnijHoogte = verzoek.GeefRelatieveSnijHoogte();
            // For a positive cut along Z, a cut height at or below the lowest point of the replaced
            // geometry would leave nothing, so an empty list is returned without touching the cache
            // or the display step.
            if (verzoek.SnijRichting.SnijAs == BlokDefinitie.SnijRichting.As.Z
                && !verzoek.SnijRichting.Negatief
                && relatieveSnijHoogte <= boundingBox.ZMin)
            {
                return new List<Mesh>();
            }

            // The cache is keyed on the full cut-off request, so the same display geometry cut at
            // two heights is stored twice.
            return this.CacheGeometrie(
                verzoek,
                () => this.mAfbeeldGeometriePijplijnStap.GeefGeometrie(verzoek.MaakAfbeeldGeometrieVerzoek()),
                afbeeldGeometrie =>
                    this.BerekenAfgesnedenGeometrie(verzoek, relatieveSnijHoogte, boundingBox, afbeeldGeometrie));
        }

        /// <summary>
        /// Sneed alle meshes van de afbeeldgeometrie op de afsnijrichting af op de opgegeven hoogte.
        /// </summary>
        /// <param name="verzoek">Het geometrie verzoek waar we het van doen</param>
        /// <param name="relatieveSnijHoogte">De hoogtelijn waarop de meshes worden afgesneden</param>
        /// <param name="boundingBox">De boundingbox van de meshes</param>
        /// <param name="afbeeldGeometrie">De afbeeldgeometrie</param>
        /// <returns>De afgesneden meshes</returns>
        private List<Mesh> BerekenAfgesnedenGeometrie(
            AfgesnedenGeometrieVerzoek verzoek,
            double relatieveSnijHoogte,
            DhGeBoundingBox boundingBox,
            List<Mesh> afbeeldGeometrie)
        {
            // For a positive cut along Z, a cut height at or above the top of the bounding box
            // would remove nothing, so the display geometry is returned unchanged.
            var snijden = verzoek.SnijRichting.SnijAs != BlokDefinitie.SnijRichting.As.Z
                          || verzoek.SnijRichting.Negatief
                          || relatieveSnijHoogte < boundingBox.ZMax;
            // A request height of zero also returns the uncut geometry.
            return verzoek.Hoogte == 0 || !snijden
                       ? afbeeldGeometrie
                       : GeefAfgesnedenGeometrie(verzoek.SnijRichting, afbeeldGeometrie, relatieveSnijHoogte);
        }

        /// <summary>
        /// Sneed de afbeeldgeometrie op de afsnijrichting af op de opgegeven hoogte, waarbij natuurlijke objecten worden uitgezonderd.
        /// </summary>
        /// <param name="snijRichting">De opgegeven snijrichting</param>
        /// <param name="afbeeldGeometrie">De afbeeldgeometrie</param>
        /// <param name="relatieveSnijHoogte">De hoogte waarop de afbeeldgeometrie moet worden afgesneden</param>
        /// <returns>De afgesneden geometrie</returns>
        private static List<Mesh> GeefAfgesnedenGeometrie(
            BlokDefinitie.SnijRichting snijRichting,
            List<Mesh> afbeeldGeometrie,
            double relatieveSnijHoogte)
        {
            // A mesh is cut when it is marked as cuttable, or when its depth exceeds 3000 even if
            // it is marked as not cuttable; every other mesh passes through as the same instance.
            return
                afbeeldGeometrie.Select(
                    mesh => !mesh.KanDoorgesnedenWorden
                            && !(((DhGeElementen)mesh.Geometrie.Model3D).BoundingBox.Diepte
                                 > 3000d)
                                ? mesh
                                : SnijMeshDoor(snijRichting, mesh, afbeeldGeometrie, relatieveSnijHoogte)).ToList();
        }

        /// <summary>
        /// Builds a new mesh whose model holds only the cut solid elements plus the exempt elements
        /// below the cut height; key, flags and transformations are copied from the original mesh.
        /// </summary>
        private static Mesh SnijMeshDoor(
            BlokDefinitie.SnijRichting snijRichting,
            Mesh mesh,
            List<Mesh> afbeeldGeometrie,
            double relatieveSnijHoogte)
        {
            var meshGeom = mesh.Geometrie;
            var afgesnedenGeometrie = new DhGeGeometrie();
            if (afbeeldGeometrie != null)
            {
                afgesnedenGeometrie.AfbeeldDefinities.AddRange(meshGeom.AfbeeldDefinities);
                afgesnedenGeometrie.ModelDefinities.AddRange(meshGeom.ModelDefinities);
                afgesnedenGeometrie.Parameters.AddRange(meshGeom.Parameters);
            }

            var negatief = MaakNegatieveKubus(snijRichting, relatieveSnijHoogte);
            // The cut elements are added to this model, which belongs to the new geometry, so the
            // original mesh stays unchanged.
            var resultaatModel = afgesnedenGeometrie.Model3D;

            // Sneed elk massief element af en plaats het resultaat in het resultaatModel
            if (afbeeldGeometrie != null)
            {
                foreach (var massief in meshGeom.Model3D.OfType<DhGeMassiefElement>())
                {
                    SnijElementAf(massief, negatief, resultaatModel);
                }

                VoegBloemenEnPlantenToe(relatieveSnijHoogte, meshGeom, resultaatModel);
            }

            return new Mesh(
                mesh.Key,
                afgesnedenGeometrie,
                mesh.KanDoorgesnedenWorden,
                mesh.Selecteerbaar,
                mesh.Transformaties);
        }

        /// <summary>
        /// Maakt een negatieve kubus die vanaf de snijhoogte alle geometrie aan de snijzijde omvat.
        /// </summary>
        /// <param name="snijRichting">De snijrichting waarlangs de kubus moet worden getransformeerd</param>
        /// <param name="relatieveSnijHoogte">De relatieve snijhoogte</param>
        /// <returns>Een negatieve kubus die de afbeeldgeometrie langs de snijrichting kan afsnijden</returns>
        private static DhGeExtrudedPolygon MaakNegatieveKubus(
            BlokDefinitie.SnijRichting snijRichting,
            double relatieveSnijHoogte)
        {
            // Half the side of the cutting square and also its extrusion length, so geometry is
            // only cut correctly if it lies within this extent.
            const int ExtendedLengthProbablyBiggerThanEverything = 200000;

            // Reken de relatieve snijhoogte om naar een transformatie langs de snijas
            var snijTransformatie = new DhGeTransformatie();
            var snijAs = snijRichting.SnijAs == BlokDefinitie.SnijRichting.As.X
                             ? DhGeRichting.XAs()
                             : snijRichting.SnijAs == BlokDefinitie.SnijRichting.As.Y
                                 ? DhGeRichting.YAs()
                                 : DhGeRichting.ZAs();
            // Turns the Z axis of the square onto the cut axis, flipped when the direction is
            // negative, so the extrusion points toward the side that gets removed.
            snijTransformatie.RoteerRelatief(DhGeRichting.ZAs(), snijAs * (snijRichting.Negatief ? -1 : 1));
            // Moves the square along the cut axis by the relative height, for example 250 along Z
            // puts the cutting plane at z = 250.
            snijTransformatie.Verplaats((DhGePunt)(snijAs * relatieveSnijHoogte));

            // Maak een enorm vierkant dat de geometrie gaat afsnijden
            var negatief = new DhGeExtrudedPolygon(
                new DhGePolygoon(
                    new[]
                        {
                            new DhGePunt(-ExtendedLengthProbablyBiggerThanEverything, -ExtendedLengthProbablyBiggerThanEverything, 0),
                            new DhGePunt(ExtendedLengthProbablyBiggerThanEverything, -ExtendedLengthProbablyBiggerThanEverything, 0),
                            new DhGePunt(ExtendedLengthProbablyBiggerThanEverything, ExtendedLengthProbablyBiggerThanEverything, 0),
                            new DhGePunt(-ExtendedLengthProbablyBiggerThanEverything, ExtendedLengthProbablyBiggerThanEverything, 0)
                        }),
                ExtendedLengthProbablyBiggerThanEverything,
                snijTransformatie);

            return negatief;
        }

        private static void SnijElementAf(
            DhGeMassiefElement massief,
            DhGeExtrudedPolygon negatief,
            DhGe3DModel resultaatModel)
        {
            // The shape is copied before the difference operation so the original element's shape
            // is left untouched.
            var afgesnedenMassief = new DhGeMassiefElement(massief, true)
                                        {
                                            Vorm = new DhGeBooleanOperation(
                                                massief.Vorm.Copy() as DhGeRDFEngineConcept,
                                                negatief,
                                                DhGeBooleanOperationType.difference)
                                        };
            // The "KomIkUitWuid" marker is set again explicitly, so it stays on the cut element.
            if (massief.GeefInfo("KomIkUitWuid") == "ja")
            {
                afgesnedenMassief.ZetInfo(
                    "KomIkUitWuid",
                    "ja");
            }

            // Elements reduced to a flat or empty body in any dimension, within point tolerance,
            // are dropped instead of being added.
            if (afgesnedenMassief.BoundingBox.Lengte > DhGePunt.PuntTolerantie && afgesnedenMassief.BoundingBox.Hoogte > DhGePunt.PuntTolerantie && afgesnedenMassief.BoundingBox.Diepte > DhGePunt.PuntTolerantie)
            {
                resultaatModel.Add(afgesnedenMassief);
            }
        }

        /// <summary>
        /// Voegt de bloemen en planten toe aan het resultaatmodel.
        /// </summary>
        /// <param name="relatieveSnijHoogte">Het hoogte-niveau (in cm) van het afsnijvlak</param>
        /// <param name="geom">De geometrie waarvan de bloemen bepaald moeten worden</param>
        /// <param name="resultaatModel">Het DhGe3DModel waaraan de bloemen toegevoegd moeten worden</param>
        private static void VoegBloemenEnPlantenToe(
            double relatieveSnijHoogte,
            DhGeGeometrie geom,
            DhGe3DModel resultaatModel)
        {
            // Sommige elementen moeten uitgezonderd worden bij afsnijden. Deze zitten altijd in niveau
            // '82.StandaardSpecifiek' of '90.StandaardSpecifiek'
            foreach (var element in geom.Model3D.Where(
                elem =>
                !(elem is DhGeMassiefElement)
                && (elem.Laag.Naam.Contains("82.StandaardSpecifiek") || elem.Laag.Naam.Contains("90.StandaardSpecifiek"))))
            {
                // Exempt elements are kept whole, not cut; only those starting below the cut
                // height are kept, and those entirely above it are left out.
                if (element.BoundingBox.ZMin < relatieveSnijHoogte)
                {
                    resultaatModel.Add(element);
                }
            }
        }
    }
}
