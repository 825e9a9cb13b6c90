using System;
using System.Runtime.InteropServices;
using LorsaLin;
using DhGeometrie;
using System.IO;
using System.Xml;

namespace FenteNia
{
	/// <summary>
	/// Een variabele in het recept.
	/// </summary>
	[ClassInterface(ClassInterfaceType.None)]
	public class DhReVariabele : DhBasisVariabele, IFenteNia.IDhReVariabele, IDhBasisReceptVariabele
	{
        /// <summary>
        /// De klassenaam.
        /// </summary>
        private static string mKlasseNaam = "FenteNia.DhReVariabele";
		/// <summary>
		/// De omschrijving van deze variabele.
		/// </summary>
		private string mOmschrijving;
		/// <summary>
		/// <c>true</c> als deze variabele een invoer- variabele is.
		/// </summary>
		private bool mIsInvoer;
		/// <summary>
		/// <c>true</c> als deze variabele een uitvoer variabele is.
		/// </summary>
		private bool mIsUitvoer;
		/// <summary>
		/// <c>true</c> als deze variabele gebruikt wordt in het recept.
		/// </summary>
		private bool mIsGebruikt;

		/// <summary>
		/// These explicit interface members forward to the inherited members, so callers using
		/// IDhBasisReceptVariabele see the same state as direct callers.
		/// </summary>
		eItemWaardeType IDhBasisReceptVariabele.WaardeType
		{
			set { this.WaardeType = value; }
			get { return this.WaardeType; }
		}

		object IDhBasisReceptVariabele.Waarde
		{
			set { this.Waarde = value; }
			get { return this.Waarde;}
		}

		string IDhBasisReceptVariabele.Naam
		{
			set { this.Naam = value; }
			get { return this.Naam;}
		}

		/// <summary>
		/// The check-and-set is forwarded unchanged, and so is its boolean outcome.
		/// </summary>
		bool IDhBasisReceptVariabele.ControleerEnZetWaarde(object NieuweWaarde)
		{
			return this.ControleerEnZetWaarde(NieuweWaarde);
		}

		/// <summary>
		/// De standaardconstructor.
		/// </summary>
		public DhReVariabele() : base()
		{
			// Description starts empty and not null, so Write, the text writer and the comparisons
			// work on a new variable.
			mOmschrijving = "";
			mIsInvoer = false;
			mIsUitvoer = false;
			mIsGebruikt = false;

		}
		/// <summary>
		/// De ObjectId zetten.
		/// </summary>
		/// <param name="ObjectId">De nieuwe ObjectId.</param>
		public DhReVariabele(Guid ObjectId) : base(ObjectId)
		{
			mOmschrijving = "";
			mIsInvoer = false;
			mIsUitvoer = false;
			mIsGebruikt = false;
		}
        /// <summary>
        /// De kopieerconstructor.
        /// </summary>
        /// <param name="Object">Het te kopieren object.</param>
        public DhReVariabele(DhReVariabele Object) : base(Object)			
		{
			// IsGebruikt is copied here, but ContextCopy, ContextReplace, Write and the
			// comparisons never carry it.
			mOmschrijving = string.Copy(Object.mOmschrijving);
			mIsInvoer = Object.mIsInvoer;
			mIsUitvoer = Object.mIsUitvoer;
			mIsGebruikt = Object.mIsGebruikt;
		}

        /// <summary>
        /// De kopieerconstructor.
        /// </summary>
        /// <param name="Object">Het te kopieren object.</param>
        private DhReVariabele(DhBasisVariabele Object) : base()			
        {
            // Only used by ContextCopy. It takes the ObjectId and the base context from the
            // base-class copy; the caller's initializer fills the fields of this class.
            this.ObjectId = Object.ObjectId;
            base.ContextReplace(Object);
        }

        /// <summary>
        /// De omschrijving van deze variabele.
        /// </summary>
        public string Omschrijving
		{
			get { return mOmschrijving; }
			set { mOmschrijving = value; }
		}
		/// <summary>
		/// <c>true</c> als deze variabele een invoer- variabele is.
		/// </summary>
		public bool IsInvoer 
		{
			set { mIsInvoer = value; }
			get { return mIsInvoer;}
		}
		/// <summary>
		/// <c>true</c> als deze variabele een uitvoer variabele is.
		/// </summary>
		public bool IsUitvoer 
		{
			set { mIsUitvoer = value; }
			get { return mIsUitvoer;}
		}
		/// <summary>
		/// <c>true</c> als deze variabele gebruikt wordt in het recept.
		/// </summary>
		public bool IsGebruikt 
		{
			set { mIsGebruikt = value; }
			get { return mIsGebruikt;}
		}
		/// <summary>
		/// De naam zoals die in een expressie gebruikt wordt; bij spaties of streepjes tussen vierkante haken.
		/// </summary>
		public string NaamInExpressie 
		{
			get 
			{
				string mNaam = this.Naam;
				// A name with a space or a dash is put in square brackets for use in expressions.
				// Example: "Lengte wand" becomes "[Lengte wand]", "Lengte" stays "Lengte", and
				// "[a-b]" stays as it is.
				char[] schei = new char[]{' ', '-'};
				if (mNaam.IndexOfAny(schei) >= 0) 
				{
					bool mDoe = true;
					// Als het al tussen vierkante haken staat niet dubbel doen!
					if (mNaam.Length >= 2) 
					{
						// Only a name whose first '[' is at position 0 and whose first ']' is the
						// last character counts as already bracketed.
						if ((mNaam.IndexOf("[") == 0) &&
							(mNaam.IndexOf("]") == (mNaam.Length - 1)))
						{
							mDoe = false;
						}
					}
					if (mDoe) 
					{
						mNaam = ("[" + mNaam + "]");
					}
				}
				return mNaam;
			}
		}

		/// <summary>
		/// Controleert op object-gelijkheid.
		/// </summary>
		/// <param name="obj">Het te vergelijken object.</param>
		/// <returns><c>true</c> als de twee objecten gelijk zijn en <c>false</c> als dit niet zo is.</returns>
		public override bool Equals(IDhBasisObject obj)
		{
			// A difference in description, input or output role gives false. Otherwise the base
			// comparison decides. IsGebruikt is not compared.
			if (obj is DhReVariabele)
			{
				DhReVariabele c = obj as DhReVariabele;
				if (c.Omschrijving != mOmschrijving)
				{
					return false;
				}
				if (c.IsInvoer != mIsInvoer)
				{
					return false;
				}
				if (c.IsUitvoer != mIsUitvoer)
				{
					return false;
				}
			}
			return base.Equals (obj);
		}
		/// <summary>
		/// Kopiert dit object.
		/// </summary>
		/// <returns>Het gekopieerde object.</returns>
		public override IDhBasisObject Copy()
		{
			return new DhReVariabele(this);
		}
		/// <summary>
		/// Controleert of het object <c>obj</c> context-equal is aan object <c>this</c>. Ho meer er
		/// gecontroleerd wordt, hoe meer de objecten op elkaar lijken.
		/// </summary>
		/// <param name="Obj">Het te vergelijken object.</param>
		/// <returns><c>true</c> als een en ander goed is.</returns>
		public override bool ContextEquals(IDhBasisObject Obj)
		{
			if (Obj is DhReVariabele)
			{
				DhReVariabele c = Obj as DhReVariabele;
				if (mOmschrijving != c.Omschrijving)
				{
					return false;
				}
				if (mIsUitvoer != c.mIsUitvoer)
				{
					return false;
				}
				if (mIsInvoer != c.mIsInvoer)
				{
					return false;
				}
				return (base.ContextEquals(Obj));
			}
			// Unlike Equals, an object of another type throws here instead of giving false.
			throw (new DhException("Illegale aanroep van DhReVariabele.ContextEquals"));
		}
		/// <summary>
		/// Maakt een deepcopy van het object alsof het zojuist ingelezen is van permanente opslag. Dus 
		/// bijvoorbeeld objectie-weergaves zijn niet gekopieerd.
		/// </summary>
		/// <returns>De gekopieerde context.</returns>
		public override IDhBasisObject ContextCopy()
		{
            // The base-class context copy supplies ObjectId and base state. Only description and
            // the In/Out flags are added, so IsGebruikt starts false in the copy.
            return new DhReVariabele(base.ContextCopy() as DhBasisVariabele)
            {
                mOmschrijving = mOmschrijving,
                mIsUitvoer = mIsUitvoer,
                mIsInvoer = mIsInvoer
            };
        }

		/// <summary>
		/// Vervangt alle context-gegevens in het object <VAR>this</VAR> door die uit het object 
		/// <VAR>Obj</VAR>
		/// </summary>
		/// <param name="Obj">Het object dat als basis dient.</param>
		public override void ContextReplace(IDhBasisObject Obj)
		{
			if (Obj is DhReVariabele)
			{
				DhReVariabele v = Obj as DhReVariabele;
				mOmschrijving = v.Omschrijving;
				mIsUitvoer = v.mIsUitvoer;
				mIsInvoer = v.mIsInvoer;
				// The fields of this class are set before the base context is replaced. A wrong
				// type throws without changing anything.
				base.ContextReplace(Obj);
				return;
			}
			throw (new DhException("Illegale aanroep van DhReVariabele.ContextReplace"));
		}

		/// <summary>
		/// Het object naar een formatteerder schrijven.
		/// </summary>
		/// <param name="Bestand">De formatteerder.</param>
		public override void Write(BinaryWriter Bestand)
		{
			// Version 3 layout: description, IsInvoer, IsUitvoer, then the base record, which
			// holds the name and value.
			Int32 Versie = 3;
			Bestand.Write(Versie);
			Bestand.Write(mOmschrijving);
			Bestand.Write(mIsInvoer);
			Bestand.Write(mIsUitvoer);
			base.Write (Bestand);
		}
		/// <summary>
		/// Een object uit een andere formatteerder lezen.
		/// </summary>
		/// <param name="Bestand">De formatteerder.</param>
		public override void Read(BinaryReader Bestand)
		{
			Int32 v = Bestand.ReadInt32();
			if ((v < 1) || (v > 3))
			{
				throw (new DhException ("Illegaal versienummer bij lezen van DhReVariabele"));
			}
			// Versions 1 and 2 stored the name ahead of the description and had no value, so the
			// value is reset to null.
			if (v <= 2)
			{
				Naam = Bestand.ReadString();
				Waarde = null;
            }
			// After the range check this always holds, so these three fields are read for every
			// accepted version.
			if (v >= 1)
			{
				mOmschrijving = Bestand.ReadString();
				mIsInvoer = Bestand.ReadBoolean();
				mIsUitvoer = Bestand.ReadBoolean();
            }
            switch (v)
            {
                // Version 1 stored no id, so each read makes a new Guid. Reading the same data
                // twice gives two different ObjectIds.
                case 1:
                    ObjectId = Guid.NewGuid();
                    break;
                case 2:
                    // Version 2 stored a plain basis-object record; only its ObjectId is kept.
                    DhBasisObject basisObject = new DhBasisObject();
                    basisObject.Read(Bestand);
                    ObjectId = basisObject.ObjectId;
                    break;
                default:
                    base.Read(Bestand);
                    break;
            }
        }
		/// <summary>
		/// Het object naar XML schrijven.
		/// </summary>
		/// <param name="ParentNode">De parentnode waaronder het XML-element hier een child van wordt.</param>
		public override void XmlWrite(XmlNode ParentNode)
		{
			XmlElement mNode = DhXml.XmlCreateElement(ParentNode, mKlasseNaam);
			// XML version 2 writes the base as a child element and this class's data as attributes
			// on the same element.
			DhXml.XmlWriteVersion(mNode, 2);
			base.XmlWrite (mNode);
			DhXml.XmlWriteAttribute(mNode, "Omschrijving", mOmschrijving);
			DhXml.XmlWriteAttribute(mNode, "IsUitvoer", mIsUitvoer);
			DhXml.XmlWriteAttribute(mNode, "IsInvoer", mIsInvoer);
		}
		/// <summary>
		/// Het object uit XML lezen.
		/// </summary>
		/// <param name="Node">De node die naar het te lezen object wijst.</param>
		public override void XmlRead(XmlNode Node)
		{
			XmlElement mNode = DhXml.XmlGetElement(Node);
			Int32 mVersie = DhXml.XmlReadVersion(mNode, 2, mKlasseNaam);
            // XML version 1 kept the name as an attribute, and its child held only a basis object
            // whose id is taken over. Version 2 reads the full base from the first child.
            if (mVersie == 1)
            {
                Naam = DhXml.XmlReadString(mNode, "Naam", mKlasseNaam);
                DhBasisObject basisObject = new DhBasisObject();
                basisObject.XmlRead(mNode.ChildNodes[0]);
                ObjectId = basisObject.ObjectId;
			}
			else
			{
				base.XmlRead (mNode.ChildNodes[0]);
			}
			if (mVersie >= 1)
			{
				mOmschrijving = DhXml.XmlReadString(mNode, "Omschrijving", mKlasseNaam);
				mIsUitvoer = DhXml.XmlReadBool(mNode, "IsUitvoer", mKlasseNaam);
				mIsInvoer = DhXml.XmlReadBool(mNode, "IsInvoer", mKlasseNaam);
			}
		}

		/// <summary>
		/// Het object naar de console dumpen.
		/// </summary>
		public override void Dump()
		{
			System.Console.Write("Object: ");
			System.Console.WriteLine("DhReVariabele");
			System.Console.Write("Omschrijving: ");
			System.Console.WriteLine(mOmschrijving);
			System.Console.Write("Is invoer: ");
			System.Console.WriteLine(mIsInvoer);
			System.Console.Write("Is uitvoer: ");
			System.Console.WriteLine(mIsUitvoer);
			System.Console.Write("Is gebruikt: ");
			System.Console.WriteLine(mIsGebruikt);
			base.Dump();
		}
		/// <summary>
		/// Schrijft dit object als tekst naar een TextWriter.
		/// </summary>
		/// <param name="Schrijver">De TextWriter.</param>
		/// <param name="Nivo">Het "inspring"-nivo dat gebruikt wordt bij eventuele sub-elementen.</param>
		public void Write(TextWriter Schrijver, Int32 Nivo)
		{
			// Text form: "Naam : In Uit : <type> // omschrijving". Read parses this form back.
			Schrijver.WriteTabs(Nivo, false);
			Schrijver.Write(this.Naam);
			Schrijver.Write(" : ");
			if (mIsInvoer)
			{
				Schrijver.Write("In ");
			}
			if (mIsUitvoer)
			{
				Schrijver.Write("Uit ");
			}
			Schrijver.Write(": ");
			Schrijver.Write(DhWaarde.TypeToString(this.WaardeType));
			// The " // " separator is only written for a non-empty description. WriteLine always
			// ends the line.
			if (mOmschrijving != "")
			{
				Schrijver.Write(" // ");
			}
			Schrijver.WriteLine(mOmschrijving);
		}

		/// <summary>
		/// Leest dit object uit een TextReader.
		/// </summary>
		/// <param name="Versie">De versie van het te lezen object.</param>
		/// <param name="Regel">De regel die gelezen moet worden.</param>
		/// <param name="RegelNummer">Het regelnummer hiervan.</param>
		/// <returns>Het resultaat, <c>true</c> als er geen fouten zijn, <c>false</c> als er wel fouten zijn.</returns>
		public DhResultaat Read(Int32 Versie, string Regel, Int32 RegelNummer)
		{
			// Everything after the first "// " becomes the description. When there is none, the
			// current description is kept as it was.
			Int32 commentaarIndex = Regel.IndexOf("// ");
			String mProceseerRegel = Regel;
			if (commentaarIndex >= 0)
			{
				mOmschrijving = Regel.Substring(commentaarIndex + 3);
				mProceseerRegel = Regel.Substring(0, commentaarIndex);
			}
			// The type is taken after the last " : ". Example: "Breedte : In Uit : <type>" gives
			// type "<type>" and leaves "Breedte : In Uit".
			Int32 mWaardeTypeIndex = mProceseerRegel.LastIndexOf(" : ");
			if (mWaardeTypeIndex < 0)
			{
				return (new DhResultaat() { Resultaat = false, Melding = "Kan waardetype niet vinden in regel " + RegelNummer });
			}
			String mWaardeType = mProceseerRegel.Substring(mWaardeTypeIndex + 3);
			mProceseerRegel = mProceseerRegel.Substring(0, mWaardeTypeIndex);
			mWaardeType = mWaardeType.Trim();
			try
			{
				// An unknown type returns a failed result, but a description read above has
				// already been stored.
				this.WaardeType = DhWaarde.TypeFromString(mWaardeType);
			}
			catch
			{
				return (new DhResultaat() { Resultaat = false, Melding = "Onbekend waardetype " + mWaardeType + " in regel " + RegelNummer });
			}
			// In the example the remainder "Breedte : In Uit" splits into " In Uit" and the name
			// "Breedte". A line with only one colon separator fails here.
			Int32 mUitInIndex = mProceseerRegel.LastIndexOf(" :");
			if (mUitInIndex < 0)
			{
				return (new DhResultaat() { Resultaat = false, Melding = "Kan In en Uit niet vinden in regel " + RegelNummer });
			}
			String mUitIn = mProceseerRegel.Substring(mUitInIndex + 2);
			mProceseerRegel = mProceseerRegel.Substring(0, mUitInIndex);
			// The roles are found as case-sensitive substrings, in any order, so "Uit In" also
			// sets both flags.
			mIsInvoer = mUitIn.Contains("In");
			mIsUitvoer = mUitIn.Contains("Uit");
			Naam = mProceseerRegel.Trim();
			return (new DhResultaat());
		}

		/// <summary>
		/// Zet het object om in een zinvolle tekst.
		/// </summary>
		/// <returns>De beschrijving van het object.</returns>
		public override string ToString () 
		{
			// A null value is shown with DhWaarde.NullString.
			if (this.Waarde == null)
			{
				return this.Naam + ": " + DhWaarde.NullString;
			}
			return this.Naam + ": " + this.Waarde;
		}


		/// <summary>
		/// Controleert of de variabele in het recept voorkomt.
		/// </summary>
		/// <param name="Var">De te controleren variabele.</param>
		/// <returns><c>true</c> indien de variabele gevonden is.</returns>
		public bool ReceptEquals(DhReVariabele Var)
		{
			// Besides description and roles, this also compares name and value type. ObjectId and
			// value are not compared.
			if (mOmschrijving != Var.Omschrijving)
			{
				return false;
			}
			if (mIsUitvoer != Var.mIsUitvoer)
			{
				return false;
			}
			if (mIsInvoer != Var.mIsInvoer)
			{
				return false;
			}
			if (this.Naam != Var.Naam)
			{
				return false;
			}
			if (this.WaardeType != Var.WaardeType)
			{
				return false;
			}
			return true;
		}

		/// <summary>
		/// Kijkt of een object DhGeElementen, DhGeElement of DhGeGeometrie is.
		/// </summary>
		/// <param name="Waarde">Het object om naar te kijken.</param>
		public static bool IsGeometrieWaarde(object Waarde)
		{
			// Geometry in any of these four container or element forms counts; anything else, null
			// included, does not.
			if (Waarde is DhGeElementen)
				return true;

			if (Waarde is DhGeElement)
				return true;

			if (Waarde is DhGeGeometrie)
				return true;

            if (Waarde is DhAlfaGeometrie.DhAlfaGeometrieContainer)
                return true;

            return false;
		}

        public override string GeefInfo()
        {
            // Example: an input-and-output variable with description "maat" gives "<type> In Uit:
            // maat".
            string s = DhWaarde.TypeToString(WaardeType);

            if (mIsInvoer)
                s += " In";

            if (mIsUitvoer)
                s += " Uit";

            if (!String.IsNullOrEmpty(mOmschrijving))
                s += ": " + mOmschrijving;

            return s;
        }
    }
}
