namespace WoningGenerator {
	/// <summary>
	/// Specificeert hoe er gesneden wordt
	/// </summary>
	public class SnijRichting {

		/// <summary>
		/// Welke as er gekozen heeft
		/// </summary>
		public enum As { X, Y, Z }

		/// <summary>
		/// Welke as is verkozen?
		/// </summary>
		public As SnijAs { get; set; }

		/// <summary>
		/// Negatief aan die verkozen as?
		/// </summary>
		public bool Negatief { get; set; }

		public SnijRichting() {
			// The default is the positive Z direction, because Negatief stays false.
			SnijAs = As.Z;
		}

		public SnijRichting(As snijAs, bool negatief = false) {
			SnijAs = snijAs;
			Negatief = negatief;
		}

		public string ToolTip {
			get {
				// Example: As.X with Negatief true gives "X, naar links". As.Z positive gives "Z,
				// naar boven".
				var text = SnijAs.ToString() + ", naar ";
				if (SnijAs == As.X) {
					text += Negatief ? "links" : "rechts";
				} else if (SnijAs == As.Y) {
					text += Negatief ? "voor" : "achter";
				} else if (SnijAs == As.Z) {
					text += Negatief ? "onder" : "boven";
				}
				return text;
			}
		}

		/// <summary>
		/// Two directions are equal when both the axis and the sign match. A null or a different
		/// type gives false.
		/// </summary>
		public override bool Equals(object obj) {
			if (!(obj is SnijRichting)) return false;
			var sr2 = obj as SnijRichting;
			return SnijAs == sr2.SnijAs && Negatief == sr2.Negatief;
		}

		public override int GetHashCode() {
			return ((int)SnijAs * 2) + (Negatief ? 1 : 0);
		}

		public override string ToString() {
			// Example: As.Y with Negatief true gives "-Y".
			return (Negatief ? "-" : "+") + SnijAs.ToString();
		}
	}
}
