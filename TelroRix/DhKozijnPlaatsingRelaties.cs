/*
 * Stores one relation object per placement of a view and keeps both directions of each link in
 * step: a filling's border profiles and each profile's adjoining fillings, a nested placement's
 * filling and that filling's nested list, and a mounting profile and the profiles it carries.
 * Relations are created on first lookup, so the indexer and every Add register the placements they
 * touch. Removing, replacing or splitting a placement scans all remaining relations and rewrites
 * their references to it. Removing a filling first removes the fillings nested in it, then reports
 * which placements go and which border profiles stay.
 */
using System.Collections.Generic;
using System.Linq;

namespace TelroRix
{
    /// <summary>
    /// De relaties tussen de plaatsingen van een aanzicht: welke randprofielen een vulling heeft,
    /// welke plaatsingen in een vulling genest zijn en op welk montageprofiel een plaatsing zit.
    /// Iedere plaatsing heeft een eigen <see cref="DhKozijnPlaatsingRelatie"/>.
    /// </summary>
    public class DhKozijnPlaatsingRelaties
    {
        /// <summary>
        /// Keys are the placements themselves, so one placement has exactly one relation here.
        /// </summary>
        private Dictionary<DhKozijnPlaatsing, DhKozijnPlaatsingRelatie> mRelaties = new Dictionary<DhKozijnPlaatsing, DhKozijnPlaatsingRelatie>();

        /// <summary>
        /// Reading creates and stores an empty relation for an unknown placement, so a lookup alone
        /// raises Count.
        /// </summary>
        public DhKozijnPlaatsingRelatie this[DhKozijnPlaatsing plaatsing]
        {
            get { return Geef(plaatsing); }
        }

        public int Count
        {
            get { return mRelaties.Count; }
        }

        /// <summary>
        /// Lazy lookup used by every Add and by Nest, so linking two placements also registers
        /// both.
        /// </summary>
        private DhKozijnPlaatsingRelatie Geef(DhKozijnPlaatsing plaatsing)
        {
            DhKozijnPlaatsingRelatie relatie;
            if (!mRelaties.TryGetValue(plaatsing, out relatie))
            {
                relatie = new DhKozijnPlaatsingRelatie(plaatsing);
                mRelaties.Add(plaatsing, relatie);
            }
            return relatie;
        }

        /// <summary>
        /// Een vulling met haar randprofielen, eventueel genest in een oudervulling.
        /// </summary>
        public void Add(DhKozijnVullingPlaatsing vulling, List<DhKozijnProfielPlaatsing> randprofielen, DhKozijnVullingPlaatsing ouder)
        {
            DhKozijnPlaatsingRelatie relatie = Geef(vulling);
            // Copies the caller's list and replaces any earlier border list of this filling, so
            // later changes to the argument do not reach the relation.
            relatie.BevatRandprofielen = new List<DhKozijnProfielPlaatsing>(randprofielen);
            foreach (DhKozijnProfielPlaatsing profiel in randprofielen)
            {
                DhKozijnPlaatsingRelatie profielRelatie = Geef(profiel);
                // The Contains checks keep the reverse lists free of duplicates when the same
                // filling is added again.
                if (!profielRelatie.AangrenzendeVullingen.Contains(vulling)) profielRelatie.AangrenzendeVullingen.Add(vulling);
                if (!profielRelatie.ZitInRandprofielenVan.Contains(vulling)) profielRelatie.ZitInRandprofielenVan.Add(vulling);
            }
            // Without a parent the filling's ZitInVulling is left as it was.
            if (ouder != null) Nest(vulling, ouder);
        }

        public void Add(DhKozijnVullingPlaatsing vulling, List<DhKozijnProfielPlaatsing> randprofielen)
        {
            Add(vulling, randprofielen, null);
        }

        /// <summary>
        /// Een plaatsing (stolp-, glasroede-, glaslatprofiel, rooster) die in een vulling ligt.
        /// </summary>
        public void Add(DhKozijnPlaatsing plaatsing, DhKozijnVullingPlaatsing vulling)
        {
            Nest(plaatsing, vulling);
        }

        /// <summary>
        /// Een profiel in een vulling dat op een montageprofiel zit; de buren in de lijst van gelijke
        /// profielen zijn de vorige en volgende rand.
        /// </summary>
        public void Add(DhKozijnProfielPlaatsing profiel, DhKozijnVullingPlaatsing vulling, List<DhKozijnProfielPlaatsing> rondgang, DhKozijnProfielPlaatsing montageProfiel)
        {
            Nest(profiel, vulling);
            DhKozijnPlaatsingRelatie relatie = Geef(profiel);
            // The parts of the border form a ring, so the neighbours wrap around. With 4 parts and
            // index 0, the previous one is (0+4-1)%4 = 3 and the next one is 1. If the profile is
            // missing from the ring or it is the only part, the existing neighbours are left
            // unchanged.
            int index = rondgang.IndexOf(profiel);
            if (index >= 0 && rondgang.Count > 1)
            {
                relatie.BevatRandVorige = rondgang[(index + rondgang.Count - 1) % rondgang.Count];
                relatie.BevatRandVolgende = rondgang[(index + 1) % rondgang.Count];
            }
            if (montageProfiel != null)
            {
                relatie.BevatMontageProfiel = montageProfiel;
                // Records the reverse link, so the mounting profile knows every profile that sits
                // on it.
                List<DhKozijnProfielPlaatsing> montage = Geef(montageProfiel).IsMontageprofielVan;
                if (!montage.Contains(profiel)) montage.Add(profiel);
            }
        }

        /// <summary>
        /// Overwrites the placement's parent filling and adds it once to that filling's nested
        /// list.
        /// </summary>
        private void Nest(DhKozijnPlaatsing plaatsing, DhKozijnVullingPlaatsing vulling)
        {
            Geef(plaatsing).ZitInVulling = vulling;
            List<DhKozijnPlaatsing> nesting = Geef(vulling).BevatNesting;
            if (!nesting.Contains(plaatsing)) nesting.Add(plaatsing);
        }

        /// <summary>
        /// Haalt een plaatsing uit alle relaties.
        /// </summary>
        public void Remove(DhKozijnPlaatsing plaatsing)
        {
            DhKozijnPlaatsingRelatie relatie;
            // Removing a placement that is not registered does nothing, so removing it again is
            // harmless.
            if (!mRelaties.TryGetValue(plaatsing, out relatie)) return;
            mRelaties.Remove(plaatsing);
            // The placement can be referenced from any other relation, so every one is scanned.
            // Profile links and filling links are cleared by type.
            foreach (DhKozijnPlaatsingRelatie ander in mRelaties.Values)
            {
                ander.BevatNesting.Remove(plaatsing);
                if (plaatsing is DhKozijnProfielPlaatsing profiel)
                {
                    ander.BevatRandprofielen.Remove(profiel);
                    ander.IsMontageprofielVan.Remove(profiel);
                    // Passes null as the replacement, so links to this profile held in the other
                    // relation go through VervangProfielRelaties.
                    ander.VervangProfielRelaties(profiel, null);
                }
                if (plaatsing is DhKozijnVullingPlaatsing vulling)
                {
                    ander.AangrenzendeVullingen.Remove(vulling);
                    ander.ZitInRandprofielenVan.Remove(vulling);
                    if (ander.ZitInVulling == vulling) ander.ZitInVulling = null;
                }
            }
            // Clears the placement's own link only if it still points to the removed relation, so
            // a placement that was already given a new relation keeps it.
            if (plaatsing.Relatie == relatie) plaatsing.Relatie = null;
        }

        /// <summary>
        /// Verwijdert een vulling met alles wat in haar genest is. Randprofielen die alleen aan deze
        /// vulling grenzen verdwijnen mee; randprofielen die ook aan een andere vulling grenzen blijven
        /// en moeten worden aangepast.
        /// </summary>
        public void Remove(DhKozijnVullingPlaatsing vulling, out List<DhKozijnPlaatsing> teVerwijderen, out List<DhKozijnPlaatsing> teHandhaven)
        {
            teVerwijderen = new List<DhKozijnPlaatsing>();
            teHandhaven = new List<DhKozijnPlaatsing>();
            DhKozijnPlaatsingRelatie relatie;
            if (!mRelaties.TryGetValue(vulling, out relatie)) return;

            // Iterates over a copy because Remove(genest) takes genest out of this same nesting
            // list. Nested fillings are handled first, so their adjoining links are gone before
            // the border profiles below are checked.
            foreach (DhKozijnPlaatsing genest in relatie.BevatNesting.ToList())
            {
                if (genest is DhKozijnVullingPlaatsing binnen)
                {
                    Remove(binnen, out List<DhKozijnPlaatsing> weg, out List<DhKozijnPlaatsing> blijft);
                    teVerwijderen.AddRange(weg);
                    foreach (DhKozijnPlaatsing b in blijft) if (!teHandhaven.Contains(b)) teHandhaven.Add(b);
                }
                else
                {
                    teVerwijderen.Add(genest);
                    Remove(genest);
                }
            }
            foreach (DhKozijnProfielPlaatsing profiel in relatie.BevatRandprofielen)
            {
                DhKozijnPlaatsingRelatie profielRelatie = Geef(profiel);
                // A profile stays when it still adjoins some other filling. Example: a profile
                // kept by an inner filling because it also bordered this filling no longer has any
                // other neighbour once the inner filling is removed, so it is deleted here.
                if (profielRelatie.AangrenzendeVullingen.Any(c => c != vulling))
                {
                    if (!teHandhaven.Contains(profiel)) teHandhaven.Add(profiel);
                }
                else if (!teVerwijderen.Contains(profiel))
                {
                    teVerwijderen.Add(profiel);
                }
            }
            Remove(vulling);
            teVerwijderen.Add(vulling);
            // Removes each deleted placement from the relations and drops it from the keep list.
            // The earlier per-filling Remove calls make repeated entries harmless.
            foreach (DhKozijnPlaatsing weg in teVerwijderen)
            {
                Remove(weg);
                teHandhaven.Remove(weg);
            }
        }

        /// <summary>
        /// Een nieuw profiel neemt alle relaties van het oude over.
        /// </summary>
        public void Replace(DhKozijnProfielPlaatsing oud, DhKozijnProfielPlaatsing nieuw)
        {
            // Nothing changes for a null or identical profile, or for an old profile that is not
            // registered.
            if (oud == null || nieuw == null || oud == nieuw) return;
            DhKozijnPlaatsingRelatie relatie;
            if (!mRelaties.TryGetValue(oud, out relatie)) return;
            mRelaties.Remove(oud);
            // The new profile's relation is built from the old relation and stored under the new
            // key, overwriting any relation the new profile already had. The old placement's own
            // Relatie is not touched.
            DhKozijnPlaatsingRelatie nieuweRelatie = new DhKozijnPlaatsingRelatie(nieuw, relatie);
            nieuw.Relatie = nieuweRelatie;
            mRelaties[nieuw] = nieuweRelatie;
            // This also visits the new relation itself, so self-references carried over from the
            // old relation are rewritten. Filling-only lists are skipped because they never hold
            // profiles.
            foreach (DhKozijnPlaatsingRelatie ander in mRelaties.Values)
            {
                VervangInLijst(ander.BevatRandprofielen, oud, nieuw);
                VervangInLijst(ander.IsMontageprofielVan, oud, nieuw);
                VervangInLijst(ander.BevatNesting, oud, nieuw);
                ander.VervangProfielRelaties(oud, nieuw);
            }
        }

        /// <summary>
        /// Een kaderprofiel is in delen gesplitst: ieder deel grenst aan dezelfde vullingen en komt in
        /// hun rand op de plaats van het oude profiel.
        /// </summary>
        public void Splits(DhKozijnProfielKaderPlaatsing profiel, List<DhKozijnProfielPlaatsing> delen)
        {
            DhKozijnPlaatsingRelatie relatie;
            if (!mRelaties.TryGetValue(profiel, out relatie)) return;
            // Each part gets a relation built from the frame profile's relation, so every part
            // adjoins the same fillings.
            foreach (DhKozijnProfielPlaatsing deel in delen)
            {
                DhKozijnPlaatsingRelatie deelRelatie = new DhKozijnPlaatsingRelatie(deel, relatie);
                deel.Relatie = deelRelatie;
                mRelaties[deel] = deelRelatie;
            }
            mRelaties.Remove(profiel);
            foreach (DhKozijnPlaatsingRelatie ander in mRelaties.Values)
            {
                int index = ander.BevatRandprofielen.IndexOf(profiel);
                if (index >= 0)
                {
                    ander.BevatRandprofielen.RemoveAt(index);
                    // Keeps the border order. For a border [A, K, B] with K split into [K1, K2],
                    // the result is [A, K1, K2, B].
                    ander.BevatRandprofielen.InsertRange(index, delen);
                }
                ander.VervangProfielRelaties(profiel, null);
            }
        }

        public DhKozijnPlaatsingRelaties Copy()
        {
            DhKozijnPlaatsingRelaties kopie = new DhKozijnPlaatsingRelaties();
            // The keys are the same placement objects, and only the relation objects are built
            // anew. Unlike Replace and Splits, this does not set the placements' Relatie.
            foreach (KeyValuePair<DhKozijnPlaatsing, DhKozijnPlaatsingRelatie> paar in mRelaties)
            {
                kopie.mRelaties.Add(paar.Key, new DhKozijnPlaatsingRelatie(paar.Key, paar.Value));
            }
            return kopie;
        }

        /// <summary>
        /// Replaces only the first occurrence, in place, so the item keeps its position in the
        /// list.
        /// </summary>
        private static void VervangInLijst<T>(List<T> lijst, T oud, T nieuw) where T : class
        {
            int index = lijst.IndexOf(oud);
            if (index >= 0) lijst[index] = nieuw;
        }
    }
}
