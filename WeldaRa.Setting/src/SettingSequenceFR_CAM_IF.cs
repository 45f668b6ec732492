/*
 * Declares two settings types derived from SettingBaseTmp that carry data only and have no methods
 * of their own. One holds two file strings. The other holds a test mode value and a struct of
 * per-step flags. All fields are public, for other code to fill and read.
 */
namespace WeldaRa
{
    public class SettingGroupFR_CAM_IF : SettingBaseTmp
    {
        /// <summary>
        /// No initializer is given, so both strings stay null until they are assigned.
        /// </summary>
        public string fileSequence;
        public string fileParameter;
    }


    public class SettingSequenceFR_CAM_IF : SettingBaseTmp
    {
        /// <summary>
        /// Value type with one bool per step: four Result steps, then the same seven camera steps
        /// repeated for each of the IN, OL and OR groups, then two more Result steps. A default
        /// instance has every flag false.
        /// </summary>
        public struct SettingSequenceStruct
        {
            public bool Inspection_Result_ScanSerialNumber { get; set; }
            public bool Inspection_Result_CheckDUTConnection { get; set; }
            public bool Inspection_Result_WriteSerialNumber { get; set; }
            public bool Inspection_Result_WriteInspectionLogStart { get; set; }
            public bool Inspection_Camera_IN_GetTestImageCHART { get; set; }
            public bool Inspection_Camera_IN_CheckOpticalAxisGaps { get; set; }
            public bool Inspection_Camera_IN_CheckResolution { get; set; }
            public bool Inspection_Camera_IN_CheckColor { get; set; }
            public bool Inspection_Camera_IN_GetTestImageWHITE { get; set; }
            public bool Inspection_Camera_IN_CheckStain { get; set; }
            public bool Inspection_Camera_IN_DeleteTestImage { get; set; }        
            public bool Inspection_Camera_OL_GetTestImageCHART { get; set; }
            public bool Inspection_Camera_OL_CheckOpticalAxisGaps { get; set; }
            public bool Inspection_Camera_OL_CheckResolution { get; set; }
            public bool Inspection_Camera_OL_CheckColor { get; set; }
            public bool Inspection_Camera_OL_GetTestImageWHITE { get; set; }
            public bool Inspection_Camera_OL_CheckStain { get; set; }
            public bool Inspection_Camera_OL_DeleteTestImage { get; set; }
            public bool Inspection_Camera_OR_GetTestImageCHART { get; set; }
            public bool Inspection_Camera_OR_CheckOpticalAxisGaps { get; set; }
            public bool Inspection_Camera_OR_CheckResolution { get; set; }
            public bool Inspection_Camera_OR_CheckColor { get; set; }
            public bool Inspection_Camera_OR_GetTestImageWHITE { get; set; }
            public bool Inspection_Camera_OR_CheckStain { get; set; }
            public bool Inspection_Camera_OR_DeleteTestImage { get; set; }
            public bool Inspection_Result_VisualInspect { get; set; }
            public bool Inspection_Result_WriteInspectionLogOKNG { get; set; }
        }
        /// <summary>
        /// Each new instance starts with testMode built from "QC".
        /// </summary>
        public ExpString testMode = new ExpString("QC");
        /// <summary>
        /// This is a field, not a property, so a flag can be set in place, as in
        /// s.Sequence.Inspection_Camera_IN_CheckColor = true. Copying Sequence into a local copies
        /// all 27 flags, and later changes to that copy do not reach this object.
        /// </summary>
        public SettingSequenceStruct Sequence;
    }
}
