/*
 * Reads the general dimensions and options of a dormer from an instance's items, with defaults
 * that depend on the dormer type. Every value passes through DhItemToDouble, which prefers an
 * item's Waarde over its DefaultWaarde and otherwise falls back to the given default.
 */
using System;
using LorsaLin;
using DhObject;

namespace Stramien.Dakkapel
{
    class DhDakkapelAlgemeen
    {
		#region Constants
        private const double DefaultDakHelling = 45;
		private const double DefaultOverstekLinks = 100;
		private const double DefaultOverstekRechts = 100;
        private const double DefaultOverstekVoor = 100;

		#endregion

        #region Contructors

        /// <summary>
        /// instantie must not be null, since its ObjectId is read at once. Hoogte, Diepte and
        /// Breedte become 0 when their items are missing, the overhangs 100 and the slope 45.
        /// </summary>
        public DhDakkapelAlgemeen(
            DhInstantie instantie,
            DhDakkapel.TypeDakkapel type)
        {
            Instantie = instantie;
            ObjectVerwijzing = instantie.ObjectId.ToString();
            Hoogte = DhItemToDouble(instantie.Items["hoogte"]);            
            Diepte = DhItemToDouble(instantie.Items["diepte"]);
            Breedte = DhItemToDouble(instantie.Items["breedte"]);

            DakHelling = DhItemToDouble(instantie.Items["hellingshoek"], DefaultDakHelling);
            DakkapelType = type;


            OverstekLinks = DhItemToDouble(instantie.Items["overstek links"], DefaultOverstekLinks);
            OverstekRechts = DhItemToDouble(instantie.Items["overstek rechts"], DefaultOverstekRechts);
            OverstekVoor = DhItemToDouble(instantie.Items["overstek voor"], DefaultOverstekVoor);
            BoeiboordLoodrechtOpDakVlak = true;

            // Sleep dormers read their own slope, default 25. An OverstekVoor of exactly 0 turns
            // off BoeiboordLoodrechtOpDakVlak, and exactly 100, which includes the missing-item
            // default, becomes 250; a value of 120 stays 120.
            if (type == DhDakkapel.TypeDakkapel.Sleep)
            {
                DakHellingDakkapel = DhItemToDouble(instantie.Items["helling"], 25);
                if (OverstekVoor == 0)
                {
                    BoeiboordLoodrechtOpDakVlak = false;
                }
                else if (OverstekVoor == 100)
                {
                    OverstekVoor = 250;

                }
            }
            else if (type == DhDakkapel.TypeDakkapel.Zadel)
            {
                GootHoogte = DhItemToDouble(instantie.Items["goothoogte"]);
                OverstekLinks = DhItemToDouble(instantie.Items["overstek links"], 250);
                OverstekRechts = DhItemToDouble(instantie.Items["overstek rechts"], 250);
            }
        }

        #endregion      
        #region Properties

        public Double Hoogte { get; set; }
        public Double GootHoogte { get; set; }

        public Double Diepte { get; private set; }
        public Double Breedte { get; private set; }
        public Double DakHelling { get; private set; }
        public Double DakHellingDakkapel { get; private set; }
        public DhDakkapel.TypeDakkapel DakkapelType { get; private set; }

        public Double OverstekLinks { get; private set; }
        public Double OverstekRechts { get; private set; }
        public Double OverstekVoor { get; private set; }


        public Boolean BoeiboordLoodrechtOpDakVlak { get; private set; }

        public string ObjectVerwijzing { get; private set; }

        public DhInstantie Instantie { get; private set; }

        #endregion

        #region Functies

        /// <summary>
        /// Returns DefaultWaarde when item is null or both its values are null; otherwise the
        /// result of ObjectToDouble is returned as is, because the success flag is not checked.
        /// </summary>
        public static Double DhItemToDouble(DhItem item, Double DefaultWaarde = 0)
        {
            if (item != null)
            {
                bool ConvertedSuccesfully = false;
                if (item.Waarde != null || item.DefaultWaarde != null)
                    return DhWaarde.ObjectToDouble(item.Waarde == null ? item.DefaultWaarde : item.Waarde, out ConvertedSuccesfully);
                else
                {
                    return DefaultWaarde;
                }
            }
            else
            {
                return DefaultWaarde;
            }
        }
        #endregion
    }
}
