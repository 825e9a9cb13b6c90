using System;
using BasicTree;

namespace GarraVio.Model
{
    /// <summary>
    /// Boom van de gebruiksfuncties uit de database. De data van een node is zijn tag ("h3",
    /// "s7", "v12"), de Tag het object; de wortel heeft geen tag van die soorten.
    /// </summary>
    public class Gebruiksfuncties
    {
        private Node<String> root = new Node<String>("Gebruiksfuncties");

        public Node<String> Root
        {
            get { return root; }
        }

        public Gebruiksfuncties()
        {
            foreach (Hoofdgebruiksfunctie h in Hoofdgebruiksfunctie.List().OrderedBy("HoofdgebruiksfunctieId"))
            {
                Node<String> hn = VoegToe(root, "h" + h.HoofdgebruiksfunctieId, h);
                foreach (Subgebruiksfunctie s in Subgebruiksfunctie.List("HoofdgebruiksfunctieId=@Id", "@Id", h.HoofdgebruiksfunctieId).OrderedBy("SubgebruiksfunctieId"))
                {
                    Node<String> sn = VoegToe(hn, "s" + s.SubgebruiksfunctieId, s);
                    foreach (VerblijfsGebiedRuimte v in VerblijfsGebiedRuimte.List("SubgebruiksfunctieId=@Id", "@Id", s.SubgebruiksfunctieId))
                    {
                        VoegToe(sn, "v" + v.VerblijfsGebiedRuimteId, v);
                    }
                }
                foreach (VerblijfsGebiedRuimte v in VerblijfsGebiedRuimte.List("HoofdgebruiksfunctieId=@Id AND SubgebruiksfunctieId=0", "@Id", h.HoofdgebruiksfunctieId))
                {
                    VoegToe(hn, "v" + v.VerblijfsGebiedRuimteId, v);
                }
            }
        }

        private static Node<String> VoegToe(Node<String> ouder, String tag, Object gebruiksfunctie)
        {
            Node<String> n = new Node<String>(tag);
            n.Tag = gebruiksfunctie;
            ouder.Children.Add(n);
            return n;
        }

        /// <summary>
        /// De node met deze tag op of onder n, diepte eerst, of null
        /// </summary>
        public Node<String> ZoekNode(Node<String> n, String tag)
        {
            if (n.Data == tag)
            {
                return n;
            }
            foreach (Node<String> kind in n.Children)
            {
                Node<String> gevonden = ZoekNode(kind, tag);
                if (gevonden != null)
                {
                    return gevonden;
                }
            }
            return null;
        }
    }
}
