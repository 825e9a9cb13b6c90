/*
 * Holds a rate type with an Id, a name and a percentage; equality and hashing use only Id, so
 * instances sharing an Id but differing in name or percentage count as equal.
 */
using Common.Logging;
using DBBCommon.Entities.RekenModel;
using DhDocument;
using DhDocument.Generic;
using DhDocument.Generic.Styles;
using DhDocument.Generic.Styles.Helpers;
using DhEval.KeyValues;
using DhGebouwModel;
using DhGebouwModel.Entities;
using DhGebouwModel.Entities.Gebouwbroken;
using WoningGenerator.Basis;

namespace WoningGenerator
{
    public class BtwType
    {
        public int Id { get; set; }
        public string Naam { get; set; }
        public decimal Percentage { get; set; }
        public BtwType()
        {

        }
        public BtwType(int id, string naam, decimal percentage)
        {
            Id = id;
            Naam = naam;
            Percentage = percentage;
        }

        public override bool Equals(object obj)
        {
            // The is test also rejects null, so the cast below cannot yield null.
            if (!(obj is BtwType)) return false;
            BtwType other = obj as BtwType;
            return Id == other.Id;
        }

        public override int GetHashCode()
        {
            // Matches Equals, which compares only Id.
            return Id.GetHashCode();
        }
    }
}
