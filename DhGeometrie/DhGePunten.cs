using System;
using System.Collections;
using System.IO;
using System.Text;
using System.Collections.Generic;
using LorsaLin;
using System.Runtime.InteropServices;

namespace DhGeometrie
{
    /// <summary>
    /// Array van DhGePunten.
    /// </summary>
    [Guid("CCB23B4B-40E9-4401-A233-46FC6187D9F0")]
    [ClassInterface(ClassInterfaceType.None)]
    public class DhGePunten : DhGeObjecten<DhGePunt>, IDhGeometrie.IDhGePunten
    {
        // 024 adds a point with +=
        public static DhGePunten operator +(DhGePunten Punten, DhGePunt Punt) { Punten.Add(Punt); return Punten; }

        #region Constructoren

        /// <summary>
        /// Constructor.
        /// </summary>
        public DhGePunten()
            : base()
        {
        }

        /// <summary>
        /// Copy constructor.
        /// </summary>
        /// <param name="Objecten"></param>
        public DhGePunten(DhGePunten Objecten)
            : base(Objecten)
        {
        }

        /// <summary>
        /// Constructor voor compatibiliteit met oude code.
        /// </summary>
        /// <param name="PuntenLijst">ArrayList van DhGePunt.</param>
        public DhGePunten(ArrayList PuntenLijst)
        {
            // Each element is cast with 'as', so an entry that is not a DhGePunt is added as null
            // rather than throwing here.
            for (int i = 0; i < PuntenLijst.Count; i++)
            {
                DhGePunt Punt = PuntenLijst[i] as DhGePunt;
                Add(Punt);
            }
        }

        /// <summary>
        /// Constructor die d.m.v. een deferred execution lijst van punten een
        /// puntenarray opbouwt.
        /// </summary>
        /// <param name="punten">Een deferred execution lijst met punten.</param>
        public DhGePunten(IEnumerable<DhGePunt> punten)
        {
            // AddRange enumerates the sequence once, so a deferred query runs at this point and
            // any later change to its source is not reflected.
            AddRange(punten);
        }

        /// <summary>
        /// Constructor die een vector aanlegt met een bepaalde aantal posities.
        /// </summary>
        /// <param name="Aantal">Aantal posities in de vector.</param>
        public DhGePunten(int Aantal)
            : base(Aantal)
        {
        }

        #endregion

        #region Geerfd van DhGeObject

        /// <summary>
        /// Geeft de naam van het type.
        /// </summary>
        public override string TypeNaam
        {
            get
            {
                return "Punten";
            }
        }

        /// <summary>
        /// Maak een volledige kopie van een object.
        /// </summary>
        /// <returns>De kopie.</returns>
        public override object Copy()
        {
            return new DhGePunten(this);
        }

        /// <summary>
        /// Schrijft object naar de Bestand.
        /// </summary>
        /// <param name="Bestand"></param>
        public override void Write(BinaryWriter Bestand)
        {
            int i, n;
            int Versie = 1;
            Bestand.Write(Versie);
            n = Count;
            Bestand.Write(n);
            // A DhGeRichting derives from DhGePunt, so it could slip into the list; writing one
            // would put an extra version field into the stream that Read does not expect, hence
            // the check.
            for (i = 0; i < Count; i++)
            {
                // The count is already written when this throws, so a failure leaves a partial
                // record in the stream.
                if ((this[i] as DhGeRichting) != null)
                {
                    throw new DhException("Kan geen richting schrijven in een punten array");
                }
                this[i].Write(Bestand);
            }
        }

        /// <summary>
        /// Leest object van de Bestand.
        /// </summary>
        /// <param name="Bestand"></param>
        public override void Read(BinaryReader Bestand)
        {
            int Versie;
            Versie = Bestand.ReadInt32();
            // Only version 1 is accepted; any other value aborts before the list is touched.
            if ((Versie < 1) || (Versie > 1))
            {
                throw new DhException("Versienummer bij lezen van DhGePunten onjuist");
            }
            if (Versie >= 1)
            {
                // Clear runs only after the version check passes, so a bad version leaves the
                // existing points intact.
                Clear();
                int n = Bestand.ReadInt32();
                for (int i = 0; i < n; i++)
                {
                    // Elements are always read back as plain DhGePunt, matching the rule that
                    // Write refuses directions.
                    DhGePunt Punt = new DhGePunt();
                    Punt.Read(Bestand);
                    Add(Punt);
                }
            }
        }

        /// <summary>
        /// Dump inhoud van een object (t.b.v. debugging).
        /// </summary>
        public override void Dump()
        {
            Console.Write("Object: ");
            Console.WriteLine("DhGePunten");
            base.Dump();
        }


        /// <summary>
        /// Accessor functie voor de indexer, ten behoeve van type safety.
        /// </summary>
        public new DhGePunt this[int Index]
        {
            get
            {
                return (DhGePunt)base[Index];
            }
            set
            {
                // The setter applies the same no-direction rule as PreProcessOnUpdate, because
                // direct index assignment bypasses that hook.
                if (value as DhGeRichting != null)
                    throw new DhException("Kan geen richting toekennen in een puntenarray");
                base[Index] = value;
            }
        }

        /// <summary>
        /// Controleert dat er geen richting aan de puntenarray wordt toegevoegd.
        /// </summary>
        protected override void PreProcessOnUpdate(DhGePunt Waarde)
        {
            if (Waarde as DhGeRichting != null)
                throw new DhException("Kan geen richting toevoegen aan een puntenarray");
        }

        /// <summary>
        /// De hier onder volgende functie is bedoeld voor ondersteuning van de "Boomview" functionaliteit
        /// </summary>
        public override string BoomViewerInfo
        {
            get
            {
                var s = new StringBuilder();
                // The first line holds the count, followed by one line per point.
                s.Append(Count);
                for (int i = 0; i < Count; i++)
                {
                    s.AppendLine();
                    s.Append(this[i].BoomViewerInfo);
                }

                return s.ToString();
            }
        }

        #endregion

        #region Speciale functies op punten

        /// <summary>
        /// Berekent het dichtsbijzijnde punt bij het opgegeven punt.
        /// In geval van meerdere dichtsbijzijnde punten wordt de
        /// eerste gevonden oplossing teruggegeven.
        /// </summary>
        /// <param name="Punt">Het punt.</param>
        /// <returns>Index van het dichtstbijzijnde punt.</returns>
        public int GeefDichtstbijzijnde(DhGePunt Punt)
        {
            // An empty list returns -1, so callers must check before indexing.
            if (Count == 0)
            {
                return -1; // FoutInd
            }
            // Squared distances are compared, which gives the same order as true distances without
            // a square root.
            double MinAfst = Punt.Afstand2(this[0]);
            int MinInd = 0;
            for (int i = 1; i < Count; i++)
            {
                double Afst = Punt.Afstand2(this[i]);
                // Strict less-than keeps the first index on ties, as the summary promises.
                if (Afst < MinAfst)
                {
                    MinAfst = Afst;
                    MinInd = i;
                }
            }
            return MinInd;
        }
        #endregion

        #region Berekeningen op de punten

        /// <summary>
        /// Voert een transformatie uit op de punten in de array.
        /// </summary>
        /// <param name="Trans">Transformatie matrix.</param>
        public virtual void Transformeer(DhGeTransformatie Trans)
        {
            // The local copy shadows the property; the count is read once before the loop.
            int Count = this.Count;
            for (int i = 0; i < Count; i++)
            {
                Trans.Transformeer(this[i]);
            }
        }

        /// <summary>
        /// Bepaal de normaal van een vlak, gegeven door een puntenarray.
        /// Als de normaalvector niet kan worden berekend wordt null teruggegeven.
        /// </summary>
        /// <returns>Normaalvector.</returns>
        public DhGeRichting BerekenNormaal()
        {
            int N = Count;
            // Er zijn minimaal 3 punten nodig om een vlak te bepalen.
            if (N < 3)
                return null;
            // Richting van het eerste naar het tweede punt.
            DhGeRichting Norm1 = new DhGeRichting(this[0], this[1]);
            // MaxNorm is the squared length of the first edge; with the next test, |a x b|^2 >
            // |a|^2 |b|^2 tol^2 means sin(angle) > HoekTolerantie, so nearly collinear points are
            // skipped.
            double MaxNorm = Norm1.Lengte2();

            // The first point that is far enough off the line through points 0 and 1 decides the
            // normal; its length is not normalised and its sign follows point order.
            for (int i = 2; i < N; i++)
            {
                DhGeRichting Norm = new DhGeRichting(this[0], this[i]);
                DhGeRichting Vlak = Norm1.UitProduct(Norm);
                if (Vlak.Lengte2() > MaxNorm * Norm.Lengte2() * DhGeRichting.HoekTolerantie2)
                {
                    // Gevonden een goede hoek.
                    return Vlak;
                }
            }
            // Kon geen normaalvector vinden.
            return null;
        }

        /// <summary>
        /// Draait de volgorde van de punten in de array om.
        /// </summary>
        public void DraaiVolgordeOm()
        {
            // A copy is needed because writing in place would overwrite elements not yet read from
            // the other end.
            DhGePunten Temp = new DhGePunten(this);
            for (int i = 0, j = Count - 1; i < Count; i++, j--)
                this[i] = Temp[j];
        }
        /// <summary>
        /// Element-wise comparison in order, using each point's own Equals; a null argument throws
        /// on Count.
        /// </summary>
        public bool Equals(DhGePunten Punten)
        {
            if (Count != Punten.Count) return false;
            for (int i = 0; i < Count; ++i)
                if (!this[i].Equals(Punten[i])) return false;
            return true;
        }

        /// <summary>De x- en y-coördinaten van de punten achter elkaar: x0, y0, x1, y1, ...</summary>
        public double[] ToXYDoubleArray()
        {
            double[] XY = new double[2 * Count];
            for (int i = 0; i < Count; ++i)
            {
                XY[2 * i] = this[i].x;
                XY[2 * i + 1] = this[i].y;
            }
            return XY;
        }
        #endregion
    }
}
