/*
 * Empty marker interfaces that name the kind of instance a typed instance wraps; they declare no
 * members, so they only classify types. Most derive directly from IInstanceType, while the layout,
 * roof and opening construction markers derive from IConstruction, so anything typed as one of
 * those also counts as an IConstruction and as an IInstanceType.
 */
namespace DhGebouwModel.Grid
{
    /// <summary>
    ///     Marker for the kind of instance that a typed instance wraps.
    /// </summary>
    public interface IInstanceType
    {
    }

    /// <summary>
    /// Base of ILayoutConstruction, IRoofConstruction and IOpeningConstruction, so a check or
    /// constraint on IConstruction also accepts those three.
    /// </summary>
    public interface IConstruction : IInstanceType
    {
    }

    public interface IBuilding : IInstanceType
    {
    }

    public interface ILayoutConstruction : IConstruction
    {
    }

    public interface IJoint : IInstanceType
    {
    }

    public interface IConnectionPart : IInstanceType
    {
    }

    public interface IFrameBuildingPart : IInstanceType
    {
    }

    public interface IBuildingPart : IInstanceType
    {
    }

    public interface IRoofConstruction : IConstruction
    {
    }

    public interface IPart : IInstanceType
    {
    }

    public interface IOpeningConstruction : IConstruction
    {
    }

    public interface IOpening : IInstanceType
    {
    }

    public interface IRoom : IInstanceType
    {
    }

    public interface IUsageAreaRoomGroup : IInstanceType
    {
    }

    public interface IRoomFace : IInstanceType
    {
    }

    public interface IBuildingPartGroup : IInstanceType
    {
    }

    public interface IOverhangPhenomenon : IInstanceType
    {
    }

    public interface IObstructionPhenomenon : IInstanceType
    {
    }

    public interface IEnergyBuildingRoomGroup : IInstanceType
    {
    }

    public interface IClimateZoneRoomGroup : IInstanceType
    {
    }

    public interface IBuildingRoomGroup : IInstanceType
    {
    }

    public interface IRoomGroup : IInstanceType
    {
    }

    public interface ICalculationZoneRoomGroup : IInstanceType
    {
    }
}
