/*
 * Turns a building model into an energy-performance XML export, and provides numeric helpers that
 * reduce model parts to averages, percentages and formatted strings. WriteXML runs obstruction and
 * overhang calculations on the model, analyses it into an NTA8800Building, sets the
 * existing-building flag, then runs the calculation and the XML writer that match the requested
 * version (1, 2 or 3). The averaging helpers weight each part by its area and return 0 when the
 * total area is not positive. FindOrAddCertificate keeps a list of certificates that are numbered
 * in the order they are added.
 */
using LorsaLin;
using DorviNo;
using DhGebouwModel;
using Regelgeving.Common;
using Regelgeving.CommonData;
using Regelgeving.NTA8800;
using Regelgeving.NTA8800Data;
using Regelgeving.NTA8800Data.Enums;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Xml.Serialization;

namespace Regelgeving.Export
{
    internal class BCRGCertificate
    {
        #region Constructoren

        /// <summary>
        /// Strings start empty and Values starts as an empty dictionary, so a new certificate can
        /// be filled in without null checks.
        /// </summary>
        internal BCRGCertificate()
        {
            Id = 0;
            Title = string.Empty;
            DocumentId = string.Empty;
            Publisher = string.Empty;
            Remarks = string.Empty;
            Values = new Dictionary<string, double>();
        }

        #endregion

        #region Properties

        internal int Id { get; set; }
        internal string Title { get; set; }
        internal string DocumentId { get; set; }
        internal string Publisher { get; set; }
        internal string Remarks { get; set; }
        internal Dictionary<string, double> Values { get; set; }
        #endregion
    }

    public static class XmlExportNTA8800
    {
        /// <summary>
        /// Builds a new Version from a fixed string on each call.
        /// </summary>
        internal static Version GiveAppVersion()
        {
            return new Version("2024.2.0.2");
        }

        /// <summary>
        /// Returns false when the file name is null or empty, or when versionNTA8800 is not 1, 2 or
        /// 3. Otherwise returns true once the calculation and writer for that version have run.
        /// </summary>
        public static bool WriteXML(DhGebouwModel.DhGebouwModel buildingModel, bool existingBuilding, string fullFilename, bool overwrite = true, int versionNTA8800 = 1)
        {
            if (!string.IsNullOrEmpty(fullFilename) == false)
                return false;

            RegelgevingBerekeningen regBerekeningen = new RegelgevingBerekeningen { Gebouwmodel = buildingModel };
            // Obstruction and overhang calculations run first, on the same model that is then
            // analysed and written below.
            regBerekeningen.BerekenAlleBelemmeringenEnOverstekken();

            RegelgevingValidatie validatie;

            // Gebouwbeschrijving opstellen op grond van Dhmodel
            Guid guid = Guid.Empty;
            // The analysis is given an empty Guid and builds the calculation building from the
            // model.
            NTA8800Building calculationBuilding = Regelgeving.NTA8800.BuildingAnalysis.AnalyseBuildingModel(buildingModel, guid, out validatie);
            calculationBuilding.Description = calculationBuilding.Description;

            if (true == existingBuilding)
            {
                calculationBuilding.ExistingBuilding = true;
            }
            else
            {
                calculationBuilding.ExistingBuilding = false;
            }

            // Rekengang afhankelijk van versie gebruiken

            if (versionNTA8800 == 1)
            {
                // Each version pairs its own calculation with its own writer. The calculation runs
                // on calculationBuilding before that same object is passed to the writer.
                CalculationTotal.CalculateBuildingEnergy(calculationBuilding, buildingModel, null, null);

                GeneriekeXML40.XMLv40.WriteXMLv40(buildingModel, fullFilename, overwrite, versionNTA8800, calculationBuilding);
            }
            else if (versionNTA8800 == 2)
            {
                CalculationTotalV2.CalculateBuildingEnergy(calculationBuilding, buildingModel, null, null);

                GeneriekeXML41.XMLv41.WriteXMLv41(buildingModel, fullFilename, overwrite, versionNTA8800, calculationBuilding);
            }
            else if (versionNTA8800 == 3)
            {
                CalculationTotalV3.CalculateBuildingEnergy(calculationBuilding, buildingModel, null, null);

                GeneriekeXML42.XMLv42.WriteXMLv42(buildingModel, fullFilename, overwrite, versionNTA8800, calculationBuilding);
            }
            else
            {
                // An unknown version is only detected here, after the analysis has already run,
                // and neither calculation nor writer is called.
                return false;
            }

            return true;
        }

        /// <summary>
        /// Looks up a certificate by DocumentId, or appends a new one with Id = Count + 1. For
        /// example, with two certificates in the list a new one gets Id 3. Added tells the caller
        /// whether a new entry was created.
        /// </summary>
        internal static BCRGCertificate FindOrAddCertificate(List<BCRGCertificate> UsedCertificates, string CertificateCode, out bool Added)
        {
            Added = false;
            BCRGCertificate cert = UsedCertificates.Find(c => c.DocumentId == CertificateCode);
            if (cert == null)
            {
                cert = new BCRGCertificate();
                cert.Id = UsedCertificates.Count + 1;
                cert.DocumentId = CertificateCode;
                UsedCertificates.Add(cert);
                Added = true;
            }
            return cert;
        }

        /// <summary>
        /// Area-weighted q_v10 over the calculation zones of every climate zone, rounded with
        /// Afronden3. For example, zones of 100 m² at 0.5 and 50 m² at 2.0 give (50 + 100) / 150 =
        /// 1.0.
        /// </summary>
        internal static double CalculateAverageQv10(NTA8800Building calculationBuilding)
        {
            double totalArea = 0;
            double sum = 0;
            foreach (CalculationZone calcZone in calculationBuilding.ClimateZones.SelectMany(c => c.CalculationZones))
            {
                totalArea += calcZone.A_g;
                sum += calcZone.A_g * calcZone.q_v10;
            }

            if (totalArea > 0)
                return Extensions.Afronden3(sum / totalArea);

            return 0d;
        }

        /// <summary>
        /// Share of window area that has sunblinds, as a percentage string formatted with the
        /// ToString(0) extension. For example, 6 m² with blinds out of 10 m² gives 60.
        /// </summary>
        internal static string CalculateShadingPercentage(List<NTA8800Window> windows)
        {
            double sumWindowsSunblinds = windows.Where(w => w.SunBlinds != SunBlinds.None).Sum(w => w.A);
            double sumWindows = windows.Sum(w => w.A);
            if (sumWindows > 0)
                return (sumWindowsSunblinds / sumWindows * 100).ToString(0);
            return "0";
        }

        /// <summary>
        /// The denominator is facade area plus window area. For example, 20 m² of windows and 80 m²
        /// of facade give 20 / 100 = 20%. Returns "0" whenever the facade area is zero, even when
        /// windows exist.
        /// </summary>
        internal static string CalculateWindowPercentage(List<NTA8800Window> windows, List<EnvelopePart> facades)
        {
            double sumWindows = windows.Sum(w => w.A);
            double sumFacades = facades.Sum(f => f.A);
            if (sumFacades > 0)
                return (sumWindows / (sumFacades + sumWindows) * 100).ToString(0);
            return "0";
        }

        /// <summary>
        /// Area-weighted Rc rounded with Afronden2. An empty list, or a total area of zero, gives
        /// 0.
        /// </summary>
        internal static double CalculateAverageRc(List<EnvelopePart> parts)
        {
            double totalArea = 0;
            double sum = 0;
            foreach (EnvelopePart part in parts)
            {
                totalArea += part.A;
                sum += part.A * part.Rc;
            }

            if (totalArea > 0)
                return Extensions.Afronden2(sum / totalArea);
            return 0d;
        }

        /// <summary>
        /// Same area weighting as the envelope-part overload, applied to floors.
        /// </summary>
        internal static double CalculateAverageRc(List<NTA8800Floor> parts)
        {
            double totalArea = 0;
            double sum = 0;
            foreach (NTA8800Floor part in parts)
            {
                totalArea += part.A;
                sum += part.A * part.Rc;
            }

            if (totalArea > 0)
                return Extensions.Afronden2(sum / totalArea);
            return 0d;
        }

        /// <summary>
        /// Area-weighted U of envelope parts, rounded with Afronden2.
        /// </summary>
        internal static double CalculateAverageU(List<EnvelopePart> parts)
        {
            double totalArea = 0;
            double sum = 0;
            foreach (EnvelopePart part in parts)
            {
                totalArea += part.A;
                sum += part.A * part.U;
            }

            if (totalArea > 0)
                return Extensions.Afronden2(sum / totalArea);
            return 0d;
        }

        /// <summary>
        /// Area-weighted U of windows.
        /// </summary>
        internal static double CalculateAverageU(List<NTA8800Window> parts)
        {
            double totalArea = 0;
            double sum = 0;
            foreach (NTA8800Window part in parts)
            {
                totalArea += part.A;
                sum += part.A * part.U;
            }

            if (totalArea > 0)
                return Extensions.Afronden2(sum / totalArea);
            return 0d;
        }

        /// <summary>
        /// Area-weighted g_gl of windows, rounded with Afronden2.
        /// </summary>
        internal static double CalculateAverageG(List<NTA8800Window> parts)
        {
            double totalArea = 0;
            double sum = 0;
            foreach (NTA8800Window part in parts)
            {
                totalArea += part.A;
                sum += part.A * part.g_gl;
            }

            if (totalArea > 0)
                return Extensions.Afronden2(sum / totalArea);
            return 0d;
        }

        internal static string MakeStringFromDouble(double Value, int NumberOfDecimals)
        {
            // The "en" culture makes the decimal separator a dot whatever the current culture is.
            // For example, 3.14159 with 2 decimals gives "3.14".
            var culture = new CultureInfo("en");
            return Value.ToString(string.Format("F{0}", NumberOfDecimals), culture);
        }

        internal static decimal MakeDecimalFromDouble1(double Value)
        {
            // Rounds, formats with F1 and parses back, so the decimal keeps one decimal place in
            // its scale. For example, 2 becomes 2.0.
            return Convert.ToDecimal(Extensions.Afronden1(Value).ToString("F1"));
        }

        internal static decimal MakeDecimalFromDouble2(double Value)
        {
            return Convert.ToDecimal(Extensions.Afronden2(Value).ToString("F2"));
        }

        internal static string CreateMonthlyValuesStr(double Value, int NrOfDecimals)
        {
            string str = string.Empty;
            // The loop runs from 0 through 12, which gives 13 identical space-separated values.
            // For example, 1.5 with 1 decimal gives "1.5" thirteen times.
            for (int maand = 0; maand <= 12; maand++)
            {
                if (!string.IsNullOrEmpty(str))
                    str += " ";
                str += MakeStringFromDouble(Value, NrOfDecimals);
            }
            return str;
        }

        /// <summary>
        /// Returns an empty string unless exactly 12 values are given. Otherwise the first entry is
        /// the annual sum, or "0" when AnnualValue is false, followed by the 12 monthly values. For
        /// example, twelve 1s with 0 decimals give "12 1 1 1 1 1 1 1 1 1 1 1 1".
        /// </summary>
        internal static string CreateMonthlyValuesStr(double[] Values, int NrOfDecimals, bool AnnualValue = true)
        {
            string str = string.Empty;
            if (Values.Count() == 12)
            {
                if (AnnualValue)
                    str = MakeStringFromDouble(Values.Sum(), NrOfDecimals);
                else
                    str = "0";

                for (int maand = 0; maand < 12; maand++)
                {
                    if (!string.IsNullOrEmpty(str))
                        str += " ";
                    str += MakeStringFromDouble(Values[maand], NrOfDecimals);
                }
            }
            return str;
        }
    }
}
