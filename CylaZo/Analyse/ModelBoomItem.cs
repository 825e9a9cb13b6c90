/*
 * A tree node that holds a name, a property dictionary, a list of linked object ids and its child
 * nodes. Children are handed in at construction as already-built nodes, and the single-id
 * constructor forwards to the list constructor.
 */
using DhGeometrie;
using System.Collections.Generic;
using System.Linq;

namespace CylaZo.Analyse
{
    public class ModelBoomItem
    {
        #region Properties (4)

        public List<ModelBoomItem> Children { get; set; }

        public List<DhGeObjectId> KoppelIds { get; set; }

        public string Naam { get; set; }

        public Dictionary<string, object> Properties { get; set; }

        #endregion Properties

        #region Constructors (2)

        public ModelBoomItem(string naam, Dictionary<string, object> properties, DhGeObjectId koppelId, params ModelBoomItem[] children)
            : this(naam, properties, new List<DhGeObjectId> { koppelId }, children)
        { }

        public ModelBoomItem(string naam, Dictionary<string, object> properties, List<DhGeObjectId> koppelIds, params ModelBoomItem[] children)
        {
            Naam = naam;
            // Null ids are dropped here, so passing a null id to the single-id constructor gives
            // an empty KoppelIds list.
            KoppelIds = koppelIds.Where(koppelId => koppelId != null).ToList();
            Children = children.ToList();
            Properties = properties;
        }

        #endregion Constructors
    }
}
