using System;

namespace WeldaRa
{
    /// <summary>
    /// Waits on the shared port for a cue packet and answers each received packet with ACK or NAK,
    /// reporting every outcome through a callback.
    /// </summary>
    public class EvnoZoReceive : EvnoZoBase
    {
        ///////////////////////////////////////////////
    // constant
        public const int CTR = 1;
        public const int SPR = 2;
        public const int FTR = 3;
        public const int SE = 4;
        public const int CR = 5;

        public const int Accept = 3;

        public const int FormatId = 4;
        public const int Line = 1;
        public const int Qc = 2;
        public const int Repair = 4;
        public const int TestNg = 2;
        public const int TestOk = 1;

        public const string LOG_FILENAME = "SendLog.txt";


        ///////////////////////////////////////////////
    // dynamic
        private bool processing;
        public EvnoZoReceive.WaitMode currentWaitMode;

        /// <summary>
        /// These flags can suppress ACK or NAK replies altogether, for example when the other side
        /// must not get one.
        /// </summary>
        private bool isExecuteReplyOk = true;
        private bool isExecuteReplyRetry = true;

        public EvnoZoReceive(
            bool flgIsExecuteReplyOk,
            bool flgIsExecuteReplyRetry
            )
        {
            this.isExecuteReplyOk = flgIsExecuteReplyOk;
            this.isExecuteReplyRetry = flgIsExecuteReplyRetry;
        }
        
        /////////////////////////////////////////////////////////////
    // static
        public static int packetId = 0;

        ///////////////////////////////////
        // RecevingStartInspectionCue のためのハンドリング ここから

    public delegate void ReceivedMessageFromHandlingForRecevingStartInspectionCue(
        bool hasReceivedStartInspectionCue,
        string errormsg);

    /// <summary>
    /// Blocks the calling thread until a matching cue arrives, the port fails or the stop method
    /// clears the processing flag.
    /// </summary>
    public void startHandlingForRecevingStartInspectionCue(
        string comPortName,
        int baudrate,
        string outputlogpath,
        EvnoZoReceive.ReceivedMessageFromHandlingForRecevingStartInspectionCue Callback,
        EvnoZoReceive.WaitMode waitMode
        )
    {
        System.Console.WriteLine("---------------------------- startHandlingForRecevingStartInspectionCue start----------------------------");

        // 入力チェック
        if (comPortName == null || comPortName == "")
        {
            // Returns before setup, so no teardown is owed on this path.
            Callback(false, "ComPortName is empty.");
            return;
        }

        if (
            !setup(
                comPortName,
                baudrate,
                outputlogpath
            )
        )
        {
            // setup has already raised the reference count, so teardown lowers it again.
            teardown();
            Callback(false, " Cannot Open Serial Port.");
            return;
        }

        currentWaitMode = waitMode;
        int errCnt = 0;
        this.processing = true;
        int count = 0;
        while (this.processing)
        {

            System.Console.WriteLine("********************************** count = " + count);
            count ++;
            // 受信
            GarvaNor.Packet packet = new GarvaNor.Packet();
            
                    System.Console.WriteLine("prev sSerialPort.Recv");
            // An Infinite timeout is passed, so this call does not return until data arrives or the
            // port fails.
            GarvaNor.Result result_recv
                = sSerialPort.Recv(ref packet, GarvaNor.SerialPortW.Infinite);
    
                    System.Console.WriteLine("after sSerialPort.Recv");
            GarvaNor.Error error_type
                = result_recv.GetErrorType();
            // An invalid port does not recover, so the wait ends here as it does on stop.
            if (error_type
                == GarvaNor.Error.SerialPortError)
            {
                // (1.5) 解析エラー時
                Callback(
                    false,
                    "Invalid Serial Port." + result_recv.GetErrorType()
                    + " : " + result_recv.GetMsg()
                );
                this.processing = false;
            }
            else if (
                error_type
                >= GarvaNor.Error.IncorrectCheckSum
                || error_type
                    == GarvaNor.Error.PacketBroken
            )
            {
                // Damaged or lost packets get no reply; the bad packet is dropped and receiving
                // continues with the next one in the buffer.
                System.Console.WriteLine("Retry Recieve...");
                if (sLogFile != null)
                {
                    sLogFile.WriteLine("Retry Recieve...");
                    sLogFile.WriteLine(
                        "Error Type : " + error_type
                    );
                    sLogFile.WriteLine(result_recv.GetMsg());
                }

                // (1) 受信したパケットを破棄し, バッファ内の他のパケットの先頭にポインタを移動させる
                // Recv leaves the rest of the frame in the buffer only for PacketBroken; any other
                // damaged frame was read to its CRLF and is discarded already.
                bool flag = error_type != GarvaNor.Error.PacketBroken
                    || sSerialPort.DiscardCurrentPacket();
                if (flag)
                {
                    // リトライ回数を加算
                    errCnt++;

                }
                else
                {
                    // If the packet cannot be discarded the loop still continues, so the same
                    // error can be reported again.
                    Callback(
                        false,
                        "Cannot Retry Recieve." + result_recv.GetErrorType()
                        + " : " + result_recv.GetMsg()
                    );
                }
            }
            else if (
                error_type == GarvaNor.Error.IncorrectPacketSize
            )
            {
                // (1.5) サイズ長エラー時
                string replyerrormsg_ts = "";
                // The id and retry fields cannot be read from a packet of the wrong size, so Empty
                // is sent in their place.
                this.reply(
                    out replyerrormsg_ts, GarvaNor.DataFormat.Empty, GarvaNor.DataFormat.Empty,
                    GarvaNor.Reply.Retry
                );
                Callback(
                   false,
                   "Fail to Recv Packet." + result_recv.GetErrorType()
                    + " : " + result_recv.GetMsg()
                );
            }
            else if (error_type != GarvaNor.Error.None)
            {
                // (2) 受信したパケットが解析できない場合
                string replyerrormsg_undefined = "";
                this.reply(
                    out replyerrormsg_undefined, GarvaNor.DataFormat.Empty, GarvaNor.DataFormat.Empty,
                    GarvaNor.Reply.Retry
                );
                Callback(
                    false,
                    "Unexpected Case." + result_recv.GetErrorType()
                    + " : " + result_recv.GetMsg()
                );
            }
            else
            {
                // (3) 受信したパケットが解析できた場合
                System.Console.WriteLine("Recv : " + packet + "ErrorCount : " + errCnt);
                if (sLogFile != null)
                {
                    sLogFile.WriteLine(packet + "ErrorCount : " + errCnt);
                }

                // 解析された受信パケットの formatId して処理を分ける
                if (packet.formatId == GarvaNor.TestStatus.FormatId)
                {
                    // (3.1) 受信したパケットが TST の場合
                    // TST の EntryData から値を取り出す
                    GarvaNor.TestStatus testStatus
                        = (GarvaNor.TestStatus)packet.mainData;

                    int rxPacketId = testStatus.packetId;
                    int rxRetryCount = testStatus.retryCount;
                    int rxTargetId = testStatus.targetId;
                    int rxTestId = testStatus.testId;
                    uint rxTestSequenceId = testStatus.testSequenceId;
                    int rxTestStatusId = testStatus.testStatusId;
                    int rxErrorCodeSize = testStatus.errorCodeSize;

                    // 受信したパケットで処理を分ける
                    bool flgIsWaitForStartInspection = false;
                    if (waitMode == WaitMode.StartInspection)
                    {
                        // In StartInspection mode only the sequence id is checked; test id and
                        // status id are ignored.
                        if (rxTestSequenceId == GarvaNor.TestStatus.TestStart)
                        {
                            // Startの場合に ACKを返す
                            flgIsWaitForStartInspection = true;
                        }
                    }else if (waitMode == WaitMode.CloseShieldBoxDialog)
                    {
                        // All three fields must match to count as the shield-box close cue.
                        if (
                            (rxTestId == 18) &&
                            (rxTestSequenceId == 0x10000001) &&
                            (rxTestStatusId == 0x1)
                        )
                        {
                            flgIsWaitForStartInspection = true;
                        }
                    }

                    string replyerrormsg = "";
                    if (flgIsWaitForStartInspection)
                    {
                        // (OK)受信したパケットの必要なデータを取り出して, 受信完了を伝えるパケットReplyを返信する。
                        this.reply(
                            out replyerrormsg, rxPacketId, rxRetryCount,
                            GarvaNor.Reply.Ok
                        );
                        // A reply that failed to go out leaves a message, one that its flag
                        // suppressed leaves none. Without its ACK the tester sends the cue again,
                        // so waiting goes on.
                        if (replyerrormsg != "")
                        {
                            Callback(false, replyerrormsg);
                            continue;
                        }
                        // The ACK goes out before the callback, so the peer is answered even if
                        // the callback throws.
                        Callback(true, null);
                        // 検査開始キューが来たので、ループを抜けたい
                        this.processing = false;
                    }
                    else
                    {
                        // (NG)受信したパケットの必要なデータを取り出して, 受信完了を伝えるパケットReplyを返信する。
                        this.reply(
                            out replyerrormsg, rxPacketId, rxRetryCount,
                            GarvaNor.Reply.Retry
                        );
                        // A well-formed packet that is not the expected cue gets a NAK carrying
                        // its own ids, and waiting goes on.
                        Callback(false, "retry");
                    }
                }
                else if (
                    packet.formatId == GarvaNor.TestTrace.FormatId
                )
                {
                    // (3.2) 受信したパケットが TRC の場合(今回は想定していないが、実装しました。)
                    // TRC の EntryData から値を取り出す
                    GarvaNor.TestTrace testTrace
                        = (GarvaNor.TestTrace)packet.mainData;
                }
                else
                {
                    // (3.3) 上記以外
                    string replyerrormsg_undefined = "";
                    // Unknown formats get a NAK with Empty ids, the same as a packet that cannot be
                    // parsed.
                    this.reply(
                        out replyerrormsg_undefined, GarvaNor.DataFormat.Empty, GarvaNor.DataFormat.Empty,
                        GarvaNor.Reply.Retry
                    );
                    Callback(false, "Unknown FormatId.");
                }
            }
        }

        // Reached only once processing is cleared, by a matched cue, an invalid port or the stop
        // method.
        System.Console.WriteLine("Recieve Test Done.");

        // 終了処理
        teardown();
        System.Console.WriteLine("---------------------------- startHandlingForRecevingStartInspectionCue end ----------------------------");
    }

    /// <summary>
    /// Closing the port is meant to end the blocking Recv; the port field is not nulled here, and
    /// teardown in the loop closes it again when the count reaches zero.
    /// </summary>
    public void stopHandlingForRecevingStartInspectionCue(

    )
    {
        // Cleared before the port closes, so the loop ends as soon as the closed port returns
        // from Recv instead of starting another Recv while the close is still under way.
        this.processing = false;
        if (sSerialPort != null)
        {
            sSerialPort.Close();
        }
    }

    // RecevingStartInspectionCue のためのハンドリング ここまで
    ///////////////////////////////////

    public bool reply(
            out string errormsg,
            int argTargetPacketId,
            int argTargetRetryCount,
            int argReplyStatus
        )
    {
        errormsg = "";
        if (argReplyStatus == GarvaNor.Reply.Ok && !isExecuteReplyOk)
        {
            System.Console.WriteLine("[NOTICE] isExecuteReplyOk is false.");
            return false;
        }
        else if (argReplyStatus == GarvaNor.Reply.Retry && !isExecuteReplyRetry)
        {
            System.Console.WriteLine("[NOTICE] isExecuteReplyRetry is false.");
            return false;
        }

            // Get Data
            GarvaNor.Reply testReply = new GarvaNor.Reply();
            GarvaNor.Result result_measure = testReply.SetEntry(
                argTargetPacketId,
                argTargetRetryCount,
                argReplyStatus
            );

            if (
                result_measure.GetErrorType()
                != GarvaNor.Error.None
            )
            {
                errormsg = "Fail to Get Main Data "
                    + result_measure.GetErrorType() + " : " + result_measure.GetMsg();
                return false;
            }

            // Get Packet
            GarvaNor.Packet packet
                = new GarvaNor.Packet();
            GarvaNor.Result result_setEntry
                = packet.SetEntry(testReply);
            if (
                result_setEntry.GetErrorType()
                != GarvaNor.Error.None
            )
            {
                errormsg = "Fail to Get Send Packet. "
                    + result_setEntry.GetErrorType() + " : " + result_setEntry.GetMsg();
                return false;
            }

            // Send Packet
            GarvaNor.Result result_send
                = sSerialPort.Send(packet);

            Console.WriteLine("Send : " + packet);
            if (
                result_send.GetErrorType()
                != GarvaNor.Error.None
            )
            {
                errormsg = "Fail to Send Packet. "
                    + result_send.GetErrorType() + " : " + result_send.GetMsg();
                return false;
            }

        return true;
    }

    public enum WaitMode
    {
        StartInspection = 0,
        CloseShieldBoxDialog = 1
    }
    }
}
