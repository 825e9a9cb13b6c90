/*
 * Turns a picture, taken either from a bitmap held in memory or from a file path, into a C1
 * preview render object for the document. Afbeelding and VolledigPad are exclusive sources:
 * setting one clears the other. RenderElement loads the file when no bitmap is held, fits a
 * picture that is too wide to the available width, sets the stretch flags on Uitlijning, and
 * applies Breedte and Hoogte. On failure it returns a text object describing the error instead of
 * throwing. Rendering changes Breedte and Uitlijning on the element itself, so those changes
 * remain after the call.
 */
using System;
using C1.C1Preview;
using System.Drawing;

namespace AlbeNia
{
    public class AfbeeldingElement : DocumentElement
    {
        /// <summary>
        /// Picture source held in memory; null when the picture comes from mPad.
        /// </summary>
        private Bitmap mBmp = null;
        /// <summary>
        /// Full file path of the picture; empty when the picture comes from mBmp.
        /// </summary>
        private String mPad = String.Empty;
        private AfbeeldingUitlijning mUitlijning = AfbeeldingUitlijning.Gecentreerd;

        private Eenheid mBreedte = new Eenheid();
        private Eenheid mHoogte = new Eenheid();

        public AfbeeldingElement(Bitmap bmp)
        {
            this.mBmp = bmp;
        }

        public AfbeeldingElement(String volledigPad)
        {
            this.mPad = volledigPad;
        }

        private AfbeeldingElement(AfbeeldingElement bron)
        {
            this.mPad = bron.mPad;
            this.mBmp = bron.mBmp;
            // Uitlijning is copied through its own Copy because RenderElement changes its stretch
            // flags on the element being rendered.
            this.mUitlijning = bron.mUitlijning.Copy();
        }

        internal override string DebuggerDisplay
        {
            get
            {
                String sAfbDeel = "Memory";
                // Shows "Bestand" when a path is set, otherwise "Memory", followed by the
                // alignment's own debug text.
                if (!String.IsNullOrEmpty(this.VolledigPad))
                {
                    sAfbDeel = "Bestand";
                }
                return String.Format("{0}|Uitlijning:{1}", sAfbDeel, this.Uitlijning.DebuggerDisplay);
            }
        }
        public Bitmap Afbeelding
        {
            get
            {
                return mBmp;
            }
            set
            {
                this.mBmp = value;
                // Clearing the path leaves the element with a single source, and DebuggerDisplay
                // then reports Memory.
                this.mPad = String.Empty;
            }
        }
        public String VolledigPad
        {
            get
            {
                return mPad;
            }
            set
            {
                this.mPad = value;
                // Clearing the bitmap is needed because RenderElement uses a held bitmap first and
                // only loads the file when none is held.
                this.mBmp = null;
            }
        }
        public AfbeeldingUitlijning Uitlijning
        {
            get
            {
                return mUitlijning;
            }
            set
            {
                mUitlijning = value;
            }
        }

        public Eenheid Breedte
        {
            get
            {
                return mBreedte;
            }
            set
            {
                this.mBreedte = value;
            }
        }

        public Eenheid Hoogte
        {
            get
            {
                return mHoogte;
            }
            set
            {
                this.mHoogte = value;
            }
        }

        public override DocumentElement Copy()
        {
            return new AfbeeldingElement(this);
        }

        internal override RenderObject RenderElement(Unit maxWidth)
        {
            try
            {
                RenderImage img = null;
                // Reads into a local, so a bitmap loaded from file is used for this render only
                // and is not stored in mBmp; each render loads the file again.
                Bitmap bmp = this.Afbeelding;

                // File.Exists returns false for a null or empty path, so an element with neither
                // source falls through to the error text below. A file that exists but is not a
                // valid image makes the Bitmap constructor throw, and the catch turns that into
                // error text.
                if (bmp == null && System.IO.File.Exists(this.VolledigPad))
                {
                    bmp = new Bitmap(this.VolledigPad);
                }

                // Als beide breedte en hoogte niet gegeven worden dan zet dan de eigenschappen automatisch
                if (bmp != null && this.Breedte.IsAuto && this.Hoogte.IsAuto)
                {
                    // Als de breedte groter is dan de maximaal toegestane breedte, maak dan de afbeelding
                    // passend (mbv UitrekkenHorizontaal en Verticaal)
                    Unit wMaxInch = (Unit)maxWidth.ConvertUnit(UnitTypeEnum.Inch);
                    // The preferred width in inches is the pixel width divided by the horizontal
                    // resolution in dots per inch. For example, 3000 px at 300 dpi gives 10 inch,
                    // which against a maxWidth of 6.5 inch triggers the resize.
                    Double prefWidthInch = ((Double)bmp.Width / (Double)bmp.HorizontalResolution);
                    // Only an image wider than the available width is changed; a narrower image
                    // keeps auto size and its natural width.
                    if (prefWidthInch > wMaxInch.Value)
                    {
                        // Resize de afbeelding
                        mBreedte = new Eenheid((Double)wMaxInch, EenheidTypeEnum.Inch);
                        // Zet daarnaast ook de eigenschappen die het uitrekken ondersteunen
                        this.Uitlijning.UitrekkenVerticaal = true;
                        this.Uitlijning.UitrekkenHorizontaal = true;
                        // Because mBreedte is now set, the next render of this element takes the
                        // else branch below instead of measuring again.
                        this.Uitlijning.BehoudVerhouding = true;
                    }
                }
                else
                {
                    // Reached when either size is set, and also when no bitmap was found. Any
                    // explicit size turns on stretching in both directions.
                    if (!Breedte.IsAuto)
                    {
                        // Zet daarnaast ook de eigenschappen die het uitrekken ondersteunen
                        this.Uitlijning.UitrekkenHorizontaal = true;
                        this.Uitlijning.UitrekkenVerticaal = true;
                    }

                    if (!Hoogte.IsAuto)
                    {
                        // Zet daarnaast ook de eigenschappen die het uitrekken ondersteunen
                        this.Uitlijning.UitrekkenHorizontaal = true;
                        this.Uitlijning.UitrekkenVerticaal = true;
                    }

                }

                if (bmp != null)
                {

                    // The alignment and stretch flags set above are read here, so they must be set
                    // before the RenderImage is built.
                    img = new RenderImage(bmp, this.Uitlijning.ConvertToImageAlign());

                    // Bepaal de breedte/hoogte als de uitlijning dit wordt ondersteund
                    if (!this.Breedte.IsAuto)
                    {
                        // An explicit size overrides the natural one; an auto dimension is left
                        // unset on the render object.
                        img.Width = this.Breedte.Unit;
                    }

                    if (!this.Hoogte.IsAuto)
                    {
                        img.Height = this.Hoogte.Unit;
                    }

                    return img;
                }
                else
                {
                    // With no bitmap and no existing file, the path is shown in the document in
                    // place of the picture.
                    return new RenderText(String.Format("<< FOUT : Afbeelding pad bestaat niet : {0} >>", VolledigPad));
                }
            }
            catch (Exception ex)
            {
                // Any failure, such as an unreadable image file, is rendered as text naming the
                // element type and the exception message, so one bad picture does not stop the
                // document.
                return new RenderText(String.Format("<< FOUT : Kan {1} niet renderen : {2} >>", "Afbeelding", GetType().ToString(), ex.Message));
            }
        }

    }
}
