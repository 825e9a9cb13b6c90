/*
 * Provides a pooled solid-colour brush. Vul creates the GDI+ SolidBrush and records the
 * attributes, Match compares colours, and Dispose releases the brush.
 */
using System.Drawing;

namespace Afbeelden2D
{
	[System.Diagnostics.DebuggerDisplay("Kwast, Kleur={GDIBrush.Color}, Teller={Teller}")]
	internal class Kwast : Tekengerei<Kwast.Attributen>
	{
		public struct Attributen
		{
			public Color Kleur;
			public Attributen(Color Kleur)
			{
				this.Kleur = Kleur;
			}
		}

		#region Members

		private SolidBrush mGDIBrush;
		public SolidBrush GDIBrush { get { return mGDIBrush; } }

		#endregion

		#region Constructors and Destructors

		public Kwast() { }

		#endregion

		#region Tekengerei Members

		public override void Dispose()
		{
			if (mGDIBrush != null)
			{
				mGDIBrush.Dispose();
				mGDIBrush = null;
			}
		}

		public override void Vul(Kwast.Attributen Attributen)
		{
			mGDIBrush = new SolidBrush(Attributen.Kleur);
			mAttributen = Attributen;
		}

		public override bool Match(Kwast.Attributen Attributen)
		{
			if (mAttributen.HasValue)
			{
				Attributen lAttributen = mAttributen.Value;
				// Comparing ARGB values makes Color.Red match Color.FromArgb(255, 255, 0, 0),
				// which Color's own equality treats as different.
				return lAttributen.Kleur.ToArgb() == Attributen.Kleur.ToArgb();
			}
			return false;
		}

		#endregion
	}
}
