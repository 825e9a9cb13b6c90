/*
 * Declares fixed Guid identifiers in static readonly fields; the Empty value here is its own and
 * is not shared with the Empty fields of other classes.
 */
using System;

namespace GalreLin
{
    public class BDPAT
    {
        public static readonly Guid Empty = new Guid("c5ccc252-8108-4960-bfbd-b2eb882c847e");
        public static readonly Guid LagenStapelen = new Guid("31bf989d-0763-496e-9041-797a90dfb768");
        public static readonly Guid MetCombiketel = new Guid("ea8ed893-44f5-480d-9c0d-e962462da83f");
        public static readonly Guid MetDubbelkwartUModel = new Guid("c7e94022-d27a-462c-af54-aedc314c8c28");
        public static readonly Guid MetOnderKwartModel = new Guid("5a66504c-7d8c-4364-82d5-5c1d0e4f08ab");
        /// <summary>
        /// MetDubbelkwartUModel, MetOnderKwartModel and MetBovenkwart each hold a distinct value;
        /// MetOnderKwartModel has a capital K, which a reference must match.
        /// </summary>
        public static readonly Guid MetBovenkwart = new Guid("853fe584-02ee-400f-8452-2153d4301546");
        public static readonly Guid Spiltrap = new Guid("6749a271-237e-4e6e-b38e-ce21febd079d");
        public static readonly Guid Enkelvoudig = new Guid("0367dbbc-7285-4651-97e4-785dbceb966d");
        public static readonly Guid MetLokaleVerwarming = new Guid("000a982a-8238-4c6a-95fe-be7a8e9ccc2b");
    }
}
