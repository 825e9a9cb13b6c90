using LorsaLin;
using DhGeometrie;
using DhObject;
using FenteNia;
using GalreLin;
using Stramien.Gevel;

namespace Stramien.Indeling
{
	/// <summary>
	/// This class makes it possible to create the following construction parts:
	/// DhIndelingDeel
	/// </summary>
	public class DhConstructieDeelCreator : DhConstructieDeel
	{
		#region ----------------------------- static-members -----------------------------

		/// <summary>
		/// Shared by every call in the process; only floor-plan parts built here are ever added to
		/// it.
		/// </summary>
		private static DhConstructieDeelCache mConstructieDeelCache = new DhConstructieDeelCache();

		/// <summary>
		/// Constructs a construction part (gevel) from a InstantieProject or InstantieLib
		/// </summary>
		public new static DhConstructieDeel MaakConstructieDeel(DhInstantie Instantie, bool MetCache = true)
		{
			if(null == Instantie)
				return null;

			// The lookup runs even when MetCache is false, but its result is only returned if the
			// checks below pass.
			DhConstructieDeel constructieDeel = mConstructieDeelCache.FindInCache(Instantie);

			// Caching kan alleen als het component niet in een principe plattegrond zit (component), met uitzondering van VloerBegane en VloerVerdiepings bouwdelen, daar wil het Gevel deel ook gebruik van maken

			if (null != constructieDeel && MetCache && !Instantie.GeefDeelObjectIds().Contains(CONST.PrincipePlattegrond) && !Instantie.GeefDeelObjectIds().Contains(CONST.Vloer))
			{
				return constructieDeel;
			}

			DhBasisGuidLijst deelObjectIds = Instantie.GeefDeelObjectIds();
			// Gevel and Woningscheider take precedence: any instance holding either id goes
			// straight to the Gevel creator, whatever else it contains.
			if (!deelObjectIds.Contains(CONST.Gevel) && !deelObjectIds.Contains(CONST.Woningscheider))
			{
				if (deelObjectIds.Contains(CONST.Binnenwand))
				{
					constructieDeel = Stramien.Gevel.DhConstructieDeel.MaakConstructieDeel(Instantie);
				}
				else
					if (deelObjectIds.Contains(CONST.Dak))
					{
						constructieDeel = Stramien.Gevel.DhConstructieDeel.MaakConstructieDeel(Instantie);
					}
					else
						if (deelObjectIds.Contains(CONST.Balkon))
						{
							constructieDeel = Stramien.Gevel.DhConstructieDeel.MaakConstructieDeel(Instantie);
						}
						else
							if (deelObjectIds.Contains(CONST.PrincipePlattegrond))
							{
								constructieDeel = new DhIndelingDeel(Instantie);
								if (constructieDeel != null)
								{
									mConstructieDeelCache.AddToCache(Instantie, constructieDeel);
								}
							}
							else
								if (deelObjectIds.Contains(CONST.Vloer) ||
								    deelObjectIds.Contains(CONSO.VloerBeganeGrond) ||
								    deelObjectIds.Contains(CONSO.VloerVerdiepings) ||
								    deelObjectIds.Contains(CONSO.VloerKruipruimte) ||
								    deelObjectIds.Contains(CONST.PrincipePlattegrond))
								{
									constructieDeel = Stramien.Gevel.DhConstructieDeel.MaakConstructieDeel(Instantie);
								}
			}
			else
			{
				constructieDeel = Stramien.Gevel.DhConstructieDeel.MaakConstructieDeel(Instantie);
			}
			// Null when the instance holds none of the recognised ids.
			return constructieDeel;
		}

		/// <summary>
		/// Recipe handler: reads the instance variable, builds its part and writes the geometry to
		/// the output variable; the geometry stays null when no part can be made.
		/// </summary>
		internal static bool VoerUitStramienEvent(DhReRuntimeRecept RuntimeData)
		{
			DhGeGeometrie geo = null;
			DhConstructieDeel cd = MaakConstructieDeel(RuntimeData.Variabelen.GeefWaarde(DhReOperatieConstructieVlak.Instantie) as DhInstantie);
			if (null != cd)
			{
				geo = cd.Geometrie();
			}
			DhReVariabele uitvoerVariabele = RuntimeData.Variabelen[DhReOperatieConstructieVlak.DhgUit];
			if (null == uitvoerVariabele)
			{
				RuntimeData.Resultaat = new DhResultaat();
				RuntimeData.Resultaat.Resultaat = false;
				RuntimeData.Resultaat.Melding = DhReOperatieConstructieVlak.DhgUit + " variabele bestaat niet bij ConstructieVlak operatie";
				DhStackTrace.Pop(RuntimeData.Resultaat, null);
				return false;
			}
			// Fails when the output variable rejects the value's type.
			if (!uitvoerVariabele.ControleerEnZetWaarde(geo))
			{
				RuntimeData.Resultaat = new DhResultaat();
				RuntimeData.Resultaat.Resultaat = false;
				RuntimeData.Resultaat.Melding = "Variabele " + uitvoerVariabele.Naam + " krijgt een niet-compatibele waarde";
				DhStackTrace.Pop(RuntimeData.Resultaat, null);
				return false;
			}
			DhStackTrace.Pop(RuntimeData.Resultaat, null);
			return true;
		}
		#endregion

		#region ----------------------------- Constructor-Destructor Region -----------------------------
		/// <summary>
		/// protected constructor as only derived classes may instantiate a ConstructieDeelcreator
		/// </summary>
		protected DhConstructieDeelCreator()
		{
		}

		/// <summary>
		/// class constructor with the given construction part instantie
		/// </summary>
		/// <param name="teLezenInstantie">The construction part instantie used for the reading at initialise</param>
		protected DhConstructieDeelCreator(DhInstantie teLezenInstantie) :
			base(teLezenInstantie)
		{
			// nothing else to do
		}

		#endregion
	}
}
