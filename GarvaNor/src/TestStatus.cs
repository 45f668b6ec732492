/*
 * Datasheet_jp.pdfの「5.1.2. テストシーケンス状態の送信(TestStatusメッセージ)」に仕様が記載されている。
 */
using System;
using System.IO.Ports;

namespace GarvaNor
{
	/// <summary>
	/// <para>【概要】</para>
	/// <para>TestStatusクラスはNCL-EvaとEms又はTool間で行うテスト進捗ログ送信パケット仕様 "datasheet_jp.pdf" 内の
	/// 「テストシーケンス状態の送信 (TestStatusメッセージ)」を定義したクラスです。</para>
	/// <para>Datasheet_jp.pdfの「5.1.2. テストシーケンス状態の送信(TestStatusメッセージ)」にも本クラスの詳細があります。
	/// 通信内の"Format ID"が1の場合、Packet.MainDataに本クラスが設定されます。</para>
	/// 
	/// <para>【パケット構造】</para>
	/// <para>パケット構築を楽にするために本クラスはPacketクラスと同様に直接データを触れられる様になっていない。</para>
	/// <para>他のパケットクラスと同様にusing GarvaNor名前空間、PacketクラスをインスタンスしSetEntry()メソッド経由で値をセットする。（説明的には。）</para>
	/// <para>/*TESTで送信するエントリを作成開始*/</para>
	/// <para>Packet packet = new Packet();</para>
	/// <para>TestStatus testStatus = new TestStatus();</para>
	/// <para>testStatus.SetEntry(.......);</para>
	/// <para>packet.SetEntry(testStatus)</para>
	/// <para>if(serialPort.Send(packet).GetErrorType() != Error.None){</para>
	/// <para>      /* リトライ機能を実装しないのであればエラーハンドリング実装 */</para>
	/// <para>}</para>
	/// <para>/*TESTで送信するエントリを作成完了 */</para>
	/// 
	/// <para>【Part1:The Sent Packet to PELNONO-Eva】 Send >> PELNONO-EVA , it is label of packet struct "!!"(固定値0x2121文字列)</para>
	/// <para> PacketSize : パケットサイズ, 4文字, 例)"00F6", Convert to int</para>
	/// <para> FormatId  : データフォーマット, GarvaNorプロトコル仕様番号、2文字, 例)"01", Convert to int</para>
	/// 
	/// <para>  PacketID          : パケット識別子、2文字, 例)"00"</para>
	/// <para>  Retry Count       : リトライカウント値、1文字, 例)"1"</para>
	/// <para>  Target ID         : 終端ターゲットを識別するID、2文字, 例)"03"</para>
	/// <para>  Test ID           : テスト識別子、2文字, 例)"E0"</para>
	/// <para>  Test Sequence ID  : テストシーケンスカウンタ、8文字, 例)"00000001"</para>
	/// <para>  Test Status ID    : テストシーケンスの状態ID、2文字, 例)"A1", Convert to int</para>
	/// <para>  ErrorCode Size    : エラーコードの長さ、2文字(Datasheetでは2,3桁と記載されていたが実装では2桁のみ), 例)"06", return int(errorCode Length), Convert to int</para>
	/// <para>      注)SetEntry()の再引数と比較し一致しない場合はエラーを返す。</para>
	/// <para>  ErrorCode         : テスト失敗時のエラー値、ErrorCode Length文字,例)"012345", EntryString</para>
	/// <para>      注)SetEntry()の再引数と比較し一致しない場合はエラーを返す。</para>
	/// 
	/// </summary>
	public class TestStatus : DataFormat
	{
		/// <summary>
		/// Format ID 1 in the packet header selects this class when a received packet is decoded.
		/// </summary>
		public const int FormatId = 1 ;

		public const int TestSequenceStart = 0 ;
		/// <summary>
		/// Status IDs are sent as two hex digits, so 161 goes out as "A1" and 255 as "FF".
		/// </summary>
		public const int TestSequenceOk = 161 ;
		public const int TestSequenceNg = 162 ;
		public const int OutOfSequence = 255 ;

		/// <summary>
		/// 0xFFFFFFF0 sits just below the UInt32.MaxValue sentinel, so it can still be sent.
		/// </summary>
		public const UInt32 TestStart = UInt32.MaxValue - 15;	///< テスト開始イベント 4294967280

		/// <summary>
		/// Packet.MainDataに設定されるパケット識別子。
		/// </summary>
		public int packetId    { get; private set; }

		/// <summary>
		/// Packet.MainDataに設定されるリトライカウント値。
		/// </summary>
		public int retryCount  { get; private set; }

		/// <summary>
		/// Packet.MainDataに設定される終端ターゲットを識別するID値。
		/// </summary>
		public int targetId    { get; private set; }
		/// <summary>
		/// Packet.MainDataに設定されるテストを識別するID値。
		/// </summary>
		public int testId      { get; private set; }
		/// <summary>
		/// Packet.MainDataに設定されるテスト セグメントの実行シーケンスのカウンタ値。
		/// </summary>
		public uint testSequenceId{ get; private set; }
		/// <summary>
		/// Packet.MainDataに設定されるテストシーケンスの状態を示すID値。
		/// </summary>
		public int testStatusId{ get; private set; }
		/// <summary>
		/// Packet.MainDataに設定されるエラーコードのデータ長。
		/// </summary>
		public int errorCodeSize{ get; private set; }
		/// <summary>
		/// Packet.MainDataに設定されるエラーコードの値。
		/// </summary>
		public string errorCode { get; private set; }

		/// <summary>
		/// Constructor
		/// </summary>
		public TestStatus()
		{
			Clear();
		}

		/*
		 * TestStatus.Clear
		 */
		/// <summary>
		/// すべてのプロパティを既定の値に戻します（戻り値はありません）
		/// </summary>
		internal override void Clear()
		{
			packetId = Uninitialized;
			retryCount = Uninitialized;
			targetId = Uninitialized;
			testId = Uninitialized;
			// The sequence counter is unsigned, so its "not set" marker is UInt32.MaxValue instead
			// of -1. That value therefore can never be sent.
			testSequenceId = UInt32.MaxValue;
			testStatusId = Uninitialized;
			errorCodeSize = Uninitialized;
			errorCode = string.Empty;
		}

		/// <summary>
		/// TestStatusメッセージの生成
		/// </summary>
		/// <param name="argPacketId">パケット識別子。16進2桁で送信される。</param>
		/// <param name="argRetryCount">リトライカウント値。16進1桁で送信される。</param>
		/// <param name="argTargetId">終端ターゲットを識別するID。16進2桁で送信される。</param>
		/// <param name="argTestId">テスト識別子。16進2桁で送信される。</param>
		/// <param name="argTestSequenceId">テストシーケンスカウンタ。16進8桁で送信される。</param>
		/// <param name="argTestStatusId">テストシーケンスの状態ID。16進2桁で送信される。</param>
		/// <param name="argErrorCodeSize">エラーコードの長さ。16進2桁で送信される。</param>
		/// <param name="argErrorCode">エラーコード。長さは<paramref name="argErrorCodeSize"/>と一致すること。</param>
		/// <returns>MainData文字列の構築結果。</returns>
		public Result SetEntry(int argPacketId,
		                       int argRetryCount,
		                       int argTargetId,
		                       int argTestId,
		                       UInt32 argTestSequenceId,
		                       int argTestStatusId,
		                       int argErrorCodeSize,
		                       string argErrorCode)
		{
			// Clearing first means a failed build leaves no field from an earlier message.
			Clear();

			packetId = argPacketId;
			retryCount = argRetryCount;
			targetId = argTargetId;
			testId = argTestId;
			testSequenceId = argTestSequenceId;
			testStatusId = argTestStatusId;
			errorCodeSize = argErrorCodeSize;
			errorCode = argErrorCode;

			return SetMainDataString();
		}

		/*
		 * TestStatus.GetDataSize
		 */
		/// <returns>
		/// -1:Uninitalized, other:エラーコード長に依存したTestStatusのMainDataの長さ。
		/// </returns>
		internal override int GetDataSize()
		{
			// Only the error code varies in length, so its size alone decides the MainData length.
			if(errorCodeSize == Uninitialized) {
				return Uninitialized;
			}
			// 19 is the sum of the fixed widths: 2+1+2+2+8+2+2. Example: a 6-character error code
			// gives 25.
			return 19 + errorCodeSize;
		}

		/*
		 * TestStatus.GetFormatId
		 */
		/// <summary>
		/// パケットのフォーマットIDを返却する。
		/// </summary>
		/// <returns>
		///パケットのフォーマットID。つまり、<c>1</c>。
		///</returns>
		public override int GetFormatId()
		{
			return FormatId;
		}

		/*
		 * TestStatus.SetMainDataString
		 */
		private Result SetMainDataString()
		{
			string packetIdS = string.Empty;
			string retryCountS = string.Empty;
			string targetIdS = string.Empty;
			string testIdS = string.Empty;
			Result result;
			string testSequenceIdS = string.Empty;
			string testStatusIdS = string.Empty;
			string errorCodeSizeS = string.Empty;

			if(packetId == Uninitialized
			   || retryCount == Uninitialized
			   || targetId == Uninitialized
			   || testId == Uninitialized
			   || testSequenceId == UInt32.MaxValue
			   || testStatusId == Uninitialized
			   || errorCodeSize == Uninitialized) {
				return new Result(Error.Uninitialized, "");
			}

			// The error code is sent unpadded, so its length must equal the size sent before it.
			if((result = Util.CheckString(errorCode,errorCodeSize,"errorCode")).GetErrorType() != Error.None) {
				return result;
			}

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
			// Values above int.MaxValue become negative after the cast and format as exactly 8 hex
			// digits. Example: TestStart becomes "FFFFFFF0", so the full unsigned range fits.
			if((result = Util.ToString(ref testSequenceIdS, (int)testSequenceId, 8, "TestSequenceId")).GetErrorType() != Error.None) {
				return result;
			}
			if((result = Util.ToString(ref testStatusIdS, testStatusId, 2, "TestStatusId")).GetErrorType() != Error.None) {
				return result;
			}
			if((result = Util.ToString(ref errorCodeSizeS, errorCodeSize, 2, "ErrorCodeSize")).GetErrorType() != Error.None) {
				return result;
			}
		
			// The concatenation order is the wire order, and SetEntryFromString decodes by these
			// offsets.
			mainDataString
				= packetIdS
				+ retryCountS
				+ targetIdS
				+ testIdS
				+ testSequenceIdS
				+ testStatusIdS
				+ errorCodeSizeS
				+ errorCode;

			return new Result(Error.None, "");
		}

		/*
		 * TestStatus.SetEntryFromString
		 * */
		/// <summary>
		/// 受信したMainData文字列を分解し、各プロパティに設定する。
		/// </summary>
		/// <returns>
		/// 分解に成功した場合はError.None、想定外の形式を検出した場合はError.InvalidEntryFormat。
		/// </returns>
		/// <param name="packetMainDataS">
		/// 受信したパケットのMainData部分の文字列。
		/// </param>
		internal override Result SetEntryFromString(string packetMainDataS)
		{
			// This decoder does not Clear first. Fields parsed before a failure keep the values
			// they were given here.
			mainDataString = packetMainDataS;

			try {
				packetId = System.Convert.ToInt32(packetMainDataS.Substring(0, 2), 16);
				retryCount = System.Convert.ToInt32(packetMainDataS.Substring(2, 1), 16);
				targetId = System.Convert.ToInt32(packetMainDataS.Substring(3, 2), 16);
				testId = System.Convert.ToInt32(packetMainDataS.Substring(5, 2), 16);
				// ToUInt32 is used because counters such as TestStart exceed int range.
				testSequenceId = System.Convert.ToUInt32(packetMainDataS.Substring(7, 8), 16);
				testStatusId = System.Convert.ToInt32(packetMainDataS.Substring(15, 2), 16);
				errorCodeSize = System.Convert.ToInt32(packetMainDataS.Substring(17, 2), 16);
				// The error code is taken as-is, with no character check, unlike TestTrace's
				// decoder.
				errorCode = packetMainDataS.Substring(19, errorCodeSize);
			} catch {
				return new Result(Error.InvalidEntryFormat, "");
			}
			return new Result(Error.None, "");
		}
	}
}
