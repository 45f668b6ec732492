/*
 * Carries the same title, CRC and next-file-name logic as SettingBase. Here fileName and CRC are
 * public fields starting as empty strings rather than properties, and the class does not implement
 * ISettingBase. Subclasses add their own public fields, and calcCrc includes them because it
 * serializes the runtime type. The CRC it returns is never stored, so a caller assigns it to CRC
 * before the title can show it.
 */
using System;
using System.IO;
using System.Xml.Serialization;
using MioCommon;

namespace WeldaRa
{
    public abstract class SettingBaseTmp
    {
        //フォームのタイトル
        [XmlIgnore]
        public string formTitle;
        //ファイル名
        public String fileName = "";
        //CRC
        public String CRC = "";

        /// <summary>
        /// フォームのタイトルが設定されているかの確認
        /// </summary>
        /// <returns>フォームのタイトルがnullならfalse</returns>
        public bool isSetFormTitle( )
        {
            // Any non-null title, even "", counts as set.
            if( null != formTitle )
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// フォームのタイトルを設定
        /// </summary>
        /// <param name="title">フォームのタイトル</param>
        public void setFormTitle( string title )
        {
            formTitle = title;
        }

        /// <summary>
        /// フォームのタイトルを取得
        /// </summary>
        /// <returns>フォームのタイトル</returns>
        public string getFormTitle( )
        {
            // CRC starts as "", so before a CRC is assigned the title is formTitle alone.
            return formTitle + this.CRC;
        }

        /// <summary>
        /// このインスタンスのCRCを計算して返す
        /// </summary>
        /// <returns>このインスタンスのCRC</returns>
        public virtual string calcCrc( )
        {
            //保存用ファイル名
            String tmp = "tmp.xml";

            //現在のCRCを取得
            String crc = this.CRC;

            //ファイル名を取得
            String fileName = this.fileName;

            //CRCとファイル名を脱去
            this.CRC = null;
            // Clearing the fields to null rather than to their "" defaults keeps them out of the
            // XML, so the checksum does not depend on them.
            this.fileName = null;

            //CRC計算インスタンス生成
            MioCRC miocrc = new MioCommon.MioCRC( );

            //XMLにシリアライズ
            XmlSerializer s = new XmlSerializer( this.GetType( ) );
            // Writes to tmp.xml in the current working directory, overwriting it. Every call
            // shares this file.
            FileStream f = new FileStream( tmp, FileMode.Create );
            // Serializes every public field of the runtime type, so subclass settings change the
            // CRC. formTitle does not, because of XmlIgnore.
            s.Serialize( f, this );
            f.Close( );

            //長さを取得
            FileInfo fi = new FileInfo( tmp );
            long file_size = fi.Length;

            //計算してCRCを取得
            Stream st = new FileStream( tmp, FileMode.Open, FileAccess.Read );
            // Computes the CRC-16 over the whole file length and returns it as a string.
            String now_crc = miocrc.GetStreamCRC16String( st, file_size );
            st.Close( );

            //CRCとファイル名を元に戻す
            this.CRC = crc;
            // Putting the originals back means the only result of the call is its return value.
            this.fileName = fileName;

            return now_crc;
        }

        /// <summary>
        /// dirで指定したフォルダ以下のファイルののprefixを調べて，prefixにある番号の次の番号のファイルを使えるようにする
        /// </summary>
        /// <param name="dir">最後に\をつけないフォルダ名</param>
        /// <param name="extension">拡張子名</param>
        /// <param name="prefix">ファイル名の左につける名前</param>
        /// <returns>正しいファイル名</returns>
        public String getNextFileName( String dir, String extension, String prefix )
        {
            char[] sep = { '.', '\\', Path.DirectorySeparatorChar };
            int max_id = -1;
            string[] fileNames = Directory.GetFiles( dir );
            foreach( String x in fileNames )
            {
                // The last two pieces after splitting on '.', '\\' and the platform's separator
                // are the bare file name and its extension.
                string[] pathPieces = x.Split( sep );
                string filePreNumberWithExtension = pathPieces[pathPieces.Length - 2]; //filename = Setting_***.xml
                if( filePreNumberWithExtension.StartsWith( prefix ) ) //filenameはSetting_で始まるか
                {
                    filePreNumberWithExtension = filePreNumberWithExtension.Substring( prefix.Length ); //filenameを***.xmlの形にする
                    string fileExtension = pathPieces[pathPieces.Length - 1]; //拡張子
                    // The extension must match exactly, including letter case, so "XML" does not
                    // match "xml".
                    if( extension == fileExtension ) //extensionが拡張子ならば
                    {
                        int cnt = 0;
                        // For example, "Setting_05" with prefix "Setting_" leaves "05", which
                        // parses as 5. Text that is not a number is skipped.
                        if( int.TryParse( filePreNumberWithExtension, out cnt ) ) //filenameは数字で始まるか
                            if( cnt > max_id ) max_id = cnt; //ファイルの番号が現在の最大値より大きければ，最大値を更新
                    }
                }
            }
            // An empty or unmatched folder moves from -1 to 0 here.
            max_id++; //最大値＋１

            String formated_id;
            // For example, 9 becomes "09" and 100 becomes "100".
            if( max_id < 100 )
            {
                formated_id = String.Format( "{0:D2}", max_id );
            }
            else
            {
                formated_id = String.Format( "{0:D3}", max_id );
            }

            // Only the bare file name is returned, and the caller adds the folder.
            return prefix + formated_id + "." + extension; //null.xml.prefix+最大値＋１がなかったらreturn
        }

    }
}
