/*
 * Keeps one psi value for an option, starting at zero. Initialiseer sets it either from a
 * DhKozijnGlasVlakVast, copying its glass psi value and name, or from a bare number.
 */
namespace Regelgeving.EPGOptimalisatie
{
    public class DhAfstandhoudertjeOptie : SelvaToOptie
    {
        private double mPsiWaarde;

        public DhAfstandhoudertjeOptie()
        {
            mPsiWaarde = 0;
        }

        public double PsiWaarde
        {
            get { return mPsiWaarde; }
            set { mPsiWaarde = value; }
        }

        public void Initialiseer(DhKozijnGlasVlakVast KozijnVlakVast)
        {
            mPsiWaarde = KozijnVlakVast.PsiWaardeGlas;
            Naam = KozijnVlakVast.Naam;
        }

        public void Initialiseer(double _PsiWaarde)
        {
            // This overload leaves Naam unchanged.
            mPsiWaarde = _PsiWaarde;
        }
    }
}
