/*
 * Keeps a process-wide stack of EventHandler delegates and runs them when the current AppDomain
 * unloads or the process exits. The static constructor creates the lock and then the single
 * instance, and that instance's constructor subscribes SingletonDomainUnload to both events.
 * AddHandler pushes under the lock, and the unload run enumerates under the same lock, so handlers
 * run newest first.
 */
#pragma warning disable 1591

namespace ModuleSupport 
{
    using System;
    using System.Collections;
    using System.Runtime.CompilerServices;
    using System.Runtime.ConstrainedExecution;
    using System.Threading;
    using System.Security;
    using System.Security.Permissions;
    
    internal class ModuleUninitializer : Stack
    {
        /// <summary>
        /// Guards every Push and the unload enumeration; it is created before the instance so that
        /// AddHandler never locks on null.
        /// </summary>
        private static System.Object @lock;

        internal static ModuleUninitializer _ModuleUninitializer;

        #region AddHandler

        [SecuritySafeCritical]
        internal void AddHandler(System.EventHandler handler)
        {
            // Monitor.Enter sets this only once the lock is actually held, so the finally block
            // exits only in that case, even if an exception interrupts acquisition.
            Boolean lockTaken = false;

            RuntimeHelpers.PrepareConstrainedRegions();
            try
            {
                RuntimeHelpers.PrepareConstrainedRegions();
                Monitor.Enter(@lock, ref lockTaken);
                // Prepares the delegate's target ahead of time so SingletonDomainUnload can invoke
                // it inside its constrained region without compiling it at unload.
                RuntimeHelpers.PrepareDelegate(handler);

                // Pushing means the last handler added is invoked first: handlers added as A then
                // B run as B then A.
                this.Push(handler);
            }
            finally
            {
                if (lockTaken)
                {
                    Monitor.Exit(@lock);
                }
            }
        }
        #endregion

        #region Constructor

        [SecurityCritical]
        static ModuleUninitializer()
        {
            @lock = new System.Object();
            _ModuleUninitializer = new ModuleUninitializer();
        }

        [method:SecuritySafeCritical]
        private ModuleUninitializer()
        {
            System.EventHandler handler = new System.EventHandler(SingletonDomainUnload);

            // One delegate serves both events, so the stored handlers run whenever either event
            // fires.
            AppDomain.CurrentDomain.DomainUnload += handler;
            AppDomain.CurrentDomain.ProcessExit += handler;
        }

        #endregion

        #region SingletonDomainUnload

        [SecurityCritical]
        [PrePrepareMethod]
        private void SingletonDomainUnload(System.Object source, System.EventArgs arguments)
        {
            IEnumerator enumerator;

            Boolean lockTaken = false;

            RuntimeHelpers.PrepareConstrainedRegions();
            try
            {
                RuntimeHelpers.PrepareConstrainedRegions();
                Monitor.Enter(@lock, ref lockTaken);

                enumerator = this.GetEnumerator();
                try
                {
                    while (enumerator.MoveNext())
                    {
                        ((System.EventHandler)enumerator.Current).Invoke(source, arguments);
                    }
                }
                finally
                {
                    // Stack's enumerator is tested for IDisposable rather than assumed to
                    // implement it.
                    if (enumerator is IDisposable)
                    {
                        ((IDisposable)enumerator).Dispose();
                    }
                }
            } 
            finally
            {
                if (lockTaken)
                {
                    Monitor.Exit(@lock);
                }
            }
        }
        #endregion
    }
}
#pragma warning restore 1591
