/*
 * Computes and writes derived values on building-model instances: floor areas from overlapping
 * horizontal faces, element heights and floor levels from 3D bounding boxes, shares of a common
 * area, and display names with an area suffix. Most update methods first find the building through
 * the "gebouw" part-object types, take its GBO sub-instances via GeefGboObjecten, and collect the
 * usage functions beneath them with the recursive GeefGebruiksfunctieIds. Area figures come from
 * the regulation service's intersection of horizontal faces and are divided by 1e6 to go from mm²
 * to m². Most update methods return true when a property write on the model reports a change, so
 * callers can tell whether anything was updated.
 */
using CYMELIA.Diversen;
using CYMELIA.RegelgevingDienst;
using LorsaLin;
using DhBerichtenService;
using DorviNo;
using DhGebouwModel;
using DhGeometrie;
using DhObject;
using System;
using System.Collections.Generic;
using System.Linq;

namespace CYMELIA.Gebouw
{
	/// <summary>
	/// Groep aan methodes die mutaties uitvoert op het gebouwmodel
	/// </summary>
	public partial class DhGebouwController
	{
		/// <summary>
		/// Verwerking van het snuffelen van de ruimte(groepen) in de gebouwhiërarchie
		/// en het automatisch koppelen aan de corresponderende instanties in de
		/// geo-hiërarchie.
		/// </summary>
		/// <param name="Ids">Lijst met ruimtes of ruimtegroepen.</param>
		/// <param name="instantieId">Id van de gebouwinstantie van het type 'Ruimte' of 'Ruimtegroep'.</param>
		/// <param name="automatischOntkoppelen">Als er een instantie is met een relatie naar een andere instantie in de Lijst met ruimtes, dan moet de relatie opgeheven worden.</param>
		/// <param name="alleGeometrieVerplicht">Alle ruimten in het gebouw hebben geometrie.</param>
		public bool SnuffelRuimteOfRuimtegroep(Guid instantieId, DhBasisGuidLijst Ids, Boolean automatischOntkoppelen, Boolean alleGeometrieVerplicht)
		{
			// An empty instantieId returns false without touching the model. When the instance has
			// 3D geometry, the whole decision goes to AutomatischKoppelenRuimteOfRuimtegroep with
			// both flags. Without geometry, the only possible change is removing relations.
			bool wijziging = false;
			if (instantieId != Guid.Empty)
			{
				DhGe3DElement b = GebouwModel.GeefInstantieLokatie(instantieId) as DhGe3DElement;
				// With no 3D location, relations to the Ids entries are removed only when
				// automatischOntkoppelen is set and alleGeometrieVerplicht is not. When
				// alleGeometrieVerplicht is true, missing geometry leaves every relation in place.
				if (b == null) // geometrie ontbreekt
				{
					if (automatischOntkoppelen && !alleGeometrieVerplicht)
					{
						foreach (Guid id in Ids)
						{
							// The relation is checked first, so OntkoppelInstanties is called only
							// for pairs that are actually linked.
							if (HebbenInstantiesRelatie(id, instantieId))
							{
								wijziging = OntkoppelInstanties(this.GebouwModel, id, instantieId);
							}
						}
					}
				}
				else
				{
					wijziging = this.AutomatischKoppelenRuimteOfRuimtegroep(instantieId, b, Ids, automatischOntkoppelen, alleGeometrieVerplicht);
				}
			}
			return wijziging;
		}

		/// <summary>
		/// Vluchtroutes verwerken: 
		/// 1) gebruiksfuncties koppelen
		/// 2) ruimtes snuffelen
		/// 3) brandcompartimenten snuffelen
		/// </summary>
		/// <param name="instantie"></param>
		/// <param name="element3D"></param>
		public bool VerwerkVluchtroute(DhInstantie instantie, DhGe3DElement element3D)
		{
			// The steps run in a fixed order: couple usage functions to the escape route, snuffle
			// every room against the route, then snuffle the route against each fire compartment.
			// The result is true if any step reports a change.
			bool wijziging = false;
			DhBasisGuidLijst gboObjecten = this.GeefGboObjecten(instantie.ObjectId);
			// Only the first GBO object is checked; an empty list means nothing is processed.
			if (gboObjecten.Count > 0 && this.GebouwModel.BestaatInstantie(gboObjecten[0]))
			{
				DhBasisGuidLijst gebruiksfunctieIds = this.GeefGebruiksfunctieIds(gboObjecten[0]);
				int aantal = 0;
				if (this.AutomatischKoppelenGebruiksfuncties(instantie, element3D, gebruiksfunctieIds, out aantal))
				{
					wijziging = true;
				}

				// ruimtes
				foreach (Guid ruimteId in this.GebouwModel.GeefAlleRuimtes())
				{
					DhBasisGuidLijst ids = new DhBasisGuidLijst();
					ids.Add(instantie.ObjectId);
					if (SnuffelRuimteOfRuimtegroep(ruimteId, ids, true, false))
					{
						wijziging = true;
					}
				}

				// brandcompartimenten
				Boolean automatischOntkoppelen = true;
				bool alleGeometrieHeeftRuimtes = true;
				DhBasisGuidLijst ids1 = new DhBasisGuidLijst();
				DhBasisGuidLijst ids2 = new DhBasisGuidLijst();
				DhBasisGuidLijst ids3 = new DhBasisGuidLijst();
				Boolean alleBCGeometrieVerplicht = false;
				// Geometry is not required for compartments here (false is passed in). Only the
				// compartments returned in ids1 are processed below.
				GebouwModelDataExtractor.GeefAlleBrandcompartimenten(this.GebouwModel, alleBCGeometrieVerplicht, out ids1, out ids2, out ids3);

				foreach (Guid id in ids1)
				{
					DhBasisGuidLijst ids = new DhBasisGuidLijst();
					ids.Add(id);
					if (SnuffelRuimteOfRuimtegroep(instantie.ObjectId, ids, automatischOntkoppelen, alleGeometrieHeeftRuimtes))
					{
						wijziging = true;
					}
				}
			}

			return wijziging;
		}

		/// <summary>
		/// Alle 'GO gebieden oppervlakte' van het Bouwwerk met de oppervlakteinstanties (ruimtegroepen) compareren en lege velden vullen
		/// </summary>
		/// <param name="element3D"></param>
		/// <returns></returns>
		public bool VerwerkGOGebiedenOppervlakte(DhInstantie instantie, DhGe3DElement element3D)
		{
			// Uses the same guard as VerwerkVluchtroute and passes the first GBO to
			// VerwerkDoorsnedeGORuimtegroepen. The result is false when no GBO exists or the first
			// one is no longer in the model.
			bool wijziging = false;
			DhBasisGuidLijst gboObjecten = this.GeefGboObjecten(instantie.ObjectId);
			if (gboObjecten.Count > 0 && this.GebouwModel.BestaatInstantie(gboObjecten[0]))
			{
				wijziging = this.VerwerkDoorsnedeGORuimtegroepen(instantie, element3D, gboObjecten[0]);
			}
			return wijziging;
		}

		/// <summary>
		/// Retours de naam instantie node.
		/// </summary>
		/// <returns>Retours de naam instantie node.</returns>
		public string GeefInstantieNodeNaam(Guid instantieId)
		{
			// An id that is not in the model gives an empty string before any property is read.
			if (!this.GebouwModel.BestaatInstantie(instantieId))
			{
				return String.Empty;
			}
			String naamInstantie = GeefInstantieNaam(instantieId);

			// The area property shown depends on the kind of instance. Usage functions, fire
			// compartments and energy-performance groups use "gebruiksoppervlakte", and GBOs use
			// "vloeroppervlakte". Calculation constructions and all other kinds fall back to a
			// second property when the first has no value.
			double? oppervlakteWaarde = null;
			if (GebouwModelDataExtractor.IsGebruiksfunctie(this.GebouwModel, instantieId)
				|| GebouwModelDataExtractor.IsBrandcompartiment(this.GebouwModel, instantieId)
				|| GebouwModelDataExtractor.IsSubBrandcompartiment(this.GebouwModel, instantieId)
				|| GebouwModelDataExtractor.IsBeschermdSubBrandcompartiment(this.GebouwModel, instantieId)
				|| this.RegelgevingDienst.IsEnergiePrestatieGroep(this.GebouwModel, instantieId))
			{
				oppervlakteWaarde = this.GebouwModel.GeefInstantieEigenschapWaarde<double?>(instantieId, "gebruiksoppervlakte");
			}
			else if (this.RegelgevingDienst.IsGBO(this.GebouwModel, instantieId))
			{
				oppervlakteWaarde = this.GebouwModel.GeefInstantieEigenschapWaarde<double?>(instantieId, "vloeroppervlakte");
			}
			else if (this.RegelgevingDienst.IsRekenconstructie(this.GebouwModel, instantieId))
			{
				// For calculation constructions, "bouwbesluit oppervlakte" takes precedence and
				// "oppervlakte" is only the fallback. The final else branch uses
				// "gebruiksoppervlakte" as its fallback instead.
				oppervlakteWaarde = this.GebouwModel.GeefInstantieEigenschapWaarde<double?>(instantieId, "bouwbesluit oppervlakte");
				if (!oppervlakteWaarde.HasValue)
				{
					oppervlakteWaarde = this.GebouwModel.GeefInstantieEigenschapWaarde<double?>(instantieId, "oppervlakte");
				}
			}
			else
			{
				oppervlakteWaarde = this.GebouwModel.GeefInstantieEigenschapWaarde<double?>(instantieId, "bouwbesluit oppervlakte");
				if (!oppervlakteWaarde.HasValue)
				{
					oppervlakteWaarde = this.GebouwModel.GeefInstantieEigenschapWaarde<double?>(instantieId, "gebruiksoppervlakte");
				}
			}
			// The suffix is added under every regulation type except Brand. Under Brand it is left
			// off for usage functions, residence areas, function areas and rest areas. Example:
			// "Keuken" with area 12.5 becomes "Keuken (12.5)", with the decimal separator
			// following the current culture.
			if (this.BouwbesluitType != BouwbesluitTypeEnum.Brand
				|| this.BouwbesluitType == BouwbesluitTypeEnum.Brand
				&& !(GebouwModelDataExtractor.IsGebruiksfunctie(this.GebouwModel, instantieId)
				|| GebouwModelDataExtractor.IsVerblijfsgebied(this.GebouwModel, instantieId)
				|| this.RegelgevingDienst.IsFunctiegebied(this.GebouwModel, instantieId)
				|| GebouwModelDataExtractor.IsRestgebied(this.GebouwModel, instantieId)))
			{
				if (oppervlakteWaarde != null)
				{
					naamInstantie += String.Format(" ({0})", oppervlakteWaarde.ToString());
				}
			}
			// Removes leading whitespace. For example, an empty name with an area of 12.5 gives "
			// (12.5)", which becomes "(12.5)".
			naamInstantie = naamInstantie.TrimStart();
			return naamInstantie;
		}

		/// <summary>
		/// Retours de instantie naam.
		/// </summary>
		/// <returns></returns>
		public string GeefInstantieNaam(Guid instantieId)
		{
			// Guid.Empty is the only input that returns an empty string without consulting the
			// model.
			if (instantieId == Guid.Empty)
			{
				return String.Empty;
			}

			String naamInstantie = String.Empty;

			object value = null;
			// The regulation service maps the instance type to its "Naam" item id. When it has
			// none, the model's "naam" property is used, but only if its value type is DhString.
			Guid naamItemId = this.RegelgevingDienst.GeefItemId(GebouwModel.GeefInstantieType(instantieId), "Naam");
			if (naamItemId != Guid.Empty)
			{
				value = this.GebouwModel.GeefInstantieEigenschapWaarde<string>(instantieId, naamItemId, null, true, true);
			}
			else
			{
				DhItemEigenschap itemEigenschap = this.GebouwModel.GeefInstantieEigenschap(instantieId, "naam") as DhItemEigenschap;
				if (itemEigenschap != null && itemEigenschap.WaardeType == eItemWaardeType.DhString)
				{
					value = itemEigenschap.Waarde;
				}
			}
			// A missing value, or one that converts to an empty string, falls back to the model's
			// own instance name. The name therefore comes from the model whenever no usable "Naam"
			// value exists.
			if (value != null)
			{
				naamInstantie = DhWaarde.WaardeToString(eItemWaardeType.DhString, value);
				if (String.IsNullOrEmpty(naamInstantie))
				{
					naamInstantie = this.GebouwModel.GeefInstantieNaam(instantieId);
				}
			}
			else
			{
				naamInstantie = this.GebouwModel.GeefInstantieNaam(instantieId);
			}
			return naamInstantie;
		}

		/// <summary>
		/// Zet instantie naam.
		/// </summary>
		public bool ZetInstantieNodeNaam(Guid instantieId, String naam)
		{
			// Null or empty names are rejected. Unlike WijzigInstantieEigenschapNaamWaarde, this
			// writes only through the regulation "Naam" item and has no "naam" fallback. It
			// returns true whenever the write is issued, without looking at the model's result.
			if (String.IsNullOrEmpty(naam))
			{
				return false;
			}
			Guid naamItemId = this.RegelgevingDienst.GeefItemId(GebouwModel.GeefInstantieType(instantieId), "Naam");
			if (naamItemId != Guid.Empty)
			{
				GebouwModel.WijzigInstantieEigenschapWaarde(instantieId, naamItemId, naam);
				return true;
			}
			return false;
		}

		/// <summary>
		/// Vraagt op of de instantietype een naam(string) eigenschap heeft.
		/// </summary>
		/// <param name="instantieId"></param>
		/// <returns></returns>
		public bool HeeftNaamEigenschap(Guid instantieId)
		{
			// Uses the same lookup order as GeefInstantieNaam, but the regulation item must also
			// have value type DhString. The result is true only when the resolved property exists
			// and holds a string.
			DhItemEigenschap itemEigenschap = null;
			Guid naamItemId = this.RegelgevingDienst.GeefItemId(GebouwModel.GeefInstantieType(instantieId), "Naam");
			if (naamItemId == Guid.Empty)
			{
				itemEigenschap = this.GebouwModel.GeefInstantieEigenschap(instantieId, "naam") as DhItemEigenschap;
			}
			else
			{
				itemEigenschap = this.GebouwModel.GeefInstantieEigenschap(instantieId, naamItemId) as DhItemEigenschap;
			}
			if (itemEigenschap == null || itemEigenschap.WaardeType != eItemWaardeType.DhString)
			{
				return false;
			}
			return true;
		}

		/// <summary>
		/// Wijzigt de waarde van de naam eigenschap van de instantie.
		/// </summary>
		/// <param name="instantieId"></param>
		/// <param name="naam"></param>
		public bool WijzigInstantieEigenschapNaamWaarde(Guid instantieId, String naam)
		{
			// The target property is resolved first. With no regulation "Naam" item, the ObjectId
			// of a string-typed "naam" property is used instead. The name is then written (empty
			// is allowed) and the model's write result is returned. The result is false when
			// neither property is found.
			bool result = false;
			Guid naamItemId = this.RegelgevingDienst.GeefItemId(GebouwModel.GeefInstantieType(instantieId), "Naam");
			if (naamItemId == Guid.Empty)
			{
				DhItemEigenschap itemEigenschap = this.GebouwModel.GeefInstantieEigenschap(instantieId, "naam") as DhItemEigenschap;
				if (itemEigenschap != null && itemEigenschap.WaardeType == eItemWaardeType.DhString)
				{
					naamItemId = itemEigenschap.ObjectId;
				}
			}
			if (naamItemId != Guid.Empty)
			{
				result = this.GebouwModel.WijzigInstantieEigenschapWaarde(instantieId, naamItemId, naam);
			}
			return result;
		}


		/// <summary>
		/// Instanties 'GO Gebruiksfunctie m2' t.o.v. geometrie berekenen
		/// </summary>
		/// <param name="element3D"></param>
		/// <returns></returns>
		public bool VerwerkGebruiksfunctiesOppervlakte(DhInstantie instantie, DhGe3DElement element3D)
		{
			// Overlap is summed against every GBO, not only the first. GBOs without 3D geometry
			// add nothing. The total is written even when it is 0, so an instance with no GBO gets
			// 0. Example: overlaps of 8.4 and 3.1 m² give 11.5.
			bool wijziging = false;
			DhBasisGuidLijst gboObjecten = this.GeefGboObjecten(instantie.ObjectId);
			double gebruiksoppervlakte = 0;
			for (int i = 0; i < gboObjecten.Count; i++)
			{
				DhGeElement gboElement = this.GebouwModel.GeefInstantieLokatie(gboObjecten[i]);

				if (gboElement is DhGe3DElement)
				{
					DhGe3DElement gboElement3D = gboElement as DhGe3DElement;
					if (gboElement3D != null)
					{
						gebruiksoppervlakte += this.BepaalDoorsnedeHorizontaleVlakken(element3D.Buitenkant.Oppervlakken, gboElement3D.Buitenkant.Oppervlakken);
					}
				}
			}
			gebruiksoppervlakte = GeefAfgerondeWaarde(gebruiksoppervlakte, 2);
			if (this.GebouwModel.WijzigInstantieEigenschapWaarde(instantie.ObjectId, "gebruiksoppervlakte", gebruiksoppervlakte))
			{
				wijziging = true;
			}
			return wijziging;
		}

		/// <summary>
		/// Instanties 'GO Gebruiksfunctie m2' t.o.v. geometrie berekenen
		/// </summary>
		/// <param name="element3D"></param>
		/// <returns></returns>
		public bool VerwerkGboOppervlakte(DhInstantie teMetenInstantie, DhGe3DElement elementGbo3D, DhBasisGuidLijst gewijzigdeInstantieIds)
		{
			// Here the measured instance is the GBO itself. The usage functions,
			// energy-performance groups and fire compartments under it are gathered into one list.
			// Each one that has 3D geometry gets its own overlap with the GBO outline written to
			// "gebruiksoppervlakte". Changed ids are appended to the caller's list, which must not
			// be null and is not cleared here.
			bool wijziging = false;
			DhBasisGuidLijst gebruiksfuncties = this.GeefGebruiksfunctieIds(teMetenInstantie.ObjectId);
			gebruiksfuncties.AddRange(GeefEnergiePresatieGroepIds(teMetenInstantie.ObjectId));
			gebruiksfuncties.AddRange(GeefBrandcompartimentIds(teMetenInstantie.ObjectId));
			for (int i = 0; i < gebruiksfuncties.Count; i++)
			{
				DhGeElement gebruiksfunctieElement = this.GebouwModel.GeefInstantieLokatie(gebruiksfuncties[i]);
				if (gebruiksfunctieElement is DhGe3DElement)
				{
					DhGe3DElement gebruiksfunctieElement3D = gebruiksfunctieElement as DhGe3DElement;
					if (gebruiksfunctieElement3D != null)
					{
						// GO Gebruiksfunctie m2
						double gboOppervlakte = this.BepaalDoorsnedeHorizontaleVlakken(gebruiksfunctieElement3D.Buitenkant.Oppervlakken, elementGbo3D.Buitenkant.Oppervlakken);
						gboOppervlakte = GeefAfgerondeWaarde(gboOppervlakte, 2);
						if (this.GebouwModel.WijzigInstantieEigenschapWaarde(gebruiksfuncties[i], "gebruiksoppervlakte", gboOppervlakte))
						{
							wijziging = true;
							gewijzigdeInstantieIds.Add(gebruiksfuncties[i]);
						}
					}
				}
			}
			return wijziging;
		}
		
		/// <summary>
		/// Retours de horizontale delen oppervlak in m2
		/// </summary>
		/// <returns></returns>
		public double BepaalDoorsnedeAlleHorizontaleVlakken(DhGeOppervlakken oppervlakken1, DhGeOppervlakken oppervlakken2)
		{
			// Only faces whose outline, transformed to global coordinates, is flat count as
			// horizontal. Flat means the bounding box ZMin exactly equals ZMax, so sloped or
			// vertical faces are dropped.
			List<DhGePolygoon> polygonen = new List<DhGePolygoon>();
			for (int i = 0; i < oppervlakken1.Count; i++)
			{
				DhGeOppervlak oppervlak = oppervlakken1[i];
				// Bereken het basisvlak in globaal coördinatenstelsel
				DhGePolygoon polygoonGlobaal = oppervlak.BasisVlak.TransformeerNaarGlobaal(oppervlak.Buitenkant);
				if (polygoonGlobaal.BoundingBox.ZMin == polygoonGlobaal.BoundingBox.ZMax)
				{
					polygonen.Add(polygoonGlobaal);
				}
			}
			DhGeOppervlakken oppervlakKnipWoningscheiders = new DhGeOppervlakken();
			// SplitsOp turns the first set's horizontal polygons into surfaces. The polygon list
			// is then cleared and reused for the second set.
			oppervlakKnipWoningscheiders.AddRange(MeetUtils.SplitsOp(polygonen));

			polygonen.Clear();

			for (int i = 0; i < oppervlakken2.Count; i++)
			{
				DhGeOppervlak oppervlak = oppervlakken2[i];
				// Bereken het basisvlak in globaal coördinatenstelsel
				DhGePolygoon polygoonGlobaal = oppervlak.BasisVlak.TransformeerNaarGlobaal(oppervlak.Buitenkant);
				if (polygoonGlobaal.BoundingBox.ZMin == polygoonGlobaal.BoundingBox.ZMax)
				{
					polygonen.Add(polygoonGlobaal);
				}
			}

			// Areas accumulate in mm². For example, 2,500,000 mm² plus 1,500,000 mm² becomes 4 m²
			// after the division at the end.
			double gebruiksoppervlakte = 0;
			DhGeOppervlakken oppervlakKnipWoningscheiders2 = new DhGeOppervlakken();
			oppervlakKnipWoningscheiders2.AddRange(MeetUtils.SplitsOp(polygonen));
			for (int i1 = 0; i1 < oppervlakKnipWoningscheiders2.Count; i1++)
			{
				// For each second-set piece, a list starts with that piece and gains first-set
				// pieces one by one. The list is not reset inside the inner loop, so each
				// BepaalDoorsnede call gets the current piece plus every first-set piece added so
				// far.
				DhGeOppervlakken oppervlakWoningscheider = new DhGeOppervlakken();
				oppervlakWoningscheider.Add(oppervlakKnipWoningscheiders2[i1]);
				DhGePolygoon polygoon1 = oppervlakKnipWoningscheiders2[i1].Buitenkant;

				for (int i2 = 0; i2 < oppervlakKnipWoningscheiders.Count; i2++)
				{
					oppervlakWoningscheider.Add(oppervlakKnipWoningscheiders[i2]);
					DhGePolygoon polygoon2 = oppervlakKnipWoningscheiders[i2].Buitenkant;

					DhGeOppervlakken oppervlakKnipGebruiksfuncties = DhGeOppervlak.BepaalDoorsnede(oppervlakWoningscheider);
					
					// When the surface-level intersection returns nothing, the two outlines are
					// intersected as polygons instead, and each resulting part is measured as a
					// new surface.
					if (oppervlakKnipGebruiksfuncties.Count > 0)
					{
						for (int i3 = 0; i3 < oppervlakKnipGebruiksfuncties.Count; i3++)
						{
							DhGeOppervlak oppervlakKnipGebruiksfunctie = oppervlakKnipGebruiksfuncties[i3];
							gebruiksoppervlakte += oppervlakKnipGebruiksfunctie.Oppervlakte();
						}
					}
					else
					{
						DhGePolygonen delenGebruiksfunctie1 = polygoon1.GeefDoorsnede(polygoon2);
						if (delenGebruiksfunctie1.Count > 0)
						{
							for (int i3 = 0; i3 < delenGebruiksfunctie1.Count; i3++)
							{
								DhGeOppervlak oppervlakKnipGebruiksfunctie = new DhGeOppervlak(delenGebruiksfunctie1[i3]);
								gebruiksoppervlakte += oppervlakKnipGebruiksfunctie.Oppervlakte();
							}
						}
					}
				}
			}
			// Van mm2 naar m2
			gebruiksoppervlakte = gebruiksoppervlakte / 1e6;
			return gebruiksoppervlakte;
		}

		public double BepaalDoorsnedeHorizontaleVlakken(DhGeOppervlakken oppervlakken1, DhGeOppervlakken oppervlakken2)
		{
			// Sums the areas of the intersection surfaces returned by the regulation service, then
			// converts mm² to m². No overlap gives 0; 12,000,000 mm² gives 12.
			double gebruiksoppervlakte = 0;

			// Bepaal de doorsnede van de vlakken
			DhGeOppervlakken gevondenOppervlakken = this.BepaalDoorsnedeOppervlakkenHorizontaleVlakken(oppervlakken1, oppervlakken2);
			for (int i = 0; i < gevondenOppervlakken.Count; i++)
			{
				gebruiksoppervlakte += gevondenOppervlakken[i].Oppervlakte();
			}
			// Van mm2 naar m2
			gebruiksoppervlakte = gebruiksoppervlakte / 1e6;
			return gebruiksoppervlakte;
		}

		/// <summary>
		/// A direct pass-through to the regulation service, so the intersection rules live there.
		/// The area methods in this class treat its results as mm².
		/// </summary>
		public DhGeOppervlakken BepaalDoorsnedeOppervlakkenHorizontaleVlakken(DhGeOppervlakken oppervlakken1, DhGeOppervlakken oppervlakken2)
		{
			// Bepaal de doorsnedeoppervlakken tussen twee oppervlakken gemeten over z.
			return this.RegelgevingDienst.BepaalDoorsnedeOppervlakkenHorizontaleVlakken(oppervlakken1, oppervlakken2);
		}

		public DhGeOppervlakken GeefLaagsteHorizontaleOppervlakken(DhGeOppervlakken oppervlakken)
		{
			// The regulation service picks the lowest horizontal polygons, and SplitsOp converts
			// them into surfaces for the result.
			List<DhGePolygoon> polygonen = new List<DhGePolygoon>();
			polygonen = this.RegelgevingDienst.GeefLaagsteHorizontalePolygonen(oppervlakken);
			DhGeOppervlakken result = new DhGeOppervlakken();
			result.AddRange(MeetUtils.SplitsOp(polygonen));
			return result;

		}

		public bool VerwerkGemeenschappelijkeFunctie(Guid gemetenInstantieId)
		{
			// gemetenInstantieId is the common function whose area is shared out over the usage
			// functions under the first GBO. The first pass totals the areas of functions that are
			// neither common nor residential. The second pass writes "gebruiksopp. incl.
			// gemeenschappelijk" to every non-common function that has an area.
			bool wijziging = false;
			DhBasisGuidLijst gboObjecten = this.GeefGboObjecten(gemetenInstantieId);
			// Only the first GBO object is used; GeefGboObjecten can return an empty list, and
			// then nothing changes.
			if (gboObjecten.Count == 0)
			{
				return wijziging;
			}
			DhBasisGuidLijst gebruiksfuncties = this.GeefGebruiksfunctieIds(gboObjecten[0]);

			double alleGebruiksoppervlakteWaarden = 0;
			for (int i = 0; i < gebruiksfuncties.Count; i++)
			{
				// Verwerk alle in het object 'gebruiksfuncties'
				if (!this.RegelgevingDienst.IsGemeenschappelijkeFunctie(this.GebouwModel, gebruiksfuncties[i]))
				{
					// Residential functions are left out of the total, so they do not reduce the
					// shares of the others. In the second pass they are still written, but with
					// only their own area.
					if (GebouwModelDataExtractor.IsWoonfunctie(this.GebouwModel, gebruiksfuncties[i]))
					{
						continue;
					}
					double? gebruiksoppervlakte = GebouwModel.GeefInstantieEigenschapWaarde<double?>(gebruiksfuncties[i], "gebruiksoppervlakte");
					if (gebruiksoppervlakte.HasValue)
					{
						alleGebruiksoppervlakteWaarden += gebruiksoppervlakte.Value;
					}
				}
			}

			// Verwerk gemeenschappelijkeFunctie
			double gemeenschappelijkeFunctieGebruiksoppervlakte = 0;
			// A missing common area counts as 0, so each function then receives just its own area.
			double? gemeenschappelijkeFunctieOpp = GebouwModel.GeefInstantieEigenschapWaarde<double?>(gemetenInstantieId, "gebruiksoppervlakte");
			if (gemeenschappelijkeFunctieOpp.HasValue)
			{
				gemeenschappelijkeFunctieGebruiksoppervlakte = gemeenschappelijkeFunctieOpp.Value;
			}

			// ga de gemeenschappelijkeFunctieGebruiksoppervlakte evenredig herverdelen over de gebruiksfuncties.
			for (int i = 0; i < gebruiksfuncties.Count; i++)
			{
				if (!this.RegelgevingDienst.IsGemeenschappelijkeFunctie(this.GebouwModel, gebruiksfuncties[i]))
				{
					double? gebruiksoppervlakte = GebouwModel.GeefInstantieEigenschapWaarde<double?>(gebruiksfuncties[i], "gebruiksoppervlakte");
					if (gebruiksoppervlakte.HasValue)
					{
						double oppervlaktePlusAandeelGemeenschappelijkeFunctieOpp = Convert.ToDouble(gebruiksoppervlakte);
						// The share is proportional to each function's area. Example: functions of
						// 60 and 40 m² with a common area of 20 m² get 60 + 60/100·20 = 72 and 40
						// + 40/100·20 = 48. A total of 0 gives no share, which avoids dividing by
						// zero.
						double waarde = oppervlaktePlusAandeelGemeenschappelijkeFunctieOpp + (alleGebruiksoppervlakteWaarden > 0 ? oppervlaktePlusAandeelGemeenschappelijkeFunctieOpp / alleGebruiksoppervlakteWaarden * gemeenschappelijkeFunctieGebruiksoppervlakte : 0);
						// geen gemeenschappelijke oppervlakte bij woningen
						if (GebouwModelDataExtractor.IsWoonfunctie(this.GebouwModel, gebruiksfuncties[i]))
						{
							waarde = oppervlaktePlusAandeelGemeenschappelijkeFunctieOpp;
						}
						waarde = GeefAfgerondeWaarde(waarde, 2);
						if (GebouwModel.WijzigInstantieEigenschapWaarde(gebruiksfuncties[i],
							"gebruiksopp. incl. gemeenschappelijk", waarde))
						{
							wijziging = true;
						}
					}
				}
			}
			return wijziging;
		}

		/// <summary>
		/// Retours true bij wijziging
		/// Bereken/Vul de elementhoogte in genoemde volgorde:
		/// 1. vanuit de 3D geometrie
		/// 2. daar waar geen geometrie aanwezig is, uit de ruimtemeetbrief (gemeten hoogte) bij verspringingen.
		/// </summary>
		public bool BepaalElementHoogte(DhInstantie gemetenInstantie)
		{
			// Height is the z-range of the geometry. When that gives 0, the measured value from
			// the room measurement data is used instead.
			bool wijzingingElementHoogte = false;
			double elementHoogte = 0;

			DhGeElement geElement = this.GebouwModel.GeefInstantieLokatie(gemetenInstantie.ObjectId);

			if (geElement != null)
			{
				if (geElement is DhGe3DElement)
				{
					// The element is wrapped in a fresh geometry container so its render model can
					// be built. Any exception is swallowed and leaves ge3DModel null, which falls
					// through to the element's own bounding box.
					DhGeGeometrie b = new DhGeGeometrie();
					DhGe3DElement b2 = geElement as DhGe3DElement;
					b.Model2D5.Add(b2);
					DhGe3DModel ge3DModel = null;
					try
					{
						ge3DModel = b.Model2D5.GeefAfbeeldModel() as DhGe3DModel;
						ge3DModel.Parent = b.Model2D5.Parent;
					}
					catch (Exception)
					{
					}
					double zMin = 0;
					double zMax = 0;
					// A NaN ZMin on the render model makes its box unusable. In that case the
					// first item is used only if it is an extrusion, taking its base's z-range;
					// otherwise the height stays 0. Example: zMin 0 and zMax 2600 give 2600.
					if (ge3DModel != null && Double.IsNaN(ge3DModel.BoundingBox.ZMin))
					{
						DhGe3DExtrusie extrusie = ge3DModel[0] as DhGe3DExtrusie;
						if (extrusie != null)
						{
							zMin = extrusie.Basis.BoundingBox.ZMin;
							zMax = extrusie.Basis.BoundingBox.ZMax;
						}
					}
					else if (ge3DModel != null && ge3DModel.Count > 0)
					{
						zMin = ge3DModel.BoundingBox.ZMin;
						zMax = ge3DModel.BoundingBox.ZMax;
					}
					else if (b2.BoundingBox != null)
					{
						zMin = b2.BoundingBox.ZMin;
						zMax = b2.BoundingBox.ZMax;
					}
					elementHoogte = zMax - zMin;
				}
			}

			// A zero height, from missing geometry or a flat box, triggers reading the measurement
			// XML. For each "MetenVerspringing" item, the first "Ruimte" measurement is taken. The
			// outer loop does not stop, so with several such items the last one found wins.
			if (elementHoogte == 0)
			{
				OptelItem[] list = OptelItemSerializer.DeserializeGeometrieEnPositieVanXML(this.GebouwModel.GeefInstantieLokatieMeetData(gemetenInstantie.ObjectId)).Item1.ToList().ToArray();
				foreach (OptelItem element in list)
				{
					if (element.TeMetenWaarde == DhBerichtMeetVerzoekNaarApplicatie.eTeMetenWaarde.MetenVerspringing)
					{
						// Bij verspringingen de RuimteInhoud
						foreach (DhMeetwaarde meetwaarde in element.Items)
						{
							if (meetwaarde.TeMetenWaarde == DhBerichtMeetVerzoekNaarApplicatie.eTeMetenWaarde.Ruimte)
							{
								elementHoogte = meetwaarde.GemetenWaardeAlsDouble;
								break;
							}
						}
					}
				}
			}
			// The result is written to "hoogte" even when neither source produced a value, in
			// which case 0 is stored.
			elementHoogte = GeefAfgerondeWaarde(elementHoogte, 2);
			if (this.GebouwModel.WijzigInstantieEigenschapWaarde(gemetenInstantie.ObjectId, "hoogte", elementHoogte))
			{
				wijzingingElementHoogte = true;
			}
			return wijzingingElementHoogte;
		}


		/// <summary>
		/// Haalt het gebouwobject binnen het model op.
		/// </summary>
		/// <returns> Het gebouwobject </returns>
		public Guid GeefGebouwObject()
		{
			// Returns the first instance of a "gebouw" part type that passes IsGebouw, or
			// Guid.Empty when none does. GeefGboObjecten repeats this same search.
			Guid gebouwObject = Guid.Empty;
			DhBasisGuidLijst ids = this.RegelgevingDienst.GeefDeelObjectIds("gebouw");
			if (ids.Count > 0)
			{
				DhBasisGuidLijst alleInstanties = this.GebouwModel.GeefAlleInstanties(ids);
				for (int i = 0; i < alleInstanties.Count; i++)
				{
					if (this.RegelgevingDienst.IsGebouw(this.GebouwModel, alleInstanties[i]))
					{
						gebouwObject = alleInstanties[i];
						break;
					}
				}
			}
			return gebouwObject;
		}

		/// <summary>
		/// Bereken/Vul de vloerhoogte t.o.v. peil en de vloerhoogte t.o.v. meetniveau vanuit de geometrie.
		/// </summary>
		public bool UpdateVloerhoogteMeetniveauEnPeil(DhInstantie gemetenInstantie, DhGe3DElement element3D)
		{
			// Without a building object, meetniveau stays 0, so both written heights equal the
			// floor level.
			bool wijziging = true;
			Guid gebouwObject = this.GeefGebouwObject();
			double meetniveau = 0;
			if (gebouwObject != Guid.Empty)
			{
				meetniveau = this.GebouwModel.GeefInstantieEigenschapWaarde<double>(gebouwObject, "meetniveau");
			}
			// The parent is saved before element3D is added to the temporary model and restored
			// afterwards, so the element ends with its original parent. A failed render build is
			// swallowed and leaves ruimteNiveau at 0.
			DhGeObject tempParent = element3D.Parent;
			DhGe3DModel parentGeom2 = new DhGe3DModel();
			parentGeom2.Parent = element3D.NaarContainer();
			parentGeom2.Add(element3D);
			DhGe3DModel ge3DModel = null;
			try
			{
				ge3DModel = parentGeom2.GeefAfbeeldModel() as DhGe3DModel;
				ge3DModel.Parent = parentGeom2.Parent;
			}
			catch (Exception)
			{
			}
			element3D.Parent = tempParent;

			double ruimteNiveau = 0;
			// With a NaN box, the unrounded ZMin of the extrusion base is used. Otherwise the
			// model's ZMin is rounded.
			if (ge3DModel != null && Double.IsNaN(ge3DModel.BoundingBox.ZMin))
			{
				DhGe3DExtrusie extrusie = ge3DModel[0] as DhGe3DExtrusie;
				if (extrusie != null)
				{
					ruimteNiveau = extrusie.Basis.BoundingBox.ZMin;
				}
			}
			else if (ge3DModel != null)
			{
				ruimteNiveau = GeefAfgerondeWaarde(ge3DModel.BoundingBox.ZMin, 2);
			}
			if (this.GebouwModel.WijzigInstantieEigenschapWaarde(gemetenInstantie.ObjectId, "vloerhoogte t.o.v. peil", ruimteNiveau))
			{
				wijziging = true;
			}

			// Floor height relative to the measuring level. Example: a floor level of 3.2 with a
			// measuring level of -0.15 gives 3.35.
			double vloerhoogteTovMeetniveau = GeefAfgerondeWaarde(ruimteNiveau - meetniveau, 2);
			if (this.GebouwModel.WijzigInstantieEigenschapWaarde(gemetenInstantie.ObjectId, "vloerhoogte t.o.v. meetniveau", vloerhoogteTovMeetniveau))
			{
				wijziging = true;
			}
			return wijziging;
		}

		public DhBasisGuidLijst GeefGboObjecten(Guid InstantieId)
		{
			// Only the first building found is used. Only its direct sub-instances that pass IsGBO
			// are returned, with no recursion. The list is empty when the model has no building.
			DhBasisGuidLijst result = new DhBasisGuidLijst();
			DhBasisGuidLijst boubesluitObjecten = new DhBasisGuidLijst();
			DhBasisGuidLijst ids = this.RegelgevingDienst.GeefDeelObjectIds("gebouw");

			if (ids.Count > 0)
			{
				DhBasisGuidLijst alleInstanties = this.GebouwModel.GeefAlleInstanties(ids);
				for (int i = 0; i < alleInstanties.Count; i++)
				{
					if (this.RegelgevingDienst.IsGebouw(this.GebouwModel, alleInstanties[i]))
					{
						boubesluitObjecten.Add(alleInstanties[i]);
					}
				}
			}
			if (boubesluitObjecten.Count > 0)
			{
				DhBasisGuidLijst subInstanties = this.GebouwModel.GeefInstantieSubInstanties(boubesluitObjecten[0], DhDbKlasseEnum.Instantie);
				for (int i = 0; i < subInstanties.Count; i++)
				{
					if (this.RegelgevingDienst.IsGBO(this.GebouwModel, subInstanties[i]))
					{
						result.Add(subInstanties[i]);
					}
				}
			}
			return result;
		}

		public bool IsGebruiksFunctie(Guid instantie)
		{
			return GebouwModelDataExtractor.IsGebruiksfunctie(this.GebouwModel, instantie);
		}

		/// <summary>
		/// Geef gebruiksfunctieIds onderdeel van InstantieId.
		/// </summary>
		/// <param name="InstantieId"></param>
		/// <returns></returns>
		public DhBasisGuidLijst GeefGebruiksfunctieIds(Guid InstantieId)
		{
			// Walks sub-instances depth-first. Usage functions are added and not descended into;
			// any other child is searched recursively, since it may hold usage functions. The
			// Contains check removes duplicates reached through several paths and keeps first-seen
			// order.
			DhBasisGuidLijst result = new DhBasisGuidLijst();
			DhBasisGuidLijst subInstanties = this.GebouwModel.GeefInstantieSubInstanties(InstantieId, DhDbKlasseEnum.Instantie);
			for (int i = 0; i < subInstanties.Count; i++)
			{
				if (GebouwModelDataExtractor.IsGebruiksfunctie(this.GebouwModel, subInstanties[i]))
				{
					if (!result.Contains(subInstanties[i]))
					{
						result.Add(subInstanties[i]);
					}
				}
				else
				{
					// subInstantie kan ook een 'ouder' van gebruiksfuncties zijn
					DhBasisGuidLijst subSubInstanties = this.GeefGebruiksfunctieIds(subInstanties[i]);
					for (int j = 0; j < subSubInstanties.Count; j++)
					{
						if (!result.Contains(subSubInstanties[j]))
						{
							result.Add(subSubInstanties[j]);
						}
					}
				}
			}
			return result;
		}

	}
}
