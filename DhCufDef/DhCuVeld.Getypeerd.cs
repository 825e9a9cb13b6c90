/*
 * Holds one field value of type T read from an XML element, either as a fixed value or, when the
 * text is in square brackets, as a variable name. LeesXml fills this state, ParseOk checks text
 * against T, and GeefWaardeConditie turns the current value into a boolean.
 */
using System;
using System.Xml;
using System.Xml.Xsl;
using System.Xml.XPath;
using LorsaLin;

namespace DhCufDef
	{
	public class DhCuVeld <T> : DhCuVeld
		{
		//----- methoden -----

		public new object GeefWaarde()
			{
			// Only the fixed value is returned; a value held in m_VariabeleWaarde is not consulted
			// here.
			return m_Waarde;
			}

		public override string ToString()
			{
			Type varType = typeof( T );
			bool isVoorzien = !string.IsNullOrEmpty( m_Variabele );
			// Example: an int field with variable X and value 5 gives
			// DhCuVeld<System.Int32>(Var=X, Waarde=5).
			string res = "DhCuVeld<" + varType.ToString() + ">(";
			if( isVoorzien )
				{
				res += "Var=" + m_Variabele;
				}
			if( m_Waarde != null )
				{
				if( isVoorzien )
					{
					res += ", ";
					}
				res += "Waarde=" + m_Waarde.ToString();
				}
			res += ")";
			return res;
			}

		//----- constructoren -----

		public DhCuVeld() : base()
			{
			}

		internal DhCuVeld( DhCuVeld<T> orig ) : base()
			{
			m_Variabele = orig.m_Variabele;
			m_VariabeleWaarde = orig.m_VariabeleWaarde;
			m_Waarde = orig.m_Waarde;
			}

		//----- nieuwe functies -----

		internal void LeesXml( XmlElement XElem, string naam, string klassenaam )
			{
			// Both the fixed value and the variable are cleared first, so nothing from an earlier
			// read survives.
			m_Waarde = null;
			ZetVariabele( null );
			string txt = DhXml.XmlReadString( XElem, naam, klassenaam );
			//
			// als tekst tussen [...] staat, is dit een variabele
			//
			if( txt.StartsWith( "[" ) && txt.EndsWith( "]" ) )
				{
				//
				// waarde = variabele
				// --> waarde vaststellen uit systeemvariabele!
				//
				txt = txt.Substring( 1, txt.Length - 2 );
				// For the text [Naam] the brackets are stripped and Naam is stored as the
				// variable, while m_Waarde stays null.
				ZetVariabele( txt );
				}
			//
			// anders vaste waarde
			//
			else
				{
				if( txt.Length == 0 )
					{
					// waarde leeglaten = Null
					}
				else
					{
					Type varType = typeof( T );
					if( varType == typeof( string ) )
						{
						// type string: waarde = de tekst
						m_Waarde = txt;
						return;
						}
					if( varType == typeof( int ) )
						{
						// eerst: verwachte int
						int intWaarde;
						// If parsing fails, the method falls through and m_Waarde stays null, as
						// it does for any other T.
						if( Int32.TryParse( txt, out intWaarde ) == true )
							{
							m_Waarde = intWaarde;
							return;
							}
						}
					else if( varType == typeof( double ) )
						{
						// eerst: verwachte double
						double dblWaarde;
						if( Double.TryParse( txt, out dblWaarde ) == true )
							{
							m_Waarde = dblWaarde;
							return;
							}
						}
					else if( varType == typeof( object ) )
						{
						// type object: waarde blijft leeg
						}
					}
				}
			}

		public override bool ParseOk( string s )
			{
			Type varType = typeof( T );
			if( varType == typeof( string ) )
				{
				return true;
				}
			if( varType == typeof( int ) )
				{
				int intWaarde;
				return (Int32.TryParse( s, out intWaarde ) == true);
				}
			if( varType == typeof( double ) )
				{
				double dblWaarde;
				return (Double.TryParse( s, out dblWaarde ) == true);
				}
			// Any T other than string, int or double, object included, throws.
			throw new ApplicationException( "Onbekend DhCuVeld type" );
			}

		internal bool GeefWaardeConditie()
			{
			// A variable's value takes precedence, and the fixed value is used only when it is
			// null.
			object waarde = m_VariabeleWaarde;

			// geen systeemvariabele aan de orde
			if( waarde == null )
				{
				waarde = m_Waarde;
				}

			// waarde nog steeds null als ook m_Waarde null is
			if( waarde == null )
				{
				return false;
				}

			// Example: the string "0" counts as true because only its length is checked, while int
			// 0 and double 0.0 count as false.
			if( waarde is string && (waarde as string).Length > 0 )
				{
				return true;
				}
			else if( waarde is int && (int)waarde != 0 )
				{
				return true;
				}
			else if( waarde is double && (double)waarde != 0.0 )
				{
				return true;
				}
			else if( waarde is bool )
				{
				return (bool)waarde;
				}
			else
				{
				// overige: niet True
				return false;
				}
			}
		}
	}
