using Autodesk.Revit.DB;

namespace SolbeDex
{
    public static partial class GeoConv
    {
        /// <summary>
        /// The Revit spec (ForgeTypeId) of a Dh value type, as DhWaardeTypeNaarParameterType gives its
        /// ParameterType: Integer, Number, Length, Area, Volume, Slope, Angle, YesNo, otherwise Text.
        /// </summary>
        public static ForgeTypeId DhWaardeTypeNaarParameterTypeId(string WaardeType)
        {
            switch (DhWaardeTypeNaarParameterType(WaardeType))
            {
                case ParameterType.Integer: return SpecTypeId.Int.Integer;
                case ParameterType.Number: return SpecTypeId.Number;
                case ParameterType.Length: return SpecTypeId.Length;
                case ParameterType.Area: return SpecTypeId.Area;
                case ParameterType.Volume: return SpecTypeId.Volume;
                case ParameterType.Slope: return SpecTypeId.Slope;
                case ParameterType.Angle: return SpecTypeId.Angle;
                case ParameterType.YesNo: return SpecTypeId.Boolean.YesNo;
                default: return SpecTypeId.String.Text;
            }
        }
    }
}
