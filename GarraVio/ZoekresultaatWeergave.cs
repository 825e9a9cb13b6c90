/*
 * Builds the HTML list of search hits as three nested bullet trees: articles and their
 * explanations from the regulation, documents from the structured collection, and other regulation
 * files. Each tree comes from a parameterised LIKE query that GeefZoekQuery builds from the search
 * words and their synonyms. Each tree grows from a ROOT node whose descendants are path segments,
 * and linked nodes carry a Tag that becomes the link target under padRoot. GeefHtml sets the
 * fields that the query and rendering methods read, so it must run before them. A tree without
 * hits renders as an empty string, and when all three are empty a "not found" message is returned.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Activa.CoolStorage;
using BasicTree;
using GarraVio.Model;

namespace GarraVio
{
    public class ZoekresultaatWeergave
    {
        private ZoekFilter zoekFilter;
        /// <summary>
        /// Prefix placed before every Tag in the generated links.
        /// </summary>
        private string padRoot;
        private CSList<Synoniem> synoniemen;

        public string GeefHtml(ZoekFilter zf, string padRoot, CSList<Synoniem> synoniemen)
        {
            this.zoekFilter = zf;
            this.padRoot = padRoot;
            this.synoniemen = synoniemen;

            string html = "";
            //Artikelen
          
            Node<string> boom = GeefZoekresultaatBouwbesluit();
            html = html + VisualiseerBoomInHtml(boom);

            Node<string> boomDivStruc = GeefZoekresultaatDivStruc();
            html = html + VisualiseerBoomInHtml(boomDivStruc);

            //Diverse Regelgeving
            Node<string> boomDiverse = GeefZoekresultaatDiverseRegelgeving();
            html = html + VisualiseerBoomInHtml(boomDiverse);

            // Each empty tree renders as "", so an empty total means that no source had a hit.
            if (html == "")
            {
                html = "Geen vermelding gevonden.";
            }

            return html;

        }

        /// <summary>
        /// Both queries share one dictionary and root. An explanation hit is therefore placed under
        /// the node of its article when that article was also found, instead of in a second copy of
        /// the path.
        /// </summary>
        private Node<string> GeefZoekresultaatBouwbesluit()
        {
            Dictionary<string, Node<string>> dict = new Dictionary<string, Node<string>>();
            Node<string> root = new Node<string>("ROOT");

            CSParameterCollection parameters = new CSParameterCollection();
            // Each query gets a fresh parameter collection, because GeefZoekQuery uses the same
            // parameter names on every call.
            CSList<Zoekresultaat> zoekresultaten = Zoekresultaat.List(this.GeefZoekQuery("ArtikelWoorden", parameters), parameters).OrderedBy("ArtikelNummerPrefix, ArtikelNummer");
            this.MaakZoekresultaatBoom(dict, root, zoekresultaten, false);

            parameters = new CSParameterCollection();
            zoekresultaten = Zoekresultaat.List(this.GeefZoekQuery("ArtikelWoordenToelichting", parameters), parameters).OrderedBy("ArtikelNummerPrefix, ArtikelNummer");
            this.MaakZoekresultaatBoom(dict, root, zoekresultaten, true);

            return root;
        }

        /// <summary>
        /// Adds each hit that passes the building status filter to the tree at the path
        /// Bouwbesluit, chapter, division, subdivision and article, with an extra explanation level
        /// when toelichting is set. dict maps each path, joined with "/", to its node, so later
        /// hits reuse existing branches. The final node's Tag receives the article path or the
        /// explanation path.
        /// </summary>
        private void MaakZoekresultaatBoom(Dictionary<string, Node<string>> dict, Node<string> root, CSList<Zoekresultaat> zoekresultaat, Boolean toelichting)
        {
            foreach (Zoekresultaat zr in zoekresultaat)
            {
                // A hit passes in three cases: all statuses are requested, its status matches
                // exactly, or it applies to all statuses.
                if (this.zoekFilter.BouwStatus == BouwStatusEnum.Alle
                    || zr.BouwStatusId == (int)this.zoekFilter.BouwStatus
                    || zr.BouwStatusId == (int)BouwStatusEnum.Alle)
                {

                    List<String> padroute = new List<string>();
                    padroute.Add("Bouwbesluit");
                    padroute.Add(zr.HoofdstukNaam);
                    // Dummy divisions and subdivisions add no level, so their articles hang one
                    // level higher.
                    if (!zr.AfdelingDummy)
                    {
                        padroute.Add("Afdeling " + zr.AfdelingNummer + " " + zr.AfdelingNaam);
                    }

                    if (!zr.SubAfdelingDummy)
                    {
                        string subafdelingNaam = "§" + zr.SubAfdelingNaam;

                        // A subdivision limited to one building status shows that status after its
                        // name. This also keeps its path key apart from a same-named subdivision
                        // with another status.
                        if(zr.BouwStatusId != (int)BouwStatusEnum.Alle)
                        {
                            subafdelingNaam += " " + zr.BouwStatusNaam;
                        }
                        padroute.Add(subafdelingNaam);
                    }

                    padroute.Add("Artikel " + zr.ArtikelNummerPrefix + "." + zr.ArtikelNummer + zr.ArtikelNummerSuffix + " " + zr.ArtikelNaam);
                    if (toelichting)
                    {
                        padroute.Add("Toelichting " + zr.ArtikelNummerPrefix + "." + zr.ArtikelNummer + zr.ArtikelNummerSuffix);
                    }

                    //Zoek hoever de bestaande node komt.
                    int stap = padroute.Count;
                    // Finds the longest prefix of the path already in dict. It tries the full path
                    // first and drops the last segment each round. Example: for [Bouwbesluit,
                    // Hoofdstuk 1, Artikel 1.2 X] with only "Bouwbesluit/Hoofdstuk 1" known, the
                    // full key misses, stap drops to 2, and that node is found.
                    Node<string> zoekNode = null;
                    while (zoekNode == null && stap > 0)
                    {
                        String zoekSleutel = "";
                        for (int i = 0; i < stap; i++)
                        {
                            zoekSleutel = zoekSleutel + padroute[i];
                            if (i < stap - 1) zoekSleutel = zoekSleutel + "/";
                        }

                        if (dict.ContainsKey(zoekSleutel))
                        {
                            zoekNode = dict[zoekSleutel];
                        }
                        else
                        {
                            stap--;
                        }
                    }

                    // When no prefix exists, stap ends at 0 and building starts at the root.
                    if (zoekNode == null) zoekNode = root;

                    //Maak de ontbrekende nodes aan
                    for (int i = stap; i < padroute.Count; i++)
                    {
                        // Creates the remaining segments from index stap onward. Each new node is
                        // registered under the key of the path up to and including itself, so the
                        // next hit can find it. If the full path already existed, nothing is
                        // created and only the Tag below is overwritten.
                        string naam = padroute[i];
                        String zoekSleutel = "";
                        for (int j = 0; j < i; j++)
                        {
                            zoekSleutel = zoekSleutel + padroute[j];
                            if (j < i - 1) zoekSleutel = zoekSleutel + "/";
                        }
                        Node<string> node = new Node<string>(naam);
                        zoekNode.Children.Add(node);
                        zoekNode = node;

                        // The slash is skipped for the first segment, so keys never begin with "/"
                        // and match the keys built in the search loop above.
                        if (i > 0) zoekSleutel += "/";
                        zoekSleutel = zoekSleutel + naam;
                        dict[zoekSleutel] = zoekNode;
                    }

                    // A Tag on the last node makes it a link target in VisualiseerBoomInHtml.
                    if (toelichting)
                    {
                        zoekNode.Tag = zr.ArtikelPadToelichting;
                    }
                    else
                    {
                        zoekNode.Tag = zr.ArtikelPad;
                    }
                }


            }

        }

        /// <summary>
        /// Each Structuur value is split on '/'. The last part becomes the visible title and the
        /// rest the folder path, built with MaakBoomPad. Example: "A/B/Titel" puts a leaf "Titel"
        /// under A and then B. A leaf is added for every row, so rows with the same title all
        /// appear.
        /// </summary>
        private Node<string> GeefZoekresultaatDivStruc()
        {
            CSParameterCollection parameters = new CSParameterCollection();
            CSList<DivRegelgevingStructuur> zResultaat = DivRegelgevingStructuur.List(GeefZoekQuery("Woorden", parameters), parameters).OrderedBy("Structuur");

            Node<string> root = new Node<string>("ROOT");

            foreach (DivRegelgevingStructuur dr in zResultaat)
            {
                List<string> padroute = new List<string>();
                string[] mappen = dr.Structuur.Split('/');
                padroute.AddRange(mappen);
                string titel = padroute[padroute.Count - 1];
                padroute.RemoveAt(padroute.Count - 1);
                Node<string> huidigenode = MaakBoomPad(root, padroute);

                //Voeg titel toe
                Node<string> bestandNode = new Node<string>(titel);
                // The link target is built from the row's Map and Bestandsnaam, not from the
                // Structuur path.
                bestandNode.Tag = "DivStruc/" + dr.Map + "/" + dr.Bestandsnaam;
                huidigenode.Children.Add(bestandNode);
            }

            return root;
        }

        /// <summary>
        /// Folders come from Map split on '/', and the link is rebuilt from the tree with GeefPad.
        /// Example: Map "A/B" and Bestandsnaam "x.htm" give the Tag "A/B/x.htm" on a leaf that
        /// shows the row's Titel.
        /// </summary>
        private Node<string> GeefZoekresultaatDiverseRegelgeving()
        {
            CSParameterCollection parameters = new CSParameterCollection();
            CSList<DiverseRegelgeving> zResultaat = DiverseRegelgeving.List(GeefZoekQuery("Woorden", parameters), parameters).OrderedBy("Map, Bestandsnaam");

            Node<string> root = new Node<string>("ROOT");

            foreach (DiverseRegelgeving dr in zResultaat)
            {
                List<string> padroute = new List<string>();
                string[] mappen = dr.Map.Split('/');
                padroute.AddRange(mappen);

                Node<string> huidigenode = MaakBoomPad(root, padroute);

                string padHuidigeNode = GeefPad(huidigenode);
                padHuidigeNode = padHuidigeNode + "/" + dr.Bestandsnaam;

                //Voeg titel toe
                Node<string> bestandNode = new Node<string>(dr.Titel);
                bestandNode.Tag = padHuidigeNode;
                huidigenode.Children.Add(bestandNode);
            }

            return root;
        }

        private string GeefZoekQuery(string veldnaam, CSParameterCollection parameters)
        {
            string zoekquery = "(";

            for (int i = 0; i < zoekFilter.Zoekwoorden.Count; i++)
            {
                string woord = zoekFilter.Zoekwoorden[i];
                List<string> alleWoorden = Woord.BepaalAlleWoorden(this.synoniemen, woord);

                zoekquery = zoekquery + "(";
                for (int j = 0; j < alleWoorden.Count; j++)
                {
                    string tmp = alleWoorden[j];
                    // Names combine the word index and the variant index, so they are unique
                    // within one query.
                    string parameterNaam = "@Woord" + i + "x" + j;
                    zoekquery = zoekquery + veldnaam + " LIKE " + parameterNaam;
                    parameters.Add(parameterNaam, "%" + tmp + "%");
                    if (j < alleWoorden.Count - 1)
                    {
                        zoekquery = zoekquery + " OR ";
                    }
                }
                zoekquery = zoekquery + ")";

                if (i < zoekFilter.Zoekwoorden.Count - 1)
                {
                    zoekquery = zoekquery + " AND ";
                }
            }

            zoekquery = zoekquery + ")" ;

            return zoekquery;
        }

        /// <summary>
        /// Returns the slash-joined names from the top of the tree down to blad, leaving out the
        /// top node itself, which is ROOT in the trees built here. It walks the Parent links upward
        /// and then reverses the list. Example: ROOT, then A, then B gives "A/B".
        /// </summary>
        private static string GeefPad(Node<string> blad)
        {
            List<string> mappen = new List<string>();
            Node<string> huidigeNode = blad;

            while (huidigeNode != null)
            {
                mappen.Add(huidigeNode.Data);
                huidigeNode = huidigeNode.Parent;
            }

            //Laatste out werken
            mappen.RemoveAt(mappen.Count - 1);
            mappen.Reverse();

            String pad = "";
            for (int i = 0; i < mappen.Count; i++)
            {
                pad = pad + mappen[i];
                if (i < mappen.Count - 1) pad = pad + "/";
            }

            return pad;
        }

        /// <summary>
        /// Walks down from root one folder name at a time. It reuses a child with exactly that name
        /// or adds a new one, and returns the deepest node. An empty list returns root itself.
        /// </summary>
        private static Node<string> MaakBoomPad(Node<string> root, List<string> mappen)
        {
            Node<string> huidigenode = root;

            foreach (string map in mappen)
            {
                bool gevonden = false;
                for (int i = 0; i < huidigenode.Children.Count && !gevonden; i++)
                {
                    Node<string> child = huidigenode.Children[i];
                    if (child.Data == map)
                    {
                        huidigenode = child;
                        gevonden = true;
                    }
                }

                if (!gevonden)
                {
                    Node<string> newnode = new Node<string>(map);
                    huidigenode.Children.Add(newnode);
                    huidigenode = newnode;
                }
            }
            return huidigenode;
        }

        /// <summary>
        /// Renders a tree recursively as nested unordered lists. An inner node becomes a list item
        /// followed by a list of its children; the item is a link when Tag is set and bold text
        /// otherwise. A leaf always becomes a link to padRoot plus "/" plus its Tag.
        /// </summary>
        private string VisualiseerBoomInHtml(Node<string> blad)
        {
            string zoekresultaat = "";
            if (blad.Children.Count > 0)
            {
                // The ROOT node is recognised by its Data text. It only wraps its children in a
                // list and renders nothing when it has none.
                if (blad.Data == "ROOT")
                {
                    zoekresultaat = "<ul>";
                    foreach (Node<string> child in blad.Children)
                    {
                        zoekresultaat = zoekresultaat + this.VisualiseerBoomInHtml(child);
                    }
                    zoekresultaat = zoekresultaat + "</ul>";
                }
                else
                {
                    if (blad.Tag != null)
                    {
                        zoekresultaat = "<li><a href=\"" + this.padRoot + "/" + blad.Tag + "\">" + blad.Data + "</a></li>";
                    }
                    else
                    {
                        zoekresultaat = "<li><b>" + blad.Data + "</b></li>";
                    }


                    zoekresultaat = zoekresultaat + "<ul>";
                    foreach (Node<string> child in blad.Children)
                    {
                        zoekresultaat = zoekresultaat + this.VisualiseerBoomInHtml(child);
                    }
                    zoekresultaat = zoekresultaat + "</ul>";
                }
            }
            else if (blad.Data != "ROOT")
            {
                zoekresultaat = "<li><a href=\"" + this.padRoot + "/" + blad.Tag + "\">" + blad.Data + "</a></li>";
            }


            return zoekresultaat;
        }

    }
}
