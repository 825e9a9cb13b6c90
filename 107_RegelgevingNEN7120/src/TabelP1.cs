namespace Regelgeving.NEN7120
{
	public static class TabelP1
	{
        static TabelP1()
		{
		}

        /// <summary>
        /// Maps Rc to an insulation thickness by frame type. Each threshold is an exclusive upper
        /// bound, so Rc exactly at a limit gets the next step up. Types other than "A", "B" and "C"
        /// give 0.
        /// </summary>
        public static double IsolatieDikte(string KozijnType, double Rc)
        {
            double dummy = 0;

            if (KozijnType == "A")
            {
                // For example, Rc 0.5 gives 30, and any Rc of 1.29 or more gives 300.
                if (Rc < 0.32) dummy = 0;
                else if (Rc < 0.49) dummy = 10;
                else if (Rc < 0.61) dummy = 20;
                else if (Rc < 0.71) dummy = 30;
                else if (Rc < 0.78) dummy = 40;
                else if (Rc < 0.85) dummy = 50;
                else if (Rc < 0.9) dummy = 60;
                else if (Rc < 0.94) dummy = 70;
                else if (Rc < 0.98) dummy = 80;
                else if (Rc < 1.02) dummy = 90;
                else if (Rc < 1.05) dummy = 100;
                else if (Rc < 1.07) dummy = 110;
                else if (Rc < 1.1) dummy = 120;
                else if (Rc < 1.12) dummy = 130;
                else if (Rc < 1.14) dummy = 140;
                else if (Rc < 1.15) dummy = 150;
                else if (Rc < 1.17) dummy = 160;
                else if (Rc < 1.18) dummy = 170;
                else if (Rc < 1.2) dummy = 180;
                else if (Rc < 1.21) dummy = 190;
                else if (Rc < 1.22) dummy = 200;
                else if (Rc < 1.23) dummy = 210;
                else if (Rc < 1.24) dummy = 220;
                else if (Rc < 1.25) dummy = 230;
                else if (Rc < 1.26) dummy = 240;
                else if (Rc < 1.26) dummy = 250;
                else if (Rc < 1.27) dummy = 260;
                else if (Rc < 1.28) dummy = 270;
                else if (Rc < 1.28) dummy = 280;
                else if (Rc < 1.29) dummy = 290;
                else dummy = 300;

            }
            if (KozijnType == "B")
            {
                if (Rc < 0.23) dummy = 0;
                else if (Rc < 0.31) dummy = 10;
                else if (Rc < 0.35) dummy = 20;
                else if (Rc < 0.38) dummy = 30;
                else if (Rc < 0.41) dummy = 40;
                else if (Rc < 0.42) dummy = 50;
                else if (Rc < 0.44) dummy = 60;
                else if (Rc < 0.45) dummy = 70;
                else if (Rc < 0.46) dummy = 90;
                else if (Rc < 0.47) dummy = 100;
                else if (Rc < 0.48) dummy = 120;
                else if (Rc < 0.49) dummy = 140;
                else if (Rc < 0.5) dummy = 180;
                else if (Rc < 0.51) dummy = 230;
                else dummy = 300;
            }
            else if (KozijnType == "C")
            {
                // For example, Rc 0.155 gives 40, and 0.18 or more gives 300.
                if (Rc < 0.11) dummy = 0;
                else if (Rc < 0.13) dummy = 10;
                else if (Rc < 0.14) dummy = 20;
                else if (Rc < 0.15) dummy = 30;
                else if (Rc < 0.16) dummy = 40;
                else if (Rc < 0.17) dummy = 70;
                else if (Rc < 0.18) dummy = 140;
                else dummy = 300;
            }

            return dummy;
        }

        /// <summary>
        /// Tells whether an air gap applies for the frame type and Rc. Thresholds are exclusive
        /// upper bounds, and unknown types give false.
        /// </summary>
        public static bool Luchtspouw(string KozijnType, double Rc)
        {
            bool dummy = false;

            if (KozijnType == "A")
            {
                // An air gap applies only in the bands 0.43 to 0.49, 0.56 to 0.61 and 0.67 to
                // 0.71.
                if (Rc < 0.32) dummy = false;
                else if (Rc < 0.43) dummy = false;
                else if (Rc < 0.49) dummy = true;
                else if (Rc < 0.56) dummy = false;
                else if (Rc < 0.61) dummy = true;
                else if (Rc < 0.67) dummy = false;
                else if (Rc < 0.71) dummy = true;
                else dummy = false;
            }
            else if (KozijnType == "B")
            {
                if (Rc < 0.23) dummy = false;
                else if (Rc < 0.28) dummy = false;
                else if (Rc < 0.31) dummy = true;
                else if (Rc < 0.34) dummy = false;
                else if (Rc < 0.35) dummy = true;
                else if (Rc < 0.37) dummy = false;
                else if (Rc < 0.38) dummy = true;
                else dummy = false;
            }
            else if (KozijnType == "C")
            {
                // An air gap applies only for 0.12 ≤ Rc < 0.13.
                if (Rc < 0.12) dummy = false;
                else if (Rc < 0.13) dummy = true;
                else dummy = false;
            }

            return dummy;
        }
	}
}
