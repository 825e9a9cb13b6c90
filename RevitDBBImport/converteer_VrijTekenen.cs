/*
 * Before an imported object is placed in Revit, this code asks how to place it and rewrites the
 * conversion settings to match. There are two flows: free-drawn objects
 * (ToonDialoogVrijTekenenPlaatsingen) and linear objects (ToonDialoogLijnvormigePlaatsingen). Both
 * check ToonDialoogVariantPlaatsingen so the dialog appears at most once; later calls get the
 * cached DialoogVariantPlaatsingenResult. The linear flow loads a semicolon-separated mapping list
 * into two dictionaries on first use. It takes two button labels and a category marker from
 * GeefLijnvormigePlaatsing, and GeefPlaatsOptie turns that marker into the preselected option.
 * After a choice, shared state on the instance is overwritten so later conversion steps see the
 * new placement: ConversieFunctie, Bericht.RevitCategory, Bericht.PlaatsingsActie, the IFC class
 * and the family naming.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.UI;
using Autodesk.Revit.DB;
using RevitDBBImport.Converteer;
using AlroVik;
using DhGeometrie;
using DhGeometrieBewerkingen;
using DhRevitDBBCommon.Family;

namespace RevitDBBImport
{
	public partial class converteer
	{
		/// <summary>
		/// Maps a category marker to the option preselected in the linear-placement dialog. Both
		/// the string switch and Contains are case-sensitive. A null or unknown kenmerk falls
		/// through to Profiel. kenmerk2 is only read for "generic", and must then be non-null.
		/// </summary>
		private RevitDBBImport.Converteer.PlaatsOptiesVoorkeuzen GeefPlaatsOptie(string kenmerk, string kenmerk2)
		{
			switch (kenmerk)
			{
				case "generic":
					// Substring tests run in this fixed order and the first hit wins. For example,
					// a kenmerk2 of "goot raamdorpel" yields Raamdorpel, because "raamdorp" is
					// tested before "goot". A generic kind with no hit becomes Profiel.
					if (kenmerk2.Contains("raamdorp"))
						return PlaatsOptiesVoorkeuzen.Raamdorpel;
					else if (kenmerk2.Contains("boeibo"))
						return PlaatsOptiesVoorkeuzen.Boeiboord;
					else if (kenmerk2.Contains("plint"))
						return PlaatsOptiesVoorkeuzen.Plint;
					else if (kenmerk2.Contains("goot"))
						return PlaatsOptiesVoorkeuzen.Goot;
					else if (kenmerk2.Contains("leunin"))
						return PlaatsOptiesVoorkeuzen.Railing;
					else if (kenmerk2.Contains("stijl"))
						return PlaatsOptiesVoorkeuzen.Kozijnstijl;
					else if (kenmerk2.Contains("vloerrand"))
						return PlaatsOptiesVoorkeuzen.Vloerrand;
					else
						return PlaatsOptiesVoorkeuzen.Profiel;

				case "structuralframing":
					return PlaatsOptiesVoorkeuzen.Balk;

				case "wallsweep":
					return PlaatsOptiesVoorkeuzen.Plint;

				case "fascia":
					return PlaatsOptiesVoorkeuzen.Boeiboord;

				case "gutter":
					return PlaatsOptiesVoorkeuzen.Goot;

				case "mullion":
					return PlaatsOptiesVoorkeuzen.Kozijnstijl;

				case "railing":
					return PlaatsOptiesVoorkeuzen.Railing;

				case "slabedge":
					return PlaatsOptiesVoorkeuzen.Vloerrand;
			}

			// Reached for any kenmerk not listed above, including null.
			return PlaatsOptiesVoorkeuzen.Profiel;
		}

		/// <summary>
		/// Fills the two linear-placement dictionaries from the mapping list. Blank lines and lines
		/// starting with "//" are skipped. Each other line is split on ';': column 0 is the key,
		/// column 1 goes to the first dictionary and the optional column 2 to the second.
		/// </summary>
		private void LeesMappinglijstLijnvormigePlaatsingen()
		{
			try
			{
				System.IO.StreamReader rdr = GetStreamReaderMappinglijst(mappinglijstfilenamelijnvormigeplaatsingen);

				if (rdr != null)
				{
					// The dictionaries are only recreated when a reader was returned. If there is
					// no list, their previous contents (or null) stay as they were.
					m_MappingLijnvormigePlaatsingen1 = new Dictionary<string, string>();
					m_MappingLijnvormigePlaatsingen2 = new Dictionary<string, string>();

					while (!rdr.EndOfStream)
					{
						string line = rdr.ReadLine();
						// splitsing

						if ((!string.IsNullOrEmpty(line) && !(line.StartsWith("//"))))
						{
							// Example: "A;B;C" gives dictionary1["A"]="B" and
							// dictionary2["A"]="C". "A;;C" gives dictionary1["A"]="UITSLUITEN". A
							// line "A" with no separator is ignored.
							string[] elementen = line.Split(';');
							if (elementen.Length >= 2)
							{
								try
								{
									string soort = elementen[0].Trim();
									string naam = elementen[1].Trim();
									// An empty second column still registers the key, with the
									// sentinel "UITSLUITEN". ToonDialoogLijnvormigePlaatsingen
									// compares its first choice against this same value to skip
									// the dialog.
									if (string.IsNullOrEmpty(naam))
									{
										naam = "UITSLUITEN";
									}
									// The ContainsKey check makes the first line for a key win;
									// later duplicates are dropped without notice.
									if (!(string.IsNullOrEmpty(soort)) && (!(string.IsNullOrEmpty(naam))) && (!(m_MappingLijnvormigePlaatsingen1.ContainsKey(soort))))
									{
										m_MappingLijnvormigePlaatsingen1.Add(soort, naam);
									}

									// The third column is optional. Without it the key only exists
									// in the first dictionary.
									if (elementen.Length >= 3)
									{
										soort = elementen[0].Trim();
										naam = elementen[2].Trim();
										if ((!(string.IsNullOrEmpty(soort))) && (!(string.IsNullOrEmpty(naam))) && (!(m_MappingLijnvormigePlaatsingen2.ContainsKey(soort))))
										{
											m_MappingLijnvormigePlaatsingen2.Add(soort, naam);
										}
									}

								}
								catch (Exception)
								{
								}
							}
						}
					}
				}
			}
			catch
			{
				// Any failure outside the per-line try, including opening the reader, is replaced
				// by this single exception with a fixed message. The original exception is not
				// passed on.
				throw new Exception("Fout bij het inlezen van de mappinglijst 'mappinglijst_autodeskrfa.txt'.");
			}

		}

		/// <summary>
		/// Asks how a free-drawn object should be placed, then sets template, conversion function,
		/// category and IFC class for the chosen type. In headless mode no dialog is shown: the
		/// type is None and the result stays Cancelled. ToonDialoogVariantPlaatsingen is not
		/// cleared on that path, so headless calls run this again each time.
		/// </summary>
		public Autodesk.Revit.UI.Result ToonDialoogVrijTekenenPlaatsingen()
		{
			Autodesk.Revit.UI.Result result = Result.Cancelled;

			// After the first interactive run this flag is false, and the stored result is
			// returned without touching any state.
			if (!ToonDialoogVariantPlaatsingen)
			{
				result = DialoogVariantPlaatsingenResult;
				return result;
			}

			var litemplate = ConversieFunctie;
			VoorstelNieuweConversieFunctie = false;
			m_ProfielNaarProject = DetailNiveau.None;
			// Cleared so the list reflects only the dialog that is about to run.
			m_familytypesVrijTekenen.Clear();

			if (IsHeadlessVerzoek)
			{
				m_ProfielNaarProject = DetailNiveau.None;
				m_plaatsVrijTekenenfamilytype = RevitVrijTekenenFamiliesTypes.None;
			}
			else
			{
				frmPlaatsVrijTekenenFamily frmdialoog = new frmPlaatsVrijTekenenFamily();
				// Free-drawn objects hide the system families; objects drawn with a thickness hide
				// the block and cone list.
				bool familiesichtbaar = !IsVrijTekenenObject;
				bool blokplaatsfamilylijstzichtbaaractief = !IsVrijTekenenMetDikte;
				frmdialoog.BlokEnKegelFamilies = blokplaatsfamilylijstzichtbaaractief;
				frmdialoog.SystemFamiliesZichtbaar = familiesichtbaar;
				System.Windows.Forms.DialogResult clickresult;

				if (IsVrijTekenenMetDikte)
				{
					string strdikte = string.Empty;
					EigenschapDh eig = BCBEigenschappen.Eigenschappen.Find(x => x.ParameterNaam == "dikte");
					if (eig != null)
					{
						strdikte = eig.Waarde.ToString();
						try
						{
							double dikte = Convert.ToDouble(strdikte);
							if (!string.IsNullOrEmpty(strdikte))
							{
								// dikte/hoogte in omschrijving verwerken
								string omschr = Bericht.Omschrijving;
								GeefOmschrijvingSchil(ref omschr, " ", dikte);
								Bericht.Omschrijving = omschr;

								// default waarden
								frmdialoog.PlaatDikte = dikte;
								// Both the plate thickness and the width field start at the same
								// thickness.
								frmdialoog.BreedteMaat = dikte;
							}
						}
						catch (Exception EE)
						{
							string foutmelding = EE.Message;
						}
					}
				}

				clickresult = frmdialoog.ShowDialog();
				// Cleared right after the dialog closes, whatever the answer, so later calls take
				// the cached result.
				ToonDialoogVariantPlaatsingen = false;
				// Any dialog result other than OK or Cancel leaves the result at Cancelled.
				if (clickresult == System.Windows.Forms.DialogResult.Cancel)
				{
					result = Result.Cancelled;
				}
				else if (clickresult == System.Windows.Forms.DialogResult.OK)
				{
					result = Result.Succeeded;
				}

				if (result == Result.Succeeded)
				{
					m_plaatsVrijTekenenfamilytype = frmdialoog.plaatsfamilytype;
					this.m_familytypesVrijTekenen = frmdialoog.familytypes;
					this.SharedFamily = frmdialoog.SharedFamily;
					// A shared family is switched off whenever an RFA base is in use.
					if (SharedFamily && GebruikRfaBasis)
					{
						SharedFamily = false;
					}

					// m_schildikte is later read by GeefSchilDikte for walls, floors, roofs and
					// similar. For a plate drawn with thickness, the plate-thickness field is used
					// instead of the width.
					m_schildikte = frmdialoog.BreedteMaat;
					if (IsVrijTekenenMetDikte)
					{
						if (m_plaatsVrijTekenenfamilytype == RevitVrijTekenenFamiliesTypes.VTPlaat)
						{
							m_schildikte = frmdialoog.PlaatDikte;
						}
					}

					if (plaatsVrijTekenenfamilytype == RevitVrijTekenenFamiliesTypes.VTBalk)
					{
						m_balkbreedte = frmdialoog.BreedteMaat;
						m_balkhoogte = frmdialoog.HoogteMaat;
					}

					if (plaatsVrijTekenenfamilytype == RevitVrijTekenenFamiliesTypes.VTPlaat)
					{
						m_plaatdikte = frmdialoog.BreedteMaat;
					}

					// familietype toevoegen aan collectie
					if (m_plaatsVrijTekenenfamilytype != RevitVrijTekenenFamiliesTypes.None)
					{
						// Makes sure the chosen type is in the list. Example: if the dialog
						// returns [Wall] and Floor was chosen, the list becomes [Wall, Floor].
						bool ismogelijkfamilietype = false;
						foreach (RevitVrijTekenenFamiliesTypes ft in m_familytypesVrijTekenen)
						{
							if (ft == m_plaatsVrijTekenenfamilytype)
							{
								ismogelijkfamilietype = true;
								break;
							}
						}

						if (!ismogelijkfamilietype)
						{
							m_familytypesVrijTekenen.Add(plaatsVrijTekenenfamilytype);
						}
					}
				}
				frmdialoog.Dispose();
			}

			// familie plaatscategorie en conversiefunctie iets aanpassen
			// bij vrijtekenen
			if (plaatsVrijTekenenfamilytype == RevitVrijTekenenFamiliesTypes.VTBlok ||
				plaatsVrijTekenenfamilytype == RevitVrijTekenenFamiliesTypes.VTPlaat ||
				plaatsVrijTekenenfamilytype == RevitVrijTekenenFamiliesTypes.VTKegel ||
				plaatsVrijTekenenfamilytype == RevitVrijTekenenFamiliesTypes.VTPiramide ||
				plaatsVrijTekenenfamilytype == RevitVrijTekenenFamiliesTypes.VTBalk)
			{
				// The default IFC class for the five shape types is the proxy; only the plate
				// branch changes it.
				string ifcclasstype = "IFCBUILDINGELEMENTPROXY";
				DhRvTemplateFunctionData newtemplate = null;
				if (plaatsVrijTekenenfamilytype == RevitVrijTekenenFamiliesTypes.VTBlok)
				{
					// The flag is set just before its own check, so for these five types a new
					// template is always built.
					VoorstelNieuweConversieFunctie = true;
					if (VoorstelNieuweConversieFunctie)
					{
						newtemplate = new DhRvTemplateFunctionData(Bericht, ProjectDocument, "BCB VrijTekenen blok", Bericht.RevitCategory, Bericht.Omschrijving, string.Empty, false, true);
						// ZetVrijTekenenCommon adds the material property, sets family naming,
						// replaces the description with the shape word and makes placement
						// line-based.
						ZetVrijTekenenCommon("blok", ref newtemplate);
					}
				}
				else if (plaatsVrijTekenenfamilytype == RevitVrijTekenenFamiliesTypes.VTKegel)
				{
					VoorstelNieuweConversieFunctie = true;
					if (VoorstelNieuweConversieFunctie)
					{
						newtemplate = new DhRvTemplateFunctionData(Bericht, ProjectDocument, "BCB VrijTekenen kegel", Bericht.RevitCategory, Bericht.Omschrijving, string.Empty, false, true);
						ZetVrijTekenenCommon("kegel", ref newtemplate);
					}
				}
				else if (plaatsVrijTekenenfamilytype == RevitVrijTekenenFamiliesTypes.VTPiramide)
				{
					VoorstelNieuweConversieFunctie = true;
					if (VoorstelNieuweConversieFunctie)
					{
						newtemplate = new DhRvTemplateFunctionData(Bericht, ProjectDocument, "BCB VrijTekenen piramide", Bericht.RevitCategory, Bericht.Omschrijving, string.Empty, false, true);
						ZetVrijTekenenCommon("piramide", ref newtemplate);
					}
				}
				else if (plaatsVrijTekenenfamilytype == RevitVrijTekenenFamiliesTypes.VTBalk)
				{
					VoorstelNieuweConversieFunctie = true;
					if (VoorstelNieuweConversieFunctie)
					{
						newtemplate = new DhRvTemplateFunctionData(Bericht, ProjectDocument, "BCB VrijTekenen balk", Bericht.RevitCategory, Bericht.Omschrijving, string.Empty, false, true);
						// The beam branch does not call ZetVrijTekenenCommon. It appends " balk"
						// to the description and copies the dialog's width and height into
						// BcbBreedte and BcbHoogte.
						Bericht.Omschrijving = Bericht.Omschrijving + " balk";
						BcbBreedte = m_balkbreedte;
						BcbHoogte = m_balkhoogte;
						newtemplate.HostedPlaatsing = DhRvTemplateFunctionData.HostedPlaatsingsWijze.LineBased;
					}
				}
				else if (plaatsVrijTekenenfamilytype == RevitVrijTekenenFamiliesTypes.VTPlaat)
				{
					VoorstelNieuweConversieFunctie = true;
					if (VoorstelNieuweConversieFunctie)
					{
						newtemplate = new DhRvTemplateFunctionData(Bericht, ProjectDocument, "BCB VrijTekenen plaat", Bericht.RevitCategory, Bericht.Omschrijving, string.Empty, false, true);
						Bericht.Omschrijving = Bericht.Omschrijving + " plaat";
						BcbDikte = m_plaatdikte;
						// The plate is the only shape exported as IFCPLATE with type SHEET; its
						// thickness goes to BcbDikte.
						ifcclasstype = "IFCPLATE";
						ZetIFCClass(ifcclasstype);
						ZetIFCClassType("SHEET");
						newtemplate.HostedPlaatsing = DhRvTemplateFunctionData.HostedPlaatsingsWijze.LineBased;
					}
				}

				// The family description follows the description as it stands after the branch
				// changed it.
				FamilyOmschrijvingMerkType.Omschrijving = Bericht.Omschrijving;
				this.GenereerFamilyNaamOpnieuw = true;
				if (newtemplate != null)
				{
					// The new template replaces the active one. The function becomes
					// CreateRevitFamilie and the action AlleenFamilieMaken, so only the family is
					// created.
					this.SjabloonEnFunctieData = newtemplate;
					this.ConversieFunctie = DhRvTemplateFunctionData.ConverteerFunctie.CreateRevitFamilie;
					Bericht.PlaatsingsActie = DhBerichtenService.DhBerichtPlaatsingNaarRevit.eRevitPlaatsingsActie.AlleenFamilieMaken;

					// Free-drawn objects keep their current category; all other shapes become
					// Generic Models.
					if (!IsVrijTekenenObject)
					{
						Bericht.RevitCategory = "Generic Models";
					}
					// Sets the IFC class again after the template switch: the proxy class, or
					// IFCPLATE for a plate.
					ZetIFCClass(ifcclasstype);

					m_GebruikRftGeometry = true;

				}
			}
			else if (plaatsVrijTekenenfamilytype == RevitVrijTekenenFamiliesTypes.Wall)
			{
				// A change is proposed only when the function is not already CreateWall, so a
				// second pass leaves an existing wall setup alone. The same pattern follows for
				// floor, toposolid, roof and ceiling.
				VoorstelNieuweConversieFunctie = (ConversieFunctie != DhRvTemplateFunctionData.ConverteerFunctie.CreateWall);
				if (VoorstelNieuweConversieFunctie)
				{
					this.ConversieFunctie = DhRvTemplateFunctionData.ConverteerFunctie.CreateWall;
					Bericht.PlaatsingsActie = DhBerichtenService.DhBerichtPlaatsingNaarRevit.eRevitPlaatsingsActie.Extension;
					Bericht.RevitCategory = "Walls";
					ZetIFCClass("IFCWALLSTANDARDCASE");
					// Example trace: description "Buitenmuur 200mm" with thickness 200. The ref
					// argument is stripped to "Buitenmuur", which becomes the family description,
					// and Bericht.Omschrijving becomes "Buitenmuur wand 200mm".
					BcbSchilDikte  = this.GeefSchilDikte();
					string strOmschrijving = Bericht.Omschrijving;
					Bericht.Omschrijving = GeefOmschrijvingSchil(ref strOmschrijving, " wand ", BcbSchilDikte);
					FamilyOmschrijvingMerkType.Omschrijving = strOmschrijving;
					// typeeigenschappen verwerken
					this.SwitchConversieType(ref m_Bericht);
				}
			}
			else if (plaatsVrijTekenenfamilytype == RevitVrijTekenenFamiliesTypes.Floor)
			{
				VoorstelNieuweConversieFunctie = (ConversieFunctie != DhRvTemplateFunctionData.ConverteerFunctie.CreateFloor);
				if (VoorstelNieuweConversieFunctie)
				{
					this.ConversieFunctie = DhRvTemplateFunctionData.ConverteerFunctie.CreateFloor;
					Bericht.PlaatsingsActie = DhBerichtenService.DhBerichtPlaatsingNaarRevit.eRevitPlaatsingsActie.Extension;
					Bericht.RevitCategory = "Floors";
					ZetIFCClass("IFCFLOOR");
					BcbSchilDikte = this.GeefSchilDikte();
					string strOmschrijving = Bericht.Omschrijving;
					Bericht.Omschrijving = GeefOmschrijvingSchil(ref strOmschrijving, " vloer ", BcbSchilDikte);
					FamilyOmschrijvingMerkType.Omschrijving = strOmschrijving;
					// typeeigenschappen verwerken
					this.SwitchConversieType(ref m_Bericht);
				}
			}
			else if (plaatsVrijTekenenfamilytype == RevitVrijTekenenFamiliesTypes.Toposolid)
			{
				VoorstelNieuweConversieFunctie = (ConversieFunctie != DhRvTemplateFunctionData.ConverteerFunctie.CreateToposolid);
				if (VoorstelNieuweConversieFunctie)
				{
					this.ConversieFunctie = DhRvTemplateFunctionData.ConverteerFunctie.CreateToposolid;
					Bericht.PlaatsingsActie = DhBerichtenService.DhBerichtPlaatsingNaarRevit.eRevitPlaatsingsActie.Extension;
					Bericht.RevitCategory = "Toposolid";
					ZetIFCClass("IFCSITE");
					BcbSchilDikte = this.GeefSchilDikte();
					string strOmschrijving = Bericht.Omschrijving;
					Bericht.Omschrijving = GeefOmschrijvingSchil(ref strOmschrijving, " terrein ", BcbSchilDikte);
					FamilyOmschrijvingMerkType.Omschrijving = strOmschrijving;
					// typeeigenschappen verwerken
					this.SwitchConversieType(ref m_Bericht);
				}
			}
			else if (plaatsVrijTekenenfamilytype == RevitVrijTekenenFamiliesTypes.Roof)
			{
				VoorstelNieuweConversieFunctie = (ConversieFunctie != DhRvTemplateFunctionData.ConverteerFunctie.CreateRoof);
				if (VoorstelNieuweConversieFunctie)
				{
					this.ConversieFunctie = DhRvTemplateFunctionData.ConverteerFunctie.CreateRoof;
					Bericht.PlaatsingsActie = DhBerichtenService.DhBerichtPlaatsingNaarRevit.eRevitPlaatsingsActie.Extension;
					Bericht.RevitCategory = "Roofs";
					ZetIFCClass("IFCROOF");
					BcbSchilDikte = GeefSchilDikte();
					string strOmschrijving = Bericht.Omschrijving;
					Bericht.Omschrijving = GeefOmschrijvingSchil(ref strOmschrijving, " dakplaat ", BcbSchilDikte);
					FamilyOmschrijvingMerkType.Omschrijving = strOmschrijving;
					// typeeigenschappen verwerken
					this.SwitchConversieType(ref m_Bericht);
				}
			}
			else if (plaatsVrijTekenenfamilytype == RevitVrijTekenenFamiliesTypes.Ceiling)
			{
				VoorstelNieuweConversieFunctie = (ConversieFunctie != DhRvTemplateFunctionData.ConverteerFunctie.CreateCeiling);
				if (VoorstelNieuweConversieFunctie)
				{
					this.ConversieFunctie = DhRvTemplateFunctionData.ConverteerFunctie.CreateCeiling;
					Bericht.PlaatsingsActie = DhBerichtenService.DhBerichtPlaatsingNaarRevit.eRevitPlaatsingsActie.Extension;
					Bericht.RevitCategory = "Ceilings";
					ZetIFCClass("IFCCOVERING");
					BcbSchilDikte = GeefSchilDikte();
					string strOmschrijving = Bericht.Omschrijving;
					Bericht.Omschrijving = GeefOmschrijvingSchil(ref strOmschrijving, " plafond ", BcbSchilDikte);
					FamilyOmschrijvingMerkType.Omschrijving = strOmschrijving;
					// typeeigenschappen verwerken
					this.SwitchConversieType(ref m_Bericht);
				}
			}
			else if (plaatsVrijTekenenfamilytype == RevitVrijTekenenFamiliesTypes.GenericModel)
			{
				// A generic model is proposed only when the function is neither CreateGenericModel
				// nor CreateRevitFamilie. The RFA base, type catalog and native-RFA source are
				// cleared in every case.
				if (ConversieFunctie != DhRvTemplateFunctionData.ConverteerFunctie.CreateGenericModel &&
					ConversieFunctie != DhRvTemplateFunctionData.ConverteerFunctie.CreateRevitFamilie)
				{
					VoorstelNieuweConversieFunctie = true;
				}

				GebruikRfaBasis = false;
				RevitTypeCatalogContent = string.Empty;
				RevitTypeCatalogEntry = string.Empty;
				BronIsNativeRfa = false;
				Bericht.RfaBestandsnaam = string.Empty;
				Bericht.RevitCategory = "Generic Models";
				if (VoorstelNieuweConversieFunctie)
				{
					SwitchConversieType(ref m_Bericht);
				}
			}

			DialoogVariantPlaatsingenResult = result;
			return result;
		}

		/// <summary>
		/// Each call adds another "materiaal" text property with an empty value; there is no
		/// duplicate check. The type name is built from that parameter.
		/// FamilyOmschrijvingMerkType.Type must be set from the description before
		/// Bericht.Omschrijving is overwritten with the shape word, or the original description is
		/// lost.
		/// </summary>
		private void ZetVrijTekenenCommon(string bloktype, ref DhRvTemplateFunctionData newtemplate)
		{
			// parameter materiaal instellen
			string waarde = string.Empty;
			EigenschapDh eigmat = new EigenschapDh("materiaal", waarde, Bericht.Omschrijving, "", false, ParameterSoort.tekst, true);
			BCBEigenschappen.Eigenschappen.Add(eigmat);

			RevitFamilyTypeNameOpbouw = "[materiaal]";

			// famillienaamopbouw
			FamilyOmschrijvingMerkType.Omschrijving = bloktype;
			FamilyOmschrijvingMerkType.Type = Bericht.Omschrijving;

			Bericht.Omschrijving = bloktype;
			newtemplate.HostedPlaatsing = DhRvTemplateFunctionData.HostedPlaatsingsWijze.LineBased;

		}
		// dikte wordt toegevoegd
		private string GeefOmschrijvingSchil(ref string omschrijving, string toevoeging, double dikte)
		{
			// Appends a thickness to a description. If the description already ends with the same
			// thickness text, every occurrence of that text is removed from the ref argument
			// first. For example, "Vloer 20mm" with " vloer " and 20 sets the ref argument to
			// "Vloer" and returns "Vloer vloer 20mm". A thickness of zero or less, or an empty
			// description, returns the input unchanged.
			string omschr = omschrijving;
			if ((dikte > 0) && !string.IsNullOrEmpty(omschrijving))
			{
				// double.ToString uses the current culture, so 12.5 may become "12,5mm", and the
				// EndsWith test compares in that same format.
				string strdikte = dikte.ToString() + "mm";
				if (omschrijving.EndsWith(strdikte))
				{
					omschrijving = omschrijving.Replace(strdikte, "").Trim();
				}
				omschr = omschrijving + toevoeging + strdikte;
			}

			return omschr;
		}

		private double GeefSchilDikte()
		{
			// Any thickness below 0.8, including zero and negative values, is replaced by 100 and
			// stored, so every later call also returns 100.
			if (m_schildikte < 0.8)
			{
				m_schildikte = 100d;
			}
			return m_schildikte;
		}

		/// <summary>
		/// Toon het dialoogvenster met de plaatsingsvariant voor lijnvormige objecten
		/// </summary>
		public Autodesk.Revit.UI.Result ToonDialoogLijnvormigePlaatsingen(bool LiggerPlaatsing = false)
		{
			Autodesk.Revit.UI.Result result = Result.Cancelled;

			if (!ToonDialoogVariantPlaatsingen)
			{
				result = DialoogVariantPlaatsingenResult;
				return result;
			}

			var litemplate = ConversieFunctie;
			VoorstelNieuweConversieFunctie = false;
			// Medium is the profile detail level unless the headless path or the dialog changes
			// it.
			m_ProfielNaarProject = DetailNiveau.Medium;
			m_familytypesLijnVormig.Clear();

			// Headless: no dialog, type None, result Cancelled. As in the free-draw flow, the show
			// flag is not cleared here.
			if (IsHeadlessVerzoek)
			{
				m_ProfielNaarProject = DetailNiveau.None;
				m_plaatsLijnVormigfamilytype = RevitSystemFamiliesTypes.None;
			}
			else
			{				
				// The mapping list is read on first use, or again whenever the first dictionary is
				// empty.
				if ((m_MappingLijnvormigePlaatsingen1 == null) || (m_MappingLijnvormigePlaatsingen1.Count == 0))
				{
					LeesMappinglijstLijnvormigePlaatsingen();
				}

				// The exclusion test runs on the description first and on the kind only when the
				// description did not match.
				DialoogVariantPlaatsingenUitsluiten = LijnvormigePlaatsingUitsluitenVanDialoog(Bericht.Omschrijving);
				if (!DialoogVariantPlaatsingenUitsluiten)
				{
					DialoogVariantPlaatsingenUitsluiten = LijnvormigePlaatsingUitsluitenVanDialoog(Bericht.Soort);
				}

				string strkeuze1 = string.Empty;
				string strkeuze2 = string.Empty;

				string strFamilyProjectCategoryKenmerk = string.Empty;	
				string strFamilyProjectSysclassificatieKenmerk = string.Empty;
									
				if (!DialoogVariantPlaatsingenUitsluiten)
				{
					// The first call's out marker drives the preselected option; its return value
					// also serves as the exclusion sentinel check below.
					strkeuze1 = GeefLijnvormigePlaatsing(Bericht.Soort, 1, out strFamilyProjectCategoryKenmerk);
					strkeuze2 = GeefLijnvormigePlaatsing(Bericht.Soort, 2, out strFamilyProjectSysclassificatieKenmerk);
				}

				if (strkeuze1 == "UITSLUITEN")
				{
					DialoogVariantPlaatsingenUitsluiten = true;
				}

				// An excluded object skips the dialog but counts as Succeeded. It caches that
				// result and changes no placement type.
				if (DialoogVariantPlaatsingenUitsluiten)
				{
					ToonDialoogVariantPlaatsingen = false;
					result = Result.Succeeded;
					DialoogVariantPlaatsingenResult = result;
					return result;
				}

				RevitDBBImport.Converteer.PlaatsOptiesVoorkeuzen defaultkeuze = GeefPlaatsOptie(strFamilyProjectCategoryKenmerk, Bericht.Soort);

				frmPlaatsLijnVormigeFamily frmdialoog = new frmPlaatsLijnVormigeFamily();
				frmdialoog.PlaatsOptieVoorkeuze = defaultkeuze;
				frmdialoog.KeuzeKnop1 = strkeuze1;
				frmdialoog.KeuzeKnop2 = strkeuze2;
				// Starts at OK, so a "Void" kind, which never shows the dialog, still follows the
				// success path.
				System.Windows.Forms.DialogResult clickresult = System.Windows.Forms.DialogResult.OK;

				if (Bericht.Soort != "Void")
				{
					// The " | SOLRADEX Maak Profiel" marker is stripped from the kind before use and
					// only enables the profile-only option.
					if (Bericht.Soort.Contains(" | SOLRADEX Maak Profiel"))
					{
						Bericht.Soort = Bericht.Soort.Replace(" | SOLRADEX Maak Profiel", "");
						frmdialoog.MaakAlleenProfielVisible = true;
					}

					clickresult = frmdialoog.ShowDialog();
				}

				// Cleared whatever the dialog returned, so later calls only return the cached
				// result.
				ToonDialoogVariantPlaatsingen = false;
				if (clickresult == System.Windows.Forms.DialogResult.Cancel)
				{
					result = Result.Cancelled;
				}
				else if (clickresult == System.Windows.Forms.DialogResult.OK)
				{
					result = Result.Succeeded;
				}

				if (result == Result.Succeeded)
				{
					// Each successful choice adds another "plaatsoptie SOLRADEX lijnvormig" property.
					// IsSOLRADEXLijnvormigePlaatsing reads the first one it finds.
					MaakSOLRADEXLijnvormigePlaatsing();
					// The placement type, list of types, detail level, shared flag and
					// profile-only flag all come from the dialog.
					m_plaatsLijnVormigfamilytype = frmdialoog.plaatsfamilytype;
					this.m_familytypesLijnVormig = frmdialoog.familytypes;
					this.m_ProfielNaarProject = frmdialoog.profieldetailniveau;
					this.SharedFamily = frmdialoog.SharedFamily;
					this.MaakAlleenProfielFamily = frmdialoog.MaakAlleenProfiel;
					// A shared family is switched off whenever an RFA base is in use.
					if (SharedFamily && GebruikRfaBasis)
					{
						SharedFamily = false;
					}

					// familietype toevoegen aan collectie
					if (m_plaatsLijnVormigfamilytype != RevitSystemFamiliesTypes.None)
					{
						// Makes sure the chosen type is in the list, in the same way as the
						// free-draw flow.
						bool ismogelijkfamilietype = false;
						foreach (RevitSystemFamiliesTypes ft in m_familytypesLijnVormig)
						{
							if (ft == m_plaatsLijnVormigfamilytype)
							{
								ismogelijkfamilietype = true;
								break;
							}
						}

						if (!ismogelijkfamilietype)
						{
							m_familytypesLijnVormig.Add(plaatsLijnVormigfamilytype);
						}
					}
				}
				frmdialoog.Dispose();
			}

			// familie plaatscategorie en conversiefunctie iets aanpassen
			if (plaatsLijnVormigfamilytype == RevitSystemFamiliesTypes.StructuralFraming)
			{
				// A change is proposed only when geometry is not already taken from the RFT
				// geometry. The category is set either way.
				VoorstelNieuweConversieFunctie = (ConversieFunctie != DhRvTemplateFunctionData.ConverteerFunctie.FamilieGeometryFromRftGeometry) ;
				Bericht.RevitCategory = "Structural Framing";

				// The category code is an underscore plus the category abbreviation. The family
				// name is rebuilt and marked for regeneration only when this code differs from the
				// current one.
				string strprojectcategorycode = ZenneZo.CategorieMappingProvider.GeefCategorieNLRSAfkorting(Bericht.RevitCategory);
				strprojectcategorycode = "_" + strprojectcategorycode;
				if (strprojectcategorycode != FamilynameOpbouw.CategoryCode)
				{
					FamilynameOpbouw.CategoryCode = strprojectcategorycode;
					FamilynameOpbouw.HerbouwFamilyName(false, true);
					GenereerFamilyNaamOpnieuw = true;
				}

				if (VoorstelNieuweConversieFunctie)
				{
					this.ConversieFunctie = DhRvTemplateFunctionData.ConverteerFunctie.FamilieGeometryFromRftGeometry;
					Bericht.PlaatsingsActie = DhBerichtenService.DhBerichtPlaatsingNaarRevit.eRevitPlaatsingsActie.AlleenFamilieGeometrie;
					// typeeigenschappen verwerken
					this.SwitchConversieType(ref m_Bericht);
				}

				// Full-hosted and face-hosted placements are turned into line-based ones; other
				// hosting modes are kept.
				if ((SjabloonEnFunctieData.HostedPlaatsing == DhRvTemplateFunctionData.HostedPlaatsingsWijze.FullHosted) || (SjabloonEnFunctieData.HostedPlaatsing == DhRvTemplateFunctionData.HostedPlaatsingsWijze.Face))
				{
					SjabloonEnFunctieData.HostedPlaatsing = DhRvTemplateFunctionData.HostedPlaatsingsWijze.LineBased;
				}
			}
			else if (plaatsLijnVormigfamilytype == RevitSystemFamiliesTypes.GenericModel)
			{
				// Same rules as the free-draw generic model: propose only when the function is not
				// already generic or a family, and always clear the RFA base data.
				if (ConversieFunctie != DhRvTemplateFunctionData.ConverteerFunctie.CreateGenericModel &&
					ConversieFunctie != DhRvTemplateFunctionData.ConverteerFunctie.CreateRevitFamilie)
				{
					VoorstelNieuweConversieFunctie = true;
				}

				GebruikRfaBasis = false;
				RevitTypeCatalogContent = string.Empty;
				RevitTypeCatalogEntry = string.Empty;
				BronIsNativeRfa = false;
				Bericht.RfaBestandsnaam = string.Empty;
				Bericht.RevitCategory = "Generic Models";
				if (VoorstelNieuweConversieFunctie)
				{
					SwitchConversieType(ref m_Bericht);
				}

				// Same hosting rule as structural framing: full-hosted and face-hosted become
				// line-based.
				if ((SjabloonEnFunctieData.HostedPlaatsing == DhRvTemplateFunctionData.HostedPlaatsingsWijze.FullHosted) || (SjabloonEnFunctieData.HostedPlaatsing == DhRvTemplateFunctionData.HostedPlaatsingsWijze.Face))
				{
					SjabloonEnFunctieData.HostedPlaatsing = DhRvTemplateFunctionData.HostedPlaatsingsWijze.LineBased;
				}
			}

			// Profile-only overrides any function chosen above. On the headless and excluded paths
			// this flag keeps its previous value.
			if (MaakAlleenProfielFamily)
			{
				this.ConversieFunctie = DhRvTemplateFunctionData.ConverteerFunctie.CreateGenericModel;
			}

			DialoogVariantPlaatsingenResult = result;
			return result;
		}

		/// <summary>
		/// Adds the linear-placement marker property on every call, without checking for an
		/// existing one.
		/// </summary>
		public void MaakSOLRADEXLijnvormigePlaatsing()
		{
			EigenschapDh eigasdlijnvorm = new EigenschapDh("plaatsoptie SOLRADEX lijnvormig", "Logisch", "true", ParameterSoort.trueofleeg);
			BCBEigenschappen.Eigenschappen.Add(eigasdlijnvorm);
		}

		public bool IsSOLRADEXLijnvormigePlaatsing()
		{
			string asdlijnvorm = "plaatsoptie SOLRADEX lijnvormig";
			// Only the first property with this name is read; its value goes through
			// GeefLogischeWaarde. No such property means false.
			EigenschapDh eigasdlijnvorm = BCBEigenschappen.Eigenschappen.Where(cata => cata.Naam == asdlijnvorm).FirstOrDefault();
			if (eigasdlijnvorm != null)
			{
				return EigenschapDh.GeefLogischeWaarde(eigasdlijnvorm.Waarde.ToString());
			}

			return false;
		}

		public bool CreateSystemFamilyForceer
		{
			get { return m_CreateSystemFamilyForceer; }
			set { m_CreateSystemFamilyForceer = value; }
		}
	}
}
