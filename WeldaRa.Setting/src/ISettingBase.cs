using System;

namespace WeldaRa
{
    /// <summary>
    /// The public methods of a setting: form title, CRC and next file name.
    /// </summary>
    public interface ISettingBase
    {
        bool isSetFormTitle( );
        void setFormTitle( string title );
        string getFormTitle( );
        string calcCrc( );
        String getNextFileName( String dir, String extension, String prefix );
    }
}
