/*
 * Bridges COM connection-point events to .NET events for two event sources, each wrapped in a
 * provider built around a container object that must implement IConnectionPointContainer.
 * Subscribing to any event first finds the connection point through Init if none is held, then
 * advises a new sink helper carrying the handler and stores it with its cookie in one list shared
 * by all events of that provider. Unsubscribing finds the first helper whose delegate for that
 * event equals the handler, unadvises its cookie and drops it. When the last helper goes, the
 * connection point is released and both fields return to null, so a later subscription starts
 * again from Init. All adds and removes lock on the provider instance.
 */
namespace TDCore
{
    /// <summary>
    /// Handles Add and Remove for a particular event.
    /// </summary>
    internal sealed partial class _IFormPackageEvents_EventProvider :
        _IFormPackageEvents_Event, System.IDisposable
    {
        /// <summary>
        /// Only stores the container; no connection point is looked up until the first handler is
        /// added. The cast throws InvalidCastException if the object does not implement
        /// IConnectionPointContainer.
        /// </summary>
        public _IFormPackageEvents_EventProvider(object container)
        {
            this.m_ConnectionPointContainer = 
                ((System.Runtime.InteropServices.ComTypes.IConnectionPointContainer)container);
        }

        /// <summary>
        /// Each add creates its own sink and cookie, so adding the same handler twice advises twice
        /// and needs two removes to undo.
        /// </summary>
        public event _IFormPackageEvents_OnShowDocEventHandler OnShowDoc
        {
            add
            {
                // Locking on the instance keeps the Init check, Advise and list update atomic with
                // respect to other adds and removes, including those of the other events.
                System.Threading.Monitor.Enter(this);
                try
                {
                    // A null connection point means either no handler was ever added or the last
                    // one was removed, and in both cases the helper list is null too, so Init must
                    // rebuild both before use.
                    if (m_ConnectionPoint == null)
                        Init();

                    _IFormPackageEvents_SinkHelper sinkHelper = 
                        new _IFormPackageEvents_SinkHelper();

                    System.Int32 cookie = 0;
                    // If Advise throws, the helper is never stored, but the connection point found
                    // by Init stays held. The finally block still releases the lock.
                    this.m_ConnectionPoint.Advise(sinkHelper, out cookie);
                    // The cookie is kept so that remove can later pass it to Unadvise for exactly
                    // this sink.
                    sinkHelper.m_dwCookie = cookie;
                    sinkHelper.m_OnShowDocDelegate = value;
                    this.m_aEventSinkHelpers.Add(sinkHelper);
                }
                finally
                {
                    System.Threading.Monitor.Exit(this);
                }
            }
            remove
            {
                System.Threading.Monitor.Enter(this);
                try
                {
                    // A null list means nothing is subscribed, so removing a handler that was
                    // never added, or was already removed, returns quietly.
                    if (m_aEventSinkHelpers == null)
                        return;
                    // Count is read before any removal, so when it is 1 the helper being removed
                    // is the last one in the list. For example, with one OnShowDoc and one
                    // OnCreateDocument helper, count is 2, and removing OnShowDoc keeps the
                    // connection point alive.
                    System.Int32 count = this.m_aEventSinkHelpers.Count;
                    for (System.Int32 index = 0; index < count; index++)
                    {
                        _IFormPackageEvents_SinkHelper sinkHelper = 
                            ((_IFormPackageEvents_SinkHelper)m_aEventSinkHelpers[index]);
                        // Helpers created for other events leave this delegate field null, so the
                        // null check skips them and only this event's handlers are compared.
                        if ((sinkHelper.m_OnShowDocDelegate != null) && 
                            (sinkHelper.m_OnShowDocDelegate.Equals(value)))
                        {
                            this.m_aEventSinkHelpers.RemoveAt(index);
                            // The helper is removed from the list before Unadvise, so if Unadvise
                            // throws the helper is already gone from the list.
                            this.m_ConnectionPoint.Unadvise(sinkHelper.m_dwCookie);
                            // With no sinks left, the connection point is released and both fields
                            // are nulled, which makes the next add go through Init again.
                            if (count == 1)
                            {
                                System.Runtime.InteropServices.Marshal.ReleaseComObject(
                                    this.m_ConnectionPoint);
                                this.m_ConnectionPoint = null;
                                this.m_aEventSinkHelpers = null;
                            }
                            // Only the first matching helper is removed, one per call, which
                            // matches the one-sink-per-add rule above.
                            break;
                        }
                    }
                }
                finally
                {
                    System.Threading.Monitor.Exit(this);
                }
            }
        }

        /// <summary>
        /// Follows the same add and remove steps as OnShowDoc, but stores the handler in the
        /// select-document delegate field of a shared helper list.
        /// </summary>
        public event _IFormPackageEvents_OnSelectDocumentEventHandler OnSelectDocument
        {
            add
            {
                System.Threading.Monitor.Enter(this);
                try
                {
                    if (m_ConnectionPoint == null)
                        Init();

                    _IFormPackageEvents_SinkHelper sinkHelper = 
                        new _IFormPackageEvents_SinkHelper();

                    System.Int32 cookie = 0;
                    this.m_ConnectionPoint.Advise(sinkHelper, out cookie);
                    sinkHelper.m_dwCookie = cookie;
                    sinkHelper.m_OnSelectDocumentDelegate = value;
                    this.m_aEventSinkHelpers.Add(sinkHelper);
                }
                finally
                {
                    System.Threading.Monitor.Exit(this);
                }
            }
            remove
            {
                System.Threading.Monitor.Enter(this);
                try
                {
                    if (m_aEventSinkHelpers == null)
                        return;
                    System.Int32 count = this.m_aEventSinkHelpers.Count;
                    for (System.Int32 index = 0; index < count; index++)
                    {
                        _IFormPackageEvents_SinkHelper sinkHelper = 
                            ((_IFormPackageEvents_SinkHelper)m_aEventSinkHelpers[index]);
                        if ((sinkHelper.m_OnSelectDocumentDelegate != null) && 
                            (sinkHelper.m_OnSelectDocumentDelegate.Equals(value)))
                        {
                            this.m_aEventSinkHelpers.RemoveAt(index);
                            this.m_ConnectionPoint.Unadvise(sinkHelper.m_dwCookie);
                            // As with the other events, count was read before the removal, so 1
                            // means this event's helper was the only sink of any event type.
                            if (count == 1)
                            {
                                System.Runtime.InteropServices.Marshal.ReleaseComObject(
                                    this.m_ConnectionPoint);
                                this.m_ConnectionPoint = null;
                                this.m_aEventSinkHelpers = null;
                            }
                            break;
                        }
                    }
                }
                finally
                {
                    System.Threading.Monitor.Exit(this);
                }
            }
        }

        /// <summary>
        /// Shares the same connection point and helper list as the other events, and matches
        /// handlers only through the create-document delegate field.
        /// </summary>
        public event _IFormPackageEvents_OnCreateDocumentEventHandler OnCreateDocument
        {
            add
            {
                System.Threading.Monitor.Enter(this);
                try
                {
                    if (m_ConnectionPoint == null)
                        Init();

                    _IFormPackageEvents_SinkHelper sinkHelper = 
                        new _IFormPackageEvents_SinkHelper();

                    System.Int32 cookie = 0;
                    this.m_ConnectionPoint.Advise(sinkHelper, out cookie);
                    sinkHelper.m_dwCookie = cookie;
                    sinkHelper.m_OnCreateDocumentDelegate = value;
                    this.m_aEventSinkHelpers.Add(sinkHelper);
                }
                finally
                {
                    System.Threading.Monitor.Exit(this);
                }
            }
            remove
            {
                System.Threading.Monitor.Enter(this);
                try
                {
                    if (m_aEventSinkHelpers == null)
                        return;
                    System.Int32 count = this.m_aEventSinkHelpers.Count;
                    for (System.Int32 index = 0; index < count; index++)
                    {
                        _IFormPackageEvents_SinkHelper sinkHelper = 
                            ((_IFormPackageEvents_SinkHelper)m_aEventSinkHelpers[index]);
                        if ((sinkHelper.m_OnCreateDocumentDelegate != null) && 
                            (sinkHelper.m_OnCreateDocumentDelegate.Equals(value)))
                        {
                            this.m_aEventSinkHelpers.RemoveAt(index);
                            this.m_ConnectionPoint.Unadvise(sinkHelper.m_dwCookie);
                            if (count == 1)
                            {
                                System.Runtime.InteropServices.Marshal.ReleaseComObject(
                                    this.m_ConnectionPoint);
                                this.m_ConnectionPoint = null;
                                this.m_aEventSinkHelpers = null;
                            }
                            break;
                        }
                    }
                }
                finally
                {
                    System.Threading.Monitor.Exit(this);
                }
            }
        }

        /// <summary>
        /// Add and remove work as for the other events, keyed on the transform-document delegate
        /// field.
        /// </summary>
        public event _IFormPackageEvents_OnTransformDocumentEventHandler OnTransformDocument
        {
            add
            {
                System.Threading.Monitor.Enter(this);
                try
                {
                    if (m_ConnectionPoint == null)
                        Init();

                    _IFormPackageEvents_SinkHelper sinkHelper = 
                        new _IFormPackageEvents_SinkHelper();

                    System.Int32 cookie = 0;
                    this.m_ConnectionPoint.Advise(sinkHelper, out cookie);
                    sinkHelper.m_dwCookie = cookie;
                    sinkHelper.m_OnTransformDocumentDelegate = value;
                    this.m_aEventSinkHelpers.Add(sinkHelper);
                }
                finally
                {
                    System.Threading.Monitor.Exit(this);
                }
            }
            remove
            {
                System.Threading.Monitor.Enter(this);
                try
                {
                    if (m_aEventSinkHelpers == null)
                        return;
                    System.Int32 count = this.m_aEventSinkHelpers.Count;
                    for (System.Int32 index = 0; index < count; index++)
                    {
                        _IFormPackageEvents_SinkHelper sinkHelper = 
                            ((_IFormPackageEvents_SinkHelper)m_aEventSinkHelpers[index]);
                        if ((sinkHelper.m_OnTransformDocumentDelegate != null) && 
                            (sinkHelper.m_OnTransformDocumentDelegate.Equals(value)))
                        {
                            this.m_aEventSinkHelpers.RemoveAt(index);
                            this.m_ConnectionPoint.Unadvise(sinkHelper.m_dwCookie);
                            // Releasing here also ends the subscription shared with the other
                            // three events, which is correct only because no helper of any event
                            // remains.
                            if (count == 1)
                            {
                                System.Runtime.InteropServices.Marshal.ReleaseComObject(
                                    this.m_ConnectionPoint);
                                this.m_ConnectionPoint = null;
                                this.m_aEventSinkHelpers = null;
                            }
                            break;
                        }
                    }
                }
                finally
                {
                    System.Threading.Monitor.Exit(this);
                }
            }
        }

        /// <summary>
        /// Asks the container for the connection point of one fixed event interface, identified by
        /// the GUID built from the byte array, and starts a new empty helper list. It is called
        /// only under the lock and only when the connection point is null.
        /// </summary>
        private void Init()
        {
            System.Runtime.InteropServices.ComTypes.IConnectionPoint tempConnectionPoint = null;
            System.Guid tempGUID = new System.Guid(new byte[] {199, 139, 242, 132, 137, 199, 12, 73, 140, 178, 208, 186, 21, 132, 22, 94});
            // The connection point comes back as an out parameter, and FindConnectionPoint is
            // expected to throw if the container does not support the interface.
            m_ConnectionPointContainer.FindConnectionPoint(ref tempGUID, out tempConnectionPoint);
            m_ConnectionPoint = tempConnectionPoint;
            m_aEventSinkHelpers = new System.Collections.ArrayList();
        }

        /// <summary>
        /// Looks up a non-public instance method named Finalize on the runtime type through
        /// reflection and invokes it. It then tells the garbage collector not to finalize this
        /// instance again.
        /// </summary>
        public void Dispose()
        {
            GetType().GetMethod("Finalize",
                System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic)
                .Invoke(this, null);
            System.GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Holds the cast container from construction for the object's lifetime, and is used only
        /// by Init to locate the connection point.
        /// </summary>
        private System.Runtime.InteropServices.ComTypes.IConnectionPointContainer m_ConnectionPointContainer;
        /// <summary>
        /// Holds one sink helper per successful add across all events of this provider, and is null
        /// whenever the connection point is null.
        /// </summary>
        private System.Collections.ArrayList m_aEventSinkHelpers;
        /// <summary>
        /// Is null until the first add, and set back to null after the last remove once the COM
        /// reference has been released.
        /// </summary>
        private System.Runtime.InteropServices.ComTypes.IConnectionPoint m_ConnectionPoint;
    }

    /// <summary>
    /// Handles Add and Remove for a particular event.
    /// </summary>
    internal sealed partial class _IPackageListEvents_EventProvider :
        _IPackageListEvents_Event, System.IDisposable
    {
        /// <summary>
        /// Works like the form-package provider's constructor: it only casts and keeps the
        /// container, and the cast fails for objects without IConnectionPointContainer.
        /// </summary>
        public _IPackageListEvents_EventProvider(object container)
        {
            this.m_ConnectionPointContainer = 
                ((System.Runtime.InteropServices.ComTypes.IConnectionPointContainer)container);
        }

        /// <summary>
        /// Follows the same pattern as the form-package events, with handlers held by a
        /// package-list sink helper, one helper and one cookie per add.
        /// </summary>
        public event _IPackageListEvents_OnShowDocEventHandler OnShowDoc
        {
            add
            {
                System.Threading.Monitor.Enter(this);
                try
                {
                    if (m_ConnectionPoint == null)
                        Init();

                    _IPackageListEvents_SinkHelper sinkHelper = 
                        new _IPackageListEvents_SinkHelper();

                    System.Int32 cookie = 0;
                    // A separate Advise call per handler means the COM source holds one sink for
                    // every handler added through this provider.
                    this.m_ConnectionPoint.Advise(sinkHelper, out cookie);
                    sinkHelper.m_dwCookie = cookie;
                    sinkHelper.m_OnShowDocDelegate = value;
                    this.m_aEventSinkHelpers.Add(sinkHelper);
                }
                finally
                {
                    System.Threading.Monitor.Exit(this);
                }
            }
            remove
            {
                System.Threading.Monitor.Enter(this);
                try
                {
                    // A null list again means no handlers are subscribed, so the remove does
                    // nothing.
                    if (m_aEventSinkHelpers == null)
                        return;
                    System.Int32 count = this.m_aEventSinkHelpers.Count;
                    for (System.Int32 index = 0; index < count; index++)
                    {
                        _IPackageListEvents_SinkHelper sinkHelper = 
                            ((_IPackageListEvents_SinkHelper)m_aEventSinkHelpers[index]);
                        if ((sinkHelper.m_OnShowDocDelegate != null) && 
                            (sinkHelper.m_OnShowDocDelegate.Equals(value)))
                        {
                            this.m_aEventSinkHelpers.RemoveAt(index);
                            this.m_ConnectionPoint.Unadvise(sinkHelper.m_dwCookie);
                            // As in the first provider, count was read before RemoveAt, so 1 means
                            // the last sink of either event is leaving and the connection point
                            // can be released.
                            if (count == 1)
                            {
                                System.Runtime.InteropServices.Marshal.ReleaseComObject(
                                    this.m_ConnectionPoint);
                                this.m_ConnectionPoint = null;
                                this.m_aEventSinkHelpers = null;
                            }
                            break;
                        }
                    }
                }
                finally
                {
                    System.Threading.Monitor.Exit(this);
                }
            }
        }

        /// <summary>
        /// Shares the connection point and helper list with OnShowDoc, and matches removes only
        /// through the query-path delegate field.
        /// </summary>
        public event _IPackageListEvents_OnQueryPathEventHandler OnQueryPath
        {
            add
            {
                System.Threading.Monitor.Enter(this);
                try
                {
                    if (m_ConnectionPoint == null)
                        Init();

                    _IPackageListEvents_SinkHelper sinkHelper = 
                        new _IPackageListEvents_SinkHelper();

                    System.Int32 cookie = 0;
                    this.m_ConnectionPoint.Advise(sinkHelper, out cookie);
                    sinkHelper.m_dwCookie = cookie;
                    sinkHelper.m_OnQueryPathDelegate = value;
                    this.m_aEventSinkHelpers.Add(sinkHelper);
                }
                finally
                {
                    System.Threading.Monitor.Exit(this);
                }
            }
            remove
            {
                System.Threading.Monitor.Enter(this);
                try
                {
                    if (m_aEventSinkHelpers == null)
                        return;
                    System.Int32 count = this.m_aEventSinkHelpers.Count;
                    for (System.Int32 index = 0; index < count; index++)
                    {
                        _IPackageListEvents_SinkHelper sinkHelper = 
                            ((_IPackageListEvents_SinkHelper)m_aEventSinkHelpers[index]);
                        // Helpers added for OnShowDoc leave this field null and are skipped, so a
                        // remove here never unadvises a show-document sink.
                        if ((sinkHelper.m_OnQueryPathDelegate != null) && 
                            (sinkHelper.m_OnQueryPathDelegate.Equals(value)))
                        {
                            this.m_aEventSinkHelpers.RemoveAt(index);
                            this.m_ConnectionPoint.Unadvise(sinkHelper.m_dwCookie);
                            if (count == 1)
                            {
                                System.Runtime.InteropServices.Marshal.ReleaseComObject(
                                    this.m_ConnectionPoint);
                                this.m_ConnectionPoint = null;
                                // Nulling the list together with the connection point keeps the
                                // rule that both are either set or null, which the add and remove
                                // checks rely on.
                                this.m_aEventSinkHelpers = null;
                            }
                            break;
                        }
                    }
                }
                finally
                {
                    System.Threading.Monitor.Exit(this);
                }
            }
        }

        /// <summary>
        /// Works like the other Init, but with a different interface GUID, so it binds to this
        /// source's own event interface and starts a fresh helper list.
        /// </summary>
        private void Init()
        {
            System.Runtime.InteropServices.ComTypes.IConnectionPoint tempConnectionPoint = null;
            System.Guid tempGUID = new System.Guid(new byte[] {138, 227, 224, 111, 4, 144, 175, 79, 141, 159, 141, 183, 136, 223, 38, 178});
            m_ConnectionPointContainer.FindConnectionPoint(ref tempGUID, out tempConnectionPoint);
            m_ConnectionPoint = tempConnectionPoint;
            m_aEventSinkHelpers = new System.Collections.ArrayList();
        }

        /// <summary>
        /// Runs the type's non-public Finalize method through reflection, then suppresses
        /// finalization so the collector does not call it a second time.
        /// </summary>
        public void Dispose()
        {
            GetType().GetMethod("Finalize",
                System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic)
                .Invoke(this, null);
            System.GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Holds the container passed to the constructor, and is read only by Init.
        /// </summary>
        private System.Runtime.InteropServices.ComTypes.IConnectionPointContainer m_ConnectionPointContainer;
        /// <summary>
        /// Holds one helper per add for either event, and is null exactly when the connection point
        /// is null.
        /// </summary>
        private System.Collections.ArrayList m_aEventSinkHelpers;
        /// <summary>
        /// Is created lazily by Init and released with the last remove.
        /// </summary>
        private System.Runtime.InteropServices.ComTypes.IConnectionPoint m_ConnectionPoint;
    }
}
