/*
 * Holds one visualization setting: a type, a CAD code, a line flag, a scale set and fill and line
 * colours.
 */
namespace Stramien.Geometrie
{
	using DhGeometrie;
	using System.Drawing;

	public class VisualizationConfig
	{
		private string mType;
		/// <summary>
		/// Static, as is the line colour below, so every instance shares both colours and setting
		/// one changes them all.
		/// </summary>
		private static Color mMyColor;
		/// <summary>
		/// Unlike the colours, each instance gets its own scale set.
		/// </summary>
		private DhGeSchaalSet mSchaalSet = new DhGeSchaalSet(true);
		private static Color mMyLineColor;
		private string mCadCode;
		private bool mIsLijnvormig;

		public string Type { get => this.mType; set => this.mType = value; }

		public Color myColor { get => mMyColor; set => mMyColor = value; }

		public DhGeSchaalSet SchaalSet { get => mSchaalSet; set => mSchaalSet = value; }

		public string CadCode { get => this.mCadCode; set => this.mCadCode = value; }

		public bool IsALine { get => this.mIsLijnvormig; set => this.mIsLijnvormig = value; }

		public Color myLineColor { get => mMyLineColor; set => mMyLineColor = value; }
	}
}
