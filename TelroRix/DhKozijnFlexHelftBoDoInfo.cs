/*
 * Pairs one Guid with a list of Guids; both are set in the constructor and exposed read-only.
 */
using System;
using LorsaLin;

namespace TelroRix
{
    public class DhKozijnFlexHelftBoDoInfo
    {
        private Guid mBoId = Guid.Empty;
        private DhBasisGuidLijst mDoIds = new DhBasisGuidLijst();

        public DhKozijnFlexHelftBoDoInfo(Guid boId, DhBasisGuidLijst doIds)
        {
            mBoId = boId;
            // No null check is made, so DoIds returns whatever was passed in.
            mDoIds = doIds;
        }

        public Guid BoId
        {
            get { return mBoId; }
        }

        public DhBasisGuidLijst DoIds
        {
            get { return mDoIds; }
        }
    }
}
