/*
 * Event argument objects handed to grid handlers, each carrying the active row and column plus the
 * selection mode, the chosen indices or a proposed new value. Selection and validation each have a
 * read-only base and a subclass that adds a settable Cancel flag; the selection subclass also lets
 * a handler replace the index list. All constructors are internal, so only code in this assembly
 * creates these objects.
 */
using System.Collections.Generic;

namespace DhGrid {
    /// <summary>
    /// Geeft aan welke acties bij activatie van de cel worden uitgevoerd
    /// </summary>
    public class GridActivatieArgs {
        private readonly SelectieModi mSelectieModus;

        private readonly int mActieveRij = -1;
        private readonly int mActieveKolom = -1;
        /// <summary>
        /// Supplied by the creator; records whether the activated cell lies inside the current
        /// selection.
        /// </summary>
        private readonly bool mInSelectie;

        public SelectieModi SelectieModus { get { return mSelectieModus; } }

        public int ActieveRij { get { return mActieveRij; } }

        public int ActieveKolom { get { return mActieveKolom; } }

        public bool InSelectie {
            get { return mInSelectie; }
        }

        internal GridActivatieArgs(SelectieModi SelectieModus, int ActieveRij, int ActieveKolom, bool InSelectie) {
            mSelectieModus = SelectieModus;
            mActieveRij = ActieveRij;
            mActieveKolom = ActieveKolom;
            mInSelectie = InSelectie;
        }
    }

    /// <summary>
    /// Geeft de geselecteerde regels aan
    /// </summary>
    public class GridSelectieArgs {
        private readonly SelectieModi mSelectieModus;

        /// <summary>
        /// Protected so the cancellable subclass can replace the list. It holds the caller's own
        /// list, not a copy, so any change a handler makes to it is seen by the code that raised
        /// the event.
        /// </summary>
        protected List<int> mIndices;

        private readonly int mActieveRij = -1;
        private readonly int mActieveKolom = -1;

        /// <summary>
        /// Betreft rijen of kolommen
        /// </summary>
        public SelectieModi SelectieModus { get { return mSelectieModus; } }

        /// <summary>
        /// De index van de rijen of kolommen
        /// </summary>
        public List<int> Indices {
            get { return mIndices; }
        }

        public int ActieveRij { get { return mActieveRij; } }

        public int ActieveKolom { get { return mActieveKolom; } }

        internal GridSelectieArgs(SelectieModi SelectieModus, List<int> Indices, int ActieveRij, int ActieveKolom) {
            mSelectieModus = SelectieModus;
            mIndices = Indices;
            mActieveRij = ActieveRij;
            mActieveKolom = ActieveKolom;
        }
    }

    /// <summary>
    /// Geeft de rijen of de kolommen aan van de te annuleren selectie
    /// </summary>
    public class GridSelectieCancelArgs : GridSelectieArgs {
        private bool mCancel;

        /// <summary>
        /// Hides the base property to add a setter. Both read the same field, so a list assigned
        /// here is also what a GridSelectieArgs reference returns, although only this type exposes
        /// the setter.
        /// </summary>
        public new List<int> Indices {
            get { return mIndices; }
            set { mIndices = value; }
        }

        /// <summary>
        /// Starts false, the default for a bool field, and changes only when a handler sets it.
        /// </summary>
        public bool Cancel {
            get { return mCancel; }
            set { mCancel = value; }
        }

        internal GridSelectieCancelArgs(SelectieModi SelectieModus, List<int> Indices, int ActieveRij, int ActieveKolom) : base(SelectieModus, Indices, ActieveRij, ActieveKolom) { }
    }

    public class GridValidatieArgs {
        private readonly int mActieveRij = -1;
        private readonly int mActieveKolom = -1;

        private object mNieuweWaarde;

        /// <summary>
        /// Read-only and typed as object, so a handler gets the proposed value untyped and may
        /// receive null, since the constructor does not check it.
        /// </summary>
        public object NieuweWaarde { get { return mNieuweWaarde; } }

        public int ActieveRij { get { return mActieveRij; } }

        public int ActieveKolom { get { return mActieveKolom; } }

        internal GridValidatieArgs(object NieuweWaarde, int ActieveRij, int ActieveKolom) {
            mNieuweWaarde = NieuweWaarde;
            mActieveRij = ActieveRij;
            mActieveKolom = ActieveKolom;
        }
    }

    /// <summary>
    /// Geeft aan of de validatie kan doorgaan
    /// </summary>
    public class GridValidatieCancelArgs : GridValidatieArgs {
        private bool mCancel;

        public bool Cancel {
            get { return mCancel; }
            set { mCancel = value; }
        }

        internal GridValidatieCancelArgs(object NieuweWaarde, int ActieveRij, int ActieveKolom) : base(NieuweWaarde, ActieveRij, ActieveKolom) { }
    }

    public class GridVeranderingArgs {
        private readonly int mActieveRij = -1;
        private readonly int mActieveKolom = -1;

        public int ActieveRij { get { return mActieveRij; } }

        public int ActieveKolom { get { return mActieveKolom; } }

        internal GridVeranderingArgs(int ActieveRij, int ActieveKolom) {
            mActieveRij = ActieveRij;
            mActieveKolom = ActieveKolom;
        }
    }
}
