/*
 * Builds and parses one fixed-layout text record for a test result. SetEntry clears the object,
 * stores its arguments and calls SetMainDataString. That method pads the text fields, checks the
 * two variable-length fields against their sizes, converts the numbers and concatenates everything
 * into mainDataString. SetEntryFromString goes the other way: it slices a received string at fixed
 * offsets and reads the numeric fields as hex. The widths in SetMainDataString, the offsets in
 * SetEntryFromString and the sum in GetDataSize describe the same layout, so a change to one needs
 * the same change in the other two.
 */
using System;

namespace GarvaNor
{
    [Obsolete("Use TestTrace class.")]
	public class TestLog : DataFormat
	{
		/// <summary>
		/// GetFormatId returns this value. Reply uses 0 and TestLogExt uses 3, so the id tells the
		/// three record layouts apart.
		/// </summary>
		public const int FormatId = 2;

		public const int Line   = 1;
		public const int Qc     = 2;
		public const int Accept = 3;
		public const int Repair = 4;

		public const int TestOk = 1;
		public const int TestNg = 2;

		/// <summary>
		/// Numeric fields hold Uninitialized until SetEntry or SetEntryFromString sets them.
		/// SetMainDataString will not build a record while any numeric field, including the two
		/// sizes, still holds it.
		/// </summary>
		public int    packetId             { get; private set;}
		public int    retryCount           { get; private set;}
		public int    targetId             { get; private set;}
		public int    testId               { get; private set;}
		public int    testKindId           { get; private set;}
		public int    testResult           { get; private set;}
		/// <summary>
		/// Text fields start empty. After a build gets past padding, they hold the padded
		/// fixed-width form rather than the value the caller passed in.
		/// </summary>
		public string programVer           { get; private set;}
		public string sequenceCheckCode    { get; private set;}
		public string configurationCheckCode { get; private set;}
		public string jigNo                { get; private set;}
		/// <summary>
		/// These two sizes give the lengths of serialNo and errorCode. Both are written into the
		/// record so the parser can find where each variable field ends.
		/// </summary>
		public int    serialNoSize         { get; private set;}
		public string serialNo             { get; private set;}
		public int    errorCodeSize        { get; private set;}
		public string errorCode            { get; private set;}


		public TestLog()
		{
			Clear();
		}

		/// <summary>
		/// Resetting mainDataString here means a build that fails leaves it empty rather than
		/// holding an earlier record's string.
		/// </summary>
		internal override void Clear() {
			packetId = Uninitialized;
			retryCount = Uninitialized;
			targetId = Uninitialized;
			testId = Uninitialized;
			testKindId = Uninitialized;
			testResult = Uninitialized;
			programVer = string.Empty;
			sequenceCheckCode = string.Empty;
			configurationCheckCode = string.Empty;
			jigNo = string.Empty;
			serialNoSize = Uninitialized;
			serialNo = string.Empty;
			errorCodeSize = Uninitialized;
			errorCode = string.Empty;
			mainDataString = string.Empty;
		}

		public Result SetEntry(
			int argPacketId,
			int argRetryCount,
			int argTargetId,
			int argTestId,
			int argTestKindId,
			int argTestResult,
			string argProgramVer,
			string argSequenceCheckCode,
			string argConfigurationCheckCode,
			string argJigNo,
			int argSerialNoSize,
			string argSerialNo,
			int argErrorCodeSize,
			string argErrorCode){

			// Clearing first means nothing from a previous entry survives. Every field is then
			// overwritten, so the outcome depends only on these arguments.
			Clear();
			packetId            = argPacketId;
			retryCount          = argRetryCount;
			targetId            = argTargetId;
			testId              = argTestId;
			testKindId          = argTestKindId;
			testResult          = argTestResult;
			programVer          = argProgramVer;
			sequenceCheckCode   = argSequenceCheckCode;
			configurationCheckCode = argConfigurationCheckCode;
			jigNo = argJigNo;
			serialNoSize        = argSerialNoSize;
			serialNo            = argSerialNo;
			errorCodeSize       = argErrorCodeSize;
			errorCode           = argErrorCode;

			// On failure the properties still hold the arguments, but mainDataString stays empty
			// because Clear emptied it.
			return SetMainDataString();
		}

		/// <summary>
		/// Gives Uninitialized until errorCodeSize is known. For example, serialNoSize 10 and
		/// errorCodeSize 4 give 45 + 10 + 4 = 59.
		/// </summary>
		internal override int GetDataSize()
		{
 			if (errorCodeSize == Uninitialized){
				return Uninitialized;
			}
			// These are the same widths as the layout in SetMainDataString, in a different order.
			// The fixed terms add to 45, and the two variable sizes are added on top.
			return (8 + 4 + 4 + 2 + 2 + 16 + serialNoSize + errorCodeSize + 2 + 1 + 2 + 2 + 1 + 1);

		}

		public override int GetFormatId()
		{
 			return FormatId;
		}

		/// <summary>
		/// Sizes are range-checked but the string fields are not, so strings left empty still get
		/// padded to their fixed widths.
		/// </summary>
		private Result SetMainDataString(){
			// Returning here happens before any padding or conversion, so every property keeps
			// exactly what SetEntry stored.
			if (packetId == Uninitialized ||
				retryCount == Uninitialized ||
				targetId == Uninitialized ||
				testId == Uninitialized ||
				testKindId == Uninitialized ||
				testResult == Uninitialized ||
				serialNoSize == Uninitialized ||
				errorCodeSize == Uninitialized)
			{
				return new Result(Error.Uninitialized, "");
			}

			var packetIdS = string.Empty;
			var retryCountS = string.Empty;
			var targetIdS = string.Empty;
			var serialNoSizeS = string.Empty;
			var testIdS = string.Empty;
			var testKindIdS = string.Empty;
			var testResultS = string.Empty;
			var errorCodeSizeS = string.Empty;
			var programVerS = string.Empty;
			var sequenceCheckCodeS = string.Empty;
			var configurationCheckCodeS = string.Empty;
			var jigNoS = string.Empty;
			Result ret;
			// The four fixed-width text fields are padded first and written back to the
			// properties, so a later failure leaves them padded.
			if ((ret = Util.PaddingString(ref programVerS, programVer, 8, "programVer")).GetErrorType()==Error.None){
                if ((ret = Util.PaddingString(ref sequenceCheckCodeS, sequenceCheckCode, 4, "sequenceCheckCode")).GetErrorType() == Error.None)
                {
                    if ((ret = Util.PaddingString(ref configurationCheckCodeS, configurationCheckCode, 4, "configurationCheckCode")).GetErrorType() == Error.None)
                    {
                        if ((ret = Util.PaddingString(ref jigNoS, jigNo, 16, "jigNo")).GetErrorType() == Error.None){
                            // Do nothing.
                        }
                        else{
							return ret;
						}
					}
					else{
						return ret;
					}
				}
				else{
					return ret;
				}
            }
            else{
				return ret;
			}


		    // The concatenation below reads the properties, not the local strings, so the padded
		    // values have to be copied back before it runs.
		    programVer           = programVerS;
			sequenceCheckCode    = sequenceCheckCodeS;
			configurationCheckCode = configurationCheckCodeS;
			jigNo = jigNoS;
			// Checks the variable-length fields against their declared sizes before the sizes are
			// written as two hex digits, so the reader can locate errorCode.
			if ((ret = Util.CheckString(serialNo, serialNoSize, "serialNo")).GetErrorType() == Error.None)
                if ((ret = Util.CheckString(errorCode, errorCodeSize, "errorCode")).GetErrorType() == Error.None){
                    // Do nothing.
                }else{
					return ret;
				}
            else{
			  return ret;
			}
			
			   // Each numeric field uses the width the parser slices at the same offset: 2 for ids
			   // and sizes, and 1 for retryCount, testKindId and testResult. The first failing
			   // conversion is returned, and mainDataString stays empty.
			   if ((ret = Util.ToString(ref packetIdS, packetId, 2, "PacketId")).GetErrorType() == Error.None)
                if ((ret = Util.ToString(ref retryCountS, retryCount, 1, "retryCount")).GetErrorType() == Error.None)
                    if ((ret = Util.ToString(ref targetIdS, targetId, 2, "TargetId")).GetErrorType() == Error.None)
                        if ((ret = Util.ToString(ref testIdS, testId, 2, "TestId")).GetErrorType() == Error.None)
                            if ((ret = Util.ToString(ref testKindIdS, testKindId, 1, "testKindIdS")).GetErrorType() == Error.None)
                                if ((ret = Util.ToString(ref testResultS, testResult, 1, "testResult")).GetErrorType() == Error.None)
                                    if ((ret = Util.ToString(ref serialNoSizeS, serialNoSize, 2, "serialNoSize")).GetErrorType() == Error.None)
                                        if ((ret = Util.ToString(ref errorCodeSizeS, errorCodeSize, 2, "ErrorCodeSize")).GetErrorType() == Error.None)
                                        {
                                            // Do nothing.
                                        }
                                        else{
								          return ret;
								        }
								    else{
								      return ret;
								    }
								else{
								  return ret;
								}
							else{
							  return ret;
							}
						else{
						  return ret;  
						}
					else{
					    return ret;
					}
                else{
					return ret;
				}
            else{
			    return ret;
			}

			
			// Layout: packetId(2) retry(1) target(2) test(2) kind(1) result(1) programVer(8)
			// seqCode(4) confCode(4) jig(16) serialSize(2) serial errSize(2) errorCode. This is
			// the order the offsets in SetEntryFromString follow.
			mainDataString = packetIdS + retryCountS + targetIdS  +testIdS  +testKindIdS  +testResultS+ programVer + 
				sequenceCheckCode+configurationCheckCode +jigNo+serialNoSizeS + serialNo + errorCodeSizeS + errorCode;
			// This point is reached only when every padding, size check and conversion above has
			// passed. With serialNoSize 10 and errorCodeSize 4 the string is 59 characters, which
			// matches GetDataSize.
			return new Result(Error.None, "");
		}

		/// <summary>
		/// serialNo starts at 43 and its length comes from the hex at 41; errorCode sits right
		/// after the second size field. With serialNoSize 0x0A the error size is at 53 and the code
		/// starts at 55. Characters beyond errorCode are ignored.
		/// </summary>
		internal override Result SetEntryFromString(string packetMainDataS){

			// Clearing first resets both sizes. If the parse fails before errorCodeSize is read,
			// GetDataSize keeps returning Uninitialized for this object.
			Clear();
			mainDataString = packetMainDataS;
			try{
				// Numeric fields are read as hex, so a retryCount of "A" parses as 10. A non-hex
				// character makes Convert throw, and the catch below handles it.
				packetId            = Convert.ToInt32(mainDataString.Substring( 0,  2),16);
				retryCount          = Convert.ToInt32(mainDataString.Substring( 2,  1),16);
				targetId            = Convert.ToInt32(mainDataString.Substring( 3,  2),16);
				testId              = Convert.ToInt32(mainDataString.Substring( 5,  2),16);
				testKindId          = Convert.ToInt32(mainDataString.Substring( 7,  1),16);
				testResult          = Convert.ToInt32(mainDataString.Substring( 8,  1),16);
				// Text fields are taken as they stand, padding included, so they come back in the
				// same padded form SetMainDataString produced.
				programVer          = mainDataString.Substring( 9,   8);
				sequenceCheckCode   = mainDataString.Substring(17,   4);
				configurationCheckCode = mainDataString.Substring(21,  4);
				jigNo               = mainDataString.Substring(25,  16);
				serialNoSize        = Convert.ToInt32(mainDataString.Substring(41,  2),16);
				// A declared size longer than the data throws here and gives InvalidEntryFormat.
				serialNo            = mainDataString.Substring(43,  serialNoSize);
				// The second size field sits right after serialNo, so its offset depends on the
				// first size. With serialNoSize 0 it is at 43 and errorCode starts at 45.
				errorCodeSize       = Convert.ToInt32(mainDataString.Substring(43 + serialNoSize,  2),16);
				errorCode           = mainDataString.Substring(45 + serialNoSize,  errorCodeSize);
	
			}
			catch{
				// Any exception in the block ends the parse, for example from a string that is too
				// short or from bad hex. Fields read before the failure keep their parsed values,
				// and the rest stay as Clear left them.
				return new Result(Error.InvalidEntryFormat, "Found Unexpected Value.");
			}
			return new Result(Error.None, "");
		}
	}
}
