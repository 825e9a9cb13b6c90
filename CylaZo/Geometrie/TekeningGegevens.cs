/*
 * Pairs a drawing name with a string dictionary; ToString lists only the keys, so name "T1" with
 * keys a and b gives "T1: a, b".
 */
using System.Collections.Generic;
using System.Linq;

namespace CylaZo.Geometrie
{
	public class TekeningGegevens
	{
		public string TekeningNaam { get; set; }
		public Dictionary<string, string> DollarTeksten { get; set; }

		public override string ToString()
		{
			return TekeningNaam + ": " + string.Join(", ", DollarTeksten.Select(kv => kv.Key));
		}
	}
}
