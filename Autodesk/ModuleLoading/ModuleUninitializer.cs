/*
 * Collects cleanup handlers in a stack and runs them when the app domain unloads or the process
 * exits. The static constructor creates the single instance, whose constructor subscribes to both
 * events; AddHandler pushes handlers and SingletonDomainUnload invokes them under a shared lock.
 */
using System;
using System.Collections;
using System.Runtime.CompilerServices;
using System.Runtime.ConstrainedExecution;
using System.Security;

namespace ModuleLoading {
    internal class ModuleUninitializer : Stack {
        private static Object @lock;
        internal static ModuleUninitializer _ModuleUninitializer;

        
        [SecurityCritical]
        static ModuleUninitializer() {
            @lock = new Object();
            _ModuleUninitializer = new ModuleUninitializer();
        }

        
        [SecuritySafeCritical]
        private ModuleUninitializer() {
            EventHandler handler = new EventHandler(SingletonDomainUnload);
            AppDomain.CurrentDomain.DomainUnload += handler;
            AppDomain.CurrentDomain.ProcessExit += handler;
        }

        [SecurityCritical, PrePrepareMethod]
        private void SingletonDomainUnload(Object source, EventArgs arguments) {
            lock (@lock) {
                // Stack enumeration starts at the top, so the most recently added handler runs
                // first.
                foreach (EventHandler handler in this) {
                    handler(source, arguments);
                }
            }
        }
        
        [SecuritySafeCritical]
        internal void AddHandler(EventHandler handler) {
            lock (@lock) {
                // Prepares the delegate for a constrained execution region before it is stored.
                RuntimeHelpers.PrepareDelegate(handler);
                Push(handler);
            }
        }
    }
}
