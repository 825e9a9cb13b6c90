/*
 * COM interface for evaluating an expression to a double, with explicit library startup and
 * shutdown.
 */
using System;
using System.Runtime.InteropServices;

namespace DhEval
{
	[Guid("6EB579FB-9D35-483D-8186-68E748853A3C")]
	[ComVisible(true)]
	public interface IDhEval
	{
		bool Parse(string Expressie, out double Uitk);
		bool ExecuteHBO(string Expressie, double H, double B, double O, out double Uitk);
		void DhDllOpstarten(); 
		void DhDllAfsluiten(); 
	}
}
