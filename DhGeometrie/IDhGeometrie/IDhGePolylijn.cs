namespace IDhGeometrie
{
	using System;
	using System.Runtime.InteropServices;
	using LorsaLin;
	using DhGeometrie;

	/// <summary>
	/// Sequence of segments, lines or arcs, with a visibility flag per segment.
	/// </summary>
	[Guid("1EAA9063-CB59-4759-90DF-D60E7D100586"), InterfaceType(ComInterfaceType.InterfaceIsDual)]
	public interface IDhGePolylijn : IDhGeObject
	{
		#region add region

		/// <summary>
		/// Line from an explicit start point, needed for the first segment.
		/// </summary>
		int AddLijn(DhGePunt Start, DhGePunt Eind);

		/// <summary>
		/// Line continuing from the current end point, so a segment must already exist.
		/// </summary>
		int AddLijn(DhGePunt Eind);	

		/// <summary>
		/// Arc from the current end point through Middel; Normaal fixes the plane and turn
		/// direction.
		/// </summary>
		int AddBoog(DhGePunt Eind, DhGePunt Middel, DhGeRichting Normaal);

		int AddBoog(DhGePunt Start, DhGePunt Eind, DhGePunt Middel, DhGeRichting Normaal);
		
		/// <summary>
		/// Appends all segments of another polyline.
		/// </summary>
		int Add(DhGePolylijn Polylijn);

		#endregion
		#region bewerken region

		void RemoveLast();
		#endregion
		#region info geven region

		DhGePunt GeefEindPunt();

		DhGePunt GeefStartPunt();
		#endregion
		#region bewerken region

		/// <summary>
		/// Adds a closing segment only when the end point differs from the start point.
		/// </summary>
		void Sluit();

		#endregion
		#region properties region
		int Count {get;}

		DhGeSegment this[int Index] {get; set;}
		#endregion
		#region info geven region
		/// <summary>
		/// Sweeps the polyline along the path segment into surfaces.
		/// </summary>
		DhGeOppervlakken MaakExtrusie(DhGeLijnSegment Pad);
		#endregion
		#region benodigd voor LCA-file door onzichtbaar maken

		/// <summary>
		/// Index is a segment position, running from 0 to Count - 1.
		/// </summary>
		void ZetZichtbaarheid(int Index, bool MoetZichtbaar);

		bool GeefZichtbaarheid(int Index);

		/// <summary>
		/// Count of segments flagged invisible; zero when all are visible.
		/// </summary>
		int GeefAantalOnzichtbareSegmenten();
		
		bool IsGesloten();
		#endregion		
		#region zodat projectie geen didpolylijnencollectie hoeft te gebruiken
		/// <summary>
		/// Splits at the invisible segments into polylines that hold only visible segments.
		/// </summary>
		DhGePolylijnen SplitsOpZichtbaarheid();
		#endregion


		#region DHAll: Di_Punten

		/// <summary>
		/// Splitst elk segment in de polylijn indien het een midden-punt heeft op $lijnStukken lijnen met gelijke lengte.
		/// </summary>
		DhGePunten SplitsInLijnen(int MaxAantal, double Precisie);

		/// <summary>
		/// Hiermee kan een lijn die bestaat uit de raakvlakken van 2 bogen en 1 lijn worden geheel vervangen door 1 boog.
		/// Voor elk paar bogen in de polylijn wordt vastgesteld of opschoning van dat deel van de lijn mogelijk is.
		/// Dit is mogelijk wanneer beiden bogen dezelfde boogafstand hebben en de as's op elkaar liggen.
		/// Omdat de bogen elkaars raaklijn zijn, liggen ze automatisch op die 1 rechte lijn.
		/// Hoe groot is het gebied waartussen twee bogen moeten liggen om opgeschoond te kunnen worden? Hiervoor wordt $schaal gebruikt.
		/// Bij 10,000 kan de afstand 1 meter zijn, laag en loopt op tot +- een 10,000e meter bij grote schaalwaarden.
		/// </summary>
		void OpschonenBoogSegmenten(double Schaal);

		#endregion
	} // IDhGePolylijn
} // IDhGeometrie
