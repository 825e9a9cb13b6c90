using CylaZo.Dependencies;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Linq;
using System.Text.RegularExpressions;
using System.Runtime.Serialization;

namespace CylaZo.BlokDefinitie
{
    /// <summary>
    /// Gebouwbrok: vormt een gebouwmodule (bestaande uit bouwstenen en/of subgebouwmodules) samen met
    /// de informatie over de geometrie 
    /// </summary>
    public abstract class Gebouwbrok : INotifyPropertyChanged
    {
        #region Class members

        private Gebouwmodule mParent;
        /// <summary>
        /// Stays -1 until the setter or GeefUniekeIds assigns a value.
        /// </summary>
        protected int mId = -1;
        protected Guid mPersistenceId;
        protected string mNaam;
        protected bool mUitgeschakeld;
        protected HashSet<PadDependency> mDependencies = new HashSet<PadDependency>();
        #endregion

        #region Constructor

        /// <summary>
        /// Construeer een leeg gebouwbrok
        /// </summary>
        protected Gebouwbrok()
        {
        }

        #endregion

        #region Kopieeren
     
        /// <summary>
        /// Kopieer het Gebouwbrok
        /// </summary>
        /// <param name="cameraStandpunten">Kopieer de standpunten die nodig zijn voor dit gebouwbrok</param>
        /// <param name="typologieen">Kopieer de typologieen die nodig zijn voor dit gebouwbrok</param>
        /// <param name="materiaalSets">dMateriaalsets die nodig zijn voor deze gebouwmodule</param>
        /// <param name="bouwlagen">bewerkt door alle opgegeven bouwlagen</param>
        /// <returns>gekopieerde bewerker</returns>
        public abstract Gebouwbrok Copy(IEnumerable<CameraStandpunt> cameraStandpunten = null,
            IEnumerable<Typologie> typologieen = null,
            IEnumerable<MateriaalSet> materiaalSets = null,
            IEnumerable<Bouwlaag> bouwlagen = null);

        #endregion
        #region Class properties

        /// <summary>
        /// (Optionele) parent waar het gebouwbrok onder hangt
        /// </summary>
        public Gebouwmodule Parent
        {
            get { return mParent; }
            set
            {
                // The event fires only when the value actually changes, so assigning the same
                // parent is silent.
                var oldValue = Parent;
                mParent = value;
                if (oldValue != Parent) OnPropertyChanged("Parent");
            }
        }

        /// <summary>
        /// Een Id dat gebruikt kan worden om het gebouwbrok uniek te identificeren
        /// Voor Dcj files moet de Id en Guid 1 op 1 worden doorgemapt anders werkt dit niet. In 
        /// DAP niveau 1 is het verchil zo geëninctseerd dat dit geen problemen geeft bij sync.
        /// Bij post DAP niveau-1 moet een en ander gestabiliseerd worden.
        /// </summary>
        public int Id
        {
            get { return mId; }
            set { mId = value; }
        }

        /// <summary>
        /// De Guid die in DCJ de Name Guid van het Instance Object bevat. Normaal wordt de PersistenceId als OID
        /// gebruikt, maar bij de synchronisatie en Woonfabriek lukt dat niet met Ifc GUIDs. Daar werkt de Ifc 
        /// elementId beter voor.
        /// </summary>
        public Guid PersistenceId
        {
            get { return mPersistenceId; }
            set
            {
                var oldValue = PersistenceId;
                mPersistenceId = value;
                if (oldValue != PersistenceId) OnPropertyChanged("PersistenceId");
            }
        }

        /// <summary>
        /// Naam van het gebouwbrok
        /// </summary>
        public string Naam
        {
            get { return mNaam; }
            set
            {
                var naam = mNaam;
                // Backslashes are removed because they separate path segments in dependency
                // expressions and in the IsZelfReferentie path match. A null value throws here.
                mNaam = value.Replace("\\", "");
                // Old and new name go along in the event args so listeners can act on the rename.
                if(Naam!=naam) OnPropertyChanged("Naam", naam, Naam);
            }
        }
        
        /// <summary>
        /// True als het gebouwbrok bij projectmodules uitgeschakeld is en dus niet berekent
        /// moet worden.
        /// </summary>
        public bool Uitgeschakeld
        {
            get { return mUitgeschakeld; }
            set
            {
                var oldValue = Uitgeschakeld;
                mUitgeschakeld = value;
                if (oldValue != Uitgeschakeld) OnPropertyChanged("Uitgeschakeld");
            }
        }

        /// <summary>
        /// Dummy die, waar nodig, in het gebouwbrok utgeleend kan worden voor
        /// het opleggen van dependancies aan statusproxyy.
        /// </summary>
        [IgnoreDataMember]
        public bool StatusProxy { get { return false; } }

        #endregion



        #region General

        /// <summary>
        /// Return het volledig gekwalificeerde pad naar het gebouwbrok, namelijk de weg
        /// langs alle parents tot het gebouwbrok, gevolgd door de naam van het brok zelf.
        /// Standaard start het pad bij het Gebouwbrok, maar is base overgeladen door bv 
        /// Projectmodule
        /// </summary>
        /// <returns></returns>
        public List<string> GeefPad()
        {
            // Recursive through the parents, root first. Parent path ["Woning"] plus Naam "Gevel"
            // gives ["Woning", "Gevel"]. A cycle in the parent chain would recurse without end.
            return (Parent == null ? new List<string>() : Parent.GeefPad()).Append(Naam).ToList();
        }

        /// <summary>
        /// Update de paden in de dependencies collection van dit gebouwbrok
        /// </summary>
        protected void UpdateDependencies()
        {
            // The set is rebuilt from scratch, so references removed from a property also
            // disappear here.
            mDependencies.Clear();
            // Matches "[prefix:path]" or "[path]" without nesting. Group 1 is the optional prefix
            // including its colon, group 2 the path. For "[Site:A\B]" group 1 is "Site:" and group
            // 2 is "A\B".
            var regex = new Regex(@"\[([^:\[\]]+:)?([^\[\]]+)\]");
            // Properties with null or empty content add no dependencies.
            foreach (var property in GetPropertiesWithDependencies().Where(info => !string.IsNullOrEmpty(info.Content)))
            {
                foreach (Match match in regex.Matches(property.Content))
                {
                    // The prefix comparison ignores case, so "[SITE:...]" is skipped as well.
                    if (match.Groups[1].Value.ToLowerInvariant() == "site:") continue; //sites zijn ge herstructureerd

                    // References to this piece itself are dropped, except for Cad properties,
                    // which keep them.
                    if (IsZelfReferentie(match) && property.Type != DependencyType.Cad)
                        continue;

                    // The path is split on backslashes, so a leading backslash yields an empty
                    // first element. "\A\B" becomes ["", "A", "B"].
                    var path = match.Groups[2].Value.Split('\\').ToList();
                    mDependencies.Add(new PadDependency(path, property.Type));
                }
            }
            // Raised on every call, even when the collected set is unchanged.
            OnPropertyChanged("Dependencies");
        }

        private bool IsZelfReferentie(Match match)
        {
            // A reference counts as pointing at this piece when it is "optie", equals the own
            // Naam, or equals the full path with a leading backslash. For path ["Woning", "Gevel"]
            // that last form is "\Woning\Gevel". All three checks ignore case.
            return match.Groups[2].Value.ToLowerInvariant() == "optie" ||
                string.Equals(match.Groups[2].Value, Naam ?? "", StringComparison.InvariantCultureIgnoreCase) ||
                Regex.IsMatch(match.Groups[2].Value, @"^\\" + Regex.Escape(string.Join(@"\", GeefPad())) + @"$", RegexOptions.IgnoreCase);
        }

        #endregion

        #region Metadata

        /// <summary>
        /// Override in derived types which uses properties stored in the metadata dictionary. By
        /// having to override this function, we enforce storing properties in the dictionary that
        /// may contain dependencies (which will be updated by UpdateDependencies), while ignoring 
        /// properties that do never contain any dependencies.
        /// </summary>
        protected abstract IEnumerable<PropertyWithDependency> GetPropertiesWithDependencies();

        #endregion

        #region Debug interface

        /// <summary>
        /// Gets the debugger display.
        /// </summary>
        /// <value>The debugger display.</value>
        public virtual string DebuggerDisplay { get { return GetType().Name + ": " + Naam; } }

        /// <summary>
        /// Serves as a hash function for a particular type.
        /// </summary>
        /// <returns>Hash of this gebouwbrok</returns>
        public override int GetHashCode()
        {
            // Hash and equality use only Id. Id must not change while the instance sits in a
            // hash-based collection, or lookups will miss it.
            return Id;
        }

        /// <summary>
        /// Determines whether the specified <see cref="System.Object" /> is equal to this instance.
        /// </summary>
        /// <param name="obj">The <see cref="System.Object" /> to compare with this instance.</param>
        /// <returns><c>true</c> if the specified <see cref="System.Object" /> is equal to
        /// this instance; otherwise, <c>false</c>.</returns>
        public override bool Equals(object obj)
        {
            // Two pieces that both still have the default Id -1 compare equal.
            return obj is Gebouwbrok && (obj as Gebouwbrok).Id == Id;
        }

        /// <summary>
        /// Returns a <see cref="System.String" /> that represents this instance.
        /// </summary>
        /// <returns>A <see cref="System.String" /> that represents this instance.</returns>
        public override string ToString()
        {
            return DebuggerDisplay; // as a convenient bonus we also get the debugger display in the tooltips
        }

        #endregion

        #region Dependencies

        /// <summary>
        /// Collectie van dependencies, uitsluitend om sync goed te laten lopen.
        /// In DCJ niveau-1                                                                                                     
        /// </summary>
        [IgnoreDataMember]
        public HashSet<PadDependency> Dependencies { get { return mDependencies; } }

        #endregion

        #region Status synchronization

        /// <summary>
        /// Raise the StatusProxy event in order to sync tansparency setting with ITG/superstramien. 
        /// </summary>
        public void UpdateStatusProxy()
        {
            // StatusProxy always returns false. Only the event matters, so listeners that depend
            // on it re-evaluate.
            OnPropertyChanged("StatusProxy");
        }

        #endregion

        #region INotifyPropertyChanged implementation


        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Raises the PropertyChanged event.
        /// </summary>
        /// <param name="propertyName"></param>
        protected virtual void OnPropertyChanged(string propertyName)
        {
            // The handler is copied to a local so an unsubscribe between the null check and the
            // call cannot cause a null invocation.
            var temp = PropertyChanged;
            if (temp != null) temp(this, new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// Raises the PropertyChanged event with the old and new value wrapped in a PropertyValueChangedEventArgs.
        /// </summary>
        /// <param name="propertyName"></param>
        /// <param name="oldValue"> </param>
        /// <param name="newValue"> </param>
        protected virtual void OnPropertyChanged(string propertyName, object oldValue, object newValue)
        {
            var temp = PropertyChanged;
            if (temp != null) temp(this, new PropertyValueChangedEventArgs(propertyName, oldValue, newValue));
        }

        /// <summary>
        /// Raises the PropertyChanged event wrapped in a RoutedPropertyChangedEventArgs.
        /// </summary>
        /// <param name="propertyName"></param>
        /// <param name="originalSender"> </param>
        protected virtual void OnPropertyChanged(string propertyName, object originalSender)
        {
            var temp = PropertyChanged;
            if (temp != null) temp(this, new RoutedPropertyChangedEventArgs(propertyName, originalSender));
        }

        #endregion

        #region Copy helper functions

        /// <summary>
        /// Since gebouwbrok is the base in a derivation tree including gebouwmodule and (sub/project) module, the GeefUniekeIds function
        /// is base by all other types down the tree. The general idea is that the function is used to set all non-persistent ID's
        /// that are required when sending the build to SAP, but needs to be done on the fly to not affect the original module
        /// by the ID setting mechanism.The woning or module is passed in order to correctly update its HoogesteGebouwbrokId property
        /// </summary>
        /// <param name="woning">woning the object is part of</param>
        public virtual void GeefUniekeIds(Woning woning)
        {
            // Incremented before assigning, so the new Id is one above the highest used so far.
            // With HoogsteGebouwbrokId 7 this piece gets 8. Each call also replaces the
            // PersistenceId.
            woning.HoogsteGebouwbrokId++;
            Id = woning.HoogsteGebouwbrokId;
            PersistenceId = Guid.NewGuid();
        }
        #endregion

        /// <summary>
        /// Inhoud van een property die dependencies kan bevatten, samen met het type dependency.
        /// </summary>
        [DebuggerDisplay("{Content}, {Type}")]
        protected class PropertyWithDependency
        {
            public string Content { get; private set; }

            public DependencyType Type { get; private set; }

            public PropertyWithDependency(string content, DependencyType type)
            {
                Content = content;
                Type = type;
            }
        }

        /// <summary>
        /// Vereist is listed first for compatibility when opening projectmodules. Keep the member
        /// order when adding values.
        /// </summary>
        public enum DependencyType
        {
            //option for backward compatibility with opening projectmodules
            Vereist, 

            Cad,

            Overig
        }
    }
}
