using System;
using Regelgeving.CommonData;
using GalreLin;
using Regelgeving.NTA8800Data;
using LorsaLin;
using DorviNo;
using DhGebouwModel;
using Regelgeving.Common;

namespace Regelgeving.NTA8800
{
    public class HumidificationAnalysis
    {
        private const string cNTA8800 = "NTA8800";
        private const string cNTA8800ANALYSIS = "bevochtiging analyse";
        #region Extracting humidification system
        /// <summary>
        /// Get all information for humidification.
        /// </summary>
        /// <param name="Model">Reference to the model.</param>
        /// <param name="SystemIds">All systems.</param>
        /// <param name="Result">Result from the data extraction.</param>
        /// <returns>Information for humidification. Returns an empty instance if there is no humidification.</returns>
        internal static Humidification CollectHumidificationSystem(DhInstantiesModel Model, DhBasisGuidLijst SystemIds, RegelgevingValidatie Result)
        {
            // Stays an empty instance when no system has a humidification relation, so callers
            // never receive null.
            var HumidificationDevice = new Humidification();
            // Every system overwrites the result when it has a humidifier, so with several
            // humidifiers only the last one in SystemIds is kept.
            foreach (Guid lSystem in SystemIds)
            {
                var lHumidificationId = SystemAnalysis.GetRelationId(Model, lSystem, RelationIds.AirHumidification);
                if (lHumidificationId != Guid.Empty)
                {
                    // The property-set name is the type text that decides whether the generator is
                    // electric or not.
                    var lType = Model.GeefInstantieDeelObjectNaam(lHumidificationId, DhDbKlasseEnum.BDTPPropertySet);
                    var lSubType = Analysis.ReadPropertyString(Model, lHumidificationId, PropertyIds.SubPartType, "");
                    var lGeneratorType = DetermineGeneratorType(lType);
                    var lHumidificationType = DetermineHumidificationType(lSubType);
                    // Latent heat recovery comes from the implementation property, not from the
                    // type or subtype text.
                    var lHeatRecoveryType = DetermineHeatRecovery(Model, lHumidificationId);

                    HumidificationDevice = new Humidification
                    {
                        Description = Model.GeefInstantieNaam(lHumidificationId),
                        eta_H_hum = Analysis.ReadPropertyDouble(Model, lHumidificationId, PropertyIds.SubPartEfficiency, 0, true),
                        TypeOfGenerator = lGeneratorType,
                        TypeOfHumidification = lHumidificationType,
                        TypeOfLatentHeatRecovery = lHeatRecoveryType
                    };
                }
            }
            return HumidificationDevice;
        }

        /// <summary>
        /// Figure out the type of energy source for the humidifier.
        /// </summary>
        /// <param name="TypeStr">String containing the type of humidifier as denominated in D-Haeb.</param>
        /// <returns>Type of energy source.</returns>
        private static TypeOfGenerator DetermineGeneratorType(string TypeStr)
        {
            // Contains is case-sensitive here, so the text must match in lower case; anything else
            // counts as electric.
            if (TypeStr.Contains("niet elektrisch"))
            {
                return TypeOfGenerator.NonElectric;
            }
            // else cheerfully return default which is electric
            return TypeOfGenerator.Electric;
        }

        /// <summary>
        /// Based on the string (which is indirectly linked to a type object) determine the type of demand for humdification.
        /// </summary>
        /// <param name="TypeStr">Type of humidification.</param>
        /// <returns>Type of humidification.</returns>
        private static TypeOfHumidification DetermineHumidificationType(string TypeStr)
        {
            // The order of these checks matters: the first substring that matches wins.
            if (TypeStr.Contains("ultrasoon")) { return TypeOfHumidification.Ultrasone; }
            if (TypeStr.Contains("stoom")) { return TypeOfHumidification.Steam; }
            if (TypeStr.Contains("water")) { return TypeOfHumidification.Water; }

            // An unknown or empty subtype falls back to ultrasonic, the same result as an explicit
            // ultrasonic match.
            return TypeOfHumidification.Ultrasone;
        }

        /// <summary>
        /// Only an implementation text containing "met vochtterugwinning" counts as recovery; empty
        /// or unknown text counts as no recovery.
        /// </summary>
        private static TypeOfLatentHeatRecovery DetermineHeatRecovery(DhInstantiesModel Model, Guid HumidificationId)
        {
            var lType = Analysis.ReadPropertyString(Model, HumidificationId, PropertyIds.SubPartImplementation, "");
            if (lType.Contains("met vochtterugwinning")) return TypeOfLatentHeatRecovery.WithHumidityRecovery;
            else return TypeOfLatentHeatRecovery.WithoutHumidityRecovery;
        }
        #endregion Extracting humidification system

        #region Handling messages
        /// <summary>
        /// Generate an error.
        /// </summary>
        /// <param name="Message">Error message</param>
        /// <param name="InstanceId">InstanceID for the error</param>
        /// <returns>Returns an error instance</returns>
        private static RegelgevingValidatieItem GenerateError(string Message, object InstanceId = null)
        {
            // These items are only returned; the caller has to add them to a validation result
            // itself.
            return new RegelgevingValidatieItem(ValidatieResultaatEnum.Fout, Message, cNTA8800, cNTA8800ANALYSIS, InstanceId);
        }

        /// <summary>
        /// Generate a warning
        /// </summary>
        /// <param name="Message">Warning message</param>
        /// <param name="InstanceId">InstanceID for the warning</param>
        /// <returns>Returns an warning instance</returns>
        private static RegelgevingValidatieItem GenerateWarning(string Message, object InstanceId = null)
        {
            return new RegelgevingValidatieItem(ValidatieResultaatEnum.Waarschuwing, Message, cNTA8800, cNTA8800ANALYSIS, InstanceId);
        }
        #endregion Handling messages
    }
}
