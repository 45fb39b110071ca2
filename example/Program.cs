/*
 * Attaches console printers to both log events of the control, opens its network port, waits for
 * Enter, then closes the port and releases the control. The handlers go on before the port opens,
 * so records that arrive at once are still printed.
 */
using System;
using FKREALSVRLib;
using FKREALSVRLib.Stubs;

// With no argument the port is 5005; int.Parse throws on a non-numeric argument, which ends the
// program before any handler is attached.
int port = args.Length > 0 ? int.Parse(args[0]) : 5005;

// On Windows, with the control registered, this is new FKRealSvr().
FKRealSvr svr = new FKRealSvrStandIn();
svr.OnReceiveGLogData += (deviceIP, devicePort, deviceID, enrollNumber, verifyMode, inOutMode, logDate, serialNo) =>
    Console.WriteLine($"OnReceiveGLogData: device {deviceIP}:{devicePort}, ID {deviceID}, enroll number {enrollNumber}, verify mode {verifyMode}, in/out mode {inOutMode}, {logDate:yyyy-MM-dd HH:mm:ss}, serial {serialNo}");
svr.OnReceiveGLogDataExtend += (rootIP, deviceIP, devicePort, deviceID, enrollNumber, verifyMode, inOutMode, logDate, serialNo) =>
    Console.WriteLine($"OnReceiveGLogDataExtend: root {rootIP}, device {deviceIP}:{devicePort}, ID {deviceID}, enroll number {enrollNumber}, verify mode {verifyMode}, in/out mode {inOutMode}, {logDate:yyyy-MM-dd HH:mm:ss}, serial {serialNo}");
svr.AboutBox();
Console.WriteLine($"OpenNetwork({port}) returned {svr.OpenNetwork(port)}; press Enter to close");
Console.ReadLine();
Console.WriteLine($"CloseNetwork({port}) returned {svr.CloseNetwork(port)}");
((IDisposable)svr).Dispose();
