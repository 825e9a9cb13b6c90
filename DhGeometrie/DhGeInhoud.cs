/*
 * Wraps a single DhGeGeometrie container in a DhBasisObject so it can be copied and saved in XML
 * or binary form. XML stores the container as a "Blob" attribute on its own element, with the base
 * object's data written under it. Binary output writes a version number, then the container, then
 * the base data. Readers must consume these parts in the same order.
 */
using System;
using System.Xml;
using System.Runtime.InteropServices;


namespace DhGeometrie
{
	/// <summary>
	/// Inhoud is een basisobject dat een geometrische container bevat.
	/// </summary>
	[Guid("1DCBF9EA-A4D9-4FC0-8683-1642AAA5BE15")]
	[ClassInterface(ClassInterfaceType.None)]
	public class DhGeInhoud:LorsaLin.DhBasisObject , IDhGeometrie.IDhGeInhoud
	{
		private const string mKlasseNaam = "DhGeometrie.DhGeInhoud";
		private DhGeGeometrie mContainer;

		public DhGeInhoud()
		{
			mContainer=new DhGeGeometrie();
		}
		public DhGeInhoud(DhGeInhoud Inhoud) : base(Inhoud)
		{
			// The copy gets a newly constructed container built from the source's container, not a
			// shared reference.
			mContainer=new DhGeGeometrie(Inhoud.mContainer);
		}
		public DhGeGeometrie Container
		{
			get {return mContainer;}
			set {mContainer=value;}
		}
		public override LorsaLin.IDhBasisObject Copy() {return new DhGeInhoud(this);}
		public override void  XmlWrite(XmlNode ParentNode)
		{
			XmlElement objectInhoud=LorsaLin.DhXml.XmlCreateElement(ParentNode,mKlasseNaam);
			LorsaLin.DhXml.XmlWriteVersion(objectInhoud,2);
			// Geo2Blob turns the geometry into bytes; XmlRead restores it with Blob2Geo.
			LorsaLin.DhXml.XmlWriteAttribute(objectInhoud,"Blob",mContainer.Geo2Blob());
			base.XmlWrite(objectInhoud);
		}
		public override void  XmlRead(XmlNode Node)
		{
			XmlElement objectInhoud=LorsaLin.DhXml.XmlGetElement(Node);
			int Version=LorsaLin.DhXml.XmlReadVersion(objectInhoud,2,mKlasseNaam);
			// Version 1 files stored the bytes in an older attribute format, so they need
			// XmlReadBytesOld. Both branches load into the existing container.
			if (Version == 1)
			{
				byte[] blob = LorsaLin.DhXml.XmlReadBytesOld(objectInhoud, "Blob", mKlasseNaam);
				mContainer.Blob2Geo(blob);
			}
			else if (Version >= 2)
			{
				byte[] blob = LorsaLin.DhXml.XmlReadBytes(objectInhoud, "Blob", mKlasseNaam);
				mContainer.Blob2Geo(blob);
			}
			if (Version>=1)
				base.XmlRead(objectInhoud.ChildNodes[0]);
		}
		public override void Write(System.IO.BinaryWriter Bestand)
		{
			int version=1;
			//V1: initiele versie: basis
			Bestand.Write(version);
			mContainer.Write(Bestand);
			base.Write(Bestand);
		}
		public override void Read(System.IO.BinaryReader Bestand)
		{
			// Any version from 1 upward reads the container before the base data, matching the
			// order Write uses.
			int version=Bestand.ReadInt32();
			//V1: initiele versie: basis
			if (version >= 1)
				mContainer.Read(Bestand);
			base.Read(Bestand);
		}
	}
}
