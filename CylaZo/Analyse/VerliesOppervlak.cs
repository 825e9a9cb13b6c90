using DhGeometrie;

namespace CylaZo.Analyse
{
	/// <summary>
	/// A surface of a room, marked whether heat is lost through it.
	/// </summary>
	public class VerliesOppervlak
	{
		public VerliesOppervlak(DhGeOppervlak surface, bool isVerlies)
		{
			Surface = surface;
			IsVerlies = isVerlies;
		}

		public DhGeOppervlak Surface { get; }

		public bool IsVerlies { get; }
	}
}
