/*
 * Turns a thermal resistance Rc into two lookups per frame type: an insulation thickness step and
 * whether an air gap applies. Both methods walk a ladder of ascending exclusive upper bounds, and
 * the first bound that Rc falls below decides the result. The methods share no state and can be
 * called in any order or on their own.
 */
namespace Regelgeving.NEN7120
{
	public static class TabelP1
	{
        /// <summary>
        /// The static constructor is empty, so the class needs no setup before either method is
        /// called.
        /// </summary>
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
            // The string comparisons below are exact and case-sensitive, so "a" or " A" matches no
            // branch and the method returns this 0.
            double isolatieDikte = 0;

            if (KozijnType == "A")
            {
                // For example, Rc 0.5 gives 30, and any Rc of 1.29 or more gives 300.
                if (Rc < 0.32) isolatieDikte = 0;
                else if (Rc < 0.49) isolatieDikte = 10;
                else if (Rc < 0.61) isolatieDikte = 20;
                else if (Rc < 0.71) isolatieDikte = 30;
                else if (Rc < 0.78) isolatieDikte = 40;
                else if (Rc < 0.85) isolatieDikte = 50;
                else if (Rc < 0.9) isolatieDikte = 60;
                else if (Rc < 0.94) isolatieDikte = 70;
                else if (Rc < 0.98) isolatieDikte = 80;
                else if (Rc < 1.02) isolatieDikte = 90;
                else if (Rc < 1.05) isolatieDikte = 100;
                else if (Rc < 1.07) isolatieDikte = 110;
                else if (Rc < 1.1) isolatieDikte = 120;
                else if (Rc < 1.12) isolatieDikte = 130;
                else if (Rc < 1.14) isolatieDikte = 140;
                else if (Rc < 1.15) isolatieDikte = 150;
                else if (Rc < 1.17) isolatieDikte = 160;
                else if (Rc < 1.18) isolatieDikte = 170;
                else if (Rc < 1.2) isolatieDikte = 180;
                else if (Rc < 1.21) isolatieDikte = 190;
                else if (Rc < 1.22) isolatieDikte = 200;
                else if (Rc < 1.23) isolatieDikte = 210;
                else if (Rc < 1.24) isolatieDikte = 220;
                else if (Rc < 1.25) isolatieDikte = 230;
                else if (Rc < 1.26) isolatieDikte = 240;
                else if (Rc < 1.26) isolatieDikte = 250;
                else if (Rc < 1.27) isolatieDikte = 260;
                else if (Rc < 1.28) isolatieDikte = 270;
                else if (Rc < 1.28) isolatieDikte = 280;
                else if (Rc < 1.29) isolatieDikte = 290;
                else isolatieDikte = 300;

            }
            // This is a separate if rather than an else-if, but "A" fails both this test and the C
            // test, so an A result is never overwritten.
            if (KozijnType == "B")
            {
                // The steps are uneven, for example 70 then 90, and 180 then 230. As a trace, Rc
                // 0.455 fails every bound up to 0.45 and stops at < 0.46, giving 90.
                if (Rc < 0.23) isolatieDikte = 0;
                else if (Rc < 0.31) isolatieDikte = 10;
                else if (Rc < 0.35) isolatieDikte = 20;
                else if (Rc < 0.38) isolatieDikte = 30;
                else if (Rc < 0.41) isolatieDikte = 40;
                else if (Rc < 0.42) isolatieDikte = 50;
                else if (Rc < 0.44) isolatieDikte = 60;
                else if (Rc < 0.45) isolatieDikte = 70;
                else if (Rc < 0.46) isolatieDikte = 90;
                else if (Rc < 0.47) isolatieDikte = 100;
                else if (Rc < 0.48) isolatieDikte = 120;
                else if (Rc < 0.49) isolatieDikte = 140;
                else if (Rc < 0.5) isolatieDikte = 180;
                else if (Rc < 0.51) isolatieDikte = 230;
                else isolatieDikte = 300;
            }
            else if (KozijnType == "C")
            {
                // For example, Rc 0.155 gives 40, and 0.18 or more gives 300.
                if (Rc < 0.11) isolatieDikte = 0;
                else if (Rc < 0.13) isolatieDikte = 10;
                else if (Rc < 0.14) isolatieDikte = 20;
                else if (Rc < 0.15) isolatieDikte = 30;
                else if (Rc < 0.16) isolatieDikte = 40;
                else if (Rc < 0.17) isolatieDikte = 70;
                else if (Rc < 0.18) isolatieDikte = 140;
                else isolatieDikte = 300;
            }

            // A NaN Rc fails every < test and falls through to the final else, so it gives 300 for
            // a known type.
            return isolatieDikte;
        }

        /// <summary>
        /// Tells whether an air gap applies for the frame type and Rc. Thresholds are exclusive
        /// upper bounds, and unknown types give false.
        /// </summary>
        public static bool Luchtspouw(string KozijnType, double Rc)
        {
            // Starting at false is what makes unknown frame types, and any Rc outside the true
            // bands, return no air gap.
            bool luchtspouw = false;

            // Traced through the bands, Rc 0.45 gives true and Rc 0.5 gives false. The first two
            // branches both give false and only split the range at 0.32.
            if (KozijnType == "A")
            {
                // An air gap applies only in the bands 0.43 to 0.49, 0.56 to 0.61 and 0.67 to
                // 0.71.
                if (Rc < 0.32) luchtspouw = false;
                else if (Rc < 0.43) luchtspouw = false;
                else if (Rc < 0.49) luchtspouw = true;
                else if (Rc < 0.56) luchtspouw = false;
                else if (Rc < 0.61) luchtspouw = true;
                else if (Rc < 0.67) luchtspouw = false;
                else if (Rc < 0.71) luchtspouw = true;
                else luchtspouw = false;
            }
            else if (KozijnType == "B")
            {
                // For type B, an air gap applies only for 0.28 ≤ Rc < 0.31, 0.34 ≤ Rc < 0.35 and
                // 0.37 ≤ Rc < 0.38. For example, Rc 0.3 gives true.
                if (Rc < 0.23) luchtspouw = false;
                else if (Rc < 0.28) luchtspouw = false;
                else if (Rc < 0.31) luchtspouw = true;
                else if (Rc < 0.34) luchtspouw = false;
                else if (Rc < 0.35) luchtspouw = true;
                else if (Rc < 0.37) luchtspouw = false;
                else if (Rc < 0.38) luchtspouw = true;
                else luchtspouw = false;
            }
            else if (KozijnType == "C")
            {
                // An air gap applies only for 0.12 ≤ Rc < 0.13.
                if (Rc < 0.12) luchtspouw = false;
                else if (Rc < 0.13) luchtspouw = true;
                else luchtspouw = false;
            }

            // A NaN Rc reaches the final else of whichever branch matches and so returns false for
            // every type.
            return luchtspouw;
        }
	}
}
