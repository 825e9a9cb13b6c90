using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Xml;
using LorsaLin;
using DhGeometrie;

namespace FenteNia
{
	/// <summary>
	/// De herhaal-recept-regel voor het kopieren van een element in één richting (1D), waarbij tussen de
	/// kopieen nog ruimte gevoegd wordt. Aan het eind is er niet nogmaals ruimte.
	/// </summary>
	[ClassInterface(ClassInterfaceType.None)]
	public class DhReRep1DSimpel : DhBasisObject
	{
		/// <summary>
		/// De klassenaam.
		/// </summary>
		private const string mKlasseNaam = "FenteNia.DhReRep1DSimpel";

		/// <summary>
		/// Het interval vóór de eerste kopie.
		/// </summary>
		private DhReInterval mStartInterval;

		/// <summary>
		/// Het interval na de laatste kopie. 
		/// </summary>
		private DhReInterval mEindInterval;

		/// <summary>
		/// Het interval dat de ruimte is tussen de kopieën. Afhankelijk van mVastAantalRepetities en 
		/// mBijVervolgElement is het ook nog tussen de eerste kopie en het origineel en tussen het originele 
		/// element en de eerste kopie in.
		/// </summary>
		private DhReInterval mRepetitieInterval;

		/// <summary>
		/// Het interval voor het vervolgelement.
		/// </summary>
		private DhReInterval mVoegInterval;

		/// <summary>
		/// <c>true</c> als er een vast aantal repetities wordt gemaakt en <c>false</c> als er gevuld wordt.
		/// </summary>
		private bool mVastAantalRepetities;

		/// <summary>
		/// Het aantal repetities als mVastAantalRepetities gezet is.
		/// </summary>
		private int mAantalRepetities;

		/// <summary>
		/// Als het interval mVoegInterval gezet is, dan wordt dit interval na het startinterval 
		/// ingevoegd.
		/// </summary>
		private bool mVoegNaStart;

		/// <summary>
		/// Als het interval mVoegInterval gezet is, dan wordt dit interval voor het eindinterval 
		/// ingevoegd.
		/// </summary>
		private bool mVoegVoorEind;

		/// <summary>
		/// Het resultaat.
		/// </summary>
		private DhResultaat mResultaat;

		/// <summary>
		/// De standaardconstructor.
		/// </summary>
		public DhReRep1DSimpel() : base()
        {
			// A new rule starts in fill mode with no intervals, and both VoegNaStart and
			// VoegVoorEind start as true, so a VoegInterval that is set later is used at both ends
			// unless a caller turns a flag off.
			mStartInterval = null;
			mEindInterval = null;
			mRepetitieInterval = null;
			mVoegInterval = null;
			mVastAantalRepetities = false;
			mAantalRepetities = 0;
			mVoegNaStart = true;
			mVoegVoorEind = true;
			mResultaat = null;
        }

		/// <summary>
		/// De kopieerconstructor.
		/// </summary>
		/// <param name="Object">Het te kopieren object.</param>
		public DhReRep1DSimpel(DhReRep1DSimpel Object) : base(Object)			
		{
			// Each interval is copied into a new DhReInterval, so later edits to the copy do not
			// reach the original. A null interval stays null.
			if (Object.mStartInterval == null)
			{
				mStartInterval = null;
			}
			else
			{
				mStartInterval = new DhReInterval(Object.mStartInterval);
			}
			if (Object.mEindInterval == null)
			{
				mEindInterval = null;
			}
			else
			{
				mEindInterval = new DhReInterval(Object.mEindInterval);
			}
			if (Object.mRepetitieInterval == null)
			{
				mRepetitieInterval = null;
			}
			else
			{
				mRepetitieInterval = new DhReInterval(Object.mRepetitieInterval);
			}
			if (Object.mVoegInterval == null)
			{
				mVoegInterval = null;
			}
			else
			{
				mVoegInterval = new DhReInterval(Object.mVoegInterval);
			}
			mAantalRepetities = Object.mAantalRepetities;
			mVastAantalRepetities = Object.mVastAantalRepetities;
			mVoegNaStart = Object.mVoegNaStart;
			mVoegVoorEind = Object.mVoegVoorEind;
			// The result is never copied. A copy has no Resultaat until its own VoerUit runs.
			mResultaat = null;
		}

		/// <summary>
		/// Het interval vóór het startpunt.
		/// </summary>
		public DhReInterval StartInterval
		{
			get { return mStartInterval; }
			set { mStartInterval = value; }
		}
		/// <summary>
		/// Het interval achter het einde.
		/// </summary>
		public DhReInterval EindInterval
		{
			get { return mEindInterval; }
			set { mEindInterval = value; }
		}
		/// <summary>
		/// Het interval dat de ruimte is tussen de kopieën. Afhankelijk van mVastAantalRepetities en 
		/// mBijVervolgElement is het ook nog tussen de eerste kopie en het origineel en tussen het eindpunt
		/// en de laatste kopie in.
		/// </summary>
		public DhReInterval RepetitieInterval
		{
			get { return mRepetitieInterval; }
			set { mRepetitieInterval = value; }
		}
		/// <summary>
		/// Het interval dat ingevoegd is voor het vervolgelement.
		/// </summary>
		public DhReInterval VoegInterval
		{
			get { return mVoegInterval; }
			set { mVoegInterval = value; }
		}
		/// <summary>
		/// Het aantal repetities als mVastAantalRepetities gezet is.
		/// </summary>
		public Int32 AantalRepetities
		{
			set { mAantalRepetities = value; }
			get { return mAantalRepetities;}
		}
		/// <summary>
		/// <c>true</c> als er een vast aantal repetities wordt gemaakt en <c>false</c> als er gevuld wordt.
		/// </summary>
		public bool VastAantalRepetities
		{
			set { mVastAantalRepetities = value; }
			get { return mVastAantalRepetities;}
		}
		/// <summary>
		/// Als het interval mVoegInterval gezet is, dan wordt dit interval na de eerste kopie 
		/// ingevoegd.
		/// </summary>
		public bool VoegNaStart
		{
			set { mVoegNaStart = value; }
			get { return mVoegNaStart;}
		}
		/// <summary>
		/// Als het interval mVoegInterval gezet is, dan wordt dit interval voor de laatste kopie 
		/// ingevoegd.
		/// </summary>
		public bool VoegVoorEind
		{
			set { mVoegVoorEind = value; }
			get { return mVoegVoorEind;}
		}
		/// <summary>
		/// Het resultaat.
		/// </summary>
		public DhResultaat Resultaat
		{
			get { return mResultaat; }
		}

		/// <summary>
		/// Controleert op object-gelijkheid.
		/// </summary>
		/// <param name="obj">Het te vergelijken object.</param>
		/// <returns><c>true</c> als de twee objecten gelijk zijn en <c>false</c> als dit niet zo is.</returns>
		public override bool Equals(IDhBasisObject obj)
		{
			// Only another DhReRep1DSimpel is compared field by field. Any other type is left to
			// the base comparison.
			if (obj is DhReRep1DSimpel)
			{
				DhReRep1DSimpel c = obj as DhReRep1DSimpel;
				// Two null intervals count as equal. When this interval is set,
				// DhReInterval.Equals decides, including the case where the other interval is
				// null.
				if ((mStartInterval == null) && (c.mStartInterval != null))
				{
					return false;
				}
				if ((mStartInterval != null) && (mStartInterval.Equals(c.mStartInterval) == false))
				{
					return false;
				}
				if ((mEindInterval == null) && (c.mEindInterval != null))
				{
					return false;
				}
				if ((mEindInterval != null) && (mEindInterval.Equals(c.mEindInterval) == false))
				{
					return false;
				}
				if ((mRepetitieInterval == null) && (c.mRepetitieInterval != null))
				{
					return false;
				}
				if ((mRepetitieInterval != null) && (mRepetitieInterval.Equals(c.mRepetitieInterval) == false))
				{
					return false;
				}
				if ((mVoegInterval == null) && (c.mVoegInterval != null))
				{
					return false;
				}
				if ((mVoegInterval != null) && (mVoegInterval.Equals(c.mVoegInterval) == false))
				{
					return false;
				}
				if (c.mVastAantalRepetities != mVastAantalRepetities)
				{
					return false;
				}
				// The repetition count only counts when the count is fixed. Two fill-mode rules
				// with different stored counts still compare equal.
				if (mVastAantalRepetities)
				{
					if (c.mAantalRepetities != mAantalRepetities)
					{
						return false;
					}
				}
				if (mVoegNaStart != c.mVoegNaStart)
				{
					return false;
				}
				if (mVoegVoorEind != c.mVoegVoorEind)
				{
					return false;
				}
				// For two rules of this type, the result and the base-class state take no part in
				// equality.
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
			return new DhReRep1DSimpel(this);
		}
		/// <summary>
		/// Het object naar een formatteerder schrijven.
		/// </summary>
		/// <param name="Bestand">De formatteerder.</param>
		public override void Write(BinaryWriter Bestand)
		{
			// Binary layout: version 1, then for each interval a presence flag followed by its
			// data only when the flag is true, then the four scalars, then the base object. Read
			// must follow exactly this order.
			Int32 v = 1;
			Bestand.Write(v);
			bool heef = mStartInterval != null;
			Bestand.Write(heef);
			if (heef)
			{
				mStartInterval.Write(Bestand);
			}
			heef = mEindInterval != null;
			Bestand.Write(heef);
			if (heef)
			{
				mEindInterval.Write(Bestand);
			}
			heef = mRepetitieInterval != null;
			Bestand.Write(heef);
			if (heef)
			{
				mRepetitieInterval.Write(Bestand);
			}
			heef = mVoegInterval != null;
			Bestand.Write(heef);
			if (heef)
			{
				mVoegInterval.Write(Bestand);
			}
			Bestand.Write(mVastAantalRepetities);
			// The count is written even in fill mode, so the record layout does not depend on the
			// mode.
			Bestand.Write(mAantalRepetities);
			Bestand.Write(mVoegNaStart);
			Bestand.Write(mVoegVoorEind);
			// The base object comes last here, and Read also reads it last.
			base.Write(Bestand);
		}
		/// <summary>
		/// Een object uit een andere formatteerder lezen.
		/// </summary>
		/// <param name="Bestand">De formatteerder.</param>
		public override void Read(BinaryReader Bestand)
		{
			Int32 v = Bestand.ReadInt32();
			// Only version 1 is accepted. Any other version throws before more bytes are read,
			// which leaves the fields unchanged.
			if ((v < 1) || (v > 1))
			{
				throw new DhException ("Illegaal versienummer bij lezen van DhReRep1DSimpel");
			}
			if (v >= 1)
			{
				if (Bestand.ReadBoolean())
				{
					// An interval is only created when its presence flag was written as true.
					// Otherwise the field is set to null, so no stale interval survives a read.
					mStartInterval = new DhReInterval();
					mStartInterval.Read(Bestand);
				}
				else
				{
					mStartInterval = null;
				}
				if (Bestand.ReadBoolean())
				{
					mEindInterval = new DhReInterval();
					mEindInterval.Read(Bestand);
				}
				else
				{
					mEindInterval = null;
				}
				if (Bestand.ReadBoolean())
				{
					mRepetitieInterval = new DhReInterval();
					mRepetitieInterval.Read(Bestand);
				}
				else
				{
					mRepetitieInterval = null;
				}
				if (Bestand.ReadBoolean())
				{
					mVoegInterval = new DhReInterval();
					mVoegInterval.Read(Bestand);
				}
				else
				{
					mVoegInterval = null;
				}
				mVastAantalRepetities = Bestand.ReadBoolean();
				mAantalRepetities = Bestand.ReadInt32();
				mVoegNaStart = Bestand.ReadBoolean();
				mVoegVoorEind = Bestand.ReadBoolean();
			}
			base.Read (Bestand);		
		}
		/// <summary>
		/// Het object naar XML schrijven.
		/// </summary>
		/// <param name="ParentNode">De parentnode waaronder het XML-element hier een child van wordt.</param>
		public override void XmlWrite(XmlNode ParentNode)
		{
			XmlElement e = DhXml.XmlCreateElement(ParentNode, mKlasseNaam);
			DhXml.XmlWriteVersion(e, 1);
			base.XmlWrite (e);
			throw new DhException("Moet nog");
		}
		/// <summary>
		/// Het object uit XML lezen.
		/// </summary>
		/// <param name="Node">De node die naar het te lezen object wijst.</param>
		public override void XmlRead(XmlNode Node)
		{
			XmlElement e = DhXml.XmlGetElement(Node);
			Int32 v = DhXml.XmlReadVersion(e, 1, mKlasseNaam);
			if (v >= 1)
			{
				base.XmlRead (e.ChildNodes[0]);
			}
			throw new DhException("Moet nog");
		}

		/// <summary>
		/// Het object naar de console dumpen.
		/// </summary>
		public override void Dump()
		{
			System.Console.Write("Object: ");
			System.Console.WriteLine("DhReRep1DSimpel");

			System.Console.Write("Start interval: ");
			if (mStartInterval == null)
			{
				System.Console.WriteLine("Geen");
			}
			else
			{
				mStartInterval.Dump();
			}

			System.Console.Write("Eind interval: ");
			if (mEindInterval == null)
			{
				System.Console.WriteLine("Geen");
			}
			else
			{
				mEindInterval.Dump();
			}

			System.Console.Write("Repetitie interval: ");
			if (mRepetitieInterval == null)
			{
				System.Console.WriteLine("Geen");
			}
			else
			{
				mRepetitieInterval.Dump();
			}

			System.Console.Write("Voeg interval: ");
			if (mVoegInterval == null)
			{
				System.Console.WriteLine("Geen");
			}
			else
			{
				mVoegInterval.Dump();
			}

			System.Console.Write("Vast aantal repetities: ");
			System.Console.WriteLine(mVastAantalRepetities);
			System.Console.Write("Aantal repetities: ");
			System.Console.WriteLine(mAantalRepetities);
			System.Console.Write("Voeg direct na start: ");
			System.Console.WriteLine(mVoegNaStart);
			System.Console.Write("Voeg direct voor einde: ");
			System.Console.WriteLine(mVoegVoorEind);

			// The result is only shown in the dump; Write and Read never store it.
			System.Console.Write("Resultaat: ");
			if (mResultaat == null)
			{
				System.Console.WriteLine("Geen");
			}
			else
			{
				mResultaat.Dump();
			}

			base.Dump();
		}

		public DhReIntervallen VoerUit(double Afstand)
		{
			// Each call replaces any earlier Resultaat with a new instance.
			mResultaat = new DhResultaat();
			return (new DhReIntervallen());
		}
	}
}
