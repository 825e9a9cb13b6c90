/*
 * Holds a result as lists of RoosterInfo, RuimteInfo and GebiedInfo items plus an ExtraAfzuiging
 * number and an ExtraMelding text, all read and replaced through plain properties.
 */
using System.Collections.Generic;

namespace Regelgeving.Ventilatie
{
    public class Resultaat 
    {

        List<RoosterInfo> mRoosters;
        List<RuimteInfo> mRuimtes;
        List<GebiedInfo> mGebieden;
        double mExtraAfzuiging = 0;     //Extra afzuiging

        public double ExtraAfzuiging
        { 
            get { return mExtraAfzuiging;  } 
            set { mExtraAfzuiging = value; }
        }

        string mExtraMelding = "";

        public string ExtraMelding
        {
            get { return mExtraMelding;  }
            set { mExtraMelding = value;  }
        }


        /// <summary>
        /// Starts all three lists empty, so a new Resultaat returns no null list unless a setter
        /// later assigns null.
        /// </summary>
        public Resultaat()
        {
            mRoosters = new List<RoosterInfo>();
            mRuimtes = new List<RuimteInfo>();
            mGebieden = new List<GebiedInfo>();
        }

        ~Resultaat()
        {

        }

        /// <summary>
        /// Returns the stored list itself, so items added through this getter change this
        /// Resultaat.
        /// </summary>
        public List<RoosterInfo> Roosters
        {
            get { return mRoosters; }
            set { mRoosters = value; }
        }

        public List<RuimteInfo> Ruimtes
        {
            get { return mRuimtes; }
            set { mRuimtes = value; }
        }

        public List<GebiedInfo> Gebieden
        {
            get { return mGebieden; }
            set { mGebieden = value; }
        }
    }
}
