/*
 * Holds one value of a cost line: a fixed value, optionally bound to a variable name, plus the
 * value that variable received during generation. The variable's value takes precedence over the
 * fixed one when reading and writing. VerzamelVariabele groups fields by variable name,
 * ZetVariabeleWaarde pushes values in, and the numeric and XML helpers read the result.
 */
using System;
using LorsaLin;
using System.Xml;
using System.Collections.Generic;

namespace DhCufDef
{
	public class DhCuVeld
	{
		/// <summary>
		/// De velden
		/// </summary>
		protected string m_Variabele = null;
		/// <summary>
		/// Set by ZetVariabeleWaarde; when it is not null, it is used instead of m_Waarde.
		/// </summary>
		protected object m_VariabeleWaarde = null;
		protected object m_Waarde = null;

		public object Waarde
		{
			get { return m_Waarde; }
		}

		public void ZetVariabele(string s)
		{
			m_Variabele = s;
		}

		public bool HeeftVariabele
		{
			get
			{
				return (m_Variabele != null && m_Variabele.Length > 0);
			}
		}

		public string GeefVariabele()
		{
			return m_Variabele;
		}

		/// <summary>
		/// Fields sharing a variable name end up in one list, so one value later reaches all of
		/// them.
		/// </summary>
		internal void VerzamelVariabele(Dictionary<string, List<DhCuVeld>> variabelen)
		{
			string waarde = GeefVariabele();
			if (waarde != null && waarde.Length > 0)
			{
				List<DhCuVeld> velden;
				if (!variabelen.TryGetValue(waarde, out velden))
				{
					velden = new List<DhCuVeld>();
					variabelen[waarde] = velden;
				}
				velden.Add(this);
			}
		}

		private string WaardeToString(object o)
		{
			if (o is double)
			{
				return CufDoubleToString((double)o);
			}
			else
			{
				if (o != null)
				{
					return o.ToString();
				}
			}
			return "";
		}

		/// <summary>
		/// Formats with the current culture and then swaps a comma for a dot, so 12.5 formatted as
		/// "12,5" is written as "12.5".
		/// </summary>
		public static string CufDoubleToString(double d)
		{
			return d.ToString().Replace(',', '.');
		}

		/// <summary>
		/// Writes the default when neither value yields text; the two-argument overload below
		/// leaves the attribute out instead.
		/// </summary>
		internal void SchrijfCufXml(XmlElement XElemBundeling, string p, string defaultWaarde)
		{
			string waarde = "";
			if (m_VariabeleWaarde != null)
			{
				waarde = WaardeToString(m_VariabeleWaarde);
			}
			else
			{
				if (m_Waarde != null)
				{
					waarde = WaardeToString(m_Waarde);
				}
			}
			if (waarde != null && waarde.Length > 0)
				DhXml.XmlWriteAttribute(XElemBundeling, p, waarde);
			else
				DhXml.XmlWriteAttribute(XElemBundeling, p, defaultWaarde);
		}

		internal void SchrijfCufXml(XmlElement XElemBundeling, string p)
		{
			string waarde = "";
			if (m_VariabeleWaarde != null)
			{
				waarde = WaardeToString(m_VariabeleWaarde);
			}
			else
			{
				if (m_Waarde != null)
				{
					waarde = WaardeToString(m_Waarde);
				}
			}
			if (waarde != null && waarde.Length > 0)
				DhXml.XmlWriteAttribute(XElemBundeling, p, waarde);
		}

		private bool IsGeldigeDoubleWaarde(object waarde)
		{
			if (waarde is int) return true;
			if (waarde is double)
			{
				double d = (double)waarde;
				if (Double.IsInfinity(d) || Double.IsNaN(d))
				{
					return false;
				}
				else
				{
					return true;
				}
			}
			// Numeric text also counts. It is parsed with the current culture and rechecked, so
			// text that parses to NaN or infinity is rejected.
			if ((waarde is string) && double.TryParse(waarde as string, out double d2))
			{
				return IsGeldigeDoubleWaarde(d2);
			}
			return false;
		}

		internal bool HeeftWaarde()
		{
			// A non-numeric variable value makes this false even when the fixed value is numeric.
			// The fixed value is consulted only when no variable value is set.
			if (m_VariabeleWaarde != null)
			{
				return IsGeldigeDoubleWaarde(m_VariabeleWaarde);
			}
			// we hebben geen variabele waarde, kijk of we een statische waarde hebben
			if (m_Waarde != null)
			{
				return IsGeldigeDoubleWaarde(m_Waarde);
			}
			return false;
		}

		internal double GeefNumeriekeWaarde(double defaultWaarde)
		{ 
			// Same precedence: a non-numeric variable value yields the default without falling
			// back to m_Waarde.
			object waarde = m_VariabeleWaarde ?? m_Waarde;
			if (waarde is int) return (int)waarde;
			if (waarde is double) return (double)waarde;
			if ((waarde is string) && double.TryParse(waarde as string, out double d2)) return d2;
			return defaultWaarde;
		}

		/// <summary>
		/// A bound field is saved as its variable name in square brackets instead of a value;
		/// otherwise the fixed value's text is saved, or an empty string.
		/// </summary>
		internal void SchrijfXml(XmlElement XElem, string naam)
		{
			String waardeString = null;
			if (GeefVariabele() != null)
			{
				waardeString = "[" + GeefVariabele() + "]";
			}
			else
			{
				if (m_Waarde != null)
				{
					waardeString = m_Waarde.ToString();
				}
			}
			if (waardeString == null)
			{
				waardeString = "";
			}
			DhXml.XmlWriteAttribute(XElem, naam, waardeString);
		}

		virtual public bool ParseOk(string s)
		{
			return true;
		}

		internal void ZetVariabeleWaarde(object p)
		{
			m_VariabeleWaarde = p;
		}

		public void ZetTekst(string p)
		{
			m_Waarde = p;
		}
	}
}
