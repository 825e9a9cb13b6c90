using System;
using System.Collections;
using System.Collections.Generic;

namespace AlbeNia
{
    /// <summary>
    /// De cellen van een TabelElement met zijn rijen en kolommen. Een cel die wordt opgevraagd en nog
    /// niet bestaat wordt aangemaakt (leeg), met de rijen en kolommen die daarvoor nodig zijn.
    /// </summary>
    public class TabelCellen : IEnumerable<TabelCelElement>
    {
        private List<TabelCelElement> mCellen = new List<TabelCelElement>();
        private List<TabelRijElement> mRijen = new List<TabelRijElement>();
        private List<TabelKolomElement> mKolommen = new List<TabelKolomElement>();

        public TabelCellen()
        {
        }

        public TabelCellen(Int32 rijen, Int32 kolommen)
        {
            for (int r = 0; r < rijen; r++)
            {
                for (int k = 0; k < kolommen; k++)
                {
                    TabelCelElement cel = this[r, k];
                }
            }
        }

        public TabelCelElement this[Int32 rij, Int32 kolom]
        {
            get
            {
                TabelCelElement cel = mCellen.Find(c => c.Rij == rij && c.Kolom == kolom);
                if (cel == null)
                {
                    while (mRijen.Count <= rij)
                    {
                        mRijen.Add(new TabelRijElement(mRijen.Count));
                    }
                    while (mKolommen.Count <= kolom)
                    {
                        mKolommen.Add(new TabelKolomElement(mKolommen.Count));
                    }
                    cel = new TabelCelElement() { Rij = rij, Kolom = kolom, Inhoud = new LeegElement() };
                    mCellen.Add(cel);
                }
                return cel;
            }
        }

        public Int32 Count
        {
            get { return mCellen.Count; }
        }

        internal List<TabelRijElement> Rijen
        {
            get { return mRijen; }
        }

        internal List<TabelKolomElement> Kolommen
        {
            get { return mKolommen; }
        }

        /// <summary>
        /// Verwijdert een cel, bijvoorbeeld een cel die onder de span van een andere valt.
        /// </summary>
        public void RemoveAt(Int32 rij, Int32 kolom)
        {
            mCellen.RemoveAll(c => c.Rij == rij && c.Kolom == kolom);
        }

        public IEnumerator<TabelCelElement> GetEnumerator()
        {
            return mCellen.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }

    /// <summary>
    /// Een kolom van een TabelElement; zonder breedte deelt hij de overgebleven breedte met de andere.
    /// </summary>
    public class TabelKolomElement : TabelRijKolomElement
    {
        private Eenheid mBreedte = new Eenheid();

        internal TabelKolomElement(Int32 index)
            : base(index)
        {
        }

        private TabelKolomElement(TabelKolomElement bron)
            : base(bron)
        {
            this.mBreedte = bron.mBreedte.Copy();
        }

        public Eenheid Breedte
        {
            get { return mBreedte; }
            set { mBreedte = value; }
        }

        public override TabelRijKolomElement Copy()
        {
            return new TabelKolomElement(this);
        }
    }
}
