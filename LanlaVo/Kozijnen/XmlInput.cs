/*
 * Reads an ASCII text file one XML-like token per Lees call: an opening tag, a closing tag or a
 * run of text. The unread rest of the current line is kept in Regel for the next call, so a tag
 * must open and close on one line. Each get helper calls Lees once and parses Text, so the caller
 * must position the reader just before a text token. close releases the stream.
 */
using System.Globalization;
using System.IO;
using System.Text;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using ZenneZo;

namespace LanlaVo.Kozijnen
{
    public class XmlInput
    {
        public enum type { node = 1, endnode = 2, text = 3 }
        public type NodeType;
        public string Regel { get; private set; }
        public string Key { get; private set; }
        /// <summary>
        /// KeyVal is cleared only on a whole-line text token; a tag without '=' or a closing tag
        /// keeps the previous value.
        /// </summary>
        public string KeyVal { get; private set; }
        public string Text { get; private set; }
        private StreamReader sr;
        public XmlInput(string path)
        {
            Regel = string.Empty;
            Key = string.Empty;
            KeyVal = string.Empty;
            Text = string.Empty;
            sr = new StreamReader(path, Encoding.ASCII);
        }

        public bool Lees()
        {
            // Returns false at end of stream once Regel holds no unread remainder.
            // A new line is read only once the previous one is fully consumed; empty lines are skipped.
            while (Regel.Length == 0)
            {
                if (sr.Peek() < 0) return false;
                Regel = sr.ReadLine().Trim();
            }

            var inew = Regel.IndexOf('<');
            if (inew < 0 && Regel.Length > 0)
            {
                NodeType = type.text;
                Text = Regel;
                Key = string.Empty;
                KeyVal = string.Empty;
                Regel = string.Empty;
            }
            else
            {
                var ieind = Regel.IndexOf('>');
                // A missing '>' returns false after the dialog, just as end of stream does, so
                // callers cannot tell the two apart.
                if (ieind < 0) { TaskDialog.Show("SOLRADEX Fout", "Fout in xml bestand"); return false; }
                // Example: the line <naam>K1</naam> gives node naam with Regel K1</naam>, then
                // text K1, then endnode naam with Regel empty.
                if (inew == 0)
                {
                    Key = Regel.Substring(inew + 1, ieind - inew - 1).ToLower();
                    if (Key[0] == '/') { NodeType = type.endnode; Key = Key.Substring(1); }
                    else
                    {
                        NodeType = type.node;
                        // Key was lowercased before the split, so <punt="A"> yields Key punt and
                        // KeyVal a.
                        var splits = Key.Split('=');
                        if (splits.Length == 2)
                        {
                            Key = splits[0];
                            KeyVal = splits[1].Trim('"');
                        }
                    }
                    Text = string.Empty;
                    Regel = Regel.Substring(ieind + 1);
                }
                else
                {
                    NodeType = type.text;
                    Text = Regel.Substring(0,inew);
                    Regel = Regel.Substring(inew);
                }
            }
            return true;
        }

        public XYZ getPoint()
        {
            Lees();
            var coords = Text.Split(',');
            // Text must hold at least two comma-separated parts. A part that fails to parse leaves
            // its coordinate at 0, and Y is always 0.
            double.TryParse(coords[0], NumberStyles.Any, CultureInfo.InvariantCulture, out var X);
            double.TryParse(coords[1], NumberStyles.Any, CultureInfo.InvariantCulture, out var Z);
            return new XYZ(X, 0, Z).Divide(Utils.Feet);
        }

        public int getInt() { Lees(); return Utils.intParse(Text); }

        public double getDouble() { Lees(); return Utils.doubleParse(Text); }

        public string getText() { Lees(); return Text; }

        public void close() { sr.Close(); sr.Dispose(); }
    }
}
