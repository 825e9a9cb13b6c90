/*
 * Provides four Guid identifiers as static readonly fields. EmptyEPGInstallatie and
 * EmptyRekenConstructie hold one shared value, which differs from the Empty fields in CONST and
 * CONKM.
 */
using System;

namespace GalreLin
{
    public class CONVO
    {
        public static readonly Guid ConceptueleConstructie = new Guid("bc8e9385-1d92-401c-9103-8f8e4edc3b00");
        public static readonly Guid Stramien = new Guid("88f9325c-aea0-4b45-8e50-f01bd0283275");
        public static readonly Guid EmptyEPGInstallatie = new Guid("bdcc22dd-9ffd-4bec-b7c2-53384a63d8d8");
        public static readonly Guid EmptyRekenConstructie = new Guid("bdcc22dd-9ffd-4bec-b7c2-53384a63d8d8");
    }
}
