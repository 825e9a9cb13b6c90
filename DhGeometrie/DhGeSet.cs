/*
 * Stores a fixed-length set of up to 32 flags in a BitArray and packs them into a single int for
 * binary and XML storage. ToInt packs the flags with flag i as bit i, and ToSet rebuilds the array
 * from a count and that int. Read and XmlRead pass through ToSet, while Write and XmlWrite store
 * the count and the packed value. The And, Or and Xor operations work on a copy, so neither
 * operand changes, and a debugger proxy shows the flags as one line of text.
 */
using LorsaLin;
using IDhGeometrie;
using System;
using System.Collections;
using System.Diagnostics;
using System.IO;
using System.Runtime.InteropServices;
using System.Xml;

namespace DhGeometrie
{
	[ClassInterface(ClassInterfaceType.None), Guid("0194EFD1-0439-4C1D-B8DE-3D56AE648121")]
	[DebuggerTypeProxy(typeof(DhGeSet.DhGeSetDebugView))]
	public class DhGeSet : DhGeObject, IDhGeSet, IDhGeObject
	{
		private const string mKlasseNaam = "DhGeometrie.DhGeSet";

		/// <summary>
		/// Its Count is fixed by the constructor or by ToSet; the int constructors accept at most
		/// 32 flags.
		/// </summary>
		private BitArray mBitArray;

		protected DhGeSet()
		{
			// The default set has 32 flags, all false.
			mBitArray = new BitArray(32);
		}

		public DhGeSet(DhGeSet Object)
		    : base(Object)
		{
			// Copies bit by bit into a new BitArray, so the copy never shares storage with the
			// source.
			mBitArray = new BitArray(Object.mBitArray.Count);
			mBitArray.Length = Object.mBitArray.Length;
			for (var i = 0; i < Object.mBitArray.Length; i++)
			{
				mBitArray.Set(i, Object.mBitArray[i]);
			}
		}

		protected DhGeSet(int Aantal)
		{
			if (Aantal > 32)
			{
				throw new DhException("Sets van meer dan 32 elementen niet ondersteund");
			}
			mBitArray = new BitArray(Aantal, defaultValue: false);
		}

		public DhGeSet(int Aantal, bool Waarde)
		{
			if (Aantal > 32)
			{
				throw new DhException("Sets van meer dan 32 elementen niet ondersteund");
			}
			mBitArray = new BitArray(Aantal, Waarde);
		}

		public int Count => mBitArray.Count;

		protected int Length
		{
			get
			{
				return mBitArray.Length;
			}
			set
			{
				mBitArray.Length = value;
			}
		}

		/// <summary>
		/// For an empty set, AllFalse and AllTrue are both true.
		/// </summary>
		public bool AllFalse
		{
			get
			{
				for (var i = 0; i < mBitArray.Length; i++)
				{
					if (mBitArray[i])
					{
						return false;
					}
				}
				return true;
			}
		}

		public bool AllTrue
		{
			get
			{
				for (var i = 0; i < mBitArray.Length; i++)
				{
					if (!mBitArray[i])
					{
						return false;
					}
				}
				return true;
			}
		}

		public override bool Equals(object P)
		{
			// A null argument or any non-set object is not equal to this set.
			if (!(P is DhGeSet))
			{
				return false;
			}
			var obj = (DhGeSet)P;
			if (mBitArray.Count != obj.Count)
			{
				return false;
			}
			for (var i = 0; i < Count; i++)
			{
				// Equal sets have the same count and the same value at every index.
				if (mBitArray[i] != obj[i])
				{
					return false;
				}
			}
			return true;
		}

		public override int GetHashCode()
		{
			// The hash is built from the contents, so sets that are Equal hash the same.
			return ToInt() ^ mBitArray.Count;
		}

		public override bool GeometrieEquals(DhGeObject GeometrieObject, DhResultaten Verschillen)
		{
			if (!(GeometrieObject is DhGeSet))
			{
				Verschillen.Add(new DhResultaat("Objecttype", this));
				return false;
			}
			var dhGeSet = GeometrieObject as DhGeSet;
			if (mBitArray.Count != dhGeSet.mBitArray.Count)
			{
				Verschillen.Add(new DhResultaat("Settype", this));
				return false;
			}
			for (var i = 0; i < Count; i++)
			{
				if (mBitArray[i] != dhGeSet.mBitArray[i])
				{
					// Stops at the first differing flag and reports it with a 1-based number:
					// index 2 is reported as "Bitje 3".
					Verschillen.Add(new DhResultaat("Bitje " + (i + 1), this));
					return false;
				}
			}
			return true;
		}

		public override object Copy()
		{
			return new DhGeSet(this);
		}

		public override void Write(BinaryWriter Bestand)
		{
			// Format 1: version, count, then the flags packed by ToInt. For example, [T, F, T] is
			// written as 3 and 5.
			var num = 1;
			Bestand.Write(num);
			Bestand.Write(mBitArray.Count);
			var num2 = ToInt();
			Bestand.Write(num2);
		}

		public override void Read(BinaryReader Bestand)
		{
			var num = Bestand.ReadInt32();
			// Only version 1 is accepted.
			if (num < 1 || num > 1)
			{
				throw new DhException("Versienummer bij lezen van DhGeSet onjuist");
			}
			if (num >= 1)
			{
				var Aantal = Bestand.ReadInt32();
				var Getal = Bestand.ReadInt32();
				ToSet(Aantal, Getal);
			}
		}

		public override void Dump()
		{
			Console.Write("Object: ");
			Console.WriteLine("DhGeSet");
			Console.Write("Aantal: ");
			Console.WriteLine(mBitArray.Count);
			for (var i = 0; i < mBitArray.Count; i++)
			{
				Console.Write(i);
				Console.Write(" :");
				Console.WriteLine(this[i]);
			}
			base.Dump();
		}

		public override void XmlWrite(XmlNode ParentNode)
		{
			var xmlElement = DhXml.XmlCreateElement(ParentNode, "DhGeometrie.DhGeSet");
			DhXml.XmlWriteVersion(xmlElement, 1);
			DhXml.XmlWriteAttribute(xmlElement, "Aantal", mBitArray.Count);
			var num = ToInt();
			DhXml.XmlWriteAttribute(xmlElement, "Set", num);
		}

		public override void XmlRead(XmlNode Node)
		{
			var xmlElement = DhXml.XmlGetElement(Node);
			if (DhXml.XmlReadVersion(xmlElement, 1, "DhGeometrie.DhGeSet") >= 1)
			{
				var num = DhXml.XmlReadInt(xmlElement, "Aantal", "DhGeometrie.DhGeSet");
				var num2 = DhXml.XmlReadInt(xmlElement, "Set", "DhGeometrie.DhGeSet");
				ToSet(num, num2);
			}
		}

		public bool this[int Index]
		{
			get
			{
				return mBitArray[Index];
			}
			set
			{
				mBitArray[Index] = value;
			}
		}

		/// <summary>
		/// BitArray.And throws an ArgumentException when the two sets differ in length, so both
		/// operands need the same Count; the same applies to Or and Xor.
		/// </summary>
		public DhGeSet And(DhGeSet Set)
		{
			var obj = Copy() as DhGeSet;
			obj.mBitArray.And(Set.mBitArray);
			return obj;
		}

		public DhGeSet Or(DhGeSet Set)
		{
			var obj = Copy() as DhGeSet;
			obj.mBitArray.Or(Set.mBitArray);
			return obj;
		}

		public DhGeSet Xor(DhGeSet Set)
		{
			var obj = Copy() as DhGeSet;
			obj.mBitArray.Xor(Set.mBitArray);
			return obj;
		}

		/// <summary>
		/// Bit i adds 2^i: for [T, F, T] the result is 1 + 4 = 5.
		/// </summary>
		private int ToInt()
		{
			var num = 1;
			var num2 = 0;
			for (var i = 0; i < mBitArray.Count; i++)
			{
				if (mBitArray[i])
				{
					num2 += num;
				}
				num *= 2;
			}
			return num2;
		}

		private void ToSet(int Aantal, int Getal)
		{
			// The array is replaced with a new one of length Aantal, so the stored count decides
			// the size whatever the set held before.
			mBitArray = new BitArray(Aantal, defaultValue: false);
			for (var i = 0; i < Aantal; i++)
			{
				// The lowest bit is read and then shifted out, so a negative stored value also reads back.
				var flag = (Getal & 1) != 0;
				mBitArray[i] = flag;
				Getal >>= 1;
			}
		}

		/// <summary>
		/// Used through the DebuggerTypeProxy attribute; it shows the set as a string such as
		/// "Lengte = 3, 0:T, 1:F, 2:T".
		/// </summary>
		internal class DhGeSetDebugView
		{
			private DhGeSet mSet;

			public DhGeSetDebugView(DhGeSet Set)
			{
				mSet = Set;
			}

			public string BitArray
			{
				get
				{
					var text = $"Lengte = {mSet.Length}";
					for (var i = 0; i < mSet.Length; i++)
					{
						var text2 = mSet[i] ? "T" : "F";
						text = $"{text}, {i}:{text2}";
					}
					return text;
				}
			}
		}
	}
}
