using System;
using System.Runtime.InteropServices;

/// <summary>
/// Maps materials between SOLRADEX abbreviations or codes and raw-material GUIDs, in both directions.
/// </summary>
[Guid("EDC2FD7B-73BF-478E-BABD-0586E2EC3240")]
public interface IDhSolradexGrondstof
{
    Guid GrondstofGuidHdh(string SolradexMateriaalAfkorting);
    string MateriaalCodeSolradex(Guid GrondstofGuid);
}
