/*
 * Holds one layout grid and offers actions on it. It can build a fixed test grid, set the grid's
 * length parameters, draw its grid lines, and draw its named constructions as filled rectangles in
 * a plan view. Each method reads or replaces the shared IndelingStramien field. MaakTestGrid swaps
 * in a new instance, so callers holding the old one no longer see later changes.
 */
using DhGeometrie;
using DhStramien;
using Stramien.Geometrie;
using System.Collections.Generic;

namespace Stramien.Indeling
{
	public class DhIndelingDeelStramien
	{
		public DhIndelingStramien IndelingStramien;

		public DhIndelingDeelStramien()
		{
			IndelingStramien = new DhIndelingStramien();
		}
		public DhIndelingDeelStramien(DhIndelingStramien indelingStramien)
		{
			this.IndelingStramien = indelingStramien;
		}

		/// <summary>
		/// Builds a 12 by 22 by 2 cell grid measuring 5500 by 11000 by 2600 with seven inner
		/// separators. Naam is not used.
		/// </summary>
		public DhIndelingStramien MaakTestGrid(string Naam = "")
		{
			IndelingStramien = new DhIndelingStramien();
			#region Cells maken
			IndelingStramien.BasisStramien.NX = 12;
			IndelingStramien.BasisStramien.NY = 22;
			IndelingStramien.BasisStramien.NZ = 2;
			var LengteX = 5500.0; var LengteY = 11000.0; var LengteZ = 2600.0;
			this.ZetStramienParameters(LengteX, LengteY, LengteZ);
			// Sizes are computed once without parameters. After the first Z size is bound to the
			// LengteZ parameter expression, they are recomputed with the parameters.
			IndelingStramien.BasisStramien.BerekenMaten(null);

			#region WandenEnVloeren
			// Van and Tot are grid point indexes, not millimetres.
			IndelingStramien.Plaatsingen1D.Add(new DhStramienPlaatsingInwendig { Van = new DhStramienPunt(0, 14, 0), Tot = new DhStramienPunt(5, 17, 1), Naam = "Scheider r1/r2" });
			IndelingStramien.Plaatsingen1D.Add(new DhStramienPlaatsingInwendig { Van = new DhStramienPunt(5, 14, 0), Tot = new DhStramienPunt(6, 14, 1), Naam = "Scheider r1/r2 2" });
			IndelingStramien.Plaatsingen1D.Add(new DhStramienPlaatsingInwendig { Van = new DhStramienPunt(6, 0, 0), Tot = new DhStramienPunt(6, 7, 1), Naam = "Scheider r1/r3" });
			IndelingStramien.Plaatsingen1D.Add(new DhStramienPlaatsingInwendig { Van = new DhStramienPunt(6, 7, 0), Tot = new DhStramienPunt(11, 7, 1), Naam = "Scheider r1/r3" });
			IndelingStramien.Plaatsingen1D.Add(new DhStramienPlaatsingInwendig { Van = new DhStramienPunt(9, 0, 0), Tot = new DhStramienPunt(9, 4, 1), Naam = "Scheider r1/r3" });
			IndelingStramien.Plaatsingen1D.Add(new DhStramienPlaatsingInwendig { Van = new DhStramienPunt(9, 3, 0), Tot = new DhStramienPunt(11, 3, 1), Naam = "Scheider r1/r3" });
			IndelingStramien.Plaatsingen1D.Add(new DhStramienPlaatsingInwendig { Van = new DhStramienPunt(9, 4, 0), Tot = new DhStramienPunt(11, 4, 1), Naam = "Scheider r1/r3" });
			#endregion

			DhStramienMaat m = new DhStramienMaat();
			m.Expressie = DhStramienParameter.StandaardParameterLengteZ;
			IndelingStramien.BasisStramien.MatenZ[0] = m;
			IndelingStramien.BasisStramien.BerekenMaten(IndelingStramien.BasisStramien.Parameters);
			#endregion
			return IndelingStramien;
		}

		#region Stramien Acties
		/// <summary>
		/// Each of the three length parameters is looked up by its standard name and created if it
		/// is missing. Its value is then overwritten, so repeated calls update the existing
		/// parameters instead of adding duplicates.
		/// </summary>
		public void ZetStramienParameters(double LengteX, double LengteY, double LengteZ)
		{
			var lpb = this.IndelingStramien.BasisStramien.Parameters[DhStramienParameter.StandaardParameterLengteX];
			if (lpb == null)
			{
				lpb = new DhStramienParameter(DhStramienParameter.StandaardParameterLengteX, LengteX);
				this.IndelingStramien.BasisStramien.Parameters.Add(lpb);
			}
			lpb.Waarde = LengteX;

			lpb = this.IndelingStramien.BasisStramien.Parameters[DhStramienParameter.StandaardParameterLengteY];
			if (lpb == null)
			{
				lpb = new DhStramienParameter(DhStramienParameter.StandaardParameterLengteY, LengteY);
				this.IndelingStramien.BasisStramien.Parameters.Add(lpb);
			}
			lpb.Waarde = LengteY;

			lpb = this.IndelingStramien.BasisStramien.Parameters[DhStramienParameter.StandaardParameterLengteZ];
			if (lpb == null)
			{
				lpb = new DhStramienParameter(DhStramienParameter.StandaardParameterLengteZ, LengteZ);
				this.IndelingStramien.BasisStramien.Parameters.Add(lpb);
			}
			lpb.Waarde = LengteZ;
		}

		/// <summary>
		/// Does nothing when no grid is set. This overload passes no 2D model to TekenGridLijnen.
		/// </summary>
		public void Teken(DhGeGeometrie GeoUit)
		{
			if (IndelingStramien != null)
			{
				var viz = new StramienVisualization3D(IndelingStramien.BasisStramien);
				viz.TekenGridLijnen(IndelingStramien.BasisStramien, GeoUit, null);
			}
		}
		public void Teken(DhGeGeometrie GeoUit, DhGe2DModel Model2D)
		{
			if (IndelingStramien != null)
			{
				var viz = new StramienVisualization3D(IndelingStramien.BasisStramien);
				viz.TekenGridLijnen(IndelingStramien.BasisStramien, GeoUit, Model2D);
			}
		}
		/// <summary>
		/// Skips construction groups named "&lt;leeg&gt;". Each call adds a new draw style to the
		/// 3D geometry's definitions, and every rectangle in PlanView points to that style by
		/// ObjectId.
		/// </summary>
		public void TekenConstructiesMetNaamMetDikte(DhGeGeometrie basis3DGeometrie, DhGe2DModel PlanView, double Dikte)
		{

			var sg = IndelingStramien.BasisStramien;

			var constructies = new List<DhStramienConstructie>();
			foreach (var cg in sg.ConstructieGroepen)
			{
				if (cg.Naam != "<leeg>")
				{
					constructies.AddRange(sg.GeefGroepConstructies(cg));
				}
			}

			#region Tekenstijl Ruimtes tekenen
			var schaalSetRuimteTekenstijl = new DhGeSchaalSet();
			schaalSetRuimteTekenstijl[4] = true;
			schaalSetRuimteTekenstijl[5] = true;
			schaalSetRuimteTekenstijl[6] = true;
			var SCHAALRUIMTES = GeefRuimteConstructieTekenStijl(schaalSetRuimteTekenstijl);
			basis3DGeometrie.AfbeeldDefinities.Add(SCHAALRUIMTES);
			#endregion

			#region Teken Constructies
			foreach (var cons in constructies)
			{
				var van = sg.GeefStramienPuntLokatie(cons.Van);
				var tot = sg.GeefStramienPuntLokatie(cons.Tot);
				var n = cons.Normaal;
				var b1 = new DhGePolylijn(new DhGePunt(van.x, van.y), new DhGePunt(tot.x, tot.y));
				var pp = new DhGePunten();

				// Normaal picks the offset axis: 0 widens along x, 1 widens along y. For example,
				// with Dikte 100, van (0,0), tot (1000,0) and Normaal 1, the outline is (0,-50),
				// (1000,-50), (1000,50), (0,50) and back to (0,-50).
				if (n == 0)
				{
					pp.Add(new DhGePunt(van.x - Dikte / 2, van.y));
					pp.Add(new DhGePunt(van.x - Dikte / 2, tot.y));
					pp.Add(new DhGePunt(tot.x + Dikte / 2, tot.y));
					pp.Add(new DhGePunt(van.x + Dikte / 2, van.y));
					pp.Add(new DhGePunt(van.x - Dikte / 2, van.y));
				}
				else if (n == 1)
				{
					pp.Add(new DhGePunt(van.x, van.y - Dikte / 2));
					pp.Add(new DhGePunt(tot.x, tot.y - Dikte / 2));
					pp.Add(new DhGePunt(tot.x, tot.y + Dikte / 2));
					pp.Add(new DhGePunt(van.x, van.y + Dikte / 2));
					pp.Add(new DhGePunt(van.x, van.y - Dikte / 2));
				}

				var element = new DhGe2DElement(new DhGeSchaalSet(true));
				var b2 = new DhGePolygoon(pp);
				b2.Sluit();
				var b3 = new DhGeOppervlak(b2);
				element.Oppervlak = b3;
				element.StijlObjectId = SCHAALRUIMTES.ObjectId;
				PlanView.Add(element);
			}
			#endregion
		}
		/// <summary>
		/// Fill and line use alpha 255, so opaque AliceBlue and DarkOliveGreen, both bound to the
		/// given scale set.
		/// </summary>
		public static DhGeTekenStijl GeefRuimteConstructieTekenStijl(DhGeSchaalSet SchaalSet)
		{
			var ts = new DhGeTekenStijl();

			//TekenStijl: Vlakstijl maken
			var vs = new DhGeVlakStijl();
			int waarde = (int)255;
			var sv = new DhGeVlakMassief(System.Drawing.Color.FromArgb(waarde, System.Drawing.Color.AliceBlue), SchaalSet);
			vs.Add(sv);
			ts.VlakStijl = vs;

			var ls = new DhGeLijnStijl();
			var sl = new DhGeSchaalLijnStijl(System.Drawing.Color.FromArgb(waarde, System.Drawing.Color.DarkOliveGreen), SchaalSet);
			ls.Add(sl);
			ts.LijnStijl = ls;

			return ts;
		}
		#endregion
	}
}
