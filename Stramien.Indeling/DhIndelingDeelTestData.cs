/*
 * Loads the "Algemeen_O.dhg" template from the Data\CAD folder as geometry for tests. Each read of
 * the property opens the file again.
 */
using DhDocument;
using DhGeometrie;
using System.IO;

namespace Stramien.Indeling
{
	public class DhIndelingDeelTestData
	{
		public DhIndelingDeelTestData()
		{
		}

		/// <summary>
		/// Returns null when the file is missing or reading fails.
		/// </summary>
		public static DhGeGeometrie GevelDeelSjabloon
		{
			get
			{
				//Lees sjabloon geometrie in
				DhGeGeometrie s_sjablg = null;
				var fullfilenaam = DhBestandsSysteem.GeefVolledigPad(Path.Combine(@"Data\CAD", "Algemeen_O.dhg"));
				if (File.Exists(fullfilenaam))
				{
					var docin = new DhGeDocument();
					docin.ForceerBestandsNaam(@"Data\cad\Algemeen_O.dhg");
					if (docin.Lezen().Resultaat)
					{
						s_sjablg = ((DhGeInhoud)docin.Inhoud).Container;
					}
				}

				return s_sjablg;
			}
		}
	}
}
