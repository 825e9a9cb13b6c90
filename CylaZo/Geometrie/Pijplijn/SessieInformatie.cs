/*
 * Bundles a dwelling instance with its session and session manager, and captures that session's
 * parametrisation choices for the instance.
 */
using CylaZo.BlokDefinitie;
using CylaZo.Sessie;
using CylaZo.WoningInstantie;
using System.Collections.Generic;

namespace CylaZo.Geometrie.Pijplijn
{
    internal class SessieInformatie
    {
        public SessieInformatie(WoningInstantie.WoningInstantie woningInstantie, Sessie.Sessie sessie, SessieManager sessieManager)
        {
            WoningInstantie = woningInstantie;
            Sessie = sessie;
            SessieManager = sessieManager;

            // Computed once here, so later changes to the session are not reflected in this
            // dictionary.
            ParametrisatieKeuzes = sessie.GeefParametrisatieKeuzes(woningInstantie);
        }

        public WoningInstantie.WoningInstantie WoningInstantie { get; }

        public Sessie.Sessie Sessie { get; }

        public SessieManager SessieManager { get; }

        public Dictionary<string, double> ParametrisatieKeuzes { get; }
    }
}
