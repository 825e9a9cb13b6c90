using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.IO;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;

namespace LanlaVo.Kozijnen
{
//  The XmlOutput class is used to export the kozijn data to an XML file.
//
    public class XmlOutput
    {
        /// <summary>
        /// Every print overload writes to this stream, and only close() closes it.
        /// </summary>
        private StreamWriter sw;

        public XmlOutput(String path)
        {
            // Passing false overwrites any existing file, and the ASCII encoder replaces
            // characters outside that range with '?'.
            sw = new StreamWriter(path, false, Encoding.ASCII);
        }

        public void close() { sw.Close(); }

        /// <summary>
        /// The indent is capped at 20 spaces, so deeper nesting adds no more. No newline is added,
        /// so callers put '\n' in the text themselves.
        /// </summary>
        public void print(int indent, String line)
        {
            if (indent > 20) indent = 20;
            for (int i = 0; i < indent; i++) sw.Write(' ');
            sw.Write(line);
        }

        public void print(int indent, String attribute, String value)
        {
            // Values are escaped, so characters such as '<' or '&' are written as XML entities.
            String  cmd = "<" + attribute + ">" + System.Security.SecurityElement.Escape(value) + "</" + attribute + ">\n";
            print(indent, cmd);
        }

        public void print(int indent, String attribute, int value)
        {
            String cmd = "<" + attribute + ">" + value.ToString() + "</" + attribute + ">\n";
            print(indent, cmd);
        }

        public void print(int indent, String attribute, double value)
        {
            // F2 with the invariant culture always gives a '.' separator and two decimals whatever
            // the machine's locale, e.g. 1234.5 becomes "1234.50".
            String strVal = value.ToString("F2", System.Globalization.CultureInfo.InvariantCulture);
            String cmd = "<" + attribute + ">" + strVal + "</" + attribute + ">\n";
            print(indent, cmd);
        }

        public void print(int indent, String key, String attribute, int value)
        {
            // Only the opening tag is written, and the caller must write the matching closing tag,
            // as the Deur branch does for </Data>.
            String cmd = "<" + key + " " + attribute + "=\"" + value.ToString() + "\">\n";
            print(indent, cmd);
        }

        public void print(int indent, String key, String attribute, double value)
        {
            String strVal = value.ToString("F2", System.Globalization.CultureInfo.InvariantCulture);
            String cmd = "<" + key + " " + attribute + "=\"" + strVal + "\">\n";
            print(indent, cmd);
        }

        public void print(int indent, String key, String attribute, String value)
        {
            String cmd = "<" + key + " " + attribute + "=\"" + value + "\">\n";
            print(indent, cmd);
        }

        /// <summary>
        /// The number is written bare, with no indent or newline, so it can sit between an opening
        /// tag and a closing tag written with print(0, ...).
        /// </summary>
        public void print(double val)
        {
            String strVal = val.ToString("F2", System.Globalization.CultureInfo.InvariantCulture);
            sw.Write(strVal);
        }

        /// <summary>
        /// Writes "x,y", e.g. 10 and 2.5 give "10.00,2.50". No separator or newline follows.
        /// </summary>
        public void print(double x, double y)
        {
            String strVal = x.ToString("F2", System.Globalization.CultureInfo.InvariantCulture);
            sw.Write(strVal);
            strVal = ",";
            sw.Write(strVal);
            strVal = y.ToString("F2", System.Globalization.CultureInfo.InvariantCulture);
            sw.Write(strVal);
        }

        /// <summary>
        /// Works like the two-value form with a third value added, e.g. 1, 2 and 3 give
        /// "1.00,2.00,3.00".
        /// </summary>
        public void print(double x, double y, double z)
        {
            String strVal = x.ToString("F2", System.Globalization.CultureInfo.InvariantCulture);
            sw.Write(strVal);
            strVal = ",";
            sw.Write(strVal);
            strVal = y.ToString("F2", System.Globalization.CultureInfo.InvariantCulture);
            sw.Write(strVal);
            strVal = ",";
            sw.Write(strVal);
            strVal = z.ToString("F2", System.Globalization.CultureInfo.InvariantCulture);
            sw.Write(strVal);
        }

        /// <summary>
        /// Writes one complete vlak element for a panel. A Raam with raamtype 9 or 10 is tagged
        /// Dubbelraam instead of Raam. The indent returned by each helper is passed on, so the
        /// final sluitVlak matches the startVlak at the top.
        /// </summary>
        public void print(int indent, PragmaVlak vlak)
        {
            int i;
            bool   isDouble = false;
            if (vlak.type == "Raam")
            {
                if (vlak.raamtype == 9 || vlak.raamtype == 10)
                    isDouble = true;
            }
            if (isDouble)
                i = startVlak(indent, "Dubbelraam");
            else
                i = startVlak(indent, vlak.type);
            if (vlak.type == "Raam")
            {
                print(i, "RaamType", vlak.raamtype);
                print(i, "Karakteristiek", vlak.karakteristiek);
            }
            else if (vlak.type == "Deur")
            {
                // These start values are always replaced, because vlak.size sets both out
                // parameters.
                double   x = 880,  y = 2315;
                print(i, "Data", "Type", "ALFA");
                // The children of Data sit one level deeper, and i is restored before the
                // hand-written </Data> closing tag.
                i++;
                print(i, "Materiaalloos", "0");
                print(i, "Klinksymbool", "1");
                print(i, "Deurtype", vlak.deurmodel);
                print(i, "Karakteristiek", vlak.karakteristiek);
                vlak.size(out x, out y);
                // Floor(x + 0.5) rounds to the nearest whole number with halves going up: 879.5
                // becomes 880 and 879.4 becomes 879.
                int tmp = (int)(Math.Floor(x + 0.5));
                print(i, "Deurbreedte", tmp);
                tmp = (int)(Math.Floor(y + 0.5));
                print(i, "Deurhoogte", tmp);
                i--;
                print(i, "</Data>\n");
                print(i, "Deurmodel", vlak.raamtype);
            }
            else if (vlak.type == "Vast" || String.IsNullOrEmpty(vlak.type))
            {
                // A null or empty type is set to Vast on the panel object itself, so the caller's
                // panel keeps the change.
                if (String.IsNullOrEmpty(vlak.type))
                    vlak.type = "Vast";
                // The material text "Volgens kozijnmodule", in any letter case, is cleared so that
                // no Materiaal element is written for it. The panel object keeps the cleared
                // value.
                if (vlak.materiaal.Equals("Volgens kozijnmodule", StringComparison.OrdinalIgnoreCase))
                    vlak.materiaal = String.Empty;
                if (vlak.materiaal.Length > 0)
                    print(i, "Materiaal", vlak.materiaal);
            }
            // This opens the base element and writes the outline. The returned indent is one level
            // deeper than i, and sluitVlak later undoes that.
            i = printProfielen(i, vlak);
            if (vlak.type == "Raam")
            {
                String savedType = String.Empty;
                int    savedRaamType = 0;
                // A window also gets a nested Vast panel with the same outline, written inside the
                // window's own base.
                i = startVlak(i, "Vast");
                if (vlak.materiaal.Equals("Volgens kozijnmodule", StringComparison.OrdinalIgnoreCase))
                    vlak.materiaal = String.Empty;
                if (vlak.materiaal.Length > 0)
                    print(i+1, "Materiaal", vlak.materiaal);
                // type and raamtype are swapped out for the call so that printProfielen treats the
                // panel as not double and writes no Dubbelraam or Stolpraam type. They are
                // restored afterwards so the isDouble branch below still sees raamtype 9 or 10.
                savedType = vlak.type;
                savedRaamType = vlak.raamtype;
                vlak.type = "Vast";
                vlak.raamtype = 0;
                i = printProfielen(i, vlak);
                vlak.raamtype = savedRaamType;
                vlak.type = savedType;
                // This closes the nested Vast panel, and i returns to the window's base level.
                i = sluitVlak(i);
                if (isDouble)
                {
                    double  x, y;
                    vlak.size(out x, out y);
                    XYZ    v;
                    // The divider is a vertical line through the panel midpoint that reaches half
                    // the second size value above and below it. For example, with a height of 1200
                    // it runs from midpoint.Y-600 to midpoint.Y+600, then it is shifted by the
                    // same origin the profiles use.
                    XYZ    t = new XYZ(0, y*0.5, 0);
                    XYZ    o = new XYZ(vlak.LowLeft.X, vlak.LowLeft.Y + Materialiseer.KozijnOnderkant.Z, vlak.LowLeft.Z);
                    PragmaStijl stijl;
                    PragmaLine line = new PragmaLine();
                    v = vlak.midpoint() - t - o;
                    line.setStartPoint(v);
                    v = vlak.midpoint() + t - o;
                    line.setEndPoint(v);
                    stijl = new PragmaStijl();
                    stijl.setHandle(-1);
                    if (vlak.raamtype == 9)
                        stijl.setType("Dubbelraam");
                    else
                        stijl.setType("Stolpraam");
                    stijl.add(line);

                    printRaamstijl(i, stijl);
                }
            }

            i = sluitVlak(i);
        }

        // Write a Tussenstijl item.
        public int printRaamstijl(int indent, PragmaStijl stijl)
        {
            print(indent, "<Tussenstijl>\n");
            indent++;
            print(indent, "<Handle>0</Handle>\n");
            print(indent, "<Profielen>\n");
            indent++;
            // The Desc block is written only when the style has a non-empty type.
            if (stijl.type().Count() > 0)
            {
                print(indent, "<Desc>\n");
                print(indent+1, "Type", stijl.type());
                print(indent, "</Desc>\n");
            }
            print(indent, "<Profiel>\n");
            indent++;
            print(indent, "<Punt aan=\"Begin\">");
            print(stijl.startPoint().X, stijl.startPoint().Y);
            print(0, "</Punt>\n");
            print(indent, "<Punt aan=\"Einde\">");
            print(stijl.endPoint().X, stijl.endPoint().Y);
            print(0, "</Punt>\n");
            indent--;
            print(indent, "</Profiel>\n");
            indent--;
            print(indent, "</Profielen>\n");
            indent--;
            print(indent, "</Tussenstijl>\n");

            // Each increment is matched by a decrement, so this is the same indent that was passed
            // in.
            return indent;
        }

        public int startVlak(int indent, String type)
        {
            // Returns indent+1. sluitVlak expects this level plus one more added by a profile
            // writer that opens base.
            String cmd = "<vlak Type=\"" + type + "\">\n";
            print(indent, cmd);
            indent++;
            return indent;
        }

        /// <summary>
        /// Opens a base element and writes the profielen list but leaves base open. The returned
        /// indent is one deeper than the input, and sluitVlak closes it.
        /// </summary>
        public int printProfielen(int indent, PragmaVlak profielen, String type = null)
        {
            String    s = String.Empty;
            bool      isDouble = false;
            if (profielen.type == "Raam")
            {
                if (profielen.raamtype == 9 || profielen.raamtype == 10)
                    isDouble = true;
            }

            print(indent, "<base>\n");
            indent++;
            s = profielen.suskast;
            if (s != null && s.Length > 0)
                print(indent, "Suskast", s);
            print(indent, "<profielen>\n");
            // A Desc block is written when the panel has a draairichting above 0, is a double
            // window, or is given a type. A non-null but empty type opens Desc but adds no Type
            // element.
            if (profielen.draairichting() > 0 || isDouble || type != null)
            {
                print(indent+1, "<Desc>\n");
                if (profielen.draairichting() > 0)
                {
                    print(indent+2, "GlasCS", "Bu");
                    print(indent+2, "GlasPS", "Bu");
                }
                if (isDouble)
                {
                    if (profielen.raamtype == 9)
                        print(indent+2, "Type", "Dubbelraam");
                    else
                        print(indent+2, "Type", "Stolpraam");
                }
                else if (type != null && type.Count() > 0)
                    print(indent+2, "Type", type);
                print(indent+1, "</Desc>\n");
            }
            // The profiles are written in the sequence left by profielen.order().
            profielen.order();
            PragmaLine line;
            XYZ prevEnd = null;
            for (int c = 0; c < profielen.Count(); c++)
            {
                line = profielen.ElementAt(c);
                XYZ    p0 = line.startPoint();
                XYZ    p1 = line.endPoint();
                if (prevEnd == null) prevEnd = p0;
                // Each point is moved so that LowLeft becomes the origin, with Y also lowered by
                // KozijnOnderkant.Z. For example, LowLeft (100,0,0), an offset Z of 50 and a start
                // point (300,800,0) give "200.00,750.00".
                XYZ trans = profielen.LowLeft;
                trans = new XYZ (trans.X, trans.Y + Materialiseer.KozijnOnderkant.Z, trans.Z);
                p0 = p0 - trans;
                p1 = p1 - trans;
                print(indent+1, "<Profiel>\n");
                print(indent+2, "<Punt aan=\"Begin\">");
                print(p0.X, p0.Y);
                print(0, "</Punt>\n");
                print(indent+2, "<Punt aan=\"Einde\">");
                print(p1.X, p1.Y);
                print(0, "</Punt>\n");
                // A curved profile adds a Boog element that holds its bulge value.
                if (line.isCurve())
                {
                    XYZ center = line.centerPoint();
                    print(indent+2, "<Boog>");
                    print(line.bulge());
                    print(0, "</Boog>\n");
                }
                print(indent+1, "</Profiel>\n");
            }
            print(indent, "</profielen>\n");
            return indent;
        }

        /// <summary>
        /// Writes the outer frame the way printProfielen does, with three differences. It writes no
        /// type Desc. It splits the profiles by the style set first. Each profile can carry GlasCS
        /// markers taken from the fillings.
        /// </summary>
        public int printKozijnProfielen(int indent, PragmaVlak profielen, PragmaStijlenSet set, List<PragmaVlak> vullingen)
        {
            String    s = String.Empty;

            print(indent, "<base>\n");
            indent++;
            s = profielen.suskast;
            if (s != null && s.Length > 0)
                print(indent, "Suskast", s);
            print(indent, "<profielen>\n");
            if (profielen.draairichting() > 0)
            {
                print(indent+1, "<Desc>\n");
                print(indent+2, "GlasCS", "Bu");
                print(indent+2, "GlasPS", "Bu");
                print(indent+1, "</Desc>\n");
            }
            profielen.order();
            // The loop reads Count() after split, so it covers the list as the split left it.
            set.split(profielen);
            for (int c = 0; c < profielen.Count(); c++)
            {
                Autodesk.Revit.DB.XYZ p0;
                Autodesk.Revit.DB.XYZ p1;
                PragmaLine pLine = profielen.ElementAt(c);
                Autodesk.Revit.DB.XYZ trans = profielen.LowLeft;
                trans = new Autodesk.Revit.DB.XYZ(trans.X, trans.Y + Materialiseer.KozijnOnderkant.Z, trans.Z);
                p0 = pLine.startPoint();
                p1 = pLine.endPoint();
                p0 = p0 - trans;
                p1 = p1 - trans;
                if (p0.IsAlmostEqualTo(p1) == false)   // skip profiles of zero length
                {
                    print(indent + 1, "<Profiel>\n");
                    print(indent + 2, "<Punt aan=\"Begin\">");
                    print(p0.X, p0.Y);
                    print(0, "</Punt>\n");
                    print(indent + 2, "<Punt aan=\"Einde\">");
                    print(p1.X, p1.Y);
                    print(0, "</Punt>\n");
                    if (pLine.isCurve())
                    {
                        Autodesk.Revit.DB.XYZ center = pLine.centerPoint();
                        print(indent + 2, "<Boog>");
                        print(pLine.bulge());
                        print(0, "</Boog>\n");
                    }
                    // A GlasCS Desc is written for each filling whose draairichting is not
                    // negative and that is parallel to this profile. Several matching fillings
                    // write several Desc blocks.
                    foreach (PragmaVlak panel in vullingen)
                    {
                        if (panel.draairichting() >= 0)
                        {
                            if (panel.lineIsParallelTo(pLine, true))
                            {
                                print(indent + 2, "<Desc>\n");
                                print(indent + 3, "GlasCS", "Bu");
                                print(indent + 2, "</Desc>\n");
                            }
                        }
                    }
                    print(indent+1, "</Profiel>\n");
                }
            }
            print(indent, "</profielen>\n");
            return indent;
        }

        public int sluitVlak(int indent)
        {
            // The two decrements undo the steps from startVlak and the profile writer, closing
            // base one level in and then vlak at the level where startVlak began.
            indent--;
            print(indent, "</base>\n");
            indent--;
            print(indent, "</vlak>\n");
            return indent;
        }

        /// <summary>
        /// Rebuilds the list as a connected chain that starts from the first line. A line that
        /// touches the chain end with its end point is inverted first. An empty list throws at
        /// ElementAt(0).
        /// </summary>
        private void order(List<PragmaLine> profielen)
        {
            PragmaLine      line;
            List<PragmaLine>    tmpLines = new List<PragmaLine>(profielen.Count());

            line = profielen.ElementAt(0);
            XYZ     prev = line.endPoint();
            profielen.RemoveAt(0);
            tmpLines.Add(line);
            while (profielen.Count() > 0)
            {
                bool found = false;
                for (int c = 0; c < profielen.Count(); c++)
                {
                    PragmaLine      l = profielen.ElementAt(c);
                    // Points closer than 1e-06 count as the same point.
                    if (prev.DistanceTo(l.startPoint()) < 1e-06)
                    {
                        found = true;
                        profielen.RemoveAt(c);
                        tmpLines.Add(l);
                        prev = l.endPoint();
                    }
                    else if (prev.DistanceTo(l.endPoint()) < 1e-06)
                    {
                        found = true;
                        profielen.RemoveAt(c);
                        l.invert();
                        tmpLines.Add(l);
                        prev = l.endPoint();
                    }
                    // Stopping at the first match restarts the scan from the new chain end.
                    if (found) break;
                }
                if (found == false)
                {
                    // When no line touches the chain end, the user is told the outline is
                    // incomplete. The remaining lines are discarded, which ends the loop and keeps
                    // only the chain built so far.
                    TaskDialog.Show("SOLRADEX", "De geometrie van een (glas)vlak is incompleet.");
                    profielen.Clear();
                    continue;
                }
            }
            // The chain is copied back, in order, into the now-empty input list, so the caller's
            // own list holds the reordered lines.
            while (tmpLines.Count() > 0)
            {
                line = tmpLines.ElementAt(0);
                tmpLines.RemoveAt(0);
                profielen.Add(line);
            }
        }
    }
}
