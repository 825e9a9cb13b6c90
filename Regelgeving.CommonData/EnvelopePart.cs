using System;
using System.Collections.Generic;

namespace Regelgeving.CommonData
{
    /// <summary>
    /// Bouwdeelsegment in de schil
    /// </summary>
    public class EnvelopePart
    {
        /// <summary>
        /// Starts with both thermal-bridge lists empty and both solar arrays sized 12, so callers
        /// may add to the lists or index months 0..11 without null checks.
        /// </summary>
        public EnvelopePart()
        {
            Orientation = OrientatieEnum.Onbekend;
            AdjacentTo = BegrenzingTypeEnum.Onbekend;
            AdjacentRoomId = Guid.Empty;
            LineairThermalBridges = new List<ThermalBridge>();
            PointedThermalBridges = new List<double>();

            // One slot per month, all zero until filled in; the same fixed length is kept by the
            // copy constructor.
            Q_H_sol = new double[12];
            Q_C_sol = new double[12];

            CertificateCode = string.Empty;
        }
        /// <summary>
        /// Source must not be null, and neither may its two thermal-bridge lists, since both are
        /// passed to the List constructor.
        /// </summary>
        public EnvelopePart(EnvelopePart Source)
        {
            // Height and BuildingPartId are not copied here, so a copy keeps their defaults (0 and
            // Guid.Empty).
            Name = Source.Name;
            PartId = Source.PartId;
            PartType = Source.PartType;
            A = Source.A;
            BottomHeight = Source.BottomHeight;

            Thickness = Source.Thickness;

            U = Source.U;
            Rc = Source.Rc;
            Rsi = Source.Rsi;
            Rse= Source.Rse;

            Inclination = Source.Inclination;
            Orientation = Source.Orientation;
            AdjacentTo = Source.AdjacentTo;
            AdjacentRoomId = Source.AdjacentRoomId;
            HasVentilationFacility = Source.HasVentilationFacility;

            // New lists, so adding to or removing from the copy leaves the source's lists
            // unchanged; the ThermalBridge objects in them stay shared, so editing one bridge
            // shows up in both parts.
            LineairThermalBridges = new List<ThermalBridge>(Source.LineairThermalBridges);
            PointedThermalBridges = new List<double>(Source.PointedThermalBridges);

            // The monthly solar values are not carried over: the copy starts with twelve zeros per
            // array, whatever the source holds.
            Q_H_sol = new double[12];
            Q_C_sol = new double[12];

            CertificateCode = Source.CertificateCode;
        }

        /// <summary>
        /// Naam van het bouwdeel uit de Schil [EP_NM]
        /// </summary>
        public string Name { get; set; }
        /// <summary>
        /// In de XAML generated drawings-id van het bouwdeel [EP_DID]
        /// </summary>
        public Guid PartId { get; set; }
        /// <summary>
        /// Het type aangesloten bouwdeel, bijvoorbeeld een verdieping (zie class BouwdeelType) [EP_BP]
        /// </summary>
        public Guid BuildingPartId { get; set; }
        /// <summary>
        /// Bouwdeeltype: vloer, gevel.. [EP_PT]
        /// </summary>
        public EnvelopePartType PartType { get; set; }
        /// <summary>
        /// Oppervlakte (Area)
        /// </summary>
        public double A { get; set; }
        /// <summary>
        /// Hoogte (Heigt)
        /// </summary>
        public double Height { get; set; }
        /// <summary>
        /// Vloerhoogte (BottomHeight)
        /// </summary>
        public double BottomHeight { get; set; }
        /// <summary>
        /// Dikte
        /// </summary>
        public double Thickness { get; set; }
        /// <summary>
        /// U-waarde [W/(m2.K)]
        /// </summary>
        public double U { get; set; }
        /// <summary>
        /// Rc-waarde
        /// </summary>
        public double Rc { get; set; }
        /// <summary>
        /// Rsi-waarde
        /// </summary>
        public double Rsi { get; set; }
        /// <summary>
        /// Rse-waarde
        /// </summary>
        public double Rse { get; set; }
        /// <summary>
        /// Inclination [graden] 180 of -180 is plafond/vloer
        /// </summary>
        public int Inclination { get; set; }
        /// <summary>
        /// Orientation
        /// </summary>
        public OrientatieEnum Orientation { get; set; }
        /// <summary>
        /// AdjacentTo
        /// </summary>
        public BegrenzingTypeEnum AdjacentTo { get; set; }
        /// <summary>
        /// AdjacentRoomId
        /// </summary>
        public Guid AdjacentRoomId { get; set; }
        /// <summary>
        /// HasVentilationFacility
        /// </summary>
        public bool HasVentilationFacility { get; set; }
        /// <summary>
        /// Lineaire warmtebruggen
        /// </summary>
        public List<ThermalBridge> LineairThermalBridges { get; set; }
        /// <summary>
        /// Puntwarmtebruggen
        /// </summary>
        public List<double> PointedThermalBridges { get; set; }
        /// <summary>
        /// Maandelijkse zonnewinstfactoren verwarming, indien direct zonlicht op het oppervlak mogelijk is.
        /// </summary>
        public double[] Q_H_sol { get; set; }
        /// <summary>
        /// Maandelijkse zonnewinstfactoren koeling, indien direct zonlicht op het oppervlak mogelijk is.
        /// </summary>
        public double[] Q_C_sol { get; set; }
        /// <summary>
        /// Certificaatcode
        /// </summary>
        public string CertificateCode { get; set; }
    }
}
