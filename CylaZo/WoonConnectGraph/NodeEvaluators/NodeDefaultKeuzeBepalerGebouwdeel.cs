/*
 * Picks the default choice slot of a gebouwdeel node for each typology. The constructor fills a
 * cache by running the mask-based BepaalDefaultKeuze with a wide mask, once for each typology
 * index counted on the first option. The single-argument overload only reads that cache. A nested
 * gebouwdeel without overrides on all levels always uses typology 0. An option counts as default
 * when its status is both default and allowed; if its status defers, the standard typology's
 * status is used instead. When several options qualify, the first one is kept and the others are
 * logged.
 */
using System.Collections.Generic;
using System.Linq;
using Common.Logging;
using CylaZo.BlokDefinitie;
using CylaZo.WoonConnectGraph.Helpers;

namespace CylaZo.WoonConnectGraph.NodeEvaluators
{
    public class NodeDefaultKeuzeBepalerGebouwdeel : IDefaultKeuzeBepaler
    {
        #region Properties

        #region GeenDefault
        /// <summary>
        /// Returned when no option qualifies; the gebouwdeel factory passes 255.
        /// </summary>
        public byte GeenDefault { get; private set; }
        #endregion

        #region Gebouwdeel
        public Gebouwdeel Gebouwdeel { get; private set; }
        #endregion

        #region Definitie
        public Woning Definitie { get; private set; }
        #endregion

        #region Tag
        public string Tag { get; private set; }
        #endregion

        #endregion

        /// <summary>
        /// Maps typology index to default slot; filled once in the constructor.
        /// </summary>
        private Dictionary<byte, byte> mDefaultKeuzeCache = new Dictionary<byte, byte>();

        private const bool mCheckMeerDan1Default = true;

        #region Constructor
        public NodeDefaultKeuzeBepalerGebouwdeel(Gebouwdeel gebouwdeel, Woning definitie, byte geenDefault, string tag)
        {
            Gebouwdeel = gebouwdeel;
            Definitie = definitie;
            GeenDefault = geenDefault;
            Tag = tag;
            // Must run last, because VulCache reads Gebouwdeel, Definitie and GeenDefault.
            VulCache();
        }

        private ILog m_Logger = LogManager.GetLogger<NodeDefaultKeuzeBepalerGebouwdeel>();
        #endregion

        #region BepaalDefaultKeuze

        #region BepaalDefaultKeuzeVoorTypologie
        public byte BepaalDefaultKeuze(byte typologie)
        {
            return BepaalDefaultKeuzeUitCache(typologie);
        }

        private byte BepaalDefaultKeuzeUitCache(byte typologie)
        {
            byte effectieveTypologie = typologie;
            if (!Definitie.TypologieOverridesOpAlleNiveaus && Gebouwdeel.Parent != null)
            {
                effectieveTypologie=0;
            }
            
            // Throws KeyNotFoundException for a typology VulCache did not add, which means any
            // typology when the gebouwdeel has no options.
            return mDefaultKeuzeCache[effectieveTypologie];
        }

        private void VulCache()
        {
            mDefaultKeuzeCache.Clear();
            if(Gebouwdeel.Opties.Any())
            {
                // The count comes from the first option only. Other options are read by position
                // later, so each needs at least this many statuses.
                var aantalTypologien = Gebouwdeel.Opties.First().StatusPerTypologie.Count();
                for (int i = 0; i < aantalTypologien; i++)
                {
                    var typologie = WoonConnectGraphExtensions.ToByte(i);
                    // Uses the mask-based overload with the mask 65535, so every option up to the
                    // mask's width is a candidate.
                    mDefaultKeuzeCache.Add(typologie, BepaalDefaultKeuze(65535u, typologie));
                }
            }
        }
        #endregion

        #region BepaalDefaultKeuzeVoorTypologieEnMogelijkeOpties
        public byte BepaalDefaultKeuze(uint MogelijkeOpties, byte typologie)
        {
            byte effectieveTypologie = typologie;
            if (!Definitie.TypologieOverridesOpAlleNiveaus && Gebouwdeel.Parent != null)
            {
                effectieveTypologie = 0;
            }
            // Bit 0 is the no-choice slot; after the shift, bit i stands for option i. Example:
            // mask 0b0110 becomes 0b011, so options 0 and 1 are checked.
            uint mogelijkeOpties = MogelijkeOpties >> 1; // eerste bit is niet gekozen
            byte result = GeenDefault;
            // The loop stops once the bit for i exceeds the remaining mask, because no higher
            // option can then be set.
            for (int i = 0; WoonConnectGraphExtensions.ToBit(i) <= mogelijkeOpties; ++i)
            {
                // Stops once the mask points past the last option, keeping the default found so far.
                if (i >= Gebouwdeel.Opties.Count())
                {
                    break;
                }

                if (((WoonConnectGraphExtensions.ToBit(i)) & mogelijkeOpties) > 0)
                {
                    var optie = Gebouwdeel.Opties[i];
                    if (IsOptieDefaultVoorTypologie(optie, effectieveTypologie))
                    {
                        // Only the first qualifying option sets the result; later ones are only
                        // reported.
                        if (result != GeenDefault) 
                        {
                            m_Logger.WarnFormat("Meer dan 1 default optie gevonden in gebouwdeel: '{0}' optie: '{1}' typology: '{2}' graph: '{3}'", 
                                Gebouwdeel.Naam, optie.Naam, 
                                optie.StatusPerTypologie.ElementAt(effectieveTypologie).Key.Naam, Tag);
                        }
                        else
                        {
                            // The result is the slot value from the helper, not the loop index.
                            result = GetWaardeVanDefaultOptie(optie);
                        }
                    }
                }

            }

            return result;
        }

        private bool IsOptieDefaultVoorTypologie(GebouwdeelOptie optie, byte typologie)
        {
            byte effectieveTypologie = typologie;
            if (!Definitie.TypologieOverridesOpAlleNiveaus && Gebouwdeel.Parent != null)
            {
                effectieveTypologie = 0;
            }
            // Statuses are read by position, so the order of StatusPerTypologie must match the
            // typology numbering.
            TypologieStatus status = optie.StatusPerTypologie.ElementAt(effectieveTypologie).Value;
            if (status.AlsStandaard)
            {
                // A status marked AlsStandaard is replaced by the status of the typology flagged
                // IsStandaard.
                status = optie.StatusPerTypologie.FirstOrDefault(v => v.Key.IsStandaard).Value;
            }
            
            return (status.IsDefault && status.IsToegestaan);
        }

        private byte GetWaardeVanDefaultOptie(GebouwdeelOptie gebouwdeelOptie)
        {
            return WoonConnectGraphHelper.GeefByteWaardeVanOptieInGebouwdeel(Gebouwdeel, gebouwdeelOptie);
        }
        #endregion

        #endregion
    }
}
