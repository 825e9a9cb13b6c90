using System.IO;
using System;
using System.Xml;
using System.Runtime.InteropServices;
using LorsaLin;

namespace FenteNia
{
	/// <summary>
	/// Aantal Beslissingsregels.
	/// 
	/// De Copy-functie maakt een kopie van dit object en zet ObjectId etc. ook goed bij een toplevel object.
	/// De persistentie-functies kunnen het object naar/van een bestand/database/pakket wegschrijven/lezen.
	/// De Dump-functie dumpt de gegevens van dit object naar het scherm, handig voor soepele debug sessies.
	/// </summary>
	[ClassInterface(ClassInterfaceType.None)]
	public class DhReBeslissingsRegels : DhBasisObjectenLijst
	{
		/// <summary>
		/// The XML element name. XmlRead in the decision table finds this element by position, not
		/// by name.
		/// </summary>
		private const string mKlasseNaam = "FenteNia.DhReBeslissingsRegels";

		// constructors

		/// <summary>
		/// Default constructor.
		/// </summary>
		public DhReBeslissingsRegels()
			: base()
		{
		}

		/// <summary>
		/// Copy constructor.
		/// </summary>
		/// <param name="Objecten">Object waarvan de instanties gekopieerd moeten worden naar dit object.</param>
		public DhReBeslissingsRegels(DhReBeslissingsRegels Objecten)
			: base(Objecten)
		{
		}

		/// <summary>
		/// Constructor.
		/// </summary>
		/// <param name="Aantal">Aantal dat maximaal in dit object opgenomen zal worden.</param>
		public DhReBeslissingsRegels(int Aantal)
			: base(Aantal)
		{
		}

		// operator overloads
		// properties

		// methods

		/// <summary>
		/// Maakt een kopie van dit object.
		/// </summary>
		/// <returns>Een kopie van dit object.</returns>
		public override IDhBasisObject Copy()
		{
			return new DhReBeslissingsRegels(this);
		}

		/// <summary>
		/// Schrijft dit object naar een file.
		/// </summary>
		/// <param name="Bestand">Het file object waarnaar wordt geschreven.</param>
		public override void Write(BinaryWriter Bestand)
		{
			// versie
			int Versie = 1;
			Bestand.Write(Versie);
			// objecten
			base.Write(Bestand);
		}

		/// <summary>
		/// Leest dit object uit een file.
		/// </summary>
		/// <param name="Bestand">Het file object waaruit wordt gelezen.</param>
		public override void Read(BinaryReader Bestand)
		{
			// versie
			int Versie = Bestand.ReadInt32();
			// Only version 1 can be read.
			if (Versie < 1 || Versie > 1)
			{
				throw new DhException("Versienummer bij lezen van DhReBeslissingsRegels onjuist");
			}
			if (Versie >= 1)
			{
				// objecten
				base.Read(Bestand);
			}
			// Empty rows are dropped on every load, so a table can hold fewer rows after reading
			// than were written.
			VerwijderLegeRegels();
		}

		/// <summary>
		/// Schrijft dit object naar een node in het meegegeven xml node.
		/// </summary>
		/// <param name="ParentNode">XmlNode waarin dit object node wordt weggeschreven als element.</param>
		public override void XmlWrite(XmlNode ParentNode)
		{
			XmlElement node = DhXml.XmlCreateElement(ParentNode, mKlasseNaam);
			DhXml.XmlWriteVersion(node, 1);
			base.XmlWrite(node);
		}

		/// <summary>
		/// Leest dit object uit een node in het meegegeven xml node.
		/// </summary>
		/// <param name="Node">XmlNode vanwaar dit object node wordt uitgelezen als element.</param>
		public override void XmlRead(XmlNode Node)
		{
			XmlElement node = DhXml.XmlGetElement(Node);
			int Versie = DhXml.XmlReadVersion(node, 1, mKlasseNaam);
			if (Versie >= 1)
			{
				base.XmlRead(node.ChildNodes[0]);
			}
			// The XML path drops empty rows as well, so XML and binary loads give the same row
			// count.
			VerwijderLegeRegels();
		}

		/// <summary>
		/// Schrijft dit object voor debug-doeleinden naar het scherm.
		/// </summary>
		public override void Dump()
		{
			Console.Write("Object: ");
			Console.WriteLine("DhReBeslissingsRegels");
			Console.Write("BeslissingsRegels: ");
			base.Dump();
		}

		/// <summary>
		/// Schrijft dit object naar bestand.
		/// </summary>
		/// <param name="Schrijver">Bestand naar waaruit wordt geschreven.</param>
		/// <param name="Nivo">Aantal TAB's waarmee naar beneden wordt verschoven bij het schrijven.</param>
		public void Write(TextWriter Schrijver, int Nivo)
		{
			// Each row is written at the same indent. The caller passes one level deeper than the
			// table header.
			for (int i = 0; i < Count; i++)
			{
				this[i].Write(Schrijver, Nivo);
			}
		}

		/// <summary>
		/// Operator [] overload.
		/// </summary>
		/// <param name="Index">Instantie op deze positie</param>
		public new DhReBeslissingsRegel this[int Index]
		{
			get
			{
				return base[Index] as DhReBeslissingsRegel;
			}
			set
			{
				base[Index] = value;
			}
		}

		/// <summary>
		/// Operator [] overload.
		/// </summary>
		/// <param name="ObjectId">Instantie met dit ObjectId</param>
		public new DhReBeslissingsRegel this[Guid ObjectId]
		{
			get
			{
				return base[ObjectId] as DhReBeslissingsRegel;
			}
			set
			{
				base[ObjectId] = value;
			}
		}

		/// <value>De laatste instantie in de lijst. Null als de lijst leeg is.</value>
		public new DhReBeslissingsRegel Last
		{
			get
			{
				return base.Last as DhReBeslissingsRegel;
			}
			set
			{
				base.Last = value;
			}
		}

		/// <summary>
		/// Voegt een object toe aan het einde.
		/// </summary>
		/// <param name="Object">Het toe te voegen object.</param>
		public int Add(DhReBeslissingsRegel Object)
		{
			return base.Add(Object);
		}

		/// <summary>
		/// Voegt een hele range van dit type objecten toe het einde van deze lijst.
		/// </summary>
		/// <param name="Objecten">Het object waarvan de objecten worden toegevoegd.</param>
		public void AddRange(DhReBeslissingsRegels Objecten)
		{
			base.AddRange(Objecten);
		}

		/// <summary>
		/// Voegt een deel range van dit type objecten toe het einde van deze lijst.
		/// </summary>
		/// <param name="Objecten">Het object waarvan de objecten worden toegevoegd.</param>
		/// <param name="StartIndex">De StartIndex van de te kopieren objecten.</param>
		/// <param name="Aantal">Het aantal te kopieren objecten.</param>
		public void AddRange(DhReBeslissingsRegels Objecten, int StartIndex, int Aantal)
		{
			base.AddRange(Objecten, StartIndex, Aantal);
		}

		/// <summary>
		/// Voegt het meegegeven object in op de gegeven plek waardoor alle andere objecten met 1
		/// opschuiven en het laatste object verwijderd wordt.
		/// </summary>
		/// <param name="Index">De plek waarop het object wordt toegevoegd.</param>
		/// <param name="Object">Het object dat wordt toegevoegd.</param>
		public void Insert(int Index, DhReBeslissingsRegel Object)
		{
			base.Insert(Index, Object);
		}

		/// <summary>
		/// Voegt de gevraagde objecten in op de gegeven plek waardoor alle andere objecten schuiven en het
		/// laatste object of de laatste objecten worden verwijderd.
		/// </summary>
		/// <param name="Index">De plek waarop het object wordt toegevoegd.</param>
		/// <param name="Objecten">De objecten die worden toegevoegd.</param>
		/// <param name="StartIndex">De StartIndex van de toe te voegen objecten.</param>
		/// <param name="Aantal">Het aantal toe te voegen objecten.</param>
		public void InsertRange(int Index, DhReBeslissingsRegels Objecten, int StartIndex, int Aantal)
		{
			base.InsertRange(Index, Objecten, StartIndex, Aantal);
		}

		/// <summary>
		/// Verwijderd lege regels uit de tabel, ongeacht of dit wenselijk is.
		/// </summary>
		private void VerwijderLegeRegels()
		{
			// The loop runs backwards so that RemoveAt does not shift rows that have not been
			// checked yet.
			for (int i = Count - 1; i >= 0; i--)
			{
				if (this[i].IsLeeg)
				{
					RemoveAt(i);
				}
			}
		}
	}
}
