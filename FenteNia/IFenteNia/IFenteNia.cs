/*
 * Declares the dispatch-only COM interfaces for recipes, their operations, variables and variable
 * mappings, plus IFenteNiaService, the factory through which COM clients create these objects and
 * load or save recipes. Each interface has a fixed Guid and InterfaceIsIDispatch, so clients bind
 * late by member name. Changing a Guid, or renaming or removing a member, breaks clients built
 * against the current identity. Several members take or return the concrete classes, such as
 * DhReOperatie or DhReVariabelenMapping, rather than these interfaces. IFenteNiaService is the
 * entry point, and the other interfaces describe the objects it hands out.
 */
using System;
using System.Runtime.InteropServices;
using DhGeometrie;
using FenteNia;
using LorsaLin;

namespace IFenteNia
{
	#region klassen

	#region IDhReRecept

	/// <summary>
	/// Extends LorsaLin.IDhBasisRecept, so a recipe exposes both the base recipe members and its
	/// name, description, operations and variables. Variabelen has only a getter, so COM clients
	/// can change the list's contents but cannot replace the list.
	/// </summary>
	[ComVisible(true)]
	[Guid("DCF92696-59C3-4c54-AFFE-EB5C3CD8F2F9")]
	[InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
	public interface IDhReRecept : LorsaLin.IDhBasisRecept
	{
		string Naam { get; set; }
		string Omschrijving { get; set; }
		DhReOperaties Operaties { get; set; }
		DhReVariabelen Variabelen { get; }
	}
	#endregion

	#endregion

	#region Interfaces

	#region IDhReOperatie

	/// <summary>
	/// Holds the name and comment that every operation kind exposes.
	/// </summary>
	[Guid("6372D09E-707B-4ed9-A8DA-745E1A38EF34")]
	[ComVisible(true)]
	[InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
	public interface IDhReOperatie
	{
		string Naam { get; set; }
		string Commentaar { get; set; }
	}

	#endregion

	#region IDhReOperatieExpressie

	[Guid("4C0A6600-2655-4759-95BA-C4468BBE309D")]
	[ComVisible(true)]
	[InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
	public interface IDhReOperatieExpressie
	{
		/// <summary>
		/// Both values are plain strings, so the expression text and the target variable name are
		/// not checked here.
		/// </summary>
		string VarResultaat { get; set; }
		string Expressie { get; set; }
	}
	#endregion

	#region IDhReOperatieGeometrieSamenstellen

	[Guid("617530CD-0C1A-4658-A927-DA9F87FA9D22")]
	[ComVisible(true)]
	[InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
	public interface IDhReOperatieGeometrieSamenstellen
	{
		string SamengesteldeGeometrie { get; set; }
	}
	#endregion

	#region IDhReOperatieLees

	[Guid("8BCDFC86-96D8-4ac9-B8AC-AB29520958D7")]
	[ComVisible(true)]
	[InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
	public interface IDhReOperatieLees
	{
		/// <summary>
		/// ToString is declared again so that it appears as a member of the dispatch interface,
		/// where COM clients can call it by name.
		/// </summary>
		string ToString();
		string HelpTekst { get; }
		string Verzameling { get; set; }
		/// <summary>
		/// Unlike HelpTekst and Verzameling, this is a method rather than a property, so COM
		/// clients must call it.
		/// </summary>
		string TeLezenBestandsNaam();
	}
	#endregion

	#region IDhReOperatieParametriseer

	[Guid("FE8785E5-EC47-46c1-A2A0-9823912EB52D")]
	[ComVisible(true)]
	[InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
	public interface IDhReOperatieParametriseer
	{
		string VarDefinitie { get; set; }
		/// <summary>
		/// Typed as the concrete DhReVariabelenMapping, which is the object
		/// NewDhReVariabelenMapping on the service returns.
		/// </summary>
		DhReVariabelenMapping VarMapping { get; set; }
		string VarInstantie { get; set; }
	}
	#endregion

	#region IDhReOperatieTransformeer

	[Guid("D29BD65A-A775-4043-A5AC-FF931A8120A4")]
	[ComVisible(true)]
	[InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
	public interface IDhReOperatieTransformeer
	{
		string Naam { get; set; }
		string HelpTekst { get; }
		/// <summary>
		/// The mirror plane, rotation axis, angle and X, Y and Z displacements are all held as
		/// strings rather than numbers.
		/// </summary>
		string TeTransformeren { get; set; }
		string SpiegelVlak { get; set; }
		string RotatieAs { get; set; }
		string RotatieHoek { get; set; }
		string XVerplaatsing { get; set; }
		string YVerplaatsing { get; set; }
		string ZVerplaatsing { get; set; }
	}
	#endregion

	#region IDhReOperaties

	/// <summary>
	/// COM-interface van DhReOperaties
	/// </summary>
	[ComVisible(true)]
	[Guid("E6FC9867-1012-4ec8-8280-D6A775DAB06F")]
	[InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
	public interface IDhReOperaties
	{
		int Count { get; }
		/// <summary>
		/// Index is an int, and Last gives direct access to the final element without computing
		/// Count - 1.
		/// </summary>
		DhReOperatie this[int Index] { get; set; }
		DhReOperatie Last { get; set; }
		#region methoden

		#region add

		int Add(DhReOperatie Object);

		#endregion
		#endregion
	}
	#endregion

	#region IDhReVariabele

	/// <summary>
	/// <see cref="DhReVariabele"/>
	/// </summary>
	[ComVisible(true)]
	[Guid("187AC892-C565-4169-AD3D-740EF37C3262")]
	[InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
	public interface IDhReVariabele : LorsaLin.IDhBasisReceptVariabele
	{
		string Omschrijving { get; set; }
		bool IsGebruikt { get; set; }
		/// <summary>
		/// NaamInExpressie has only a getter, while IsGebruikt can be set by clients.
		/// </summary>
		string NaamInExpressie { get; }
	}
	#endregion

	#region IDhReVariabeleMapping

	/// <summary>
	/// Interface van <see cref="DhReVariabeleMapping"/>
	/// </summary>
	[ComVisible(true)]
	[Guid("6169C183-9C41-429b-8754-76C26A582807")]
	[InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
	public interface IDhReVariabeleMapping
	{
		string Bron { get; set; }
		string Doel { get; set; }
	}
	#endregion

	#region IDhReVariabelen

	/// <summary>
	/// <see cref="DhReVariabelen"/>
	/// </summary>
	[ComVisible(true)]
	[Guid("DA86D2B9-4DFF-48ba-8969-7CE80101DFD9")]
	[InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
	public interface IDhReVariabelen
	{
		int Count { get; }
		DhReVariabele this[int Index] { get; set; }
		DhReVariabele Last { get; set; }
		#region methoden

		#region add

		/// <summary>
		/// Add returns an int, like the operations collection, while the mappings collection below
		/// returns nothing from its Add.
		/// </summary>
		int Add(DhReVariabele Object);

		#endregion
		#endregion
	}
	#endregion

	#region IDhReVariabelenMapping

	/// <summary>
	/// <see cref="DhReVariabelenMapping"/>
	/// </summary>
	[ComVisible(true)]
	[Guid("71C0106D-3319-4053-8721-AB7E84EE7C51")]
	[InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
	public interface IDhReVariabelenMapping
	{
		#region methoden

		#region add

		void Add(DhReVariabeleMapping VarMap);

		#endregion
		#endregion
	}
	#endregion

	#region IFenteNiaService

	/// <summary>
	/// COM does not support overloading, so the type library exporter gives the second
	/// NewDhReOperatieLees and NewDhReVariabele overloads decorated names for COM callers.
	/// </summary>
	[ComVisible(true)]
	[Guid("D3D118EE-19E2-40bb-AFDE-0C33272F464E")]
	[InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
	public interface IFenteNiaService
	{
		DhReRecept NewDhReRecept();
		DhReOperatieLees NewDhReOperatieLees();		
		DhReOperatieLees NewDhReOperatieLees(string telezenBestand);
		DhReOperatieGeometrieSamenstellen NewDhReOperatieGeometrieSamenStellen();
		DhReOperatieGeometrieSamenstellen VoegGeometrieToeAanSamenSteller(DhReOperatieGeometrieSamenstellen waaraan,string geometrieNaam);
		DhReOperatieGeometriePlaatsen NewDhReOperatieGeometriePlaatsen();		
		DhReOperatieParametriseer NewDhReOperatieParametriseer();
		DhReOperatieTransformeer NewDhReOperatieTransformeer();
		DhReOperatieExpressie NewDhReOperatieExpressie();
		DhReVariabeleMapping NewDhReVariabeleMapping();
		DhReVariabelenMapping NewDhReVariabelenMapping();
		DhReVariabele NewDhReVariabele();
		/// <summary>
		/// WaardeType travels as an int across COM, and the service casts it to eItemWaardeType.
		/// </summary>
		DhReVariabele NewDhReVariabele(string varNaam, int WaardeType);
		DhReRecept LeesDitRecept(string receptNaam);
		/// <summary>
		/// Returns a bool, but the implementation returns true once writing finishes, and any
		/// failure surfaces as an exception instead.
		/// </summary>
		bool SlaDitReceptOp(DhReRecept receptje, string plekkie);
	}
	#endregion
	#endregion
}
