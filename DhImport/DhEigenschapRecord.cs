/*
 * Holds one component property as text fields plus a Guid and a DhBereik, and round-trips them as
 * attributes of a single version 1 XML element. BepaalWaardeType turns the free type text into an
 * item value type and, for BEPAALUITSTRING, infers the type from the value text itself, which can
 * rewrite Waarde. XmlWrite and XmlRead use the same attribute names, so a record written and then
 * read back keeps its Id and every string field. The copy constructor copies only part of that
 * state, and mBereik is neither written nor read.
 */
using System;
using System.Globalization;
using System.Runtime.InteropServices;
using System.Xml;
using LorsaLin;

namespace DhImport
{
    /// <summary>
    /// One typed property of a component, with its value, range texts, unit and expression, stored
    /// as version 1 XML.
    /// </summary>
    [ClassInterface(ClassInterfaceType.None) ]
    [Guid("5E14F27A-6166-46B6-93A6-25B665F65E1A")]
    public class DhEigenschapRecord : DhBasisObject, IDhEigenschapRecord
    {
        #region Declarations

        /// <summary>
        /// Used as the element name in XmlWrite and passed with the XML read calls that take the
        /// class name.
        /// </summary>
        const string mKlasseNaam = "DhImport.DhEigenschapRecord";

        Guid mId;
        /// <summary>
        /// The string fields start as "" so that a freshly built record writes empty attributes and
        /// BepaalWaardeType can call ToUpper on mWaardeType straight away.
        /// </summary>
        string mNaam = "";
        string mHdhKlasseNaam = "";
        string mVerkorteNaam = "";
        string mWaarde = "";
        string mMinimaalStr = "";
        string mMaximaalStr = "";
        /// <summary>
        /// Only the parameterless constructor creates this; neither XmlWrite nor XmlRead touches
        /// it.
        /// </summary>
        DhBereik mBereik;
        string mBereikStr = "";
        string mExpressie = "";
        string mEenheid = "";
        /// <summary>
        /// Free type text that BepaalWaardeType interprets; case does not matter there.
        /// </summary>
        string mWaardeType = "";
        string mBereikKategorieStr = "";

        #endregion

        /// <summary>
        /// Only mBereik needs setting here; the other fields keep their field initializers.
        /// </summary>
        public DhEigenschapRecord()
        {
            mBereik = new DhBereik();
        }
        /// <summary>
        /// Copies only some fields; the range, min, max, expression and category texts stay empty
        /// and mBereik stays unset. A null argument gives an all-empty record.
        /// </summary>
        public DhEigenschapRecord(DhEigenschapRecord EigenschapRec)
        {
            if (EigenschapRec != null)
            {
                mId = EigenschapRec.Id;
                mNaam = EigenschapRec.Naam;
                mHdhKlasseNaam = EigenschapRec.HdhKlasseNaam;
                mVerkorteNaam = EigenschapRec.VerkorteNaam;
                mWaarde = EigenschapRec.Waarde;
                mBereikStr = EigenschapRec.BereikStr;
                mEenheid = EigenschapRec.Eenheid;
                mWaardeType = EigenschapRec.WaardeType;
            }
        }

        /// <summary>
        /// Maps the type text, case-insensitively, to an item value type; empty, "ONBEKEND" and
        /// unknown texts all become text.
        /// </summary>
        public eItemWaardeType BepaalWaardeType()
        {
            // Upper-casing lets "Getal", "getal" and "GETAL" all reach the same branch below.
            String CheckType = mWaardeType.ToUpper();

            if (CheckType == "" || CheckType == "ONBEKEND") 
            {
                return eItemWaardeType.DhString;
            }
            else if (CheckType == "LOGISCH") 
            {
                return eItemWaardeType.DhBool;
            }
            else if (CheckType == "HEEL GETAL") 
            {
                return eItemWaardeType.DhInt;
            }
            else if (CheckType == "GETAL") 
            {
                return eItemWaardeType.DhDouble;
            }
            else if (CheckType == "TEKST") 
            {
                return eItemWaardeType.DhString;
            }
            else if (CheckType == "GEOMETRIE") 
            {
                return eItemWaardeType.DhGeometrie;
            }
            else if (CheckType == "BESTAND") 
            {
                // BESTAND is rejected with an exception instead of being mapped to a type.
                throw new DhException("BESTAND wordt niet meer als type ondersteund");
            }
            else if (CheckType == "RELATIE") 
            {
                return eItemWaardeType.DhRelatie;
            }
            else if (CheckType == "OPBOUW") 
            {
                return eItemWaardeType.DhOpbouw;
            }
            else if (CheckType == "KLEUR")
            {
                return eItemWaardeType.DhKleur;
            }
            else if (CheckType == "BEPAALUITSTRING") 
            {
                // Checked before the double so that "12" is classed as a whole number and not as a
                // number.
                Int32 IntResult;
                // For example, Waarde "12" returns DhInt here and never reaches the bool or double
                // checks.
                if (Int32.TryParse(Waarde, out IntResult))
                {
                    return eItemWaardeType.DhInt;
                }
                

                // Boolean.TryParse ignores case, so "TRUE" and "false" give DhBool, while "1" has
                // already been taken as an int above.
                Boolean BoolResult;
                if (Boolean.TryParse(Waarde, out BoolResult))
                {
                    return eItemWaardeType.DhBool;
                }

                Double DoubleResult;
                // This first try uses the current culture's separators; a value that fails it gets
                // a second try below with a dot as decimal separator.
                if (Double.TryParse(Waarde, out DoubleResult))
                {
                    return eItemWaardeType.DhDouble;
                }

                // A dot-decimal number the current culture did not accept is rewritten with a
                // comma, e.g. "3.5" becomes "3,5", so this call changes Waarde.
                NumberFormatInfo AmericaInfo = (new CultureInfo("en-US", false).NumberFormat);
                AmericaInfo.NumberDecimalSeparator = ".";
                AmericaInfo.NumberDecimalDigits = 2;
                AmericaInfo.NumberGroupSeparator = "";
                // For example, "3.5" can fail the culture parse above in a comma-decimal culture
                // and succeed here.
                if (Double.TryParse(Waarde, NumberStyles.Number , AmericaInfo, out DoubleResult)) 
                {
                    // The assignment goes through the Waarde property, so the stored mWaarde
                    // itself changes.
                    Waarde = Waarde.Replace(".", ",");

                    return eItemWaardeType.DhDouble;
                }

                // A value that is neither an int, a bool nor a number in either format, such as
                // "abc", stays text and Waarde is left unchanged.
                return eItemWaardeType.DhString;
            }
            else
            {
                // Any other type text falls back to text, the same result as an empty or
                // "ONBEKEND" type.
                return eItemWaardeType.DhString;
            }
        }


		public Guid Id 
		{
			get 
			{
				return mId;
			}
			set 
			{
				mId = value;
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
		
		public string VerkorteNaam 
		{
			get 
			{
				return mVerkorteNaam;
			}
			set 
			{
				mVerkorteNaam = value;
			}
		}
		
		public string HdhKlasseNaam 
		{
			get 
			{
				return mHdhKlasseNaam;
			}
			set 
			{
				mHdhKlasseNaam = value;
			}
		}
		
		/// <summary>
		/// BepaalWaardeType can assign to this property when it rewrites a dot-decimal value.
		/// </summary>
		public string Waarde 
		{
			get 
			{
				return mWaarde;
			}
			set 
			{
				mWaarde = value;
			}
		}
		
		public string BereikStr 
		{
			get 
			{
				return mBereikStr;
			}
			set 
			{
				mBereikStr = value;
			}
		}
		
		public string MinimaalStr 
		{
			get 
			{
				return mMinimaalStr;
			}
			set 
			{
				mMinimaalStr = value;
			}
		}
		
		public string MaximaalStr 
		{
			get 
			{
				return mMaximaalStr;
			}
			set 
			{
				mMaximaalStr = value;
			}
		}
		
		public string Expressie 
		{
			get 
			{
				return mExpressie;
			}
			set 
			{
				mExpressie = value;
			}
		}
		
		public string Eenheid 
		{
			get 
			{
				return mEenheid;
			}
			set 
			{
				mEenheid = value;
			}
		}
		
		/// <summary>
		/// Any value is accepted here; the mapping to a type happens only when BepaalWaardeType is
		/// called.
		/// </summary>
		public string WaardeType 
		{
			get 
			{
				return mWaardeType;
			}
			set 
			{
				mWaardeType = value;
			}
		}

		public string BereikKategorieStr 
		{
			get 
			{
				return mBereikKategorieStr;
			}
			set 
			{
				mBereikKategorieStr = value;
			}
		}

		/// <summary>
		/// Each field goes out as an attribute of one element named by mKlasseNaam; mBereik is not
		/// written.
		/// </summary>
		public override void XmlWrite(XmlNode ParentNode)
		{
			XmlElement cRecord = DhXml.XmlCreateElement(ParentNode, mKlasseNaam);
			// Version 1 is both what is written and the highest version XmlRead accepts.
			DhXml.XmlWriteVersion(cRecord, 1);
			DhXml.XmlWriteAttribute(cRecord, "Id", mId);
			DhXml.XmlWriteAttribute(cRecord, "Naam", mNaam);
			DhXml.XmlWriteAttribute(cRecord, "HdhKlasseNaam", mHdhKlasseNaam);
			DhXml.XmlWriteAttribute(cRecord, "VerkorteNaam", mVerkorteNaam);
			DhXml.XmlWriteAttribute(cRecord, "Waarde", mWaarde);
			DhXml.XmlWriteAttribute(cRecord, "MinimaalStr", mMinimaalStr);
			DhXml.XmlWriteAttribute(cRecord, "MaximaalStr", mMaximaalStr);
			DhXml.XmlWriteAttribute(cRecord, "BereikStr", mBereikStr);
			DhXml.XmlWriteAttribute(cRecord, "Eenheid", mEenheid);
			DhXml.XmlWriteAttribute(cRecord, "WaardeType", mWaardeType);
			DhXml.XmlWriteAttribute(cRecord, "BereikKategorieStr", mBereikKategorieStr);
			DhXml.XmlWriteAttribute(cRecord, "Expressie", mExpressie);
		}
		
		public override void XmlRead(XmlNode Node) 
		{
			XmlElement cRecord = DhXml.XmlGetElement(Node);
			// The version is checked but not used, since only version 1 exists.
			DhXml.XmlReadVersion(cRecord, 1, mKlasseNaam);
			// Id is read with the Guid reader, which matches the Guid overload it was written
			// with.
			mId = DhXml.XmlReadGuid(cRecord, "Id", mKlasseNaam);
			// The current value is passed in where other reads pass the class name.
			mNaam = DhXml.XmlReadString(cRecord, "Naam", mNaam);
			// Like the Naam read above, each of these reads passes the field's current value as
			// the third argument.
			mHdhKlasseNaam = DhXml.XmlReadString(cRecord, "HdhKlasseNaam", mHdhKlasseNaam);
			mVerkorteNaam = DhXml.XmlReadString(cRecord, "VerkorteNaam", mVerkorteNaam);
			mWaarde = DhXml.XmlReadString(cRecord, "Waarde", mWaarde);
			mMinimaalStr = DhXml.XmlReadString(cRecord, "MinimaalStr", mMinimaalStr);
			mMaximaalStr = DhXml.XmlReadString(cRecord, "MaximaalStr", mMaximaalStr);
			mBereikStr = DhXml.XmlReadString(cRecord, "BereikStr", mBereikStr);
			mEenheid = DhXml.XmlReadString(cRecord, "Eenheid", mEenheid);
			mWaardeType = DhXml.XmlReadString(cRecord, "WaardeType", mWaardeType);
			mBereikKategorieStr = DhXml.XmlReadString(cRecord, "BereikKategorieStr", mBereikKategorieStr);
			mExpressie = DhXml.XmlReadString(cRecord, "Expressie", mExpressie);
		}

		/// <summary>
		/// Unknown category texts give DhVoldoetNiet; the match is case-sensitive.
		/// </summary>
		private eBereikKategorie BepaalBereikKategorie(String BereikStr) 
		{
			// Starting from DhVoldoetNiet means any text outside the three cases, including "",
			// returns it unchanged.
			eBereikKategorie BereikType = eBereikKategorie.DhVoldoetNiet;
			switch (BereikStr) 
			{
                // The case labels are exact enum-style names, so "dhbouwkundig" or "Bouwkundig"
                // does not match.
                case "DhBouwkundig":
					BereikType = eBereikKategorie.DhBouwkundig;
					break;
				case "DhCourant":
					BereikType = eBereikKategorie.DhCourant;
					break;
				case "DhAbsoluut":
					BereikType = eBereikKategorie.DhAbsoluut;
					break;
				default:
					break;
			}

			return BereikType;
		}
		
	}
}
