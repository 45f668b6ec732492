using System;
using System.IO.Ports;

namespace GarvaNor
{
	/// <summary>
	/// <para>【概要】</para>
	/// <para>TestTraceクラスはNCL-EvaとEms又はTool間で行うテスト結果ログ送信パケット仕様 "datasheet_jp.pdf" 内の
	/// 「テスト結果ログの送信 (TestTraceメッセージ)」を定義したクラスです。</para>
	/// <para>Datasheet_jp.pdfの「5.1.3 テスト実行結果の送信(Test Traceメッセージ)」にも本クラスの詳細があります。
	/// 通信内の"Format ID"が4の場合、Packet.MainDataに本クラスが設定されます。</para>
	/// 
	/// <para>【パケット構造】</para>
	/// <para>パケット構築を楽にするために本クラスはPacketクラスと同様に直接データを触れられる様になっていない。</para>
	/// <para>幾つかのパケットクラスはusing GarvaNor名前空間、PacketクラスをインスタンスしSetEntry()メソッド経由で値をセットする。
	/// 説明的には</para>
	/// <para>/*TESTで送信するエントリを作成開始*/</para>
	/// <para>Packet packet = new Packet();</para>
	/// <para>TestTrace testTrace = new TestTrace();</para>
	/// <para>testTrace.SetEntry(.......);</para>
	/// <para>packet.SetEntry(testTrace)</para>
	/// <para>if(serialPort.Send(packet).GetErrorType() != Error.None){</para>
	/// <para>	/* リトライ機能を実装しないのであればエラーハンドリング実装 */</para>
	/// <para>}</para>
	/// <para>/*TESTで送信するエントリを作成完了 */</para>
	/// 
	/// <para>【Part1:The Sent Packet to PELNONO-Eva】 Send >> PELNONO-EVA , it is label of packet struct "!!"(固定値0x2121文字列)</para>
	/// <para> PacketSize : パケットサイズ, 4文字, 例)"00F6", Convert to int</para>
	/// <para> FormatId  : データフォーマット, GarvaNorプロトコル仕様番号、2文字, 例)"04", Convert to int</para>
	/// 
	/// 	<para>【Main Data】</para>
	/// 	<para>	PacketID	: パケット識別子、2文字, 例)"00"</para>
	/// 	<para>	Retry Count	: リトライカウント値、1文字, 例)"1"</para>
	/// 	<para>	Target ID	: 終端ターゲットを識別するID、2文字, 例)"03"</para>
	/// 	<para>	Test ID		: テスト識別子、2文字, 例)"E0"</para>
	/// 	<para>	Test Kind	: テスト種別識別子、1文字, 例)"1", Convert to int</para>
	/// 	<para>	Test Resut	: テスト結果ID、1文字, 例)"1"(TestOk), Convert to int</para>
	/// 	<para>	ErrorCode	: テスト失敗時のエラー値、16文字, 例)new string('0', 16),EntryString</para>
	/// 	<para>	Tester Pgm Ver	: テスターで実行されるテスト プログラムのバージョン情報、8文字, 例)new string('0', 8),EntryString</para>
	/// 	<para>	Tester Seq C/S	: テスターシーケンスのチェックサム値 または CRC 値、4文字, 例)new string('0', 4),EntryString</para>
	/// 	<para>	Tester Conf C/S	: テスターコンフィグレーションのチェックサム値 または CRC 値、4文字, 例)new string('0', 4),EntryString</para>
	/// 	<para>	Dut Pgm Ver	: 終端で実行されるテスト プログラムのバージョン情報、8文字, 例)new string('0', 8),EntryString</para>
	/// 	<para>	Dut Seq C/S	: 終端シーケンスのチェックサム値 または CRC 値、4文字, 例)new string('0', 4),EntryString</para>
	/// 	<para>	Dut Conf C/S	: 終端コンフィグレーションのチェックサム値 または CRC 値、4文字, 例)new string('0', 4),EntryString</para>
	/// 	<para>	Jig No		: 治工具セットの番号、16文字, 例)new string('0', 16),EntryString</para>
	/// 	<para>	PELNONO S/N		: 終端機器のシリアル番号、12文字, 例)new string('0', 12),EntryString</para>
	/// 	<para>	Ems S/N Size	: 外部周辺機器のシリアル番号の長さ、2文字, 例)"04", return int(Ems S/N Length), Convert to int</para>
	/// 	<para>		注)SetEntry()の再引数と比較し一致しない場合はエラーを返す。</para>
	/// 	<para>	Ems S/N		: 外部周辺機器のシリアル番号、Ems S/N Length文字, 例)"0123", EntryString</para>
	/// 	<para>		注)SetEntry()の再引数と比較し一致しない場合はエラーを返す。</para>
	/// 	<para>	Ext Entry Size	: 拡張データ長、4文字, 例)"000A", return int(Parameters Data Length), Convert to int</para>
	/// 	<para>		注)SetEntry()の再引数と比較し一致しない場合はエラーを返す。</para>
	/// 	<para>	Ext Entry	: 拡張データ、Ext Entry Size文字, 例)"0123456789", EntryString</para>
	/// 	<para>		注)SetEntry()の再引数と比較し一致しない場合はエラーを返す。</para>
	/// 
	/// 	<para>MainDataの長さは 91 + Ems S/N Size + Ext Entry Size 文字。</para>
	/// 
	/// <para>【Part2:The Sent Footer to PELNONO-Eva】, Main Dataの直後に付加される</para>
	/// <para> CheckSum   : パケット[PacketSize][FormatId][MainData]の合計値, 4文字, 例)"0003", Convert to int</para>
	/// <para> Foorter   : パケットの終端記号"\r\n" キャリッジリターン、改行文字、CRLF、2文字, 固定値 0x0D0A</para>
	/// </summary>
	public class TestTrace : DataFormat
	{
		/// <summary>
		/// Format ID 4 in the packet header selects this class when a received packet is decoded.
		/// </summary>
		public const int FormatId = 4;
		/// <summary>
		/// Test kind IDs are sent as one hex digit, so values above 15 fail when the MainData
		/// string is built.
		/// </summary>
		public const int Line     = 1; ///< 製造ラインID
		public const int Qc       = 2; ///< QC ID
		public const int Accept   = 3; ///< 受入検査ID
		public const int Repair   = 4; ///< 修理ID
		public const int SelfCheck = 5;///< セルフチェックID

		/// <summary>
		/// Test result IDs share the one-hex-digit field with Testing, so 15 is the largest value
		/// that can be sent.
		/// </summary>
		public const int TestOk = 1;    ///< テスト合格値 
		public const int TestNg = 2;    ///< テスト不合格値 
		public const int TestError = 3; ///< テストエラー値

		public const int Testing = 15; ///< テスト中
		/// <summary>
		/// In every int property, -1 means "not set". SetMainDataString refuses to build while any
		/// of them still holds -1.
		/// </summary>
		public int packetId    { get; private set; }	///< Packet.MainDataに設定されるパケット識別子。
		public int retryCount  { get; private set; }	///< Packet.MainDataに設定されるリトライカウント値。
		public int targetId    { get; private set; }	///< Packet.MainDataに設定される終端ターゲットを識別するID値。
		public int testId      { get; private set; }	///< Packet.MainDataに設定されるテストを識別するID値。
		public int testKindId  { get; private set; }	///< Packet.MainDataに設定される工程を識別するID値。
		public int testResult  { get; private set; }	///< Packet.MainDataに設定されるテスト結果の値。
		public string errorCode { get; private set; }   ///< Packet.MainDataに設定されるテスト終了時に機器から送付されるステータスコード値。
		public string testerProgramVer { get; private set; }       ///< Packet.MainDataに設定される機器で実行されたテスト シーケンスのバージョン情報。
		public string testerSequenceCheckCode { get; private set; }///< Packet.MainDataに設定される機器で実行されたテスト シーケンスのチェック サム値 または CRC 値。
		public string testerConfigurationCheckCode { get; private set; }///< Packet.MainDataに設定される機器で実行されたテスト シーケンスのコンフィグレーション部のチェック サム値 または CRC 値 。
		public string dutProgramVer { get; private set; }          ///< Packet.MainDataに設定される終端で実行されたテスト シーケンスのバージョン情報。
		public string dutSequenceCheckCode { get; private set; }   ///< Packet.MainDataに設定される終端で実行されたテスト シーケンスのチェック サム値 または CRC 値。
		public string dutConfigurationCheckCode { get; private set; }///< Packet.MainDataに設定される終端で実行されたテスト シーケンスのコンフィグレーション部のチェック サム値 または CRC 値 。
		public string jigNo { get; private set; }                  ///< Packet.MainDataに設定される治工具セットの番号。
		public string pelnonoSerialNo { get; private set; }            ///< Packet.MainDataに設定される終端機器のシリアル番号。
		public int emsSerialNoSize{ get; private set; }		///< Packet.MainDataに設定される外部周辺機器のシリアル番号の長さ。
		public string emsSerialNo{ get; private set; }			///< Packet.MainDataに設定される外部周辺機器のシリアル番号。
		public int extendedEntrySize{ get; private set; }		///< Packet.MainDataに設定される拡張データ長。
		public string extendedEntry { get; private set; }		///< Packet.MainDataに設定される拡張データ。

		/// <summary>
		/// Constructor
		/// </summary>
		public TestTrace()
		{
			Clear();
		}

		/*
		 * TestTrace.Clear
		 */
		/// <summary>
		/// すべてのプロパティを既定の値に戻します（戻り値はありません）
		/// </summary>
		internal override void Clear()
		{
			// These sentinels are what SetMainDataString and GetDataSize test for, so a default
			// here must stay -1 or those checks stop working.
			packetId = Uninitialized;
			retryCount = Uninitialized;
			targetId = Uninitialized;
			testId = Uninitialized;
			testKindId = Uninitialized;
			testResult = Uninitialized;
			errorCode = string.Empty;
			testerProgramVer = string.Empty;
			testerSequenceCheckCode = string.Empty;
			testerConfigurationCheckCode = string.Empty;
			dutProgramVer = string.Empty;
			dutSequenceCheckCode = string.Empty;
			dutConfigurationCheckCode = string.Empty;
			jigNo = string.Empty;
			pelnonoSerialNo = string.Empty;
			emsSerialNoSize = Uninitialized;
			emsSerialNo = string.Empty;
			extendedEntrySize = Uninitialized;
			extendedEntry = string.Empty;
			// Emptying the built string means a failed SetEntry leaves empty MainData, and
			// Packet.SetCheckSum rejects empty MainData.
			mainDataString = string.Empty;
		}

		/// <summary>
		/// TestTraceメッセージの生成
		/// </summary>
		/// <param name="argPacketId">パケット識別子。16進2桁で送信される。</param>
		/// <param name="argRetryCount">リトライカウント値。16進1桁で送信される。</param>
		/// <param name="argTargetId">終端ターゲットを識別するID。16進2桁で送信される。</param>
		/// <param name="argTestId">テスト識別子。16進2桁で送信される。</param>
		/// <param name="argTestKindId">テスト種別識別子(Line, Qc, Accept, Repair, SelfCheck)。16進1桁で送信される。</param>
		/// <param name="argTestResult">テスト結果(TestOk, TestNg, TestError, Testing)。16進1桁で送信される。</param>
		/// <param name="argErrorCode">エラー値。16文字以内、不足分は'#'で埋められる。</param>
		/// <param name="argTesterProgramVer">テスター側プログラムのバージョン。8文字以内、不足分は'#'で埋められる。</param>
		/// <param name="argTesterSequenceCheckCode">テスターシーケンスのチェックサム値。4文字以内、不足分は'#'で埋められる。</param>
		/// <param name="argTesterConfigurationCheckCode">テスターコンフィグレーションのチェックサム値。4文字以内、不足分は'#'で埋められる。</param>
		/// <param name="argDutProgramVer">終端側プログラムのバージョン。8文字以内、不足分は'#'で埋められる。</param>
		/// <param name="argDutSequenceCheckCode">終端シーケンスのチェックサム値。4文字以内、不足分は'#'で埋められる。</param>
		/// <param name="argDutConfigurationCheckCode">終端コンフィグレーションのチェックサム値。4文字以内、不足分は'#'で埋められる。</param>
		/// <param name="argJigNo">治工具セットの番号。16文字以内、不足分は'#'で埋められる。</param>
		/// <param name="argPelnonoSerialNo">終端機器のシリアル番号。12文字以内、不足分は'#'で埋められる。</param>
		/// <param name="argEmsSerialNoSize">外部周辺機器のシリアル番号の長さ。16進2桁で送信される。</param>
		/// <param name="argEmsSerialNo">外部周辺機器のシリアル番号。長さは<paramref name="argEmsSerialNoSize"/>と一致すること。</param>
		/// <param name="argExtendedEntrySize">拡張データ長。16進4桁で送信される。</param>
		/// <param name="argExtendedEntry">拡張データ。長さは<paramref name="argExtendedEntrySize"/>と一致すること。</param>
		/// <returns>MainData文字列の構築結果。</returns>
		public Result SetEntry(int argPacketId,
		                       int argRetryCount,
		                       int argTargetId,
		                       int argTestId,
		                       int argTestKindId,
		                       int argTestResult,
		                       string argErrorCode,
		                       string argTesterProgramVer,
		                       string argTesterSequenceCheckCode,
		                       string argTesterConfigurationCheckCode,
		                       string argDutProgramVer,
		                       string argDutSequenceCheckCode,
		                       string argDutConfigurationCheckCode,
		                       string argJigNo,
		                       string argPelnonoSerialNo,
		                       int argEmsSerialNoSize,
		                       string argEmsSerialNo,
		                       int argExtendedEntrySize,
		                       string argExtendedEntry)
		{
			// Clearing first means no field from a previous call survives into this message.
			Clear();

			packetId      = argPacketId;
			retryCount    = argRetryCount;
			targetId      = argTargetId;
			testId        = argTestId;
			testKindId    = argTestKindId;
			testResult        = argTestResult;
			errorCode     = argErrorCode;
			testerProgramVer = argTesterProgramVer;
			testerSequenceCheckCode = argTesterSequenceCheckCode;
			testerConfigurationCheckCode = argTesterConfigurationCheckCode;
			dutProgramVer = argDutProgramVer;
			dutSequenceCheckCode = argDutSequenceCheckCode;
			dutConfigurationCheckCode = argDutConfigurationCheckCode;
			jigNo         = argJigNo;
			pelnonoSerialNo    = argPelnonoSerialNo;
			emsSerialNoSize = argEmsSerialNoSize;
			emsSerialNo = argEmsSerialNo;
			extendedEntrySize = argExtendedEntrySize;
			extendedEntry = argExtendedEntry;
			// Fields stay assigned even when the build fails; only the MainData string is left
			// empty.
			return SetMainDataString();
		}

		/*
		 * TestTrace.GetDataSize
		 */
		/// <returns>
		/// -1:Uninitalized, other:Emsシリアル番号とExtendedEntryデータに依存したTestTraceのMainDataの長さ。
		/// </returns>
		internal override int GetDataSize()
		{
			// Both variable lengths are needed before a size can be given; -1 is passed on as
			// Packet.Uninitialized.
			if(emsSerialNoSize == Uninitialized || extendedEntrySize == Uninitialized) {
				return Uninitialized;
			}
			// 91 is the sum of the fixed widths: 2+1+2+2+1+1+16+8+4+4+8+4+4+16+12 = 85, plus 2 for
			// the serial number size and 4 for the extended entry size. Example: a 4-character
			// serial number and 10 characters of extended data give 105.
			return 91 + emsSerialNoSize + extendedEntrySize;
		}

		/*
		 * TestTrace.GetFormatId
		 */
		/// <summary>
		/// パケットのフォーマットIDを返却する。
		/// </summary>
		/// <returns>
		///パケットのフォーマットID。つまり、<c>4</c>。
		///</returns>
		public override int GetFormatId()
		{
			// This must equal FormatId, because Packet compares the received format ID with this
			// value.
			return FormatId;
		}

		/*
		 * TestTrace.SetMainDataString
		 */
		private Result SetMainDataString()
		{
			Result result;
			string packetIdS = string.Empty;
			string retryCountS = string.Empty;
			string targetIdS = string.Empty;
			string testIdS = string.Empty;
			string testKindIdS = string.Empty;
			string testResultS = string.Empty;
			string errorCodeS = string.Empty;
			string testerProgramVerS = string.Empty;
			string testerSequenceCheckCodeS = string.Empty;
			string testerConfigurationCheckCodeS = string.Empty;
			string dutProgramVerS = string.Empty;
			string dutSequenceCheckCodeS = string.Empty;
			string dutConfigurationCheckCodeS = string.Empty;
			string jigNoS = string.Empty;
			string pelnonoSerialNoS = string.Empty;
			string emsSerialNoSizeS = string.Empty;
			string extendedEntrySizeS = string.Empty;

			// Any field still at its -1 sentinel means SetEntry was not given a usable value.
			if(packetId == Uninitialized
			   || retryCount == Uninitialized
			   || targetId == Uninitialized
			   || testId == Uninitialized
			   || testKindId == Uninitialized
			   || testResult == Uninitialized
			   || emsSerialNoSize == Uninitialized
			   || extendedEntrySize == Uninitialized) {
				return new Result(Error.Uninitialized, "");
			}

			// Fixed-width text fields are right-padded with '#' to their width. Longer input, or a
			// character outside the allowed set, stops the build.
			if((result = Util.PaddingString(ref errorCodeS, errorCode, 16, "errorCode")).GetErrorType() != Error.None) {
				return result;
			}
			if((result = Util.PaddingString(ref testerProgramVerS, testerProgramVer, 8, "testerProgramVer")).GetErrorType() != Error.None) {
				return result;
			}
			if((result = Util.PaddingString(ref testerSequenceCheckCodeS, testerSequenceCheckCode, 4, "testerSequenceCheckCode")).GetErrorType() != Error.None) {
				return result;
			}
			if((result = Util.PaddingString(ref testerConfigurationCheckCodeS, testerConfigurationCheckCode, 4, "testerConfigurationCheckCode")).GetErrorType() != Error.None) {
				return result;
			}
			if((result = Util.PaddingString(ref dutProgramVerS, dutProgramVer, 8, "dutProgramVer")).GetErrorType() != Error.None) {
				return result;
			}
			if((result = Util.PaddingString(ref dutSequenceCheckCodeS, dutSequenceCheckCode, 4, "dutSequenceCheckCode")).GetErrorType() != Error.None) {
				return result;
			}
			if((result = Util.PaddingString(ref dutConfigurationCheckCodeS, dutConfigurationCheckCode, 4, "dutConfigurationCheckCode")).GetErrorType() != Error.None) {
				return result;
			}
			if((result = Util.PaddingString(ref jigNoS, jigNo, 16, "jigNo")).GetErrorType() != Error.None) {
				return result;
			}
			if((result = Util.PaddingString(ref pelnonoSerialNoS, pelnonoSerialNo, 12, "pelnonoSerialNo")).GetErrorType() != Error.None) {
				return result;
			}

			// Variable-length fields are not padded; their length must equal the size sent before
			// them, or the receiver would split the fields wrongly.
			if((result = Util.CheckString(emsSerialNo,emsSerialNoSize,"emsSerialNo")).GetErrorType() != Error.None) {
				return result;
			}
			if((result = Util.CheckString(extendedEntry,extendedEntrySize,"extendedEntry")).GetErrorType() != Error.None) {
				return result;
			}

			// Numbers are written as upper-case hex, zero-padded to the field width. A value wider
			// than the field fails, and so does a negative one, because it formats as 8 hex
			// digits.
			if((result = Util.ToString(ref packetIdS, packetId,2, "PacketId")).GetErrorType() != Error.None) {
				return result;
			}
			if((result = Util.ToString(ref retryCountS, retryCount, 1, "retryCount")).GetErrorType() != Error.None) {
				return result;
			}
			if((result = Util.ToString(ref targetIdS, targetId, 2, "TargetId")).GetErrorType() != Error.None) {
				return result;
			}
			if((result = Util.ToString(ref testIdS, testId, 2, "TestId")).GetErrorType() != Error.None) {
				return result;
			}
			if((result = Util.ToString(ref testKindIdS, testKindId, 1, "testKindIdS")).GetErrorType() != Error.None) {
				return result;
			}
			if((result = Util.ToString(ref testResultS, testResult, 1, "testResult")).GetErrorType() != Error.None) {
				return result;
			}
			if((result = Util.ToString(ref emsSerialNoSizeS, emsSerialNoSize, 2, "emsSerialNoSize")).GetErrorType() != Error.None) {
				return result;
			}
			if((result = Util.ToString(ref extendedEntrySizeS, extendedEntrySize, 4, "extendedEntrySize")).GetErrorType() != Error.None) {
				return result;
			}
		
			// The concatenation order is the wire order, and the decoding offsets in
			// SetEntryFromString depend on it.
			mainDataString
				= packetIdS
				+ retryCountS
				+ targetIdS
				+ testIdS
				+ testKindIdS
				+ testResultS
				+ errorCodeS
				+ testerProgramVerS
				+ testerSequenceCheckCodeS
				+ testerConfigurationCheckCodeS
				+ dutProgramVerS
				+ dutSequenceCheckCodeS
				+ dutConfigurationCheckCodeS
				+ jigNoS
				+ pelnonoSerialNoS
				+ emsSerialNoSizeS
				+ emsSerialNo
				+ extendedEntrySizeS
				+ extendedEntry;

			return new Result(Error.None, "");
		}

		/*
		 * TestTrace.SetEntryFromString
		 * */
		/// <summary>
		/// 受信したMainData文字列を分解し、各プロパティに設定する。
		/// </summary>
		/// <returns>
		/// 分解・検査に成功した場合はError.None、想定外の値や文字を検出した場合はそのエラー。
		/// </returns>
		/// <param name="packetMainDataS">
		/// 受信したパケットのMainData部分の文字列。
		/// </param>
		internal override Result SetEntryFromString(string packetMainDataS)
		{
			// Substring and Convert throw on short or non-hex input; the catch below turns that
			// into InvalidEntryFormat.
			Result result;

			Clear();

			// The raw string is kept as-is, so a re-send reproduces the received bytes, padding
			// included.
			mainDataString = packetMainDataS;

			try {
				packetId = System.Convert.ToInt32(mainDataString.Substring(0, 2), 16);
				retryCount = System.Convert.ToInt32(mainDataString.Substring(2, 1), 16);
				targetId = System.Convert.ToInt32(mainDataString.Substring(3, 2), 16);
				testId = System.Convert.ToInt32(mainDataString.Substring(5, 2), 16);
				testKindId = System.Convert.ToInt32(mainDataString.Substring(7, 1), 16);
				testResult = System.Convert.ToInt32(mainDataString.Substring(8, 1), 16);
				// '#' is only padding, because the allowed character set excludes it. Removing
				// every '#' therefore gives back the unpadded value.
				errorCode = mainDataString.Substring(9 , 16).Replace("#", "");
				testerProgramVer = mainDataString.Substring(25, 8).Replace("#", "");
				testerSequenceCheckCode = mainDataString.Substring(33, 4).Replace("#", "");
				testerConfigurationCheckCode = mainDataString.Substring(37, 4).Replace("#", "");
				dutProgramVer = mainDataString.Substring(41, 8).Replace("#", "");
				dutSequenceCheckCode = mainDataString.Substring(49, 4).Replace("#", "");
				dutConfigurationCheckCode = mainDataString.Substring(53, 4).Replace("#", "");
				jigNo = mainDataString.Substring(57, 16).Replace("#", "");
				pelnonoSerialNo = mainDataString.Substring(73, 12).Replace("#", "");
				// The serial number's length comes from the data itself, so the offsets after it
				// shift by that amount. Example: size 4 places the extended-size field at 91 and
				// the extended data at 95.
				emsSerialNoSize  =  System.Convert.ToInt32(mainDataString.Substring(85, 2), 16);
				emsSerialNo = mainDataString.Substring(87, emsSerialNoSize);
				extendedEntrySize = System.Convert.ToInt32(mainDataString.Substring(87 + emsSerialNoSize, 4), 16);
				// Characters beyond 91 + both sizes are not read. The length match is enforced by
				// Packet's size check, not here.
				extendedEntry = mainDataString.Substring(91 + emsSerialNoSize, extendedEntrySize);
			} catch {
				return new Result(Error.InvalidEntryFormat, "Found Unexpected Value.");
			}
			// After the padding is removed only characters are checked, since the decoded text may
			// be shorter than its field.
			if((result = Util.CheckString(errorCode, "errorCode")).GetErrorType() != Error.None) {
				return result;
			}
			if((result = Util.CheckString(testerProgramVer, "testerProgramVer")).GetErrorType() != Error.None) {
				return result;
			}
			if((result = Util.CheckString(testerSequenceCheckCode, "testerSequenceCheckCode")).GetErrorType() != Error.None) {
				return result;
			}
			if((result = Util.CheckString(testerConfigurationCheckCode, "testerConfigurationCheckCode")).GetErrorType() != Error.None) {
				return result;
			}
			if((result = Util.CheckString(dutProgramVer, "dutProgramVer")).GetErrorType() != Error.None) {
				return result;
			}
			if((result = Util.CheckString(dutSequenceCheckCode, "dutSequenceCheckCode")).GetErrorType() != Error.None) {
				return result;
			}
			if((result = Util.CheckString(dutConfigurationCheckCode, "dutConfigurationCheckCode")).GetErrorType() != Error.None) {
				return result;
			}
			if((result = Util.CheckString(jigNo, "jigNo")).GetErrorType() != Error.None) {
				return result;
			}
			if((result = Util.CheckString(pelnonoSerialNo, "pelnonoSerialNo")).GetErrorType() != Error.None) {
				return result;
			}
			if((result = Util.CheckString(emsSerialNo, emsSerialNoSize, "emsSerialNo")).GetErrorType() != Error.None) {
				return result;
			}
			if((result = Util.CheckString(extendedEntry, extendedEntrySize, "extendedEntry")).GetErrorType() != Error.None) {
				return result;
			}

			return new Result(Error.None, "");
		}
	}
}
