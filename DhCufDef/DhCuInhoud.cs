/*
 * Holds an ordered list of DhCuBundeling bundles that together define a cost breakdown, and turns
 * them into a CUF XML document with summed totals. The bundles' fields may be bound to named
 * variables. Variabelen lazily builds the list of those names, and every structural change clears
 * it so that it is rebuilt. GenereerCuf copies the bundles of a definition list and pushes that
 * list's variable values into the copied fields. GenereerCufXml then walks the bundles, lets each
 * one write its own XML and return its cost totals, and writes the sums and the overall contract
 * sum.
 */
using System;
using System.Collections.Generic;
using DhDocument;
using LorsaLin;
using System.Xml;
using System.Runtime.InteropServices;
using System.Globalization;

namespace DhCufDef
{
	[ClassInterface(ClassInterfaceType.None)]
	public class DhCuInhoud : DhBasisObjectenLijst, IDhWaarde
	{

		/// <summary>
		/// Cached result of GenereerCufXml, with its sum in the next field. Once set, every later
		/// call returns them unchanged, and nothing in this class clears them, so bundles added
		/// afterwards do not appear in the output.
		/// </summary>
		XmlDocument m_CufXmlDocument;
		double m_CufXmlDocumentStaartSom;
		private const string mKlasseNaam = "DhCufDef.DhCuInhoud";
		/// <summary>
		/// Lazily built list of variable names. Null means it must be rebuilt, which is why every
		/// method that adds, replaces or reads bundles sets it back to null.
		/// </summary>
		private DhBasisVariabelen mVariabelen;
		/// <summary>
		/// Set only by GenereerCuf: true when every copied bundle reports that it can be
		/// calculated.
		/// </summary>
		private bool mIsCompleet;

		public DhCuInhoud()
		{
			mVariabelen = null;
		}
		/// <summary>
		/// After the base copy, every bundle held by the new list is given the new list as its
		/// Ouder.
		/// </summary>
		public DhCuInhoud(DhCuInhoud Object) :
			base(Object)
		{
			ZetOuder();
			mVariabelen = null;
		}

		public DhBasisVariabelen Variabelen
		{
			get
			{
				// Built on the first read after construction or after any change to the bundles.
				if (mVariabelen == null)
				{
					VerzamelVariabelen();
				}
				return mVariabelen;
			}
		}

		public bool IsCompleet
		{
			get
			{
				return mIsCompleet;
			}
		}

		public override IDhBasisObject Copy()
		{
			return new DhCuInhoud(this);
		}

		public new DhCuBundeling this[int Index]
		{
			get
			{
				return base[Index] as DhCuBundeling;
			}
			set
			{
				// Setting a bundle by position also makes this list its parent and invalidates the
				// variable list.
				base[Index] = value;
				value.Ouder = this;
				mVariabelen = null;
			}
		}
		public new DhCuBundeling this[Guid Id]
		{
			get
			{
				int Index = IndexOf(Id);
				// A negative index means "not found".
				if (Index < 0)
				{
					return null;
				}
				else
				{
					return this[Index];
				}
			}
			set
			{
				// Replacing by Guid works only for an id already in the list; an unknown id throws
				// instead of adding. The positional setter does the parenting.
				int Index = IndexOf(Id);
				if (Index < 0)
				{
					throw new DhException("Illegale guid in DhCuInhoud");
				}
				else
				{
					this[Index] = value;
					mVariabelen = null;
				}
			}
		}
		public void Add(DhCuBundeling obj)
		{
			base.Add(obj);
			obj.Ouder = this;
			mVariabelen = null;
		}
		public void AddRange(DhCuInhoud objs)
		{
			// The added bundles get this list as parent.
			base.AddRange(objs);
			ZetOuder();
			mVariabelen = null;
		}
		public void Insert(int Index, DhCuBundeling obj)
		{
			base.Insert(Index, obj);
			obj.Ouder = this;
			mVariabelen = null;
		}
		public void InsertRange(int Index, DhCuInhoud objs)
		{
			base.InsertRange(Index, objs, 0, objs.Count - 1);
			ZetOuder();
			mVariabelen = null;
		}

		/// <summary>
		/// The value shown for this list is always DhWaarde.ViewerString, whatever culture is
		/// passed. The WaardeFromString overloads do nothing, and WaardeCheck always reports
		/// failure.
		/// </summary>
		public string WaardeToString()
		{
			return DhWaarde.ViewerString;
		}
		public string WaardeToString(CultureInfo Cultuur)
		{
			return DhWaarde.ViewerString;
		}
		public void WaardeFromString(eItemWaardeType WaardeType, string Waarde)
		{
		}
		public void WaardeFromString(eItemWaardeType WaardeType, string Waarde,
			CultureInfo Cultuur)
		{
		}
		public eItemWaardeType WaardeToType()
		{
			return eItemWaardeType.DhCuf;
		}
		public IDhWaarde WaardeCopy()
		{
			return new DhCuInhoud(this);
		}
		/// <summary>
		/// Any two values count as equal and compare as 0; only WaardeCheckType looks at the
		/// runtime type.
		/// </summary>
		public bool WaardeEquals(IDhWaarde Waarde)
		{
			return true;
		}
		public int WaardeCompare(IDhWaarde Waarde)
		{
			return 0;
		}
		public DhResultaat WaardeCheck(eItemWaardeType WaardeType, string Waarde)
		{
			DhResultaat Resultaat = new DhResultaat();
			Resultaat.Resultaat = false;
			Resultaat.Melding = "Deze waarde kan niet op deze manier veranderd worden";
			return Resultaat;
		}
		public bool WaardeCheckType(eItemWaardeType WaardeType, object Waarde)
		{
			return Waarde is DhCuInhoud;
		}
		
		/// <summary>
		/// Writes an element named after the class, with version 1, and lets the base class write
		/// the bundles inside it; XmlRead expects them as the first child node of that element.
		/// </summary>
		public override void XmlWrite(XmlNode ParentNode)
		{
			XmlElement XRoot = DhXml.XmlCreateElement(ParentNode, mKlasseNaam);
			DhXml.XmlWriteVersion(XRoot, 1);
			base.XmlWrite(XRoot);
		}
		public override void XmlRead(XmlNode Node)
		{
			XmlElement XRoot = DhXml.XmlGetElement(Node);
			// When the version read is below 1 no bundles are loaded; the variable list is reset
			// in either case.
			if (DhXml.XmlReadVersion(XRoot, 1, mKlasseNaam) >= 1)
			{
				base.XmlRead(XRoot.ChildNodes[0]);
				ZetOuder();
			}
			mVariabelen = null;
		}

		private void GenereerCufOpgesomdeXmlVeld(XmlElement XElemBundeling, string cufnaam, double waarde)
		{
			DhXml.XmlWriteAttribute(XElemBundeling, cufnaam, DhCuVeld.CufDoubleToString(waarde));
		}

		/// <summary>
		/// Writes the five summed totals as attributes on BEGROTING, with a dot as decimal
		/// separator; OVERIGE_KOSTEN is always written as 0.
		/// </summary>
		protected void GenereerCufOpgesomdeXmlVelden(XmlElement XElemBundeling, double loonkosten
			, double materiaalkosten, double materieelkosten, double onderaanneming, double uren)
		{
			GenereerCufOpgesomdeXmlVeld(XElemBundeling, "UREN", uren);
			GenereerCufOpgesomdeXmlVeld(XElemBundeling, "LOONKOSTEN", loonkosten);
			GenereerCufOpgesomdeXmlVeld(XElemBundeling, "MATERIAALKOSTEN", materiaalkosten);
			GenereerCufOpgesomdeXmlVeld(XElemBundeling, "MATERIEELKOSTEN", materieelkosten);
			GenereerCufOpgesomdeXmlVeld(XElemBundeling, "ONDERAANNEMING", onderaanneming);
			GenereerCufOpgesomdeXmlVeld(XElemBundeling, "OVERIGE_KOSTEN", 0);
		}

		/// <summary>
		/// Returns the CUF document and the contract sum, building them only on the first call.
		/// </summary>
		public XmlDocument GenereerCufXml(out double staartsom)
		{
			if (m_CufXmlDocument != null)
			{
				staartsom = m_CufXmlDocumentStaartSom;
				return m_CufXmlDocument;
			}
			// The creation stamp uses local time, with month, day, hour, minute and second
			// zero-padded to two digits.
			DateTime dt = DateTime.Now;
			//maakcuf
			string vandaag = string.Format("{0}-{1:d2}-{2:d2}T{3:d2}:{4:d2}:{5:d2}", dt.Year, dt.Month, dt.Day, dt.Hour, dt.Minute, dt.Second);
			string datum = string.Format("{0}-{1:d2}-{2:d2}", dt.Year, dt.Month, dt.Day);
			XmlDocument doc = new XmlDocument();
			XmlElement XElemCuf = DhXml.XmlCreateElement(doc, "CUF");
			DhXml.XmlWriteAttribute(XElemCuf, "xmlns", "x-schema:CufSchema.xml");
			DhXml.XmlWriteAttribute(XElemCuf, "AANMAAKDATUMTIJD", vandaag);
			XmlElement XElemProjectGegevens = DhXml.XmlCreateElement(XElemCuf, "PROJECTGEGEVENS");
			DhXml.XmlWriteAttribute(XElemProjectGegevens, "CUF_VERSIE", "4.003");
			DhXml.XmlWriteAttribute(XElemProjectGegevens, "AANMAAKDATUM", datum);
			DhXml.XmlWriteAttribute(XElemProjectGegevens, "VALUTA", "EUR");
			DhXml.XmlWriteAttribute(XElemProjectGegevens, "SYSTEEMHUIS", "SELRETO");

			XmlElement XElemBegroting = DhXml.XmlCreateElement(XElemCuf, "BEGROTING");
			double loonsom = 0;
			double materiaalsom = 0;
			double materieelsom = 0;
			double onderaannemingsom = 0;
			double uren = 0;

			// Each bundle appends its own XML under BEGROTING and returns its cost and hour totals
			// through out parameters, which are summed here.
			foreach (DhCuBundeling eenBundeling in this)
			{
				double loonkosten;
				double materiaalkosten;
				double materieelkosten;
				double onderaanneming;
				double tempuren;
				eenBundeling.GenereerCufXml(XElemBegroting, out loonkosten, out materiaalkosten, out materieelkosten, out onderaanneming, out tempuren);
				loonsom = loonsom + loonkosten;
				materiaalsom = materiaalsom + materiaalkosten;
				materieelsom = materieelsom + materieelkosten;
				onderaannemingsom = onderaannemingsom + onderaanneming;
				uren = uren + tempuren;
			}
			GenereerCufOpgesomdeXmlVelden(XElemBegroting, loonsom, materiaalsom, materieelsom, onderaannemingsom, uren);

			XmlElement XElemStaartGegevens = DhXml.XmlCreateElement(XElemCuf, "STAARTGEGEVENS");
			// Hours are not part of the contract sum. For example, labour 200, material 150,
			// equipment 0 and subcontracting 50 give 400, whatever the hours.
			staartsom = loonsom + materiaalsom + materieelsom + onderaannemingsom;
			DhXml.XmlWriteAttribute(XElemStaartGegevens, "AANNEEMSOM", DhCuVeld.CufDoubleToString(staartsom));
			m_CufXmlDocument = doc;
			m_CufXmlDocumentStaartSom = staartsom;
			return doc;
		}

		/// <summary>
		/// Definitie.Variabelen must have been read first so that its variable list exists;
		/// otherwise this throws. The definition's bundles are appended as copies, not shared, and
		/// only then are the variable values pushed into the copies' fields.
		/// </summary>
		public void GenereerCuf(DhCuInhoud Definitie)
		{
			DhResultaat Resultaat = new DhResultaat();
			if (Definitie.mVariabelen == null)
			{
				throw new DhException("Variabelen zijn niet gezet voor het genereren van de cuf");
			}
			foreach (DhCuBundeling eenBundeling in Definitie)
			{
				DhCuBundeling nieuweBundeling = eenBundeling.Copy() as DhCuBundeling;
				this.Add(nieuweBundeling);
			}
			// This must come after the copies are added, because the name-to-field map is
			// collected from this list's own bundles.
			ZetVeldVariabelen(Definitie);
			mIsCompleet = IsBerekenbaar();
		}

		/// <summary>
		/// True only when every bundle is calculable; an empty list counts as calculable.
		/// </summary>
		private bool IsBerekenbaar()
		{
			foreach (DhCuBundeling eenBundeling in this)
			{
				if (!eenBundeling.IsBerekenbaar())
				{
					return false;
				}
			}
			return true;
		}

		/// <summary>
		/// Variables with no matching field in this list are ignored. A name used by several fields
		/// sets the same value in each of them.
		/// </summary>
		private void ZetVeldVariabelen(DhCuInhoud Definitie)
		{
			Dictionary<String, List<DhCuVeld>> veldVariabelen = VerzamelVeldVariabelen();
			foreach (DhBasisVariabele variabele in Definitie.Variabelen)
			{
				List<DhCuVeld> velden;
				if (veldVariabelen.TryGetValue(variabele.Naam, out velden))
				{
					foreach (DhCuVeld cufVeld in velden)
					{
						cufVeld.ZetVariabeleWaarde(variabele.Waarde);
					}
				}
			}
		}

		private Dictionary<String, List<DhCuVeld>> VerzamelVeldVariabelen()
		{
			Dictionary<String, List<DhCuVeld>> veldVariabelen = new Dictionary<string, List<DhCuVeld>>();
			foreach (DhCuBundeling eenBundeling in this)
			{
				eenBundeling.VerzamelVariabelen(veldVariabelen);
			}
			return veldVariabelen;
		}
		/// <summary>
		/// Names come from the keys of the collected map, so each appears once however many fields
		/// use it. The extra variable Uit is always appended last, even if a field already uses
		/// that name.
		/// </summary>
		private void VerzamelVariabelen()
		{
			mVariabelen = new DhBasisVariabelen();
			Dictionary<String, List<DhCuVeld>> veldVariabelen = VerzamelVeldVariabelen();
			foreach (string variabeleNaam in veldVariabelen.Keys)
			{
				DhBasisVariabele variabele = new DhBasisVariabele();
				variabele.Naam = variabeleNaam;
				mVariabelen.Add(variabele);
			}
			//uitgang
			DhBasisVariabele uitgang = new DhBasisVariabele();
			uitgang.Naam = "Uit";
			mVariabelen.Add(uitgang);
		}

		/// <summary>
		/// Called after copying, range operations and reading, where bundles enter the list through
		/// the base class rather than through Add.
		/// </summary>
		private void ZetOuder()
		{
			for (int I = 0; I < this.Count; I++)
			{
				this[I].Ouder = this;
			}
		}

	}
}
