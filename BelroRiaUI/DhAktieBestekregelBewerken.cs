/*
 * Defines a family of action objects, each a subclass of DhAktieObject. Each class's Dump writes
 * an "Object: " label and a fixed type name to the console on one line, then calls base.Dump so
 * the base class's output follows under that header. Three classes also hold state through plain
 * get/set properties: a DhBestekRegel reference, and for two of them a string as well. The other
 * classes declare no fields, so only their type and Dump label tell one action apart from another.
 */
using System;
using System.Runtime.InteropServices;
using EldaRio;
using LorsaLin;
using BelroRia;

namespace BelroRiaUI
{
	#region DhAktieBestekregelBewerken

	/// <summary>
	/// With ClassInterfaceType.None, COM interop generates no class interface, so COM callers can
	/// reach the object only through interfaces it or its base implements. Every class below
	/// carries the same attribute.
	/// </summary>
	[ClassInterface(ClassInterfaceType.None)]
	public class DhAktieBestekregelBewerken : DhAktieObject
	{
		/// <summary>
		/// Stays null until the Regel setter runs. The property stores and returns the reference
		/// with no validation, so callers must check for null themselves.
		/// </summary>
		private DhBestekRegel mRegel;

		public DhAktieBestekregelBewerken()
		{
		}

		/// <summary>
		/// The header is written first so the output of base.Dump appears under this type's name.
		/// Leaving out the base call would drop whatever the base class prints.
		/// </summary>
		public override void Dump()
		{
			Console.Write("Object: ");
			Console.WriteLine("DhAktieBestekregelBewerken");
			base.Dump();
		}

		#region properties

		public DhBestekRegel Regel 
		{
			get { return mRegel; }
			set { mRegel = value; }
		}


		#endregion

	}
	#endregion
	#region DhAktieBestekregelGlobaleVoorwaarde

	/// <summary>
	/// Declares no fields of its own, so an instance differs from other actions only by its type
	/// and the name its Dump prints.
	/// </summary>
	[ClassInterface(ClassInterfaceType.None)]
	public class DhAktieBestekregelGlobaleVoorwaarde : DhAktieObject
	{
		public DhAktieBestekregelGlobaleVoorwaarde()
		{
		}

		public override void Dump()
		{
			Console.Write("Object: ");
			Console.WriteLine("DhAktieBestekregelGlobaleVoorwaarde");
			base.Dump();
		}
	}

	#endregion
	#region DhAktieBestekregelsKnippen

	/// <summary>
	/// Like the actions after it that have no properties, this class adds nothing but a constructor
	/// and a Dump label, so its state is whatever DhAktieObject holds.
	/// </summary>
	[ClassInterface(ClassInterfaceType.None)]
	public class DhAktieBestekregelsKnippen : DhAktieObject
	{
		public DhAktieBestekregelsKnippen()
		{
		}

		public override void Dump()
		{
			Console.Write("Object: ");
			Console.WriteLine("DhAktieBestekregelsKnippen");
			base.Dump();
		}
	}

	#endregion
	#region DhAktieBestekregelsKopieren

		[ClassInterface(ClassInterfaceType.None)]
		public class DhAktieBestekregelsKopieren : DhAktieObject
		{
			public DhAktieBestekregelsKopieren()
			{
			}

			public override void Dump()
			{
				Console.Write("Object: ");
				Console.WriteLine("DhAktieBestekregelsKopieren");
				base.Dump();
			}
		}


	#endregion
	#region DhAktieBestekregelsPlakken

		[ClassInterface(ClassInterfaceType.None)]
		public class DhAktieBestekregelsPlakken : DhAktieObject
		{
			public DhAktieBestekregelsPlakken()
			{
			}

			public override void Dump()
			{
				Console.Write("Object: ");
				Console.WriteLine("DhAktieBestekregelsPlakken");
				base.Dump();
			}
		}

	#endregion
	#region DhAktieBestekregelsVerwijderen

		[ClassInterface(ClassInterfaceType.None)]
		public class DhAktieBestekregelsVerwijderen : DhAktieObject
		{
			public DhAktieBestekregelsVerwijderen()
			{
			}

			public override void Dump()
			{
				Console.Write("Object: ");
				Console.WriteLine("DhAktieBestekregelsVerwijderen");
				base.Dump();
			}
		}
	#endregion
	#region DhAktieBestekregelTekstBewerken

	[ClassInterface(ClassInterfaceType.None)]
	public class DhAktieBestekregelTekstBewerken : DhAktieObject
	{
		/// <summary>
		/// The two fields are set independently, so a caller can assign a Tekst without a
		/// HuidigeRegel, or the other way round.
		/// </summary>
		private DhBestekRegel mHuidigeRegel;
		/// <summary>
		/// Starts as an empty string, so Tekst returns "" rather than null if it is never assigned.
		/// Passing null to the setter still stores null.
		/// </summary>
		private string mTekst = "";

		public DhAktieBestekregelTekstBewerken()
		{
		}

		public override void Dump()
		{
			Console.Write("Object: ");
			Console.WriteLine("DhAktieBestekregelVoorwaarde");
			base.Dump();
		}

		//property
		public DhBestekRegel HuidigeRegel
		{
			get{return mHuidigeRegel;}
			set{mHuidigeRegel = value;}
		}
		public string Tekst
		{
			get{return mTekst;}
			set{mTekst = value;}
		}
	}

	#endregion
	#region DhAktieBestekregelVoorwaardeBewerken

	/// <summary>
	/// Has the same shape as the text-editing action above: a rule reference paired with a string,
	/// both exposed unchanged.
	/// </summary>
	[ClassInterface(ClassInterfaceType.None)]
	public class DhAktieBestekregelVoorwaardeBewerken : DhAktieObject
	{
		private DhBestekRegel mHuidigeRegel;
		/// <summary>
		/// Starts as "", so reading Voorwaarde before any assignment yields an empty string rather
		/// than null.
		/// </summary>
		private string mVoorwaarde = "";

		public DhAktieBestekregelVoorwaardeBewerken()
		{
		}

		public override void Dump()
		{
			Console.Write("Object: ");
			Console.WriteLine("DhAktieBestekregelVoorwaardeBewerken");
			base.Dump();
		}

		//property
		public DhBestekRegel HuidigeRegel
		{
			get{return mHuidigeRegel;}
			set{mHuidigeRegel = value;}
		}
		public string Voorwaarde
		{
			get{return mVoorwaarde;}
			set{mVoorwaarde = value;}
		}
	}

	#endregion
	#region DhAktieBestekspostInvoegen

		/// <summary>
		/// Every action from here on declares no fields; its Dump prints its fixed name and then
		/// defers to the base.
		/// </summary>
		[ClassInterface(ClassInterfaceType.None)]
		public class DhAktieBestekspostInvoegen : DhAktieObject
		{
			public DhAktieBestekspostInvoegen()
			{
			}

			public override void Dump()
			{
				Console.Write("Object: ");
				Console.WriteLine("DhAktieBestekspostInvoegen");
				base.Dump();
			}
		}
	#endregion
	#region DhAktieBouwdeelInvoegen

		[ClassInterface(ClassInterfaceType.None)]
		public class DhAktieBouwdeelInvoegen : DhAktieObject
		{
			public DhAktieBouwdeelInvoegen()
			{
			}

			public override void Dump()
			{
				Console.Write("Object: ");
				Console.WriteLine("DhAktieBouwdeelInvoegen");
				base.Dump();
			}
		}
	#endregion
	#region DhAktieChangeCell

		[ClassInterface(ClassInterfaceType.None)]
		public class DhAktieChangeCell : DhAktieObject
		{
			public DhAktieChangeCell()
			{
			}

			public override void Dump()
			{
				Console.Write("Object: ");
				Console.WriteLine("DhAktieChangeCell");
				base.Dump();
			}
		}
	#endregion
	#region DhAktieGroepInvoegen

		[ClassInterface(ClassInterfaceType.None)]
		public class DhAktieGroepInvoegen : DhAktieObject
		{
			public DhAktieGroepInvoegen()
			{
			}

			public override void Dump()
			{
				Console.Write("Object: ");
				Console.WriteLine("DhAktieGroepInvoegen");
				base.Dump();
			}
		}
	#endregion
	#region DhAktieGroepTussenvoegen

		[ClassInterface(ClassInterfaceType.None)]
		public class DhAktieGroepTussenvoegen : DhAktieObject
		{
			public DhAktieGroepTussenvoegen()
			{
			}

			public override void Dump()
			{
				Console.Write("Object: ");
				Console.WriteLine("DhAktieGroepTussenvoegen");
				base.Dump();
			}
		}

	#endregion
	#region DhAktieNotitieInvoegen

		[ClassInterface(ClassInterfaceType.None)]
		public class DhAktieNotitieInvoegen : DhAktieObject
		{
			public DhAktieNotitieInvoegen()
			{
			}

			public override void Dump()
			{
				Console.Write("Object: ");
				Console.WriteLine("DhAktieNotitieInvoegen");
				base.Dump();
			}
		}

	#endregion
	#region DhAktieGaNaar

		[ClassInterface(ClassInterfaceType.None)]
		public class DhAktieGaNaar : DhAktieObject
		{
			public DhAktieGaNaar()
			{
			}

			public override void Dump()
			{
				Console.Write("Object: ");
				Console.WriteLine("DhAktieGaNaar");
				base.Dump();
			}
		}

	#endregion
	#region DhAktieStandaardMaken

		[ClassInterface(ClassInterfaceType.None)]
		public class DhAktieStandaardMaken : DhAktieObject
		{
			public DhAktieStandaardMaken()
			{
			}

			public override void Dump()
			{
				Console.Write("Object: ");
				Console.WriteLine("DhAktieDhAktieStandaardMaken");
				base.Dump();
			}
		}

	#endregion
	#region DhAktieSchraptekstInvoegen

		/// <summary>
		/// The last action follows the same pattern: an empty constructor, and a Dump that writes
		/// the header line before calling base.Dump.
		/// </summary>
		[ClassInterface(ClassInterfaceType.None)]
		public class DhAktieSchraptekstInvoegen : DhAktieObject
		{
			public DhAktieSchraptekstInvoegen()
			{
			}

			public override void Dump()
			{
				Console.Write("Object: ");
				Console.WriteLine("DhAktieSchraptekstInvoegen");
				base.Dump();
			}
		}

	#endregion
	
}
