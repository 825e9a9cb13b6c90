/*
 * Classifies instances of a building model (DhGebouwModel) for the NEN 7120 calculation and
 * decides which parent–child relations between them are allowed. Each check reads the instance
 * type and the descriptive strings (Soort, Patroon, Opbouw, MerkSerie, Kenmerk) that the model
 * returns for an id. It then matches those strings, lower-cased, against fixed Dutch names, either
 * exactly or by substring. Many checks come in pairs: a Guid overload fetches the strings from the
 * model and hands them to a private string overload that holds the rule. The Gebouwmodel property
 * is the only shared state. Only MagRelatie tolerates a null model; every other method
 * dereferences it directly.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CYMELIA;
using DorviNo;
using DhGebouwModel;
using Regelgeving;

namespace Regelgeving.NEN7120
{
    /// <summary>
    /// Omzetten van het DBB model.
    /// </summary>
    public class ModelOpbouw
    {
        /// <summary>
        /// Leaves the model null. MagRelatie then answers false, and every other check needs
        /// Gebouwmodel to be set before it is called.
        /// </summary>
        public ModelOpbouw()
        {
            Gebouwmodel = null;
        }

        /// <summary>
        /// Stores the given model as the one all checks query. The model is referenced as passed
        /// in.
        /// </summary>
        public ModelOpbouw(DhGebouwModel.DhGebouwModel Model)
        {
            Gebouwmodel = Model;
        }

        /// <summary>
        /// The model every method reads from. It may be swapped at any time, and later calls then
        /// use the new model.
        /// </summary>
        public DhGebouwModel.DhGebouwModel Gebouwmodel { get; set; }

        /// <summary>
        /// Passes int.MinValue as a marker meaning "no limit given". For a ruimte-to-constructie
        /// relation this makes the three-argument overload use its default limit of 2.
        /// </summary>
        public bool MagRelatie(Guid OuderId, Guid KindId)
        {
            return MagRelatie(OuderId,KindId,int.MinValue);
        }


        /// <summary>
        /// Decides by the pair of instance types whether KindId may be placed under OuderId.
        /// Allowed pairs are GEB to GEB/RU/RUG, RUG to Ruimtegroepdeel, RU to CON/BD/OD/Overig, CON
        /// to BD/Overig and BD to OD; any other pair, or a null model, gives false. Three pairs
        /// carry extra conditions: RU to CON is limited by a count, RU to BD is refused when the
        /// parent is an installatieruimte, and CON to BD is refused for a rekenconstructie that has
        /// gat-knooplijn bouwdelen.
        /// </summary>
        public bool MagRelatie(Guid OuderId, Guid KindId, int maxAantalKinderenToegestaan)
        {
            bool MagRelatie = false;
            if (Gebouwmodel == null)
            {
                return MagRelatie;
            }

            // Both types are read once up front. Every branch below compares against these two
            // values only.
            DhDbKlasseEnum OuderType = Gebouwmodel.GeefInstantieType(OuderId);
            DhDbKlasseEnum KindType = Gebouwmodel.GeefInstantieType(KindId);

            if (OuderType == DhDbKlasseEnum.GEB)
            {
                if (KindType == DhDbKlasseEnum.GEB)
                {
                    MagRelatie = true;
                }
                else if (KindType == DhDbKlasseEnum.RU)
                {
                    MagRelatie = true;
                }
                else if (KindType == DhDbKlasseEnum.RUG)
                {
                    MagRelatie = true;
                }
            }
            else if (OuderType == DhDbKlasseEnum.RUG)
            {
                if (KindType == DhDbKlasseEnum.Ruimtegroepdeel)
                {
                    MagRelatie = true;
                }
            }
            else if (OuderType == DhDbKlasseEnum.RU)
            {
                if (KindType == DhDbKlasseEnum.CON)
                {
                    #region maxAantalKinderenToegestaan
                    // int.MinValue is the marker from the two-argument overload and is replaced by
                    // the default of 2. Any other value, including 0 or a negative one, is used as
                    // given; with 0 or less the check below can never pass.
                    int vrfMaxAantalKinderenToegestaan = maxAantalKinderenToegestaan;
                    if (vrfMaxAantalKinderenToegestaan == int.MinValue)
                    {
                        vrfMaxAantalKinderenToegestaan = 2;
                    }
                    #endregion
                    // Counts the RU instances the model returns for the child constructie and
                    // allows the link only while that count is below the limit. With the default
                    // of 2, a constructie already tied to 1 ruimte gives 1 < 2, so the link is
                    // allowed. One already tied to 2 gives 2 < 2, so it is refused; passing 3 as
                    // the limit would allow it.
                    if (Gebouwmodel.GeefSubInstantieInstanties(KindId, DhDbKlasseEnum.RU).Count < vrfMaxAantalKinderenToegestaan)
                    {
                        MagRelatie = true;
                    }
                }
                else if (KindType == DhDbKlasseEnum.BD)
                {
                    // A bouwdeel may hang under a ruimte only when that ruimte is not an
                    // installatieruimte. The test is on the parent id, not the child.
                    if (GebouwModelDataExtractor.IsInstallatieRuimte(Gebouwmodel, OuderId))
                    {
                        MagRelatie = false;
                    }
                    else
                    {
                        MagRelatie = true;
                    }
                }
                else if (KindType == DhDbKlasseEnum.OD)
                {
                    MagRelatie = true;
                }
                else if (KindType == DhDbKlasseEnum.Overig)
                {
                    MagRelatie = true;
                }
            }
            else if (OuderType == DhDbKlasseEnum.CON)
            {
                if (KindType == DhDbKlasseEnum.BD)
                {
                    // Allowed by default, then withdrawn below for the one excluded case.
                    MagRelatie = true;

                    // Both conditions must hold to refuse: the parent is a rekenconstructie and
                    // the model returns at least one gat-knooplijn bouwdeel for it. A normal
                    // constructie, or a rekenconstructie with an empty list, keeps the relation
                    // allowed.
                    if (RegelgevingDataExtractor.IsRekenconstructie(Gebouwmodel, OuderId) &&
                        Gebouwmodel.GeefRuimteConstructieGatKnooplijnBouwdelen(OuderId).Count > 0)
                    {
                        MagRelatie = false;
                    }
                }
                else if (KindType == DhDbKlasseEnum.Overig)
                {
                    MagRelatie = true;
                }
            }
            else if (OuderType == DhDbKlasseEnum.BD)
            {
                if (KindType == DhDbKlasseEnum.OD)
                {
                    MagRelatie = true;
                }
            }
           
            // Every path that did not set the flag ends here with false, including unknown type
            // pairs.
            return MagRelatie;
        }

        #region GebouwModel

        /// <summary>
        /// bepaalt de instantie bepalend is (rekenconstructie, knoop of rekenzone) voor de NEN7120 rekenkern.
        /// </summary>
        /// <param name="InstantieId"></param>
        /// <returns></returns>
        public bool IsBepalend(Guid InstantieId)
        {
            // The checks run in order and the first match returns true. Any BD or OD instance
            // counts as bepalend further down regardless of its strings. The final fallback makes
            // any instance that has at least one relevant property bepalend, so this method and
            // GeefRelevanteEigenschappen must stay in step.
            if (RegelgevingDataExtractor.IsKlimatiseringszone(Gebouwmodel, InstantieId))
            {
                return true;
            }
            else if (GebouwModelDataExtractor.IsEnergiegebouw(Gebouwmodel, InstantieId))
            {
                return true;
            }
            else if (GebouwModelDataExtractor.IsInstallatieRuimte(Gebouwmodel, InstantieId)  || IsInstallatie(InstantieId))
            {
                return true;
            }
            else if (GebouwModelDataExtractor.IsInstallatieConstructie(Gebouwmodel, InstantieId) ||
                     RegelgevingDataExtractor.IsRekenconstructie(Gebouwmodel, InstantieId))
            {
                return true;
            }
            else if (RegelgevingDataExtractor.IsRekenzone(Gebouwmodel, InstantieId) ||
                     GebouwModelDataExtractor.IsOnverwarmdeZone(Gebouwmodel, InstantieId))
            {
                return true;
            }
            else if (IsKnoop(InstantieId))
            {
                return true;
            }
            else if (GebouwModelDataExtractor.IsBelemmering(Gebouwmodel, InstantieId) ||
                GebouwModelDataExtractor.IsOverstek(Gebouwmodel, InstantieId))
            {
                return true;
            }
            else if (Gebouwmodel.GeefInstantieType(InstantieId) == DhDbKlasseEnum.BD ||
                     Gebouwmodel.GeefInstantieType(InstantieId) == DhDbKlasseEnum.OD)
            {
                return true;
            }
            else if (GeefRelevanteEigenschappen(InstantieId).Count > 0)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Returns a new list holding at most one property name, because the branches are exclusive
        /// and the first match wins. For example, an instance that is both a rekenzone and a
        /// gebruiksfunctie yields only "gebruiksoppervlakte" from the gebruiksfunctie branch.
        /// </summary>
        public List<string> GeefRelevanteEigenschappen(Guid InstantieId)
        {
            List<string> Eigenschappen = new List<string>();

            if (RegelgevingDataExtractor.IsGBO(Gebouwmodel, InstantieId))
            {
                Eigenschappen.Add("vloeroppervlakte");
            }
            else if (RegelgevingDataExtractor.IsGebruiksfunctie(Gebouwmodel, InstantieId))
            {
                Eigenschappen.Add("gebruiksoppervlakte");
            }
            else if (RegelgevingDataExtractor.IsRekenzone(Gebouwmodel, InstantieId))
            {
                Eigenschappen.Add("gebruiksoppervlakte");
            }
            else if (RegelgevingDataExtractor.IsRekenconstructie(Gebouwmodel, InstantieId))
            {
                Eigenschappen.Add("bouwbesluit oppervlakte");
            }
            else if (RegelgevingDataExtractor.IsWand(Gebouwmodel, InstantieId) ||
                     RegelgevingDataExtractor.IsVloer(Gebouwmodel, InstantieId) ||
                     RegelgevingDataExtractor.IsDak(Gebouwmodel, InstantieId))
            {
                Eigenschappen.Add("Rc-waarde");
            }
            else if (RegelgevingDataExtractor.IsKozijn(Gebouwmodel, InstantieId))
            {
            }

            // A kozijn matches its own branch but adds nothing, so it yields an empty list just
            // like an instance that matches no branch.
            return Eigenschappen;
        }

        /// <summary>
        /// True only for a BD whose Soort contains "klimaatsysteem" in any letter case. Any other
        /// instance type returns false without reading its strings.
        /// </summary>
        public bool IsKlimaatsysteem(Guid BouwdeelId)
        {
            if (Gebouwmodel.GeefInstantieType(BouwdeelId) == DhDbKlasseEnum.BD)
            {
                String Soort = "";
                String Opbouw = "";
                String Patroon = "";
                String MerkSerie = "";
                String Kenmerk = "";

                // The out arguments are passed in the order Soort, Patroon, Opbouw, MerkSerie,
                // Kenmerk. All the bouwdeel checks below use this same call.
                Gebouwmodel.GeefBouwdeelDeelObjecten(BouwdeelId, out Soort, out Patroon, out Opbouw, out MerkSerie, out Kenmerk);

                return Soort.ToLower().Contains("klimaatsysteem");
            }
            return false;
        }

        /// <summary>
        /// A BD counts as heating when its Soort names a verwarmingssysteem. It also counts when it
        /// is a klimaatsysteem whose Opbouw mentions verwarming or one of the three general values
        /// "energieconcept", "eigen combinatie" or "zelf invullen".
        /// </summary>
        public bool IsVerwarmingssysteem(Guid BouwdeelId)
        {
            if (Gebouwmodel.GeefInstantieType(BouwdeelId) == DhDbKlasseEnum.BD)
            {
                String Soort = "";
                String Opbouw = "";
                String Patroon = "";
                String MerkSerie = "";
                String Kenmerk = "";

                Gebouwmodel.GeefBouwdeelDeelObjecten(BouwdeelId, out Soort, out Patroon, out Opbouw, out MerkSerie, out Kenmerk);

                // Because of those three general values, one klimaatsysteem can satisfy several
                // checks at once. For example, Soort "Klimaatsysteem" with Opbouw "Energieconcept"
                // makes this method, IsKoelsysteem, IsTapwatersysteem and IsVentilatiesysteem all
                // return true.
                return (Soort.ToLower().Contains("verwarmingssysteem") || 
                        (Soort.ToLower().Contains("klimaatsysteem") && 
                         (Opbouw.ToLower().Contains("verwarming") || 
                          Opbouw.ToLower().Contains("energieconcept") ||
                          Opbouw.ToLower().Contains("eigen combinatie") ||
                          Opbouw.ToLower().Contains("zelf invullen"))));
            }
            return false;
        }

        /// <summary>
        /// Same pattern as IsVerwarmingssysteem, with "koelsysteem" as the direct Soort and
        /// "koeling" as the component keyword in Opbouw.
        /// </summary>
        public bool IsKoelsysteem(Guid BouwdeelId)
        {
            if (Gebouwmodel.GeefInstantieType(BouwdeelId) == DhDbKlasseEnum.BD)
            {
                String Soort = "";
                String Opbouw = "";
                String Patroon = "";
                String MerkSerie = "";
                String Kenmerk = "";

                Gebouwmodel.GeefBouwdeelDeelObjecten(BouwdeelId, out Soort, out Patroon, out Opbouw, out MerkSerie, out Kenmerk);

                return (Soort.ToLower().Contains("koelsysteem") ||
                        (Soort.ToLower().Contains("klimaatsysteem") &&
                         (Opbouw.ToLower().Contains("koeling") ||
                          Opbouw.ToLower().Contains("energieconcept") ||
                          Opbouw.ToLower().Contains("eigen combinatie") ||
                          Opbouw.ToLower().Contains("zelf invullen"))));
            }
            return false;
        }

        /// <summary>
        /// Same pattern, with "warmtapwatersysteem" as the direct Soort and "tapwater" as the
        /// component keyword in Opbouw.
        /// </summary>
        public bool IsTapwatersysteem(Guid BouwdeelId)
        {
            if (Gebouwmodel.GeefInstantieType(BouwdeelId) == DhDbKlasseEnum.BD)
            {
                String Soort = "";
                String Opbouw = "";
                String Patroon = "";
                String MerkSerie = "";
                String Kenmerk = "";

                Gebouwmodel.GeefBouwdeelDeelObjecten(BouwdeelId, out Soort, out Patroon, out Opbouw, out MerkSerie, out Kenmerk);

                return (Soort.ToLower().Contains("warmtapwatersysteem") ||
                        (Soort.ToLower().Contains("klimaatsysteem") &&
                         (Opbouw.ToLower().Contains("tapwater") ||
                          Opbouw.ToLower().Contains("energieconcept") ||
                          Opbouw.ToLower().Contains("eigen combinatie") ||
                          Opbouw.ToLower().Contains("zelf invullen"))));
            }
            return false;
        }

        /// <summary>
        /// Same pattern, with "ventilatiesysteem" as the direct Soort and "ventilatie" as the
        /// component keyword in Opbouw.
        /// </summary>
        public bool IsVentilatiesysteem(Guid BouwdeelId)
        {
            if (Gebouwmodel.GeefInstantieType(BouwdeelId) == DhDbKlasseEnum.BD)
            {
                String Soort = "";
                String Opbouw = "";
                String Patroon = "";
                String MerkSerie = "";
                String Kenmerk = "";

                Gebouwmodel.GeefBouwdeelDeelObjecten(BouwdeelId, out Soort, out Patroon, out Opbouw, out MerkSerie, out Kenmerk);

                return (Soort.ToLower().Contains("ventilatiesysteem") ||
                        (Soort.ToLower().Contains("klimaatsysteem") &&
                         (Opbouw.ToLower().Contains("ventilatie") ||
                          Opbouw.ToLower().Contains("energieconcept") ||
                          Opbouw.ToLower().Contains("eigen combinatie") ||
                          Opbouw.ToLower().Contains("zelf invullen"))));
            }
            return false;
        }

        /// <summary>
        /// True for a BD whose lower-cased Soort contains "pv systeem", with a space between the
        /// two words.
        /// </summary>
        public bool IsPVsysteem(Guid BouwdeelId)
        {
            if (Gebouwmodel.GeefInstantieType(BouwdeelId) == DhDbKlasseEnum.BD)
            {
                String Soort = "";
                String Opbouw = "";
                String Patroon = "";
                String MerkSerie = "";
                String Kenmerk = "";

                Gebouwmodel.GeefBouwdeelDeelObjecten(BouwdeelId, out Soort, out Patroon, out Opbouw, out MerkSerie, out Kenmerk);

                return Soort.ToLower().Contains("pv systeem");
            }
            return false;
        }

        /// <summary>
        /// Only OD instances are checked, using the onderdeel strings rather than the bouwdeel
        /// ones.
        /// </summary>
        public bool IsCollectorAfgedekt(Guid OnderdeelId)
        {
            if (Gebouwmodel.GeefInstantieType(OnderdeelId) == DhDbKlasseEnum.OD)
            {
                String Soort = string.Empty;
                String Opbouw = string.Empty;
                String Patroon = string.Empty;
                String MerkSerie = string.Empty;
                String Kenmerk = string.Empty;

                Gebouwmodel.GeefOnderdeelDeelObjecten(OnderdeelId, out Soort, out Patroon, out Opbouw, out MerkSerie, out Kenmerk);

                // Opbouw is not lower-cased here, so only the exact lower-case text "met
                // afdekking" matches.
                if (Opbouw.Contains("met afdekking"))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// A BD is an installation when its Soort contains any one of seven system names. This
        /// covers every Soort matched directly by the system checks above, plus
        /// "zonne-energiesysteem".
        /// </summary>
        public bool IsInstallatie(Guid BouwdeelId)
        {
            if (Gebouwmodel.GeefInstantieType(BouwdeelId) == DhDbKlasseEnum.BD)
            {
                String Soort = "";
                String Opbouw = "";
                String Patroon = "";
                String MerkSerie = "";
                String Kenmerk = "";

                Gebouwmodel.GeefBouwdeelDeelObjecten(BouwdeelId, out Soort, out Patroon, out Opbouw, out MerkSerie, out Kenmerk);

                return (Soort.ToLower().Contains("klimaatsysteem") ||
                        Soort.ToLower().Contains("verwarmingssysteem") ||
                        Soort.ToLower().Contains("warmtapwatersysteem") ||
                        Soort.ToLower().Contains("koelsysteem") ||
                        Soort.ToLower().Contains("ventilatiesysteem") ||
                        Soort.ToLower().Contains("zonne-energiesysteem") ||
                        Soort.ToLower().Contains("pv systeem"));
            }

            return false;
        }

        /// <summary>
        /// True for an OD whose lower-cased Opbouw contains "hr elektra ketel". Soort is not
        /// consulted.
        /// </summary>
        public bool IsHRElektraKetel(Guid OnderdeelId)
        {
            if (Gebouwmodel.GeefInstantieType(OnderdeelId) == DhDbKlasseEnum.OD)
            {
                String Soort = "";
                String Opbouw = "";
                String Patroon = "";
                String MerkSerie = "";
                String Kenmerk = "";

                Gebouwmodel.GeefOnderdeelDeelObjecten(OnderdeelId, out Soort, out Patroon, out Opbouw, out MerkSerie, out Kenmerk);

                return Opbouw.ToLower().Contains("hr elektra ketel");
            }

            return false;
        }

        /// <summary>
        /// True for an OD whose Soort contains "zonneboiler" in any letter case.
        /// </summary>
        internal bool IsZonneboiler(Guid OnderdeelId)
        {
            if (Gebouwmodel.GeefInstantieType(OnderdeelId) == DhDbKlasseEnum.OD)
            {
                String Soort = "";
                String Opbouw = "";
                String Patroon = "";
                String MerkSerie = "";
                String Kenmerk = "";

                Gebouwmodel.GeefOnderdeelDeelObjecten(OnderdeelId, out Soort, out Patroon, out Opbouw, out MerkSerie, out Kenmerk);

                return Soort.ToLower().Contains("zonneboiler");
            }

            return false;
        }

        /// <summary>
        /// True for an OD whose Soort contains "douche wtw" in any letter case.
        /// </summary>
        internal bool IsDoucheWTW(Guid OnderdeelId)
        {
            if (Gebouwmodel.GeefInstantieType(OnderdeelId) == DhDbKlasseEnum.OD)
            {
                String Soort = "";
                String Opbouw = "";
                String Patroon = "";
                String MerkSerie = "";
                String Kenmerk = "";

                Gebouwmodel.GeefOnderdeelDeelObjecten(OnderdeelId, out Soort, out Patroon, out Opbouw, out MerkSerie, out Kenmerk);

                return Soort.ToLower().Contains("douche wtw");
            }

            return false;
        }

        /// <summary>
        /// Any OD whose Soort contains "knoop" counts, whatever its Opbouw. The perimeter-vloer and
        /// koudebrug checks below split this same group further.
        /// </summary>
        private bool IsKnoop(Guid OnderdeelId)
        {
            if (Gebouwmodel.GeefInstantieType(OnderdeelId) == DhDbKlasseEnum.OD)
            {
                String Soort = "";
                String Opbouw = "";
                String Patroon = "";
                String MerkSerie = "";
                String Kenmerk = "";

                Gebouwmodel.GeefOnderdeelDeelObjecten(OnderdeelId, out Soort, out Patroon, out Opbouw, out MerkSerie, out Kenmerk);

                return Soort.ToLower().Contains("knoop");
            }
            return false;
        }

        /// <summary>
        /// No instance-type check is made here. The result depends only on the Soort the model
        /// returns for the id, and it is exact after lower-casing, so "Kozijn" matches but "kozijn
        /// deur" does not.
        /// </summary>
        internal bool IsKozijn(Guid KozijnId)
        {
            String Soort = "";
            String Opbouw = "";
            String Patroon = "";
            String MerkSerie = "";
            String Kenmerk = "";

            Gebouwmodel.GeefBouwdeelDeelObjecten(KozijnId, out Soort, out Patroon, out Opbouw, out MerkSerie, out Kenmerk);

            return IsKozijn(Soort, Patroon, MerkSerie, Kenmerk);
        }

        /// <summary>
        /// Only Soort is compared; the other parameters are accepted but not read.
        /// </summary>
        private bool IsKozijn(string Soort, string Patroon, string MerkSerie, string Kenmerk)
        {
            return Soort.ToLower() == "kozijn";
        }

        /// <summary>
        /// Exact, case-insensitive match of Soort to "wand", with no instance-type check.
        /// </summary>
        internal bool IsWand(Guid WandId)
        {
            String Soort = "";
            String Opbouw = "";
            String Patroon = "";
            String MerkSerie = "";
            String Kenmerk = "";

            Gebouwmodel.GeefBouwdeelDeelObjecten(WandId, out Soort, out Patroon, out Opbouw, out MerkSerie, out Kenmerk);

            return IsWand(Soort, Patroon, MerkSerie, Kenmerk);
        }

        private bool IsWand(string Soort, string Patroon, string MerkSerie, string Kenmerk)
        {
            return Soort.ToLower() == "wand";
        }

        /// <summary>
        /// Exact, case-insensitive match of Soort to "vloer", with no instance-type check.
        /// </summary>
        internal bool IsVloer(Guid VloerId)
        {
            String Soort = "";
            String Opbouw = "";
            String Patroon = "";
            String MerkSerie = "";
            String Kenmerk = "";

            Gebouwmodel.GeefBouwdeelDeelObjecten(VloerId, out Soort, out Patroon, out Opbouw, out MerkSerie, out Kenmerk);

            return IsVloer(Soort, Patroon, MerkSerie, Kenmerk);
        }

        private bool IsVloer(string Soort, string Patroon, string MerkSerie, string Kenmerk)
        {
            return Soort.ToLower() == "vloer";
        }

        /// <summary>
        /// Exact, case-insensitive match of Soort to "dak", with no instance-type check.
        /// </summary>
        internal bool IsDak(Guid DakId)
        {
            String Soort = "";
            String Opbouw = "";
            String Patroon = "";
            String MerkSerie = "";
            String Kenmerk = "";

            Gebouwmodel.GeefBouwdeelDeelObjecten(DakId, out Soort, out Patroon, out Opbouw, out MerkSerie, out Kenmerk);

            return IsDak(Soort, Patroon, MerkSerie, Kenmerk);
        }

        private bool IsDak(string Soort, string Patroon, string MerkSerie, string Kenmerk)
        {
            return Soort.ToLower() == "dak";
        }

        /// <summary>
        /// A perimeter vloer is a knoop onderdeel whose Opbouw is exactly "fundering - begane
        /// grondvloer", ignoring case.
        /// </summary>
        public bool IsPerimeterVloer(Guid OnderdeelId)
        {
            if (Gebouwmodel.GeefInstantieType(OnderdeelId) == DhDbKlasseEnum.OD)
            {
                String Soort = "";
                String Opbouw = "";
                String Patroon = "";
                String MerkSerie = "";
                String Kenmerk = "";

                Gebouwmodel.GeefOnderdeelDeelObjecten(OnderdeelId, out Soort, out Patroon, out Opbouw, out MerkSerie, out Kenmerk);

                // Soort must equal "knoop" exactly here, which is stricter than IsKnoop's
                // substring test.
                return ((Soort.ToLower() == "knoop") && (Opbouw.ToLower() == "fundering - begane grondvloer"));
            }

            return false;
        }

        /// <summary>
        /// The complement of IsPerimeterVloer within knoop onderdelen. An OD with Soort exactly
        /// "knoop" is classed either as a perimeter vloer or as a linear koudebrug, never both.
        /// </summary>
        public bool IsLineaireKoudebrug(Guid OnderdeelId)
        {
            if (Gebouwmodel.GeefInstantieType(OnderdeelId) == DhDbKlasseEnum.OD)
            {
                String Soort = "";
                String Opbouw = "";
                String Patroon = "";
                String MerkSerie = "";
                String Kenmerk = "";

                Gebouwmodel.GeefOnderdeelDeelObjecten(OnderdeelId, out Soort, out Patroon, out Opbouw, out MerkSerie, out Kenmerk);

                return ((Soort.ToLower() == "knoop") && (Opbouw.ToLower() != "fundering - begane grondvloer"));
            }

            return false;
        }

        #region verwarming

        /// <summary>
        /// No instance-type check is made; the onderdeel strings are read for whatever id is
        /// passed.
        /// </summary>
        public bool IsOpwekkerVerwarming(Guid OnderdeelId)
        {
            String Soort = "";
            String Opbouw = "";
            String Patroon = "";
            String MerkSerie = "";
            String Kenmerk = "";

            Gebouwmodel.GeefOnderdeelDeelObjecten(OnderdeelId, out Soort, out Patroon, out Opbouw, out MerkSerie, out Kenmerk);

            return IsOpwekkerVerwarming(Soort, Patroon, MerkSerie, Kenmerk);
        }

        /// <summary>
        /// bepaalt of het een opwekker verwarming is (uit htel bibliotheek)
        /// </summary>
        /// <param name="Soort">De soort van het onderdeel</param>
        /// <param name="Patroon">Het patroon van het onderdeel</param>
        /// <param name="MerkSerie">merk serie</param>
        /// <param name="Kenmerk">kenmerk</param>
        /// <returns>True als het een opwekker verwarming is</returns>
        private bool IsOpwekkerVerwarming(string Soort, string Patroon, string MerkSerie, string Kenmerk)
        {
            // The same exact name, "cv combiketel", also marks an opwekker tapwater, so a
            // combiketel passes both opwekker checks.
            return ((Soort.ToLower() == "cv combiketel"));
        }

        /// <summary>
        /// Exact, case-insensitive match of Soort to "afgiftesysteem verwarming", with no
        /// instance-type check.
        /// </summary>
        internal bool IsAfgiftesysteemVerwarming(Guid OnderdeelId)
        {
            String Soort = "";
            String Opbouw = "";
            String Patroon = "";
            String MerkSerie = "";
            String Kenmerk = "";

            Gebouwmodel.GeefOnderdeelDeelObjecten(OnderdeelId, out Soort, out Patroon, out Opbouw, out MerkSerie, out Kenmerk);

            return IsAfgiftesysteemVerwarming(Soort, Patroon, MerkSerie, Kenmerk);
        }

        private bool IsAfgiftesysteemVerwarming(string Soort, string Patroon, string MerkSerie, string Kenmerk)
        {
            return Soort.ToLower() == "afgiftesysteem verwarming";
        }

        /// <summary>
        /// Accepts any id without a type check and delegates to the four-name comparison below.
        /// </summary>
        internal bool IsDistributiesysteemVerwarming(Guid OnderdeelId)
        {
            String Soort = "";
            String Opbouw = "";
            String Patroon = "";
            String MerkSerie = "";
            String Kenmerk = "";

            Gebouwmodel.GeefOnderdeelDeelObjecten(OnderdeelId, out Soort, out Patroon, out Opbouw, out MerkSerie, out Kenmerk);

            return IsDistributiesysteemVerwarming(Soort, Patroon, MerkSerie, Kenmerk);
        }

        private bool IsDistributiesysteemVerwarming(string Soort, string Patroon, string MerkSerie, string Kenmerk)
        {
            // Matches exactly one of four full names, three for housing split by medium and one
            // for utility buildings. A Soort such as "distributiesysteem verwarming" alone matches
            // none of them.
            return ((Soort.ToLower() == "distributiesysteem verwarming wonen, lucht") ||
                    (Soort.ToLower() == "distributiesysteem verwarming wonen, water") ||
                    (Soort.ToLower() == "distributiesysteem verwarming wonen, overig") ||
                    (Soort.ToLower() == "distributiesysteem verwarming, utiliteit"));
        }

        /// <summary>
        /// Only OD instances are checked. The rule reads Patroon as well as Soort.
        /// </summary>
        public bool IsDistributiesysteemBlokverwarming(Guid OnderdeelId)
        {
            if (Gebouwmodel.GeefInstantieType(OnderdeelId) == DhDbKlasseEnum.OD)
            {
                String Soort = "";
                String Opbouw = "";
                String Patroon = "";
                String MerkSerie = "";
                String Kenmerk = "";

                Gebouwmodel.GeefOnderdeelDeelObjecten(OnderdeelId, out Soort, out Patroon, out Opbouw, out MerkSerie, out Kenmerk);

                return IsDistributiesysteemBlokverwarming(Soort, Patroon, MerkSerie, Kenmerk);
            }

            return false;
        }

        private bool IsDistributiesysteemBlokverwarming(string Soort, string Patroon, string MerkSerie, string Kenmerk)
        {
            // Soort must equal "distributiesysteem tapwater" exactly, and Patroon must contain
            // "stadsverwarming" or "terreinleidingen". For example, Patroon "Stadsverwarming,
            // collectief" passes, while the same Soort with any other Patroon does not.
            return ((Soort.ToLower() == "distributiesysteem tapwater") &&
                    (Patroon.ToLower().Contains("stadsverwarming") ||
                     Patroon.ToLower().Contains("terreinleidingen")));
        }

        #endregion
        #region tapwater

        /// <summary>
        /// No instance-type check is made; the result depends only on the Soort returned for the
        /// id.
        /// </summary>
        internal bool IsOpwekkerTapwater(Guid OnderdeelId)
        {
            String Soort = "";
            String Opbouw = "";
            String Patroon = "";
            String MerkSerie = "";
            String Kenmerk = "";

            Gebouwmodel.GeefOnderdeelDeelObjecten(OnderdeelId, out Soort, out Patroon, out Opbouw, out MerkSerie, out Kenmerk);

            return IsOpwekkerTapwater(Soort, Patroon, MerkSerie, Kenmerk);
        }

        /// <summary>
        /// bepaalt het een opwekker tapwater is (uit de bibliotheek)
        /// </summary>
        /// <param name="Soort">De soort van het onderdeel</param>
        /// <param name="Patroon">Het patroon van het onderdeel</param>
        /// <param name="MerkSerie">merk serie</param>
        /// <param name="Kenmerk">kenmerk</param>
        /// <returns>True als het een opwekker tapwater is</returns>
        private bool IsOpwekkerTapwater(string Soort, string Patroon, string MerkSerie, string Kenmerk)
        {
            // Same exact name as IsOpwekkerVerwarming.
            return ((Soort.ToLower() == "cv combiketel"));
        }

        /// <summary>
        /// Exact, case-insensitive match of Soort to "afgiftesysteem tapwater", with no
        /// instance-type check.
        /// </summary>
        internal bool IsAfgiftesysteemTapwater(Guid OnderdeelId)
        {
            String Soort = "";
            String Opbouw = "";
            String Patroon = "";
            String MerkSerie = "";
            String Kenmerk = "";

            Gebouwmodel.GeefOnderdeelDeelObjecten(OnderdeelId, out Soort, out Patroon, out Opbouw, out MerkSerie, out Kenmerk);

            return IsAfgiftesysteemTapwater(Soort, Patroon, MerkSerie, Kenmerk);
        }

        private bool IsAfgiftesysteemTapwater(string Soort, string Patroon, string MerkSerie, string Kenmerk)
        {
            return Soort.ToLower() == "afgiftesysteem tapwater";
        }

        #endregion
        #region koeling

        /// <summary>
        /// Only OD instances are checked. Opbouw, not Patroon, is handed to the rule below.
        /// </summary>
        internal bool IsOpwekkerKoeling(Guid OnderdeelId)
        {
            if (Gebouwmodel.GeefInstantieType(OnderdeelId) == DhDbKlasseEnum.OD)
            {
                String Soort = "";
                String Opbouw = "";
                String Patroon = "";
                String MerkSerie = "";
                String Kenmerk = "";

                Gebouwmodel.GeefOnderdeelDeelObjecten(OnderdeelId, out Soort, out Patroon, out Opbouw, out MerkSerie, out Kenmerk);

                return IsOpwekkerKoeling(Soort, Opbouw, MerkSerie, Kenmerk);
            }

            return false;
        }

        /// <summary>
        /// bepaalt het een opwekker koeling is (uit de bibliotheek)
        /// </summary>
        /// <param name="Soort">De soort van het onderdeel</param>
        /// <param name="Opbouw">De opbouw van het onderdeel</param>
        /// <param name="MerkSerie">merk serie</param>
        /// <param name="Kenmerk">kenmerk</param>
        /// <returns>True als het een opwekker koeling is</returns>
        private bool IsOpwekkerKoeling(string Soort, string Opbouw, string MerkSerie, string Kenmerk)
        {
            // Decided by Opbouw alone: any Opbouw containing "koudeopwekker" qualifies, whatever
            // the Soort.
            return (Opbouw.ToLower().Contains("koudeopwekker"));
        }

        /// <summary>
        /// Only OD instances are checked; delegates to an exact match on Soort.
        /// </summary>
        internal bool IsDistributiesysteemKoeling(Guid OnderdeelId)
        {
            if (Gebouwmodel.GeefInstantieType(OnderdeelId) == DhDbKlasseEnum.OD)
            {
                String Soort = "";
                String Opbouw = "";
                String Patroon = "";
                String MerkSerie = "";
                String Kenmerk = "";

                Gebouwmodel.GeefOnderdeelDeelObjecten(OnderdeelId, out Soort, out Patroon, out Opbouw, out MerkSerie, out Kenmerk);

                return IsDistributiesysteemKoeling(Soort, Patroon, MerkSerie, Kenmerk);
            }

            return false;
        }

        private bool IsDistributiesysteemKoeling(string Soort, string Patroon, string MerkSerie, string Kenmerk)
        {
            return ((Soort.ToLower() == "distributiesysteem koeling"));
        }

        /// <summary>
        /// Only OD instances are checked; delegates to an exact match on Soort.
        /// </summary>
        internal bool IsAfgiftesysteemKoeling(Guid OnderdeelId)
        {
            if (Gebouwmodel.GeefInstantieType(OnderdeelId) == DhDbKlasseEnum.OD)
            {
                String Soort = "";
                String Opbouw = "";
                String Patroon = "";
                String MerkSerie = "";
                String Kenmerk = "";

                Gebouwmodel.GeefOnderdeelDeelObjecten(OnderdeelId, out Soort, out Patroon, out Opbouw, out MerkSerie, out Kenmerk);

                return IsAfgiftesysteemKoeling(Soort, Patroon, MerkSerie, Kenmerk);
            }

            return false;
        }

        private bool IsAfgiftesysteemKoeling(string Soort, string Patroon, string MerkSerie, string Kenmerk)
        {
            return (Soort.ToLower() == "afgiftesysteem koeling");
        }

        #endregion
        #region warmtepomp

        /// <summary>
        /// Starts as false and becomes true only when all three steps succeed: the onderdeel is a
        /// warmtepomp, the "aandrijving" property can be read, and its value contains "sorptie".
        /// </summary>
        public bool IsSorptieWarmtepomp(Guid OnderdeelId)
        {
            bool gelukt = false;
            String Aandrijving = string.Empty;

            // The && stops early, so the property is read only for warmtepompen. The model is cast
            // to DhInstantiesModel because that is the type the extractor takes.
            if (IsWarmtepomp(OnderdeelId) && RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde(
                                (DhGebouwModel.DhInstantiesModel)Gebouwmodel, OnderdeelId, "aandrijving", out Aandrijving))
            {
                // Aandrijving is used only after the read reports success. Values such as
                // "Gasgestookte sorptie" match, ignoring case.
                gelukt = Aandrijving.ToLower().Contains("sorptie");
            }

            return gelukt;
        }

        /// <summary>
        /// No instance-type check is made. Any Soort containing "warmtepomp" counts, so longer
        /// names that include the word also match.
        /// </summary>
        public bool IsWarmtepomp(Guid OnderdeelId)
        {
            String Soort = "";
            String Opbouw = "";
            String Patroon = "";
            String MerkSerie = "";
            String Kenmerk = "";

            Gebouwmodel.GeefOnderdeelDeelObjecten(OnderdeelId, out Soort, out Patroon, out Opbouw, out MerkSerie, out Kenmerk);

            return IsWarmtepomp(Soort, Patroon, MerkSerie, Kenmerk);
        }

        private bool IsWarmtepomp(string Soort, string Patroon, string MerkSerie, string Kenmerk)
        {
            return Soort.ToLower().Contains("warmtepomp");
        }

        /// <summary>
        /// Decided by Opbouw alone; the model strings are read without a type check.
        /// </summary>
        internal bool IsWarmtepompboiler(Guid OnderdeelId)
        {
            String Soort = "";
            String Opbouw = "";
            String Patroon = "";
            String MerkSerie = "";
            String Kenmerk = "";

            Gebouwmodel.GeefOnderdeelDeelObjecten(OnderdeelId, out Soort, out Patroon, out Opbouw, out MerkSerie, out Kenmerk);

            return IsWarmtepompboiler(Soort, Opbouw, MerkSerie, Kenmerk);
        }

        private bool IsWarmtepompboiler(string Soort, string Opbouw, string MerkSerie, string Kenmerk)
        {
            return Opbouw.ToLower().Contains("warmtepompboiler");
        }

        /// <summary>
        /// Requires a BD that is a klimaatsysteem. Its strings are then read a second time for the
        /// Kenmerk test below.
        /// </summary>
        internal bool IsHybrideSysteem(Guid BouwdeelId)
        {
            if (Gebouwmodel.GeefInstantieType(BouwdeelId) == DhDbKlasseEnum.BD &&
                IsKlimaatsysteem(BouwdeelId))
            {
                String Soort = "";
                String Opbouw = "";
                String Patroon = "";
                String MerkSerie = "";
                String Kenmerk = "";

                Gebouwmodel.GeefBouwdeelDeelObjecten(BouwdeelId, out Soort, out Patroon, out Opbouw, out MerkSerie, out Kenmerk);

                return IsHybrideSysteem(Soort, Patroon, MerkSerie, Kenmerk);
            }

            return false;
        }
        private bool IsHybrideSysteem(string Soort, string Patroon, string MerkSerie, string Kenmerk)
        {
            // Only Kenmerk is read. Any Kenmerk containing "hybride", ignoring case, qualifies.
            return (Kenmerk.ToLower().Contains("hybride"));
        }
        #endregion

        /// <summary>
        /// Exact, case-insensitive match of Soort to "elektroboiler", with no instance-type check.
        /// </summary>
        public bool IsElektroboiler(Guid OnderdeelId)
        {
            String Soort = "";
            String Opbouw = "";
            String Patroon = "";
            String MerkSerie = "";
            String Kenmerk = "";

            Gebouwmodel.GeefOnderdeelDeelObjecten(OnderdeelId, out Soort, out Patroon, out Opbouw, out MerkSerie, out Kenmerk);

            return IsElektroboiler(Soort, Patroon, MerkSerie, Kenmerk);
        }

        private bool IsElektroboiler(string Soort, string Patroon, string MerkSerie, string Kenmerk)
        {
            return (Soort.ToLower() == "elektroboiler");
        }

        /// <summary>
        /// Uses the ruimtegroep strings (Soort, SoortType, Aantal, Kenmerk). Aantal is fetched but
        /// not passed on.
        /// </summary>
        internal bool IsWoonfunctie(Guid RuimtegroepId)
        {
            String Soort = "";
            String SoortType = "";
            String Aantal = "";
            String Kenmerk = "";

            Gebouwmodel.GeefRuimtegroepDeelObjecten(RuimtegroepId, out Soort, out SoortType, out Aantal, out Kenmerk);

            return IsWoonfunctie(Soort, SoortType, Kenmerk);
        }

        private bool IsWoonfunctie(string Soort, string SoortType, string Kenmerk)
        {
            // A logiesfunctie counts as a woonfunctie only when its SoortType is exactly "niet
            // gelegen in een logiesgebouw". Any other logiesfunctie returns false.
            return (Soort.ToLower() == "woonfunctie" ||
                    (Soort.ToLower() == "logiesfunctie" && SoortType.ToLower() == "niet gelegen in een logiesgebouw"));
        }

        /// <summary>
        /// Exact, case-insensitive match of the ruimtegroep Soort to "gemeenschappelijke functie".
        /// </summary>
        internal bool IsGemeenschappelijkeFunctie(Guid RuimtegroepId)
        {
            String Soort = "";
            String SoortType = "";
            String Aantal = "";
            String Kenmerk = "";

            Gebouwmodel.GeefRuimtegroepDeelObjecten(RuimtegroepId, out Soort, out SoortType, out Aantal, out Kenmerk);

            return IsGemeenschappelijkeFunctie(Soort, SoortType, Kenmerk);
        }

        private bool IsGemeenschappelijkeFunctie(string Soort, string SoortType, string Kenmerk)
        {
            return (Soort.ToLower() == "gemeenschappelijke functie");
        }

        /// <summary>
        /// True when the ruimtegroep Soort is one of the twelve names listed in the overload below.
        /// </summary>
        public bool IsGebruiksfunctie(Guid RuimtegroepId)
        {
            String Soort = "";
            String SoortType = "";
            String Aantal = "";
            String Kenmerk = "";

            Gebouwmodel.GeefRuimtegroepDeelObjecten(RuimtegroepId, out Soort, out SoortType, out Aantal, out Kenmerk);

            return IsGebruiksfunctie(Soort, SoortType, Kenmerk);
        }

        private bool IsGebruiksfunctie(string Soort, string SoortType, string Kenmerk)
        {
            // The list is an exact-match whitelist, so a name outside it, or a misspelt one, is
            // not a gebruiksfunctie.
            return (Soort.ToLower() == "bijeenkomstfunctie" ||
                    Soort.ToLower() == "celfunctie" ||
                    Soort.ToLower() == "gemeenschappelijke functie" ||
                    Soort.ToLower() == "gezondheidszorgfunctie" ||
                    Soort.ToLower() == "industriefunctie" ||
                    Soort.ToLower() == "kantoorfunctie" ||
                    Soort.ToLower() == "logiesfunctie" ||
                    Soort.ToLower() == "onderwijsfunctie" ||
                    Soort.ToLower() == "overige gebruiksfunctie" ||
                    Soort.ToLower() == "sportfunctie" ||
                    Soort.ToLower() == "winkelfunctie" ||
                    Soort.ToLower() == "woonfunctie");
        }

        /// <summary>
        /// No instance-type check is made. Any onderdeel whose Opbouw contains "naverwarmer",
        /// ignoring case, qualifies.
        /// </summary>
        internal bool HeeftNaverwarmer(Guid OnderdeelId)
        {
            String Soort = "";
            String Opbouw = "";
            String Patroon = "";
            String MerkSerie = "";
            String Kenmerk = "";

            Gebouwmodel.GeefOnderdeelDeelObjecten(OnderdeelId, out Soort, out Patroon, out Opbouw, out MerkSerie, out Kenmerk);

            return Opbouw.ToLower().Contains("naverwarmer");
        }
        #endregion
    }
}
