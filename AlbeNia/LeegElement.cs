using C1.C1Preview;

namespace AlbeNia
{
    /// <summary>
    /// Een leeg element: witruimte van de opgegeven hoogte, of niets.
    /// </summary>
    public class LeegElement : DocumentElement
    {
        private Eenheid mHoogte = new Eenheid();

        public LeegElement()
        {
        }

        public LeegElement(Eenheid hoogte)
        {
            mHoogte = hoogte;
        }

        private LeegElement(LeegElement bron) : base(bron)
        {
            mHoogte = bron.mHoogte.Copy();
        }

        /// <summary>
        /// Een nieuwe lege regel, zo hoog als een regel in het standaard lettertype.
        /// </summary>
        public static LeegElement LegeRegel
        {
            get { return new LeegElement(new Eenheid(Instellingen.Lettertype.Standaard.Height, EenheidTypeEnum.Pixel)); }
        }

        public Eenheid Hoogte
        {
            get { return mHoogte; }
            set { mHoogte = value; }
        }

        public override DocumentElement Copy()
        {
            return new LeegElement(this);
        }

        internal override RenderObject RenderElement(Unit maxWidth)
        {
            if (mHoogte == null || mHoogte.IsAuto)
            {
                return new RenderEmpty();
            }
            return new RenderEmpty(mHoogte.Unit);
        }
    }
}
