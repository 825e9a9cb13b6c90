/*
 * Builds and owns one instance of each geometry pipeline step for a session manager and wires each
 * step to the steps whose results it consumes. It exposes one Bepaal method per step, and each
 * simply forwards the request to that step. Every step is also registered in a list, so cache
 * configuration and clearing reach all steps at once. The constructor creates every step, so they
 * exist before any Bepaal or cache call can be made.
 */
using System;
using System.Collections.Generic;
using Common.Logging;
using DhGeometrie;
using FenteNia;
using CylaZo.Performance;
using CylaZo.Sessie;

namespace CylaZo.Geometrie.Pijplijn
{
	public class GeometriePijplijn
	{
		private static readonly ILog m_Logger = LogManager.GetLogger<GeometriePijplijn>();

		/// <summary>
		/// This is passed to each step when it is constructed, so assigning a different session
		/// manager later does not reach steps that already exist.
		/// </summary>
		public SessieManager SessieManager;

		/// <summary>
		/// Dit is de beginstap van de pijplijn. Het eindresultaat is de 'bron': de geometrie uit het dhg-bestand.
		/// </summary>
		private BronGeometriePijplijnStap mBronGeometrieStap;

		/// <summary>
		/// De bron geometrie wordt gebruikt om de tweede stap in de pijplijn te doorlopen: het versimpelen tot een invalshoek.
		/// </summary>
		private InvalshoekGeometriePijplijnStap mInvalshoekGeometrieStap;

		/// <summary>
		/// Supplies post-processing recipes, which the post-processed step combines with the
		/// angle-of-incidence geometry.
		/// </summary>
		private NabewerkingsReceptGeometriePijplijnStap mNabewerkingsReceptStep;

		private NabewerkteGeometriePijplijnStap mNabewerkteGeometrieStap;

		private BPTGeometriePijplijnStap mBPTGeometrieStap;

		private NotitieGeometriePijplijnStap mNotitieGeometrieStap;

		private IFCGeometriePijplijnStap mIFCGeometrieStap;

		private PerimeterGeometriePijplijnStap mPerimeterGeometrieStap;

		private VervangenGeometriePijplijnStap mVervangenGeometrieStap;

		private OpgelosteGeometriePijplijnStap mOpgelosteGeometrieStap;

		private UittrekstaatGeometriePijplijnStap mUittrekstaatGeometrieStap;

		private GesplitsteGeometriePijplijnStap mGesplitsteGeometrieStap;

		private AfbeeldGeometriePijplijnStap mAfbeeldGeometrieStap;

		/// <summary>
		/// Type stap dat de bounding box bepaalt.
		/// </summary>
		private BoundingBoxGeometriePijplijnStap mBoundingBoxGeometrieStap;

		/// <summary>
		/// Uses the results of the image step and the bounding box step.
		/// </summary>
		private AfgesnedenGeometriePijplijnStap mAfgesnedenGeometrieStap;

		/// <summary>
		/// DEze lijst wordt gebruikt voor het resetten van de geometrie caches.
		/// </summary>
		private readonly List<IGeometriePijplijnStap> mGeometriePijplijnStappen = new List<IGeometriePijplijnStap>();

		/// <summary>
		/// Dit is de geometrie pijplijn voor een sessiemanager.
		/// </summary>
		/// <param name="sessieManager"></param>
		public GeometriePijplijn(SessieManager sessieManager)
		{
			SessieManager = sessieManager;
			InitialiseerGeometrieStappen();
		}

		/// <summary>
		/// Configureert de caches per operatietype: de cache directory en of deze alleen gelezen wordt.
		/// </summary>
		/// <param name="configuratie"></param>
		public void ConfigureerCaches(List<Tuple<BlokOperatieType, string, bool>> configuratie)
		{
			// Each tuple holds an operation type, a cache directory and a read-only flag. Every
			// step whose operation type matches receives the directory, so several steps that
			// share a type are all configured.
			foreach (Tuple<BlokOperatieType, string, bool> tuple in configuratie)
			{
				bool found = false;
				foreach (IGeometriePijplijnStap geometriePijplijnStap in mGeometriePijplijnStappen)
				{
					if (geometriePijplijnStap.GeefOperatieType() == tuple.Item1)
					{
						geometriePijplijnStap.ZetCacheDirectory(tuple.Item2, tuple.Item3);
						found = true;
					}
				}
				if (!found)
				{
					// An operation type that matches no step is only logged; the remaining tuples
					// are still processed and no exception is thrown.
					m_Logger.WarnFormat("Onbekend optype voor geometrie cache {0}", tuple.Item1);
				}
			}
		}

		/// <summary>
		/// Met deze verzoek resetten we de caches.
		/// </summary>
		public void ClearAlleCaches()
		{
			// Caches are cleared in registration order, so every step recomputes on its next
			// request.
			foreach (IGeometriePijplijnStap geometriePijplijnStap in mGeometriePijplijnStappen)
			{
				geometriePijplijnStap.ClearCache();
			}
		}

		public void ClearAlleCachesBehalveDeBrongeometrie()
		{
			foreach (IGeometriePijplijnStap geometriePijplijnStap in mGeometriePijplijnStappen)
			{
				// The comparison is by reference, so only the source step is skipped. Geometry
				// already read from disk is kept, while every derived result is rebuilt from it on
				// the next request.
				if (geometriePijplijnStap != mBronGeometrieStap)
				{
					geometriePijplijnStap.ClearCache();
				}
			}
		}

		public void ClearAfbeeldGeometrieCache()
		{
			// Only the image step's cache is cleared; the caches it draws on stay filled, so
			// recomputing images reuses them.
			mAfbeeldGeometrieStap.ClearCache();
		}

		public string GeefOpgelosteGeometrieCacheDirectory()
		{
			// Exposes only the resolved step's cache directory, as set through ConfigureerCaches.
			return mOpgelosteGeometrieStap.GeefCacheDirectory();
		}

		public DhGeGeometrie BepaalBronGeometrie(BronGeometrieVerzoek verzoek)
		{
			return mBronGeometrieStap.GeefGeometrie(verzoek);
		}

		public DhGeGeometrie BepaalInvalshoekGeometrie(InvalshoekGeometrieVerzoek verzoek)
		{
			return mInvalshoekGeometrieStap.GeefGeometrie(verzoek);
		}

		public DhReRecept BepaalNabewerkingsRecept(NabewerkingsReceptGeometrieVerzoek verzoek)
		{
			return mNabewerkingsReceptStep.GeefRecept(verzoek);
		}

		public DhGeGeometrie BepaalNabewerkteGeometrie(NabewerkteGeometrieVerzoek verzoek)
		{
			return mNabewerkteGeometrieStap.GeefGeometrie(verzoek);
		}

		public DhGeGeometrie BepaalIFCGeometrie(HerkleurdGeometrieVerzoek verzoek)
		{
			// IFC and extract geometry take a recolour request, whose key also covers material
			// choices, unlike the post-processed request used for perimeter geometry.
			return mIFCGeometrieStap.GeefGeometrie(verzoek);
		}

		public DhGeGeometrie BepaalPerimeterGeometrie(NabewerkteGeometrieVerzoek verzoek)
		{
			return mPerimeterGeometrieStap.GeefGeometrie(verzoek);
		}

		public Mesh BepaalBPTGeometrie(BPTGeometrieVerzoek verzoek)
		{
			return mBPTGeometrieStap.GeefGeometrie(verzoek);
		}

		public Mesh BepaalNotitieGeometrie(VervangenGeometrieVerzoek verzoek)
		{
			return mNotitieGeometrieStap.GeefGeometrie(verzoek);
		}

		public List<Mesh> BepaalVervangenGeometrie(VervangenGeometrieVerzoek verzoek)
		{
			return mVervangenGeometrieStap.GeefGeometrie(verzoek);
		}

		public List<Mesh> BepaalOpgelosteGeometrie(VervangenGeometrieVerzoek verzoek)
		{
			return mOpgelosteGeometrieStap.GeefGeometrie(verzoek);
		}

		public DhGeGeometrie BepaalUittrekstaatGeometrie(HerkleurdGeometrieVerzoek verzoek)
		{
			return mUittrekstaatGeometrieStap.GeefGeometrie(verzoek);
		}

		public List<Mesh> BepaalGesplitsteGeometrie(VervangenGeometrieVerzoek verzoek)
		{
			return mGesplitsteGeometrieStap.GeefGeometrie(verzoek);
		}

		public List<Mesh> BepaalAfbeeldGeometrie(AfbeeldGeometrieVerzoek verzoek)
		{
			return mAfbeeldGeometrieStap.GeefGeometrie(verzoek);
		}

		public DhGeBoundingBox BepaalBoundingBox(VervangenGeometrieVerzoek verzoek)
		{
			return mBoundingBoxGeometrieStap.GeefBoundingBox(verzoek);
		}

		public List<Mesh> BepaalAfgesnedenGeometrie(AfgesnedenGeometrieVerzoek verzoek)
		{
			return mAfgesnedenGeometrieStap.GeefGeometrie(verzoek);
		}

		/// <summary>
		/// Setter van de geometrie pijplijn stappen.
		/// </summary>
		private void InitialiseerGeometrieStappen()
		{
			// Each constructor receives steps created on earlier lines, so a step must be created
			// after every step it consumes. Moving a line above one of its dependencies would hand
			// that step a null field.
			mBronGeometrieStap = RegistreerGeometriePijplijnStap(new BronGeometriePijplijnStap(SessieManager));
			mInvalshoekGeometrieStap = RegistreerGeometriePijplijnStap(new InvalshoekGeometriePijplijnStap(SessieManager, mBronGeometrieStap));
			mNabewerkingsReceptStep = RegistreerGeometriePijplijnStap(new NabewerkingsReceptGeometriePijplijnStap(SessieManager));
			// The post-processed step combines the angle-of-incidence geometry with the recipe
			// step's output.
			mNabewerkteGeometrieStap = RegistreerGeometriePijplijnStap(new NabewerkteGeometriePijplijnStap(SessieManager, mInvalshoekGeometrieStap, mNabewerkingsReceptStep));
			mBPTGeometrieStap = RegistreerGeometriePijplijnStap(new BPTGeometriePijplijnStap(SessieManager, mNabewerkteGeometrieStap));
			mIFCGeometrieStap = RegistreerGeometriePijplijnStap(new IFCGeometriePijplijnStap(SessieManager, mNabewerkteGeometrieStap));
			mPerimeterGeometrieStap = RegistreerGeometriePijplijnStap(new PerimeterGeometriePijplijnStap(SessieManager, mNabewerkteGeometrieStap));
			// Replacement draws on both the post-processed geometry and the perimeter geometry.
			mVervangenGeometrieStap = RegistreerGeometriePijplijnStap(new VervangenGeometriePijplijnStap(SessieManager, mNabewerkteGeometrieStap, mPerimeterGeometrieStap));
			mNotitieGeometrieStap = RegistreerGeometriePijplijnStap(new NotitieGeometriePijplijnStap(SessieManager, mVervangenGeometrieStap));
			mOpgelosteGeometrieStap = RegistreerGeometriePijplijnStap(new OpgelosteGeometriePijplijnStap(SessieManager, mVervangenGeometrieStap));
			mUittrekstaatGeometrieStap = RegistreerGeometriePijplijnStap(new UittrekstaatGeometriePijplijnStap(SessieManager, mNabewerkteGeometrieStap));
			mGesplitsteGeometrieStap = RegistreerGeometriePijplijnStap(new GesplitsteGeometriePijplijnStap(SessieManager, mOpgelosteGeometrieStap));
			// The image step depends on five earlier steps, including the angle-of-incidence step
			// directly.
			mAfbeeldGeometrieStap = RegistreerGeometriePijplijnStap(new AfbeeldGeometriePijplijnStap(
				SessieManager,
				mInvalshoekGeometrieStap,
				mVervangenGeometrieStap,
				mOpgelosteGeometrieStap,
				mUittrekstaatGeometrieStap,
				mGesplitsteGeometrieStap));
			mBoundingBoxGeometrieStap = RegistreerGeometriePijplijnStap(new BoundingBoxGeometriePijplijnStap(SessieManager, mVervangenGeometrieStap));
			// Created last because it consumes both the image step and the bounding box step.
			mAfgesnedenGeometrieStap = RegistreerGeometriePijplijnStap(new AfgesnedenGeometriePijplijnStap(SessieManager, mAfbeeldGeometrieStap, mBoundingBoxGeometrieStap));
		}

		private T RegistreerGeometriePijplijnStap<T>(T stap) where T : IGeometriePijplijnStap
		{
			// Registration puts the step in the list used by ConfigureerCaches and the clear
			// methods; a step created without this call would be left out of both.
			mGeometriePijplijnStappen.Add(stap);
			return stap;
		}
	}
}
