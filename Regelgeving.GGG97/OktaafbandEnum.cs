/*
 * Octave bands 63 to 4000 Hz as indexes 0 to 6; Onbekend is -1.
 */
namespace Regelgeving.GGG97
{
	public enum OktaafbandEnum
	{
		Onbekend = -1,
		Frequentie63Hz = 0,
		Frequentie125Hz = 1,
		Frequentie250Hz = 2,
		Frequentie500Hz = 3,
		Frequentie1000Hz = 4,
		Frequentie2000Hz = 5,
		Frequentie4000Hz = 6
	};
}
