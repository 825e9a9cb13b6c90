/*
 * Creates a small regulation database once per test run and hands out Gebruiksfuncties objects
 * over it. On the first Open call, it picks a new file in the temp folder and points CSConfig at
 * it. It then runs the SQL schema from an embedded resource of the model assembly and saves one
 * model object per line of Regels through reflection. Later calls only point CSConfig back at that
 * same file and return a new Gebruiksfuncties. The rows are listed with parent rows before the
 * rows that refer to them by id.
 */
using System;
using System.IO;
using System.Linq;
using Activa.CoolStorage;
using GarraVio.Model;

namespace Dh.Tests.GarraVio006
{
    /// <summary>A small regulation database from the shipped schema, in a temp file, made once.</summary>
    public static class RegelgevingData
    {
        /// <summary>
        /// Stays null until the first Open; after that, its being set means the rows are already in
        /// the file.
        /// </summary>
        static string bestand;

        /// <summary>
        /// Each line starts with a class name in GarraVio.Model, followed by Property=value fields.
        /// Values must not contain '|' or '=', since Open splits on both and keeps only the text
        /// after the first '='. Ids tie the rows together: for example, Artikel 2 belongs to
        /// SubAfdeling 2, which belongs to Afdeling 2 and Hoofdstuk 2. The Dummy flags and the
        /// BouwStatusId values are what the navigation-tree test reads.
        /// </summary>
        static readonly string[] Regels =
        {
            "BouwStatus|BouwStatusId=1|Naam=nieuwbouw",
            "BouwStatus|BouwStatusId=2|Naam=bestaande bouw",
            "BouwStatus|BouwStatusId=3|Naam=algemeen",
            "Hoofdstuk|HoofdstukId=1|Nummer=1|Naam=Algemene bepalingen",
            "Hoofdstuk|HoofdstukId=2|Nummer=2|Naam=Veiligheid",
            "Afdeling|AfdelingId=1|HoofdstukId=1|Nummer=1|Naam=Begrippen|Dummy=true",
            "Afdeling|AfdelingId=2|HoofdstukId=2|Nummer=1|Naam=Sterkte bouwconstructie|Dummy=false",
            "Afdeling|AfdelingId=3|HoofdstukId=2|Nummer=2|Naam=Vloeren|Dummy=false",
            "SubAfdeling|SubAfdelingId=1|AfdelingId=1|Naam=Begrippen|Dummy=true|BouwStatusId=3",
            "SubAfdeling|SubAfdelingId=2|AfdelingId=2|Naam=2.1|Dummy=false|BouwStatusId=1",
            "SubAfdeling|SubAfdelingId=3|AfdelingId=2|Naam=2.2|Dummy=false|BouwStatusId=2",
            "SubAfdeling|SubAfdelingId=4|AfdelingId=3|Naam=2.3|Dummy=false|BouwStatusId=3",
            "Artikel|ArtikelId=1|SubAfdelingId=1|NummerPrefix=1|Nummer=1|Naam=Begripsbepalingen|Pad=bb/1.1.htm|Woorden=bouwwerk gebruiksfunctie",
            "Artikel|ArtikelId=2|SubAfdelingId=2|NummerPrefix=2|Nummer=1|Naam=Belastingen|Pad=bb/2.1.htm|PadToelichting=tl/2.1.htm|Woorden=constructie belasting|WoordenToelichting=fundering",
            "Artikel|ArtikelId=3|SubAfdelingId=2|NummerPrefix=2|Nummer=2|NummerSuffix=a|Naam=Wind en sneeuw|Pad=bb/2.2a.htm|Woorden=belasting wind sneeuw",
            "Artikel|ArtikelId=4|SubAfdelingId=3|NummerPrefix=2|Nummer=3|Naam=Bestaande constructie|Pad=bb/2.3.htm|Woorden=constructie afkeurniveau",
            "Artikel|ArtikelId=5|SubAfdelingId=4|NummerPrefix=2|Nummer=10|Naam=Vloerafscheiding|Pad=bb/2.10.htm|Woorden=vloer hoogte",
            "Lid|LidId=1|ArtikelId=1|Nummer=0",
            "Lid|LidId=2|ArtikelId=2|Nummer=1",
            "Lid|LidId=3|ArtikelId=2|Nummer=2",
            "Lid|LidId=4|ArtikelId=3|Nummer=0",
            "Lid|LidId=5|ArtikelId=4|Nummer=0",
            "Lid|LidId=6|ArtikelId=5|Nummer=1",
            "Lid|LidId=7|ArtikelId=5|Nummer=2",
            "Hoofdgebruiksfunctie|HoofdgebruiksfunctieId=1|Naam=woonfunctie|Nieuwbouw=true|BestaandeBouw=true",
            "Hoofdgebruiksfunctie|HoofdgebruiksfunctieId=2|Naam=kantoorfunctie|Nieuwbouw=true|BestaandeBouw=true",
            "Hoofdgebruiksfunctie|HoofdgebruiksfunctieId=3|Naam=bouwwerk geen gebouw zijnde|Nieuwbouw=true|BestaandeBouw=false",
            "Subgebruiksfunctie|SubgebruiksfunctieId=1|HoofdgebruiksfunctieId=1|Naam=woonwagen|Nieuwbouw=true|BestaandeBouw=true",
            "Subgebruiksfunctie|SubgebruiksfunctieId=2|HoofdgebruiksfunctieId=1|Naam=woonfunctie voor zorg|Nieuwbouw=true|BestaandeBouw=false",
            "VerblijfsGebiedRuimte|VerblijfsGebiedRuimteId=1|HoofdgebruiksfunctieId=1|SubgebruiksfunctieId=1|Naam=verblijfsgebied woonwagen",
            "VerblijfsGebiedRuimte|VerblijfsGebiedRuimteId=2|HoofdgebruiksfunctieId=2|SubgebruiksfunctieId=0|Naam=verblijfsruimte kantoor",
            "HoofdgebruiksfunctieLid|LidId=2|HoofdgebruiksfunctieId=1|Voldoet=true",
            "HoofdgebruiksfunctieLid|LidId=2|HoofdgebruiksfunctieId=2|Voldoet=true|TekstWeergave=alleen boven 5 m",
            "HoofdgebruiksfunctieLid|LidId=3|HoofdgebruiksfunctieId=2|Voldoet=true",
            "SubgebruiksfunctieLid|LidId=3|SubgebruiksfunctieId=1|Voldoet=false",
            "HoofdgebruiksfunctieLid|LidId=4|HoofdgebruiksfunctieId=1|Voldoet=true",
            "VerblijfsGebiedRuimteLid|LidId=4|VerblijfsGebiedRuimteId=1|Voldoet=false",
            "HoofdgebruiksfunctieLid|LidId=6|HoofdgebruiksfunctieId=1|Voldoet=true",
            "VerblijfsGebiedRuimteLid|LidId=7|VerblijfsGebiedRuimteId=2|Voldoet=true|TekstWeergave=vloer hoger dan 1 m",
            "VerblijfsGebiedRuimteLid|LidId=5|VerblijfsGebiedRuimteId=1|Voldoet=false",
            "VerblijfsGebiedRuimteLid|LidId=5|VerblijfsGebiedRuimteId=2|Voldoet=true",
            "Synoniem|Woord=last|SynoniemVoor=belasting",
            "Synoniem|Woord=etage|SynoniemVoor=vloer",
            "DiverseRegelgeving|Map=NEN/Constructies|Titel=NEN-EN 1990|Bestandsnaam=nen1990.pdf|Woorden=belasting constructie",
            "DiverseRegelgeving|Map=NEN/Constructies|Titel=NEN-EN 1991|Bestandsnaam=nen1991.pdf|Woorden=wind sneeuw",
            "DivRegelgevingStructuur|Structuur=Regelingen/Bouwregeling/Bijlage I|Map=regeling|Bestandsnaam=bijlage1.htm|Woorden=vloer",
        };

        public static Gebruiksfuncties Open()
        {
            // A second call does not load the rows again; it only sets CSConfig to the existing
            // file.
            if (bestand != null)
            {
                CSConfig.SetDB(bestand);
                return new Gebruiksfuncties();
            }
            // The Guid-based name gives each run its own empty database file.
            bestand = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".db");
            CSConfig.SetDB(bestand);
            // If the resource is missing, GetManifestResourceStream returns null and the
            // StreamReader constructor throws before any SQL runs.
            using (StreamReader schema = new StreamReader(typeof(Lid).Assembly.GetManifestResourceStream("GarraVio.Model.Regelgeving.sql")))
                CSDatabase.ExecuteNonQuery(schema.ReadToEnd());
            foreach (string[] delen in Regels.Select(r => r.Split('|')))
            {
                // With throwOnError set to true, a misspelled class name fails here instead of
                // yielding null.
                Type type = typeof(Lid).Assembly.GetType("GarraVio.Model." + delen[0], true);
                object obj = Activator.CreateInstance(type);
                foreach (string[] paar in delen.Skip(1).Select(p => p.Split('=')))
                    type.GetProperty(paar[0]).SetValue(obj, Convert.ChangeType(paar[1], type.GetProperty(paar[0]).PropertyType));
                // Each model class needs exactly one public method named Save, which is called
                // here with no arguments.
                type.GetMethod("Save").Invoke(obj, null);
            }
            return new Gebruiksfuncties();
        }
    }
}
