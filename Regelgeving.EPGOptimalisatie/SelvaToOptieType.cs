/*
 * Option type base that records which EPGOptimalisatieOptieType it stands for; the value is fixed
 * at construction and is read-only afterwards.
 */
using DhOplosser;

namespace Regelgeving.EPGOptimalisatie
{
    public class SelvaToOptieType : DhBranchBoundOptieType
    {
        private EPGOptimalisatieOptieType mOptieTypeEnum;
        
        public SelvaToOptieType(EPGOptimalisatieOptieType _OptieTypeEnum)
        {
            mOptieTypeEnum = _OptieTypeEnum;
        }
        
        public EPGOptimalisatieOptieType OptieTypeEnum
        {
            get { return mOptieTypeEnum; }
        }
    }
}
