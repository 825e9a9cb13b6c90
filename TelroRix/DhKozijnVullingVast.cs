/*
 * A fixed fill wraps one glazing system and derives its name, rebate side, fit shape and profile
 * sets from that system's contra fit shape. GeefPasvorm copies that shape and may apply a glazing
 * bead variant to the copy. GeefDefaultProfielSet passes the resulting shape into frame profile
 * set creation. XmlWrite stores the shape next to the full system. XmlRead uses the stored shape
 * to find a matching fill in the active series, then swaps in the system read back.
 */
using LorsaLin;
using DhGeometrieBewerkingen;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;

namespace TelroRix
{
    public class DhKozijnVullingVast : DhKozijnVulling
    {
        private const string mKlasseNaam = "TelroRix.DhKozijnVullingVast";
        const int mKlasseVersie = 1;

        DhKozijnBeglazingsysteem mBeglazingsysteem;

        /// <summary>
        /// Maakt een nieuwe vulling op en koppelt die aan het specifieke beglazingsysteem.
        /// </summary>
        /// <param name="beglazingsysteem"></param>
        public DhKozijnVullingVast(DhKozijnBeglazingsysteem beglazingsysteem)
        {
            // Set before the name, because SponningNaam reads the system's contra fit shape.
            Beglazingsysteem = beglazingsysteem;
            this.Naam = beglazingsysteem.Naam;
            // Gives for example "binnen in 900x1200mm"; N0 rounds to whole numbers and may add a
            // culture-dependent group separator.
            this.Naam = String.Format("{0} in {1}x{2}mm", this.SponningNaam, beglazingsysteem.PasvormContra.Xgewenst.ToString("N0"), beglazingsysteem.PasvormContra.Ygewenst.ToString("N0"));
        }

        public DhKozijnBeglazingsysteem Beglazingsysteem
        {
            get { return mBeglazingsysteem; }
            private set { mBeglazingsysteem = value; }
        }
        internal override bool KanVerdelen
        {
            get
            {
                // Dividing needs a system with at least one glazing bar.
                if (this.Beglazingsysteem != null && this.Beglazingsysteem.Glasroeden.Count > 0)
                    return true;
                else return false;
            }
        }
        public override string SponningNaam
        {
            get
            {
                // Gives "binnen" only when Type has no bits outside the Binnen flag, which
                // includes a zero Type; every other value gives "buiten".
                if (this.Beglazingsysteem.PasvormContra.Type == (this.Beglazingsysteem.PasvormContra.Type & DhKozijnPasvormTypeEnum.Binnen))
                    return "binnen";
                else return "buiten";
            }
        }
        public override DhKozijnVullingSponningTypeEnum SponningType
        {
            get
            {
                // Binnen is checked first, so it wins when both flags are set; a Type with neither
                // flag throws.
                if (DhKozijnPasvormTypeEnum.Binnen == (mBeglazingsysteem.PasvormContra.Type & DhKozijnPasvormTypeEnum.Binnen))
                    return DhKozijnVullingSponningTypeEnum.Binnen;
                else if (DhKozijnPasvormTypeEnum.Buiten == (mBeglazingsysteem.PasvormContra.Type & DhKozijnPasvormTypeEnum.Buiten))
                    return DhKozijnVullingSponningTypeEnum.Buiten;
                else throw new DhKozijnException("Ongeldig sponningtype voor vaste vulling.");
            }
        }
        /// <summary>
        /// De eerste profielset die de vulling kan maken.
        /// </summary>
        public override bool GeefDefaultProfielSet(out DhKozijnProfielSet voorkeur, out List<DhKozijnProfielSet> varianten)
        {
            // Profile sets are always built for the Links orientation.
            double hoek = DhKozijnGeometrieHelper.GeefToepassingHoek(DhKozijnOrientatieEnum.Links);

            varianten = DhKozijnProfielSetKader.Maak(this.GeefPasvorm(hoek), null, hoek, false).Cast<DhKozijnProfielSet>().ToList();

            varianten.Sorteer(DhKozijnProfielSet.SorteerOpKaderaansluiting);

            // Prefers the set whose lowest VolgNummer is smallest, then the one with fewer
            // profiles; stays null when there are no sets.
            voorkeur = varianten.OrderBy(c => c.Profielen.Min(p => p.VolgNummer)).ThenBy(c => c.Profielen.Count).FirstOrDefault();

            // False means voorkeur is null and varianten is empty.
            return varianten.Count > 0;

        }
        public override DhKozijnPasvorm GeefPasvorm(double toepassingOrientatie)
        {
            double toepassingHoek = DhKozijnGeometrieHelper.GeefToepassingHoek(toepassingOrientatie, false);
            DhKozijnSessieFactory.Huidig().Errors.Trace($"Geefpasvorm van {this.Naam} onder hoek {toepassingHoek} [{DhKozijnGeometrieHelper.ToepassingHoekToString(toepassingOrientatie)}].");
            // Only the first bead usable at this normalized angle decides the variant.
            var gevondenGlaslatten = mBeglazingsysteem.Glaslatten.FindAll(c => c.KanOnderHoek(toepassingHoek));
            if (gevondenGlaslatten.Count > 0)
            {
                // Copied so that CopyVariant leaves the system's own shape untouched.
                var pasvorm = this.mBeglazingsysteem.PasvormContra.Copy();
                if (gevondenGlaslatten[0].PasvormContraB.HeeftVariant)
                    pasvorm.CopyVariant(gevondenGlaslatten[0].PasvormContraB);
                return pasvorm;
            }
            else
                return null;
        }

        internal override void XmlWrite(System.Xml.XmlNode ParentNode)
        {
            XmlElement ndeKlasse = DhXml.XmlCreateElement(ParentNode, mKlasseNaam); // Plaats klasse-blok in parentNode-blok
            DhXml.XmlWriteVersion(ndeKlasse, mKlasseVersie); // Schrijf de versie
            if (mBeglazingsysteem != null)
            {
                // The shape gets its own element so XmlRead can match it without reading the whole
                // system first.
                XmlElement ndePasvorm = DhXml.XmlCreateElement(ndeKlasse, "Pasvorm");
                this.Beglazingsysteem.PasvormContra.XmlWrite(ndePasvorm); // Schrijf de pasvorm.
                XmlElement ndeBeglazingsysteem = DhXml.XmlCreateElement(ndeKlasse, "Beglazingsysteem");
                mBeglazingsysteem.XmlWrite(ndeBeglazingsysteem);
            }

            // Base data goes inside this class element, after the fill's own data.
            base.XmlWrite(ndeKlasse);

        }

        internal new static DhKozijnVullingVast XmlRead(System.Xml.XmlNode Node)
        {
            //  Inlezen uit cache.
            var pasvorm = new DhKozijnPasvorm(Node.SelectSingleNode("Pasvorm"), null);
            // The result is the series' own instance, so replacing its system below affects every
            // holder of that instance; with no match, null is returned and nothing else is read.
            var result = DhKozijnSessieFactory.Huidig().ActieveSerie.VullingVast.Find(c => c.Beglazingsysteem.PasvormContra.EqualsUniek(pasvorm));

            if (result != null)
            {
                // FirstChild steps into the system's own element, which is nested under the
                // Beglazingsysteem wrapper.
                var beglazingsysteem = DhKozijnBeglazingsysteem.XmlRead(Node.SelectSingleNode("Beglazingsysteem").FirstChild);
                result.mBeglazingsysteem = beglazingsysteem;
            }
            return result;
        }
    }
}
