/*
 * Runs the activation screen against a licence server started in-process and checks that a refused
 * code unlocks nothing. StartLicenceServer picks a free loopback port, starts LicenceServer on it,
 * and waits until it accepts connections. The test then points http_proxy at that port and drives
 * the Splash scene through scripted Play.Run steps, reading back screen dumps.
 */
using System;
using System.Net.Sockets;
using System.Threading;
using UnityEngine;
using Xunit;

public class GateTests
{
    [Fact]
    public void ActivationCodeIsRefusedAndNothingIsUnlocked()
    {
        int port = StartLicenceServer();
        // Set before Play.Run, so the scripted runs see the proxy address.
        Environment.SetEnvironmentVariable("http_proxy", "http://127.0.0.1:" + port);
        Play.NewPrefs();

        string empty = Play.Run("Splash", "wait 2.5", "screen", "click ActiveBtn", "wait 1", "screen");
        // Carriage returns are stripped first so the match holds whatever line endings the dump
        // uses; an empty tip line shows that clicking with no code brings no refusal.
        Assert.Contains("Canvas/TipText: \n", empty.Replace("\r", ""));
        Assert.DoesNotContain("not valid", empty);

        // A second start lands on the code screen again; the server's refusal shows in the tip.
        string refused = Play.Run("Splash", "wait 2.5", "type CodeField 1234", "click ActiveBtn", "wait 1", "screen");
        Assert.Contains("Canvas/Title:", refused);
        Assert.Contains("Canvas/TipText: This activation code is not valid.", refused);
        // After a refusal, no entry keyed by the device identifier may be stored.
        Assert.False(PlayerPrefs.HasKey(SystemInfo.deviceUniqueIdentifier));
    }

    static int StartLicenceServer()
    {
        // Binding to port 0 makes the OS choose a free port; the probe is stopped at once so that
        // the server can bind to that number.
        TcpListener probe = new TcpListener(System.Net.IPAddress.Loopback, 0);
        probe.Start();
        int port = ((System.Net.IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();
        new Thread(() => LicenceServer.Main(new[] { port.ToString() })) { IsBackground = true }.Start();
        // Polls up to 100 times, 50 ms apart, so the server has about 5 seconds to accept a
        // connection before the TimeoutException.
        for (int i = 0; i < 100; i++)
        {
            try
            {
                using (new TcpClient("127.0.0.1", port))
                {
                    return port;
                }
            }
            catch (SocketException)
            {
                Thread.Sleep(50);
            }
        }
        throw new TimeoutException("licence server did not start");
    }
}
