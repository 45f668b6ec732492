/*
 * Drives SerialPortW over both ends of a SerialPair. A sent packet must decode into the same
 * message class with equal property values, and damaged frames, truncated frames and silence must
 * map to their Error values. The received-data count must follow discards and clears. The frames
 * are the text PacketTests expects from Packet.SetEntry.
 */
using System;
using System.Reflection;
using GarvaNor;
using Xunit;

public class SerialPortWTests
{
    [Theory]
    [InlineData("TestStatus")]
    [InlineData("TestTrace")]
    [InlineData("ReplyEmpty")]
    [InlineData("LongTrace")]
    public void APacketSentIsDecodedIntoItsClass(string name)
    {
        using SerialPair pair = new SerialPair();
        SerialPortW sender = SerialPair.Open(pair.A);
        SerialPortW receiver = SerialPair.Open(pair.B);
        DataFormat sent = PacketTests.Message(name);
        Packet packet = new Packet();
        packet.SetEntry(sent);

        Assert.Equal(Error.None, sender.Send(packet).GetErrorType());
        Packet received = new Packet();
        Assert.Equal(Error.None, receiver.Recv(ref received, 3000).GetErrorType());

        Assert.IsType(sent.GetType(), received.mainData);
        // Only public properties are compared; plain fields of a message are not reached by
        // GetProperties.
        foreach (PropertyInfo field in sent.GetType().GetProperties())
        {
            Assert.Equal(field.GetValue(sent), field.GetValue(received.mainData));
        }
        sender.Close();
        receiver.Close();
    }

    [Theory]
    [InlineData("##0013001A2010229\r\n", Error.PacketBroken)]
    [InlineData("!!0013001A20102", Error.PacketBroken)]
    [InlineData("!!0014001A201022A\r\n", Error.IncorrectPacketSize)]
    [InlineData("!!0013001A201022A\r\n", Error.IncorrectCheckSum)]
    [InlineData("!!0013051A201022E\r\n", Error.Fatal)]
    [InlineData("", Error.Timeout)]
    public void BrokenFramesAreRefused(string frame, Error error)
    {
        using SerialPair pair = new SerialPair();
        SerialPortW receiver = SerialPair.Open(pair.A);
        SerialPair.WriteRaw(pair.B, frame);

        Packet packet = new Packet();
        // A frame cut short before its line end reports PacketBroken within the 300 timeout, while
        // writing nothing gives Timeout.
        Assert.Equal(error, receiver.Recv(ref packet, 300).GetErrorType());
        receiver.Close();
    }

    [Fact]
    public void DiscardCountAndClearTheReceivedData()
    {
        using SerialPair pair = new SerialPair();
        SerialPortW receiver = SerialPair.Open(pair.A);
        SerialPair.WriteRaw(pair.B, "!!0013001A2010229\r\n!!001300###0201EF\r\n!!0013001A2010229\r\n");
        // Three 19-character frames make 57, so the discard starts only after all three have
        // arrived.
        SerialPair.WaitUntil(() => receiver.GetRecvDataSize() == 57);

        Assert.True(receiver.DiscardCurrentPacket());
        Packet packet = new Packet();
        Assert.Equal(Error.None, receiver.Recv(ref packet, 1000).GetErrorType());
        Assert.Equal(DataFormat.Empty, ((Reply)packet.mainData).targetPacketId);
        // The discard dropped the first Reply, Recv took the second one with Empty ids, and the
        // third's 19 characters remain.
        Assert.Equal(19, receiver.GetRecvDataSize());
        Assert.True(receiver.ClearBuffer());
        Assert.Equal(0, receiver.GetRecvDataSize());

        Assert.Equal(Error.Uninitialized, receiver.Send(new Packet()).GetErrorType());
        receiver.Close();
        // Open reports a missing port by returning false.
        Assert.False(new SerialPortW(pair.A + "-missing", 9600).Open());
    }
}
