using Regelgeving.NTA8800Data;

namespace Regelgeving.NTA8800
{
    //Eq 10.7 -> Ψ, lineaire thermische transmissiecoëfficient van een leiding met een relatieve lengte van 1 meter.
    internal static class Table10_9
    {
        /// <summary>
        /// For insulated pipes, only the installation period matters. For uninsulated pipes, A_g
        /// picks the step, with upper bounds 200 and 500 inclusive.
        /// </summary>
        internal static double Psi(bool Insulated, InstallationPeriodEnum InstallationYear, double A_g)
        {
            if (Insulated)
                return (InstallationYear == InstallationPeriodEnum.TotEnMetJaar2000) ? 0.3 : 0.4;
            else if (A_g <= 200) //tabel_jun2016.xls misszien wordt 200 m2 bedoeld in de tabel_dapo_3.0.xlsx staat tussen 100-200m2 1, etc.
                return 1;
            else if (A_g <= 500)
                return 2;
            else
                return 3;
        }
        
    }
}
