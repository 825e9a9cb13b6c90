/*
 * Identifies one placement of a house part that can be selected: a fragment key, a transformation
 * and the part's configuration. Equality compares the configuration through its MaakConfigKey()
 * string rather than by reference, so two objects built separately for the same placement count as
 * equal. This lets SelectieMapper use the object as a dictionary key and lets SelectieMappings
 * find it with Contains.
 */
using DhGeometrie;
using CylaZo.Sessie;
using System;

namespace CylaZo.Analyse
{
    public class SelecteerbaarElement
    {
        public SelecteerbaarElement(string fragmentKey, DhGeTransformatie transformatie, WoningDeelConfiguratie woningDeelConfiguratie)
        {
            FragmentKey = fragmentKey;
            Transformatie = transformatie;
            WoningDeelConfiguratie = woningDeelConfiguratie;
        }

        public WoningDeelConfiguratie WoningDeelConfiguratie { get; }
        public string FragmentKey { get; }
        public DhGeTransformatie Transformatie { get; }

        public override bool Equals(object obj)
            => (obj is SelecteerbaarElement other) && (FragmentKey == other.FragmentKey) && Transformatie.Equals(other.Transformatie) && (WoningDeelConfiguratie.MaakConfigKey() == other.WoningDeelConfiguratie.MaakConfigKey());

        /// <summary>
        /// Combines the hashes of the same three values that Equals compares, so equal objects get
        /// equal hashes.
        /// </summary>
        public override int GetHashCode() => FragmentKey.GetHashCode() ^ Transformatie.GetHashCode() ^ WoningDeelConfiguratie.MaakConfigKey().GetHashCode();

        public override string ToString() => FragmentKey;
    }
}
