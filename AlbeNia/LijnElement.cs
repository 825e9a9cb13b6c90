/*
 * Describes a straight line between two points and how it is drawn, and turns it into a C1
 * RenderLine. LijnDef holds the thickness and colour, or marks the line as empty, and converts
 * itself to a C1 LineDef. LijnElement holds the four coordinates as Eenheid values together with a
 * LijnDef. Both types copy their Eenheid and LijnDef members through Copy, so a copy can be
 * changed without affecting its source.
 */
using System;
using C1.C1Preview;
using System.Drawing;

namespace AlbeNia
{
    public class LijnDef
    {
        /// <summary>
        /// No thickness is set until one is given. ConvertToLineDef reads Dikte.Unit for any
        /// definition that is not empty, so a non-empty definition needs a Dikte before it is
        /// rendered.
        /// </summary>
        private Eenheid mDikte = null; //Default
        private Color mKleur = Color.Empty;
        /// <summary>
        /// Set to true only by Empty; the copy constructor carries the value over.
        /// </summary>
        private Boolean mIsEmpty = false;

        public LijnDef()
        {
        }

        public LijnDef(Eenheid dikte, Color kleur)
        {
            this.mDikte = dikte;
            this.mKleur = kleur;
        }

        private LijnDef(LijnDef bron)
        {
            // Dikte is optional, so it is copied only when present, and otherwise the copy keeps
            // null.
            if (bron.mDikte != null)
            {
                this.mDikte = bron.mDikte.Copy();
            }
            this.mKleur = bron.mKleur;
            this.mIsEmpty = bron.mIsEmpty;
        }

        public static LijnDef Empty
        {
            get
            {
                // Returns a new instance on each call, so changing the result does not change
                // other empty definitions.
                LijnDef nieuw = new LijnDef();
                nieuw.mIsEmpty = true;
                return nieuw;
            }
        }

        public Eenheid Dikte
        {
            get
            {
                return this.mDikte;
            }
            set
            {
                this.mDikte = value;
            }
        }
        public Color Kleur
        {
            get
            {
                return this.mKleur;
            }
            set
            {
                this.mKleur = value;
            }
        }

        public Boolean IsEmpty
        {
            get
            {
                return this.mIsEmpty;
            }
        }

        public LijnDef Copy()
        {
            return new LijnDef(this);
        }

        internal C1.C1Preview.LineDef ConvertToLineDef()
        {
            if (this.IsEmpty)
            {
                // An empty definition maps to C1's empty line, whatever Dikte and Kleur hold.
                return C1.C1Preview.LineDef.Empty;
            }
            else
            {
                // With a null Dikte this line throws, and in LijnElement.RenderElement that ends
                // in error text.
                return new C1.C1Preview.LineDef(this.Dikte.Unit, this.Kleur);
            }
        }
    }

    public class LijnElement : DocumentElement
    {
        private Eenheid mX1 = new Eenheid();
        private Eenheid mX2 = new Eenheid();
        private Eenheid mY1 = new Eenheid();
        private Eenheid mY2 = new Eenheid();
        /// <summary>
        /// The default is replaced by the constructor's argument, and the copy constructor calls
        /// Copy on whatever is stored here.
        /// </summary>
        private LijnDef mLijnDef = LijnDef.Empty;

        /// <summary>
        /// Parameters arrive as x1, x2, y1, y2; (X1, Y1) is one end of the line and (X2, Y2) the
        /// other.
        /// </summary>
        public LijnElement(Eenheid x1, Eenheid x2, Eenheid y1, Eenheid y2, LijnDef lijn)
        {
            this.mX1 = x1;
            this.mX2 = x2;
            this.mY1 = y1;
            this.mY2 = y2;
            this.mLijnDef = lijn;
        }

        private LijnElement(LijnElement bron)
        {
            // Each member is copied with Copy, so all five must be non-null when the element is
            // copied.
            this.mLijnDef = bron.mLijnDef.Copy();
            this.mX1 = bron.mX1.Copy();
            this.mX2 = bron.mX2.Copy();
            this.mY1 = bron.mY1.Copy();
            this.mY2 = bron.mY2.Copy();
        }
        internal override String DebuggerDisplay
        {
            get
            {
                return String.Format("x1:{0}, x2:{1}, y1{2}, y2{3}",
                    X1.DebuggerDisplay,
                    X2.DebuggerDisplay,
                    Y1.DebuggerDisplay,
                    Y2.DebuggerDisplay);
            }
        }
        public Eenheid X1
        {
            get
            {
                return this.mX1;
            }
            set
            {
                this.mX1 = value;
            }
        }
        public Eenheid X2
        {
            get
            {
                return this.mX2;
            }
            set
            {
                this.mX2 = value;
            }
        }
        public Eenheid Y1
        {
            get
            {
                return this.mY1;
            }
            set
            {
                this.mY1 = value;
            }
        }
        public Eenheid Y2
        {
            get
            {
                return this.mY2;
            }
            set
            {
                this.mY2 = value;
            }
        }
        public LijnDef Definitie
        {
            get
            {
                return this.mLijnDef;
            }
            set
            {
                this.mLijnDef = value;
            }
        }

        public override DocumentElement Copy()
        {
            return new LijnElement(this);
        }

        internal override RenderObject RenderElement(Unit maxWidth)
        {
            try
            {

                // RenderLine takes the coordinates as x1, y1, x2, y2, which is a different order
                // from this class's constructor.
                RenderLine lijn = new RenderLine(this.X1.Unit, this.Y1.Unit, this.X2.Unit, this.Y2.Unit, Definitie.ConvertToLineDef());

                return lijn;
            }
            catch (Exception ex)
            {
                // Any failure, such as a null coordinate or thickness, is returned as text naming
                // the element type and the exception message.
                return new RenderText(String.Format("<< FOUT : Kan {1} niet renderen : {2} >>", "Lijnelement", GetType().ToString(), ex.Message));

            }
        }
    }
}
