#pragma warning disable CS1591
#pragma warning disable CS0108
#pragma warning disable CS8019

namespace FKREALSVRLib
{
    using System;
    using System.Collections;
    using System.Reflection;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;
    using System.Runtime.InteropServices.ComTypes;
    using System.Threading;

    /// <summary>
    /// Dispatch-only interface: members are reached through IDispatch::Invoke by their DispId, not
    /// by vtable slot, so the DispId values must match the control's type library.
    /// </summary>
    [ComImport]
    [Guid("63CF7010-E4AE-4F2F-A646-D42904857D36")]
    [TypeLibType(TypeLibTypeFlags.FDispatchable | TypeLibTypeFlags.FHidden)]
    [InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface _DFKRealSvr
    {
        /// <summary>
        /// -552 is the standard OLE dispatch id for an about box, which is how hosts find this
        /// member.
        /// </summary>
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        [DispId(-552)]
        void AboutBox();
        /// <summary>
        /// The int result comes back unchanged from the native control, which alone defines what
        /// its values mean.
        /// </summary>
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        [DispId(1)]
        int OpenNetwork(int anHostPort);
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        [DispId(2)]
        int CloseNetwork(int anHostPort);
    }

    /// <summary>
    /// The type a program declares and creates; the [CoClass] makes new FKRealSvr() create FKRealSvrClass.
    /// </summary>
    [ComImport]
    [Guid("63CF7010-E4AE-4F2F-A646-D42904857D36")]
    [CoClass(typeof(FKRealSvrClass))]
    public interface FKRealSvr : _DFKRealSvr, _DFKRealSvrEvents_Event
    {
    }

    /// <summary>
    /// The control's events. The runtime creates the provider named here, with the control as its
    /// container, when a handler is added.
    /// </summary>
    [ComEventInterface(typeof(_DFKRealSvrEvents), typeof(_DFKRealSvrEvents_EventProvider))]
    [ComVisible(false)]
    public interface _DFKRealSvrEvents_Event
    {
        /// <summary>
        /// += on either event runs the provider's matching add_ method; the two events are
        /// independent but share one sink list.
        /// </summary>
        event _DFKRealSvrEvents_OnReceiveGLogDataEventHandler OnReceiveGLogData;
        event _DFKRealSvrEvents_OnReceiveGLogDataExtendEventHandler OnReceiveGLogDataExtend;
    }

    /// <summary>
    /// Matches _DFKRealSvrEvents.OnReceiveGLogData argument for argument; strings arrive as BSTRs
    /// and the date as an OLE Automation DATE converted to DateTime.
    /// </summary>
    [ComVisible(false)]
    public delegate void _DFKRealSvrEvents_OnReceiveGLogDataEventHandler([MarshalAs(UnmanagedType.BStr)] string astrDeviceIP, int anDevicePort, int anDeviceID, int anSEnrollNumber, int anVerifyMode, int anInOutMode, DateTime anLogDate, [MarshalAs(UnmanagedType.BStr)] string astrSerialNo);
    /// <summary>
    /// Same as the delegate above with a leading astrRootIP string, for OnReceiveGLogDataExtend.
    /// </summary>
    [ComVisible(false)]
    public delegate void _DFKRealSvrEvents_OnReceiveGLogDataExtendEventHandler([MarshalAs(UnmanagedType.BStr)] string astrRootIP, [MarshalAs(UnmanagedType.BStr)] string astrDeviceIP, int anDevicePort, int anDeviceID, int anSEnrollNumber, int anVerifyMode, int anInOutMode, DateTime anLogDate, [MarshalAs(UnmanagedType.BStr)] string astrSerialNo);

    /// <summary>
    /// Source interface the control calls on each sink; its GUID is the one Init passes to
    /// FindConnectionPoint, so the two must stay equal.
    /// </summary>
    [TypeLibType(TypeLibTypeFlags.FDispatchable)]
    [Guid("3CC42CBA-BA4D-4742-8FB3-2FD134B7F12B")]
    [ComImport]
    [InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface _DFKRealSvrEvents
    {
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        [DispId(1)]
        void OnReceiveGLogData([MarshalAs(UnmanagedType.BStr)] string astrDeviceIP, int anDevicePort, int anDeviceID, int anSEnrollNumber, int anVerifyMode, int anInOutMode, DateTime anLogDate, [MarshalAs(UnmanagedType.BStr)] string astrSerialNo);
        /// <summary>
        /// The control uses DispId 2 to pick this method on a sink; swapping the DispIds would send
        /// each event to the other handler type.
        /// </summary>
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        [DispId(2)]
        void OnReceiveGLogDataExtend([MarshalAs(UnmanagedType.BStr)] string astrRootIP, [MarshalAs(UnmanagedType.BStr)] string astrDeviceIP, int anDevicePort, int anDeviceID, int anSEnrollNumber, int anVerifyMode, int anInOutMode, DateTime anLogDate, [MarshalAs(UnmanagedType.BStr)] string astrSerialNo);
    }

    /// <summary>
    /// Object handed to Advise as the event sink; ClassInterface None means COM sees only
    /// _DFKRealSvrEvents on it. Each helper carries one handler: the add methods set one delegate
    /// field and leave the other null.
    /// </summary>
    [ClassInterface(ClassInterfaceType.None)]
    [TypeLibType(TypeLibTypeFlags.FHidden)]
    public sealed class _DFKRealSvrEvents_SinkHelper : _DFKRealSvrEvents
    {
        public _DFKRealSvrEvents_OnReceiveGLogDataEventHandler m_OnReceiveGLogDataDelegate;
        public _DFKRealSvrEvents_OnReceiveGLogDataExtendEventHandler m_OnReceiveGLogDataExtendDelegate;
        /// <summary>
        /// Advise writes the connection's cookie here; the remove methods and the finalizer pass it
        /// back to Unadvise.
        /// </summary>
        public int m_dwCookie;
        /// <summary>
        /// Every advised sink receives every event the control raises, so this null check is what
        /// makes a sink created for the Extend event ignore this one.
        /// </summary>
        public void OnReceiveGLogData(string astrDeviceIP, int anDevicePort, int anDeviceID, int anSEnrollNumber, int anVerifyMode, int anInOutMode, DateTime anLogDate, string astrSerialNo)
        {
            if (this.m_OnReceiveGLogDataDelegate != null)
            {
                this.m_OnReceiveGLogDataDelegate(astrDeviceIP, anDevicePort, anDeviceID, anSEnrollNumber, anVerifyMode, anInOutMode, anLogDate, astrSerialNo);
            }
        }
        public void OnReceiveGLogDataExtend(string astrRootIP, string astrDeviceIP, int anDevicePort, int anDeviceID, int anSEnrollNumber, int anVerifyMode, int anInOutMode, DateTime anLogDate, string astrSerialNo)
        {
            if (this.m_OnReceiveGLogDataExtendDelegate != null)
            {
                this.m_OnReceiveGLogDataExtendDelegate(astrRootIP, astrDeviceIP, anDevicePort, anDeviceID, anSEnrollNumber, anVerifyMode, anInOutMode, anLogDate, astrSerialNo);
            }
        }
        /// <summary>
        /// Internal, so sinks are created only inside this assembly, by the provider's add methods.
        /// </summary>
        internal _DFKRealSvrEvents_SinkHelper()
        {
            this.m_dwCookie = 0;
            this.m_OnReceiveGLogDataDelegate = null;
            this.m_OnReceiveGLogDataExtendDelegate = null;
        }
    }

    internal sealed partial class _DFKRealSvrEvents_EventProvider : _DFKRealSvrEvents_Event, IDisposable
    {
        /// <summary>
        /// Set once by the constructor and used only by Init to find the connection point.
        /// </summary>
        private IConnectionPointContainer m_ConnectionPointContainer;
        /// <summary>
        /// Sinks currently advised for both events in one list; null before the first add and again
        /// after the last remove.
        /// </summary>
        private ArrayList m_aEventSinkHelpers;
        /// <summary>
        /// Null means not yet initialized or already torn down; the add methods test it to decide
        /// whether to call Init.
        /// </summary>
        private IConnectionPoint m_ConnectionPoint;
        /// <summary>
        /// Asks the control for the connection point of _DFKRealSvrEvents; a fresh list is created
        /// each time because Init runs only while m_ConnectionPoint is null, after the last remove
        /// has discarded the old list.
        /// </summary>
        private void Init()
        {
            Guid _DFKRealSvrEvents_GUID = new Guid("3CC42CBA-BA4D-4742-8FB3-2FD134B7F12B");
            this.m_ConnectionPointContainer.FindConnectionPoint(ref _DFKRealSvrEvents_GUID, out this.m_ConnectionPoint);
            this.m_aEventSinkHelpers = new ArrayList();
        }
        public void add_OnReceiveGLogData(_DFKRealSvrEvents_OnReceiveGLogDataEventHandler handler)
        {
            // Locks on the provider itself; all four add and remove methods and the finalizer take
            // this same lock, so the list and connection point change one call at a time.
            Monitor.Enter(this);
            try
            {
                if (this.m_ConnectionPoint == null)
                {
                    this.Init();
                }
                // A new sink per handler, so adding the same delegate twice advises two sinks and
                // it then runs twice per event.
                _DFKRealSvrEvents_SinkHelper sinkHelper = new _DFKRealSvrEvents_SinkHelper();
                // Advise comes before the handler is stored, so an event the native side raises in
                // that gap reaches a sink whose delegate is still null and is dropped.
                // The cookie must be kept, because Unadvise in the matching remove needs it to
                // detach this exact sink.
                this.m_ConnectionPoint.Advise(sinkHelper, out sinkHelper.m_dwCookie);
                sinkHelper.m_OnReceiveGLogDataDelegate = handler;
                this.m_aEventSinkHelpers.Add(sinkHelper);
            }
            finally
            {
                Monitor.Exit(this);
            }
        }

        public void remove_OnReceiveGLogData(_DFKRealSvrEvents_OnReceiveGLogDataEventHandler handler)
        {
            Monitor.Enter(this);
            try
            {
                if (this.m_aEventSinkHelpers != null)
                {
                    // count is read before RemoveAt and not updated, so count <= 1 below means the
                    // list held one sink and is now empty.
                    int count = this.m_aEventSinkHelpers.Count;
                    int index = 0;
                    if (0 < count)
                    {
                        while (true)
                        {
                            // Scans from index 0 and stops at the first sink whose delegate equals
                            // handler; a handler added twice needs two removes, and one never
                            // added is ignored.
                            _DFKRealSvrEvents_SinkHelper sinkHelper = (_DFKRealSvrEvents_SinkHelper)this.m_aEventSinkHelpers[index];
                            // Sinks made for the Extend event have this field null and are
                            // skipped. Delegate Equals compares target and method, so a separately
                            // created but equal delegate also matches.
                            if (sinkHelper.m_OnReceiveGLogDataDelegate != null && sinkHelper.m_OnReceiveGLogDataDelegate.Equals(handler))
                            {
                                this.m_aEventSinkHelpers.RemoveAt(index);
                                this.m_ConnectionPoint.Unadvise(sinkHelper.m_dwCookie);
                                if (count <= 1)
                                {
                                    // Example: add A, add B, remove A sees count 2 and keeps the
                                    // connection point; remove B sees count 1 and releases it, so
                                    // a later add calls Init again.
                                    Marshal.ReleaseComObject(this.m_ConnectionPoint);
                                    this.m_ConnectionPoint = null;
                                    this.m_aEventSinkHelpers = null;
                                }
                                break;
                            }
                            index++;
                            if (index >= count)
                            {
                                break;
                            }
                        }
                    }
                }
            }
            finally
            {
                Monitor.Exit(this);
            }
        }

        /// <summary>
        /// Same flow as add_OnReceiveGLogData but fills the Extend delegate field; both events
        /// share one sink list and one connection point.
        /// </summary>
        public void add_OnReceiveGLogDataExtend(_DFKRealSvrEvents_OnReceiveGLogDataExtendEventHandler handler)
        {
            Monitor.Enter(this);
            try
            {
                if (this.m_ConnectionPoint == null)
                {
                    this.Init();
                }
                _DFKRealSvrEvents_SinkHelper sinkHelper = new _DFKRealSvrEvents_SinkHelper();
                this.m_ConnectionPoint.Advise(sinkHelper, out sinkHelper.m_dwCookie);
                sinkHelper.m_OnReceiveGLogDataExtendDelegate = handler;
                this.m_aEventSinkHelpers.Add(sinkHelper);
            }
            finally
            {
                Monitor.Exit(this);
            }
        }

        /// <summary>
        /// Mirrors remove_OnReceiveGLogData, matching on the Extend field; because count covers
        /// sinks of both events, the connection point is kept while either event still has a
        /// handler.
        /// </summary>
        public void remove_OnReceiveGLogDataExtend(_DFKRealSvrEvents_OnReceiveGLogDataExtendEventHandler handler)
        {
            Monitor.Enter(this);
            try
            {
                if (this.m_aEventSinkHelpers != null)
                {
                    int count = this.m_aEventSinkHelpers.Count;
                    int index = 0;
                    if (0 < count)
                    {
                        while (true)
                        {
                            _DFKRealSvrEvents_SinkHelper sinkHelper = (_DFKRealSvrEvents_SinkHelper)this.m_aEventSinkHelpers[index];
                            if (sinkHelper.m_OnReceiveGLogDataExtendDelegate != null && sinkHelper.m_OnReceiveGLogDataExtendDelegate.Equals(handler))
                            {
                                this.m_aEventSinkHelpers.RemoveAt(index);
                                this.m_ConnectionPoint.Unadvise(sinkHelper.m_dwCookie);
                                if (count <= 1)
                                {
                                    Marshal.ReleaseComObject(this.m_ConnectionPoint);
                                    this.m_ConnectionPoint = null;
                                    this.m_aEventSinkHelpers = null;
                                }
                                break;
                            }
                            index++;
                            if (index >= count)
                            {
                                break;
                            }
                        }
                    }
                }
            }
            finally
            {
                Monitor.Exit(this);
            }
        }
        /// <summary>
        /// container is the control object; the cast throws InvalidCastException if it lacks
        /// IConnectionPointContainer. Nothing is looked up until the first add.
        /// </summary>
        public _DFKRealSvrEvents_EventProvider(object container)
        {
            this.m_ConnectionPointContainer = (IConnectionPointContainer)container;
        }
        /// <summary>
        /// Invokes Object.Finalize through reflection, which dispatches virtually to the provider's
        /// finalizer and runs its body now, then suppresses finalization so the GC does not run it
        /// again.
        /// </summary>
        public void Dispose()
        {
            typeof(object).GetMethod("Finalize", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(this, null);
            GC.SuppressFinalize(this);
        }
    }

    internal sealed partial class _DFKRealSvrEvents_EventProvider
    {
        /// <summary>
        /// Explicit interface events: += and -= made through _DFKRealSvrEvents_Event reach these
        /// and are forwarded to the add_ and remove_ methods.
        /// </summary>
        event _DFKRealSvrEvents_OnReceiveGLogDataEventHandler _DFKRealSvrEvents_Event.OnReceiveGLogData
        {
            add
            {
                this.add_OnReceiveGLogData(value);
            }
            remove
            {
                this.remove_OnReceiveGLogData(value);
            }
        }
        event _DFKRealSvrEvents_OnReceiveGLogDataExtendEventHandler _DFKRealSvrEvents_Event.OnReceiveGLogDataExtend
        {
            add
            {
                this.add_OnReceiveGLogDataExtend(value);
            }
            remove
            {
                this.remove_OnReceiveGLogDataExtend(value);
            }
        }
        /// <summary>
        /// Dispose invokes this: every sink still advised is unadvised and the connection point released.
        /// A finalizer must not throw, so any exception is dropped.
        /// </summary>
        ~_DFKRealSvrEvents_EventProvider()
        {
            Monitor.Enter(this);
            try
            {
                // Null means no handlers remain, since the last remove already released
                // everything; when it is set the list is set too, because Init creates both and
                // the last remove clears both.
                if (this.m_ConnectionPoint != null)
                {
                    foreach (_DFKRealSvrEvents_SinkHelper sinkHelper in this.m_aEventSinkHelpers)
                    {
                        this.m_ConnectionPoint.Unadvise(sinkHelper.m_dwCookie);
                    }
                    Marshal.ReleaseComObject(this.m_ConnectionPoint);
                }
            }
            catch (Exception)
            {
            }
            finally
            {
                Monitor.Exit(this);
            }
        }
    }

    /// <summary>
    /// The Guid is the CLSID used to create the native control; the ComSourceInterfaces string
    /// names the event interface in the attribute's null-separated list form, ended by a double
    /// null.
    /// </summary>
    [TypeLibType(TypeLibTypeFlags.FCanCreate | TypeLibTypeFlags.FControl)]
    [Guid("C6F2EFAF-58A3-458D-A229-6982E02A003B")]
    [ComImport]
    [ClassInterface(ClassInterfaceType.None)]
    [ComSourceInterfaces("FKREALSVRLib._DFKRealSvrEvents\0\0")]
    public class FKRealSvrClass : _DFKRealSvr, FKRealSvr, _DFKRealSvrEvents_Event
    {
        /// <summary>
        /// extern with InternalCall: there is no managed body, and the runtime forwards each call
        /// to the native object by its DispId.
        /// </summary>
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        [DispId(-552)]
        public virtual extern void AboutBox();
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        [DispId(1)]
        public virtual extern int OpenNetwork(int anHostPort);
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        [DispId(2)]
        public virtual extern int CloseNetwork(int anHostPort);
        /// <summary>
        /// Also extern: the runtime supplies add and remove, routing them through the provider
        /// named on _DFKRealSvrEvents_Event, so handlers follow the sink flow above.
        /// </summary>
        public virtual extern event _DFKRealSvrEvents_OnReceiveGLogDataEventHandler OnReceiveGLogData;
        public virtual extern event _DFKRealSvrEvents_OnReceiveGLogDataExtendEventHandler OnReceiveGLogDataExtend;
    }
}
#pragma warning restore CS1591
#pragma warning restore CS0108
#pragma warning restore CS8019
