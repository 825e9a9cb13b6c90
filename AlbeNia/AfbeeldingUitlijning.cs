/*
 * Describes how an image is placed in its box: horizontal and vertical alignment, stretching per
 * axis, whether the aspect ratio is kept, and repeating per axis. Values come from the
 * constructors, the setters or the two static presets. ConvertToImageAlign turns the current
 * values into a C1 Preview ImageAlign, and Copy builds a separate instance through the private
 * copy constructor.
 */
using System;
using C1.C1Preview;

namespace AlbeNia
{
    /// <summary>
    /// The debugger shows only the two alignments, so instances that differ only in their stretch,
    /// aspect or repeat flags look the same in the debugger.
    /// </summary>
    [System.Diagnostics.DebuggerDisplay("{DebuggerDisplay}")]
    public class AfbeeldingUitlijning
    {
        /// <summary>
        /// The stretch and repeat flags default to false; aspect ratio is kept by default and the
        /// image is centred both ways.
        /// </summary>
        private Boolean mUitrekkenHorizontaal;
        private Boolean mUitrekkenVerticaal;
        private Boolean mHerhaalHorizontaal;
        private Boolean mHerhaalVerticaal;
        private AfbeeldingUitlijningHorizontaalEnum mHorizontaal = AfbeeldingUitlijningHorizontaalEnum.Midden;
        private AfbeeldingUitlijningVerticaalEnum mVerticaal = AfbeeldingUitlijningVerticaalEnum.Midden;
        private Boolean mBehoudVerhouding = true;


        public AfbeeldingUitlijning() { }
        /// <summary>
        /// Only the two alignments are set here; stretching and repeating stay false and the aspect
        /// ratio stays kept, as the field initialisers give.
        /// </summary>
        public AfbeeldingUitlijning(AfbeeldingUitlijningHorizontaalEnum horizontaal, AfbeeldingUitlijningVerticaalEnum verticaal)
        {
            this.mHorizontaal = horizontaal;
            this.mVerticaal = verticaal;
        }

        /// <summary>
        /// The repeat flags are not copied, so a copy always has HerhaalHorizontaal and
        /// HerhaalVerticaal false.
        /// </summary>
        private AfbeeldingUitlijning(AfbeeldingUitlijning bron)
        {
            mBehoudVerhouding = bron.mBehoudVerhouding;
            mHorizontaal = bron.mHorizontaal;
            mUitrekkenHorizontaal = bron.mUitrekkenHorizontaal;
            mUitrekkenVerticaal = bron.mUitrekkenVerticaal;
            mVerticaal = bron.mVerticaal;
        }

        /// <summary>
        /// For the Gecentreerd preset this yields "Hor:Midden|Ver:Midden".
        /// </summary>
        internal String DebuggerDisplay
        {
            get
            {
                return String.Format("Hor:{0}|Ver:{1}",
                    this.UitlijningHorizontaal,
                    this.UitlijningVerticaal);
            }
        }
        public AfbeeldingUitlijningHorizontaalEnum UitlijningHorizontaal
        {
            get
            {
                return mHorizontaal;
            }
            set
            {
                this.mHorizontaal = value;
            }
        }

        public AfbeeldingUitlijningVerticaalEnum UitlijningVerticaal
        {
            get
            {
                return mVerticaal;
            }
            set
            {
                this.mVerticaal = value;
            }
        }

        /// <summary>
        /// Stretching is set separately for each axis, so an image can fill the width while keeping
        /// its own height.
        /// </summary>
        public Boolean UitrekkenHorizontaal
        {
            get
            {
                return mUitrekkenHorizontaal;
            }
            set
            {
                mUitrekkenHorizontaal = value;
            }
        }
        public Boolean UitrekkenVerticaal
        {
            get
            {
                return mUitrekkenVerticaal;
            }
            set
            {
                mUitrekkenVerticaal = value;
            }
        }

        public Boolean BehoudVerhouding
        {
            get
            {
                return mBehoudVerhouding;
            }
            set
            {
                this.mBehoudVerhouding = value;
            }
        }

        /// <summary>
        /// Repeat flags are set per axis like the stretch flags, and they reach C1 only through
        /// ConvertToImageAlign.
        /// </summary>
        public Boolean HerhaalHorizontaal
        {
            get
            {
                return mHerhaalHorizontaal;
            }
            set
            {
                this.mHerhaalHorizontaal = value;
            }
        }
        public Boolean HerhaalVerticaal
        {
            get
            {
                return mHerhaalVerticaal;
            }
            set
            {
                mHerhaalVerticaal = value;
            }
        }

        /// <summary>
        /// A new instance is returned on every call, so callers can change it without affecting
        /// other users.
        /// </summary>
        public static AfbeeldingUitlijning Gecentreerd
        {
            get
            {
                return new AfbeeldingUitlijning(AfbeeldingUitlijningHorizontaalEnum.Midden, AfbeeldingUitlijningVerticaalEnum.Midden);
            }
        }
        /// <summary>
        /// Like Gecentreerd, this creates a fresh instance on each call, here aligned to the
        /// top-left corner with every other setting at its default.
        /// </summary>
        public static AfbeeldingUitlijning LinksBoven
        {
            get
            {
                return new AfbeeldingUitlijning(AfbeeldingUitlijningHorizontaalEnum.Links, AfbeeldingUitlijningVerticaalEnum.Boven);
            }
        }

        /// <summary>
        /// All flags are passed straight to C1's ImageAlign; the horizontal and vertical values
        /// have to be accepted by its alignment parameters.
        /// </summary>
        internal C1.C1Preview.ImageAlign ConvertToImageAlign()
        {
            // The enum casts work on the underlying numbers, so each AlbeNia alignment member maps
            // to the C1 member with the same numeric value, whatever its name; reordering either
            // enum changes the mapping.
            return new C1.C1Preview.ImageAlign((ImageAlignHorzEnum)this.UitlijningHorizontaal, (ImageAlignVertEnum)this.UitlijningVerticaal,
                this.UitrekkenHorizontaal, this.UitrekkenVerticaal,
                this.BehoudVerhouding,
                this.HerhaalHorizontaal, this.HerhaalVerticaal);
        }

        /// <summary>
        /// Example: a source with HerhaalVerticaal true and UitrekkenHorizontaal true gives a copy
        /// with UitrekkenHorizontaal true but HerhaalVerticaal false, so callers must set the
        /// repeat flags again if they need them.
        /// </summary>
        public AfbeeldingUitlijning Copy()
        {
            return new AfbeeldingUitlijning(this);
        }
    }
}
