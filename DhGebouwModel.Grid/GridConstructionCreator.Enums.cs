/*
 * Declares two enums nested inside the partial GridConstructionCreator class.
 */
namespace DhGebouwModel.Grid
{
	public partial class GridConstructionCreator
	{
		private enum LayoutDoorAlignment
		{
			Left,
			Right
		}

		public enum HorizontalJointType
		{
			/// <summary>
			/// Listed first, so None is the enum's default value.
			/// </summary>
			None,
			Ridge,
			Gutter,
			Mansard
		}
	}
}
