/*
 * Holds the root node of a parsed expression and the variable list its nodes share. Execute and
 * CheckTypes pass that list down from the root, and both throw DhException while no root is set.
 * VoegVariabeleEventueelToe adds a name only when IndexOf does not find it, so repeated names give
 * one variable.
 */
using System;

using LorsaLin;

namespace DhEval
{
	class DhEvalTree  
	{
		private DhEvalNode mRoot;
		private DhBasisVariabelen mVariabelen;

		public DhEvalTree()
		{
			mRoot = null;
			mVariabelen = new DhBasisVariabelen(); 
		}
		
		public DhEvalNode Root
		{
			get
			{
				return mRoot;
			}
			set
			{
				mRoot = value;
			}
		}

		public DhBasisVariabelen Variabelen
		{
			get
			{
				return mVariabelen;
			}
		}

		public void VoegVariabeleEventueelToe(string VarNaam)
		{
			if (mVariabelen.IndexOf(VarNaam) < 0)
			{
				DhBasisVariabele Var = new DhBasisVariabele(); 
				Var.Naam = VarNaam;
				mVariabelen.Add(Var);
			}
		}

		public object Execute(DhResultaat Resultaat)
		{
			object Uitk;

			if (mRoot == null)
			{
				throw new DhException("Als het parsen niet lukt moet je je ook niet te veel voorstellen van het executen");
			}

			Uitk = mRoot.Execute(mVariabelen, Resultaat);
			
			return Uitk;
		}

		public DhResultaat CheckTypes()
		{
			DhResultaat Resultaat;

			if (mRoot == null)
			{
				throw new DhException("Als het parsen niet lukt moet je je ook niet te veel voorstellen van het checken van types");
			}

			// Each check starts a new DhResultaat, so findings from earlier calls are not carried
			// over.
			Resultaat = new DhResultaat(); 
			mRoot.CheckTypes(mVariabelen, Resultaat);
		
			return Resultaat;
		}

		/// <summary>
		/// Declared with new, so it hides object.ToString and runs only through a DhEvalTree
		/// reference.
		/// </summary>
		public new string ToString()
		{
			return mRoot.ToString(); 
		}
	}
}
