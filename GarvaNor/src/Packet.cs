using System;

namespace GarvaNor
{
	/// <summary>
	/// <para>【概要】</para>
	/// <para>PacketクラスはNCL-EvaとEms又はTool間で行うパケット仕様 "datasheet_jp.pdf" 内の
	/// パケットを定義したクラスです。</para>
	/// <para>Datasheet_jp.pdfの「パケット構造」にも本クラスの詳細があります。</para>
	/// 
	/// <para>【パケット構築】</para>
	/// <para>パケット構築を楽にするために本クラスはPacketクラスは直接データを触れられる様になっていない。</para>
	/// <para>他のパケットクラスは主に"Test", "Reply"クラスに実装があり、
	/// using GarvaNor名前空間、Packetクラスをインスタンスし、SetEntry()メソッド経由で値をセットする。（説明的には。）</para>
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
	/// <list type="Part1">
	/// <para>【Part1:The Sent Packet to PELNONO-Eva】 Send >> PELNONO-Eva, it is label of packet struct "!!"(固定値0x2121文字列)
	/// <para> PacketSize : パケットサイズ, 4文字, 例)"00F6", Convert to int</para>
	/// <para> FormatId  : データフォーマット, GarvaNorプロトコル仕様番号、2文字, 例)"04", Convert to int</para>
	/// </para>
	/// </list>
	///  <item>
	/// <term>MainData</term>
	/// <description>
	/// DataFormatを継承した各クラスが構築する。
	///  </description>
	/// </item>
	/// <list type="Part2"> 
	/// <para>【Part2:The Sent Footer to PELNONO-Eva】, Main Dataの直後に付加される</para>
	/// <para> CheckSum   : パケット[PacketSize][FormatId][MainData]の合計値, 4文字, 例)"0003", Convert to int</para>
	/// <para> Foorter   : パケットの終端記号"\r\n" キャリッジリターン、改行文字、CRLF、2文字, 固定値 0x0D0A</para>
	/// </list>
	/// 
	/// 【データ送信】<br />
	/// PELNONO-Eva以外へデータ送信することを禁止する。<br />
	/// 
	/// 【パケット解析】<br />
	/// 本ソフトウェアでPacketクラスはNCL-Evaから受信したことを前提にして実装している。よってNCL-Eva以外からのデータ受信は禁止する。<br />
	///</summary>
	public class Packet
	{
		public const int Uninitialized = -1;
		/// <summary>
		/// 14 fixed characters: header 2 + PacketSize 4 + FormatId 2 + CheckSum 4 + footer 2.
		/// </summary>
		internal const int FixedEntrySize	= 14;
		/// <summary>
		/// PacketSize and FormatId together take 4 + 2 hex digits, and their leading zeros are
		/// counted into the checksum.
		/// </summary>
		internal const int FixedDigitNum	= 6;
		public const string Header = "!!";
		public const string Footer = "\r\n";
		private string packetString;
		/// <summary>
		/// PacketSize counts the whole packet, header and footer included.
		/// </summary>
		public int packetSize { get; private set; }///< Part1の[PacketSize]を格納する。
		public int formatId   { get;  private set; }///< Part1の[FormatId]を格納する。
		public DataFormat mainData   { get;  private set; }///< Part1の[MainData]のStringをDataFormatにして格納する。
		public int checkSum   { get;  private set; }///< Part1の[CheckSum]を格納する。
		public Packet()
		{
			Clear();
		}
		/// <summary>
		/// <para>Packetクラスを初期化する</para>
		/// </summary>
		public void Clear()
		{
			packetString = string.Empty;
			packetSize = Uninitialized;
			formatId   = Uninitialized;
			mainData   = null;
			checkSum   = Uninitialized;
		}

		/// <summary>
		/// MainDataを設定し、送信用のパケットを構築する。
		/// </summary>
		/// <returns>
		/// パケット構築の結果。
		/// </returns>
		public Result SetEntry(DataFormat argPacketMainData)
		{
			Clear();
			mainData = argPacketMainData;
			// An unset MainData makes the size Uninitialized, and SetCheckSum then refuses to
			// continue.
			packetSize = GetPacketSize(argPacketMainData);
			formatId = argPacketMainData.GetFormatId();
			// The checksum must exist before the packet string is built, because it is part of
			// that string.
			Result result = SetCheckSum();
			if(result.GetErrorType() != Error.None) {
				return result;
			}
			return SetPacketString();
		}

		/// <summary>
		/// <para>構築したパケットを返却する。</para>
		/// </summary>
		/// <returns>
		/// 1. <c>string</c> of packet.
		/// 2. 空文字列 if the packet has not been built.
		/// </returns>
		public override string ToString()
		{
			return packetString;
		}

		/*
		 * Packet.Recv
		 */
		/// <summary>
		/// <para>PELNONO-Evaから送信されたパケットを受信する。</para>
		/// <para>受信したパケットを分解し本クラスに設定する。</para>
		/// </summary>
		internal Result Recv(SerialPortW serialPort, int timeout)
		{
			Clear();
			Error error = serialPort.Recv(ref packetString, timeout);
			if(error != Error.None) {
				return new Result(error, "Packet Recv Failed.");
			}
			Result result;
			result = SetEntryFromPacketString();
			if(result.GetErrorType() != Error.None) {
				return result;
			}
			return new Result(Error.None, "");
		}

		/*
		 * Packet.Send
		 */
		/// <summary>
		/// 構築済みのパケットを送信する。
		/// </summary>
		internal Result Send(SerialPortW serialPort)
		{
			// Send works only after a successful SetEntry or Recv; a partly built packet is
			// refused.
			if(packetString == string.Empty
			   || packetSize == Uninitialized
			   || formatId == Uninitialized
			   || mainData == null
			   || checkSum == Uninitialized) {
				return new Result(Error.Uninitialized, "");
			}
			Error error = serialPort.Send(packetString);
			return new Result(error, "");
		}

		/*
		 * Packet.GetPacketSize
		 */
		/// <summary>
		/// 送信しようとするパケット全体のサイズを返却する。
		/// </summary>
		/// <returns>
		/// FixedEntrySize(ヘッダ、PacketSize、FormatId、CheckSum、フッタの合計14文字)とMainDataの長さの和。
		/// MainDataが未初期化の場合はUninitialized。
		/// </returns>
		private int GetPacketSize(DataFormat argPacketMainData)
		{
			int dataSize = argPacketMainData.GetDataSize();
			if(dataSize != Uninitialized) {
				// Example: 105 characters of MainData give 119, sent as "0077".
				return FixedEntrySize + dataSize;
			} else {
				return Uninitialized;
			}
		}

		/*
		 * Packet.SetCheckSum
		 */
		/// <summary>
		/// 送信パケットのCheckSumを求める。
		/// </summary>
		private Result SetCheckSum()
		{
			if(packetSize == Uninitialized ||
			   formatId == Uninitialized ||
			   mainData == null ||
			   string.IsNullOrEmpty(mainData.ToString())) {
				return new Result(Error.Uninitialized, "");
			}
			// The sum equals the character sum of "PacketSize+FormatId+MainData" as they appear on
			// the wire, without building that string. Example: size 0x77 and format 4 sum "77" and
			// "4", then add three '0' for the padding.
			// Each part is masked on its own, so the total is masked again to match the receiver.
			checkSum = (CheckSum.GetFromDigit(FixedDigitNum, packetSize, formatId)
				+ CheckSum.GetFromString(mainData.ToString())) & 0xffff;
			return new Result(Error.None, "");
		}

		/// <summary>
		/// パケット送信の文字列形式を構築する。
		/// </summary>
		private Result SetPacketString()
		{
			if(packetSize == Uninitialized ||
			   formatId == Uninitialized ||
			   mainData == null ||
			   checkSum == Uninitialized) {
				return new Result(Error.Uninitialized, "");
			}

			Result result;

			string packetSizeS = string.Empty;
			string formatIdS = string.Empty;
			string checkSumS = string.Empty;

			// A packet longer than 0xFFFF characters fails here, because its size does not fit in
			// 4 hex digits.
			if((result = Util.ToString(ref packetSizeS, packetSize, 4, "PacketSize")).GetErrorType() != Error.None) {
				return result;
			}
			if((result = Util.ToString(ref formatIdS, formatId, 2, "FormatId")).GetErrorType() != Error.None) {
				return result;
			}
			// The checksum is already masked to 16 bits, so it always fits in 4 hex digits.
			if((result = Util.ToString(ref checkSumS, checkSum, 4, "CheckSum")).GetErrorType() != Error.None) {
				return result;
			}
			packetString
				= Header
				+ packetSizeS
				+ formatIdS
				+ mainData.ToString()
				+ checkSumS
				+ Footer;
			return new Result(Error.None, "");
		}

		/*
		 * Packet.SetEntryFromPacketString
		 */
		/// <summary>
		/// 受信済Packet Structを分解し、本クラスに設定する。
		/// </summary>
		private Result SetEntryFromPacketString()
		{
			if(packetString == string.Empty) {
				return new Result(Error.Uninitialized, "");
			}
			// Anything shorter than the fixed frame cannot hold the fields cut out below.
			if(packetString.Length < FixedEntrySize) {
				return new Result(Error.IncorrectPacketSize, "Unexpected Size.");
			}

			string packetHeaderS = packetString.Substring(0, 2);
			string packetSizeS = packetString.Substring(2, 4);
			string formatIdS = packetString.Substring(6, 2);
			// MainData is whatever lies between the 8-character prefix and the 6-character tail.
			string packetMainDataS = packetString.Substring(8, packetString.Length - FixedEntrySize);
			string packetCheckSumS = packetString.Substring(packetString.Length - 6, 4);
			string packetFooterS = packetString.Substring(packetString.Length - 2, 2);

			// The checksum covers everything from PacketSize up to, but not including, the
			// CheckSum field: length minus header 2, CheckSum 4 and footer 2.
			int calcCheckSum = CheckSum.GetFromString(packetString.Substring(2, packetString.Length - 8));

			if(packetHeaderS != Header) {
				return new Result(Error.PacketBroken, "Found Broken Header.");
			}
			if(packetFooterS != Footer) {
				return new Result(Error.PacketBroken, "Found Broken Footer.");
			}

			try {
				packetSize = System.Convert.ToInt32(packetSizeS, 16);
				formatId = System.Convert.ToInt32(formatIdS, 16);
				checkSum = System.Convert.ToInt32(packetCheckSumS, 16);
			} catch {
				return new Result(Error.PacketBroken, "");
			}
			// The declared size must equal the received length, so MainData is exactly the size
			// the format expects plus nothing.
			if(packetSize != packetString.Length) {
				return new Result(Error.IncorrectPacketSize, "");
			}
			// Checksum and size are verified before MainData is decoded, so a decoder only sees
			// frames whose size and checksum match.
			if(calcCheckSum != checkSum) {
				string reason = "calcCheckSum : " + calcCheckSum.ToString("x") + "\n"
					+ "packetCheckSum : " + checkSum.ToString("x") + "\n";
				return new Result(Error.IncorrectCheckSum, reason);
			}
			Result result = SetPacketMainData(packetMainDataS);
			if(result.GetErrorType() != Error.None) {
				return result;
			}
			// This confirms that the decoder chosen matches the format ID in the header.
			if(formatId != mainData.GetFormatId()) {
				return new Result(Error.InvalidEntryFormat, "Undefined Format ID.");
			}

			return new Result(Error.None, "");
		}

		/*
		 * Packet.SetPacketMainData
		 */
		/// <summary>
		/// FormatIdに応じたDataFormatを生成し、MainData文字列を分解して設定する。
		/// </summary>
		/// <returns>
		/// 各DataFormatのSetEntryFromString()の返却値。未定義のFormatIdの場合はError.Fatal。
		///</returns>
		private Result SetPacketMainData(string packetMainDataS)
		{
			// A frame with no MainData, exactly 14 characters, is reported as Uninitialized.
			if(packetMainDataS == string.Empty || formatId == Uninitialized) {
				return new Result(Error.Uninitialized, "");
			}
			// Each format ID maps to one DataFormat class; mainData is replaced only after that
			// class decodes successfully.
			if(formatId == Reply.FormatId) {
				Reply reply = new Reply();
				Result result = reply.SetEntryFromString(packetMainDataS);
				if(result.GetErrorType() != Error.None) {
					return result;
				}
				mainData = reply;
			} else if(formatId == TestStatus.FormatId) {
				TestStatus testStatus = new TestStatus();
				Result result = testStatus.SetEntryFromString(packetMainDataS);
				if(result.GetErrorType() != Error.None) {
					return result;
				}
				mainData = testStatus;
			} else if(formatId == TestLog.FormatId) {
				TestLog testLog = new TestLog();
				Result result = testLog.SetEntryFromString(packetMainDataS);
				if(result.GetErrorType() != Error.None) {
					return result;
				}
				mainData = testLog;
			} else if(formatId == TestLogExt.FormatId) {
				TestLogExt testLog = new TestLogExt();
				Result result = testLog.SetEntryFromString(packetMainDataS);
				if(result.GetErrorType() != Error.None) {
					return result;
				}
				mainData = testLog;
			} else if(formatId == TestTrace.FormatId) {
				TestTrace testTrace = new TestTrace();
				Result result = testTrace.SetEntryFromString(packetMainDataS);
				if(result.GetErrorType() != Error.None) {
					return result;
				}
				mainData = testTrace;
			} else {
				return new Result(Error.Fatal, "Unexpected Format ID.");
			}
			return new Result(Error.None, "");
		}
	}

	/// <summary>
	/// <see cref="GarvaNor.Packet"/>で利用するチェックサムアルゴリズム。
	/// </summary>
	static class CheckSum
	{
		/*
		 * CheckSum.GetFromDigit
		 */
		/// <summary>
		/// 数値を'0'埋めした16進文字列としたときのチェックサムを求める。
		/// </summary>
		static internal int GetFromDigit(int digitNum, params int[] argv)
		{
			int calcChecksum = 0;
			int tmpBufLen = 0;

			foreach(int data in argv) {
				string buf = data.ToString("X");
				tmpBufLen += buf.Length;
				foreach(char c in buf.ToCharArray()) {
					calcChecksum += c;
				}
			}
			// Each value is summed without leading zeros, so the missing zeros up to digitNum are
			// added as '0' characters.
			calcChecksum += ('0' * (digitNum - tmpBufLen));
			// The mask keeps the sum within the 4 hex digits of the CheckSum field.
			return calcChecksum & 0xffff;
		}

		/*
		 * CheckSum.GetFromString
		 */
		/// <summary>
		/// 文字列のチェックサムを求める。
		/// </summary>
		static internal int GetFromString(string str)
		{
			int calcChecksum = 0;

			foreach(char c in str.ToCharArray()) {
				calcChecksum += c;
			}

			return calcChecksum & 0xffff;
		}

		/*
		 * CheckSum.GetFromPaddingString
		 */
		/// <summary>
		/// 文字列を'#'で指定文字数まで埋めたときのチェックサムを求める。
		/// </summary>
		static internal int GetFromPaddingString(int charNum, string str)
		{
			int calcChecksum = 0;
			int bufAllLen = 0;
			foreach(char c in str.ToCharArray()) {
				calcChecksum += c;
				bufAllLen++;
			}
			// Counts the '#' padding that PaddingString would add, without building the padded
			// string.
			calcChecksum += ('#' * (charNum - bufAllLen));
			return calcChecksum & 0xffff;
		}
	}
}
