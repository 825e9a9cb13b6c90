/*
 * Declares a three-valued enum nested in the partial Snuffelaar class, and a read-only result type
 * that pairs a success flag with eight durations. All properties are set once in the constructor,
 * so a result never changes after creation.
 */
using Common.Logging;

using DhObject;
using DhGebouwModel;
using CylaZo;
using DhGeometrie;
using DhGeometrieBewerkingen;
using FenleRex;
using TelroRix;
using DhStramien;
using DhEval;
using DhDocument;
using ElriTra;

namespace CylaZo.Analyse
{
    public partial class Snuffelaar
    {
        #region Enums

        /// <summary>
        /// GeenToestel is the first member, so it is the value of default(ToestelType) and of
        /// unassigned fields.
        /// </summary>
        public enum ToestelType
        {
            GeenToestel,
            Tappunt,
            Opwekking
        }

        #endregion
    }

    public class SnuffelInformatie
    {
        #region Properties

        public bool Gelukt { get; }
        /// <summary>
        /// No unit is fixed here; each duration is stored exactly as passed.
        /// </summary>
        public double DuurInstantieAdministratie { get; }
        public double DuurPlaatsingsInfo { get; }
        public double DuurSmarkKoppelingen { get; }
        public double DuurWuidKoppelingen { get; }
        public double DuurLoggen { get; }
        public double DuurKoppelingenVerwerken { get; }
        public double DuurTransmissiesBerekenen { get; }
        public double DuurPvPanelenKoppelen { get; }

        #endregion
        /// <summary>
        /// Each read builds a new instance with Gelukt false and every duration 0.
        /// </summary>
        static public SnuffelInformatie Mislukt => new SnuffelInformatie(false, 0, 0,0,0,0,0,0,0);

        /// <summary>
        /// All durations are double and positional, so swapping two arguments still compiles.
        /// </summary>
        public SnuffelInformatie(bool gelukt, double duurInstantieAdministratie, double duurPlaatsingsInfo, double duurSmarkKoppelingen,
                                              double duurWuidKoppelingen, double duurLoggen, double duurKoppelingenVerwerken, 
                                              double duurTransmissiesBerekenen, double duurPvPanelenKoppelen)
        {
            Gelukt = gelukt;

            DuurInstantieAdministratie = duurInstantieAdministratie;
            DuurPlaatsingsInfo = duurPlaatsingsInfo;
            DuurSmarkKoppelingen = duurSmarkKoppelingen ;
            DuurWuidKoppelingen = duurWuidKoppelingen;
            DuurLoggen = duurLoggen;
            DuurKoppelingenVerwerken = duurKoppelingenVerwerken;
            DuurTransmissiesBerekenen = duurTransmissiesBerekenen;
            DuurPvPanelenKoppelen = duurPvPanelenKoppelen;
        }

        

    }
}
