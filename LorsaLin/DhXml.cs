/*
 * Static helpers that store values as XML attributes or child elements and read them back. Writers
 * build nodes from the given node's owner document, or from the node itself when it is the
 * document. Doubles and dates are formatted and parsed with DhCultureInfo.Standaard on both sides,
 * so the text does not depend on the machine culture. XmlWriteObject stores simple values as a
 * type-name attribute plus a value attribute, and IDhWaarde values as a wrapper element.
 * XmlReadObject and XmlReadObjects reverse this, sending simple types through XmlReadAttribute and
 * creating IDhWaarde objects with DhRegistratie.Maak from an element name before calling their
 * XmlRead.
 */
using System;
using System.Xml;
using System.Collections;
using LorsaLin;
using System.Drawing;
using System.Runtime.InteropServices;


namespace LorsaLin
  {
  /// <summary>
  /// Summary description for DhXml.
  /// </summary>
  [ComVisible(false)]
  public class DhXml
    {
    #region Write functies

    public static XmlElement XmlCreateElement(XmlNode Node, string Naam)
      {
      // An XmlDocument has no OwnerDocument, so the node itself is used; this lets a new document
      // get its root element through this method.
      XmlDocument Document = Node.OwnerDocument;
      if (Document == null)
        Document = Node as XmlDocument;

      XmlElement Elem = Document.CreateElement(Naam);
      Node.AppendChild(Elem);
      return Elem;
      }

    public static void XmlWriteAttribute(XmlNode Node, string Naam, string Waarde)
      {
      XmlDocument Document = Node.OwnerDocument;
      if (Document == null)
        Document = Node as XmlDocument;

      XmlAttribute Attr = Document.CreateAttribute(Naam);
      Attr.Value = Waarde;
      Node.Attributes.Append(Attr);
      }

    public static void XmlWriteAttribute(XmlNode Node, string Naam, int Waarde)
      {
      XmlWriteAttribute(Node, Naam, Waarde.ToString());
      }

    public static void XmlWriteAttribute(XmlNode Node, string Naam, bool Waarde)
      {
      // bool.ToString gives "True" or "False", which Convert.ToBoolean in XmlReadBool accepts
      // back.
      XmlWriteAttribute(Node, Naam, Waarde.ToString());
      }

    public static void XmlWriteAttribute(XmlNode Node,string Naam,double Waarde)
      {
      XmlWriteAttribute (Node,Naam,Waarde.ToString(DhCultureInfo.Standaard.NumberFormat));
      }

    public static void XmlWriteAttribute(XmlNode Node,string Naam,Guid Waarde)
      {
      XmlWriteAttribute (Node,Naam,Waarde.ToString());
      }

    public static void XmlWriteAttribute(XmlNode Node, string Naam, byte[] Waarde)
      {
      // This Base64 text is decoded by XmlReadBytes; XmlReadBytesOld reads a different,
      // per-character format.
      string s = Convert.ToBase64String(Waarde);
      XmlWriteAttribute(Node, Naam, s);
      }

    public static void XmlWriteAttribute(XmlNode Node,string Naam,DateTime Datum)
      {
      XmlWriteAttribute(Node,Naam,Datum.ToString(DhCultureInfo.Standaard.DateTimeFormat));
      }

    public static void XmlWriteVersion(XmlNode Node,int Versie)
      {
      // XmlReadVersion reads this same "Versie" attribute and rejects values outside
      // 1..MaxVersion.
      XmlWriteAttribute(Node,"Versie",Versie);
      }

    public static void XmlWriteObject(XmlNode Node,string WaardeNaam,string TypeNaam,object Waarde)
      {
      if (Waarde is IDhWaarde)
        {
        // No type attribute is written here. On reading, the class is taken from the name of this
        // wrapper's first child, so the object's XmlWrite must make that first child an element
        // named after a class DhRegistratie.Maak can create.
        XmlElement ElemWaarde = XmlCreateElement(Node,WaardeNaam);
        (Waarde as IDhWaarde).XmlWrite(ElemWaarde);
        }

      else if (Waarde is System.Drawing.Color)
        {
        XmlWriteAttribute(Node,TypeNaam,Waarde.GetType().FullName);
        Color kleur = (System.Drawing.Color) Waarde;
        // Stored as the signed ARGB int, so opaque red becomes -65536; the type attribute holds
        // "System.Drawing.Color", which XmlReadAttribute turns back with Color.FromArgb.
        int waarde = kleur.ToArgb();
        XmlWriteAttribute(Node,WaardeNaam,waarde);
        }

      else if (Waarde is Double)
        {
        XmlWriteAttribute(Node,TypeNaam,Waarde.GetType().FullName);
        double dwaarde = (double) Waarde;
        XmlWriteAttribute(Node,WaardeNaam,dwaarde.ToString(DhCultureInfo.Standaard.NumberFormat));
        }

      else if (Waarde is DateTime)
        {
        XmlWriteAttribute(Node,TypeNaam,Waarde.GetType().FullName);
        DateTime datumwaarde = (DateTime) Waarde;
        XmlWriteAttribute(Node,WaardeNaam,datumwaarde.ToString(DhCultureInfo.Standaard.DateTimeFormat));
        }

      else
        {
        // Any other type is written with its full name and ToString. XmlReadAttribute only reads
        // back System.Boolean, System.Int32, System.Double, System.String, System.DateTime and
        // System.Drawing.Color, and throws DhException for other names.
        XmlWriteAttribute(Node,TypeNaam,Waarde.GetType().FullName);
        XmlWriteAttribute(Node,WaardeNaam,Waarde.ToString());
        }
      }
    #endregion

    #region Read functies

    public static XmlElement XmlGetElement(XmlNode Node)
      {
      XmlNode Elem = Node as XmlElement;

      // For a document the first child node is taken; if that is not an element, such as an XML
      // declaration, the cast yields null.
      if (Node is XmlDocument)
        Elem = Node.ChildNodes[0];

      return Elem as XmlElement;
      }

    public static XmlElement XmlGetElement(XmlNode Node,int Index,string Naam,string KlasseNaam)
      {
      XmlNode Elem = Node.ChildNodes[Index];
      // The index counts every child node, including text and comments, and a name mismatch throws
      // DhException.
      if (Elem.Name != Naam)
        throw new DhException("Geen " + Naam + " in " + KlasseNaam);

      return Elem as XmlElement;
      }

    public static XmlElement XmlGetElement(XmlNode Node,string Naam,string KlasseNaam)
      {
      // Naam is evaluated as an XPath expression relative to Node, so a plain name matches the
      // first child element with that name.
      XmlNode Elem = Node.SelectSingleNode(Naam);
      if (Elem == null)
        throw new DhException("Geen " + Naam + " in " + KlasseNaam);

      return Elem as XmlElement;
      }

    public static string XmlGetClassName(XmlNode Node)
      {
      XmlElement Elem = XmlGetElement(Node);
      return Elem.Name;
      }

    public static int XmlFindNode(XmlNode Node,string Naam)
      {
      // Linear scan that returns the position of the first child with this name among all child
      // nodes, or -1 when none matches.
      for (int i=0; i<Node.ChildNodes.Count; i++)
        if (Node.ChildNodes[i].Name == Naam)
          return i;
      return -1;
      }

    public static bool XmlExistsAttribute (XmlNode Node,string Naam)
      {
      XmlAttribute Att =  Node.Attributes[Naam];
      return Att != null;
      }

    public static string XmlReadString(XmlNode  Node,string Naam,string KlasseNaam)
      {
      XmlAttribute Att = Node.Attributes[Naam];
      // A missing attribute reads as "0". XmlReadInt, XmlReadUInt and XmlReadDouble then return 0,
      // while the bool, Guid and Base64 readers throw FormatException on it.
      if (Att == null)
        return "0";
      return Att.Value;
      }

    public static int XmlReadInt(XmlNode  Node,string Naam,string KlasseNaam)
      {
      return Convert.ToInt32(XmlReadString(Node,Naam,KlasseNaam));
      }

    public static uint XmlReadUInt(XmlNode Node,string Naam,string KlasseNaam)
      {
      return Convert.ToUInt32(XmlReadString(Node,Naam,KlasseNaam));
      }

    public static double XmlReadDouble(XmlNode Node,string Naam, string KlasseNaam)
      {
      return Convert.ToDouble(XmlReadString(Node,Naam,KlasseNaam),
            DhCultureInfo.Standaard.NumberFormat);
      }

    public static bool XmlReadBool(XmlNode Node, string Naam, string KlasseNaam)
      {
      return Convert.ToBoolean(XmlReadString(Node,Naam,KlasseNaam));
      }

    public static DateTime XmlReadDate(XmlNode Node,string Naam, string KlasseNaam)
      {
      return Convert.ToDateTime(XmlReadString(Node,Naam,KlasseNaam),
            DhCultureInfo.Standaard.DateTimeFormat);
      }

    public static System.Drawing.Color XmlReadColor(XmlNode Node,string Naam,string KlasseNaam)
      {
      int c = XmlReadInt(Node,Naam,KlasseNaam);
      return Color.FromArgb(c);
      }

    public static System.Guid XmlReadGuid(XmlNode Node,string Naam, string KlasseNaam)
      {
      return new Guid(XmlReadString(Node,Naam,KlasseNaam));
      }

    public static byte[] XmlReadBytesOld(XmlNode Node, string Naam, string KlasseNaam)
      {
      // Each character is truncated to its low byte, so "AB" gives {65, 66}.
      char[] ch = XmlReadString(Node, Naam, KlasseNaam).ToCharArray();
      int n = ch.Length;
      byte[] res;
      res = new byte[n];
      for (int i = 0; i < n; i++)
        res[i] = (byte) ch[i];
      return res;
      }

    public static byte[] XmlReadBytes(XmlNode Node, string Naam, string KlasseNaam)
      {
      string s = XmlReadString(Node, Naam, KlasseNaam);
      return Convert.FromBase64String(s);
      }

    public static int XmlReadVersion(XmlNode Node, int MaxVersion, string KlasseNaam)
      {
      // The node's own name must equal KlasseNaam. A missing Versie attribute reads as 0 and so
      // also fails the range check below.
      if (Node.Name != KlasseNaam)
        throw new DhException("Verkeerd " + Node.Name + " object in " + KlasseNaam);

      int v = XmlReadInt(Node,"Versie",KlasseNaam);
      if (v <= 0 || v > MaxVersion)
        throw new DhException("Illegaal versienummer tijdens lezen van " + KlasseNaam);

      return v;
      }

    public static object XmlReadObject (XmlNode Node,string WaardeNaam,string TypeNaam,string KlasseNaam)
      {
      // An attribute named WaardeNaam marks the simple form written by XmlWriteObject. Otherwise a
      // wrapper child element is looked for, and null is returned when neither exists.
      if (XmlExistsAttribute(Node,WaardeNaam))
        {
        string TypeWaarde = XmlReadString(Node,TypeNaam,KlasseNaam);
        XmlAttribute Attr = Node.Attributes[WaardeNaam];
        if (Attr == null)
          throw new DhException("Geen " + WaardeNaam + " attribuut in " + KlasseNaam);
        return XmlReadAttribute(TypeWaarde,Attr.Value);
        }
      else
        {
        int Index = XmlFindNode(Node,WaardeNaam);
        if (Index < 0)
          return null;
        XmlNode Node0 = XmlGetElement(Node,Index,WaardeNaam,KlasseNaam);
        // The wrapper's first child carries the object: its element name selects the class for
        // DhRegistratie.Maak, and the new instance then reads itself from that child.
        XmlNode Node1 = Node0.ChildNodes[0];
        IDhWaarde Waarde = DhRegistratie.Maak(XmlGetClassName(Node1)) as IDhWaarde;
        Waarde.XmlRead (Node1);
        return Waarde;
        }
      }

    public static ArrayList XmlReadObjects(XmlNode Node,string AantalNaam,string WaardePrefix,string TypePrefix,string KlasseNaam)
      {
      int Aantal = XmlReadInt(Node,AantalNaam,KlasseNaam);
      // The list is pre-filled with Aantal nulls so entries can be assigned by their stored
      // number. Slots with no stored value stay null, and a number of Aantal or more makes the
      // assignment throw.
      ArrayList Res = new ArrayList(Aantal);
      for (int i=0; i<Aantal; i++)
        Res.Add(null);

      // Lees eerst de simpele types die als attributen zijn opgelagen
      for (int i=0; i<Node.Attributes.Count-1; i+=2)
        {
        // Attributes are taken in positional pairs (0,1), (2,3) and so on, and a pair counts only
        // if the first has TypePrefix and the second WaardePrefix. With prefixes "Type" and
        // "Waarde", Type3="System.Int32" followed by Waarde3="7" sets Res[3] to 7.
        if (Node.Attributes[i].Name.StartsWith(TypePrefix) &&
            Node.Attributes[i+1].Name.StartsWith(WaardePrefix))
          {
          String n1 = Node.Attributes[i].Name.Substring(TypePrefix.Length);
          String n2 = Node.Attributes[i+1].Name.Substring(WaardePrefix.Length);
          // Both suffixes must be the same number; otherwise the pair is rejected with
          // DhException.
          if (n2 != n1)
            throw new DhException("Volgnummers komen niet overeen bij lezen van objecten uit " + KlasseNaam);
          int no = Convert.ToInt32(n2);
          object obj = XmlReadAttribute(Node.Attributes[i].Value,Node.Attributes[i+1].Value);
          Res[no] = obj;
          }
        }
      // Dan de complexe types die als nodes zijn opgelagen
      for (int i=1; i<Node.ChildNodes.Count; i++)
        {
        // The loop skips child 0. Each later child named WaardePrefix plus a number, such as
        // "Waarde2", fills that slot with an IDhWaarde built from its first child element.
        if (Node.ChildNodes[i].Name.StartsWith(WaardePrefix))
          {
          int no = Convert.ToInt32(Node.ChildNodes[i].Name.Substring(WaardePrefix.Length));
          XmlNode Node1 = Node.ChildNodes[i].ChildNodes[0];
          IDhWaarde obj = DhRegistratie.Maak(XmlGetClassName(Node1)) as IDhWaarde;
          obj.XmlRead (Node1);
          Res[no] = obj;
          }
        }

      return Res;
      }

    private static object XmlReadAttribute(string Type,string Value)
      {
      // These strings are the Type.FullName values that XmlWriteObject writes, parsed with the
      // same culture settings the writers use.
      if (Type == "System.Boolean")
        return Convert.ToBoolean(Value);
      else if (Type == "System.Int32")
        return Convert.ToInt32(Value);
      else if (Type == "System.Double")
        return Convert.ToDouble(Value,DhCultureInfo.Standaard.NumberFormat);
      else if (Type == "System.String")
        return Value;
      else if (Type == "System.DateTime")
        return Convert.ToDateTime(Value,DhCultureInfo.Standaard.DateTimeFormat);
      else if (Type == "System.Drawing.Color")
        return Color.FromArgb(Convert.ToInt32(Value));
      else
        throw new DhException("Illegaal type " + Type + " in XmlReadAttribute");
      }


    #endregion

    }  // einde class DhXml
  }  // einde namespace DhBasis
