/*
 * Bundles the inputs for placing a fill choice into a frame grid cell: the fill, the target cell,
 * a turning direction and an optional size division. The two shorter constructors chain to the
 * full one, which defaults the direction to NietVanToepassing and the division to null. After
 * construction, only the cell and the division can change.
 */
namespace TelroRix
{
    public class DhKozijnPlaatsRequest
    {
        DhKozijnVullingKeuzeItem mVulling;
        FrameGridCell mGridvlak;
        DhKozijnVullingDraaiRichtingEnum mRichting;
        FrameSize mVerdeling;

        public DhKozijnPlaatsRequest(DhKozijnVullingKeuzeItem vulling, FrameGridCell gridvlak) : this(vulling,
            gridvlak: gridvlak, richting: DhKozijnVullingDraaiRichtingEnum.NietVanToepassing, verdeling: null)
        {
        }

        public DhKozijnPlaatsRequest(DhKozijnVullingKeuzeItem vulling, DhKozijnVullingDraaiRichtingEnum richting, FrameGridCell gridvlak)
            : this(vulling, gridvlak: gridvlak, richting: richting, verdeling: null)
        {
        }

        /// <summary>
        /// The only constructor that assigns the fields; the others pass their defaults through it.
        /// </summary>
        public DhKozijnPlaatsRequest(DhKozijnVullingKeuzeItem vulling, DhKozijnVullingDraaiRichtingEnum richting, FrameGridCell gridvlak,
            FrameSize verdeling)
        {
            mVulling = vulling;
            mGridvlak = gridvlak;
            mRichting = richting;
            mVerdeling = verdeling;
        }

        public DhKozijnVullingKeuzeItem Vulling {
            get { return mVulling; }
        }

        public FrameGridCell Gridvlak {
            get { return mGridvlak; }
        }

        public DhKozijnVullingDraaiRichtingEnum Richting {
            get { return mRichting; }
        }

        /// <summary>
        /// This is null when the request was built through either shorter constructor. It is also
        /// the only property with a public setter.
        /// </summary>
        public FrameSize Verdeling {
            get { return mVerdeling; }
            set { mVerdeling = value; }
        }

        /// <summary>
        /// Update het grid vlak in de request
        /// </summary>
        internal void UpdateGridvlak(FrameGridCell nieuwVlak) {
            mGridvlak = nieuwVlak;
        }
    }
}
