/*
 * Base class for building pieces that hang under a parent Gebouwmodule, carry a name and an id,
 * and raise property-change notifications. Subclasses supply text properties through
 * GetPropertiesWithDependencies. UpdateDependencies scans that text for bracketed path references
 * and rebuilds the Dependencies set from them. GeefPad builds the piece's path by taking the
 * parent's path and appending this name.
 */
using DhGebouwModel;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Linq;
using System.Runtime.Serialization;
using System.Text.RegularExpressions;

namespace WoningGenerator
{
    /// <summary>
    /// Een gebouwbrok die op een bepaalde locatie in een gebouw gezet kan worden en bepaalde eigenschappen kan hebben.
    /// </summary>
    public abstract class Gebouwbrok : INotifyPropertyChanged
    {
        protected Gebouwbrok()
        {
        }

        public abstract Gebouwbrok Copy(IEnumerable<CameraStandpunt> cameraStandpunten = null,
                                        IEnumerable<Typologie> typologieen = null,
                                        IEnumerable<MateriaalSet> materiaalSets = null);

        private Gebouwmodule mParent;
        public Gebouwmodule Parent
        {
            get { return mParent; }
            set
            {
                // The event is raised only when the new parent differs from the old one under the
                // != operator.
                var old = Parent;
                mParent = value;
                if (old != Parent)
                    OnPropertyChanged(nameof(Parent));
            }
        }

        protected Guid mId;
        public Guid Id { get { return mId; } set { mId = value; } }

        protected string mNaam;
        public string Naam
        {
            get { return mNaam; }
            set
            {
                var old = Naam;
                // Backslashes are stripped because UpdateDependencies splits references on them to
                // form path segments. A null value throws NullReferenceException here.
                mNaam = value.Replace("\\", "");
                if (Naam != old)
                {
                    // An Id is assigned lazily, on the first real name change, and only if none
                    // exists yet.
                    if (Id == Guid.Empty)
                        Id = Guid.NewGuid();
                    OnPropertyChanged(nameof(Naam), old, Naam);
                }
            }
        }

        [IgnoreDataMember]
        public HashSet<PadDependency> Dependencies
        {
            get { return mDependencies; }
        }

        protected HashSet<PadDependency> mDependencies = new HashSet<PadDependency>();

        public List<string> GeefPad()
        {
            // Example: a piece named Deur whose parent's path is [Gebouw, Gevel] yields [Gebouw,
            // Gevel, Deur]. Without a parent the path is just the name.
            return (Parent == null ? new List<string>() : Parent.GeefPad()).Append(Naam).ToList();
        }
        protected void UpdateDependencies()
        {
            // Every call rebuilds the set from scratch, so references no longer in the text
            // disappear.
            mDependencies.Clear();

            // Group 1 is an optional prefix ending in a colon, and group 2 is the path. For
            // example, [Gebouw\Gevel] gives group 2 Gebouw\Gevel, which becomes the path [Gebouw,
            // Gevel].
            var reg = new Regex(@"\[([^:\[\]]+:)?([^\[\]]+)\]");
            foreach (var info in GetPropertiesWithDependencies().Where(info => !String.IsNullOrEmpty(info.Content)))
            {
                foreach (var match in reg.Matches(info.Content).Cast<Match>())
                {
                    // References with a site: prefix and references whose path is optie are
                    // skipped, both compared case-insensitively.
                    if (match.Groups[1].Value.ToLowerInvariant() == "site:" || match.Groups[2].Value.ToLowerInvariant() == "optie")
                        continue;
                    // Only the whole reference text is compared to this piece's own name, so a
                    // multi-segment path ending in that name is still kept.
                    if (match.Groups[2].Value.ToLowerInvariant() == (this.Naam ?? "").ToLowerInvariant())
                        continue; // Geen wederzijdse dependency

                    var pad = match.Groups[2].Value.Split('\\').ToList();

                    mDependencies.Add(new PadDependency(pad, info.IsVereist));
                }
            }
            // This is raised after every rebuild, even when the set is unchanged.
            OnPropertyChanged(nameof(Dependencies));
        }

        [DebuggerDisplay("{Content}, {IsVereist}")]
        protected class PropertyWithDependency
        {
            public string Content { get; private set; }
            public bool IsVereist { get; private set; }

            public PropertyWithDependency(string content, bool isVereist)
            {
                Content = content;
                IsVereist = isVereist;
            }
        }
        /// <summary>
        /// Subclasses return each text to scan, together with whether its references count as
        /// required.
        /// </summary>
        protected abstract IEnumerable<PropertyWithDependency> GetPropertiesWithDependencies();

        public event PropertyChangedEventHandler PropertyChanged;

        protected virtual void OnPropertyChanged(string propertyName)
        {
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
                handler(this, new PropertyChangedEventArgs(propertyName));
        }
        protected virtual void OnPropertyChanged(string propertyName, object oldValue, object newValue)
        {
            var handler = PropertyChanged;
            if (handler != null)
                handler(this, new PropertyValueChangedEventArgs(propertyName, oldValue, newValue));
        }
        protected virtual void OnPropertyChanged(string propertyName, object originalSender)
        {
            var handler = PropertyChanged;
            if (handler != null)
                handler(this, new RoutedPropertyChangedEventArgs(propertyName, originalSender));
        }
    }
}
