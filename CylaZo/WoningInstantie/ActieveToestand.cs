/*
 * Each building part and material part has an active state. That state exposes the Id, name and
 * persistence id of the selected option or material, or fixed empty values when nothing is
 * selected. The abstract base class bases equality and hashing on Id alone, and the material
 * subclass narrows equality to also compare Naam.
 */
using System;

namespace CylaZo.WoningInstantie
{
    [System.Diagnostics.DebuggerDisplay("{DebuggerDisplay,nq}")]
    public abstract class ActieveToestand
    {
        /// <summary>
        /// Subclasses return this Id when no option or material is selected. Because equality uses
        /// Id, any two empty states compare equal.
        /// </summary>
        public const int NietsToegestaan = -1;

        public abstract int Id { get; }
        public abstract Guid PersistenceId { get; }
        public abstract string Naam { get; }

        public virtual string DebuggerDisplay
        {
            get { return $"{Id} {PersistenceId} {Naam}"; }
        }

        public override bool Equals(object obj)
        {
            // Only Id is compared. So an instance of either subclass matches any ActieveToestand
            // with the same Id, whatever its concrete type.
            return obj is ActieveToestand && Id == (obj as ActieveToestand).Id;
        }

        public override int GetHashCode()
        {
            return Id.GetHashCode();
        }

        public override string ToString()
        {
            return DebuggerDisplay;
        }
    }

    public class GebouwdeelToestand : ActieveToestand
    {
        public BlokDefinitie.GebouwdeelOptie ActieveOptie { get; set; }

        public override int Id
        {
            get
            {
                // A null option gives NietsToegestaan, and Naam and PersistenceId below give ""
                // and Guid.Empty, so no property throws on an empty state.
                if (ActieveOptie != null)
                {
                    return ActieveOptie.Id;
                }

                return NietsToegestaan;
            }
        }

        public override string Naam
        {
            get
            {
                if (ActieveOptie == null)
                {
                    return "";
                }

                return ActieveOptie.Naam;
            }
        }

        public override Guid PersistenceId
        {
            get
            {
                if (ActieveOptie == null)
                {
                    return Guid.Empty;
                }

                return ActieveOptie.PersistenceId;
            }
        }

        public GebouwdeelToestand()
        {
        }

        public GebouwdeelToestand(BlokDefinitie.GebouwdeelOptie actieveOptie)
        {
            ActieveOptie = actieveOptie;
        }
    }

    public class MateriaalbrokToestand : ActieveToestand
    {
        public BlokDefinitie.Materiaal ActiefMateriaal { get; set; }

        public override int Id
        {
            get
            {
                if (ActiefMateriaal == null)
                {
                    return NietsToegestaan;
                }

                return ActiefMateriaal.Id;
            }
        }

        public override string Naam
        {
            get
            {
                if (ActiefMateriaal == null)
                {
                    return "";
                }

                return ActiefMateriaal.Naam;
            }
        }

        public override Guid PersistenceId
        {
            get
            {
                if (ActiefMateriaal == null)
                {
                    return Guid.Empty;
                }

                return ActiefMateriaal.PersistenceId;
            }
        }

        public MateriaalbrokToestand()
        {
        }

        public MateriaalbrokToestand(BlokDefinitie.Materiaal actiefMateriaal)
        {
            ActiefMateriaal = actiefMateriaal;
        }

        public override bool Equals(object obj)
        {
            // Unlike the base class, this requires the same concrete type and the same Naam as
            // well as the same Id. Two empty material states both have NietsToegestaan and "", so
            // they are equal.
            return obj is MateriaalbrokToestand && (obj as MateriaalbrokToestand).Id == Id && (obj as MateriaalbrokToestand).Naam == Naam;
        }

        public override int GetHashCode()
        {
            // The XOR of both hashes keeps equal instances, which share Id and Naam, on equal hash
            // codes.
            return Id.GetHashCode() ^ Naam.GetHashCode();
        }
    }
}
