/*
 * Represents one cost line of a bundle: a cost kind (labour, material, equipment or
 * subcontracting) plus DhCuVeld fields, each holding a fixed value or bound to a named variable.
 * An optional condition decides whether the line counts at all. When it is false, the line yields
 * zero costs and quantities, counts as calculable and writes no CUF output. The computed
 * properties derive quantity, hours and costs from the fields, with the quantity falling back to
 * the parent bill line. GenereerCufXml writes those values as a MAMO_REGEL element. XmlWrite and
 * XmlRead persist the line, storing only the rate fields that belong to its cost kind.
 */
using System;
using System.Collections.Generic;
using LorsaLin;
using System.Xml;
using System.Runtime.InteropServices;

namespace DhCufDef
{
	[ClassInterface(ClassInterfaceType.None)]
	public class DhCuMamo : DhBasisObject
	{
		private const string mKlasseNaam = "DhCufDef.DhCuMamo";
		/// <summary>
		/// Stored as its integer value in XML, so the numbers must stay stable; 0 marks an invalid
		/// kind.
		/// </summary>
		public enum DhCuMamoKostenSoort
		{
			DhCuKostensoortOngeldig = 0,
			DhCuLoon = 1,
			DhCumateriaal = 2,
			DhCuMaterieel = 3,
			DhCuOnderaanneming = 4
		};
		
		/// <summary>
		/// De velden
		/// </summary>
		private DhCuMamoKostenSoort mKostenSoort;
		/// <summary>
		/// Each field is its own DhCuVeld object. The copy constructor and ContextReplace build new
		/// ones from the source, so two lines do not share a field instance.
		/// </summary>
		private DhCuVeld<string> mCode = new DhCuVeld<string>();
		private DhCuVeld<string> mOmschrijving = new DhCuVeld<string>();
		private DhCuVeld<double> mHoeveelheid = new DhCuVeld<double>();
		private DhCuVeld<double> mHoeveelheidPerEenheid = new DhCuVeld<double>();
		private DhCuVeld<string> mEenheid = new DhCuVeld<string>();
		private DhCuVeld<double> mUurNorm = new DhCuVeld<double>();
		private DhCuVeld<double> mUurloon = new DhCuVeld<double>();
		private DhCuVeld<double> mPrijsPerEenheid = new DhCuVeld<double>();
		private DhCuVeld<string> mCommentaar = new DhCuVeld<string>();
		private DhCuVeld<object> mConditie = new DhCuVeld<object>();

		public DhCuMamo()
		{}
		/// <summary>
		/// The cost kind is copied as a plain enum value; every other field gets a fresh DhCuVeld
		/// built from the source's field.
		/// </summary>
		public DhCuMamo(DhCuMamo Object) :
			base(Object)
		{
			mCode = new DhCuVeld<string>(Object.mCode);
			mOmschrijving = new DhCuVeld<string>(Object.mOmschrijving);
			mHoeveelheid = new DhCuVeld<double>(Object.mHoeveelheid);
			mHoeveelheidPerEenheid = new DhCuVeld<double>(Object.mHoeveelheidPerEenheid);
			mEenheid = new DhCuVeld<string>(Object.mEenheid);
			mCommentaar = new DhCuVeld<string>(Object.mCommentaar);
			mConditie = new DhCuVeld<object>(Object.mConditie);
			mKostenSoort = Object.mKostenSoort;
			mUurNorm = new DhCuVeld<double>(Object.mUurNorm);
			mUurloon = new DhCuVeld<double>(Object.mUurloon);
			mPrijsPerEenheid = new DhCuVeld<double>(Object.mPrijsPerEenheid);
		}

		public DhCuMamoKostenSoort KostenSoort
		{
			get { return mKostenSoort; }
			set { mKostenSoort = value; }
		}
		public DhCuVeld<string> Code
		{
			get { return mCode; }
		}
		public DhCuVeld<string> Omschrijving
		{
			get { return mOmschrijving; }
		}
		public DhCuVeld<double> Hoeveelheid
		{
			get { return mHoeveelheid; }
		}
		public DhCuVeld<double> HoeveelheidPerEenheid
		{
			get { return mHoeveelheidPerEenheid; }
		}
		public DhCuVeld<string> Eenheid
		{
			get { return mEenheid; }
		}
		public DhCuVeld<double> UurNorm
		{
			get { return mUurNorm; }
		}
		public DhCuVeld<double> Uurloon
		{
			get { return mUurloon; }
		}
		public DhCuVeld<double> PrijsPerEenheid
		{
			get { return mPrijsPerEenheid; }
		}
		public DhCuVeld<string> Commentaar
		{
			get { return mCommentaar; }
		}
		public DhCuVeld<object> Conditie
		{
			get { return mConditie; }
		}

		/// <summary>
		/// Uurloon × UurNorm × BerekendeHoeveelheid of this line, for example 40 × 0.5 × 10 = 200,
		/// so the cost equals Uren × Uurloon.
		/// </summary>
		public double Loonkosten
		{
			get
			{
				// All four conditions must hold. A labour line missing its rate or norm, or whose
				// condition is false, costs 0 rather than throwing.
				if (KostenSoort == DhCuMamoKostenSoort.DhCuLoon && MagUitvoeren()
					&& mUurloon.HeeftWaarde() && mUurNorm.HeeftWaarde())
				{
					double uurloon = mUurloon.GeefNumeriekeWaarde(0);
					double uurnorm = mUurNorm.GeefNumeriekeWaarde(0);
					double hoeveelheid = BerekendeHoeveelheid;
					// Uses BerekendeHoeveelheid of this line, so an explicit Hoeveelheid or a
					// per-unit amount on a labour line is taken into account, as in Uren.
					return uurloon * uurnorm * hoeveelheid;
				}
				else
				{
					return 0;
				}
			}
		}
		/// <summary>
		/// De berekende hoeveelheid is de hoeveelheid van zichzelf of, als deze niet is opgegeven, de
		/// berekende hoeveelheid van de moederbundeling maal de hoeveelheid per eenheid, zolang het object zelf
		/// zijn conditie perfect is.
		/// </summary>
		public double BerekendeHoeveelheid
		{
			get
			{
				if (MagUitvoeren())
				{
					if (Hoeveelheid.HeeftWaarde())
					{
						return Hoeveelheid.GeefNumeriekeWaarde(0);
					}
					else
					{
						// Falls back only when the parent is a DhCuBegrotingsRegel with a quantity
						// of its own, then multiplies by the parent's BerekendeHoeveelheid. For
						// example, HoeveelheidPerEenheid 2 under a parent quantity of 10 gives 20;
						// an empty HoeveelheidPerEenheid counts as 1 and gives 10.
						DhCuBegrotingsRegel bundeling = Ouder as DhCuBegrotingsRegel;
						if (bundeling != null && bundeling.Hoeveelheid.HeeftWaarde())
						{
							return mHoeveelheidPerEenheid.GeefNumeriekeWaarde(1) * bundeling.BerekendeHoeveelheid;
						}
					}
				}
				// A false condition, or no quantity here or on the parent, gives 0.
				return 0;
			}
		}

		public double Uren
		{
			get
			{
				// Hours are the norm per unit times the computed quantity; for example, norm 0.5
				// and quantity 10 give 5 hours. Unlike Loonkosten, this does not require an hourly
				// rate.
				if (KostenSoort == DhCuMamoKostenSoort.DhCuLoon && MagUitvoeren() && mUurNorm.HeeftWaarde())
				{
					double uurnorm = mUurNorm.GeefNumeriekeWaarde(0);
					double hoeveelheid = BerekendeHoeveelheid;
					return uurnorm * hoeveelheid;
				}
				else
				{
					return 0;
				}
			}
		}

		public double Norm
		{
			get
			{
				// Gives the same product as Uren under the same conditions.
				if (KostenSoort == DhCuMamoKostenSoort.DhCuLoon && MagUitvoeren() && mUurNorm.HeeftWaarde())
				{
					return mUurNorm.GeefNumeriekeWaarde(0) * BerekendeHoeveelheid;
				}
				else
				{
					return 0;
				}
			}
		}
		/// <summary>
		/// A line switched off by its condition never blocks calculation. Otherwise, labour needs
		/// both rate and norm, and the other kinds need a unit price. An undefined kind, such as 0
		/// or an unknown integer read from XML, is not calculable.
		/// </summary>
		public bool IsBerekenbaar()
		{
			if (!MagUitvoeren())
			{
				return true;
			}
			switch (KostenSoort)
			{
				case DhCuMamoKostenSoort.DhCuLoon:
					return mUurloon.HeeftWaarde() && mUurNorm.HeeftWaarde();
				case DhCuMamoKostenSoort.DhCumateriaal:
					return mPrijsPerEenheid.HeeftWaarde();
				case DhCuMamoKostenSoort.DhCuMaterieel:
					return mPrijsPerEenheid.HeeftWaarde();
				case DhCuMamoKostenSoort.DhCuOnderaanneming:
					return mPrijsPerEenheid.HeeftWaarde();
				default:
					return false;
			}
		}

		public double Materieelkosten
		{
			get
			{
				// Multiplies the price by this line's own Hoeveelheid, not BerekendeHoeveelheid,
				// so no parent fallback applies. Without a numeric quantity the factor is 1; for
				// example, price 25 gives 25.
				if (KostenSoort == DhCuMamoKostenSoort.DhCuMaterieel && MagUitvoeren())
				{
					if (mPrijsPerEenheid.HeeftWaarde())
					{
						return mPrijsPerEenheid.GeefNumeriekeWaarde(0) * mHoeveelheid.GeefNumeriekeWaarde(1);
					}
				}
				return 0;
			}
		}
		public double Materiaalkosten
		{
			get
			{
				// Material uses BerekendeHoeveelheid and so follows the parent's quantity. Price 3
				// on a computed quantity of 20 gives 60, and no quantity at all gives 0.
				if (KostenSoort == DhCuMamoKostenSoort.DhCumateriaal && MagUitvoeren())
				{
					if (mPrijsPerEenheid.HeeftWaarde())
					{
						return mPrijsPerEenheid.GeefNumeriekeWaarde(0) * BerekendeHoeveelheid;
					}
				}
				return 0;
			}
		}
		public double OnderaannemingKosten
		{
			get
			{
				// Same rule as Materieelkosten: the price times this line's own Hoeveelheid, with
				// 1 when that has no numeric value.
				if (KostenSoort == DhCuMamoKostenSoort.DhCuOnderaanneming && MagUitvoeren())
				{
					if (mPrijsPerEenheid.HeeftWaarde())
					{
						return mPrijsPerEenheid.GeefNumeriekeWaarde(0) * mHoeveelheid.GeefNumeriekeWaarde(1);
					}
				}
				return 0;
			}
		}
		
		/// <summary>
		/// Compares the cost kind and every field one by one and stops at the first difference. If
		/// all match, or the argument is not a DhCuMamo, the result is left to the base class.
		/// </summary>
		public override bool Equals(IDhBasisObject PA)
		{
			if (PA is DhCuMamo)
			{
				DhCuMamo tempObj = PA as DhCuMamo;
				if (!mCode.Equals(tempObj.mCode))
				{
					return false;
				}
				if (!mOmschrijving.Equals(tempObj.mOmschrijving))
				{
					return false;
				}
				if (!mHoeveelheid.Equals(tempObj.mHoeveelheid))
				{
					return false;
				}
				if (!mEenheid.Equals(tempObj.mEenheid))
				{
					return false;
				}
				if (!mCommentaar.Equals(tempObj.mCommentaar))
				{
					return false;
				}
				if (!mConditie.Equals(tempObj.mConditie))
				{
					return false;
				}
				if (!mHoeveelheidPerEenheid.Equals(tempObj.mHoeveelheidPerEenheid))
				{
					return false;
				}
				if (!mKostenSoort.Equals(tempObj.mKostenSoort))
				{
					return false;
				}
				if (!mUurNorm.Equals(tempObj.mUurNorm))
				{
					return false;
				}
				if (!mUurloon.Equals(tempObj.mUurloon))
				{
					return false;
				}
				if (!mPrijsPerEenheid.Equals(tempObj.mPrijsPerEenheid))
				{
					return false;
				}
			}
			return base.Equals(PA);
		}
		public override IDhBasisObject Copy()
		{
			return new DhCuMamo(this);
		}
		/// <summary>
		/// Accepts only another DhCuMamo and throws otherwise; the comparison runs through that
		/// object's Equals.
		/// </summary>
		public override bool ContextEquals(IDhBasisObject Obj)
		{
			if (!(Obj is DhCuMamo))
			{
				throw new DhException("Illegale aanroep van DhCuMamo.ContextEquals");
			}
			return (Obj as DhCuMamo).Equals(this);
		}
		/// <summary>
		/// The context copy is given this line's parent explicitly, so its BerekendeHoeveelheid can
		/// still fall back on the parent's quantity.
		/// </summary>
		public override IDhBasisObject ContextCopy()
		{
			DhCuMamo Copy = new DhCuMamo(this);
			Copy.Ouder = Ouder;
			return Copy;
		}
		/// <summary>
		/// Overwrites every field with fresh copies of the other line's fields while keeping this
		/// object and its parent; throws for any other type.
		/// </summary>
		public override void ContextReplace(IDhBasisObject Obj)
		{
			if (!(Obj is DhCuMamo))
			{
				throw new DhException("Illegale aanroep van DhCuMamo.ContextReplace");
			}
			DhCuMamo tempObj = Obj as DhCuMamo;
			mCode = new DhCuVeld<string>(tempObj.mCode);
			mOmschrijving = new DhCuVeld<string>(tempObj.mOmschrijving);
			mHoeveelheid = new DhCuVeld<double>(tempObj.mHoeveelheid);
			mEenheid = new DhCuVeld<string>(tempObj.mEenheid);
			mCommentaar = new DhCuVeld<string>(tempObj.mCommentaar);
			mConditie = new DhCuVeld<object>(tempObj.mConditie);
			mKostenSoort = tempObj.mKostenSoort;
			mUurNorm = new DhCuVeld<double>(tempObj.mUurNorm);
			mHoeveelheidPerEenheid = new DhCuVeld<double>(tempObj.mHoeveelheidPerEenheid);
			mUurloon = new DhCuVeld<double>(tempObj.mUurloon);
			mPrijsPerEenheid = new DhCuVeld<double>(tempObj.mPrijsPerEenheid);
		}

		/// <summary>
		/// Version 2 writes the common fields, the cost kind as an integer, and then only UurNorm
		/// and Uurloon for labour, or only PrijsPerEenheid for the other kinds. The fields of the
		/// other group are not saved.
		/// </summary>
		public override void XmlWrite(XmlNode ParentNode)
		{
			XmlElement XRoot;
			XRoot = DhXml.XmlCreateElement(ParentNode, mKlasseNaam);
			DhXml.XmlWriteVersion(XRoot, 2);
			mCode.SchrijfXml(XRoot, "Code");
			mOmschrijving.SchrijfXml(XRoot, "Omschrijving");
			mHoeveelheid.SchrijfXml(XRoot, "Hoeveelheid");
			mEenheid.SchrijfXml(XRoot, "Eenheid");
			mCommentaar.SchrijfXml(XRoot, "Commentaar");
			mConditie.SchrijfXml(XRoot, "Conditie");
			mHoeveelheidPerEenheid.SchrijfXml(XRoot, "HoeveelheidPerEenheid");
			DhXml.XmlWriteAttribute(XRoot, "Kostensoort", (int)mKostenSoort);
			if (mKostenSoort == DhCuMamoKostenSoort.DhCuLoon)
			{
				mUurNorm.SchrijfXml(XRoot, "UurNorm");
				mUurloon.SchrijfXml(XRoot, "Uurloon");
			}
			else
			{
				mPrijsPerEenheid.SchrijfXml(XRoot, "PrijsPerEenheid");
			}
			base.XmlWrite(XRoot);
		}
		public override void XmlRead(XmlNode Node)
		{
			XmlElement XRoot = DhXml.XmlGetElement(Node);
			int Versie = DhXml.XmlReadVersion(XRoot, 2, mKlasseNaam);
			// HoeveelheidPerEenheid is read only for version 2 or later; for older data the field
			// keeps its current value.
			if (Versie >= 2)
			{
				mHoeveelheidPerEenheid.LeesXml(XRoot, "HoeveelheidPerEenheid", mKlasseNaam);
			}
			mCode.LeesXml(XRoot, "Code", mKlasseNaam);
			mOmschrijving.LeesXml(XRoot, "Omschrijving", mKlasseNaam);
			mHoeveelheid.LeesXml( XRoot, "Hoeveelheid", mKlasseNaam);
			mEenheid.LeesXml( XRoot, "Eenheid", mKlasseNaam);
			mCommentaar.LeesXml( XRoot, "Commentaar", mKlasseNaam);
			mConditie.LeesXml( XRoot, "Conditie", mKlasseNaam);
			// The cost kind must be read before the rate fields, because it decides which of them
			// the element holds. The integer is cast without a range check.
			int kostenSrtInt = DhXml.XmlReadInt(XRoot, "Kostensoort", mKlasseNaam);
			mKostenSoort = (DhCuMamoKostenSoort)kostenSrtInt;
			if (mKostenSoort == DhCuMamoKostenSoort.DhCuLoon)
			{
				mUurNorm.LeesXml(XRoot, "UurNorm", mKlasseNaam);
				mUurloon.LeesXml(XRoot, "Uurloon", mKlasseNaam);
			}
			else
			{
				mPrijsPerEenheid.LeesXml(XRoot, "PrijsPerEenheid", mKlasseNaam);
			}
		}

		/// <summary>
		/// Yields all ten DhCuVeld fields but not the cost kind. A field added to the class must be
		/// listed here, or its variable binding is never collected.
		/// </summary>
		internal IEnumerable<DhCuVeld> GeefVelden()
		{
			yield return mCode;
			yield return mOmschrijving;
			yield return mHoeveelheid;
			yield return mEenheid;
			yield return mUurNorm;
			yield return mUurloon;
			yield return mHoeveelheidPerEenheid;
			yield return mPrijsPerEenheid;
			yield return mCommentaar;
			yield return mConditie;
		}

		/// <summary>
		/// Adds each field bound to a variable to the shared name-to-fields map that DhCuInhoud
		/// fills across all its bundles.
		/// </summary>
		internal void VerzamelVariabelen(Dictionary<string, List<DhCuVeld>> variabelen)
		{
			foreach (DhCuVeld cufVeld in GeefVelden())
			{
				cufVeld.VerzamelVariabele(variabelen);
			}
		}

		/// <summary>
		/// A line runs unless its condition field is bound to a variable; then the condition's
		/// value decides. An unbound condition is ignored, even one with a fixed value.
		/// </summary>
		internal bool MagUitvoeren()
		{
			if (Conditie.HeeftVariabele)
			{
				return Conditie.GeefWaardeConditie();
			}
			else
			{
				return true;
			}
		}

		internal void GenereerCufXml(XmlElement XElemBegroting)
		{
			// A line whose condition is false is left out of the CUF entirely rather than written
			// with zeros.
			if (!MagUitvoeren())
			{
				return;
			}
			XmlElement XElem_MAMO_Regel = DhXml.XmlCreateElement(XElemBegroting, "MAMO_REGEL");

			mCode.SchrijfCufXml(XElem_MAMO_Regel, "CODE");
			mOmschrijving.SchrijfCufXml(XElem_MAMO_Regel, "OMSCHRIJVING");
			// The computed quantity is written only when positive, with a dot as decimal
			// separator.
			if (BerekendeHoeveelheid > 0)
			{
				DhXml.XmlWriteAttribute(XElem_MAMO_Regel, "HOEVEELHEID", DhCuVeld.CufDoubleToString(BerekendeHoeveelheid));
			}
			mEenheid.SchrijfCufXml(XElem_MAMO_Regel, "HOEVEELHEID_EENHEID");
			mCommentaar.SchrijfCufXml(XElem_MAMO_Regel, "COMMENTAAR");
			// An undefined cost kind leaves KOSTENSOORT as an empty attribute.
			string kostenSoort = "";
			switch (mKostenSoort)
			{
				case DhCuMamoKostenSoort.DhCuLoon:
					kostenSoort = "LOON";
					break;
				case DhCuMamoKostenSoort.DhCumateriaal:
					kostenSoort = "MATERIAAL";
					break;
				case DhCuMamoKostenSoort.DhCuMaterieel:
					kostenSoort = "MATERIEEL";
					break;
				case DhCuMamoKostenSoort.DhCuOnderaanneming:
					kostenSoort = "ONDERAANNEMING";
					break;
			}
			DhXml.XmlWriteAttribute(XElem_MAMO_Regel, "KOSTENSOORT", kostenSoort);
			// SchrijfCufXml leaves out empty values, so a labour line without a norm gets no
			// UUR_NORM attribute.
			if (mKostenSoort == DhCuMamoKostenSoort.DhCuLoon)
			{
				mUurNorm.SchrijfCufXml(XElem_MAMO_Regel, "UUR_NORM");
				mUurloon.SchrijfCufXml(XElem_MAMO_Regel, "UUR_TARIEF");
			}
			else
			{
				mPrijsPerEenheid.SchrijfCufXml(XElem_MAMO_Regel, "PRIJS");
			}
		}
	}
}
