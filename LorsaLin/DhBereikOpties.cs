using System;
using System.Runtime.InteropServices;

namespace LorsaLin
{
	/// <summary>
	/// De bereikopties, een per kategorie (zie DhGlobaleInstellingen).
	/// </summary>
	[Guid("F7C2D9C1-2D5D-4314-BAFF-B3FC88344B59"), ClassInterface(ClassInterfaceType.None)]
	public class DhBereikOpties : DhBasisObjectenLijst
	{
		#region constructors

		public DhBereikOpties()
		{
		}

		#endregion

		/// <summary>
		/// Voegt een optie toe aan het eind van de lijst.
		/// </summary>
		new public int Add(DhBereikOptie Optie)
		{
			return(base.Add(Optie));
		}

		/// <summary>
		/// De (eerste) optie van Kategorie; null als die er niet is.
		/// </summary>
		public DhBereikOptie this[eBereikKategorie Kategorie]
		{
			get
			{
				foreach(DhBereikOptie Optie in this)
				{
					if(Optie.Kategorie == Kategorie)
					{
						return(Optie);
					}
				}
				return(null);
			}
		}
	}
}
