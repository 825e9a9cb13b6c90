using System;
using System.Collections.Generic;
using System.Linq;

using Autodesk.Revit.DB;

namespace LanlaVo.Kozijnen
{
    /// <summary>
    /// Interne klasse die gemaakt is om het benaderend draan 2D lijnentekeningen tot wand samenstellingen te ontleden naar individuele stijlen,
    /// om die vervolgens inzichtelijk weer te geven in de export naar XML en daarna in een 3D REvit REnderings van de voorgestelde ontworpen wand.
    /// </summary>
    public class PragmaStijl
    {
        /// <summary>
        /// mergeWith and the split methods orient and cut lines so that each line ends where the
        /// next one starts, which makes the first start and the last end the ends of the stijl; add
        /// and addAfter do not check this.
        /// </summary>
        private List<PragmaLine> mLines;
        private int mHandle;

        private string mType;

        public PragmaStijl()
        {
            mLines = new List<PragmaLine>(1);
            mHandle = 0;
            mType = string.Empty;
        }

        /// <summary>
        /// Empties the chain and resets handle and type so the object can be reused.
        /// </summary>
        public void done()
        {
            mLines.Clear();
            mHandle = 0;
            mType = string.Empty;
        }

        public void add(PragmaLine lin)
        {
            mLines.Add(lin);
        }

        public void addAfter(PragmaLine lin, int after)
        {
            // An out-of-range index appends instead of failing: with 3 lines, after = 1 inserts at
            // index 2, while after = 3 or -1 appends at the end.
            if (after < 0 || after >= mLines.Count())
            {
                mLines.Add(lin);
                return;
            }
            mLines.Insert(after + 1, lin);
        }

        public void setHandle(int idx)
        {
            mHandle = idx;
        }

        public void setType(string type)
        {
            mType = type;
        }

        public int count()
        {
            return mLines.Count;
        }

        public PragmaLine getAt(int idx)
        {
            // Out-of-range indexes give null rather than an exception, so callers must check the
            // result.
            if (0 > idx || mLines.Count <= idx)
            {
                return null;
            }
            return mLines.ElementAt(idx);
        }

        public XYZ startPoint()
        {
            // An empty chain reports the origin (0,0,0) as its start; endPoint does the same.
            if (mLines.Count <= 0)
            {
                return new XYZ(0.0, 0.0, 0.0);
            }
            return mLines.First().startPoint();
        }

        public XYZ endPoint()
        {
            if (mLines.Count <= 0)
            {
                return new XYZ(0.0, 0.0, 0.0);
            }
            return mLines.Last().endPoint();
        }

        public int handle()
        {
            return mHandle;
        }

        public string type()
        {
            return mType;
        }

        public bool mergeWith(PragmaLine lin)
        {
            if (mLines.Count <= 0)
            {
                return false;
            }
            XYZ frst = mLines.First().startPoint();
            XYZ scnd = lin.startPoint();
            // lin starts at the chain start, so it is added reversed at the front: a chain from
            // (0,0) and lin (0,0)-(0,5) give a new first line (0,5)-(0,0), and the chain then
            // starts at (0,5).
            if (frst.DistanceTo(scnd) < 0.000001)
            {
                PragmaLine newLin = new PragmaLine(lin.endPoint(), lin.startPoint());
                if (lin.isCurve())
                {
                    newLin.setCurved(lin.centerPoint());
                }
                mLines.Insert(0, newLin);
                return true;
            }
            scnd = lin.endPoint();
            // lin already ends at the chain start, so it goes to the front unchanged.
            if (frst.DistanceTo(scnd) < 0.000001)
            {
                PragmaLine newLin = new PragmaLine(lin.startPoint(), lin.endPoint());
                if (lin.isCurve())
                {
                    newLin.setCurved(lin.centerPoint());
                }
                mLines.Insert(0, newLin);
                return true;
            }
            frst = mLines.Last().endPoint();
            scnd = lin.startPoint();
            // lin starts at the chain end, so it is appended unchanged.
            if (frst.DistanceTo(scnd) < 0.000001)
            {
                PragmaLine newLin = new PragmaLine(lin.startPoint(), lin.endPoint());
                if (lin.isCurve())
                {
                    newLin.setCurved(lin.centerPoint());
                }
                mLines.Add(newLin);
                return true;
            }
            scnd = lin.endPoint();
            // lin ends at the chain end, so it is appended reversed: a chain ending at (0,5) and
            // lin (0,9)-(0,5) give an appended line (0,5)-(0,9).
            if (frst.DistanceTo(scnd) < 0.000001)
            {
                PragmaLine newLin = new PragmaLine(lin.endPoint(), lin.startPoint());
                if (lin.isCurve())
                {
                    newLin.setCurved(lin.centerPoint());
                }
                mLines.Add(newLin);
                return true;
            }
            return false;
        }

        public bool containsPoint(XYZ pnt)
        {
            bool found = false;
            // The loop body is empty: the iterator stores each line's containsPoint result and the
            // condition stops at the first hit; an empty chain gives false.
            for (int i = 0; !found && i < mLines.Count; found = mLines.ElementAt(i).containsPoint(pnt), i++) { }
            return found;
        }
    }

    /// <summary>
    /// Holds the raw segments until calculateStijlen moves them into vertical and horizontal
    /// stijlen, which split() and xmlOut then work on.
    /// </summary>
    public class PragmaStijlenSet
    {
        private List<PragmaLine> mHorizontalLines;
        private List<PragmaLine> mVerticalLines;
        private List<PragmaStijl> mHorStijlen;
        private List<PragmaStijl> mVerStijlen;

        public PragmaStijlenSet()
        {
            mHorizontalLines = new List<PragmaLine>();
            mVerticalLines = new List<PragmaLine>();
            mHorStijlen = new List<PragmaStijl>();
            mVerStijlen = new List<PragmaStijl>();
        }

        public void done()
        {
            mHorizontalLines.Clear();
            mVerticalLines.Clear();
            mHorStijlen.Clear();
            mVerStijlen.Clear();
        }

        public void addHorizontal(PragmaLine lin)
        {
            mHorizontalLines.Add(lin);
        }

        public void addVertical(PragmaLine lin)
        {
            mVerticalLines.Add(lin);
        }

        /// <summary>
        /// Empties both raw lists into stijlen. Verticals must be built first, because horizontal
        /// chaining looks at the ends of vertical stijlen. Each outer pass seeds a new stijl with
        /// the first remaining line and removes that line, so the loops end once the list is empty.
        /// </summary>
        public void calculateStijlen()
        {
            while (mVerticalLines.Count > 0)
            {
                PragmaStijl stijl = new PragmaStijl();
                stijl.add(mVerticalLines.First());
                mVerticalLines.RemoveAt(0);
                for (int i = 0; i < mVerticalLines.Count; i++)
                {
                    PragmaLine lin = mVerticalLines.ElementAt(i);
                    if (lin == null)
                    {
                        continue;
                    }
                    if (stijl.mergeWith(lin))
                    {
                        mVerticalLines.RemoveAt(i);
                        // A merge moves a chain end, so a line skipped earlier may now touch it; i
                        // = -1 restarts the scan at index 0 after the loop increment.
                        i = -1;
                    }
                }
                mVerStijlen.Add(stijl);
            }
            while (mHorizontalLines.Count > 0)
            {
                PragmaStijl stijl = new PragmaStijl();
                stijl.add(mHorizontalLines.First());
                mHorizontalLines.RemoveAt(0);
                for (int i = 0; i < mVerStijlen.Count; i++)
                {
                    PragmaStijl vrtStijl = mVerStijlen.ElementAt(i);
                    if (vrtStijl == null)
                    {
                        continue;
                    }
                    XYZ startHrzStijl = stijl.startPoint();
                    XYZ endHrzStijl = stijl.endPoint();
                    // A horizontal chain grows only while one of its ends coincides with an end of
                    // some vertical stijl. Example: with seed (0,0)-(5,0) and a further segment
                    // (5,0)-(10,0), the two join only if a vertical stijl starts or ends at (0,0)
                    // or (5,0); otherwise they stay two stijlen.
                    if (startHrzStijl.DistanceTo(vrtStijl.startPoint()) >= 0.000001 &&
                        startHrzStijl.DistanceTo(vrtStijl.endPoint()) >= 0.000001 &&
                        endHrzStijl.DistanceTo(vrtStijl.startPoint()) >= 0.000001 &&
                        endHrzStijl.DistanceTo(vrtStijl.endPoint()) >= 0.000001)
                    {
                        continue;
                    }
                    for (int j = 0; j < mHorizontalLines.Count; j++)
                    {
                        PragmaLine lin = mHorizontalLines.ElementAt(j);
                        if (lin == null)
                        {
                            continue;
                        }
                        if (stijl.mergeWith(lin))
                        {
                            mHorizontalLines.RemoveAt(j);
                            // One merge moves the chain ends, so the inner search stops and the
                            // vertical scan restarts from the first stijl.
                            i = -1;
                            break;
                        }
                    }
                }
                mHorStijlen.Add(stijl);
            }
        }

        /// <summary>
        /// Cuts the lines of vlak where a raw vertical or horizontal segment starts or ends on
        /// them. It reads the raw segment lists, which calculateStijlen empties, so it only has an
        /// effect when called before calculateStijlen.
        /// </summary>
        public void split(PragmaVlak vlak)
        {
            PragmaLine line;
            foreach (PragmaLine verStijl in mVerticalLines)
            {
                for (int i = 0; i < vlak.Count(); i++)
                {
                    line = vlak.ElementAt(i);
                    XYZ point;
                    // When a line contains the segment's start point, the end point is not tried
                    // for that line.
                    if (line.containsPoint(verStijl.startPoint()))
                    {
                        point = verStijl.startPoint();
                        // A cut needs the point to be more than 100.0 from both line ends: on
                        // (0,0)-(1000,0), a point at (400,0) gives (0,0)-(400,0) and
                        // (400,0)-(1000,0), while (50,0) leaves the line whole.
                        if (line.startPoint().DistanceTo(point) > 100.0 && line.endPoint().DistanceTo(point) > 100.0)
                        {
                            PragmaLine newAfter = new PragmaLine();
                            newAfter.setStartPoint(point);
                            newAfter.setEndPoint(line.endPoint());
                            line.setEndPoint(point);
                            // The remainder goes right after the shortened line, and vlak.Count()
                            // is read again on each pass, so the remainder is visited next; it
                            // starts at the cut point and is not cut there again.
                            vlak.AddAfter(newAfter, i);
                        }
                    }
                    else if (line.containsPoint(verStijl.endPoint()))
                    {
                        point = verStijl.endPoint();
                        if (line.startPoint().DistanceTo(point) > 100.0 && line.endPoint().DistanceTo(point) > 100.0)
                        {
                            PragmaLine newAfter = new PragmaLine();
                            newAfter.setStartPoint(point);
                            newAfter.setEndPoint(line.endPoint());
                            line.setEndPoint(point);
                            vlak.AddAfter(newAfter, i);
                        }
                    }
                }
            }
            // The same cutting is done for the raw horizontal segments, after the vertical ones,
            // so it also sees the pieces made above.
            foreach (PragmaLine horStijl in mHorizontalLines)
            {
                for (int i = 0; i < vlak.Count(); i++)
                {
                    line = vlak.ElementAt(i);
                    XYZ point;
                    if (line.containsPoint(horStijl.startPoint()))
                    {
                        point = horStijl.startPoint();
                        if (line.startPoint().DistanceTo(point) > 100.0 && line.endPoint().DistanceTo(point) > 100.0)
                        {
                            PragmaLine newAfter = new PragmaLine();
                            newAfter.setStartPoint(point);
                            newAfter.setEndPoint(line.endPoint());
                            line.setEndPoint(point);
                            vlak.AddAfter(newAfter, i);
                        }
                    }
                    else if (line.containsPoint(horStijl.endPoint()))
                    {
                        point = horStijl.endPoint();
                        if (line.startPoint().DistanceTo(point) > 100.0 && line.endPoint().DistanceTo(point) > 100.0)
                        {
                            PragmaLine newAfter = new PragmaLine();
                            newAfter.setStartPoint(point);
                            newAfter.setEndPoint(line.endPoint());
                            line.setEndPoint(point);
                            vlak.AddAfter(newAfter, i);
                        }
                    }
                }
            }
        }

        private void split(PragmaStijl stijl, bool horizontaal)
        {
            PragmaLine lin;
            if (horizontaal)
            {
                foreach (PragmaStijl vrtStijl in mVerStijlen)
                {
                    if (vrtStijl == stijl)
                    {
                        continue;
                    }
                    for (int i = 0; i < stijl.count(); i++)
                    {
                        lin = stijl.getAt(i);
                        XYZ point;
                        if (lin.containsPoint(vrtStijl.startPoint()))
                        {
                            point = vrtStijl.startPoint();
                            if (lin.startPoint().DistanceTo(point) > 100.0 && lin.endPoint().DistanceTo(point) > 100.0)
                            {
                                PragmaLine newAfter = new PragmaLine();
                                newAfter.setStartPoint(point);
                                newAfter.setEndPoint(lin.endPoint());
                                lin.setEndPoint(point);
                                // Inserting after i keeps the chain ordered; stijl.count() is read
                                // again on each pass, so the remainder is visited next.
                                stijl.addAfter(newAfter, i);
                            }
                        }
                        else if (lin.containsPoint(vrtStijl.endPoint()))
                        {
                            point = vrtStijl.endPoint();
                            if (lin.startPoint().DistanceTo(point) > 100.0 && lin.endPoint().DistanceTo(point) > 100.0)
                            {
                                PragmaLine newAfter = new PragmaLine();
                                newAfter.setStartPoint(point);
                                newAfter.setEndPoint(lin.endPoint());
                                lin.setEndPoint(point);
                                stijl.addAfter(newAfter, i);
                            }
                        }
                    }
                }
            }
            if (!horizontaal)
            {
                foreach (PragmaStijl hrzStijl in mHorStijlen)
                {
                    if (hrzStijl == stijl)
                    {
                        continue;
                    }
                    for (int i = 0; i < stijl.count(); i++)
                    {
                        lin = stijl.getAt(i);
                        XYZ point;
                        if (lin.containsPoint(hrzStijl.startPoint()))
                        {
                            point = hrzStijl.startPoint();
                            if (lin.startPoint().DistanceTo(point) > 100.0 && lin.endPoint().DistanceTo(point) > 100.0)
                            {
                                PragmaLine newAfter = new PragmaLine();
                                newAfter.setStartPoint(point);
                                newAfter.setEndPoint(lin.endPoint());
                                lin.setEndPoint(point);
                                stijl.addAfter(newAfter, i);
                            }
                        }
                        else if (lin.containsPoint(hrzStijl.endPoint()))
                        {
                            point = hrzStijl.endPoint();
                            if (lin.startPoint().DistanceTo(point) > 100.0 && lin.endPoint().DistanceTo(point) > 100.0)
                            {
                                PragmaLine newAfter = new PragmaLine();
                                newAfter.setStartPoint(point);
                                newAfter.setEndPoint(lin.endPoint());
                                lin.setEndPoint(point);
                                stijl.addAfter(newAfter, i);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Vertical stijlen are cut first, at horizontal stijl ends, then horizontal stijlen at
        /// vertical stijl ends. Example: a horizontal stijl ending at (500,0) on a vertical stijl
        /// from (500,-1000) to (500,1000) splits that vertical into two profiles at (500,0).
        /// </summary>
        public void split()
        {
            foreach (PragmaStijl verStijl in mVerStijlen)
            {
                split(verStijl, false);
            }
            foreach (PragmaStijl horStijl in mHorStijlen)
            {
                split(horStijl, true);
            }
        }

        /// <summary>
        /// Writes one TussenStijl element per stijl, verticals first. Each holds its handle, the
        /// handles of the perpendicular stijlen its ends lie on, an optional type and one Profiel
        /// per line; vullingen supplies the fillings for the glazing flags. Nothing is written when
        /// xml is null.
        /// </summary>
        public void xmlOut(int indent, List<PragmaVlak> vullingen, XmlOutput xml)
        {
            if (xml == null)
            {
                return;
            }
            // Handles are numbered here, verticals before horizontals: with 2 verticals and 3
            // horizontals, the verticals get 1 and 2 and the horizontals 3, 4 and 5. They must be
            // set before findHandle is called below.
            int hnd = 1;
            foreach (PragmaStijl vrtStijl in mVerStijlen)
            {
                vrtStijl.setHandle(hnd++);
            }
            foreach (PragmaStijl hrzStijl in mHorStijlen)
            {
                hrzStijl.setHandle(hnd++);
            }
            String txt;
            int stHnd;
            int endHnd;

            int max, idx;
            foreach (PragmaStijl vrtStijl in mVerStijlen)
            {
                // StartOp and EindeOp name the horizontal stijl each end lies on, and are left out
                // when findHandle finds none (0).
                stHnd = findHandle(vrtStijl, vrtStijl.startPoint(), false);
                endHnd = findHandle(vrtStijl, vrtStijl.endPoint(), false);
                xml.print(indent, "<TussenStijl>\n");
                txt = "<Handle>" + vrtStijl.handle() + "</Handle>\n";
                xml.print(indent + 1, txt);
                if (stHnd > 0)
                {
                    txt = "<StartOp>" + stHnd + "</StartOp>\n";
                    xml.print(indent + 1, txt);
                }
                if (endHnd > 0)
                {
                    txt = "<EindeOp>" + endHnd + "</EindeOp>\n";
                    xml.print(indent + 1, txt);
                }
                xml.print(indent + 1, "<profielen>\n");
                // Count() on the string counts characters, so the Desc block appears only for a
                // non-empty type.
                if (0 < vrtStijl.type().Count())
                {
                    xml.print(indent + 2, "<Desc>\n");
                    xml.print(indent + 3, "Type", vrtStijl.type());
                    xml.print(indent + 2, "</Desc>\n");
                }
                for (max = vrtStijl.count(), idx = 0; idx < max; idx++)
                {
                    PragmaLine lin = vrtStijl.getAt(idx);
                    if (lin == null)
                    {
                        continue;
                    }
                    xml.print(indent + 2, "<Profiel>\n");
                    xml.print(indent + 3, "<Punt aan=\"Begin\">");
                    XYZ pnt = lin.startPoint();
                    // Only X and Y are written; Z is not part of the output.
                    xml.print(pnt.X, pnt.Y);
                    xml.print(0, "</Punt>\n");
                    xml.print(indent + 3, "<Punt aan=\"Einde\">");
                    pnt = lin.endPoint();
                    xml.print(pnt.X, pnt.Y);
                    xml.print(0, "</Punt>\n");
                    if (lin.isCurve())
                    {
                        xml.print(indent + 3, "<Punt aan=\"Midden\">");
                        pnt = lin.centerPoint();
                        xml.print(pnt.X, pnt.Y);
                        xml.print(0, "</Punt>\n");
                    }
                    bool csGlas = false;
                    bool psGlas = false;
                    // A filling counts when its draairichting is above zero and
                    // lineIsParallelTo(lin, true) holds; isChildSide picks CS, otherwise PS. The
                    // flags add up over all fillings, so a profile between two fillings can get
                    // both.
                    foreach (PragmaVlak vrl in vullingen)
                    {
                        if (vrl.draairichting() <= 0 || !vrl.lineIsParallelTo(lin, true))
                        {
                            continue;
                        }
                        if (vrl.isChildSide(lin))
                        {
                            csGlas = true;
                            continue;
                        }
                        psGlas = true;
                    }
                    // The Desc block, with GlasCS and/or GlasPS both valued "Bu", is written only
                    // when at least one flag is set.
                    if (csGlas || psGlas)
                    {
                        xml.print(indent + 3, "<Desc>\n");
                        if (csGlas)
                        {
                            xml.print(indent + 4, "GlasCS", "Bu");
                        }
                        if (psGlas)
                        {
                            xml.print(indent + 4, "GlasPS", "Bu");
                        }
                        xml.print(indent + 3, "</Desc>\n");
                    }
                    xml.print(indent + 2, "</Profiel>\n");
                }
                xml.print(indent + 1, "</profielen>\n");
                xml.print(indent, "</TussenStijl>\n");
            }
            // Horizontal stijlen are written the same way, with StartOp and EindeOp naming
            // vertical stijlen.
            foreach (PragmaStijl hrzStijl in mHorStijlen)
            {
                stHnd = findHandle(hrzStijl, hrzStijl.startPoint(), true);
                endHnd = findHandle(hrzStijl, hrzStijl.endPoint(), true);
                xml.print(indent, "<TussenStijl>\n");
                txt = "<Handle>" + hrzStijl.handle() + "</Handle>\n";
                xml.print(indent + 1, txt);
                if (stHnd > 0)
                {
                    txt = "<StartOp>" + stHnd + "</StartOp>\n";
                    xml.print(indent + 1, txt);
                }
                if (endHnd > 0)
                {
                    txt = "<EindeOp>" + endHnd + "</EindeOp>\n";
                    xml.print(indent + 1, txt);
                }
                xml.print(indent + 1, "<profielen>\n");
                if (0 < hrzStijl.type().Count())
                {
                    xml.print(indent + 2, "<Desc>\n");
                    xml.print(indent + 3, "Type", hrzStijl.type());
                    xml.print(indent + 2, "</Desc>\n");
                }
                for (max = hrzStijl.count(), idx = 0; idx < max; idx++)
                {
                    PragmaLine lin = hrzStijl.getAt(idx);
                    if (lin == null)
                    {
                        continue;
                    }
                    xml.print(indent + 2, "<Profiel>\n");
                    xml.print(indent + 3, "<Punt aan=\"Begin\">");
                    XYZ pnt = lin.startPoint();
                    xml.print(pnt.X, pnt.Y);
                    xml.print(0, "</Punt>\n");
                    xml.print(indent + 3, "<Punt aan=\"Einde\">");
                    pnt = lin.endPoint();
                    xml.print(pnt.X, pnt.Y);
                    xml.print(0, "</Punt>\n");
                    if (lin.isCurve())
                    {
                        xml.print(indent + 3, "<Punt aan=\"Midden\">");
                        pnt = lin.centerPoint();
                        xml.print(pnt.X, pnt.Y);
                        xml.print(0, "</Punt>\n");
                    }
                    bool csGlas = false;
                    bool psGlas = false;
                    foreach (PragmaVlak vrl in vullingen)
                    {
                        // Here only a negative draairichting skips a filling; zero still counts.
                        if (vrl.draairichting() < 0 || !vrl.lineIsParallelTo(lin, true))
                        {
                            continue;
                        }
                        if (vrl.isChildSide(lin))
                        {
                            csGlas = true;
                            continue;
                        }
                        psGlas = true;
                    }
                    if (csGlas || psGlas )
                    {
                        xml.print(indent + 3, "<Desc>\n");
                        if (csGlas)
                        {
                            xml.print(indent + 4, "GlasCS", "Bu");
                        }
                        if (psGlas)
                        {
                            xml.print(indent + 4, "GlasPS", "Bu");
                        }
                        xml.print(indent + 3, "</Desc>\n");
                    }
                    xml.print(indent + 2, "</Profiel>\n");
                }
                xml.print(indent + 1, "</profielen>\n");
                xml.print(indent, "</TussenStijl>\n");
            }
        }

        /// <summary>
        /// Returns the handle of the first stijl in the perpendicular list (verticals when hor is
        /// true, horizontals otherwise) that contains pnt, or 0 when none does. It relies on
        /// handles set by xmlOut: while all handles are still 0, the inequality test fails and the
        /// result is 0.
        /// </summary>
        public int findHandle(PragmaStijl stijl, XYZ pnt, bool hor)
        {
            int handle = 0;
            if (hor)
            {
                foreach (PragmaStijl vrtStijl in mVerStijlen)
                {
                    // The 0 == handle test keeps the first match; later matches in list order are
                    // ignored.
                    if (0 == handle && vrtStijl.handle() != stijl.handle() && vrtStijl.containsPoint(pnt))
                    {
                        handle = vrtStijl.handle();
                    }
                }
            }
            else
            {
                foreach (PragmaStijl hrzStijl in mHorStijlen)
                {
                    if (0 == handle && hrzStijl.handle() != stijl.handle() && hrzStijl.containsPoint(pnt))
                    {
                        handle = hrzStijl.handle();
                    }
                }
            }
            return handle;
        }
    }
}
