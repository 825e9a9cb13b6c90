/*
 * Defines an abstract grid that presents data as records and fields over the row-and-column grid
 * of DhBasisGrid, with subclasses deciding how record and field indices map to rows and columns.
 * The mapping pair VanRecordVeldIndicesNaarRijKolomIndices and
 * VanRijKolomIndicesNaarRecordVeldIndices is the hinge: data reads, edit-state checks, ending
 * edits and scrolling all convert record/field indices to a cell and then call the base grid.
 * Records are inserted by resolving a cell kind for every field first, taking caller-supplied
 * kinds for fields whose kind is Variabel. Tags on fields and records support searching in either
 * direction.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;

namespace DhGrid
{
    public abstract class DhVeldRecordGrid : DhBasisGrid
    {
        /// <summary>
        /// Orientation flag read by HaalTitelData: true means fields run along columns, so titles
        /// sit in row 0; false means they run along rows, so titles sit in column 0. Being
        /// readonly, it can only be set by a constructor.
        /// </summary>
        protected readonly bool mVeldenInKolommen = true;

        public DhVeldRecordGrid()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Chaining to this() runs InitializeComponent before the orientation is stored.
        /// </summary>
        public DhVeldRecordGrid(bool VeldenInKolommen) : this()
        {
            mVeldenInKolommen = VeldenInKolommen;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private System.ComponentModel.Container components;

        private void InitializeComponent()
        { }

        [Browsable(false)]
        public abstract int AantalVelden { get; }

        [Browsable(false)]
        public abstract int AantalRecords { get; }

        public abstract CelSoorten GeefCelSoort(int VeldIndex);

        public abstract void VanRijKolomIndicesNaarRecordVeldIndices(int Rij, int Kolom, out int VeldIndex, out int RecordIndex);

        public abstract void VanRecordVeldIndicesNaarRijKolomIndices(int RecordIndex, int VeldIndex, out int Rij, out int Kolom);

        public abstract int InsertVeld(
            int VeldIndex,
            string Titel,
            CelSoorten VeldSoort,
            bool Wijzigbaar,
            object VeldTag);

        public abstract int InsertVeld(
            int VeldIndex,
            string Titel,
            CelSoorten VeldSoort,
            bool Wijzigbaar,
            bool Sorteerbaar,
            object VeldTag);

        /// <summary>
        /// Appends by inserting at index AantalVelden, one past the last field, so the result is
        /// whatever InsertVeld returns for an end position.
        /// </summary>
        public int AddVeld(
            string Titel,
            CelSoorten CelSoort,
            bool Wijzigbaar,
            object VeldTag)
        {
            return InsertVeld(AantalVelden, Titel, CelSoort, Wijzigbaar, VeldTag);
        }

        public int AddVeld(
            string Titel,
            CelSoorten CelSoort,
            bool Wijzigbaar,
            bool Sorteerbaar,
            object VeldTag)
        {
            return InsertVeld(AantalVelden, Titel, CelSoort, Wijzigbaar, Sorteerbaar, VeldTag);
        }

        public abstract void RemoveVeld(int VeldIndex);

        public abstract void RemoveVelden(int StartVeldIndex, int Aantal);

        /// <summary>
        /// Passes an empty list of extra kinds, so this succeeds only when no field reports
        /// Variabel; otherwise the overload below returns -1.
        /// </summary>
        public int InsertRecord(int RecordIndex, object RecordTag)
        {
            List<CelSoorten> OnbekendeCelSoortenVanCellen = new List<CelSoorten>(0);
            return InsertRecord(RecordIndex, OnbekendeCelSoortenVanCellen, RecordTag);
        }

        /// <summary>
        /// Builds one cell kind per field: fixed kinds come from GeefCelSoort, and each Variabel
        /// field takes the next unused entry of OnbekendeCelSoortenVanCellen in order. Example:
        /// with fields 1 and 3 Variabel and a list [A, B], field 1 gets A and field 3 gets B; a
        /// list of only [A] makes field 3 run out and the method returns -1 without inserting
        /// anything. Entries beyond the number of Variabel fields are ignored.
        /// </summary>
        public int InsertRecord(int RecordIndex,
            List<CelSoorten> OnbekendeCelSoortenVanCellen,
            object RecordTag)
        {
            int aantalVelden = AantalVelden;

            List<CelSoorten> CelSoortenVanCellen = new List<CelSoorten>(aantalVelden);

            int veldIndex = 0;
            int onbekendeCelSoortIndex = 0;

            for (; veldIndex < aantalVelden; veldIndex++)
            {
                CelSoorten celSoort = GeefCelSoort(veldIndex);
                if (celSoort == CelSoorten.Variabel)
                {
                    if ((onbekendeCelSoortIndex < OnbekendeCelSoortenVanCellen.Count) &&
                        (onbekendeCelSoortIndex < OnbekendeCelSoortenVanCellen.Count))
                    {
                        celSoort = OnbekendeCelSoortenVanCellen[onbekendeCelSoortIndex++];
                    }
                    else
                    {
                        return -1;
                    }
                }
                CelSoortenVanCellen.Add(celSoort);
            }

            // The complete kind list, with exactly AantalVelden entries, goes to the subclass,
            // which does the actual insertion.
            return InsertRecord(RecordIndex, RecordTag, CelSoortenVanCellen);
        }

        protected abstract int InsertRecord(int RecordIndex, object RecordTag,
            List<CelSoorten> AlleCelSoortenVanCellen);

        /// <summary>
        /// Appends at index AantalRecords, after the last record.
        /// </summary>
        public int AddRecord(object RecordTag)
        {
            return InsertRecord(AantalRecords, RecordTag);
        }

        public int AddRecord(List<CelSoorten> CelSoortenVanCellen, object RecordTag)
        {
            return InsertRecord(AantalRecords, CelSoortenVanCellen, RecordTag);
        }

        public abstract void RemoveRecord(int RecordIndex);

        public abstract void RemoveRecords(int StartRecordIndex, int Aantal);

        /// <summary>
        /// Returns null when either index is out of range; otherwise the cell's tag, which must be
        /// an IData or null, since any other tag type makes the cast throw InvalidCastException.
        /// </summary>
        public IData HaalData(int RecordIndex, int VeldIndex)
        {
            // Retourneert null indien geen logische Data aanwezig.

            if ((RecordIndex < 0) || (RecordIndex >= AantalRecords)) { return null; }
            if ((VeldIndex < 0) || (VeldIndex >= AantalVelden)) { return null; }

            int Rij;
            int Kolom;
            VanRecordVeldIndicesNaarRijKolomIndices(RecordIndex, VeldIndex, out Rij, out Kolom);

            return (IData)GeefTag(Rij, Kolom);
        }

        /// <summary>
        /// Builds one entry per field, in field order, so the list length always equals
        /// AantalVelden; if RecordIndex is out of range every entry is null.
        /// </summary>
        public List<IData> HaalData(int RecordIndex)
        {
            int aantalVelden = AantalVelden;
            List<IData> Resultaat = new List<IData>(aantalVelden);

            for (int VeldIndex = 0; VeldIndex < aantalVelden; VeldIndex++)
            {
                Resultaat.Add(HaalData(RecordIndex, VeldIndex));
            }

            return Resultaat;
        }

        public TitelData HaalTitelData(int VeldIndex)
        {
            // Retourneert null indien geen logische Data aanwezig.

            if ((VeldIndex < 0) || (VeldIndex >= AantalVelden)) { return null; }

            int Rij;
            int Kolom;
            // Record index -1 stands for the title position; only the field's coordinate from this
            // call is kept, because the other coordinate is forced to 0 below.
            VanRecordVeldIndicesNaarRijKolomIndices(-1, VeldIndex, out Rij, out Kolom);
            if (mVeldenInKolommen)
            {
                Rij = 0;
            }
            else
            {
                Kolom = 0;
            }

            return (TitelData)GeefTag(Rij, Kolom);
        }

        /// <summary>
        /// With Omgekeerd false the scan runs from field 0 upward, otherwise from the last field
        /// downward, so it returns the first or the last matching index. On zero fields the loop
        /// condition fails at once (0 &lt;= -1 or -1 &gt;= 0) and -1 is returned. Matching uses
        /// ZoekTag.Equals, so ZoekTag must not be null.
        /// </summary>
        public int ZoekVeldTag(object ZoekTag, bool Omgekeerd)
        {
            // Retourneert -1 indien niet gevonden, anders VeldIndex

            int aantalVelden = AantalVelden;

            int Eerste = 0;
            int Laatste = 0;

            if (!Omgekeerd)
            {
                Laatste = aantalVelden - 1;
            }
            else
            {
                Eerste = aantalVelden - 1;
            }

            for (int VeldIndex = Eerste; (!Omgekeerd) ? (VeldIndex <= Laatste) : (VeldIndex >= Laatste); (VeldIndex) += (!Omgekeerd) ? +1 : -1)
            {
                if (ZoekTag.Equals(GeefVeldTag(VeldIndex)))
                {
                    return VeldIndex;
                }
            }
            return -1;
        }

        /// <summary>
        /// Same scan as ZoekVeldTag but over record tags via GeefRecordTag: forward finds the
        /// lowest matching record index, reverse the highest, and an empty grid yields -1.
        /// </summary>
        public int ZoekRecordTag(object ZoekTag, bool Omgekeerd)
        {
            // Retourneert -1 indien niet gevonden, anders RecordIndex

            int aantalRecords = AantalRecords;

            int Eerste = 0;
            int Laatste = 0;

            if (!Omgekeerd)
            {
                Laatste = aantalRecords - 1;
            }
            else
            {
                Eerste = aantalRecords - 1;
            }

            for (int RecordIndex = Eerste; (!Omgekeerd) ? (RecordIndex <= Laatste) : (RecordIndex >= Laatste); (RecordIndex) += (!Omgekeerd) ? +1 : -1)
            {
                if (ZoekTag.Equals(GeefRecordTag(RecordIndex)))
                {
                    return RecordIndex;
                }
            }
            return -1;
        }

        public abstract void ZetVeldTag(int VeldIndex, object VeldTag);

        public abstract object GeefVeldTag(int VeldIndex);

        public abstract void ZetRecordTag(int RecordIndex, object RecordTag);

        public abstract object GeefRecordTag(int RecordIndex);

        /// <summary>
        /// Per-cell check: false for out-of-range indices or a cell without IData tag, otherwise
        /// the Wijzigbaar flag stored on that cell's data.
        /// </summary>
        protected bool IsWijzigbaar(int RecordIndex, int VeldIndex)
        {
            // Retourneert false indien geen logische Data aanwezig.

            if ((RecordIndex < 0) || (RecordIndex >= AantalRecords)) { return false; }
            if ((VeldIndex < 0) || (VeldIndex >= AantalVelden)) { return false; }

            int Rij;
            int Kolom;
            VanRecordVeldIndicesNaarRijKolomIndices(RecordIndex, VeldIndex, out Rij, out Kolom);

            IData data = (IData)GeefTag(Rij, Kolom);
            if (data == null) { return false; }

            return data.Wijzigbaar;
        }

        /// <summary>
        /// Per-field editability, left to the subclass, separate from the per-cell check above.
        /// </summary>
        public abstract bool IsWijzigbaar(int VeldIndex);

        /// <summary>
        /// No range check is done here; the indices are translated by the subclass mapping and
        /// passed straight to the base implementation.
        /// </summary>
        protected void BeeindigBewerking(int RecordIndex, int VeldIndex, bool WijzigingNegeren)
        {
            // Zorgt dat de editor gesloten wordt, de grid heeft focus en eventueel de wijziging genegeerd wordt.
            // De Grid moet worden opgenomen als Control (meestal op de Form), geintegreerd, toegelaten en niet ReadOnly.

            int Rij;
            int Kolom;
            VanRecordVeldIndicesNaarRijKolomIndices(RecordIndex, VeldIndex, out Rij, out Kolom);

            base.BeeindigBewerking(Rij, Kolom, WijzigingNegeren);
        }

        /// <summary>
        /// Out-of-range indices are ignored silently instead of scrolling; valid ones are converted
        /// to a row and column for the base grid.
        /// </summary>
        public void ScrollInBeeld(int RecordIndex, int VeldIndex)
        {
            // Zet de grid op tenminste de opgegeven positie.

            if ((RecordIndex < 0) || (RecordIndex >= AantalRecords)) { return; }
            if ((VeldIndex < 0) || (VeldIndex >= AantalVelden)) { return; }

            int Rij;
            int Kolom;
            VanRecordVeldIndicesNaarRijKolomIndices(RecordIndex, VeldIndex, out Rij, out Kolom);

            base.ScrollInBeeld(Rij, Kolom);
        }
    }
}
