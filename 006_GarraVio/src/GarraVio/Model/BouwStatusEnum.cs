namespace GarraVio.Model
{
    public enum BouwStatusEnum {
        /// <summary>
        /// NavigatieBoom compares BouwStatusId with these values, so they must match the stored
        /// ids.
        /// </summary>
        Nieuwbouw = 1,
        BestaandeBouw = 2,
        Quatano = 3
    }
}
