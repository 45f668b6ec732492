using System;
using System.IO.Ports;
using System.Text.RegularExpressions;

namespace GarvaNor
{
	/// <summary>
	/// Description of Util.
	/// </summary>
	internal class Util
	{
		// 使用を認める文字(半角スペース, $, %, +から., /, 数字, 英字, _)以外に一致する正規表現。
		private const string StringEntryRegex = "[^ \\$%\\+-./\\dA-Za-z_]";


		/*
		 * Util.ToString
		 */
		/// <summary>
		/// 数値を指定桁数の16進文字列('0'埋め)に変換する。
		/// </summary>
		internal static Result ToString(ref string buf, int data, int length, string name)
		{
			// "X" gives upper-case hex with no leading zeros; padding to the field width happens
			// below. Example: 0x77 with length 4 becomes "0077".
			String str = data.ToString("X");
			if(str.Length > length) {
				string reason = "\"" + name + "\" argument length : "
					+ str.Length + "\n" // It is an assertion error if the code reachs here.
					+ "Expected length : " + length + "\n"; // It is an assertion error if the code reachs here.
				return new Result(Error.InvalidEntrySize, reason);
			}
			str = str.PadLeft(length, '0');
			buf = str;
			return new Result(Error.None, "");
		}

		/*
		 * Util.CheckString
		 */
		/// <summary>
		/// 文字列の長さと使用文字を検査する。
		/// </summary>
		internal static Result CheckString(string str, int length, string name)
		{
			// Length is checked before characters, so a string that is both too long and invalid
			// reports InvalidEntrySize.
			Regex regex = new Regex(StringEntryRegex);
			if(str.Length != length) {
				string reason = "\"" + name + "\".Length : "
					+ str.Length + "\n"
					+ "Argument \"" + name + "Size\" : " + length + "\n";
				return new Result(Error.InvalidEntrySize, reason);
			}
			// The class matches any character outside the allowed set. Inside it, "+-." is a range
			// covering '+', ',', '-' and '.'.
			if(regex.IsMatch(str)) {
				return new Result(Error.InvalidCharacter, "Invalid character found.");
			}
			return new Result(Error.None, "");
		}

		/*
		 * Util.CheckString
		 */
		/// <summary>
		/// 文字列の使用文字を検査する。
		/// </summary>
		internal static Result CheckString(string str, string name)
		{
			Regex regex = new Regex(StringEntryRegex);
			// This overload checks characters only; an empty string passes.
			if(regex.IsMatch(str)) {
				return new Result(Error.InvalidCharacter, "Invalid character found.");
			}
			return new Result(Error.None, "");
		}

		/*
		 * Util.PaddingString
		 */
		/// <summary>
		/// 左詰め文字列埋め
		/// </summary>
		internal static Result PaddingString(ref string buf, string str, int length, string name)
		{
			string reason;
			if(str.Length > length) {
				reason = "\"" + name + "\" argument length : "
					+ str.Length + "\n" // It is an assertion error if the code reachs here.
					+ "Expected length : " + length + "\n"; // It is an assertion error if the code reachs here.
				return new Result(Error.InvalidEntrySize, reason);
			}
			Regex regex = new Regex(StringEntryRegex);
			if(regex.IsMatch(str)) {
				return new Result(Error.InvalidCharacter, "Invalid character found.");
			}
			// '#' lies outside the allowed set, so padding can never be confused with real data
			// when it is removed on receipt.
			buf = str.PadRight(length, '#');
			return new Result(Error.None, "");
		}


	}
}
