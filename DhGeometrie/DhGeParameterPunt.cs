/*
 * Represents a parameter point as a zero-dimensional geometry element exposed to COM. Copy builds
 * a new instance through the copy constructor. Write stores version 3 followed by the base
 * element's data, and Read accepts versions 1 to 3 so older files still load. Subclasses must
 * override ZetDefinitie.
 */
using System;
using System.Runtime.InteropServices;
using System.IO;
using LorsaLin;

namespace DhGeometrie
{
	[Guid("6002A1F9-8703-463A-AE07-8BEADAD813EB")]
	[ClassInterface(ClassInterfaceType.None)]
	public class DhGeParameterPunt : DhGe0DElement, IDhGeometrie.IDhGeParameterPunt
	{
		// === Algemene evaluatie parameters voor het object

		protected DhGeParameterPunt()
		{
		}

		protected DhGeParameterPunt(DhGeParameterPunt Object) : base((DhGe0DElement)Object)
		{
		}

		protected DhGeParameterPunt(DhGePunt Punt) : base(Punt)
		{
		}

		protected DhGeParameterPunt(DhGeSchaalSet ISchaalSet) : base(ISchaalSet)
		{
		}

		protected DhGeParameterPunt(DhGePunt Punt, DhGeSchaalSet ISchaalSet) : base(Punt, ISchaalSet)
		{
		}

		// === Voor het aangevragen van objecteigenschappen

		public override string TypeNaam
		{
			get
			{
				return "Parameter punt";
			}
		}

		public override bool PlaatsenBijModelPlaatsing
		{
			get
			{
				return false;
			}
		}

		// === Algemeen ===

		public override object Copy()
		{
			return new DhGeParameterPunt(this);
		}

		//// === INTERNE FUNCTIES ===

		public override void Write(BinaryWriter Bestand)
		{
			int Versie;

			Versie = 3;
			// The version goes first so Read can pick the matching layout before touching base
			// data.
			Bestand.Write(Versie);
			base.Write(Bestand);
		}

		public override void Read(BinaryReader Bestand)
		{
			int Versie;

			Versie = Bestand.ReadInt32();
			if ((Versie < 1) || (Versie > 3))
				throw new DhException("Versienummer bij lezen van DhGeParameterPunt onjuist");
			// Versions 1 and 2 stored only the point, so a scale set is created instead of read.
			if ((Versie >= 1) && (Versie <= 2))
			{
				Punt.Read(Bestand);
				SchaalSet = new DhGeSchaalSet(true);
			}
			// Version 1 had no object id, so a fresh one is assigned; version 2 stored it after
			// the point.
			if (Versie <= 1)
				ObjectId = new DhGeObjectId();
			else if (Versie == 2)
				ObjectId.Read(Bestand);
			if (Versie >= 3)
				base.Read(Bestand);
		}

		public override void Dump()
		{
			Console.Write("Object: ");
			Console.WriteLine("DhGeParameterPunt");
			base.Dump();
		}

		public virtual void ZetDefinitie(DhGeParameterMotor Motor, DhResultaat Resultaat)
		{
			// Always throws here, so every subclass that gets called must supply its own
			// definition.
			throw new DhException("Override van methode vergeten");
		}

		public override DhGeElement Parametriseer(DhGeParameterMotor Motor)
		{
			// Returns null, so parametrising a plain parameter point yields no element.
			return null;
		}
	}
}
