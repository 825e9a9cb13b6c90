/*
 * Holds one fill choice: the fill, a preferred profile set, the plate type, thickness and plate,
 * plus grille id, colour, bar, proportion and division data for callers. The public constructors
 * chain into the private one, except the placement constructor, which reads plate, grille and
 * division from a fixed placement or from the fixed placement inside a turn placement. Equals
 * compares plate identity, thickness, type, profile set structure and fill, and GetHashCode uses a
 * subset of those fields.
 */
using System;
using System.Linq;
using DorviNo;
using DhGeometrieBewerkingen;
using DhDbData;
using DhGeometrie;
using DhOplosser;
using DhObject;
using TorleVel;
using System.Drawing;

namespace TelroRix
{
    public class DhKozijnVullingKeuzeItem
    {
        #region attributen
        private DhKozijnVulling mVulling;
        private DhKozijnProfielSet mVoorkeur;
        /// <summary>
        /// Glas is what the parameterless constructor leaves; the placement constructor resets it
        /// to Onbekend before it looks for a plate.
        /// </summary>
        private DhKozijnInbouwElementPlaatType mInbouwElementType = DhKozijnInbouwElementPlaatType.Glas;
        private double? mInbouwElementDikte;
        private DhKozijnInbouwElementPlaat mInbouwElement;
        private string mRoosterWuid;
        private string mOnderVleugelWuid;
        private Size mRoedes = Size.Empty;
        private Size mVerhouding = Size.Empty;
        private Color mKleur = Color.Empty;
        private string mKleurNaam = "";
        private FrameSize mVerdeling;

        #endregion
        #region constructoren
        public DhKozijnVullingKeuzeItem()
        {
        }

        /// <summary>
        /// With two arguments, C# picks this overload over the one with optional parameters,
        /// because it needs no defaults; the item gets type Glas and no thickness.
        /// </summary>
        public DhKozijnVullingKeuzeItem(DhKozijnVulling vulling,DhKozijnProfielSet voorkeur)
            : this(vulling, voorkeur, DhKozijnInbouwElementPlaatType.Glas, null)
        { 

        }
        /// <summary>
        /// Chosen only when a type is passed, so its Onbekend default never applies to a
        /// two-argument call.
        /// </summary>
        public DhKozijnVullingKeuzeItem(DhKozijnVulling vulling, DhKozijnProfielSet voorkeur, 
            DhKozijnInbouwElementPlaatType inbouwElementType = DhKozijnInbouwElementPlaatType.Onbekend, 
            double? inbouwElementDikte = null)
            : this(vulling, voorkeur, inbouwElementType, inbouwElementDikte, null)
        {

        }

        /// <summary>
        /// The type is forced to Glas and the thickness left null, even when the given plate has a
        /// Dikte.
        /// </summary>
        public DhKozijnVullingKeuzeItem(DhKozijnVulling vulling, DhKozijnProfielSet voorkeur, DhKozijnInbouwElementPlaat inbouwElement)
            : this(vulling, voorkeur, DhKozijnInbouwElementPlaatType.Glas, null, inbouwElement)
        { }
        private DhKozijnVullingKeuzeItem(DhKozijnVulling vulling,DhKozijnProfielSet voorkeur, 
            DhKozijnInbouwElementPlaatType inbouwElementType= DhKozijnInbouwElementPlaatType.Onbekend, 
            double? inbouwElementDikte = null, 
            DhKozijnInbouwElementPlaat inbouwElement=null)
        {
            mVulling = vulling;
            mVoorkeur=voorkeur;
            // glas
            mInbouwElementType = inbouwElementType;
            mInbouwElementDikte = inbouwElementDikte;
            mInbouwElement = inbouwElement;
            mRoedes = Size.Empty;
        }

        /// <summary>
        /// Starts from type Onbekend, an empty grille id and no division, and keeps these when no
        /// fixed placement is found. Kleur, KleurNaam, GlasRoedes and Verhouding stay at their
        /// initial empty values.
        /// </summary>
        public DhKozijnVullingKeuzeItem(DhKozijnVullingPlaatsing vulling,DhKozijnProfielSet voorkeur)
        {
            mVulling = vulling.Vulling;
            mInbouwElement = null;
            mInbouwElementType = DhKozijnInbouwElementPlaatType.Onbekend;
            mRoosterWuid = "";
            mVerdeling = null;
            DhKozijnVullingVastPlaatsing vastopbouw = null;
            if (vulling is DhKozijnVullingVastPlaatsing)
            {
                vastopbouw = vulling as DhKozijnVullingVastPlaatsing;
            }
            else if (vulling is DhKozijnVullingDraaiPlaatsing)
            {
                // For a turn placement the inner placement is used, but only when it is a fixed
                // one; any other inner placement gives null here.
                vastopbouw = (vulling as DhKozijnVullingDraaiPlaatsing).InnerVullingPlaatsing as DhKozijnVullingVastPlaatsing;
            }
            if (vastopbouw != null)
            {
                mInbouwElement = vastopbouw.InbouwElement;
                mInbouwElementDikte = mInbouwElement.Dikte;
                // A transparent plate gives Glas; any other plate gives Paneel.
                mInbouwElementType = mInbouwElement.IsDoorzichtig ? DhKozijnInbouwElementPlaatType.Glas : DhKozijnInbouwElementPlaatType.Paneel;
                if (vastopbouw.HeeftVentilatierooster)
                {
                    // Only the first grille is recorded, as its instance's WUID string.
                    DhKozijnVentilatieroosterPlaatsing rooster = vastopbouw.Ventilatieroosters.First<DhKozijnVentilatieroosterPlaatsing>();
                    mRoosterWuid = rooster.Ventilatierooster.Instantie.WriteWuidString();
                }
                // The item holds a new FrameSize built from the placement's mVerdeling, not the
                // placement's own object.
                mVerdeling = new FrameSize(vastopbouw.mVerdeling);
            }

            mVoorkeur = voorkeur;
        }
        #endregion

        #region properties

        public DhKozijnVulling Vulling { get { return mVulling; } set { mVulling = value; } }
        public string RoosterWuid { get { return mRoosterWuid; } set { mRoosterWuid = value; } }
        public string OnderVleugelWuid { get { return mOnderVleugelWuid; } set { mOnderVleugelWuid = value; } }
        public Color Kleur { get { return mKleur; } set { mKleur = value; } }
        public string KleurNaam { get { return mKleurNaam; } set { mKleurNaam = value; } }
        public FrameSize Verdeling { get { return mVerdeling; } set { mVerdeling = value; } }
        public DhKozijnProfielSet Voorkeur { get { return mVoorkeur; } set { mVoorkeur = value; } }
        public DhKozijnInbouwElementPlaatType InbouwElementType { get { return mInbouwElementType; } set { mInbouwElementType = value; } }
        public double? InbouwElementDikte { get { return mInbouwElementDikte; } set { mInbouwElementDikte = value; } }
        public DhKozijnInbouwElementPlaat InbouwElement { get { return mInbouwElement; } set { mInbouwElement = value; } }
        public Size GlasRoedes { get { return mRoedes; } set { mRoedes = value; } }
        public Size Verhouding { get { return mVerhouding; } set { mVerhouding = value; } }

        #endregion
        #region Equals

        /// <summary>
        /// Items are equal when both or neither have a plate, the plates' instances share an
        /// ObjectId, the thicknesses and types match, the profile sets are structurally equal and
        /// the fills are equal. Grille, colours, bars, proportion, division and OnderVleugelWuid
        /// are ignored, so items that differ only in colour compare equal.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (obj is DhKozijnVullingKeuzeItem)
            {
                DhKozijnVullingKeuzeItem vki = obj as DhKozijnVullingKeuzeItem;
                if (mInbouwElement == null)
                {
                    if (vki.mInbouwElement != null) return false;
                }
                else
                {
                    if (vki.mInbouwElement == null) return false;
                    if (mInbouwElement.Instantie.ObjectId != vki.mInbouwElement.Instantie.ObjectId) return false;
                }
                // Nullable Equals makes two null thicknesses equal and a null against a value
                // unequal; for example, null against 4.0 returns false.
                if (mInbouwElementDikte.Equals(vki.mInbouwElementDikte)==false) return false;
                if (mInbouwElementType.Equals(vki.mInbouwElementType)==false) return false;
                if (mVoorkeur == null)
                {
                    if (vki.mVoorkeur != null) return false;
                }
                else
                {
                    if (vki.mVoorkeur == null) return false;
                    if (!mVoorkeur.EqualsStructuur(vki.mVoorkeur)) return false;
                }
                if (mVulling == null)
                {
                    if (vki.mVulling != null) return false;
                }
                else
                {
                    if (vki.mVulling == null) return false;
                    if (!mVulling.Equals(vki.mVulling)) return false;
                }
                return true;
            }
            return false;
        }

        public override int GetHashCode()
        {
            // Built only from fields that Equals compares, so equal items hash the same.
            unchecked
            {
                int hash = mInbouwElementType.GetHashCode();
                hash = hash * 31 + mInbouwElementDikte.GetHashCode();
                // Plate identity is added only when a plate is set. Profile set and fill are left
                // out, which still gives equal items equal hashes.
                if (mInbouwElement != null) hash = hash * 31 + mInbouwElement.Instantie.ObjectId.GetHashCode();
                return hash;
            }
        }

        #endregion
    }
}
