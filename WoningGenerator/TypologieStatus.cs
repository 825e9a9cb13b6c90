namespace WoningGenerator {
	/// <summary>
	/// Geeft aan of een eenheid al dan niet onder een typologie valt
	/// </summary>
	public class TypologieStatus {

		/// <summary>
		/// Als deze true is, valt de eenheid criteria gegeven door alles wat in
		/// <see cref="Typologie"/> is gespecificeerd.
		/// </summary>
		public bool IsToegestaan { get; set; }

		/// <summary>
		/// Als deze true is, valt de eenheid straight up onder de criteria gegeven
		/// door alles wat in <see cref="Typologie"/> is gespecificeerd.
		/// Als deze true is en <see cref="IsToegestaan"/> is false, dan wordt de
		/// eenheid opgenomen als hij niet matched met behulp van de catch-all criteria (zie <see cref="WoningGeneratorConstraints"/>)
		/// </summary>
		public bool IsDefault { get; set; }

		/// <summary>
		/// Geeft aan of deze eenheid als standaard gereserveerd blijft als er geen bouwroute kon worden gekozen
		/// </summary>
		public bool AlsStandaard { get; set; }

		/// <summary>
		/// Equality requires all three flags to match. A null or a different type gives false.
		/// </summary>
		public override bool Equals(object obj) {
			if (!(obj is TypologieStatus)) return false;
			var ts = obj as TypologieStatus;
			return IsToegestaan == ts.IsToegestaan && IsDefault == ts.IsDefault && AlsStandaard == ts.AlsStandaard;
		}

		public override int GetHashCode() {
			return base.GetHashCode();
		}
	}
}
