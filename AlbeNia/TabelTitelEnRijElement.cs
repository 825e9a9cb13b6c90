/*
 * Holds settings for tables. TabelTitel keeps a table's title text, font and table-of-contents
 * level. The abstract TabelRijKolomElement keeps what rows and columns share: an index, a
 * background colour and borders, and TabelRijElement adds a row height. Each type offers Copy, but
 * the base version throws, so a concrete row or column type can only be copied if it overrides it.
 */
using System;
using System.Drawing;
using C1.C1Preview;

namespace AlbeNia
{
    public class TabelTitel
    {
        /// <summary>
        /// Level of the title in the table of contents; 0 by default.
        /// </summary>
        private Int32 mTOCLevel = 0;
        private String mTekst = String.Empty;
        /// <summary>
        /// Default title font. The copy constructor shares the same Font object instead of creating
        /// a new one.
        /// </summary>
        private Font mLettertype = Opmaak.FontKop3;

        public TabelTitel(String Titel)
        {
            mTekst = Titel;
        }
        public TabelTitel(String Titel, Font Lettertype)
        {
            mTekst = Titel;
            mLettertype = Lettertype;
        }
        public TabelTitel(String Titel, Int32 InhoudsopgaveNiveau)
        {
            mTekst = Titel;
            mTOCLevel = InhoudsopgaveNiveau;
        }
        public TabelTitel(String Titel, Font Lettertype, Int32 InhoudsopgaveNiveau)
        {
            mTekst = Titel;
            mLettertype = Lettertype;
            mTOCLevel = InhoudsopgaveNiveau;
        }

        private TabelTitel(TabelTitel bron)
        {
            this.mLettertype = bron.mLettertype;
            this.mTekst = bron.mTekst;
            this.mTOCLevel = bron.mTOCLevel;
        }

        public String Titel
        {
            get
            {
                return mTekst;
            }
            set
            {
                mTekst = value;
            }
        }
        public Font Lettertype
        {
            get
            {
                return mLettertype;
            }
            set
            {
                mLettertype = value;
            }
        }
        public Int32 InhoudsopgaveNiveau
        {
            get
            {
                return mTOCLevel;
            }
            set
            {
                mTOCLevel = value;
            }
        }

        public TabelTitel Copy()
        {
            return new TabelTitel(this);
        }
    }

    public abstract class TabelRijKolomElement
    {
        /// <summary>
        /// Position of the row or column; it is readable only within the assembly and is fixed
        /// after construction.
        /// </summary>
        private Int32 mIndex = 0;
        private Color mAchtergrondKleur = Color.Empty;
        private Randen mRanden = new Randen();

        public TabelRijKolomElement(Int32 index)
        {
            this.mIndex = index;
        }

        protected TabelRijKolomElement(TabelRijKolomElement bron)
        {
            this.mIndex = bron.mIndex;
        }

        internal Int32 Index
        {
            get
            {
                return this.mIndex;
            }
        }
        public Color AchtergrondKleur
        {
            get
            {
                return this.mAchtergrondKleur;
            }
            set
            {
                mAchtergrondKleur = value;
            }
        }
        public Randen Randen
        {
            get
            {
                return this.mRanden;
            }
            set
            {
                this.mRanden = value;
            }
        }

        public virtual TabelRijKolomElement Copy()
        {
            // Calling Copy on a type that does not override it throws NotImplementedException.
            throw new NotImplementedException("TabelRijKolomElement.Copy() niet geimplementeerd.");
        }

    }

    public class TabelRijElement : TabelRijKolomElement
        {
        private Eenheid mHoogte = new Eenheid();

        /// <summary>
        /// Internal, so rows can be created only within this assembly, each with a fixed index.
        /// </summary>
        internal TabelRijElement(Int32 index)
            : base(index)
        {
        }
        private TabelRijElement(TabelRijElement bron)
            : base(bron)
        {
            // Hoogte is copied with its own Copy, so changing the copy's height leaves the source
            // row unchanged; Hoogte must be non-null at this point.
            this.mHoogte = bron.mHoogte.Copy();
        }

        public Eenheid Hoogte
        {
            get
            {
                return mHoogte;
            }
            set
            {
                mHoogte = value;
            }
        }

        public override TabelRijKolomElement Copy()
        {
            return new TabelRijElement(this);
        }
    }
    
}
