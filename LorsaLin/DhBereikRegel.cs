using System;
using System.Globalization;
using System.IO;
using System.Runtime.InteropServices;

namespace LorsaLin
{
	/// <summary>
	/// Basis van een bereikregel (interval of lijst), de elementen van een DhBereik. Een kale
	/// regel heeft geen eigen gegevens; de afgeleiden geven de regel zijn betekenis.
	/// </summary>
	[Guid("970B1F2E-0D15-4EB7-B541-AF65432D48CF"), ClassInterface(ClassInterfaceType.None)]
	public class DhBereikRegel : DhBasisObject
	{
		#region constructors

		/// <summary>
		/// Een lege regel, zoals DhRegistratie.Maak en de afgeleiden hem maken.
		/// </summary>
		public DhBereikRegel()
		{
		}

		/// <summary>
		/// Kopie: nieuw ObjectId en geen ouder, zoals bij DhBasisObject.
		/// </summary>
		public DhBereikRegel(DhBereikRegel Object) : base(Object)
		{
		}

		#endregion

		#region DhBereikRegel

		/// <summary>
		/// Een regel heeft zelf geen gegevens: gelijk is hier van hetzelfde type, de afgeleiden
		/// vergelijken eerst hun eigen waarden.
		/// </summary>
		public override bool Equals(IDhBasisObject obj)
		{
			return(obj != null && obj.GetType() == GetType());
		}

		public override IDhBasisObject Copy()
		{
			return(new DhBereikRegel(this));
		}

		/// <summary>
		/// Alleen een regel is te vergelijken; iets anders is een foute aanroep.
		/// </summary>
		public override bool ContextEquals(IDhBasisObject Obj)
		{
			if(!(Obj is DhBereikRegel))
			{
				throw new DhException("Illegale aanroep van DhBereikRegel.ContextEquals");
			}
			return(true);
		}

		/// <summary>
		/// Er is niets over te nemen; alleen het type wordt gecontroleerd.
		/// </summary>
		public override void ContextReplace(IDhBasisObject Obj)
		{
			if(!(Obj is DhBereikRegel))
			{
				throw new DhException("Illegale aanroep van DhBereikRegel.ContextReplace");
			}
		}

		/// <summary>
		/// Layout, version 1: the version number, then the base class data.
		/// </summary>
		public override void Write(BinaryWriter Bestand)
		{
			int versie = 1;
			Bestand.Write(versie);
			base.Write(Bestand);
		}

		public override void Read(BinaryReader Bestand)
		{
			int versie = Bestand.ReadInt32();
			if (versie < 1 || versie > 1)
			{
				throw new DhException("Illegaal versienummer bij lezen van DhBereikRegel");
			}
			base.Read(Bestand);
		}

		#endregion

		#region IDhBasisObject-XML

		/// <summary>
		/// Version 2 has no attributes of its own. Version 1 carried Kategorie and Operatie, which
		/// DhBereik.XmlReadVersie1 reads itself, so here they are passed over.
		/// </summary>
		public override void XmlWrite(System.Xml.XmlNode ParentNode)
		{
			System.Xml.XmlElement node = DhXml.XmlCreateElement(ParentNode, mKlasseNaam);
			DhXml.XmlWriteVersion(node, 2);
			base.XmlWrite(node);
		}

		public override void XmlRead(System.Xml.XmlNode Node)
		{
			System.Xml.XmlElement element = DhXml.XmlGetElement(Node);
			if(DhXml.XmlReadVersion(element, 2, mKlasseNaam) >= 1)
			{
				base.XmlRead(element.ChildNodes[0]);
			}
		}

		#endregion

		#region Voldoet

		/// <summary>
		/// Voldoet Waarde aan de regel, met het type van de waarde zelf.
		/// </summary>
		public bool VoldoetWaarde(object Waarde)
		{
			return(VoldoetWaarde(Waarde, DhWaarde.WaardeToType(Waarde)));
		}

		/// <summary>
		/// Voldoet Waarde van type Type aan de regel.
		/// </summary>
		public virtual bool VoldoetWaarde(object Waarde, eItemWaardeType Type)
		{
			throw new DhException("Geen override van DhBereikRegel.VoldoetWaarde");
		}

		/// <summary>
		/// Ligt Regel geheel binnen deze regel.
		/// </summary>
		public virtual bool VoldoetRegelGeheel(DhBereikRegel Regel)
		{
			throw new DhException("Geen override van DhBereikRegel.VoldoetRegelGeheel");
		}

		/// <summary>
		/// Hebben Regel en deze regel ten minste een waarde gemeen.
		/// </summary>
		public virtual bool VoldoetRegelGedeeltelijk(DhBereikRegel Regel)
		{
			throw new DhException("Geen override van DhBereikRegel.VoldoetRegelGedeeltelijk");
		}

		#endregion

		/// <summary>
		/// De regel als tekst, zonder lengtelimiet, in de huidige cultuur.
		/// </summary>
		public virtual string RegelToString(string Naam)
		{
			return(RegelToString(Naam, -1, CultureInfo.CurrentCulture));
		}

		/// <summary>
		/// De regel als tekst; LengteLimiet -1 is onbeperkt.
		/// </summary>
		public virtual string RegelToString(string Naam, int LengteLimiet, CultureInfo Cultuur)
		{
			throw new DhException("Geen override van DhBereikRegel.RegelToString");
		}

		/// <summary>
		/// De kleinste toegestane waarde, null als er geen ondergrens is.
		/// </summary>
		public virtual object GeefMinimum()
		{
			throw new DhException("Geen override van DhBereikRegel.GeefMinimum");
		}

		/// <summary>
		/// De grootste toegestane waarde, null als er geen bovengrens is.
		/// </summary>
		public virtual object GeefMaximum()
		{
			throw new DhException("Geen override van DhBereikRegel.GeefMaximum");
		}

		/// <summary>
		/// Nieuwe regel met de waarden die in beide regels vallen; null als die er niet zijn.
		/// </summary>
		public virtual DhBereikRegel BepaalDoorsnede(DhBereikRegel Regel)
		{
			throw new DhException("Geen override van DhBereikRegel.BepaalDoorsnede");
		}

		/// <summary>
		/// Waarde, of de dichtstbijzijnde waarde die aan de regel voldoet.
		/// </summary>
		public virtual object CorrigeerWaarde(object Waarde, eItemWaardeType Type)
		{
			throw new DhException("Geen override van DhBereikRegel.CorrigeerWaarde");
		}

		/// <summary>
		/// Afstand van Waarde tot de regel; 0 als de waarde voldoet.
		/// </summary>
		public virtual double BepaalAfstand(object Waarde, eItemWaardeType Type)
		{
			throw new DhException("Geen override van DhBereikRegel.BepaalAfstand");
		}

		/// <summary>
		/// Neemt Regel op in deze regel als dat kan; true als Regel daarna overbodig is.
		/// </summary>
		public virtual bool BepaalVereniging(DhBereikRegel Regel)
		{
			throw new DhException("Geen override van DhBereikRegel.BepaalVereniging");
		}

		#region private

		private static string mKlasseNaam = "DhBasis.DhBereikRegel";

		#endregion
	}
}
