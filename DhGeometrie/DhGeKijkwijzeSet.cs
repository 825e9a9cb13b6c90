using System;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text;
using System.Xml;
using System.Runtime.InteropServices;

using LorsaLin;
using DhGeometrie;

namespace DhGeometrie
{
	/// <summary>
	/// In deze array kunnen de waarden voor de diverse kijkwijzen worden opgeslagen
	///  het object op de plaats van de eerste dimensie wordt nooit bewaard
	/// </summary>
	[Guid("2FC006DE-1AD6-4649-AD29-6F158F282521")]
	[ClassInterface(ClassInterfaceType.None)]
	public class DhGeKijkwijzeSet:DhGeSet
	{
		/// <summary>
		/// Written as the XML element name; the capital W differs from the class name and must stay
		/// as is.
		/// </summary>
		private const string mKlasseNaam = "DhGeometrie.DhGeKijkWijzeSet";
		/// <summary>
		/// The current format always holds three entries.
		/// </summary>
		public DhGeKijkwijzeSet() : base(3) {}
		public DhGeKijkwijzeSet(DhGeKijkwijzeSet Object):base(Object){}
		public DhGeKijkwijzeSet(bool Waarde):base(3,Waarde) {}

		public override string TypeNaam
		{
			get {return "Kijkwijze set";}
		}
		public override object Copy() {return new DhGeKijkwijzeSet(this);}

		#region Read & Write
		public override void Write(System.IO.BinaryWriter Bestand)
		{
			int version=2;
			//V2: initiele versie
			Bestand.Write(version);
			base.Write(Bestand);
		}
		public override void Read(System.IO.BinaryReader Bestand)
		{
			int Version = Bestand.ReadInt32();
			// Only version 2 is accepted; version 1 files must go through ReadVersie1 instead.
			if(Version<2 || Version > 2) throw new DhException("Versienummer bij lezen van DhGeKijkwijzeSet onjuist");
			//V2: initiele versie
			if (Version >= 2)
			{
				base.Read(Bestand);
				// Forces three entries even if the stored set was longer or shorter.
				if (Length != 3) Length = 3;
			}
		}
		/// <summary>
		/// Lees DimensieSet Versie 1
		/// </summary>
		/// <param name="Bestand"></param>
		/// <param name="DimensieSet">De af te leiden dimensieset</param>
		public void ReadVersie1(System.IO.BinaryReader Bestand,out DhGeDimensieSet DimensieSet)
		{
			DimensieSet=new DhGeDimensieSet();
			int Version=Bestand.ReadInt32();
			if(Version<1 || Version > 1) throw new DhException("Versienummer bij lezen van DhGeKijkwijzeSet onjuist");
			//V1: init set kijkwijze. 
			if(Version>=1) 
			{
				base.Read(Bestand);
				//in versie 1 was een meer uitgebreide set dan nu
				ConverteerVersie1(DimensieSet);
				Length=3;
			}	
		}

		#endregion

		#region Xml

		public override void XmlWrite(XmlNode ParentNode)
		{
			XmlElement objectwaarde=LorsaLin.DhXml.XmlCreateElement(ParentNode,mKlasseNaam);
			LorsaLin.DhXml.XmlWriteVersion(objectwaarde,1);
			base.XmlWrite(objectwaarde);
		}
		public override void XmlRead(XmlNode Node)
		{
			XmlElement objectwaarde=LorsaLin.DhXml.XmlGetElement(Node);
			int Versie=LorsaLin.DhXml.XmlReadVersion(objectwaarde,1,mKlasseNaam);
			//V1: init
			if(Versie>=1) 
			{
				base.XmlRead(objectwaarde.ChildNodes[0]);
			}
		}
		/// <summary>
		/// Lees DimensieSet Versie 1
		/// </summary>
		/// <param name="Node"></param>
		/// <param name="DimensieSet">De af te leiden dimensieset</param>
		public void XmlReadVersie1(XmlNode Node,out DhGeDimensieSet DimensieSet)
		{
			DimensieSet=new DhGeDimensieSet();
			XmlElement objectwaarde=LorsaLin.DhXml.XmlGetElement(Node);
			int Versie=LorsaLin.DhXml.XmlReadVersion(objectwaarde,1,mKlasseNaam);
			//V1: init set kijkwijze. 
			if(Versie>=1) 
			{
				base.XmlRead(objectwaarde.ChildNodes[0]);
				//in versie 1 was een meer uitgebreide set dan nu
				ConverteerVersie1(DimensieSet);
				Length=3;
			}	
		}
		#endregion

		#region Diversen
		public override void Dump()
		{
			Console.Write("Object: ");
			Console.WriteLine("DhGeKijkwijzeSet");
			base.Dump();
		}
		public override string BoomViewerInfo
		{
			get
			{
				StringBuilder info=new StringBuilder();
				foreach (KijkwijzeType Kijkwijze in Enum.GetValues(typeof (KijkwijzeType))) 
				{
					// Onbepaald and Laatste are skipped as they are not real view modes; output
					// keeps a trailing ", ".
					if(Kijkwijze!=KijkwijzeType.Onbepaald && Kijkwijze!=KijkwijzeType.Laatste && this[Kijkwijze] ) 
					{
						info.Append(Kijkwijze);
						info.Append(", ");
					}
				}				
				return info.ToString();
			}
		}
		public bool this[KijkwijzeType Wijze]
		{ 
			get 	{return base[(int)Wijze];}
			set 	{base[(int)Wijze]=value;}
		}

		/// <summary>
		/// Geconverteerde inhoud uit File
		/// </summary>
		private void ConverteerVersie1(DhGeDimensieSet DimensieSet)
		{
			if(!this[KijkwijzeType.Snede]	&& 
				 base[1]	&& 
				 base[2]	&& 
				 base[3] )	
			{
				DimensieSet[DimensieType.Dimensie2D]=true;
				DimensieSet[DimensieType.Dimensie3D]=true;
				this[KijkwijzeType.Snede]=false;
				base[1]=true;
			}
			else
			{
				DimensieSet[DimensieType.Dimensie2D]=this[KijkwijzeType.Snede] || base[1];
				DimensieSet[DimensieType.Dimensie3D]=base[2] || base[3];
				this[KijkwijzeType.Snede]=this[KijkwijzeType.Snede] || base[2];
				base[1]= base[1] || base[3];
			}
			// Only old sets longer than four have an entry 4 to move.
			if(Length>4) 
			{
				base[2]=base[4];
				base[4]=false;
			}
			else
				base[2]=true;
			base[3]=false;
		}
		#endregion
	}
}
