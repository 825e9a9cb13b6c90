namespace DhDaken
{
    public partial class DhDakObject
    {
        /// <summary>
        /// De waarden van DhDakVoetlijn.DakStijl: de vorm van de dakzijde.
        /// </summary>
        public static class DakStijlType
        {
            public const int Standaard = 0;
            public const int Mansarde = 1;
        }
    }
}
