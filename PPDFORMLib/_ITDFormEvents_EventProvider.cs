/*
 * Exposes the COM form's outgoing events as ordinary .NET events through a COM connection point.
 * The connection point is looked up lazily on the first subscription. Each added handler then gets
 * its own sink helper, which is advised separately and kept with its cookie in a shared list.
 * Removing a handler unadvises the first matching sink; when the last sink goes, the connection
 * point is released and the state is reset, so a later subscription starts over. Add and remove
 * both lock on the instance so the list and the connection point change together.
 */
namespace PPDFORMLib
{
    using System.Collections;
    using System;
    using System.Runtime.InteropServices;
    using System.Runtime.InteropServices.ComTypes;

    internal sealed partial class _ITDFormEvents_EventProvider : _ITDFormEvents_Event, IDisposable
    {
        /// <summary>
        /// Interface identifier passed to FindConnectionPoint to choose which outgoing interface to
        /// connect to.
        /// </summary>
        private static readonly Guid EventsInterfaceId = new Guid("18B475AF-A3AE-4AC2-BC2A-44B878EBA51A");

        private IConnectionPointContainer m_ConnectionPointContainer;
        /// <summary>
        /// Sink helpers currently advised, in subscription order; null until the first subscription
        /// and again after the last removal.
        /// </summary>
        private ArrayList m_aEventSinkHelpers;
        private IConnectionPoint m_ConnectionPoint;

        public _ITDFormEvents_EventProvider(object connectionPointContainer)
        {
            m_ConnectionPointContainer = (IConnectionPointContainer)connectionPointContainer;
        }

        /// <summary>
        /// Runs only when no connection point is held, and it also replaces the sink list with an
        /// empty one.
        /// </summary>
        private void Init()
        {
            IConnectionPoint connectionPoint = null;
            Guid interfaceId = EventsInterfaceId;
            m_ConnectionPointContainer.FindConnectionPoint(ref interfaceId, out connectionPoint);
            m_ConnectionPoint = connectionPoint;
            m_aEventSinkHelpers = new ArrayList();
        }

        private void AddSink(Action<_ITDFormEvents_SinkHelper> attach)
        {
            lock (this)
            {
                if (m_ConnectionPoint == null)
                {
                    Init();
                }
                // A fresh sink for every handler, so subscribing the same handler twice gives two
                // separate advises and cookies.
                _ITDFormEvents_SinkHelper sink = new _ITDFormEvents_SinkHelper();
                int cookie = 0;
                m_ConnectionPoint.Advise(sink, out cookie);
                // The cookie is kept on the sink so RemoveSink can later pass it to Unadvise.
                sink.m_dwCookie = cookie;
                // Sets only this event's delegate field; the sink's other fields stay as the
                // helper leaves them.
                attach(sink);
                m_aEventSinkHelpers.Add(sink);
            }
        }

        private void RemoveSink(Func<_ITDFormEvents_SinkHelper, Delegate> getDelegate, Delegate handler)
        {
            lock (this)
            {
                // Nothing has been subscribed, or everything was already removed, so there is
                // nothing to detach.
                if (m_aEventSinkHelpers == null)
                {
                    return;
                }
                int count = m_aEventSinkHelpers.Count;
                for (int index = 0; index < count; index++)
                {
                    _ITDFormEvents_SinkHelper sink = (_ITDFormEvents_SinkHelper)m_aEventSinkHelpers[index];
                    Delegate current = getDelegate(sink);
                    // Sinks created for other events return null here and are skipped; only the
                    // first match is removed.
                    if (current != null && current.Equals(handler))
                    {
                        m_aEventSinkHelpers.RemoveAt(index);
                        m_ConnectionPoint.Unadvise(sink.m_dwCookie);
                        // count was taken before RemoveAt, so 1 means the list is now empty. For
                        // example, with two sinks, removing one keeps the connection open, and
                        // removing the second releases it.
                        if (count <= 1)
                        {
                            Marshal.ReleaseComObject(m_ConnectionPoint);
                            m_ConnectionPoint = null;
                            m_aEventSinkHelpers = null;
                        }
                        break;
                    }
                }
            }
        }

        public event _ITDFormEvents_StatusLineEventHandler StatusLine
        {
            // Add and remove use the same sink field, so a handler is found again under the event
            // it was added to.
            add { AddSink(sink => sink.m_StatusLineDelegate = value); }
            remove { RemoveSink(sink => sink.m_StatusLineDelegate, value); }
        }

        public event _ITDFormEvents_OnProcessPathEventHandler OnProcessPath
        {
            add { AddSink(sink => sink.m_OnProcessPathDelegate = value); }
            remove { RemoveSink(sink => sink.m_OnProcessPathDelegate, value); }
        }

        public event _ITDFormEvents_RefBookEventHandler RefBook
        {
            add { AddSink(sink => sink.m_RefBookDelegate = value); }
            remove { RemoveSink(sink => sink.m_RefBookDelegate, value); }
        }

        public event _ITDFormEvents_OnRefBookDBEventHandler OnRefBookDB
        {
            add { AddSink(sink => sink.m_OnRefBookDBDelegate = value); }
            remove { RemoveSink(sink => sink.m_OnRefBookDBDelegate, value); }
        }

        public event _ITDFormEvents_OnSynchronizeEventHandler OnSynchronize
        {
            add { AddSink(sink => sink.m_OnSynchronizeDelegate = value); }
            remove { RemoveSink(sink => sink.m_OnSynchronizeDelegate, value); }
        }

        public event _ITDFormEvents_DoRefBookEventHandler DoRefBook
        {
            add { AddSink(sink => sink.m_DoRefBookDelegate = value); }
            remove { RemoveSink(sink => sink.m_DoRefBookDelegate, value); }
        }

        public event _ITDFormEvents_OnPrintEventHandler OnPrint
        {
            add { AddSink(sink => sink.m_OnPrintDelegate = value); }
            remove { RemoveSink(sink => sink.m_OnPrintDelegate, value); }
        }

        public event _ITDFormEvents_OnConverterDropEventHandler OnConverterDrop
        {
            add { AddSink(sink => sink.m_OnConverterDropDelegate = value); }
            remove { RemoveSink(sink => sink.m_OnConverterDropDelegate, value); }
        }

        /// <summary>
        /// GC.SuppressFinalize after the release tells the runtime not to run a finalizer for this
        /// object.
        /// </summary>
        public void Dispose()
        {
            ReleaseConnection();
            GC.SuppressFinalize(this);
        }
    }
}
