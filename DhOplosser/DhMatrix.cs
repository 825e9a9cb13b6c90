using System;
using System.Collections.Generic;

namespace DhOplosser
{
    /// <summary>
    /// DhMatrix
    /// </summary>
    public class DhMatrix
    {
        /// <summary>
        /// Globale velden
        /// </summary>
        List<DhVector> mRijen;
        /// <summary>
        /// The row count is kept alongside mRijen and must be updated on every add or remove.
        /// </summary>
        int mAantalRijen;
        int mAantalKolommen;

        /// <summary>
        /// Constructor
        /// </summary>
        public DhMatrix()
        {
            mRijen = new List<DhVector>();
            mAantalKolommen = 0;
            mAantalRijen = 0;

        }

        /// <summary>
        /// Constructor
        /// </summary>
        public DhMatrix(int AantalKolommen)
        {
            // Sets only the column count; rows are added later with VoegRijToe.
            mAantalKolommen = AantalKolommen;
            mRijen = new List<DhVector>();
            mAantalRijen = 0;
        }

        /// <summary>
        /// Constructor
        /// </summary>
        public DhMatrix(int AantalRijen, int AantalKolommen)
        {
            mAantalKolommen = AantalKolommen;
            mAantalRijen = AantalRijen;
            mRijen = new List<DhVector>();
            for (int I = 0; I < mAantalRijen; I++)
                mRijen.Add(new DhVector(mAantalKolommen));
        }

        /// <summary>
        /// Deep copy: every row vector is copied, so changes do not reach the source.
        /// </summary>
        internal DhMatrix(DhMatrix Bron)
        {
            mAantalKolommen = Bron.mAantalKolommen;
            mAantalRijen = Bron.mAantalRijen;
            mRijen = new List<DhVector>();
            for (int I = 0; I < mAantalRijen; I++)
                mRijen.Add(new DhVector(Bron.mRijen[I]));
        }

        /// <summary>
        /// AantalKolommen
        /// </summary>
        public int AantalKolommen
        {
            get { return mAantalKolommen; }
        }

        /// <summary>
        /// AantalRijen
        /// </summary>
        public int AantalRijen
        {
            get { return mAantalRijen; }

        }

        /// <summary>
        /// Indexer
        /// </summary>
        public DhVector this[int RijIndex]
        {
            get { return mRijen[RijIndex]; }
            set { mRijen[RijIndex] = value; }
        }

        /// <summary>
        /// VoegRijToe
        /// </summary>
        public void VoegRijToe(DhVector Rij)
        {
            // The row is stored by reference, not copied; its length is not checked against
            // AantalKolommen.
            mRijen.Add(Rij);
            mAantalRijen++;
        }

        /// <summary>
        /// VerwiijderRij
        /// </summary>
        public void VerwijderRij(int RijIndex)
        {
            mRijen.RemoveAt(RijIndex);
            mAantalRijen--;
        }

        /// <summary>
        /// Verwissel twee vectoren
        /// </summary>
        public void VerwisselRij(int Rij1, int Rij2)
        {
            if (Rij1 == Rij2)
                return;
            // Only references are swapped; no values are copied.
            DhVector x = mRijen[Rij1];
            mRijen[Rij1] = mRijen[Rij2];
            mRijen[Rij2] = x;
        }

        /// <summary>
        /// Veeg. Veeg de rij die de waarde op de speelplek [SpilKolomNr] != 0 heeft
        /// schoon door de spilvector af te trekken met een bepaald getal
        /// </summary>
        public void Veeg(int SpilKolomNr, int SpilRijNr, int TeVegenRijNr)
        {
            // Scales the pivot row so that subtracting it makes the entry in the pivot column of
            // the target row zero; the pivot entry must be nonzero.
            double q = this[TeVegenRijNr][SpilKolomNr] / this[SpilRijNr][SpilKolomNr];
            this[TeVegenRijNr] = this[TeVegenRijNr] - this[SpilRijNr] * q;
        }

        /// <summary>
        /// Geeft aan of de kolom met nummer KolomIndex een eenheidskolom is en
        /// zoja op welke rij de 1-waaarde staat (positief getal) of het die kolom
        /// niet is (-1)
        /// </summary>
        public int IsEenheidsKolom(int KolomIndex)
        {
            int Rij = -1;
            for (int I = 0; I < mAantalRijen; I++)
            {
                // Entries within DhVector.Tolerantie of 0 count as zero, and those within it of 1
                // count as one.
                if (Math.Abs(this[I][KolomIndex]) < DhVector.Tolerantie)
                {
                    // Dat is prima: we tellen de nullen niet: dan hebben we na een pivot operatie
                    // geen eenheidskolom
                }
                else if (Math.Abs(this[I][KolomIndex] - 1.0) < DhVector.Tolerantie)
                {
                    if (Rij == -1)
                        Rij = I;
                    else
                        return -1; // Dit is geen eenheidsvector
                }
                else
                    return -1; // Dit is geen eenheidsvector
            }
            // Entries that are neither 0 nor 1 reject the column, and a
            // column of only zeros returns -1.
            return Rij; // Eenheidsvector op aangegeven rij
        }
    }
}
