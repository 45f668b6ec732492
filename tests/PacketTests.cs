/*
 * Checks that Packet.SetEntry turns each message format into the exact frame text and length, and
 * that the messages' SetEntry calls refuse fields that are too wide, too long, outside the allowed
 * characters, at odds with their size, or unset. Message builds the shared fixtures, which the
 * SerialPortW tests reuse.
 */
using System;
using GarvaNor;
using Xunit;

public class PacketTests
{
    /// <summary>One message of each format, with the fields that the frames below carry.</summary>
    public static DataFormat Message(string name)
    {
        Result result;
        DataFormat message;
        // "TestTrace", "LongTrace" and any unknown name all reach the default branch and build a
        // TestTrace.
        switch (name)
        {
        case "Reply":
            Reply reply = new Reply();
            result = reply.SetEntry(0x1A, 2, Reply.Ok);
            message = reply;
            break;
        case "ReplyEmpty":
            Reply empty = new Reply();
            result = empty.SetEntry(DataFormat.Empty, DataFormat.Empty, Reply.Retry);
            message = empty;
            break;
        case "TestStatus":
            TestStatus status = new TestStatus();
            result = status.SetEntry(1, 0, 1, 1, TestStatus.TestStart, TestStatus.TestSequenceStart, 4, "AB12");
            message = status;
            break;
        case "TestLog":
            TestLog log = new TestLog();
            result = log.SetEntry(1, 0, 2, 3, TestLog.Line, TestLog.TestOk, "V1", "CS", "CF", "JIG", 2, "S1", 3, "E01");
            message = log;
            break;
        case "TestLogExt":
            TestLogExt ext = new TestLogExt();
            result = ext.SetEntry(1, 0, 2, 3, TestLogExt.Line, TestLogExt.TestOk, "V1", "CS", "CF", "V2", "DS", "DF",
                "JIG", "SN", 2, "S1", 3, "E01");
            message = ext;
            break;
        default:
            // "LongTrace": 501 'z' bring MainData's character sum just under 0x10000, and the size
            // and format id push the frame's sum past it.
            string extended = name == "LongTrace" ? new string('z', 501) : "X.Y+";
            TestTrace trace = new TestTrace();
            // The extended text's length is passed as its size, since a size that differs from the
            // text is refused.
            result = trace.SetEntry(5, 1, 2, 0x1E, TestTrace.Line, TestTrace.TestNg, "E1", "V1", "A", "B", "V2", "C", "D",
                "JIG", "SN", 3, "EMS", extended.Length, extended);
            message = trace;
            break;
        }
        // A fixture that fails to build stops here instead of surfacing later as a frame mismatch.
        Assert.Equal(Error.None, result.GetErrorType());
        return message;
    }

    [Theory]
    [InlineData("Reply", "!!0013001A2010229\r\n")]
    [InlineData("ReplyEmpty", "!!001300###0201EF\r\n")]
    [InlineData("TestStatus", "!!0025010100101FFFFFFF00004AB12063F\r\n")]
    [InlineData("TestLog", "!!004002010020311V1######CS##CF##JIG#############02S103E010A72\r\n")]
    [InlineData("TestLogExt", "!!005C03010020311V1######CS##CF##V2######DS##DF##JIG#############SN##########02S103E010F8D\r\n")]
    [InlineData("TestTrace", "!!007004051021E12E1##############V1######A###B###V2######C###D###JIG#############SN##########03EMS0004X.Y+1273\r\n")]
    public void SetEntryBuildsTheFrameOfEachFormat(string name, string frame)
    {
        Packet packet = new Packet();

        Assert.Equal(Error.None, packet.SetEntry(Message(name)).GetErrorType());

        Assert.Equal(frame, packet.ToString());
        // packetSize counts the whole frame including the closing CR LF, for example 19 for the
        // Reply frame.
        Assert.Equal(frame.Length, packet.packetSize);
    }

    /// <summary>
    /// Each case is a lambda, so its SetEntry call runs inside the test and is charged to that
    /// case; reading the property builds fresh data.
    /// </summary>
    public static TheoryData<Func<Result>, Error> RefusedFields => new TheoryData<Func<Result>, Error>
    {
        // a number too wide for its field
        { () => new Reply().SetEntry(0x100, 0, Reply.Ok), Error.InvalidEntrySize },
        // a string longer than its field
        { () => new TestTrace().SetEntry(0, 0, 0, 0, 1, 1, new string('E', 17), "", "", "", "", "", "", "", "", 0, "", 0, ""), Error.InvalidEntrySize },
        // a character outside the allowed set
        { () => new TestTrace().SetEntry(0, 0, 0, 0, 1, 1, "", "", "", "", "", "", "", "JIG#1", "", 0, "", 0, ""), Error.InvalidCharacter },
        { () => new TestStatus().SetEntry(0, 0, 0, 0, 1, 0, 2, "A*"), Error.InvalidCharacter },
        // a variable field whose length differs from its size
        { () => new TestTrace().SetEntry(0, 0, 0, 0, 1, 1, "", "", "", "", "", "", "", "", "", 0, "", 3, "AB"), Error.InvalidEntrySize },
        // an unset field, and an unset message
        { () => new TestStatus().SetEntry(0, 0, DataFormat.Uninitialized, 0, 1, 0, 0, ""), Error.Uninitialized },
        { () => new Packet().SetEntry(new Reply()), Error.Uninitialized },
        { () => new Packet().SetEntry(new TestTrace()), Error.Uninitialized },
    };

    [Theory]
    [MemberData(nameof(RefusedFields))]
    public void BadFieldsAreRefused(Func<Result> build, Error error)
    {
        // Only the error type is compared; the message text is not checked.
        Assert.Equal(error, build().GetErrorType());
    }
}
