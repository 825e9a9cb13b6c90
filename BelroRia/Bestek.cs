/*
 * Builds and edits the rows of a specification held in DhBestekRegels lists, and exports them as a
 * line-based text file. The add methods read Regels only to work out the next group number, post
 * letter or sequence number, and append the new rows to the Toegevoegd list they are given. Row
 * content comes either from a template file read through BelroRiaDocument or from fixed-position
 * strings returned by Catalogus.SnkAlg; RegelsToevoegen joins and splits the multi-line texts of
 * those strings into option rows. Wissen and Kopieren collect a row's block, and Plakken renumbers
 * it. MaakSUFBestekTekst walks the rows in list order while keeping running state, so the export
 * depends on that order.
 */
using System;
using System.Text;
using DhDocument;
using DhEval;
using LorsaLin;
using Semax.STB2SNKLib;
using System.IO;

namespace BelroRia
{
    /// <summary>
    /// Holds no fields, so no state survives between calls; every method works only from its
    /// arguments, catalogue lookups and the files it opens.
    /// </summary>
    public class Bestek
    {
        #region DhBestek define statements

        public Bestek()
        {
        }

        #endregion

        #region DhBestek methods
        /// <summary>
        /// Voeg afhankelijk van de geselecteerde regel een nieuwe groep toe
        /// op het einde van BestekRegels.
        /// </summary>
        /// <param name="Regels">De te toetsen DhBestekRegels</param>
        /// <param name="GekozenRegel">De gekozen DhBestekRegel</param>
        /// <param name="Toegevoegd">De toegevoegde DhBestekregels</param>
        public static void GroepToevoegen(DhBestekRegels Regels, DhBestekRegel GekozenRegel, DhBestekRegels Toegevoegd)
        {
            // The chosen row's group is reused when it is non-zero. Zero, which comes from a
            // missing row or from a row without a group, starts the numbering below.
            int Groep = 0;
            if (GekozenRegel != null)
                Groep = GekozenRegel.Groep;
            DhBestekRegel NieuwRegel;

            //Bepaal het volgende groepsnummer
            if (Groep == 0)
            {
                // Takes the group of the last GR row in list order, not the largest, and adds one.
                // GR rows for groups 1, 2 and 3 give 4; with no GR rows at all the new group is 1.
                foreach (DhBestekRegel MijnRegel in Regels)
                {
                    if (MijnRegel.Soort == "GR")
                        Groep = MijnRegel.Groep;
                }
                Groep++;
            }

            //Voeg groep toe
            NieuwRegel = new DhBestekRegel();
            NieuwRegel.Groep = Groep;
            NieuwRegel.Code = "";
            NieuwRegel.Soort = "GR";
            NieuwRegel.Voorwaarde = "niet ingevuld";
            NieuwRegel.Geselecteerd = true;
            Toegevoegd.Add(NieuwRegel);
        }

        /// <summary>
        /// Voeg afhankelijk van de geselecteerde regel een nieuwe post toe
        /// op het einde van Regels, indien Bestand (een BelroRiabestand)
        /// wordt meegegeven wordt de inhoud van dit bestand in BestekRegels geplakt
        /// waarbij alle regels met PostVerw worden vervangen met de te gebruiken post
        /// bestand kan een SNKbestand zijn (atec_*.SNK of SNK.A16 etc)
        /// OF een bestek bestand als een ixml.
        /// </summary>
        /// <param name="Post">Te hanteren postnummer</param>
        /// <param name="VariantDirect">Variant die direct moet worden toegevoegd na de post</param>
        /// <param name="Bestand">Bestek definitie bestand (DhClBestekDef)</param>
        /// <param name="GekozenRegel">De gekozen DhBestekRegel</param>
        /// <param name="Regels">De te toetsen DhBestekRegels</param>
        /// <param name="Toegevoegd">De ToegevoegdeRegels</param>
        public static void PostToevoegen(string Post, string VariantDirect, string Bestand, DhBestekRegel GekozenRegel, DhBestekRegels Regels, DhBestekRegels Toegevoegd)
        {
            // An empty specification first gets a group row. With no GR rows, GroepToevoegen
            // numbers it 1, which matches the default Groep below, so the post lands in that
            // group. The group row stays in Toegevoegd even when the method later returns without
            // adding the post.
            if (Regels.Count == 0)
                GroepToevoegen(Regels, null, Toegevoegd);

            int Groep = 1;
            if (GekozenRegel != null)
                Groep = GekozenRegel.Groep;

            // A template is used only when Bestand is non-empty and the file exists; otherwise the
            // post is assembled from catalogue rows. Post must hold at least six characters,
            // because both branches cut its first six.
            if (Bestand.Length > 0 && DhBestandsSysteem.BestandBestaat(Bestand))
            {
                //Sjabloon toepassen. De te hanteren versies worden uit het SNK-bestand gehaald.
                BelroRiaDocument BestekOpmaakDoc = new BelroRiaDocument();
                BestekOpmaakDoc.ForceerBestandsNaam(Bestand);
                DhBestekRegels BestekOpmaak = BestekOpmaakDoc.Inhoud as DhBestekRegels;

                // volgnummer starts at the character code of the last letter already used for this
                // six-character post in the group, or 96 (one before 'a') when there is none. Each
                // KT row in the template advances it, so the first template post gets the next
                // free letter. Example: existing 123456a and 123456b give 98, and the first KT row
                // raises it to 99, which is 'c'.
                int volgnummer = BepaalVolgnummer(Groep, Post, Regels);
                foreach (DhBestekRegel TempRegel in BestekOpmaak)
                {
                    if (TempRegel.Soort == "KT")
                        volgnummer++;
                    if (TempRegel.Post.Length > 0)
                    {
                        // Template rows are copied only when their first six characters match
                        // Post. Each copy gets Post plus the current letter, and the target group.
                        // Rows of other posts are skipped, but their KT rows still advance the
                        // letter.
                        if (TempRegel.Post.Substring(0, 6).CompareTo(Post.Substring(0, 6)) == 0)
                        {
                            DhBestekRegel NieuwRegel = new DhBestekRegel(TempRegel);
                            NieuwRegel.Post = Post + Convert.ToChar(volgnummer);
                            NieuwRegel.Groep = Groep;
                            Toegevoegd.Add(NieuwRegel);
                        }
                    }
                }
            }
            else
            {
                //Geen xmlstd file ==> onderdeel (specificatie) zonder sjabloon wordt toegevoegd.
                string Tekst = "";
                string Versie = "";
                string Code = "";
                string varAlgFormaat = "";
                bool PostNull = false;

                // A '0' as the third character of Post selects lookup mode 2, with the text at
                // offset 18. Other posts use mode 1, with the text at offset 38. In both cases
                // Versie joins the three characters at offset 8 with the six at offset 11.
                if (Post.Substring(2, 1) == "0")
                {
                    string[] akkoordPosten = Catalogus.SnkAlg(2, "01" + Post, 2, 1, "");

                    // With no catalogue rows, a post that contains a '9' anywhere is still added
                    // as an empty skeleton (PostNull). Any other post is dropped, and nothing
                    // beyond a possible group row is emitted.
                    if (akkoordPosten.GetLength(0) == 0)
                    {
                        //Voeg POST 9.. zonder variant toe.
                        if (Post.IndexOf("9") >= 0)
                        {
                            PostNull = true;
                        }
                        else
                        {
                            return;
                        }
                    }
                    else
                    {
                        Tekst = akkoordPosten[0].Substring(18);
                        Versie = akkoordPosten[0].Substring(8, 3) + akkoordPosten[0].Substring(11, 6);
                    }
                }
                else
                {
                    string[] akkoordPosten = Catalogus.SnkAlg(1, "01" + Post, 2, 1, "");

                    if (akkoordPosten.GetLength(0) == 0)
                    {
                        //Voeg POST 9. zonder variant toe.
                        if (Post.IndexOf("9") >= 0)
                        {
                            PostNull = true;
                        }
                        else
                        {
                            return;
                        }
                    }
                    else
                    {
                        Tekst = akkoordPosten[0].Substring(38);
                        Versie = akkoordPosten[0].Substring(8, 3) + akkoordPosten[0].Substring(11, 6);
                    }
                }

                // From here on, the incoming post is replaced by a seven-character one: the first
                // six characters plus the first letter from 'a' upward not yet taken by a KT row
                // of this group. Every row below shares this post.
                Post = MaakPost(Groep, Post, Regels);

                // The KT header sits at level 1 and carries the text and version found above; for
                // a PostNull post both are empty.
                DhBestekRegel NieuwRegel = new DhBestekRegel();
                NieuwRegel.Post = Post;
                NieuwRegel.Groep = Groep;
                NieuwRegel.Code = "";
                NieuwRegel.Tekst = Tekst;
                NieuwRegel.Soort = "KT";
                NieuwRegel.Voorwaarde = "";
                NieuwRegel.Level = 1;
                NieuwRegel.Versie = Versie;
                Toegevoegd.Add(NieuwRegel);

                if (PostNull == false)
                {
                    // Catalogue groups are looked up with the six-character post and the first
                    // three characters of Versie, and each returned row becomes one level-2 SP
                    // row. Versie is reused inside the loop. A row whose variant lookup returns
                    // nothing therefore keeps the version of the previous row, or the post's
                    // version for the first row.
                    string[] akkoordGroepen = Catalogus.SnkAlg(3, "01" + Post.Substring(0, 6) + Versie.Substring(0, 3), 2, 10, "");

                    for (int i = 1; i <= akkoordGroepen.GetLength(0); i++)
                    {
                        // Code, text and variant key are cut at offsets that depend on the third
                        // character of Post. With a '0' there: two code characters, text from
                        // offset 25, and a 13-character key from offset 2. Otherwise: one code
                        // character at offset 1, text from offset 9, and a 7-character key from
                        // offset 2.
                        if (Post.Substring(2, 1) == "0")
                        {
                            Code = akkoordGroepen[i - 1].Substring(0, 2) + ".";
                            Tekst = akkoordGroepen[i - 1].Substring(25);
                            varAlgFormaat = akkoordGroepen[i - 1].Substring(2, 13);

                            //Bepaal belangrijkste versie bij Variant
                            string[] akkoordVarianten = Catalogus.SnkAlg(5, varAlgFormaat, 2, 1, "");
                            // Lookup mode 5 on the variant key supplies the version, taken from
                            // the nine characters at offset 13 of its first row.
                            if (akkoordVarianten.GetLength(0) > 0)
                            {
                                Versie = akkoordVarianten[0].Substring(13, 9);
                            }
                        }
                        else
                        {

                            Code = akkoordGroepen[i - 1].Substring(1, 1) + ".";
                            Tekst = akkoordGroepen[i - 1].Substring(9);
                            varAlgFormaat = akkoordGroepen[i - 1].Substring(2, 7);

                            //Bepaal belangrijkste versie bij Variant
                            string[] akkoordVarianten = Catalogus.SnkAlg(5, varAlgFormaat, 2, 1, "");
                            if (akkoordVarianten.GetLength(0) > 0)
                            {
                                Versie = akkoordVarianten[0].Substring(13, 9);
                            }
                        }
                        NieuwRegel = new DhBestekRegel();
                        NieuwRegel.Post = Post;
                        NieuwRegel.Groep = Groep;
                        NieuwRegel.Code = Code;
                        NieuwRegel.Variant = varAlgFormaat;
                        NieuwRegel.Tekst = Tekst;
                        NieuwRegel.Soort = "SP";
                        NieuwRegel.Voorwaarde = "";
                        NieuwRegel.Level = 2;
                        NieuwRegel.Versie = Versie;
                        Toegevoegd.Add(NieuwRegel);

                        // A 13-character VariantDirect is expanded right under the SP row whose
                        // key equals its first seven characters. VariantToevoegen receives
                        // Toegevoegd as the rows to search and an empty Bestand, so it takes the
                        // catalogue path. Its rows are collected in a separate list and then
                        // appended after the SP row.
                        if (VariantDirect.Length == 13)
                        {
                            if (VariantDirect.Substring(0, 7).CompareTo(varAlgFormaat) == 0)
                            {
                                DhBestekRegels ToegevoegdeRegels = new DhBestekRegels();
                                VariantToevoegen(VariantDirect, "", NieuwRegel, Toegevoegd, ToegevoegdeRegels);
                                foreach (DhBestekRegel TemporaryRegel in ToegevoegdeRegels)
                                    Toegevoegd.Add(TemporaryRegel);
                            }
                        }

                    }

                    // Every post that had a catalogue result ends its specifications with a
                    // closing SP row. It is coded '09.' when the third character of Post is '0'
                    // and '9.' otherwise, matching the code width used above.
                    NieuwRegel = new DhBestekRegel();
                    NieuwRegel.Post = Post;
                    NieuwRegel.Groep = Groep;
                    if (Post.Substring(2, 1) == "0") { NieuwRegel.Code = "09."; } else { NieuwRegel.Code = "9."; }
                    NieuwRegel.Tekst = "";
                    NieuwRegel.Soort = "SP";
                    NieuwRegel.Voorwaarde = "";
                    NieuwRegel.Level = 2;
                    NieuwRegel.Versie = "";
                    Toegevoegd.Add(NieuwRegel);
                }
                else
                {
                    // A PostNull post gets a single empty SP row instead, coded '01.' when the
                    // third character is '0' and '1.' otherwise; the loop runs exactly once.
                    if (Post.Substring(2, 1) == "0")
                    {
                        NieuwRegel = new DhBestekRegel();
                        NieuwRegel.Post = Post;
                        NieuwRegel.Groep = Groep;
                        NieuwRegel.Code = "01.";
                        NieuwRegel.Tekst = "";
                        NieuwRegel.Soort = "SP";
                        NieuwRegel.Voorwaarde = "";
                        NieuwRegel.Level = 2;
                        NieuwRegel.Versie = "";
                        Toegevoegd.Add(NieuwRegel);
                    }
                    else
                    {
                        for (int i = 1; i <= 1; i++)
                        {
                            NieuwRegel = new DhBestekRegel();
                            NieuwRegel.Post = Post;
                            NieuwRegel.Groep = Groep;
                            NieuwRegel.Code = i.ToString() + ".";
                            NieuwRegel.Tekst = "";
                            NieuwRegel.Soort = "SP";
                            NieuwRegel.Voorwaarde = "";
                            NieuwRegel.Level = 2;
                            NieuwRegel.Versie = "";
                            Toegevoegd.Add(NieuwRegel);
                        }
                    }
                }

                // An LR row at level 1 closes the post. Wissen and Kopieren take this row along
                // with a level-1 block, and the export never writes it.
                NieuwRegel = new DhBestekRegel();
                NieuwRegel.Post = Post;
                NieuwRegel.Groep = Groep;
                NieuwRegel.Code = "";
                NieuwRegel.Tekst = "";
                NieuwRegel.Soort = "LR";
                NieuwRegel.Voorwaarde = "";
                NieuwRegel.Level = 1;
                NieuwRegel.Versie = "";
                Toegevoegd.Add(NieuwRegel);
            }
        }
        /// <summary>
        /// Bepaal nieuwe postnummer.
        /// </summary>
        /// <param name="Groep">Het groepsnummer</param>
        /// <param name="Post">Het postnummer</param>
        /// <param name="Regels">De te toetsen DhBestekregels</param>
        /// <returns></returns>
        private static string MaakPost(int Groep, string Post, DhBestekRegels Regels)
        {
            string VolgendePost = "";
            // 97 is the character code of 'a'. The scan restarts after each hit, so a taken letter
            // that appears late in the list is still seen. With KT rows 123456a and 123456b in the
            // group, the result is 123456c. Only KT rows of the same group count.
            int VolgendeLetter = 97;
            VolgendePost = Post.Substring(0, 6) + Convert.ToChar(VolgendeLetter);

            bool Gevonden = false;
            do
            {
                Gevonden = false;
                foreach (DhBestekRegel MijnRegel in Regels)
                {
                    if (MijnRegel.Groep == Groep)
                    {
                        if (MijnRegel.Soort == "KT")
                        {
                            if (MijnRegel.Post.CompareTo(VolgendePost) == 0)
                            {
                                Gevonden = true;
                                VolgendeLetter += 1;
                                VolgendePost = Post.Substring(0, 6) + Convert.ToChar(VolgendeLetter);
                                break;
                            }
                        }
                    }
                }
            }
            while (Gevonden == true);
            return VolgendePost;
        }

        /// <summary>
        /// Bepaal volgnummer (ascii-code) achter de posten. Ofwel bepaald het aantal posten met
        /// rubriek en onderdeelnummer en een groepsnummer
        /// </summary>
        /// <param name="Groep">Het groepsnummer</param>
        /// <param name="Post">Het postnummer</param>
        /// <param name="Regels">De te toetsen DhBestekregels</param>
        /// <returns></returns>
        private static int BepaalVolgnummer(int Groep, string Post, DhBestekRegels Regels)
        {
            // Starts at 96, one below 'a', so a caller that increments before use gets 'a' when
            // the group has no matching KT row.
            int VolgendeLetter = 96;

            foreach (DhBestekRegel MijnRegel in Regels)
            {
                if (MijnRegel.Groep == Groep)
                {
                    if (MijnRegel.Soort == "KT")
                    {
                        if (MijnRegel.Post.Substring(0, 6).CompareTo(Post.Substring(0, 6)) == 0)
                        {
                            // The seventh character of the last matching KT row in list order
                            // wins, not the highest one. That row's Post must be at least seven
                            // characters long.
                            VolgendeLetter = Convert.ToChar(MijnRegel.Post.Substring(6, 1));
                        }
                    }
                }
            }

            return VolgendeLetter;
        }
        /// <summary>
        /// Voeg afhankelijk van de geselecteerde regel een nieuwe specificatie rubriek toe
        /// op het einde van Regels, indien sjabloon bestand (Bestand, een DhClBestekDef) wordt meegegeven
        /// wordt de inhoud van dit bestand in Regels geplakt
        /// waarbij alle regels met PostVerw worden vervangen met de te gebruiken post
        /// bestand kan een SNKbestand zijn (atec_*.SNK of SNK.A16 etc)
        /// OF een bestek bestand als een ixml.
        /// </summary>
        /// <param name="Variant">Te hanteren variant</param>
        /// <param name="Bestand">BelroRiaBestand aan welke een xml.std extensie is meegegeven.</param>
        /// <param name="GekozenRegel">De gekozen DhBestekRegel</param>
        /// <param name="Regels">De te toetsen DhBestekRegels</param>
        /// <param name="Toegevoegd">De toegevoegde DhBestekRegels</param>
        public static void SpecificatieToevoegen(string Variant, string Bestand, DhBestekRegel GekozenRegel, DhBestekRegels Regels, DhBestekRegels Toegevoegd)
        {
            string Tekst = "";
            string fmtVersie = "";
            string algVersie = "";

            // An empty specification first gets group 1 from GroepToevoegen, which matches the
            // default Groep below.
            if (Regels.Count == 0)
            {
                GroepToevoegen(Regels, null, Toegevoegd);
            }

            int Groep = 1;
            if (GekozenRegel != null)
            {
                Groep = GekozenRegel.Groep;
            }

            //volgnummercode bepalen voor specificatie (SP)
            int VolgendGetal = 0;
            // VolgendGetal takes the VolgnummerCode of the last level-1 row in the group whose
            // Post equals the full variant key. A repeated specification therefore gets the next
            // number; a new one starts from 0.
            foreach (DhBestekRegel MijnRegel in Regels)
            {
                if (MijnRegel.Groep == Groep)
                {
                    if (MijnRegel.Post == Variant)
                    {
                        if (MijnRegel.Level == 1)
                        {
                            VolgendGetal = MijnRegel.VolgnummerCode;
                        }
                    }
                }
            }

            // In the template path, every level-1 SP row of the template advances the number. Only
            // rows whose Post equals Variant are copied, each carrying the number reached so far
            // and the target group.
            if (Bestand.Length > 0 && DhBestandsSysteem.BestandBestaat(Bestand))
            {
                //Sjabloon toepassen. De te hanteren versies worden uit het SNK-bestand gehaald.
                BelroRiaDocument BestekOpmaakDoc = new BelroRiaDocument();
                BestekOpmaakDoc.ForceerBestandsNaam(Bestand);
                DhBestekRegels BestekOpmaak = BestekOpmaakDoc.Inhoud as DhBestekRegels;

                foreach (DhBestekRegel TempRegel in BestekOpmaak)
                {
                    if (TempRegel.Soort == "SP" && TempRegel.Level == 1)
                        VolgendGetal++;
                    if (TempRegel.Post.CompareTo(Variant) == 0)
                    {
                        DhBestekRegel NieuwRegel = new DhBestekRegel(TempRegel);
                        NieuwRegel.VolgnummerCode = VolgendGetal;
                        NieuwRegel.Groep = Groep;
                        Toegevoegd.Add(NieuwRegel);
                    }
                }
            }
            else
            {
                //Geen xmlstd file ==> specificatie (post) zonder sjabloon wordt toegevoegd.

                if (Variant.Substring(11, 2) == "99")
                {
                    Tekst = ".....";
                }
                else
                {
                    string[] akkoordVarianten = Catalogus.SnkAlg(5, Variant, 2, 1, "");
                    Tekst = akkoordVarianten[0].Substring(23);
                    fmtVersie = akkoordVarianten[0].Substring(13, 3);
                    algVersie = akkoordVarianten[0].Substring(16, 6);
                }

                // The specification gets one more than the number found above. The same value goes
                // to its SPT text rows and to the closing LR row, so matches on VolgnummerCode, as
                // in SchraptekstSelecteren, treat all three as one specification.
                DhBestekRegel NieuwRegel = new DhBestekRegel();
                NieuwRegel.Post = Variant;
                NieuwRegel.Groep = Groep;
                NieuwRegel.Code = "";
                NieuwRegel.Tekst = Tekst;
                NieuwRegel.Soort = "SP";
                NieuwRegel.Voorwaarde = "";
                NieuwRegel.Level = 1;
                NieuwRegel.Versie = fmtVersie + algVersie;
                NieuwRegel.Variant = Variant;
                NieuwRegel.VolgnummerCode = VolgendGetal + 1;
                Toegevoegd.Add(NieuwRegel);

                // The SPT text rows come from RegelsToevoegen at level 2 with an empty code. They
                // are keyed by the variant plus the format version only.
                RegelsToevoegen(Variant, "", Groep, 2, Variant, fmtVersie, "SPT", VolgendGetal + 1, Toegevoegd);

                NieuwRegel = new DhBestekRegel();
                NieuwRegel.Post = Variant;
                NieuwRegel.Groep = Groep;
                NieuwRegel.Code = "";
                NieuwRegel.Tekst = "";
                NieuwRegel.Soort = "LR";
                NieuwRegel.Voorwaarde = "";
                NieuwRegel.Level = 1;
                NieuwRegel.Versie = "";
                NieuwRegel.VolgnummerCode = VolgendGetal + 1;
                Toegevoegd.Add(NieuwRegel);

            }
        }
        /// <summary>
        /// Voeg afhankelijk van de geselecteerde regel een nieuwe variant toe
        /// op het einde van Regels, indien sjabloon bestand (Bestand, een DhClBestekDef) wordt meegegeven
        /// wordt de inhoud van dit bestand in Regels geplakt
        /// waarbij alle regels met PostVerw worden vervangen met de te gebruiken post
        /// bestand kan een SNKbestand zijn (atec_*.SNK of SNK.A16 etc)
        /// OF een bestek bestand als een ixml.
        /// Als GekozenRegel een variant is wordt de gekozen variant pas uitgewerkt.
        /// </summary>
        /// <param name="Variant">Te hanteren varint</param>
        /// <param name="Bestand">Bestek definitie bestand xmlstd</param>
        /// <param name="GekozenRegel">De gekozen DhBestekRegel</param>
        /// <param name="Regels">De te toetsen DhBestekRegels</param>
        /// <param name="Toegevoegd">De toegevoegde DhBestekRegels</param>
        public static void VariantToevoegen(string Variant, string Bestand, DhBestekRegel GekozenRegel, DhBestekRegels Regels, DhBestekRegels Toegevoegd)
        {
            string Tekst = "";
            string fmtVersie = "";
            string algVersie = "";

            // A file with the .xmlstd extension, in any letter case, is taken whole. It is read
            // with BaseLezen, and its rows themselves, not new rows built from them, are appended
            // unchanged, except that SP rows record the file name in Standaard. The method then
            // returns without a catalogue lookup or renumbering.
            if (Bestand.Length > 0)
            {
                if (Path.GetExtension(Bestand).ToLower() == ".xmlstd")
                {
                    //Sjabloon toepassen. De te hanteren versies worden uit het SNK-bestand gebruikt.
                    BelroRiaDocument BestekOpmaakDoc = new BelroRiaDocument();
                    BestekOpmaakDoc.ForceerBestandsNaam(Bestand);
                    BestekOpmaakDoc.BaseLezen();
                    DhBestekRegels BestekOpmaak = BestekOpmaakDoc.Inhoud as DhBestekRegels;

                    foreach (DhBestekRegel TempRegel in BestekOpmaak)
                    {
                        if (TempRegel.Soort == "SP")
                            TempRegel.Standaard = Path.GetFileName(Bestand);
                        Toegevoegd.Add(TempRegel);
                    }
                    return;
                }
            }

            //Geen xmlstd file ==> te gebruiken versie uit SNK-bestand halen.
            if (Variant.Substring(11, 2) == "99")
            {
                Tekst = ".....";
            }
            else
            {
                string[] akkoordVarianten = Catalogus.SnkAlg(5, Variant, 2, 1, "");
                Tekst = akkoordVarianten[0].Substring(23);
                fmtVersie = akkoordVarianten[0].Substring(13, 3);
                algVersie = akkoordVarianten[0].Substring(16, 6);
            }

            //volgnummercode bepalen voor specificatie (SP)
            int VolgendGetal = 0;
            // GekozenRegel must not be null from here on. The number comes from the last selected
            // row that has the chosen row's group, post, code and kind, so a second variant under
            // the same row is numbered after the first.
            foreach (DhBestekRegel MijnRegel in Regels)
            {
                if (MijnRegel.Groep == GekozenRegel.Groep && MijnRegel.Post == GekozenRegel.Post && MijnRegel.Code == GekozenRegel.Code && MijnRegel.Soort == GekozenRegel.Soort && MijnRegel.Geselecteerd)
                {
                    VolgendGetal = MijnRegel.VolgnummerCode;
                }
            }

            // For any other existing file, template rows whose Post equals Variant are copied,
            // except LR rows. The copies are re-anchored under the chosen row's post, group and
            // code. Each level-1 SP row starts a new number and is marked selected with the
            // variant. Levels nest below the chosen row: from a level-2 row, SPT text lands at 4
            // and all other rows at 3.
            if (Bestand.Length > 0 && DhBestandsSysteem.BestandBestaat(Bestand))
            {
                //Sjabloon toepassen. De te hanteren versies worden uit het SNK-bestand gehaald.
                BelroRiaDocument BestekOpmaakDoc = new BelroRiaDocument();
                BestekOpmaakDoc.ForceerBestandsNaam(Bestand);
                DhBestekRegels BestekOpmaak = BestekOpmaakDoc.Inhoud as DhBestekRegels;

                foreach (DhBestekRegel TempRegel in BestekOpmaak)
                {
                    if (TempRegel.Post.CompareTo(Variant) == 0)
                    {
                        if (TempRegel.Soort != "LR")
                        {
                            DhBestekRegel NieuwRegel = new DhBestekRegel(TempRegel);
                            if (TempRegel.Soort == "SP" && TempRegel.Level == 1)
                            {
                                VolgendGetal += 1;
                                NieuwRegel.Geselecteerd = true;
                                NieuwRegel.Variant = Variant;
                            }
                            NieuwRegel.Post = GekozenRegel.Post;
                            NieuwRegel.Groep = GekozenRegel.Groep;
                            NieuwRegel.Code = GekozenRegel.Code;
                            NieuwRegel.VolgnummerCode = VolgendGetal;
                            if (TempRegel.Soort == "SPT")
                            {
                                NieuwRegel.Level = GekozenRegel.Level + 2;
                            }
                            else
                            {
                                NieuwRegel.Level = GekozenRegel.Level + 1;
                            }
                            Toegevoegd.Add(NieuwRegel);
                        }
                    }
                }
            }
            else
            {
                //Geen xmlstd file ==> variant zonder sjabloon wordt toegevoegd.
                DhBestekRegel NieuwRegel = new DhBestekRegel();
                NieuwRegel.Post = GekozenRegel.Post;
                NieuwRegel.Groep = GekozenRegel.Groep;
                NieuwRegel.Code = GekozenRegel.Code;
                NieuwRegel.Tekst = Tekst;
                NieuwRegel.Soort = GekozenRegel.Soort;
                NieuwRegel.Voorwaarde = "niet ingevuld";
                NieuwRegel.Level = GekozenRegel.Level + 1;
                NieuwRegel.Versie = fmtVersie + algVersie;
                NieuwRegel.Geselecteerd = true;
                NieuwRegel.Variant = Variant;
                NieuwRegel.VolgnummerCode = VolgendGetal + 1;
                Toegevoegd.Add(NieuwRegel);

                RegelsToevoegen(GekozenRegel.Post, GekozenRegel.Code, GekozenRegel.Groep, GekozenRegel.Level + 2, Variant, fmtVersie, "SPT", VolgendGetal + 1, Toegevoegd);
            }
        }

        /// <summary>
        /// Voeg afhankelijk van de geselecteerde regel een bouwdeel toe.
        /// </summary>
        /// <param name="Variant">Te hanteren variant</param>
        /// <param name="GekozenRegel">De gekozen DhBestekRegel</param>
        /// <param name="Regels">De te toetsen DhBestekRegels</param>
        /// <param name="Toegevoegd">De toegevoegde DhBestekRegels</param>
        public static void BouwdeelToevoegen(string Variant, DhBestekRegel GekozenRegel, DhBestekRegels Regels, DhBestekRegels Toegevoegd)
        {
            string Tekst = "";
            string fmtVersie = "";
            string algVersie = "";

            // Here any '9' anywhere in the variant selects the placeholder text '.....' and an
            // empty version. Otherwise the first catalogue row of mode 5 must exist; its text and
            // versions are cut at the same offsets as in VariantToevoegen.
            if (Variant.IndexOf("9") < 0)
            {
                string[] akkoordVarianten = Catalogus.SnkAlg(5, Variant, 2, 1, "");
                Tekst = akkoordVarianten[0].Substring(23);
                fmtVersie = akkoordVarianten[0].Substring(13, 3);
                algVersie = akkoordVarianten[0].Substring(16, 6);
            }
            else
            {
                Tekst = ".....";
            }

            //Te hanteren code voor de bouwdelen
            string BouwdeelNr = "01";
            foreach (DhBestekRegel MijnRegel in Regels)
            {
                if (MijnRegel.Post == GekozenRegel.Post && MijnRegel.Soort == "BD")
                {
                    BouwdeelNr = Convert.ToString(Convert.ToInt16(BouwdeelNr) + 1).PadLeft(2, '0');
                }
            }

            // Same numbering rule as in VariantToevoegen: the last selected row matching the
            // chosen row's group, post, code and kind, plus one.
            int VolgendGetal = 0;
            foreach (DhBestekRegel MijnRegel in Regels)
            {
                if (MijnRegel.Groep == GekozenRegel.Groep && MijnRegel.Post == GekozenRegel.Post && MijnRegel.Code == GekozenRegel.Code && MijnRegel.Soort == GekozenRegel.Soort && MijnRegel.Geselecteerd)
                {
                    VolgendGetal = MijnRegel.VolgnummerCode;
                }
            }

            DhBestekRegel NieuwRegel = new DhBestekRegel();
            NieuwRegel.Post = GekozenRegel.Post;
            NieuwRegel.Groep = GekozenRegel.Groep;
            NieuwRegel.Code = "." + BouwdeelNr;
            NieuwRegel.Tekst = Tekst;
            NieuwRegel.Soort = "BD";
            NieuwRegel.Voorwaarde = "niet ingevuld";
            NieuwRegel.Level = GekozenRegel.Level + 1;
            NieuwRegel.Versie = fmtVersie + algVersie;
            NieuwRegel.Geselecteerd = true;
            NieuwRegel.Variant = Variant;
            NieuwRegel.VolgnummerCode = VolgendGetal + 1;
            Toegevoegd.Add(NieuwRegel);

            RegelsToevoegen(GekozenRegel.Post, BouwdeelNr, GekozenRegel.Groep, GekozenRegel.Level + 2, Variant, fmtVersie, "BDT", VolgendGetal + 1, Toegevoegd);
        }
        /// <summary>
        /// Door deze procedure worden de regels voor de bouwdelen en de specificatie toegevoegd.
        /// </summary>
        /// <param name="Post">Te hanteren postnummer</param>
        /// <param name="Code">Te hanteren bouwdeelcode</param>
        /// <param name="Groep">Te hanteren groepsnummer</param>
        /// <param name="Level">Te hanteren level</param>
        /// <param name="Variant">Te hanteren variant</param>
        /// <param name="Versie">Te hanteren versienummer</param>
        /// <param name="Soort">Te hanteren rubriek</param>
        /// <param name="VolgnummerCode">Te hanteren volgnummer</param>
        /// <param name="Toegevoegd">De nieuwe DhBestekRegels</param>
        private static void RegelsToevoegen(string Post, string Code, int Groep, int Level, string Variant, string Versie, string Soort, int VolgnummerCode, DhBestekRegels Toegevoegd)
        {
            DhBestekRegel NieuwRegel;
            // Variant must be at least 13 characters. A free variant ('99' at offset 11) yields
            // two fixed rows instead of catalogue text: a '#' line, which the export leaves out,
            // and a single backslash option '.....' with Schrap 01. Both rows have Regelnummer and
            // Invul '01'.
            if (Variant.Substring(11, 2) == "99")
            {
                NieuwRegel = new DhBestekRegel();
                NieuwRegel.Post = Post;
                NieuwRegel.Groep = Groep;
                NieuwRegel.Code = Code;
                NieuwRegel.Tekst = "#";
                NieuwRegel.Soort = Soort;
                NieuwRegel.Voorwaarde = "";
                NieuwRegel.Level = Level;
                NieuwRegel.Versie = "";
                NieuwRegel.Geselecteerd = false;
                NieuwRegel.Regelnummer = "01";
                NieuwRegel.Invul = "01";
                NieuwRegel.Schrap = "00";
                NieuwRegel.VolgnummerCode = VolgnummerCode;
                Toegevoegd.Add(NieuwRegel);
                NieuwRegel = new DhBestekRegel();
                NieuwRegel.Post = Post;
                NieuwRegel.Groep = Groep;
                NieuwRegel.Code = Code;
                NieuwRegel.Isschrap = "\\";
                NieuwRegel.Tekst = ".....";
                NieuwRegel.Soort = Soort;
                NieuwRegel.Voorwaarde = "";
                NieuwRegel.Level = Level;
                NieuwRegel.Versie = "";
                NieuwRegel.Geselecteerd = false;
                NieuwRegel.Regelnummer = "01";
                NieuwRegel.Invul = "01";
                NieuwRegel.Schrap = "01";
                NieuwRegel.VolgnummerCode = VolgnummerCode;
                Toegevoegd.Add(NieuwRegel);
                return;
            }

            // Each catalogue row is sliced into a two-character row number, a two-character fill
            // code (Invul) and text from offset 4; consecutive rows sharing a fill code form one
            // logical line. RegelNr remembers the fill code of the last option block, and SchrapNr
            // the last option number in it. vrijetekst carries the text before a '#' in the latest
            // normal line.
            string[] akkoordRegels = Catalogus.SnkAlg(3, Variant + Versie, 2, 1000, "");
            string RegelNr = "xx";
            int SchrapNr = 0;
            int i = 0;
            string Tekst = "";
            string ShadowTekst = "";
            int vrijetekstpos = 0;
            string vrijetekst = "";

            while (i <= akkoordRegels.GetLength(0) - 1)
            {
                Tekst = (akkoordRegels[i].Substring(4));
                Tekst = Tekst.TrimEnd(' ');
                #region -------------------------------------------Uitklappen "\" Regels------------------------------------------------

                // A line whose text begins with a backslash is an option block. It is joined with
                // all following rows of the same fill code, backslashes included, and then split
                // into one row per option.
                if (Tekst.Substring(0, 1) == @"\")
                {
                    while (i < akkoordRegels.GetLength(0) - 1)
                    {
                        if (akkoordRegels[i + 1].Substring(2, 2) != akkoordRegels[i].Substring(2, 2))
                        {
                            break;
                        }

                        // Joining rule: after text that does not end in '.' or ':', a continuation
                        // starting with '- ' goes on a new line. A trailing hyphen is dropped and
                        // the pieces joined directly ('wall-' and 'paper' give 'wallpaper'), and
                        // anything else is joined with a space. After '.' or ':' a space is always
                        // used.
                        if (Tekst.Substring(Tekst.Length - 1) != "." && Tekst.Substring(Tekst.Length - 1) != ":")
                        {
                            i += 1;
                            if (akkoordRegels[i].Length > 4 && akkoordRegels[i].Substring(4, 2) == "- ")
                            { Tekst += "\n" + akkoordRegels[i].Substring(4).TrimEnd(' '); }
                            else
                                if (Tekst.Substring((Tekst.Length) - 1) == "-")
                                { Tekst = Tekst.Substring(0, (Tekst.Length) - 1) + akkoordRegels[i].Substring(4).TrimEnd(' '); }
                                else
                                { Tekst += " " + akkoordRegels[i].Substring(4).TrimEnd(' '); }
                        }
                        else
                        {
                            i += 1;
                            Tekst += " " + akkoordRegels[i].Substring(4).TrimEnd(' ');
                        }
                    }
                    Tekst = Tekst.Substring(1);

                    // Option numbering restarts only when the fill code differs from that of the
                    // previous option block. Two blocks under the same fill code therefore
                    // continue from 01, 02 into 03, 04.
                    if (akkoordRegels[i].Substring(2, 2) != RegelNr)
                    {
                        SchrapNr = 0;
                    }
                    RegelNr = akkoordRegels[i].Substring(2, 2);
                    while (Tekst.IndexOf(@"\") >= 0)
                    {
                        SchrapNr = SchrapNr + 1;
                        // Each option is the text before the next backslash, cut one character
                        // short and trimmed, with the pending '#' prefix in front. Example: 'steel
                        // \wood \stone' gives 'steel', 'wood' and 'stone' as Schrap 01 to 03.
                        // After a normal line 'Finish: #' they read 'Finish: steel' and so on,
                        // with Schraptekstpos 8.
                        ShadowTekst = (Tekst.Substring(0, Tekst.IndexOf(@"\") - 1)).TrimEnd(' ');
                        if (ShadowTekst.Substring(ShadowTekst.Length - 1) == "\n")
                        {
                            ShadowTekst = ShadowTekst.Substring(0, ShadowTekst.Length - 1);
                        }
                        ShadowTekst = vrijetekst + ShadowTekst;
                        // Vrijetekstpos marks where a '....' fill-in starts in the option text, or
                        // is 999 when there is none. The export writes free text only for
                        // positions other than 999.
                        vrijetekstpos = 999;
                        if (ShadowTekst.IndexOf("....") >= 0)
                        {
                            vrijetekstpos = ShadowTekst.IndexOf("....");
                        }

                        NieuwRegel = new DhBestekRegel();
                        NieuwRegel.Post = Post;
                        NieuwRegel.Groep = Groep;
                        NieuwRegel.Code = Code;
                        NieuwRegel.Isschrap = @"\";
                        NieuwRegel.Tekst = ShadowTekst;
                        NieuwRegel.Soort = Soort;
                        NieuwRegel.Voorwaarde = "";
                        NieuwRegel.Level = Level;
                        NieuwRegel.Versie = "";
                        NieuwRegel.Geselecteerd = false;
                        NieuwRegel.Regelnummer = akkoordRegels[i].Substring(0, 2);
                        NieuwRegel.Invul = akkoordRegels[i].Substring(2, 2);
                        NieuwRegel.Schrap = Convert.ToString(SchrapNr).PadLeft(2, '0');
                        NieuwRegel.Schraptekstpos = vrijetekst.Length;
                        NieuwRegel.Vrijetekstpos = vrijetekstpos;
                        NieuwRegel.VolgnummerCode = VolgnummerCode;
                        Toegevoegd.Add(NieuwRegel);

                        Tekst = Tekst.Substring((Tekst.IndexOf(@"\")) + 1);
                    }

                    // The text after the last backslash becomes the final option of the block,
                    // numbered one past the options split off above.
                    SchrapNr = SchrapNr + 1;
                    ShadowTekst = (vrijetekst + Tekst.TrimEnd(' '));
                    vrijetekstpos = 999;
                    if (ShadowTekst.IndexOf("....") >= 0)
                    {
                        vrijetekstpos = ShadowTekst.IndexOf("....");
                    }

                    NieuwRegel = new DhBestekRegel();
                    NieuwRegel.Post = Post;
                    NieuwRegel.Groep = Groep;
                    NieuwRegel.Code = Code;
                    NieuwRegel.Isschrap = @"\";
                    NieuwRegel.Tekst = ShadowTekst;
                    NieuwRegel.Soort = Soort;
                    NieuwRegel.Voorwaarde = "";
                    NieuwRegel.Level = Level;
                    NieuwRegel.Versie = "";
                    NieuwRegel.Geselecteerd = false;
                    NieuwRegel.Regelnummer = akkoordRegels[i].Substring(0, 2);
                    NieuwRegel.Invul = akkoordRegels[i].Substring(2, 2);
                    NieuwRegel.Schrap = Convert.ToString(SchrapNr).PadLeft(2, '0');
                    NieuwRegel.Schraptekstpos = vrijetekst.Length;
                    NieuwRegel.Vrijetekstpos = vrijetekstpos;
                    NieuwRegel.VolgnummerCode = VolgnummerCode;
                    Toegevoegd.Add(NieuwRegel);

                }
                #endregion
                else
                {
                    #region --------------------------------------------Normale Regels--------------------------------------------------

                    // A normal line is joined with following rows of the same fill code using the
                    // same rule. It stops before a row whose text begins with a backslash, so that
                    // option block is handled on its own.
                    while (i < akkoordRegels.GetLength(0) - 1)
                    {
                        if (akkoordRegels[i + 1].Substring(2, 2) != akkoordRegels[i].Substring(2, 2))
                        { break; }
                        if (akkoordRegels[i + 1].Substring(4, 1) == @"\") { break; }

                        if (Tekst.Substring(Tekst.Length - 1) != "." && Tekst.Substring(Tekst.Length - 1) != ":")
                        {
                            i += 1;
                            if (akkoordRegels[i].Length > 4 && akkoordRegels[i].Substring(4, 2) == "- ")
                            { Tekst += "\n" + akkoordRegels[i].Substring(4).TrimEnd(' '); }
                            else
                                if (Tekst.Substring((Tekst.Length) - 1) == "-")
                                { Tekst = Tekst.Substring(0, (Tekst.Length) - 1) + akkoordRegels[i].Substring(4).TrimEnd(' '); }
                                else
                                { Tekst += " " + akkoordRegels[i].Substring(4).TrimEnd(' '); }
                        }
                        else
                        {
                            i += 1;
                            Tekst += " " + akkoordRegels[i].Substring(4).TrimEnd(' ');
                        }
                    }

                    bool IsVrijeTekst;
                    // Lines with fill code '99' or with a '#' choice point start unselected; all
                    // other lines start selected.
                    if (akkoordRegels[i].Substring(2, 2) == "99" || Tekst.IndexOf("#") >= 0)
                    { IsVrijeTekst = false; }
                    else
                    { IsVrijeTekst = true; }

                    NieuwRegel = new DhBestekRegel();
                    NieuwRegel.Post = Post;
                    NieuwRegel.Groep = Groep;
                    NieuwRegel.Code = Code;
                    NieuwRegel.Isschrap = "";
                    NieuwRegel.Tekst = Tekst;
                    NieuwRegel.Soort = Soort;
                    NieuwRegel.Voorwaarde = "";
                    NieuwRegel.Level = Level;
                    NieuwRegel.Versie = "";
                    NieuwRegel.Geselecteerd = IsVrijeTekst;
                    NieuwRegel.Regelnummer = akkoordRegels[i].Substring(0, 2);
                    NieuwRegel.Invul = akkoordRegels[i].Substring(2, 2);
                    NieuwRegel.Schrap = "00";
                    NieuwRegel.Schraptekstpos = 0;
                    NieuwRegel.Vrijetekstpos = 0;
                    NieuwRegel.VolgnummerCode = VolgnummerCode;
                    Toegevoegd.Add(NieuwRegel);
                    // vrijetekst is reset by every normal line, and set to the text before the
                    // first '#' when the line has one. It then prefixes the options of every
                    // following backslash block until the next normal line.
                    vrijetekst = "";
                    if (Tekst.IndexOf("#") >= 0)
                    {
                        if (Tekst.Length == 1)//als # het enige teken is op een regel
                        {
                            vrijetekst = "";
                        }
                        else
                        {
                            vrijetekst = Tekst.Substring(0, (Tekst.IndexOf("#")));
                        }
                    }
                    #endregion
                }
                // i points at the last row consumed by the joining loops, so this step moves on to
                // the first row of the next logical line.
                i += 1;
            }
        }
        /// <summary>
        /// Toon een voorwaardepopup.
        /// </summary>
        /// <param name="GekozenRegel">De gekozen DhBestekRegel</param>
        /// <param name="Regels">De te toetsen DhBestekRegels</param>
        /// <param name="Toegevoegd">De nieuwe DhBestekregels</param>
        /// <param name="Tekst"></param>
        /// <param name="Voorwaarde"></param>
        public static void SchraptekstSelecteren(DhBestekRegel GekozenRegel, DhBestekRegels Regels, DhBestekRegels Toegevoegd, string Tekst, string Voorwaarde)
        {
            // VolgendGetal is the Volgnummer of the last row that matches the chosen row on group,
            // post, code, fill code, option number and VolgnummerCode. If that row has Volgnummer
            // 2, the new row gets 3.
            int VolgendGetal = 0;
            foreach (DhBestekRegel MijnRegel in Regels)
            {
                if (MijnRegel.Groep == GekozenRegel.Groep && MijnRegel.Post == GekozenRegel.Post && MijnRegel.Code == GekozenRegel.Code
                    && MijnRegel.Invul == GekozenRegel.Invul && MijnRegel.Schrap == GekozenRegel.Schrap && MijnRegel.VolgnummerCode == GekozenRegel.VolgnummerCode)
                {
                    VolgendGetal = MijnRegel.Volgnummer;
                }
            }

            // The new row is built from the chosen row, marked with Isschrap '-', placed one level
            // deeper and selected. An empty Tekst keeps the chosen text, and an empty Voorwaarde
            // becomes 'niet ingevuld'.
            DhBestekRegel NieuwRegel = new DhBestekRegel(GekozenRegel);
            if (Tekst.Length > 0)
            {
                NieuwRegel.Tekst = Tekst;
            }
            NieuwRegel.Isschrap = "-";
            if (Voorwaarde.Length > 0)
            {
                NieuwRegel.Voorwaarde = Voorwaarde;
            }
            else
            {
                NieuwRegel.Voorwaarde = "niet ingevuld";
            }
            NieuwRegel.Level = GekozenRegel.Level + 1;
            NieuwRegel.Geselecteerd = true;
            NieuwRegel.Volgnummer = VolgendGetal + 1;
            Toegevoegd.Add(NieuwRegel);
        }

        /// <summary>
        /// Door deze procedure wordt op het einde van een rubriek een "leeg" onderdeel toegevoegd.
        /// </summary>
        /// <param name="GekozenRegel">De geselecteerde DhBestekRegel</param>
        /// <param name="Regels">De te toetsen DhBestekRegels</param>
        /// <param name="Toegevoegd">De toegevoegde DhBestekRegels</param>
        public static void VrijeRubriekToevoegen(DhBestekRegel GekozenRegel, DhBestekRegels Regels, DhBestekRegels Toegevoegd)
        {
            string Code = "0";

            // The last unselected SP row of the chosen post, in any group, gives the current code;
            // '0' is used when there is none. Codes must be numeric once the dot is removed,
            // otherwise Convert.ToInt16 throws.
            foreach (DhBestekRegel MijnRegel in Regels)
            {
                if (MijnRegel.Post == GekozenRegel.Post)
                {
                    if (MijnRegel.Soort == "SP")
                    {
                        if (MijnRegel.Geselecteerd == false)
                        {
                            Code = MijnRegel.Code;
                        }
                    }
                }
            }

            Code = Code.Replace(".", "");
            // Posts with '0' as third character use two-digit codes, stepping by 10, or by 1 when
            // the post contains a '9'; '20.' becomes '30.' or '21.', and from 99 up nothing is
            // added. Other posts use single digits stepping by 1, and nothing is added once the
            // code reaches 9. With no SP rows the first code is '10.', '01.' or '1.'.
            if (GekozenRegel.Post.Substring(2, 1) == "0")
            {
                if (Convert.ToInt16(Code) < 99)
                {
                    if (GekozenRegel.Post.IndexOf("9") >= 0)
                    {
                        Code = Convert.ToString(Convert.ToInt16(Code) + 1).PadLeft(2, '0');
                    }
                    else
                    {
                        Code = Convert.ToString(Convert.ToInt16(Code) + 10).PadLeft(2, '0');
                    }
                }
                else
                {
                    return;
                }
            }
            else
            {
                if (Convert.ToInt16(Code) < 9)
                {
                    Code = Convert.ToString(Convert.ToInt16(Code) + 1);
                }
                else
                {
                    return;
                }
            }

            //Voeg onderdelen SP toe
            DhBestekRegel NieuwRegel = new DhBestekRegel();
            NieuwRegel.Post = GekozenRegel.Post;
            NieuwRegel.Groep = GekozenRegel.Groep;
            NieuwRegel.Code = Code + ".";
            NieuwRegel.Tekst = "";
            NieuwRegel.Soort = "SP";
            NieuwRegel.Voorwaarde = "";
            NieuwRegel.Level = 2;
            NieuwRegel.Versie = "";
            Toegevoegd.Add(NieuwRegel);
        }

        /// <summary>
        /// Verwijder DhBestekRegels.
        /// </summary>
        /// <param name="GekozenRegel">De geselecteerde DhBestekRegel</param>
        /// <param name="Regels">De te toetsen DhBestekRegels</param>
        /// <param name="Wissen">De te wissen DhBestekRegels</param>
        public static void Wissen(DhBestekRegel GekozenRegel, DhBestekRegels Regels, DhBestekRegels Wissen)
        {
            // Rows are taken as a block in list order: first the row that ContextEquals matches to
            // the chosen one, then every following row with a deeper level. For a level-1 chosen
            // row, the LR row of the same post is taken too, because it sits at level 1 and would
            // otherwise end the block. The first other row stops the scan. Copies are added to
            // Wissen; Regels is left as it is.
            bool Akkoord = false;
            foreach (DhBestekRegel MijnRegel in Regels)
            {
                if (MijnRegel.ContextEquals(GekozenRegel))
                {
                    DhBestekRegel NieuwRegel = new DhBestekRegel(MijnRegel);
                    Wissen.Add(NieuwRegel);
                    Akkoord = true;
                }
                else if (Akkoord)
                {
                    if (MijnRegel.Level > GekozenRegel.Level)
                    {
                        DhBestekRegel NieuwRegel = new DhBestekRegel(MijnRegel);
                        Wissen.Add(NieuwRegel);
                    }
                    else if (GekozenRegel.Level == 1 && MijnRegel.Post == GekozenRegel.Post && MijnRegel.Soort == "LR")
                    {
                        DhBestekRegel NieuwRegel = new DhBestekRegel(MijnRegel);
                        Wissen.Add(NieuwRegel);
                    }
                    else
                    {
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Kopieer de geselecteerde onderdelen die van hetzelfde rubrieknummer
        /// aan elkaar worden geknoopt in postnummer-code volgorde.
        /// </summary>
        /// <param name="GekozenRegel">De te gekozen DhBestekRegel</param>
        /// <param name="Regels">De te toetsen DhBestekRegels</param>
        /// <param name="Kopie">De te kopieeren DhBestekregels</param>
        public static void Kopieren(DhBestekRegel GekozenRegel, DhBestekRegels Regels, DhBestekRegels Kopie)
        {
            //Kopieer de soorten SP, SPT, BD en BDT met Geselecteerd = True
            if (GekozenRegel.Geselecteerd
                || GekozenRegel.Soort == "GR"
                || GekozenRegel.Soort == "KT"
                || (GekozenRegel.Soort == "SP" && GekozenRegel.Level == 1))
            {
                // Only a selected row, a group, a post header or a level-1 specification starts a
                // copy; for any other chosen row Kopie stays unchanged. The block is collected
                // with the same rule as in Wissen: the matched row, the deeper rows after it, and
                // for level 1 the post's LR row.
                bool Akkoord = false;
                foreach (DhBestekRegel MijnRegel in Regels)
                {
                    if (MijnRegel.ContextEquals(GekozenRegel))
                    {
                        DhBestekRegel NieuwRegel = new DhBestekRegel(MijnRegel);
                        Kopie.Add(NieuwRegel);
                        Akkoord = true;
                    }
                    else if (Akkoord)
                    {
                        if (MijnRegel.Level > GekozenRegel.Level)
                        {
                            DhBestekRegel NieuwRegel = new DhBestekRegel(MijnRegel);
                            Kopie.Add(NieuwRegel);
                        }
                        else if (GekozenRegel.Level == 1 && MijnRegel.Post == GekozenRegel.Post && MijnRegel.Soort == "LR")
                        {
                            DhBestekRegel NieuwRegel = new DhBestekRegel(MijnRegel);
                            Kopie.Add(NieuwRegel);
                        }
                        else
                        {
                            break;
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Plak de te plakken regels achter de te kiezen regel.
        /// </summary>
        /// <param name="Regels">De regels welke achter de gekozen regel geplakt moeten worden</param>
        /// <param name="Kopie">De te plakken regels</param>
        public static void Plakken(DhBestekRegels Regels, DhBestekRegels Kopie)
        {
            // Plakken only renumbers the rows of Kopie in place; Regels is read to pick the
            // numbers and is not changed.
            if (Kopie == null) { return; }
            if (Kopie.Count == 0) { return; }

            // A pasted group gets the next group number (the highest "GR" group number plus 1), so it
            // does not clash with existing groups.
            if (Kopie[0].Soort == "GR")
            {
                int VolgendGetal = 0;
                foreach (DhBestekRegel MijnRegel in Regels)
                {
                    if (MijnRegel.Soort == "GR" && MijnRegel.Groep > VolgendGetal)
                    {
                        VolgendGetal = MijnRegel.Groep;
                    }
                }
                VolgendGetal += 1;
                for (int i = 0; i <= Kopie.Count - 1; i++)
                {
                    Kopie[i].Groep = VolgendGetal;
                }
            }
            else if ((Kopie[0].Soort == "SPT") || (Kopie[0].Soort == "BDT"))
            {
                // When the first pasted row is SPT or BDT, every pasted row gets one more than the
                // Volgnummer of the last row in Regels matching that first row. The match is on
                // group, post, code, fill code, option number and VolgnummerCode, and the base is
                // 0 when nothing matches. Pasted rows of any other kind keep their numbers.
                int VolgendGetal = 0;
                foreach (DhBestekRegel MijnRegel in Regels)
                {
                    if (MijnRegel.Groep == Kopie[0].Groep && MijnRegel.Post == Kopie[0].Post && MijnRegel.Code == Kopie[0].Code
                        && MijnRegel.Invul == Kopie[0].Invul && MijnRegel.Schrap == Kopie[0].Schrap && MijnRegel.VolgnummerCode == Kopie[0].VolgnummerCode)
                    {
                        VolgendGetal = MijnRegel.Volgnummer;
                    }
                }
                for (int i = 0; i <= Kopie.Count - 1; i++)
                {
                    Kopie[i].Volgnummer = VolgendGetal + 1;
                }
            }
        }

        /// <summary>
        /// Toon een notitiepopup waarbij ruimte is voor notitie of bijlage (Schrap = 98).
        /// </summary>
        /// <param name="Regels">De te toetsen DhBestekRegels</param>
        /// <param name="GekozenRegel">De gekozen DhBestekRegel</param>
        /// <param name="Toegevoegd">De toegevoegde DhBestekRegels</param>
        public static void NotitieToevoegen(DhBestekRegels Regels, DhBestekRegel GekozenRegel, DhBestekRegels Toegevoegd)
        {
            // The note is built from the chosen row, so it keeps its post, group, code and level.
            // It is then marked with Schrap '98' and kind NOT, left unselected and stripped of
            // variant and version; the export skips NOT rows.
            DhBestekRegel NieuwRegel = new DhBestekRegel(GekozenRegel);
            NieuwRegel.Schrap = "98";
            NieuwRegel.Soort = "NOT";
            NieuwRegel.Tekst = @"NOTITIE: ";
            NieuwRegel.Isschrap = "";
            NieuwRegel.Voorwaarde = "";
            NieuwRegel.Geselecteerd = false;
            NieuwRegel.Vrijetekstpos = 0;
            NieuwRegel.Variant = "";
            NieuwRegel.Versie = "";
            NieuwRegel.GlobaleVoorwaarde = false;
            Toegevoegd.Add(NieuwRegel);
        }

        /// <summary>
        /// Schrijf standaardvariant weg.
        /// </summary>
        /// <param name="GekozenRegel">De geselecteerde DhBestekRegel</param>
        /// <param name="HuidigeRegels">De reeds bestaande DhBestekRegels (waaruit de standaard kan worden geschreven.</param>
        /// <param name="Filename">BelroRiabestand (xmlstd extensie waarvan de inhoud wordt opgefrist."</param>
        public static void SchrijfStandaardVariant(DhBestekRegel GekozenRegel, DhBestekRegels HuidigeRegels, string Filename)
        {
            DhBestekRegels StandaardRegels = new DhBestekRegels();
            // The chosen row's block is gathered with Kopieren's rules, and no file is written
            // when nothing qualifies. The first row's Standaard is cleared before the rows are
            // saved under Filename.
            Bestek.Kopieren(GekozenRegel, HuidigeRegels, StandaardRegels);
            if (StandaardRegels != null && StandaardRegels.Count > 0)
            {
                StandaardRegels[0].Standaard = "";
                BelroRiaDocument DMFile = new BelroRiaDocument();
                DMFile.Inhoud = StandaardRegels;
                DMFile.ForceerBestandsNaam(Filename);
                DMFile.Opslaan();
            }
        }
        /// <summary>
        /// Schrijf een SUF bestek bestand weg.
        /// </summary>
        /// <param name="BestekRegels">De te verwerken regels</param>
        /// <param name="SUFBestandsnaam">Bestandsnaam SUF bestand</param>
        /// <param name="AppVersieTekst">Tekstuele versie van de toepassing</param>
        /// <param name="DataVersieTekst">Versie van de te hanteren data</param>
        public static void SchrijfSUFBestand(DhBestekRegels BestekRegels, string SUFBestandsnaam, string AppVersieTekst, string DataVersieTekst)
        {
            FileInfo info = new FileInfo(SUFBestandsnaam);
            string bestand = info.Name;
            // Only the file-name part is kept, with '.s01' appended when it has no extension, and
            // it is rejoined with the directory. The name passed to MaakSUFBestekTekst is this
            // name without the directory.
            if (string.IsNullOrEmpty(info.Extension))
                bestand += ".s01";
            SUFBestandsnaam = Path.Combine(info.DirectoryName, bestand);

            string SUFBestekTekst = MaakSUFBestekTekst(BestekRegels, bestand, AppVersieTekst, DataVersieTekst);

            // Empty text, from no rows or nothing to export, writes no file, so any existing file
            // is left in place.
            if (!String.IsNullOrEmpty(SUFBestekTekst))
            {
                // The file is opened for overwriting in UTF-16 (Encoding.Unicode), so exporting
                // twice to the same name replaces the earlier document.
                using (StreamWriter sw = new StreamWriter(SUFBestandsnaam, false, System.Text.Encoding.Unicode))
                {
                    // The text uses '\n' as separator. Writing each piece with WriteLine gives
                    // lines ending in the writer's default newline, and the trailing '\n' produces
                    // one last empty line.
                    string[] lst = SUFBestekTekst.Split('\n');
                    foreach (string str in lst)
                        sw.WriteLine(str);
                    sw.Flush();
                    sw.Close();
                }
            }
        }

        /// <summary>
        /// Iedere DhBestekRegel (DhBestektyperegels) hebben, indien nodig, een eigen
        /// type SUF regel (postnummer, variant of onderdeel). Daarnaast gelden een aantal
        /// algemene regels npa STABU.
        /// </summary>
        /// <param name="BestekRegels">De te verwerken DhBestekRegels</param>
        /// <param name="SUFBestandsnaam">De te maken SUFBestandsnaam</param>
        /// <param name="AppVersieTekst">De tekstuele versie van de toepassing</param>
        /// <param name="DataVersieTekst">De versie van de te hanteren data</param>
        private static string MaakSUFBestekTekst(DhBestekRegels BestekRegels, string SUFBestandsnaam, string AppVersieTekst, string DataVersieTekst)
        {
            string SUFBestekTekst = "";
            string crlf = "\n";

            // Running state across the loop: VorigeKT holds the six-character post of the open
            // header, nr the character that follows it, and onderdeel the first three version
            // characters, or three spaces. VolgendGetal holds the key of the last SP or BD line,
            // used by the option lines below it. spSchrijven, set by a level-1 KT row and cleared
            // by a level-1 SP row, decides whether lines are written.
            string VorigeKT = "";
            string onderdeel = "";
            string VolgendGetal = "";
            int nr = 97;
            bool spSchrijven = false;
            string tekst = "";

            #region Maak SUFBestekTekst
            // Null input returns an empty string, which SchrijfSUFBestand treats as nothing to
            // write.
            if (BestekRegels == null) { return tekst; }
            for (int i = 0; i <= BestekRegels.Count - 1; i++)
            {
                DhBestekRegel BestekRegel = BestekRegels[i];
                string Tekst = BestekRegel.Tekst;
                string Post = BestekRegel.Post;
                string Soort = BestekRegel.Soort;
                // Notes (NOT) and rows with fill code '99' produce no output.
                if ((Soort == "NOT")) { }
                else if ((BestekRegel.Invul == "99")) { }
                //het zijn regels rechtstreeks uit het STABU-programma
                else if ((Soort == "KT" || Soort == "SP") && Convert.ToInt16(BestekRegel.Level) == 1)
                {
                    if (Soort == "SP")
                    {
                        spSchrijven = false;
                        continue;
                    }
                    //onderdeel eindaanduiding
                    if (VorigeKT.Length > 0)
                    {
                        // Before each new header, the previous one is closed with an '-END' line
                        // built from its post, character and version, followed by a blank line.
                        SUFBestekTekst += VorigeKT + ((char)nr) + "." + onderdeel + "-END" + crlf + crlf;
                    }
                    //verander nr van het onderdeel
                    if ((Post.Substring(0, 6).CompareTo(VorigeKT) == 0)) { nr++; }
                    else { VorigeKT = Post.Substring(0, 6); nr = 97; }
                    // The character after the post is recounted, not taken from the row. It is 'a'
                    // for a new six-character post and one higher for each following header with
                    // the same post, so only consecutive headers continue the count. Posts with
                    // '0' as third character always use a space.
                    if ((VorigeKT.Substring(2, 1) == "0")) { nr = 32; }
                    if (BestekRegel.Versie.Length == 0) { onderdeel = "   "; }
                    else { onderdeel = BestekRegel.Versie.Substring(0, 3); }
                    // Posts that contain a '9' anywhere write their own text after the key; other
                    // posts write the key alone.
                    if ((VorigeKT.IndexOf("9") >= 0)) { SUFBestekTekst += VorigeKT + ((char)nr) + "." + onderdeel + " " + BestekRegel.Tekst + crlf; }
                    else { SUFBestekTekst += VorigeKT + ((char)nr) + "." + onderdeel + crlf; }
                    spSchrijven = true;
                }
                else if (Soort == "SP")
                {
                    // Only selected specifications under an open header are written. Their key
                    // becomes the prefix for the option lines that follow. The variant must be at
                    // least 13 characters, and a non-empty Versie at least 3.
                    if (spSchrijven == true && BestekRegel.Geselecteerd)
                    {
                        // Builds the specification key from: post, sequence character, ".S", the
                        // code padded to two digits, the format version, and the variant split
                        // into 7+3+3 characters, followed by the first three characters of Versie.
                        // Variant must be at least 13 characters and a non-empty Versie at least 3,
                        // otherwise Substring throws.
                        VolgendGetal = VorigeKT + ((char)nr) + ".S" + BestekRegel.Code.Replace(".", "").PadLeft(2, '0') + "." + onderdeel + "."
                            + BestekRegel.Variant.Substring(0, 7) + "." + BestekRegel.Variant.Substring(7, 3) + "." + BestekRegel.Variant.Substring(10, 3)
                            + "." + (BestekRegel.Versie.Length == 0 ? "   " : BestekRegel.Versie.Substring(0, 3));
                        if ((BestekRegel.Variant.IndexOf("9") >= 0)) { SUFBestekTekst += VolgendGetal + " " + BestekRegel.Tekst + crlf; }
                        else { SUFBestekTekst += VolgendGetal + crlf; }
                    }
                }
                else if (Soort == "BD")
                {
                    if (spSchrijven == true)
                    {
                        // Building parts use the same key with '.B' in place of '.S', and are
                        // written whether or not they are selected; code '.03' becomes 'B03'.
                        VolgendGetal = VorigeKT + ((char)nr)
                                    + ".B" + BestekRegel.Code.Replace(".", "").PadLeft(2, '0') + "."
                                    + onderdeel + "."
                                        + BestekRegel.Variant.Substring(0, 7) + "."
                                        + BestekRegel.Variant.Substring(7, 3) + "."
                                        + BestekRegel.Variant.Substring(10, 3) + "." + (BestekRegel.Versie.Length == 0 ? "   " : BestekRegel.Versie.Substring(0, 3));
                        if ((BestekRegel.Variant.IndexOf("9") >= 0)) { SUFBestekTekst += VolgendGetal + " " + BestekRegel.Tekst + crlf; }
                        else { SUFBestekTekst += VolgendGetal + crlf; }
                    }
                }
                else if (Soort != "NOT")
                {
                    // Remaining rows are option and text rows. LR rows and lines starting with '#'
                    // are never written. Nor is a Schrap '00' line with a later '#' when the next
                    // row has the same fill code.
                    bool vtekstSchrijven = true;
                    if (Soort == "LR") { vtekstSchrijven = false; }
                    if (Tekst.StartsWith("#"))
                    {
                        vtekstSchrijven = false;
                    }
                    else
                        if (BestekRegel.Schrap == "00" && Tekst.IndexOf(@"#") > 0 && i < BestekRegels.Count - 1)
                    {
                        DhBestekRegel verw = BestekRegels[i + 1];
                        if (BestekRegel.Invul == verw.Invul)
                        {
                            vtekstSchrijven = false;
                        }
                    }

                    if (vtekstSchrijven)
                    {
                        // An option line is written as the last SP or BD key plus '-I' and '-S',
                        // each followed by a two-digit fill code or option number, as in
                        // key-I03-S02. Lines with Schrap '00' are left out here.
                        if (spSchrijven == true && BestekRegel.Schrap != "00")
                        {
                            SUFBestekTekst += VolgendGetal + "-I" + BestekRegel.Invul.PadLeft(2, '0') + "-S" + BestekRegel.Schrap.PadLeft(2, '0') + crlf;
                            // When the option has a '....' fill-in, its text from that position
                            // goes on the next line, indented four spaces. Up to three leading
                            // spaces are removed after each embedded newline, and every
                            // continuation line is indented four spaces.
                            if (BestekRegel.Vrijetekstpos != 999)
                            {
                                //in shadowtekst en shadowtekstvawo ligt het selectieteken te ver naar rechts (vier posities). Daarom hier naar links schuiven.
                                string sfmtVrijeTekst = BestekRegel.Tekst.Substring(BestekRegel.Vrijetekstpos).TrimEnd(' ');
                                sfmtVrijeTekst = sfmtVrijeTekst.Replace("\n   ", "\n").Replace("\n  ", "\n").Replace("\n ", "\n");
                                sfmtVrijeTekst = sfmtVrijeTekst.Replace("\n", crlf + "    ");

                                if (sfmtVrijeTekst.Length > 0)
                                    SUFBestekTekst += "    " + sfmtVrijeTekst + crlf;
                            }
                        }
                    }
                }
            }
            // The last open header is closed after the loop in the same way.
            if (VorigeKT.Length > 0)
            {
                SUFBestekTekst += VorigeKT + ((char)nr) + "." + onderdeel + "-END" + crlf + crlf;
            }

            // The body is wrapped in a fixed block of '#' header lines that carry the application
            // and data version texts and the current date as yy/MM/dd in en-US formatting. Begin
            // and end markers delimit the body. An empty body yields an empty string, so no file
            // is written.
            if (SUFBestekTekst.Length > 0)
            {
                tekst = String.Format("#BouwConnect.s01 STABU UITWISSELFORMAAT") + crlf;

                tekst += "#versie: 102" + crlf;

                tekst += "#" + crlf;
                tekst += String.Format("#BouwConnect {0}", AppVersieTekst) + crlf;
                tekst += String.Format("#Dataversie: {0}", DataVersieTekst) + crlf;
                tekst += String.Format("#datum: {0}", DateTime.Now.ToString("yy/MM/dd", System.Globalization.CultureInfo.CreateSpecificCulture("en-US"))) + crlf;
                tekst += "#BESTEK" + crlf;
                tekst += "#" + crlf;
                tekst += "#" + crlf;
                tekst += "@ST_BEGIN:" + crlf;

                tekst += SUFBestekTekst + crlf;

                tekst += "@ST_END" + crlf;
            }
            #endregion
            return tekst;
        }
        #endregion
    }
}
