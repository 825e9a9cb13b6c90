using System;
using Regelgeving.Common;

namespace Examples
{
    /// <summary>Forfaitair BOUWJAAR...: the default (forfaitary) Rc and U values of each construction year.</summary>
    public static class Forfaitair
    {
        public static void Run(string[] args)
        {
            foreach (string arg in args)
            {
                int jaar = int.Parse(arg);
                Console.WriteLine($"{jaar}: Rc vloer {DefaultValues.MinimalRcFloor(jaar)}, dak {DefaultValues.MinimalRcRoof(jaar)}, gevel {DefaultValues.MinimalRcFacade(jaar)}, paneel {DefaultValues.MinimalRcPanel(jaar)}; U glas {DefaultValues.MinimalUGlass(jaar)}, deur {DefaultValues.MinimalUDoor(jaar)}");
            }
        }
    }
}
