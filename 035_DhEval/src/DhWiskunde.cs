namespace DhEval
{
    /// <summary>
    /// Functie   : Rekenkundige hulpfuncties
    /// </summary>
    public static class DhWiskunde
    {
        /// <summary>
        /// Geheel getal tot een gehele macht, door herhaald vermenigvuldigen; een negatieve macht
        /// geeft 1 gedeeld door de positieve.
        /// </summary>
        public static double Power(int Grondtal, int Macht)
        {
            double Resultaat = 1.0;
            for (int i = System.Math.Abs(Macht); i > 0; i--)
            {
                Resultaat *= Grondtal;
            }
            return Macht < 0 ? 1.0 / Resultaat : Resultaat;
        }
    }
}
