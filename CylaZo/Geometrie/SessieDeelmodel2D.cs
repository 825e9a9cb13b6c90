/*
 * Pairs a session with one 2D submodel so that both can be passed on together; both references are
 * set once in the constructor and cannot be reassigned afterwards.
 */
using System.Windows;

using Common.Logging;

using LorsaLin;

using DhGeometrie;
using DhGeometrieBewerkingen;

using DhObject;

using FenleRex;

using CylaZo.BlokDefinitie;
using CylaZo.Geometrie;
using CylaZo.Sessie;


namespace CylaZo.Geometrie
{
    public class SessieDeelmodel2D
    {
        public Sessie.Sessie Sessie { get; }
        public Deelmodel2D Deelmodel2D { get; }

        public SessieDeelmodel2D(Sessie.Sessie sessie, Deelmodel2D deelmodel2D)
        {
            Sessie = sessie;
            Deelmodel2D = deelmodel2D;
        }
    }
}
