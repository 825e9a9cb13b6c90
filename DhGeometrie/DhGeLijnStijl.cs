using System;
using System.IO;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Runtime.InteropServices;
using System.Text;
using System.Xml;
using LorsaLin;
using IDhGeometrie;

namespace DhGeometrie
{
	/// <summary>
	/// Samengesteld object bestaande uit DhGeObjecten, die elk een Schaalset hebben,
	/// waarmee het object een plaats kan worden toegewezen op een van de geometrische schalen.
	/// </summary>
	[Guid("77D615BF-909D-4510-A4CF-16AC80BFB690")]
	[ClassInterface(ClassInterfaceType.None)]
	public class DhGeLijnStijl : DhGeObjecten<DhGeSchaalLijnStijl>, IDhGeLijnStijl
	{
		const string mKlasseNaam = "DhGeometrie.DhGeLijnStijl";

		public DhGeLijnStijl() { }
		public DhGeLijnStijl(DhGeLijnStijl Object) : base(Object) { }

		/// <summary>
		/// Naam voor weergave in het boomdiagram
		/// </summary>
		public override string TypeNaam
		{
			get { return "Lijnstijl"; }
		}

		public override object Copy()
		{
			return new DhGeLijnStijl(this);
		}

		public override void Write(BinaryWriter Bestand)
		{
			// Read accepts versions 1 to 3, so the written number must stay within that range.
			int Versie = 3;
			Bestand.Write(Versie);
			base.Write(Bestand);
		}

		public override void Read(BinaryReader Bestand)
		{
			int Versie = Bestand.ReadInt32();
			if (Versie < 1 || Versie > 3)
			{
				throw new DhException("Versienummer bij lezen van DhGeLijnStijl onjuist");
			}

			// Version 1 held a single style: an unused double, an ARGB colour and a dash style. It
			// becomes one entry whose schaalset is built with true, so the old style stays in use.
			if (Versie == 1)
			{
				DhGeSchaalLijnStijl Object = new DhGeSchaalLijnStijl();
				Bestand.ReadDouble();
				int v1 = Bestand.ReadInt32();
				Object.Kleur = Color.FromArgb(v1);
				int v2 = Bestand.ReadInt32();
				Object.LijnType = (DashStyle)v2;
				Object.SchaalSet = new DhGeSchaalSet(true);
				this.Add(Object);
			}

			// Versions 2 and 3 store the full list of entries through the base class. Version 1
			// skips this, because its stream holds no list.
			if (Versie >= 2)
			{
				base.Read(Bestand);
			}

			// Only version 2 styles, binary or XML, are registered in DhGeReadHelp.LijnStijlen.
			// Version 3 and version 1 styles are left out.
			if (Versie == 2)
			{
				DhGeReadHelp.LijnStijlen.Add(this);
			}
		}

		public override void XmlWrite(XmlNode ParentNode)
		{
			XmlElement Element = DhXml.XmlCreateElement(ParentNode, mKlasseNaam);
			DhXml.XmlWriteVersion(Element, 2);
			base.XmlWrite(Element);
		}

		public override void XmlRead(XmlNode Node)
		{
			XmlElement Element = DhXml.XmlGetElement(Node);
			int Versie = DhXml.XmlReadVersion(Element, 2, mKlasseNaam);
			if (Versie >= 1)
			{
				// Only the first child node is read, so the base content must be that element's
				// first child.
				base.XmlRead(Element.ChildNodes[0]);
			}

			if (Versie == 2)
			{
				DhGeReadHelp.LijnStijlen.Add(this);
			}
		}

		public override void Dump()
		{
			Console.Write("Object: ");
			Console.WriteLine("DhGeLijnStijl");
			base.Dump();
		}

		/// <summary>
		/// Geindexeerde toegang tot de LijnStijlen
		/// </summary>
		public new DhGeSchaalLijnStijl this[int Index]
		{
			get { return (DhGeSchaalLijnStijl)base[Index]; }
			set { base[Index] = value; }
		}

		/// <summary>
		/// Geeft de index van de LijnStijl, die past bij het opgegeven Schaal
		/// </summary>
		public int IndexOf(int Schaal)
		{
			for (int i = 0; i < Count; i++)
			{
				if (this[i].SchaalSet[Schaal])
					return i;
			}
			return -1;
		}

		/// <summary>
		/// String die in BoomViewer wordt getoond
		/// </summary>
		public override string BoomViewerInfo
		{
			get
			{
				StringBuilder Build = new StringBuilder();
				Build.Append("Aantal: ");
				Build.Append(Count);
				for (int j = 0; j < Count; j++)
				{
					Build.AppendLine();
					Build.Append(this[j].BoomViewerInfo);
				}
				return Build.ToString();
			}
		}
	}
}
