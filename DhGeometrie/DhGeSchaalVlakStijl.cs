/*
 * Holds a scale set for an area style and carries it through equality checks, binary and XML
 * storage, console dumps and tree-viewer text. Each path hands its work on to the DhGeSchaalSet
 * held in mSchaalSet, after adding its own version number or element. Binary data carries a
 * version tag from 1 to 4, and the stored layout depends on it. XML data can leave the scale set
 * out completely, and reading such data leaves the field null.
 */
using LorsaLin;
using IDhGeometrie;
using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Xml;

namespace DhGeometrie
{
	[ClassInterface(ClassInterfaceType.None), Guid("B987667C-D57D-4A68-A3D7-B7EF6DD6F982")]
	public class DhGeSchaalVlakStijl : DhGeObject, IDhGeSchaalVlakStijl, IDhGeObject
	{
		/// <summary>
		/// The scale set for this style; the constructors fill it, and XmlRead sets it to null when
		/// the XML has no SchaalSet element.
		/// </summary>
		private DhGeSchaalSet mSchaalSet;

		private const string mKlasseNaam = "DhGeometrie.DhGeSchaalVlakStijl";

		protected DhGeSchaalVlakStijl()
		{
			// A new style starts with a fresh set built with the true flag, the same value Read
			// uses for version 1 data that has no stored set.
			mSchaalSet = new DhGeSchaalSet(true);
		}

		protected DhGeSchaalVlakStijl(DhGeSchaalVlakStijl Object)
		    : base(Object)
		{
			// The source's set is passed through its Copy, so this object stores the instance Copy
			// returns rather than the source's own field.
			mSchaalSet = (DhGeSchaalSet)Object.mSchaalSet.Copy();
		}

		protected DhGeSchaalVlakStijl(DhGeSchaalSet Set)
		{
			mSchaalSet = (DhGeSchaalSet)Set.Copy();
		}

		public override string TypeNaam => "Schaal vlakstijl";

		public DhGeSchaalSet SchaalSet
		{
			get
			{
				return mSchaalSet;
			}
			set
			{
				// Unlike the constructors, the setter stores the given instance itself, so the
				// caller and this style share one set.
				mSchaalSet = value;
			}
		}

		public override bool Equals(object obj)
		{
			// Two styles are equal exactly when their scale sets are Equal; other properties
			// inherited from DhGeObject play no part in this branch.
			if (obj is DhGeSchaalVlakStijl dhGeSchaalVlakStijl)
			{
				if (!dhGeSchaalVlakStijl.mSchaalSet.Equals(mSchaalSet))
				{
					return false;
				}
				return true;
			}
			// Any object that is not a scale area style is left to the base comparison.
			return base.Equals(obj);
		}

		public override int GetHashCode()
		{
			return base.GetHashCode();
		}

		public override bool GeometrieEquals(DhGeObject GeometrieObject, DhResultaten Verschillen)
		{
			var geometrieObjectSchaalVlak = GeometrieObject as DhGeSchaalVlakStijl;
			if (!(GeometrieObject is DhGeSchaalVlakStijl))
			{
				return DoVerschilGevondenFunctie(new DhResultaat("Objecttype", this), Verschillen);
			}
			// When the sets differ, a "Schaalset" difference is passed to
			// DoVerschilGevondenFunctie, and its result decides whether the method returns false
			// or carries on to true.
			if (!mSchaalSet.GeometrieEquals(geometrieObjectSchaalVlak.mSchaalSet, Verschillen) && !DoVerschilGevondenFunctie(new DhResultaat("Schaalset", this), Verschillen))
			{
				return false;
			}
			return true;
		}

		public override object Copy()
		{
			return new DhGeSchaalVlakStijl(this);
		}

		public override void Write(BinaryWriter Bestand)
		{
			// Always writes format 4: the version number followed by the set, the layout Read
			// expects for versions 2 and 4.
			int num = 4;
			Bestand.Write(num);
			mSchaalSet.Write(Bestand);
		}

		public override void Read(BinaryReader Bestand)
		{
			int num = Bestand.ReadInt32();
			if (num < 1 || num > 4)
			{
				throw new DhException("Versienummer bij lezen van DhGeSchaalVlakStijl onjuist");
			}
			// Versions 2 to 4 hold a stored set; version 1 has none, so a fresh default set takes
			// its place.
			if (num >= 2)
			{
				mSchaalSet.Read(Bestand);
			}
			else
			{
				mSchaalSet = new DhGeSchaalSet(true);
			}
			// Version 3 data has an extra string after the set, which is read and dropped so the
			// reader ends at the right position.
			if (num == 3)
			{
				Bestand.ReadString();
			}
		}

		public override void XmlWrite(XmlNode ParentNode)
		{
			var xmlElement = DhXml.XmlCreateElement(ParentNode, "DhGeometrie.DhGeSchaalVlakStijl");
			DhXml.XmlWriteVersion(xmlElement, 1);
			// A null set writes no SchaalSet element; XmlRead turns that absence back into null.
			if (mSchaalSet != null)
			{
				var xmlElement2 = DhXml.XmlCreateElement(xmlElement, "SchaalSet");
				mSchaalSet.XmlWrite(xmlElement2);
			}
		}

		public override void XmlRead(XmlNode Node)
		{
			var xmlElement = DhXml.XmlGetElement(Node);
			if (DhXml.XmlReadVersion(xmlElement, 1, "DhGeometrie.DhGeSchaalVlakStijl") >= 1)
			{
				var index = DhXml.XmlFindNode(xmlElement, "SchaalSet");
				// The field is cleared first, so a missing SchaalSet element leaves it null rather
				// than keeping the old set.
				mSchaalSet = null;
				if (index >= 0)
				{
					var xmlElement2 = DhXml.XmlGetElement(xmlElement, index, "SchaalSet", "DhGeometrie.DhGeSchaalVlakStijl");
					mSchaalSet = new DhGeSchaalSet();
					mSchaalSet.XmlRead(xmlElement2.ChildNodes[0]);
				}
			}
		}

		public override void Dump()
		{
			Console.Write("Object: ");
			Console.WriteLine("DhGeSchaalVlakStijl");
			Console.Write("Schaal set: ");
			mSchaalSet.Dump();
			base.Dump();
		}

		public override string BoomViewerInfo
		{
			get
			{
				var stringBuilder = new System.Text.StringBuilder();
				stringBuilder.Append("Schaalset: ");
				stringBuilder.Append(mSchaalSet.BoomViewerInfo);
				return stringBuilder.ToString();
			}
		}

		/// <summary>
		/// By default a style has no pens and returns an empty id list; subclasses can override
		/// this.
		/// </summary>
		public virtual DhGeObjectIds GeefPennen()
		{
			return new DhGeObjectIds();
		}

		/// <summary>
		/// By default stamping always succeeds and leaves nothing over.
		/// </summary>
		public virtual bool Stempel(DhGeAfbeeldStempel3D Stempel, out bool ErBlijftIetsOver)
		{
			ErBlijftIetsOver = false;
			return true;
		}

		protected void WriteXmlAttributeIfNotBlank(XmlNode xmlElem, string attrName, string attrValue)
		{
			// Attributes that are null, empty or only whitespace are not written at all.
			if (!string.IsNullOrWhiteSpace(attrValue))
			{
				DhXml.XmlWriteAttribute(xmlElem, attrName, attrValue);
			}
		}

		protected void ReadXmlAttributeIfExists(XmlNode xmlElem, string attrName, ref string attrValue, string callerClassName)
		{
			// If the attribute is missing, attrValue keeps what the caller passed in, so that
			// value acts as the default.
			if (DhXml.XmlExistsAttribute(xmlElem, attrName))
			{
				attrValue = DhXml.XmlReadString(xmlElem, attrName, callerClassName);
			}
		}
	}
}
