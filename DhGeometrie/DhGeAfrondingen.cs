using System;
using System.Runtime.InteropServices;
using LorsaLin;
using IDhGeometrie;

namespace DhGeometrie
{
    // Meerdere afrondingen
    [Guid("F9CE5F5C-231D-4D50-99EC-B01C51A64606")]
    [ClassInterface(ClassInterfaceType.None)]
    public class DhGeAfrondingen : DhGeObjecten<DhGeAfronding>
    {
        public DhGeAfrondingen()
            : base()
        {
        }

        public DhGeAfrondingen(DhGeAfrondingen Objecten)
            : base(Objecten)
        {
        }

        public DhGeAfrondingen(Int32 Aantal)
            : base(Aantal)
        {
        }

        // haal eigenschappen van de uitvinder op
        public override string TypeNaam { get { return ("Afrondingen"); } }

        // methoden
        public override Object Copy()
        {
            return (new DhGeAfrondingen(this));
        }

        public override void Dump()
        {
            Console.Write("Object: ");
            Console.WriteLine("DhGeAfrondingen");

            base.Dump();
        }

        // Overschrijf de indexer en de eigenschap Last om het juiste type object terug te krijgen
        public DhGeAfronding this[int Index]
        {
            get { return (DhGeAfronding)base[Index]; }
            set { base[Index] = value; }
        }

        public DhGeAfronding Last
        {
            get { return base.Last; }
            set { base.Last = value; }
        }

        //-----------------------------------------------------------------
        // Overige (corporatie specifieke) functies
        //-----------------------------------------------------------------
        public int IndexOf(DhGePunt Punt)
        {
            for (Int32 i = 0; i < Count; i++)
            {
                // Matching uses point equality; the first rounding at that point wins when several
                // share it.
                if (Punt.Equals(this[i].Punt))
                {
                    return (i);
                }
            }

            return (-1);
        }

        public void OnderzoekSegment(DhGeSegment Segment)
        {
            if (!(Segment is DhGeLijnSegment))
            {
                return;
            }

            // A line may touch rounding points at both ends; each matching rounding is offered the
            // line.
            int i = IndexOf(Segment.BeginPunt);

            if (i >= 0)
            {
                this[i].ZetKandidaat(Segment as DhGeLijnSegment);
            }

            int j = IndexOf(Segment.EindPunt);

            if (j >= 0)
            {
                this[j].ZetKandidaat(Segment as DhGeLijnSegment);
            }

            // Controleer of de afrondingen van beide einden van de lijn horen bij elkaar
            if (i >= 0 && j >= 0)
            {
                DhGeAfronding A1 = this[i];
                DhGeAfronding A2 = this[j];

                // Zet ze alleen als ze nog niet verbonden zijn
                if (A1.VerbondenMet == null && A2.VerbondenMet == null)
                {
                    DhGeRichting StartRichting = Segment.GeefStartRichting();

                    // Controleer of de afrondingen in de richting van de lijn liggen
                    if (StartRichting.Equals(A1.Normaal) || StartRichting.Equals(-A1.Normaal))
                    {
                        if (StartRichting.Equals(A2.Normaal) || StartRichting.Equals(-A2.Normaal))
                        {
                            A1.VerbondenMet = A2;
                            A2.VerbondenMet = A1;
                        }
                    }
                }
            }
        }

    }

}
