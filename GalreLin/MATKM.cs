/*
 * Holds one Guid constant in a static readonly field; the constructor sets nothing.
 */
using System;
namespace GalreLin
{
    public class MATKM
    {
        public MATKM()
        {
        }
        public static readonly System.Guid NormaleZijsluitingNatuurrood = new System.Guid("c2eee17f-1cb5-42d4-a5bc-0969d04e979d");
    }
}
