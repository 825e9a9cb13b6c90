using System.Collections.Generic;
using System.Linq;
using CylaZo.BlokDefinitie;

namespace CylaZo.Dependencies
{
    public static class DependencyGraphHelper
    {
        /// <summary>
        /// Resolves a name path, ignoring case, to a part. A path starting with an empty segment is
        /// absolute and searched from the top level. A path that is empty or does not match returns
        /// null.
        /// </summary>
        public static Gebouwbrok ZoekPad(IEnumerable<string> pad, IEnumerable<Gebouwbrok> gebouwbrokken, IEnumerable<Gebouwbrok> topLevelGebouwbrokken, bool allowSearchingUp)
        {
            if (!pad.Any())
            {
                return null;
            }

            if (pad.First() == "")
            {
                return ZoekPad(pad.Tail(), topLevelGebouwbrokken, topLevelGebouwbrokken, false);
            }

            var huidig = gebouwbrokken.FirstOrDefault(brok => brok.Naam.ToLowerInvariant() == pad.First().ToLowerInvariant());
            if (huidig == null)
            {
                // Searching upward applies only to single-segment paths and only when the current
                // level lies inside a module, seen from the Parent of its first part.
                if (allowSearchingUp && gebouwbrokken.Any() && gebouwbrokken.First().Parent != null && !pad.Skip(1).Any())
                {
                    //Elements in a module can except for parent-elements also be dependent on the
                    //rest of the woning, so if we didn't find the element we are looking for,
                    //continue looking higher up in the structure.
                    var module = gebouwbrokken.First().Parent.Parent;
                    if (module == null)
                    {
                        // Above the outermost module lies the top level, which is searched once
                        // more without going further up.
                        return ZoekPad(pad, topLevelGebouwbrokken, topLevelGebouwbrokken, false);
                    }

                    return ZoekPad(pad, module.Gebouwbrokken, topLevelGebouwbrokken, allowSearchingUp);
                }

                return null;
            }

            if (pad.Count() == 1)
            {
                return huidig;
            }

            if (huidig is Gebouwmodule)
            {
                // The remaining segments must lie within this module, so searching upward is
                // turned off.
                return ZoekPad(pad.Skip(1).ToList(), (huidig as Gebouwmodule).Gebouwbrokken, topLevelGebouwbrokken, false);
            }

            return null;
        }
    }
}
