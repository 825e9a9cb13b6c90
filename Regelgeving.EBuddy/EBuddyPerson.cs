/*
 * One group of household members who share age, hours present, heat output and bathing habits.
 * NumberOfPeople defaults to 1, and the test uses 2 so that one entry stands for two people.
 */
namespace Regelgeving.EBuddy
{
    public class EBuddyPerson
    {
        public EBuddyPerson()
        {
            NumberOfPeople = 1.0;
        }

        public double NumberOfPeople { get; set; }
        public string Name { get; set; } 
        public int Age { get; set; }
        public double HeatProduction { get; set; }
        public double HoursPresent { get; set; }
        public double ShowerDuration { get; set; }
        public double ShowersWeekly { get; set; }
        public double BathsWeekly { get; set; }

        public double DailyEnergy { get; set; }
        public double InternalHeat { get; set; }
    }
}
