using System;
using System.Collections.Generic;
using System.Linq;
using CYMELIA.Diversen;
using CYMELIA.RegelgevingDienst;

using LorsaLin;
using DorviNo;
using DhBerichtenService;
using DhGebouwModel;
using DhGeometrie;
using DhObject;


namespace CYMELIA.Gebouw
{

	#region UI
	/// <summary>
	/// Een instantie van DhGebouwController bevat alle methoden voor het beheren van een bouwobject en bijbehorende instantie
	/// </summary>
	public partial class DhGebouwController
	{

		#region properties

		/// <summary>
		/// de borstweringshoogte wordt bepaald aan de hand van het kozijngat. De hoogte van het afdekkapje wordt bepaald aan de hand van het verst
		/// liggende element 
		/// </summary>
		/// <param name="teMetenInstantieId">Id van de te meten instantie</param>
		/// <param name="kozijnGat"></param>
		public void UpdateBorstweringshoogte(Guid teMetenInstantieId, IEnumerable<DhGeOppervlak> kozijnGat)
		{
			// With no opening the stored sill height is left untouched.
			if (!kozijnGat.Any())
			{
				return;
			}
			double verschil = 0;
			double tussenPunt = 0;

			var optelItems = OptelItemSerializer.DeserializeGeometrieEnPositieVanXML(GebouwModel.GeefInstantieLokatieMeetData(teMetenInstantieId)).Item2;

			// verschil stays 0 unless the first item of the first group holds content whose first
			// 2.5D element is a 1D element. That element's lowest Z is then taken as an offset.
			if (optelItems.Any() &&
				optelItems.First().Items.Any() &&
				optelItems.First().Items.First().Inhoud != null &&
				optelItems.First().Items.First().Inhoud.Container.Model2D5.First() is DhGe1DElement)
			{
				verschil = (optelItems.First().Items.First().Inhoud.Container.Model2D5.First() as DhGe1DElement).BoundingBox.ZMin;
			}

			var ruimtes = BepaalRuimten(teMetenInstantieId).Cast<Guid>().Select(guid => { return GebouwModel.GeefInstantieLokatie(guid); }).ToList();
			if (ruimtes.Any())
			{
				// Only 3D rooms with a real ZMin count, so a NaN never reaches Min. With no such
				// rooms the reference height falls back to 0.
				var tussenPunten = ruimtes.Where(ruimte => (ruimte is DhGe3DExtrusie || ruimte is DhGe3DElement) && !(double.IsNaN(ruimte.BoundingBox.ZMin))).Select(ruimte => ruimte.BoundingBox.ZMin);
				tussenPunt = tussenPunten.Any() ? tussenPunten.Min() : 0;
			}

			// Only the first surface of the opening is measured. Any others are ignored.
			var kozijn = kozijnGat.First();

			var plaats = kozijn.Buitenkant.GeefBasisVlak().GeefNormaal(new DhGePunt(0, 0, 0));
			// Worked example: with YMin 850, verschil 0 and a lowest room at 0 this gives 850. The
			// value is rounded to a whole number before it is stored.
			double nieuweBorstweringsHoogte = Math.Round(kozijn.BoundingBox.YMin + verschil - tussenPunt);

			// When the base plane normal of the opening is not the Z axis, the opening lies
			// upright in 3D, so its own ZMin is used and verschil is not added.
			if (!plaats.Equals(DhGeRichting.ZAs()))
			{
				nieuweBorstweringsHoogte = Math.Round(kozijn.BoundingBox.ZMin  - tussenPunt);
			}

			this.GebouwModel.WijzigInstantieEigenschapWaarde(teMetenInstantieId, "borstweringshoogte", nieuweBorstweringsHoogte);
		}


		/// <summary>
		/// Update de abstract kozijn of onderdelen mbv de opgeslagen topologie
		/// </summary>
		/// <param name="instantie"></param>
		/// <param name="onderdeelNaam"></param>
		/// <returns>True als het kozijn bijgewerkt is, false als het kozijn rechtstreeks gemeten is</returns>
		public bool UpdateAbstractKozijnOfOnderdelen(DhInstantie instantie, string onderdeelNaam, string eigenschapsNaam, DhBerichtMeetVerzoekNaarApplicatie.eTeMetenWaarde teMetenWaarde)
		{
			bool result = false;

			var instantieMeetData = GebouwModel.GeefInstantieLokatieMeetData(instantie.ObjectId);

			if (!string.IsNullOrEmpty(eigenschapsNaam))
			{
				var itemEigenschap = instantie.Items[eigenschapsNaam] as DhItemEigenschap;
				if (itemEigenschap != null)
				{
					instantieMeetData = itemEigenschap.MeetFlexData;
				}
			}

			IEnumerable<OptelItem> deserializeProcesItems = null;

			double omtrek = 0;
			double waarde = 0;
			Guid propertyGuid = Guid.Empty;

			// On a name that is not a Guid, TryParse leaves propertyGuid as Guid.Empty. The checks
			// below rely on that to tell a property of an optel item apart from a named property.
			Guid.TryParse(eigenschapsNaam, out propertyGuid);

			if (instantieMeetData != null && instantieMeetData.Length > 0)
			{
				deserializeProcesItems = OptelItemSerializer.DeserializeGeometrieEnPositieVanXML(instantieMeetData).Item1.ToList();
				if (deserializeProcesItems.Count() > 0)
				{
					DhGe3DElement symbool = null;
					this.VerwerkGemetenGeometrie(instantie, deserializeProcesItems.ToList(), out symbool);

					if (symbool.Buitenkant.Oppervlakken.Count > 0)
					{
						var geometrieSymboolGe3DElement = new DhGeGeometrie();
						geometrieSymboolGe3DElement.Model2D5.Add(symbool);

						try
						{
							if (string.IsNullOrEmpty(eigenschapsNaam) || propertyGuid != Guid.Empty)// objectId voor property van optel item kan voorkomen, dan Guid.Empty aangeven
							{
								GebouwModel.WijzigInstantieLokatie(instantie.ObjectId, symbool);
							}
						}
						catch (DhException)
						{
						}
					}

					omtrek = MeetUtils.Omtrek(deserializeProcesItems);
					omtrek = GeefAfgerondeWaarde(omtrek, 2);

					waarde = MeetUtils.TotaalWaarde(deserializeProcesItems, teMetenWaarde);
					// TotaalWaarde is scaled down by a factor of 1 000 000 and then rounded to 2
					// decimals, for example 2 534 000 becomes 2.53.
					waarde = waarde / 1000000;
					waarde = GeefAfgerondeWaarde(waarde, 2);
				}
				else
				{
					// geen geldige processitems maar het kozijn heeft wel meetdata dus als ie eerder een lokatie heeft toegedeeld
					// deze verwijderen aan de hand van een lege 0DElement
					GebouwModel.WijzigInstantieLokatie(instantie.ObjectId, new DhGe0DElement());
				}

				// result becomes true whenever this point is reached, so the return value is true
				// in every path below as well.
				result = true;
			}
			else
			{
				GebouwModel.WijzigInstantieLokatie(instantie.ObjectId, new DhGe0DElement());
				result = true;
			}

			// && binds tighter than ||, so the third clause reads: not "daglichtoppervlakte" and
			// the part is "raam" or "deur". eigenschapsNaam.ToLower is only reached when the name
			// is not empty, because of the short circuit.
			if (string.IsNullOrEmpty(eigenschapsNaam) || propertyGuid != Guid.Empty // objectId voor property van optel item kan voorkomen, dan Guid.Empty aangeven
				|| eigenschapsNaam.ToLower() != "daglichtoppervlakte" && (onderdeelNaam.ToLower() == "raam" || onderdeelNaam.ToLower() == "deur"))
			{
				GebouwModel.WijzigInstantieEigenschapWaarde(instantie.ObjectId, "omtrek", omtrek);
				GebouwModel.WijzigInstantieEigenschapWaarde(instantie.ObjectId, "oppervlakte", waarde);
			}

			// onderdeelNaam must not be null, since ToLower is called on it here and above. An
			// empty name means the frame instance itself.
			if (onderdeelNaam.ToLower() == "")     // voor Kozijn instantie = ""
			{
				KopieerEigenschap(instantie, "omtrek", "naad", "lengte");
				result = true;
			}
			else if (onderdeelNaam.ToLower() == "raam")
			{
				if (string.IsNullOrEmpty(eigenschapsNaam))
				{
					KopieerEigenschap(instantie, "omtrek", "kier", "lengte");
				}
				else if (eigenschapsNaam.ToLower() == "daglichtoppervlakte")
				{
					GebouwModel.WijzigInstantieEigenschapWaarde(instantie.ObjectId, "daglichtoppervlakte", waarde);
					// Unlike the other branches, this copies the freshly computed omtrek as a
					// value instead of copying from another property.
					KopieerEigenschap(instantie, "beglazingsrand", "lengte", omtrek);
				}
				result = true;
			}
			else if (onderdeelNaam.ToLower() == "glas" || onderdeelNaam.ToLower() == "beglazing")
			{
				GebouwModel.WijzigInstantieEigenschapWaarde(instantie.ObjectId, "daglichtoppervlakte", waarde);
				KopieerEigenschap(instantie, "omtrek", "kier", "lengte");
				KopieerEigenschap(instantie, "omtrek", "beglazingsrand", "lengte");
				result = true;
			}
			else if (onderdeelNaam.ToLower() == "panelen")
			{
				KopieerEigenschap(instantie, "omtrek", "naad", "lengte");
				result = true;
			}
			else if (onderdeelNaam.ToLower() == "deur")
			{
				if (string.IsNullOrEmpty(eigenschapsNaam))
				{
					KopieerEigenschap(instantie, "omtrek", "kier", "lengte");
				}
				else if (eigenschapsNaam.ToLower() == "daglichtoppervlakte")
				{
					GebouwModel.WijzigInstantieEigenschapWaarde(instantie.ObjectId, "daglichtoppervlakte", waarde);
				}
				result = true;
			}
			else if (onderdeelNaam.ToLower() == "ventilatierooster")
			{
				KopieerEigenschap(instantie, "omtrek", "naad", "lengte");
				result = true;
			}

			// De standaard opbouw van een kozijn met daarop een keynote opbouw is niet voldoende, deze opbouw moet leeg zijn
			// Dit is relevant in geval van meten van een opbouw object op een abstract kozijn instantie
			// De keynote moet verdwijnen, het symbool linea, enz.. blijven over.
			DhInstantie kozijnInstantie = null;

			// The frame is either the instance itself or, for a part, its first parent of class
			// Instantie or InstantieDeelobject.
			if (GebouwModelDataExtractor.IsKozijn(this.GebouwModel, instantie.ObjectId))
			{
				kozijnInstantie = instantie;
			}
			else
			{
				List<DhDbKlasseEnum> opbouwFilterKlassen = new List<DhDbKlasseEnum>();
				opbouwFilterKlassen.Add(DhDbKlasseEnum.InstantieDeelobject);
				opbouwFilterKlassen.Add(DhDbKlasseEnum.Instantie);
				var subInstantieInst = GebouwModel.GeefSubInstantieInstanties(instantie.ObjectId, opbouwFilterKlassen, false, true);

				if (subInstantieInst.Count > 0)
				{
					if (GebouwModelDataExtractor.IsKozijn(this.GebouwModel, subInstantieInst[0]))
					{
						kozijnInstantie = this.GebouwModel.GeefInstantie(subInstantieInst[0]);
					}
				}
			}

			if (kozijnInstantie != null)
			{
				if (UpdateKozijnprofielAbstractKozijn(instantie, kozijnInstantie))
				{
					result = true;
				}

				// The name match here is case-sensitive, unlike the lowered comparisons above.
				// Only the first matching item has its defaults removed.
				DhItemOpbouw opbouwItem = kozijnInstantie.GeefOpbouwItems().Cast<DhItemOpbouw>().FirstOrDefault(opbouw => opbouw.Naam == onderdeelNaam);

				if (opbouwItem != null)
				{
					opbouwItem.VerwijderDefaults();
				}
			}

			return result;
		}

		/// <summary>
		/// kijkt of de instantie een gemeten kozijn is wat geplaatst is door de SOLRADEXController
		/// </summary>
		/// <param name="KozijnId">het id van het kozijn</param>
		/// <returns> true als het een gemeten kozijn is</returns>
		public bool IsSOLRADEXGemetenKozijn(Guid KozijnId)
		{
			return (GebouwModelDataExtractor.IsSOLRADEXKozijn(this.GebouwModel, KozijnId));
		}

		/// <summary>
		/// kijkt of de instantie een abstract gemeten kozijn is
		/// of is een onderdeel van een kozijn 
		/// </summary>
		/// <param name="instantieId">het id van de instantie</param>
		/// <returns> true als het een gemeten kozijn is of</returns>
		public bool IsAbstractGemetenKozijnOfOnderdeel(Guid instantieId)
		{
			// als de instantie wordt gemeten doormiddel van topologie van een abstact kozijn met aanwezige symbool moeten
			// ook voor de opbouwen uitgemeten worden, eerst de instantie opvragen die het symbool
			// is van de specifieke opbouw

			bool result = GebouwModelDataExtractor.IsAbstractKozijn(GebouwModel, instantieId);
			if (!result)
			{
				string opbouwNaam;
				// check of het een opbouw van een kozijn is
				var instantie = this.GebouwModel.GeefInstantie(instantieId);
				if (instantie != null)
				{
					result = IsOnderdeelVanAbstractKozijn(instantie, out opbouwNaam);
				}
			}

			return result;
		}

		/// <summary>
		/// Kijkt of de instantie een onderdeel is van een abstract gemeten kozijn
		/// </summary>
		/// <param name="instantie">de te onderzoeken instantie</param>
		/// <param name="opbouwNaam">als het een kozijn is uitgemaakt wordt de naam van de opbouw meegegeven</param>
		/// <returns></returns>
		public bool IsOnderdeelVanAbstractKozijn(DhInstantie instantie, out string opbouwNaam)
		{
			bool result = false;
			opbouwNaam = string.Empty;

			List<DhDbKlasseEnum> opbouwFilterKlassen = new List<DhDbKlasseEnum>();
			opbouwFilterKlassen.Add(DhDbKlasseEnum.InstantieDeelobject);
			opbouwFilterKlassen.Add(DhDbKlasseEnum.Instantie);
			var subInstantieInst = GebouwModel.GeefSubInstantieInstanties(instantie.ObjectId, opbouwFilterKlassen, false, true);
			// Exactly one parent is required. With none or several parents the instance is not
			// treated as a part.
			if (subInstantieInst.Count != 1)
			{
				return false;
			}

			var parentInstantie = GebouwModel.GeefInstantie(subInstantieInst[0]);

			// This calls back into IsAbstractGemetenKozijnOfOnderdeel, which can call this method
			// again. The recursion walks up the parent chain until an abstract frame is found or a
			// level has other than one parent.
			if (IsAbstractGemetenKozijnOfOnderdeel(subInstantieInst[0]) && GebouwModelDataExtractor.IsKozijn(this.GebouwModel, subInstantieInst[0]))
			{
				var allItems = parentInstantie.GeefOpbouwItems();

				// want het instantie aspect van de opbouw blijft bewaard, leidt dit tot foutieve resultaten omdat voor de property 
				// een opbouw gevuld is, terwijl ie pas later is gevuld.
				for (int i = 0; i < allItems.Count && String.IsNullOrEmpty(opbouwNaam); i++)
				{
					var itemOpbouw = allItems[i] as DhItemOpbouw;
					if (itemOpbouw == null)
					{
						continue;
					}

					var relatie = itemOpbouw.Relatie;
					if (relatie == null || relatie.Count <= 0)
					{
						continue;
					}

					// Only the first related id of each item is compared.
					if ((instantie.ObjectId) == relatie[0])
					{
						opbouwNaam = itemOpbouw.Naam;
					}
				}

				result = true;
			}
			else
			{
				return IsOnderdeelVanAbstractKozijn(parentInstantie, out opbouwNaam);
			}
			return result;
		}

		/// <summary>
		/// Controleert of opbouw gevuld is
		/// </summary>
		/// <param name="instantie"></param>
		/// <param name="opbouwNaam"></param>
		/// <returns></returns>
		public bool BestaatOpbouw(DhInstantie instantie, string opbouwNaam)
		{
			bool bestaatOpbouw = false;

			var itemLijst = instantie.GeefOpbouwItems();

			// The search stops at the first item with a matching name. The match is
			// case-sensitive.
			for (int i = 0; !bestaatOpbouw && i < itemLijst.Count; i++)
			{
				var itemOpbouw = itemLijst[i] as DhItemOpbouw;
				if (itemOpbouw == null || itemOpbouw.Naam != opbouwNaam)
				{
					continue;
				}

				bestaatOpbouw = true;
			}
			return bestaatOpbouw;
		}

		/// <summary>
		/// analyseert de constructie instantie met gegeven objectId, en vult de eigenschap constructiesoort en weergavenaam op basis van het aangetroffen resultaat
		/// </summary>
		/// <param name="constructieId">het objectId van de constructie instantie</param>
		/// <returns>true als het vullen van de eigenschappen gelukt is</returns>
		public bool UpdateEigenschappenConstructie(Guid constructieId)
		{
			if (!RegelgevingDienst.IsRekenconstructie(this.GebouwModel, constructieId))
			{
				return false;
			}

			string constructieSoort = string.Empty;
			string weergavenaam = string.Empty;
			string naam = this.GebouwModel.GeefInstantieEigenschapWaarde<String>(constructieId, "naam", "");
			double? hellingshoek = this.GebouwModel.GeefInstantieEigenschapWaarde<double?>(constructieId, "hellingshoek", null);


			// eerst bepaling van de soort
			DhBasisGuidLijst ruimten = GebouwModel.GeefSubInstantieInstanties(constructieId, DhDbKlasseEnum.Ruimte);
			if (ruimten.Count == 0)
			{
				weergavenaam = "Geen ruimten gevonden";
			}
			// 1-ruimte constructies, altijd schil, wand
			else if (ruimten.Count == 1)
			{
				string ruimte1naam = this.GebouwModel.GeefInstantieDeelObjectNaam(ruimten[0], DhDbKlasseEnum.RuimteDeelObject);

				// Slope bands used here and below: between 80 and 100 is a wall, below 10 or above
				// 350 is a floor, between 10 and 80 is a roof. The bounds are exclusive, so 10, 80
				// and 100 match no band. With one room, such a slope leaves constructieSoort
				// empty.
				if (!hellingshoek.HasValue)
				{
					constructieSoort = "Incompleet gedefinieerde schil";
				}
				else if (hellingshoek > 80 && hellingshoek < 100)
				{
					constructieSoort = "Incompleet gedefinieerde wand";
				}
				else if (hellingshoek < 10 || hellingshoek > 350)
				{
					constructieSoort = "Incompleet gedefinieerde vloer";
				}
				else if (hellingshoek < 80 && hellingshoek > 10)
				{
					constructieSoort = "Incompleet gedefinieerde dak";
				}
				
				weergavenaam = string.Format("{0}", ruimte1naam);
			}
			// 2-ruimte constructies kunnen van heel veel soorten zijn. souust telkens controleren who are the 2 adjacent spaces
			else if (ruimten.Count == 2)
			{
				DhInstantie ruimte1 = this.GebouwModel.GeefInstantie(ruimten[0]);
				string ruimte1naam = ruimte1.GeefDeelObjecten(DhDbKlasseEnum.RuimteDeelObject)[0].Naam;

				DhInstantie ruimte2 = this.GebouwModel.GeefInstantie(ruimten[1]);
				string ruimte2naam = ruimte2.GeefDeelObjecten(DhDbKlasseEnum.RuimteDeelObject)[0].Naam;

				// The display name lists only the rooms that are inside. When neither room is
				// inside, it stays empty.
				bool ruimte1isBinnen = GebouwModelDataExtractor.GeefBinnenEigenschapRuimte(ruimte1);
				bool ruimte2isBinnen = GebouwModelDataExtractor.GeefBinnenEigenschapRuimte(ruimte2);

				if (ruimte1isBinnen && ruimte2isBinnen)
				{
					weergavenaam = string.Format("{0} - {1}", ruimte1naam, ruimte2naam);
				}
				else if (ruimte1isBinnen)
				{
					weergavenaam = ruimte1naam;
				}
				else if (ruimte2isBinnen)
				{
					weergavenaam = ruimte2naam;
				}
				else
				{
					weergavenaam = "";
				}

				//constructileeropsslag bepaling
				if (!hellingshoek.HasValue)
				{
					constructieSoort = "onbepaalde schil";
				}
				else if (hellingshoek > 80 && hellingshoek < 100)		// wand constructies
				{
					if (ruimte1isBinnen && ruimte2isBinnen)
					{
						constructieSoort = "binnen wand";
					}
					else if (ruimte1isBinnen)
					{
						constructieSoort = "schil gevel";
					}
					else if (ruimte2isBinnen)
					{
						constructieSoort = "schil gevel";
					}
					else
					{
						constructieSoort = "buiten wand";
					}
				}
				else if (hellingshoek < 10 || hellingshoek > 350)       // vloer constructies
				{
					if (ruimte1isBinnen && ruimte2isBinnen)
					{
						constructieSoort = "binnen tussenvloer";
					}
					else if (ruimte1isBinnen)
					{
						constructieSoort = "schil vloer";
					}
					else if (ruimte2isBinnen)
					{
						constructieSoort = "schil vloer";
					}
					else
					{
						constructieSoort = "buiten vloer";
					}
				}
				else if (hellingshoek < 80 && hellingshoek > 10)   // dak constructies
				{
					if (ruimte1isBinnen && ruimte2isBinnen)
					{
						constructieSoort = "binnen dak";
					}
					else if (ruimte1isBinnen)
					{
						constructieSoort = "schil dak";
					}
					else if (ruimte2isBinnen)
					{
						constructieSoort = "schil dak";
					}
					else
					{
						constructieSoort = "buiten dak";
					}
				}
				else                                                                    // dit mag niet kunnen, da´s nergens
				{
					// string.Format without placeholders ignores the extra argument and only
					// returns the literal text.
					constructieSoort = string.Format("onbepaalde schil", constructieSoort);
				}
			}
			else
			{
				weergavenaam = string.Format("teveel ({0}) ruimten gevonden", ruimten.Count);
				constructieSoort = string.Format("onbruikbare constructie", constructieSoort);
			}


			// aanvullende info bepaling aan de hand van de bouwdelen die binnen de constructie aanwezig zijn
			DhBasisGuidLijst bouwdelen = GebouwModel.GeefInstantieSubInstanties(constructieId, DhDbKlasseEnum.Bouwdeel);
			if (bouwdelen.Count == 0)
			{
				weergavenaam = string.Format("{0} : {1}", constructieSoort, weergavenaam);
			}
			else if (bouwdelen.Count == 1)
			{
				string bouwdeel1naam = this.GebouwModel.GeefInstantieDeelObjectNaam(bouwdelen[0], DhDbKlasseEnum.BouwdeelDeelObject);
				weergavenaam = string.Format("{0} : {1} ({2})", constructieSoort, weergavenaam, bouwdeel1naam);
			}
			else
			{
				// With more than one building part, the kind and room names are dropped from the
				// display name.
				weergavenaam = string.Format("teveel ({0}) bouwdelen gevonden", bouwdelen.Count);

			}

			// als de constructieinstantie in een object is gemeten, naam overnemen
			if (String.IsNullOrEmpty(naam))
			{
				naam = "rekenconstructie";
			}
			else
			{
				// A stored name replaces the whole computed display name, but constructiesoort is
				// still written.
				weergavenaam = naam;
			}

			// result is true when either of the two writes succeeds.
			bool result = this.GebouwModel.WijzigInstantieEigenschapWaarde(constructieId, "weergavenaam", weergavenaam);

			if (this.GebouwModel.WijzigInstantieEigenschapWaarde(constructieId, "constructiesoort", constructieSoort))
			{
				result = true;
			}

			

			return result;
		}

	
		
		/// <summary>
		/// Geeft de mogelijke constucties met gegeven constructiesoort, zonder de constructie met gegeven id
		/// </summary>
		/// <param name="constructieId">constructieId die overgeslagen moet worden, kan Guid.Empty zijn om te ommiten</param>
		/// <param name="constructieSoort">gezochte constructiesoort</param>
		/// <returns>guidlist met gevonden constructieinstanties</returns>
		public DhBasisGuidLijst GeefMogelijkeConstructiesKnooplijn(Guid constructieId, string constructieSoort)
		{
			var constructies = new DhBasisGuidLijst(GebouwModel.GeefAlleConstructies());

			// Guid.Empty is meant for "skip nothing" and is expected not to be in the list.
			if (constructies.Contains(constructieId))
			{
				constructies.Remove(constructieId);
			}

			// The loop walks backwards so that removing an entry does not shift the indices of
			// entries still to be checked.
			for (var i = constructies.Count - 1; i >= 0; i--)
			{
				// This is a substring match on the instance name, and it is case-sensitive.
				if (!(GebouwModel.GeefInstantieNaam(constructies[i]).Contains(constructieSoort)))
				{
					constructies.Remove(constructies[i]);
				}
			}
			return constructies;
		}

		#endregion

		#region Opbouwen/deelopbouwen

		/// <summary>
		/// zoekt op basis van instantie naam een instantie op
		/// </summary>
		/// <param name="instantieId"></param>
		/// <param name="opbouwNaam"></param>
		/// <returns></returns>
		public DhInstantie GeefOpbouwInstantie(Guid instantieId, string opbouwNaam)
		{
			DhInstantie result = null;
			var instantie = this.GebouwModel.GeefInstantie(instantieId);
			// GeefInstantie must return an instance, because GeefOpbouwItems is called on it
			// directly.
			var allItems = instantie.GeefOpbouwItems();

			// want het instantie aspect van de opbouw blijft bewaard, leidt dit tot foutieve resultaten omdat voor de property 
			// een opbouw gevuld is, terwijl ie pas later is gevuld.
			for (int i = 0; i < allItems.Count && result == null; i++)
			{
				if ((allItems[i] as DhItemOpbouw) == null || (allItems[i] as DhItemOpbouw).Naam != opbouwNaam)
				{
					continue;
				}

				var relatie = (allItems[i] as DhItemOpbouw).Relatie;
				if (relatie == null || relatie.Count <= 0)
				{
					continue;
				}
				// Only the first related id of the first named item with relations is used. The
				// cast gives null when that entry is not a DhInstantie.
				result = (instantie.Model[relatie[0]] as DhInstantie);
			}

			return result;

		}


		/// <summary>
		/// zoekt een lijst van instanties gevonden bij de juiste opbouw
		/// </summary>
		/// <param name="instantieId"></param>
		/// <param name="opbouwNaam"></param>
		/// <returns>geeft een lijst van gevonden instanties</returns>
		public List<DhInstantie> GeefOpbouwInstanties(Guid instantieId, string opbouwNaam)
		{
			var result = new List<DhInstantie>();
			var instantie = this.GebouwModel.GeefInstantie(instantieId);
			var allItems = instantie.GeefOpbouwItems();

			// want het instantie aspect van de opbouw blijft bewaard, leidt dit tot foutieve resultaten omdat voor de property 
			// een opbouw gevuld is, terwijl ie pas later is gevuld.
			for (int i = 0; i < allItems.Count; i++)
			{
				if ((allItems[i] as DhItemOpbouw) == null || (allItems[i] as DhItemOpbouw).Naam != opbouwNaam)
				{
					continue;
				}


				var relatie = (allItems[i] as DhItemOpbouw).Relatie;
				if (relatie == null || relatie.Count <= 0)
				{
					continue;
				}

				// Every related id of every matching item is added in order. Duplicates are kept,
				// and so are nulls from entries that are not instances.
				for (var j = 0; j < relatie.Count; j++)
				{
					result.Add((instantie.Model[relatie[j]] as DhInstantie));
				}
			}

			return result;
		}
	}
	#endregion
}
#endregion
