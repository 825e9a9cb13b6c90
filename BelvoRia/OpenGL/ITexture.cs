/*
 * GL texture handle whose users pair each Aanmelden with an Afmelden.
 */
using System;

namespace OpenGL
{
    internal interface ITexture : IDisposable
    {
        uint ID { get; }
        string Naam { get; }
        int Teller { get; }
        bool HeeftAlpha { get; }
        void Aanmelden();
        void Afmelden();
    }
}
