/*
 * Min/max extent per grid axis. The empty state is held as minimums at double.MaxValue and
 * maximums at double.MinValue, so the first point sets both ends. For example, joining (2,3,4)
 * gives Min(MaxValue,2)=2 and Max(MinValue,2)=2.
 */
using System;

namespace DhStramien
{
	/// <summary>
	/// Box in grid coordinates; a new box is empty until a point or another box is joined to it.
	/// </summary>
	public class DhStramienBoundingBox
	{
		private double mXMin = double.MaxValue;
		private double mYMin = double.MaxValue;
		private double mZMin = double.MaxValue;
		private double mXMax = double.MinValue;
		private double mYMax = double.MinValue;
		private double mZMax = double.MinValue;

		public DhStramienBoundingBox()
		{
		}

		/// <summary>
		/// The order of Van and Tot does not matter.
		/// </summary>
		public DhStramienBoundingBox(DhStramienPunt Van, DhStramienPunt Tot)
		{
			Verenig(Van);
			Verenig(Tot);
		}

		public double XMin { get { return mXMin; } }
		public double YMin { get { return mYMin; } }
		public double ZMin { get { return mZMin; } }
		public double XMax { get { return mXMax; } }
		public double YMax { get { return mYMax; } }
		public double ZMax { get { return mZMax; } }

		public bool IsLeeg
		{
			// Only X is checked, because every Verenig updates all three axes together.
			get { return mXMin > mXMax; }
		}

		public void Verenig(DhStramienPunt Punt)
		{
			mXMin = Math.Min(mXMin, Punt.x);
			mYMin = Math.Min(mYMin, Punt.y);
			mZMin = Math.Min(mZMin, Punt.z);
			mXMax = Math.Max(mXMax, Punt.x);
			mYMax = Math.Max(mYMax, Punt.y);
			mZMax = Math.Max(mZMax, Punt.z);
		}

		public void Verenig(DhStramienBoundingBox BB)
		{
			// Without this skip, an empty box's sentinel corners would push the maximums to
			// double.MaxValue.
			if (BB.IsLeeg) return;
			Verenig(new DhStramienPunt(BB.mXMin, BB.mYMin, BB.mZMin));
			Verenig(new DhStramienPunt(BB.mXMax, BB.mYMax, BB.mZMax));
		}
	}
}
