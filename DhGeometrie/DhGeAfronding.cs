/*
 * Describes a fillet at a point with a normal: the arc there and up to two straight candidate
 * lines that meet at the point, plus a link to a paired fillet and a related surface. ZetKandidaat
 * collects the lines, accepting only those whose start direction is nearly perpendicular to the
 * normal. The first accepted line is turned to end at the point and the second to start there, and
 * once both are set, later lines are ignored. The normal is stored as a newly built, normalized
 * direction, both by the two-argument constructor and by the setter.
 */
using System;
using System.Runtime.InteropServices;
using LorsaLin;
using IDhGeometrie;

namespace DhGeometrie
{
    // Afronding van een lijn in een vlak
    [Guid("A03D5B04-030B-4158-BDFF-9FEFFA6F888C")]
    [ClassInterface(ClassInterfaceType.None)]
    public class DhGeAfronding : DhGePunten
    {
        // In het punt mPunt, met normaal mNormaal raakt de boog mBoog de
        // lijn mKandidaatLijn1 en lijn mKandidaatLijn2
        private DhGePunt mPunt;
        private DhGeRichting mNormaal;
        private DhGeBoogSegment mBoog;
        private DhGeLijnSegment mKandidaatLijn1;
        private DhGeLijnSegment mKandidaatLijn2;

        // Twee afrondingen kunnen eenzei verbonden zijn, hier staat de andere afronding in
        private DhGeAfronding mVerbondenMet;

        // Oppervlak zijn meerdere afrondingen die zelfde hellig hebben
        // er wordt van verwantschap gesproken
        private DhGeOppervlak mVerwantOppervlak;

        //-----------------------------------------------------------------  
        // publiek
        //-----------------------------------------------------------------

        // constructoren
        public DhGeAfronding()
        {
            mPunt = null;
            mNormaal = null;
            mBoog = null;
            mKandidaatLijn1 = null;
            mKandidaatLijn2 = null;
            mVerbondenMet = null;
            mVerwantOppervlak = null;
        }

        /// <summary>
        /// Copies the references, so the point, normal, arc, candidate lines, linked fillet and
        /// surface are shared with the source.
        /// </summary>
        public DhGeAfronding(DhGeAfronding Object)
            : base(Object)
        {
            mPunt = Object.mPunt;
            mNormaal = Object.mNormaal;
            mBoog = Object.mBoog;
            mKandidaatLijn1 = Object.mKandidaatLijn1;
            mKandidaatLijn2 = Object.mKandidaatLijn2;
            mVerbondenMet = Object.mVerbondenMet;
            mVerwantOppervlak = Object.mVerwantOppervlak;
        }

        /// <summary>
        /// Normaliseer runs on a new DhGeRichting built from Norm, not on Norm itself, while the
        /// point is kept by reference.
        /// </summary>
        public DhGeAfronding(DhGePunt Punt, DhGeRichting Norm)
        {
            mPunt = Punt;
            mNormaal = new DhGeRichting(Norm);
            mNormaal.Normaliseer();
            mBoog = null;
            mKandidaatLijn1 = null;
            mKandidaatLijn2 = null;
            mVerbondenMet = null;
            mVerwantOppervlak = null;
        }

        // haal eigenschappen van de uitvinder op
        public override string TypeNaam { get { return ("Afronding"); } }

        public DhGePunt Punt
        {
            get { return (mPunt); }
            set { mPunt = value; }
        }

        public DhGeBoogSegment Boog
        {
            get { return (mBoog); }
            set { mBoog = value; }
        }

        public DhGeAfronding VerbondenMet
        {
            get { return (mVerbondenMet); }
            set { mVerbondenMet = value; }
        }

        public DhGeRichting Normaal
        {
            get { return (mNormaal); }
            set
            {
                // As in the constructor, a new DhGeRichting is built from value and then
                // normalized, so Normaliseer never acts on value.
                mNormaal = new DhGeRichting(value);
                mNormaal.Normaliseer();
            }
        }

        public DhGeLijnSegment KandidaatLijn1
        {
            get { return (mKandidaatLijn1); }
        }

        public DhGeLijnSegment KandidaatLijn2
        {
            get { return (mKandidaatLijn2); }
        }

        public DhGeOppervlak VerwantOppervlak
        {
            get { return (mVerwantOppervlak); }
            set { mVerwantOppervlak = value; }
        }

        // methoden
        public override Object Copy()
        {
            return (new DhGeAfronding(this));
        }

        public override void Dump()
        {
            Console.Write("Object: ");
            Console.WriteLine("DhGeAfronding");

			// Prints a fixed message in place of the fields, then the base data.
			Console.WriteLine("Kostte te veel tijd");

            base.Dump();
        }

        //-----------------------------------------------------------------
        // Overige (corporatie specifieke) functies
        //-----------------------------------------------------------------

        // Zet kandidaatlijn
        public void ZetKandidaat(DhGeLijnSegment Kandidaat)
        {
            // Once the second candidate is set, further lines are ignored, so only the first two
            // accepted lines count.
            if (mKandidaatLijn2 != null)
              return;

            // Needs mNormaal and mPunt to be set, as the two-argument constructor does; the
            // parameterless constructor leaves them null.
            DhGeRichting StartRichting = Kandidaat.GeefStartRichting();
            StartRichting.Normaliseer();

            // Acceptance test: the absolute dot product of the normalized start direction and the
            // normal must be below HoekTolerantie. For example, a line running along a unit normal
            // gives about 1 and is skipped.
            if (Math.Abs(StartRichting.InProduct(mNormaal)) < DhGeRichting.HoekTolerantie)
            {
                if (mKandidaatLijn1 == null)
                {
                    // The first accepted line is stored as a new segment, so reversing it leaves
                    // Kandidaat itself unchanged.
                    mKandidaatLijn1 = new DhGeLijnSegment(Kandidaat);

                    // Richting omdraaien zodat het eindpunt van de lijn op het afrondingspunt ligt
                    if (!mKandidaatLijn1.EindPunt.Equals(mPunt))
                    {
                        mKandidaatLijn1.DraaiOm();
                    }
                }
                else
                {
                    // With the second line starting at the point, the candidates run into the
                    // point and out of it again.
                    mKandidaatLijn2 = new DhGeLijnSegment(Kandidaat);

                    // Richting omdraaien zodat het beginpunt van de lijn op het afrondingspunt ligt
                    if (!mKandidaatLijn2.BeginPunt.Equals(mPunt))
                    {
                        mKandidaatLijn2.DraaiOm();
                    }
                }
            }
        }
	}
}
