/*
 * Describes one building storey: its name, index, and three expression strings for floor-top
 * level, clear height and floor thickness, each defaulting to "0". Eval resolves each expression
 * against a WoningInstantie and stores the results, truncated to integers, in
 * UitgerekendeBouwlaagWaardes. Setters raise PropertyChanged only on a real change. The value
 * constructor and Copy write fields directly and raise no events.
 */
using DhGeometrie;
using CylaZo;
using CylaZo.Serializatie;
using CylaZo.WoningInstantie;
using System;
using System.ComponentModel;

namespace CylaZo.BlokDefinitie
{
    public class Bouwlaag : INotifyPropertyChanged
    {
        private string mNaam;

        public string Naam 
        {
            get { return mNaam; }
            set
            {
                var oldValue = Naam;
                mNaam = value;
                if (oldValue != Naam) OnPropertyChanged("Naam");
            }
        }
        private string mBovenkantVloer = "0";

        public string BovenkantVloer
        {
            get { return mBovenkantVloer; }
            set
            {
                var oldValue = BovenkantVloer;
                mBovenkantVloer = value;
                if (oldValue != BovenkantVloer) OnPropertyChanged("BovenkantVloer");
            }
        }
        private string mVrijeHoogte = "0";

        public string VrijeHoogte
        {
            get { return mVrijeHoogte; }
            set
            {
                var oldValue = VrijeHoogte;
                mVrijeHoogte = value;
                if (oldValue != VrijeHoogte) OnPropertyChanged("VrijeHoogte");
            }
        }
        private string mVloerDikte = "0";

        public string VloerDikte
        {
            get { return mVloerDikte; }
            set
            {
                var oldValue = VloerDikte;
                mVloerDikte = value;
                if (oldValue != VloerDikte) OnPropertyChanged("VloerDikte");
            }
        }

        private int mIndex;
        public int Index
        {
            get { return mIndex; }
            set
            {
                var oldValue = Index;
                mIndex = value;
                if (oldValue != Index) OnPropertyChanged("Index");
            }
        }
        
        public Bouwlaag()
        {

        }

        /// <summary>
        /// Fields are assigned directly, bypassing the setters and their notifications.
        /// </summary>
        public Bouwlaag(string naam, int index, string bovenkantVloer, string vrijeHoogte, string vloerDikte)
        {
            mNaam = naam;
            mIndex = index;
            mBovenkantVloer = bovenkantVloer;
            mVrijeHoogte = vrijeHoogte;
            mVloerDikte = vloerDikte;
        }

        public Bouwlaag Copy()
        {
            return new Bouwlaag()
            {
                mNaam = Naam,
                mIndex = Index,
                mBovenkantVloer = BovenkantVloer,
                mVrijeHoogte = VrijeHoogte,
                mVloerDikte = VloerDikte,
            };
        }

        /// <summary>
        /// Each expression is evaluated and turned into text by Or: one branch gives "0", the other
        /// the result's ToString, or "" for a null result. double.TryParse uses the current culture
        /// and leaves 0 when the text does not parse, so a null result or unparseable text becomes
        /// 0.
        /// </summary>
        public UitgerekendeBouwlaagWaardes Eval(WoningInstantie.WoningInstantie woningInstantie)
        {
            double boveVl;
            double.TryParse(woningInstantie.Eval(BovenkantVloer).Or(_ => "0", obj => (obj == null) ? "" : obj.ToString()), out boveVl);
            double vrjHoogte;
            double.TryParse(woningInstantie.Eval(VrijeHoogte).Or(_ => "0", obj => (obj == null) ? "" : obj.ToString()), out vrjHoogte);
            double vloerDikte;
            double.TryParse(woningInstantie.Eval(VloerDikte).Or(_ => "0", obj => (obj == null) ? "" : obj.ToString()), out vloerDikte);

            // The casts truncate toward zero: 2750.9 becomes 2750 and -12.5 becomes -12.
            return new UitgerekendeBouwlaagWaardes((int)boveVl, (int)vrjHoogte, (int)vloerDikte);
        }


        public event PropertyChangedEventHandler PropertyChanged;

        protected virtual void OnPropertyChanged(string propertyName)
        {
            var propertyChanged = PropertyChanged;
            if (propertyChanged != null)
                propertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
