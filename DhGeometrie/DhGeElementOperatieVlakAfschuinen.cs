using LorsaLin;
using System.Collections.Generic;

namespace DhGeometrie
{
    /// <summary>
    /// Omschrijft een operatie die de segmenten van een vlak afschuint.
    /// </summary>
    [System.Runtime.InteropServices.ClassInterface(System.Runtime.InteropServices.ClassInterfaceType.None)]
    [System.Runtime.InteropServices.Guid("1FE66115-CA0E-489B-AF97-77B49B3FC93F")]
    public class DhGeElementOperatieVlakAfschuinen : DhGeElementOperatie
    {
        /// <summary>
        /// Afschuingen van alle segmenten van het vlak.
        /// </summary>
        private List<DhGeSegmentAfschuining> mAfschuiningen;

        /// <summary>
        /// Hulpconstructor
        /// </summary>
        public DhGeElementOperatieVlakAfschuinen()
        {
            // An empty list means no segment has a bevel set.
            mAfschuiningen = new List<DhGeSegmentAfschuining>();
        }
        /// <summary>
        /// Copyconstructor.
        /// </summary>
        /// <param name="Operatie">Instantie waarvan dit een copy moet worden.</param>
        public DhGeElementOperatieVlakAfschuinen(
            DhGeElementOperatieVlakAfschuinen Operatie
        ) : base(Operatie)
        {
            //Copieer alle afschuiningen
            mAfschuiningen = new List<DhGeSegmentAfschuining>(Operatie.mAfschuiningen.Count);
            // Each bevel is deep-copied so that editing a copied operation leaves the source
            // unchanged.
            for (int Teller = 0; Teller < Operatie.mAfschuiningen.Count; Teller++)
            {
                mAfschuiningen.Add(new DhGeSegmentAfschuining(Operatie.mAfschuiningen[Teller]));
            }
        }
        /// <summary>
        /// Maak een instantie van deze klasse met het aantal segmenten.
        /// </summary>
        /// <param name="AantalSegmenten">Het aantal segmenten.</param>
        public DhGeElementOperatieVlakAfschuinen(
            int AantalSegmenten
        )
        {
            // One default bevel per segment in list order, so the index of a bevel matches the
            // index of its segment; zero or a negative count gives an empty list.
            mAfschuiningen = new List<DhGeSegmentAfschuining>();
            //Doorloop alle segmenten
            for (int I = 0; I < (AantalSegmenten); I++)
            {
                DhGeSegmentAfschuining Afschuining = new DhGeSegmentAfschuining();
                mAfschuiningen.Add(Afschuining);
            }
        }
    }

    /// <summary>
    /// Hulpklasse om op opeen afschuining van een segment op te slaan.
    /// </summary>
    class DhGeSegmentAfschuining
    {
        /// <summary>
        /// Hulpvariabele, beschrijft de richting van de afschuining.
        /// </summary>
        private DhGeRichting mAfschuinRichting;
        /// <summary>
        /// Hulpvariabele, de offset van de afschuining.
        /// </summary>
        private double mOffset;

        /// <summary>
        /// Hulpconstructor
        /// </summary>
        public DhGeSegmentAfschuining()
        {
            // The default is no offset and a bevel along the Z axis.
            mOffset = 0.0;
            mAfschuinRichting = DhGeRichting.ZAs();
        }
        /// <summary>
        /// Copyconstructor.
        /// </summary>
        /// <param name="Afschuining">Instantie waarvan dit een copy moet worden.</param>
        public DhGeSegmentAfschuining(
            DhGeSegmentAfschuining Afschuining
        )
        {
            mOffset = Afschuining.mOffset;
            // The direction is cloned so that the two bevels do not share one mutable direction.
            mAfschuinRichting = new DhGeRichting(Afschuining.AfschuinRichting);
        }

        //Properties
        /// <summary>
        /// De afschuinruchting
        /// </summary>
        public DhGeRichting AfschuinRichting
        {
            get { return mAfschuinRichting; }
            set { mAfschuinRichting = value; }
        }
        /// <summary>
        /// De offst
        /// </summary>
        public double Offset
        {
            get { return mOffset; }
            set { mOffset = value; }
        }
    }
}
