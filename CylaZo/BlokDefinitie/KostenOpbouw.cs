/*
 * Builds a tree of cost results and reduces it to one-time and recurring totals per cost category.
 * Each KostenOpbouw node holds its own cost line results and its child nodes. TotaalPerCategorie
 * converts each line through GeefKosten, recurses into the children and merges the results by
 * category with TelOp. Each KostenRegelResultaat fixes its amounts when it is constructed.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace CylaZo.BlokDefinitie
{
    public class KostenOpbouw
    {
        public Element Element { get; private set; }

        public List<KostenOpbouw> SubKosten
        {
            get { return mSubKosten; }
            private set { mSubKosten = value; }
        }

        private List<KostenOpbouw> mSubKosten = new List<KostenOpbouw>();

        public List<KostenRegelResultaat> Kosten
        {
            get { return mKosten; }
            private set { mKosten = value; }
        }

        private List<KostenRegelResultaat> mKosten = new List<KostenRegelResultaat>();

        /// <summary>
        /// Both sequences are copied with ToList, so later changes to the passed-in sequences do
        /// not reach this node; a null sequence makes ToList throw.
        /// </summary>
        public KostenOpbouw(Element element, IEnumerable<KostenRegelResultaat> kosten, IEnumerable<KostenOpbouw> subKosten)
        {
            Element = element;
            this.Kosten = kosten.ToList();
            this.SubKosten = subKosten.ToList();
        }

        /// <summary>
        /// Works bottom-up: each child returns its merged per-category totals, which are
        /// concatenated with this node's line totals and grouped on KostenCategorie equality, so
        /// each category appears once. Example: own lines (10, 0) and (0, 4) in category A plus a
        /// child totaling (5, 3) in A yield one A entry of (15, 7). With no lines and no children
        /// the list is empty.
        /// </summary>
        public List<KostenOpbouwTotaal> TotaalPerCategorie()
        {
            // Totalen van de eigen kosten
            var eigenTotalen = Kosten.Select((kosten) => kosten.GeefKosten()).ToList();

            // Totalen van de subkosten
            var subTotalen = SubKosten.SelectMany((subKosten) => subKosten.TotaalPerCategorie()).ToList();

            // Aggregeer tot een lijst van KostenOpbouwTotaal
            var result =
                eigenTotalen.Concat(subTotalen)
                    .GroupBy(totaal => totaal.KostenCategorie)
                    .Select(TelOp)
                    .ToList();

            return result;
        }

        private KostenOpbouwTotaal GeefKostenCategorie(KostenCategorie categorie)
        {
            // Recomputes the whole tree on every call and returns a zero total in the requested
            // category when no entry matches, so the result is never null.
            return TotaalPerCategorie().FirstOrDefault(totaal => totaal.KostenCategorie.Equals(categorie)) ?? new KostenOpbouwTotaal(0, 0, categorie);
        }

        /// <summary>
        /// Telt twee of meer KostenOpbouwTotaal's bij elkaar op, gebruikmakendmet LINQ.
        /// </summary>
        /// <param name="totalen">Totalen om op te tellen</param>
        /// <returns>Resulterend KostenOpbouwTotaal</returns>
        private static KostenOpbouwTotaal TelOp(IEnumerable<KostenOpbouwTotaal> totalen)
        {
            // The category comes from the first element, which exists because GroupBy never yields
            // an empty group and every element shares the group's key.
            return new KostenOpbouwTotaal(totalen.Select((totaal) => totaal.EenmaligeKosten).Sum(), totalen.Select((totaal) => totaal.TerugkerendeKosten).Sum(), totalen.First().KostenCategorie);
        }
    }

    public class KostenOpbouwTotaal
    {
        public double EenmaligeKosten { get; }

        public double TerugkerendeKosten { get; }

        public KostenCategorie KostenCategorie { get; }

        public KostenOpbouwTotaal(double eenmaligeKosten, double terugkerendeKosten, KostenCategorie kostenCategorie)
        {
            EenmaligeKosten = eenmaligeKosten;
            TerugkerendeKosten = terugkerendeKosten;
            KostenCategorie = kostenCategorie;
        }

        public KostenOpbouwTotaal Plus(KostenOpbouwTotaal totaal)
        {
            // Only totals of the same category can be added; the sum is a new instance and both
            // operands stay unchanged.
            if(!totaal.KostenCategorie.Equals(this.KostenCategorie))
            {
                throw new OptellingVanKostenMetVerschillendeCategorieException();
            }
            return new KostenOpbouwTotaal(this.EenmaligeKosten + totaal.EenmaligeKosten, this.TerugkerendeKosten + totaal.TerugkerendeKosten, this.KostenCategorie);
        }
    }

    public class KostenRegelResultaat
    {
        public NieuweKostenRegel KostenRegel { get; }

        public double Kosten { get; }

        public double AlternatieveKosten { get; }

        public HoeveelheidMetEenheid Hoeveelheid { get; }

        public double Eenheidsprijs { get; }

        public double AlternatieveEenheidsprijs { get; }

        public KostenRegelResultaat(NieuweKostenRegel kostenRegel, HoeveelheidMetEenheid hoeveelheid, double eenheidsPrijs,
            double alternatieveEenheidsPrijs)
        {
            KostenRegel = kostenRegel;
            Hoeveelheid = hoeveelheid;
            Eenheidsprijs = eenheidsPrijs;
            AlternatieveEenheidsprijs = alternatieveEenheidsPrijs;
            // Example: a quantity of 4 at unit price 2.5 gives Kosten 10, and an alternative unit
            // price of 3 gives AlternatieveKosten 12.
            Kosten = hoeveelheid.Hoeveelheid*eenheidsPrijs;
            AlternatieveKosten = hoeveelheid.Hoeveelheid * alternatieveEenheidsPrijs;
        }

        public KostenOpbouwTotaal GeefKosten()
        {
            // The category is matched by its index in BeschikbareKostenCategorieen. Indices 0 and
            // 2 book Kosten as one-time, and 1, 4 and 5 book it as recurring. Index 3 books
            // AlternatieveKosten as one-time and Kosten as recurring, so with the numbers above it
            // gives (12, 10). Any other category throws NietOndersteundeKostenCategorieException.
            if (KostenRegel.KostenCategorie.Equals(KostenRegelBase.BeschikbareKostenCategorieen[0]))
            {
                return new KostenOpbouwTotaal(Kosten, 0, KostenRegel.KostenCategorie);
            }
            else if (KostenRegel.KostenCategorie.Equals(KostenRegelBase.BeschikbareKostenCategorieen[1]))
            {
                return new KostenOpbouwTotaal(0, Kosten, KostenRegel.KostenCategorie);
            }
            else if (KostenRegel.KostenCategorie.Equals(KostenRegelBase.BeschikbareKostenCategorieen[2]))
            {
                return new KostenOpbouwTotaal(Kosten, 0, KostenRegel.KostenCategorie);
            }
            else if (KostenRegel.KostenCategorie.Equals(KostenRegelBase.BeschikbareKostenCategorieen[3]))
            {
                return new KostenOpbouwTotaal(AlternatieveKosten, Kosten, KostenRegel.KostenCategorie );
            }
            else if (KostenRegel.KostenCategorie.Equals(KostenRegelBase.BeschikbareKostenCategorieen[4]))
            {
                return new KostenOpbouwTotaal(0, Kosten, KostenRegel.KostenCategorie);
            }
            else if (KostenRegel.KostenCategorie.Equals(KostenRegelBase.BeschikbareKostenCategorieen[5]))
            {
                return new KostenOpbouwTotaal(0, Kosten, KostenRegel.KostenCategorie);
            }
            else
            {
                throw new NietOndersteundeKostenCategorieException();
            }
        }
    }

    public class NietOndersteundeKostenCategorieException : Exception
    {
        public NietOndersteundeKostenCategorieException() : base()
        {
            
        }
    }

    public class OptellingVanKostenMetVerschillendeCategorieException : Exception
    {
        public OptellingVanKostenMetVerschillendeCategorieException() : base()
        {

        }
    }
}
