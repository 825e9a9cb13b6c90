/*
 * Keeps DhOnderwerpCommando objects in an ArrayList, keyed by their topic object, and refreshes
 * them all together. Topics are found with a linear scan. Add refuses a second command for a topic
 * that is already present.
 */
using System;
using System.Collections;
using LorsaLin;

namespace EldaRio
{
    // Dit is een verzameling DhOnderwerpCommando's

    public class DhOnderwerpCommandos
    {
        // Constructor

        public DhOnderwerpCommandos()
        {
            mList = new ArrayList();            
        }

        // Getters/Setter

        public int Count
        {
            get { return mList.Count; }
        }

        public DhOnderwerpCommando this[int Index]
        {
            get { return (DhOnderwerpCommando) mList[Index]; }
            set { mList[Index] = value; }
        }

        public DhOnderwerpCommando this[object Onderwerp]
        {
            get
			{
				int Ind = IndexOf(Onderwerp);
				return Ind < 0 ? null : (DhOnderwerpCommando) mList[Ind]; 
			}
            // An unknown topic gives index -1, which the ArrayList indexer rejects with
            // ArgumentOutOfRangeException. The getter returns null in that case instead.
            set { mList[IndexOf(Onderwerp)] = value; }
        }

        // Acties

        public void Add(DhOnderwerpCommando OC)
        {
            // A duplicate topic throws DhException and leaves the list unchanged.
            if (IndexOf(OC.Onderwerp) >= 0)
            {
                throw new DhException("Onderwerp bestaat al voor dit commando");
            }

            mList.Add(OC);
        }

        public int IndexOf(object Onderwerp)
        {
            for (int I = 0; I < mList.Count; I++)
            {
                // Object == compares references, so an equal but distinct topic object does not
                // match. The first match wins.
                if (Onderwerp == this[I].Onderwerp)
                {
                    return I;
                }
            }
            return -1;
        }

        public void OnUpdate(DhCommando Commando)
        {
            for (int I = 0; I < mList.Count; I++)
            {
                // Each command catches its own handler exceptions, so one failure does not stop
                // the rest.
                this[I].OnUpdate(Commando);
            }
        }

		//Privé-data

		private ArrayList mList;
    }
}
