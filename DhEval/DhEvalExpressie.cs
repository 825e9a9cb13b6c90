/*
 * Defines the operator and function enums and a COM-visible evaluator that turns an expression
 * string into a double. Each call starts the LorsaLin library, builds a fresh DhEvaluatie, and
 * checks its Resultaat flag after parsing and again after executing. It then converts the result
 * object with DhWaarde.ObjectToDouble. Any failed step makes the call return false.
 */
using System;
using System.Runtime.InteropServices;

using LorsaLin; 

namespace DhEval
{
	public enum DhBinaryOperationEnum
	{
		None,
		Greater,
		Less,
		GreaterEqual,
		LessEqual,
		Equals,
		NotEquals,
		And,
		Or,
		Xor,
		In,
		Has,
		HasNot,
		Start,
		End,
		Plus,
		Minus,
		Times,
		DivideBy,
		ToThePower
	}

	public enum DhFunctionEnum
	{
		None,
		True,
		False,
		Date,
		Now,
		Time,
		Abs,
		Acos,
		Asin,
		Atan,
		CDate,
		Ceiling,
		Chr,
		Cos,
		Exp,
		HeeftWaarde,
		Int,
		Len,
		Ln,
		Ord,
		Replace,
		Rnd,
		Round,
		Sgn,
		Sin,
		Sqr,
		Sqrt,
		Str,
		Tan,
		Val,
		InBereik,
		Instr,
		Left,
		Mod,
		Right,
		Max,
		Min,
		SubStr, 
		Upper,
		Lower,
		Match,
		Als,
		// calls of a method of the model (073's expression trees leave them out); the parser makes none
		ModelMethode,
		ModelMethodeLijst
	}

	/// <summary>
	/// With ClassInterfaceType.None, COM clients reach this class only through IDhEval.
	/// </summary>
	[Guid("280C1F78-7E9F-4B78-A72C-1DCC49BE925E")]
	[ClassInterface(ClassInterfaceType.None)]
	[ComVisible(true)]
	public class DhEvalExpressie : IDhEval
	{
		public bool Parse(string Expressie, out double Result)
		{
			bool OkeInDouble = false; 
			Result = 0;

			// Starts only LorsaLin's DhDll; DhEval's own DhDll is started by DhDllOpstarten.
			InitialiseerDhDll();

			DhEvaluatie Evaluatie = new DhEvaluatie();

			Evaluatie.Parse(Expressie);

			if (!Evaluatie.Resultaat.Resultaat)
			{
				return false;
			}

			object Uitk = Evaluatie.Execute();

			if (!Evaluatie.Resultaat.Resultaat)
			{
				return false;
			}

			Result = DhWaarde.ObjectToDouble(Uitk, out OkeInDouble);
			// False also when execution succeeded but the value could not be read as a double.
			return OkeInDouble; 
		}

		public bool ExecuteHBO(string Expressie, double H, double B, double O, out double Uitk )
		{
			bool OkeInDouble = false;
			Uitk = 0;

			InitialiseerDhDll(); 
			
			DhEvaluatie Evaluatie = new DhEvaluatie();

			Evaluatie.Parse(Expressie);

			if (!Evaluatie.Resultaat.Resultaat)
			{
				return false;
			}

			// The variables are bound after parsing and before Execute. A null entry is skipped,
			// so the expression need not use all of H, B and O.
			DhBasisVariabele Var = Evaluatie.Variabelen["H"]; 

			if (Var != null)
			{
				Var.Waarde = H;
				// The type is set with the value so execution reads it as a double.
				Var.WaardeType = eItemWaardeType.DhDouble; 
			}
			
			Var = Evaluatie.Variabelen["B"];

			if (Var != null)
			{
				Var.Waarde = B;
				Var.WaardeType = eItemWaardeType.DhDouble;
			}

			Var = Evaluatie.Variabelen["O"];

			if (Var != null)
			{
				Var.Waarde = O;
				Var.WaardeType = eItemWaardeType.DhDouble;
			}
			
			object UitkObject = Evaluatie.Execute();

			if (!Evaluatie.Resultaat.Resultaat)
			{
				return false;
			}

			Uitk = DhWaarde.ObjectToDouble(UitkObject, out OkeInDouble);
			return OkeInDouble;
		}

		public void DhDllOpstarten()
		{
			LorsaLin.DhDll.Opstarten();
			// LorsaLin is started before DhEval; shutdown below keeps the same order.
			DhEval.DhDll.Opstarten(); 
		}

		public void DhDllAfsluiten()
		{
			LorsaLin.DhDll.Afsluiten();
			DhEval.DhDll.Afsluiten(); 
		}

		public static void InitialiseerDhDll()
		{
			LorsaLin.DhDll.Opstarten();
		}
	}
}
