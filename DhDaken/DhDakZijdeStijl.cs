/*
 * Holds the per-side values mLen and mAng, a thickness exposed as DikteDakPakket, VlakNummer,
 * visibility and optional ids; DhDakVoetlijn keeps these in mVorm.
 */
using LorsaLin;
using DhGebouwModel;
using DhGeometrie;

namespace DhDaken
{
    public class DhDakZijdeStijl
    {
        public double mLen;
        public double mAng;
        double mDikte;
        public int VlakNummer;
        public bool mIsZichtbaar;
        public int? mVormStijlId;
        public int? mMateriaalId;

        public double DikteDakPakket
        {
            get { return mDikte; }
            set { mDikte = value; }
        }
    }
}
