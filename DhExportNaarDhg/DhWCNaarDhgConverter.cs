/*
 * Turns Revit elements into Dh geometry in three ordered passes and collects every conversion
 * result in Resultaten. Family instances go first, then elements that are not family instances,
 * then grid elements, which are written into Geom.Model3D instead of DhElementen. Afterwards the
 * formulas on the model's parameter points are post-processed.
 */
using Autodesk.Revit.DB;
using LorsaLin;
using DhExportNaarDhg.SolidExport;
using DhGeometrie;
using DhGeometrieBewerkingen;
using DhRevitDBBCommon.Materialen;
using System;
using System.Collections.Generic;
using System.Linq;
using View = Autodesk.Revit.DB.View;

namespace DhExportNaarDhg
{
	public class DhWCNaarDhgConverter
	{
		public DhResultaten Resultaten = new DhResultaten();

		public DhWCNaarDhgConverter()
		{
		}

		/// <summary>
		/// Exceptions in the first two passes are caught per element, so one failing element does
		/// not stop the rest. The grid pass has no catch, so an exception there ends the call
		/// before the post-processing runs.
		/// </summary>
		public void WCNaarDhg(Document doc, ICollection<Element> Elements, ICollection<Element> StramienElementen, DhGeGeometrie Geom, DhGeElementen DhElementen, string ProjModModel = null)
		{
			DhWCElementNaarDhg DhgConvert = new DhWCElementNaarDhg();
			foreach (Element element in Elements)
			{
				try
				{
					if ((
						element is FamilyInstance 
						&& !DhWCSpeciaalElementNaarDhg.IsSpeciaalWCElement(element)) 
						&& !(element is Grid)
                        && !(DhWCMaatDrager.IsWCMaatDrager(element))
						&& !(element is Area))
					{
						Resultaten.Add(DhgConvert.ElementNaarDhg(doc, element, Geom, DhElementen, ProjModModel));
					}
				}
				catch
				{
				}
			}

            foreach (Element element in Elements)
			{
				try
				{
					// Every family instance is skipped here, including those the first pass
					// rejected through its IsSpeciaalWCElement or IsWCMaatDrager checks.
					if ((!(element is FamilyInstance) && !(element is Grid)) && !(element is Area))
					{
						Resultaten.Add(DhgConvert.ElementNaarDhg(doc, element, Geom, DhElementen, ProjModModel));
					}
				}
				catch (Exception)
				{
				}
			}
			
			foreach (Element stramienElement in StramienElementen)
			{
				Resultaten.Add(DhgConvert.ElementNaarDhg(doc, stramienElement, Geom, Geom.Model3D, ProjModModel));
			}
			NabewerkingElementenModel(Geom, Geom.Parameters);
		}

		private static void NabewerkingElementenModel(DhGeGeometrie Geom, DhGeParameters DhParameters)
		{
			// ToList takes a snapshot, so changes to Model3D during post-processing do not alter
			// which points are visited.
			List<DhGeParameterPunt> list = Geom.Model3D.OfType<DhGeParameterPunt>().ToList();
			foreach (DhGeParameterPunt DhGeParameterPunt in list)
			{
				DhWCParameterPuntenUtils.NabewerkingFormules(Geom, null, DhGeParameterPunt, DhParameters);
			}
		}
	}
}
