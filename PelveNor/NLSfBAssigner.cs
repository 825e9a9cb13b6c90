/*
 * Maps a layer code, an IFC class name and a description text to an NLSfB layer name, using a
 * conversion table held as resource text. The constructor parses that text once with Sprache
 * combinators into two lists: layer-name lines from the first block and conversion rules from the
 * second. GeefLaag normalises the layer code, takes the first rule whose layer, class and
 * characteristic all match ("*" matches anything), and otherwise falls back to the first layer
 * name that starts with the code.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using PelveNor;
using Sprache;

namespace PelveNor
{
    public class NLSfBAssigner
    {
        /// <summary>
        /// Whole layer-name lines in file order, used only as the prefix-search fallback in
        /// GeefLaag.
        /// </summary>
        List<string> mLagen = new List<string>();
        /// <summary>
        /// Conversion rules in file order; order matters because GeefLaag returns the first match.
        /// </summary>
        List<LaagConversie> mRegels = new List<LaagConversie>();

        public NLSfBAssigner()
        {
            string ilc_nlsfb = Properties.Resources.ILC_NLSfB_RGD;
            // Sprache's Parse extension throws a ParseException when the text does not fit the
            // grammar, so a malformed resource makes construction fail.
            var rawData = IlcParser().Parse(ilc_nlsfb);

            mLagen = rawData.Item1.ToList();
            mRegels = rawData.Item2.ToList();
        }

        public string GeefLaag(string solradexLaag, string ifcClass, string omschrijving)
        {
            // Only the text before the first space counts, e.g. "21.10 Wanden" gives "21.10".
            string laag = solradexLaag.Split(' ')[0];

            // Check voor laag in omschrijving
            if (Regex.IsMatch(omschrijving.ToUpperInvariant(), @"//L\d\d\.\d\d"))
            {
                // A "//Lnn.nn" marker in the description overrides the given layer; e.g. "wand
                // //l22.10" gives "22.10" because the text is upper-cased before matching.
                laag = Regex.Match(omschrijving.ToUpperInvariant(), @"//L(\d\d\.\d\d)").Groups[1].Value;
            }
            // Pads a one-decimal code, e.g. "21.1" becomes "21.10", so it compares equal to
            // two-decimal table entries.
            if (Regex.IsMatch(laag, @"^\d\d\.\d$"))
                laag += "0";

            var gevondenRegel = mRegels.FirstOrDefault((regel) =>
            {
                if (regel.SOLRADEXLaag == "*" || regel.SOLRADEXLaag == laag)
                    if (regel.IfcClass == "*" || regel.IfcClass.Equals(ifcClass, StringComparison.InvariantCultureIgnoreCase))
                        if (regel.Kenmerk == "*" || omschrijving.ToLowerInvariant().Contains(regel.Kenmerk.ToLowerInvariant()))
                            return true;
                return false;
            });

            // Returns null when no layer name starts with the code.
            if (gevondenRegel == null)
            {
                return mLagen.FirstOrDefault(ilcLaag => ilcLaag.StartsWith(laag));
            }
            return gevondenRegel.NLSfBLaag;
        }

        static Parser<Tuple<IEnumerable<string>, IEnumerable<LaagConversie>>> IlcParser()
        {
            // Order is fixed: identifier, comments, first block header, layer names, whitespace,
            // second block header, then rules; both header names are discarded.
            return from id in Parse.String("V1_IFC_Layer_Conversie;")
                   from ignore1 in Parse.Many(Commentaar())
                   from header in BlokHeader()
                   from laagNamen in Parse.Many(LaagNaam())
                   from ignore3 in Parse.Many(Parse.WhiteSpace)
                   from ignore4 in BlokHeader()
                   from regels in Parse.Many(LaagConversie())
                   select Tuple.Create(laagNamen, regels);
        }

        static Parser<string> BlokHeader()
        {
            // The header must be followed by a comment, because Commentaar is not optional here.
            return from id in Parse.String("@BLOK")
                   from naam in Parse.Text(Parse.AtLeastOnce(Parse.Digit))
                   from ignore1 in Commentaar()
                   select naam;
        }

        static Parser<string> Commentaar()
        {
            var regulierCommentaar = from ignore1 in Parse.Many(Parse.WhiteSpace)
                                     from comment in Parse.XOr(CommentaarRegulier(), CommentaarBlok())
                                     from ignore2 in Parse.Many(Parse.WhiteSpace)
                                     select comment;
            return regulierCommentaar;
        }

        static Parser<string> CommentaarRegulier()
        {
            // Captures up to, not including, the line break.
            return from id in Parse.String("//")
                   from comment in Parse.Text(Parse.Many(Parse.CharExcept(c => c == '\r' || c == '\n', "")))
                   select comment;
        }

        static Parser<string> CommentaarBlok()
        {
            // Braces may span lines but do not nest; the first '}' ends the comment.
            return from ignore1 in Parse.Char('{')
                   from comment in Parse.Text(Parse.Many(Parse.CharExcept('}')))
                   from ignore2 in Parse.Char('}')
                   select comment.Trim();
        }

        static Parser<string> LaagNaam()
        {
            // A name line must start with a digit; the rest of the line is kept, so a stored name
            // looks like "21.10 description".
            return from ignore1 in Parse.Many(Parse.WhiteSpace)
                   from ignore2 in Parse.Many(Commentaar())
                   from hoofdLaag in Parse.Text(Parse.AtLeastOnce<char>(Parse.Digit))
                   from subLaagEnBeschrijving in Parse.Text(Parse.Many(Parse.CharExcept(c => c == '\r' || c == '\n', "")))
                   select hoofdLaag + subLaagEnBeschrijving;
        }

        static Parser<LaagConversie> LaagConversie()
        {
            // Fields are split by exactly one whitespace character, so none of the first four
            // fields may contain spaces, and the component type must be a single digit.
            return from ignore1 in Parse.Many(Commentaar())
                   from solradexLaag in Parse.Text(Parse.Many(Parse.CharExcept(c => Char.IsWhiteSpace(c), "")))
                   from ignore2 in Parse.WhiteSpace
                   from componentType in Parse.Text(Parse.Once(Parse.Digit))
                   from ignore3 in Parse.WhiteSpace
                   from ifcClass in Parse.Text(Parse.Many(Parse.CharExcept(c => Char.IsWhiteSpace(c), "")))
                   from ignore4 in Parse.WhiteSpace
                   from kenmerk in Parse.Text(Parse.Many(Parse.CharExcept(c => Char.IsWhiteSpace(c), "")))
                   from ignore5 in Parse.WhiteSpace
                   from nlsfbLaag in Parse.Text(Parse.Many(Parse.CharExcept(c => c == '\n' || c == '\r', "")))
                   from ignore6 in Parse.Many(Parse.WhiteSpace)
                   select new LaagConversie(solradexLaag, componentType, ifcClass, kenmerk, nlsfbLaag);
        }
    }

}
