/*
 * Holds one named cell group: a colour, a link string, a function string, an optional set of
 * key/value info mappings and an optional internal placement. The info mappings always get this
 * group set as their Ouder, whether they are created by a constructor, by ExtraInfo or ZetInfo on
 * demand, by XmlRead or by copying. XmlWrite writes format version 3 and XmlRead accepts versions
 * 1 to 3. Fields that an older version lacks are reset on read, so reusing an instance never keeps
 * stale values.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Xml;

using LorsaLin;


namespace DhStramien
  {
  public class DhStramienCelGroep : DhBasisObject
    {
    /// <summary>
    /// A new list is built on every access, so a caller may change the returned list without
    /// affecting any other caller.
    /// </summary>
    public static List<string> CelGroepFuncties => new string[] { "Woning", "Winkel", "Kantoor", "Gezondheidszorg", "Industrie", "Sport",
                                                              "Logies", "Cel", "Bijeenkomst", "Verticale ontsluiting",
                                                              "Horizontale ontsluiting", "Gemeenschappelijke ruimte" }.ToList();
    private string mNaam;
    private Color mKleur;
    private string mKoppeling;
    private string mFunctie;
    /// <summary>
    /// This can be null after copying a group without info, or after reading XML that has no Info
    /// element. ExtraInfo and ZetInfo create it when needed.
    /// </summary>
    private DhStringMappings mInfo;
    private DhStramienPlaatsingInwendig mPlaatsing;

    public DhStramienCelGroep()
      {
      mNaam = "";
      mKleur = Color.Transparent;
      mKoppeling = "";
      mFunctie = "";
      mInfo = new DhStringMappings();
      mInfo.Ouder = this;
      mPlaatsing = null;
      }

    public DhStramienCelGroep(string _Naam)
      {
      mNaam = _Naam;
      mKleur = Color.Transparent;
      mKoppeling = "";
      mFunctie = "";
      mInfo = new DhStringMappings();
      mInfo.Ouder = this;
      mPlaatsing = null;
      }

    /// <summary>
    /// The info mappings are copied through Copy and re-parented to the new group. Plaatsing is not
    /// carried over, so a copy (including one made by Copy) always starts with a null placement.
    /// </summary>
    public DhStramienCelGroep(DhStramienCelGroep CelGroep)
      {
      mNaam = CelGroep.mNaam;
      mKleur = CelGroep.mKleur;
      mKoppeling = CelGroep.mKoppeling;
      mFunctie = CelGroep.mFunctie;
      mInfo = null;
      if (CelGroep.mInfo != null)
        {
        mInfo = CelGroep.mInfo.Copy() as DhStringMappings;
        mInfo.Ouder = this;
        }
      mPlaatsing = null;
      }


    public string Naam
      {
      get
        {
        return mNaam;
        }
      set
        {
        mNaam = value;
        }
      }

    public Color Kleur
      {
      get
        {
        return mKleur;
        }
      set
        {
        mKleur = value;
        }
      }

    public string Koppeling
      {
      get
        {
        return mKoppeling;
        }
      set
        {
        mKoppeling = value;
        }
      }

    public string Functie
      {
      get
        {
        return mFunctie;
        }
      set
        {
        mFunctie = value;
        }
      }

    public DhStramienPlaatsingInwendig Plaatsing
      {
      get
        {
        return mPlaatsing;
        }
      set
        {
        mPlaatsing = value;
        }
      }

    /// <summary>
    /// Unlike Info, this creates the mappings on first access, so it never returns null.
    /// </summary>
    public DhStringMappings ExtraInfo
      {
      get
        {
        if (mInfo == null)
          {
          mInfo = new DhStringMappings();
          mInfo.Ouder = this;
          }
        return mInfo;
        }
      }

    public List<DhStringMapping> Info
      {
      get
        {
        // When there are no mappings yet, this returns a fresh empty list and does not create
        // them.
        return mInfo?.Cast<DhStringMapping>().ToList() ?? new List<DhStringMapping>();
        }
      }

    /// <summary>
    /// A cell group counts as empty when its name matches the empty-group name used by
    /// DhStramienConstructieGroep.
    /// </summary>
    public bool IsLeeg
      {
      get
        {
        return this.mNaam == DhStramienConstructieGroep.LegeConstructieGroepNaam;
        }
      }


    public override void XmlWrite(XmlNode ParentNode)
      {
      XmlElement node = DhXml.XmlCreateElement(ParentNode, "DhStramienCelGroep");

      DhXml.XmlWriteVersion(node, 3);

      DhXml.XmlWriteAttribute(node, "Naam", mNaam);
      // The colour is stored as a single ARGB integer.
      DhXml.XmlWriteAttribute(node, "Kleur", mKleur.ToArgb());
      DhXml.XmlWriteAttribute(node, "Koppeling", mKoppeling);
      DhXml.XmlWriteAttribute(node, "Functie", mFunctie);
      // The Info and Plaatsing child elements are written only when present, and XmlRead tests for
      // each one with XmlFindNode.
      if (mInfo != null)
        {
        XmlElement infoNode = DhXml.XmlCreateElement(node, "Info");
        mInfo.XmlWrite(infoNode);
        }

      if (mPlaatsing != null)
        {
        XmlElement plaatsingNode = DhXml.XmlCreateElement(node, "Plaatsing");
        mPlaatsing.XmlWrite(plaatsingNode);
        }
      }


    public override void XmlRead(XmlNode Node)
      {
      XmlElement node = DhXml.XmlGetElement(Node);
      int version = DhXml.XmlReadVersion(node, 3, "DhStramienCelGroep");

      // For version 1 data only the name and colour are read. Koppeling and Functie become empty,
      // and Info and Plaatsing become null.
      if (version >= 1)
        {
        mNaam = DhXml.XmlReadString(node, "Naam", "DhStramienCelGroep");
        mKleur = DhXml.XmlReadColor(node, "Kleur", "DhStramienCelGroep");
        }

      if (version >= 2)
        {
        mKoppeling = DhXml.XmlReadString(node, "Koppeling", "DhStramienCelGroep");
        mFunctie = DhXml.XmlReadString(node, "Functie", "DhStramienCelGroep");
        int infoIndex = DhXml.XmlFindNode(node, "Info");
        mInfo = null;
        if (infoIndex >= 0)
          {
          XmlElement infoNode = DhXml.XmlGetElement(node, infoIndex, "Info", "DhStramienCelGroep");
          mInfo = new DhStringMappings();
          // The Info element's first child is the element that mInfo.XmlWrite created inside it.
          // Ouder is set after reading.
          mInfo.XmlRead(infoNode.ChildNodes[0]);
          mInfo.Ouder = this;
          }
        }
      else
        {
        mKoppeling = "";
        mFunctie = "";
        mInfo = null;
        }

      if (version >= 3)
        {
        int plaatsingIndex = DhXml.XmlFindNode(node, "Plaatsing");
        mPlaatsing = null;
        if (plaatsingIndex >= 0)
          {
          XmlElement plaatsingNode = DhXml.XmlGetElement(node, plaatsingIndex, "Plaatsing", "DhStramienCelGroep");
          mPlaatsing = new DhStramienPlaatsingInwendig();
          // The Plaatsing element's first child is the element written by the placement's own
          // XmlWrite.
          mPlaatsing.XmlRead(plaatsingNode.FirstChild);
          }
        }
      else
        {
        mPlaatsing = null;
        }
      }


    public override IDhBasisObject Copy()
      {
      return new DhStramienCelGroep(this);
      }


    /// <summary>
    /// Returns an empty string both when the key is missing and when there are no mappings at all,
    /// so it never returns null.
    /// </summary>
    public string GeefInfo(String Key)
      {
      string info = null;
      if (mInfo != null)
        {
        info = mInfo[Key];
        }
      if (info == null)
        {
        return "";
        }
      else
        {
        return info;
        }
      }
    /// <summary>
    /// An empty string means "remove". Example: ZetInfo("a", "") with no mappings returns without
    /// creating any, ZetInfo("a", "x") then adds the key, ZetInfo("a", "y") overwrites it through
    /// the indexer, and ZetInfo("a", "") removes it again.
    /// </summary>
    public void ZetInfo(String Key, String Info)
      {
      if (mInfo == null)
        {
        if (Info == "")
          {
          return;
          }
        mInfo = new DhStringMappings();
        mInfo.Ouder = this;
        }
      if (Info == "")
        {
        if (mInfo.IndexOf(Key) >= 0)
          {
          mInfo.RemoveAt(Key);
          }
        }
      else
        {
        if (mInfo.IndexOf(Key) < 0)
          {
          mInfo.Add(Key, Info);
          return;
          }
        mInfo[Key] = Info;
        }
      }
    }
  }
