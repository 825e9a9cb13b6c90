/*
 * Holds a small XML-like tree of keyed nodes, each with a text value, a list of attributes and a
 * list of child nodes, and moves that tree between text and Revit elements. read parses one
 * element per call from a StreamReader, line by line, and recurses for children until it meets the
 * matching closing tag. The write and writeAll methods produce the reverse text. element, elements
 * and attribute search the tree, matching keys and attribute names without regard to case.
 * setXData serialises a tree to a UTF-8 string and stores it in the string field of an Extensible
 * Storage schema on an element, getXData parses it back, and removeXData deletes that entity. The
 * attribute and child lists are created on first use, so a null list and an empty one both mean
 * none.
 */
using System;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.ExtensibleStorage;
using System.Collections.Generic;
using Autodesk.Revit.UI;
using System.IO;
using System.Text;
using System.Linq;
using ZenneZo;

namespace LanlaVo.Kozijnen
{
    /// <summary>
    /// A node whose key has the form "&lt;/name&gt;" is what read returns for a closing tag; a
    /// parent compares that key with its own closing tag to know where its children end.
    /// </summary>
    public class PragmaXml
    {
        /// <summary>
        /// Never null once constructed; setKey refuses null or empty replacements.
        /// </summary>
        private string mKey;
        /// <summary>
        /// Never null: the constructors start it as empty and setValue maps null to empty, so
        /// callers can read Length without a check.
        /// </summary>
        private string mValue;
        /// <summary>
        /// Stays null until addAttribute or changeAttribute with create adds the first entry; write
        /// and writeAll emit attributes in this list's order.
        /// </summary>
        private List<PragmaXmlAttribute> mAttributes;
        /// <summary>
        /// Children in insertion order, null until addElement first runs; the order decides search
        /// results and output order.
        /// </summary>
        private List<PragmaXml> mNestedData;

        /// <summary>
        /// A null key throws, but an empty key is accepted; the value starts empty.
        /// </summary>
        public PragmaXml(string key)
        {
            mKey = string.Empty;
            mValue = string.Empty;
            if (key == null)
            {
                throw new Exception("Invalid string in PragmaXml constructor");
            }
            else
            {
                mKey = key;
            }
            mAttributes = null;
            mNestedData = null;
        }

        /// <summary>
        /// Both strings must be non-null or the constructor throws; empty strings are accepted.
        /// </summary>
        public PragmaXml(string key, string value)
        {
            mKey = string.Empty;
            mValue = string.Empty;
            if (key == null || value == null)
            {
                throw new Exception("Invalid string in PragmaXml constructor");
            }
            else
            {
                mKey = key;
                mValue = value;
            }
            mAttributes = null;
            mNestedData = null;
        }

        ~PragmaXml()
        {
            if (mNestedData != null)
            {
                mNestedData.Clear();
            }

            if (mAttributes != null)
            {
                mAttributes.Clear();
            }

            mValue = string.Empty;
            mKey = string.Empty;

            mAttributes = null;
            mNestedData = null;

        } // ~PragmaXml

        public string key()
        {
            return mKey;
        }

        public string value()
        {
            return mValue;
        }

        /// <summary>
        /// Parses the value as comma-separated numbers into X, Y and Z, with missing parts left at
        /// 0; an empty value gives the origin.
        /// </summary>
        public XYZ getCoords()
        {
            XYZ coords = new XYZ(0.0, 0.0, 0.0);

            double X, Y, Z;
            X = Y = Z = 0.0;

            if (mValue != null && mValue.Length > 0)
            {
                // Only fields that parse advance the index, so unreadable fields are skipped and
                // later numbers move forward: "1.5,abc,2,3" gives (1.5, 2, 3), and "4,5" gives (4,
                // 5, 0). Fields after the third parsed number are parsed but dropped.
                string[] fields = mValue.Split(',');
                int i = 0;
                foreach (string f in fields)
                {
                    double d;
                    if (double.TryParse(f, System.Globalization.NumberStyles.Float,
                          System.Globalization.CultureInfo.InvariantCulture,
                          out d))
                    {
                        if (0 == i) X = d;
                        else if (1 == i) Y = d;
                        else if (2 == i) Z = d;
                        ++i;
                    }
                }

                coords = new XYZ(X, Y, Z);
            }
            return coords;
        }

        /// <summary>
        /// Reads three numbers the same way as getCoords, then swaps the axes and rescales the
        /// point.
        /// </summary>
        public XYZ getXZCoords() 
        {
            XYZ coords = new XYZ(0.0, 0.0,0);

            double X, Y, Z;
            X = Y = Z = 0.0;

            if (mValue != null && mValue.Length > 0)
            {
                string[] fields = mValue.Split(',');
                int i = 0;
                foreach (string f in fields)
                {
                    double d;
                    // NumberStyles.Any, unlike getCoords, also accepts forms such as a leading
                    // currency sign or parentheses for negatives; splitting on commas first means
                    // a comma can never act as a thousands separator here.
                    if (double.TryParse(f, System.Globalization.NumberStyles.Any,
                          System.Globalization.CultureInfo.InvariantCulture,
                          out d))
                    {
                        if (0 == i) X = d;
                        else if (1 == i) Y = d;
                        else if (2 == i) Z = d;
                        ++i;
                    }
                }
                // The stored Y becomes the height and the stored Z becomes a negated Y, and the
                // result is divided by Utils.Feet: "10,20,30" gives (10, -30, 20) / Utils.Feet. An
                // empty value skips the division and returns the origin.
                coords = new XYZ(X, -Z, Y)/Utils.Feet;
            }
            return coords;
        }

        /// <summary>
        /// Any value that does not parse gives 0, because TryParse writes 0 to its out parameter on
        /// failure. With the invariant culture "12.5" gives 12.5, but "12,5" gives 0, since Float
        /// does not allow a thousands separator.
        /// </summary>
        public double getDouble()
        {
            double val = 0.0;
            if (mValue != null && mValue.Length > 0)
            {
                double.TryParse(mValue, System.Globalization.NumberStyles.Float,
                                        System.Globalization.CultureInfo.InvariantCulture, 
                                        out val);
            }
            return val;
        }

        /// <summary>
        /// Allows surrounding whitespace and a leading sign, so " -7 " gives -7; "3.5" and
        /// out-of-range numbers fail and give 0.
        /// </summary>
        public int getInteger()
        {
            int val = 0;
            if (mValue != null && mValue.Length > 0)
            {
                int.TryParse(mValue, System.Globalization.NumberStyles.Integer,
                                     System.Globalization.CultureInfo.InvariantCulture, 
                                     out val);
            }
            return val;
        }

        /// <summary>
        /// Returns the keys of direct children only, in order and with duplicates kept; a node
        /// without children yields an empty list, never null.
        /// </summary>
        public void elementList(out List<string> elements)
        {
            elements = new List<string>();

            if (mNestedData == null)
            {
                return;
            }

            foreach (PragmaXml curr in mNestedData)
            {
                string elemKey = null;
                elemKey = curr.key();
                elements.Add(elemKey);
            }
        }

        /// <summary>
        /// Checks this node's own attributes first and returns a match even when its value is
        /// empty. With recurse it then searches depth-first through the children, where an empty
        /// value counts as not found, and returns def if nothing non-empty turns up.
        /// </summary>
        public string attribute(string name, string def, bool recurse)
        {
            if (mAttributes == null)
            {
                if (!recurse)
                {
                    return def;
                }
                string found = findAttributeRecursively(name);
                // An empty result from the subtree search is treated as missing, so def is
                // returned.
                return found.Length > 0 ? found : def;
            }

            foreach (PragmaXmlAttribute curr in mAttributes)
            {
                if (name.Equals(curr.name(), StringComparison.OrdinalIgnoreCase))
                {
                    return curr.value();
                }
            }

            if (!recurse)
            {
                return def;
            }

            string val = string.Empty;
            val = findAttributeRecursively(name);
            if (val.Length <= 0)
            {
                val = def;
            }

            return val;
        }

        /// <summary>
        /// Returns the first non-empty value for the name: first on this node, then in each child
        /// subtree in order, depth-first. An own match with an empty value does not stop the
        /// search. Returns an empty string when nothing is found.
        /// </summary>
        private string findAttributeRecursively(string name)
        {
            string res = string.Empty;
            if (mAttributes != null)
            {
                foreach (PragmaXmlAttribute curr in mAttributes)
                {
                    if (name.Equals(curr.name(), StringComparison.OrdinalIgnoreCase))
                    {
                        res = curr.value();
                        break;
                    }
                }
            }

            if (res.Length > 0)
            {
                return res;
            }

            if (mNestedData != null)
            {
                // Children are tried in list order; the first subtree that produces a non-empty
                // value ends the loop.
                foreach (PragmaXml curr in mNestedData)
                {
                    res = curr.findAttributeRecursively(name);
                    if (res.Length > 0)
                    {
                        break;
                    }
                }
            }
            return res;
        }

        public bool hasAttributes()
        {
            if (mAttributes == null)
            {
                return false;
            }
            return (mAttributes.Count() > 0);
        }

        /// <summary>
        /// Private counterpart of hasAttributes for the child list; the writers use it to choose
        /// between leaf and nested output.
        /// </summary>
        private bool hasElements()
        {
            if (mNestedData == null)
            {
                return false;
            }
            return (mNestedData.Count() > 0);
        }

        /// <summary>
        /// A null name or a missing list gives false instead of throwing; names are compared
        /// without regard to case.
        /// </summary>
        public bool hasAttribute(string name)
        {
            if (name == null)
            {
                return false;
            }

            if (mAttributes == null)
            {
                return false;
            }

            bool ret = false;
            foreach (PragmaXmlAttribute curr in mAttributes)
            {
                if (name.Equals(curr.name(), StringComparison.OrdinalIgnoreCase))
                {
                    ret = true;
                    break;
                }
            }
            return ret;
        }

        /// <summary>
        /// Returns the first direct child whose key matches, or null. With recurse, all direct
        /// children are checked before any descent, and then each child's subtree is searched in
        /// turn with the same rule. A match found deep under the first child therefore beats a
        /// match directly under the second child.
        /// </summary>
        public PragmaXml element(string name, bool recurse)
        {
            if (mNestedData == null)
            {
                return null;
            }

            foreach (PragmaXml elem in mNestedData)
            {
                if (name.Equals(elem.mKey, StringComparison.OrdinalIgnoreCase))
                    return elem;
            }

            if (recurse)
            {
                PragmaXml val = null;
                foreach (PragmaXml elem in mNestedData)
                {
                    val = elem.element(name, true);
                    if (val != null)
                    {
                        return val;
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Like element(name, recurse), but a child must also carry the given attribute with the
        /// given value; both comparisons ignore case.
        /// </summary>
        public PragmaXml element(string name, string attribute, string value, bool recurse)
        {
            if (mNestedData == null)
            {
                return null;
            }

            foreach (PragmaXml elem in mNestedData)
            {
                // hasAttributes skips nodes without attributes before attribute is called, so a
                // node with no attributes never matches.
                if (name.Equals(elem.mKey, StringComparison.OrdinalIgnoreCase) && elem.hasAttributes())
                {
                    if (value.Equals(elem.attribute(attribute, "", false), StringComparison.OrdinalIgnoreCase))
                        return elem;
                }
            }

            if (recurse)
            {
                PragmaXml val = null;
                foreach (PragmaXml elem in mNestedData)
                {
                    val = elem.element(name, attribute, value, true);
                    if (val != null)
                    {
                        return val;
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Appends to res, which must already exist, and never clears it. With a non-empty filter
        /// it adds children whose key matches and, with recurse, continues into their descendants
        /// in pre-order. Without a filter it adds only the direct children and recurse has no
        /// effect.
        /// </summary>
        public void elements(ref List<PragmaXml> res, string filter = null, bool recurse = false)
        {
            if (mNestedData == null)
            {
                return;
            }

            foreach (PragmaXml elem in mNestedData)
            {
                if (filter != null && filter.Length > 0)
                {
                    if (elem.key().Equals(filter, StringComparison.OrdinalIgnoreCase))
                    {
                        res.Add(elem);
                    }
                    // Descent happens whether or not this child matched, so matches nested under a
                    // non-matching child are still collected.
                    if (recurse && elem.hasElements())
                    {
                        elem.elements(ref res, filter, recurse);
                    }
                }
                else
                {
                    res.Add(elem);
                }
            }
        }

        /// <summary>
        /// Always recursive: collects, in pre-order, every descendant whose key and attribute value
        /// both match, ignoring case. A missing attribute compares as an empty string.
        /// </summary>
        public void elements(string name, string attribute, string value, ref List<PragmaXml> res)
        {
            if (mNestedData == null)
            {
                return;
            }

            foreach (PragmaXml elem in mNestedData)
            {
                if (name.Equals(elem.key(), StringComparison.OrdinalIgnoreCase))
                {
                    string val = string.Empty;
                    val = elem.attribute(attribute, "", false);
                    if (value.Equals(val, StringComparison.OrdinalIgnoreCase))
                    {
                        res.Add(elem);
                    }
                }

                if (elem.hasElements())
                {
                    elem.elements(name, attribute, value, ref res);
                }
            }
        }

        /// <summary>
        /// Ignores null or empty input, keeping the key non-empty once set, and returns the
        /// previous key either way.
        /// </summary>
        public string setKey(string value)
        {
            string oldKey = mKey;

            if (value != null && value.Length > 0)
            {
                mKey = value;
            }

            return oldKey;
        }

        public void setValue(string value)
        {
            if (value == null)
            {
                mValue = string.Empty;
                return;
            }

            mValue = value;
        }

        /// <summary>
        /// Ignores null input, and ignores a name that already exists in any case, so the first
        /// value added wins; when read meets the same attribute twice in one tag, the first
        /// occurrence is kept.
        /// </summary>
        public void addAttribute(string attrib, string value)
        {
            if (attrib == null || value == null)
            {
                return;
            }

            if (hasAttribute(attrib))
            {
                return;
            }

            if (mAttributes == null)
            {
                mAttributes = new List<PragmaXmlAttribute>();
            }

            PragmaXmlAttribute attribi = new PragmaXmlAttribute(attrib, value);
            mAttributes.Add(attribi);
        }

        /// <summary>
        /// Stores the given node itself and does not check for duplicates, so the same node added
        /// twice appears twice in searches and output.
        /// </summary>
        public bool addElement(PragmaXml data)
        {
            if (data == null)
            {
                return false;
            }

            if (mNestedData == null)
            {
                mNestedData = new List<PragmaXml>();
            }

            mNestedData.Add(data);
            return true;
        }

        /// <summary>
        /// Replaces the value of an existing attribute, ignoring case. A missing attribute is added
        /// only when create is true; otherwise the call does nothing.
        /// </summary>
        public void changeAttribute(string attrib, string value, bool create = false)
        {
            if (attrib == null || value == null)
            {
                return;
            }

            if (!hasAttribute(attrib))
            {
                if (create)
                {
                    if (mAttributes == null)
                    {
                        if (!create)
                        {
                            return;
                        }
                        mAttributes = new List<PragmaXmlAttribute>();
                    }

                    PragmaXmlAttribute attrib_node = new PragmaXmlAttribute(attrib, value);
                    mAttributes.Add(attrib_node);
                }
                return;
            }

            foreach (PragmaXmlAttribute curr in mAttributes)
            {
                // Replacing removes the old entry and appends a new one, so the attribute moves to
                // the end of the list and takes the caller's spelling of the name; this changes
                // the order in later output.
                if (String.Compare(attrib, curr.name(), true) == 0)
                {
                    mAttributes.Remove(curr);
                    PragmaXmlAttribute attrib_node = new PragmaXmlAttribute(attrib, value);
                    mAttributes.Add(attrib_node);
                    // Leaving the loop right after Remove keeps the foreach from continuing over a
                    // list it has just modified, which would throw.
                    break;
                }
            }
        }

        /// <summary>
        /// Removes only one node per call: the first direct child with a matching key if there is
        /// one, otherwise the first match found by searching each child's subtree in order. Returns
        /// whether anything was removed.
        /// </summary>
        public bool removeElement(string val, bool recurse)
        {
            PragmaXml xdata = null;
            xdata = element(val, false);
            if (xdata != null && mNestedData != null)
            {
                mNestedData.Remove(xdata);
                return true;
            }

            if (recurse && mNestedData != null)
            {
                foreach (PragmaXml curr in mNestedData)
                {
                    if (curr.removeElement(val, true))
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Adds a "Punt" child holding the point relative to the base point, as X and Y with six
        /// decimals; Z is dropped. For example (12.5, 3, 7) with base point (2.5, 1, 0) gives
        /// "10.000000,2.000000". A non-null name becomes the "aan" attribute.
        /// </summary>
        private void addRelativePoint(XYZ pnt, string name)
        {
            PragmaXml xdata = null;

            XYZ pnti = pnt;
            pnti -= PragmaXmlBasepoint.basepoint();

            string value = string.Format(System.Globalization.CultureInfo.InvariantCulture, "{0:F6},{1:F6}", pnti.X, pnti.Y);
            xdata = new PragmaXml("Punt", value);
            if (name != null)
            {
                xdata.addAttribute("aan", name);
            }
            
            if(xdata != null)
            {
                addElement(xdata);
            }
        }

        /// <summary>
        /// Parses the next element from the stream and returns it with its attributes, value or
        /// children, returns a "&lt;/name&gt;" node for a closing tag, and returns null at end of
        /// input or on a tag it cannot read. Each call consumes whole lines, so text after an
        /// element on the same line is lost: from "&lt;a&gt;1&lt;/a&gt;&lt;b&gt;2&lt;/b&gt;" only a
        /// is read.
        /// </summary>
        public static PragmaXml read(StreamReader io)
        {
            if (io == null)
            {
                return null;
            }

            PragmaXml xdata = null;
            string data_in, key;
            char[] whitespace = { ' ', '\t', '\n' };
            char[] whitespace2 = { ' ', '>' };
            data_in = string.Empty;
            char curr = '\0';
            int data_in_len, start, end, i;
            start = 0;

            // Skips lines until one contains '<'; any text before it on that line, and lines
            // without a tag, are discarded. End of input here returns null.
            while (curr != '<')
            {
                data_in = io.ReadLine();
                if (data_in == null)
                {
                    return null;
                }
                data_in = data_in.TrimEnd(whitespace);
                start = data_in.IndexOf('<');
                if (start >= 0)
                {
                    curr = data_in[start];
                }
            };

            data_in_len = data_in.Length;
            if (curr != '<')
            {
                return null;
            }
            start++;
            // A closing tag: the node's key is the text from '<' up to the first '>' on the line,
            // with '>' added when it is missing, so "</Vak" becomes "</Vak>".
            if (data_in[start] == '/')
            {
                end = data_in.IndexOf('>');
                if (-1 == end)
                {
                    data_in += ">";
                    end = data_in.IndexOf('>');
                }
                string end_tag = data_in.Substring(start - 1, end - start + 2);
                xdata = new PragmaXml(end_tag);
                return xdata;
            }
            // The tag name ends at the first space or '>', so a name followed directly by a tab or
            // by the end of the line makes the tag unreadable and returns null.
            end = data_in.IndexOfAny(whitespace2, start);
            if (end < 0)
            {
                return null;
            }
            if (data_in[end] == '\0')
            {
                return null;
            }
            key = data_in.Substring(start, end - start);
            xdata = new PragmaXml(key);
            start = end;

            // Attributes are read character by character until '>'. For example, <Kozijn naam="A
            // B" id=3> gives naam = "A B", because the space inside the quotes is not the current
            // delimiter, and id = 3, which is closed by '>'.
            if (start < data_in_len && data_in[start] == ' ')
            {
                char delim = ' ';
                bool attrib_found = false;
                start++;
                end = 0;
                key = string.Empty;
                string attrib = string.Empty;
                while (start < data_in_len && curr != '>')
                {
                    curr = data_in[start];
                    start++;
                    // A delimiter or '>' completes an attribute only when both name and value are
                    // non-empty; otherwise the character is dropped, which is how extra spaces
                    // between attributes are ignored.
                    if (delim == curr || '>' == curr)
                    {
                        if (key.Length > 0 && attrib.Length > 0)
                        {
                            xdata.addAttribute(attrib, key);
                            attrib_found = false;
                            // After a closing quote, one following space is skipped so that the
                            // next name does not start with it.
                            if ('"' == curr && ' ' == data_in[start])
                            {
                                start++;
                            }
                            attrib = string.Empty;
                            key = string.Empty;
                            end = 0;
                        }
                    }
                    else if ('=' == curr && !attrib_found)
                    {
                        // Only the first '=' of an attribute separates name from value; once
                        // attrib_found is set, later '=' characters become part of the value, so
                        // href="a=b" keeps "a=b".
                        attrib = key;
                        attrib_found = true;
                        // A quote right after '=' makes the closing quote the delimiter and is
                        // itself skipped; otherwise the value ends at the next space or '>'.
                        if ('"' == data_in[start])
                        {
                            delim = '"';
                            start++;
                        }
                        else
                        {
                            delim = ' ';
                        }
                        key = string.Empty;
                        end = 0;
                    }
                    else
                    {
                        key += curr.ToString();
                        ++end;
                    }
                }
            }
            if (start > data_in_len)
            {
                return null;
            }

            // Without attributes the scan stopped on the '>' itself, so it is stepped over here;
            // the attribute loop has already consumed it.
            if (start < data_in_len && data_in[start] == '>')
            {
                start++;
            }

            key = "</" + xdata.key() + ">";

            // If the closing tag is on the same line, the element is a leaf and its value is the
            // raw text in between, unescaped: "<Breedte>1200</Breedte>" gives value "1200", and
            // "<a><b>1</b></a>" gives a leaf a with value "<b>1</b>".
            if (data_in.ToLower().Contains(key.ToLower()))
            {
                end = data_in.IndexOf(key, start, StringComparison.OrdinalIgnoreCase);
                key = data_in.Substring(start, end - start);
                xdata.setValue(key);
                return xdata;
            }

            PragmaXml data = null;
            // Otherwise each following element read becomes a child until the matching "</name>"
            // node, compared without regard to case, is returned; that node is dropped. End of
            // input ends the loop and returns the children read so far, and a closing tag for a
            // different name is kept as a child. Text lines between children are skipped by the
            // next read, so such an element's value stays empty.
            while ((data = PragmaXml.read(io)) != null)
            {
                if (key.Equals(data.key(), StringComparison.OrdinalIgnoreCase))
                {
                    data = null;
                    break;
                }
                else
                {
                    xdata.addElement(data);
                }
            }

            return xdata;
        }

        /// <summary>
        /// Parses one element with the same steps as read, but every '=' inside a tag starts a new
        /// value, so an '=' inside a quoted value breaks that attribute apart. A closing tag on the
        /// same line is found only when its case matches exactly.
        /// </summary>
        public static PragmaXml read_old(StreamReader io)
        {
            if (io == null)
            {
                return null;
            }

            PragmaXml xdata = null;
            string data_in, key;
            char[] whitespace = { ' ', '\t', '\n' };
            char[] whitespace2 = { ' ', '>' };
            data_in = string.Empty;
            char curr = '\0';
            int data_in_len, start, end, i;
            start = 0;

            while (curr != '<')
            {
                data_in = io.ReadLine();
                if (data_in == null)
                {
                    break;
                }
                data_in = data_in.TrimEnd(whitespace);
                start = data_in.IndexOf('<');
                if (start >= 0)
                {
                    curr = data_in[start];
                }
            }
            
            data_in_len = data_in.Length;
            if (curr != '<')
            {
                return null;
            }
            start++;
            if (data_in[start] == '/')
            {
                end = data_in.IndexOf('>');
                if (-1 == end)
                {
                    data_in += ">";
                    end = data_in.IndexOf('>');
                }
                string end_tag = data_in.Substring(start - 1, end - start + 2);
                xdata = new PragmaXml(end_tag);
                return xdata;
            }
            end = data_in.IndexOfAny(whitespace2, start);
            if (end < 0)
            {
                return null;
            }
            if (data_in[end] == '\0')
            {
                return null;
            }
            key = data_in.Substring(start, end - start);
            xdata = new PragmaXml(key);
            start = end;

            if (start < data_in_len && data_in[start] == ' ')
            {
                char delim = ' ';
                start++;
                end = 0;
                key = string.Empty;
                string attrib = string.Empty;
                while (start < data_in_len && curr != '>')
                {
                    curr = data_in[start];
                    start++;
                    if (delim == curr || '>' == curr)
                    {
                        if (key.Length > 0 && attrib.Length > 0)
                        {
                            xdata.addAttribute(attrib, key);
                            if ('"' == curr && ' ' == data_in[start])
                            {
                                start++;
                            }
                            attrib = string.Empty;
                            key = string.Empty;
                            end = 0;
                        }
                    }
                    else if ('=' == curr)
                    {
                        attrib = key;
                        if ('"' == data_in[start])
                        {
                            delim = '"';
                            start++;
                        }
                        else
                        {
                            delim = ' ';
                        }
                        key = string.Empty;
                        end = 0;
                    }
                    else
                    {
                        key += curr.ToString();
                        ++end;
                    }
                }
            }
            if (start > data_in_len)
            {
                return null;
            }

            if (start < data_in_len && data_in[start] == '>')
            {
                start++;
            }

            key = "</" + xdata.key() + ">";

            // Contains here compares ordinally and so is case-sensitive, which means "<a>1</A>" is
            // not taken as a leaf on this path.
            if (data_in.Contains(key))
            {
                end = data_in.IndexOf(key, start);
                key = data_in.Substring(start, end - start);
                xdata.setValue(key);
                return xdata;
            }

            PragmaXml data = null;
            // Children are parsed with read, so only the outermost element follows this method's
            // rules.
            while ((data = PragmaXml.read(io)) != null)
            {
                if (key.Equals(data.key(), StringComparison.OrdinalIgnoreCase))
                {
                    data = null;
                    break;
                }
                else
                {
                    xdata.addElement(data);
                }
            }

            return xdata;
        }

        /// <summary>
        /// Writes the tree in the form read parses: each leaf on one line as &lt;key
        /// attr="v"&gt;value&lt;/key&gt;, and each node with children as an opening line, one child
        /// per line indented by one more space, and a closing line at column 0. Attribute values
        /// and text are written unescaped.
        /// </summary>
        public bool write(StreamWriter io, int nest)
        {
            if (io == null)
            {
                return false;
            }

            bool ret = true;
            for (int i = 0; i < nest; ++i)
            {
                io.Write(' ');
            }

            io.Write('<');
            io.Write(key());
            if (mAttributes != null && mAttributes.Count() > 0)
            {
                foreach (PragmaXmlAttribute xattrib in mAttributes)
                {
                    io.Write(' ');
                    io.Write(xattrib.name());
                    io.Write("=\"");
                    io.Write(xattrib.value());
                    io.Write("\"");
                }
            }
            io.Write('>');

            // A node without children is always written on a single line, even when its value is
            // empty ("<k></k>"), so read parses it back as a leaf.
            if (mNestedData == null || mNestedData.Count() <= 0)
            {
                if (mValue.Length > 0)
                {
                    io.Write(value());
                }

                io.Write("</");
                io.Write(key());
                io.Write(">\n");
            }
            else
            {
                io.Write("\n");

                foreach (PragmaXml data in mNestedData)
                {
                    // After a child reports failure, the remaining children are skipped, but the
                    // closing tag is still written and false is returned.
                    if (ret)
                    {
                        ret = data.write(io, nest + 1);
                    }
                }

                io.Write("</");
                io.Write(key());
                io.Write(">\n");
            }

            return ret;
        }

        /// <summary>
        /// Writes this node and a filtered selection of its children through XmlOutput. Children
        /// whose key appears in the comma-separated blockedKeys are skipped, ignoring case. Leaf
        /// children are written by this method again, and a child with children of its own is
        /// written in full by writeAll only if its key appears in forcedKeys; otherwise it is left
        /// out. Always returns true.
        /// </summary>
        public bool write(XmlOutput io, int nest, string blockedKeys, string forcedKeys)
        {
            if (io == null)
            {
                return false;
            }

            if (nest < 0)
            {
                nest = 0;
            }

            string tag = string.Empty;
            string[] blocked = null;
            if (blockedKeys != null)
            {
                // The lists are split on commas without trimming, so "Punt, Vak" holds " Vak" and
                // never matches a key of "Vak".
                blocked = blockedKeys.Split(',');
            }

            tag = "<" + key();
            // Only the opening tag gets the nest indentation; the rest of the line is printed with
            // 0.
            io.print(nest, tag);

            if (hasAttributes())
            {
                foreach (PragmaXmlAttribute xattrib in mAttributes)
                {
                    tag = " " + xattrib.name() + "=\"" + xattrib.value() + "\"";
                    io.print(0, tag);
                }
            }
            io.print(0, ">");

            if (!hasElements())
            {
                io.print(0, value());
                tag = "</" + key() + ">\n";
                io.print(0, tag);
            }
            else
            {
                io.print(0, "\n");

                foreach (PragmaXml data in mNestedData)
                {
                    if (blockedKeys != null)
                    {
                        bool block = false;
                        // The block flag stops at the first match, so a key listed twice in
                        // blockedKeys is still handled once.
                        foreach (string curr in blocked)
                        {
                            if (!block && curr.Equals(data.key(), StringComparison.OrdinalIgnoreCase))
                            {
                                block = true;
                            }
                        }
                        if (block)
                        {
                            continue;
                        }
                    }

                    // For example, with blockedKeys "Punt" and forcedKeys "Vak", a child "Punt" is
                    // skipped, a child "Vak" with children is written whole, a child "Profiel"
                    // with children is left out, and a leaf "Breedte" is written.
                    if (data.hasElements())
                    {
                        if (forcedKeys != null)
                        {
                            var dec_arr = forcedKeys.Split(',');
                            bool dec = false;
                            foreach (string curr in dec_arr)
                            {
                                // The dec flag ensures that a key listed twice in forcedKeys
                                // writes the subtree only once; writeAll then ignores blockedKeys
                                // below that point.
                                if (!dec && curr.Equals(data.key(), StringComparison.OrdinalIgnoreCase))
                                {
                                    dec = true;
                                    data.writeAll(io, nest + 1);
                                }
                            }
                        }
                    }
                    else
                    {
                        data.write(io, nest + 1, blockedKeys, forcedKeys);
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Writes the whole subtree with no filtering: leaves on one line, and other nodes with an
        /// opening line, one child per line at nest + 1, and a closing tag indented to nest. A
        /// negative nest is treated as 0.
        /// </summary>
        public bool writeAll(XmlOutput io, int nest)
        {
            if (io == null)
            {
                return false;
            }

            if (nest < 0)
            {
                nest = 0;
            }

            string tag = string.Empty;
            tag = "<" + key();
            io.print(nest, tag);

            if (hasAttributes())
            {
                foreach (PragmaXmlAttribute xattrib in mAttributes)
                {
                    tag = " " + xattrib.name() + "=\"" + xattrib.value() + "\"";
                    io.print(0, tag);
                }
            }

            if (!hasElements())
            {
                tag = ">" + value() + "</" + key() + ">\n";
                io.print(0, tag);
                return true;
            }

            tag = ">\n";
            io.print(0, tag);

            foreach (PragmaXml data in mNestedData)
            {
                // The first child that reports failure stops the output at once, without a closing
                // tag, and false is passed up.
                if (!data.writeAll(io, nest + 1))
                {
                    return false;
                }
            }

            tag = "</" + key() + ">\n";
            io.print(nest, tag);

            return true;
        }

        /// <summary>
        /// Reads the string field of the element's entity for the fixed schema and parses it with
        /// read. Missing schema, entity, field or text gives false with xdata null. A true result
        /// still leaves xdata null when the stored text holds no readable tag, so callers must
        /// check both.
        /// </summary>
        public static bool getXData(Element elem, out PragmaXml xdata)
        {
            xdata = null;
            try
            {
                Schema schema = null;
                Entity ent = null;
                string val = string.Empty;
                
                // The same GUID is used by setXData and removeXData; all three must agree or they
                // address different schemas.
                schema = Schema.Lookup(new Guid("7DEEFA0D-C6FF-42AD-BE22-A8E55723E149"));

                if (schema == null)
                {
                    return false;
                }

                ent = elem.GetEntity(schema);

                if (ent == null)
                {
                    return false;
                }

                Field fld = schema.GetField("ASDVR");
                if (fld == null)
                {
                    return false;
                }

                // A failure while reading the field returns false without a dialog; exceptions
                // elsewhere in this method show the message in a TaskDialog.
                try
                {
                    if (ent.RecognizedField(fld))
                    {
                        val = ent.Get<string>(fld);
                    }
                }
                catch (Exception)
                {
                    return false;
                }

                if (val == null)
                {
                    return false;
                }

                if (val.Length == 0)
                {
                    return false;
                }

                // The text is encoded and decoded as UTF-8, so non-ASCII characters are kept.
                StreamReader stm_in = new StreamReader(new MemoryStream(Encoding.UTF8.GetBytes(val)), Encoding.UTF8);
                // One read call yields only the first top-level element of the stored text.
                xdata = read(stm_in);
                stm_in.Close();
                return true;
            }
            catch (Exception exn)
            {
                string smsg = exn.Message;
                TaskDialog.Show("getXData", smsg);
            }
            return false;
        }

        /// <summary>
        /// Serialises the tree as UTF-8 and replaces the element's whole entity for this schema,
        /// creating the schema if needed. Revit requires an open transaction. Errors are swallowed
        /// and reported as false.
        /// </summary>
        public static bool setXData(Element elem, PragmaXml xdata)
        {
            try
            {
                Schema schema = null;
                Entity ent = null;
                string val = string.Empty;
                // The writer is created without a byte order mark so the stored string does not
                // start with one, and it is flushed before the buffer is read, since otherwise the
                // buffered text would still be in the writer.
                MemoryStream memoryout = new MemoryStream();
                StreamWriter stm_out = new StreamWriter(memoryout, new UTF8Encoding(false));
                xdata.write(stm_out, 0);
                stm_out.Flush();
                // GetBuffer can be longer than the data written, so only the first Length bytes
                // are decoded.
                val = Encoding.UTF8.GetString(memoryout.GetBuffer(), 0, (int)memoryout.Length);
                stm_out.Close();

                schema = Schema.Lookup(new Guid("7DEEFA0D-C6FF-42AD-BE22-A8E55723E149"));

                if (schema == null)
                {
                    // The schema is created on first use with public read and write access and a
                    // single string field; removeXData builds an identical definition, and both
                    // must stay in step.
                    SchemaBuilder builder = new SchemaBuilder(new Guid("7DEEFA0D-C6FF-42AD-BE22-A8E55723E149"));
                    if (builder == null)
                    {
                        return false;
                    }
                    builder.SetSchemaName("ASDVR");

                    builder.SetReadAccessLevel(AccessLevel.Public);
                    builder.SetWriteAccessLevel(AccessLevel.Public);

                    builder.AddSimpleField("ASDVR", typeof(string)).SetDocumentation("ASDVR XML data.");
                    schema = builder.Finish();
                }

                if (schema == null)
                {
                    return false;
                }
                // A new entity replaces any entity already stored for this schema on the element,
                // so earlier data is overwritten, not merged.
                ent = new Entity(schema);

                if (ent == null)
                {
                    return false;
                }

                ent.Set<string>("ASDVR", val);
                elem.SetEntity(ent);
                return true;
            }
            catch (Exception exn)
            {
                string smsg = string.Empty;

                smsg = exn.Message;
            }
            return false;
        }

        /// <summary>
        /// Deletes the element's entity for the schema, creating the schema definition first when
        /// it is not yet known. Like setXData, it expects Revit's rules for modifying elements to
        /// be met, and any exception is turned into false.
        /// </summary>
        public static bool removeXData(Element elem)
        {
            try
            {
                Schema schema = null;
                schema = Schema.Lookup(new Guid("7DEEFA0D-C6FF-42AD-BE22-A8E55723E149"));

                if (schema == null)
                {
                    SchemaBuilder builder = new SchemaBuilder(new Guid("7DEEFA0D-C6FF-42AD-BE22-A8E55723E149"));
                    if (builder == null)
                    {
                        return false;
                    }
                    builder.SetSchemaName("ASDVR");

                    builder.SetReadAccessLevel(AccessLevel.Public);
                    builder.SetWriteAccessLevel(AccessLevel.Public);
                    builder.AddSimpleField("ASDVR", typeof(string)).SetDocumentation("ASDVR XML data.");
                    schema = builder.Finish();
                }

                if (schema == null)
                {
                    return false;
                }

                elem.DeleteEntity(schema);

                return true;
            }
            catch (Exception exn)
            {
                string smsg = string.Empty;
                smsg = exn.Message;
            }
            return false;
        }
    } // class PragmaXml
} // namespace LanlaVo.Kozijnen
