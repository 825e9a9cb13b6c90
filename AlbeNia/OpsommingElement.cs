/*
 * Renders a list element as a C1 RenderTable with one row per child in Elementen. RenderElement
 * walks the children, asks GeefOpsommingVolgnummer for each row's marker from Nummering and
 * Karakter, and renders each OpsommingItem's own children into a RenderArea in the second column.
 * GeefOpsommingLetters and GeefOpsommingRomeins supply the letter and Roman forms of the row
 * number. The indent Inspringing sets the first column's width and is subtracted from the width
 * available to the content. Any exception while rendering becomes a single error text instead of
 * propagating to the caller.
 */
using System;
using C1.C1Preview;
using System.Diagnostics;
using System.Drawing;

namespace AlbeNia
{
    /// <summary>
    /// Bulleted or numbered list, rendered as a two-column table. Column 0 holds the marker at the
    /// indent width and column 1 holds the item content.
    /// </summary>
    public class OpsommingElement : DocumentElement
    {
        /// <summary>
        /// Ready-made marker strings for Karakter; with numbering they can also serve as the suffix
        /// after the number.
        /// </summary>
        public const String Bullet = "•";
        public const String Circle = "°";
        public const String DubbelPijlRechts = "»";
        public const String DubbelPijlLinks = "«";
        
        
        /// <summary>
        /// The "-" default is overwritten by every public constructor, because each one passes a
        /// karakter or String.Empty down to the main constructor.
        /// </summary>
        String mKarakter = "-";
        OpsommingNummering mNummering;
        Font mLettertype = Instellingen.Lettertype.Standaard;
        /// <summary>
        /// The indent is only set here; no constructor takes it, so it stays at the configured
        /// default unless the Inspringing property is assigned.
        /// </summary>
        Eenheid mInspringing = Instellingen.Eenheden.Inspringing.Opsomming;
        /// <summary>
        /// Has no initializer, so it holds the enum's default value until a constructor or the
        /// setter assigns it.
        /// </summary>
        HorizontaleUitlijningEnum mUitlijning;

        /// <summary>
        /// These four overloads build a plain bulleted list: they pass OpsommingNummering.Geen, and
        /// fall back to the standard font and left alignment where none is given.
        /// </summary>
        public OpsommingElement(String karakter) : this(karakter, Instellingen.Lettertype.Standaard) { }
        public OpsommingElement(String karakter, HorizontaleUitlijningEnum uitlijning) : this(karakter, Instellingen.Lettertype.Standaard, uitlijning) { }
        public OpsommingElement(String karakter, Font lettertype) : this(OpsommingNummering.Geen, karakter, lettertype, HorizontaleUitlijningEnum.Links) { }
        public OpsommingElement(String karakter, Font lettertype, HorizontaleUitlijningEnum uitlijning) : this(OpsommingNummering.Geen, karakter, lettertype, uitlijning) { }
        
        /// <summary>
        /// These overloads build a numbered list with an empty suffix, so Nummeriek yields markers
        /// such as "1", "2" with nothing after them.
        /// </summary>
        public OpsommingElement(OpsommingNummering nummering) : this(nummering, String.Empty, Instellingen.Lettertype.Standaard, HorizontaleUitlijningEnum.Links) { }
        public OpsommingElement(OpsommingNummering nummering, HorizontaleUitlijningEnum uitlijning) : this(nummering, String.Empty, Instellingen.Lettertype.Standaard, uitlijning) { }
        public OpsommingElement(OpsommingNummering nummering, Font lettertype) : this(nummering, String.Empty, lettertype, HorizontaleUitlijningEnum.Links) { }
        public OpsommingElement(OpsommingNummering nummering, Font lettertype, HorizontaleUitlijningEnum uitlijning) : this(nummering, String.Empty, lettertype, uitlijning) { }
        
        /// <summary>
        /// All other public constructors end up here.
        /// </summary>
        public OpsommingElement(OpsommingNummering nummering, String aanvullendKarakter, Font lettertype, HorizontaleUitlijningEnum uitlijning)
        {
            // With numbering, this character is used as a suffix after each number. For example,
            // Nummeriek with "." gives "1.", "2.".
            mKarakter=aanvullendKarakter;
            mNummering=nummering;
            mLettertype=lettertype;
            mUitlijning=uitlijning;
        }
        /// <summary>
        /// Copy constructor. The indent is deep-copied and the font is shared. mUitlijning is not
        /// copied, so the copy gets the default value of the enum.
        /// </summary>
        private OpsommingElement(OpsommingElement bron)
            : base(bron)
        {
            mInspringing = (Eenheid)bron.mInspringing.Copy();
            mNummering = bron.mNummering;
            mKarakter = bron.mKarakter;
            mLettertype = bron.mLettertype;
        }

        internal override String DebuggerDisplay
        {
            get
            {
                // The count includes children that are not OpsommingItem, since those still take a
                // row when rendered.
                return String.Format("Inspringing:{0}, Items: {1}", Inspringing.DebuggerDisplay, Elementen.Count);
            }
        }
        /// <summary>
        /// With Nummering set to Geen this is the whole marker; otherwise it is appended after each
        /// number.
        /// </summary>
        public String Karakter
        {
            get
            {
                return mKarakter;
            }
            set
            {
                mKarakter = value;
            }
        }
        public Font Lettertype
        {
            get
            {
                return mLettertype;
            }
            set
            {
                mLettertype = value;
            }
        }
        public OpsommingNummering Nummering
        {
            get
            {
                return mNummering;
            }
            set
            {
                mNummering = value;
            }
        }
        public HorizontaleUitlijningEnum Uitlijning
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
        /// <summary>
        /// The setter stores the caller's Eenheid object itself, so later changes to that object
        /// change this list's indent.
        /// </summary>
        public Eenheid Inspringing
        {
            get
            {
                return mInspringing;
            }
            set
            {
                mInspringing = value;
            }
        }



        /// <summary>
        /// The result is typed as DocumentElement, so callers must cast it back to reach the list
        /// properties.
        /// </summary>
        public override DocumentElement Copy()
        {
            return new OpsommingElement(this);
        }

        internal override RenderObject RenderElement(Unit maxWidth)
        {
            try
            {
                // Elementen counts every child, including ones that are not OpsommingItem, so a
                // list holding only invalid children still renders a table.
                if (this.Elementen.Count > 0)
                {
                    RenderTable result = new RenderTable();
                    Int32 counter = 0;
                    // When maxWidth is Auto, item content is also rendered at Auto width and the
                    // indent is not subtracted.
                    Unit itemWidth = maxWidth;
                    // The item content gets the remaining width, which is maxWidth minus the
                    // indent in the units of maxWidth.
                    if (!maxWidth.IsAuto)
                    {
                        // For example, a maxWidth of 16 cm and an indent of 1 cm give items 15 cm.
                        itemWidth = new Unit(maxWidth.Value - this.Inspringing.Unit.ConvertUnit(maxWidth.Units).Value, maxWidth.Units);
                    }
                    foreach (DocumentElement item in this.Elementen)
                    {
                        if (item is OpsommingItem)
                        {
                            OpsommingItem opsomming = (item as OpsommingItem);
                            // The sequence number is the row counter, starting at 1. Invalid items
                            // also advance the counter, so numbering keeps counting across them.
                            result.Cells[counter, 0].RenderObject = new RenderText(GeefOpsommingVolgnummer(counter + 1), Lettertype, (AlignHorzEnum)Uitlijning);
                            // Keeps the marker at the top of its row when the item content runs
                            // over several lines.
                            result.Cells[counter, 0].Style.TextAlignVert = AlignVertEnum.Top;
                            RenderArea area = new RenderArea();
                            area.Width = itemWidth;
                            foreach (var i in opsomming.Elementen)
                            {
                                // Each child is rendered at the reduced item width and added to
                                // the area, so the children of one item stack inside a single
                                // cell.
                                area.Children.Add(i.RenderElement(itemWidth));
                            }
                            result.Cells[counter, 1].RenderObject = area;
                            counter += 1;
                        }
                        else
                        {
                            // For an invalid child the marker is always left aligned, whatever
                            // Uitlijning says.
                            result.Cells[counter, 0].RenderObject = new RenderText(GeefOpsommingVolgnummer(counter + 1), Lettertype, AlignHorzEnum.Left);
                            RenderArea area = new RenderArea();
                            area.Width = itemWidth;
                            // The error text carries the full type name of the rejected child.
                            result.Cells[counter, 1].RenderObject = new RenderText(String.Format("<< FOUT : Opsomming bevat een ongeldig item {0} >>", item.GetType().ToString()));
                            counter += 1;
                        }
                    }
                    // Column 0 is exactly the indent wide, which is why the content width was
                    // reduced by the same amount.
                    result.Cols[0].Size = Inspringing.Unit;
                    // Column 1 takes the unit of a freshly constructed Eenheid rather than
                    // itemWidth.
                    result.Cols[1].Size =new Eenheid().Unit;
                    return result;
                }
                else
                {
                    // An empty list renders as RenderEmpty rather than a table with no rows.
                    return new RenderEmpty();
                }
            }
            catch (Exception ex)
            {
                // This also catches errors from the marker helpers; for example, a 4000th row with
                // Roman numbering throws in GeefOpsommingRomeins, and the whole list becomes this
                // one error text.
                return new RenderText(String.Format("<< FOUT : Kan {0} niet renderen : {1} >>", this.GetType().ToString(), ex.Message));
            }
        }
        /// <summary>
        /// Without numbering, the marker is Karakter alone. Otherwise it is the number, then
        /// Karakter.
        /// </summary>
        private String GeefOpsommingVolgnummer(Int32 positie)
        {
            // A Nummering value matched by no case keeps this initial Karakter and then gets
            // Karakter appended again below.
            String result = Karakter;
            switch (Nummering)
            {
                case OpsommingNummering.Geen:
                    result = Karakter;
                    break;
                case OpsommingNummering.LettersKlein:
                    // GeefOpsommingLetters returns capitals, so lowercase needs an explicit
                    // conversion.
                    result = GeefOpsommingLetters(positie).ToLower();
                    break;
                case OpsommingNummering.LettersGroot:
                    result = GeefOpsommingLetters(positie).ToUpper();
                    break;
                case OpsommingNummering.Nummeriek:
                    result = positie.ToString();
                    break;
                case OpsommingNummering.Romeins:
                    result = GeefOpsommingRomeins(positie);
                    break;
            }
            // The suffix is added after every numbering style, so Romeins with ")" gives
            // "iv)"-style markers only if the style itself is lowercase; here Romeins always
            // yields capitals such as "IV)".
            if (Nummering != OpsommingNummering.Geen)
            {
                result += Karakter;
            }
            return result;
        }
        /// <summary>
        /// Letters repeat a single character instead of counting like spreadsheet columns. For
        /// example, 1 gives "A", 26 gives "Z", 27 gives "AA" and 53 gives "AAA". Position 0 or less
        /// yields '@' or lower characters.
        /// </summary>
        private String GeefOpsommingLetters(Int32 positie)
        {

            // Convert.ToInt16 overflows for positions above about 850,000.
            Int32 HeleZesentwintigen = Convert.ToInt16(Math.Floor(Convert.ToDouble(positie - 1) / Convert.ToDouble(26)));
            // For positions of 1 and above this leaves a value from 1 to 26. For example, 28 gives
            // floor(27 / 26) = 1, and 28 - 26 = 2.
            Int32 OverigeP = positie - (HeleZesentwintigen * 26);
            // Adding 64 maps 1 to 26 onto 'A' to 'Z', so the example's 2 becomes 'B'.
            String overig = System.Convert.ToChar(64 + OverigeP).ToString();
            String resultaat = overig;
            for (int i = 0; i < HeleZesentwintigen; i++)
            {
                // Each whole group of 26 prepends one more copy of the same letter, so the example
                // ends as "BB".
                resultaat = overig + resultaat;
            }
            return resultaat;

        }
        /// <summary>
        /// Recursive Roman numeral conversion that peels off the largest value each step. For
        /// example, 1994 becomes M, CM, XC, IV, giving "MCMXCIV". Values above 3999 throw, and 0
        /// returns an empty string.
        /// </summary>
        private String GeefOpsommingRomeins(Int32 positie)
        {
            // Negative values and values above 3999 are rejected first, so every later branch
            // works on 0 to 3999.
            if (positie < 0 || positie > 3999)
            {
                throw new ArgumentOutOfRangeException("Waarde moet liggen tussen 1 en 3999");
            }
            else if (positie < 1)
            {
                // Zero ends the recursion; every call that subtracts a value eventually reaches
                // it.
                return "";
            }
            else if (positie >= 1000)
            {
                return "M" + GeefOpsommingRomeins(positie - 1000);
            }
            else if (positie >= 900)
            {
                // Subtractive pairs such as CM are tested before the smaller single letters, so
                // 900 becomes "CM" rather than "DCCCC".
                return "CM" + GeefOpsommingRomeins(positie - 900);
            }
            else if (positie >= 500)
            {
                return "D" + GeefOpsommingRomeins(positie - 500);
            }
            else if (positie >= 400)
            {
                return "CD" + GeefOpsommingRomeins(positie - 400);
            }
            else if (positie >= 100)
            {
                return "C" + GeefOpsommingRomeins(positie - 100);
            }
            else if (positie >= 90)
            {
                return "XC" + GeefOpsommingRomeins(positie - 90);
            }
            else if (positie >= 50)
            {
                return "L" + GeefOpsommingRomeins(positie - 50);
            }
            else if (positie >= 40)
            {
                return "XL" + GeefOpsommingRomeins(positie - 40);
            }
            else if (positie >= 10)
            {
                return "X" + GeefOpsommingRomeins(positie - 10);
            }
            else if (positie >= 9)
            {
                return "IX" + GeefOpsommingRomeins(positie - 9);
            }
            else if (positie >= 5)
            {
                return "V" + GeefOpsommingRomeins(positie - 5);
            }
            else if (positie >= 4)
            {
                return "IV" + GeefOpsommingRomeins(positie - 4);
            }
            else if (positie >= 1)
            {
                // Each step removes at least 1, so the recursion depth is bounded by the number of
                // symbols produced, at most 15 for 3888.
                return "I" + GeefOpsommingRomeins(positie - 1);
            }
            else
            {
                throw new ArgumentOutOfRangeException("Waarde moet liggen tussen 1 en 3999");
            }
        }
    }
}
