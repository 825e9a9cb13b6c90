/*
 * Extends the goot node line with two more identifiers, one for the zakgoot and one for the
 * roof-to-roof node type. After the base analysis, the local Analyseer reads the build-up items
 * without storing any part, and SetPropertiesAndValues does nothing. All other behaviour comes
 * from DhKnooplijnDak_Dak_Goot.
 */
using System;
using System.Collections.Generic;
using DhGebouwModel;
using DhGebouwModel;
using DhGeometrie;
using DhObject;
using GalreLin;
using Stramien.Geometrie;
using Stramien.Ruimte;

namespace Stramien.Gevel
{
    [Serializable()]
	public class DhKnooplijnDak_Dak_Zakgoot : DhKnooplijnDak_Dak_Goot

	{
		public DhKnooplijnDak_Dak_Zakgoot(DhInstantie instantie)
			: base(instantie)
		{
			if (((DhKnooplijn)this).Analyseer())
				Analyseer();
		}

		/// <summary>
		/// Adds both identifiers to the goot's list, so the node line is distinguished from the
		/// plain goot and from other roof-to-roof nodes.
		/// </summary>
		public override List<Guid> OnderscheidendeDOIDs()
		{
			List<Guid> OnderscheidendeDOIDs = base.OnderscheidendeDOIDs();
			OnderscheidendeDOIDs.Add(KNST.Zakgoot);
			OnderscheidendeDOIDs.Add(KNSO.KnoopDak_dak);
			return OnderscheidendeDOIDs;
		}
		/// <summary>
		/// The switch has no cases, so no part fields are filled.
		/// </summary>
		bool Analyseer()
		{
			var dhPairs = GeefOpbouwItems();
			foreach (Tuple<string, DhInstantie, string> dhComp in dhPairs)
			{
				switch (dhComp.Item1)
				{ 
				
				}
			}
			return true;
		}
		public override void SetPropertiesAndValues()
		{

		}
		

	}
}
