namespace DhEval
{
    /// <summary>
    /// Functie   : Vergelijken van getallen; kommagetallen met een tolerantie
    /// </summary>
    public static class DhVergelijk
    {
        /// <summary>Kommagetallen die minder dan dit verschillen zijn gelijk</summary>
        public const double Tolerantie = 1e-7;

        public static bool Equal(int Links, int Rechts) { return Links == Rechts; }
        public static bool NotEqual(int Links, int Rechts) { return Links != Rechts; }
        public static bool Less(int Links, int Rechts) { return Links < Rechts; }
        public static bool LessEqual(int Links, int Rechts) { return Links <= Rechts; }
        public static bool Greater(int Links, int Rechts) { return Links > Rechts; }
        public static bool GreaterEqual(int Links, int Rechts) { return Links >= Rechts; }

        public static bool Equal(double Links, double Rechts) { return System.Math.Abs(Links - Rechts) < Tolerantie; }
        public static bool NotEqual(double Links, double Rechts) { return !Equal(Links, Rechts); }
        public static bool Less(double Links, double Rechts) { return Links < Rechts - Tolerantie; }
        public static bool LessEqual(double Links, double Rechts) { return Links < Rechts + Tolerantie; }
        public static bool Greater(double Links, double Rechts) { return Links > Rechts + Tolerantie; }
        public static bool GreaterEqual(double Links, double Rechts) { return Links > Rechts - Tolerantie; }
    }
}
