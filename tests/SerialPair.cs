// Test helper: two linked serial ports from socat (a virtual null-modem cable) in a temp folder.
using System;
using System.Diagnostics;
using System.IO;
using System.Threading;
using GarvaNor;
using Xunit;

public sealed class SerialPair : IDisposable
{
    readonly Process socat;
    public readonly string A;
    public readonly string B;

    public SerialPair()
    {
        string dir = Directory.CreateTempSubdirectory().FullName;
        A = Path.Combine(dir, "a");
        B = Path.Combine(dir, "b");
        socat = Process.Start("socat", $"pty,raw,echo=0,link={A} pty,raw,echo=0,link={B}");
        WaitUntil(() => File.Exists(A) && File.Exists(B));
    }

    public static SerialPortW Open(string path)
    {
        SerialPortW port = new SerialPortW(path, 9600);
        Assert.True(port.Open());
        return port;
    }

    /// <summary>Writes text as it is, for frames that GarvaNor would not build.</summary>
    public static void WriteRaw(string path, string text)
    {
        using var port = new System.IO.Ports.SerialPort(path, 9600);
        port.Open();
        port.Write(text);
        Thread.Sleep(50);
    }

    public static void WaitUntil(Func<bool> done, int timeoutMs = 5000)
    {
        Stopwatch watch = Stopwatch.StartNew();
        while (!done())
        {
            Assert.True(watch.ElapsedMilliseconds < timeoutMs, "timed out");
            Thread.Sleep(20);
        }
    }

    public void Dispose()
    {
        socat.Kill();
        socat.WaitForExit();
    }
}
