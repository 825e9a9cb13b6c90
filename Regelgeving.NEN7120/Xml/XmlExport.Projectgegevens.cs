/*
 * Fills in project data for the NEN 7120 XML export in two steps. The first VulProjectgegevens
 * overload fills each blank text field and each unset date of the regulation project data from the
 * building model's project data, leaving values already entered unchanged. The second overload
 * copies that project data into the export's Projectgegevens without checks, formats dates as text
 * and sets fixed flags. It also takes two forfaitair flags from the EPG result. Running the first
 * overload before the second means fields left blank by the user get the model's values in the
 * export.
 */
using System;
using System.Xml;
using System.Xml.Serialization;

namespace Regelgeving.NEN7120.Xml
{
    public static partial class XmlExport
    {
        /// <summary>
        /// Strings count as blank when null, empty or whitespace only, and dates count as unset
        /// when at or below DateTime.MinValue, which is what an unassigned DateTime holds.
        /// </summary>
        private static void VulProjectgegevens(RegelgevingProjectGegevens woningbouwProjectGegevens, DhGebouwModel.DhGebouwModelInfo.DhGebouwModelProjectGegevens projectGegevens)
        {
            if (String.IsNullOrWhiteSpace(woningbouwProjectGegevens.Omschrijving)) woningbouwProjectGegevens.Omschrijving = projectGegevens.WoningOmschrijving;
            if (String.IsNullOrWhiteSpace(woningbouwProjectGegevens.ProjectInformatie)) woningbouwProjectGegevens.ProjectInformatie = projectGegevens.ProjectNaam;
            if (String.IsNullOrWhiteSpace(woningbouwProjectGegevens.Opdrachtgever)) woningbouwProjectGegevens.Opdrachtgever = projectGegevens.OpdrachtgeverNaam;
            if (String.IsNullOrWhiteSpace(woningbouwProjectGegevens.Achitect)) woningbouwProjectGegevens.Achitect = projectGegevens.OpdrachtgeverContactpersoon;
            if (String.IsNullOrWhiteSpace(woningbouwProjectGegevens.Werknummer)) woningbouwProjectGegevens.Werknummer = projectGegevens.ProjectNummer;
            if (woningbouwProjectGegevens.Datum <= DateTime.MinValue || woningbouwProjectGegevens.Datum > DateTime.MaxValue)
            {
                woningbouwProjectGegevens.Datum = DateTime.Now;
            }
            DateTime wijzigDatum;
            // Datum is defaulted first, so the fallback below never copies an unset date. If
            // WijzigDatum1 is null or does not parse with the current culture, the change date
            // equals Datum.
            if (DateTime.TryParse(projectGegevens.WijzigDatum1, out wijzigDatum))
            {
                woningbouwProjectGegevens.WijzigDatum = wijzigDatum;
            }
            else
            {
                woningbouwProjectGegevens.WijzigDatum = woningbouwProjectGegevens.Datum;
            }
            if (String.IsNullOrWhiteSpace(woningbouwProjectGegevens.GebouwGegevens.Straatnaam)) woningbouwProjectGegevens.GebouwGegevens.Straatnaam = projectGegevens.OpdrachtgeverAdres;
            if (String.IsNullOrWhiteSpace(woningbouwProjectGegevens.GebouwGegevens.Postcode)) woningbouwProjectGegevens.GebouwGegevens.Postcode = ""; // veld ontbreekt
            if (String.IsNullOrWhiteSpace(woningbouwProjectGegevens.Plaats)) woningbouwProjectGegevens.Plaats = projectGegevens.OpdrachtgeverPlaats;
            // Bezoekdatum and Opnamedatum are each defaulted with their own DateTime.Now call, so
            // both can differ slightly from Datum.
            if (woningbouwProjectGegevens.Bezoekdatum <= DateTime.MinValue || woningbouwProjectGegevens.Bezoekdatum > DateTime.MaxValue)
            {
                woningbouwProjectGegevens.Bezoekdatum = DateTime.Now;
            }
            if (woningbouwProjectGegevens.Opnamedatum <= DateTime.MinValue || woningbouwProjectGegevens.Opnamedatum > DateTime.MaxValue)
            {
                woningbouwProjectGegevens.Opnamedatum = DateTime.Now;
            }
            // BedrijfNaam fills both Certificaathouder and Opnemer when they are blank.
            if (String.IsNullOrWhiteSpace(woningbouwProjectGegevens.Certificaathouder)) woningbouwProjectGegevens.Certificaathouder = projectGegevens.BedrijfNaam;
            if (String.IsNullOrWhiteSpace(woningbouwProjectGegevens.Adviseur)) woningbouwProjectGegevens.Adviseur = projectGegevens.BedrijfContactpersoon;
            if (String.IsNullOrWhiteSpace(woningbouwProjectGegevens.Opnemer)) woningbouwProjectGegevens.Opnemer = projectGegevens.BedrijfNaam;
        }

        /// <summary>
        /// Copies every value as it stands, so null strings from the source pass through unchanged.
        /// projectGegevens.GebouwGegevens and resultaatEPG must not be null.
        /// </summary>
        private static void VulProjectgegevens(Projectgegevens woningbouwProjectGegevens, RegelgevingProjectGegevens projectGegevens, NEN7120Data.EPGResultaat resultaatEPG)
        {
            woningbouwProjectGegevens.Opdrachtgever = projectGegevens.Opdrachtgever;
            woningbouwProjectGegevens.Architect = projectGegevens.Achitect;
            woningbouwProjectGegevens.Werknummer = projectGegevens.Werknummer;
            // This custom format gives a four-digit year, then a two-digit month and day,
            // separated by hyphens.
            woningbouwProjectGegevens.Datum = projectGegevens.Datum.ToString("yyyy-MM-dd");
            woningbouwProjectGegevens.Wijzigingsdatum = projectGegevens.WijzigDatum.ToString("yyyy-MM-dd");
            woningbouwProjectGegevens.Omschrijving = projectGegevens.Omschrijving;
            woningbouwProjectGegevens.Projectinformatie = projectGegevens.ProjectInformatie;
            // Berekeningstype and Nieuwbouw are fixed here and do not depend on the input.
            woningbouwProjectGegevens.Berekeningstype = BerekeningstypeEnumeration.Detail;
            woningbouwProjectGegevens.Nieuwbouw = false;
            woningbouwProjectGegevens.Adres = projectGegevens.GebouwGegevens.Straatnaam;
            woningbouwProjectGegevens.Huisnr = projectGegevens.GebouwGegevens.Huisnummer;
            woningbouwProjectGegevens.Postcode = projectGegevens.GebouwGegevens.Postcode;
            woningbouwProjectGegevens.Plaatsnaam = projectGegevens.Plaats;
            woningbouwProjectGegevens.Volgnr = projectGegevens.GebouwGegevens.Toevoeging;
            // Convert.ToUInt16 throws if Bouwjaar cannot be converted to an unsigned 16-bit value,
            // which ends the fill before the remaining fields are set.
            woningbouwProjectGegevens.Bouwjaar = Convert.ToUInt16(projectGegevens.GebouwGegevens.Bouwjaar); // als convert fout gaat, is de gebruikte xml.xsd ook fout!
            woningbouwProjectGegevens.OverigeGebouwGegevens = "";
            woningbouwProjectGegevens.KoudebruggenForfaitair = true;    // detail, is gewoon altijd true
            // Ventilatie and Verlichting on the EPG result must be non-null, or this line throws.
            woningbouwProjectGegevens.VentilatorenForfaitair = resultaatEPG.Ventilatie.Forfaitair;
            woningbouwProjectGegevens.VerlichtingForfaitair = resultaatEPG.Verlichting.Forfaitair;
        }

        // code cursus/pricipal/project/prestatie
        static string mCSJ_code = String.Empty;
    }
}
