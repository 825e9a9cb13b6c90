/*
 * Groups its child elements into one C1 RenderArea whose width and height are either set or
 * automatic, and which can be placed at a fixed float position. Copy goes through the private copy
 * constructor, which gives the copy its own size units. RenderElement offers the children the
 * anchor's own width when one is set, otherwise the width offered to the anchor, and keeps the
 * resulting area in mRenderElement as well as returning it.
 */
using System;
using C1.C1Preview;

namespace AlbeNia
{
    /// <summary>
    /// Een groep elementen met een eigen breedte en hoogte, die ook op een vaste plaats kan zweven.
    /// </summary>
    public class AnkerElement : DocumentElement
    {
        private Eenheid mBreedte = new Eenheid();
        private Eenheid mHoogte = new Eenheid();

        public AnkerElement()
        {
        }

        private AnkerElement(AnkerElement bron) : base(bron)
        {
            // Each size unit is taken through Copy, so the copy gets its own Breedte and Hoogte
            // rather than the source's objects.
            mBreedte = bron.mBreedte.Copy();
            mHoogte = bron.mHoogte.Copy();
        }

        public Eenheid Breedte
        {
            get { return mBreedte; }
            set { mBreedte = value; }
        }

        public Eenheid Hoogte
        {
            get { return mHoogte; }
            set { mHoogte = value; }
        }

        public override DocumentElement Copy()
        {
            return new AnkerElement(this);
        }

        /// <summary>
        /// Plaatst het anker op x, y vanaf de bovenkant van het omliggende element; het neemt dan geen ruimte in.
        /// </summary>
        public override void Float(Eenheid x, Eenheid y, int z)
        {
            // Float only records x, y and z; RenderElement reads them back later through
            // IsFloating, FloatX and FloatY.
            ZetFloatLocatie(x, y, z);
        }

        internal override RenderObject RenderElement(Unit maxWidth)
        {
            try
            {
                RenderArea area = new RenderArea();
                // A set width replaces maxWidth for the children. For example, Breedte 5 cm on a
                // 17 cm wide page lays out each child in 5 cm, while an automatic width passes the
                // full 17 cm.
                Unit breedte = maxWidth;
                if (!Breedte.IsAuto)
                {
                    area.Width = Breedte.Unit;
                    breedte = Breedte.Unit;
                }
                if (!Hoogte.IsAuto)
                {
                    // With an automatic height, area.Height is left as the RenderArea has it.
                    area.Height = Hoogte.Unit;
                }
                if (IsFloating)
                {
                    area.X = FloatX.Unit;
                    area.Y = FloatY.Unit;
                }
                foreach (DocumentElement item in this.Elementen)
                {
                    area.Children.Add(item.RenderElement(breedte));
                }
                // The area is stored in mRenderElement and also returned.
                this.mRenderElement = area;
                return area;
            }
            catch (Exception ex)
            {
                // An exception from this element or a child's RenderElement call ends up in the
                // document as a line of error text naming the element type and the message,
                // instead of being thrown.
                return new RenderText(string.Format("<< FOUT : Kan {0} niet renderen : {1} >>", this.GetType().ToString(), ex.Message));
            }
        }
    }
}
