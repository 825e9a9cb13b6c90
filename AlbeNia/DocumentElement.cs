using System;
using System.Collections.Generic;
using System.Diagnostics;
using C1;
using C1.C1Preview;
using System.Runtime.Serialization;
using System.Drawing.Drawing2D;

namespace AlbeNia
{
    /// <summary>
    /// Basisclass voor elementen binnen het rapport.
    /// </summary>
    [DataContract]
    [DebuggerDisplay("{DebuggerDisplay}")]
    public abstract class DocumentElement
    {
        #region Private members
        /// <summary>
        /// Element Lijst
        /// </summary>
        private List<DocumentElement> mKinderen = new List<DocumentElement>();

        /// <summary>
        /// Geeft aan of dit element een zwevend element is.
        /// </summary>
        private bool mFloat = false;

        /// <summary>
        /// X locatie van zwevend element.
        /// </summary>
        private Eenheid mFloatX = new Eenheid();

        /// <summary>
        /// Y locatie van zwevend element.
        /// </summary>
        private Eenheid mFloatY = new Eenheid();

        /// <summary>
        /// Z order van zwevend element.
        /// </summary>
        private int mFloatZ = 0;

        /// <summary>
        /// Het renderobject waarmee dit DocumentElement gerenderd is.>
        /// Gebruikt voor de inhoudsopgave.
        /// </summary>
        protected RenderObject mRenderElement = null;

        /// <summary>
        /// Het 'ouder' element.
        /// </summary>
        private DocumentElement mParent = null;
        #endregion Private members

        #region Constructors
        /// <summary>
        /// Constructor van het DocumentElement.
        /// </summary>
        public DocumentElement()
        {
        }

        /// <summary>
        /// Copy constructor; kopieert de subelementen van de bron.
        /// </summary>
        protected DocumentElement(DocumentElement bron)
        {
            // Each child is deep-copied through its own Copy override, so a child type without one
            // throws here and aborts the whole copy.
            foreach (DocumentElement item in bron.Elementen)
            {
                this.Elementen.Add(item.Copy());
            }
        }
        #endregion Constructors

        #region Public members
        /// <summary>
        /// Geeft aan dit element is gerenderd
        /// </summary>
        internal bool IsGerenderd
        {
            // An element counts as rendered only once a RenderElement override has stored its
            // result in mRenderElement; the table of contents relies on this object as its link
            // target.
            get { return !(mRenderElement == null); }
        }
        #endregion Public members

        #region Public & internal members
        /// <summary>
        /// Geef de tekst weer voor de debuggers.
        /// </summary>
        internal virtual string DebuggerDisplay
        {
            // Geeft de reflectie naam van deze instantie
            get { return this.GetType().ToString(); }
        }

        /// <summary>
        /// Geeft de lijst met subelementen welke geplaast moeten worden.
        /// </summary>
        public List<DocumentElement> Elementen
        {
            get { return mKinderen; }
            // Replaces the list without setting Ouder on the new children, so parent links are not
            // kept in step.
            set { mKinderen = value; }
        }

        /// <summary>
        /// Geeft aan dit element een zweef element is.
        /// </summary>
        public bool IsFloating
        {
            get { return mFloat; }
        }

        /// <summary>
        /// Gets X value of floating location.
        /// </summary>
        internal Eenheid FloatX
        {
            get { return this.mFloatX; }
        }

        /// <summary>
        /// Geeft Y waarde van zwevende locatie.
        /// </summary>
        internal Eenheid FloatY
        {
            get { return this.mFloatY; }
        }

        /// <summary>
        /// Geeft Z volgorde van zwevende locatie.
        /// </summary>
        internal int FloatZ
        {
            get { return this.mFloatZ; }
        }

        /// <summary>
        /// Geef het C1 RenderObject element terug die voor dit element gerenderd is.
        /// </summary>
        internal RenderObject C1RenderObject
        {
            get { return this.mRenderElement; }
        }

        /// <summary>
        /// Geeft het ouder element van dit element aan.
        /// </summary>
        internal DocumentElement Ouder
        {
            get { return mParent; }
            set
            {
                // Nothing here adds or removes the element from the parent's Elementen, so both
                // sides must be kept in step by the caller.
                mParent = value;
            }
        }
        #endregion Public & internal members

        #region Public procedures
        /// <summary>
        /// Virtueel methode voor het copieren van instellingen
        /// </summary>
        public virtual DocumentElement Copy()
        {
            // Subclasses that can appear as children must override this, because every copy
            // constructor calls Copy on each child.
            throw new Exception("Copy niet geimplementeerd");
        }

        /// <summary>
        /// Methode voor het zetten van dit element naar een zwevend element.
        /// </summary>
        public virtual void Float(Eenheid x, Eenheid y, int z)
        {
            // Only subclasses that support floating override this and then call ZetFloatLocatie;
            // for all others a float request is an error.
            throw new Exception("Dit element kan niet zwevend zijn.");
        }

        /// <summary>
        /// Zet de zwef locatie van dit element.
        /// </summary>
        protected void ZetFloatLocatie(Eenheid x, Eenheid y, int z)
        {
            // Setting the flag together with the location means IsFloating is true exactly when a
            // float position has been given; there is no way to reset it.
            this.mFloat = true;
            this.mFloatX = x;
            this.mFloatY = y;
            this.mFloatZ = z;
        }

        /// <summary>
        /// Renderd dit element naar een C1 RenderObject element.
        /// </summary>
        internal virtual RenderObject RenderElement(Unit maxWidth)
        {
            // Every concrete element must override this; a section's renderer calls it on each
            // child.
            throw new NotImplementedException("RenderElement niet geimplementeerd.");
        }
        #endregion
    }
}
