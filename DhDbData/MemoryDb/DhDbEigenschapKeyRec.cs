using System;

namespace DhDbData.MemoryDb
{
	/// <summary>
	/// Deze klasse is onderdeel van de DhDb memory db support. Het is de klasse
	/// van de (hashable) keys van de eigenschap data structure. 
    ///	NB de speciale rol van HashCode; indien één van de data members van deze
    /// klasse wijzigt, dan moet deze HashCode opnieuw worden berekend.
	/// </summary>
	internal class DhDbEigenschapKeyRec:iDhDbEigenschapKeyRec
	{
		/// <summary>
		/// Identity of a property: the pair of algemeen object id and property item id; both feed
		/// HashCode, so any change to them must go through a path that recomputes it.
		/// </summary>
		internal Guid AlgObjectId;   
		internal Guid	EigenschapItemId;
		/// <summary>
		/// Cached XOR of both Guid hashes. A key already stored in a dictionary must not be
		/// refilled, or its bucket no longer matches its hash.
		/// </summary>
		internal int HashCode;

		/// <summary>
		/// Constructor met de nodige argumenten om de waarden van de data members te initialiseren.
		/// </summary>
		internal DhDbEigenschapKeyRec(Guid AlgObjectId, Guid EigenschapItemId)
		{
			this.AlgObjectId = AlgObjectId;
			this.EigenschapItemId = EigenschapItemId;
			HashCode = AlgObjectId.GetHashCode() ^ EigenschapItemId.GetHashCode();
		}
		
		/// <summary>
		/// Constructor voor een nog niet geinitialiseerde eigenschap key record.
		/// </summary>
		internal DhDbEigenschapKeyRec()
		{
		}

		/// <summary>
		/// Builds the key from a stored property record, taking the owning object id and item id
		/// from the heads of its two link queues, so it hashes equally to that record.
		/// </summary>
		internal DhDbEigenschapKeyRec(DhDbEigenschapRec EigRec)
		{
			Guid AoId = ((DhDbAlgObjectRec)EigRec.QHoortBijAlgObject.QHead.Data).Id;
			Guid ItemId = ((DhDbItemRec)EigRec.QHoortBijItem.QHead.Data).Id;
			AlgObjectId = AoId;
			EigenschapItemId = ItemId;
			HashCode = AoId.GetHashCode() ^ ItemId.GetHashCode();
		}
		
	/// <summary>
	/// Een eigenschap key (hashable) object verschaft een hetzelfde hash code waarde als het ruimte optimale record (= DhDbEigenschapRec)
	/// dat de eigenschap repraesenteert.
	/// </summary>
	/// <returns>De hash code waarde van het record.</returns>
	public override int GetHashCode()
	{
		return HashCode;
	}

	/// <summary>
	/// Twee eigenschap recs zijn identiek als ze hetzelfde algemeen object en hetzelfde eigenschap item voorstellen.
	/// </summary>
	/// <param name="obj">De te controleren record.</param>
	/// <returns>Waarheidswaarde dat dit object dezelfde eigenschap voorstelt.</returns>
	public override bool Equals(object obj)
	{
		// Equality is also defined against DhDbEigenschapRec, so a key can look up a dictionary
		// holding records as keys, as long as both hash the same way.
		if (obj is DhDbEigenschapKeyRec)
		{
			return AlgObjectId==((DhDbEigenschapKeyRec)obj).AlgObjectId && EigenschapItemId==((DhDbEigenschapKeyRec)obj).EigenschapItemId;
		}
		else if (obj is DhDbEigenschapRec)
		{
			DhDbEigenschapRec rec = (DhDbEigenschapRec)obj;
			DhDbAlgObjectRec AoRec = (DhDbAlgObjectRec)rec.QHoortBijAlgObject.QHead.Data;
			if (AlgObjectId != AoRec.Id)
			{
				return false;
			}
			DhDbItemRec ItemRec = (DhDbItemRec)rec.QHoortBijItem.QHead.Data;
			if (EigenschapItemId != ItemRec.Id)
			{
				return false;
			}
			return true;
			
		}
		else
		{
			return false;
		}
	}

	/// <summary>
	/// Refills a reused key in place to avoid an allocation per lookup; do this only while the key
	/// is not held by a dictionary.
	/// </summary>
	internal void Vul(Guid AlgObjectId, Guid EigenschapItemId)
	{
		this.AlgObjectId = AlgObjectId;
		this.EigenschapItemId = EigenschapItemId;
		HashCode = AlgObjectId.GetHashCode() ^ EigenschapItemId.GetHashCode();	
	}
	}
}
