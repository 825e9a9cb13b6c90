/*
 * Holds process-wide default layout settings in mutable static properties: fonts for body text,
 * table of contents, three heading levels, table headers, table cells and lists; black border
 * lines for tables and cells; and millimetre sizes for list and paragraph indents and table cell
 * padding. Every setter replaces the shared value, so any code that reads a property afterwards
 * sees the new value. The nested classes only group the properties and carry no instance state.
 */
namespace AlbeNia
{
    public static class Instellingen
    {
        public class Lettertype
        {
            /// <summary>
            /// Default body font is Arial 10 point regular. The table-of-contents font below starts
            /// with the same size and style but is a separate Font object, so replacing one leaves
            /// the other unchanged.
            /// </summary>
            private static System.Drawing.Font mStandaard = new System.Drawing.Font("Arial", 10);
            public static System.Drawing.Font Standaard
            {
                get { return mStandaard; }
                // Assigning a font here changes it for every later reader in the process. The
                // previous Font object is not disposed by this setter.
                set { mStandaard = value; }
            }

            private static System.Drawing.Font mTOC = new System.Drawing.Font("Arial", 10);
            public static System.Drawing.Font Inhoudsopgave
            {
                get { return mTOC; }
                set { mTOC = value; }
            }

            /// <summary>
            /// Heading levels step down in size and change style: level 1 is 14 point regular,
            /// level 2 is 12 point italic and level 3 is 10 point bold.
            /// </summary>
            private static System.Drawing.Font mFontKop1 = new System.Drawing.Font("Arial", 14, System.Drawing.FontStyle.Regular);
            public static System.Drawing.Font Kop1
            {
                get { return mFontKop1; }
                set { mFontKop1 = value; }
            }

            private static System.Drawing.Font mFontKop2 = new System.Drawing.Font("Arial", 12, System.Drawing.FontStyle.Italic);
            public static System.Drawing.Font Kop2
            {
                get { return mFontKop2; }
                set { mFontKop2 = value; }
            }

            private static System.Drawing.Font mFontKop3 = new System.Drawing.Font("Arial", 10, System.Drawing.FontStyle.Bold);
            public static System.Drawing.Font Kop3
            {
                get { return mFontKop3; }
                set { mFontKop3 = value; }
            }

            /// <summary>
            /// The table header, table cell and list fonts all use 8 point, and only the header is
            /// bold.
            /// </summary>
            private static System.Drawing.Font mTabelheader = new System.Drawing.Font("Arial", 8, System.Drawing.FontStyle.Bold);
            public static System.Drawing.Font Tabelheader
            {
                get { return mTabelheader; }
                set { mTabelheader = value; }
            }

            private static System.Drawing.Font mTabelcel = new System.Drawing.Font("Arial", 8, System.Drawing.FontStyle.Regular);
            public static System.Drawing.Font Tabelcel
            {
                get { return mTabelcel; }
                set { mTabelcel = value; }
            }

            private static System.Drawing.Font mOpsomming = new System.Drawing.Font("Arial", 8, System.Drawing.FontStyle.Regular);
            public static System.Drawing.Font Opsomming
            {
                get { return mOpsomming; }
                set { mOpsomming = value; }
            }
        }
        public class Omranding
        {
            public class Tabellen
            {
                /// <summary>
                /// The outer table border is 2 pixels and cell borders are 1 pixel, both black, so
                /// the table outline is heavier than its inner grid.
                /// </summary>
                private static LijnDef mTabel = new LijnDef(new Eenheid(2, EenheidTypeEnum.Pixel), System.Drawing.Color.Black);
                public static LijnDef Tabel
                {
                    get { return mTabel; }
                    set { mTabel = value; }
                }

                private static LijnDef mCel = new LijnDef(new Eenheid(1, EenheidTypeEnum.Pixel), System.Drawing.Color.Black);
                public static LijnDef Cel
                {
                    get { return mCel; }
                    set { mCel = value; }
                }
            }
        }
        public class Eenheden
        {
            public class Inspringing
            {
                /// <summary>
                /// Indents are in millimetres: list items are indented 6 mm and paragraphs 10 mm.
                /// </summary>
                private static Eenheid mOpsomming = new Eenheid(6, EenheidTypeEnum.Mm);
                public static Eenheid Opsomming
                {
                    get { return Instellingen.Eenheden.Inspringing.mOpsomming; }
                    set { Instellingen.Eenheden.Inspringing.mOpsomming = value; }
                }

                private static Eenheid mParagraaf = new Eenheid(10, EenheidTypeEnum.Mm);
                public static Eenheid Paragraaf
                {
                    get { return Instellingen.Eenheden.Inspringing.mParagraaf; }
                    set { Instellingen.Eenheden.Inspringing.mParagraaf = value; }
                }
            }
            public class Padding
            {
                /// <summary>
                /// Default padding inside each table cell is 1 mm.
                /// </summary>
                private static Eenheid mTabelcel = new Eenheid(1, EenheidTypeEnum.Mm);
                public static Eenheid Tabelcel
                {
                    get { return Instellingen.Eenheden.Padding.mTabelcel; }
                    set { Instellingen.Eenheden.Padding.mTabelcel = value; }
                }
            }
        }
    }
}
