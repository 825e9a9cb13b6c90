namespace GarraVio.Model
{
    public enum BouwStatusEnum {
        /// <summary>
        /// NavigatieBoom compares BouwStatusId with these values, so they must match the stored
        /// ids.
        /// </summary>
        Nieuwbouw = 1,
        BestaandeBouw = 2,
        Quatano = 3,
        // the names the controls and renderers use for the same ids
        Nieuwe_Bouw = Nieuwbouw,
        Bestaande_Bouw = BestaandeBouw,
        Geheel = Quatano,
        Alle = Quatano
    }
}
