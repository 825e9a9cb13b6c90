/*
 * Wraps a building-model instance with a dwelling subtype and a roof type, both worked out once at
 * construction, so option definitions can filter on them without walking the instance tree again.
 * The subtype comes from the top building above the instance and the roof type from the top
 * construction above it. Each falls back to Unknown when no such ancestor is found or none of the
 * checks match. The copy constructor shares the same instance reference rather than looking the
 * properties up again.
 */
using DhObject;
using GalreLin;
using DhGebouwModel;
using DhGebouwModel.Grid;
using LorsaLin;

using DhOptionsLibrary.Helpers;

namespace DhOptionsLibrary
{
    /* stores the instance together with its standard properties:
     * the dwelling type, taken from the top building instance
     * and the roof type, taken from the top construction instance
     * */
    public class DhInstanceInOption
    {
        private DhInstantie mInstance;
        private DwellingSubType mDwellingSubType;
        private RoofType mRoofType;

        /// <summary>
        /// Leaves both properties Unknown, which DhOptionDefinition.TryApplyToInstance accepts only
        /// for options valid for every dwelling subtype or for both roof types.
        /// </summary>
        public DhInstanceInOption()
        {
            mInstance = null;
            mDwellingSubType = DwellingSubType.Unknown;
            mRoofType = RoofType.Unknown;
        }

        public DhInstanceInOption(DhInstantie _Instance)
        {
            mInstance = _Instance;
            GetStandardProperties();
        }

        public DhInstanceInOption(DhInstanceInOption _InstanceInOption)
        {
            mInstance = _InstanceInOption.mInstance;
            mDwellingSubType = _InstanceInOption.mDwellingSubType;
            mRoofType = _InstanceInOption.mRoofType;
        }

        public DhInstantie Instance
        {
            get { return mInstance; }
        }

        public DwellingSubType DwellingSubType
        {
            get { return mDwellingSubType; }
        }

        public RoofType RoofType
        {
            get { return mRoofType; }
        }

        private void GetStandardProperties()
        {
            // find instance in buildingmodel i.e. instance which can have a building type
            DhInstantie BuildingInstance = DhGebouwModel.Grid.InstanceTree.GetTopBuilding(mInstance);
            mDwellingSubType = DwellingSubType.Unknown;
            if (BuildingInstance != null)
            {
                // The checks run in this order and the first match wins, so a building that
                // answers to several queries takes the earliest subtype; this chain never yields
                // UrbanVilla.
                if (DhInstanceQuery.IsTerracedHouse(BuildingInstance))
                    mDwellingSubType = DwellingSubType.TerracedHouse;
                else if (DhInstanceQuery.IsSemiDetachedHouse(BuildingInstance))
                    mDwellingSubType = DwellingSubType.SemiDeteachedHouse;
                else if (DhInstanceQuery.IsDetachedHouse(BuildingInstance))
                    mDwellingSubType = DwellingSubType.DetachedHouse;
                else if (DhInstanceQuery.IsGalleryFlat(BuildingInstance))
                    mDwellingSubType = DwellingSubType.GalleryFlat;
                else if (DhInstanceQuery.IsPorchFlat(BuildingInstance))
                    mDwellingSubType = DwellingSubType.PorchFlat;
                else if (DhInstanceQuery.IsUpstairsDownstairs(BuildingInstance))
                    mDwellingSubType = DwellingSubType.UpstairsDownstairs;
            }

            DhInstantie ConstructionInstance = DhGebouwModel.Grid.InstanceTree.GetTopConstruction(mInstance);
            // A top construction that is not a roof construction yields Unknown, since the roof
            // type is read only through IRoofConstruction.
            if ((ConstructionInstance == null) || (!DhInstanceQuery.IsRoofConstruction(ConstructionInstance)))
                mRoofType = RoofType.Unknown;
            else
                mRoofType = ConstructionInstance.Typed<IRoofConstruction>().GetRoofType();
        }
    }
}
