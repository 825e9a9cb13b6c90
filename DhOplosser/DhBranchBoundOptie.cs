/*
 * Describes one selectable option: a name that is empty by default, in which case
 * OplossingToString leaves it out, and a Tag that can hold any caller object.
 */
namespace DhOplosser
{
    public class DhBranchBoundOptie
    {
        string mNaam;
        object mTag;

        /// <summary>
        /// Constructors
        /// </summary>
        public DhBranchBoundOptie()
        {
            mNaam = "";
        }

        /// <summary>
        /// Naam
        /// </summary>
        public string Naam
        {
            get { return mNaam; }
            set { mNaam = value; }
        }

        /// <summary>
        /// Tag
        /// </summary>
        public object Tag
        {
            get { return mTag; }
            set { mTag = value; }
        }

    }
}
