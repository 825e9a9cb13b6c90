/*
 * Holds one serre's data as two parallel groups of lists plus a few scalar settings. The Scheiding
 * lists of EPGConstructie, EPGDaglichtopening, EPGPerimeter and EPGResultaatKoudebrug stand beside
 * the serre's own EPGConstructie, EPGDaglichtopening, EPGVloer and EPGResultaatKoudebrug lists.
 * The constructor creates every list empty and gives the scalars fixed start values; the
 * properties store and return values with no checks, and getters hand out the stored list
 * instances so callers fill them in place.
 */
using System;
using System.Collections.Generic;

namespace Regelgeving.NEN7120Data
{
    public class EPGSerre
    {
        /// <summary>
        /// The Scheiding group has an EPGPerimeter list where the serre's own group has Vloeren;
        /// each EPGVloer carries its own Perimeters list instead.
        /// </summary>
        private List<EPGConstructie> mScheidingConstructies;
        private List<EPGDaglichtopening> mScheidingDaglichtopeningen;
        private List<EPGPerimeter> mScheidingPerimeters;
        private List<EPGResultaatKoudebrug> mScheidingKoudebruggen;
        private List<EPGConstructie> mConstructies;
        private List<EPGDaglichtopening> mDaglichtopeningen;
        /// <summary>
        /// Each EPGVloer keeps its own FractieTransparant, which starts at 0, while the serre's
        /// starts at 1.
        /// </summary>
        private List<EPGVloer> mVloeren;
        private List<EPGResultaatKoudebrug> mKoudebruggen;
        private double mGemiddeldeHellingshoek;
        private OrientatieEnum mGemiddeldeOrientatie;
        private double mFractieTransparant;
        private double mAandeelInfiltratie;
        /// <summary>
        /// Guid is a struct and can't be null, so Guid.Empty is the only unset state this field can
        /// hold.
        /// </summary>
        private Guid mRuimteId;

        /// <summary>
        /// Every list is created here so none is null on a new serre; the setters can still swap in
        /// null or a list shared with another object.
        /// </summary>
        public EPGSerre()
        {
            {
                this.mScheidingConstructies = new List<EPGConstructie>();
                this.mScheidingDaglichtopeningen = new List<EPGDaglichtopening>();
                this.mScheidingPerimeters = new List<EPGPerimeter>();
                this.mScheidingKoudebruggen = new List<EPGResultaatKoudebrug>();
                this.mConstructies = new List<EPGConstructie>();
                this.mDaglichtopeningen = new List<EPGDaglichtopening>();
                this.mVloeren = new List<EPGVloer>();
                this.mKoudebruggen = new List<EPGResultaatKoudebrug>();
                // Start values are GemiddeldeHellingshoek 90, Zuid, and 1 for both fractions; a
                // caller that never sets them gets these rather than zeros.
                this.mGemiddeldeHellingshoek = 90;
                // Set explicitly, so the value doesn't fall back to OrientatieEnum's 0 member.
                this.mGemiddeldeOrientatie = OrientatieEnum.Zuid;
                this.mFractieTransparant = 1;
                this.mAandeelInfiltratie = 1;
                this.mRuimteId = Guid.Empty;
            }
        }

        /// <summary>
        /// Returns the list instance itself; the setter stores the caller's list without copying,
        /// so two serres given the same list share its entries.
        /// </summary>
        public List<EPGConstructie> ScheidingConstructies
        {
            get
            {
                return this.mScheidingConstructies;
            }
            set
            {
                this.mScheidingConstructies = value;
            }
        }

        public List<EPGDaglichtopening> ScheidingDaglichtopeningen
        {
            get
            {
                return this.mScheidingDaglichtopeningen;
            }
            set
            {
                this.mScheidingDaglichtopeningen = value;
            }
        }

        public List<EPGPerimeter> ScheidingPerimeters
        {
            get
            {
                return this.mScheidingPerimeters;
            }
            set
            {
                this.mScheidingPerimeters = value;
            }
        }

        public List<EPGResultaatKoudebrug> ScheidingKoudebruggen
        {
            get
            {
                return this.mScheidingKoudebruggen;
            }
            set
            {
                this.mScheidingKoudebruggen = value;
            }
        }

        public List<EPGConstructie> Constructies
        {
            get
            {
                return this.mConstructies;
            }
            set
            {
                this.mConstructies = value;
            }
        }

        public List<EPGDaglichtopening> Daglichtopeningen
        {
            get
            {
                return this.mDaglichtopeningen;
            }
            set
            {
                this.mDaglichtopeningen = value;
            }
        }

        public List<EPGVloer> Vloeren
        {
            get
            {
                return this.mVloeren;
            }
            set
            {
                this.mVloeren = value;
            }
        }

        public List<EPGResultaatKoudebrug> Koudebruggen
        {
            get
            {
                return this.mKoudebruggen;
            }
            set
            {
                this.mKoudebruggen = value;
            }
        }

        public double GemiddeldeHellingshoek
        {
            get
            {
                return this.mGemiddeldeHellingshoek;
            }
            set
            {
                this.mGemiddeldeHellingshoek = value;
            }
        }

        public OrientatieEnum GemiddeldeOrientatie
        {
            get
            {
                return this.mGemiddeldeOrientatie;
            }
            set
            {
                this.mGemiddeldeOrientatie = value;
            }
        }

        /// <summary>
        /// No range check; any double, including values above 1 or below 0, is stored.
        /// </summary>
        public double FractieTransparant
        {
            get
            {
                return this.mFractieTransparant;
            }
            set
            {
                this.mFractieTransparant = value;
            }
        }

        /// <summary>
        /// Stored alone; it isn't derived from Koudebruggen or any other list.
        /// </summary>
        public double AandeelInfiltratie
        {
            get
            {
                return this.mAandeelInfiltratie;
            }
            set
            {
                this.mAandeelInfiltratie = value;
            }
        }

        public Guid RuimteId
        {
            get
            {
                return this.mRuimteId;
            }
            set
            {
                this.mRuimteId = value;
            }
        }
    }
}
