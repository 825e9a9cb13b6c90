/*
 * Holds two compile-time numeric constants for code in this namespace.
 */
namespace Regelgeving.NEN2057;

public static class Constanten
{
	public const double MinAlfa = 20;
	public const double LTAgrens = 0.6;
}
