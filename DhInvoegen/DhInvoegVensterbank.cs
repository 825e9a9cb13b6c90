/*
 * Holds a windowsill's name, width and source geometry, and copies that geometry into a target
 * container at one side's solution points. ZetGeometrie must run first: it stores the source
 * container and reports whether a 3D, a 2.5D and a left-view section definition can each be found
 * through the code of a single model placement. VoegGeometrieToe then merges the source
 * definitions into the target and adds one placement for each of the three representations, all
 * positioned on one key point. Without a stored container it adds nothing.
 */
namespace DhInvoegen
{
	public class DhInvoegVensterbank
	{
		private string mNaam;
		private double mBreedte;
		private DhGeometrie.DhGeGeometrie mGeometrieContainer;
		private DhObject.DhInstantie mInstantie;

		public DhInvoegVensterbank()
		{
			mGeometrieContainer = null;
			mNaam = "";
			mBreedte = 15.0;
			mInstantie = null;
		}

		/// <summary>
		/// Takes over every field of the other sill, including its private geometry container and
		/// instance.
		/// </summary>
		public DhInvoegVensterbank(DhInvoegVensterbank Vensterbank)
		{
			mNaam = Vensterbank.Naam;
			mBreedte = Vensterbank.Breedte;
			mGeometrieContainer = Vensterbank.mGeometrieContainer;
			mInstantie = Vensterbank.mInstantie;
		}

		public string Naam
		{
			get
			{
				return mNaam;
			}
			set
			{
				mNaam = value;
			}
		}

		public double Breedte
		{
			get
			{
				return mBreedte;
			}
			set
			{
				mBreedte = value;
			}
		}

		public DhObject.DhInstantie Instantie
		{
			get
			{
				return mInstantie;
			}
			set
			{
				mInstantie = value;
			}
		}

		public override string ToString()
		{
			return mNaam;
		}

		/// <summary>
		/// The container is stored even when false is returned, so a later VoegGeometrieToe still
		/// runs and throws at the first definition it cannot find.
		/// </summary>
		public bool ZetGeometrie(DhGeometrie.DhGeGeometrie Container)
		{
			mGeometrieContainer = Container;

			if (Geef3DDefinitie(DhGeometrie.DhGe3DModelType.ModelType3D) == null)
			{
				return false;
			}
			if (Geef3DDefinitie(DhGeometrie.DhGe3DModelType.ModelType2D5) == null)
			{
				return false;
			}
			if (Geef2DDefinitie(DhGeometrie.SnedeType.LinkerAanzicht) == null)
			{
				return false;
			}
			return true;
		}

		public void VoegGeometrieToe(DhGeometrie.DhGeGeometrie Container, DhInvoegKant Kant, DhInvoegPunten OplossingsPunten, DhGeometrie.DhGeSegment ExtrusieSegment)
		{
			// Guard for a sill on which ZetGeometrie was never called.
			if (mGeometrieContainer == null)
			{
				return;
			}
			if (mInstantie != null)
			{
				// Done before merging, so the change made to the source container through the
				// instance's BronVerwijzing is part of what gets merged.
				mGeometrieContainer.ZetNietLeegMateriaal(new DhGeometrie.DhGeObjectId(mInstantie.BronVerwijzing));
			}
			// Merging first makes the definition codes used by the placements below available in
			// the target.
			Container.MergeDefinities(mGeometrieContainer);

			// Transformatie naar links op schilstelsel
			var lokaalTrans = new DhGeometrie.DhGeTransformatie(
				(DhGeometrie.DhGePunt)(-DhGeometrie.DhGeRichting.ZAs()), (DhGeometrie.DhGePunt)(-DhGeometrie.DhGeRichting.YAs()), (DhGeometrie.DhGePunt)DhGeometrie.DhGeRichting.XAs(),
				new DhGeometrie.DhGePunt());

			// sleutelpunt op schilstelsel
			var sleutelPunt = OplossingsPunten.GeefPunt(InvoegPuntType.BeginAftimmerlat);
			// The key point keeps x and z from BeginAftimmerlat but takes y from
			// BuitenkantBinnenblad when that exists, e.g. (5, 30, 0) and (0, 120, 0) give (5, 120,
			// 0).
			var buitenzijde = OplossingsPunten.GeefPunt(InvoegPuntType.BuitenkantBinnenblad);
			if (buitenzijde != null)
			{
				sleutelPunt.y = buitenzijde.y;
			}
			// 3D vormvaste plaatsing
			var model = Geef3DDefinitie(DhGeometrie.DhGe3DModelType.ModelType3D);
			if (model == null)
			{
				throw new LorsaLin.DhException("3D model van vensterbank heeft geen modelplaatsing");
			}
			DhGeometrie.DhGeModelPlaatsing modelPlaatsing =
				new DhGeometrie.DhGe3DVormvastePlaatsing(model.Code, new DhGeometrie.DhGeTransformatie(),
					new DhGeometrie.DhGeSchaalSet(true));

			var extrusieHoogte = ExtrusieSegment.Lengte();
			// Starts at minus half the extrusion length so the placement is centred on the key
			// point along the extrusion: a length of 1200 gives start -600 and extent 1200.
			modelPlaatsing.HoogteInfo = new DhGeometrie.DhGeHoogteInfo(-extrusieHoogte / 2, extrusieHoogte);

			var transLokaalNaarPunt = new DhGeometrie.DhGeTransformatie();
			transLokaalNaarPunt.Verplaats(sleutelPunt);
			// The axis swap combined with the move to the key point; the 2.5D placement below
			// reuses this same product so both representations line up.
			modelPlaatsing.Transformeer(lokaalTrans * transLokaalNaarPunt);
			DhInvoeging.ZetTekstWaarde(modelPlaatsing, Kant.KnoopLijn, mInstantie);
			Container.Model3D.Add(modelPlaatsing);

			// 2D vormvaste plaatsing
			var model2D5 = Geef3DDefinitie(DhGeometrie.DhGe3DModelType.ModelType2D5);
			if (model2D5 == null)
			{
				throw new LorsaLin.DhException("2D5 model van vensterbank heeft geen modelplaatsing");
			}
			modelPlaatsing =
				new DhGeometrie.DhGe3DVormvastePlaatsing(model2D5.Code, new DhGeometrie.DhGeTransformatie(),
					new DhGeometrie.DhGeSchaalSet(true));
			modelPlaatsing.HoogteInfo = new DhGeometrie.DhGeHoogteInfo(-extrusieHoogte / 2, extrusieHoogte);
			modelPlaatsing.Transformeer(lokaalTrans * transLokaalNaarPunt);
			DhInvoeging.ZetTekstWaarde(modelPlaatsing, Kant.KnoopLijn, mInstantie);
			Container.Model2D5.Add(modelPlaatsing);

			// 2D modelplaatsing
			var modelDef = Geef2DDefinitie(DhGeometrie.SnedeType.LinkerAanzicht);
			if (modelDef == null)
			{
				throw new LorsaLin.DhException("Snede naar links van vensterbank heeft geen modelplaatsing");
			}
			// If the target has no left-view section yet, one is created and added so the 2D
			// placement has somewhere to go.
			var model2D = Container.Snedes[DhGeometrie.SnedeType.LinkerAanzicht];
			if (model2D == null)
			{
				model2D = new DhGeometrie.DhGe2DModel(DhGeometrie.SnedeType.LinkerAanzicht);
				Container.Snedes.Add(model2D);
			}

			modelPlaatsing = new DhGeometrie.DhGe2DVormvastePlaatsing(modelDef.Code, new DhGeometrie.DhGeTransformatie(), new DhGeometrie.DhGeSchaalSet(true));
			// The key point is converted to the section's local coordinates and z is cleared so
			// the placement lies in the drawing plane.
			var punt2D = model2D.TransformeerNaarLokaal(sleutelPunt);
			punt2D.z = 0;
			// plaats op het 2D model
			var transMetPunt = new DhGeometrie.DhGeTransformatie();
			transMetPunt.Verplaats(punt2D);
			modelPlaatsing.Transformeer(transMetPunt);
			DhInvoeging.ZetTekstWaarde(modelPlaatsing, Kant.KnoopLijn, mInstantie);
			model2D.Add(modelPlaatsing);
		}

		/// <summary>
		/// Reads Model2D5 for ModelType2D5 and Model3D for any other type. A code is found only
		/// when that list holds exactly one element and it is a model placement; an empty list,
		/// several elements or another element type all give null.
		/// </summary>
		private DhGeometrie.IDhGeModelDefinitie Geef3DDefinitie(DhGeometrie.DhGe3DModelType ModelType)
		{
			var code = "";
			DhGeometrie.DhGeElementen model3D;
			if (ModelType == DhGeometrie.DhGe3DModelType.ModelType2D5)
			{
				model3D = mGeometrieContainer.Model2D5;
			}
			else
			{
				model3D = mGeometrieContainer.Model3D;
			}

			if (model3D.Count == 1 && model3D[0] is DhGeometrie.DhGeModelPlaatsing)
			{
				code = (model3D[0] as DhGeometrie.DhGeModelPlaatsing).Code;
			}

			if (string.IsNullOrEmpty(code))
			{
				return null;
			}
			return mGeometrieContainer.ModelDefinities[code];
		}

		/// <summary>
		/// Same rule as Geef3DDefinitie for a section, and a missing section also gives null.
		/// </summary>
		private DhGeometrie.IDhGeModelDefinitie Geef2DDefinitie(DhGeometrie.SnedeType SnedeType)
		{
			var code = "";
			var model2D = mGeometrieContainer.Snedes[SnedeType];

			if (model2D != null && model2D.Count == 1 && model2D[0] is DhGeometrie.DhGeModelPlaatsing)
			{
				code = (model2D[0] as DhGeometrie.DhGeModelPlaatsing).Code;
			}

			if (string.IsNullOrEmpty(code))
			{
				return null;
			}
			return mGeometrieContainer.ModelDefinities[code];
		}
	}
}
