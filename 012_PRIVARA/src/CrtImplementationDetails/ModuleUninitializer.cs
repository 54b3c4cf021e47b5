/*
 * Keeps one shared stack of EventHandler callbacks and runs them when the AppDomain unloads or the
 * process exits. The static constructor creates the lock and the single instance. That instance's
 * constructor hooks SingletonDomainUnload to both events. AddHandler pushes callbacks under the
 * lock, and the unload handler runs them under the same lock, newest first.
 */
using System;
using System.Threading;
using System.Collections;
using System.Security.Permissions;
using System.Security;
using System.Runtime.CompilerServices;
using System.Runtime.ConstrainedExecution;

namespace CrtImplementationDetails
{
    internal class ModuleUninitializer : Stack
    {
        internal static ModuleUninitializer _ModuleUninitializer;
        private static object @lock;
        /// <summary>
        /// Monitor.Enter sets flag only once the lock is held, so the finally block releases it
        /// only if it was taken. PrepareDelegate readies the handler ahead of time so it can run
        /// inside the constrained region at unload.
        /// </summary>
        [SecuritySafeCritical]
        internal void AddHandler(EventHandler handler)
        {
            bool flag = false;
            RuntimeHelpers.PrepareConstrainedRegions();
            try
            {
                RuntimeHelpers.PrepareConstrainedRegions();
                Monitor.Enter(@lock, ref flag);
                RuntimeHelpers.PrepareDelegate(handler);
                base.Push(handler);
            }
            finally
            {
                if (flag)
                {
                    Monitor.Exit(@lock);
                }
            }
        }

        [SecurityCritical]
        static ModuleUninitializer()
        {
            @lock = new object();
            _ModuleUninitializer = new ModuleUninitializer();
        }

        [SecuritySafeCritical]
        private ModuleUninitializer()
        {
            // One delegate serves both events. The stack is never emptied, so every event that
            // fires runs all handlers again.
            EventHandler domainUnloadOrProcessExit = new EventHandler(this.SingletonDomainUnload);
            AppDomain.CurrentDomain.DomainUnload += domainUnloadOrProcessExit;
            AppDomain.CurrentDomain.ProcessExit += domainUnloadOrProcessExit;
        }

        /// <summary>
        /// Enumerating the Stack yields the newest entry first, so handlers added as A then B run
        /// B, then A. A throwing handler ends the loop, and the outer finally still releases the
        /// lock. Pushing from inside a handler changes the stack mid-enumeration, which makes
        /// MoveNext throw.
        /// </summary>
        [PrePrepareMethod, SecurityCritical]
        private void SingletonDomainUnload(object source, EventArgs arguments)
        {
            bool flag = false;
            RuntimeHelpers.PrepareConstrainedRegions();
            try
            {
                RuntimeHelpers.PrepareConstrainedRegions();
                Monitor.Enter(@lock, ref flag);
                IEnumerator enumerator = base.GetEnumerator();
                try
                {
                    while (enumerator.MoveNext())
                    {
                        ((EventHandler)enumerator.Current).Invoke(source, arguments);
                    }
                }
                finally
                {
                    IDisposable disposable = enumerator as IDisposable;
                    if (disposable != null)
                    {
                        disposable.Dispose();
                    }
                }
            }
            finally
            {
                if (flag)
                {
                    Monitor.Exit(@lock);
                }
            }
        }
    }
}
