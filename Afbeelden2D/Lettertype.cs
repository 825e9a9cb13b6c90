/*
 * Provides a pooled GDI+ font built from name, size and style. Vul tries to create the Font. On
 * failure it reports through the debug helper and leaves the attributes unset, so IsEmpty stays
 * true and Etui does not pool it. Match requires all three fields to be equal.
 */
using System;
using System.Drawing;
using EvviFen;

namespace Afbeelden2D
{
	[System.Diagnostics.DebuggerDisplay("Lettertype, Naam={GDIFont.Name}, Grootte={GDIFont.SizeInPoints}, Opmaak={GDIFont.Style}, Teller={Teller}")]
	internal class Lettertype : Tekengerei<Lettertype.Attributen>
	{
		public struct Attributen
		{
			public string Naam;
			public float Grootte;
			public FontStyle Opmaak;

			public Attributen(string Naam, float Grootte, FontStyle Opmaak)
			{
				this.Naam = Naam;
				this.Grootte = Grootte;
				this.Opmaak = Opmaak;
			}
			public Attributen(string Naam, float Grootte) : this(Naam, Grootte, FontStyle.Regular) { }
			/// <summary>
			/// Without a size, 12 is used.
			/// </summary>
			public Attributen(string Naam, FontStyle Opmaak) : this(Naam, 12f, Opmaak) { }
		}

		#region Members

		private Font mGDIFont;
		public Font GDIFont { get { return mGDIFont; } }

		#endregion

		#region Constructors and Destructors

		public Lettertype() { }

		#endregion

		#region Tekengerei Members

		public override void Dispose()
		{
			if (mGDIFont != null)
			{
				mGDIFont.Dispose();
				mGDIFont = null;
			}
		}

		public override void Vul(Lettertype.Attributen Attributen)
		{
			Font lFont;

			try
			{
				lFont = new Font(Attributen.Naam, Attributen.Grootte, Attributen.Opmaak);
			}
			catch (Exception ex)
			{
				FenleRex.Debug.Fail(string.Format("Fout bij maken van font \"{0}\".", Attributen.Naam), ex.Message);
				// Returning before mAttributen is set keeps the tool empty.
				return;
			}
			mGDIFont = lFont;
			mAttributen = Attributen;
		}

		public override bool Match(Lettertype.Attributen Attributen)
		{
			if (mAttributen.HasValue)
			{
				Lettertype.Attributen lAttributen = mAttributen.Value;
				// Size uses exact float equality, so 12f and 12.0001f produce separate pooled
				// fonts.
				return lAttributen.Naam == Attributen.Naam && lAttributen.Grootte == Attributen.Grootte && lAttributen.Opmaak == Attributen.Opmaak;
			}
			else
				return false;
		}

		#endregion
	}
}
