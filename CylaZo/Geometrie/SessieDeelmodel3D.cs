/*
 * Pairs a session with one 3D submodel so that both can be passed on together; both references are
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
    public class SessieDeelmodel3D
    {
        public Sessie.Sessie Sessie { get; }
        public Deelmodel3D Deelmodel3D { get; }

        public SessieDeelmodel3D(Sessie.Sessie sessie, Deelmodel3D deelmodel3D)
        {
            Sessie = sessie;
            Deelmodel3D = deelmodel3D;
        }
    }
}
