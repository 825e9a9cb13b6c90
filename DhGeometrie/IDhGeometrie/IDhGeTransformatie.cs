/*
 * Declares a dual COM transformation built from move, rotate, mirror and scale operations, most
 * with an overload that adds a centre or plane point. ZetStandaard resets it, Inverteer returns a
 * separate transformation, and BepaalSchaal and IsSpiegeling query it. The Transformeer overloads
 * apply it to a point, a direction or a point collection, and GeefKolommen returns its columns as
 * points.
 */
namespace IDhGeometrie 
{
	using System;
	using System.Runtime.InteropServices;
	using LorsaLin;
	using DhGeometrie;
	
	/// <summary>
	/// Overloaded methods reach COM clients under decorated names given in declaration order, so
	/// reordering or inserting overloads changes which one a script calls.
	/// </summary>
	[Guid("31F48F80-D1D2-488F-9635-BD0F297E946B"), InterfaceType(ComInterfaceType.InterfaceIsDual)]
	public interface IDhGeTransformatie : IDhGeObject
	{
		void ZetStandaard(); 


		void Verplaats(DhGePunt Punt);  

		void VerplaatsRelatief(DhGePunt PuntVan, DhGePunt PuntNaar); 

		void Roteer(DhGeRichting Normaal, double Hoek);

		void Roteer(DhGeRichting Normaal, double Hoek, DhGePunt MiddelPunt); 

		void RoteerZ(double Hoek);  

		void RoteerZ(double Hoek, DhGePunt MiddelPunt); 

		void RoteerX(double Hoek);  

		void RoteerX(double Hoek, DhGePunt MiddelPunt);

		void RoteerY(double Hoek);  

		void RoteerY(double Hoek, DhGePunt MiddelPunt);

		void RoteerRelatief(DhGeRichting RichtingVan, DhGeRichting RichtingNaar); 

		void RoteerRelatief(DhGeRichting RichtingVan, DhGeRichting RichtingNaar, DhGePunt MiddelPunt);

		void Spiegel(DhGeRichting Normaal); 

		void Spiegel(DhGeRichting Normaal, DhGePunt VlakPunt); 

		void SpiegelZ(double HoekX); 

		void SpiegelZ(double HoekX, DhGePunt VlakPunt);  

		void SpiegelX(double HoekY); 

		void SpiegelX(double HoekY, DhGePunt VlakPunt);  

		void SpiegelY(double HoekZ);  

		void SpiegelY(double HoekZ, DhGePunt VlakPunt);

		void Schaal(double Factor);  

		void Schaal(double Factor, DhGePunt MiddelPunt);

		void SchaalX(double Factor);  

		void SchaalX(double Factor, DhGePunt MiddelPunt);

		void SchaalY(double Factor);  

		void SchaalY(double Factor, DhGePunt MiddelPunt);

		void SchaalZ(double Factor);  

		void SchaalZ(double Factor, DhGePunt MiddelPunt);

		DhGeTransformatie Inverteer();

		double BepaalSchaal();

		bool IsSpiegeling(); 

		void Transformeer(DhGePunt Punt);  

		void Transformeer(DhGeRichting Richting); 

		void Transformeer(DhGePunten Punten); 

		DhGePunten GeefKolommen();

	} // IDhGeTransformatie
} // IDhGeometrie
