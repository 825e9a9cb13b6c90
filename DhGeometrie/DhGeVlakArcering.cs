using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using System.IO;
using System.Xml;
using System.Globalization;

using LorsaLin;

namespace DhGeometrie
{
	/// <summary>
	/// Geometrische vlakkenarcering in absolute coordinaten (op schaal 0), of ten opzichte van het vlak
	/// Zit verweven in de vlakkenstijl
	/// </summary>
	[System.Runtime.InteropServices.Guid("FAFAA957-837F-418B-8D86-A5CD56D0547B")]
	[System.Runtime.InteropServices.ClassInterface(System.Runtime.InteropServices.ClassInterfaceType.None)]
	public class DhGeVlakArcering : DhGeSchaalVlakStijl, IDhGeometrie.IDhGeVlakArcering
	{
		private DhGeLijnStijl mLijnStijl;
		private double mHoek;
		private bool mAssenstelselAbsoluut;
		private double mRepeteerParallel;
		private double mRepeteerLoodrecht;
		private double mStartX;
		private double mStartY;
		private bool mAfstandAbsoluut;
		
		private const string mKlasseNaam = "DhGeometrie.DhGeVlakArcering";
		
		/// <summary>
		/// Default constructor
		/// </summary>
		public DhGeVlakArcering()
			: base()
		{
			mLijnStijl = new DhGeLijnStijl();
			mHoek = 0.0;
			mRepeteerParallel = 0.0;
			// A default spacing of 1 satisfies the setter minimum, so a new hatch can be drawn at
			// once.
			mRepeteerLoodrecht = 1.0;
			mStartX = 0.0;
			mStartY = 0.0;
			mAssenstelselAbsoluut = true;
			mAfstandAbsoluut = false;
		}
		
		/// <summary>
		/// Kopieconstructor
		/// </summary>
		/// <param name="Object">Te kopieren object</param>
		public DhGeVlakArcering(DhGeVlakArcering Object)
			: base(Object)
		{
			// The line style is copied, so the copy and the source never share it.
			mLijnStijl = (DhGeLijnStijl)Object.mLijnStijl.Copy();
			mHoek = Object.mHoek;
			mRepeteerParallel = Object.mRepeteerParallel;
			mRepeteerLoodrecht = Object.mRepeteerLoodrecht;
			mStartX = Object.mStartX;
			mStartY = Object.mStartY;
			mAssenstelselAbsoluut = Object.mAssenstelselAbsoluut;
			mAfstandAbsoluut = Object.mAfstandAbsoluut;        
		}
		
		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="Set">Schaalset met op welke schalen het object zichtbaar is</param>
		public DhGeVlakArcering(DhGeSchaalSet Set)
			: base(Set)
		{
			mLijnStijl = new DhGeLijnStijl();
			mHoek = 0.0;
			mRepeteerParallel = 0.0;
			mRepeteerLoodrecht = 1.0;
			mStartX = 0.0;
			mStartY = 0.0;
			mAssenstelselAbsoluut = true;
			mAfstandAbsoluut = false;
		}

		/// <summary>
		/// Alleen-lezen read-only eigenschap met het type naam
		/// </summary>
		public override string TypeNaam
		{ get { return "Vlakarcering"; } }

		/// <summary>
		///  Lijnstijl van de lijnen
		/// </summary>
		public DhGeLijnStijl LijnStijl
		{
			get { return mLijnStijl; }
			// Null is replaced by an empty style, so mLijnStijl is never null for Equals, Write
			// and MaakArcering.
			set { mLijnStijl = value ?? new DhGeLijnStijl(); }
		}

		/// <summary>
		/// de hoek waaronder de arcering plaats vindt
		/// </summary>
		public double Hoek
		{
			get { return mHoek; }
			set { mHoek = value; }
		}

		/// <summary>
		/// Flag die aangeeft of het arceerpatroon van het object, of het assenstelsel van de gemeenschaap afhankelijk is.
		/// Op absoluut en niet absoluut.
		/// </summary>
		public bool AssenstelselAbsoluut
		{
			get { return mAssenstelselAbsoluut; }
			set { mAssenstelselAbsoluut = value; }
		}

		/// <summary>
		/// afstand ten behoeve van repeteren, de afstand van de arceringslijnen langs het specifieke object
		/// </summary>
		public double RepeteerParallel
		{
			get { return mRepeteerParallel; }
			set { mRepeteerParallel = value; }
		}
		
		/// <summary>
		/// afstand ten behoeve van repeteren, de afstand loodrecht op de arceringslijnen
		/// Mag niet nul zijn, er wordt abs van genomen.
		/// </summary>
		public double RepeteerLoodrecht
		{
			get { return mRepeteerLoodrecht; }
			set
			{
				value = Math.Abs(value);
				// Values below 0.1 are rejected, not only zero, and negative input is made
				// positive first. A spacing near zero would make the line count in MaakArcering
				// explode.
				if (value < 0.1) // bij een nulafstand zou eindeloze lus ontstaan in DhGeVlakArcering.MaakArcering()
					throw new DhException("Loodrechte repeteerafstand van arcering mag niet nul zijn");
				mRepeteerLoodrecht = value;
			}
		}

		/// <summary>
		/// Startafstand in de richting parallel aan de arceringslijnen
		/// </summary>
		public double StartX
		{
			get { return mStartX; }
			set { mStartX = value; }
		}

		/// <summary>
		/// Startafstand in de richting loodrecht op de arceringslijnen
		/// </summary>
		public double StartY
		{
			get { return mStartY; }
			set { mStartY = value; }
		}
		
		/// <summary>
		/// Flag die aanduidt dat de arcering op een absolute afstand moet op een kaart, er wordt dus op een afstand op de kaart gearceerd.
		/// Dus de dikte B is een absolute afstand op de kaart in plaats van op schaal 0.
		/// </summary>
		public bool AfstandAbsoluut
		{
			get { return mAfstandAbsoluut; }
			set { mAfstandAbsoluut = value; }
		}

		/// <summary>
		/// Test op gelijkheid met het gegeven object
		/// </summary>
		/// <param name="obj">Te vergelijken object</param>
		/// <returns>True als de objecten gelijk zijn</returns>
		public override bool Equals(object obj)
		{
			if (obj is DhGeVlakArcering)
			{
				DhGeVlakArcering LObject = obj as DhGeVlakArcering;
				if (!LObject.mLijnStijl.Equals(mLijnStijl))
					return false;
				if (LObject.mHoek != mHoek)
					return false;
				if (LObject.mAssenstelselAbsoluut != mAssenstelselAbsoluut)
					return false;
				if (LObject.mRepeteerParallel != mRepeteerParallel)
					return false;
				if (LObject.mRepeteerLoodrecht != mRepeteerLoodrecht)
					return false;
				if (LObject.mStartX != mStartX)
					return false;
				if (LObject.mStartY != mStartY)
					return false;
				if (LObject.mAfstandAbsoluut != mAfstandAbsoluut)
					return false;
				// Own fields are compared first and the base last, so a difference in them returns
				// early.
				return base.Equals(obj); 
			}
			else
				return false;
		}

		/// <summary>
		/// Hashcode functie voor compatibiliteit bij overschrijven Equals()
		/// </summary>
		/// <returns>Hashcode</returns>
		public override int GetHashCode()
		{
			// Equal objects also have equal base data, so hashing only the base stays consistent
			// with Equals.
			return base.GetHashCode();
		}

		/// <summary>
		/// Controleert of het object geometrisch dezelfde is als het gegeven object. 
		/// Er worden geen details van interne structuur controleert, alleen de zichtbare inhoud.
		/// </summary>
		/// <param name="GeometrieObject">Object om mee te vergelijken</param>
		/// <param name="Verschillen">Container met resultaten die aangeeft wat anders is</param>
		/// <returns>True als de objecten gelijk zijn</returns>
		public override bool GeometrieEquals(DhGeObject GeometrieObject, LorsaLin.DhResultaten Verschillen)
		{
			if (!(GeometrieObject is DhGeVlakArcering))
				return DoVerschilGevondenFunctie(new LorsaLin.DhResultaat("Stijltype", this), Verschillen);

			DhGeVlakArcering LObject = GeometrieObject as DhGeVlakArcering;

			if (!mLijnStijl.GeometrieEquals(LObject.LijnStijl, Verschillen))
				if (!DoVerschilGevondenFunctie(new LorsaLin.DhResultaat("Lijnstijl", this), Verschillen))
					return false;

			// All numeric fields are compared with the same angle tolerance, distances included.
			if (Math.Abs(mHoek - LObject.mHoek) > DhGeRichting.HoekTolerantie)
				if (!DoVerschilGevondenFunctie(new LorsaLin.DhResultaat("Hoek", this), Verschillen))
					return false;

			if (Math.Abs(mRepeteerParallel - LObject.mRepeteerParallel) > DhGeRichting.HoekTolerantie)
				if (!DoVerschilGevondenFunctie(new LorsaLin.DhResultaat("Repeteerafstand parallel", this), Verschillen))
					return false;

			if (Math.Abs(mRepeteerLoodrecht - LObject.mRepeteerLoodrecht) > DhGeRichting.HoekTolerantie)
				if (!DoVerschilGevondenFunctie(new LorsaLin.DhResultaat("Repeteerafstand loodrecht", this), Verschillen))
					return false;

			if (Math.Abs(mStartX - LObject.mStartX) > DhGeRichting.HoekTolerantie)
				if (!DoVerschilGevondenFunctie(new LorsaLin.DhResultaat("Start in x-richting", this), Verschillen))
					return false;

			if (Math.Abs(mStartY - LObject.mStartY) > DhGeRichting.HoekTolerantie)
				if (!DoVerschilGevondenFunctie(new LorsaLin.DhResultaat("Start in y-richting", this), Verschillen))
					return false;

			if (mAssenstelselAbsoluut != LObject.mAssenstelselAbsoluut)
				if (!DoVerschilGevondenFunctie(new LorsaLin.DhResultaat("Assenstelsel absoluut", this), Verschillen))
					return false;

			if (mAfstandAbsoluut != LObject.mAfstandAbsoluut)
				if (!DoVerschilGevondenFunctie(new LorsaLin.DhResultaat("Afstand absoluut", this), Verschillen))
					return false;

			return base.GeometrieEquals(GeometrieObject, Verschillen);
		}

		/// <summary>
		/// Copy functie
		/// </summary>
		/// <returns>Nieuw object met de zelfde mogelijkheden</returns>
		public override object Copy()
		{
			return new DhGeVlakArcering((DhGeVlakArcering)this);
		}

		#region Serialisatie
#pragma warning disable 0419, 1573, 1591
	
		/// <summary>
		/// Schrijft DhGeometrie object in een Binair bestand
		/// </summary>
		/// <param name="Bestand">Bestand waarin object geschreven moet worden</param>
		public override void Write(System.IO.BinaryWriter Bestand)
		{
			// Raise this number and add a branch in Read whenever the written field order or set
			// changes.
			int LVersie = 5;
			Bestand.Write(LVersie);

			mLijnStijl.Write(Bestand);
			Bestand.Write(mHoek);
			Bestand.Write(mRepeteerParallel);
			Bestand.Write(mRepeteerLoodrecht);
			Bestand.Write(mStartX);
			Bestand.Write(mStartY);
			Bestand.Write(mAssenstelselAbsoluut);
			Bestand.Write(mAfstandAbsoluut);
			
			// Base data is written after the own fields, and Read depends on that order.
			base.Write(Bestand);
		}
		
		/// <summary>
		/// Leest geserialiseerd object uit een bestand
		/// </summary>
		/// <param name="Bestand">Bestand waaruit het object gelezen moet worden</param>
		public override void Read(System.IO.BinaryReader Bestand)
		{
			int LVersie = Bestand.ReadInt32();
			// Versions 1 to 5 are accepted. The reads below must follow the field order of Write
			// exactly, with base data last.
			if ((LVersie < 1) || (LVersie > 5))
				throw new LorsaLin.DhException("Versienummer bij lezen van DhGeVlakArcering onjuist");

			if (LVersie >= 1)
			{
				mLijnStijl.Read(Bestand);
				mHoek = Bestand.ReadDouble();
			}
			if (LVersie >= 5)
			{
				mRepeteerParallel = Bestand.ReadDouble();
				mRepeteerLoodrecht = Bestand.ReadDouble();
				mStartX = Bestand.ReadDouble();
				mStartY = Bestand.ReadDouble();
			}
			else if (LVersie == 4)
			{
				mRepeteerLoodrecht = Bestand.ReadDouble();
				mRepeteerParallel = Bestand.ReadDouble();
				mStartY = Bestand.ReadDouble(); // (de x en y waren omgedraaid...)
				mStartX = Bestand.ReadDouble();
			}
			else // voor #1604: lees alleen nog de losse x en y-parameter uit.
			{
				double LwAfstand = Bestand.ReadDouble(); // (LwAfstand was gedefinieerd als loodrecht op de archeerlijnbundel)
				// The old single distance is split into components using the stored angle. For
				// example, distance 2 at angle 0 gives parallel 0 and perpendicular 2.
				mRepeteerParallel = LwAfstand * Math.Sin(mHoek);
				mRepeteerLoodrecht = LwAfstand * Math.Cos(mHoek);
				// aardse rompslomp:
				if (Math.Abs(mRepeteerParallel) < DhGeRichting.HoekTolerantie)
					mRepeteerParallel = 0.0;
				// These fields are set directly, so the 0.1 minimum of the RepeteerLoodrecht
				// setter is not applied. The spacing is only kept away from exact zero here.
				if (Math.Abs(mRepeteerLoodrecht) < DhGeRichting.HoekTolerantie)
					mRepeteerLoodrecht = DhGeRichting.HoekTolerantie;

				double LwY = Bestand.ReadDouble(); // (LwY was gedefinieerd als parallel aan de archeerlijnbundel)
				// The old single start value is split by the same sine/cosine rule as the
				// distance.
				mStartX = LwY * Math.Sin(mHoek);
				mStartY = LwY * Math.Cos(mHoek);
				// aardse rompslomp:
				if (Math.Abs(mStartX) < DhGeRichting.HoekTolerantie)
					mStartX = 0.0;
				if (Math.Abs(mStartY) < DhGeRichting.HoekTolerantie)
					mStartY = 0.0;
			}

			if (LVersie >= 1)
				mAssenstelselAbsoluut = Bestand.ReadBoolean();

			// Before version 3 the flag did not exist and defaults to false.
			if (LVersie >= 3)
				mAfstandAbsoluut = Bestand.ReadBoolean();
			else
				mAfstandAbsoluut = false;

			// Base-class data exists only from version 2 on. Older streams leave the scale set of
			// the constructor.
			if (LVersie >= 2)
				base.Read(Bestand);
		}

		/// <summary>
		/// Schrijft de inhoud van het object weg als XML
		/// </summary>
		/// <param name="ParentNode">XML-Element waarin het nieuwe element hangen moet</param>
		public override void XmlWrite (System.Xml.XmlNode ParentNode)
		{
			System.Xml.XmlElement LElement = DhXml.XmlCreateElement(ParentNode, mKlasseNaam);
			// Version 3 is the layout with separate parallel/perpendicular distances and start
			// values, as read by the first branch of XmlRead.
			DhXml.XmlWriteVersion(LElement, 3);
			
			base.XmlWrite(LElement);

			DhXml.XmlWriteAttribute(LElement, "ArceerHoek", mHoek);
			DhXml.XmlWriteAttribute(LElement, "HoekAbsoluut", mAssenstelselAbsoluut);
			DhXml.XmlWriteAttribute(LElement, "ArceerAfstandX", mRepeteerParallel);
			DhXml.XmlWriteAttribute(LElement, "ArceerAfstandY", mRepeteerLoodrecht);
			DhXml.XmlWriteAttribute(LElement, "ArceerStartX", mStartX);
			DhXml.XmlWriteAttribute(LElement, "ArceerStartY", mStartY);
			DhXml.XmlWriteAttribute(LElement, "AfstandAbsoluut", mAfstandAbsoluut);
			
			System.Xml.XmlElement LlElement;

			LlElement = DhXml.XmlCreateElement(LElement, "LijnStijl");
			mLijnStijl.XmlWrite(LlElement);
		}
		
		/// <summary>
		/// Leest de inhoud van het object vanuit een XML-Documentsegment
		/// </summary>
		/// <param name="Node">XMl-Kind-Node waarin het object ge&#239;mporteerd moet worden</param>
		public override void XmlRead (System.Xml.XmlNode Node)
		{
			System.Xml.XmlElement LElement = DhXml.XmlGetElement(Node); 
			int LVersie = DhXml.XmlReadVersion(LElement, 3, mKlasseNaam);

			if (LVersie >= 1)
			{
				// Base data is read from the first child node. XmlWrite writes the base element
				// before the LijnStijl element, which keeps it first.
				base.XmlRead(LElement.ChildNodes[0]);

				mHoek = DhXml.XmlReadDouble(LElement, "ArceerHoek", mKlasseNaam);
				mAssenstelselAbsoluut = DhXml.XmlReadBool(LElement, "HoekAbsoluut", mKlasseNaam);
				mAfstandAbsoluut = DhXml.XmlReadBool(LElement, "AfstandAbsoluut", mKlasseNaam);

				int LlNode;
				System.Xml.XmlElement LlElement;
				
				// The line style is replaced by an empty one, so a missing LijnStijl element gives
				// an empty style, not the old one.
				mLijnStijl = new DhGeLijnStijl();
				LlNode = LorsaLin.DhXml.XmlFindNode(LElement, "LijnStijl");
				if (LlNode >= 0)
				{
					LlElement = LorsaLin.DhXml.XmlGetElement(LElement, LlNode, "LijnStijl", mKlasseNaam);
					mLijnStijl.XmlRead(LlElement.ChildNodes[0]);
				}
			}

			if (LVersie >= 3)
			{
				mRepeteerParallel = DhXml.XmlReadDouble(LElement, "ArceerAfstandX", mKlasseNaam);
				mRepeteerLoodrecht = DhXml.XmlReadDouble(LElement, "ArceerAfstandY", mKlasseNaam);
				mStartX = DhXml.XmlReadDouble(LElement, "ArceerStartX", mKlasseNaam);
				mStartY = DhXml.XmlReadDouble(LElement, "ArceerStartY", mKlasseNaam);
			}
			else if (LVersie == 2)
			{
				mRepeteerLoodrecht = DhXml.XmlReadDouble(LElement, "ArceerAfstandX", mKlasseNaam);
				mRepeteerParallel = DhXml.XmlReadDouble(LElement, "ArceerAfstandY", mKlasseNaam);
				mStartY = DhXml.XmlReadDouble(LElement, "ArceerStartX", mKlasseNaam); 
				// bij v#=2 waren de x- en y-richtingen onderling omgedraaid
				mStartX = DhXml.XmlReadDouble(LElement, "ArceerStartY", mKlasseNaam);
			}
			else // pre #1604: lees alleen nog de losse x en y-parameter uit.
			{
				double LwAfstand = DhXml.XmlReadDouble(LElement, "ArceerAfstand", mKlasseNaam); // (LwAfstand was gedefinieerd als loodrecht op de archeerlijnbundel)
				mRepeteerParallel = LwAfstand * Math.Sin(mHoek);
				mRepeteerLoodrecht = LwAfstand * Math.Cos(mHoek);
				// aardse rompslomp:
				if (Math.Abs(mRepeteerParallel) < DhGeRichting.HoekTolerantie)
					mRepeteerParallel = 0.0;
				if (Math.Abs(mRepeteerLoodrecht) < DhGeRichting.HoekTolerantie)
					mRepeteerLoodrecht = DhGeRichting.HoekTolerantie;

				double LwY = DhXml.XmlReadDouble(LElement, "ArceerStart", mKlasseNaam); // (LwY was gedefinieerd als parallel aan de archeerlijnbundel)
				mStartX = LwY * Math.Sin(mHoek);
				mStartY = LwY * Math.Cos(mHoek);
				// aardse rompslomp:
				if (Math.Abs(mStartX) < DhGeRichting.HoekTolerantie)
					mStartX = 0.0;
				if (Math.Abs(mStartY) < DhGeRichting.HoekTolerantie)
					mStartY = 0.0;
			}
		}
		
#pragma warning restore 0419, 1573, 1591
		#endregion
	
		/// <summary>
		/// Dump contents to Console
		/// </summary>
		public override void Dump()
		{
			Console.Write("Object: ");
			Console.WriteLine("DhGeVlakArcering");
			Console.Write("Lijn stijl: ");
			mLijnStijl.Dump();
			Console.Write("Hoek: ");
			Console.WriteLine(mHoek);
			Console.Write("Assenstelsel Absoluut: ");
			Console.WriteLine(mAssenstelselAbsoluut);
			Console.Write("Start: ");
			Console.Write(mStartX);
			Console.Write("; ");
			Console.WriteLine(mStartY);
			Console.Write("Repeteer: ");
			Console.Write(mRepeteerParallel);
			Console.Write("; ");
			Console.WriteLine(mRepeteerLoodrecht);
			Console.Write("Afstand Absoluut: ");
			Console.WriteLine(mAfstandAbsoluut);
			
			base.Dump();
		}

		/// <summary>
		/// BoomViewerInfo getter voor BoomViewer van DhEditor
		/// </summary>
		public override string BoomViewerInfo
		{
			get
			{
				StringBuilder LString = new StringBuilder();
				LString.Append("Arcering: ");
				LString.Append(base.BoomViewerInfo);
				LString.Append("; Hoek: ");
				LString.Append(mHoek);
				LString.AppendLine();
				LString.Append("Repeteerafstand (x; y): (");
				LString.Append(mRepeteerParallel);
				LString.Append("; ");
				LString.Append(mRepeteerLoodrecht);
				LString.Append("); Start (x; y): (");
				LString.Append(mStartX);
				LString.Append("; ");
				LString.Append(mStartY);
				LString.Append(")");
				LString.AppendLine();
				LString.Append("Assenstelsel absoluut: ");
				LString.Append(mAssenstelselAbsoluut);
				LString.Append("; Afstand absoluut: ");
				LString.Append(mAfstandAbsoluut);
				LString.AppendLine();
				LString.Append("Lijnstijl van arcering: ");
				LString.Append(mLijnStijl.BoomViewerInfo);
				
				return LString.ToString();
			}
		}

		/// <summary>
		/// Genereer de arcering geometrie uit het vlak
		/// </summary>
		/// <returns>Geometrie object met de berekende arcering</returns>
		public DhGeMultilijn MaakArcering(Int32 Schaal, DhGeBasisVlak Vlak, DhGePolygoon Buitenkant, DhGePolygonen Gaten)
		{			
			// Alleen platte vlakken kunnen gearceerd worden
			if (!(Vlak is DhGeBasisVlakPlat))
				throw new DhException("Er wordt geprobeerd een arcering te maken voor een gekromd vlak");
				
			double LRepeteerLoodrecht = mRepeteerLoodrecht;
			double LStartX = mStartX;
			double LStartY = mStartY;
	
			// Schaal de afstanden indien gevraagd
			if (mAfstandAbsoluut)
			{
				// This is the ratio of the requested scale to scale 0. Spacing and start offset
				// are multiplied by it so they stay a fixed distance on the map. For example, a
				// ratio of 500/100 = 5 turns a spacing of 2 into 10. RepeteerParallel is not
				// scaled here.
				double LwSchaalFactor = DhGeSchaalSet.GeefSchaal(Schaal) / DhGeSchaalSet.GeefSchaal(0);
				LRepeteerLoodrecht = LRepeteerLoodrecht * LwSchaalFactor;
				LStartX = LStartX * LwSchaalFactor;
				LStartY = LStartY * LwSchaalFactor;
			}

			// Bedoeling van transformaties is vlak te transformeren zodat het niet afhankelijk is van de oriëntatie en positie.

			// Bepaal transformatie naar het assenstelsel van de arcering
			DhGeTransformatie LTransformeerVlak;
			if (mAssenstelselAbsoluut)
				LTransformeerVlak = new DhGeTransformatie(((DhGeBasisVlakPlat)Vlak).NaarGlobaal);
			else
				LTransformeerVlak = new DhGeTransformatie();
			
			// Translating before rotating puts the start offset in the frame of the plane, not the
			// rotated frame. Swapping these two steps would move the grid origin along the rotated
			// axes.
			LTransformeerVlak.Verplaats(new DhGePunt(-LStartX, - LStartY, 0.0));
			// The frame is rotated by minus the angle, so hatch lines become horizontal lines y =
			// constant. That is what Snij relies on.
			LTransformeerVlak.RoteerZ(-mHoek);

			// The inverse maps the intersection points, found in the rotated frame, back to the
			// coordinates of the input polygon.
			DhGeTransformatie LTransformeerPunten = LTransformeerVlak.Inverteer();

			// Transformeer kopie van de buitenkantpolygoon naar LTransformeerVlak
			DhGePolygoon LKaderPolygoon = new DhGePolygoon(Buitenkant);
			LKaderPolygoon.Transformeer(LTransformeerVlak);

			// Bepaal de parameters voor de RegelBundel in het gedraaide assenstelsel
			DhGeBoundingBox LKaderBoundingBox = LKaderPolygoon.BoundingBox;
			// The first hatch line sits on the smallest multiple of the spacing at or above YMin,
			// so the grid is anchored to the rotated origin, not to the polygon. For example, YMin
			// -2.5, YMax 7.2 and spacing 2 give Y0 = -2.
			double LNauwkeurigeY0 = Math.Ceiling(LKaderBoundingBox.YMin / LRepeteerLoodrecht) * LRepeteerLoodrecht;
			// This counts the multiples of the spacing inside [YMin, YMax]. With the numbers
			// above, floor(3.6)*2 = 6, and (6 - -2)/2 + 1 gives 5 lines, at -2, 0, 2, 4 and 6. If
			// no multiple falls inside, the count is 0 and no lines are made.
			int LAantal = Convert.ToInt32((Math.Floor(LKaderBoundingBox.YMax / LRepeteerLoodrecht) * LRepeteerLoodrecht - LNauwkeurigeY0) / LRepeteerLoodrecht) + 1;

			// Genereer array met arceringspunten
			ArrayList LPuntenArray = new ArrayList(LAantal);
			for (int i = 0; i < LAantal; i++)
			{
				LPuntenArray.Add(new DhGePunten());
			}
			
			// Zoek per arceringslijn-segment het snijpunt
			for (int i = 0; i < LKaderPolygoon.Count; i++)
			{
				Snij(LKaderPolygoon[i], LNauwkeurigeY0, LRepeteerLoodrecht, LPuntenArray);
				
			}
			// Zoek per arceringslijn-gat het snijpunt
			for (int i = 0; i < Gaten.Count; i++)
			{
				DhGePolygoon LPolygoon = new DhGePolygoon(Gaten[i]);
				LPolygoon.Transformeer(LTransformeerVlak);

				for(int j=0;j<LPolygoon.Count;j++)
				{
					Snij(LPolygoon[j], LNauwkeurigeY0, LRepeteerLoodrecht, LPuntenArray);
				}
			}

			// Sorteer de snijpunten per arceringslijn
			for (int i = 0; i < LAantal; i++)
			{
				DhGePunten LPunten = (DhGePunten)LPuntenArray[i];
				if (LPunten.Count > 1)
				{
					List<double> LPunt = new List<double>(LPunten.Count);

					for (int j = 0; j < LPunten.Count; j++)
						LPunt.Add(LPunten[j].x);

					// Sorting by x in the rotated frame orders the points along the horizontal
					// hatch line. This has to happen before the back-transformation in the next
					// loop.
					LPunten.Sort(LPunt);
				}
			}

			// Transformeer lijnstukken en uitprikken van punten die dubbel in polygoon liggen 
			DhGeMultilijn LMultilijn = new DhGeMultilijn(mLijnStijl);

			for (int i = 0; i < LAantal; i++)
			{
				DhGePunten LPunten = (DhGePunten)LPuntenArray[i];
				// After this point the intersection points are back in input coordinates. The
				// later duplicate check and the midpoint test against Buitenkant and Gaten
				// therefore work on the untransformed polygons.
				LTransformeerPunten.Transformeer(LPunten);
				
				bool LWijziging = false;
	
				// Eerst uitpikken van dubbelen, dan pas arceringslijnen maken ipv andersom
				// om het probleem van de arceringslijnen in vlakken met gaten te verhelpen.
				int j = 0;
				// Only neighbouring equal points are merged, so the points must be sorted along
				// the line first. Duplicates come from a hatch line passing exactly through a
				// shared vertex, or from the doubled tangent point in Snij.
				while (j < LPunten.Count - 1)
				{
					if(LPunten[j].Equals(LPunten[j+1]))
					{
						LWijziging = true;
						LPunten.RemoveAt(j+1);
					}
					else
						j++;
				}
								
				// Once a point was merged, simple even/odd pairing is no longer reliable. Instead,
				// each consecutive pair is kept only if its midpoint lies inside the outer polygon
				// and outside every hole.
				if(LWijziging == true)
				{
					for(int k=0;k< LPunten.Count-1;k++)
					{
						// Zit het midden van het lijnstuk binnen de buitenkantpolygoon en buiten gaten?
						DhGePunt LMidden = 0.5 * (LPunten[k] + LPunten[k+1]);
							
						bool LInVlak = Buitenkant.PuntIn(LMidden, false);
						for(int m=0;LInVlak==true && m<Gaten.Count;m++)
						{
							if(Gaten[m].PuntIn(LMidden, false) == true)
								LInVlak = false;
						}
						if(LInVlak==true)
						{
							LMultilijn.Add((DhGePunt)LPunten[k].Copy());
							LMultilijn.Add((DhGePunt)LPunten[k+1].Copy());
						}
					}
				}
				else
				{
				
					// Schrap het laatste punt als het oneven is 
					if (LPunten.Count % 2 == 1)
						LPunten.RemoveLast();

					// The points are added flat. Each consecutive two form one hatch segment of
					// the multiline.
					LMultilijn.AddRange(LPunten);
				}
			}
			
			return LMultilijn;
		}

		/// <summary>
		/// Serialiseer de geometrie naar een pat-formaat
		/// http://www.autodesk.com/techpubs/autocad/acad2000/dxf/hatch_pat_file_format.htm
		/// </summary>
		/// <param name="VlakArceringen">de lijstvan arceringen</param>
		/// <param name="Naam">Naam van het patroon</param>
		/// <param name="Beschrijving">Beschrijving van het patroon</param>
		/// <param name="Schaal">Schaal waarop de arceringen actief moeten zijn</param>
		/// <returns>De inhoud van het pat-bestand</returns>
		public static string SerialiseerNaarPAT(List<DhGeVlakArcering> VlakArceringen, string Naam, string Beschrijving, Int32 Schaal)
		{
			// Bepaal of de vlakarceringen überhaupt op deze schaal actief zijn
			if (VlakArceringen == null || VlakArceringen.Count == 0)
				throw new DhException("Geen vlakarceringen aangeleverd");
			bool LOke = false;
			foreach(DhGeVlakArcering x in VlakArceringen)
			{
				// This is only a quick check that at least one hatch is visible at the requested
				// scale before any text is built.
				if(x.SchaalSet[Schaal])
				{
					LOke = true;
					break;
				}
			}
			if (!LOke)
				throw new DhException("Geen vlakarcering actief op gegeven schaal");

			StringBuilder LBuilder = new StringBuilder();

			// De kopregel wordt op 80 karakters afgekapt;
			// de volledige beschrijving komt dan in een commentaarregel.
			string LHoofding = string.Format("*{0}, {1}", string.IsNullOrWhiteSpace(Naam) ? "UNNAMED" : Naam, string.IsNullOrWhiteSpace(Beschrijving) ? "no discription" : Beschrijving);
			// The header line is cut to 80 characters. The full description then follows in a
			// comment line, which readers of this format skip.
			if (LHoofding.Length > 80)
			{
				LBuilder.AppendLine(LHoofding.Substring(0, 80));
				LBuilder.AppendLine("; Volledige beschrijving: " + Beschrijving);
			}
			else
				LBuilder.AppendLine(LHoofding);
			
			int LActieveStijlen = 0;
			foreach(DhGeVlakArcering LwVlakArcering in VlakArceringen)
			{
				// Hatches not active at this scale or without a line style are skipped. Only the
				// dash pattern of the first line style is written.
				if(LwVlakArcering.SchaalSet[Schaal] && LwVlakArcering.LijnStijl.Count > 0)
				{
					// Angle, start X/Y and spacing parallel/perpendicular, in that order.
					// Invariant formatting keeps the decimal separator a point, so it cannot clash
					// with the comma field separator.
					LBuilder.AppendFormat(CultureInfo.InvariantCulture.NumberFormat,
						"{0:0.##},{1:0.###},{2:0.###},{3:0.###},{4:0.###}",
						DhGeRichting.RadNaarGrad(LwVlakArcering.Hoek),
						LwVlakArcering.StartX,
						LwVlakArcering.StartY,
						LwVlakArcering.RepeteerParallel,
						LwVlakArcering.RepeteerLoodrecht);

					// schrijf lijn-patroon (bij streep-stippel-streep etc) weg
					double[] Lpatroon = LwVlakArcering.LijnStijl[0].LijnPatroon;
					if (Lpatroon != null)
					{
						for (int i = 0; i < Lpatroon.Length; i++)
						{
							LBuilder.AppendFormat(CultureInfo.InvariantCulture.NumberFormat,
								",{0:0.######}",
								Lpatroon[i]);
						}
					}
					LBuilder.AppendLine();
					LActieveStijlen++;
				}
			}
			// Active hatches that all lack a line style end up here.
			if (LActieveStijlen == 0)
				throw new DhException("Arceerpatroon bevat geen patroonregels");
				
			return LBuilder.ToString();
		}

		/// <summary>
		/// Serialiseer de geometrie naar een pat-formaat
		/// http://www.autodesk.com/techpubs/autocad/acad2000/dxf/hatch_pat_file_format.htm
		/// </summary>
		/// <returns>De inhoud van het pat-bestand</returns>
		private string SerialiseerNaarPAT(string Naam, string Beschrijving, Int32 Schaal)
		{
			return DhGeVlakArcering.SerialiseerNaarPAT(new List<DhGeVlakArcering>() { this }, Naam, Beschrijving, Schaal);
		}

		/// <summary>
		/// Laad de geometrie van een pat-formaat
		/// </summary>
		/// <param name="Inhoud">De pat-bestandsinhoud</param>
		/// <param name="SchaalSet">De schalenset voor de vlakarcering(en) die aangemaakt zullen worden</param>
		/// <param name="Factor">De factor waarmee de afstanden geschaald worden</param>
		/// <returns>een lijst van vlakarceringen</returns>
		public static List<DhGeVlakArcering> DeserialiseerVanPAT(string Inhoud, DhGeSchaalSet SchaalSet, double Factor = 1)
		{
			// The factor must be at least 0.001. Zero and negative factors are refused.
			double LMinFactor = 0.001;
			if (Factor < LMinFactor)
				throw new DhException("De schalingsfactor moet positief zijn");

			if (string.IsNullOrWhiteSpace(Inhoud))
				throw new DhException("Het pat-bestand bevat geen patroon");
			// Only the first pattern in the text is read. Everything from the second asterisk on
			// is cut off.
			int HackEnId = Inhoud.IndexOf('*');
			if (HackEnId == -1)
				throw new DhException("Geen patroonnaam in pat-bestand aangetroffen");
			HackEnId = Inhoud.IndexOf('*', HackEnId + 1);
			if (HackEnId != -1)
				Inhoud = Inhoud.Substring(0, HackEnId);
			// Both CRLF and LF endings are split. Empty entries are removed, so blank lines
			// vanish.
			List<string> LScheidingsTeken = new List<string>() { "\r\n", "\n", Environment.NewLine };
			List<string> LRegels = new List<string>(Inhoud.Split(LScheidingsTeken.ToArray(), StringSplitOptions.RemoveEmptyEntries));

			// strip commentaar from input
			for (int i = LRegels.Count - 1; i >= 0; i--)
			{
				string LRegel = LRegels[i];
				HackEnId = LRegel.IndexOf(';');
				if (HackEnId != -1)
				{
					LRegel = LRegel.Substring(0, HackEnId);
					LRegels[i] = LRegel;
				}
				if (string.IsNullOrWhiteSpace(LRegel))
					LRegels.RemoveAt(i);
			}

			// At least the header and one pattern line are needed.
			if (LRegels.Count < 2)
				throw new DhException("Het pat-bestand bevat te weinig regels");

			// now do the decoding of the patterns
			List<DhGeVlakArcering> LVlakArceringList = new List<DhGeVlakArcering>();
			string LHoofding = LRegels[0].TrimStart();
			if (!LHoofding.StartsWith("*"))
				throw new DhException("De patroonnaam in pat-bestand begint niet met een asterisk");
			
			for (int i = 1; i < LRegels.Count; i++)
			{
				// Empty fields, as from ",,", are skipped, which shifts the remaining values to
				// earlier positions.
				string[] LFragmenten = LRegels[i].Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
				if (LFragmenten.Length >= 5)
				{
					List<double> LDoubleFragmenten = new List<double>();
					foreach(string x in LFragmenten)
					{
						double hackEnId;
						// One unparsable field drops the whole line silently. Parsing is
						// invariant, so the decimal separator is always a point.
						if (!double.TryParse(x, NumberStyles.Float, CultureInfo.InvariantCulture.NumberFormat, out hackEnId))
						{
							LDoubleFragmenten = null;
							break;
						}
						LDoubleFragmenten.Add(hackEnId);
					}
					
					// Indien eerste vijf waarden aanwezig, zit erna eventueel nog streep-stippel-informatie (zie #2489)
					if (LDoubleFragmenten != null && LDoubleFragmenten.Count >= 5)
					{
						// Maak nieuwe vlakarcering aan
						DhGeVlakArcering LVlakArcering = new DhGeVlakArcering();
						LVlakArcering.SchaalSet = new DhGeSchaalSet(SchaalSet);

						// zet lijnstijl
						DhGeSchaalLijnStijl LSchaalLijnStijl = new DhGeSchaalLijnStijl(new DhGeSchaalSet(true));
						LVlakArcering.LijnStijl.Add(LSchaalLijnStijl);

						// zet de overige parameters
						LVlakArcering.Hoek = DhGeRichting.GradNaarRad(LDoubleFragmenten[0]);
						LVlakArcering.StartX = LDoubleFragmenten[1] * Factor;
						LVlakArcering.StartY = LDoubleFragmenten[2] * Factor;
						LVlakArcering.RepeteerParallel = LDoubleFragmenten[3] * Factor;
						// The setter throws if the scaled spacing is below 0.1, which aborts the
						// whole read.
						LVlakArcering.RepeteerLoodrecht = LDoubleFragmenten[4] * Factor;

						// lees lijn-patroon (bij streep-stippel-streep etc) in en schaal wanneer nodig
						if (LDoubleFragmenten.Count > 5)
						{
							double[] LLijnPatroon = LDoubleFragmenten.GetRange(5, LDoubleFragmenten.Count - 5).ToArray();
							for (int j = 0; j < LLijnPatroon.Length; j++)
								LLijnPatroon[j] = LLijnPatroon[j] * Factor;
							LSchaalLijnStijl.LijnPatroon = LLijnPatroon;
						}

						// en voeg toe aan de lijst
						LVlakArceringList.Add(LVlakArcering);
					}
				}
			}

			if (LVlakArceringList.Count == 0)
				throw new DhException("Geen geldige patroonregels in pat-bestand");

			return LVlakArceringList;
		}
					  
		/// <summary>
		/// Snij segment met arceringslijnengroep
		/// </summary>
		/// <param name="Segment">Te snijden segment</param>
		/// <param name="Start">afstand van y waar eerste lijn getekend moet worden</param>
		/// <param name="Afstand">afstand tussen de lijnarceringslijnen</param>
		/// <param name="PuntenArray">Snijpunten per arceringslijn</param>
		private static void Snij(DhGeSegment Segment, double Start, double Afstand, ArrayList PuntenArray)
		{
			if (Segment is DhGeLijnSegment)
				Snij((DhGeLijnSegment)Segment, Start, Afstand, PuntenArray);
			else if (Segment is DhGeBoogSegment)
				Snij((DhGeBoogSegment)Segment, Start, Afstand, PuntenArray);
			else if (Segment is DhGeEllipsSegment)
				Snij((DhGeEllipsSegment)Segment, Start, Afstand, PuntenArray);
			else
				throw new DhException("Onbekend segmenttype");
		}

		/// <summary>
		/// Snij lijnsegment met arceringslijnengroep
		/// </summary>
		/// <param name="Segment">Te snijden lijnsegment</param>
		/// <param name="Start">afstand van y waar eerste lijn getekend moet worden</param>
		/// <param name="Afstand">afstand tussen de lijnarceringslijnen</param>
		/// <param name="PuntenArray">Snijpunten per arceringslijn</param>
		private static void Snij(DhGeLijnSegment Segment, double Start, double Afstand, ArrayList PuntenArray)
		{
			double LArceringsAfstand = Start;
			// in het gedraaide assenstelsel zijn de lijnarceringslijnen eenvoudigewijs horizontaal,
			// de berekening wordt gemakkelijk.
			for (int i = 0; i < PuntenArray.Count; i++)
			{
				DhGeLijnSegment LLijnArceringsLijn = new DhGeLijnSegment(
					new DhGePunt(0.0, LArceringsAfstand, 0.0),
					new DhGePunt(100.0, LArceringsAfstand, 0.0));
				// The 0..100 line only defines a direction. SnijOneindig treats it as infinite,
				// and PuntOp then keeps only points that really lie on the polygon segment.
				DhGePunten LSnijpunten = LLijnArceringsLijn.SnijOneindig(Segment);
				DhGePunten LPunten = (DhGePunten) PuntenArray[i];

				for (int j = 0; j < LSnijpunten.Count; j++)
				{
					if (Segment.PuntOp(LSnijpunten[j]) == true)
						LPunten.Add(LSnijpunten[j]);
				}

				LArceringsAfstand += Afstand;
			}
		}

		/// <summary>
		/// Snij boogsegment met arceringslijnengroep
		/// </summary>
		/// <param name="Segment">Te snijden boogsegment</param>
		/// <param name="Start">afstand van y waar eerste lijn getekend moet worden</param>
		/// <param name="Afstand">afstand tussen de lijnarceringslijnen</param>
		/// <param name="PuntenArray">Snijpunten per arceringslijn</param>
		private static void Snij(DhGeBoogSegment Segment, double Start, double Afstand, ArrayList PuntenArray)
		{
			double LArceringsAfstand = Start;
			// in het gedraaide assenstelsel zijn de lijnarceringslijnen eenvoudigewijs horizontaal,
			// de berekening wordt gemakkelijk.
			for (int i = 0; i < PuntenArray.Count; i++)
			{

				DhGeLijnSegment LLijnArceringsLijn = new DhGeLijnSegment(
					new DhGePunt(0.0, LArceringsAfstand, 0.0),
					new DhGePunt(100.0, LArceringsAfstand, 0.0));
				DhGePunten LSnijpunten = LLijnArceringsLijn.SnijOneindig(Segment);

				// fix voor #3511: Als maar 1 snijpunt gevonden wordt, dan bij criterium gewoon hetzelfde punt twee keer nodig
				if (LSnijpunten.Count == 1)
				{
					DhGePunt LPunt = (DhGePunt)LSnijpunten[0].Copy();
					LSnijpunten.Add(LPunt);
				}
	
				DhGePunten LPunten = (DhGePunten) PuntenArray[i];

				for (int j = 0; j < LSnijpunten.Count; j++)
				{
					if (Segment.PuntOp(LSnijpunten[j]) == true)
						LPunten.Add(LSnijpunten[j]);
				}

				LArceringsAfstand += Afstand;
			}
		}

		/// <summary>
		/// Snij ellipssegment met arceringslijnengroep
		/// </summary>
		/// <param name="Segment">Te snijden ellipssegment</param>
		/// <param name="Start">afstand van y waar eerste lijn getekend moet worden</param>
		/// <param name="Afstand">afstand tussen de lijnarceringslijnen</param>
		/// <param name="PuntenArray">Snijpunten per arceringslijn</param>
		private static void Snij(DhGeEllipsSegment Segment, double Start, double Afstand, ArrayList PuntenArray)
		{
			double LArceringsAfstand = Start;
			// in het gedraaide assenstelsel zijn de lijnarceringslijnen eenvoudigewijs horizontaal,
			// de berekening wordt gemakkelijk.
			for (int i = 0; i < PuntenArray.Count; i++)
			{
				DhGeLijnSegment LLijnArceringsLijn = new DhGeLijnSegment(
					new DhGePunt(0.0, LArceringsAfstand, 0.0),
					new DhGePunt(100.0, LArceringsAfstand, 0.0));
				DhGePunten LSnijpunten = LLijnArceringsLijn.SnijOneindig(Segment);

				// fix voor #3511: Als maar 1 snijpunt gevonden wordt maar wel snijpunt is, dan bij criterium gewoon hetzelfde punt twee keer nodig
				if (LSnijpunten.Count == 1)
				{
					DhGePunt LPunt = (DhGePunt)LSnijpunten[0].Copy();
					LSnijpunten.Add(LPunt);
				}

				DhGePunten LPunten = (DhGePunten)PuntenArray[i];

				for (int j = 0; j < LSnijpunten.Count; j++)
				{
					if (Segment.PuntOp(LSnijpunten[j]) == true)
						LPunten.Add(LSnijpunten[j]);
				}

				LArceringsAfstand += Afstand;
			}
		}
	}
}
