/*
 * Describes a request for recoloured geometry: house instance, angle of incidence, building part,
 * relation, parametrisation choices and the 2D/3D flag. Its key extends the key of the matching
 * post-processed request with a description of each materialisation rule that has frame parts.
 * Different material choices therefore get separate cache entries, while the uncoloured part of
 * the key stays the same.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using CylaZo.BlokDefinitie;
using CylaZo.Sessie;
using CylaZo.WoningInstantie;

namespace CylaZo.Geometrie.Pijplijn
{
	public class HerkleurdGeometrieVerzoek : GeometrieVerzoek
	{
		public WoningInstantie.WoningInstantie WoningInstantie { get; }
		public string Invalshoek { get; }
		public Gebouwdeel Gebouwdeel { get; }
		public Dictionary<string, double> ParametrisatieKeuzes { get; }
		public bool Behoud2Den3D { get; }

		public HerkleurdGeometrieVerzoek(
			WoningInstantie.WoningInstantie woningInstantie, string invalshoek, Gebouwdeel gebouwdeel, string relatie,
			Dictionary<string, double> parametrisatieKeuzes, bool behoud2Den3D)
		{
			WoningInstantie = woningInstantie;
			Invalshoek = invalshoek;
			Gebouwdeel = gebouwdeel;
			Relatie = relatie;
			ParametrisatieKeuzes = parametrisatieKeuzes;
			Behoud2Den3D = behoud2Den3D;
		}

		public IEnumerable<NabewerkingsRecept> GeefNabewerkingsRecepten()
		{
			// A missing building part yields an empty collection instead of null.
			return Gebouwdeel?.NabewerkingsRecepten ?? new ObservableCollection<NabewerkingsRecept>();
		}

		public override string Key(SessieManager sessieManager)
		{
			string nabewerkteGeometrieKey = MaakNabewerkteGeometrieVerzoek().Key(sessieManager);
			// Rules without frame parts are left out of the key. Example result: "<post-processed
			// key> (herkleurd met A, B)" for two rule descriptions A and B.
			string versieKeys = string.Join(", ", WoningInstantie.Definitie.MaterialisatieRegels.Where(regel => regel.KozijnDelen.Any()).Select(MaterialisatieRegelKey));
			return nabewerkteGeometrieKey + " (herkleurd met " + versieKeys + ")";
		}

		/// <summary>
		/// Opbouwen unieke string op basis van de Regels. Op deze wijze kunnen voor relaties vele versies beschikbaar zijn in geheugen
		/// en is het toggelen van kleuren weer even snel klaar.
		/// </summary>
		/// <param name="regel"></param>
		/// <returns></returns>
		private string MaterialisatieRegelKey(MaterialisatieRegel regel)
		{
			string wuids = string.Join(", ", regel.Wuids.Select(info => info.Naam));
			string kozijnDelen = string.Join(", ", regel.KozijnDelen.Select(deel => deel.Type.ToString()));
			// A Materiaalbrok takes precedence and is resolved to the instance's active material;
			// otherwise the rule's own material is used. If either comes out null, the key shows
			// "<geen>".
			string materiaalNaam = regel.Materiaalbrok != null ? WoningInstantie.GeefActiefMateriaal(regel.Materiaalbrok)?.Naam : regel.Materiaal?.Naam;
			string materiaalNaamVoorKey = materiaalNaam ?? "<geen>";
			// Example: "T1, T2 met materialen C in W1 => M" for part types T1 and T2, material
			// code C, one Wuid named W1 and material M.
			return kozijnDelen + " met materialen " + regel.MateriaalCode + " in " + wuids + " => " + materiaalNaamVoorKey;
		}

		public NabewerkteGeometrieVerzoek MaakNabewerkteGeometrieVerzoek()
		{
			// All fields are copied unchanged, so the key prefix and the upstream lookup match the
			// post-processed step.
			return new NabewerkteGeometrieVerzoek(WoningInstantie, Invalshoek, Gebouwdeel, Relatie, ParametrisatieKeuzes, Behoud2Den3D);
		}
	}
}
