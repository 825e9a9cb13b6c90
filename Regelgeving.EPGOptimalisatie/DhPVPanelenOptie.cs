/*
 * Models one PV panel option for the optimisation. Initialiseer reads the panel's area,
 * orientation, tilt, cell type, execution and Watt-peak per m² from the building model, derives a
 * shading factor, and decides IsAanwezig. VerwerkRekenZones must run afterwards, because it relies
 * on the panel id, system name and tilt that Initialiseer stored, and it may overwrite tilt and
 * orientation from the calculation zones. When a PVT system id is given, the option is flagged as
 * PVT and also gets VolumeBuffervat and IsPVTOnafgedekt. Every property is read-only except
 * IsAanwezig, which also has a setter.
 */
using System;
using DhGebouwModel;
using DhGeometrie;
using Regelgeving.EPGRuimte;
using Regelgeving.NEN7120;
using Regelgeving.NEN7120Data;
using System.Collections.Generic;



namespace Regelgeving.EPGOptimalisatie
{
    public class DhPVPanelenOptie : SelvaToOptie
    {
        double mOppervlakte;
        double mWattPiekVermogenPerM2;
        /// <summary>
        /// Shading factor; stays at its default of 1.0 unless Initialiseer receives a panel id, in
        /// which case Bepaal_F_sh_ob_zon sets it.
        /// </summary>
        double mF_sh_ob_an;
        /// <summary>
        /// Tilt as read from the model. A value above 180 makes the option absent in Initialiseer,
        /// and VerwerkRekenZones only fills in a missing orientation when the tilt lies between 0
        /// and 180.
        /// </summary>
        double mHelling;
        OrientatieEnum mOrientatie;
        bool mIsAanwezig;

        bool mIsPVTSysteem;
        bool mIsPVTOnafgedekt;
        double mVolumeBuffervat;
        BouwintegratieZonnestroompanelenEnum mIntegratieType;
        ZonnestroompaneelCelTypeEnum mCelType;
        Guid mPaneelId;
        string mSysteemNaam;

        public DhPVPanelenOptie()
        {
            mOppervlakte = 0d;
            mWattPiekVermogenPerM2 = 0d;
            mF_sh_ob_an = 1.0d; // Standaard.
            mHelling = 0d;
            mOrientatie = OrientatieEnum.Geen;  
            mIsAanwezig = false;

            mIsPVTSysteem = false;
            mIsPVTOnafgedekt = false;
            mVolumeBuffervat = 0.0d; // Wordt alleen ingevuld bij mIsPVTSysteem == true.
            mIntegratieType = BouwintegratieZonnestroompanelenEnum.Onbekend;  // Alleen geldig wanneer PaneelId != Guid.Empty
            mCelType = ZonnestroompaneelCelTypeEnum.Onbekend;
            mPaneelId = Guid.Empty;
            mSysteemNaam = string.Empty;
        }

        public double Oppervlakte
        {
            get { return mOppervlakte; }
        }

        public double WattPiekVermogenPerM2
        {
            get { return mWattPiekVermogenPerM2; }
        }

        public double F_sh_ob_an
        {
            get { return mF_sh_ob_an; }
        }

        public double Helling
        {
            get { return mHelling; }
        }

        public OrientatieEnum Orientatie
        {
            get { return mOrientatie; }
        }

        public bool IsPVTSysteem
        {
            get { return mIsPVTSysteem; }
        }

        public bool IsPVTOnafgedekt
        {
            get { return mIsPVTOnafgedekt; }
        }

        public bool IsAanwezig
        {
            get { return mIsAanwezig; }
            set { mIsAanwezig = value; }
        }

        public double VolumeBuffervat
        {
            get { return mVolumeBuffervat; }
        }

        public BouwintegratieZonnestroompanelenEnum IntegratieType
        {
            get { return mIntegratieType; }
        }

        public ZonnestroompaneelCelTypeEnum CelType
        {
            get { return mCelType; }
        }

        public Guid PaneelId
        {
            get { return mPaneelId; }
        }
        public void Initialiseer(DhGebouwModel.DhGebouwModel GebouwModel, Guid SysteemId, Guid PVTSysteemId, Guid PaneelId, Guid BufferVatId)
        {
            // The PVT flags and buffer volume are reset on every call, so a repeated call without
            // a PVT system id clears them.
            mIsPVTSysteem = PVTSysteemId != Guid.Empty;
            mIsPVTOnafgedekt = false;
            mVolumeBuffervat = 0d;

            var MO = new ModelOpbouw(GebouwModel);

            if (mIsPVTSysteem)
            {
                if (BufferVatId != Guid.Empty)
                {
                    // Without a buffer id, VolumeBuffervat stays 0 even for a PVT system.
                    RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde(GebouwModel, BufferVatId, "vloeistof inhoud", out mVolumeBuffervat);
                }
                if (PaneelId != Guid.Empty)
                {
                    // IsPVTOnafgedekt is the inverse of ModelOpbouw's IsCollectorAfgedekt check,
                    // and it is only evaluated for PVT systems with a panel id.
                    mIsPVTOnafgedekt = !MO.IsCollectorAfgedekt(PaneelId);
                }
            }

            if (PaneelId != Guid.Empty)
            {
                mPaneelId = PaneelId;

                var OrientatieTekst = "";
                var Uitvoering = "";
                var TypeCel = "";

                RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde(GebouwModel, PaneelId, "apertuuroppervlakte", out mOppervlakte);
                RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde(GebouwModel, PaneelId, "oriëntatie", out OrientatieTekst);
                RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde(GebouwModel, PaneelId, "hellingshoek", out mHelling);
                RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde(GebouwModel, PaneelId, "type cel", out TypeCel);
                RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde(GebouwModel, PaneelId, "uitvoering", out Uitvoering);
                RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde(GebouwModel, PaneelId, "Watt-piek vermogen per m²", out mWattPiekVermogenPerM2);

                mOrientatie = Enumeratie.VanStringNaarOrientatie(OrientatieTekst);
                mCelType = Berekening.VanStringNaarCeltype(TypeCel);
                mIntegratieType = Berekening.VanStringNaarBouwintegratie(Uitvoering);

                // The shading factor is built in three steps: first the shading situation, then
                // the relative height, relative incoming-radiation area and Rc for this tilt, then
                // one combined relative value that is passed to Bepaal_F_sh_ob_zon.
                var BeschaduwingSituatie = SelvaToAlgemeen.GeefBeschaduwingSituatie(GebouwModel, PaneelId);
                var RelatieveHoogte = 0.0;
                var RelatiefoppervlakAankomendeStraling = 0.0;
                var Rc = 0.0;

                SelvaToAlgemeen.BepaalRelatieveWaardesBeschaduwing(GebouwModel, PaneelId, mHelling, out RelatieveHoogte, out RelatiefoppervlakAankomendeStraling, out Rc);

                var RelatieveWaardeBeschaduwing = SelvaToAlgemeen.BepaalRelatieveWaardeBeschaduwing(BeschaduwingSituatie, RelatieveHoogte, RelatiefoppervlakAankomendeStraling, Rc);

                // Helling and Orientatie return the fields filled above, so this line must stay
                // after the property reads and the orientation conversion.
                mF_sh_ob_an = SelvaToAlgemeen.Bepaal_F_sh_ob_zon(BeschaduwingSituatie, Helling, Orientatie, RelatieveWaardeBeschaduwing);

                mSysteemNaam = RegelgevingDataExtractor.GeefInstantieNaam(GebouwModel, SysteemId);
                // The system's instance name is also kept in mSysteemNaam, because
                // VerwerkRekenZones uses it for the facade lookup.
                Naam = mSysteemNaam;
            }

            // Present only with a positive area, a known orientation and a tilt of at most 180.
            // For example, area 12 with a known orientation and tilt 35 gives true, while tilt 190
            // or orientation Geen gives false. After construction without a panel id, the area
            // stays 0, so the result is false.
            mIsAanwezig = (mOppervlakte > 0 && mOrientatie != OrientatieEnum.Geen && mHelling <= 180d);
        }

        /// <summary>
        /// Adjusts tilt and orientation from the calculation zones and does nothing without a panel
        /// id. IsAanwezig is not recomputed here, so it keeps the value set by Initialiseer.
        /// </summary>
        public void VerwerkRekenZones(DhGebouwModel.DhGebouwModel GebouwModel, List<DhRekenZoneVast> RekenZones)
        {
            if (mPaneelId != Guid.Empty)
            {
                bool IsGeintegreerd = false;
                RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde(GebouwModel, mPaneelId, "geïntegreerd", out IsGeintegreerd);
                if (mIsPVTSysteem)
                {
                    // PVT systeem mag alleen indirect geintegreerd zijn. 
                    IsGeintegreerd = false;
                }

                if (IsGeintegreerd)
                {
                    // Both fields are passed by ref, so the tilt and orientation chosen here
                    // replace the values read from the model.
                    SelvaToAlgemeen.BepaalOptimaleHellingEnOrientatie(RekenZones, mOppervlakte, ref mHelling, ref mOrientatie);
                }
                else
                {
                    // Niet geintegreerd. Neem bij een ontbrekende oriëntatie de oriëntatie
                    // over van de voor- of achtergevel waarnaar de systeemnaam verwijst.

                    if (mOrientatie == OrientatieEnum.Geen && mHelling >= 0 && mHelling <= 180D)
                    {
                        var GevelNaam = string.Empty;

                        // The system name is lowercased and "voor" is tested before "achter", so a
                        // name containing both picks the voorgevel.
                        if (mSysteemNaam.ToLower().Contains("voor"))
                        {
                            GevelNaam = "voorgevel";
                        }
                        else if (mSysteemNaam.ToLower().Contains("achter"))
                        {
                            GevelNaam = "achtergevel";
                        }

                        if (!string.IsNullOrEmpty(GevelNaam))
                        {
                            foreach (var RekenZone in RekenZones)
                            {
                                foreach (var Gevel in RekenZone.GevelVlakken)
                                {
                                    // This match is case-sensitive on the facade name, and a
                                    // matching facade whose orientation is Geen is skipped.
                                    if (Gevel.Naam.Contains(GevelNaam))
                                    {
                                        if (Gevel.Orientatie != OrientatieEnum.Geen)
                                        {
                                            mOrientatie = Gevel.Orientatie;
                                            // The break only leaves the facade loop, so a matching
                                            // facade in a later zone overwrites this orientation;
                                            // the last zone with a match wins.
                                            break;
                                        }
                                    }
                                }
                            }
                        }
                    }

                }
            }
        }
    }
}
