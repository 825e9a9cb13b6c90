/*
 * Defines a roof node line that has no parts of its own. After the base analysis, the local
 * Analyseer reads the build-up items without storing anything. The class adds one identifier,
 * reports a default slope of 0 and a second slope of −45° converted to radians, and sets no
 * values.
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
	public class DhKnooplijnDak_Dak_Nok_OvergangPlatDak : DhKnooplijnDak_Dak
	{
		public DhKnooplijnDak_Dak_Nok_OvergangPlatDak(DhInstantie instantie)
			: base(instantie)
		{
			if (((DhKnooplijn)this).Analyseer())
				Analyseer();
		}

		/// <summary>
		/// The switch has no cases, so every build-up item is read and skipped.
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

		public override List<Guid> OnderscheidendeDOIDs()
		{
			List<Guid> OnderscheidendeDOIDs = base.OnderscheidendeDOIDs();
			OnderscheidendeDOIDs.Add(KNOPB.NokOvergangPlatDak);
			return OnderscheidendeDOIDs;
		}
		/// <summary>
		/// Returns −45° converted to radians, which is about −0.785.
		/// </summary>
		public override double Helling2()
		{
			return -DhGeRichting.GradNaarRad(45);
		}
		public override double DefaultDakHelling()
		{
			return 0;
		}
		public override void SetPropertiesAndValues()
		{ }



	}
}
