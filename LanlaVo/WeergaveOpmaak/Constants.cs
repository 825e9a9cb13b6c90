/*
 * Holds the fixed texts for five commands, one class per command: a Name whose "\n" splits it over
 * two lines, a short Tooltip, a LongDescription telling the user to select elements (Ctrl for
 * several) and then run the command, and an integer HelpLink. Every class holds only constants, so
 * the values are fixed when the code is built.
 */
namespace LanlaVo.WeergaveOpmaak
{
    /// <summary>
    /// ConstantsCat and ConstantsCatTransparant have the same three strings; only HelpLink differs,
    /// 13 against 14.
    /// </summary>
    public class ConstantsCat
    {
        public const string Name = "Categorie\nTransparant";
        public const string Tooltip = "Categorie van selectie transparant tonen";
        public const string LongDescription = "Selecteer elementen (eventueel meerdere met Ctrl-select) en activeer deze functie. De gekozen categorieen van de elementen worden transparant getoond in deze view.";
        public const int HelpLink = 13;
    }
    public class ConstantsCatTransparant
    {
        public const string Name = "Categorie\nTransparant";
        public const string Tooltip = "Categorie van selectie transparant tonen";
        public const string LongDescription = "Selecteer elementen (eventueel meerdere met Ctrl-select) en activeer deze functie. De gekozen categorieen van de elementen worden transparant getoond in deze view.";
        public const int HelpLink = 14;
    }
    /// <summary>
    /// The hide variants word their texts as hiding, not as showing transparent.
    /// </summary>
    public class ConstantsCatVerberg
    {
        public const string Name = "Verberg\nCategorie";
        public const string Tooltip = "Categorie van selectie verbergen";
        public const string LongDescription = "Selecteer elementen (eventueel meerdere met Ctrl-select) en activeer deze functie. De gekozen categorieen van de elementen worden verbrogen in deze view.";
        public const int HelpLink = 15;
    }
    /// <summary>
    /// The element classes describe acting on the chosen elements themselves rather than on their
    /// categories.
    /// </summary>
    public class ConstantsElementTransparant
    {
        public const string Name = "Element\nTransparant";
        public const string Tooltip = "Geselecteerde elementen transparant tonen";
        public const string LongDescription = "Selecteer elementen (eventueel meerdere met Ctrl-select) en activeer deze functie. De gekozen elementen worden transparant getoond in deze view.";
        public const int HelpLink = 16;
    }
    public class ConstantsElementVerberg
    {
        public const string Name = "Verberg\nElement";
        public const string Tooltip = "Geselecteerde elementen verbergen";
        public const string LongDescription = "Selecteer elementen (eventueel meerdere met Ctrl-select) en activeer deze functie. De gekozen elementen worden verbrogen in deze view.";
        /// <summary>
        /// The HelpLink values run 13 to 17 across the five classes, one distinct number each.
        /// </summary>
        public const int HelpLink = 17;
    }
}
