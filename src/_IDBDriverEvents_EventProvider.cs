/*
 * Forwards the OnTagValueChange event from a COM source to .NET handlers through per-handler sink
 * helpers. The first subscription finds the connection point for _IDBDriverEvents on the container
 * given to the constructor. Each subscription is advised separately and keeps its own cookie for
 * unadvising. Dropping the last subscription, or calling Finalize or Dispose, unadvises and
 * releases the connection point. All changes to the helper list and the connection point happen
 * under a lock on the provider itself.
 */
#pragma warning disable 108, 114, 1591

namespace TsDBAccessLib {

    using System;
    using System.Collections;
    using System.Runtime.InteropServices;
    using System.Runtime.InteropServices.ComTypes;
    
    
    [ComVisibleAttribute(false)]
    internal sealed class _IDBDriverEvents_EventProvider : _IDBDriverEvents_Event, IDisposable {

        /// <summary>
        /// Supplied by the constructor and used only by Init when the connection point is first
        /// needed.
        /// </summary>
        private IConnectionPointContainer m_ConnectionPointContainer;

        /// <summary>
        /// Contains one helper per active subscription; it is null whenever the connection point
        /// has not been found or has been released.
        /// </summary>
        private ArrayList m_aEventSinkHelpers;

        /// <summary>
        /// Is null exactly when no subscription is live, which triggers Init on the next add.
        /// </summary>
        private IConnectionPoint m_ConnectionPoint;

        /// <summary>
        /// Looks up the connection point by the _IDBDriverEvents GUID and creates a fresh helper
        /// list; it is only called while holding the lock.
        /// </summary>
        private void Init() {
            Guid g = typeof(_IDBDriverEvents).GUID;
            this.m_ConnectionPointContainer.FindConnectionPoint(ref g, out this.m_ConnectionPoint);
            this.m_aEventSinkHelpers = new ArrayList();
        }

        public void add_OnTagValueChange(_IDBDriverEvents_OnTagValueChangeEventHandler handler) {
            System.Threading.Monitor.Enter(this);
            try {
                if (this.m_ConnectionPoint == null) {
                    this.Init();
                }
                _IDBDriverEvents_SinkHelper helper = new _IDBDriverEvents_SinkHelper();
                // The cookie returned by Advise is stored on the helper, because remove and
                // Finalize need it to unadvise that single sink.
                this.m_ConnectionPoint.Advise(helper, out helper.m_dwCookie);
                helper.m_OnTagValueChangeDelegate = handler;
                this.m_aEventSinkHelpers.Add(helper);
            }
            finally {
                System.Threading.Monitor.Exit(this);
            }
        }

        public void remove_OnTagValueChange(_IDBDriverEvents_OnTagValueChangeEventHandler handler) {
            System.Threading.Monitor.Enter(this);
            try {
                if (this.m_aEventSinkHelpers != null) {
                    int len = this.m_aEventSinkHelpers.Count;
                    // Stops at the first matching delegate, so each removal drops at most one
                    // subscription even if the same handler was added several times.
                    for (int index = 0; index < len; index++) {
                        _IDBDriverEvents_SinkHelper helper = (_IDBDriverEvents_SinkHelper)this.m_aEventSinkHelpers[index];
                        if (helper.m_OnTagValueChangeDelegate != null) {
                            if (helper.m_OnTagValueChangeDelegate.Equals(handler)) {
                                this.m_aEventSinkHelpers.RemoveAt(index);
                                this.m_ConnectionPoint.Unadvise(helper.m_dwCookie);
                                // len was taken before RemoveAt: if other helpers are still listed
                                // (len 2 leaves 1), the connection point is kept; if the removed
                                // helper was the last (len 1), the connection point is released
                                // and both fields cleared.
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
        /// No COM lookup happens here; a container that does not implement
        /// IConnectionPointContainer makes the cast throw.
        /// </summary>
        public _IDBDriverEvents_EventProvider(object pContainer) {
            this.m_ConnectionPointContainer = (IConnectionPointContainer)pContainer;
        }

        /// <summary>
        /// The interface event delegates to add_OnTagValueChange and remove_OnTagValueChange, so
        /// both share the same lock and bookkeeping.
        /// </summary>
        event _IDBDriverEvents_OnTagValueChangeEventHandler _IDBDriverEvents_Event.OnTagValueChange {
            add { this.add_OnTagValueChange(value); }
            remove { this.remove_OnTagValueChange(value); }
        }

        /// <summary>
        /// Unadvises every listed sink and releases the connection point, so no sink gets events
        /// after it.
        /// </summary>
        public void Finalize() {
            System.Threading.Monitor.Enter(this);
            try {
                // When no connection point is held there is nothing to unadvise, so calling it
                // again is a no-op.
                if (this.m_ConnectionPoint != null) {
                    foreach (_IDBDriverEvents_SinkHelper helper in this.m_aEventSinkHelpers) {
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
            // Finalize has already unadvised every sink, so a finalizer run for this object is
            // suppressed.
            System.GC.SuppressFinalize(this);
        }
    }
}
