using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using System.Xml;
using LorsaLin;
using IDhGeometrie;

namespace DhGeometrie
{
	/// <summary>
	///     Klasse met lijn stijlen afhankelijk van de potlood schaal.
	/// </summary>
	[Guid("81A7D57A-C6EB-4A23-80FD-4194BDA044A3")]
	[ClassInterface(ClassInterfaceType.None)]
	public class DhGeSchaalLijnStijl : DhGeObject, IDhGeSchaalLijnStijl
	{
        #region Eigenschappen

        private const string mKlasseNaam = "DhGeometrie.DhGeSchaalLijnStijl";

		private DhGeSchaalSet mSchaalSet;
		//  Schaalset waarin deze lijn stijl geldig is

		private Color mKleur = Color.Black;
		//	Kleur

		private DashStyle mLijnType = DashStyle.Solid;
		//  Lijntype

		private double[] mLijnPatroon;
		// Lijn patroon ( voor Lijn type - 'Custom' )
		
		private bool mAfstandAbsoluut;
		//  Indien false dan is het lijnpatroon procentueel op de borden
		//  False is ook wanneer het lijntype niet 'Custom is

		private double mDikte;
		//	Dikte van de lijn
		//	Dit zal altijd gebruikt worden

		private Guid mPenId;
		//  De pen die we gebruiken in de lijnstijl

		private string mEigenschapKleur;
		//	De eigenschapnaam voor opvragen van de kleur
		//	Dit zal de preferentie hebben boven de kleur eigenschap

		#endregion

		#region Constructoren

		/// <summary>
		///     Default constructor.
		/// </summary>
		public DhGeSchaalLijnStijl()
		{
			mPenId = Guid.Empty;
			mSchaalSet = new DhGeSchaalSet();
			mKleur = Color.Black;
			mLijnType = DashStyle.Solid;
			mLijnPatroon = null;
			mAfstandAbsoluut = false;
			mDikte = 0;
			mEigenschapKleur = "";
		}

		/// <summary>
		///     Copy constructor.
		/// </summary>
		/// <param name="Object">Object te kopieren</param>
		public DhGeSchaalLijnStijl(DhGeSchaalLijnStijl Object)
			: base(Object)
		{
			mPenId = Object.mPenId;
			// The scale set and pattern are copied, so the copy shares neither with the original.
			mSchaalSet = (DhGeSchaalSet)Object.mSchaalSet.Copy();
			mKleur = Object.mKleur;
			mLijnType = Object.mLijnType;
			if (Object.mLijnPatroon == null)
				mLijnPatroon = null;
			else
			{
				mLijnPatroon = new double[Object.mLijnPatroon.Length];
				Array.Copy(Object.mLijnPatroon, mLijnPatroon, mLijnPatroon.Length);
			}
			mAfstandAbsoluut = Object.mAfstandAbsoluut;
			mDikte = Object.mDikte;
			mEigenschapKleur = Object.mEigenschapKleur;
		}

        /// <summary>
        ///     Constructor met de kleur.
        /// 
        ///     We gaan er van uit dat deze geldig is voor alle schaalsets.
        /// </summary>
        /// <param name="Kleur">Kleur</param>
        public DhGeSchaalLijnStijl(Color Kleur)
		{
			mPenId = Guid.Empty;
			mSchaalSet = new DhGeSchaalSet();
			mKleur = Kleur;
			mLijnType = DashStyle.Solid;
			mLijnPatroon = null;
			mAfstandAbsoluut = false;
			mDikte = 0;
			mEigenschapKleur = "";
		}

        /// <summary>
        ///     Constructor met schaalset.
        /// 
        ///     De kleur is default Black.
        /// </summary>
        /// <param name="Set">Schaalset deze lijnstijl</param>
        public DhGeSchaalLijnStijl(DhGeSchaalSet Set)
		{
			mPenId = Guid.Empty;
			// The given set is stored as is, not copied. Later changes to it affect this style.
			mSchaalSet = Set;
			mKleur = Color.Black;
			mLijnType = DashStyle.Solid;
			mLijnPatroon = null;
			mAfstandAbsoluut = false;
			mDikte = 0;
			mEigenschapKleur = "";
		}

		/// <summary>
		///     Constructor met de kleur en schaal set.
		/// 
		///     We gaan er van uit dat de schaalset maar 1 true bevat, hier wordt niet op gecontroleerd.
		/// </summary>
		/// <param name="Kleur">Kleur</param>
		/// <param name="Set">Schaalset deze lijnstijl</param>
		public DhGeSchaalLijnStijl(Color Kleur, DhGeSchaalSet Set)
		{
			mPenId = Guid.Empty;
			mSchaalSet = Set;
			mKleur = Kleur;
			mLijnType = DashStyle.Solid;
			mLijnPatroon = null;
			mAfstandAbsoluut = false;
			mDikte = 0;
			mEigenschapKleur = "";
		}

		#endregion

		#region Properties

		/// <summary>
		///     Object typenaam.
		/// </summary>
		public override string TypeNaam => "Schaal lijnstijl";

	    internal Guid PenId
	    {
	        get { return mPenId; }
	        set { mPenId = value; }
	    }

		/// <summary>
		///     Schaalset.
		/// </summary>
		public DhGeSchaalSet SchaalSet
		{
			get { return mSchaalSet; }
			set { mSchaalSet = value; }
		}

		/// <summary>
		///     De kleur
		/// </summary>
		public Color Kleur
		{
			get { return mKleur; }
			set { mKleur = value; }
		}

		/// <summary>
		///     De lijntype, zonder patroon.
		/// </summary>
		public DashStyle LijnType
		{
			get { return mLijnType; }
			set
			{
				// Custom is reached only through LijnPatroon, so a Custom type always has pattern
				// values behind it.
				if (value == DashStyle.Custom)
					throw new DhException("Lijntype 'custom' kan alleen indirect ingesteld worden met een lijnpatroon");

				// Any non-Custom type clears the pattern and the absolute-distance flag.
				mLijnPatroon = null;
				mAfstandAbsoluut = false;
				mLijnType = value;
			}
		}

		/// <summary>
		///     Lijnpatroon, indien niet opgegeven dan is deze null
		///     Deze geometrie is de afstand in dm op het speels door de dikte van de lijn
		///     Er mag niet met oblero geprint worden, dan past Oblero er namelijk de lijndikte weer bij op
		/// </summary>
		public double[] LijnPatroon
		{
			get
			{
				if (mLijnPatroon == null)
					return null;
				// Returns a copy, so changes to the result do not alter this style.
				double[] Waarden = new double[mLijnPatroon.Length];
				Array.Copy(mLijnPatroon, Waarden, Waarden.Length);
				return Waarden;
			}
			set
			{
				//	Nu we 'null' meekrijgen uit de boom viewer halen we het lijnpatroon uit de lijnstijl
				if (value == null)
				{
					// Null only switches back to Solid when a pattern exists. Otherwise the
					// current type stays.
					if (null != mLijnPatroon)
					{
						LijnType = DashStyle.Solid;
					}
				}
				else
				{
					// The stored pattern is the corrected copy, which can differ from the input in
					// sign, length and merged values.
					double[] CorrectLijnPatroon = CorrigeerLijnPatroon(value);
					if (null == CorrectLijnPatroon)
					{
						throw new DhException("Lijnpatroon is ongeldig");
					}

					mLijnPatroon = CorrectLijnPatroon;

					mLijnType = DashStyle.Custom;
				}
			}
		}

		/// <summary>
		///     Als Custom dash mode, maak of true dan het patroon met een vaste lengte of false met een procentueel deel op object
		/// </summary>
		public bool AfstandAbsoluut
		{
			get { return mAfstandAbsoluut; }
			set
			{
				// Ignored unless the type is Custom. Set the pattern first, then this flag.
				if (mLijnType == DashStyle.Custom)
					mAfstandAbsoluut = value;
			}
		}

        /// <summary>
        ///     De dikte van de lijn
        ///     Deze dikte wordt ook voor het lijnpatroon gebruikt
        /// </summary>
        public double Dikte
        {
            get { return mDikte; }
            set { mDikte = value; }
        }

		/// <summary>
		///     Indien opgegeven probeert deze additionele de kleur uiteindelijk te bepalen.
		/// </summary>
		public string EigenschapKleur
		{
			get { return mEigenschapKleur; }
			set { mEigenschapKleur = value; }
		}

		#endregion


		#region Public functies

		/// <summary>
		///     Vergelijk met een ander object
		/// </summary>
		/// <param name="obj"></param>
		/// <returns></returns>
		public override bool Equals(object obj)
		{
			if (obj is DhGeSchaalLijnStijl)
			{
				DhGeSchaalLijnStijl Set = obj as DhGeSchaalLijnStijl;
				if (!Set.mSchaalSet.Equals(mSchaalSet))
				{
					return false;
				}
				if (Set.mKleur != mKleur)
				{
					return false;
				}
				if (Set.mLijnType != mLijnType)
				{
					return false;
				}
				if (Set.mAfstandAbsoluut != mAfstandAbsoluut)
				{
					return false;
				}
				if (Set.mDikte != mDikte)
				{
					return false;
				}
				if (Set.mEigenschapKleur != mEigenschapKleur)
				{
					return false;
				}

				// Null and an empty array count as different patterns.
				if (Set.mLijnPatroon != null || mLijnPatroon != null)
				{
					if (Set.mLijnPatroon == null || mLijnPatroon == null)
						return false;
					if (Set.mLijnPatroon.Length != mLijnPatroon.Length)
					{
						return false;
					}
					for (int i = 0; i < mLijnPatroon.Length; i++)
					{
						if (Set.mLijnPatroon[i] != mLijnPatroon[i])
						{
							return false;
						}
					}
				}

				return true;
			}

			return base.Equals(obj);
		}

		/// <summary>
		///     HashCode
		/// </summary>
		/// <returns></returns>
		public override int GetHashCode()
		{
			return base.GetHashCode();
		}

		/// <summary>
		///     Object vergelijk op basis van kenmerken (geen fouten)
		/// </summary>
		/// <param name="GeometrieObject">Te vergelijken object</param>
		/// <param name="Verschillen">Gevonden verschillen</param>
		/// <returns></returns>
		public override bool GeometrieEquals(DhGeObject GeometrieObject, DhResultaten Verschillen)
		{
			if (!(GeometrieObject is DhGeSchaalLijnStijl))
				return DoVerschilGevondenFunctie(new DhResultaat("Stijltype", this), Verschillen);

			DhGeSchaalLijnStijl Stijl = GeometrieObject as DhGeSchaalLijnStijl;

			if (!mSchaalSet.GeometrieEquals(Stijl.mSchaalSet, Verschillen))
			{
				return false;	//	Dit zijn andere stijlen
			}
			// Colours are compared by ARGB value here, while Equals compares the Color values
			// themselves.
			if (mKleur.ToArgb() != Stijl.mKleur.ToArgb())
			{
				if (!DoVerschilGevondenFunctie(new DhResultaat("Kleur", this), Verschillen))
					return false;
			}
			if (mLijnType != Stijl.mLijnType)
			{
				if (!DoVerschilGevondenFunctie(new DhResultaat("Lijntype", this), Verschillen))
					return false;
			}
			if (mAfstandAbsoluut != Stijl.mAfstandAbsoluut)
			{
				if (!DoVerschilGevondenFunctie(new DhResultaat("Afstand absoluut", this), Verschillen))
					return false;
			}
			if (mDikte != Stijl.mDikte)
			{
				if (!DoVerschilGevondenFunctie(new DhResultaat("Dikte", this), Verschillen))
					return false;
			}
			if (mEigenschapKleur != Stijl.mEigenschapKleur)
			{
				if (!DoVerschilGevondenFunctie(new DhResultaat("Eigenschapsnaam kleur", this), Verschillen))
					return false;
			}
			if (mLijnPatroon == null || Stijl.mLijnPatroon == null)
			{
				if (mLijnPatroon != Stijl.mLijnPatroon)
				{
					if (!DoVerschilGevondenFunctie(new DhResultaat("Lijn patroon", this), Verschillen))
						return false;
				}
			}
			else
			{
				if (mLijnPatroon.Length != Stijl.mLijnPatroon.Length)
				{
					if (!DoVerschilGevondenFunctie(new DhResultaat("Aantal Lijn patronen", this), Verschillen))
						return false;
				}
				// When lengths differ, the length difference is reported and only the shared
				// leading values are compared.
				int AantalTeVergelijken = Math.Min(mLijnPatroon.Length, Stijl.mLijnPatroon.Length);
				for (int i = 0; i < AantalTeVergelijken; i++)
				{
					if (mLijnPatroon[i] != Stijl.mLijnPatroon[i])
					{
						if (!DoVerschilGevondenFunctie(new DhResultaat($"Lijnpatroon {i+1}", this), Verschillen))
							return false;
					}
				}
			}

			return true;
		}

		#endregion

		#region Overrides DhGeObject

		/// <summary>
		///     Maak een exacte kopie
		/// </summary>
		/// <returns></returns>
		public override object Copy()
		{
			DhGeSchaalLijnStijl Stijl = new DhGeSchaalLijnStijl(this);
			return Stijl;
		}

		#endregion

		#region Write & Read

		/// <summary>
		///     Schrijf naar een bestand
		/// </summary>
		/// <param name="Bestand"></param>
		public override void Write(System.IO.BinaryWriter Bestand)
		{
			// The field order here must match Read for version 6. Any change in layout needs a new
			// version number and a matching branch in Read.
			int Versie = 6;
			Bestand.Write(Versie);
			mSchaalSet.Write(Bestand);
			Bestand.Write(mKleur.ToArgb());
			int Type = (int)mLijnType;
			Bestand.Write(Type);
			Bestand.Write(mDikte);
			Bestand.Write(mEigenschapKleur);
			Bestand.Write(mAfstandAbsoluut);
			// Null is written as count 0. An empty array would also be written as 0 and read back
			// as null.
			if (mLijnPatroon == null)
				Bestand.Write(0);
			else
			{
				Bestand.Write(mLijnPatroon.Length);
				for (int i = 0; i < mLijnPatroon.Length; i++)
				{
					Bestand.Write(mLijnPatroon[i]);
				}
			}
		}

		/// <summary>
		///     Lees vanaf een bestand
		/// </summary>
		/// <param name="Bestand"></param>
		public override void Read(System.IO.BinaryReader Bestand)
		{
			int Versie = Bestand.ReadInt32();
			if (Versie < 1 || Versie > 6)
			{
				throw new DhException("Versienummer bij lezen van DhGeSchaalLijnStijl onjuist");
			}
			// Binary versions differ in layout. Version 3 stores the pen id as 16 raw bytes,
			// versions 1 and 2 store it as a DhGeObjectId, and from version 4 on it is not stored
			// at all.
			if (Versie == 3)
				mPenId = new Guid(Bestand.ReadBytes(16));
			else if (Versie < 3)
			{
				DhGeObjectId Id = new DhGeObjectId();
				Id.Read(Bestand);
				mPenId = Id.Id;
			}
			else
                mPenId = Guid.Empty;
			if (Versie >= 1)
			{
				mSchaalSet.Read(Bestand);
				int KleurInt = Bestand.ReadInt32();
				mKleur = Color.FromArgb(KleurInt);
				int Type = Bestand.ReadInt32();
				mLijnType = (DashStyle)Type;
			}
			// Versions 2 and 3 hold an extra string that is read only to keep the stream position
			// in step.
			if (Versie == 2 || Versie == 3)
			{
				string dummy = Bestand.ReadString();
			}
			if (Versie >= 4)
			{
				mDikte = Bestand.ReadDouble();
			}
			else
			{
				mDikte = 0;
			}
			if (Versie >= 5)
			{
				mEigenschapKleur = Bestand.ReadString();
			}
			else
			{
				mEigenschapKleur = "";
			}
			// Only version 6 stores the pattern. A stored count of 0 reads back as null, mirroring
			// Write.
			if (Versie >= 6)
			{
				mAfstandAbsoluut = Bestand.ReadBoolean();

				mLijnPatroon = null;
				int Aantal = Bestand.ReadInt32();
				if (Aantal > 0)
				{
					mLijnPatroon = new double[Aantal];
					for (int i = 0; i < mLijnPatroon.Length; i++)
					{
						mLijnPatroon[i] = Bestand.ReadDouble();
					}
				}
			}
			else
			{
				//	Zet de waardes naar default zodat we geen Custom lijnwaardes hebben
				mAfstandAbsoluut = false;
				mLijnPatroon = null;

				// Older files cannot carry a pattern, so Custom would have no values. The type
				// falls back to Solid.
				if (mLijnType == DashStyle.Custom)
					mLijnType = DashStyle.Solid;
			}
		}

		/// <summary>
		///     Schrijf een XML node
		/// </summary>
		/// <param name="ParentNode">Parent node</param>
		public override void XmlWrite(XmlNode ParentNode)
		{
			XmlElement ObjectNode = DhXml.XmlCreateElement(ParentNode, mKlasseNaam);
            DhXml.XmlWriteVersion(ObjectNode, 4);
			DhXml.XmlWriteAttribute(ObjectNode, "Kleur", mKleur.ToArgb());
			DhXml.XmlWriteAttribute(ObjectNode, "LijnType", (int)mLijnType);
			DhXml.XmlWriteAttribute(ObjectNode, "Dikte", mDikte);
			
			if (mSchaalSet != null)
			{
				XmlElement SchaalSetNode = DhXml.XmlCreateElement(ObjectNode, "SchaalSet");
				mSchaalSet.XmlWrite(SchaalSetNode);
			}
			
			DhXml.XmlWriteAttribute(ObjectNode, "EigenschapKleur", mEigenschapKleur);
			DhXml.XmlWriteAttribute(ObjectNode, "AfstandAbsoluut", mAfstandAbsoluut);

			// This element is written even without a pattern. When read back, an element with no
			// children gives null.
			XmlElement LijnPatroonNode = DhXml.XmlCreateElement(ObjectNode, "LijnPatroon");
			if (null != mLijnPatroon)
			{
				for(int iLp = 0; iLp < mLijnPatroon.Length; iLp++)
				{
					DhXml.XmlWriteAttribute(DhXml.XmlCreateElement(LijnPatroonNode, "waarde"), "waarde", mLijnPatroon[iLp]);
				}	
			}
		}

		/// <summary>
		///     Lees een XML node
		/// </summary>
		/// <param name="Node">Node te lezen</param>
		public override void XmlRead(XmlNode Node)
		{
			XmlElement ObjectNode = DhXml.XmlGetElement(Node);
            int Versie = DhXml.XmlReadVersion(ObjectNode, 4, mKlasseNaam);
			// A pen GUID is only present in XML version 1.
			if (Versie == 1)
			{
				mPenId = DhXml.XmlReadGuid(ObjectNode, "PenGuid", mKlasseNaam);
			}
			else
			{
				mPenId = Guid.Empty;
			}

			if (Versie >= 1)
			{
				mKleur = Color.FromArgb(DhXml.XmlReadInt(ObjectNode, "Kleur", mKlasseNaam));

				mLijnType = (DashStyle)DhXml.XmlReadInt(ObjectNode, "LijnType", mKlasseNaam);
			}
			if (Versie >= 2)
			{
				mDikte = DhXml.XmlReadDouble(ObjectNode, "Dikte", mKlasseNaam);
			}
			else
			{
				mDikte = 0;
			}
			if (Versie >= 1)
			{
				int SchaalSetNode = DhXml.XmlFindNode(ObjectNode, "SchaalSet");
				// A missing SchaalSet element leaves the scale set null.
				mSchaalSet = null;
				if (SchaalSetNode >= 0)
				{
					XmlElement SchaalSetObjectNode = DhXml.XmlGetElement(ObjectNode, SchaalSetNode, "SchaalSet", mKlasseNaam);
					mSchaalSet = new DhGeSchaalSet();
					mSchaalSet.XmlRead(SchaalSetObjectNode.ChildNodes[0]);
				}
			}
			if (Versie >= 3)
			{
				mEigenschapKleur = DhXml.XmlReadString(ObjectNode, "EigenschapKleur", mKlasseNaam);
			}
			else
			{
				mEigenschapKleur = "";
			}
			if (Versie >= 4)
			{
				mAfstandAbsoluut = DhXml.XmlReadBool(ObjectNode, "AfstandAbsoluut", mKlasseNaam);

                // Even nog oude default waardes op zetten
                mLijnPatroon = null;

				int LijnenPatroonNode = DhXml.XmlFindNode(ObjectNode, "LijnPatroon");
				if (LijnenPatroonNode >= 0)
				{
					XmlElement LijnenPatroonObjectNode = DhXml.XmlGetElement(ObjectNode, LijnenPatroonNode, "LijnPatroon", mKlasseNaam);
					if (LijnenPatroonObjectNode.ChildNodes.Count > 0)
						mLijnPatroon = new double[LijnenPatroonObjectNode.ChildNodes.Count];
					for (int iLp = 0; iLp < LijnenPatroonObjectNode.ChildNodes.Count; iLp++)
					{
						mLijnPatroon[iLp] = DhXml.XmlReadDouble(LijnenPatroonObjectNode.ChildNodes[iLp], "waarde", mKlasseNaam);
					}
				}
			}
			else
			{
				//	Zet de waardes naar default zodat we geen Custom lijnwaardes hebben
				mAfstandAbsoluut = false;
				mLijnPatroon = null;

				// Before XML version 4 there is no pattern, so a Custom type is turned back into
				// Solid.
				if (mLijnType == DashStyle.Custom)
					mLijnType = DashStyle.Solid;
			}
		}

		#endregion

		/// <summary>
		///     Dump object naar console
		/// </summary>
		public override void Dump()
		{
			Console.Write("Object: ");
			Console.WriteLine("DhGeSchaalLijnStijl");
			Console.Write("Schaal set: ");
			mSchaalSet.Dump();
			Console.Write("Kleur: ");
			Console.WriteLine(mKleur);
			Console.Write("Lijntype: ");
			Console.WriteLine(mLijnType);
			Console.Write("Lijnpatroon: ");
			if (mLijnPatroon == null)
			{
				Console.WriteLine("Geen");
			}
			else
			{
				Console.WriteLine(string.Join("; ", mLijnPatroon));
			}
			Console.Write("Afstand Absoluut: ");
			Console.WriteLine(mAfstandAbsoluut);
			Console.Write("Dikte: ");
			Console.WriteLine(mDikte);
			Console.Write("Eigenschap kleur: ");
			Console.WriteLine(mEigenschapKleur);
			base.Dump();
		}

		/// <summary>
		///     Voor de DhBoomViewer
		/// </summary>
		public override string BoomViewerInfo
		{
			get
			{
				StringBuilder Sb = new StringBuilder();

				Sb.Append("Schaalset: ");
				Sb.Append(mSchaalSet.BoomViewerInfo);
				//	We hebben Alpha nodig dus daarom wordt niet ToString gebruikt
				Sb.Append("; Kleur (R,G,B,A): (");
				Sb.Append(mKleur.R);
				Sb.Append(",");
				Sb.Append(mKleur.G);
				Sb.Append(",");
				Sb.Append(mKleur.B);
				Sb.Append(",");
				Sb.Append(mKleur.A);
				Sb.Append(")");
				//	We willen niet de toevallige nummers van de lijntypen tonen, maar de string
				//	Zo kan debug bekender overkomen
				Sb.Append("; Lijntype: ");
				Sb.Append(mLijnType);
				Sb.Append("; Lijnpatroon: ");
				if (mLijnPatroon == null)
				{
					Sb.Append("Geen");
				}
				else
				{
					Sb.Append(string.Join("; ", mLijnPatroon));
				}
				Sb.Append("; Afstand absoluut: ");
				Sb.Append(mAfstandAbsoluut);
				Sb.Append("; Dikte: ");
				Sb.Append(mDikte);
				Sb.Append("; Eigenschap kleur: ");
				Sb.Append(mEigenschapKleur);

				return Sb.ToString();
			}
		}

		#region Statische functies

		/// <summary>
		///     Controleer en corrigeer een lijnpatroon dat een documentopmaak kan bevatten
		///     Een lijnpatroon bestaat uit een reeks waardes dat een pensstreep( + ) afwisselt met een spatie ( - ).
		///     Er wordt gecontroleerd of alleen 'getrapte' waardes, negatieve en positieve worden toegestaan.
		///     Er wordt gecontroleerd of het laatste getal groter dan 0 is.
		///     ( 0.01 is de tolerantie)
		///     - Getal die kleiner zijn worden weggelaten en de twee omringende spaties / streepjes worden
		///     toegevoegd met de spatie die links en rechts wordt weggelaten
		///     - Bij de functie wordt het aantal streepjes niet gesplitst
		/// </summary>
		/// <param name="TeTesten">Het lijnpatroon</param>
		/// <returns>Gecorrigeerde lijnpatroon indien correct lijnpatroon, anders null</returns>
		public static double[] CorrigeerLijnPatroon(double[] TeTesten)
		{
			// A pattern needs at least one dash and one gap, so null or fewer than two values are
			// rejected.
			if (null == TeTesten || TeTesten.Length < 2)
			{
				return null;
			}

			List<double> Lijnpatroon = new List<double>(TeTesten);

			// The pattern must come in dash/gap pairs. An odd count drops the trailing value, so
			// {2, -1, 3} becomes {2, -1}.
			if (Lijnpatroon.Count % 2 == 1)
			{
				//	Het laatste getal is een overbodige speels, dus wordt deze verwijderd
				Lijnpatroon.RemoveAt(Lijnpatroon.Count - 1);
			}

			//	De eerste omdraaien, ieder element wordt vanaf hier omgedraaid
			int Voorteken = Math.Sign(Lijnpatroon[0]);
			// A leading zero has no sign. The first non-zero value decides it: at an even index
			// the first value takes the same sign, at an odd index the opposite sign.
			if (Voorteken == 0)
			{
				//	Zoek de eerste waarde met een teken en leid daaruit het teken
				//	van de eerste waarde af
				for (int Index = 1; Index < Lijnpatroon.Count; Index++)
				{
					Voorteken = Math.Sign(Lijnpatroon[Index]);
					if (Voorteken != 0)
					{
						//	Bij een even index heeft de eerste waarde hetzelfde teken
						if (Index % 2 != 1)
						{
							break;
						}

						//	Bij een oneven index heeft de eerste waarde het tegengestelde teken
						Voorteken *= -1;
						break;
					}
				}
				//	Controleren op alleen nullen, ongeldige waarde
				if (Voorteken == 0)
					return null;
			}
			// Only the sign of the first value is kept from the input. After this loop the signs
			// strictly alternate, so {2, 1, 3, 4} becomes {2, -1, 3, -4}.
			for (int LpIndex = 0; LpIndex < Lijnpatroon.Count; LpIndex++)
			{
				Lijnpatroon[LpIndex] = Math.Abs(Lijnpatroon[LpIndex]) * Voorteken;
				Voorteken = -Voorteken;

			}

			//	Standaard waarde van 1 millimeter = 0.01 dm.
			double Tolerantie = 0.01;
			// Values below the tolerance are merged away only while more than two values remain.
			// Merging a two-value pattern would leave a single value.
			if (Lijnpatroon.Count > 2)
			{	//	Bij 8000, 1000 -> 81 et cetera is dit niet correct omdat hier een patroon van lengte 2 van overblijft
				int LijnpatroonIndex = 0;
				while (LijnpatroonIndex < Lijnpatroon.Count)
				{
					// A too-small value is replaced by the sum of its two neighbours, and both
					// neighbours are removed. Neighbours wrap around the ends. For example, {1,
					// -0.005, 2, -1} becomes {3, -1}. The index is not advanced after a merge, so
					// the value that now sits there is checked too.
					if (Lijnpatroon.Count > 2 && Math.Abs(Lijnpatroon[LijnpatroonIndex]) < Tolerantie)
					{
						int LijnpatroonVorige = LijnpatroonIndex > 0 ? LijnpatroonIndex - 1 : Lijnpatroon.Count - 1;
						int LijnpatroonVolgend = LijnpatroonIndex < Lijnpatroon.Count - 1 ? LijnpatroonIndex + 1 : 0;
						Lijnpatroon[LijnpatroonIndex] = Lijnpatroon[LijnpatroonVorige] + Lijnpatroon[LijnpatroonVolgend];
						// The higher index is removed first so that the lower index still points
						// at the intended element.
						Lijnpatroon.RemoveAt(System.Math.Max(LijnpatroonVorige, LijnpatroonVolgend));
						Lijnpatroon.RemoveAt(System.Math.Min(LijnpatroonVorige, LijnpatroonVolgend));
					}
					else
					{
						LijnpatroonIndex++;
					}
				}
			}

			// A two-value pattern cannot lose a value. If either value is below the tolerance, the
			// whole pattern is rejected.
			if (Lijnpatroon.Count == 2)
			{	//	Een lijnpatroon bestaat uit teken NEE- begin/ plus
				//	Hier kunnen we geen van de twee waardes negeren want dan hebben we geen lijn
				if (Math.Abs(Lijnpatroon[0]) < Tolerantie || Math.Abs(Lijnpatroon[1]) < Tolerantie)
				{
					return null;
				}
			}

			return Lijnpatroon.ToArray();
		}

		/// <summary>
		/// Geef het lijnpatroon in een formaat dat ter controle als plotcommando kan worden teruggestuurd.
		/// </summary>
		/// <returns>
		/// Het lijnpatroon met maximaal 6 sets (12 waardes), of null als er geen lijnpatroon is.
		/// Als de eerste waarde negatief is, wordt het patroon ingekort tot 5 sets (10 waardes)
		/// en wordt er aan het begin en aan het eind een waarde 0 toegevoegd.
		/// </returns>
		public double[] GeefLijnPatroonVoorOblero()
		{	// Ark lijn kan maximaal 6 sets bevatten met 12 waardes
			double[] Arkeylijn = null;
			if (null != mLijnPatroon)
			{
				List<double> LijnPatroonVerzameling = new List<double>(mLijnPatroon);
				// A pattern that starts negative is padded with 0 at both ends below, so it keeps
				// one pair fewer. That keeps it within 12 values. For example, 14 values starting
				// negative are cut to 10, and the two added zeros make 12.
				bool BegintMetStreepje = Math.Sign(LijnPatroonVerzameling[0]) == -1;
				int MaximumSets = 6;
				if (BegintMetStreepje)
					MaximumSets -= 1;

				// alleen MaximumSets Sets toestaan
				if (LijnPatroonVerzameling.Count > MaximumSets * 2)
				{	// vanaf index nul MaximumSets * 2 waardes gebruiken
					// Longer patterns are cut off, not rescaled. Anything past the maximum number
					// of pairs is lost.
					LijnPatroonVerzameling = LijnPatroonVerzameling.GetRange(0, MaximumSets * 2);
				}

				// Als de eerste waarde een streepje is dan wordt deze aangevult met een spatie voor aanvang.
				if (BegintMetStreepje == true)
				{
					LijnPatroonVerzameling.Insert(0, 0);
					LijnPatroonVerzameling.Add(0);	// Sluit af met een waarde van spatie
				}

				Arkeylijn = LijnPatroonVerzameling.ToArray();
			}
			return Arkeylijn;
		}

		/// <summary>
		///     Zet het lijnpatroon op de manier dat het in Oblero is opgemaakt
		/// </summary>
		/// <param name="ObleroLijnPatroon"> Lijnpatroon weergave van Oblero</param>
		public void ZetLijnPatroonVanOblero(double[] ObleroLijnPatroon)
		{
			// Goes through the LijnPatroon setter, so the input is corrected and the type becomes
			// Custom. An invalid pattern throws, and null reverts to Solid.
			LijnPatroon = ObleroLijnPatroon;
		}

		#endregion
	}
}
