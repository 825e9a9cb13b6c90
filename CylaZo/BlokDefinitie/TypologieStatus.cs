namespace CylaZo.BlokDefinitie
{
	/// <summary>
	/// Toont de klasse TypologieStatus
	/// </summary>
	public class TypologieStatus
	{
		/// <summary>
		/// Geeft de waarde terug of true of false
		/// </summary>
		public bool IsToegestaan { get; set; }

		/// <summary>
		/// Geeft de waarde terug of true of false
		/// </summary>
		public bool IsDefault { get; set; }

		/// <summary>
		/// Geeft de waarde terug of true of false
		/// </summary>
		public bool AlsStandaard { get; set; }
		
		/// <summary>
		/// Implementeert het gelijkheidspatroon voor <see cref="TypologieStatus"/>.
		/// </summary>
		public override bool Equals(object obj)
		{
			if (!(obj is TypologieStatus))
			{
				return false;
			}
			TypologieStatus t2 = obj as TypologieStatus;

			// Two statuses are equal only when all three flags match. Adding a property means
			// extending this comparison as well.
			return IsToegestaan == t2.IsToegestaan && IsDefault == t2.IsDefault && AlsStandaard == t2.AlsStandaard;
		}

		/// <summary>
		/// Deze methode wordt overschreven om de compiler warning te onderdrukken die ertoe kan leiden dat deze methode wordt toegevoegd.
		/// </summary>
		public override int GetHashCode()
		{
			return base.GetHashCode();
		}
	}
}
