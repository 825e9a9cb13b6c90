/*
 * Implements the COM-visible factory that script clients use to create recipe objects, operations,
 * variables and mappings, and to load and save recipes as binary files. ClassInterfaceType.None
 * makes clients see only the IFenteNia.IFenteNiaService dispatch interface, not an interface
 * generated from this class. Each public method except VoegGeometrieToeAanSamenSteller first calls
 * InitaliseerDhDll and then builds an object or does file I/O. Loading and saving run through
 * DhReRecept.Read and Write with a BinaryReader or BinaryWriter over a FileStream.
 */
using System;
using System.Runtime.InteropServices;
using System.IO;
using IFenteNia;
using DhGeometrie;
using LorsaLin;
namespace FenteNia 
{
	/// <summary>
	/// COM-interop class
	/// </summary>
	[ClassInterface(ClassInterfaceType.None)]
	[Guid("12DD0645-965B-4e1f-B611-A0363AAF9D02")]
	[ComVisible(true)]
	public class IFenteNiaService : IFenteNia.IFenteNiaService
	{
		/// <summary>
		/// Opens the file at receptNaam, which must already exist, and builds a new recipe from its
		/// binary contents. If Read throws, both streams are still closed.
		/// </summary>
		public DhReRecept LeesDitRecept(string receptNaam) 
		{
			InitaliseerDhDll();
			using (FileStream fileStream = new FileStream(receptNaam, FileMode.Open, FileAccess.Read))
			using (BinaryReader binReader = new BinaryReader(fileStream))
			{
				DhReRecept receptje = new DhReRecept();
				receptje.Read(binReader);
				fileStream.Close();
				binReader.Close();
				return receptje;
			}
		}
		/// <summary>
		/// FileMode.Create makes a new file or truncates an existing one at plekkie. The using
		/// blocks dispose both streams if Write throws, and that exception reaches the caller
		/// rather than a false result.
		/// </summary>
		public bool SlaDitReceptOp(DhReRecept receptje, string plekkie)
		{
			InitaliseerDhDll();
			using (FileStream fileStream = new FileStream(plekkie, FileMode.Create, FileAccess.Write))
			using (BinaryWriter binWriter = new BinaryWriter(fileStream))
			{
				receptje.Write(binWriter);			
				fileStream.Close();
				binWriter.Close();
				return true;
			}
		}
		public DhReRecept NewDhReRecept()
		{
			InitaliseerDhDll();
			return new DhReRecept();
		}
		public DhReOperatieLees NewDhReOperatieLees()
		{
			InitaliseerDhDll();
			return new DhReOperatieLees();
		}
		/// <summary>
		/// The operation stores only the file name string, telezenBestand, in TeLezen.
		/// </summary>
		public DhReOperatieLees NewDhReOperatieLees(string telezenBestand)
		{
			InitaliseerDhDll();
			DhReOperatieLees telezen = new DhReOperatieLees();
			DhDocument.DhBasisDocument newdoc = new DhDocument.DhBasisDocument();
			newdoc.BestandsNaam = telezenBestand;
			DhDocument.DhBasisDocumentReferentie docreff = new DhDocument.DhBasisDocumentReferentie();
			docreff.Document = newdoc;
			telezen.TeLezen = telezenBestand;
			return telezen;
		}
		public DhReOperatieGeometrieSamenstellen NewDhReOperatieGeometrieSamenStellen()
		{
			InitaliseerDhDll();
			return new DhReOperatieGeometrieSamenstellen();
		}
		/// <summary>
		/// Adds one new snede mapping set, named after geometrieNaam, to the result of
		/// waaraan.Copy() and returns that result. It does not call Add on waaraan itself. A null
		/// waaraan throws before anything is built.
		/// </summary>
		public DhReOperatieGeometrieSamenstellen VoegGeometrieToeAanSamenSteller(DhReOperatieGeometrieSamenstellen waaraan, string geometrieNaam)
		{
			DhReOperatieGeometrieSamenstellen copydonguhdhd = (DhReOperatieGeometrieSamenstellen)waaraan.Copy();
			//Gegenereerde regels voor snegetype
			DhReSnedeMappings maaappp = new DhReSnedeMappings();			
			// Each mapping gets expression "0", except those with SnedeType.DrieD, which get "1".
			// If a new DhReSnedeMappings is empty, the loop does nothing.
			for (int i = 0; i < maaappp.Count; i++)
			{
				DhReSnedeMapping donguh = maaappp[i];
				donguh.Expressie = "0";
				if (donguh.Type == SnedeType.DrieD) donguh.Expressie = "1";
				maaappp[i] = donguh;
			}
			// Ties the mapping set to the geometry variable named by the caller.
			maaappp.GeometrieVariabele = geometrieNaam;
			copydonguhdhd.GeometrieRegels.Add(maaappp);			
			return copydonguhdhd;
		}
		public DhReOperatieGeometriePlaatsen NewDhReOperatieGeometriePlaatsen()
		{
			InitaliseerDhDll();
			return new DhReOperatieGeometriePlaatsen();
		}
		public DhReOperatieParametriseer NewDhReOperatieParametriseer()
		{
			InitaliseerDhDll();
			return new DhReOperatieParametriseer();
		}
		public DhReOperatieTransformeer NewDhReOperatieTransformeer()
		{
			InitaliseerDhDll();
			return new DhReOperatieTransformeer();
		}
		public DhReOperatieExpressie NewDhReOperatieExpressie()
		{
			InitaliseerDhDll();
			return new DhReOperatieExpressie();
		}
		public DhReVariabele NewDhReVariabele()
		{
			InitaliseerDhDll();
			return new DhReVariabele();
		}
		/// <summary>
		/// The cast does no range check, so an int that matches no eItemWaardeType member is stored
		/// as an unnamed enum value.
		/// </summary>
		public DhReVariabele NewDhReVariabele(string varNaam, int WaardeType)
		{
			InitaliseerDhDll();
			return new DhReVariabele() { Naam = varNaam, WaardeType = (eItemWaardeType)WaardeType };
		}	
		public DhReVariabeleMapping NewDhReVariabeleMapping()
		{
			InitaliseerDhDll();
			return new DhReVariabeleMapping();
		}		
		public DhReVariabelenMapping NewDhReVariabelenMapping()
		{
			InitaliseerDhDll();
			return new DhReVariabelenMapping();
		}
		/// <summary>
		/// Calls Opstarten on LorsaLin, DhDocument, DhGeometrie and then the unqualified DhDll, in
		/// that order, and runs again on every service call. The unqualified name resolves to the
		/// DhDll in the FenteNia namespace, because members of the enclosing namespace take
		/// precedence over those brought in by using directives.
		/// </summary>
		public static void InitaliseerDhDll()
		{			
			LorsaLin.DhDll.Opstarten();
			DhDocument.DhDll.Opstarten();
			DhGeometrie.DhDll.Opstarten();
			DhDll.Opstarten();
		}		
	}
}
