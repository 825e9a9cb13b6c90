using System;
using DhGeometrie;

namespace FenleRex
{
	/// <summary>
	/// Definieert de gebeurtenisdata van een <see cref="CadControl.SchaalVeranderd"/>-gebeurtenis.
	/// </summary>
	/// <seealso cref="CadControl.SchaalVeranderd"/>
	public class SchaalVeranderdEventArgs
	{
		/// <summary>
		/// Bevat een geheel getal tussen 0 en <see cref="DhGeSchaalSet.MaxAantal"/> om de schaal aan te duiden.
		/// </summary>
		private int mSchaal;

		/// <summary>
		/// Bevat een geheel getal tussen 0 en <see cref="DhGeSchaalSet.MaxAantal"/> om de schaal aan te duiden.
		/// </summary>
		public int Schaal
		{
			get { return mSchaal; }
		}

		/// <summary>
		/// Initialiseert een nieuwe instantie van de klasse <see cref="SchaalVeranderdEventArgs"/>
		/// op basis van de opgegeven argumenten.
		/// </summary>
		/// <param name="Schaal">Bevat een geheel getal tussen 0 en <see cref="DhGeSchaalSet.MaxAantal"/> om de schaal aan te duiden.</param>
		/// <exception cref="ArgumentException"><paramref name="Schaal"/> als waarde staat buiten de mogelijke waarden (0..<see cref="DhGeSchaalSet.MaxAantal"/>).</exception>
		public SchaalVeranderdEventArgs(int Schaal)
		{
			// Valid values run from 0 through MaxAantal - 1; for example, with a MaxAantal of 10,
			// 9 is accepted and 10 throws.
			if (Schaal < 0 || Schaal > DhGeSchaalSet.MaxAantal - 1)
			{
				throw new ArgumentException("Schaal buiten bereik.");
			}
			mSchaal = Schaal;
		}
	}
}
