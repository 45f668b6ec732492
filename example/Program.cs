// Example caller: waits for the tester's start cue, sends a test result, then shows a setting's
// CRC and the next setting file name. Argument: the serial port name, e.g. /tmp/ttyEVA0.
using System;
using WeldaRa;

if (args.Length != 1)
{
    Console.WriteLine("Usage: dotnet run --project example -- <serial port>");
    return;
}
string port = args[0];

new EvnoZoReceive(true, true).startHandlingForRecevingStartInspectionCue(
    port, 9600, EvnoZo.LOG_FILENAME,
    (hasReceivedStartInspectionCue, errormsg) =>
        Console.WriteLine("Start cue: " + hasReceivedStartInspectionCue + " " + errormsg),
    EvnoZoReceive.WaitMode.StartInspection);

string sendmsg;
bool sent = EvnoZo.sendDataCR_WA(port, 9600, out sendmsg, EvnoZo.LOG_FILENAME,
    1, 2, EvnoZo.Line, EvnoZo.TestOk, "0000", "V1.00", "AB12", "CD34", "V2.00",
    "JIG01", "SN0001", "EMS1");
Console.WriteLine("Sent: " + sent + " " + sendmsg);

SettingGroupFR_WA setting = new SettingGroupFR_WA();
setting.fileSequence = "SettingSequence_00.xml";
setting.fileParameter = "SettingParameter_00.xml";
setting.CRC = setting.calcCrc();
setting.setFormTitle("SettingGroup CRC:");
Console.WriteLine(setting.getFormTitle());
Console.WriteLine(setting.getNextFileName(".", "xml", "SettingGroup_"));
