/*
 * Names a reference point: Standaard, then 27 combinations where left/middle/right varies fastest,
 * then front/middle/back, then bottom/middle/top.
 */
namespace DhStramien
{
	public enum eReferentiePunt
	{
		Standaard,
		LinksOnderVoor, MiddenOnderVoor, RechtsOnderVoor,
		LinksOnderMidden, MiddenOnder, RechtsOnderMidden,
		LinksOnderAchter, MiddenOnderAchter, RechtsOnderAchter,
		LinksMiddenVoor, MiddenVoor, RechtsMiddenVoor,
		LinksMidden, Midden, RechtsMidden,
		LinksMiddenAchter, MiddenAchter, RechtsMiddenAchter,
		LinksBovenVoor, MiddenBovenVoor, RechtsBovenVoor,
		LinksBovenMidden, MiddenBoven, RechtsBovenMidden,
		LinksBovenAchter, MiddenBovenAchter, RechtsBovenAchter
	}
}
