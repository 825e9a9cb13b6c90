/*
 * Defines two EventArgs subclasses that each carry one integer. The integer is set once by the
 * constructor and exposed through a get-only property, so handlers can read it but cannot change
 * it.
 */
using System;
using Autodesk.Revit.UI;
using Autodesk.Revit.DB;
using Autodesk.Revit.Attributes;


using System.Windows.Forms;

using Autodesk.Revit.UI.Selection;

using Autodesk.Revit.DB.Structure;
using Autodesk.Revit.DB.Electrical;
using Autodesk.Revit.DB.Architecture;
using Autodesk.Revit.DB.Mechanical;

namespace ZenmeRio
{
    public class VoortgangUpdateEventArgs : EventArgs
    {
        //geg
        private int mHuidigeVoortgang;

        //constructor
        private VoortgangUpdateEventArgs() {}

        public VoortgangUpdateEventArgs(int nieuweVoortgang)
        {
            mHuidigeVoortgang = nieuweVoortgang;
        }

        public int HuidigeVoortgang
        { get{return mHuidigeVoortgang;} }       
    }
    public class ConversieKlaarEventArgs: EventArgs
    {
        protected int mAantalBestanden;
        /// <summary>
        /// Being private, this constructor leaves the int constructor as the only way to create the
        /// object from outside, so every instance carries a supplied count.
        /// </summary>
        private ConversieKlaarEventArgs() { }
        public ConversieKlaarEventArgs(int AantalBestanden)
        {
            mAantalBestanden = AantalBestanden;
        }
        public int AantalBestanden
        {
            get { return mAantalBestanden; }
        } 
    }
}
