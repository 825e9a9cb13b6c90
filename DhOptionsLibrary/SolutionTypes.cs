namespace DhOptionsLibrary
{
    public enum SolutionTypes
    {
        CurrentStatus,
        NewStatus,
        Advice,
        /// <summary>
        /// ExistingStatus has the same value as CurrentStatus, so the two compare equal.
        /// </summary>
        ExistingStatus = CurrentStatus
    }
}
