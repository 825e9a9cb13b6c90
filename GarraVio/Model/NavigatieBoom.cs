/*
 * Builds string trees for navigation from stored records. The Bouwbesluit tree starts from an
 * unnamed root with a single "Bouwbesluit" node, and chapters, sections, subsections and articles
 * are added below it by recursion. A record flagged Dummy gets no node of its own, so its children
 * attach to the node above it. Structural nodes carry Tag "-", while article and explanation nodes
 * carry their paths. The other tree rebuilds a folder hierarchy from each record's slash-separated
 * Map and hangs a file node under the deepest folder.
 */
using System;
using System.Collections.Generic;
using BasicTree;
using Activa.CoolStorage;

namespace GarraVio.Model
{
    public class NavigatieBoom
    {
        /// <summary>
        /// Maakt een boom met het bouwbesluit en zijn hoofdstukken
        /// </summary>
        public static Node<String> VulBoomMetBouwbesluit()
        {
            Node<String> n = new Node<String>("");
            Node<String> bouwbesluit = new Node<String>("Bouwbesluit");
            bouwbesluit.Tag = "-";
            n.Children.Add(bouwbesluit);

            foreach (Hoofdstuk el in Hoofdstuk.List().OrderedBy("Nummer"))
            {
                MaakHoofdstukNode(bouwbesluit, el);
            }
            return n;
        }

        /// <param name="n">De parent node, bevat alle afdelingen</param>
        /// <param name="hoofdstuk">Het hoofdstuk</param>
        private static void BoomUitbreidenMetAfdelingen(Node<String> n, Hoofdstuk hoofdstuk)
        {
            // Afdelingen are sorted by Nummer. A Dummy afdeling puts its subafdelingen straight
            // into n.
            foreach (Afdeling el in hoofdstuk.Afdelingen.OrderedBy("Nummer"))
            {                
                if (el.Dummy)
                {
                    BoomUitbreidenMetSubAfdelingen(n, el);
                }
                else
                {
                    MaakAfdelingNode(n, el);
                }
            }            
        }

        private static void BoomUitbreidenMetSubAfdelingen(Node<String> n, Afdeling afdeling) 
        {
            // Subafdelingen are taken in the order the collection yields them. A Dummy one puts
            // its articles straight into n.
            foreach (SubAfdeling el in afdeling.SubAfdelingen)
            {
                if (el.Dummy)
                {
                    BoomUitbreidenMetArtikelen(n, el);                    
                }
                else
                {
                    MaakSubAfdelingNode(n, el);
                }
            }

        }

        private static void BoomUitbreidenMetArtikelen(Node<String> n, SubAfdeling subAfdeling) 
        {
            // Articles are sorted by prefix, then number, then suffix.
            foreach (Artikel el in subAfdeling.Artikelen.OrderedBy("NummerPrefix, Nummer, NummerSuffix"))
            {
                MaakArtikelNode(n, el);
            }            
        }

        /// <summary>
        /// Maakt een hoofdstuknode
        /// </summary>
        /// <param name="ouder">De parent node</param>
        /// <param name="hoofdstuk">Het hoofdstuk dat in de node moet komen</param>
        private static void MaakHoofdstukNode(Node<String> ouder, Hoofdstuk hoofdstuk)
        {            
            Node<String> n = new Node<String>(hoofdstuk.TekstWeergave);
            n.Tag = "-";
            ouder.Children.Add(n);
            BoomUitbreidenMetAfdelingen(n, hoofdstuk);
        }

        private static void MaakAfdelingNode(Node<String> ouder, Afdeling afdeling) 
        {
            Node<String> n = new Node<String>(afdeling.TekstWeergave);
            n.Tag = "-";
            ouder.Children.Add(n);            
            BoomUitbreidenMetSubAfdelingen(n, afdeling);
        }

        private static void MaakSubAfdelingNode(Node<String> n, SubAfdeling subAfdeling)
        {
            // The bouw status name is appended unless the status is Quatano.
            string tekst = "§" + subAfdeling.Naam;
            // The status is compared by its int id. Example: id 1 gives "§" plus Naam, a space and
            // the status name, while id 3 gives "§" plus Naam alone.
            if (subAfdeling.BouwStatus.BouwStatusId != (int)BouwStatusEnum.Quatano)
            {
                tekst += " " + subAfdeling.BouwStatus.Naam;
            }
            Node<String> node = new Node<string>(tekst);
            node.Tag = "-";
            n.Children.Add(node);
            BoomUitbreidenMetArtikelen(node, subAfdeling);
        }

        private static void MaakArtikelNode(Node<String> ouder, Artikel artikel) 
        {
            Node<String> n = new Node<String>(artikel.TekstWeergave);
            // The article path is kept in Tag, where structural nodes have "-".
            n.Tag = artikel.Pad;
            ouder.Children.Add(n);

            //Controle op toelichting, indien aanwezig -> als kind toevoegen
            //Kind van een artikel is dus een toelichting, tag: PadToelichting
            if (!String.IsNullOrEmpty(artikel.PadToelichting))
            {
                Node<String> kind = new Node<string>(artikel.TekstWeergaveToelichting);
                kind.Tag = artikel.PadToelichting;
                n.Children.Add(kind);
            }
        }

        public static Node<String> VulBoomMetDiverseRegelgeving()
        {
            Node<String> n = new Node<String>("");
            foreach (DiverseRegelgeving dg in DiverseRegelgeving.List())
            {
                List<String> l = new List<string>();
                l.AddRange(dg.Map.Split('/'));

                // For each path segment, the loop descends into a child with the same name, or
                // creates a "-" folder when there is none. Example: with "A" present, Map "A/B"
                // reuses A, creates B under it, and the file goes under B.
                NodeCollection<String> folders = n.Children;
                Boolean match = false;
                foreach (String naam in l)
                {
                    foreach (Node<String> folder in folders)
                    {
                        if (folder.Data == naam)
                        {
                            folders = folder.Children;
                            match = true;
                        }
                    }

                    if (!match)
                    {
                        Node<String> nieuw = new Node<string>(naam);
                        nieuw.Tag = "-";
                        folders.Add(nieuw);
                        folders = nieuw.Children;
                    }
                    else
                    {
                        // The flag is reset for the next segment, because each level searches
                        // anew.
                        match = false;
                    }
                }

                Node<String> file = new Node<string>(dg.Titel);
                // Tag joins the map and the file name with "/".
                file.Tag = dg.Map + "/" + dg.Bestandsnaam;
                folders.Add(file);
            }
            return n;
        }

        /// <summary>
        /// Builds a key from a one-letter prefix for the tree type plus the id, so Bouwbesluit with
        /// id 12 gives "B12". DiverseRegelgevingStructuur matches no case, so its key is the bare
        /// id.
        /// </summary>
        private static String GeefKey(RegelgevingBoomType k, int id)
        {
            String voorzetsel = "";
            switch (k)
            { 
                case RegelgevingBoomType.Map:
                     voorzetsel = "M";
                     break;
                case RegelgevingBoomType.DiverseRegelgeving:
                     voorzetsel = "D";
                     break;
                case RegelgevingBoomType.Bouwbesluit:
                     voorzetsel = "B";
                    break;
                case RegelgevingBoomType.BouwbesluitToelichting:
                      voorzetsel = "T";
                      break;
            }            
            return voorzetsel + id.ToString();
        }
    }
}
