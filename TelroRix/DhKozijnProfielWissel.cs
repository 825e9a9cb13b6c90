/*
 * Models a frame profile that carries two contra fittings, A and B, alongside the sponning A and
 * gat fittings it inherits. HeeftPasvormen checks whether the profile fits two neighbouring
 * fittings. Neighbour A is matched against one of the profile's own fittings, neighbour B only
 * against contra B, and a failed check may be retried once with the two swapped. Omkeren and
 * VerwijderOmkeerbaar act on all four fittings. OntbrekendePasvormen reports what is missing. The
 * two contra fields are created with this profile as owner, and copies re-own them to the new
 * object.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Xml;
using CYMELIA;
using LorsaLin;
using DhObject;

namespace TelroRix
{
    /// <summary>
    /// Only the two contra fittings are declared here; PasvormSponningA, PasvormGat, SpiegelX and
    /// the HeeftPasvorm checks for sponning and gat come from the base class.
    /// </summary>
    [DebuggerDisplay("{Naam}")]
    public class DhKozijnProfielWissel : DhKozijnProfielFrame
    {
        /// <summary>
        /// XmlWrite uses this as the element name that wraps the base data.
        /// </summary>
        private const string mKlasseNaam = "TelroRix.DhKozijnProfielWissel";
        /// <summary>
        /// Written as the version attribute of that element; XmlRead does not check it.
        /// </summary>
        private const int mKlasseVersie = 1;
        private DhKozijnPasvorm mPasvormContraA;
        private DhKozijnPasvorm mPasvormContraB;

        /// <summary>
        /// Builds both contra fittings through DhKozijnPasvorm.Maak with fixed identifier sets,
        /// kind Contra, slot ContraA or ContraB, and this profile as owner.
        /// </summary>
        public DhKozijnProfielWissel(DhInstantie instantie) : base(instantie)
        {
            mPasvormContraA = DhKozijnPasvorm.Maak(instantie
                , new Guid("{1C85ABC1-384F-49a6-B610-E425ADAAF0F2}") // cGuidKlasse
                , new Guid("{2763B76D-1E96-456e-B5C9-56429C54413C}") // cGuidTemplate
                , new Guid("{7829E785-8E48-4d41-83C3-1CB3AD84EC6B}") // cGuidMateriaalGroep
                , new Guid("{6B86C3EE-D107-4825-8372-A909128C0ABC}") // cGuidHoofdMateriaal
                , new Guid("{75657338-2E09-414d-91E2-C864764B3C38}") // cGuidPlaatsbrief
                , new Guid("{4745A39D-6459-405D-A3AC-AF76A2BE0BE7}") // cGuidArtikel
                , DhKozijnPasvormSoortEnum.Contra
                , DhKozijnPasvormEnum.ContraA
                , this);
            mPasvormContraB = DhKozijnPasvorm.Maak(instantie
                , new Guid("{D5B34AF9-D0D5-4f9b-890E-11BDB9E868ED}") // cGuidKlasse
                , new Guid("{5BDC8910-64D8-4c0e-BB59-19C1E945A745}") // cGuidTemplate
                , new Guid("{D016EAD1-4C1B-44c8-AEFC-21DA59038B1A}") // cGuidMateriaalGroep
                , new Guid("{DE4093A7-2A58-4381-B62C-1060716C67CF}") // cGuidHoofdMateriaal
                , new Guid("{F911399F-5758-48ce-B94B-D82DACA5ACA1}") // cGuidPlaatsbrief
                , new Guid("{AF0158C7-7421-434d-96BC-9ABBE949DD97}") // cGuidArtikel
                , DhKozijnPasvormSoortEnum.Contra
                , DhKozijnPasvormEnum.ContraB
                , this);
        }

        /// <summary>
        /// Used by both Copy overloads; each fitting is copied with the new profile as owner, so
        /// the copy does not share fitting objects with its source.
        /// </summary>
        private DhKozijnProfielWissel(DhKozijnProfielWissel bron, bool tijdelijk) : base((DhKozijnProfielFrame)bron, tijdelijk)
        {
            mPasvormContraA = bron.mPasvormContraA.Copy(this);
            mPasvormContraB = bron.mPasvormContraB.Copy(this);
        }

        /// <summary>
        /// Calls the parameterless base constructor and then XmlRead, which hands the first child
        /// node to the base.
        /// </summary>
        public DhKozijnProfielWissel(XmlNode parentNode)
            : base()
        {
            this.XmlRead(parentNode);
        }

        public bool HeeftPasvormContraA
        {
            get
            {
                // A contra A counts as present only when it exists, its type is not Geen and its
                // name is not empty.
                bool heeft = false;
                if (PasvormContraA != null && PasvormContraA.Type != DhKozijnPasvormTypeEnum.Geen && !String.IsNullOrEmpty(PasvormContraA.Naam))
                    heeft = true;

                return heeft;
            }
        }

        public bool HeeftPasvormContraB
        {
            get
            {
                // Same three conditions as contra A, applied to contra B.
                bool heeft = false;
                if (PasvormContraB != null && PasvormContraB.Type != DhKozijnPasvormTypeEnum.Geen && !String.IsNullOrEmpty(PasvormContraB.Naam))
                    heeft = true;

                return heeft;
            }
        }

        public DhKozijnPasvorm PasvormContraA
        {
            get
            {
                return this.mPasvormContraA;
            }
        }

        public DhKozijnPasvorm PasvormContraB
        {
            get
            {
                return this.mPasvormContraB;
            }
        }

        #region DhBasisTypen Members

        /// <summary>
        /// Same as Copy(false).
        /// </summary>
        public override DhKozijnBasisObject Copy()
        {
            return new DhKozijnProfielWissel(this, false);
        }

        public override DhKozijnBasisObject Copy(bool tijdelijk)
        {
            return new DhKozijnProfielWissel(this, tijdelijk);
        }

        /// <summary>
        /// Each contra fitting is compared with EqualsVolledig only when this side has one; the
        /// base comparison must also pass.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (!(obj is DhKozijnProfielWissel))
            {
                return false;
            }

            DhKozijnProfielWissel bron = obj as DhKozijnProfielWissel;
            if (this.PasvormContraA != null && !this.PasvormContraA.EqualsVolledig(bron.PasvormContraA))
            {
                return false;
            }

            if (this.PasvormContraB != null && !this.PasvormContraB.EqualsVolledig(bron.PasvormContraB))
            {
                return false;
            }

            return base.Equals(obj);
        }

        /// <summary>
        /// Uses only the base hash, which stays consistent because Equals also requires
        /// base.Equals.
        /// </summary>
        public override int GetHashCode()
        {
            return base.GetHashCode();
        }
        #endregion // DhBasisTypen Members

        #region DhKozijnBasisObject Members

        /// <summary>
        /// Entry point that starts without a mirrored attempt, so one swapped retry is still
        /// allowed.
        /// </summary>
        internal bool HeeftPasvormen(DhKozijnPasvorm pasvormA, DhKozijnPasvorm pasvormB)
        {
            return HeeftPasvormen(pasvormA, pasvormB, false);
        }

        /// <summary>
        /// Answers whether two fittings carry the Omkeerbaar flag; the argument picks which two.
        /// </summary>
        internal bool IsOmkeerbaar(bool AanKozijnprofiel)
        {
            // Dit is een gespiegelde versie van:
            //  Profiel.PasvormenOmkeerbaar
            //  DhKozijnProfielSponning.IsOmkeerbaar
            //  DhKozijnProfielContra.IsOmkeerbaar
            //  DhKozijnProfielWissel.IsOmkeerbaar
            //  DhKozijnProfielGat.IsOmkeerbaar

            var bitWaarde = (DhKozijnPasvormTypeEnum)(DhKozijnPasvormTypeEnum.Omkeerbaar
                                                      & DhKozijnPasvormTypeEnum.Omkeerbaar
                                                      & DhKozijnPasvormTypeEnum.Omkeerbaar
                                                      & DhKozijnPasvormTypeEnum.Omkeerbaar);
            // True checks contra B and sponning A; false checks contra B and contra A. Each
            // fitting passes only when every bit of bitWaarde, which equals the Omkeerbaar flag,
            // is set in its type.
            if (AanKozijnprofiel)
            {
                //  Profiel kan spiegelen => Pasvorm moet dat ook kunnen (OF als andere pasvorm een draaiprofiel, dan ook als die omkeerbaar is.)
                return (bitWaarde == (DhKozijnPasvormTypeEnum)(this.mPasvormContraB.Type & bitWaarde)) &&
                       (bitWaarde == (DhKozijnPasvormTypeEnum)(this.PasvormSponningA.Type & bitWaarde));
            }
            else
            {
                // Profiel kan spiegelen AANNAME profiel word in cutlijst zelf omgekeerd
                return (bitWaarde == (DhKozijnPasvormTypeEnum)(this.mPasvormContraB.Type & bitWaarde)) &&
                       (bitWaarde == (DhKozijnPasvormTypeEnum)(this.mPasvormContraA.Type & bitWaarde));
            }

        }

        /// <summary>
        /// Temporary reversal; the fittings keep their reversible flag.
        /// </summary>
        public override void Omkeren()
        {
            Omkeren(false);
        }
        /// <summary>
        /// Reverses every fitting that exists, then with blijvend also clears their reversible
        /// flag.
        /// </summary>
        public override void Omkeren(bool blijvend)
        {
            if (this.PasvormContraA != null)
                PasvormContraA.Omkeren();
            if (this.PasvormContraB != null)
                PasvormContraB.Omkeren();

            if (this.PasvormGat != null)
                PasvormGat.Omkeren();

            if (this.PasvormSponningA != null)
                PasvormSponningA.Omkeren();

            if (blijvend)
                VerwijderOmkeerbaar();

            // Set to true on every call, not toggled, so a second reversal still leaves the
            // mirrored display on.
            this.SpiegelX = true; // Spiegel resultaat weergeven!
        }


        /// <summary>
        /// Needs contra B plus one of sponning A, contra A or gat. Example: contra B absent and the
        /// other three absent gives a count of 0, two entries in the list and a result of true.
        /// </summary>
        internal override bool OntbrekendePasvormen(out List<String> ontbreken)
        {
            int pasvormCount = 0;
            ontbreken = new List<string>();

            if (!HeeftPasvormContraB)
                ontbreken.Add("Contra B");
            else
                pasvormCount++;

            // The else-if chain counts at most one of the three, so the count never exceeds 2 and
            // a result of false means nothing is missing.
            if (HeeftPasvormSponningA)
                pasvormCount++;
            else if (HeeftPasvormContraA)
                pasvormCount++;
            else if (HeeftPasvormGat)
                pasvormCount++;
            else
                ontbreken.Add("Sponning, Contra A of Gat");

            return pasvormCount != 2;
        }

        /// <summary>
        /// Skips fittings that are null and clears the reversible flag on the rest.
        /// </summary>
        internal override void VerwijderOmkeerbaar()
        {
            if (this.PasvormContraA != null)
                PasvormContraA.VerwijderOmkeerbaar();
            if (this.PasvormContraB != null)
                PasvormContraB.VerwijderOmkeerbaar();

            if (this.PasvormGat != null)
                PasvormGat.VerwijderOmkeerbaar();

            if (this.PasvormSponningA != null)
                PasvormSponningA.VerwijderOmkeerbaar();
        }

        #endregion

        /// <summary>
        /// The base writes its data inside the new element, not directly under ParentNode.
        /// </summary>
        internal override void XmlWrite(XmlNode ParentNode)
        {
            XmlElement elem = DhXml.XmlCreateElement(ParentNode, mKlasseNaam);
            DhXml.XmlWriteVersion(elem, mKlasseVersie);

            base.XmlWrite(elem);
        }

        internal override void XmlRead(XmlNode ParentNode)
        {
            // Expects the element written by XmlWrite to be the first child of ParentNode.
            base.XmlRead(ParentNode.FirstChild);
        }

        /// <summary>
        /// Returns whether the profile fits the neighbouring fittings; a null neighbour adds no
        /// requirement, so two nulls give true.
        /// </summary>
        private bool HeeftPasvormen(DhKozijnPasvorm pasvormA, DhKozijnPasvorm pasvormB, bool gespiegeldY)
        {
            bool voldoet = true;
            bool kanAlsOmgekeerdWerken = false;
            // A mirrored retry is allowed only when both neighbouring fittings are present and the
            // profile is reversible.
            if (pasvormA != null && pasvormB != null)
            {
                // The argument is true only when neither neighbour is a gat; IsOmkeerbaar then
                // checks contra B with sponning A, otherwise contra B with contra A.
                kanAlsOmgekeerdWerken = IsOmkeerbaar((!(pasvormA == null)) && (pasvormA.Soort != DhKozijnPasvormSoortEnum.Gat)
                             && (!(pasvormB == null)) && (pasvormB.Soort != DhKozijnPasvormSoortEnum.Gat));
            }


            // Neighbour A is matched with the opposite fitting: a contra needs our sponning A, a
            // sponning needs our contra A and a gat needs our gat. Any other kind throws.
            if (pasvormA != null)
            {
                switch (pasvormA.Soort)
                {
                    case DhKozijnPasvormSoortEnum.Contra:
                        if (this.PasvormSponningA == null || !this.PasvormSponningA.VoldoetVoor(pasvormA))
                            voldoet = false;
                        break;

                    case DhKozijnPasvormSoortEnum.Sponning:
                        if (this.PasvormContraA == null || !this.PasvormContraA.VoldoetVoor(pasvormA))
                            voldoet = false;
                        break;

                    case DhKozijnPasvormSoortEnum.Gat:
                        if (this.PasvormGat == null || !this.PasvormGat.VoldoetVoor(pasvormA))
                            voldoet = false;
                        break;

                    default:
                        throw new CYMELIAException("Ongeldige pasvormA bij wisselprofiel gevraagd.");
                }
            }
            // On the B side only a sponning can fit, using contra B. Example: A is a sponning and
            // B is a contra, so the check fails here; if reversible, the retry passes a contra as
            // A and a sponning as B.
            if (pasvormB != null)
            {
                switch (pasvormB.Soort)
                {
                    case DhKozijnPasvormSoortEnum.Contra:
                        voldoet = false; // Contra aan twee zijden dus eigenlijk niet mogelijk?
                        break;

                    case DhKozijnPasvormSoortEnum.Sponning:
                        if (this.PasvormContraB == null || !this.PasvormContraB.VoldoetVoor(pasvormB))
                            voldoet = false;
                        break;

                    case DhKozijnPasvormSoortEnum.Gat:
                        // A gat neighbour on the B side never fits, so it can only pass through
                        // the swapped retry, which the gat exclusion above usually prevents.
                        voldoet = false;
                        break;

                    default:
                        throw new CYMELIAException("Ongeldige pasvormB bij wisselprofiel gevraagd.");
                }
            }
            // When the fittings fail, the check runs once more with A and B swapped, and only if
            // both were given and the profile is reversible. Passing gespiegeldY as true stops
            // that second call from swapping back, so there are at most two attempts.
            if ((!voldoet) && kanAlsOmgekeerdWerken && (!gespiegeldY))
                return HeeftPasvormen(pasvormB, pasvormA, true);

            return voldoet;
        }
    }

}
