namespace IDhGeometrie
{
	using System;
	using System.Runtime.InteropServices;
	using DhGeometrie;

	/// <summary>
	/// Represents a closed polyline.
	/// </summary>
	[Guid("BE5E2378-028F-49DE-BE0F-C16DD104955D"), InterfaceType(ComInterfaceType.InterfaceIsDual)]
	public interface IDhGePolygoon : IDhGeObject
	{
		/// <summary>
		/// Vlakinformatie van een polygoon.
		/// </summary>
		/// <remarks>
		/// Kenmerken:
		/// 1. vlakvectoren haaks op elkaar
		/// 2. lengte vlakvectoren gelijk aan 1 (dus -1 &lt; X &lt; 1)
		/// 3. vlakvector Normaal wijst vanaf de polygoon naar de toeschouwer toe.
		/// </remarks>
		DhGeBasisVlakPlat GeefBasisVlak( );

		/// <summary>
		/// Sluit een polygoon.
		/// </summary>
		/// <remarks>
		/// Voegt, indien nodig, een polylijn toe tussen het eindpunt en het startpunt van de polygoon zodat deze gesloten is.
		/// </remarks>
		void Sluit();

		/// <summary>
		/// Splits een zelfsnijdende polygoon.
		/// </summary>
		/// <returns>
		/// Een collectie polygonen zonder overlappende lijnstukken.
		/// </returns>
		DhGePolygonen SplitsZelfSnijdend();
	}
}
