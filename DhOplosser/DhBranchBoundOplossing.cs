/*
 * Holds one combination: the list entries are the chosen option index per option type, in
 * OptieTypes order, and Waarde is the score the objective function gave it. The count constructor
 * fills the list with zeros. Copy builds a separate list with the same indexes and value, which
 * DhBranchBound needs when it stores results while it keeps changing its working object.
 */
using System;
using System.Collections.Generic;

namespace DhOplosser
{
    public class DhBranchBoundOplossing : List<int>
    {
        double mWaarde;

        /// <summary>
        /// Constructor
        /// </summary>
        public DhBranchBoundOplossing() : base()
        {
        }

        /// <summary>
        /// Constructor
        /// </summary>
        public DhBranchBoundOplossing(DhBranchBoundOplossing Oplossing) : base(Oplossing.Count)
        {
            for (int I = 0; I < Oplossing.Count; I++)
                this.Add(Oplossing[I]);
            mWaarde = Oplossing.Waarde;
        }

        /// <summary>
        /// Constructor
        /// </summary>
        public DhBranchBoundOplossing(int Aantal) : base(Aantal)
        {
            for (int I = 0; I < Aantal; I++)
                this.Add(0);
        }

        /// <summary>
        /// Waarde
        /// </summary>
        public double Waarde
        {
            get { return mWaarde; }
            set { mWaarde = value; }
        }

        /// <summary>
        /// Copy
        /// </summary>
        public DhBranchBoundOplossing Copy()
        {
            return new DhBranchBoundOplossing(this);
        }
    }
}
