/*
 * Picks the default material value for a material block from a bitmask of allowed options.
 * BepaalDefaultKeuze walks the block's options in index order and checks each option's status for
 * the typology, using the standard typology's entry when a status says AlsStandaard. It turns the
 * chosen option's default material into a byte through WoonConnectGraphHelper. An option that is
 * both default and allowed wins; otherwise an allowed option with a default material supplies a
 * fallback. GeenDefault, given by the caller, marks "no default".
 */
using System.Linq;
using LorsaLin;
using CylaZo.BlokDefinitie;

namespace CylaZo.WoonConnectGraph.NodeEvaluators
{
    public class NodeDefaultKeuzeBepalerMaterialen : IDefaultKeuzeBepaler
    {
        public byte GeenDefault { get; private set; }

        public Materiaalbrok Materiaalbrok { get; private set; }

        public Woning Definitie { get; private set; }

        public NodeDefaultKeuzeBepalerMaterialen(Materiaalbrok materiaalbrok, Woning definitie, byte geenDefault)
        {
            Materiaalbrok = materiaalbrok;
            Definitie = definitie;
            GeenDefault = geenDefault;
        }

        public byte BepaalDefaultKeuze(byte typologie)
        {
            // 0xffff marks the lowest sixteen bits as possible; after the shift in the overload,
            // fifteen option bits (0x7fff) remain.
            return this.BepaalDefaultKeuze(0xffff, typologie);
        }

        public byte BepaalDefaultKeuze(uint MogelijkeSets, byte typologie)
        {
            var mogelijkeSets = MogelijkeSets;
            var definititeTypologie = typologie;

            // When typology overrides are not allowed at all levels, a nested block (one with a
            // parent) is judged by typology 0 only.
            if (!Definitie.TypologieOverridesOpAlleNiveaus)
            {
                if (Materiaalbrok.Parent != null)
                {
                    definititeTypologie = 0;
                }
            }

            // Zero sets is a caller error. A mask of exactly 1 has only the lowest bit set, which
            // the shift below discards, so the result is 0.
            if (mogelijkeSets == 0)
            {
                throw new LorsaLin.DhException("De functie BepaalDefaultKeuze dient aangeroepen te worden met minimaal een mogelijke set");
            }
            else if (mogelijkeSets == 1)
            {
                return 0;
            }

            // Stap 1: Bepaal dat is toegestaan
            var bitsetAanAllowed = mogelijkeSets >> 1;

            // The lowest bit of mogelijkeSets has been shifted away before the options are tested,
            // e.g. 0b1010 becomes 0b101.
            var defaultWaarde = GeenDefault;

            var eersteToegestaneMateriaal = (Materiaal)null;
            
            // The loop ends once ToBit(i) exceeds the whole allowed mask, or earlier at the
            // option-count check.
            for (int i = 0; i.ToBit() <= bitsetAanAllowed; i++)
            {

                // Running past the option list resets the result to GeenDefault, which drops any
                // fallback taken from an earlier option.
                if (i >= Materiaalbrok.Opties.Count())
                {
                    defaultWaarde = GeenDefault;
                    break;
                }

                var flag = (uint)(i.ToBit()) & bitsetAanAllowed;
                if (flag > 0)
                {
                    // De optie is toegestaan. Nu kijken of het de default is
                    var materiaalbrokOptie = Materiaalbrok.Opties[i];

                    // De optie in kwestie is toegestaan.
                    if (eersteToegestaneMateriaal == null)
                    {
                        // Als dit de eerste toegestane optie is: dan dit materiaal onthouden
                        if (IsOptieToegestaanVoorTypologie(materiaalbrokOptie, Definitie, definititeTypologie))
                        {
                            eersteToegestaneMateriaal = materiaalbrokOptie.MateriaalSet.Materialen.FirstOrDefault();
                        }
                    }

                    // A default-and-allowed option ends the search at once, so the first such
                    // option in index order wins.
                    if (IsOptieDefaultVoorTypologie(materiaalbrokOptie, Definitie, definititeTypologie))
                    {
                        // De optie is default. Nu kijken wat er bij de type mat staat als default
                        defaultWaarde = GetWaardeVanDefaultMateriaal(materiaalbrokOptie);
                        break;
                    }
                    else if (defaultWaarde == GeenDefault)
                    {
                        // The fallback is set only while no value is held yet, so the first
                        // allowed option whose default material yields a value keeps it.
                        defaultWaarde = GetWaardeVanDefaultMateriaal(materiaalbrokOptie);
                    }

                }
            } // for each

            return defaultWaarde;

        }

        private bool IsOptieDefaultVoorTypologie(MateriaalbrokOptie optie, Woning definitie, byte typologie)
        {
            var teCheckenTypologieStatus = GetTeCheckenTypologieStatus(optie, definitie, typologie);
            // Both flags must hold: a status marked default but not allowed does not count as
            // default.
            return teCheckenTypologieStatus.IsDefault && teCheckenTypologieStatus.IsToegestaan;
        }

        private bool IsOptieToegestaanVoorTypologie(MateriaalbrokOptie optie, Woning definitie, byte typologie)
        {
            var teCheckenTypologieStatus = GetTeCheckenTypologieStatus(optie, definitie, typologie);

            return teCheckenTypologieStatus.IsToegestaan;
        }

        /// <summary>
        /// Uses the same nesting rule as BepaalDefaultKeuze, but based on the option's grandparent.
        /// StatusPerTypologie is read by position, so typologie is an index into its entries.
        /// </summary>
        private TypologieStatus GetTeCheckenTypologieStatus(MateriaalbrokOptie optie, Woning definitie, byte typologie)
        {
            if (!definitie.TypologieOverridesOpAlleNiveaus)
            {
                if (optie.Parent.Parent != null)
                {
                    typologie = 0;
                }
            }

            var statusPerTypologie = optie.StatusPerTypologie.ElementAt(typologie).Value;
            if (statusPerTypologie.AlsStandaard)
            {
                statusPerTypologie = optie.StatusPerTypologie.FirstOrDefault(v => v.Key.IsStandaard).Value;
            }
            return statusPerTypologie;
        }

        private byte GetWaardeVanDefaultMateriaal(MateriaalbrokOptie materiaalbrokOptie)
        {
            // Returns GeenDefault when the option has no default material.
            byte waarde = GeenDefault;
            var standaardMateriaal = materiaalbrokOptie.DefaultMateriaal;
            if (standaardMateriaal != null)
            {
                waarde = Helpers.WoonConnectGraphHelper.GeefByteWaardeVanMateriaalInMateriaalbrok(Materiaalbrok, standaardMateriaal);
            }
            return waarde;
        }

    }
}
