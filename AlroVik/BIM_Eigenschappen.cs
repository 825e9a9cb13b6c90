/*
 * Turns property data into EigenschapDh lists. EigenschapVanDh decodes a UTF-8 byte buffer or
 * takes an XML string, clears its lists and the static EigenschappenLijst, and builds one
 * EigenschapDh for each grandchild of every Eigenschappen element; a second path reads "Eig="
 * entries from the geometry's Model3D.Info mappings instead. OpbouwEigenschapVanDh parses
 * OpbouwItems XML into one group per child, reuses the same static reader for each group's
 * properties, and keeps the groups sorted by Volgnummer. Because that reader is static, parsing
 * through either class adds new names and values to the one shared dictionary, and of the two
 * classes only EigenschapVanDh clears it.
 */
using ZenneZo;
using System;
using System.Text;
using System.Xml;
using System.Collections.Generic;
using System.Linq;
using LorsaLin;
using DhGeometrie;

namespace AlroVik
{
	/// <summary>
	/// Eigenschap van een Solsaren model
	/// </summary>
	public class EigenschapVanDh
	{
		/// <summary>
		/// These lists belong to each instance. The dictionary is static, so every instance shares
		/// it and each new parse clears what earlier instances read.
		/// </summary>
		List<EigenschapDh> mDhSharedParameters = new List<EigenschapDh>();
		List<EigenschapDh> m_Eigenschappen = new List<EigenschapDh>();
		static Dictionary<string, string> m_EigenschappenLijst = new Dictionary<string, string>();

		public EigenschapVanDh() { }
		/// <summary>
		/// Constructor met de eigenschappen als UTF8 gecodeerde XML in een byte array
		/// </summary>
		/// <param name="BIMData"></param>
		public EigenschapVanDh(DhByteArray BIMData)
		{
			// DhByteArray is copied element by element into a plain byte[] so that
			// UTF8Encoding.GetString can decode it.
			byte[] Buffer = new byte[BIMData.Count];
			for (int idx = 0; idx < BIMData.Count; idx++)
			{
				Buffer[idx] = BIMData[idx];
			}
			string toekomstString = new UTF8Encoding().GetString(Buffer);
			// This clears all three collections before parsing, so the previous content is
			// lost even if the XML fails to load.
			LeesEigenschappen(toekomstString);
		}

		public DhGeGeometrie Geometrie { get; set; }

		public string XMLString
		{
			set
			{
				// Write-only: setting it reparses through LeesXml, which clears the same
				// collections as LeesEigenschappen(string).
				LeesXml(value);
			}
		}
		#region Eigenschappen
		/// <summary>
		/// Parameters die in de XML gevonden zijn, beginnend met Rvt:
		/// </summary>
		public List<EigenschapDh> DhSharedParameters
		{
			get
			{
				return mDhSharedParameters;
			}
		}
		/// <summary>
		/// Bepalende parameters die gebruikt kunnen worden om regels aan toe te voegen
		/// </summary>
		public List<EigenschapDh> Eigenschappen
		{
			get
			{
				return m_Eigenschappen;
			}
		}
		/// <summary>
		/// Alle parameters uit de XML
		/// Gebruikt voor aankleden
		/// </summary>
		public static Dictionary<string, string> EigenschappenLijst
		{
			get
			{
				return m_EigenschappenLijst;
			}
		}
		#endregion

		#region Methods 
		/// <summary>
		/// Builds Eigenschappen from the Info mappings instead of XML and clears only that list, so
		/// DhSharedParameters and the shared dictionary keep their contents; nothing is read unless
		/// Geometrie, Model3D and Info are all set.
		/// </summary>
		public void LeesEigenschappen()
		{
			m_Eigenschappen.Clear();
			if ((Geometrie != null) && (Geometrie.Model3D != null) && (Geometrie.Model3D.Info != null))
			{
				foreach (DhStringMapping kt in Geometrie.Model3D.Info)
				{
					// Only mappings whose Bron contains "Eig=" count, and Doel must hold at least
					// one "=" or Substring throws. For Bron "Eig=Breedte" and Doel "Lengte=b=300"
					// this gives Naam "Breedte", type "Lengte", ParameterNaam "b" and Waarde
					// "300"; Doel "Lengte=b" gives ParameterNaam "b" and an empty Waarde.
					if (kt.Bron.IndexOf("Eig=") >= 0)
					{
						int p = kt.Doel.IndexOf("=");
						string Naam = kt.Bron.Substring(kt.Bron.IndexOf("=") + 1);
						string WaardeTypeNaam = kt.Doel.Substring(0, p);
						string ParameterNaamWaarde = kt.Doel.Substring(p + 1);

						string ParameterNaam = ParameterNaamWaarde;
						int pw = ParameterNaamWaarde.IndexOf("=");
						string Waarde = string.Empty;
						bool SourceIsString = true;
						if (pw >= 0)
						{
							ParameterNaam = ParameterNaamWaarde.Substring(0, pw);
							// With a value present the type name goes through TypeFromString, so
							// an unlisted type name throws DhException here; Waarde itself keeps
							// the raw text.
							LorsaLin.DhWaarde.WaardeFromString(TypeFromString(WaardeTypeNaam), ParameterNaamWaarde.Substring(pw + 1));

							Waarde = ParameterNaamWaarde.Substring(pw + 1);
						}
						// IndexOf > 0 means "Bepalend" counts only when it does not start Doel,
						// e.g. "Lengte=Bepalend" sets the flag.
						bool isBepalend = kt.Doel.IndexOf("Bepalend") > 0;
						string Eenheid = string.Empty;
						EigenschapDh eig = new EigenschapDh(Naam, ParameterNaam, WaardeTypeNaam, Waarde, isBepalend, ParameterSoort.Onbepaald, SourceIsString, Eenheid, false);

						Eigenschappen.Add(eig);
					}
				}
			}
		}
		/// <summary>
		/// Matches the type name exactly and case-sensitively, and several names share one type:
		/// "Getal", "Lengte" and "Hoek" all give DhDouble, "ElementId" gives DhInt. "Onbekend" maps
		/// to DhOnbepaald, while null or any name not listed throws DhException.
		/// </summary>
		public static LorsaLin.eItemWaardeType TypeFromString(string TypeNaam)
		{
			switch (TypeNaam)
			{
				case "Onbekend":
					return eItemWaardeType.DhOnbepaald;
				case "Logisch":
					return eItemWaardeType.DhBool;
				case "Aantal":
				case "Geheel getal":
				case "ElementId":
					return eItemWaardeType.DhInt;
				case "Getal":
				case "Lengte":
				case "Oppervlakte":
				case "Inhoud":
				case "Hoek":
				case "Hellingshoek":
					return eItemWaardeType.DhDouble;
				case "Tekst":
					return eItemWaardeType.DhString;
				case "Punt":
					return eItemWaardeType.DhPunt;
				case "Geometrie":
					return eItemWaardeType.DhGeometrie;
				case "Bestek":
					return eItemWaardeType.DhBestek;
				case "Afbeeldingstijl":
					return eItemWaardeType.DhAfbeeldStijl;
				case "Relatie":
					return eItemWaardeType.DhRelatie;
				case "Opbouw":
					return eItemWaardeType.DhOpbouw;
				case "Kleur":
					return eItemWaardeType.DhKleur;
				case "Datum":
					return eItemWaardeType.DhDatum;
				case "Afbeeldingen":
					return eItemWaardeType.DhAfbeeldingen;
				case "Tekstbestanden":
					return eItemWaardeType.DhTekstBestanden;
				case "Bestanden":
					return eItemWaardeType.DhBestanden;
				case "Alfa geometrie":
					return eItemWaardeType.DhAlfaGeometrie;
				case "Bouwkundig object":
					return eItemWaardeType.DhBouwkundigObject;
				case "Interval":
					return eItemWaardeType.DhInterval;
				case "Bereik":
					return eItemWaardeType.DhBereik;
				case "Cuf":
					return eItemWaardeType.DhCuf;
				default:
					throw new LorsaLin.DhException("Onbekend waardetype");
			}
		}
		public void LeesEigenschappen(string XMlStr)
		{
			m_Eigenschappen.Clear();
			mDhSharedParameters.Clear();
			m_EigenschappenLijst.Clear();
			LeesXml(XMlStr);
		}
		/// <summary>
		/// Sets IsFormula and ReadOnly to the same flag on every entry of Eigenschappen;
		/// DhSharedParameters is left untouched.
		/// </summary>
		public void ZetEigenschappenReadOnly(bool ReadOnly)
		{
			if (m_Eigenschappen == null)
			{
				return;
			}
			foreach (EigenschapDh eigenschap in m_Eigenschappen)
			{
				eigenschap.IsFormula = ReadOnly;
				eigenschap.ReadOnly = ReadOnly;
			}
		}
		/// <summary>
		/// Zet een aantal speciale karakters boven 128 om naar gewone karakters.
		/// </summary>
		/// <param name="stringIn"></param>
		/// <returns></returns>
		static string ConvertString(string stringIn)
		{
			int index;
			char ch;
			for (index = 0; index < stringIn.Length; index++)
			{
				ch = stringIn[index];
				char ch2 = ch;
				if (ch >= 128)
				{
					// Only codes 177 to 186 change: 183 becomes a space and each other code in
					// that range drops by 128, so 178 becomes 50 and 185 becomes 57; every other
					// code of 128 or more is kept.
					if ((ch >= 177) && (ch <= 186))
					{
						if (ch == 183)
						{
							ch2 = ' ';
						}
						else
						{
							ch2 = (char)(ch - 128);
						}
					}
					if (ch2 != ch)
					{
						// Replace swaps every occurrence at once, so later positions holding the
						// same character already read below 128 and are skipped; the index stays
						// valid because the length never changes.
						stringIn = stringIn.Replace(ch, ch2);
					}
				}
			}
			return stringIn;
		}

		/// <summary>
		/// Of the given nodes only those named "Eigenschappen" are used, and each property is a
		/// grandchild of such a node (Eigenschappen, any child, then the property element). Results
		/// are appended to eigLijst, which is not cleared first.
		/// </summary>
		public static void LeesEigenschappenUitXML(XmlNodeList RevitParameters, List<EigenschapDh> eigLijst)
		{
			foreach (XmlNode xnode in RevitParameters)
			{
				if ("Eigenschappen" != xnode.Name)
				{
					continue;
				}
				foreach (object item in xnode.ChildNodes)
				{
					foreach (XmlNode xnode2 in ((XmlNode)item).ChildNodes)
					{
						XmlAttribute xattrib = xnode2.Attributes["Naam"];
						string Naam = string.Empty;
						xattrib = xnode2.Attributes["Naam"];
						if (xattrib != null)
						{
							Naam = xattrib.Value;
							// A property named exactly "materiaal" is dropped; one with no Naam
							// attribute still goes through with an empty name.
							if (Naam == "materiaal")
							{
								continue;
							}
							Naam = ZenneZo.Utils.VerwijderVerbodenKarakters(Naam, '_');
						}
						string Waarde = string.Empty;
						xattrib = xnode2.Attributes["Waarde"];
						if (xattrib != null)
						{
							Waarde = xattrib.Value;
						}
						string WaardeType = string.Empty;
						xattrib = xnode2.Attributes["WaardeType"];
						if (xattrib != null)
						{
							WaardeType = xattrib.Value;
						}
						string Eenheid = string.Empty;
						xattrib = xnode2.Attributes["Eenheid"];
						if (xattrib != null)
						{
							Eenheid = xattrib.Value;
						}
						// AltijdTonen defaults to true when the attribute is absent, while Waarde,
						// WaardeType and Eenheid default to empty strings.
						bool AltijdTonen = true;
						xattrib = xnode2.Attributes["AltijdTonen"];
						if (xattrib != null)
						{
							AltijdTonen = EigenschapDh.GeefLogischeWaarde(xattrib.Value);
						}
						bool isBepalend = false;
						EigenschapDh el = new EigenschapDh(Naam, WaardeType, Waarde, null, isBepalend,
												ParameterSoort.Onbepaald, AltijdTonen, Eenheid,
												false);
						if (!string.IsNullOrEmpty(Eenheid) && el.EenheidInVeldnaam)
						{
							el.Naam = el.ParameterNaam;
						}
						el.Naam = ConvertString(el.Naam);
						try
						{
							// The dictionary keeps the first value per converted name: a later
							// property with the same name is still added to eigLijst but leaves
							// the entry unchanged. Any exception here is swallowed, so the
							// property still reaches the list.
							if ((EigenschappenLijst.Count <= 0) || !EigenschappenLijst.ContainsKey(el.Naam))
							{
								EigenschappenLijst.Add(el.Naam, el.Waarde.ToString());
							}
						}
						catch (Exception ex)
						{
							string Melding = ex.Message;
						}
						eigLijst.Add(el);
					}
				}
			}
		}
		/// <summary>
		/// LoadXml throws on malformed text and the exception reaches the caller.
		/// GetElementsByTagName finds Eigenschappen elements at any depth, so nested ones are read
		/// too, and all results go into Eigenschappen.
		/// </summary>
		private void LeesXml(string XMlStr)
		{
			m_Eigenschappen.Clear();
			mDhSharedParameters.Clear();
			EigenschappenLijst.Clear();
			XmlDocument xdoc = new XmlDocument();
			xdoc.LoadXml(XMlStr);

			XmlNodeList RevitParameters = xdoc.GetElementsByTagName("Eigenschappen");
			LeesEigenschappenUitXML(RevitParameters, Eigenschappen);
		}

		#endregion
	}//class
	/// <summary>
	/// Eigenschap van een Opbouwitem.
	/// </summary>
	public class OpbouwEigenschapVanDh
	{
		/// <summary>
		/// This list belongs to each instance, and each parse replaces it.
		/// </summary>
		List<Triad> mOpbouwEigenschappen = new List<Triad>();
		public OpbouwEigenschapVanDh(DhByteArray OpbouwData)
		{
			byte[] Buffer = new byte[OpbouwData.Count];
			for (int idx = 0; idx < OpbouwData.Count; idx++)
			{
				Buffer[idx] = OpbouwData[idx];
			}
			string toekomstString = new UTF8Encoding().GetString(Buffer);
			// An empty or whitespace-only buffer leaves the list empty.
			if (!string.IsNullOrWhiteSpace(toekomstString))
			{
				LeesOpbouwEigenschappen(toekomstString);
			}
		}
		/// <summary>
		/// One OpbouwItems entry: Naam holds its Id attribute, VolgNummer its Volgnummer and
		/// Eigenschappen the properties read from its children.
		/// </summary>
		class Triad
		{
			string mNaam;
			int mVolgNummer;
			List<EigenschapDh> mEigenschappen;

			public List<EigenschapDh> Eigenschappen
			{
				get
				{
					return mEigenschappen;
				}
				set
				{
					mEigenschappen = value;
				}
			}

			public string Naam
			{
				get
				{
					return mNaam;
				}
				set
				{
					mNaam = value;
				}
			}
			public int VolgNummer
			{
				get
				{
					return mVolgNummer;
				}
				set
				{
					mVolgNummer = value;
				}
			}
		};
		/// <summary>
		/// Clears before parsing, so an empty or whitespace value leaves the list empty rather than
		/// unchanged.
		/// </summary>
		public string XMLString
		{
			set
			{
				mOpbouwEigenschappen.Clear();
				LeesOpbouwXml(value);
			}
		}
		#region Methods 

		public void LeesOpbouwEigenschappen(string XMLStr)
		{
			mOpbouwEigenschappen.Clear();
			LeesOpbouwXml(XMLStr);
		}
		/// <summary>
		/// index is the position after sorting by Volgnummer, not the Volgnummer itself; out of
		/// range gives null.
		/// </summary>
		public List<EigenschapDh> opbouwEigenschappen(int index)
		{
			if ((index < 0) || (index >= mOpbouwEigenschappen.Count))
			{
				return null;
			}
			return mOpbouwEigenschappen[index].Eigenschappen;
		}
		/// <summary>
		/// Returns the first group in sorted order holding a property named exactly "GR_ID" whose
		/// value text equals grondStofNaam ignoring case; null or empty input and no match both
		/// give null.
		/// </summary>
		public List<EigenschapDh> opbouwEigenschappen(string grondStofNaam)
		{
			if (string.IsNullOrEmpty(grondStofNaam))
			{
				return null;
			}
			for (int idx = 0; idx < mOpbouwEigenschappen.Count; idx++)
			{
				foreach (EigenschapDh sdh in mOpbouwEigenschappen[idx].Eigenschappen)
				{
					if ((sdh.Naam != "GR_ID") || (sdh.Waarde == null))
					{
						continue;
					}
					if (0 == string.Compare(sdh.Waarde.ToString(), grondStofNaam, true))
					{
						return mOpbouwEigenschappen[idx].Eigenschappen;
					}
				}
			}
			return null;
		}
		/// <summary>
		/// With duplicate numbers the first group in sorted order wins; a group without a parseable
		/// Volgnummer has 0.
		/// </summary>
		public List<EigenschapDh> opbouwEigenschappenVolgnummer(int volgnr)
		{
			foreach (Triad triad in mOpbouwEigenschappen)
			{
				if (volgnr == triad.VolgNummer)
				{
					return triad.Eigenschappen;
				}
			}
			return null;
		}

		public void sorteerEigenschappen()
		{
			// Ascending by VolgNummer with nulls first, so 3, 1, 2 end as 1, 2, 3. List.Sort is
			// not stable, so groups with equal numbers may swap.
			mOpbouwEigenschappen.Sort(new Comparison<Triad>((ene, andere) => { if (ene != null && andere != null) return (ene.VolgNummer - andere.VolgNummer); if (ene == null && andere == null) return 0; if (ene == null) return -1; return 1; }));
		}
		private void LeesOpbouwXml(string XMLStr)
		{
			// Returns before clearing, so here empty text keeps the old groups; both public
			// callers clear first.
			if (string.IsNullOrWhiteSpace(XMLStr))
			{
				return;
			}

			mOpbouwEigenschappen.Clear();
			XmlDocument xdoc = new XmlDocument();
			xdoc.LoadXml(XMLStr);
			XmlNodeList opbouwitems = xdoc.GetElementsByTagName("OpbouwItems");
			foreach (object obj in opbouwitems)
			{
				XmlNode xnode = (XmlNode)obj;
				foreach (XmlNode childnode in xnode.ChildNodes)
				{
					// Each child of every OpbouwItems element becomes one group, whether or not it
					// has Id or Volgnummer.
					Triad item = new Triad();
					XmlAttribute xattrib = childnode.Attributes["Id"];
					if (xattrib != null)
					{
						item.Naam = xattrib.Value;
					}
					xattrib = childnode.Attributes["Volgnummer"];
					if (xattrib != null)
					{
						int nummer = -1;
						// TryParse overwrites nummer with 0 on failure, so "abc" gives 0, not -1;
						// a missing attribute also leaves 0.
						int.TryParse(xattrib.Value, out nummer);
						item.VolgNummer = nummer;
					}
					if (null == item.Eigenschappen)
					{
						item.Eigenschappen = new List<EigenschapDh>();
					}
					// The group's own children are passed, so its properties sit under an
					// Eigenschappen child, two levels further down.
					EigenschapVanDh.LeesEigenschappenUitXML(childnode.ChildNodes, item.Eigenschappen);
					mOpbouwEigenschappen.Add(item);
				}
			}
			// Sorting here means the index overload and every lookup see groups in Volgnummer
			// order.
			sorteerEigenschappen();
		}

		#endregion
	}
}//namespace
