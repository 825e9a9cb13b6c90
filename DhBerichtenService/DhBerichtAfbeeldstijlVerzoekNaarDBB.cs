/*
 * Holds an object id, a raw-material id and a list of sub-object ids, and serializes them after
 * the base message fields. Write and Read must stay in step: base fields, a format number fixed at
 * 2, two 16-byte Guids, then the id list.
 */
using LorsaLin;
using DhGeometrie;
using IDhBerichtenService;

using System;
using System.IO;
using System.Runtime.InteropServices;


namespace DhBerichtenService
{
    [Guid("F2CD5B5F-1EDB-4F26-9171-569745ED937B")]
    [ClassInterface(ClassInterfaceType.None)]
    public class DhBerichtAfbeeldstijlVerzoekNaarDBB : DhBerichtApplicatieNaarDBB, IDhBerichtAfbeeldstijlVerzoekNaarDBB
    {
        #region IDhBerichtAfbeeldstijlVerzoekNaarDBB Members

        public Guid BoId { get; set; }
        public Guid GrondstofId { get; set; }

        private DhBasisGuidLijst mLijstVanObjectGuids;

        public DhBasisGuidLijst DeelObjectenIds
        {
            get { return mLijstVanObjectGuids; }
            // A null assignment becomes an empty list, so Write and Read never have to handle a
            // null list.
            set { mLijstVanObjectGuids = value == null ? new DhBasisGuidLijst() : value; }
        }

        #endregion

        public DhBerichtAfbeeldstijlVerzoekNaarDBB()
        {
            BoId = Guid.Empty;
            GrondstofId = Guid.Empty;
            mLijstVanObjectGuids = new LorsaLin.DhBasisGuidLijst();
        }
 
        public override void Write(System.IO.BinaryWriter Bestand)
        {
            base.Write(Bestand);
            // Read accepts only this value, so a change to the layout needs this number and the
            // check in Read changed together.
            int aktuelleVersionsnummer = 2;
            Bestand.Write(aktuelleVersionsnummer);
            Bestand.Write(BoId.ToByteArray());
            Bestand.Write(GrondstofId.ToByteArray());
            this.DeelObjectenIds.Write(Bestand);
        }

        public override void Read(System.IO.BinaryReader Bestand)
        {
            base.Read(Bestand);
            int VersionsnummerUitBericht = Bestand.ReadInt32();
            // The two comparisons together accept exactly 2. Any other number throws before the
            // Guids are read, so a stream with another layout is not misread.
            if (VersionsnummerUitBericht < 2 || VersionsnummerUitBericht > 2)
            {
                throw new LorsaLin.DhException("Versienummer bij lezen van DhBerichtAfbeeldstijlVerzoekNaarDBB onjuist");
            }
            BoId = new System.Guid(Bestand.ReadBytes(16));
            GrondstofId = new System.Guid( Bestand.ReadBytes(16));
            this.DeelObjectenIds.Read(Bestand);
        }

        public void VoegDeelObjectGuidToe(string ObjectGuid)
        {
            Guid deelObjectGuid = new Guid(ObjectGuid);
            this.DeelObjectenIds.Add(deelObjectGuid);
        }
    }
}
