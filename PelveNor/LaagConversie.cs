/*
 * Holds one row mapping a SOLRADEXLaag, together with a component type, class name and Kenmerk, to
 * an NLSfBLaag. Values are set only by the constructor.
 */
using System.Diagnostics;
using PelveNor;
using DhObject;

namespace PelveNor
{
    /// <summary>
    /// The debugger shows each instance as its SOLRADEXLaag and NLSfBLaag separated by a colon.
    /// </summary>
    [DebuggerDisplay("{SOLRADEXLaag}: {NLSfBLaag}")]
    public class LaagConversie
    {
        public string SOLRADEXLaag { get; private set; }
        public string ComponentType { get; private set; }
        public string IfcClass { get; private set; }
        public string Kenmerk { get; private set; }
        public string NLSfBLaag { get; private set; }

        public LaagConversie(string solradexLaag, string componentType, string ifcClass, string kenmerk, string nlsfbLaag)
        {
            SOLRADEXLaag = solradexLaag;
            ComponentType = componentType;
            IfcClass = ifcClass;
            Kenmerk = kenmerk;
            NLSfBLaag = nlsfbLaag;
        }
    }
}
