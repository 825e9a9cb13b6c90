#region Bestandsbeschrijving
// Namespace	: CYMELIA
// Klasse		: ListCounterStat
// Omschrijving	: ListCounterStat bevat een teller voor een lijst items.
#endregion

#region Using directives
using System;
using CYMELIA;
using System.Collections;
using System.Xml;
#endregion

namespace CYMELIA
{
	/// <summary>
	/// <para>
	/// ListCounterStat bevat een teller voor een lijst items.
	/// </para>
	/// </summary>
	public class ListCounterStat : Stat
	{
		#region Instantie variabelen

		/// <summary>
		/// Maps each item string to its boxed int count; keys are never null because every public
		/// method rejects a null item.
		/// </summary>
		private Hashtable mItems = new Hashtable();

		#endregion Instantie variabelen

        #region Constante

        private const int cHuidigeVersie = 0;

        #endregion
        #region Constanten
        /// <summary>
        /// Het huidige versienummer van het xml-formaat
        /// </summary>
        public static int HuidigeVersie
        {
            get
            {
                return cHuidigeVersie;
            }
        }
        #endregion

        #region elementen

        /// <summary>
        /// De naam van het xml-element voor de serialisatie.
        /// </summary>
        protected const string cStatElem = "listcounterstat";

        #endregion elementen

        #region attributen

        /// <summary>
        /// De benaming van het versieattribuut
        /// </summary>
        private const string cVersieAttr = "versie";

        #endregion attributen

		#region Constructoren en destructoren

		public ListCounterStat(string ID) : base(ID)
		{
        }

		public ListCounterStat(string ID, string Description) : base(ID, Description)
		{
        }

		#endregion Constructoren en destructoren

		#region Functies

		/// <summary>
		/// Verhoogt de teller voor het aangeleverde item.
		/// </summary>
		/// <param name="Item">Het item waarvoor de teller verhoogt moet worden.</param>
		/// <returns>De nieuwe telling</returns>
		public int Increment (string Item)
		{
			if (Item == null)
			{
				throw new CYMELIAArgumentNullException ("Aangeleverde item is null.");
			}

			// An item seen for the first time starts at 1; otherwise the stored count is raised by
			// one.
			int Count = 1;
			if (mItems.Contains (Item))
			{
				Count = (int) mItems [Item];
				Count++;
			}

			mItems [Item] = Count;
			return Count;
		}

		/// <summary>
		/// Verlaagt de teller voor het aangeleverde item.
		/// </summary>
		/// <param name="Item">Het item waarvoor de teller verlaagt moet worden.</param>
		/// <returns>De nieuwe telling</returns>
		public int Decrement (string Item)
		{
			if (Item == null)
			{
				throw new CYMELIAArgumentNullException ("Aangeleverde item is null.");
			}

			// An item seen for the first time by a decrement starts at -1, not 0, so counts can go
			// below zero and are never clamped.
			int Count = -1;
			if (mItems.Contains (Item))
			{
				Count = (int) mItems [Item];
				Count--;
			}

			mItems [Item] = Count;
			return Count;
		}

		/// <summary>
		/// Reset de teller naar 0 voor het aangeleverde item.
		/// </summary>
		/// <param name="Item">Het item waarvoor de teller gereset moet worden.</param>
		/// <returns>De nieuwe telling</returns>
		public int Reset (string Item)
		{
			if (Item == null)
			{
				throw new CYMELIAArgumentNullException ("Aangeleverde item is null.");
			}

			// Reset keeps the item in the table with count 0 rather than removing it, so it is
			// still written out by ToXml.
			int Count = 0;
			mItems [Item] = Count;
			return Count;
		}

        /// <summary>
        /// Generates an XML representation of this stat.
        /// </summary>
        /// <param name="Doc">Document to generate this stat in.</param>
        /// <returns>Generated Xml Element.</returns>
        public override XmlElement ToXml(XmlDocument Doc)
		{
			if (Doc == null)
			{
                throw new CYMELIAArgumentNullException("Geen document aangeleverd.");
            }

			XmlElement StatElement = Doc.CreateElement(cStatElem);
			// The version attribute lets readers tell which layout of this element they are
			// parsing; change cHuidigeVersie when the layout changes.
			StatElement.SetAttribute(cVersieAttr, HuidigeVersie.ToString());

			XmlElement el = Doc.CreateElement("description");
			// The description and item names go into CDATA sections so markup characters in them
			// need no escaping.
			el.AppendChild(Doc.CreateCDataSection(Description));
			StatElement.AppendChild(el);

			// Items come out in Hashtable order, which is not insertion order and may differ
			// between runs, so readers must not rely on the order of the itemcount elements.
			foreach (DictionaryEntry entry in mItems)
			{
				el = Doc.CreateElement("itemcount");
				XmlElement el2 = Doc.CreateElement("item");
				el2.AppendChild(Doc.CreateCDataSection(entry.Key as string));
				el.AppendChild(el2);
				el2 = Doc.CreateElement("count");
				el2.InnerText = ((int) entry.Value).ToString();
				el.AppendChild(el2);
				StatElement.AppendChild(el);
			}

            return StatElement;
		}

		#endregion Functies
	}
}
