/*
 * Pairs a display name with a DhReOperatie object so the two can be kept together, for example as
 * one ComboBox item.
 */
using System.Windows.Forms;


using LorsaLin;
using EldaRio;
using FenteNia;

namespace FenteNiaUI
{
    class OperatieComboTag
    {
        private string mNaam;
        private DhReOperatie mOperatie;
        public OperatieComboTag()
        {
            mNaam = "";
            mOperatie = null;
        }

        public OperatieComboTag(string OperatieNaam, DhReOperatie OperatieObject)
        {
            mNaam = OperatieNaam;
            mOperatie = OperatieObject;
        }
        public string Naam
        {
            get { return mNaam; }
            set { mNaam = value; }
        }
        public DhReOperatie Operatie
        {
            get { return mOperatie; }
            set { mOperatie = value; }
        }
        /// <summary>
        /// The name doubles as display text, since a ComboBox shows an item's ToString result.
        /// </summary>
        public override string ToString()
        {
            return mNaam;
        }
    }
}
