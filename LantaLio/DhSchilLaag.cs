/*
 * Holds one shell layer as plain data: a code, position, thickness, geometry layer, place and
 * function in the shell, and load-bearing and finishing flags. The constructors set all of these
 * except MateriaalId and Volgnummer, and the parameterless one also leaves Instantie null.
 */
using LorsaLin;
using DhGeometrie;
using DhObject;
using System;

namespace LantaLio
{
    public class DhSchilLaag
    {
        public enum ePositieInSchil
        {
            eBuiten,
            eBinnen,
            eSpouwOfIsolatie,
            eNeutraal,
            eOntwerpSchil,
        }

        public DhSchilLaag()
        {
            this.Code = "";
            this.Positie = 0;
            this.Dikte = 0;
            // Laag is never null after either constructor, because both create a DhGeLaag.
            this.Laag = new DhGeLaag();
            this.PositieInSchil = ePositieInSchil.eNeutraal;
            this.FunctieInSchil = Guid.Empty;
            this.Dragend = false;
            this.Afwerking = false;
        }

        public DhSchilLaag(DhInstantie inst, string code, double pos, double dikte, string laag, bool dragend, bool afwerking)
        {
            this.Instantie = inst;
            this.Code = code;
            this.Positie = pos;
            this.Dikte = dikte;
            this.Laag = new DhGeLaag(laag);
            // Place and function are not constructor arguments: every new layer starts as
            // eNeutraal with an empty Guid, and callers change them through the public setters.
            this.PositieInSchil = ePositieInSchil.eNeutraal;
            this.FunctieInSchil = Guid.Empty;
            this.Dragend = dragend;
            this.Afwerking = afwerking;
        }

        /// <summary>
        /// Code, Dikte, Laag and Afwerking have private setters, so they are fixed once a
        /// constructor has run.
        /// </summary>
        public string Code { get; private set; }

        /// <summary>
        /// De positie van de laag
        /// </summary>
        public double Positie { get; set; }

        /// <summary>
        /// De DIKTE van de laag
        /// </summary>
        public double Dikte { get; private set; }
        /// <summary>
        /// ID 
        /// </summary>
        public DhGeObjectId MateriaalId { get; set; }
        public DhInstantie Instantie { get; set; }
        public DhGeLaag Laag { get; private set; }

        public ePositieInSchil PositieInSchil { get; set; }
        public Guid FunctieInSchil { get; set; }

        public bool Dragend { get; set; }

        public bool Afwerking { get; private set; }

        public int Volgnummer { get; set; }
    }


}
