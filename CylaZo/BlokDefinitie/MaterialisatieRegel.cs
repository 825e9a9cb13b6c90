/*
 * Describes a materialisation rule. It holds an expression, a material code, two display styles,
 * selected Gebouwdelen, a Materiaalbrok, a Materiaal, WUID entries and KozijnDelen, and raises
 * PropertyChanged when a property is reassigned to a different value. For the list properties only
 * replacing the list raises an event; adding items does not. Copy rebinds Gebouwdelen and the
 * Materiaalbrok by Id to supplied objects. Equals and GetHashCode compare rules by value.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;

using CYMELIA;

namespace CylaZo.BlokDefinitie
{
	[DebuggerDisplay("{MateriaalCode}: {Expressie} ({Gebouwdelen.Count})")]
	public class MaterialisatieRegel : INotifyPropertyChanged
	{
		#region Properties

		private string m_Expressie;

		/// <summary>
		/// Builds a new list on each read, with one KozijnDeel per KozijnDeelType value in enum
		/// order.
		/// </summary>
		public List<KozijnDeel> BeschikbareKozijnDelen => Enum.GetValues(typeof(KozijnDeelType)).Cast<KozijnDeelType>().Select(
			type => new KozijnDeel(type)).ToList();

		public string Expressie
		{
			get { return m_Expressie; }

			set
			{
				string oldValue = Expressie;
				m_Expressie = value;
				if (Expressie != oldValue)
				{
					OnPropertyChanged("Expressie");
				}
			}
		}

		private List<Gebouwdeel> m_Gebouwdelen = new List<Gebouwdeel>();

		public List<Gebouwdeel> Gebouwdelen
		{
			get { return m_Gebouwdelen; }

			set
			{
				List<Gebouwdeel> oldValue = Gebouwdelen;
				m_Gebouwdelen = value;
				if (oldValue != Gebouwdelen)
				{
					OnPropertyChanged("Gebouwdelen");
				}
			}
		}

		private string m_MateriaalCode;

		public string MateriaalCode
		{
			get { return m_MateriaalCode; }

			set
			{
				string oldValue = MateriaalCode;
				m_MateriaalCode = value;
				if (MateriaalCode != oldValue)
				{
					OnPropertyChanged("MateriaalCode");
				}
			}
		}

		private string m_Afbeeldstijl;

		public string Afbeeldstijl
		{
			get { return m_Afbeeldstijl; }

			set
			{
				string oldValue = Afbeeldstijl;
				m_Afbeeldstijl = value;
				if (Afbeeldstijl != oldValue)
				{
					OnPropertyChanged("Afbeeldstijl");
				}
			}
		}

		private string m_Afbeeldstijl2D;

		public string Afbeeldstijl2D
		{
			get { return m_Afbeeldstijl2D; }

			set
			{
				string oldValue = Afbeeldstijl2D;
				m_Afbeeldstijl2D = value;
				if (oldValue != Afbeeldstijl2D)
				{
					OnPropertyChanged("Afbeeldstijl2D");
				}
			}
		}

		private Materiaalbrok m_Materiaalbrok;

		public Materiaalbrok Materiaalbrok
		{
			get { return m_Materiaalbrok; }

			set
			{
				Materiaalbrok oldValue = Materiaalbrok;
				m_Materiaalbrok = value;
				if (oldValue != Materiaalbrok)
				{
					OnPropertyChanged("Materiaalbrok");
				}
			}
		}

		private Materiaal m_Materiaal;

		public Materiaal Materiaal
		{
			get { return m_Materiaal; }
			
			set
			{
				Materiaal oldValue = Materiaal;
				m_Materiaal = value;
				if (oldValue != Materiaal)
				{
					OnPropertyChanged("Materiaal");
				}
			}
		}

		private List<WuidInformatie> m_Wuids = new List<WuidInformatie>();

		public List<WuidInformatie> Wuids
		{
			get { return m_Wuids; }

			set
			{
				List<WuidInformatie> oldValue = Wuids;
				m_Wuids = value;
				if (oldValue != Wuids)
				{
					OnPropertyChanged("Wuids");
				}
			}
		}

		private List<KozijnDeel> mKozijnDelen = new List<KozijnDeel>();
		public List<KozijnDeel> KozijnDelen
		{
			get { return mKozijnDelen; }

			set
			{
				List<KozijnDeel> oldValue = KozijnDelen;
				mKozijnDelen = value;
				if (oldValue != KozijnDelen)
				{
					OnPropertyChanged("KozijnDelen");
				}
			}
		}

		#endregion

		#region interface implementation

		public event PropertyChangedEventHandler PropertyChanged;

		protected virtual void OnPropertyChanged(string propertyName)
		{
			PropertyChangedEventHandler handler = PropertyChanged;
			if (handler != null)
			{
				handler(this, new PropertyChangedEventArgs(propertyName));
			}
		}

		#endregion

		#region Copy

		public MaterialisatieRegel Copy(
			IEnumerable<Gebouwdeel> gebouwdelen,
			IEnumerable<Materiaalbrok> materiaalbrokken)
		{
			// Each Gebouwdeel is replaced by the supplied one with the same Id, and null entries
			// or unmatched ones are dropped. The Materiaalbrok is matched by Id in the same way
			// and becomes null if none matches. Materiaal and the WUID entries are shared with the
			// original, the Wuids list itself is new, and each KozijnDeel is copied.
			return new MaterialisatieRegel
			       	{
						m_Expressie = Expressie,
						m_MateriaalCode = MateriaalCode,
						m_Afbeeldstijl = Afbeeldstijl,
						m_Afbeeldstijl2D = Afbeeldstijl2D,
			       
						m_Gebouwdelen = Gebouwdelen.Select(
							gebouwdeel => gebouwdelen.FirstOrDefault(
								nieuwGebouwdeel => gebouwdeel != null && nieuwGebouwdeel.Id == gebouwdeel.Id))
							.Where(gebouwdeel => gebouwdeel != null).ToList(),

						m_Materiaalbrok = Materiaalbrok == null ? null : materiaalbrokken.FirstOrDefault(materiaalbrok => materiaalbrok.Id == Materiaalbrok.Id),
			       		m_Materiaal = Materiaal,
						m_Wuids = Wuids.ToList(),
						mKozijnDelen = KozijnDelen.Select(kozijnDeel => kozijnDeel.Copy()).ToList()
					};
		}

		public override bool Equals(Object obj)
		{
			var regel = obj as MaterialisatieRegel;
			if (regel == null)
				return false;
			// Matching hash codes are required first. Gebouwdelen and Wuids are then compared as
			// sorted sequences of Id and Wuid, so their order does not matter. Materiaal is
			// compared here only by Naam, but the hash also covers its colour, id and style, so
			// materials with the same name and a different Kleur still usually make the rules
			// unequal. KozijnDelen are not compared.
			if (
				GetHashCode() == regel.GetHashCode() && 
				Afbeeldstijl == regel.Afbeeldstijl && 
				Afbeeldstijl2D == regel.Afbeeldstijl2D &&
				Expressie == regel.Expressie && 
				Gebouwdelen.Select(g => g.Id).OrderBy(id => id)
					.SequenceEqual(regel.Gebouwdelen.Select(g => g.Id).OrderBy(id => id)) &&
				Materiaal?.Naam == regel.Materiaal?.Naam && 
				Materiaalbrok?.Id == regel.Materiaalbrok?.Id && 
				MateriaalCode == regel.MateriaalCode && 
				Wuids.Select(wuid => wuid.Wuid).OrderBy(wuid => wuid)
					.SequenceEqual(regel.Wuids.Select(wuid => wuid.Wuid).OrderBy(wuid => wuid)))
			{
				return true;
			}
			return false;
		}

		public override int GetHashCode()
		{
			// Combines the fields with XOR, which gives the same result regardless of list order.
			int hashCode = 0;

			if (Afbeeldstijl != null)
			{
				hashCode ^= Afbeeldstijl.GetHashCode();
			}
			if (Afbeeldstijl2D != null)
			{
				hashCode ^= Afbeeldstijl2D.GetHashCode();
			}
			if (Expressie != null)
			{
				hashCode ^= Expressie.GetHashCode();
			}
			foreach (Gebouwdeel g in Gebouwdelen)
			{
				// XOR cancels pairs, so two Gebouwdelen with the same Id add nothing; Ids 3, 3 and
				// 5 hash the same as Id 5 alone.
				hashCode ^= g.Id.GetHashCode();
			}
			if (Materiaal != null)
			{
				if (Materiaal.Afbeeldstijl != null)
				{
					hashCode ^= Materiaal.Afbeeldstijl.GetHashCode();
				}
				hashCode ^= Materiaal.HeeftAfbeeldstijl.GetHashCode();
				hashCode ^= Materiaal.Id.GetHashCode();
				hashCode ^= Materiaal.Kleur.GetHashCode();
				hashCode ^= Materiaal.KleurOverschrijven.GetHashCode();
				if (Materiaal.Naam != null)
				{
					hashCode ^= Materiaal.Naam.GetHashCode();
				}
				hashCode ^= Materiaal.PersistenceId.GetHashCode();
			}
			if (Materiaalbrok != null)
			{
				hashCode ^= Materiaalbrok.Id.GetHashCode();
			}
			if (MateriaalCode != null)
			{
				hashCode ^= MateriaalCode.GetHashCode();
			}
			foreach(WuidInformatie wuid in Wuids)
			{
				// Uses each entry's own hash code, while Equals compares only the Wuid values.
				hashCode ^= wuid.GetHashCode();
			}
			return hashCode;
		}

		#endregion
	}
}
