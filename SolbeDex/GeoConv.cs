/*
 * Converts geometry and values between the Revit API and the DhGeometrie types. Points and
 * directions are rescaled between Revit lengths and geometry-library lengths through one shared
 * factor object, copied unscaled by the GeenGeoLenUnits variants, or multiplied by the fixed
 * feet-to-millimetre factor. It also maps a value-type name to a Revit ParameterType and converts
 * an angle using two radii. All members are static, and the only shared state is the
 * conversion-factor object, so calls need no particular order.
 */
using System;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using DhGeometrie;
using LorsaLin;
using System.CodeDom;
using System.Runtime.Remoting;
using System.ComponentModel.Design.Serialization;
using Microsoft.SqlServer.Server;
using static System.Net.Mime.MediaTypeNames;
using System.Security.Policy;
using Autodesk.Revit.Creation;

namespace SolbeDex
{
    public static partial class GeoConv
    {

        #region "Open Beam Helpers"

        /// <summary>
        /// Revit stores lengths in feet and one foot is 304.8 mm, so NaarPunt and NaarRichting
        /// multiply by this to get millimetres.
        /// </summary>
        public const double FEETFACTOR = 304.8; // Factor voor Foot naar mm

        public const double MINLENGTEMARGE = 0.013;

        public static readonly double minLengte = 0.0026041666666666665;

        /// <summary>
        /// Equals minLengte times FEETFACTOR (0.0026041666… × 304.8 = 0.79375), so it is the same
        /// minimum expressed in the other length unit.
        /// </summary>
        public static readonly double minLengteSymbool = 0.79375;
        // Orde van grootte


        public static XYZ ToXYZ(DhGePunt GePunt)
        {
            // Each coordinate is divided by the shared length ratio, which is the inverse of
            // ToDhGePunt.
            return new XYZ(GeoConv.ToRevitLenUnits(GePunt.x), GeoConv.ToRevitLenUnits(GePunt.y), GeoConv.ToRevitLenUnits(GePunt.z));
        }

        public static XYZ ToXYZGeenGeoLenUnits(DhGeRichting GeRichting)
        {

            // Components are copied as they are because a direction is not rescaled here.
            return new XYZ(GeRichting.x, GeRichting.y, GeRichting.z);

        }

        #region "Conversions"

        /// <summary>
        /// Every length, area and volume conversion below uses this. ToRevit* methods divide by its
        /// LengthRatio and ToGeo* methods multiply, so a round trip returns the input.
        /// </summary>
        private static UnitConversionFactors ConvFacts = new UnitConversionFactors("mm", "N");

        public static double ToRevitLenUnits(double Waarde)
        {
            return Waarde / ConvFacts.LengthRatio;
        }

        public static double ToGeoLenUnits(this double Waarde)
        {
            return Waarde * ConvFacts.LengthRatio;
        }

        public static double ToRevitAreaUnits(double Waarde)
        {
            // Area scales with the square of the length ratio, and volume (below) scales with its
            // cube.
            return Waarde / (ConvFacts.LengthRatio * ConvFacts.LengthRatio);
        }


        public static double ToGeoAreaUnits(this double Waarde)
        {
            return Waarde * (ConvFacts.LengthRatio * ConvFacts.LengthRatio);
        }

        public static double ToGeoVolumeUnits(double Waarde)
        {
            return Waarde * (ConvFacts.LengthRatio * ConvFacts.LengthRatio * ConvFacts.LengthRatio);
        }

        public static DhGeometrie.DhGeRichting ToDhGeRichting(XYZ Richting)
        {
            // Unlike the GeenGeoLenUnits variants, this scales each component like a length.
            return new DhGeometrie.DhGeRichting(ToGeoLenUnits(Richting.X), ToGeoLenUnits(Richting.Y), ToGeoLenUnits(Richting.Z));
        }

        public static DhGeometrie.DhGeRichting ToDhGeRichtingGeenGeoLenUnits(this XYZ Richting)
        {
            return new DhGeometrie.DhGeRichting(Richting.X, Richting.Y, Richting.Z);
        }

        public static DhGeometrie.DhGePunt ToDhGePunt(this XYZ punt)
        {
            return new DhGePunt(GeoConv.ToGeoLenUnits(punt.X), GeoConv.ToGeoLenUnits(punt.Y), GeoConv.ToGeoLenUnits(punt.Z));
        }


        public static DhGeometrie.DhGePunt ToDhGePuntGeenGeoLenUnits(XYZ punt)
        {
            return new DhGePunt(punt.X, punt.Y, punt.Z);
        }

        public static DhGeometrie.DhGePunt NaarPunt(this XYZ punt)
        {
            // Uses the fixed FEETFACTOR rather than ConvFacts, so a point of (1, 0, 0) becomes
            // (304.8, 0, 0).
            return new DhGePunt(punt.X * FEETFACTOR, punt.Y * FEETFACTOR, punt.Z * FEETFACTOR);
        }

        public static DhGeometrie.DhGePunt convPuntGeenGeoLenUnits(XYZ punt)
        {
            return new DhGePunt(punt.X, punt.Y, punt.Z);
        }
        public static DhGeometrie.DhGeRichting NaarRichting(XYZ punt)
        {
            return new DhGeRichting(punt.X * FEETFACTOR, punt.Y * FEETFACTOR, punt.Z * FEETFACTOR);
        }
        public static DhGeometrie.DhGeRichting convRichtingGeenGeoLenUnits(XYZ punt)
        {
            return new DhGeRichting(punt.X, punt.Y, punt.Z);
        }

        public static ParameterType DhWaardeTypeNaarParameterType(string WaardeType)
        {
            ParameterType RetPara;

            RetPara = ParameterType.Invalid;

            LorsaLin.eItemWaardeType LWaardeType = eItemWaardeType.DhDouble;
            // If TypeFromString rejects the name, the error is not passed on and the catch picks a
            // fallback type instead.
            try
            {
                LWaardeType = DhWaarde.TypeFromString(WaardeType);
            }
            catch (Exception ex)
            {
                string LS_error = ex.Message;
                // The null test keeps Contains from throwing. A rejected name containing ElementId
                // maps to DhInt and so to Integer, while null or any other rejected name falls
                // back to DhDouble and so to Number.
                if ((WaardeType != null) && WaardeType.Contains("ElementId"))
                {
                    LWaardeType = eItemWaardeType.DhInt;
                }
                else
                {
                    LWaardeType = eItemWaardeType.DhDouble;
                }
            }

            switch (LWaardeType)
            {
                case eItemWaardeType.DhInt:
                    RetPara = ParameterType.Integer;
                    break;
                case eItemWaardeType.DhDouble:
                    RetPara = ParameterType.Number;
                    // A double is refined only by an exact, case-sensitive match on one of these
                    // names; any other name stays Number.
                    if (WaardeType == "Lengte")
                    {
                        RetPara = ParameterType.Length;
                    }
                    else if (WaardeType == "Oppervlakte")
                    {
                        RetPara = ParameterType.Area;
                    }
                    else if ((WaardeType == "Inhoud") || (WaardeType == "Volume"))
                    {
                        RetPara = ParameterType.Volume;
                    }
                    else if (WaardeType == "Hellingshoek")
                    {
                        RetPara = ParameterType.Slope;
                    }
                    else if (WaardeType == "Hoek")
                    {
                        RetPara = ParameterType.Angle;
                    }
                    break;
                case eItemWaardeType.DhBool:
                    RetPara = ParameterType.YesNo;
                    break;
                default:
                    RetPara = ParameterType.Text;
                    break;
            }

            return RetPara;

        }

        public static double HoekNaarParameter(double Hoek, double MaxRadius, double MinRadius)
        {

            double DeltaX = 1;
            double DeltaY = 1;
            // The C# % operator keeps the sign, so Hoek stays in (-2π, 2π); the next step moves
            // DeltaHoek into [0, 2π) for the quadrant tests.
            Hoek = Hoek % (Math.PI * 2);
            double DeltaHoek = Hoek;
            if (DeltaHoek < 0)
            {
                DeltaHoek = DeltaHoek + Math.PI * 2;
            }
            // DeltaY turns negative where the cosine of the angle is negative, and DeltaX turns
            // negative where the sine is, so atan2 lands in the same quadrant as Hoek.
            if ((DeltaHoek > Math.PI / 2) && (DeltaHoek <= Math.PI / 2 * 3))
            {
                DeltaY = -1;
            }
            if ((DeltaHoek > Math.PI) && (DeltaHoek <= Math.PI * 2))
            {
                DeltaX = -1;
            }

            var tanHoek = Math.Tan(Hoek);
            // The result t satisfies tan t = (MaxRadius / MinRadius) · tan Hoek. For example, Hoek
            // = 3π/4 with MaxRadius 2 and MinRadius 1 gives atan2(2, -1) ≈ 2.034.
            return Math.Atan2(DeltaX * MaxRadius * Math.Abs(tanHoek), DeltaY * MinRadius);
        }


        #endregion

        #endregion

    }
}
