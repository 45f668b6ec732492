/*
 * Builds and parses a five-character reply record made of a two-character target packet id, a
 * one-character retry count and a two-character status. SetEntry stores the fields and encodes
 * them through SetMainDataString. That method rejects any field still Uninitialized and writes '#'
 * placeholders for Empty fields. SetEntryFromString goes the other way, reading hexadecimal
 * substrings at fixed offsets from a received string.
 */
using System;

namespace GarvaNor
{
	public class Reply : DataFormat
	{
		public const int FormatId = 0;
		public const int Ok = 1;
		public const int Retry = 2;
		public const int Fatal = 3;
		private const int EmptyDigitNum = 3;
		private const int NotEmptyPacketDigitNum = 8;

		public int targetPacketId  { get; private set; }
		public int targetRetryCount { get; private set; }
		public int replyStatus      { get; private set; }


		public Reply()
		{
			Clear();
		}

		/// <summary>
		/// Resets every field to Uninitialized, so SetMainDataString fails until all three are set
		/// again.
		/// </summary>
		internal override void Clear(){
			targetPacketId = Uninitialized;
			targetRetryCount = Uninitialized;
			replyStatus = Uninitialized;
		}

		public Result SetEntry(int argTargetPacketId, int argTargetRetryCount, int argReplyStatus){
			Clear();
			targetPacketId = argTargetPacketId;
			targetRetryCount = argTargetRetryCount;
			replyStatus = argReplyStatus;
			return SetMainDataString();
		}

		internal override int GetDataSize()
		{
 			// Matches the encoded length of 2 + 1 + 2 characters.
 			return 5;
		}

		public override int GetFormatId()
		{
 			return FormatId;
		}

		private Result SetMainDataString(){
			if (targetPacketId == Uninitialized || targetRetryCount== Uninitialized || replyStatus == Uninitialized){
				return new Result(Error.Uninitialized, "");
			}

			var formatIdS= string.Empty;
			var targetPacketIdS= string.Empty;
			var targetRetryCountS= string.Empty;
			var replyStatusS= string.Empty;

            Result ret;
		    // The format id is converted only so that its range check can fail the call; formatIdS
		    // never reaches the record.
		    if ((ret = Util.ToString(ref formatIdS, FormatId, 2, "FormatId")).GetErrorType() == Error.None)
                if ((ret = Util.ToString(ref replyStatusS, replyStatus, 2, "ReplyStatus")).GetErrorType() == Error.None){
                    // Do Nothing.
                }else{
                    return ret;
                }
            else{
                return ret;
            }
		    // Empty is encoded as "##" so the field keeps its two-character width and
		    // SetEntryFromString can recognise it.
		    if (targetPacketId == Empty) {
                targetPacketIdS = "##";
            }
            else{
                if ((ret = Util.ToString(ref targetPacketIdS, targetPacketId, 2, "TargetPacketId")).GetErrorType() != Error.None){
                    return ret;
                }
            }

            if (targetRetryCount == Empty){
                targetRetryCountS = "#";
            }
            else{
                if ((ret = Util.ToString(ref targetRetryCountS, targetRetryCount, 1, "TargetRetryCount")).GetErrorType() != Error.None){
                    return ret;
                }
            }

		    mainDataString = targetPacketIdS + targetRetryCountS + replyStatusS;
			return new Result(Error.None, "");

		}

		internal override Result SetEntryFromString(string packetMainDataS){
			// The string is kept even if parsing fails, and fields parsed before a failure keep
			// their new values while the rest keep their old ones.
			mainDataString = packetMainDataS;

			try{
				// Status sits at offset 3; for example "0A201" parses to status 1 (Ok), packet id
				// 10 and retry count 2.
				replyStatus = Convert.ToInt32(mainDataString.Substring(3,2),16);

				if (mainDataString.Substring(0,2) == "##"){
					targetPacketId = Empty;
				}
				else{
					targetPacketId = Convert.ToInt32(mainDataString.Substring(0,2), 16);
				}
			
				if (mainDataString.Substring(2,1)=="#"){
					targetRetryCount = Empty; 
				}
				else{
					targetRetryCount = Convert.ToInt32(mainDataString.Substring(2,1), 16);
				}
			}
			catch{
				// Strings shorter than five characters or containing non-hex digits raise
				// exceptions that all end here.
				return new Result(Error.InvalidEntryFormat, "Found Unexpected Value.");
			}
			return new Result(Error.None, "");
		}
	}
}
