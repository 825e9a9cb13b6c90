/*
 * Read-only record of a building layer's number, storey level and layout id, all fixed at
 * construction.
 */
namespace Stramien.Gebouw
{
	public class DhBuildingLayer
	{
		private int mBuildingLayerNumber;
		private double mStoreyLevel;
		private System.Guid mLayoutId;

		public DhBuildingLayer(int BuildingLayer, double StoreyLevel, System.Guid LayoutId)
		{
			mBuildingLayerNumber = BuildingLayer;
			mStoreyLevel = StoreyLevel;
			mLayoutId = LayoutId;
		}

		public System.Guid LayoutId
		{
			get { return mLayoutId; }
		}

		public int BuildingLayerNumber
		{
			get { return mBuildingLayerNumber; }
		}

		public double StoreyLevel
		{
			get { return mStoreyLevel; }
		}
	}
}
