/*
 * Holds the changing state of one recipe run. DhReRuntimeRecept keeps its own variable list, the
 * latest DhResultaat, an end flag, the object model and reference list given to
 * InitialiseerObjectModel, and a stack of DhReRuntimeOperatie frames. Each frame points at its
 * operation, and the subclasses add per-operation state: a bool, a counter, or a collection with a
 * current index. PopOperatie on an empty stack throws ArgumentOutOfRangeException, while
 * TopRuntimeOperatie and TopOperatie return null.
 */
using System;
using LorsaLin;
using DhObject;
using System.Collections.Generic;

namespace FenteNia
{
    /// <summary>
    /// Base frame for the operation stack; it only links a frame to the operation it belongs to.
    /// </summary>
    public class DhReRuntimeOperatie
    {
        private DhReOperatie mOperatie;

        public DhReRuntimeOperatie()
        {
            mOperatie = null;
        }
        
        public DhReRuntimeOperatie(DhReOperatie _Operatie)
        {
            mOperatie = _Operatie;
        }

        public DhReOperatie Operatie 
        { 
            get {     
                return mOperatie; 
            } 
            set {     
                mOperatie = value; 
            } 
        }
    }

    public class DhReRuntimeOperatieAndersAls : DhReRuntimeOperatie
    {
        private bool mVorigeUitgevoerd;

        public DhReRuntimeOperatieAndersAls()
        {
        }

        public DhReRuntimeOperatieAndersAls(DhReOperatie _Operatie) : base(_Operatie)
        {
        }

        public bool VorigeUitgevoerd 
        { 
            get {     
                return mVorigeUitgevoerd; 
            } 
            set {     
                mVorigeUitgevoerd = value; 
            } 
        }
    }

    public class DhReRuntimeOperatieHerhaal : DhReRuntimeOperatie
    {
        /// <summary>
        /// The operation constructor starts this at -1; the parameterless constructor leaves it at
        /// the int default of 0.
        /// </summary>
        private int mHuidigAantal;

        public DhReRuntimeOperatieHerhaal()
        {
        }

        public DhReRuntimeOperatieHerhaal(DhReOperatie _Operatie)
            : base(_Operatie)
        {
            mHuidigAantal = -1;
        }

        public int HuidigAantal 
        { 
            get {     
                return mHuidigAantal; 
            } 
            set {     
                mHuidigAantal = value; 
            } 
        }
    }

    public class DhReRuntimeOperatieVoorAlle : DhReRuntimeOperatie
    {
        /// <summary>
        /// Both constructors start at -1 with no collection.
        /// </summary>
        private int mCurrentIndex;
        private DhReVerzameling mCollectie;

        public DhReRuntimeOperatieVoorAlle()
        {
            mCurrentIndex = -1;
            mCollectie = null;
        }

        public DhReRuntimeOperatieVoorAlle(DhReOperatie _Operatie)
            : base(_Operatie)
        {
            mCurrentIndex = -1;
            mCollectie = null;
        }

        public int CurrentIndex 
        { 
            get {     
                return mCurrentIndex; 
            } 
            set {     
                mCurrentIndex = value; 
            } 
        }

        public DhReVerzameling Collectie 
        { 
            get {     
                return mCollectie; 
            } 
            set {     
                mCollectie = value; 
            } 
        }
    }

    public class DhReRuntimeRecept : IDhBasisRuntimeRecept
    {
        private DhReVariabelen mVariabelen;
        private DhResultaat mResultaat;
        private bool mReceptEinde;
        private DhAbsoluteReferentieLijst mGebruikteReferenties;
        private DhModel mObjectModel;
        private List<DhReRuntimeOperatie> mOperatieStack;

        public DhReRuntimeRecept()
        {
            mVariabelen = null;
            mResultaat = null;
            mGebruikteReferenties = null;
            mObjectModel = null;
            mOperatieStack = new List<DhReRuntimeOperatie>();
            mReceptEinde = false;
        }

        /// <summary>
        /// Variables come from OverschrijfVariabelen on the recipe's list; the other fields start
        /// as in the default constructor.
        /// </summary>
        public DhReRuntimeRecept(DhReRecept Recept)
        {
            OverschrijfVariabelen(Recept.Variabelen);
            mResultaat = null;
            mGebruikteReferenties = null;
            mObjectModel = null;
            mOperatieStack = new List<DhReRuntimeOperatie>();
            mReceptEinde = false;
        }

        public DhReVariabelen Variabelen 
        { 
            get {     
                return mVariabelen; 
            } 
            set {     
                mVariabelen = value; 
            } 
        }

        public DhResultaat Resultaat 
        { 
            get {     
                return mResultaat; 
            } 
            set {     
                mResultaat = value; 
            } 
        }

        /// <summary>
        /// Null until InitialiseerObjectModel sets it; there is no setter.
        /// </summary>
        public DhAbsoluteReferentieLijst GebruikteReferenties 
        { 
            get {     
                return mGebruikteReferenties; 
            } 
        }

        public DhModel ObjectenModel 
        { 
            get {     
                return mObjectModel; 
            } 
        }

        public bool ReceptEinde 
        { 
            get {     
                return mReceptEinde; 
            } 
            set {     
                mReceptEinde = value; 
            } 
        }

        /// <summary>
        /// Replaces the run's variables with a Copy() of the given list and then assigns each
        /// Waarde by position. This relies on the copy having the same order and count as the
        /// source.
        /// </summary>
        public void OverschrijfVariabelen(DhReVariabelen DeVariabelen)
        {
            mVariabelen = DeVariabelen.Copy() as DhReVariabelen;
            for (int i = 0; (i < DeVariabelen.Count); i++)
            {
                mVariabelen[i].Waarde = DeVariabelen[i].Waarde;
            }
        }
        
        public int IndexOfVariabele(string Naam)
        {
            return Variabelen.IndexOf(Naam);
        }
        
        public int GeefAantalVariabelen()
        {
            return Variabelen.Count;
        }
        
        public IDhBasisReceptVariabele GeefVariabele(int Index)
        {
            return Variabelen[Index];
        }
        
        /// <summary>
        /// Both arguments are cast with 'as', so an object of another type leaves the property null
        /// without an error.
        /// </summary>
        public void InitialiseerObjectModel(object Model, object GebruikteReferentieLijst)
        {
            mObjectModel = Model as DhModel;
            mGebruikteReferenties = GebruikteReferentieLijst as DhAbsoluteReferentieLijst;
        }
        
        /// <summary>
        /// The top of the stack is the last element of the list.
        /// </summary>
        public void PushOperatie(DhReRuntimeOperatie RuntimeOperatie)
        {
            mOperatieStack.Add(RuntimeOperatie);
        }
        
        /// <summary>
        /// Removes the most recently pushed frame; calls must pair with PushOperatie.
        /// </summary>
        public void PopOperatie()
        {
            mOperatieStack.RemoveAt(mOperatieStack.Count - 1);
        }
        
        /// <summary>
        /// Returns null for an empty stack rather than throwing.
        /// </summary>
        public DhReRuntimeOperatie TopRuntimeOperatie()
        {
            if (mOperatieStack.Count == 0)
                return null;
            return mOperatieStack[mOperatieStack.Count - 1];
        }
        
        public DhReOperatie TopOperatie()
        {
            DhReRuntimeOperatie RuntimeOperatie = TopRuntimeOperatie();
            if (RuntimeOperatie != null)
                return RuntimeOperatie.Operatie;
            return null;
        }
    }
}
