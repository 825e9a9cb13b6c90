/*
 * Collects the fixed glazing data of a window frame surface and lets chosen options override it.
 * VoegToe is called once per window: it adds up glass area and keeps U, frame U, g and psi from
 * the window with the highest glass U-value. The Geef and Is methods return those stored values.
 * When the matching option index is 0 or more, they return the entry at that index in the list
 * passed in.
 */
using System.Collections.Generic;

namespace Regelgeving.EPGOptimalisatie
{
    public class DhKozijnGlasVlakVast : DhConstructieVast
    {
        private double mA_gl;	//m2
        private double mU_gl;	//W/m2.K
        private double mU_fr;   //W/m2.K
        private double mg_gl;
        private double mPsiWaardeGlas;
        private bool mZonweringMogelijk;
        private bool mZonweringAutomatisch;
        //-- de keuzes
        private int mProfielOptieTypeIndex;
        private int mAfstandhoudertjeOptieTypeIndex;
        private int mZonweringOptieTypeIndex;

        public DhKozijnGlasVlakVast() : base()
        {
            mA_gl = 0.0;
            mU_gl = 0.0;
            mU_fr = 0.0;
            // Stays 0.6, and U_fr stays 0, if no VoegToe call passes a glass U-value above 0,
            // because the comparison in VoegToe is strict.
            mg_gl = 0.6;
            mPsiWaardeGlas = 0.0;
            mZonweringMogelijk = false;
            mZonweringAutomatisch = false;
            // -1 means no option chosen, so the matching getter falls back to the stored value;
            // any value of 0 or more must be a valid index into the list passed to that getter.
            mProfielOptieTypeIndex = -1;
            mAfstandhoudertjeOptieTypeIndex = -1;
            mZonweringOptieTypeIndex = -1;
        }

        /// <summary>
        /// A_gl and U_fr have no setter, so only VoegToe changes them.
        /// </summary>
        public double A_gl { get { return mA_gl; } }
        public double U_gl { get { return mU_gl; } set { mU_gl = value; } }
        public double U_fr { get { return mU_fr; } }
        public double g_gl { get { return mg_gl; } set { mg_gl = value; } }
        public double PsiWaardeGlas { get { return mPsiWaardeGlas; } set { mPsiWaardeGlas = value; } }
        public bool ZonweringMogelijk { get { return mZonweringMogelijk; } set { mZonweringMogelijk = value; } }
        public bool ZonweringAutomatisch { get { return mZonweringAutomatisch; } set { mZonweringAutomatisch = value; } }
        public int ProfielOptieTypeIndex { get { return mProfielOptieTypeIndex; } set { mProfielOptieTypeIndex = value; } }
        public int AfstandhoudertjeOptieTypeIndex { get { return mAfstandhoudertjeOptieTypeIndex; } set { mAfstandhoudertjeOptieTypeIndex = value; } }
        public int ZonweringOptieTypeIndex { get { return mZonweringOptieTypeIndex; } set { mZonweringOptieTypeIndex = value; } }

        public void VoegToe(double OppervlakteGlas,
                            double UWaardeGlas,
                            double UWaardeFrame,
                            double gWaardeGlas,
                            double PsiGlas,
                            bool ZonweringMag,
                            bool ZonweringAutomatisch
                            )
        {
            mA_gl = mA_gl + OppervlakteGlas;
            // Example: a window of 2 m2 with U 1.8, then one of 3 m2 with U 1.1, gives A_gl 5 with
            // U, frame U, g and psi all from the first window; on equal U-values the earlier
            // window is kept.
            if (UWaardeGlas > this.mU_gl)
            {
                this.mU_gl = UWaardeGlas;
                this.mU_fr = UWaardeFrame;
                this.mg_gl = gWaardeGlas;
                this.mPsiWaardeGlas = PsiGlas;
            }
            // The last window added decides whether shading is possible and whether it is
            // automatic.
            this.mZonweringMogelijk = ZonweringMag;
            this.mZonweringAutomatisch = ZonweringAutomatisch;
        }

        public double GeefUWaardeGlas(List<DhKozijnGlasOptie> GlasOpties)
        {
            double Output = this.mU_gl;
            // Uses OptieTypeIndex from DhConstructieVast, not a glass-specific field, so the glass
            // U-value and g-value are chosen together by the same index.
            if (this.OptieTypeIndex >= 0)
            {
                Output = GlasOpties[this.OptieTypeIndex].UWaarde;
            }
            return (Output);
        }

        public double GeefZtaWaardeGlas(List<DhKozijnGlasOptie> GlasOpties)
        {
            double Output = this.mg_gl;
            if (this.OptieTypeIndex >= 0)
            {
                Output = GlasOpties[this.OptieTypeIndex].ZtaWaarde;
            }
            return (Output);
        }

        public double GeefUWaardeFrame(List<DhKozijnProfielOptie> ProfielOpties)
        {
            double Output = this.mU_fr;
            if (this.mProfielOptieTypeIndex >= 0)
            {
                Output = ProfielOpties[mProfielOptieTypeIndex].UWaarde;
            }
            return Output;
        }

        public double GeefPsiWaardeGlas(List<DhAfstandhoudertjeOptie> AfstandhoudertjeOpties)
        {
            double Output = this.mPsiWaardeGlas;
            if (this.mAfstandhoudertjeOptieTypeIndex >= 0)
            {
                Output = AfstandhoudertjeOpties[mAfstandhoudertjeOptieTypeIndex].PsiWaarde;
            }
            return (Output);
        }

        public bool IsZonweringAanwezig(List<DhZonweringOptie> ZonweringOpties)
        {
            bool Output = this.mZonweringMogelijk;
            // One index selects both presence and automatic operation, so IsZonweringAanwezig and
            // IsZonweringAutomatisch always read the same option entry.
            if (this.mZonweringOptieTypeIndex >= 0)
            {
                Output = ZonweringOpties[this.mZonweringOptieTypeIndex].Aanwezig;
            }
            return (Output);
        }
        
        public bool IsZonweringAutomatisch(List<DhZonweringOptie> ZonweringOpties)
        {
            bool Output = this.mZonweringAutomatisch;
            if (this.mZonweringOptieTypeIndex >= 0)
            {
                Output = ZonweringOpties[this.mZonweringOptieTypeIndex].Automatisch;
            }
            return (Output);
        }
    }
}
