/*
 * Connects .NET subscribers of the OnShutdown event to a COM connection point. Each added handler
 * gets its own sink helper, which is advised on the connection point, and removing the handler
 * unadvises that helper again. The connection point is looked up on the first add. It is released
 * when the last helper is removed, or when Finalize or Dispose runs. Every path locks on the
 * provider instance, so the helper list and the connection point change together.
 */
#pragma warning disable 108, 114, 1591

namespace TsDBAccessLib {

    using System;
    using System.Collections;
    using System.Runtime.InteropServices;
    using System.Runtime.InteropServices.ComTypes;
    
    [ComVisibleAttribute(false)]
    internal sealed class _IDBCoreEvents_EventProvider : _IDBCoreEvents_Event, IDisposable {

        /// <summary>
        /// Set once by the constructor and read only by Init to find the connection point.
        /// </summary>
        private IConnectionPointContainer m_ConnectionPointContainer;

        /// <summary>
        /// Holds the currently advised sink helpers in subscription order; it is null before the
        /// first add and again after the connection point is released.
        /// </summary>
        private ArrayList m_aEventSinkHelpers;

        /// <summary>
        /// A null value means there is no live subscription, which is how add_OnShutdown decides
        /// whether Init must run.
        /// </summary>
        private IConnectionPoint m_ConnectionPoint;

        /// <summary>
        /// Finds the connection point by the _IDBCoreEvents interface GUID and starts an empty
        /// helper list; its callers hold the lock.
        /// </summary>
        private void Init() {
            Guid g = typeof(_IDBCoreEvents).GUID;
            this.m_ConnectionPointContainer.FindConnectionPoint(ref g, out this.m_ConnectionPoint);
            this.m_aEventSinkHelpers = new ArrayList();
        }

        public void add_OnShutdown(_IDBCoreEvents_OnShutdownEventHandler handler) {
            System.Threading.Monitor.Enter(this);
            try {
                if (this.m_ConnectionPoint == null) {
                    this.Init();
                }
                _IDBCoreEvents_SinkHelper helper = new _IDBCoreEvents_SinkHelper();
                // Advise runs before the helper is listed, so if it throws, the helper is never
                // tracked and nothing needs undoing.
                this.m_ConnectionPoint.Advise(helper, out helper.m_dwCookie);
                helper.m_OnShutdownDelegate = handler;
                this.m_aEventSinkHelpers.Add(helper);
            }
            finally {
                System.Threading.Monitor.Exit(this);
            }
        }

        public void remove_OnShutdown(_IDBCoreEvents_OnShutdownEventHandler handler) {
            System.Threading.Monitor.Enter(this);
            try {
                if (this.m_aEventSinkHelpers != null) {
                    int len = this.m_aEventSinkHelpers.Count;
                    // Only the first helper whose delegate equals the handler is removed, so a
                    // handler added twice needs two removals.
                    for (int index = 0; index < len; index++) {
                        _IDBCoreEvents_SinkHelper helper = (_IDBCoreEvents_SinkHelper)this.m_aEventSinkHelpers[index];
                        if (helper.m_OnShutdownDelegate != null) {
                            if (helper.m_OnShutdownDelegate.Equals(handler)) {
                                this.m_aEventSinkHelpers.RemoveAt(index);
                                this.m_ConnectionPoint.Unadvise(helper.m_dwCookie);
                                // len is the count before removal: with len 3, two helpers remain
                                // and the connection point stays; with len 1, it is released and
                                // both fields reset, so the next add calls Init again.
                                if (len > 1) {
                                    break;
                                }
                                System.Runtime.InteropServices.Marshal.ReleaseComObject(this.m_ConnectionPoint);
                                this.m_ConnectionPoint = null;
                                this.m_aEventSinkHelpers = null;
                                break;
                            }
                        }
                    }
                }
            }
            finally {
                System.Threading.Monitor.Exit(this);
            }
        }

        /// <summary>
        /// The cast throws if the object is not an IConnectionPointContainer; no connection point
        /// is looked up until the first add.
        /// </summary>
        public _IDBCoreEvents_EventProvider(object pContainer) {
            this.m_ConnectionPointContainer = (IConnectionPointContainer)pContainer;
        }

        /// <summary>
        /// Subscriptions made through the _IDBCoreEvents_Event interface are routed to
        /// add_OnShutdown and remove_OnShutdown.
        /// </summary>
        event _IDBCoreEvents_OnShutdownEventHandler _IDBCoreEvents_Event.OnShutdown {
            add { this.add_OnShutdown(value); }
            remove { this.remove_OnShutdown(value); }
        }

        /// <summary>
        /// Unadvises every listed sink and releases the connection point, so no sink gets events
        /// after it.
        /// </summary>
        public void Finalize() {
            System.Threading.Monitor.Enter(this);
            try {
                // When nothing is subscribed this does nothing, so repeated calls or a call after
                // the last removal are harmless.
                if (this.m_ConnectionPoint != null) {
                    foreach (_IDBCoreEvents_SinkHelper helper in this.m_aEventSinkHelpers) {
                        this.m_ConnectionPoint.Unadvise(helper.m_dwCookie);
                    }
                    System.Runtime.InteropServices.Marshal.ReleaseComObject(this.m_ConnectionPoint);
                    this.m_ConnectionPoint = null;
                    this.m_aEventSinkHelpers = null;
                }
            }
            finally {
                System.Threading.Monitor.Exit(this);
            }
        }

        public void Dispose() {
            this.Finalize();
            // Subscriptions are already released by Finalize, so the GC is told not to run a
            // finalizer for this object.
            System.GC.SuppressFinalize(this);
        }
    }
}
