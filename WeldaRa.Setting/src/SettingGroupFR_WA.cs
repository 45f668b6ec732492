/*
 * Defines small data types for settings: firmware descriptors, a min/max threshold check, a
 * calibration point, and a settings group. The threshold bounds are ExpDouble values, so a bound
 * left null or empty counts as absent. Only the bounds that are present are tested. IsInRange
 * returns a result code and also leaves a readable verdict in LastThresholdMessage, which the next
 * call overwrites.
 */
using System;
using System.Xml.Serialization;

namespace WeldaRa
{
    public class FirmwareType
    {
        public string version;
        public string[ ] type;

        public FirmwareType( )
        {
            // Fills four empty strings, so a new instance always has four slots.
            type = new string[ ] { "", "", "", "" };
        }
    }

    public class FirmwareTypeTmp
    {
        public string version;
        /// <summary>
        /// A new instance has four entries, all false.
        /// </summary>
        public bool[ ] type = new bool[ 4 ];
    }

    public class ThresholdDouble
    {
        public ExpDouble min = new ExpDouble( );
        public ExpDouble max = new ExpDouble( );

        public String LastThresholdMessage = "";

        /// <summary>
        /// Both bounds are inclusive, so a value equal to min or max passes. Bound text that is not
        /// numeric makes double.Parse throw.
        /// </summary>
        public CalvevoDefine.ThresholdResult IsInRange( double value )
        {
            if( null == min.get( ) && null == max.get( ) )
            {
                LastThresholdMessage = "No Threshold Settings : OK";
                return CalvevoDefine.ThresholdResult.OK;
            }
            // With both bounds set, max is checked first. For example, min 1.5, max 3.0 and value
            // 3.2 give "min : 1.5 <= val : 3.2 <= max : 3 : NG" and LIMIT_ABOVE.
            if( null != min.get( ) && null != max.get( ) )
            {
                LastThresholdMessage = "min : " + min.get( ) + " <= val : " + value + " <= max : " + max.get( );
                if( value >  max.get( ) ) { LastThresholdMessage += " : NG"; return CalvevoDefine.ThresholdResult.LIMIT_ABOVE; }
                if( min.get( ) > value  ) { LastThresholdMessage += " : NG"; return CalvevoDefine.ThresholdResult.LIMIT_BELOW; }
            }
            else
            {
                // With one bound set, only that bound is tested, and the message describes that
                // bound alone.
                if( null != max.get( ) )
                {
                    LastThresholdMessage = "val : " + value + " <= max : " + max.get( );
                    if( value > max.get( ) ) { LastThresholdMessage += " : NG"; return CalvevoDefine.ThresholdResult.LIMIT_ABOVE; }
                }
                if( null != min.get( ) )
                {
                    LastThresholdMessage = "min : " + min.get( ) + " <= val : " + value;
                    if( value < min.get( ) ) { LastThresholdMessage += " : NG"; return CalvevoDefine.ThresholdResult.LIMIT_BELOW; }
                }
            }
            // Reached only when no test failed, so " : OK" goes after whichever message was built.
            LastThresholdMessage += " : OK";
            return CalvevoDefine.ThresholdResult.OK;
        }

        /// <summary>
        /// Uses the same logic for integers, widened to double for each comparison. For example, 3
        /// against max 2.5 gives LIMIT_ABOVE.
        /// </summary>
        public CalvevoDefine.ThresholdResult IsInRange( int value )
        {
            if( null == min.get( ) && null == max.get( ) )
            {
                LastThresholdMessage = "No Threshold Settings : OK";
                return CalvevoDefine.ThresholdResult.OK;
            }
            if( null != min.get( ) && null != max.get( ) )
            {
                LastThresholdMessage = "min : " + min.get( ) + " <= val : " + value + " <= max : " + max.get( );
                if( value > max.get( ) ) { LastThresholdMessage += " : NG"; return CalvevoDefine.ThresholdResult.LIMIT_ABOVE; }
                if( min.get( ) > value ) { LastThresholdMessage += " : NG"; return CalvevoDefine.ThresholdResult.LIMIT_BELOW; }
            }
            else
            {
                if( null != max.get( ) )
                {
                    LastThresholdMessage = "val : " + value + " <= max : " + max.get( );
                    if( value > max.get( ) ) { LastThresholdMessage += " : NG"; return CalvevoDefine.ThresholdResult.LIMIT_ABOVE; }
                }
                if( null != min.get( ) )
                {
                    LastThresholdMessage = "min : " + min.get( ) + " <= val : " + value;
                    if( value < min.get( ) ) { LastThresholdMessage += " : NG"; return CalvevoDefine.ThresholdResult.LIMIT_BELOW; }
                }
            }
            LastThresholdMessage += " : OK";
            return CalvevoDefine.ThresholdResult.OK;
        }
    }

    /// <summary>
    /// As a struct, default(Calibration) leaves all three fields null. Only the constructor fills
    /// them.
    /// </summary>
    public struct Calibration
    {
        public ExpDouble frequency;
        public ExpDouble loss;
        public ExpDouble correction;

        public Calibration( double f, double l, double c )
        {
            frequency = new ExpDouble( f );
            loss = new ExpDouble( l );
            correction = new ExpDouble( c );
        }
    }

    /// <summary>
    /// Inherits the CRC, title and file-numbering logic. Its two string fields are serialized and
    /// checksummed with the base fields.
    /// </summary>
    public class SettingGroupFR_WA : SettingBaseTmp
    {
        public String fileSequence;
        public String fileParameter;
    }
}
