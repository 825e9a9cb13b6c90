/*
 * Wraps a glazing system together with its variants. On construction it gathers, across all
 * variants, the distinct glazing-setting profiles for the profile side, those for the glazing-bead
 * side, and the distinct glazing beads. Each list keeps the order in which items were first seen.
 * The properties return the stored lists themselves, so a caller that changes a returned list
 * changes this object's state.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace TelroRix
{
    public class DhKozijnBeglazingsysteemVarianten
    {
        private DhKozijnBeglazingsysteem mSysteem;
        private List<DhKozijnBeglazingsysteem> mVarianten = new List<DhKozijnBeglazingsysteem>();
        private List<DhKozijnProfielGlaslat> mGlaslatten = new List<DhKozijnProfielGlaslat>();
        private List<DhKozijnProfielGlaszetting> mGzpPz = new List<DhKozijnProfielGlaszetting>();
        private List<DhKozijnProfielGlaszetting> mGzpLz = new List<DhKozijnProfielGlaszetting>();

        public DhKozijnBeglazingsysteemVarianten(DhKozijnBeglazingsysteem beglazingsysteem, List<DhKozijnBeglazingsysteem> varianten)
        {
            mSysteem = beglazingsysteem;
            // The caller's list is stored as is, replacing the field initializer. Count and
            // Varianten therefore follow any later changes the caller makes to that list.
            mVarianten = varianten;

            // Duplicates are dropped with List.Contains, a linear scan per item. For example,
            // variants with profiles [p1, p2] and [p2, p3] give [p1, p2, p3].
            foreach (var varianten_ in varianten)
            {
                foreach (var glz in varianten_.GlaszettingsProfielenProfielzijde)
                {
                    if (!mGzpPz.Contains(glz))
                    {
                        mGzpPz.Add(glz);
                    }
                }
                
                foreach (var glz in varianten_.GlaszettingsProfielenGlaslatzijde)
                {
                    if (!mGzpLz.Contains(glz))
                    {
                        mGzpLz.Add(glz);
                    }
                }

                foreach (var glz in varianten_.Glaslatten)
                {
                    if (!mGlaslatten.Contains(glz))
                    {
                        mGlaslatten.Add(glz);
                    }
                }
            }
        }

        public DhKozijnBeglazingsysteem Beglazingsysteem => mSysteem;

        public int Count => Varianten.Count;

        public List<DhKozijnProfielGlaslat> Glaslatten => mGlaslatten;

        public List<DhKozijnProfielGlaszetting> GlaszettingProfielenProfielzijde => mGzpPz;

        public List<DhKozijnProfielGlaszetting> GlaszettingProfielenGlaslatzijde => mGzpLz;

        public List<DhKozijnBeglazingsysteem> Varianten => mVarianten;
    }
}
