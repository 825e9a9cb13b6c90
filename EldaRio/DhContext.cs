/*
 * A named collection of IDhBasisObject values that is itself an IDhBasisObject, so contexts can be
 * nested, copied and compared. Two parallel ArrayLists hold names and objects at matching
 * positions, and every add and remove touches both. Copy and ContextCopy build new contexts by
 * calling ContextCopy on each non-null element. ContextEquals compares entries by name, and
 * ContextReplace writes another context's contents into this one in place. VerwijderObject takes
 * one object out of every slot, including nested DhBasisObjectenLijst slots.
 */
using System;
using System.Collections;
using System.Runtime.InteropServices;
using LorsaLin;

namespace EldaRio {
	///////////////////////////////////////////////////////////////////////////
	// public class DhContext
	///////////////////////////////////////////////////////////////////////////	 

	[ClassInterface(ClassInterfaceType.None)]
	public class DhContext : IDhBasisObject {
		/*
		 * Attributen
		 */
		private ArrayList mObjectNamen;
		private ArrayList mObjecten;
		
		/*
		 * Constructors
		 */
		public DhContext() {
			mObjectNamen = new ArrayList();
			mObjecten = new ArrayList();
		}
		
		/// <summary>
		/// Uses the given lists as storage without copying them; they must have the same length,
		/// with names and objects at matching positions.
		/// </summary>
		public DhContext(ArrayList namen, ArrayList objecten) {
			mObjecten = objecten;
			mObjectNamen = namen;
		}
		
		/*
		 * "Copy-Constructor"
		 */
		public DhContext(DhContext Objecten) {
			mObjectNamen = new ArrayList(Objecten.Count);
			mObjecten = new ArrayList(Objecten.Count);
			for(int i = 0; i < Objecten.Count; i++) {
				string naam = string.Copy((string)(Objecten.mObjectNamen[i]));
				mObjectNamen.Add(naam);
				IDhBasisObject obj = (IDhBasisObject)(Objecten.mObjecten[i]);
				if(obj == null)
					mObjecten.Add(null);
				else
					mObjecten.Add((IDhBasisObject)(((IDhBasisObject)(Objecten.mObjecten[i])).ContextCopy()));
			}
		}
		
		/*
		 * Properties
		 */
		public int Count {
			get { return mObjectNamen.Count;}
		}
		
		/// <summary>
		/// Needs equal counts. Each own name is looked up by name in the other context, so order
		/// does not matter. Null matches only null, and non-null pairs of different types throw.
		/// </summary>
		public bool Equals(IDhBasisObject obj) {
			if(obj is DhContext) {
				DhContext OtherContext = obj as DhContext;
				if(OtherContext.Count != Count)
					return false;
				for(int i = 0; i < mObjectNamen.Count; i++) {
					string naam = (string)mObjectNamen[i];
					IDhBasisObject o1 = OtherContext[naam];
					IDhBasisObject o2 = (IDhBasisObject)mObjecten[i];
					if(o1 == null) {
						if(o2 != null) {
							return false;
						}
					} else {
						if(o2 != null && o1.GetType() != o2.GetType()) {
							throw new DhException("Vergelijking van twee verschillende objecten: override van Copy vergeten?");
						}
						if(!((object)o1).Equals(o2))
							return false;
					}
				}
				return true;
			} else {
				return base.Equals(obj);
			}
		}

		public IDhBasisObject Copy() {
			return new DhContext(this);
		}
		
		/// <summary>
		/// Compares only names set to non-null values on both sides, and does not check counts. For
		/// example, {A: x} against {A: null, B: y} is true. Any argument that is not a DhContext
		/// gives false.
		/// </summary>
		public bool ContextEquals(IDhBasisObject Obj) {
			if(Obj is DhContext) {
				DhContext OtherContext = Obj as DhContext;
				for(int i = 0; i < mObjectNamen.Count; i++) {
					string naam = (string)mObjectNamen[i];
					IDhBasisObject o1 = OtherContext[naam];
					IDhBasisObject o2 = (IDhBasisObject)mObjecten[i];
					if(o1 != null && o2 != null)  {
						if(o1.GetType() != o2.GetType()) {
							throw new DhException("Vergelijking van twee verschillende objecten: override van Copy vergeten?");
						}
						if(!o1.ContextEquals(o2))
							return false;
					}
				}
				return true;
			} else {
				return false;
			}
		}
		
		public IDhBasisObject ContextCopy() {
			ArrayList namen = new ArrayList(this.Count);
			ArrayList objecten = new ArrayList(this.Count);
			for(int i = 0; i < this.Count; i++) {
				string naam = string.Copy((string)(this.mObjectNamen[i]));
				namen.Add(naam);
				IDhBasisObject obj = (IDhBasisObject)(this.mObjecten[i]);
				if(obj == null) {
					objecten.Add(null);
				} else {
					IDhBasisObject NieuwObj = (IDhBasisObject)(obj.ContextCopy());
					objecten.Add(NieuwObj);
				}
			}
			return new DhContext(namen, objecten);
		}

		/// <summary>
		/// For each own name, the other context's object either replaces the slot (when either side
		/// is null, which can set the slot to null) or is merged into the existing object through
		/// its own ContextReplace. Anything that is not a DhContext throws.
		/// </summary>
		public void ContextReplace(IDhBasisObject Obj) {
			if(Obj is DhContext) {
				DhContext OtherContext = Obj as DhContext;
				for(int i = 0; i < Count; i++) {
					IDhBasisObject NewObject = OtherContext[(string)mObjectNamen[i]];
					if(NewObject == null || mObjecten[i] == null)
						mObjecten[i] = NewObject;
					else
						(mObjecten[i] as IDhBasisObject).ContextReplace(NewObject);
				}
				// Then adds the non-null entries whose names exist only in the other context.
				for(int i = 0; i < OtherContext.Count; i++) {
					if(OtherContext[i] != null) {
						string naam = (string)OtherContext.mObjectNamen[i];
						if(this[naam] == null) {
							AddOrSet(naam, OtherContext[i]);
						}
					}
				}
			} else {
				throw new DhException("Illegaal object in DhContext.ContextReplace");
			}
		}
		
		
		public IDhBasisObject this[int i] {
			get{ return (IDhBasisObject)(mObjecten[i]);}
		}

		public IDhBasisObject this[String ObjectNaam] {
			get {
				int i = IndexOf(ObjectNaam);
				if(i < 0)
					return null;
				else
					return (IDhBasisObject) (mObjecten[i]);
			}
			// Unlike the getter, the setter throws for an unknown name; use AddOrSet to add a new
			// name.
			set {
				int i = IndexOf(ObjectNaam);
				if(i < 0)
					throw new Exception("Index bestaat niet in DhContext");
				else
					(mObjecten[i]) = value;
			}
		}

		public int IndexOf(string ObjectNaam) {
			return mObjectNamen.IndexOf(ObjectNaam);
		}

		public int IndexOf(IDhBasisObject BasisObject) {
			return mObjecten.IndexOf(BasisObject);
		}
		
		/// <summary>
		/// Overwrites the object under an existing name, or appends the name and object together at
		/// the end.
		/// </summary>
		public void AddOrSet(string ObjectNaam, IDhBasisObject Obj) {
			int i = IndexOf(ObjectNaam);
			if(i >= 0) {
				mObjecten[i] = Obj;
			} else {
				mObjectNamen.Add(ObjectNaam);
				mObjecten.Add(Obj);
			}
		}

		public void Clear() {
			mObjecten.Clear();
			mObjectNamen.Clear();
		} 

		public void RemoveAt(string ObjectNaam) {
			int i = IndexOf(ObjectNaam);
			if(i < 0) {
				throw new Exception("ObjectNaam bestaat niet in DhContext");
			}
			mObjectNamen.RemoveAt(i);
			mObjecten.RemoveAt(i);
		}
		
		public string GeefObjectNaam(int i) {
			return mObjectNamen[i] as string;
		}

		/// <summary>
		/// Clears every slot that holds Obj by reference, and removes Obj from slots holding a
		/// DhBasisObjectenLijst, setting such a slot to null once its list is empty. It returns the
		/// affected slot indices, once per removal. For example, if slot 2 holds [o, p, o] and Obj
		/// is o, the result is [2, 2] and the list becomes [p].
		/// </summary>
		public System.Collections.Generic.List<int> VerwijderObject(object Obj) {
			System.Collections.Generic.List<int> lijst = new System.Collections.Generic.List<int>();
			for(int i = 0; i < mObjecten.Count; i++) {
				if (mObjecten[i] == Obj) {
					mObjecten[i] = null;
					lijst.Add(i);
				} else if (mObjecten[i] is DhBasisObjectenLijst) {
					DhBasisObjectenLijst lijst2 = mObjecten[i] as DhBasisObjectenLijst;
					// Goes backwards so that RemoveAt does not skip the element that follows a
					// removed one.
					for (int j = lijst2.Count - 1; j >= 0; j--) {
						if (lijst2[j] == Obj) {
							lijst2.RemoveAt(j);
							lijst.Add(i);
						}
					}
					if (lijst2.Count == 0) {
						mObjecten[i] = null;
					}
				}
			}
			return lijst;
		}

		/// <summary>
		/// Asks the control to select each name whose slot holds an object; empty slots are
		/// skipped.
		/// </summary>
		public void ForceerSelectie(DhWinControl WinCtrl) {
			for(int i = 0; i < mObjectNamen.Count; i++) {
				if(mObjecten[i] != null)
					WinCtrl.ForceerSelectie(mObjectNamen[i] as string);
			}
		}
	}
}
