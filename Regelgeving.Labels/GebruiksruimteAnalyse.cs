/*
 * Checks whether the rooms of a given type in the model's living function have enough usable space
 * next to their access door. The constructor gathers the rooms once, and the public check filters
 * them by type and succeeds as soon as one room passes the private per-room test. A room passes at
 * once when it holds a shape element named "open verbinding". Otherwise a hall is judged by its
 * outer door and any other room by its inner-door constructions, and the door test then looks in
 * each connected room for a "gebruiksruimte" shape.
 */
using Common.Logging;
using LorsaLin;
using DorviNo;
using DhGebouwModel;
using DhGeometrie;
using DhObject;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Regelgeving.Labels
{
    public class GebruiksruimteAnalyse
    {
        private static readonly ILog m_Logger = LogManager.GetLogger<GebruiksruimteAnalyse>();

        private DhInstantiesModel mModel;
        private DhInstantie mWoonfunctie;
        /// <summary>
        /// Filled only in the constructor; every later check reads this list and never walks the
        /// room groups again.
        /// </summary>
        private List<DhInstantie> mRuimtes;

        public GebruiksruimteAnalyse(DhInstantiesModel model)
        {
            mModel = model;
            // Without a living function the constructor stops early, so mRuimtes stays empty and
            // any later check finds no rooms.
            mWoonfunctie = AnalyseCommon.GeefWoonFunctie(model);
            if (mWoonfunctie == null)
            {
                m_Logger.Error("Probleem bij gebruiksruimte-analyse: geen woonfunctie gevonden");
                mRuimtes = new List<DhInstantie>();
                return;
            }

            // Flattens sub-room-groups into room ids and then into instances; a room listed under
            // two groups appears twice, which only repeats work in the Any checks.
            mRuimtes = model.GeefRuimtegroepSubRuimtegroepen(mWoonfunctie.ObjectId).Cast<Guid>().SelectMany(ruimteGroepId => model.GeefRuimtegroepRuimtes(ruimteGroepId).Cast<Guid>()).Select(model.GeefInstantie).ToList();
        }

        public bool VoldoendeGebruiksruimteBijToegangsDeur(RuimteType ruimteType)
        {
            // With no rooms of the requested type the result is false; Any stops at the first room
            // that passes.
            return mRuimtes.Where(ruimte => AnalyseCommon.IsRuimteType(ruimteType, ruimte)).ToList().Any(VoldoendeGebruiksruimteBijToegangsDeur);
        }

        private bool VoldoendeGebruiksruimteBijToegangsDeur(DhInstantie ruimte)
        {
            // Shape elements named "open verbinding" count as enough space without any door being
            // examined; a name that is missing or not a string never matches.
            var opgeofferdeRuimtes = mModel.GeefInstantieSubInstanties(ruimte.ObjectId, DhDbKlasseEnum.VORM_ELEMENT).Cast<Guid>().Select(mModel.GeefInstantie).Where(instantie => (instantie.Items["naam"]?.Waarde as string) == "open verbinding").ToList();
            if (opgeofferdeRuimtes.Any())
            {
                return true;
            }

            // A hall is judged by one door only: the first construction that looks like an outer
            // door.
            if (AnalyseCommon.IsRuimteType(RuimteType.Hal, ruimte))
            {
                //de buitendeur van de hal: geen binnendeur en groter dan 900 bij 1400
                var deurConstructie = mModel.GeefRuimteConstructies(ruimte.ObjectId).Cast<Guid>().SelectMany(constructieId => mModel.GeefInstantieSubInstanties(constructieId, DhDbKlasseEnum.BOUWDEEL).Cast<Guid>(), (constructieId, bouwdeelId) => new
                {
                    constructieId,
                    bouwdeelId
                }).Where(a =>
                {
                    // A bouwdeel qualifies when neither its deel-object name contains
                    // "binnendeurkozijn" nor its own name contains "binnendeur", and its first
                    // outer surface exceeds 1400 * 900 = 1,260,000; for example 1000 by 2300 gives
                    // 2,300,000 and passes, while 800 by 1500 gives 1,200,000 and fails.
                    if (!mModel.GeefBouwdeelDeelObjectNaam(a.bouwdeelId, DhDbKlasseEnum.DEEL_OBJECT).Contains("binnendeurkozijn"))
                    {
                        // A missing or non-string name becomes "", so Contains is false and the
                        // area test decides.
                        string deelObjectNaam = mModel.GeefInstantie(a.bouwdeelId).Items["naam"].Waarde as string ?? "";
                        if (!deelObjectNaam.Contains("binnendeur"))
                        {
                            return (mModel.GeefInstantieLokatie(a.bouwdeelId) as DhGe3DElement).Buitenkant.Oppervlakken.First().Oppervlakte() > 1400 * 900;
                        }
                    }

                    return false;
                }).Select(a => mModel.GeefInstantie(a.constructieId)).ToList().FirstOrDefault();

                // When no construction qualified, deurConstructie is null and the door test
                // returns false; isVoordeur lets a door with a single connected room pass.
                return VoldoendeGebruiksruimteBijDeur(deurConstructie, isVoordeur: true);
            }

            // For other rooms every construction holding a bouwdeel whose deel-object name
            // contains "binnendeurkozijn" is a door; a construction with two such bouwdelen is
            // listed twice.
            var deurConstructies = mModel.GeefRuimteConstructies(ruimte.ObjectId).Cast<Guid>().SelectMany(constructieId => mModel.GeefInstantieSubInstanties(constructieId, DhDbKlasseEnum.BOUWDEEL).Cast<Guid>(), (constructieId, bouwdeelId) => new
            {
                constructieId,
                bouwdeelId
            }).Where(a =>
            {
                var deelObjectNaam = mModel.GeefBouwdeelDeelObjectNaam(a.bouwdeelId, DhDbKlasseEnum.DEEL_OBJECT);
                return deelObjectNaam.Contains("binnendeurkozijn");
            }).Select(a => mModel.GeefInstantie(a.constructieId)).ToList();

            // Only a warning: zero or several doors are still evaluated, and zero doors makes the
            // result false.
            if (deurConstructies.Count() != 1)
            {
                m_Logger.Warn($"Ruimte {ruimte.Items["naam"].Waarde} heeft {deurConstructies.Count()} deuren terwijl er maar een verwacht werd bij de gebruiksruimte-analyse");
            }

            // One door with enough space on both sides is enough for the room.
            return deurConstructies.Any(deur => VoldoendeGebruiksruimteBijDeur(deur));
        }

        /// <summary>Controleer of bij de deur naar een binnen verblijfsruimte voldoende gebruiksruimte zit</summary>
        private bool VoldoendeGebruiksruimteBijDeur(DhInstantie deur, bool isVoordeur = false)
        {
            // Null arrives from the hall branch when no outer door was found.
            if (deur == null)
            {
                return false;
            }

            // The outside-air room is dropped, so an outer door ends up with one connected room
            // instead of two.
            var verbondenRuimtes = mModel.GeefConstructieRuimtes(deur.ObjectId).Cast<Guid>().Select(mModel.GeefInstantie).Where(ruimte => ruimte.Naam != "lucht buiten buitengeluid").ToList();
            var deurOppervlak = (mModel.GeefInstantieLokatie(deur.ObjectId) as DhGe3DElement).Buitenkant.Oppervlakken.First();
            // Keeps only the bounding-box middle's y when the box is longer than high, otherwise
            // only its x, with the other coordinates set to zero.
            var deurOppervlakLokaalMidden = deurOppervlak.Buitenkant.BoundingBox.Lengte > deurOppervlak.Buitenkant.BoundingBox.Hoogte ? new DhGePunt(0, deurOppervlak.Buitenkant.BoundingBox.Midden.y, 0) : new DhGePunt(deurOppervlak.Buitenkant.BoundingBox.Midden.x, 0, 0);

            // An inner door needs exactly two connected rooms, a front door may have one; each of
            // them must contain a "gebruiksruimte" shape that passes the test below.
            return (verbondenRuimtes.Count == 2 || (isVoordeur && verbondenRuimtes.Count == 1)) && verbondenRuimtes.All(verbondenRuimte => mModel.GeefInstantieSubInstanties(verbondenRuimte.ObjectId, DhDbKlasseEnum.VORM_ELEMENT).Cast<Guid>().Select(mModel.GeefInstantie).Where(instantie => (instantie.Items["naam"]?.Waarde as string) == "gebruiksruimte").ToList().Any(gebruiksRuimte =>
            {
                var gebruiksOppervlak = (mModel.GeefInstantieLokatie(gebruiksRuimte.ObjectId) as DhGe3DElement).Buitenkant.Oppervlakken.First();
                // A point 450 along the door's local z axis is moved to global coordinates and
                // projected onto the usable-space plane; the point 450 the other way follows, so
                // the space may lie on either side.
                var paalOmhoog = new DhGePunt(deurOppervlakLokaalMidden.x, deurOppervlakLokaalMidden.y, 450);
                var paalOmhoogInliggend = gebruiksOppervlak.BasisVlak.Projecteer(deurOppervlak.BasisVlak.TransformeerNaarGlobaal(paalOmhoog));

                var paalOmlaag = new DhGePunt(deurOppervlakLokaalMidden.x, deurOppervlakLokaalMidden.y, -450);
                var paalOmlaagInliggend = gebruiksOppervlak.BasisVlak.Projecteer(deurOppervlak.BasisVlak.TransformeerNaarGlobaal(paalOmlaag));

                // Either projected point must lie on the usable-space surface, which must also
                // satisfy RuimtemaatAnalyse.IsMinimaal for 900 by 900.
                return (gebruiksOppervlak.PuntOp(paalOmhoogInliggend) || gebruiksOppervlak.PuntOp(paalOmlaagInliggend)) && RuimtemaatAnalyse.IsMinimaal(gebruiksOppervlak, 900, 900);
            }));
        }
    }
}
