#pragma warning disable 1591

namespace Regelgeving.NEN7120
{
    using DhObject;
    using GalreLin;
    using LorsaLin;
    using DhGebouwModel.Grid;
    using DhGebouwModel.Composite;

    using Regelgeving.CommonData;
    using Regelgeving.EzieData;
    using Regelgeving.ISSO51;
    using Regelgeving.Ventilatie;
    using Regelgeving.NEN7120Data;
    using Regelgeving.NEN1068;
    using Regelgeving.NEN8088;
    using Regelgeving.Common;
}
