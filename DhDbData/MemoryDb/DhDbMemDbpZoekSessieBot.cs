/*
 * Per-class state within a search session: the class record, the BO and main EBO record lists, the
 * source EBO list, a search status and a mark byte. The constructor sets Virgin only when the
 * session status is Virgin, and Leeg otherwise. Reset empties the lists only from states other
 * than Leeg and Virgin. It then picks Leeg or Virgin from the class's HeeftNooitEbos and clears
 * all marks.
 */
using static DorviNo.AldeRenDubbelLinkedList;
using DorviNo;
using ValleZa;
using DhDbData.Kluis2;
using System.Collections.Generic;

namespace DhDbData.MemoryDb
{
    internal partial class DhDbMemDbpZoekSessieBot
    {
        internal enum DhDbBotZoekStatusEnum : byte
        {
            Virgin,
            VirginMetCriteria,
            Gepropageerd,
            CriteriaActief,
            NegatiefCriteriaActief,
            Leeg
        }

        private const bool ZkBoRecListIsGesloten        = true;
        private const bool MainZkEboRecListIsGesloten   = true;
        private const bool BronZkEboRecListIsGesloten   = false;

        internal DhDbMemDbpZoekSessie       MemDbpZoekSessie;

        internal DhDbKlasseRec              BotRec;
        internal AldeRenManagerRec             ZkBoRecList = new AldeRenManagerRec(ZkBoRecListIsGesloten);

        internal byte                       Mark;

        //STATUS-MANAGMENT
        internal DhDbBotZoekStatusEnum      BotZoekStatus;

        internal AldeRenManagerRec             MainZkEboRecList = new AldeRenManagerRec(MainZkEboRecListIsGesloten);
        internal AldeRenManagerRec             BronZkEboRecList = new AldeRenManagerRec(BronZkEboRecListIsGesloten);

        #region Markers
        /// <summary>
        /// M_PROD_BOT_MARK is the union of the two bits below (0x02 | 0x01).
        /// </summary>
        internal const byte M_PROD_BOT_MARK = 0x03;
        internal const byte M_PROD_BOT_HEEFT_MARKED_EBOS = 0x02;
        internal const byte M_BOT_DOET_MEE = 0x01;
        #endregion

        internal DhDbMemDbpZoekSessieBot(DhDbKlasseEnum KlasseEnum, DhDbMemDbpZoekSessie MemDbZoekSessie)
        {
            MemDbpZoekSessie = MemDbZoekSessie;
            this.BotRec = MemDbZoekSessie.MemDbpManager.KlasseSet.Verzameling[(int)KlasseEnum];
            if (MemDbZoekSessie.ZoekSessie.SessieZoekStatus == DhDbBotZoekStatusEnum.Virgin)
            {
                this.BotZoekStatus = DhDbBotZoekStatusEnum.Virgin;
            }
            else
            {
                this.BotZoekStatus = DhDbBotZoekStatusEnum.Leeg;
            }
        }

        internal void RuimOp()
        {
            MemDbpZoekSessie = null;
            BotRec = null;
            ZkBoRecList = null;
            MainZkEboRecList = null;
        }

        internal void Reset()
        {
            if (BotZoekStatus != DhDbBotZoekStatusEnum.Leeg && BotZoekStatus != DhDbBotZoekStatusEnum.Virgin) MaakLeeg();
            if (BotRec.HeeftNooitEbos) BotZoekStatus = DhDbBotZoekStatusEnum.Leeg; else BotZoekStatus = DhDbBotZoekStatusEnum.Virgin;
            OnMarkeer();
        }

        internal void MaakLeeg()
        {
            ZkBoRecList.Clear();
            MainZkEboRecList.Clear();
            BronZkEboRecList.Clear();
        }

        internal void OnMarkeer()
        {
            Mark = 0;
        }
        /// <summary>
        /// Clears only the bits in Mask, while the overload without arguments clears every bit.
        /// </summary>
        internal void OnMarkeer(byte Mask)
        {
            Mark &= (byte)(~Mask);
        }
        internal void Markeer(byte Mark)
        {
            this.Mark |= Mark;
        }
        /// <summary>
        /// Adds the bot to the list only when none of the given bits is set yet, then sets them.
        /// Repeated calls therefore add the bot once, until those bits are cleared again.
        /// </summary>
        internal void Markeer(byte Mark, List<DhDbMemDbpZoekSessieBot> MemDbZoekSessieBotLijst)
        {
            if ((this.Mark & Mark) == 0)
            {
                MemDbZoekSessieBotLijst.Add(this);
                this.Mark |= Mark;
            }
        }
    }
}
