/*
 * COM-visible contract with one call returning an error message string.
 */
using System;
using System.Runtime.InteropServices;

[Guid("231CDFD7-ECD4-4818-B768-52C353CB2054")]
public interface IDhImportException
{
    string FoutMelding();
}
