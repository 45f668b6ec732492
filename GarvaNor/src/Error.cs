namespace GarvaNor
{
    /// <summary>
    /// 本ライブラリの各メソッドが返却する処理結果の種別。
    /// </summary>
    public enum Error : int
    {
        /// <summary>
        /// The upper digits group the codes: 0x01xx are framing errors, 0x02xx are field errors.
        /// </summary>
        None                = 0x0000,   //! 正常
        Uninitialized       = 0x0001,   //! 初期化されていない *
        Timeout             = 0x0010,   //! タイムアウト
        PacketBroken        = 0x0100,   //! パケットが壊れている (ヘッダ，フッタ部分が正しくない)
        IncorrectPacketSize = 0x0101,   //! パケットサイズが合わない
        IncorrectCheckSum   = 0x0102,   //! チェックサムが合わない
        InvalidEntryFormat  = 0x0200,   //! エントリフォーマットが正しくない
        InvalidEntrySize    = 0x0201,   //! 設定値のサイズが不正
        InvalidCharacter    = 0x0202,   //! 制御コードなどが混入している
        SerialPortError     = 0x1000,   //! シリアルポートにアクセスできない
        Undefined           = 0xfffe,   //! 未定義のエラー
        Fatal               = 0xffff    //! 致命的なエラー (通常ありえない)
    };
}
