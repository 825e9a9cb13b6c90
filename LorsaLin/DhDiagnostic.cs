/*
 * Runs a per-thread diagnostic callback on Check; the field is thread-static, so each thread must
 * call SetExecute itself, otherwise Check does nothing.
 */
using System;

namespace LorsaLin
{
    public static class DhDiagnostic
    {
		[ThreadStatic]
        private static DhDiagnosticExecute m_ExecuteCheck = null;

		public static void SetExecute( DhDiagnosticExecute callback )
		{
			m_ExecuteCheck = callback;
		}

        public static void Check()
		{
			if ( m_ExecuteCheck != null )
			{
				m_ExecuteCheck.Check();
			}
		}
    }
}
