/*
 * Three plain data classes describe a solar-collector result: the system object owns a list of
 * collector objects and one distribution object, each created in its constructor. All members are
 * public fields with no checks, so any code can overwrite them, including setting Collectoren or
 * Distributie to null. Strings start empty, numbers at 0, bools at false and enums at Onbekend,
 * except F_sh_ob_an, which starts at 1, and the two system indexes, which start at -1.
 */
using System;
using System.Collections.Generic;

namespace Regelgeving.NEN7120Data
{
    public class EPGResultaatZonnecollectorCollector
    {
        public string Naam;
        public string Type;
        public double A_col;
        public double Helling;
        public OrientatieEnum Orientatie;
        public BeschaduwingSituatieEnum Beschaduwing;
        public double F_sh_ob_an;
        public bool Zonnekeur;

        public EPGResultaatZonnecollectorCollector()
        {
            {
                this.Naam = string.Empty;
                this.Type = string.Empty;
                this.A_col = 0;
                this.Helling = 0;
                this.Orientatie = OrientatieEnum.Onbekend;
                this.Beschaduwing = BeschaduwingSituatieEnum.Onbekend;
                // Starts at 1, not 0, unlike every other number in this class.
                this.F_sh_ob_an = 1;
                this.Zonnekeur = false;
            }
        }
    }

    public class EPGResultaatZonnecollectorDistributie
    {
        public bool CircuitGeisoleerd;
        public double CircuitIsolatiedikte;
        public bool Pompregeling;
        public bool Vorstbeveiliging;
        public string Opslagvat;
        public bool OpslagvatGeisoleerd;
        public double OpslagvatIsolatiedikte;
        public double OpslagvatInhoud;

        public EPGResultaatZonnecollectorDistributie()
        {
            {
                this.CircuitGeisoleerd = false;
                this.CircuitIsolatiedikte = 0;
                this.Pompregeling = false;
                this.Vorstbeveiliging = false;
                // This Opslagvat string is separate from
                // EPGResultaatZonnecollectorSysteem.Opslagvat; nothing here keeps the two in step.
                this.Opslagvat = string.Empty;
                this.OpslagvatGeisoleerd = false;
                this.OpslagvatIsolatiedikte = 0;
                this.OpslagvatInhoud = 0;
            }
        }
    }

    public class EPGResultaatZonnecollectorSysteem
    {
        public string Naam;
        public string Naverwarmer;
        public bool GeintegreerdeNaverwarmer;
        public bool NaverwarmingGas;
        /// <summary>
        /// Collector, CollectorCircuit and Opslagvat are strings beside the Collectoren list and
        /// Distributie object; the class derives neither from the other.
        /// </summary>
        public string Collector;
        public string CollectorCircuit;
        public string Opslagvat;
        public string Methode;
        public bool Gelijkwaardigheid;
        public double Tapbehoefte;
        public double Zonbijdrage;
        public double HulpenergiePomp;
        public double HulpenergieVorstbeveiliging;
        public List<EPGResultaatZonnecollectorCollector> Collectoren;
        public EPGResultaatZonnecollectorDistributie Distributie;
        public int TapwatersysteemIndex;
        public int VerwarmingsysteemIndex;

        public EPGResultaatZonnecollectorSysteem()
        {
            {
                this.Naam = string.Empty;
                this.Naverwarmer = string.Empty;
                this.GeintegreerdeNaverwarmer = false;
                this.NaverwarmingGas = false;
                this.Collector = string.Empty;
                this.CollectorCircuit = string.Empty;
                this.Opslagvat = string.Empty;
                this.Methode = string.Empty;
                this.Gelijkwaardigheid = false;
                this.Tapbehoefte = 0;
                this.Zonbijdrage = 0;
                this.HulpenergiePomp = 0;
                this.HulpenergieVorstbeveiliging = 0;
                // Created here so a new system can take collectors via Collectoren.Add without a
                // null check.
                this.Collectoren = new List<EPGResultaatZonnecollectorCollector>();
                // Created here so Distributie fields can be set on a new system without first
                // assigning an object.
                this.Distributie = new EPGResultaatZonnecollectorDistributie();
                // Both indexes start at -1, the same start value
                // EPGResultaatVerwarmingSysteem.Index uses.
                this.TapwatersysteemIndex = -1;
                this.VerwarmingsysteemIndex = -1;
            }
        }
    }
}
