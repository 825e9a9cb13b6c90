namespace Stramien.Geometrie
{
	using LorsaLin;
	using DorviNo;
	using DhDocument;
	using DhGeometrie;
	using DhObject;
	using System;
	using System.Diagnostics;
	using System.Drawing;

	public class GeometrieBewerking
	{
		/// <summary>
		/// Het eerste massieve element in de elementen; in een modelplaatsing wordt in de definitie gezocht en komt
		/// het gevonden element met de plaatsing mee. Null als er geen is.
		/// </summary>
		public static DhGeElement GeefMassiefElementUitModel3D(DhGeGeometrie geometrie, DhGeElementen elementen)
		{
			foreach (DhGeElement element in elementen)
			{
				if (element is DhGeMassiefElement) return element;
				DhGeElementen definitie = (element as DhGeModelPlaatsing) == null ? null : geometrie.ModelDefinities[(element as DhGeModelPlaatsing).Code] as DhGeElementen;
				DhGeElement gevonden = definitie == null ? null : GeefMassiefElementUitModel3D(geometrie, definitie);
				if (gevonden == null) continue;
				DhGeElement kopie = gevonden.Copy() as DhGeElement;
				kopie.Transformeer((element as DhGeModelPlaatsing).NaarGlobaal);
				return kopie;
			}
			return null;
		}

		public static string RuimteTekstComponentCode = "ATEKST29";

		public const string VlakMarkeringCode = "SMARK-T4";
		public const string LijnMarkeringCode = "SMARK-T3";
		public const string PuntMarkeringCode = "SMARKPNT";

		private const string RuimteTekstVVComponentCode = "ATEKST19";
		private const string RuimteTekstLaagNaam = "NLSfb 01.Tekst";

		/// <summary>
		/// The style is added to AfbeeldDefinities before the definition that refers to it by
		/// ObjectId. A new style with a new Guid is added on every call, even when the SMARK-T4
		/// definition already exists.
		/// </summary>
		public static void MaakBasisDefinitieVlakVormigePlaatsingSMARKT4(DhGeGeometrie DoelDatabase)
		{
			DhGeTekenStijl tekenStijl = new DhGeTekenStijl();
			tekenStijl.ObjectId = Guid.NewGuid();
			DhGeLijnStijl lijnstijl = new DhGeLijnStijl();
			DhGeSchaalSet schaalset = new DhGeSchaalSet(true);
			lijnstijl.Add(new DhGeSchaalLijnStijl(Color.Black, schaalset) { Dikte = 0.25 });
			tekenStijl.LijnStijl = lijnstijl;
			DhGeVlakStijl vlakStijl = new DhGeVlakStijl();
			vlakStijl.Add(new DhGeVlakMassief(Color.Red, schaalset));
			tekenStijl.VlakStijl = vlakStijl;

			DoelDatabase.AfbeeldDefinities.Add(tekenStijl);
			MaakBasisDefinitieVlakVormigePlaatsing(GeometrieBewerking.VlakMarkeringCode, DoelDatabase, tekenStijl);
		}

		/// <summary>
		/// FUNCTIE: MaakBasisDefinitieVlakVormigePlaatsing
		/// Doet wat de naam doet een component definitie voor het symbool maken.
		/// </summary>
		/// <param name="ComponentNaam">De naam van het object dat we straks willen gaan afbeelden.</param>
		/// <param name="DoelDatabase">De geometrie waarhierin we het object gaan maken.</param>
		public static void MaakBasisDefinitieVlakVormigePlaatsing(string ComponentNaam, DhGeGeometrie DoelDatabase, DhGeTekenStijl tekenStijl, DhGeSchaalSet SchaalSet = null)
		{
			// wat gaan we weergeven, simpel voor dit voorbeeld een 2D vlak.
			if (DoelDatabase.ModelDefinities[ComponentNaam] == null)
			{
				// default maken
				if (SchaalSet == null)
				{
					SchaalSet = new DhGeSchaalSet(true); // alles aan
				}

				if (DoelDatabase.ModelDefinities[ComponentNaam] != null)
				{
					return;
				}

				DhGe2DVlakvormigeDefinitie myComponent = new DhGe2DVlakvormigeDefinitie(ComponentNaam);

				DhGeReferentiePunt hoofdReferentieP = new DhGeReferentiePunt();
				myComponent.Add(hoofdReferentieP);

				// 2D
				DhGe2DOffsetPlaatsing myExtrusie;
				// The placement holds only tekenStijl.ObjectId. The caller must make sure that
				// style exists in the geometry, otherwise the fill has nothing to resolve to.
				myExtrusie = new DhGe2DOffsetPlaatsing("", 0, 500, tekenStijl.ObjectId); // Hier alvast de stijl van het 2D vlak meegeven
				myExtrusie.SchaalSet = SchaalSet;
				myComponent.Add(myExtrusie);

				DhGeTekstElement SymboolLabel1;
				// The two labels sit at (10,10) and (10,50) in the definition. They are filled
				// through the keys $1 and $2 with ZetTekstWaarde on the placement.
				SymboolLabel1 = new DhGeTekstElement("$1[Naam]", new DhGePunt(10, 10, 0));
				SymboolLabel1.SchaalSet = SchaalSet;
				// Overwritten further down; the height that takes effect is the absolute 1.8 mm.
				SymboolLabel1.TekstStijl.HoogteInMm = 45.15555555555555;
				SymboolLabel1.TekstStijl.Kleur = Color.DarkOrange;
				SymboolLabel1.HorizontaleUitlijning = DhGeHorizontaleUitlijning.Midden;
				SymboolLabel1.VerticaleUitlijning = DhGeVerticaleUitlijning.Boven;
				SymboolLabel1.WeergaveStatus = WeergaveStatusType.Verplicht;
				SymboolLabel1.Laag = new DhGeLaag(" NLSfb CA.TekstSpecifiek");
				SymboolLabel1.TekstStijl.HoogteAbsoluut = true;
				SymboolLabel1.TekstStijl.HoogteInMm = 1.8;
				SymboolLabel1.TekstStijl.RegelAfstand = 2;
				SymboolLabel1.TekstStijl.AchtergrondWissen = false;
				SymboolLabel1.HoogteInfo = new DhGeHoogteInfo();
				SymboolLabel1.MateriaalOverschrijven = false;

				myComponent.Add(SymboolLabel1);

				DhGeTekstElement SymboolLabel2;
				SymboolLabel2 = new DhGeTekstElement("$2[VullingCategory]", new DhGePunt(10, 50, 0));
				SymboolLabel2.SchaalSet = SchaalSet;
				SymboolLabel2.TekstStijl.HoogteInMm = 45.15555555555555;
				SymboolLabel2.TekstStijl.Kleur = Color.DarkOrange;
				SymboolLabel2.TekstStijl.AchtergrondWissen = false;
				SymboolLabel2.HorizontaleUitlijning = DhGeHorizontaleUitlijning.Midden;
				SymboolLabel2.VerticaleUitlijning = DhGeVerticaleUitlijning.Boven;
				SymboolLabel2.WeergaveStatus = WeergaveStatusType.Verplicht;
				SymboolLabel2.Laag = new DhGeLaag(" NLSfb CA.TekstSpecifiek");
				SymboolLabel2.TekstStijl.HoogteAbsoluut = true;
				SymboolLabel2.TekstStijl.HoogteInMm = 1.8;
				SymboolLabel2.TekstStijl.RegelAfstand = 2;
				SymboolLabel2.HoogteInfo = new DhGeHoogteInfo();
				SymboolLabel2.MateriaalOverschrijven = false;
				SymboolLabel2.AfbeeldenIn3D = false;// eigenlijk de tekst voor de 2D.


				myComponent.Add(SymboolLabel2);

				DoelDatabase.ModelDefinities.Add(myComponent);
			}
			return;
		}

		/// <summary>
		/// FUNCTIE: MaakBasisDefinitieVVPlaatsing
		/// Doet wat de naam doet een component definitie voor het symbool maken.
		/// </summary>
		/// <param name="ComponentNaam">De naam van het object dat we straks willen gaan afbeelden.</param>
		/// <param name="DoelDatabase">De geometrie waarhierin we het object gaan maken.</param>
		public static void MaakBasisDefinitieVVPlaatsing(string ComponentNaam, DhGeGeometrie DoelDatabase, Color Kleur)
		{
			// wat gaan we weergeven, simpel voor dit voorbeeld een 2D vlak.
			if (DoelDatabase.ModelDefinities[ComponentNaam] != null) // was al in document
			{
				return;
			}

			DhGe2DVormvasteDefinitie myComponent = new DhGe2DVormvasteDefinitie(ComponentNaam);

			DhGeReferentiePunt hoofdReferentieP = new DhGeReferentiePunt();
			myComponent.Add(hoofdReferentieP);

			// 2D
			DhGeTekenStijl tekenStijl = new DhGeTekenStijl();
			DhGeLijnStijl lijnstijl = new DhGeLijnStijl();
			DhGeSchaalSet schaalset = new DhGeSchaalSet(true);
			lijnstijl.Add(new DhGeSchaalLijnStijl(Color.Black, schaalset) { Dikte = 0.25 });
			tekenStijl.LijnStijl = lijnstijl;
			DhGeVlakStijl vlakStijl = new DhGeVlakStijl();
			vlakStijl.Add(new DhGeVlakMassief(Kleur, new DhGeSchaalSet(true)));
			tekenStijl.VlakStijl = vlakStijl;

			// The Guid links the fill element to the style added just below. Each new definition
			// gets its own style, so the colours of different definitions do not interfere.
			Guid objectId = Guid.NewGuid();
			tekenStijl.ObjectId = objectId;
			DoelDatabase.AfbeeldDefinities.Add(tekenStijl);

			DhGe2DElement myExtrusie;
			myExtrusie = new DhGe2DElement(new DhGeOppervlak(new DhGePolygoon(new DhGePunt(0, 0, 0), 100, DhGeRichting.ZAs())));

			myExtrusie.SchaalSet = new DhGeSchaalSet(true);// al zetten kan later ook
			myExtrusie.MateriaalOverschrijven = false;
			// The element takes its look from the style with this id, not from its own material,
			// because MateriaalOverschrijven is false.
			myExtrusie.StijlObjectId = objectId; // Dit lost alles op.
			myComponent.Add(myExtrusie);

			DoelDatabase.ModelDefinities.Add(myComponent);

			return;
		}

		/// <summary>
		/// MaakBasisDefinitieRuimteTekst
		/// Doet wat de naam doet een component definitie voor het symbool maken.
		/// </summary>
		/// <param name="ComponentNaam">De naam van het object dat we straks willen gaan afbeelden.</param>
		/// <param name="Geo">De geometrie waarhierin we het object gaan maken.</param>
		public static void MaakBasisDefinitieRuimteTekst(string ComponentNaam, DhGeGeometrie Geo)
		{
			if (Geo.ModelDefinities[ComponentNaam] != null) // was al in document
			{
				return;
			}

			DhGe2DObleroParametrischeDefinitie component = new DhGe2DObleroParametrischeDefinitie(ComponentNaam);


			DhGeReferentiePunt hoofdReferentieP = new DhGeReferentiePunt();
			component.Add(hoofdReferentieP);

			// NU EEN CONTROLERENDE ELEMENT OM LATER INTE KUNNEN WIJZIGEN .
			DhGeControlePunt ControlePunt = new DhGeControlePunt(new DhGePunt(1000, 1000, 0));
			ControlePunt.SchaalSet = new DhGeSchaalSet(true);
			component.Add(ControlePunt);

			// 2D
			DhGe2DVormvasteDefinitie vormvasteDefinitie = new DhGe2DVormvasteDefinitie(RuimteTekstVVComponentCode);
			DhGeReferentiePunt hoofdReferentiePvv = new DhGeReferentiePunt();
			vormvasteDefinitie.Add(hoofdReferentiePvv);
			DhGeTekstElement ruimteTekst2Dplan = new DhGeTekstElement("$1", new DhGePunt(0, 0, 0));
			ruimteTekst2Dplan.TekstStijl.Kleur = Color.Black;
			ruimteTekst2Dplan.HorizontaleUitlijning = DhGeHorizontaleUitlijning.Links;
			ruimteTekst2Dplan.VerticaleUitlijning = DhGeVerticaleUitlijning.In;
			ruimteTekst2Dplan.WeergaveStatus = WeergaveStatusType.Verplicht;
			ruimteTekst2Dplan.Laag = new DhGeLaag(RuimteTekstLaagNaam);
			ruimteTekst2Dplan.TekstStijl.HoogteAbsoluut = true;
			ruimteTekst2Dplan.TekstStijl.RegelAfstand = 2;
			ruimteTekst2Dplan.TekstStijl.AchtergrondWissen = false;
			ruimteTekst2Dplan.TekstStijl.OnderstebovenMag = false;
			ruimteTekst2Dplan.HoogteInfo = new DhGeHoogteInfo();
			ruimteTekst2Dplan.MateriaalOverschrijven = false;

			// The copy is taken before the scale sets and heights below are applied, so both texts
			// share the base settings and differ only in what follows.
			DhGeTekstElement ruimteTekst3Dplan = ruimteTekst2Dplan.Copy() as DhGeTekstElement;

			// true alleen voor project
			DhGeSchaalSet schaalset1 = new DhGeSchaalSet();
			schaalset1[0] = true; // project
			schaalset1[1] = true; // afronding
			schaalset1[2] = true; // Afrondingmodel
			schaalset1[3] = true; // Schaalfactor
			schaalset1[4] = true; // Schaalfactor2d
			schaalset1[5] = true; // Schaalfactor3d
			// Scale indices 0 to 5 show the 2.5 mm text; index 6 alone shows the 1.8 mm copy.
			// Under any one scale, only one of the two texts is visible.
			ruimteTekst2Dplan.SchaalSet = schaalset1;

			//Set wat de hoogte moet zijn bij een 1.1 uitslag Cm -2mm
			ruimteTekst2Dplan.TekstStijl.FontNaam = "Arial";
			ruimteTekst2Dplan.TekstStijl.HoogteInMm = 2.5;// 2.5 mm
			ruimteTekst2Dplan.TekstStijl.HoogteAbsoluut = true;
			ruimteTekst2Dplan.TekstStijl.OnderstebovenMag = false;
			ruimteTekst2Dplan.AfbeeldenIn3D = false;

			// true alleen voor 2D and absolute scaling
			DhGeSchaalSet schaalset2 = new DhGeSchaalSet();
			schaalset2[6] = true; // level2D;
			ruimteTekst3Dplan.SchaalSet = schaalset2;

			//Set wat de hoogte moet zijn bij een 1.1 uitslag Cm -2mm
			ruimteTekst3Dplan.TekstStijl.FontNaam = "Arial";
			ruimteTekst3Dplan.TekstStijl.HoogteInMm = 1.8;
			ruimteTekst3Dplan.TekstStijl.HoogteAbsoluut = true;
			ruimteTekst3Dplan.TekstStijl.OnderstebovenMag = false;
			ruimteTekst3Dplan.AfbeeldenIn3D = false;

			vormvasteDefinitie.Add(ruimteTekst2Dplan);
			vormvasteDefinitie.Add(ruimteTekst3Dplan);

			Geo.ModelDefinities.Add(vormvasteDefinitie);

			// 2D, component met verwijzing naar de 2D vormvaste plaatsing in de Ruimte Component.
			DhGe2DVormvastePlaatsing ruimteTekst2D = new DhGe2DVormvastePlaatsing(RuimteTekstVVComponentCode, new DhGeTransformatie(new DhGePunt(500, 500, 0)));
			ruimteTekst2D.SchaalSet = new DhGeSchaalSet(true);
			ruimteTekst2D.Laag = new DhGeLaag(RuimteTekstLaagNaam);
			// Passes the component's own $1 value through to the $1 of the inner text, so a single
			// value labels the room.
			ruimteTekst2D.ZetTekstWaarde("$1", "$1");

			component.Add(ruimteTekst2D);

			Geo.ModelDefinities.Add(component);

			return;
		}

		/// <summary>
		/// MaakRuimteComponentTekstPlaatsing
		/// Maakt een vormvaste component definitie met een gekleurd vlak.
		/// </summary>
		/// <param name="ComponentNaam">De naam van het object dat we straks willen gaan afbeelden.</param>
		/// <param name="DoelDatabase">De geometrie waarhierin we het object gaan maken.</param>
		/// <param name="Kleur">De vulkleur van het vlak.</param>
		public static void MaakRuimteComponentTekstPlaatsing(string ComponentNaam, DhGeGeometrie DoelDatabase, Color Kleur)
		{
			if (DoelDatabase.ModelDefinities[ComponentNaam] != null) // was al in document
			{
				return;
			}

			DhGe2DVormvasteDefinitie ruimteComponent = new DhGe2DVormvasteDefinitie(ComponentNaam);
			ruimteComponent.Add(new DhGeReferentiePunt());

			DhGeTekenStijl vlakTekenStijl = new DhGeTekenStijl();
			DhGeLijnStijl omtrekStijl = new DhGeLijnStijl();
			omtrekStijl.Add(new DhGeSchaalLijnStijl(Color.Black, new DhGeSchaalSet(true)) { Dikte = 0.25 });
			vlakTekenStijl.LijnStijl = omtrekStijl;
			DhGeVlakStijl vulStijl = new DhGeVlakStijl();
			vulStijl.Add(new DhGeVlakMassief(Kleur, new DhGeSchaalSet(true)));
			vlakTekenStijl.VlakStijl = vulStijl;

			Guid stijlId = Guid.NewGuid();
			vlakTekenStijl.ObjectId = stijlId;
			DoelDatabase.AfbeeldDefinities.Add(vlakTekenStijl);

			DhGe2DElement vlak = new DhGe2DElement(new DhGeOppervlak(new DhGePolygoon(new DhGePunt(0, 0, 0), 100, DhGeRichting.ZAs())));
			vlak.SchaalSet = new DhGeSchaalSet(true);
			vlak.MateriaalOverschrijven = false;
			vlak.StijlObjectId = stijlId;
			ruimteComponent.Add(vlak);

			DoelDatabase.ModelDefinities.Add(ruimteComponent);
		}

		/// <summary>
		/// Haalt de geometrie op uit het item "geometrie" van de instantie.
		/// </summary>
		/// <param name="Inst">De instantie waarvan we de geometrie willen hebben.</param>
		/// <returns>De geometrie, of null als die niet bepaald kon worden.</returns>
		public static DhGeGeometrie BepaalGeometrie(DhInstantie Inst)
		{
			try
			{
				DhGeGeometrie geometrie = null;
				DhItem geomItm = Inst.GeefItem("geometrie");
				if (geomItm != null)
				{
					object geomWrde = geomItm.Waarde;
					if (geomWrde != null)
					{
						if (geomWrde is DhGeGeometrie)
						{
							geometrie = geomWrde as DhGeGeometrie;
						}
						else if (geomWrde is DhBasisDocumentReferentie)
						{
							DhGeInhoud inhoud = (geomWrde as DhBasisDocumentReferentie).GeefInhoud("DhGeometrie.DhGeDocument", "DhGeometrie.DhGeInhoud") as DhGeInhoud;
							if (inhoud != null)
							{
								geometrie = inhoud.Container;
							}
							else
							{
								DhDbLog.LogTrace("DBB_GEOMBEWERK_BEPAALGEO2", DhDbLogSeverity.Trace, "Inhoud == null");
							}
						}
						else
						{
							DhDbLog.LogTrace("DBB_GEOMBEWERK_BEPAALGEO3", DhDbLogSeverity.Trace, "GeomWrde is onverwacht type: " + geomWrde.GetType().FullName);
						}
					}
					else
					{
						DhDbLog.LogTrace("DBB_GEOMBEWERK_BEPAALGEO4", DhDbLogSeverity.Trace, "GeomWrde == null");
					}
				}
				else
				{
					DhDbLog.LogTrace("DBB_GEOMBEWERK_BEPAALGEO5", DhDbLogSeverity.Trace, "GeomItm == null");
				}
				return geometrie;
			}
			catch (Exception ex)
			{
				// In a debug build Trace.Fail shows an assertion dialog before the error is
				// logged. The caller still receives null and no exception.
				Trace.Fail("Geometrie ophalen is niet gelukt.", ex.Message);
				DhDbLog.LogError("DBB_GEOMBEWERK_BEPAALGEO6", DhDbLogSeverity.Error, "Geometrie ophalen is niet gelukt: " + ex.Message.Replace(Environment.NewLine, ""));
				return null;
			}
		}

		/// <summary>
		/// Zorgt dat de geometrie van de instantie opnieuw bepaald wordt.
		/// </summary>
		/// <param name="Instantie">De instantie waarvan de geometrie gereset wordt.</param>
		public static void ResetGeometrie(DhInstantie Instantie)
		{
			DhItemEigenschap bronGeometrieItem = Instantie.Items["brongeometrie"] as DhItemEigenschap;
			if (bronGeometrieItem != null)
			{
				bronGeometrieItem.ResetMethodeCache();
			}

			DhItemEigenschap geometrieItem = Instantie.Items["geometrie"] as DhItemEigenschap;
			if (geometrieItem != null)
			{
				geometrieItem.ResetMethodeCache();
				geometrieItem.WaardeStatus = eItemWaardeStatus.DhHerbereken;
			}
		}

		/// <summary>
		/// Bepaalt de afbeeldstijlen van alle model definities en het 3D model van de geometrie.
		/// </summary>
		/// <param name="ContainerVan">De geometrie waarvan de afbeeldstijlen bepaald worden.</param>
		/// <param name="model">Het model waarbinnen de afbeelddefinities bepaald worden.</param>
		public static void HackAfbeeldstijlenOpBCBManier(DhGeGeometrie ContainerVan, DhModel model)
		{
			// A single 3D model view is used for all definitions and for Model3D, so styles are
			// resolved as they would be for the 3D model view.
			DhGeInvalshoek invalshoek = new DhGeInvalshoek(DimensieType.Dimensie3D, KijkwijzeType.Aanzicht);
			foreach (IDhGeModelDefinitie modelDefinitie in ContainerVan.ModelDefinities)
			{
				DhAfbeeldDefinitieBeheerder.BepaalAfbeeldDefinities(modelDefinitie.Elementen, ContainerVan, invalshoek, model);
			}

			DhAfbeeldDefinitieBeheerder.BepaalAfbeeldDefinities(ContainerVan.Model3D, ContainerVan, invalshoek, model);
		}
	}
}
