/*
 * Holds monthly climate values for one weather station in 13-element arrays, where index 0 carries
 * the annual mean and indices 1 to 12 the months, plus one annual irradiance figure. Inlezen first
 * fills every month with table defaults. If the file named by Bestandsnaam exists, it then
 * averages the daily rows for the station in Stationnummer per month and overwrites those months.
 * From measured and table irradiance it derives a per-month factor, which weights the table
 * irradiance for arguments 45 and Zuid into I_sol_45zuid_an. Bestandsnaam and Stationnummer must
 * be set before Inlezen is called, and the array properties expose its results.
 */
using System;
using System.Linq;
using System.IO;
using Regelgeving;
using Regelgeving.NEN1068;
using Regelgeving.NEN7120Data;

namespace Regelgeving.NEN7120
{
    public class EPGKlimaatgegevens
    {
        /// <summary>
        /// Path of the comma-separated data file; when no file exists there, Inlezen keeps the
        /// table defaults for every month.
        /// </summary>
        private string mBestandsnaam;
        /// <summary>
        /// Only rows whose first column converts to this number are used.
        /// </summary>
        private int mStationnummer;
        /// <summary>
        /// Index 0 is the annual mean and indices 1 to 12 the months, as filled by Inlezen; the
        /// same layout holds for the other three arrays.
        /// </summary>
        private double[] mBinnentemperatuur;
        private double[] mBuitentemperatuur;
        private double[] mOpvallendeZonnestraling; 	        //W/m²
        private double[] mFactorZonnestraling;              // factor voor overnemen zonnestraling in I_sol,45zuid,an

        private double mI_sol_45zuid_an;                    //kWh/m²

        /// <summary>
        /// All arrays get 13 slots so Inlezen can write indices 0 to 12.
        /// </summary>
        public EPGKlimaatgegevens()
        {
            mBestandsnaam = string.Empty;
            mStationnummer = 0;
            mBuitentemperatuur = new double[13];
            mBinnentemperatuur = new double[13];
            mOpvallendeZonnestraling = new double[13];
            mFactorZonnestraling = new double[13];
            mI_sol_45zuid_an = 0;
        }

        public string Bestandsnaam
        {
            get { return mBestandsnaam; }
            set { mBestandsnaam = value; }
        }

        public int Stationnummer
        {
            get { return mStationnummer; }
            set { mStationnummer = value; }
        }

        /// <summary>
        /// A replacement array must have at least 13 elements, because Inlezen writes indices 0 to
        /// 12 without checking the length; the same holds for the other array setters.
        /// </summary>
        public double[] Buitentemperatuur
        {
            get { return mBuitentemperatuur; }
            set { mBuitentemperatuur = value; }
        }

        public double[] Binnentemperatuur
        {
            get { return mBinnentemperatuur; }
            set { mBinnentemperatuur = value; }
        }

        public double[] OpvallendeZonnestraling
        {
            get { return mOpvallendeZonnestraling; }
            set { mOpvallendeZonnestraling = value; }
        }

        public double[] FactorZonnestraling
        {
            get { return mFactorZonnestraling; }
            set { mFactorZonnestraling = value; }
        }

        public double I_sol_45zuid_an
        {
            get { return mI_sol_45zuid_an; }
            set { mI_sol_45zuid_an = value; }
        }

        /// <summary>
        /// Resets all months to defaults, overlays file averages where present, then computes
        /// I_sol_45zuid_an and the annual means; calling it again starts over from the defaults.
        /// </summary>
        public void Inlezen()
        {
            //default
            Binnentemperatuur[0] = 0;
            Buitentemperatuur[0] = 0;
            FactorZonnestraling[0] = 0;
            OpvallendeZonnestraling[0] = 0;

            for(int i=1; i <= 12; i++)
            {
                //default
                Binnentemperatuur[i] = 0;
                // Outside temperature and irradiance default to table values, inside temperature
                // to 0 and the factor to 1, so months without data contribute the plain table
                // irradiance.
                Buitentemperatuur[i] = Tabel21_1.T_e_avg(i);
                FactorZonnestraling[i] = 1;
                OpvallendeZonnestraling[i] = Tabel21_2.l_sol(i, 0);					//id=644 tabelwaarde
            }

            String filename = Bestandsnaam;

            if (File.Exists(filename))
            {
                // Open the file to read from.
                using (StreamReader sr = new StreamReader(filename))
                {
                    // The first group is taken to be January; if the data starts in March, the
                    // first row sees count 0, writes nothing and opens the March group.
                    int last_maand = 1;
                    int count = 0;
                    double cum_ti = 0;
                    double cum_te = 0;
                    double cum_qv = 0;

                    string s;
                    while ((s = sr.ReadLine()) != null)
                    {
                        // Any line containing '#' anywhere is skipped whole.
                        if (s.IndexOf('#') < 0)												//niet inlezen
                        {
                            string[] meetwaarden = s.Split(',');
                            bool heeft5kolommen = (meetwaarden.Count() == 5);
                            DateTime DatumTijd;
                            // A row counts only with 4 or 5 columns, the station number in column
                            // 0 and a yyyyMMdd date in column 1.
                            if ((meetwaarden.Count() == 4 || heeft5kolommen) &&
                                Convert.ToInt32(meetwaarden[0].Trim()) == mStationnummer &&		//laatste kolom staat soms niet
                                DateTime.TryParseExact(meetwaarden[1].Trim(), "yyyyMMdd", null,
                                System.Globalization.DateTimeStyles.None, out DatumTijd))
                            {
                                double ti = 0;
                                double te = 0;
                                double qv = 0;

                                bool isGetol = false;

                                // The row is used only if both the outside temperature and the
                                // irradiance parse; the fifth column is optional and leaves ti at
                                // 0 when it is missing or unparsable.
                                isGetol = double.TryParse(meetwaarden[2].Trim(), out te) &&
                                          double.TryParse(meetwaarden[3].Trim(), out qv);

                                if (heeft5kolommen)
                                {
                                    double rq = 0;
                                    double.TryParse(meetwaarden[4].Trim(), out rq);
                                    ti = rq;
                                }

                                if (isGetol)
                                {
                                    // Temperature values are divided by 10, so 153 becomes 15.3;
                                    // for irradiance, 1728 becomes 1728 / 86400 * 10000 = 200.
                                    ti /= 10;
                                    te /= 10;
                                    qv = ((qv / 86400) * 10000);			//J/cm² naar W/m²

                                    int dag = DatumTijd.Day;
                                    int maand = DatumTijd.Month;

                                    if (maand >= 1 && maand <= 12)
                                    {
                                        // 31 December closes December at once: the row is added,
                                        // December is written and reading stops, so any later rows
                                        // are ignored.
                                        if (maand == 12 && dag == 31)
                                        {
                                            cum_ti += ti;
                                            cum_te += te;
                                            cum_qv += qv;
                                            count += 1;

                                            if (count > 0)
                                            {
                                                Binnentemperatuur[last_maand] = cum_ti / count;
                                                Buitentemperatuur[last_maand] = cum_te / count;
                                                OpvallendeZonnestraling[last_maand] = cum_qv / count;

                                                // If the measured irradiance averages 0 or less, the
                                                // factor keeps its default of 1.
                                                if (OpvallendeZonnestraling[last_maand] > 0)
                                                {
                                                    // Factor = measured irradiance / table irradiance.
                                                    // For example, measured 50 and table 40 give 1.25.
                                                    FactorZonnestraling[last_maand] = OpvallendeZonnestraling[last_maand] / Tabel21_2.l_sol(last_maand, 0);
                                                }
                                            }
                                            break;
                                        }
                                        else if (maand == last_maand)
                                        {
                                            // Same month as the open group, so the row is only
                                            // accumulated.
                                            cum_ti += ti;
                                            cum_te += te;
                                            cum_qv += qv;
                                            count += 1;
                                        }
                                        else
                                        {
                                            if (count > 0)
                                            {
                                                // A month change writes the average of the finished
                                                // group; rows must come in date order, since a month
                                                // that reappears later keeps only the average of its
                                                // last run.
                                                Binnentemperatuur[last_maand] = cum_ti / count;
                                                Buitentemperatuur[last_maand] = cum_te / count;
                                                OpvallendeZonnestraling[last_maand] = cum_qv / count;

                                                // Same factor rule as for 31 December above.
                                                if (OpvallendeZonnestraling[last_maand] > 0)
                                                {
                                                    FactorZonnestraling[last_maand] = OpvallendeZonnestraling[last_maand] / Tabel21_2.l_sol(last_maand, 0);
                                                }
                                            }

                                            // The current row opens the new group, so count
                                            // restarts at 1 and not 0.
                                            last_maand = maand;
                                            cum_ti = ti;
                                            cum_te = te;
                                            cum_qv = qv;
                                            count = 1;
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }

            //per NEN7120 
            double dummysumsol = 0;

            //overnemen zonnestraling
            for (int i=1; i <= 12; i++)
            {
                // Each month adds factor × table irradiance × t(i) / t_an(); for example a factor
                // of 1.2, a table value of 100 and a ratio of 0.1 add 12. The casts force a
                // floating-point division.
                dummysumsol += FactorZonnestraling[i] * (Tabel21_2.l_sol(i, 45, OrientatieEnum.Zuid) * ((double)Tabel21_1.t(i) / (double)Tabel21_1.t_an()));
            }

            // The sum is passed through Afronden(1) before it is stored.
            I_sol_45zuid_an = dummysumsol.Afronden(1);

            //bereken gemiddelden voor jaar ... voorzover beschikbaar
            if(Binnentemperatuur.Count() > 1)
            {
                // Index 0 was reset to 0 and the reading loop never writes it, so the sum covers
                // months 1 to 12 only and Count() - 1 is 12 for 13-element arrays; twelve months
                // of 10 give 120 / 12 = 10.
                Binnentemperatuur[0] = Binnentemperatuur.Sum() / (double)(Binnentemperatuur.Count() - 1);
            }
            if(Buitentemperatuur.Count() > 1)
            {
                Buitentemperatuur[0] = Buitentemperatuur.Sum() / (double)(Buitentemperatuur.Count() - 1);
            }
            if(FactorZonnestraling.Count() > 1)
            {
                FactorZonnestraling[0] = FactorZonnestraling.Sum() / (double)(FactorZonnestraling.Count() - 1);
            }
            if(OpvallendeZonnestraling.Count() > 1)
            {
                OpvallendeZonnestraling[0] = OpvallendeZonnestraling.Sum() / (double)(OpvallendeZonnestraling.Count() - 1);
            }
        }
    }
}
