/*
 * Describes a named layer whose identity is its name alone. Equals, GetHashCode and
 * GeometrieEquals all compare only the name. The binary form is a version number (1) followed by
 * the name.
 */
using System;
using System.Diagnostics;
using System.Runtime.InteropServices;

using LorsaLin;
using DhGeometrie;

namespace DhGeometrie
{
	[Guid("2BB0125A-A82F-4874-AE82-9CE28BABF2DA")]
	[ClassInterface(ClassInterfaceType.None)]
	[DebuggerDisplay("{Naam}")]
  public class DhGeLaag:DhGeObject,IDhGeometrie.IDhGeLaag
  {
	#region Constructor
	public DhGeLaag() {mNaam="";}
	/// <summary>
	/// string.Copy gives the new layer its own string instance with the same text.
	/// </summary>
	public DhGeLaag(DhGeLaag Object):base(Object){mNaam=string.Copy(Object.mNaam);}
	public DhGeLaag(string Naam) {mNaam =Naam;}
	#endregion
	public override string TypeNaam {get {return "Laag";}}

	#region Eigenschappen
	/// <summary>Naam van de laag</summary>
	public string Naam
	{
		get {return mNaam;}
		set {mNaam=value;}
	} string mNaam;

	#endregion

	#region Equals, ...
	// wegens override GetHashCode
	public override bool Equals(object L) 
	{
		// A null argument or any other type gives false.
		if (!(L is DhGeLaag)) return false;
		DhGeLaag TheL=(DhGeLaag) L;
		// string.Equals(object) compares ordinally, so names differing only in case are unequal.
		return Naam.Equals(TheL.Naam);     
	}
	// wegens override Equals
	public override int GetHashCode() {	return mNaam==null ? 0 : mNaam.GetHashCode();}
			        
	public override bool GeometrieEquals(DhGeObject GeometrieObject,DhResultaten Verschillen)
	{
		if(!(GeometrieObject is DhGeLaag))
		{
			// With a different type, the outcome is whatever DoVerschilGevondenFunctie returns
			// after the difference is recorded.
			return DhGeObject.DoVerschilGevondenFunctie(new DhResultaat("Objecttype",this),Verschillen);
		}
		DhGeLaag Object=GeometrieObject as DhGeLaag;
		if (mNaam!=Object.mNaam)
		{
			// A name difference ends the comparison with false only if DoVerschilGevondenFunctie
			// returns false; otherwise the method still returns true.
			if(!DhGeObject.DoVerschilGevondenFunctie(new DhResultaat("Naam",this),Verschillen))
			return false;
		}
		return true;
	}
	#endregion

	#region Copy
	/// <summary>
	/// Copieer het DhGeLaag object
	/// </summary>
	/// <returns>kopie van het object</returns>
	public override object Copy() {return new DhGeLaag(this);}
	#endregion		

	#region Read & Write
	public override void Write(System.IO.BinaryWriter Bestand)
	{
		int version=1;
		//V1: initiele versie
		Bestand.Write(version);
		// BinaryWriter writes the string with a length prefix, which ReadString relies on in Read.
		Bestand.Write(mNaam);
	}
	public override void Read(System.IO.BinaryReader Bestand)
	{
		int version=Bestand.ReadInt32();
		// Only version 1 is accepted; any other number raises DhException before the name is read.
		if(version<1 || version > 1) throw new DhException("Versienummer bij lezen van DhGeLaag onjuist");
		// V1: initiele versie
		if(version>=1) 
			mNaam=Bestand.ReadString();
	}
	#endregion

	#region Diversen
	public override void Dump()
	{
		Console.Write("Object: ");
		Console.WriteLine("DhGeLaag");
		Console.Write("Naam: ");
		Console.WriteLine(mNaam);
		base.Dump();
	}
	public override string BoomViewerInfo {get {return mNaam;}}
	#endregion
  }
}
