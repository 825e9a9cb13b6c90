using System;
using System.Collections;
using System.Globalization;
using System.IO;
using System.Runtime.InteropServices;

namespace LorsaLin
{
	/// <summary>
	/// Bereikregel die een lijst van toegestane waarden is.
	/// </summary>
	[Guid("CB2E18A8-EE78-448D-A669-0DE131F6B97A"), ClassInterface(ClassInterfaceType.None)]
	public class DhBereikLijst : DhBereikRegel
	{
		#region constructors

		/// <summary>
		/// Een lege lijst: geen enkele waarde voldoet.
		/// </summary>
		public DhBereikLijst()
		{
			mWaarden = new ArrayList();
		}

		/// <summary>
		/// The copy gets its own list, holding the same values.
		/// </summary>
		public DhBereikLijst(DhBereikLijst Object) : base(Object)
		{
			mWaarden = new ArrayList(Object.mWaarden);
		}

		#endregion

		#region properties

		/// <summary>
		/// De toegestane waarden.
		/// </summary>
		public ArrayList Waarden
		{
			get
			{
				return(mWaarden);
			}
		}

		#endregion

		#region DhBereikRegel

		/// <summary>
		/// Equal when both lists hold equal values in the same order.
		/// </summary>
		public override bool Equals(IDhBasisObject obj)
		{
			if(!(obj is DhBereikLijst) || !IsGelijkeLijst(obj as DhBereikLijst))
			{
				return false;
			}
			return(base.Equals(obj));
		}

		public override IDhBasisObject Copy()
		{
			return(new DhBereikLijst(this));
		}

		/// <summary>
		/// Same comparison as Equals, but a non-list argument throws.
		/// </summary>
		public override bool ContextEquals(IDhBasisObject Obj)
		{
			if(!(Obj is DhBereikLijst))
			{
				throw new DhException("Illegale aanroep van DhBereikLijst.ContextEquals");
			}
			if(!IsGelijkeLijst(Obj as DhBereikLijst))
			{
				return false;
			}
			return(base.ContextEquals(Obj));
		}

		/// <summary>
		/// Keeps the object id and parent, like DhBereikInterval.ContextCopy.
		/// </summary>
		public override IDhBasisObject ContextCopy()
		{
			DhBereikLijst Copy = new DhBereikLijst(this);
			Copy.ObjectId = this.ObjectId;
			Copy.Ouder = this.Ouder;
			return(Copy);
		}

		public override void ContextReplace(IDhBasisObject Obj)
		{
			if(!(Obj is DhBereikLijst))
			{
				throw new DhException("Illegale aanroep van DhBereikLijst.ContextReplace");
			}
			mWaarden = new ArrayList((Obj as DhBereikLijst).mWaarden);
			base.ContextReplace(Obj);
		}

		/// <summary>
		/// Layout, version 1: the version number, the count, each value with its type, then the
		/// base class data. Read mirrors this order.
		/// </summary>
		public override void Write(BinaryWriter Bestand)
		{
			int versie = 1;
			Bestand.Write(versie);
			Bestand.Write(mWaarden.Count);
			foreach(object Waarde in mWaarden)
			{
				DhWaarde.WriteObject(Bestand, DhWaarde.WaardeToType(Waarde), Waarde, false);
			}
			base.Write(Bestand);
		}

		public override void Read(BinaryReader Bestand)
		{
			int versie = Bestand.ReadInt32();
			if (versie < 1 || versie > 1)
			{
				throw new DhException("Illegaal versienummer bij lezen van DhBereikLijst");
			}
			int Aantal = Bestand.ReadInt32();
			mWaarden = new ArrayList(Aantal);
			for(int i = 0; i < Aantal; i++)
			{
				eItemWaardeType WaardeType = eItemWaardeType.DhOnbepaald;
				mWaarden.Add(DhWaarde.ReadObject(Bestand, false, out WaardeType));
			}
			base.Read(Bestand);
		}

		public override void Dump()
		{
			Console.Write("Object: ");
			Console.WriteLine("DhBereikLijst");
			Console.Write("Waarden: ");
			foreach(object Waarde in mWaarden)
			{
				Console.Write(Convert.ToString(Waarde));
				Console.Write(" ");
			}
			Console.WriteLine();
			base.Dump();
		}

		#endregion

		#region IDhBasisObject-XML

		/// <summary>
		/// Count and values go into the layout that DhXml.XmlReadObjects reads: after Versie and
		/// Aantal a type/value attribute pair per simple value, and the base class data as the
		/// first child ahead of the value elements.
		/// </summary>
		public override void XmlWrite(System.Xml.XmlNode ParentNode)
		{
			System.Xml.XmlElement node = DhXml.XmlCreateElement(ParentNode, mKlasseNaam);
			DhXml.XmlWriteVersion(node, 1);
			DhXml.XmlWriteAttribute(node, "Aantal", mWaarden.Count);

			base.XmlWrite(node);
			for(int i = 0; i < mWaarden.Count; i++)
			{
				DhXml.XmlWriteObject(node, "Waarde" + i, "WaardeType" + i, mWaarden[i]);
			}
		}

		public override void XmlRead(System.Xml.XmlNode Node)
		{
			System.Xml.XmlElement element = DhXml.XmlGetElement(Node);

			if(DhXml.XmlReadVersion(element, 1, mKlasseNaam) >= 1)
			{
				base.XmlRead(element.ChildNodes[0]);
				mWaarden = DhXml.XmlReadObjects(element, "Aantal", "Waarde", "WaardeType", mKlasseNaam);
			}
		}

		#endregion

		#region Voldoet

		/// <summary>
		/// A null value always satisfies the rule, as with DhBereikInterval; otherwise Waarde must
		/// equal one of the values, text compared without case.
		/// </summary>
		public override bool VoldoetWaarde(object Waarde, eItemWaardeType Type)
		{
			if(Waarde == null)
			{
				return(true);
			}
			foreach(object itr in mWaarden)
			{
				if(DhWaarde.Equals(Type, itr, Waarde, true))
				{
					return(true);
				}
			}
			return(false);
		}

		/// <summary>
		/// A list fits when all its values are in this list; an interval only when it is a single
		/// included point that is in this list.
		/// </summary>
		public override bool VoldoetRegelGeheel(DhBereikRegel Regel)
		{
			if(Regel is DhBereikLijst)
			{
				foreach(object itr in (Regel as DhBereikLijst).Waarden)
				{
					if(!VoldoetWaarde(itr, DhWaarde.WaardeToType(itr)))
					{
						return(false);
					}
				}
				return(true);
			}
			else if(Regel is DhBereikInterval)
			{
				DhBereikInterval Blok = Regel as DhBereikInterval;
				if(Blok.Minimum == null || !Blok.InclusiefMinimum || !Blok.InclusiefMaximum)
				{
					return(false);
				}
				eItemWaardeType Type = DhWaarde.WaardeToType(Blok.Minimum);
				return(DhWaarde.Equals(Type, Blok.Minimum, Blok.Maximum) && VoldoetWaarde(Blok.Minimum, Type));
			}
			throw new DhException("Onbekende afgeleide van DhBereikRegel tegengekomen");
		}

		/// <summary>
		/// True when one value of this list satisfies Regel.
		/// </summary>
		public override bool VoldoetRegelGedeeltelijk(DhBereikRegel Regel)
		{
			if(!(Regel is DhBereikLijst) && !(Regel is DhBereikInterval))
			{
				throw new DhException("Onbekende afgeleide van DhBereikRegel tegengekomen");
			}
			foreach(object itr in mWaarden)
			{
				if(Regel.VoldoetWaarde(itr, DhWaarde.WaardeToType(itr)))
				{
					return(true);
				}
			}
			return(false);
		}

		#endregion

		/// <summary>
		/// Each value as "naam = x", joined by " of " as DhBereik joins its rules. A length limit of
		/// 0 yields only an ellipsis; past the limit the rest becomes "...".
		/// </summary>
		public override string RegelToString(string Naam, int LengteLimiet, CultureInfo Cultuur)
		{
			if(LengteLimiet == 0)
			{
				return(" ...");
			}
			string Resultaat = "";
			for(int i = 0; i < mWaarden.Count; i++)
			{
				if(i > 0)
				{
					Resultaat = Resultaat + " of ";
				}
				if(LengteLimiet > 0 && Resultaat.Length >= LengteLimiet)
				{
					return(Resultaat + "...");
				}
				object Waarde = mWaarden[i];
				Resultaat = Resultaat + string.Format("{0} = {1}", Naam, DhWaarde.WaardeToString(DhWaarde.WaardeToType(Waarde), Waarde, Cultuur));
			}
			return(Resultaat);
		}

		/// <summary>
		/// The smallest value, compared as the type of the values; null for an empty list.
		/// </summary>
		public override object GeefMinimum()
		{
			return(GeefExtreme(-1));
		}

		/// <summary>
		/// The largest value; null for an empty list.
		/// </summary>
		public override object GeefMaximum()
		{
			return(GeefExtreme(1));
		}

		/// <summary>
		/// The values of this list that satisfy Regel, as a new list. Null means an empty
		/// intersection or an unknown rule type.
		/// </summary>
		public override DhBereikRegel BepaalDoorsnede(DhBereikRegel Regel)
		{
			if(!(Regel is DhBereikLijst) && !(Regel is DhBereikInterval))
			{
				return(null);
			}
			DhBereikLijst Resultaat = new DhBereikLijst();
			foreach(object itr in mWaarden)
			{
				if(Regel.VoldoetWaarde(itr, DhWaarde.WaardeToType(itr)))
				{
					Resultaat.Waarden.Add(itr);
				}
			}
			if(Resultaat.Waarden.Count == 0)
			{
				return(null);
			}
			return(Resultaat);
		}

		/// <summary>
		/// A value outside the list becomes the nearest list value by DhWaarde.BepaalAfstand; the
		/// first wins a tie. An empty list returns Waarde unchanged.
		/// </summary>
		public override object CorrigeerWaarde(object Waarde, eItemWaardeType Type)
		{
			if(VoldoetWaarde(Waarde, Type) || mWaarden.Count == 0)
			{
				return(Waarde);
			}
			object Dichtstbij = mWaarden[0];
			double KortsteAfstand = DhWaarde.BepaalAfstand(Waarde, Dichtstbij, Type);
			foreach(object itr in mWaarden)
			{
				double Afstand = DhWaarde.BepaalAfstand(Waarde, itr, Type);
				if(Afstand < KortsteAfstand)
				{
					KortsteAfstand = Afstand;
					Dichtstbij = itr;
				}
			}
			return(Dichtstbij);
		}

		/// <summary>
		/// Distance to the nearest value; zero when Waarde is in the list. An empty list has no
		/// value to reach and gives double.MaxValue.
		/// </summary>
		public override double BepaalAfstand(object Waarde, eItemWaardeType Type)
		{
			if(VoldoetWaarde(Waarde, Type))
			{
				return(0);
			}
			double KortsteAfstand = double.MaxValue;
			foreach(object itr in mWaarden)
			{
				KortsteAfstand = Math.Min(KortsteAfstand, DhWaarde.BepaalAfstand(Waarde, itr, Type));
			}
			return(KortsteAfstand);
		}

		/// <summary>
		/// A list takes in the values of another list it lacks, and then holds it wholly (true).
		/// An interval cannot be held by a list (false); DhBereikInterval.BepaalVereniging removes
		/// the list values it covers instead.
		/// </summary>
		public override bool BepaalVereniging(DhBereikRegel Regel)
		{
			if(Regel is DhBereikLijst)
			{
				foreach(object itr in (Regel as DhBereikLijst).Waarden)
				{
					if(!VoldoetWaarde(itr, DhWaarde.WaardeToType(itr)))
					{
						mWaarden.Add(itr);
					}
				}
				return(true);
			}
			return(false);
		}

		#region private

		private static string mKlasseNaam = "LorsaLin.DhBereikLijst";

		private ArrayList mWaarden;

		/// <summary>
		/// Same values in the same order, each compared as its own type.
		/// </summary>
		private bool IsGelijkeLijst(DhBereikLijst Lijst)
		{
			if(mWaarden.Count != Lijst.mWaarden.Count)
			{
				return(false);
			}
			for(int i = 0; i < mWaarden.Count; i++)
			{
				if(!DhWaarde.Equals(DhWaarde.WaardeToType(mWaarden[i]), mWaarden[i], Lijst.mWaarden[i]))
				{
					return(false);
				}
			}
			return(true);
		}

		/// <summary>
		/// Richting -1 gives the smallest value, 1 the largest.
		/// </summary>
		private object GeefExtreme(int Richting)
		{
			object Extreme = null;
			foreach(object itr in mWaarden)
			{
				if(Extreme == null || Richting * DhWaarde.Compare(DhWaarde.WaardeToType(Extreme), itr, Extreme) > 0)
				{
					Extreme = itr;
				}
			}
			return(Extreme);
		}

		#endregion
	}
}
