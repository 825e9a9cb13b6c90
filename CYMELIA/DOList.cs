using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace CYMELIA
{
    internal class DOList: IEnumerable<DOInfo>
    {
	    readonly List<DOInfo> mListDOs;

		public DOList(List<DOInfo> listDOs)
		{
			mListDOs = listDOs;
		}
		
		/// <summary>
		/// Compares as an unordered set by sorting copies on ID; elements are compared by
		/// reference, not by value.
		/// </summary>
		public override bool Equals(object obj)
		{
			if(!(obj is DOList))
				return false;

			DOList OtherDOList = obj as DOList;

			List<DOInfo> ThisDOInfo = mListDOs.ToList();
			List<DOInfo> OtherDOInfo = OtherDOList.mListDOs.ToList();

			if(ThisDOInfo.Count() != OtherDOInfo.Count())
				return false;

			ThisDOInfo.Sort(delegate(DOInfo a, DOInfo b)
				{
					return a.ID.CompareTo(b.ID);
				});

			OtherDOInfo.Sort(delegate(DOInfo a, DOInfo b)
				{
					return a.ID.CompareTo(b.ID);
				});

			for (int z = 0; z < ThisDOInfo.Count; z++)
				if (ThisDOInfo[z] != OtherDOInfo[z])
					return false;

			return true;
		}

		/// <summary>
		/// Sorting by ID first gives the same hash as Equals for any order, so equal lists hash
		/// alike.
		/// </summary>
		public override int GetHashCode()
		{
			//Hashen hangt in principe niet af van de volgorde in de array tenzij je dus ook Equals niet correct implementeert. 
			//Als volgorde niet uitmaakt dan moeten we dat ook niet gebruiken voor hashen zodat we zeker weten dat alles 
			//hetzelfde uitkomt ongeacht de ordening
			List<DOInfo> ThisDOInfo = mListDOs.ToList();

			ThisDOInfo.Sort(delegate(DOInfo a, DOInfo b)
			{
				return a.ID.CompareTo(b.ID);
			});

			int hash = 19;
			foreach (DOInfo Do in ThisDOInfo)
				hash = hash * 31 + Do.GetHashCode();

			return hash;
		}

		#region helpers
		internal ReadOnlyCollection<DOInfo> AsReadOnly()
		{
			return mListDOs.AsReadOnly();
		}

		internal DOInfo this[int index]
		{
			get { return mListDOs[index]; }
		}

		internal DOInfo[] ToArray()
		{
			return mListDOs.ToArray();
		}

		internal List<DOInfo> ToList()
		{
			return mListDOs.ToList();
		}

		public IEnumerator GetEnumerator()
		{
			return mListDOs.GetEnumerator();
		}

		IEnumerator<DOInfo> IEnumerable<DOInfo>.GetEnumerator()
		{
			return mListDOs.GetEnumerator();
		}

		public int Count
		{
			get { return mListDOs.Count; }
		}

		/// <summary>
		/// Returns the wrapped list itself, so changes made through it also change this DOList and
		/// its hash.
		/// </summary>
		internal List<DOInfo> InternalArray()
		{
			return mListDOs;
		}

		#endregion
	}
}
