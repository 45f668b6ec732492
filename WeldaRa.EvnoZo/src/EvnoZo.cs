/*
 * Sends one test record over a serial port as a single framed packet. The two public wrappers pass
 * fixed values for the other fields: retry count 0, empty DUT check codes, the EMS serial length
 * as its size field, and an empty extended entry. They also pass the shared packetId and advance
 * it whether or not the send worked. sendData opens the port shared through the base class with
 * setup, builds a TestTrace, wraps it in a Packet, then sends and logs it. Every return after
 * setup goes through teardown, so the reference count gets back to its earlier value.
 */
using System;

namespace WeldaRa
{
    public class EvnoZo : EvnoZoBase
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
    // static

        public static int packetId = 0;

        /// <summary>
        /// To send TestStatus(TDU -> TDM)
        /// </summary>
        public static bool sendDataCR_WA(
            string comPortName,
            int baudrate,
            out string errormsg,
            string outputlogpath,
            int targetId,
            int testId,
            int testKindId,
            int testResult,
            string errorCode,
            string testerProgramVer,
            string testerSequenceCheckCode,
            string testerConfigurationCheckCode,
            string dutProgramVer,
            string jigNo,
            string pelnonoSerialNo,
            string emsSerialNo
        )
        {

            // The size field is taken from emsSerialNo.Length, so a null EMS serial throws here
            // before any port is opened, and the packet id is then not advanced.
            bool ret = sendData(
                comPortName,
                baudrate,
                out errormsg,
                outputlogpath,
                packetId,
                0,
                targetId,
                testId,
                testKindId,
                testResult,
                errorCode,
                testerProgramVer,
                testerSequenceCheckCode,
                testerConfigurationCheckCode,
                dutProgramVer,
                "",
                "",
                jigNo,
                pelnonoSerialNo,
                emsSerialNo.Length,
                emsSerialNo,
                0,
                ""
            );

            // The id advances after every call, successful or not, so a second attempt goes out
            // under a new id.
            packetId++;
            // Example: a call made with packetId 255 leaves it at 256, which this check turns back
            // to 0, so the next packet carries id 0.
            if (packetId > 255)
            {
                packetId = 0;
            }

            return ret;
        }

        /// <summary>
        /// To send TestStatus(TDU -> TDM)
        /// </summary>
        public static bool sendDataBS_W(
            string comPortName,
            int baudrate,
            out string errormsg,
            string outputlogpath,
            int targetId,
            int testResult,
            string errorCode,
            string testerProgramVer,
            string testerSequenceCheckCode,
            string testerConfigurationCheckCode,
            string dutProgramVer,
            string jigNo,
            string pelnonoSerialNo,
            string emsSerialNo
        )
        {

            // Same as sendDataCR_WA but with the test id fixed at 14 and the test kind at Line.
            bool ret = sendData(
                comPortName,
                baudrate,
                out errormsg,
                outputlogpath,
                packetId,
                0,
                targetId,
                14,
                Line,
                testResult,
                errorCode,
                testerProgramVer,
                testerSequenceCheckCode,
                testerConfigurationCheckCode,
                dutProgramVer,
                "",
                "",
                jigNo,
                pelnonoSerialNo,
                emsSerialNo.Length,
                emsSerialNo,
                0,
                ""
            );

            // Both wrappers share this one static counter, so calls to either advance the same 0
            // to 255 sequence.
            packetId++;
            if (packetId > 255)
            {
                packetId = 0;
            }

            return ret;
        }

        /// <summary>
        /// The packetId parameter hides the static field, so this method sends exactly the id it is
        /// given and never changes the counter. It returns false with errormsg set on each failure,
        /// and true with an empty errormsg once the packet is sent.
        /// </summary>
        public static bool sendData(
            string comPortName,
            int baudrate,
            out string errormsg,
            string outputlogpath,
            int packetId,
            int retryCount,
            int targetId,
            int testId,
            int testKindId,
            int testResult,
            string errorCode,
            string testerProgramVer,
            string testerSequenceCheckCode,
            string testerConfigurationCheckCode,
            string dutProgramVer,
            string dutSequenceCheckCode,
            string dutConfigurationCheckCode,
            string jigNo,
            string pelnonoSerialNo,
            int emsSerialNoSize,
            string emsSerialNo,
            int extendedEntrySize,
            string extendedEntry
        )
        {
            errormsg = "";

            // This check runs before setup, so an empty name returns without touching the
            // reference count and needs no teardown.
            if (comPortName == null || comPortName == "")
            {
                errormsg = "ComPortName is empty.";
                return false;
            }

            if (!setup(comPortName, baudrate, outputlogpath))
            {
                // setup has already raised the reference count here, so teardown lowers it again
                // and drops the unopened port.
                errormsg = " Cannot Open Serial Port.";
                teardown();
                return false;
            }

            // Get Data
            GarvaNor.TestTrace testTrace = new GarvaNor.TestTrace();
            // The entry is built only after the port is open, so a rejected field still has to
            // release the port below.
            GarvaNor.Result result_measure = testTrace.SetEntry(
                packetId,
                retryCount,
                targetId,
                testId,
                testKindId,
                testResult,
                errorCode,
                testerProgramVer,
                testerSequenceCheckCode,
                testerConfigurationCheckCode,
                dutProgramVer,
                dutSequenceCheckCode,
                dutConfigurationCheckCode,
                jigNo,
                pelnonoSerialNo,
                emsSerialNoSize,
                emsSerialNo,
                extendedEntrySize,
                extendedEntry
            );

            if (
                result_measure.GetErrorType()
                != GarvaNor.Error.None
            )
            {
                errormsg = "Fail to Get Main Data "
                    + result_measure.GetErrorType() + " : " + result_measure.GetMsg();
                teardown();
                return false;
            }

            // Get Packet
            GarvaNor.Packet packet
                = new GarvaNor.Packet();
            // The packet is framed from the completed trace, and a failure here also releases the
            // port before returning.
            GarvaNor.Result result_setEntry
                = packet.SetEntry(testTrace);
            if (
                result_setEntry.GetErrorType()
                != GarvaNor.Error.None
            )
            {
                errormsg = "Fail to Get Send Packet. "
                    + result_setEntry.GetErrorType() + " : " + result_setEntry.GetMsg();
                teardown();
                return false;
            }

            // Send Packet
            GarvaNor.Result result_send
                = sSerialPort.Send(packet);

            // The packet goes to the console and the log before its send result is checked, so a
            // failed send still shows up in the log. sLogFile stays null when setup got no log
            // path.
            Console.WriteLine("Send : " + packet);
            if (sLogFile != null)
            {
                sLogFile.WriteLine(packet);
            }
            if (
                result_send.GetErrorType()
                != GarvaNor.Error.None
            )
            {
                errormsg = "Fail to Send Packet. "
                    + result_send.GetErrorType() + " : " + result_send.GetMsg();
                teardown();
                return false;
            }

            Console.WriteLine("Send Test Normally Finished.");

            // When no other user holds the port, this closes the port and the log, so the next
            // call opens them again.
            teardown();
            return true;
        }
    }
}
