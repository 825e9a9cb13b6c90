/*
 * Wraps a DhGeGeometrie as a DhBasisObject so it can be copied and stored as XML. XmlWrite puts
 * the geometry into a versioned element as a Blob attribute and then lets the base write its data
 * as the element's child. XmlRead reverses this, using the older byte reader for version 1 and the
 * current one for version 2 and up, then hands the first child to the base. The context methods
 * treat every object as equal, return the instance itself and replace nothing.
 */
using System;
using System.Xml;
using LorsaLin;
using DhGeometrie;

namespace DhAfbeeldstijl
{
  public class DhAfbeeldContainer : DhBasisObject
  {
    #region Constructors

    public DhAfbeeldContainer()
    {
      mContainer = new DhGeGeometrie();
    }

    /// <summary>
    /// Shares the container of the given content, unlike the copy constructor, which builds a new
    /// DhGeGeometrie from the source's container.
    /// </summary>
    public DhAfbeeldContainer(DhGeInhoud Inhoud)
    {
      mContainer = Inhoud.Container;
    }

    public DhAfbeeldContainer(DhAfbeeldContainer Inhoud)
      : base(Inhoud)
    {
      mContainer = new DhGeGeometrie(Inhoud.mContainer);
    }

    #endregion Constructors

    #region Properties

    public DhGeGeometrie Container
    {
      get { return(mContainer); }
      set { mContainer = value; }
    }

    #endregion Properties

    #region Methods ===========================================================

    #region Algemeen

    public override IDhBasisObject Copy()
    {
      DhAfbeeldContainer retObject = new DhAfbeeldContainer(this);

      return(retObject);
    }

    public override bool ContextEquals(IDhBasisObject Obj)
    {
      return(true);
    }

    public override IDhBasisObject ContextCopy()
    {
      return(this);
    }

    public override void ContextReplace(IDhBasisObject Obj)
    {
    }

    #endregion Algemeen

    #region Bestand

    public override void XmlWrite(XmlNode ParentNode)
    {
      XmlElement mainNode = DhXml.XmlCreateElement(ParentNode, mKlasseNaam);
      DhXml.XmlWriteVersion(mainNode, 2);
      DhXml.XmlWriteAttribute(mainNode, "Blob", mContainer.Geo2Blob());
      
      base.XmlWrite(mainNode);
    }

    public override void XmlRead(XmlNode Node)
    {
      XmlElement mainNode = DhXml.XmlGetElement(Node);
      int version = DhXml.XmlReadVersion(mainNode, 2, mKlasseNaam);
      if (version == 1)
      {
        Byte[] data = DhXml.XmlReadBytesOld(mainNode, "Blob", mKlasseNaam);
        mContainer.Blob2Geo(data);
      }
      else if (version >= 2)
      {
        Byte[] data = DhXml.XmlReadBytes(mainNode, "Blob", mKlasseNaam);
        mContainer.Blob2Geo(data);
      }
      if (version >= 1)
        base.XmlRead(mainNode.ChildNodes[0]);
    }

    #endregion Bestand

    #endregion Methods

    #region Private ===========================================================

    private const string mKlasseNaam = "DhAfbeeldstijl.DhAfbeeldContainer";

    DhGeGeometrie mContainer;

    #endregion Private
  }
}
