namespace WeldaRa
{
    /// <summary>
    /// Each entry is nullable so null can mean "not configured" as distinct from an explicit enable
    /// or disable.
    /// </summary>
    public class SettingSequenceTest
    {
        // Wifi RX ChA
        // RSSI RX ChA
        // RSSI TX ChA
        // Error rate RX
        // Error rate TX
        public bool? [ ] testWIFI;

        // RFU RSSI RX ChB
        // RFU RSSI TX ChB
        public bool?[ ] testRFU;

        public SettingSequenceTest( )
        {
            // Four slots; index order fixes which check each position refers to.
            testWIFI = new bool? [ ] {
                null, // ChA WIFI Connect: test enable/disable
                null, // ChB WIFI Connect: test enable/disable
                null, // ChA RSSI         : test enable/disable
                null  // ChB RSSI         : test enable/disable
            };
            testRFU = new bool? [ ] {
                null, // ChA RFU RSSI TX  : test enable/disable
                null  // ChB RFU RSSI RX  : test enable/disable
            };
        }
    }
}
