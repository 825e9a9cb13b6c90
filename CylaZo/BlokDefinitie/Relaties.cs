using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;

namespace CylaZo.BlokDefinitie
{
	/// <summary>
	/// Toont alle relevante nabewerkingsrecepten behorend bij een relatie
	/// </summary>
	[DebuggerDisplay("{Relatie} ({NabewerkingsRecepten.Count} nabewerkingsrecepten)")]
	public class Relaties
	{
		/// <summary>
		/// Geeft de gebouwrelatie terug
		/// </summary>
		public string Relatie { get; private set; }

		/// <summary>
		/// Geeft de reeds geselecteerde nabewerkingsrecepten terug
		/// </summary>
		public List<string> NabewerkingsRecepten { get; private set; }

		/// <summary>
		/// Initialiseert een nieuw exemplaar van <see cref="Relaties"/> met de gegeven relatie
		/// en de bijbehorende nabewerkingsrecepten
		/// </summary>
		public Relaties(string relatie, IEnumerable<string> nabewerkingsRecepten)
		{
			this.Relatie = relatie;
			// ToList takes a snapshot, so later changes to the passed sequence do not reach this
			// list. A null sequence throws here.
			this.NabewerkingsRecepten = nabewerkingsRecepten.ToList();
		}

		/// <summary>
		/// Retourneert de relatie en de bijbehorende nabewerkingsrecepten
		/// </summary>
		public override string ToString()
		{
			// An empty recipe list gives "relatie ()"; with recipes "a" and "b" it gives "relatie
			// (a, b)".
			return this.Relatie + " (" + string.Join(", ", this.NabewerkingsRecepten) + ")";
		}
	}
}
