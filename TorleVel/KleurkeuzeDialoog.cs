namespace TorleVel
{
    /// <summary>
    /// Het kleurenbeheer voor het kiezen van één kleur uit de bibliotheek; de keuze staat na OK in Selectie.
    /// </summary>
    public class KleurkeuzeDialoog : KleurbeheerDialoog
    {
        public KleurkeuzeDialoog()
        {
            Text = " Kleur kiezen";
            Multiselectie = false;
        }
    }
}
