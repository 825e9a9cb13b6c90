namespace ZenneZo
{
	public partial class ASDVRHelp
	{
		/// <summary>
		/// Helpnummers van de knoppen van SOLRADEX voor Revit, zoals de CommandConstants (HelpLink) ze geven.
		/// Voor het splitsen geeft de code geen nummer: die knoppen wijzen naar de algemene help.
		/// </summary>
		public enum HelpType
		{
			SolradexVoorRevit = 1,
			SolradexVoorRevitInvalshoek = 2,
			SolradexVoorRevitNavigator = 3,
			SolradexVoorRevitLemmaWeergaveOpmaak = 13,
			SolradexVoorRevitCmdZetCatTransparant = 14,
			SolradexVoorRevitCmdZetCatVerborgen = 15,
			SolradexVoorRevitOntwerpkozijnen = 24,
			SolradexVoorRevitCmdProjectInstelling = 26,
			SolradexVoorRevitMaakKozijnstaat = 55,
			SolradexVoorRevitCmdMaakProfiel = 57,
			SolradexVoorRevitCmdMaakProfielOpening = 58,
			SolradexVoorRevitCmdSelecteerSpiegel = 61,
			SolradexVoorRevitCmdNlrsConversie = 62,
			SolradexVoorRevitLemmaSplitsen = SolradexVoorRevit,
			SolradexVoorRevitCmdSplitsWand = SolradexVoorRevit,
			SolradexVoorRevitCmdSplitsVloer = SolradexVoorRevit,
			SolradexVoorRevitCmdPlaatsGesplitstWand = SolradexVoorRevit,
			SolradexVoorRevitCmdPlaatsGesplitstVloer = SolradexVoorRevit
		}

		public static string GeefLink(HelpType help) => GeefLink((int)help);
	}
}
