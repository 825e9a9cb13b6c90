/*
 * Declares a parameterless callback type whose invocation returns a Boolean.
 */
using DhDocument;
using System;

namespace BelroRia
{
    public delegate Boolean DhBestekStabuPadHandler();
}
