using System;
using System.Collections;
using System.Runtime.InteropServices;
using LorsaLin;
using IDhBasis;
using DorviNo;
using DhObject;
using System.Collections.Generic;

namespace DhGebouwModel
{
	/// <summary>
	/// Bevat een hashtabel van kunstmatig gemaakte relaties tussen instanties in een gebouwmodel
	/// Deze zijn niet onderhevig aan aanpassingen in het magazijnmodel.
	/// </summary>
	[ComVisible(false)]
	public class DhMetaOpbouwRelaties
	{
		/// <summary>
		/// Each relation is both key and value, so lookups by a probe with the same three Guids
		/// find the stored instance.
		/// </summary>
		private Hashtable mMetaOpbouwRelaties;

		public DhMetaOpbouwRelaties()
		{
			mMetaOpbouwRelaties = new Hashtable();
		}

		public void VoegToe(Guid OpbouwItemId, Guid BronId, Guid DoelId, string MetaModelId)
		{
			DhMetaOpbouwRelatie _MetaOpbouwRelatie = Zoek(OpbouwItemId, BronId, DoelId);

			// Hashtable.Add throws on an existing key, hence the search first; a repeat call only
			// appends the meta-model id.
			if (_MetaOpbouwRelatie == null)
			{
				_MetaOpbouwRelatie = new DhMetaOpbouwRelatie(OpbouwItemId, BronId, DoelId);
				mMetaOpbouwRelaties.Add(_MetaOpbouwRelatie, _MetaOpbouwRelatie);
			}
			_MetaOpbouwRelatie.VoegMetaModelToe(MetaModelId);
		}

		public void Verwijder(Guid OpbouwItemId, Guid BronId, Guid DoelId)
		{
			DhMetaOpbouwRelatie _MetaOpbouwRelatie = Zoek(OpbouwItemId, BronId, DoelId);

			if (_MetaOpbouwRelatie != null)
			{
				// The entry stays in the table, now without meta-models.
				_MetaOpbouwRelatie.VerwijderAlleMetaModellen();
			}
		}

		/// <summary>
		/// Verwijdert alle metmodellen met MetaModelId uit de Hashmap en levert een lijst van MetaOpbouwRelaties
		/// die 0 lengte hebben
		/// </summary>
		/// <returns></returns>
		public List<DhMetaOpbouwRelatie> VerwijderMetaModel(string MetaModelId)
		{
			// Removal waits for a second loop because changing a Hashtable while enumerating its
			// Values throws InvalidOperationException.
			List<DhMetaOpbouwRelatie> _VerwijderdeRelaties = new List<DhMetaOpbouwRelatie>();

			foreach (DhMetaOpbouwRelatie _MetamodelRelatie in mMetaOpbouwRelaties.Values)
			{
				if (_MetamodelRelatie.VerwijderMetaModel(MetaModelId) == true)
				{
					_VerwijderdeRelaties.Add(_MetamodelRelatie);
				}
			}

			// Verwijder de items uit de hashmap met een nul lengte lijst van metamodeln
			for (int i = 0; i < _VerwijderdeRelaties.Count; i++)
			{
				mMetaOpbouwRelaties.Remove(_VerwijderdeRelaties[i]);
			}

			return _VerwijderdeRelaties;
		}

		private DhMetaOpbouwRelatie Zoek(Guid OpbouwItemId, Guid BronId, Guid DoelId)
		{
			// Throwaway probe; the indexer returns null when no equal key is stored.
			DhMetaOpbouwRelatie _MetaOpbouwRelatie = new DhMetaOpbouwRelatie(OpbouwItemId, BronId, DoelId);

			return mMetaOpbouwRelaties[_MetaOpbouwRelatie] as DhMetaOpbouwRelatie;
		}
	}
}
