using Autodesk.Revit.DB;

namespace DhRevitAlgemeen
{
	public static class DimensionExtension
	{
		/// <summary>
		/// Returns true if the dimension is LinearDimension.
		/// True if the DimensionShape parameter is 'DB.DimensionShape.Linear'.
		/// Works also for temporary dimensions.
		/// </summary>
		/// <remarks>toegevoegd met van SOLRADEXVoorRevit</remarks>
		public static bool IsLinear(this Autodesk.Revit.DB.Dimension Dim)
		{
			return Dim.DimensionShape == DimensionShape.Linear;
		}
		
		/// <summary>
		/// Retrieve the specified 'BuiltInParameter' value for the given dimension.
		/// </summary>
		/// <remarks>toegevoegd met van SOLRADEXVoorRevit</remarks>
		public static object GetParameter(this Autodesk.Revit.DB.Dimension Dim, 
			Autodesk.Revit.DB.BuiltInParameter BuiltInPar)
		{
			object retValue = null;
			// The value is read from the dimension type, not the dimension itself, so every
			// dimension sharing that type gives the same result.
			Parameter p = Dim.DimensionType.get_Parameter(BuiltInPar);
			if (p != null && p.HasValue)
			{
				// Only integer parameters are converted; a parameter of any other storage type
				// gives null, the same as a missing or empty one.
				switch (p.StorageType)
				{
					case StorageType.Integer:
						retValue = p.AsInteger();
						break;
				}
			}
			return retValue;
		}

		/// <summary>
		/// Zet TickMarkPen voor deze maatvoering
		/// </summary>
		/// <remarks>toegevoegd met van SOLRADEXVoorRevit</remarks>
		public static void ZetTickMarkPen(this Autodesk.Revit.DB.Dimension Dim, int TickMarkPenWeight)
		{
			// Setting this changes the dimension type, so every dimension of the same type changes
			// with it.
			Parameter param = Dim.DimensionType.get_Parameter(BuiltInParameter.LINEAR_DIM_LINE_TICK_PEN);
			// A missing, empty, read-only or non-integer parameter is silently left as it is.
			if ((param != null) && param.HasValue && !param.IsReadOnly && param.StorageType == StorageType.Integer)
			{
				param.Set(TickMarkPenWeight);
			}
		}

		/// <summary>
		/// Haalt TickMarkPen voor deze maatvoering.
		/// </summary>
		/// <remarks>toegevoegd met van SOLRADEXVoorRevit</remarks>
		public static object GeefTickMarkPen(this Autodesk.Revit.DB.Dimension Dim)
		{
			// Returned as the fallback when the parameter is missing, empty or not an integer.
			int TickMarkPenWeight = 1;
			Parameter param = Dim.DimensionType.get_Parameter(BuiltInParameter.LINEAR_DIM_LINE_TICK_PEN);
			if ((param != null) && param.HasValue && param.StorageType == StorageType.Integer)
			{
				TickMarkPenWeight = param.AsInteger();
			}
			return TickMarkPenWeight;
		}
	}
}
