/*
 * Holds one result record as plain public fields: a name, six doubles, four enum selections and
 * two flags. The constructor gives Naam String.Empty, the doubles zero and the flags false, and
 * sets Orientatie, Integratie and Celtype to Onbekend, so Naam can be read without a null check.
 */
using System;

namespace Regelgeving.NEN7120Data
{
    public class EPGResultaatPVSysteem
    {
        public string Naam;
        public double Helling;
        public OrientatieEnum Orientatie;
        public BouwintegratieZonnestroompanelenEnum Integratie;
        public double RF_PV;
        public ZonnestroompaneelCelTypeEnum Celtype;
        public double S_PV;
        public BeschaduwingSituatieEnum Beschaduwing;
        public double F_sh_ob_an;
        public double A_PV;
        public double Q_PV_opv;
        public bool IsPVT;
        public bool IsAfgedekt;

        public EPGResultaatPVSysteem()
        {
            Naam = String.Empty;
            Helling = 0.0;
            Orientatie = OrientatieEnum.Onbekend;
            Integratie = BouwintegratieZonnestroompanelenEnum.Onbekend;
            RF_PV = 0.0;
            Celtype = ZonnestroompaneelCelTypeEnum.Onbekend;
            S_PV = 0.0;
            F_sh_ob_an = 0.0;
            A_PV = 0.0;
            Q_PV_opv = 0.0;
            IsPVT = false;
            IsAfgedekt = false;
        }
    }
}
