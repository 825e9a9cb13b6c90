/*
 * Builds a product export: a semicolon-separated table with a row per building-part instance and a
 * column per property, zipped with the files its cells link to. Add wraps each instance in a
 * VerkoopMatrixBouwdeel, whose constructor reads property records from the session's build tree.
 * VerzamelEigenschappen merges every part's property names into the columns, and ExporteerWaardes
 * asks each part for each column's value. While values are produced, linked files are copied into
 * a Bestanden folder beside the CSV and recorded on the part, so the export can zip them and then
 * delete them. RuimOp releases all state afterwards.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using LorsaLin;
using DhObject;
using CYMELIA;
using System.IO;
using DhDocument;
using Ionic.Zip;
using System.Reflection;
using System.Web;
using TelteNor.Helpers;
using BelroRia;
using TorleVel;

namespace TelteNor.Models
{
    public class VerkoopMatrixBouwdeel
    {
        private DhInstantie mInstantie;
        private Hashtable mOpbouwOfEigItemBijID;
        /// <summary>
        /// Stays null when the session tree is null at construction; GeefEigenschapWaarde and
        /// Eigenschappen treat null as an empty list.
        /// </summary>
        private List<EigenschapItem> mEigenSchappen;

        public VerkoopMatrixBouwdeel(DhInstantie inst)
        {
            mInstantie = inst;
            // The tree comes from the session, and inst is not passed to the refresh, so the
            // property list reflects whatever the session tree holds when the part is created.
            CYMELIA.OpbouwboomController opboomController = SessieHelper.ZoekSessie.OpbouwController;
            if (opboomController.Opbouwboom == null) return;
            opboomController.VerversTak(opboomController.Opbouwboom, eItemClassificatieType.DhAppTekenen, false, false, out List<CYMELIA.OpbouwboomController.OpbouwboomRecord> eigenRecords, out List<CYMELIA.OpbouwboomController.OpbouwboomRecord> opbouwRecords, out mOpbouwOfEigItemBijID);
            // Each record's first field is taken as the property name and its last field as the
            // value; with a single field, both are the same text.
            mEigenSchappen = eigenRecords.ConvertAll<EigenschapItem>(convRec =>
            {
                string propName = convRec.Velden.FirstOrDefault().Waarde;
                string propValue = convRec.Velden.Last().Waarde;

                EigenschapItem toegevoegd = new EigenschapItem();
                toegevoegd.Naam = propName;
                toegevoegd.Waarde = propValue;
                // Editability is inferred from markup in the value text, compared in lower case.
                toegevoegd.Editbaar = propValue.ToLower().Contains("underline");

                toegevoegd.Uitklapbaar = convRec.HeeftKinderen; // heeft submenus

                toegevoegd.Id = convRec.ID;
                toegevoegd.OuderId = convRec.OuderID;
                toegevoegd.HeeftKinderen = convRec.HeeftKinderen;
                toegevoegd.HeeftNogLegeWaarden = convRec.HeeftNogLegeWaarden;
                toegevoegd.KanKinderenHebben = convRec.KanKinderenHebben;
                toegevoegd.Uitgeklapt = false;

                // Tonen is false only for names that contain color:, compared in lower case.
                toegevoegd.Tonen = false;
                if (!propName.ToLower().Contains("color:"))
                {
                    toegevoegd.Tonen = true;
                }
                return toegevoegd;
            });
        }

        public DhInstantie Instantie { get { return mInstantie; } }

        // tekstbestand met technische info de gebruiker genaamd product_omschrijving
        public string GeefProductTekst()
        {
            // Returns an empty string when there is no instance, no "product omschrijving" item,
            // no external reference or no file on disk; any exception is swallowed and gives the
            // same result.
            string link = "";
            if (Instantie == null) return "";

            try
            {
                DhItem plaatjeItem = Instantie.Items["product omschrijving"];

                if (plaatjeItem != null && plaatjeItem.Waarde != null)
                {
                    DhExterneReferentieLijst refs = plaatjeItem.Waarde as DhExterneReferentieLijst;

                    if (refs != null && refs.Count > 0)
                    {
                        // Only the first reference is used.
                        var pad = DhBestandsSysteem.GeefVolledigPad(refs[0].Document.BestandsNaam);

                        if (DhBestandsSysteem.BestandBestaat(pad))
                        {
                            string bestandNaam = Path.GetFileName(pad);

                            // UitvoerPad must be set before this call. The copy overwrites an
                            // existing file of the same name, and the name is recorded so
                            // ExporteerWaardes can zip it. The returned spreadsheet formula links
                            // to the Bestanden subfolder relative to the CSV.
                            DhBestandsSysteem.KopieerBestand(pad, Path.Combine(UitvoerPad, bestandNaam), true);
                            link = $"=HYPERLINK(\"Bestanden\\{bestandNaam}\")";
                            ProductTekstBestandsRef = bestandNaam;
                        }
                    }
                }
            }
            catch (Exception)
            {
            }
            return link;
        }

        // een link naar de product afbeelding kopieerd ook het bestand naar de uitvoerdirectory.
        public string GeefProductAfbeelding(int welke = 0)
        {
            // welke must be less than the image count, because the index is read outside the try
            // and an out-of-range value throws to the caller. ExporteerWaardes only passes 0 up to
            // the count minus 1.
            var afbeeldingen = DataExtractor.BepaalAfbeeldingen(Instantie);
            if (afbeeldingen.Count > 0)
            {
                var afbeeldingInfo = afbeeldingen[welke];
                try
                {
                    string bestandNaam = Path.GetFileName(afbeeldingInfo.Pad);
                    DhBestandsSysteem.KopieerBestand(afbeeldingInfo.Pad, Path.Combine(UitvoerPad, bestandNaam), true);
                    // Names accumulate across calls, duplicates included; the zip step skips names
                    // that are already in the archive.
                    ProductAfbeeldingenBestandsRef.Add(bestandNaam);        // bewaar de bestanden die opgenomen moeten worden
                    return $"=HYPERLINK(\"Bestanden\\{bestandNaam}\")";
                }
                catch (Exception)
                {

                }
            }
            return "";
        }

        /// <summary>
        /// Queries the extractor again on every call; ExporteerWaardes calls it in a loop
        /// condition.
        /// </summary>
        public int AantalProductAfbeeldingen()
        {
            var afbeeldingen = DataExtractor.BepaalAfbeeldingen(Instantie);
            return afbeeldingen.Count;
        }
        /// <summary>
        /// These heeft checks return "ja" or an empty cell, never a negative word.
        /// </summary>
        public string GeefHeeftCAD()
        {
            var geom = DataExtractor.BepaalGeometrie(Instantie);
            if (geom != null) return "ja";
            return "";
        }
        public string GeefHeeftRFA()
        {
            var guid = BerichtenGenerator.HeeftDezeInstantieRevitGeometrie(Instantie);
            if (!string.IsNullOrEmpty(guid)) return "ja";
            return "";
        }

        /// <summary>
        /// The bestek may be stored directly as rules or as a document reference whose content is
        /// loaded by type name; either way, only its presence matters.
        /// </summary>
        public string GeefHeeftBestek()
        {
            var bestekContainer = DataExtractor.BepaalBestek(Instantie, out bool _);
            DhBestekRegels bestek = null;
            if (bestekContainer is DhBestekRegels)
                bestek = bestekContainer as DhBestekRegels;
            else if (bestekContainer is DhBasisDocumentReferentie) //BelroRiaDocument
            {
                var document = bestekContainer as DhBasisDocumentReferentie;
                bestek = document.GeefInhoud("BelroRia.BelroRiaDocument", "BelroRia.DhBestekRegels") as DhBestekRegels;
            }

            if (bestek != null) return "ja";
            return "";
        }

        public string GeefEBO()
        {
            return Instantie.Naam;
        }

        // pak het eerste bouwfysisch rapport als het bestaat.
        public string GeefBouwFysisch()
        {
            var rapporten = DataExtractor.BepaalRapporten(Instantie);
            if (rapporten.Count > 0)
            {
                var rapport = rapporten.First();
                try
                {
                    // kijk of dit een eigenhuis bestand is dat niet meer bestaat
                    // dit is alleen van toepassing op comfort rapporten
                    // de overige rapporten zijn meestal bestanden die bij de installatie van eigenhuis zijn meegeleverd en
                    // waarmee dus altijd rekening wordt gehouden.
                    bool skip = false;
                    // A missing file is skipped only when its path contains "brochures". Any other
                    // missing file goes on to the copy, and if the copy throws the method returns
                    // an empty string.
                    if (rapport.Pad.ToLower().Contains("brochures") &&
                        !DhBestandsSysteem.BestandBestaat(rapport.Pad))
                        skip = true;
                    string bestandNaam = Path.GetFileName(rapport.Pad);
                    if (!skip)
                    {
                        DhBestandsSysteem.KopieerBestand(rapport.Pad, Path.Combine(UitvoerPad, bestandNaam), true);
                        ProductRapportBestandsRef = bestandNaam;        // bewaar het bestand dat opgenomen moeten worden
                    }
                    // When the file is skipped, the link is still returned, but nothing is copied
                    // or recorded, so the archive has no file for this link.
                    return $"=HYPERLINK(\"Bestanden\\{bestandNaam}\")";
                }
                catch (Exception)
                {

                }
            }
            return "";
        }

        // welke eigenschap
        public string GeefEigenschapWaarde(string eigenschap)
        {
            // The synthetic column names added by VerzamelEigenschappen are sent to their own
            // getters first; every other name is looked up among the tree's properties.
            if (eigenschap == "afbeeldingen product")
            {
                return GeefProductAfbeelding();
            }
            if (eigenschap == "product omschrijving")
            {
                return GeefProductTekst();
            }

            if (eigenschap == "heeft CAD")
            {
                return GeefHeeftCAD();
            }
            if (eigenschap == "heeft RFA")
            {
                return GeefHeeftRFA();
            }

            if (eigenschap == "heeft Bestek")
            {
                return GeefHeeftBestek();
            }

            if (eigenschap == "BouwFysisch")
            {
                return GeefBouwFysisch();
            }

            if (eigenschap == "Object naam")
            {
                return GeefEBO().Replace(";", ","); // ; is scheidingsteken in de csv en mag niet in een veldwaarde voorkomen.
            }

            // Unit suffixes are removed from both the requested name and each property name before
            // comparing. For example, "breedte (mm)" becomes "breedte" after Trim and matches a
            // property named "breedte" regardless of case.
            var gezochteEigenschap = eigenschap.Replace("(mm)", "").Replace("(min)", "").Replace("(W/m²·K)", "").Trim();

            foreach (var eigenschapItem in mEigenSchappen ?? new List<EigenschapItem>())
            {
                string naam = eigenschapItem.Naam;
                naam = naam.Replace("(mm)", "");
                naam = naam.Replace("(min)", "");
                naam = naam.Replace("(W/m²·K)", "");
                naam = naam.Replace("<b>", "");
                naam = naam.Replace("</b>", "");
                int s = naam.IndexOf("<span");
                if (s > -1)
                {
                    int e = naam.IndexOf(">", s);
                    if (e > -1)
                    {
                        // Keeps the text from "<span" up to the first ">" after it, not the text
                        // after the tag.
                        naam = naam.Substring(s, e - s);
                    }
                }
                naam = naam.Trim();

                // The first matching property decides the result; later matches are never reached.
                if (String.Compare(naam, gezochteEigenschap, true) == 0)
                {
                    var _ = mOpbouwOfEigItemBijID[eigenschapItem.Waarde];
                    try
                    {

                        // The instance item is looked up by the cleaned name, not by the raw
                        // property name; when no item exists, the tree's display value is
                        // returned.
                        DhItem item = mInstantie.Items[naam];

                        if (item == null)
                            return eigenschapItem.Waarde.Replace(";", ",");

                        object waarde = item.Waarde;
                        if (waarde == null)
                        {
                            // Order for an empty value: the default value (a colour reference
                            // gives its colour name); then, for an input item, its absolute range
                            // with the "in {" and "}" wrapper removed, or "parameter" when there
                            // is no range; and "-" for any other status.
                            if (item.DefaultWaarde != null)
                            {
                                if (item.DefaultWaarde is TorleVel.DhKleurverwijzing)
                                {
                                    return (item.DefaultWaarde as TorleVel.DhKleurverwijzing).Kleur.Naam;
                                }
                                return item.DefaultWaarde.ToString();
                            }
                            else
                            {
                                if (item.WaardeStatus == eItemWaardeStatus.DhInvoer)
                                {
                                    if (item.AbsoluutBereik != null)

                                        return item.AbsoluutBereik.BereikToString("").Replace("in {", "").Replace("}", "").Replace(";", ","); // ; is het scheidingsteken en mag niet in de veldwaardes voorkomen
                                    else
                                    {
                                        return "parameter";
                                    }
                                }
                                return "-";
                            }
                        }
                        else
                        {
                            // For a set value, colour references give the colour name, relations
                            // give the tree's display text without span tags, and anything else
                            // gives its text.
                            if (item.Waarde is TorleVel.DhKleurverwijzing)
                            {
                                return (item.Waarde as TorleVel.DhKleurverwijzing).Kleur.Naam;
                            }
                            if (item.Waarde is DhRelatie)
                            {
                                return OpschonenZonderHtmlOpmaak(eigenschapItem.Waarde.ToString());
                            }
                            return waarde.ToString().Replace(";", ",");
                        }


                    }
                    catch (Exception)
                    {
                        // Any failure while reading the item yields "-", as does a name with no
                        // matching property.
                        return "-";
                    }
                }
            }

            return "-";
        }
        /// <summary>
        /// Removes every opening span tag, attributes and closing bracket included, trimming after
        /// each removal, and then removes all closing tags; for example, &lt;span
        /// style="x"&gt;12&lt;/span&gt; becomes 12.
        /// </summary>
        private string OpschonenZonderHtmlOpmaak(string invoer)
        {
            string uitvoer = invoer;
            // Repeats while a "<span" remains; stops when no ">" follows it.
            while (true)
            {
                int s = uitvoer.IndexOf("<span");
                if (s > -1)
                {
                    int e = uitvoer.IndexOf(">", s);
                    if (e > -1)
                    {
                        uitvoer = uitvoer.Remove(s, (e + 1 - s));
                    }
                    else
                    {
                        break;
                    }
                    uitvoer = uitvoer.Trim();
                }
                else
                {
                    break;
                }
            }
            uitvoer = uitvoer.Replace("</span>", "");
            return uitvoer;
        }

        // stringlijst met eigenschap namen
        public List<string> Eigenschappen()
        {
            // Unit suffixes are kept here, so column headers show them, while GeefEigenschapWaarde
            // strips them again when matching. Every property is listed, including those with
            // Tonen false.
            List<string> result = new List<string>();
            if (mEigenSchappen != null)
            {
                foreach (var item in mEigenSchappen)
                {
                    string naam = item.Naam;
                    naam = naam.Replace("<b>", "");
                    naam = naam.Replace("</b>", "");
                    naam = naam.Replace("</span>", "");
                    int s = naam.IndexOf("<span");
                    if (s > -1)
                    {
                        int e = naam.IndexOf(">", s);
                        if (e > -1)
                        {
                            naam = naam.Substring(s, e - s);
                        }
                    }
                    naam = naam.Trim();

                    result.Add(naam);
                }
            }
            return result;
        }

        // maak de klasse leeg
        public void RuimOp()
        {
            // ProductTekstBestandsRef and ProductRapportBestandsRef are not reset here; only the
            // image names, the property list, the instance and the tree lookup are dropped.
            ProductAfbeeldingenBestandsRef.Clear();
            // mEigenSchappen stays null when the constructor found no tree.
            mEigenSchappen?.Clear();
            mInstantie = null;
            mOpbouwOfEigItemBijID = null;
        }

        /// <summary>
        /// Must point at the export's Bestanden folder before any getter that copies files is
        /// called; ExporteerWaardes sets it for each part.
        /// </summary>
        public string UitvoerPad { get; set; }
        public string ProductTekstBestandsRef { get; set; }
        public List<string> ProductAfbeeldingenBestandsRef = new List<string>();
        public string ProductRapportBestandsRef { get; set; }
    }

    public class VerkoopMatrixOverzicht
    {
        List<VerkoopMatrixBouwdeel> mBouwdelen = new List<VerkoopMatrixBouwdeel>();
        /// <summary>
        /// Gives the column order for both the header and every row; it is built by
        /// VerzamelEigenschappen.
        /// </summary>
        List<string> mEigenschappen = new List<string>();

        public void Add(DhInstantie inst)
        {
            // Null instances are ignored; each call builds a part from the session tree as it is
            // at that moment.
            if (inst == null) return;
            var bouwdeel = new VerkoopMatrixBouwdeel(inst);
            mBouwdelen.Add(bouwdeel);
        }

        /// <summary>
        /// Keeps the first-seen order across parts without duplicates, then moves fixed columns to
        /// the front. The four inserts at position 0 leave the order merk, serie, type, Object
        /// naam, followed by the rest. The list is not cleared first, so a second call would add
        /// "Object naam" and the six trailing columns again.
        /// </summary>
        public void VerzamelEigenschappen()
        {
            foreach (var VMB in mBouwdelen)
            {
                foreach (var eig in VMB.Eigenschappen())
                {
                    if (!mEigenschappen.Contains(eig)) mEigenschappen.Add(eig);
                }
            }
            mEigenschappen.Insert(0, "Object naam");
            mEigenschappen.Remove("type");
            mEigenschappen.Insert(0, "type");
            mEigenschappen.Remove("serie");
            mEigenschappen.Insert(0, "serie");
            mEigenschappen.Remove("merk");
            mEigenschappen.Insert(0, "merk");
            mEigenschappen.Remove("IFCClass"); // soms zit deze bij de plaatsoptie
            mEigenschappen.Remove("NL-SfB tabel 1");
            mEigenschappen.Remove("NL-SfB tabel 2");
            mEigenschappen.Remove("NL-SfB tabel 3");
            mEigenschappen.Remove("plaatsoptie SOLRADEX lijnvormig");

            // These six names are synthetic columns answered by the checks at the top of
            // GeefEigenschapWaarde rather than by tree properties.
            mEigenschappen.Add("heeft CAD");
            mEigenschappen.Add("heeft RFA");
            mEigenschappen.Add("heeft Bestek");
            mEigenschappen.Add("BouwFysisch");
            mEigenschappen.Add("afbeeldingen product");
            mEigenschappen.Add("product omschrijving");
        }

        /// <summary>
        /// Writes the CSV at csvBestandsNaam and zips it with the linked files into a GUID-named
        /// file in the same folder. It then deletes the CSV and the copied files and returns the
        /// zip path. VerzamelEigenschappen must have run first; otherwise every row is empty.
        /// </summary>
        public string ExporteerWaardes(string csvBestandsNaam)
        {
            var result = "";

            // voeg een aant info lijnen toe
            result += ";"; // lijn begint met lege cel
            string basisVersie = Assembly.GetExecutingAssembly().GetName().Version.ToString();
            result += $"BELNELOR Online versie: {basisVersie}\n;";
            result += $"HDH Versie: {SessieHelper.DhBasisVersie}\n;";

            // The dataset label falls back to "onbekend". When the file exists its last line is
            // used, and an empty file keeps the fallback.
            string idt = "onbekend";
            FileInfo fi = new FileInfo(Path.Combine(DhConfiguratie.GeefDigiHuisPad(), "Data", "versie.dat"));
            if (fi.Exists)
            {
                var reader2 = new StreamReader(fi.FullName, System.Text.Encoding.Default);

                while (!reader2.EndOfStream)
                {
                    idt = reader2.ReadLine();
                }
                reader2.Close();
            }
            result += $"Dataset: {idt}\n";

            result += "\n";
            foreach (var item in mEigenschappen)
            {
                // Uses the same span cleanup as VerkoopMatrixBouwdeel.Eigenschappen, so headers
                // match the names the parts report.
                var naam = item.Replace("<b>", "");
                naam = naam.Replace("</b>", "");
                naam = naam.Replace("</span>", "");
                int s = naam.IndexOf("<span");
                if (s > -1)
                {
                    int e = naam.IndexOf(">", s);
                    if (e > -1)
                    {
                        naam = naam.Substring(s, e - s);
                    }
                }
                naam = naam.Trim();

                result += naam;
                result += ";";
            }
            result += "\n";

            // Linked files are expected in a Bestanden folder beside the CSV, matching the
            // relative paths in the HYPERLINK formulas.
            var path = Path.GetDirectoryName(csvBestandsNaam);
            var UitvoerPad = Path.Combine(path, "Bestanden");

            foreach (var VMB in mBouwdelen)
            {
                // Set before asking for values, since the getters copy files into this folder as a
                // side effect.
                VMB.UitvoerPad = UitvoerPad;
                foreach (var eigenschap in mEigenschappen)
                {
                    result += VMB.GeefEigenschapWaarde(eigenschap);
                    result += ";"; // scheidingsteken
                }
                // Ends the main row. A part with three images then gets two extra rows holding
                // images 1 and 2, each with only the image column filled.
                result += "\n";
                // nu eventueel een lijn met de overige afbeeldingen
                for (int i = 1; i < VMB.AantalProductAfbeeldingen(); i++)
                {
                    foreach (var eigenschap in mEigenschappen)
                    {
                        if (eigenschap.ToLower().Contains("afbeeldingen product"))
                        {
                            result += VMB.GeefProductAfbeelding(i);
                        }
                        else
                        {
                            result += "";
                        }
                        result += ";"; // scheidingsteken
                    }
                    result += "\n";
                }
            }

            File.WriteAllText(csvBestandsNaam, result, System.Text.Encoding.Default);

            var zip = new ZipFile();
            zip.UseZip64WhenSaving = Zip64Option.AsNecessary;

            List<string> teverwijderen = new List<string>();

            foreach (var VMB in mBouwdelen)
            {
                foreach (var bestand in VMB.ProductAfbeeldingenBestandsRef)
                {
                    // A file already in the archive, for instance one added for an earlier part,
                    // is not added again and is queued for deletion only once.
                    if (zip.Where(x => x.FileName.Contains(bestand)).FirstOrDefault() == null)
                    {
                        zip.AddFile(Path.Combine(UitvoerPad, bestand), "Bestanden");

                        teverwijderen.Add(Path.Combine(UitvoerPad, bestand));
                    }
                }
                if (!string.IsNullOrEmpty(VMB.ProductTekstBestandsRef))
                    if (zip.Where(x => x.FileName.Contains(VMB.ProductTekstBestandsRef)).FirstOrDefault() == null)
                    {
                        zip.AddFile(Path.Combine(UitvoerPad, VMB.ProductTekstBestandsRef), "Bestanden");

                        teverwijderen.Add(Path.Combine(UitvoerPad, VMB.ProductTekstBestandsRef));
                    }
                if (!string.IsNullOrEmpty(VMB.ProductRapportBestandsRef))
                    if (zip.Where(x => x.FileName.Contains(VMB.ProductRapportBestandsRef)).FirstOrDefault() == null)
                    {
                        zip.AddFile(Path.Combine(UitvoerPad, VMB.ProductRapportBestandsRef), "Bestanden");

                        teverwijderen.Add(Path.Combine(UitvoerPad, VMB.ProductRapportBestandsRef));
                    }
            }
            // The CSV goes to the archive root and the linked files to the Bestanden entry folder,
            // matching the hyperlink paths.
            zip.AddFile(csvBestandsNaam, "");
            teverwijderen.Add(csvBestandsNaam);

            var fileName = Path.Combine(path, "resultaat-" + Guid.NewGuid().ToString() + ".zip");
            zip.Save(fileName);

            // Deletion happens only after Save succeeds; if anything earlier throws, the copies
            // and the CSV stay on disk.
            foreach (var bestand in teverwijderen)
            {
                File.Delete(bestand);
            }
            return fileName;
        }

        public void RuimOp()
        {
            // Clears every part and the column list so the overview can be filled again through
            // Add.
            foreach (var item in mBouwdelen)
            {
                item.RuimOp();
            }
            mBouwdelen.Clear();
            mEigenschappen.Clear();
        }

        public HttpServerUtilityBase Server { get; set; }
    }
}
