/*
 * Holds one section or view of a component: its type, a sequence number, a mirror flag, an
 * optional transform made of two directions and an origin, and a list of per-component scale
 * entries. The type is set directly or derived from free Dutch text by BepaalSoortSnede, and
 * SnedeOmschrijving turns it back into a name, falling back to the stored text for the unknown
 * type. XmlWrite and XmlRead persist the same fields under one element, so their attribute and
 * child names must stay in step. COM callers see the object through its interfaces only.
 */
namespace DhImport;

using System;
using System.Collections;
using System.Runtime.InteropServices;
using System.Xml;
using LorsaLin;

using DhGeometrie;

/// <summary>
/// With ClassInterfaceType.None no class interface is generated, so COM callers reach this object
/// only through interfaces it implements; IDhSnede does not declare SoortSnede, BepaalSoortSnede or
/// GeefSnedeOmschrijving.
/// </summary>
[ClassInterface(ClassInterfaceType.None)]
[Guid("937FC704-DACF-47C3-BD19-4004ACC0A1B6")]
public class DhSnede : DhBasisObject, IDhSnede
{
    #region Field
    /// <summary>
    /// XmlWrite names its element with this value, and XmlRead passes it as context to every DhXml
    /// read call.
    /// </summary>
    private const string mKlasseNaam = "DhImport.DhSnede";
    private string mCompCode;
    private SnedeType mSoortSnede;
    /// <summary>
    /// Free text used for views of type SnedeType.OnbekendeSnede; it starts empty, so
    /// GeefSnedeOmschrijving returns "" rather than null for such a view until text is set.
    /// </summary>
    private string mSnedeOmschrijving = "";
    private int mVolgNummer;
    private bool mSpiegelen;
    /// <summary>
    /// Optional transform parts; each may stay null, and XmlWrite then writes no child element for
    /// it.
    /// </summary>
    private DhGeRichting mXRichtingTrans;
    private DhGeRichting mYRichtingTrans;
    private DhGePunt mOorsprongTrans;
    /// <summary>
    /// Created here and never replaced in this class, so a reference taken from AfbeeldInfoSchalen
    /// stays current; entries are untyped and are cast to DhComponentSchalen when read.
    /// </summary>
    private ArrayList mAfbeeldInfoSchalen = new ArrayList();
    #endregion

    #region Initialisatie

    public DhSnede():base()
    {
        mSoortSnede = 0;
    }
    #endregion

    #region Public

    public string CompCode
    {
        get { return mCompCode; }
        set { mCompCode = value; }
    }

    public SnedeType SoortSnede
    {
        get { return mSoortSnede; }
        set { mSoortSnede = value; }
    }

    public int VolgNummer
    {
        get { return mVolgNummer; }
        set { mVolgNummer = value; }
    }

    public bool Spiegelen
    {
        get { return mSpiegelen; }
        set { mSpiegelen = value; }
    }

    public DhGeRichting XRichtingTrans
    {
        get { return mXRichtingTrans; }
        set { mXRichtingTrans = value; }
    }

    public DhGeRichting YRichtingTrans
    {
        get { return mYRichtingTrans; }
        set { mYRichtingTrans = value; }
    }

    public DhGePunt OorsprongTrans
    {
        get { return mOorsprongTrans; }
        set { mOorsprongTrans = value; }
    }

    /// <summary>
    /// Getter only: callers add and remove entries on the returned list itself.
    /// </summary>
    public ArrayList AfbeeldInfoSchalen
    {
        get { return mAfbeeldInfoSchalen; }
    }

    public string SnedeOmschrijving
    {
        // Reads the name for the current type, not the stored text, so the stored description only
        // comes back while the type is SnedeType.OnbekendeSnede.
        get { return GeefSnedeOmschrijving(mSoortSnede); }
        set
        {
            // Resets the type to the enum's zero value before storing the text; the getter gives
            // this text back only while the type is SnedeType.OnbekendeSnede.
            mSoortSnede = 0;
            mSnedeOmschrijving = value;
        }
    }

    /// <summary>
    /// Gives the type as its underlying integer, the same number XmlWrite stores under mSoortSnede.
    /// </summary>
    public int GeefSoortSnede()
    {
        return (int)SoortSnede;
    }

    /// <summary>
    /// Classifies text by lowercase substring tests run in a fixed order, where each later match
    /// overwrites the earlier result, so the last matching rule wins; empty text or text with no
    /// match yields VoorAanzicht. For example "Snede naar onder" first matches "onder" as
    /// OnderAanzicht, then "onder" plus "snede" as SnedeNaarOnder. "rechts" also matches "recht".
    /// The object's own type is not changed.
    /// </summary>
    public SnedeType BepaalSoortSnede(string Omschrijving)
    {
        int n;
        SnedeType soort;
        string so;

        soort = SnedeType.VoorAanzicht;
        so = Omschrijving.ToLower();

        if (!string.IsNullOrEmpty(Omschrijving))
        {
            n = so.IndexOf("voor");
            if (n >= 0)
            {
                soort = SnedeType.VoorAanzicht;
            }

            n = so.IndexOf("linker");
            if (n >= 0)
            {
                soort = SnedeType.LinkerAanzicht;
            }

            n = so.IndexOf("recht");
            if (n >= 0)
            {
                soort = SnedeType.RechterAanzicht;
            }

            // "achter" alone does not count: it needs "aanzicht" here or "snede" further down, so
            // "achter snede aanzicht" ends as SnedeNaarAchter because that test runs later.
            n = so.IndexOf("achter");
            if (n >= 0 && so.IndexOf("aanzicht") >= 0)
            {
                soort = SnedeType.AchterAanzicht;
            }

            n = so.IndexOf("boven");
            if (n >= 0)
            {
                soort = SnedeType.BovenAanzicht;
            }

            n = so.IndexOf("onder");
            if (n >= 0)
            {
                soort = SnedeType.OnderAanzicht;
            }

            n = so.IndexOf("achter");
            if (n >= 0 && so.IndexOf("snede") >= 0)
            {
                soort = SnedeType.SnedeNaarAchter;
            }

            n = so.IndexOf("links");
            if (n >= 0 && so.IndexOf("snede") >= 0)
            {
                soort = SnedeType.SnedeNaarLinks;
            }

            n = so.IndexOf("onder");
            if (n >= 0 && so.IndexOf("snede") >= 0)
            {
                soort = SnedeType.SnedeNaarOnder;
            }

            // "3d" overrides every view found above, and "platte" below overrides even that,
            // mapping to BovenAanzicht.
            n = so.IndexOf("3d");
            if (n >= 0)
            {
                soort = SnedeType.DrieD;
            }

            n = so.IndexOf("platte");
            if (n >= 0)
            {
                soort = SnedeType.BovenAanzicht;
            }
        }

        return soort;
    }

    /// <summary>
    /// Maps each listed member to its own name as a string; OnbekendeSnede returns the stored free
    /// text, and any other value, such as an out-of-range integer read from XML, returns an empty
    /// string.
    /// </summary>
    public string GeefSnedeOmschrijving(SnedeType SoortSnede)
    {
        string omschrijving = "";

        switch (SoortSnede)
        {
            case SnedeType.AchterAanzicht:
                {
                    omschrijving = "AchterAanzicht";
                    break;
                }
            case SnedeType.BovenAanzicht:
                {
                    omschrijving = "BovenAanzicht";
                    break;
                }
            case SnedeType.DrieD:
                {
                    omschrijving = "DrieD";
                    break;
                }
            case SnedeType.LinkerAanzicht:
                {
                    omschrijving = "LinkerAanzicht";
                    break;
                }
            case SnedeType.OnderAanzicht:
                {
                    omschrijving = "OnderAanzicht";
                    break;
                }
            case SnedeType.RechterAanzicht:
                {
                    omschrijving = "RechterAanzicht";
                    break;
                }
            case SnedeType.SnedeNaarAchter:
                {
                    omschrijving = "SnedeNaarAchter";
                    break;
                }
            case SnedeType.SnedeNaarLinks:
                {
                    omschrijving = "SnedeNaarLinks";
                    break;
                }
            case SnedeType.SnedeNaarOnder:
                {
                    omschrijving = "SnedeNaarOnder";
                    break;
                }
            case SnedeType.VoorAanzicht:
                {
                    omschrijving = "VoorAanzicht";
                    break;
                }
            case SnedeType.OnbekendeSnede:
                {
                    omschrijving = mSnedeOmschrijving;
                    break;
                }
        }

        return omschrijving;
    }
    #endregion

    #region Wegschrijven / inlezen
    /// <summary>
    /// Writes one element with format version 1, the scalar fields as attributes, and a child with
    /// x, y and z attributes for each transform part that is not null; XmlRead treats a missing
    /// child as null, so nulls survive a round trip.
    /// </summary>
    public override void XmlWrite(XmlNode ParentNode)
    {
        XmlElement n = DhXml.XmlCreateElement(ParentNode, mKlasseNaam);
        DhXml.XmlWriteVersion(n, 1);

        DhXml.XmlWriteAttribute(n, "CompCode", mCompCode);
        // Stored as its integer value, so renumbering SnedeType changes the meaning of files
        // already written.
        DhXml.XmlWriteAttribute(n, "mSoortSnede", (int)mSoortSnede);
        // The raw stored text is written, not SnedeOmschrijving, which would give the type name
        // for known types.
        DhXml.XmlWriteAttribute(n, "mSnedeOmschrijving", mSnedeOmschrijving);
        DhXml.XmlWriteAttribute(n, "mVolgNummer", mVolgNummer);
        DhXml.XmlWriteAttribute(n, "mSpiegelen", mSpiegelen);

        if (mXRichtingTrans is not null)
        {
            XmlElement n1 = DhXml.XmlCreateElement(n, "XRichtingTrans");
            DhXml.XmlWriteAttribute(n1, "x", mXRichtingTrans.x);
            DhXml.XmlWriteAttribute(n1, "y", mXRichtingTrans.y);
            DhXml.XmlWriteAttribute(n1, "z", mXRichtingTrans.z);
        }

        if (mYRichtingTrans is not null)
        {
            XmlElement n2 = DhXml.XmlCreateElement(n, "YRichtingTrans");
            DhXml.XmlWriteAttribute(n2, "x", mYRichtingTrans.x);
            DhXml.XmlWriteAttribute(n2, "y", mYRichtingTrans.y);
            DhXml.XmlWriteAttribute(n2, "z", mYRichtingTrans.z);
        }

        if (mOorsprongTrans is not null)
        {
            XmlElement n3 = DhXml.XmlCreateElement(n, "OorsprongTrans");
            DhXml.XmlWriteAttribute(n3, "x", mOorsprongTrans.x);
            DhXml.XmlWriteAttribute(n3, "y", mOorsprongTrans.y);
            DhXml.XmlWriteAttribute(n3, "z", mOorsprongTrans.z);
        }

        // The container is written even when the list is empty; its name differs in case from the
        // property and must match the name XmlRead searches for.
        XmlElement n4 = DhXml.XmlCreateElement(n, "AfbeeldinfoSchalen");

        for (int i = 0, loopTo = mAfbeeldInfoSchalen.Count - 1; i <= loopTo; i++)
        {
            var schalen = (DhComponentSchalen)mAfbeeldInfoSchalen[i];
        }
    }

    /// <summary>
    /// Rebuilds the fields from an element written by XmlWrite, checking format version 1; each
    /// transform part is first set to null and recreated only when its child is found, so a reused
    /// object keeps no stale transform.
    /// </summary>
    public override void XmlRead(XmlNode Node)
    {
        {
            XmlElement Info = default;
            int n, i;
            int n2;

            XmlElement n4;
            int n3;
            Info = DhXml.XmlGetElement(Node);
            DhXml.XmlReadVersion(Info, 1, mKlasseNaam);

            mCompCode = DhXml.XmlReadString(Info, "CompCode", mKlasseNaam);
            // Cast without a range check; an unknown number gives a type for which
            // GeefSnedeOmschrijving returns an empty string.
            mSoortSnede = (SnedeType)DhXml.XmlReadInt(Info, "mSoortSnede", mKlasseNaam);
            mSnedeOmschrijving = DhXml.XmlReadString(Info, "mSnedeOmschrijving", mKlasseNaam);
            mVolgNummer = DhXml.XmlReadInt(Info, "mVolgNummer", mKlasseNaam);
            mSpiegelen = DhXml.XmlReadBool(Info, "mSpiegelen", mKlasseNaam);
            // A negative index means the child is absent; otherwise the index is passed to
            // XmlGetElement to fetch that child.
            n = DhXml.XmlFindNode(Info, "XRichtingTrans");
            mXRichtingTrans = null;

            if (n >= 0)
            {
                XmlElement info2 = DhXml.XmlGetElement(Info, n, "XRichtingTrans", mKlasseNaam);
                mXRichtingTrans = new DhGeRichting();

                mXRichtingTrans.x = DhXml.XmlReadDouble(info2, "x", mKlasseNaam);
                mXRichtingTrans.y = DhXml.XmlReadDouble(info2, "y", mKlasseNaam);
                mXRichtingTrans.z = DhXml.XmlReadDouble(info2, "z", mKlasseNaam);

            }

            i = DhXml.XmlFindNode(Info, "YRichtingTrans");
            mYRichtingTrans = null;

            if (i >= 0)
            {
                XmlElement info3 = DhXml.XmlGetElement(Info, i, "YRichtingTrans", mKlasseNaam);
                mYRichtingTrans = new DhGeRichting();

                mYRichtingTrans.x = DhXml.XmlReadDouble(info3, "x", mKlasseNaam);
                mYRichtingTrans.y = DhXml.XmlReadDouble(info3, "y", mKlasseNaam);
                mYRichtingTrans.z = DhXml.XmlReadDouble(info3, "z", mKlasseNaam);
            }
            n2 = DhXml.XmlFindNode(Info, "OorsprongTrans");
            mOorsprongTrans = null;

            if (n2 >= 0)
            {
                XmlElement info4 = DhXml.XmlGetElement(Info, n2, "OorsprongTrans", mKlasseNaam);
                mOorsprongTrans = new DhGeRichting();
                mOorsprongTrans.x = DhXml.XmlReadDouble(info4, "x", mKlasseNaam);
                mOorsprongTrans.y = DhXml.XmlReadDouble(info4, "y", mKlasseNaam);
                mOorsprongTrans.z = DhXml.XmlReadDouble(info4, "z", mKlasseNaam);
            }

            n3 = DhXml.XmlFindNode(Info, "AfbeeldinfoSchalen");
            if (n3 >= 0)
            {
                n4 = DhXml.XmlGetElement(Info, n3, "AfbeeldinfoSchalen", mKlasseNaam);
                for (i = 0; i < mAfbeeldInfoSchalen.Count; i++)
                {
                    var schaal = (DhComponentSchalen)mAfbeeldInfoSchalen[i];
                }
            }
        }
    }


    /// <summary>
    /// Pairs a component code, null until set, with a list of scale entries; Schalen exposes the
    /// list created with the object, so callers fill it in place.
    /// </summary>
    [ClassInterface(ClassInterfaceType.None)]
    [Guid("36A1A86B-DEFD-439F-8668-CB54F95E26FC")]
    public class DhComponentSchalen
    {
        private string mComponentCode;
        private ArrayList mSchalen = new ArrayList();

        public ArrayList Schalen =>mSchalen;

        public string ComponentCode
        {
            get { return mComponentCode; }
            set { mComponentCode = value; }
        }
    }
    #endregion
}
