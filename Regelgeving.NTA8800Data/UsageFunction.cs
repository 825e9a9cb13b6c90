namespace Regelgeving.NTA8800Data
{
    /// <summary>
    /// Usage function of a calculation zone and its floor area.
    /// </summary>
    public class UsageFunction
    {
        public UsageFunction()
        {
            BuildingType = string.Empty;
            BuildingSubType = string.Empty;
        }

        public GebruiksfunctieEnum Function { get; set; }
        public double Area { get; set; }
        public string BuildingType { get; set; }
        public string BuildingSubType { get; set; }
    }
}
