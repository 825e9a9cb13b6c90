using BelvoRia;
using CylaZo.BlokDefinitie;
using DhGeometrie;

namespace CylaZo.Geometrie
{
	/// <summary>
	/// The 3D geometry of one building part (or of a cut through it), placed by its
	/// transformation. The model itself stays untransformed, so a cached model is shared.
	/// </summary>
	public class Deelmodel3D : Deelmodel
	{
		public DhGe3DModel Model { get; }
		public SnijRichting Snijrichting { get; }
		public double Snijhoogte { get; }
		public bool Selecteerbaar { get; }

		/// <summary>The placed copy made by MaakDh3DUitvoerModel.</summary>
		public DhGe3DModel UitvoerModel { get; private set; }

		public Deelmodel3D(string key, int gebouwdeelId, string gebouwdeelNaam, DhGe3DModel model, DhGeTransformatie transformatie,
			SnijRichting snijrichting = null, double snijhoogte = 0, bool selecteerbaar = true)
			: base(key, gebouwdeelId, gebouwdeelNaam, transformatie)
		{
			Model = model;
			Snijrichting = snijrichting;
			Snijhoogte = snijhoogte;
			Selecteerbaar = selecteerbaar;
		}

		/// <summary>
		/// A transformed copy of the model under the given geometry, which takes over the display
		/// definitions of the model's own geometry.
		/// </summary>
		public DhGe3DModel MaakDh3DUitvoerModel(Sessie.Sessie sessie, DhGeGeometrie geometrie, bool metDefinities = true)
		{
			var uitvoer = new DhGe3DModel(Model.ModelType) { Parent = geometrie };
			foreach (DhGeElement element in Model)
			{
				var kopie = (DhGeElement)element.Copy();
				if (Transformatie != null)
					kopie.Transformeer(Transformatie);
				uitvoer.Add(kopie);
			}
			if (metDefinities && Model.Parent is DhGeGeometrie bron && bron.AfbeeldDefinities != null)
				geometrie.AfbeeldDefinities.Merge(bron.AfbeeldDefinities);
			UitvoerModel = uitvoer;
			return uitvoer;
		}

		/// <summary>
		/// The placed model as a part model of a viewer, tagged with its key, transformation and
		/// part name.
		/// </summary>
		public DeelModel MaakViewerDeelmodel(Sessie.Sessie sessie, DhGeGeometrie geometrie)
		{
			return new DeelModel(MaakDh3DUitvoerModel(sessie, geometrie)) { Tag = new DeelModelInfo(Key, Transformatie, GebouwdeelNaam) };
		}
	}

	/// <summary>
	/// The 2D geometry (a section or an elevation) of one building part in one drawing.
	/// </summary>
	public class Deelmodel2D : Deelmodel
	{
		public DhGe2DModel Model { get; }
		public bool IsAanzicht { get; }

		/// <summary>The model must be a section (DhGe2DModel); callers may hold it as elements.</summary>
		public Deelmodel2D(string key, int gebouwdeelId, string gebouwdeelNaam, DhGeTransformatie transformatie, DhGeElementen model, bool isAanzicht)
			: base(key, gebouwdeelId, gebouwdeelNaam, transformatie)
		{
			Model = (DhGe2DModel)model;
			IsAanzicht = isAanzicht;
		}
	}
}
