namespace CylaZo.BlokDefinitie
{
	/// <summary>
	/// Hulpklasse die de data van knoppen voorstelt met inbegrip van de tooltips en de visualisatie van de afsnijding
	/// </summary>
	public class SnijRichting
	{
		/// <summary>
		/// De mogelijke as waarvoor er afgesneden kan worden
		/// </summary>
		public enum As
		{
			X,
			Y,
			Z
		}

		/// <summary>
		/// Geeft de as aan waarlangs de knop moet afsnijden
		/// </summary>
		public As SnijAs { get; set; }

		/// <summary>
		/// Boolean die bepaalt of de zoom het positief of negatief deel van de het huisje moet afsnijden volgens gegeven as
		/// </summary>
		public bool Negatief { get; set; }

		/// <summary>
		/// Initialiseert een nieuw exemplaar van <see cref="SnijRichting"/>
		/// </summary>
		public SnijRichting()
		{
			// The parameterless constructor cuts along Z from the positive side, since Negatief
			// keeps its default of false.
			this.SnijAs = SnijRichting.As.Z;
		}

		/// <summary>
		/// Initialiseert een nieuw exemplaar van <see cref="SnijRichting"/> met de gegeven waarden
		/// </summary>
		/// <param name="snijAs">As waarop de afsnijding gaat gebeuren</param>
		/// <param name="negatief">Indien <c>true</c> zal de knop alles voor het punt afsnijden, indien omgekeerd zal alles achter afgesneden worden</param>
		public SnijRichting(As snijAs, bool negatief = false)
		{
			this.SnijAs = snijAs;
			this.Negatief = negatief;
		}

		/// <summary>
		/// Geeft de tooltip van de knop weer
		/// </summary>
		public string ToolTip
		{
			get
			{
				// The tooltip starts with the axis name. For example, X with Negatief true gives
				// "X, naar links", and Z with Negatief false gives "Z, naar boven".
				string res = this.SnijAs.ToString() + ", naar ";

				if (this.SnijAs == As.X)
				{
					res += this.Negatief ? "links" : "rechts";
				}
				else if (this.SnijAs == As.Y)
				{
					res += this.Negatief ? "voor" : "achter";
				}
				else if (this.SnijAs == As.Z)
				{
					res += this.Negatief ? "onder" : "boven";
				}

				return res;
			}
		}

		/// <summary>
		/// Implementeert het gelijkheidspatroon voor <see cref="SnijRichting"/>.
		/// </summary>
		public override bool Equals(object obj)
		{
			if (!(obj is SnijRichting))
			{
				return false;
			}
			SnijRichting s2 = obj as SnijRichting;

			// Two cut directions are equal when both the axis and the side match; the tooltip
			// plays no part.
			return SnijAs == s2.SnijAs && Negatief == s2.Negatief;
		}

		/// <summary>
		/// De hash volgt SnijAs en Negatief, net als Equals.
		/// </summary>
		public override int GetHashCode()
		{
			return ((int)SnijAs * 2) + (Negatief ? 1 : 0);
		}

		/// <summary>
		/// Retourneert het teken van de richting gevolgd door de as van de gegeven <see cref="SnijRichting"/>
		/// </summary>
		public override string ToString()
		{
			// Gives the sign and then the axis, for example "-Y" or "+Z".
			return (Negatief ? "-" : "+") + SnijAs.ToString();
		}
	}
}
