/*
 * Decides whether a Lid meets requested gebruiksfuncties, given as tags made of a one-letter kind
 * and an id: "v" for VerblijfsGebiedRuimte, "s" for Subgebruiksfunctie and "h" for
 * Hoofdgebruiksfunctie. The Lid's links of each kind are loaded by LidId into three shared fields,
 * and the Geef...Koppeling lookups and Geef...Met helpers scan those fields, so each public method
 * loads a kind before it looks anything up in it. Both public methods first check the requested
 * tags themselves, then their descendants in the Gebruiksfuncties tree, then their ancestors
 * through Parent. VoldoetLid answers yes or no and stops at the first link with Voldoet, while
 * LidVoldoetAan collects the matching link objects.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BasicTree;
using Activa.CoolStorage;

namespace GarraVio.Model
{
    /// <summary>
    /// Controle op lid
    /// Implementeert een klasse die een lid controleert
    /// </summary>
    public class LidControle
    {
        /// <summary>
        /// Gebruiksfuncties -> nodig omdat we hierin op zoek moeten gaan naar parents
        /// </summary>
        private Gebruiksfuncties gbf;

        /// <summary>
        /// VerblijfsGebiedRuimteLid
        /// </summary>
        private CSList<VerblijfsGebiedRuimteLid> verblKoppelingen  = null;

        /// <summary>
        /// SubgebruiksfunctieLid
        /// </summary>
        private CSList<SubgebruiksfunctieLid> subKoppelingen = null;

        /// <summary>
        /// HoofdgebruiksfunctieLid
        /// </summary>
        private CSList<HoofdgebruiksfunctieLid> hoofdKoppelingen = null;

        /// <summary>
        /// The tree is used only for the descendant and ancestor walks. The three link lists stay
        /// null until a public method loads them for a Lid.
        /// </summary>
        public LidControle(Gebruiksfuncties g)
        {
            gbf  = g;
        }

        /// <summary>
        /// Scans the loaded links in order and matches "v" plus the id as text, so id 8 matches tag
        /// "v8". Returns null when nothing matches. verblKoppelingen must already be loaded.
        /// </summary>
        private VerblijfsGebiedRuimteLid GeefVerblKoppeling(String tag)   
        {
            foreach (VerblijfsGebiedRuimteLid kop in verblKoppelingen)
            {
                if ("v" + kop.VerblijfsGebiedRuimteId == tag)
                {
                    return kop;
                }
            }
            return null;
        }

        /// <summary>
        /// Same lookup as for verbl links, with prefix "s" against the loaded sub links.
        /// </summary>
        private SubgebruiksfunctieLid GeefSubKoppeling(String tag)
        {
            foreach (SubgebruiksfunctieLid kop in subKoppelingen)
            {
                if ("s" + kop.SubgebruiksfunctieId == tag)
                {
                    return kop;
                }
            }
            return null;
        }

        /// <summary>
        /// Same lookup with prefix "h" against the loaded hoofd links.
        /// </summary>
        private HoofdgebruiksfunctieLid GeefHoofdKoppeling(String tag)
        {
            foreach (HoofdgebruiksfunctieLid kop in hoofdKoppelingen)
            {
                if ("h" + kop.HoofdgebruiksfunctieId == tag)
                {
                    return kop;
                }
            }
            return null;
        }

        /// <summary>
        /// Controleert een lid
        /// </summary>
        /// <param name="l">Het te controleren lid</param>
        /// <param name="gebruiksfuncties">De te controleren gebruiksfuncties</param>
        /// <returns>True indien lid aan minstens 1 gebruiksfunctie voldoet</returns>
        public Boolean VoldoetLid(Lid l, List<String> gebruiksfuncties)
        {
            // Stays false unless the request is empty, so false is the answer when no level finds
            // a satisfied link.
            Boolean voldoet = false;
            // An empty request puts no limit on the Lid, so it passes without any links being
            // loaded.
            if (gebruiksfuncties.Count == 0)
            {
                voldoet = true;
            }
            else
            {
                //Huidige implementatie: op elk niveau gaat men alle combinaties na van lid en gebruiksfunctie
                verblKoppelingen  = VerblijfsGebiedRuimteLid.List("LidId=@LidId", "@LidId", l.LidId);

                //Controle verblijfsgebiedruimte-lid
                List<String> verbl = GeefGebruiksfunctiesVanType(gebruiksfuncties, "v");
                // Direct level: any requested v tag whose link has Voldoet returns true at once. A
                // linked tag with Voldoet false does not end the search, and unlinked tags are
                // skipped.
                if (verblKoppelingen.Count > 0)
                {
                    foreach (String el in verbl)
                    {
                        VerblijfsGebiedRuimteLid kop = GeefVerblKoppeling(el);
                        if (kop != null)
                        {
                            if (kop.Voldoet)
                            {
                                return true;
                            }
                        }
                    }
                }

                // The same direct check for s tags. This Lid's sub links are loaded here, after
                // the verbl check found no match.
                subKoppelingen = SubgebruiksfunctieLid.List("LidId=@LidId", "@LidId", l.LidId);
                List<String> sub  = GeefGebruiksfunctiesVanType(gebruiksfuncties, "s");
                if (subKoppelingen.Count > 0)
                {
                    foreach (String el in sub)
                    {
                        SubgebruiksfunctieLid kop = GeefSubKoppeling(el);
                        if (kop != null)
                        {
                            if (kop.Voldoet)
                            {
                                return true;
                            }
                        }
                    }
                }

                // The same direct check for h tags, after the hoofd links are loaded.
                hoofdKoppelingen = HoofdgebruiksfunctieLid.List("LidId=@LidId", "@LidId", l.LidId);
                List<String> hoofd = GeefGebruiksfunctiesVanType(gebruiksfuncties, "h");
                if (hoofdKoppelingen.Count > 0)
                {
                    foreach (String el in hoofd)
                    {
                        HoofdgebruiksfunctieLid kop = GeefHoofdKoppeling(el);
                        if (kop != null)
                        {
                            if(kop.Voldoet) 
                            {
                                return true;
                            }
                        }
                    }
                }

                //Controle op tags van kinderen
                List<String> doorKinderenBeslist = new List<String>();
                foreach (String gebrFunctie in gebruiksfuncties)
                {
                    // Next come the descendants of each requested function. A linked
                    // verblijfsgebied below it decides for that function: true if any such link has
                    // Voldoet, otherwise the function is not met and the next one is checked.
                    // Example: request ["h3"] with the lid linked only to descendant "v8" with
                    // Voldoet false gives false.
                    List<String> tags = GeefTagsVanKinderen(gebrFunctie);
                    // Stays null when no descendant v tag is linked. A non-null value means the
                    // descendants decided this function as not met, so it is recorded and the s
                    // and h levels are skipped for it.
                    Boolean? verblVoldoet = null;
                    foreach (String tag in tags)
                    {
                        // Contains tests for the letter anywhere in the tag, not only as the first
                        // character.
                        if (tag.Contains("v"))
                        {
                            VerblijfsGebiedRuimteLid kop = GeefVerblKoppeling(tag);
                            if (kop != null)
                            {
                                if (kop.Voldoet)
                                {
                                    return true;
                                }
                                else
                                {
                                    verblVoldoet = false;
                                }
                            }
                        }
                    }
                    if (verblVoldoet != null)
                    {
                        doorKinderenBeslist.Add(gebrFunctie);
                        continue;
                    }

                    // Sub descendants are looked at only when no v descendant was linked, under
                    // the same rule. Example: request "h3" with descendant v8 unlinked and s5
                    // linked with Voldoet false gives subVoldoet false, so "h3" is recorded and
                    // skipped in the ancestor walk.
                    Boolean? subVoldoet = null;
                    foreach (String tag in tags)
                    {
                        if (tag.Contains("s"))
                        {
                            SubgebruiksfunctieLid kop = GeefSubKoppeling(tag);
                            if (kop != null)
                            {
                                if (kop.Voldoet)
                                {
                                    return true;
                                }
                                else
                                {
                                    subVoldoet = false;
                                }
                            }
                        }
                    }
                    if (subVoldoet != null)
                    {
                        doorKinderenBeslist.Add(gebrFunctie);
                        continue;
                    }

                    // The first linked hoofd descendant decides for that function.
                    foreach (String tag in tags)
                    {
                        if (tag.Contains("h"))
                        {
                            HoofdgebruiksfunctieLid kop = GeefHoofdKoppeling(tag);
                            if (kop != null)
                            {
                                if (kop.Voldoet)
                                {
                                    return true;
                                }
                                // A linked h descendant with Voldoet false also decides the
                                // function and ends the scan of its descendants.
                                doorKinderenBeslist.Add(gebrFunctie);
                                break;
                            }                                
                        }
                    }
                }

                //Controle op ouder
                //Implementatie 1: als geen overeenkomst tussen de gebruiksfunctielijst van het lid en de gebruiksfunctielijst verkregen uit
                //navigatie moet er nog gekeken worden of er een gebruiksfunctie overeenkomt met een parent uit de navigatielijst
                foreach (String el in gebruiksfuncties)
                {
                    // As a last resort, walk up from each requested node that its descendants left
                    // open; the nearest linked ancestor decides for that node. The first character
                    // of the node data selects the link type, and other prefixes are skipped.
                    if (doorKinderenBeslist.Contains(el))
                    {
                        // Functions decided by their descendants are not looked at again through
                        // their ancestors.
                        continue;
                    }
                    Boolean? ouderVoldoet = null;
                    // ZoekNode finds the requested tag from the tree Root, and the walk starts at
                    // that node's parent. The loop runs until it passes the root or until an
                    // ancestor with a link of its own kind sets ouderVoldoet. Example: "v8" under
                    // "s5" under "h3": if s5 is unlinked and h3 is linked with Voldoet true, the
                    // walk passes s5 and stops at h3 with true.
                    for (Node<String> p = this.gbf.ZoekNode(this.gbf.Root, el).Parent; p != null && ouderVoldoet == null; p = p.Parent)
                    {
                        String soort = p.Data.Substring(0, 1);
                        switch (soort)
                        {
                            case "h":
                                HoofdgebruiksfunctieLid kop1 = GeefHoofdKoppeling(p.Data);
                                if (kop1 != null)
                                {
                                    ouderVoldoet = kop1.Voldoet;
                                }
                                break;
                            case "s":
                                SubgebruiksfunctieLid kop2 = GeefSubKoppeling(p.Data);
                                if (kop2 != null)
                                {
                                    ouderVoldoet = kop2.Voldoet;
                                }
                                break;
                            case "v":
                                // This branch checks the Count itself before it calls the lookup.
                                if (verblKoppelingen.Count > 0) {
                                    VerblijfsGebiedRuimteLid kop = GeefVerblKoppeling(p.Data);
                                    if (kop != null) {
                                        ouderVoldoet = kop.Voldoet;
                                    }
                                }                               
                                break;
                            default:
                                break;
                        }

                    }
                    // Only a nearest linked ancestor with Voldoet true gives a match. False, or no
                    // linked ancestor at all, moves on to the next requested tag.
                    if (ouderVoldoet == true)
                    {
                        return true;
                    }

                }   
            }            
            // False here means no requested function was met at any level.
            return voldoet;
        }

        /// <summary>
        /// Returns the first link, in the order of the given tags, that has Voldoet true, or null.
        /// verblKoppelingen must be loaded.
        /// </summary>
        private VerblijfsGebiedRuimteLid GeefKoppelingMetVerbl(List<String> gebruiksfuncties)
        {
            if (verblKoppelingen.Count > 0)
            {
                foreach (String el in gebruiksfuncties)
                {
                    VerblijfsGebiedRuimteLid kop = GeefVerblKoppeling(el);
                    if (kop != null)
                    {
                        if (kop.Voldoet)
                        {
                            return kop;
                        }
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Same as the verbl variant for sub links: the first satisfied link in tag order, or null.
        /// </summary>
        private SubgebruiksfunctieLid GeefKoppelingMetSub(List<String> gebruiksfuncties)    
        {
            if (subKoppelingen.Count > 0)
            {
                foreach (String el in gebruiksfuncties)
                {
                    SubgebruiksfunctieLid kop = GeefSubKoppeling(el);
                    if (kop != null)
                    {
                        if (kop.Voldoet)
                        {
                            return kop;
                        }
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Unlike the verbl and sub variants, this one collects every satisfied hoofd link. It
        /// returns null when the Lid has no hoofd links at all, and an empty list when it has some
        /// but none match.
        /// </summary>
        private List<HoofdgebruiksfunctieLid> GeefKoppelingMetHoofd(List<String> gebruiksfuncties)
        {
            if (hoofdKoppelingen.Count > 0)
            {
                List<HoofdgebruiksfunctieLid> koppelingen = new List<HoofdgebruiksfunctieLid>();
                foreach (String el in gebruiksfuncties)
                {
                    HoofdgebruiksfunctieLid kop = GeefHoofdKoppeling(el);
                    if (kop != null)
                    {
                        if (kop.Voldoet)
                        {
                            koppelingen.Add(kop);
                        }
                    }
                }
                return koppelingen;
            }
            return null;
        }

        /// <summary>
        /// Filters by substring, not by prefix: a tag is kept when the type letter occurs anywhere
        /// in it. The input order is preserved.
        /// </summary>
        private List<String> GeefGebruiksfunctiesVanType(List<String> gebruiksfuncties, String typeGebruiksfunctie)
        {
            List<String> tags = new List<string>();
            foreach (String el in gebruiksfuncties)
            {
                if (el.Contains(typeGebruiksfunctie))
                {
                    tags.Add(el);
                }
            }
            return tags;
        }

        /// <summary>
        /// Bepaalt aan welke gebruiksfuncties het lid voldoet
        /// </summary>
        /// <param name="l">Het lid</param>
        /// <param name="gebruiksfunctiesInput">De gebruiksfunctielijst</param>
        /// <returns>De gebruiksfunctielijst als lid eraan voldoet, leeg als lid er niet aan voldoet/als de lijst leeg is</returns>
        public List<object> LidVoldoetAan(Lid l, List<String> gebruiksfunctiesInput)
        {
            // Copies the input so that the removals below leave the caller's list unchanged.
            List<String> gebruiksfuncties = new List<String>(gebruiksfunctiesInput);
            List<object> aangeduideGebrFunct = new List<object>();
            verblKoppelingen = VerblijfsGebiedRuimteLid.List("LidId=@LidId", "@LidId", l.LidId);
            List<String> verbl = GeefGebruiksfunctiesVanType(gebruiksfuncties, "v");
            // At most one verbl link is taken at the direct level. Its tag is removed so that the
            // later stages do not look at it again.
            VerblijfsGebiedRuimteLid koppVerbl = GeefKoppelingMetVerbl(verbl);
            if(koppVerbl != null) {
                aangeduideGebrFunct.Add(koppVerbl);
                gebruiksfuncties.Remove("v" + koppVerbl.VerblijfsGebiedRuimteId);
            }

            subKoppelingen = SubgebruiksfunctieLid.List("LidId=@LidId", "@LidId", l.LidId);
            // Sub tags are picked from the list after the verbl removal.
            List<String> sub = GeefGebruiksfunctiesVanType(gebruiksfuncties, "s");
            SubgebruiksfunctieLid koppSub = GeefKoppelingMetSub(sub);
            if(koppSub != null) {
                aangeduideGebrFunct.Add(koppSub);
                gebruiksfuncties.Remove("s" + koppSub.SubgebruiksfunctieId);
            }

            hoofdKoppelingen = HoofdgebruiksfunctieLid.List("LidId=@LidId", "@LidId", l.LidId);
            List<String> hoofd = GeefGebruiksfunctiesVanType(gebruiksfuncties, "h");
            // Every satisfied hoofd link is added, and each of their tags is removed from the
            // working list.
            List<HoofdgebruiksfunctieLid> hoofdKopp = GeefKoppelingMetHoofd(hoofd);
            if (hoofdKopp != null)
            {
                foreach (HoofdgebruiksfunctieLid kop in hoofdKopp)
                {
                    aangeduideGebrFunct.Add(kop);
                    gebruiksfuncties.Remove("h" + kop.HoofdgebruiksfunctieId);
                }
            }

            //Controle op gebruiksfunctie van overig type
            foreach (string gebrFunctie in gebruiksfuncties) {
                // For each tag still open, its descendants can add at most one verbl link and one
                // sub link, plus any number of hoofd links.
                List<string> tag = GeefTagsVanKinderen(gebrFunctie);
                List<string> verblTags = GeefGebruiksfunctiesVanType(tag, "v");
                VerblijfsGebiedRuimteLid koppVerblOvr = GeefKoppelingMetVerbl(verblTags);
                if (koppVerblOvr != null) {
                    aangeduideGebrFunct.Add(koppVerblOvr);
                }

                List<string> subTags = GeefGebruiksfunctiesVanType(tag, "s");
                SubgebruiksfunctieLid koppSubOvr = GeefKoppelingMetSub(subTags);
                if (koppSubOvr != null) {
                    aangeduideGebrFunct.Add(koppSubOvr);
                }

                List<string> hoofdTags = GeefGebruiksfunctiesVanType(tag, "h");
                List<HoofdgebruiksfunctieLid> hoofdKoppOvr = GeefKoppelingMetHoofd(hoofdTags);
                if (hoofdKoppOvr != null) {
                    foreach (HoofdgebruiksfunctieLid kop in hoofdKoppOvr)
                    {
                        aangeduideGebrFunct.Add(kop);
                        gebruiksfuncties.Remove("h" + kop.HoofdgebruiksfunctieId);
                    }
                }
            }

            //Controle op parents
            foreach (String gebrFunctie in gebruiksfuncties)
            {
                // Walks every ancestor up to the root without stopping early. Each parent's Data
                // is wrapped in a one-element list so that the Geef...Met helpers can be reused,
                // and every satisfied ancestor link is added.
                for (Node<String> p = this.gbf.ZoekNode(this.gbf.Root, gebrFunctie).Parent; p != null; p = p.Parent)
                {
                    List<String> lijst = new List<string>();
                    lijst.Add(p.Data);

                    // The first character of the node data picks the link kind. Any other prefix
                    // matches no case and is passed over.
                    string tag = p.Data.Substring(0, 1);
                    switch (tag)
                    {
                        case "h":
                            List<HoofdgebruiksfunctieLid> hoofdKoppOuder = GeefKoppelingMetHoofd(lijst);
                            if (hoofdKoppOuder != null)
                            {
                                foreach (HoofdgebruiksfunctieLid kop in hoofdKoppOuder)
                                {
                                    aangeduideGebrFunct.Add(kop);
                                    gebruiksfuncties.Remove("h" + kop.HoofdgebruiksfunctieId);
                                }
                            }
                            break;
                        case "s":
                            SubgebruiksfunctieLid koppSubOuder = GeefKoppelingMetSub(lijst);
                            if (koppSubOuder != null)
                            {
                                aangeduideGebrFunct.Add(koppSubOuder);
                            }
                            break;
                        case "v":
                            VerblijfsGebiedRuimteLid koppVerblOuder = GeefKoppelingMetVerbl(lijst);
                            if (koppVerblOuder != null)
                            {
                                aangeduideGebrFunct.Add(koppVerblOuder);
                            }
                            break;
                    }                    
                }
            }
            // The result mixes the three link types as object, so callers must test each item's
            // type.
            return aangeduideGebrFunct;
        }    
         
        /// <summary>
        /// Finds the node for the tag from the tree Root and returns the data of all its
        /// descendants.
        /// </summary>
        private List<String> GeefTagsVanKinderen(String gebrFunctie)
        {
            Node<String> node = gbf.ZoekNode(gbf.Root, gebrFunctie);
            return GeefOnderliggende(node);
        }

        /// <summary>
        /// Depth-first pre-order: each child comes before its own descendants, and n itself is left
        /// out. Example: h3 with children s5 (which has child v8) and s6 gives [s5, v8, s6]. A leaf
        /// gives an empty list.
        /// </summary>
        private List<String> GeefOnderliggende(Node<String> n)
        {
            List<String> tags = new List<string>();
            foreach (Node<String> node in n.Children)
            {
                tags.Add(node.Data);
                tags.AddRange(GeefOnderliggende(node));
            }
            return tags;
        }
    }
}
