/*
 * Two plain value holders with no logic of their own. DwellingConstructionRoofOverride bundles a
 * roof orientation with the instances to use for dormer, skylight, chimney, roof covering and
 * solar panel, plus a dormer size flag, and all of these can be set again after construction.
 * DwellingWithExpectedDimensions pairs a dwelling instance with its expected width, depth and
 * height, which are fixed once constructed.
 */
using LorsaLin;
using DorviNo;
using DhGeometrie;
using DhObject;
using GalreLin;
using System;

namespace DhGebouwModel.Grid
{
    public class DwellingConstructionRoofOverride
    {
        /// <summary>
        /// The solar panel argument is optional and stays null when omitted.
        /// </summary>
        public DwellingConstructionRoofOverride(RoofOrientation roofType, DhInstantie dormer, bool dormerIsLarge, DhInstantie skylight, DhInstantie chimney, DhInstantie cover, DhInstantie solar = null)
        {
            RoofType = roofType;
            Dormer = dormer;
            DormerIsLarge = dormerIsLarge;
            Skylight = skylight;
            Chimney = chimney;
            RoofCovering = cover;
            SolarPanel = solar;
        }

        /// <summary>
        /// Forwards to the full constructor with a null roof covering; its boolean argument is
        /// stored in DormerIsLarge.
        /// </summary>
        public DwellingConstructionRoofOverride(RoofOrientation orientation, DhInstantie sloopedDormerBuildingPart, bool isSkylightOnPartOfRoof, DhInstantie skylightBuildingPart, DhInstantie chimneyBuildingPart, DhInstantie solarPanelBuildingPart = null)
            : this(orientation, sloopedDormerBuildingPart, isSkylightOnPartOfRoof, skylightBuildingPart, chimneyBuildingPart, null, solarPanelBuildingPart)
        {
        }

        public RoofOrientation RoofType { get; set; }
        public DhInstantie Dormer { get; set; }
        public bool DormerIsLarge { get; set; }
        public DhInstantie Skylight { get; set; }
        public DhInstantie Chimney { get; set; }
        public DhInstantie RoofCovering { get; set; }
        public DhInstantie SolarPanel { get; set; }
    }

    public class DwellingWithExpectedDimensions
    {
        public DhInstantie Instance { get; }
        public Double XWidth { get; }
        public Double YDepth { get; }
        public Double ZHeight { get; }

        public DwellingWithExpectedDimensions(DhInstantie instance, double width, double depth, double height)
        {
            this.Instance = instance;
            this.XWidth = width;
            this.YDepth = depth;
            this.ZHeight = height;
        }
    }
}
