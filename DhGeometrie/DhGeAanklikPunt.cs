/*
 * Defines a COM-exposed zero-dimensional element that carries a point and scale set through its
 * base constructors. It writes a version number ahead of the base data and checks it when reading.
 * Projecting or parametrising it returns a copy whose point alone has been transformed.
 */
using LorsaLin;
using System;
using System.IO;
using System.Runtime.InteropServices;

using IDhGeometrie;
using IDhDocument;

namespace DhGeometrie
{
	[Guid("285BFE61-C607-4EA7-A321-EAA4D4AD2563")]
	[ClassInterface(ClassInterfaceType.None)]
	public class			DhGeAanklikPunt
	: DhGe0DElement, IDhGeAanklikPunt
	{
		public			DhGeAanklikPunt()
		{}
		public			DhGeAanklikPunt(DhGeAanklikPunt Object)
		: base (Object)
		{}
		public			DhGeAanklikPunt(DhGePunt Punt)
		: base (Punt)
		{}
		public			DhGeAanklikPunt(DhGeSchaalSet ISchaalSet)
		: base (ISchaalSet)
		{}
		public			DhGeAanklikPunt(DhGePunt Punt, DhGeSchaalSet ISchaalSet)
		: base (Punt, ISchaalSet)
		{}
		public override string			TypeNaam										{ get { return "Aanklikpunt"; } }

		public override bool			PlaatsenBijModelPlaatsing						{ get { return false; } }

		public override object			Copy()
		{
			return new DhGeAanklikPunt(this);
		}

		public override void			Write(BinaryWriter Bestand)
		{
			// The version is written before the base data, so Read must consume it first to stay
			// aligned with the stream.
			int		Versienr	= 1;
			Bestand.Write(Versienr);

			base.Write(Bestand);
		}
		public override void			Read(BinaryReader Bestand)
		{
			int		Versienr	= Bestand.ReadInt32();

			// Only version 1 is accepted; any other value throws before the base data is read.
			if (Versienr < 1 || Versienr > 1) throw new DhException("Versienummer bij lezen van DhGeAanklikPunt onjuist");

			if (Versienr >= 1)
			{
				base.Read(Bestand);
			}
		}
		public override void			Dump()
		{
			Console.Write("Object: ");
			Console.WriteLine("DhGeAanklikPunt");
			base.Dump();
		}

		public override DhGeElementen	Projecteer(DhGeBasisVlakPlat Vlak)
		{
			// The copy receives the projected point, so this instance is unchanged; the result is
			// a one-element collection.
			DhGeAanklikPunt	Object	= new DhGeAanklikPunt(this);
			DhGePunt		A		= Vlak.Projecteer(Punt);

			Object.Punt		= A;

			return new DhGeElementen() { Object };
		}
		public override DhGeElement		Parametriseer(DhGeParameterMotor Motor)
		{ 
			// Both overloads copy this element and replace only its point with the engine's
			// result.
			return new DhGeAanklikPunt(this) { Punt = Motor.RekPunt(Punt) };
		}
		public override DhGeElement		Parametriseer(DhGeObleroParameterMotor Motor)
		{ 
			return new DhGeAanklikPunt(this) { Punt = Motor.RekPunt(Punt) };
		}

	} // class
} // namespace
