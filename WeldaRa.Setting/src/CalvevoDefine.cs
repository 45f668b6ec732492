namespace WeldaRa
{
    public class CalvevoDefine
    {
        /// <summary>
        /// Outcome of a threshold check.
        /// </summary>
        public enum ThresholdResult
        {
            OK,
            LIMIT_ABOVE,
            LIMIT_BELOW
        }
    }
}
