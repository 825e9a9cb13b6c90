using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace TelroRix
{
    /// <summary>
    /// DhKozijnList staat aan het basis van alle DhListen bij het kozijnprogramma. 
    /// Omdat deze klasse gebaseerd is op een generieke list kan deze toegepast worden 
    /// bij vrijwel alle types. Voor wat uitbreidingen erop zijn de subklassen waar
    /// ze geïmplementeerd mee worden. In deze klasse zitten de algemene methods voor 
    /// basisklassen zoals List, dispose en andere veel gebruikte functies.
    /// </summary>
    /// <typeparam name="T"></typeparam>
    public abstract class DhKozijnList<T> : IEnumerator<T>, IEnumerable<T>
    {
        /// <summary>
        /// private List van items waarop de DhKozijnList is gestoeld.
        /// </summary>
        private List<T> mItems = new List<T>();

        /// <summary>
        /// Deze integer wordt gebruikt om te enumereren door de verschillende items
        /// in de DhList. Bij een nieuwe DhList wordt deze integer op -1 gezet. 
        /// </summary>
        private Int32 mPositie = -1;

        protected DhKozijnList()
        {
        }

        private DhKozijnList(DhKozijnList<T> bron)
        {
        }

        /// <summary>
        /// Throws DhKozijnArgumentException for an index outside 0..Count-1. RemoveAt, by contrast,
        /// ignores a bad index without any error.
        /// </summary>
        public T this[int index]
        {
            get {
                if ( index >= 0 && index < mItems.Count )
                    return this.mItems[index];
                else
                    throw new DhKozijnArgumentException("Index ligt buiten het bereik.");
            }
        }

        public T Current
        {
            get {
                // Before the first MoveNext (position -1) or after the end, this returns
                // default(T) instead of throwing.
                if ( mPositie >= 0 && mPositie < this.Count )
                    return this.mItems[mPositie];
                else
                    return default(T); // Probeer bij PositieFout maar niet te initialiseren                    
            }
        } //  Current

        Object System.Collections.IEnumerator.Current
        {
            get {
                // Unlike the generic Current, this has no range check. At position -1 or at Count
                // the underlying List throws ArgumentOutOfRangeException.
                return this.mItems[mPositie];
            }
        } //  Current

        /// <summary>
        /// Recipes of inhoud worden toegevoegd aan de DhKozijnList. Deze methode
        /// wordt bij elke List gebruikt om dingen toe te voegen.
        /// </summary>
        /// <param name="item"></param>
        public void Add(T item)
        {
            this.mItems.Add(item);
        }

        public void AddRange(List<T> items)
        {
            // The items are appended in order and duplicates are kept. A null list throws
            // ArgumentNullException from List.AddRange.
            this.mItems.AddRange(items);
        }

        public void AddRange(DhKozijnList<T> items)
        {
            // This enumerates the source through its GetEnumerator, so the source must not be this
            // same list. Adding to a List while enumerating it throws InvalidOperationException.
            foreach ( T item in items ) {
                this.Add(item);
            } // foreach
        }

        /// <summary>
        /// Met deze functie wordt de Clear bij DhList geïmplementeerd. Alle items worden 
        /// hierbij uit de DhKozijnList verwijderd.
        /// </summary>
        public void Clear()
        {
            this.mItems.Clear();
        }

        public Int32 Count
        {
            get { return this.mItems.Count; }
        }

        /// <summary>
        /// Deze methode geeft aan of een opgegeven waarde voorkomt in een DhKozijnList.
        /// </summary>
        /// <param name="item"></param>
        /// <returns></returns>
        public bool Contains(T item)
        {
            return this.mItems.Contains(item);
        }

        public void Dispose()
        {
        } //  Dispose                

        /// <summary>
        /// Deze methode kan gebruikt worden om te starten met enumeren over de verschillende items 
        /// van de DhKozijnList. Er wordt dus een IEnumerator van de generieke List (mList) geretouneerd.
        /// </summary>
        /// <returns></returns>
        public IEnumerator<T> GetEnumerator()
        {
            // Each call returns a fresh enumerator over the internal list. foreach uses this one,
            // not mPositie, so MoveNext/Reset do not affect foreach loops.
            return this.mItems.Cast<T>().GetEnumerator();
        }

        /// <summary>
        /// Geeft de interne lijst terug
        /// </summary>
        /// <returns></returns>
        public List<T> List()
        {
            // Returns the internal list itself, not a copy. Adding to or removing from it changes
            // this DhKozijnList directly.
            return this.mItems;
        }

        public bool MoveNext()
        {
            // The position keeps growing on every call, even past Count. Only Reset brings it back
            // to -1 for a new pass.
            this.mPositie++;
            return this.mPositie < this.mItems.Count;
        }

        /// <summary>
        /// Verwijder een item uit een DhKozijnList
        /// </summary>
        /// <param name="item"></param>
        /// <remarks>2007-11-21 Fix verwijderen recipes</remarks>
        public void Remove(T item)
        {
            // Only the first item equal to the given item is removed. A missing item is ignored.
            if ( this.mItems.Contains(item) ) {
                this.mItems.Remove(item);
            }
        }

        /// <summary>
        /// Verwijder een item uit een DhKozijnList
        /// </summary>
        /// <param name="index"></param>
        public void RemoveAt(int index)
        {
            if ( index >= 0 && index < this.mItems.Count ) {
                this.mItems.RemoveAt(index);
            }
        }

        public void Reset()
        {
            this.mPositie = -1;
        }

        System.Collections.IEnumerator IEnumerable.GetEnumerator()
        {
            return this.mItems.GetEnumerator();
        }
    }
}
