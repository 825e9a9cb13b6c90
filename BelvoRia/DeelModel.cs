/*
 * Wraps a non-empty set of geometry elements, given either as a DhGe3DModel or as a bare element
 * collection, and lets callers pick a scale, element filter and display filter for it. Changing
 * any of these records a generation request in two flags and raises SchaalVeranderd or
 * FilteringVeranderd. Whoever regenerates reads IsGeneratieNodig and IsVolledigeGeneratieNodig and
 * then calls ResetVerzoekGeneratie. Bounding boxes, overall and per scale, are computed on first
 * request and then cached; the per-scale lookup substitutes the fixed scale unless forced.
 */
using System;
using System.Collections.Generic;
using DhGeometrie;
using DhGeometrieTolk;
using FenleRex;

namespace BelvoRia
{
    public class DeelModel
    {
        /// <summary>
        /// Exactly one of mModel and mModelZonderOuder is set, by whichever constructor ran; every
        /// method that reads the elements branches on mModel being null.
        /// </summary>
        private readonly DhGe3DModel mModel;
        private readonly ICollection<DhGeElement> mModelZonderOuder;

        /// <summary>
        /// Lazily filled caches: mSchaalBoundingBox holds one slot per scale index, and each slot
        /// is filled on its first request.
        /// </summary>
        private DhGeBoundingBox mBoundingBox;
        private DhGeBoundingBox[] mSchaalBoundingBox;

        private int? mSchaal;
        private ElementFilters? mElementFilter;
        private WeergaveFilters? mWeergaveFilter;
        private object mTag;

        /// <summary>
        /// A full request stays recorded until ResetVerzoekGeneratie, even when later requests are
        /// partial.
        /// </summary>
        private bool mIsGeneratieNodig;
        private bool mIsVolledigeGeneratieNodig;

        internal ICollection<DhGeElement> Model
        {
            get
            {
                if (mModel != null)
                    return mModel;
                return mModelZonderOuder;
            }
        }
        public int? Schaal
        {
            get
            {
                return mSchaal;
            }
            set
            {
                // A value outside 0 to DhGeSchaalSet.MaxAantal - 1 is ignored without error. Null
                // clears the fixed scale and, because it differs from a set scale, also triggers
                // regeneration.
                if (value == null || (value.Value >= 0 && value.Value < DhGeSchaalSet.MaxAantal))
                {
                    if (value != mSchaal)
                    {
                        mSchaal = value;
                        VerzoekGeneratie();
                        OnSchaalVeranderd();
                    }
                }
            }
        }
        public ElementFilters? ElementFilter
        {
            get
            {
                return mElementFilter;
            }
            set
            {
                if (value != mElementFilter)
                {
                    mElementFilter = value;
                    VerzoekGeneratie(false); // vraagt geen volledige (her)generatie aan.
                    OnFilteringVeranderd();
                }
            }
        }
        public WeergaveFilters? WeergaveFilter
        {
            get
            {
                return mWeergaveFilter;
            }
            set
            {
                if (value != mWeergaveFilter)
                {
                    mWeergaveFilter = value;
                    // Unlike ElementFilter, a change of display filter requests a full
                    // regeneration.
                    VerzoekGeneratie();
                    OnFilteringVeranderd();
                }
            }
        }
        public object Tag
        {
            get
            {
                return mTag;
            }
            set
            {
                mTag = value;
            }
        }
        internal bool IsGeneratieNodig
        {
            get
            {
                return mIsGeneratieNodig;
            }
        }
        internal bool IsVolledigeGeneratieNodig
        {
            get
            {
                return mIsVolledigeGeneratieNodig;
            }
        }

        internal event Action SchaalVeranderd;
        internal event Action FilteringVeranderd;

        /// <summary>
        /// Null or empty input throws ArgumentException, so a constructed instance always has at
        /// least one element.
        /// </summary>
        public DeelModel(DhGe3DModel Model)
        {
            if (Model == null || Model.Count == 0)
                throw new ArgumentException("Geen model aangeleverd.");
            mModel = Model;
        }

        public DeelModel(ICollection<DhGeElement> Model)
        {
            if (Model == null || Model.Count == 0)
                throw new ArgumentException("Geen model aangeleverd.");
            mModelZonderOuder = Model;
        }

        public DhGeBoundingBox GeefBoundingBox()
        {
            if (mBoundingBox == null)
            {
                if (mModel != null)
                    mBoundingBox = mModel.BoundingBox;
                else
                {
                    // Without a parent model the box is the union of every element's box, starting
                    // from an empty DhGeBoundingBox.
                    mBoundingBox = new DhGeBoundingBox();
                    foreach (var e in mModelZonderOuder)
                    {
                        mBoundingBox.Verenig(e.BoundingBox);
                    }
                }
            }
            return mBoundingBox;
        }

        public DhGeBoundingBox GeefBoundingBox(int Schaal, bool Forceer = false)
        {
            if (Schaal < 0 && Schaal > DhGeSchaalSet.MaxAantal - 1)
                throw new ArgumentOutOfRangeException("Schaal is buiten bereik.");
            // A fixed scale overrides the requested one unless Forceer is true. For example, with
            // mSchaal 2, GeefBoundingBox(5) returns the scale-2 box and GeefBoundingBox(5, true)
            // returns the scale-5 box.
            if (mSchaal != null && !Forceer)
                Schaal = mSchaal.Value;

            if (mSchaalBoundingBox == null)
            {
                mSchaalBoundingBox = new DhGeBoundingBox[DhGeSchaalSet.MaxAantal];
            }
            if (mSchaalBoundingBox[Schaal] == null)
            {
                if (mModel != null)
                    mSchaalBoundingBox[Schaal] = mModel.GeefBoundingBox(Schaal);
                else
                {
                    var lBb = new DhGeBoundingBox();
                    foreach (var e in mModelZonderOuder)
                    {
                        // Only elements present at this scale contribute; if none are, the cached
                        // result is an empty box.
                        if (e.SchaalSet[Schaal])
                        {
                            lBb.Verenig(e.GeefBoundingBox(Schaal));
                        }
                    }
                    mSchaalBoundingBox[Schaal] = lBb;
                }
            }
            return mSchaalBoundingBox[Schaal];
        }

        private void OnSchaalVeranderd()
        {
            if (SchaalVeranderd != null)
            {
                SchaalVeranderd();
            }
        }

        private void OnFilteringVeranderd()
        {
            if (FilteringVeranderd != null)
            {
                FilteringVeranderd();
            }
        }

        internal void VerzoekGeneratie(bool Volledig = true)
        {
            mIsGeneratieNodig = true;
            // OR-ing keeps an earlier full request: VerzoekGeneratie() followed by
            // VerzoekGeneratie(false) leaves both flags true.
            mIsVolledigeGeneratieNodig |= Volledig;
        }

        internal void ResetVerzoekGeneratie()
        {
            mIsGeneratieNodig = false;
            mIsVolledigeGeneratieNodig = false;
        }
    }
}
