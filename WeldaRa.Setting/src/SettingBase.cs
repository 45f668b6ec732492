/*
 * Base for settings objects that are stored as XML. It holds a file name and a CRC string, and
 * builds a window title from a title plus that CRC. It also computes a CRC-16 of the object's own
 * serialized XML, and picks the next free numbered file name in a folder. calcCrc only returns its
 * result and never stores it, so getFormTitle shows whatever CRC a caller last assigned.
 */
using System;
using System.IO;
using System.Xml.Serialization;
using MioCommon;

namespace WeldaRa
{
    public abstract class SettingBase : ISettingBase
    {
        //ファイル名
        public String fileName { get; set; }
        //CRC
        public String CRC { get; set; }
        //フォームのタイトル
        [XmlIgnore]
        public string formTitle;

        /// <summary>
        /// フォームのタイトルが設定されているかの確認
        /// </summary>
        /// <returns>フォームのタイトルがnullならfalse</returns>
        public bool isSetFormTitle( )
        {
            // Only null counts as unset, so an empty title still returns true.
            if( null == formTitle )
            {
                return false;
            }
            return true;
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
            // The CRC is appended with no separator, and a null part adds nothing to the result.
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
            // Nulling both members keeps them out of the XML, because XmlSerializer skips null
            // strings. The checksum then depends only on the other members, not on the stored CRC
            // or the file name.
            this.fileName = null;

            //CRC計算インスタンス生成
            MioCRC miocrc = new MioCommon.MioCRC( );

            //XMLにシリアライズ
            XmlSerializer s = new XmlSerializer( this.GetType( ) );
            // Writes tmp.xml relative to the current working directory and overwrites any file of
            // that name. Every call uses this same file.
            FileStream f = new FileStream( tmp, FileMode.Create );
            // GetType gives the runtime subclass, so that subclass's public members go into the
            // checksum too. formTitle is left out because of XmlIgnore.
            s.Serialize( f, this );
            f.Close( );

            //長さを取得
            FileInfo fi = new FileInfo( tmp );
            // The file length is passed on so the CRC covers the whole serialized document.
            long file_size = fi.Length;

            //計算してCRCを取得
            Stream st = new FileStream( tmp, FileMode.Open, FileAccess.Read );
            String now_crc = miocrc.GetStreamCRC16String( st, file_size );
            st.Close( );

            //CRCとファイル名を元に戻す
            this.CRC = crc;
            // Restoring the saved values leaves the instance as it was. The new CRC exists only in
            // the return value.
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
            // Splitting on '.', '\\' and the platform's separator makes the last two pieces the
            // bare name and the extension, e.g. "d\\Setting_07.xml" gives "Setting_07" and "xml".
            char[] sep = { '.', '\\', Path.DirectorySeparatorChar };
            // Starting at -1 means a folder with no matching file yields number 0, written as
            // "00".
            int max_id = -1;
            // Reads only the files directly in dir, not its subfolders. Directory.GetFiles throws
            // if dir does not exist.
            string[] fileNames = Directory.GetFiles( dir );
            foreach( String x in fileNames )
            {
                string[] pathPieces = x.Split( sep );
                string filePreNumberWithExtension = pathPieces[pathPieces.Length - 2]; //filename = Setting_***.xml
                if( filePreNumberWithExtension.StartsWith( prefix ) ) //filenameはSetting_で始まるか
                {
                    filePreNumberWithExtension = filePreNumberWithExtension.Substring( prefix.Length ); //filenameを***.xmlの形にする
                    string fileExtension = pathPieces[pathPieces.Length - 1]; //拡張子
                    if( extension == fileExtension ) //extensionが拡張子ならば
                    {
                        int cnt = 0;
                        // The part after the prefix must parse as a whole integer. For example,
                        // "Setting_07" leaves "07", which gives 7, while "Setting_old" is skipped.
                        if( int.TryParse( filePreNumberWithExtension, out cnt ) ) //filenameは数字で始まるか
                            if( cnt > max_id ) max_id = cnt; //ファイルの番号が現在の最大値より大きければ，最大値を更新
                    }
                }
            }
            max_id++; //最大値＋１

            String formated_id;
            // Numbers below 100 are padded to two digits and larger ones to at least three. For
            // example, with Setting_07.xml and Setting_12.xml present, max_id becomes 13 and the
            // result is "Setting_13.xml", with no folder part.
            if( max_id < 100 )
            {
               formated_id = String.Format( "{0:D2}", max_id );
            }
            else
            {
               formated_id = String.Format( "{0:D3}", max_id );
            }

            return prefix + formated_id + "." + extension; //null.xml.prefix+最大値＋１がなかったらreturn
        }

    }
}
