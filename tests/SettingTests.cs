/*
 * Checks the WeldaRa settings: the CRC that setting classes compute over their content, the next
 * numbered file name, the threshold check and its message, how the Exp wrappers read text, and XML
 * round trips of the setting types. Where a test takes a flag, it runs the same steps on
 * SampleSetting and on SettingGroupFR_WA.
 */
using System;
using System.IO;
using System.Xml.Serialization;
using WeldaRa;
using Xunit;

/// <summary>A SettingBase subclass, as a caller writes one: the first commit has none.</summary>
public class SampleSetting : SettingBase
{
    /// <summary>
    /// calcCrc covers this field too, since changing it changes the CRC in the test below.
    /// </summary>
    public string fileSequence;
}

public class SettingTests
{
    [Theory]
    [InlineData(false)]
    [InlineData(true)]
    public void CalcCrcCoversTheSettingButNotItsCrcAndFileName(bool onSettingBase)
    {
        // dynamic lets the same member calls run on either class.
        dynamic setting = onSettingBase ? new SampleSetting() : new SettingGroupFR_WA();
        setting.fileSequence = "Sequence_00.xml";
        string crc = setting.calcCrc();
        // Writing CRC and fileName after the first calcCrc leaves the next result unchanged, so
        // both are outside the sum. calcCrc does not write them back either.
        setting.CRC = "0000";
        setting.fileName = "Group_03.xml";

        Assert.Matches("^[0-9A-F]{4}$", crc);
        Assert.Equal(crc, setting.calcCrc());
        Assert.Equal(("0000", "Group_03.xml"), ((string)setting.CRC, (string)setting.fileName));
        setting.fileSequence = "Sequence_01.xml";
        Assert.NotEqual(crc, setting.calcCrc());

        setting.CRC = crc;
        // The form title is the given prefix followed by the stored CRC.
        setting.setFormTitle("Group ");
        Assert.Equal("Group " + crc, setting.getFormTitle());
    }

    [Theory]
    [InlineData(false, new string[0], "Setting_00.xml")]
    [InlineData(false, new[] { "Setting_07.xml", "Setting_03.xml", "Setting_09a.xml", "Setting_50.txt", "Other_80.xml" }, "Setting_08.xml")]
    [InlineData(true, new[] { "Setting_07.xml", "Setting_03.xml", "Setting_09a.xml", "Setting_50.txt", "Other_80.xml" }, "Setting_08.xml")]
    [InlineData(true, new[] { "Setting_99.xml" }, "Setting_100.xml")]
    public void GetNextFileNameFollowsTheHighestNumber(bool onSettingBase, string[] files, string next)
    {
        // Each case gets its own new directory, so only the listed files are seen.
        string dir = Directory.CreateTempSubdirectory().FullName;
        foreach (string file in files)
        {
            File.WriteAllText(Path.Combine(dir, file), "");
        }
        ISettingBase setting = new SampleSetting();

        // Of 07, 03, 09a, 50.txt and Other_80, only 07 and 03 match the prefix, the digits and the
        // extension. The highest is 7, so the answer is 08. With no match the count starts at 00,
        // and 99 gives 100, wider than two digits.
        string name = onSettingBase ? setting.getNextFileName(dir, "xml", "Setting_")
            : new SettingGroupFR_WA().getNextFileName(dir, "xml", "Setting_");

        Assert.Equal(next, name);
    }

    [Theory]
    [InlineData(null, null, 5, CalvevoDefine.ThresholdResult.OK, "No Threshold Settings : OK")]
    [InlineData("1", "5", 6, CalvevoDefine.ThresholdResult.LIMIT_ABOVE, "min : 1 <= val : 6 <= max : 5 : NG")]
    [InlineData("1", "5", 0, CalvevoDefine.ThresholdResult.LIMIT_BELOW, "min : 1 <= val : 0 <= max : 5 : NG")]
    [InlineData("1", "5", 5, CalvevoDefine.ThresholdResult.OK, "min : 1 <= val : 5 <= max : 5 : OK")]
    [InlineData("1", "5", 1, CalvevoDefine.ThresholdResult.OK, "min : 1 <= val : 1 <= max : 5 : OK")]
    [InlineData("", "5", 6, CalvevoDefine.ThresholdResult.LIMIT_ABOVE, "val : 6 <= max : 5 : NG")]
    [InlineData("", "5", 5, CalvevoDefine.ThresholdResult.OK, "val : 5 <= max : 5 : OK")]
    [InlineData("1", null, 0, CalvevoDefine.ThresholdResult.LIMIT_BELOW, "min : 1 <= val : 0 : NG")]
    [InlineData("1", null, 2, CalvevoDefine.ThresholdResult.OK, "min : 1 <= val : 2 : OK")]
    public void IsInRangeChecksTheBoundsThatAreSet(string min, string max, int value,
        CalvevoDefine.ThresholdResult expected, string message)
    {
        // A null or empty bound counts as unset and is left out of the message. Set bounds are
        // inclusive, so 1 and 5 pass between 1 and 5, and with no bound at all the result is OK.
        ThresholdDouble threshold = new ThresholdDouble();
        threshold.min.set(min);
        threshold.max.set(max);

        Assert.Equal((expected, message), (threshold.IsInRange(value), threshold.LastThresholdMessage));
        // The int and double overloads give the same result and message.
        Assert.Equal((expected, message), (threshold.IsInRange((double)value), threshold.LastThresholdMessage));
    }

    [Theory]
    [InlineData(null, null)]
    [InlineData("", null)]
    [InlineData("12", 12)]
    public void ExpIntAndExpDoubleReadTheirText(string text, int? expected)
    {
        ExpInt expInt = new ExpInt();
        ExpDouble expDouble = new ExpDouble();
        expInt.set(text);
        expDouble.set(text);

        // Null and empty text both read as null, and get with a default returns that default
        // instead.
        Assert.Equal(expected, expInt.get());
        Assert.Equal(expected, expDouble.get());
        Assert.Equal(expected ?? 7, expInt.get(7));
        Assert.Equal(expected ?? 7.5, expDouble.get(7.5));
    }

    [Fact]
    public void TextThatIsNotANumberThrowsOrGivesTheDefault()
    {
        ExpInt expInt = new ExpInt();
        ExpDouble expDouble = new ExpDouble();
        expInt.set("abc");
        expDouble.set("abc");

        // Text that is not a number makes the plain get throw, while get with a default returns
        // the default.
        Assert.Throws<FormatException>(() => expInt.get());
        Assert.Throws<FormatException>(() => expDouble.get());
        Assert.Equal(7, expInt.get(7));
        Assert.Equal(7.5, expDouble.get(7.5));
        expInt.set((int?)null);
        Assert.Null(expInt.get());
        ExpString expString = new ExpString();
        // ExpString.set takes a number and stores its text.
        expString.set(3);
        Assert.Equal("3", expString.get());
    }

    [Theory]
    [InlineData(null, false)]
    [InlineData("NULL", false)]
    [InlineData("", false)]
    [InlineData("0", false)]
    [InlineData("false", false)]
    [InlineData("False", true)]
    [InlineData("no", true)]
    public void ExpBoolIsFalseOnlyForItsFalseWords(string text, bool expected)
    {
        ExpBool expBool = new ExpBool();
        expBool.set(text);

        // Only null and the texts "NULL", "", "0" and "false" read as false. The check is
        // case-sensitive, so "False" reads as true.
        Assert.Equal(expected, expBool.get());
    }

    static object RoundTrip(object setting, out string xml)
    {
        XmlSerializer serializer = new XmlSerializer(setting.GetType());
        StringWriter writer = new StringWriter();
        serializer.Serialize(writer, setting);
        xml = writer.ToString();
        // Deserializes from the text just written, so the returned object is rebuilt purely from
        // XML.
        return serializer.Deserialize(new StringReader(xml));
    }

    public static TheoryData<object> Settings => new TheoryData<object>
    {
        new SettingGroupFR_WA { fileSequence = "Sequence_00.xml", fileParameter = "Parameter_00.xml", CRC = "29B1" },
        new SettingGroupFR_CAM_IF { fileSequence = "Sequence_00.xml", fileName = "Group_00.xml" },
        new SettingSequenceFR_CAM_IF { testMode = new ExpString("LINE"),
            Sequence = new SettingSequenceFR_CAM_IF.SettingSequenceStruct { Inspection_Camera_IN_CheckColor = true } },
        new SettingSequenceTest { testWIFI = new bool?[] { true, false, null, true } },
        new FirmwareType { version = "1.02", type = new[] { "A", "", "C", "" } },
        new Calibration(2400, 1.5, -0.25),
    };

    [Theory]
    [MemberData(nameof(Settings))]
    public void SettingsRoundTripThroughXml(object setting)
    {
        string xml;
        object read = RoundTrip(setting, out xml);
        string again;
        RoundTrip(read, out again);

        // Comparing the first and second XML, not the objects, shows every serialized member
        // survives without needing equality on the types. The cases include nullable entries,
        // empty strings and a constructor-built Calibration.
        Assert.Equal(xml, again);
    }

    [Fact]
    public void ASequenceKeepsItsStepsAndTestModeInXml()
    {
        SettingSequenceFR_WA sequence = new SettingSequenceFR_WA();
        sequence.testMode.set("LINE");
        sequence.Sequence.Inspection_Sound_CheckMicStability = true;
        sequence.Sequence.Inspection_Result_WriteInspectionLogOKNG = true;
        string xml;

        SettingSequenceFR_WA read = (SettingSequenceFR_WA)RoundTrip(sequence, out xml);

        Assert.Equal("LINE", read.testMode.get());
        // Equality of the whole Sequence shows the step flags set above come back from XML.
        Assert.Equal(sequence.Sequence, read.Sequence);
    }
}
