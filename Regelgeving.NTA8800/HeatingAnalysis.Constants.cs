/*
 * Two labels passed into every warning and error this analysis builds.
 */
using DhGebouwModel;
using Regelgeving.NTA8800Data;

namespace Regelgeving.NTA8800
{
    public partial class HeatingAnalysis
    {
		private const string cNTA8800 = "NTA8800";
		private const string cNTA8800ANALYSIS = "verwarming analyse";
	}
}
