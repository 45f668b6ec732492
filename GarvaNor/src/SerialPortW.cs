using System;
using System.IO.Ports;


namespace GarvaNor
{
	/// <summary>
	/// <para>【概要】</para>
	/// <para>SerialPortWクラスはNCL-EvaとEms又はTool間で行うパケット通信を行うためにPacketクラスに対してアクセスアプローチを行う。</para>
	/// <para>本クラスはシリアル通信を行う際に最上位設定するクラスです。</para>
	/// <para>注意:本クラスは固定設定を行います。</para>
	/// <para>シリアル通信定義</para>
	/// <para>データビット: 8</para>
	/// <para>パリティ: なし</para>
	/// <para>ストップビット: 1</para>
	/// <para>フロー制御: なし</para>
	/// </summary>
	public class SerialPortW
	{
		/// <summary>
		/// -1 is SerialPort's infinite read timeout; it is passed straight through as ReadTimeout.
		/// </summary>
		public const int Infinite = -1;
		SerialPort serialPort;
		/// <summary>
		/// SerialPortWクラスのインスタンスを初期化
		/// </summary>
		public SerialPortW(string portName, int baudrate)
		{
			// The line settings are fixed; only the port name and baud rate vary.
			serialPort = new SerialPort(portName, baudrate, Parity.None, 8,  StopBits.One);
		}

		/// <summary>
		/// <param name="argPacket">パケット</param>
		/// PELNONO-Evaへのプロトコルを送信する
		/// </summary>
		public Result Send(Packet argPacket)
		{
			return argPacket.Send(this);
		}

		/// <summary>
		/// <param name="timeout">タイムアウト値</param>
		/// <param name="refPacket">受信パケット返却参照変数、Recvに成功した場合入力パケットは更新される。</param>
		/// PELNONO-Evaのプロトコルに対する受信
		/// </summary>
		public Result Recv(ref Packet refPacket, int timeout)
		{
			if(refPacket == null) {
				return new Result(Error.Uninitialized, "Return Packet Uninitialized.");
			}
			return refPacket.Recv(this, timeout);
		}

		/// <summary>
		/// <para>PELNONO-Evaのプロトコルに対する受信実装詳細メソッド</para>
		/// <list type="Part1"> 
		/// <para>【Part1:The Received Packet from PELNONO-Eva】</para>
		/// <para> Header    : パケットの開始記号、2文字, 例)"!!"</para>
		/// <para> PacketSize : パケットサイズ, 4文字, 例)"00F6", Convert to int</para>
		/// <para> FormatId  : データフォーマット, GarvaNorプロトコル仕様番号、2文字, 例)"04", Convert to int</para>
		/// <para>     MainData :         <strong>DataFormatを継承した各クラスが分解する。</strong></para> 
		/// <para> CheckSum   : パケット[PacketSize][FormatId][MainData]の合計値, 4文字, 例)"0003", Convert to int</para>
		/// <para> Footer    : パケットの終端記号"\r\n" キャリッジリターン、改行文字、CRLF、2文字, 固定値 0x0D0A</para>
		/// </list>
		/// </summary>
		internal Error Recv(ref string buf, int timeout)
		{
			//バイト配列の作成
			byte[] bufArray = new byte[2];
			// The caller's timeout applies only while waiting for the first byte, so a long wait
			// does not also govern the rest of the packet.
			serialPort.ReadTimeout = timeout;
			try {
				bufArray[0] = (byte)serialPort.ReadByte();
			} catch(System.TimeoutException) {
				return Error.Timeout;
			} catch {
				return Error.SerialPortError;
			}
			/* 先頭バイト受信後は短いタイムアウトで残りを読み込む */
			serialPort.ReadTimeout = 100;
			try {
				bufArray[1] = (byte)serialPort.ReadByte();
				// Only a frame starting with "!!" is read to the end; any other start returns
				// PacketBroken and leaves the rest in the buffer.
				if(System.Text.Encoding.ASCII.GetString(bufArray) != Packet.Header) {
					return Error.PacketBroken;
				}
				serialPort.NewLine = Packet.Footer;
				// ReadLine strips the NewLine text, so the footer is appended again below to
				// restore the full frame for the size and checksum checks.
				string restBuf = serialPort.ReadLine();
				buf = System.Text.Encoding.ASCII.GetString(bufArray)
					+ restBuf
					+ Packet.Footer;
			} catch(System.TimeoutException) {
				return Error.PacketBroken;
			} catch {
				return Error.SerialPortError;
			}
			return Error.None;
		}	

		/// <summary>
		/// <param name="req">送信する文字列、ASCIIに変換して送信される</param>
		/// PELNONO-Evaのプロトコルに対する送信実装詳細メソッド
		/// </summary>
		internal Error Send(string req)
		{
			serialPort.WriteTimeout = 500;
			try {
				// The ASCII encoding gives one byte per character, so req.Length equals the byte
				// count.
				serialPort.Write(System.Text.Encoding.ASCII.GetBytes(req), 0, req.Length);
			} catch(System.TimeoutException) {
				return Error.Timeout;
			} catch {
				return Error.SerialPortError;
			}
			return Error.None;
		}

		/// <summary>
		/// <para>SerialPortWクラスのシリアル通信ポートを開く</para>
		/// <para>本クラスはシリアル通信を行う場合はOpen成功後に行うこと。失敗している場合は継続実行可能性なし</para>
		/// </summary>
		/// <returns>
		///<c>true</c>シリアル通信ポートのOpen成功
		///<c>false</c>失敗。
		///</returns>
		public bool Open()
		{
			try {
				serialPort.Open();
			} catch {
				return false;
			}
			return true;
		}

		/// <summary>
		/// <para>SerialPortWクラスのシリアル通信ポートを閉じる</para>
		/// </summary>
		public void Close()
		{
			// After Dispose this instance cannot be opened again; a new SerialPortW is needed.
			serialPort.Close();
			serialPort.Dispose();
		}

		/// <summary>
		/// <para>受信バッファ内のデータを１パケット分廃棄する</para>
		/// </summary>
		/// <param name="timeout">タイムアウト値(ms) default:500ms</param>
		public bool DiscardCurrentPacket(int timeout = 500)
		{
			// This reads up to the next CRLF, so it skips one frame only when the buffer is
			// positioned inside or at the start of a frame.
			serialPort.ReadTimeout = timeout;
			try {
				serialPort.NewLine = Packet.Footer;
				serialPort.ReadLine();
			} catch {
				return false;
			}
			return true;
		}

		/// <summary>
		/// <para>受信・送信バッファ内のデータを全て廃棄する。</para>
		/// </summary>
		public bool ClearBuffer()
		{
			try {
				serialPort.DiscardInBuffer();
				serialPort.DiscardOutBuffer();
				} catch {
				return false;
			}
			return true;
		}

		/// <summary>
		///<para>受信されたデータのサイズを取得する。</para>
		/// </summary>
		/// <returns>
		///<c>Data Size</c> がシリアルポートの受信バッファのサイズ 。
		///</returns>
		public int GetRecvDataSize()
		{
			return serialPort.BytesToRead;
		}
	}
}
