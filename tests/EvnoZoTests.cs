/*
 * Exercises the EvnoZo send calls and the EvnoZoReceive wait loop over a SerialPair. The code
 * under test drives its A end, and a SerialPortW on its B end plays the tester. Sends are checked
 * by decoding what the tester receives and by reading the log. Waits run on a task through Wait,
 * which returns only once EvnoZoBase reports the port open; the tester then feeds status frames or
 * raw text and reads the Reply each one earns. Most cases end by checking that isOpening is false,
 * since every call shares that port state.
 */
using System;
using System.Collections.Concurrent;
using System.IO;
using System.Threading.Tasks;
using GarvaNor;
using WeldaRa;
using Xunit;

/// <summary>
/// DisableParallelization also keeps this collection from running at the same time as any other
/// collection.
/// </summary>
[CollectionDefinition("EvnoZo", DisableParallelization = true)]
public class EvnoZoCollection { }

/// <summary>EvnoZoBase keeps the port and the log in static fields: these run one at a time.</summary>
[Collection("EvnoZo")]
public class EvnoZoTests
{
    /// <summary>
    /// Sends a trace through sendDataCR_WA at 9600 with every field fixed except the port, the log
    /// path and the jig number.
    /// </summary>
    static bool SendCR_WA(string port, out string errormsg, string log = "", string jigNo = "JIG01")
    {
        // The send test expects these back as testId 0x1E, Qc, TestNg, "E1", the jig number, and
        // "EMS1" with emsSerialNoSize 4.
        return EvnoZo.sendDataCR_WA(port, 9600, out errormsg, log, 2, 0x1E, EvnoZo.Qc, EvnoZo.TestNg,
            "E1", "V1", "AB12", "CD34", "V2", jigNo, "SN0001", "EMS1");
    }

    /// <summary>
    /// Fails the test unless one packet arrives within the 3000 timeout without error and its
    /// mainData is a T.
    /// </summary>
    static T RecvAs<T>(SerialPortW tester) where T : DataFormat
    {
        Packet packet = new Packet();
        Assert.Equal(Error.None, tester.Recv(ref packet, 3000).GetErrorType());
        return Assert.IsType<T>(packet.mainData);
    }

    /// <summary>
    /// Builds a TestStatus with a fixed third field of 1 and no trailing data, and sends it from
    /// the tester end.
    /// </summary>
    static void SendStatus(SerialPortW tester, int packetId, int retryCount, int testId, uint sequenceId, int statusId)
    {
        TestStatus status = new TestStatus();
        status.SetEntry(packetId, retryCount, 1, testId, sequenceId, statusId, 0, "");
        Packet packet = new Packet();
        packet.SetEntry(status);
        Assert.Equal(Error.None, tester.Send(packet).GetErrorType());
    }

    [Fact]
    public void SendDataSendsTheTraceAndLogsIt()
    {
        using SerialPair pair = new SerialPair();
        SerialPortW tester = SerialPair.Open(pair.B);
        string log = Path.Combine(Path.GetDirectoryName(pair.A), "SendLog.txt");
        // Starting the counter at 255 shows its wrap: the first trace carries 255, the second 0,
        // and 1 is left for the next send.
        EvnoZo.packetId = 255;
        string errormsg;

        Assert.True(SendCR_WA(pair.A, out errormsg, log), errormsg);
        TestTrace cr = RecvAs<TestTrace>(tester);
        Assert.True(EvnoZo.sendDataBS_W(pair.A, 9600, out errormsg, log, 2, EvnoZo.TestOk,
            "", "V1", "AB12", "CD34", "V2", "JIG01", "SN0001", "EMS1"), errormsg);
        TestTrace bs = RecvAs<TestTrace>(tester);

        Assert.Equal((255, 0x1E, EvnoZo.Qc, EvnoZo.TestNg, "E1", "JIG01", "EMS1", 4),
            (cr.packetId, cr.testId, cr.testKindId, cr.testResult, cr.errorCode, cr.jigNo, cr.emsSerialNo, cr.emsSerialNoSize));
        // sendDataBS_W fixes testId 14 and kind 1 itself.
        Assert.Equal((0, 14, 1, EvnoZo.TestOk), (bs.packetId, bs.testId, bs.testKindId, bs.testResult));
        Assert.Equal(1, EvnoZo.packetId);
        Assert.False(EvnoZoBase.isOpening());
        Packet sent = new Packet();
        sent.SetEntry(cr);
        // Blank lines are dropped, leaving one logged line per send; the first matches the
        // received trace's frame text without its line end.
        string[] logged = Array.FindAll(File.ReadAllLines(log), line => line != "");
        Assert.Equal(2, logged.Length);
        Assert.Equal(sent.ToString().TrimEnd(), logged[0]);
        tester.Close();
    }

    [Fact]
    public void SendDataRefusesAnEmptyPortAndABadField()
    {
        using SerialPair pair = new SerialPair();
        string errormsg;

        // An empty port name is refused with this exact text.
        Assert.False(SendCR_WA("", out errormsg));
        Assert.Equal("ComPortName is empty.", errormsg);
        // '#' in the jig number is outside the allowed characters, so building the trace fails and
        // the error name follows the fixed prefix.
        Assert.False(SendCR_WA(pair.A, out errormsg, jigNo: "JIG#1"));
        Assert.StartsWith("Fail to Get Main Data InvalidCharacter", errormsg);
        Assert.False(EvnoZoBase.isOpening());
    }

    [Fact]
    public void AFailedOpenIsUndone()
    {
        using SerialPair pair = new SerialPair();
        SerialPortW tester = SerialPair.Open(pair.B);
        string errormsg;
        string cue = null;

        Assert.False(SendCR_WA(pair.A + "-missing", out errormsg));
        Assert.Equal(" Cannot Open Serial Port.", errormsg);
        Assert.False(EvnoZoBase.isOpening());
        // This call runs without a task because the failed open invokes the callback with the same
        // text and returns at once.
        new EvnoZoReceive(true, true).startHandlingForRecevingStartInspectionCue(pair.A + "-missing", 9600, "",
            (received, msg) => cue = msg, EvnoZoReceive.WaitMode.StartInspection);
        Assert.Equal(" Cannot Open Serial Port.", cue);
        Assert.False(EvnoZoBase.isOpening());

        // A normal send on the real port still succeeds, so neither failed open left the shared
        // port state held.
        Assert.True(SendCR_WA(pair.A, out errormsg), errormsg);
        RecvAs<TestTrace>(tester);
        Assert.False(EvnoZoBase.isOpening());
        tester.Close();
    }

    /// <summary>Starts a wait on the pair's A end; the callback's calls are queued.</summary>
    static Task Wait(SerialPair pair, EvnoZoReceive receiver, EvnoZoReceive.WaitMode mode,
        ConcurrentQueue<(bool, string)> calls)
    {
        // The wait blocks until its cue or a stop, so it runs on the thread pool while the test
        // plays the tester.
        Task wait = Task.Run(() => receiver.startHandlingForRecevingStartInspectionCue(pair.A, 9600, "",
            (received, msg) => calls.Enqueue((received, msg)), mode));
        // Waiting for isOpening lets the test send only once the receiver holds the port.
        SerialPair.WaitUntil(EvnoZoBase.isOpening);
        return wait;
    }

    [Fact]
    public void TheStartCueGetsAnAckAndOtherStatusesANak()
    {
        using SerialPair pair = new SerialPair();
        SerialPortW tester = SerialPair.Open(pair.B);
        var calls = new ConcurrentQueue<(bool, string)>();
        Task wait = Wait(pair, new EvnoZoReceive(true, true), EvnoZoReceive.WaitMode.StartInspection, calls);

        // In StartInspection mode this other status earns a Retry that echoes packet id 7 and
        // retry count 2. The callback gets (false, "retry") and the wait goes on.
        SendStatus(tester, 7, 2, 18, 0x10000001, 1);
        Reply nak = RecvAs<Reply>(tester);
        Assert.Equal((7, 2, Reply.Retry), (nak.targetPacketId, nak.targetRetryCount, nak.replyStatus));
        SerialPair.WaitUntil(() => calls.Count == 1);
        Assert.Equal((false, "retry"), calls.ToArray()[0]);

        // TestStart gets an Ok with the same echo, ends the wait, reports (true, null) and closes
        // the port.
        SendStatus(tester, 8, 0, 1, TestStatus.TestStart, 0);
        Reply ack = RecvAs<Reply>(tester);
        Assert.Equal((8, 0, Reply.Ok), (ack.targetPacketId, ack.targetRetryCount, ack.replyStatus));
        Assert.True(wait.Wait(5000));
        Assert.Equal((true, null), calls.ToArray()[1]);
        Assert.False(EvnoZoBase.isOpening());
        tester.Close();
    }

    [Theory]
    [InlineData("!!0021010100101FFFFFFF000000552\r\n")]
    [InlineData("??0021010100101FFFFFFF000000551\r\n")]
    public void ADamagedFrameIsDroppedAndTheCueBehindItGetsItsAck(string damaged)
    {
        using SerialPair pair = new SerialPair();
        SerialPortW tester = SerialPair.Open(pair.B);
        var calls = new ConcurrentQueue<(bool, string)>();
        Task wait = Wait(pair, new EvnoZoReceive(true, true), EvnoZoReceive.WaitMode.StartInspection, calls);

        // Both frames arrive in one write. The first damaged case differs from the good cue only
        // in its last character, the second only in its leading marker.
        SerialPair.WriteRaw(pair.B, damaged + "!!0021010100101FFFFFFF000000551\r\n");
        // The first reply is already the Ok, and the single callback entry shows the damaged frame
        // drew neither a reply nor a callback.
        Assert.Equal(Reply.Ok, RecvAs<Reply>(tester).replyStatus);
        Assert.True(wait.Wait(5000));
        Assert.Equal(new[] { (true, (string)null) }, calls.ToArray());
        tester.Close();
    }

    [Fact]
    public void TheShieldBoxCueEndsItsWait()
    {
        using SerialPair pair = new SerialPair();
        SerialPortW tester = SerialPair.Open(pair.B);
        var calls = new ConcurrentQueue<(bool, string)>();
        Task wait = Wait(pair, new EvnoZoReceive(true, true), EvnoZoReceive.WaitMode.CloseShieldBoxDialog, calls);

        // This mode swaps the roles: TestStart now gets Retry, and the status that StartInspection
        // turned away ends the wait with Ok.
        SendStatus(tester, 1, 0, 1, TestStatus.TestStart, 0);
        Assert.Equal(Reply.Retry, RecvAs<Reply>(tester).replyStatus);
        SendStatus(tester, 2, 0, 18, 0x10000001, 1);
        Assert.Equal(Reply.Ok, RecvAs<Reply>(tester).replyStatus);

        Assert.True(wait.Wait(5000));
        Assert.Equal(new[] { (false, "retry"), (true, (string)null) }, calls.ToArray());
        tester.Close();
    }

    [Fact]
    public void AWrongSizeGetsANakWithEmptyIdsAndStopEndsTheWait()
    {
        using SerialPair pair = new SerialPair();
        SerialPortW tester = SerialPair.Open(pair.B);
        var calls = new ConcurrentQueue<(bool, string)>();
        EvnoZoReceive receiver = new EvnoZoReceive(true, true);
        Task wait = Wait(pair, receiver, EvnoZoReceive.WaitMode.StartInspection, calls);

        // This frame fails the size check, so the Retry carries Empty for both target fields and
        // the callback gets the receive error text. The wait keeps running.
        SerialPair.WriteRaw(pair.B, "!!0014001A201022A\r\n");
        Reply nak = RecvAs<Reply>(tester);
        Assert.Equal((DataFormat.Empty, DataFormat.Empty, Reply.Retry), (nak.targetPacketId, nak.targetRetryCount, nak.replyStatus));
        SerialPair.WaitUntil(() => calls.Count == 1);
        Assert.StartsWith("Fail to Recv Packet.IncorrectPacketSize", calls.ToArray()[0].Item2);

        // Only this stop call ends that wait, after which the port is closed.
        receiver.stopHandlingForRecevingStartInspectionCue();
        Assert.True(wait.Wait(5000));
        Assert.False(EvnoZoBase.isOpening());
        tester.Close();
    }

    [Fact]
    public void ALostPortEndsTheWait()
    {
        // No using here: the pair is disposed while the wait holds its A end, so the port
        // disappears under the receiver.
        SerialPair pair = new SerialPair();
        var calls = new ConcurrentQueue<(bool, string)>();
        Task wait = Wait(pair, new EvnoZoReceive(true, true), EvnoZoReceive.WaitMode.StartInspection, calls);

        pair.Dispose();
        Assert.True(wait.Wait(5000));
        Assert.StartsWith("Invalid Serial Port.SerialPortError", Assert.Single(calls).Item2);
        Assert.False(EvnoZoBase.isOpening());
    }

    [Fact]
    public void ReplySendsNothingWhenItsFlagIsOff()
    {
        // Console output is captured to compare the notices that reply prints, and it is restored
        // in finally.
        TextWriter console = Console.Out;
        StringWriter output = new StringWriter();
        Console.SetOut(output);
        string errormsg;
        try
        {
            // The first constructor flag gates Ok replies and the second gates Retry replies. With
            // its flag off, reply returns false and only prints a notice; no port is opened.
            Assert.False(new EvnoZoReceive(false, true).reply(out errormsg, 1, 0, Reply.Ok));
            Assert.False(new EvnoZoReceive(true, false).reply(out errormsg, 1, 0, Reply.Retry));
        }
        finally
        {
            Console.SetOut(console);
        }
        // Carriage returns are stripped so the comparison holds whatever line ending Console
        // writes.
        Assert.Equal("[NOTICE] isExecuteReplyOk is false.\n[NOTICE] isExecuteReplyRetry is false.\n",
            output.ToString().Replace("\r", ""));
    }
}
