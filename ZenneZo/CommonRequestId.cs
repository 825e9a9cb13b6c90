/*
 * Lists request identifiers without explicit values, so each member's number is its position from
 * zero: CleanUp is 0, None is 1 and AutofillUit is 28. Inserting a member renumbers every later
 * one.
 */
namespace ZenneZo
{
	public enum CommonRequestId
	{
		CleanUp,
		None,
		MaakBCBKozijn,
		ConverteerNaarBCBKozijnen,
		ConverteerNaarBCBKozijnUitReeks,
		NaarBCBKozijnUitReeksAfronden,
		ConvertBCBNaarBCBObjecten,
		ConvertBCBNaarBCBObjectUitReeks,
		ConvertBCBConversieAfronden,
		KozijnSelectVulling,
		SelectKozijn,
		ConverteerKozijn,
		ZoekKozijn,
		PlaatsKozijn,
		KozijnVulVast,
		KozijnVulPaneel,
		KozijnVulRabat,
		KozijnVulRaam,
		KozijnVulDeur,
		OverzichtBlad,
		KozijnBreedte,
		KozijnHoogte,
		KozijnStijl,
		StijlSegment,
		StijlDoorgaand,
		StijlWissen,
		KozijnGrid,
        PlaatsSjabloon,
        AutofillUit
    }
}
