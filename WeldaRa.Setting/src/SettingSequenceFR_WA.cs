/*
 * Settings object with a test-mode string and one on/off flag for each inspection step. It derives
 * from SettingBaseTmp, so calcCrc covers every flag and the mode.
 */
using System.Xml.Serialization;

namespace WeldaRa
{
    public class SettingSequenceFR_WA : SettingBaseTmp
    {
        /// <summary>
        /// Sequence is a value type, so all 29 flags start false. Copying Sequence into a local and
        /// editing the copy does not change this object unless the copy is assigned back.
        /// </summary>
        public SettingSequenceStruct Sequence;

        /// <summary>
        /// The default is "QC". Deserializing XML that holds a testMode value replaces it.
        /// </summary>
        public ExpString testMode = new ExpString( "QC" );

        /// <summary>
        /// Each flag is an auto-property with a public get and set, which lets XmlSerializer read
        /// and write it as its own element.
        /// </summary>
        public struct SettingSequenceStruct
        {
             public bool  Inspection_Result_ScanSerialNumber         { get; set; }
             public bool  Inspection_Result_CheckDUTConnection       { get; set; }
             public bool  Inspection_Result_WriteSerialNumber        { get; set; }
             public bool  Inspection_Result_WriteInspectionLogStart  { get; set; }
             public bool  Inspection_Sound_CheckMicStability         { get; set; }
             public bool  Inspection_Wifi24GHz_GetModuleInfo         { get; set; }
             public bool  Inspection_Wifi24GHz_C1_Wifi24GHzConnect   { get; set; }
             public bool  Inspection_Wifi24GHz_C1_RSSIRx             { get; set; }
             public bool  Inspection_Wifi24GHz_C1_UDPErrorRateRx     { get; set; }
             public bool  Inspection_Wifi24GHz_C1_RSSITx             { get; set; }
             public bool  Inspection_Wifi24GHz_C1_UDPErrorRateTx     { get; set; }
             public bool  Inspection_Wifi24GHz_C1_Wifi24GHzDisconnect{ get; set; }
             public bool  Inspection_Wifi24GHz_C2_Wifi24GHzConnect   { get; set; }
             public bool  Inspection_Wifi24GHz_C2_RSSIRx             { get; set; }
             public bool  Inspection_Wifi24GHz_C2_UDPErrorRateRx     { get; set; }
             public bool  Inspection_Wifi24GHz_C2_RSSITx             { get; set; }
             public bool  Inspection_Wifi24GHz_C2_UDPErrorRateTx     { get; set; }
             public bool  Inspection_Wifi24GHz_C2_Wifi24GHzDisconnect{ get; set; }
             public bool  Inspection_Wifi24GHz_C3_Wifi24GHzConnect   { get; set; }
             public bool  Inspection_Wifi24GHz_C3_RSSIRx             { get; set; }
             public bool  Inspection_Wifi24GHz_C3_UDPErrorRateRx     { get; set; }
             public bool  Inspection_Wifi24GHz_C3_RSSITx             { get; set; }
             public bool  Inspection_Wifi24GHz_C3_UDPErrorRateTx     { get; set; }
             public bool  Inspection_Wifi24GHz_C3_Wifi24GHzDisconnect{ get; set; }
             public bool  Inspection_Sound_CheckMicCalibration       { get; set; }
             public bool  Inspection_RFU_RSSIRx               { get; set; }
             public bool  Inspection_Sound_CheckMicSensitivity       { get; set; }
             public bool  Inspection_Sound_CheckSpeakerOut           { get; set; }
             public bool  Inspection_Result_WriteInspectionLogOKNG   { get; set; }

        }

    }
}
