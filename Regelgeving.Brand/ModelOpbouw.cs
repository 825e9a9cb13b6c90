using System;
using System.Collections.Generic;
using System.Linq;
using LorsaLin;
using DorviNo;
using DhGebouwModel;
using DhGeometrie;

namespace Regelgeving.Brand
{
	/// <summary>
	/// De ModelOpbouw klasse verzorgt de opbouw van een specifiek model en biedt de mogelijkheden voor het vullen van de gebouwmodellen.
	/// </summary>
	public class ModelOpbouw : Regelgeving.ModelOpbouw
	{
		#region klassevariabelen
		/// <summary>
		/// Relation names used to link an escape door to its room; the same string must be used
		/// when linking, when querying and in IsVluchtdeur, or doors linked one way are not found
		/// the other way.
		/// </summary>
		private const string cRelatieVluchtdeurRuimte = "vluchtdeur van ruimte";
		private const string cRelatieVluchtdeurSubBC = "vluchtdeur van subbc";
		private const string cRelatieVluchtdeurBSubBC = "vluchtdeur van beschermd subbc";
        #endregion

        #region constructors
		/// <summary>
		/// leeg model
		/// </summary>
        public ModelOpbouw()
		{
			Gebouwmodel = null;
        }

		/// <summary>
		/// gebruik bestaand model
		/// </summary>
        public ModelOpbouw(DhGebouwModel.DhGebouwModel Model)
		{
			Gebouwmodel = Model;
        }

        #endregion

        #region overridden opbouwfuncties
		/// <summary>
		/// koppel instantie met elkaar
		/// </summary>
		/// <param name="parentId"> ouder id</param>
		/// <param name="childId"> kind id</param>
        public bool KoppelInstantiesSubBC(Guid parentId, Guid childId)
		{
			bool result = false;
            DhDbKlasseEnum parentType = Gebouwmodel.GeefInstantieType(parentId);
			DhDbKlasseEnum childType = Gebouwmodel.GeefInstantieType(childId);

			// The instance types are read before the try, so a failure in GeefInstantieType is not
			// turned into false here; only linking failures are.
			try
			{
				if (parentType == DhDbKlasseEnum.RU && childType == DhDbKlasseEnum.BD)
				{
					// A door of a room inside a sub fire compartment gets the sub-compartment
					// relation instead of the room relation, so GeefVluchtdeurenSubBC finds it
					// later.
					if (LigtInSubbrandcompartiment(parentId))
					{
						Gebouwmodel.KoppelBouwdeel(childId, cRelatieVluchtdeurSubBC, parentId);
						result = true;
					}
					else
					{
						result = KoppelInstanties(parentId, childId);
					}
				}
				else
				{
					result = KoppelInstanties(parentId, childId);
				}
			}
			catch
			{
				result = false;
			}
			return result;
        }

        /// <summary>
        /// koppel instantie met elkaar
        /// </summary>
        /// <param name="parentId"> ouder id</param>
        /// <param name="childId"> kind id</param>
        public bool KoppelInstantiesRuimte(Guid parentId, Guid childId)
        {
            bool result = false;
            DhDbKlasseEnum parentType = Gebouwmodel.GeefInstantieType(parentId);
            DhDbKlasseEnum childType = Gebouwmodel.GeefInstantieType(childId);

            try
            {
                // Unlike KoppelInstantiesSubBC, a room-door pair here always gets the plain room
                // relation, whatever compartment the room lies in.
                if (parentType == DhDbKlasseEnum.RU && childType == DhDbKlasseEnum.BD)
                {
                    Gebouwmodel.KoppelBouwdeel(childId, cRelatieVluchtdeurRuimte, parentId);
                    result = true;
                }
                else
                {
                    result = KoppelInstanties(parentId, childId);
                }
            }
            catch
            {
                result = false;
            }
            return result;
        }


        /// <summary>
        /// Geeft alle ruimtes van een compartiment terug. Het kan zijn dat er ook ruimtegroepen tussen zitten.
        /// Deze worden alleen gebruikt om sibs te vinden die horen bij het compartiment
        /// </summary>
        public LorsaLin.DhBasisGuidLijst GeefCompartimentRuimtes(Guid CompartimentId)
        {
            LorsaLin.DhBasisGuidLijst lijstGroepTotRuimtes = new LorsaLin.DhBasisGuidLijst();
            LorsaLin.DhBasisGuidLijst metAlleRuimteGroepTotRuimtes = Gebouwmodel.GeefRuimtegroepRuimtes(CompartimentId);
            for (int i = 0; i < metAlleRuimteGroepTotRuimtes.Count; i++)
            {
                if (RegelgevingDataExtractor.IsRuimte(Gebouwmodel, metAlleRuimteGroepTotRuimtes[i]))
                {
                    lijstGroepTotRuimtes.Add(metAlleRuimteGroepTotRuimtes[i]);
                }
            }
            return lijstGroepTotRuimtes;
        }

		/// <summary>
		/// Geeft de vluchtdeur van het Subcompartiment
        /// Als de ruimtegroep bestaat uit subruimtegroepen dan moeten deze worden uitgepluisd om te kijken
        /// In welke groepen deze ruimtes zitten en daarvoor moeten de vluchtdeuren gehaald worden
		/// </summary>
        public DhBasisGuidLijst GeefVluchtdeurenSubBC(Guid SubBCId, string RelatieNaam = cRelatieVluchtdeurSubBC)
        {
            DhBasisGuidLijst vluchtdeuren = new DhBasisGuidLijst();

            //In deze ruimtegroep kunnen sub ruimtegroepen zitten
            DhBasisGuidLijst ruimtegroepruimtes = GeefCompartimentRuimtes(SubBCId);
           
            // A door shared by two rooms of the compartment is reported once, at its first
            // occurrence.
            for (int i = 0; i < ruimtegroepruimtes.Count; i++)
            {
               
                DhBasisGuidLijst vluchtdeurenRuimte = Gebouwmodel.GeefRuimteConstructieGatKnooplijnBouwdelen(ruimtegroepruimtes[i], RelatieNaam);
                for (int j = 0; j < vluchtdeurenRuimte.Count; j++)
                {
                    if (!vluchtdeuren.Contains(vluchtdeurenRuimte[j]))
                    {
                        vluchtdeuren.Add(vluchtdeurenRuimte[j]);
                    }
                }
            }

            return vluchtdeuren;
        }


        /// <summary>
        /// Geeft de vluchtdeur van het BeschermdeSubCompartiment
        /// Als de ruimtegroep bestaat uit subruimtegroepen dan moeten deze worden uitgepluisd om te kijken
        /// In welke groepen deze ruimtes zitten en daarvoor moeten de vluchtdeuren gehaald worden
        /// </summary>
        public DhBasisGuidLijst GeefVluchtdeurenBSubBC(Guid BSubBCId)
        {
            return GeefVluchtdeurenSubBC(BSubBCId, cRelatieVluchtdeurBSubBC); 
        }

        /// <summary>
		/// Geeft de vluchtdeur van het Subcompartiment met de vloerhoogte
        /// Als de ruimtegroep bestaat uit subruimtegroepen dan moeten deze worden uitgepluisd om te kijken
        /// In welke groepen deze ruimtes zitten en daarvoor moeten de vluchtdeuren gehaald worden
		/// </summary>
        public DhBasisGuidLijst GeefVluchtdeurenSubBC(Guid SubBCId, out List<double> Vloerhoogtes, string RelatieNaam = cRelatieVluchtdeurSubBC)
        {
            DhBasisGuidLijst vluchtdeuren = new DhBasisGuidLijst();
            Vloerhoogtes = new List<double>();

            //In deze ruimtegroep kunnen sub ruimtegroepen zitten
            DhBasisGuidLijst ruimtegroepruimtes = GeefCompartimentRuimtes(SubBCId);
            
            for (int i = 0; i < ruimtegroepruimtes.Count; i++)
            {
                // Stays 0.0 when the room has no readable floor height.
                double vloerhoogte = 0.0;
                RegelgevingDataExtractor.GeefAfstandInMeter(Gebouwmodel, ruimtegroepruimtes[i], "vloerhoogte t.o.v. meetniveau", out vloerhoogte);
                
                DhBasisGuidLijst vluchtdeurenRuimte = Gebouwmodel.GeefRuimteConstructieGatKnooplijnBouwdelen(ruimtegroepruimtes[i], RelatieNaam);
                for (int j = 0; j < vluchtdeurenRuimte.Count; j++)
                {
                    vluchtdeuren.Add(vluchtdeurenRuimte[j]);
                    Vloerhoogtes.Add(vloerhoogte);
                }
            }

            return vluchtdeuren;
        }
    

        /// <summary>
        /// Geeft de vluchtdeur van het  BSubCompartiment met de vloerhoogte
        /// Als de ruimtegroep bestaat uit subruimtegroepen dan moeten deze worden uitgepluisd om te kijken
        /// In welke groepen deze ruimtes zitten en daarvoor moeten de vluchtdeuren gehaald worden
        /// </summary>
        public DhBasisGuidLijst GeefVluchtdeurenBSubBC(Guid BSubBCId, out List<double> Vloerhoogtes)
        {
            // The assignment is overwritten by the called overload.
            Vloerhoogtes = new List<double>();
            return GeefVluchtdeurenSubBC(BSubBCId, out Vloerhoogtes,cRelatieVluchtdeurBSubBC);
        }

        /// <summary>
		/// Geeft de vluchtdeur van een ruimte
		/// </summary>
		public DhBasisGuidLijst GeefVluchtdeurenRuimte(Guid RuimteId)
		{
			return Gebouwmodel.GeefRuimteConstructieGatKnooplijnBouwdelen(RuimteId, cRelatieVluchtdeurRuimte);
		}

        /// <summary>
        /// geeft aan of een instantie een bepalend element voor de opbouw is.
        /// Hierdoor wordt bepaald of een object moet worden afgeschermd bij het importeren in pdf's.
        /// Als eronder te kijken valt kunnen bepaalde objecten juist beter niet worden afgeschermd
        /// </summary>
        public override bool IsBepalend(Guid InstantieId)
        {
            if (RegelgevingDataExtractor.IsGebruiksfunctie(Gebouwmodel, InstantieId))
            {
                return false;
            }
            else if (RegelgevingDataExtractor.IsVerblijfsgebied(Gebouwmodel, InstantieId) || 
                     RegelgevingDataExtractor.IsRestgebied(Gebouwmodel, InstantieId))
            {
                return true;
            }
			else if (RegelgevingDataExtractor.IsVluchtroute(Gebouwmodel, InstantieId))
			{
				return true;
			}
			else if (RegelgevingDataExtractor.IsVerkeersruimte(Gebouwmodel, InstantieId))
			{
				return true;
			}
			else if (RegelgevingDataExtractor.IsKozijn(Gebouwmodel, InstantieId) ||
					 RegelgevingDataExtractor.IsBinnendeurKozijn(Gebouwmodel, InstantieId))
			{
				// Frames count only when they are an escape door; other frames are not decisive
				// and skip the property check below.
				return IsVluchtdeur(InstantieId);
			}
			else if (GeefRelevanteEigenschappen(InstantieId).Count > 0)
			{
				return true;
			}
			return false;
        }

		/// <summary>
		/// Is dit een deur die via één van de drie vluchtdeurrelaties aan een ruimte is gekoppeld?
		/// </summary>
		private bool IsVluchtdeur(Guid InstantieId)
		{
			int relatieCount = 0;

			// Only building parts (a door is one) can count; any other type yields false.
			if (Gebouwmodel.GeefInstantieType(InstantieId) == DhDbKlasseEnum.BD)
			{
				relatieCount += Gebouwmodel.GeefBouwdeelRuimtes(InstantieId, cRelatieVluchtdeurRuimte).Count;
				relatieCount += Gebouwmodel.GeefBouwdeelRuimtes(InstantieId, cRelatieVluchtdeurSubBC).Count;
				relatieCount += Gebouwmodel.GeefBouwdeelRuimtes(InstantieId, cRelatieVluchtdeurBSubBC).Count;
			}


			return relatieCount > 0;
		}

        /// <summary>
        /// geeft een lijst van ondersteunde eigenschappen van het element
        /// </summary>
        public override List<string> GeefRelevanteEigenschappen(Guid InstantieId)
        {
            // Empty list when the element type has none; IsBepalend treats a non-empty list as
            // decisive. Branches are exclusive, so the first matching type decides the list.
            List<string> rel = new List<string>();

            if (RegelgevingDataExtractor.IsGBO(Gebouwmodel, InstantieId))
            {
                rel.Add("vloeroppervlakte");
            }
            else if(RegelgevingDataExtractor.IsBrandcompartiment(Gebouwmodel, InstantieId) ||
                    RegelgevingDataExtractor.IsSubBrandcompartiment(Gebouwmodel, InstantieId) ||
					RegelgevingDataExtractor.IsBeschermdSubBrandcompartiment(Gebouwmodel, InstantieId))
            {
                rel.Add("gebruiksoppervlakte");
                rel.Add("aantal personen");
            }
            else if (RegelgevingDataExtractor.IsVerblijfsruimte(Gebouwmodel, InstantieId))
            {
                rel.Add("bouwbesluit oppervlakte");
                rel.Add("aantal personen");
            }
			else if (RegelgevingDataExtractor.IsVluchtrouteSubBrandcompartiment(Gebouwmodel, InstantieId))
			{
				rel.Add("loopafstand");
			}
			else if (RegelgevingDataExtractor.IsLoopafstandGecorrigeerd(Gebouwmodel, InstantieId))
			{
				rel.Add("afstand");
			}
			else if (RegelgevingDataExtractor.IsLoopafstandWerkelijk(Gebouwmodel, InstantieId))
			{
				rel.Add("afstand gecorrigeerd");
			}

            return rel;
        }

		/// <summary>
		/// Opbouw hulp op het moment dat de toets niet digitaal kan
		/// </summary>
		public override void GeefMogelijkeOpbouw(DhBouwbesluitBerekeningType toets, Guid InstantieId, out string[,] OpbouwZelfdeNivo, out string[,] OpbouwOnderNivo)
		{
			// Both outputs are assigned first because C# requires out parameters to be set; the
			// base call then fills them.
			OpbouwOnderNivo = null;
			OpbouwZelfdeNivo = null;
			base.GeefMogelijkeOpbouw(toets, InstantieId, out OpbouwZelfdeNivo, out OpbouwOnderNivo);


			// For rooms the base result for the lower level is replaced entirely; the same level
			// keeps what the base gave.
			if (RegelgevingDataExtractor.IsRuimte(Gebouwmodel, InstantieId))
			{
				// 15 rows of two columns: column 0 is the build-up key, column 1 the label shown.
				// Growing the list needs the array size changed too.
				OpbouwOnderNivo = new string[15, 2];

				#region hulpvelden
				OpbouwOnderNivo[0, 0] = "Belemmering";
				OpbouwOnderNivo[0, 1] = "Belemmering";

				OpbouwOnderNivo[1, 0] = "Overstek";
				OpbouwOnderNivo[1, 1] = "Overstek";

				OpbouwOnderNivo[2, 0] = "Rekenconstructie";
				OpbouwOnderNivo[2, 1] = "Rekenconstructie";

				// Rows "-" appear to act as separators between groups of options.
				OpbouwOnderNivo[3, 0] = "-";
				OpbouwOnderNivo[3, 1] = "-";

				OpbouwOnderNivo[4, 0] = "Kozijn";
				OpbouwOnderNivo[4, 1] = "Kozijn";

				OpbouwOnderNivo[5, 0] = "bouwobjecttype:Bouwdeel|Opbouw:schil|Soort:begane grondvloer|Patroon:lagen stapelen|Kenmerk:Rc=variabel|Merk serie:";
				OpbouwOnderNivo[5, 1] = "Begane grondvloer";

				OpbouwOnderNivo[6, 0] = "bouwobjecttype:Bouwdeel|Opbouw:schil|Soort:binnenwand|Patroon:lagen stapelen|Kenmerk:Rc=variabel|Merk serie:";
				OpbouwOnderNivo[6, 1] = "Binnenwand";

				OpbouwOnderNivo[7, 0] = "bouwobjecttype:Bouwdeel|Opbouw:schil|Soort:buitenwand|Patroon:lagen stapelen|Kenmerk:Rc=variabel|Merk serie:";
				OpbouwOnderNivo[7, 1] = "Buitenwand";

				OpbouwOnderNivo[8, 0] = "bouwobjecttype:Bouwdeel|Opbouw:schil|Soort:dak|Patroon:lagen stapelen|Kenmerk:Rc=variabel|Merk serie:";
				OpbouwOnderNivo[8, 1] = "Dak";

				OpbouwOnderNivo[9, 0] = "bouwobjecttype:Bouwdeel|Opbouw:schil|Soort:verdiepingsvloer|Patroon:lagen stapelen|Kenmerk:Rc=variabel|Merk serie:";
				OpbouwOnderNivo[9, 1] = "Verdiepingsvloer";

				OpbouwOnderNivo[10, 0] = "-";
				OpbouwOnderNivo[10, 1] = "-";

				OpbouwOnderNivo[11, 0] = "bouwobjecttype:Onderdeel|Soort:brandslanghaspel|Opbouw:symboolweergave|Patroon:muurmontage|Merk serie:|Kenmerk:15m";
				OpbouwOnderNivo[11, 1] = "Brandslanghaspel 15m";

				OpbouwOnderNivo[12, 0] = "bouwobjecttype:Onderdeel|Soort:brandslanghaspel|Opbouw:symboolweergave|Patroon:muurmontage|Merk serie:|Kenmerk:20m";
				OpbouwOnderNivo[12, 1] = "Brandslanghaspel 20m";

				OpbouwOnderNivo[13, 0] = "bouwobjecttype:Onderdeel|Soort:brandslanghaspel|Opbouw:symboolweergave|Patroon:muurmontage|Merk serie:|Kenmerk:25m";
				OpbouwOnderNivo[13, 1] = "Brandslanghaspel 25m";

				OpbouwOnderNivo[14, 0] = "bouwobjecttype:Onderdeel|Soort:brandslanghaspel|Opbouw:symboolweergave|Patroon:muurmontage|Merk serie:|Kenmerk:30m";
				OpbouwOnderNivo[14, 1] = "Brandslanghaspel 30m";
				#endregion
			}
		}
		#endregion

		#region private helperfuncties
		/// <summary>
		/// Ligt deze ruimte in een subbrandcompartiment?
		/// </summary>
		private bool LigtInSubbrandcompartiment(Guid RuimteId)
		{
			// Searches up to three levels above the room: its groups, their parent groups, and
			// those groups' parents. A sub compartment higher up is not found. Loops stop at the
			// first hit.
			bool subbrandCompGevonden = false;
			LorsaLin.DhBasisGuidLijst lijstRuimteGroepen = Gebouwmodel.GeefRuimteRuimtegroepen(RuimteId);
			for (int i = 0; i < lijstRuimteGroepen.Count && !subbrandCompGevonden; i++)
			{
				subbrandCompGevonden = RegelgevingDataExtractor.IsSubBrandcompartiment(Gebouwmodel, lijstRuimteGroepen[i]);
				LorsaLin.DhBasisGuidLijst lijstSubRuimteGroepen = Gebouwmodel.GeefSubRuimtegroepRuimtegroepen(lijstRuimteGroepen[i]);
				for (int k = 0; k < lijstSubRuimteGroepen.Count && !subbrandCompGevonden; k++)
				{
					subbrandCompGevonden = RegelgevingDataExtractor.IsSubBrandcompartiment(Gebouwmodel, lijstSubRuimteGroepen[k]);
					if (!subbrandCompGevonden)
					{
						LorsaLin.DhBasisGuidLijst lijstBeschRuimteGroepen = Gebouwmodel.GeefSubRuimtegroepRuimtegroepen(lijstSubRuimteGroepen[k]);
						for (int o = 0; o < lijstBeschRuimteGroepen.Count && !subbrandCompGevonden; o++)
						{
							subbrandCompGevonden = RegelgevingDataExtractor.IsSubBrandcompartiment(Gebouwmodel, lijstBeschRuimteGroepen[o]);
						}
					}

				}
			}

			return subbrandCompGevonden;
		}
		#endregion
	}
}
