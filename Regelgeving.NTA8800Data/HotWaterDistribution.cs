namespace Regelgeving.NTA8800Data
{
    /// <summary>
    /// Distribution input for hot water. Diameters of -1 mark "not entered", so that 0 stays free
    /// as a measured value.
    /// </summary>
    public class HotWaterDistribution
    {
        public HotWaterDistribution()
        {
            this.TypeOfCirculationSystem = TypeOfCirculationSystem.None;
            this.PipeInnerDiameter = -1d;
            this.PipeOuterDiameter = -1d;
            // The enum defaults to its unknown or other member, and the numeric diameters above
            // show whether values were entered.
            this.PipeDiameter = Diameter.UnknowOther;
            this.PipeInsulationThickness = InsulationThickness.Unknown;
            this.PipeInsulationLambda = 0;
            this.PipeDepthInConstruction = 0;
            this.PipeConstructionLambda = 0;
            this.InsulatedValvesBrackets = InsulatedValvesBrackets.Unknown;
            this.PumpEEI = 0;
            this.PumpControl = PumpControl.None;
        }

        public TypeOfCirculationSystem TypeOfCirculationSystem { get; set; } 
        /// <summary>
        /// Length fields have no default and stay 0 until they are set.
        /// </summary>
        public double LengthOfCirculationSystem { get; set; } // "LengthSewageWaterPipe-10" 

        public double MaximumLengthOfCirculationSystem { get; set; } // "LengthOfCirculationSystemIfCirculationIsAvailable"  
        public double LengthOfPipesInUnheatedRooms { get; set; } // "TheLengthOfTheBuildingCirculationSystemRunsThroughUnheatedSpaces"
        public double SpecificHeatLossOfPipes { get; set; }
        public double PipeInnerDiameter { get; set; }
        public double PipeOuterDiameter { get; set; } // "SewageWaterPipeDiameter"
        public Diameter PipeDiameter { get; set; } // "SewageWaterPipeDiameter"
        public InsulationThickness PipeInsulationThickness { get; set; } //"ThicknessOfInsulationFor109KWWaterPipe"

        public double PipeInsulationLambda { get; set; } // (optie)
        public double PipeDepthInConstruction { get; set; } // (optie) "DepthOfSewageWaterPipe-21";   //Diepte in de constructie waarvan de pijp naar buiten toe omgeven is. Alleen van toepassing bij geheel in de grond gelegen of geheel in niet-verwarmde ruimte gelegen leidingen
        public double PipeConstructionLambda { get; set; } // (optie)
        public InsulatedValvesBrackets InsulatedValvesBrackets { get; set; }

        /// <summary>
        /// Pomp 1
        /// </summary>
        public double PumpPower { get; set; }
        public double PumpEEI { get; set; } // "PumpTEIFor109KWWaterHeater"
        public PumpControl PumpControl { get; set; }

        /// <summary>
        /// This is an int here, unlike the double in HotWater.
        /// </summary>
        public int NumberOfDeliverySetsPerUnit { get; set; } // "AantalTappunten"
    }
}
