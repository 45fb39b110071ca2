// Stand-in for the native FKRealSvr ActiveX control, a Windows COM component that can't be had here, and for
// the COM runtime's part around it: it creates the event provider that [ComEventInterface] names, with itself
// as the container and connection point. It listens for UDP datagrams, one log record in each, and raises both
// log events on every advised sink.
namespace FKREALSVRLib.Stubs
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Net.Sockets;
    using System.Reflection;
    using System.Runtime.InteropServices;
    using System.Runtime.InteropServices.ComTypes;
    using System.Text;
    using System.Threading.Tasks;

    public class FKRealSvrStandIn : FKRealSvr, IConnectionPointContainer, IConnectionPoint, IDisposable
    {
        private readonly _DFKRealSvrEvents_Event m_Provider;
        private readonly SortedDictionary<int, _DFKRealSvrEvents> m_Sinks = new SortedDictionary<int, _DFKRealSvrEvents>();
        private readonly Dictionary<int, UdpClient> m_Listeners = new Dictionary<int, UdpClient>();
        private int m_LastCookie;

        public FKRealSvrStandIn()
        {
            Type providerType = typeof(_DFKRealSvrEvents_Event).GetCustomAttribute<ComEventInterfaceAttribute>().EventProvider;
            this.m_Provider = (_DFKRealSvrEvents_Event)Activator.CreateInstance(providerType, this);
        }

        public event _DFKRealSvrEvents_OnReceiveGLogDataEventHandler OnReceiveGLogData
        {
            add { this.m_Provider.OnReceiveGLogData += value; }
            remove { this.m_Provider.OnReceiveGLogData -= value; }
        }

        public event _DFKRealSvrEvents_OnReceiveGLogDataExtendEventHandler OnReceiveGLogDataExtend
        {
            add { this.m_Provider.OnReceiveGLogDataExtend += value; }
            remove { this.m_Provider.OnReceiveGLogDataExtend -= value; }
        }

        public void AboutBox()
        {
            Console.WriteLine("FKRealSvrStandIn: a stand-in for the native FKRealSvr control");
        }

        public int OpenNetwork(int anHostPort)
        {
            lock (this.m_Listeners)
            {
                if (this.m_Listeners.ContainsKey(anHostPort))
                {
                    return 0;
                }
                UdpClient listener;
                try
                {
                    listener = new UdpClient(anHostPort);
                }
                catch (SocketException)
                {
                    return 0;
                }
                this.m_Listeners.Add(anHostPort, listener);
                _ = this.Listen(listener);
                return 1;
            }
        }

        public int CloseNetwork(int anHostPort)
        {
            lock (this.m_Listeners)
            {
                if (!this.m_Listeners.Remove(anHostPort, out UdpClient listener))
                {
                    return 0;
                }
                listener.Close();
                return 1;
            }
        }

        private async Task Listen(UdpClient listener)
        {
            while (true)
            {
                UdpReceiveResult datagram;
                try
                {
                    datagram = await listener.ReceiveAsync();
                }
                catch (Exception e) when (e is ObjectDisposedException || e is SocketException)
                {
                    return;
                }
                this.Raise(datagram);
            }
        }

        // DeviceID,EnrollNumber,VerifyMode,InOutMode,yyyy-MM-dd HH:mm:ss,SerialNo
        private void Raise(UdpReceiveResult datagram)
        {
            string[] fields = Encoding.ASCII.GetString(datagram.Buffer).Trim().Split(',');
            int deviceID = 0, enrollNumber = 0, verifyMode = 0, inOutMode = 0;
            DateTime logDate = default;
            if (fields.Length != 6 || !int.TryParse(fields[0], out deviceID) || !int.TryParse(fields[1], out enrollNumber)
                || !int.TryParse(fields[2], out verifyMode) || !int.TryParse(fields[3], out inOutMode)
                || !DateTime.TryParseExact(fields[4], "yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture, DateTimeStyles.None, out logDate))
            {
                return;
            }
            string deviceIP = datagram.RemoteEndPoint.Address.ToString();
            int devicePort = datagram.RemoteEndPoint.Port;
            List<_DFKRealSvrEvents> sinks;
            lock (this.m_Sinks)
            {
                sinks = new List<_DFKRealSvrEvents>(this.m_Sinks.Values);
            }
            foreach (_DFKRealSvrEvents sink in sinks)
            {
                sink.OnReceiveGLogData(deviceIP, devicePort, deviceID, enrollNumber, verifyMode, inOutMode, logDate, fields[5]);
                sink.OnReceiveGLogDataExtend(deviceIP, deviceIP, devicePort, deviceID, enrollNumber, verifyMode, inOutMode, logDate, fields[5]);
            }
        }

        public void FindConnectionPoint(ref Guid riid, out IConnectionPoint ppCP)
        {
            // An unknown IID gives a null connection point in this stub, whereas a COM connection
            // point container fails FindConnectionPoint with CONNECT_E_NOCONNECTION, which reaches
            // .NET callers as a COMException.
            ppCP = riid == typeof(_DFKRealSvrEvents).GUID ? this : null;
        }

        public void Advise(object pUnkSink, out int pdwCookie)
        {
            lock (this.m_Sinks)
            {
                pdwCookie = ++this.m_LastCookie;
                this.m_Sinks.Add(pdwCookie, (_DFKRealSvrEvents)pUnkSink);
            }
        }

        public void Unadvise(int dwCookie)
        {
            lock (this.m_Sinks)
            {
                // An unknown cookie is ignored in this stub; a COM connection point's Unadvise
                // fails with CONNECT_E_NOCONNECTION for a cookie that names no connection.
                this.m_Sinks.Remove(dwCookie);
            }
        }

        public void Dispose()
        {
            ((IDisposable)this.m_Provider).Dispose();
        }

        /// <summary>
        /// These four throw in this stub, whereas a COM connection point container and point return
        /// an enumerator, the connection IID and the owning container.
        /// </summary>
        public void EnumConnectionPoints(out IEnumConnectionPoints ppEnum) => throw new NotImplementedException();
        public void GetConnectionInterface(out Guid pIID) => throw new NotImplementedException();
        public void GetConnectionPointContainer(out IConnectionPointContainer ppCPC) => throw new NotImplementedException();
        public void EnumConnections(out IEnumConnections ppEnum) => throw new NotImplementedException();
    }
}
