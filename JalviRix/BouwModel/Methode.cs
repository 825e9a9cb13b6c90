namespace JalviRix.BouwModel
{
    /// <summary>
    /// Methode is stap wijze van uitvoer van instructies.
    /// Dit object wordt gebruikt voor stappen en situatietekeningen.
    /// </summary>
    public class Methode
    {
        /// <summary>
        /// Has no members.
        /// </summary>
        public Methode()
        {

        }
    }
}
