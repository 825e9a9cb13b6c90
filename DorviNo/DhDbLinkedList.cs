namespace DorviNo
{
    /// <summary>
    /// De klasse <c>DhDbListItem</c> is de basis voor enkelvoudige items in een gekoppeld-lijstje (linked-list) 
    /// van het type DhDbLinkedList.
    /// </summary>
    public class DhDbListItem
    {
        public DhDbListItem Next;
    }

    /// <summary>
    /// De klasse <c>DhDbListItemG</c> is de basis voor enkelvoudige generieke items in een gekoppeld-lijstje (linked-list) 
    /// van het type DhDbLinkedListG.
    /// </summary>
    public class DhDbListItemG<T> where T : class
    {
        public T Next;
    }

    /// <summary>
    /// De klasse <c>DhDbLinkedList</c> bouwt een enkelvoudig gekoppelde lijst (linked-list) met een begin (Front) en een einde (Back)
    /// </summary>
    public class DhDbLinkedList<T> where T : DhDbListItem
    {
        public T Front;
        public T Back;
        public int Count;

        /// <summary>
        /// De procedure <c>AddFront</c> registreert een data-record in het gekoppelde lijstje op plaats van Front (rechtstreeks links)
        /// </summary>
        public void AddFront(T Record)
        {
            if (Count == 0)
            {
                Front = Record;
                Back = Record;
                // The item's own Next is cleared, so an item that was in another list does not
                // carry its old chain along.
                Record.Next = null;
                Count = 1;
            }
            else
            {
                Record.Next = Front;
                Front = Record;
                Count++;
            }
        }

        /// <summary>
        /// De procedure <c>AddBack</c> registreert een data-record in het gekoppelde lijstje in het laatste rechter position
        /// </summary>
        public void AddBack(T Record)
        {
            Record.Next = null;
            if (Count == 0)
            {
                Front = Record;
                Back = Record;
                Count = 1;
            }
            else
            {
                Back.Next = Record;
                Back = Record;
                Count++;
            }
        }

        /// <summary>
        /// De functie <c>Remove</c> haalt het uiterst aan de linkerzijde staande record uit de lijst
        /// </summary>
        public T Remove()
        {
            T CurRecord;
            // On an empty list this returns null, because Front is null then.
            if (Count <= 1)
            {
                CurRecord = Front;
                Front = null;
                Back = null;
                Count = 0;
            }
            else
            {
                CurRecord = Front;
                // Back is left pointing to the removed item only while Count was greater than 1,
                // so Back stays correct.
                Front = (T)(Front.Next);
                Count--;
            }
            return CurRecord;
        }

        /// <summary>
        /// De procedure <c>Clear</c> wist de lijst in kwestie compleet
        /// </summary>
        public void Clear()
        {
            Front = null;
            Back = null;
            Count = 0;
        }
    }

    /// <summary>
    /// De klasse <c>DhDbLinkedListG</c> bouwt een generieke enkelvoudig gekoppelde lijst (linked-list) met een begin (Front) en een einde (Back)
    /// </summary>
    public class DhDbLinkedListG<T> where T : DhDbListItemG<T>
    {
        public T Front;
        public T Back;
        public int Count;

        /// <summary>
        /// De procedure <c>AddFront</c> registreert een data-record in het gekoppelde lijstje op plaats van Front (rechtstreeks links)
        /// </summary>
        public void AddFront(T Record)
        {
            if (Count == 0)
            {
                Front = Record;
                Back = Record;
                Record.Next = null;
                Count = 1;
            }
            else
            {
                Record.Next = Front;
                Front = Record;
                Count++;
            }
        }

        /// <summary>
        /// De procedure <c>AddBack</c> registreert een data-record in het gekoppelde lijstje in het laatste rechter position
        /// </summary>
        public void AddBack(T Record)
        {
            Record.Next = null;
            if (Count == 0)
            {
                Front = Record;
                Back = Record;
                Count = 1;
            }
            else
            {
                Back.Next = Record;
                Back = Record;
                Count++;
            }
        }

        /// <summary>
        /// De functie <c>Remove</c> haalt het uiterst aan de linkerzijde staande record uit de lijst
        /// </summary>
        public T Remove()
        {
            T CurRecord;
            if (Count <= 1)
            {
                CurRecord = Front;
                Front = null;
                Back = null;
                Count = 0;
            }
            else
            {
                CurRecord = Front;
                Front = Front.Next;
                Count--;
            }
            return CurRecord;
        }

        /// <summary>
        /// De procedure <c>AddListToBack</c> voegt de inhoud van de lijst List2 toe aan het einde van de lijst 
        /// in kwestie. Als ClearList2 = true wordt List2 daarna leeggemaakt.
        /// </summary>
        public void AddListToBack(DhDbLinkedListG<T> List2, bool ClearList2)
        {
            if (List2.Count > 0)
            {
                if (Count == 0)
                {
                    Front = List2.Front;
                    Back = List2.Back;
                    Count = List2.Count;
                }
                else
                {
                    // The records of List2 are linked in, not copied. Without ClearList2 both
                    // lists share the same records, and adding to one can change the other.
                    Back.Next = List2.Front;
                    Back = List2.Back;
                    Count += List2.Count;
                }
                // Resets the new tail, so the chain is cut off after List2.Back.
                Back.Next = null;
                if (ClearList2)
                {
                    List2.Clear();
                }
            }
        }

        /// <summary>
        /// De procedure <c>CopyNaar</c> neemt Front, Back en Count van de huidige lijst over in de lijst Doel; 
        /// de records zelf worden gedeeld en de huidige lijst blijft ongewijzigd.
        /// </summary>
        public void CopyNaar(DhDbLinkedListG<T> Doel)
        {
            //Kopieer de volledige lijst nu
            Doel.Front = Front;
            // Both lists now share one chain. An AddBack on either one changes Back.Next, which
            // the other list sees, while its own Count stays the same.
            Doel.Back = Back;
            Doel.Count = Count;
        }

        /// <summary>
        /// De procedure <c>Clear</c> wist de lijst in kwestie compleet
        /// </summary>
        public void Clear()
        {
            Front = null;
            Back = null;
            Count = 0;
        }
    }
}
