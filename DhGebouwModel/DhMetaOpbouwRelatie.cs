/*
 * Holds one relation between two instances that is identified by an opbouw item id, a source
 * instance id and a target instance id, together with the meta-model ids that refer to it.
 * Equality and hashing use only the three ids, so an object built from the same ids can serve as a
 * hashtable key. The meta-model list is created on the first add and reset to null when cleared.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using LorsaLin;
using IDhBasis;
using DorviNo;
using DhObject;

namespace DhGebouwModel
{
	[ComVisible(false)]
	public class DhMetaOpbouwRelatie
	{
		public DhMetaOpbouwRelatie()
		{
			mOpbouwItemId = System.Guid.Empty;
			mBronInstantieId = System.Guid.Empty;
			mDoelInstantieId = System.Guid.Empty;
			mMetaModelIds = null;
		}

		public DhMetaOpbouwRelatie(Guid _OpbouwItemId, Guid _BronInstantieId, Guid _DoelInstantieId)
		{
			mOpbouwItemId = _OpbouwItemId;
			mBronInstantieId = _BronInstantieId;
			mDoelInstantieId = _DoelInstantieId;
			mMetaModelIds = null;
		}

		public Guid OpbouwItemId { get { return mOpbouwItemId; } }

		public Guid BronInstantieId { get { return mBronInstantieId; } }

		public Guid DoelInstantieId { get { return mDoelInstantieId; } }

		/// <summary>
		/// Only the three Guids are compared and the meta-model list is ignored, so equal ids mean
		/// equal relations.
		/// </summary>
		public override bool Equals(object obj)
		{
			if ((obj == null) || (this.GetType() != obj.GetType()))
			{
				return false;
			}
			DhMetaOpbouwRelatie _Relatie = obj as DhMetaOpbouwRelatie;
			if (!mDoelInstantieId.Equals(_Relatie.mDoelInstantieId))
			{
				return false;
			}
			if (!mBronInstantieId.Equals(_Relatie.mBronInstantieId))
			{
				return false;
			}
			if (!mOpbouwItemId.Equals(_Relatie.mOpbouwItemId))
			{
				return false;
			}
			return true;
		}

		public override int GetHashCode()
		{
			int _Hash1 = mBronInstantieId.GetHashCode();
			int _Hash2 = mDoelInstantieId.GetHashCode();
			int _Hash3 = mOpbouwItemId.GetHashCode();
			// Equal objects give equal hashes because the same three id hashes are combined.
			return _Hash1 ^ (_Hash2 ^ _Hash3);
		}

		public void VoegMetaModelToe(string MetaModelId)
		{
			if (mMetaModelIds == null)
			{
				mMetaModelIds = new List<string>();
			}
			// Duplicates are kept: adding the same id twice stores it twice, so two removals are
			// needed.
			mMetaModelIds.Add(MetaModelId);
		}

		public void VerwijderAlleMetaModellen()
		{
			// Because the list becomes null, a later VerwijderMetaModel returns false for this
			// relation.
			mMetaModelIds = null;
		}

		/// <summary>
		/// Retourneert true als de lengte van de lijst met MetaModelId 0 is
		/// </summary>
		/// <param name="MetaModelId"></param>
		/// <returns></returns>
		public bool VerwijderMetaModel(string MetaModelId)
		{
			// True only when this call removed the last id. A null list or an id that is not
			// present returns false.
			if (mMetaModelIds != null)
			{
				int _Index = mMetaModelIds.IndexOf(MetaModelId);
				if (_Index >= 0)
				{
					mMetaModelIds.RemoveAt(_Index);
					if (mMetaModelIds.Count == 0)
					{
						return true;
					}
				}
			}
			return false;
		}

		Guid mOpbouwItemId;
		Guid mBronInstantieId;
		Guid mDoelInstantieId;
		List<string> mMetaModelIds;
	}
}
