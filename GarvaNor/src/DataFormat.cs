/*
 * Base for packet records: subclasses encode their fields into mainDataString, which ToString
 * returns, and parse fields back from strings.
 */
namespace GarvaNor
{
	public abstract class DataFormat
	{
		public const int Uninitialized = -1;
		public const int Empty         = -2;
		protected string mainDataString;
		internal abstract int GetDataSize();
		public abstract int GetFormatId();
		internal abstract void Clear();
		internal abstract Result SetEntryFromString(string packetMainDataS);
		public override string ToString(){
			return mainDataString;
		}
	}
}
