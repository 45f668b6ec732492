/*
 * Keeps one serial port and one log writer in static fields shared by every subclass, under a
 * reference count. setup raises the count and opens each resource only if it is not yet open.
 * teardown lowers the count and closes both at zero, so every setup, even one that returned false,
 * needs one teardown.
 */
using System;
using System.Text;

namespace WeldaRa
{
    public class EvnoZoBase
    {
        ///////////////////////////////////////////////
    // static
        protected static GarvaNor.SerialPortW sSerialPort = null;
        protected static System.IO.StreamWriter sLogFile = null;
        static int referenceCount = 0;

        protected static bool setup(
            string serialPortName,
            int baudrate,
            string outputlogpath
        )
        {
            referenceCount++;

            // An existing port is reused as it is, so the name and baud rate passed to a later
            // call are ignored while the port stays open.
            if (sSerialPort == null)
            {
                sSerialPort = new GarvaNor.SerialPortW(
                    serialPortName, baudrate);
                // After a failed open, the unopened port stays in sSerialPort until teardown
                // brings the count to zero.
                if (!sSerialPort.Open())
                    return false;
            }

            if (sLogFile == null
                && outputlogpath != null && outputlogpath != "")
            {
                try
                {
                    // The file opens in append mode with UTF-8, so records from earlier runs stay
                    // in it.
                    sLogFile = new System.IO.StreamWriter(
                        outputlogpath, true, System.Text.Encoding.UTF8);
                }
                catch
                {
                    // The count is already raised, so it is lowered again before the error goes on.
                    teardown();
                    throw;
                }
            }

            return true;
        }

        protected static void teardown()
        {
            referenceCount--;
            // Example: two overlapping users raise the count to 2, the first teardown leaves 1 and
            // keeps everything open, and the second reaches 0 and closes both.
            if (referenceCount == 0)
            {
                Console.WriteLine("referenceCount = 0. Execute teardown.");

                if (sLogFile != null)
                {
                    sLogFile.Close();
                    sLogFile = null;
                }

                if (sSerialPort != null)
                {
                    sSerialPort.Close();
                    sSerialPort = null;
                }
            }
        }

        public static bool isOpening()
        {
            if (referenceCount <= 0) {
                return false;
            } else {
                return true;
            }
        }
    }
}
