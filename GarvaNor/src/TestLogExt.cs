/*
 * Builds and parses an extended fixed-layout test record. It carries separate version,
 * sequence-check and configuration-check fields for the tester and for the dut, plus a fixed
 * 12-character serial. It also carries an emsSerialNo and an errorCode whose lengths vary, each
 * preceded by a two-character size. SetEntry clears the object, stores its arguments and calls
 * SetMainDataString, which pads the text fields, checks the variable fields against their sizes,
 * converts the numbers and concatenates everything into mainDataString. SetEntryFromString
 * reverses this: it slices at fixed offsets and reads numeric fields as hex. The widths, the
 * offsets and the GetDataSize sum have to stay in step.
 */
using System;

namespace GarvaNor
{
    [Obsolete("Use TestTrace class.")]
    public class TestLogExt : DataFormat
	{
		/// <summary>
		/// GetFormatId returns this value. It differs from Reply's 0 and TestLog's 2, so the id
		/// tells this layout apart from those two.
		/// </summary>
		public const int FormatId = 3;

		public const int Line = 1;
		public const int Qc = 2;
		public const int Accept = 3;
		public const int Repair = 4;

		public const int TestOk = 1;
		public const int TestNg = 2;

		/// <summary>
		/// Numeric fields hold Uninitialized until SetEntry or SetEntryFromString sets them.
		/// SetMainDataString refuses to build while any of them, or either size, still does.
		/// </summary>
		public int    packetId             { get; private set;}
		public int    retryCount           { get; private set;}
		public int    targetId             { get; private set;}
		public int    testId               { get; private set;}
		public int    testKindId           { get; private set;}
		public int    testResult           { get; private set;}
		/// <summary>
		/// The tester fields occupy offsets 9 to 24 and the dut fields 25 to 40, with widths 8, 4
		/// and 4 in each group. After a successful padding step, the properties hold the padded
		/// values.
		/// </summary>
		public string testerProgramVer     { get; private set;}
		public string testerSequenceCheckCode    { get; private set;}
		public string testerConfigurationCheckCode { get; private set;}
		public string dutProgramVer        { get; private set;}
		public string dutSequenceCheckCode { get; private set;}
		public string dutConfigurationCheckCode { get; private set;}
		public string jigNo                { get; private set;}
		/// <summary>
		/// This serial is a fixed 12-character field, unlike emsSerialNo, whose length comes from
		/// emsSerialNoSize.
		/// </summary>
		public string pelnonoSerialNo          { get; private set;}
		/// <summary>
		/// The two sizes are written into the record as two-character fields right before the
		/// fields they measure. The parser needs them to find where emsSerialNo and errorCode end.
		/// </summary>
		public int    emsSerialNoSize      { get; private set;}
		public string emsSerialNo          { get; private set;}
		public int    errorCodeSize        { get; private set;}
		public string errorCode            { get; private set;}


		public TestLogExt()
		{
			Clear();
		}

		/// <summary>
		/// Resetting mainDataString here means a build that fails leaves it empty instead of
		/// holding the previous record.
		/// </summary>
		internal override void Clear() {
			packetId = Uninitialized;
			retryCount = Uninitialized;
			targetId = Uninitialized;
			testId = Uninitialized;
			testKindId = Uninitialized;
			testResult = Uninitialized;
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
			int argErrorCodeSize,
			string argErrorCode){

			// Clearing first means nothing from an earlier entry survives. Every field is then
			// overwritten from the arguments.
			Clear();
			packetId            = argPacketId;
			retryCount          = argRetryCount;
			targetId            = argTargetId;
			testId              = argTestId;
			testKindId          = argTestKindId;
			testResult          = argTestResult;
			testerProgramVer    = argTesterProgramVer;
			testerSequenceCheckCode   = argTesterSequenceCheckCode;
		    testerConfigurationCheckCode = argTesterConfigurationCheckCode;
				dutProgramVer    = argDutProgramVer;
		dutSequenceCheckCode    = argDutSequenceCheckCode;
		dutConfigurationCheckCode   = argDutConfigurationCheckCode;
			jigNo = argJigNo;
			pelnonoSerialNo = argPelnonoSerialNo;
			emsSerialNoSize     = argEmsSerialNoSize;
			emsSerialNo         = argEmsSerialNo;
			errorCodeSize       = argErrorCodeSize;
			errorCode           = argErrorCode;

			// The caller gets the build result. On failure the properties may already hold padded
			// text, but mainDataString stays empty.
			return SetMainDataString();
		}

		/// <summary>
		/// Returns Uninitialized until both variable sizes are known. The fixed part is 71
		/// characters in all, and the two variable fields add to it. For example, sizes 10 and 4
		/// give 71 + 14 = 85.
		/// </summary>
		internal override int GetDataSize()
		{
 			// Both variable lengths are part of the sum, so the total is unknown while either one
 			// is unset.
 			if (errorCodeSize == Uninitialized || emsSerialNoSize == Uninitialized){
				return Uninitialized;
			}
			// The terms follow the layout order: the nine header characters, the two triples,
			// jigNo, the 12-character serial, then each size field followed by the variable field
			// it measures.
			return (2 + 1 + 2 + 2 + 1 + 1 + 8 + 4 + 4 + 8 + 4 + 4 + 16 + 12 + 2 + emsSerialNoSize + 2 + errorCodeSize);

		}

		public override int GetFormatId()
		{
 			return FormatId;
		}

		/// <summary>
		/// Works like TestLog but carries tester and dut version/check-code triples and a
		/// 12-character serial number ahead of the variable serial field.
		/// </summary>
		private Result SetMainDataString(){
			// The string fields are not checked here. An empty one gets through and is padded to
			// its width like any other value.
			if (packetId == Uninitialized ||
				retryCount == Uninitialized ||
				targetId == Uninitialized ||
				testId == Uninitialized ||
				testKindId == Uninitialized ||
				testResult == Uninitialized ||
				emsSerialNoSize == Uninitialized ||
				errorCodeSize == Uninitialized)
			{
				return new Result(Error.Uninitialized, "");
			}

			var packetIdS = string.Empty;
			var retryCountS = string.Empty;
			var targetIdS = string.Empty;
			var emsSerialNoSizeS = string.Empty;
			var testIdS = string.Empty;
			var testKindIdS = string.Empty;
			var testResultS = string.Empty;
			var errorCodeSizeS = string.Empty;
			var testerProgramVerS = string.Empty;
			var testerSequenceCheckCodeS = string.Empty;
			var testerConfigurationCheckCodeS = string.Empty;
			var dutProgramVerS = string.Empty;
			var dutSequenceCheckCodeS = string.Empty;
			var dutConfigurationCheckCodeS = string.Empty;
			var jigNoS = string.Empty;
			var pelnonoSerialNoS = string.Empty;
			Result ret;
			// Eight fixed-width text fields padded in order, each stopping the build at its first
			// failure. The padded values are written back before the size checks that follow.
			if ((ret = Util.PaddingString(ref testerProgramVerS, testerProgramVer, 8, "testerProgramVer")).GetErrorType() == Error.None)
                if ((ret = Util.PaddingString(ref testerSequenceCheckCodeS, testerSequenceCheckCode, 4, "testerSequenceCheckCode")).GetErrorType() == Error.None)
                    if ((ret = Util.PaddingString(ref testerConfigurationCheckCodeS, testerConfigurationCheckCode, 4, "testerConfigurationCheckCode")).GetErrorType() == Error.None)
                        if ((ret = Util.PaddingString(ref dutProgramVerS, dutProgramVer, 8, "dutProgramVer")).GetErrorType() == Error.None)
                            if ((ret = Util.PaddingString(ref dutSequenceCheckCodeS, dutSequenceCheckCode, 4, "dutSequenceCheckCode")).GetErrorType() == Error.None)
                                if ((ret = Util.PaddingString(ref dutConfigurationCheckCodeS, dutConfigurationCheckCode, 4, "dutConfigurationCheckCode")).GetErrorType() == Error.None)
                                    if ((ret = Util.PaddingString(ref jigNoS, jigNo, 16, "jigNo")).GetErrorType() == Error.None)
                                        if ((ret = Util.PaddingString(ref pelnonoSerialNoS, pelnonoSerialNo, 12, "pelnonoSerialNo")).GetErrorType() == Error.None)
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


		    // The concatenation below reads these properties, not the locals, so the padded values
		    // must be copied back before it runs.
		    testerProgramVer           = testerProgramVerS;
			testerSequenceCheckCode    = testerSequenceCheckCodeS;
			testerConfigurationCheckCode = testerConfigurationCheckCodeS;
			dutProgramVer           = dutProgramVerS;
			dutSequenceCheckCode    = dutSequenceCheckCodeS;
			dutConfigurationCheckCode = dutConfigurationCheckCodeS;
			jigNo = jigNoS;
			pelnonoSerialNo = pelnonoSerialNoS;
			// Checks emsSerialNo and errorCode against their declared sizes, which are then
			// written as two hex digits each. A mismatch would shift every offset the parser
			// reads.
			if ((ret = Util.CheckString(emsSerialNo, emsSerialNoSize, "emsSerialNo")).GetErrorType() == Error.None)
                if ((ret = Util.CheckString(errorCode, errorCodeSize, "errorCode")).GetErrorType() == Error.None){
                    // Do nothing.
                }else{
					return ret;
				}
            else{
			  return ret;
			}
			
			   // The widths match the Substring lengths the parser uses at the same offsets: 2 for
			   // ids and sizes, and 1 for retryCount, testKindId and testResult. The first
			   // conversion that fails is returned and mainDataString stays empty.
			   if ((ret = Util.ToString(ref packetIdS, packetId, 2, "PacketId")).GetErrorType() == Error.None)
                if ((ret = Util.ToString(ref retryCountS, retryCount, 1, "retryCount")).GetErrorType() == Error.None)
                    if ((ret = Util.ToString(ref targetIdS, targetId, 2, "TargetId")).GetErrorType() == Error.None)
                        if ((ret = Util.ToString(ref testIdS, testId, 2, "TestId")).GetErrorType() == Error.None)
                            if ((ret = Util.ToString(ref testKindIdS, testKindId, 1, "testKindIdS")).GetErrorType() == Error.None)
                                if ((ret = Util.ToString(ref testResultS, testResult, 1, "testResult")).GetErrorType() == Error.None)
                                    if ((ret = Util.ToString(ref emsSerialNoSizeS, emsSerialNoSize, 2, "emsSerialNoSize")).GetErrorType() == Error.None)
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
			
			// Layout: header 9 chars, tester ver/seq/conf 8+4+4 at 9, dut ver/seq/conf 8+4+4 at
			// 25, jig 16 at 41, serial 12 at 57, emsSize(2) at 69, emsSerialNo, errSize(2),
			// errorCode.
			mainDataString = packetIdS+ retryCountS + targetIdS  +testIdS  +testKindIdS  +testResultS+ 
				testerProgramVer + testerSequenceCheckCode+testerConfigurationCheckCode
				+dutProgramVer + dutSequenceCheckCode+dutConfigurationCheckCode+jigNo+pelnonoSerialNo
				+emsSerialNoSizeS+emsSerialNo + errorCodeSizeS + errorCode;
			// This point is reached only when every padding, size check and conversion has passed.
			// Until then mainDataString keeps the empty value Clear gave it.
			return new Result(Error.None, "");
		}

		/// <summary>
		/// Mirror of SetMainDataString's layout. The ems serial starts at 71 and errorCode at 73 +
		/// emsSerialNoSize; with size 0x10 it starts at 89. A short or non-hex string gives
		/// InvalidEntryFormat.
		/// </summary>
		internal override Result SetEntryFromString(string packetMainDataS){

			// Clearing first resets both sizes. A parse that fails before reading them leaves
			// GetDataSize returning Uninitialized.
			Clear();
			mainDataString = packetMainDataS;
			try{
				// Numeric fields are read as hex, so "0F" gives 15. A non-hex character throws and
				// lands in the catch below.
				packetId            = Convert.ToInt32(mainDataString.Substring( 0,  2),16);
				retryCount          = Convert.ToInt32(mainDataString.Substring( 2,  1),16);
				targetId            = Convert.ToInt32(mainDataString.Substring( 3,  2),16);
				testId              = Convert.ToInt32(mainDataString.Substring( 5,  2),16);
				testKindId          = Convert.ToInt32(mainDataString.Substring( 7,  1),16);
				testResult          = Convert.ToInt32(mainDataString.Substring( 8,  1),16);
				// Text fields are copied as they stand, padding included, so they match what
				// SetMainDataString produced.
				testerProgramVer    = mainDataString.Substring( 9,   8);
				testerSequenceCheckCode  = mainDataString.Substring(17,   4);
				testerConfigurationCheckCode    = mainDataString.Substring(21,   4);
				dutProgramVer = mainDataString.Substring(25,8);
				dutSequenceCheckCode = mainDataString.Substring(33,4);
		dutConfigurationCheckCode = mainDataString.Substring(37, 4);
				jigNo               = mainDataString.Substring(41,  16);
				// The serial ends at offset 68, which places the emsSerialNo size field at 69.
				pelnonoSerialNo         = mainDataString.Substring(57,  12);

				emsSerialNoSize        = Convert.ToInt32(mainDataString.Substring(69,  2),16);
				// The length comes from the hex at 69, so values past the end throw and are caught
				// below.
				emsSerialNo            = mainDataString.Substring(71,  emsSerialNoSize);
				// This offset moves with emsSerialNoSize. With a size of 0 the error size field is
				// at 71 and errorCode starts at 73.
				errorCodeSize       = Convert.ToInt32(mainDataString.Substring(71 + emsSerialNoSize,  2),16);
				errorCode           = mainDataString.Substring(73 + emsSerialNoSize,  errorCodeSize);
	
			}
			catch{
				// Any exception in the block ends the parse, whether from a short string, bad hex
				// or a declared size past the end. Fields already read keep their new values, and
				// the rest stay as Clear left them.
				return new Result(Error.InvalidEntryFormat, "Found Unexpected Value.");
			}
			return new Result(Error.None, "");
		}
	}
}
