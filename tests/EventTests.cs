namespace FKREALSVRLib.Tests
{
    using System;
    using System.Collections.Generic;
    using System.Net;
    using System.Net.Sockets;
    using System.Text;
    using System.Threading;
    using FKREALSVRLib.Stubs;
    using Xunit;

    /// <summary>
    /// The jobs as a program runs them, on the stand-in for the native control. Sinks are called in the order
    /// they were advised, so what did not arrive is checked only after a later call has been seen.
    /// </summary>
    public class EventTests : IDisposable
    {
        private readonly FKRealSvr m_Svr = new FKRealSvrStandIn();
        private readonly UdpClient m_Device = new UdpClient(0);
        private readonly List<string> m_Calls = new List<string>();
        private readonly int m_Port;

        /// <summary>
        /// xUnit builds a new instance for each test and disposes it afterwards, so every test
        /// starts with no handlers and its own port and call list.
        /// </summary>
        public EventTests()
        {
            // Port 0 lets the system pick a free port; the probe closes when the using ends, so
            // OpenNetwork can bind the same number.
            using (UdpClient probe = new UdpClient(0))
            {
                this.m_Port = ((IPEndPoint)probe.Client.LocalEndPoint).Port;
            }
            Assert.Equal(1, this.m_Svr.OpenNetwork(this.m_Port));
        }

        public void Dispose()
        {
            this.m_Svr.CloseNetwork(this.m_Port);
            this.m_Device.Close();
        }

        /// <summary>
        /// Each call builds a new delegate recording only name and serial, as in "A SN01"; two
        /// calls with one name give unequal delegates, so removing a fresh one matches no sink.
        /// </summary>
        private _DFKRealSvrEvents_OnReceiveGLogDataEventHandler Handler(string name)
        {
            return (ip, devicePort, id, enroll, verify, inOut, date, serial) => this.Record(name + " " + serial);
        }

        private _DFKRealSvrEvents_OnReceiveGLogDataExtendEventHandler ExtendHandler(string name)
        {
            return (rootIP, ip, devicePort, id, enroll, verify, inOut, date, serial) => this.Record(name + " " + serial);
        }

        private void Record(string call)
        {
            lock (this.m_Calls)
            {
                this.m_Calls.Add(call);
            }
        }

        /// <summary>
        /// Polls for up to ten seconds. One record reaches sinks in advise order, so once the last
        /// advised sink's call is seen, earlier calls for that record are already in the list.
        /// </summary>
        private void Send(string record, string expectedLastCall)
        {
            byte[] datagram = Encoding.ASCII.GetBytes(record);
            this.m_Device.Send(datagram, datagram.Length, new IPEndPoint(IPAddress.Loopback, this.m_Port));
            bool arrived = SpinWait.SpinUntil(() =>
            {
                lock (this.m_Calls)
                {
                    return this.m_Calls.Contains(expectedLastCall);
                }
            }, TimeSpan.FromSeconds(10));
            Assert.True(arrived, expectedLastCall + " did not arrive");
        }

        [Fact]
        public void ReceivingLogsCallsEachHandlerOnceWithEveryField()
        {
            int devicePort = ((IPEndPoint)this.m_Device.Client.LocalEndPoint).Port;
            this.m_Svr.OnReceiveGLogData += (ip, port, id, enroll, verify, inOut, date, serial) =>
                this.Record($"log {ip} {port} {id} {enroll} {verify} {inOut} {date:yyyy-MM-dd HH:mm:ss} {serial}");
            this.m_Svr.OnReceiveGLogDataExtend += (rootIP, ip, port, id, enroll, verify, inOut, date, serial) =>
                this.Record($"extend {rootIP} {ip} {port} {id} {enroll} {verify} {inOut} {date:yyyy-MM-dd HH:mm:ss} {serial}");

            // The extend handler was advised after the log handler, so its string is the last call
            // for each record.
            this.Send("1,42,1,0,2026-12-13 08:01:02,SN01", $"extend 127.0.0.1 127.0.0.1 {devicePort} 1 42 1 0 2026-12-13 08:01:02 SN01");
            this.Send("2,7,15,1,2026-12-14 17:30:00,SN02", $"extend 127.0.0.1 127.0.0.1 {devicePort} 2 7 15 1 2026-12-14 17:30:00 SN02");

            Assert.Equal(new[]
            {
                $"log 127.0.0.1 {devicePort} 1 42 1 0 2026-12-13 08:01:02 SN01",
                $"extend 127.0.0.1 127.0.0.1 {devicePort} 1 42 1 0 2026-12-13 08:01:02 SN01",
                $"log 127.0.0.1 {devicePort} 2 7 15 1 2026-12-14 17:30:00 SN02",
                $"extend 127.0.0.1 127.0.0.1 {devicePort} 2 7 15 1 2026-12-14 17:30:00 SN02",
            }, this.m_Calls);
        }

        [Fact]
        public void RemovingUnadvisesOnlyTheFirstMatchingSink()
        {
            _DFKRealSvrEvents_OnReceiveGLogDataEventHandler a = this.Handler("A");
            _DFKRealSvrEvents_OnReceiveGLogDataExtendEventHandler x = this.ExtendHandler("X");
            // Before the first add there are no sinks, and removing changes nothing.
            this.m_Svr.OnReceiveGLogData -= a;
            this.m_Svr.OnReceiveGLogData += a;
            this.m_Svr.OnReceiveGLogData += a;
            this.m_Svr.OnReceiveGLogData += this.Handler("B");
            this.m_Svr.OnReceiveGLogDataExtend += this.ExtendHandler("Y");
            this.m_Svr.OnReceiveGLogDataExtend += x;

            this.m_Svr.OnReceiveGLogData -= a;
            this.m_Svr.OnReceiveGLogData -= this.Handler("never added");
            this.m_Svr.OnReceiveGLogDataExtend -= x;
            this.Send("1,42,1,0,2026-12-13 08:01:02,SN01", "Y SN01");

            this.m_Svr.OnReceiveGLogData -= a;
            this.Send("1,42,1,0,2026-12-13 08:01:03,SN02", "Y SN02");

            // Advise order was A, A, B, Y, X; removing a and x left A, B, Y for SN01, and the
            // second removal of a left B and Y for SN02.
            Assert.Equal(new[] { "A SN01", "B SN01", "Y SN01", "B SN02", "Y SN02" }, this.m_Calls);
        }

        [Fact]
        public void ReleasingTheControlUnadvisesEverySink()
        {
            this.m_Svr.OnReceiveGLogData += this.Handler("A");
            ((IDisposable)this.m_Svr).Dispose();
            this.m_Svr.OnReceiveGLogData += this.Handler("B");

            this.Send("1,42,1,0,2026-12-13 08:01:02,SN01", "B SN01");

            Assert.Equal(new[] { "B SN01" }, this.m_Calls);
        }
    }
}
