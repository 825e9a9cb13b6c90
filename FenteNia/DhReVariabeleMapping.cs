using System;
using System.Runtime.InteropServices;
using System.Xml;
using LorsaLin;
using System.IO;

namespace FenteNia
{
	/// <summary>
	/// De basisvariable van de recept-hoofdobjecten mappen een variabele aan een bron- of doel-variabele.
	/// </summary>
	[ClassInterface(ClassInterfaceType.None)]
	public class DhReVariabeleMapping : DhBasisObject, IFenteNia.IDhReVariabeleMapping
	{
		/// <summary>
		/// De klassenaam.
		/// </summary>
		private const string mKlasseNaam = "FenteNia.DhReVariabeleMapping";
		/// <summary>
		/// De string die aan de bronregels gekopieerd moet worden.
		/// </summary>
		private string mBron;
		/// <summary>
		/// De string die aan de doelregels gekopieerd moet worden.
		/// </summary>
		private string mDoel;

		/// <summary>
		/// De standaard constructor.
		/// </summary>
		public DhReVariabeleMapping() : base()
		{
			// Both strings start empty and not null, because BinaryWriter.Write(string) throws on
			// null.
			mBron = "";
			mDoel = "";
		}
		/// <summary>
		/// De ObjectId zetten.
		/// </summary>
		/// <param name="ObjectId">De nieuwe ObjectId.</param>
		public DhReVariabeleMapping(Guid ObjectId) : base(ObjectId)
		{
			mBron = "";
			mDoel = "";
		}
		/// <summary>
		/// De kopieerconstructor.
		/// </summary>
		/// <param name="Object">Het te kopieren object.</param>
		public DhReVariabeleMapping(DhReVariabeleMapping Object) : base(Object)			
		{
			// A copy gets its own strings and keeps the ObjectId through the base copy
			// constructor.
			mBron = string.Copy(Object.mBron);
			mDoel = string.Copy(Object.mDoel);
		}
		/// <summary>
		/// De string die gekopieerd moet worden bij koppelingen vanuit de bronregels.
		/// </summary>
		public string Bron 
		{
			get { return mBron; }
			set { mBron = value; }
	}
		/// <summary>
		/// De string die gekopieerd moet worden bij koppelingen vanuit de doelregels.
		/// </summary>
		public string Doel 
		{
			get { return mDoel; }
			set { mDoel = value; }
		}

		/// <summary>
		/// Controleert op object-gelijkheid.
		/// </summary>
		/// <param name="obj">Het te vergelijken object.</param>
		/// <returns><c>true</c> als de twee objecten gelijk zijn en <c>false</c> als dit niet zo is.</returns>
		public override bool Equals(IDhBasisObject obj)
		{
			// For two mappings, only Bron and Doel decide equality; ObjectId is not compared.
			if (obj is DhReVariabeleMapping)
			{
				DhReVariabeleMapping c = obj as DhReVariabeleMapping;
				if (c.Bron != mBron)
				{
					return false;
				}
				if (c.Doel != mDoel)
				{
					return false;
				}
				return true;
			}
			return base.Equals (obj);
		}
		/// <summary>
		/// Kopiert dit object.
		/// </summary>
		/// <returns>Het gekopieerde object.</returns>
		public override IDhBasisObject Copy()
		{
			return new DhReVariabeleMapping(this);
		}
		/// <summary>
		/// Controleert of het object <c>obj</c> context-equal is aan object <c>this</c>. Hoe meer er
		/// gecontroleerd wordt, hoe meer de objecten op elkaar lijken.
		/// </summary>
		/// <param name="Obj">Het te vergelijken object.</param>
		/// <returns><c>true</c> als een en ander goed is.</returns>
		public override bool ContextEquals(IDhBasisObject Obj)
		{
			// Only Bron and Doel are compared, without the base. Any other type throws instead of
			// giving false.
			if (Obj is DhReVariabeleMapping)
			{
				DhReVariabeleMapping c = Obj as DhReVariabeleMapping;
				if (mBron != c.mBron)
				{
					return false;
				}
				if (mDoel != c.mDoel)
				{
					return false;
				}
				return (true);
			}
			throw (new DhException("Illegale aanroep van DhReVariabeleMapping.ContextEquals"));
		}
		/// <summary>
		/// Maakt een deepcopy van het object alsof het zojuist ingelezen is van permanente opslag. Dus 
		/// bijvoorbeeld objectie-weergaves zijn niet gekopieerd.
		/// </summary>
		/// <returns>De gekopieerde context.</returns>
		public override IDhBasisObject ContextCopy()
		{
			// The copy keeps the same ObjectId, so it stands for the same mapping.
			return (new DhReVariabeleMapping(ObjectId) 
			{
				mBron = mBron,
				mDoel = mDoel
			});
		}

		/// <summary>
		/// Vervangt alle context-gegevens in het object <VAR>this</VAR> door die uit het object <VAR>Obj</VAR>
		/// </summary>
		/// <param name="Obj">Het object dat als basis dient.</param>
		public override void ContextReplace(IDhBasisObject Obj)
		{
			if (Obj is DhReVariabeleMapping)
			{
				DhReVariabeleMapping v = Obj as DhReVariabeleMapping;
				// Only Bron and Doel are replaced; ObjectId stays as it was.
				mBron = v.mBron;
				mDoel = v.mDoel;
				return;
			}
			throw (new DhException("Illegale aanroep van DhReVariabeleMapping.ContextReplace"));
		}

		/// <summary>
		/// Het object naar een formatteerder schrijven.
		/// </summary>
		/// <param name="Bestand">De formatteerder.</param>
		public override void Write(BinaryWriter Bestand)
		{
			// Layout: version 1, Bron, Doel, then the base record. Read follows the same order.
			Int32 Versie = 1;
			Bestand.Write(Versie);
			Bestand.Write (mBron);
			Bestand.Write (mDoel);
			base.Write(Bestand);
		}
		/// <summary>
		/// Een object uit een andere formatteerder lezen.
		/// </summary>
		/// <param name="Bestand">De formatteerder.</param>
		public override void Read(BinaryReader Bestand)
		{
			Int32 v = Bestand.ReadInt32();
			// Only version 1 is accepted; any other version throws before the strings are read.
			if ((v < 1) || (v > 1))
			{
				throw (new DhException ("Illegaal versienummer bij lezen van DhReVariabeleMapping"));
			}
			if (v >= 1)
			{
				mBron = Bestand.ReadString();
				mDoel = Bestand.ReadString();
			}
			base.Read (Bestand);		
		}
		/// <summary>
		/// Het object naar XML schrijven.
		/// </summary>
		/// <param name="ParentNode">De parentnode waaronder het XML-element hier een child van wordt.</param>
		public override void XmlWrite(XmlNode ParentNode)
		{
			XmlElement mNode = DhXml.XmlCreateElement(ParentNode, mKlasseNaam);
			DhXml.XmlWriteVersion(mNode, 1);
			base.XmlWrite (mNode);
			DhXml.XmlWriteAttribute(mNode, "Bron", mBron);
			DhXml.XmlWriteAttribute(mNode, "Doel", mDoel);
		}
		/// <summary>
		/// Het object uit XML lezen.
		/// </summary>
		/// <param name="Node">De node die naar het te lezen object wijst.</param>
		public override void XmlRead(XmlNode Node)
		{
			XmlElement mNode = DhXml.XmlGetElement(Node);
			Int32 mVersie = DhXml.XmlReadVersion(mNode, 1, mKlasseNaam);
			if (mVersie >= 1)
			{
				// The base is read from the first child element; Bron and Doel are attributes on
				// this element.
				base.XmlRead (mNode.ChildNodes[0]);
				mBron = DhXml.XmlReadString(mNode, "Bron", mKlasseNaam);
				mDoel = DhXml.XmlReadString(mNode, "Doel", mKlasseNaam);
			}
		}

		/// <summary>
		/// Het object naar de console dumpen.
		/// </summary>
		public override void Dump()
		{
			System.Console.Write("Object: ");
			System.Console.WriteLine("DhReVariabeleMapping");
			System.Console.Write("Bron: ");
			System.Console.WriteLine(mBron);
			System.Console.Write("Doel: ");
			System.Console.WriteLine(mDoel);
			base.Dump();
		}
		/// <summary>
		/// Schrijft dit object als tekst naar een TextWriter.
		/// </summary>
		/// <param name="Schrijver">De TextWriter.</param>
		/// <param name="Nivo">Het "inspring"-nivo dat gebruikt wordt bij eventuele sub-elementen.</param>
		public void Write(TextWriter Schrijver, Int32 Nivo)
		{
			// Text form: "Bron = Doel" on one indented line. For example, Bron "a" and Doel "b"
			// give "a = b".
			Schrijver.WriteTabs(Nivo, true);
			Schrijver.Write(mBron);
			Schrijver.Write(" = ");
			Schrijver.WriteLine(mDoel);
		}
	}

}
