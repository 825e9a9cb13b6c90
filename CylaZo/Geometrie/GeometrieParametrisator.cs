using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;

using Common.Logging;

using LorsaLin;
using DhGeometrie;

using CylaZo.BlokDefinitie;

namespace CylaZo.Geometrie
{
    /// <summary>
    /// Applies user parameter choices to a geometry. It gives back a new parametrised geometry, the
    /// unchanged input, or null when parametrising throws.
    /// </summary>
    public class GeometrieParametrisator
    {
        private static readonly ILog m_Logger = LogManager.GetLogger<GeometrieParametrisator>();

        /// <summary>
        /// Parametriseer de deelmodel-geometrie voor een recept met de door de gebruiker gekozen parameters.
        /// </summary>
        /// <param name="geometrie">De af te beelden geometrie</param>
        /// <param name="gebruikteParameters">De parameters die de geometrie gebruikt.</param>
        /// <param name="parametrisatieKeuzes">De keuzes voor de parameters, opgegeven door de gebruiker in de GUI.</param>
        /// <param name="parameterMappings">De parameter mappings van de blok-definitie van deze geometrie. Gebruikt voor de mapping wuid->wuww.</param>
        /// <param name="relatie">De relatie verwijzend naar de geometrie, gebruikt bij het maken van een log-melding bij problemen.</param>
        public static DhGeGeometrie ParametriseerGeometrie(DhGeGeometrie geometrie, List<string> gebruikteParameters, Dictionary<string, double> parametrisatieKeuzes, IEnumerable<ParameterMapping> parameterMappings, string relatie = "")
        {
            // Parametrising happens only if at least one used parameter, after mapping, has a user
            // choice. Otherwise the input geometry is returned unchanged.
            if (gebruikteParameters.Any(param => parametrisatieKeuzes.ContainsKey(parameterMappings.GeefMapping(param))))
            {
                // parametriseer geometrie
                var geometrieParameters = new DhGeGeometrie();
                foreach (var voorkomen in geometrie.Parameters.Cast<DhGeParameter>())
                {
                    // The choice is looked up under the mapped name, but the new parameter keeps
                    // the geometry's own name so that it matches during parametrising.
                    string naamVoorkomen = parameterMappings.GeefMapping(voorkomen.Naam);
                    if (parametrisatieKeuzes.ContainsKey(naamVoorkomen))
                    {
                        // We parametriseren op de oorspronkelijke naam van de parameter.
                        if (voorkomen.WaardeType == eItemWaardeType.DhString)
                        {
                            geometrieParameters.Parameters.Add(new DhGeParameter(voorkomen.Naam, voorkomen.WaardeType, parametrisatieKeuzes[naamVoorkomen].ToString()));
                        }
                        else
                        {
                            geometrieParameters.Parameters.Add(new DhGeParameter(voorkomen.Naam, voorkomen.WaardeType, parametrisatieKeuzes[naamVoorkomen]));
                        }
                    }
                }

                DhResultaat res = null;
                try
                {
                    res = geometrieParameters.Parametriseer(geometrie);
                }
                catch
                {
                    // Any exception is logged as a disallowed parametrisation, and null is
                    // returned instead of a geometry. Callers must handle null.
                    m_Logger.ErrorFormat("Geometrie {0} wordt in recept geparametriseerd. Dit is niet toegestaan", relatie);
                    return null;
                }

                if (res.Resultaat)
                {
                    return geometrieParameters;
                }

                // On a failed result, the original unparametrised geometry is returned after the
                // warning.
                m_Logger.WarnFormat("Fout bij parametriseren geometrie {0}: {1}", relatie, res.Melding);
            }

            return geometrie;
        }
    }
}
