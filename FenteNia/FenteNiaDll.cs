using System;
using System.IO;
using DhAlfaGeometrie;
using LorsaLin;
using System.Collections.Generic;
using DhDbData;
using System.Reflection;

namespace FenteNia
{	
	public class GeefGebruikteBestandenCallback
	{
		/// <summary>
		/// Loads the recipe file at FilePad and adds the files it uses to DoelFileStrList.
		/// </summary>
		public void DhDbGeefGebruikteBestandenInRecept(String FilePad, List<string> DoelFileStrList)
		{
			FenteNiaDocument doc = new FenteNiaDocument();
			doc.BestandsNaam = FilePad;
			DhReRecept lRecept = doc.Inhoud as DhReRecept;
			lRecept.GeefGebruikteBestanden(DoelFileStrList, false);
		}
	}

	/// <summary>
	/// Interface tussen Thema's
	/// </summary>
	public class DhDll
	{
		//in de lucht telling
		private static int mInDeLucht = 0;
		
		/// <summary>
		/// Source-tree assembly ophalen
		/// </summary>
		public static Assembly GeefAssembly()
		{
			return System.Reflection.Assembly.GetExecutingAssembly();
		}

		/// <summary>
		/// Initializeer alle thema´s in de DLL
		/// </summary>
		public static void Opstarten()
		{
			// Counter acts as a flag: repeated start calls initialise the dependent module and
			// register this assembly only once.
			if (mInDeLucht == 0)
			{
				DhAlfaGeometrie.DhDll.Opstarten();
				DhRegistratie.RegistreerAssembly(System.Reflection.Assembly.GetExecutingAssembly());
				mInDeLucht = 1;
			}
		}

		public static void InstalleerGebruikteBestandenCallback()
		{
			// Lets the data manager ask for the files used by a recipe without referencing this
			// module directly.
			DhDbData.DhDbDataManager.ZetCallbackGeefGebruikteBestandenInRecept(new DhDbData.DhDbDataManager.DhDbGeefGebruikteBestandenInRecept(new GeefGebruikteBestandenCallback().DhDbGeefGebruikteBestandenInRecept));
		}
	
		/// <summary>
		/// Afsluiten
		/// </summary>
		public static void Afsluiten()
		{
			// Clears the cache only once after a matching start; shutdown without start does
			// nothing.
			if (mInDeLucht == 1)
			{
				//cache bestanden opruimen
				RuimCacheBestandenOp();
				mInDeLucht = 0;
			}
		}
		
		/// <summary>
		/// Deze functie ruimt alle bestanden in de cache directory op
		/// zodat tijdens het volgende opstarten er geen onnodige bestanden achterblijven.
		/// </summary>
		private static void RuimCacheBestandenOp()
		{
			// Cache lives under the user's temp folder: <temp>/FenteNiaPluginBitmap/Cache.
			string lCachePad = Path.Combine(Path.GetTempPath(), "FenteNiaPluginBitmap");
			lCachePad = Path.Combine(lCachePad, "Cache");
			//als bestandspad bestaat dan ruimen we alle bestanden op
			if (Directory.Exists(lCachePad))
			{
				try
				{
					// Only files directly in the folder are deleted; subfolders and the folder
					// itself remain.
					String[] fileList = Directory.GetFiles(lCachePad);
					//eerst de bestanden verwijderen
					for (int i = 0; i < fileList.Length; i++)
					{
						File.Delete(fileList.GetValue(i).ToString());
					}
				}
				catch (Exception e)
				{
					// Any delete failure stops the loop and is reported with the cache path, so
					// later files stay in place.
					throw new DhException("Fout bij het leegmaken van de cache " + lCachePad, e.InnerException);
				}
			}
		}

	}
}
