/*
 * COM-visible contract with two parameterless calls, Opstarten and Afsluiten.
 */
using System;

[System.Runtime.InteropServices.Guid("5E643D72-E6C2-4858-B75D-9E04E78EC03F")]
public interface IDhCompDb
{
    void Opstarten();
    void Afsluiten();
}
