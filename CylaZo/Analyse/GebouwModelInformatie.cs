/*
 * Groups a building model with its WuidInformatie list, a composition key, SnuffelInformatie, a
 * success flag and three durations into one object.
 */
using CYMELIA;
using DhGebouwModel;
using Regelgeving;
using System.Collections.Generic;

namespace CylaZo.Analyse
{
    public class GebouwModelInformatie
    {
        public DhGebouwModel.DhGebouwModel GebouwModel { get; private set; }
        public List<WuidInformatie> Wuids { get; private set; }
        public string SamenstellingSleutel { get; set; }
        /// <summary>
        /// The constructor does not set this, so it starts as false.
        /// </summary>
        public bool AllesGoedGegaan { get; set; }
        public SnuffelInformatie SnuffelInformatie { get; }
        public double DuurSnuffel { get; }
        public double DuurMaak { get; }
        public double DuurInfo { get; }

        /// <summary>
        /// The list is stored by reference, not copied, and the durations default to zero.
        /// </summary>
        public GebouwModelInformatie(DhGebouwModel.DhGebouwModel gebouwModel, List<WuidInformatie> wuids, string samenstellingSleutel, SnuffelInformatie snuffelInformatie, double duurMaak = 0.0f, double duurSnuffel = 0.0f, double duurInfo = 0.0)
        {
            GebouwModel = gebouwModel;
            Wuids = wuids;
            SamenstellingSleutel = samenstellingSleutel;
            SnuffelInformatie = snuffelInformatie;
            DuurMaak = duurMaak;
            DuurSnuffel = duurSnuffel;
            DuurInfo = duurInfo;
        }
    }
}
