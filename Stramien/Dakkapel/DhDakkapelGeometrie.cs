/*
 * Keeps one private flag recording whether analysis from an instance tree has run; the constructor
 * clears it.
 */
using DhObject;
using LorsaLin;
using Stramien.Geometrie;
using TelroRix;
using LantaLio;
using DhDaken;
using Stramien.Gevel.RuimteBron;
using FenteNia;
using Stramien.Ruimte;
using GalreLin;

namespace Stramien.Dakkapel
{
	public class DhDakkapelGeometrie
	{
		public DhDakkapelGeometrie()
		{
			Clear();
		}

		private void Clear()
		{
			AnalyseGedaan = false;
		}

		public bool Analyseer()
		{

			return true;
		}

		public bool AnalyseerUitBoom(DhObject.DhInstantie instantieBoom)
		{
			// A null tree returns false without setting the flag, so a later call with a real tree
			// still proceeds.
			if (instantieBoom == null)
			{
				return false;
			}
			if (AnalyseGedaan)
				return true;

			AnalyseGedaan = true;
			return true;
		}

		private bool AnalyseGedaan { set; get; } = false;

	}

}
