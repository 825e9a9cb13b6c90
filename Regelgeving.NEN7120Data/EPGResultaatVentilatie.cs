/*
 * Defines a top-level result record with a per-carrier array, a matching per-carrier list of
 * twelve-slot records, a scalar, a Forfaitair flag and a list of EPGResultaatVentilatieSysteem
 * records. Each system record owns lists of Distributie, WTW and Voorziening records made of plain
 * fields. Every constructor here only sets starting values, mostly empty, zero, false or Onbekend,
 * with a few flags starting true; callers fill in the results afterwards.
 */
using System;
using System.Collections.Generic;
using Regelgeving.NEN8088;

namespace Regelgeving.NEN7120Data
{
    public class EPGResultaatVentilatie
    {
        public double[] E_V;
        public List<EPGResultaatMaandWaardes> E_V_mi;
        public double E_P_V;
        public bool Forfaitair;

        public List<EPGResultaatVentilatieSysteem> Systemen;

        public EPGResultaatVentilatie()
        {
            // E_V and E_V_mi are both sized from Enumeratie.Energiedragers(), one slot or one
            // entry per carrier in the same order, so index i refers to the same carrier in both
            // as long as that sequence does not change between calls.
            E_V = new double[Enumeratie.Energiedragers().Count];

            E_V_mi = new List<EPGResultaatMaandWaardes>();
            foreach (EnergiedragerEnum energiedrager in Enumeratie.Energiedragers())
                E_V_mi.Add(new EPGResultaatMaandWaardes() { Energiedrager = energiedrager });
            E_P_V = 0.0;
            // Forfaitair starts true, so a new result counts as forfaitair until a caller clears
            // it.
            Forfaitair = true;

            Systemen = new List<EPGResultaatVentilatieSysteem>();
        }
    }

    /// <summary>
    /// Holds a name, a type string and three enum selections, each of which starts at Onbekend.
    /// </summary>
    public class EPGResultaatVentilatieDistributie
    {
        public string Naam;
        public string Type;
        public LuchtdichtheidsklasseEnum Luchtdichtheidsklasse;
        public VerbrandingstoestelEnum Verbrandingstoestel;
        public BrandstofEnum Brandstof;

        public EPGResultaatVentilatieDistributie()
        {
            Naam = String.Empty;
            Type = String.Empty;
            Luchtdichtheidsklasse = LuchtdichtheidsklasseEnum.Onbekend;
            Verbrandingstoestel = VerbrandingstoestelEnum.Onbekend;
            Brandstof = BrandstofEnum.Onbekend;
        }
    }

    /// <summary>
    /// Index starts at -1, below any list position, and SysteemId starts unassigned; f_reg starts
    /// at zero with f_reg_forfaitair true, and the three child lists start empty rather than null.
    /// </summary>
    public class EPGResultaatVentilatieSysteem
    {
        public Guid SysteemId;
        public int Index;
        public string Naam;
        public VentilatiesysteemEnum Type;
        public VentilatieregelsysteemEnum Toevoer;
        public VentilatieregelsysteemEnum Afvoer;
        public string Sturing;
        public string Uitvoering;
        public double Drukverschil;
        public bool Zonering;
        public bool Gelijkwaardigheid;
        public double f_reg;
        public bool f_reg_forfaitair;

        public List<EPGResultaatVentilatieDistributie> Distributiesystemen;
        public List<EPGResultaatVentilatieWTW> WTWUnits;
        public List<EPGResultaatVentilatieVoorziening> Voorzieningen;

        public EPGResultaatVentilatieSysteem()
        {
            SysteemId = Guid.Empty;
            Index = -1;
            Naam = String.Empty;
            Type = VentilatiesysteemEnum.Onbekend;
            Toevoer = VentilatieregelsysteemEnum.Onbekend;
            Afvoer = VentilatieregelsysteemEnum.Onbekend;
            Sturing = String.Empty;
            Uitvoering = String.Empty;
            Drukverschil = 0.0;
            Zonering = false;
            Gelijkwaardigheid = false;
            f_reg = 0.0;
            f_reg_forfaitair = true;

            Distributiesystemen = new List<EPGResultaatVentilatieDistributie>();
            WTWUnits = new List<EPGResultaatVentilatieWTW>();
            Voorzieningen = new List<EPGResultaatVentilatieVoorziening>();
        }
    }

    /// <summary>
    /// IsVentilator starts false and every double starts at zero, so a fresh record is not marked
    /// as a ventilator and has no power or Rendement values.
    /// </summary>
    public class EPGResultaatVentilatieVoorziening
    {
        public bool IsVentilator;
        public string Naam;
        public string Regeling;
        public bool Gelijkstroom;
        public double Asvermogen;
        public double Rendement;
        public double P_nom_el;
        public double f_Peff;
        public double f_regfan;
        public int Installatiejaar;

        public EPGResultaatVentilatieVoorziening()
        {
            IsVentilator = false;
            Naam = String.Empty;
            Regeling = String.Empty;
            Asvermogen = 0.0;
            Rendement = 0.0;
            P_nom_el = 0.0;
            f_Peff = 0.0;
            Gelijkstroom = false;
            f_regfan = 0.0;
            // Installatiejaar starts at 1974 rather than zero, so code reading an unfilled record
            // gets that year, not 0.
            Installatiejaar = 1974;
        }
    }

    /// <summary>
    /// DissipatieInbegrepen starts true, while Bypassaandeel and Rendement start at zero.
    /// </summary>
    public class EPGResultaatVentilatieWTW
    {
        public string Naam;
        public string Type;
        public double Bypassaandeel;
        public double Rendement;
        public bool DissipatieInbegrepen;

        public EPGResultaatVentilatieWTW()
        {
            Naam = String.Empty;
            Type = String.Empty;
            Bypassaandeel = 0.0;
            Rendement = 0.0;
            DissipatieInbegrepen = true;
        }
    }
}
