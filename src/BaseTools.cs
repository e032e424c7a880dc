/*
 * Holds static helpers shared by the game: random Chinese names and shareholder decision texts
 * drawn with UnityEngine.Random, number parsing with defaults, line wrapping, short GUID strings,
 * file deletion and filling [Name] placeholders from an object's properties. None of them keep
 * state between calls beyond the fixed character and text tables.
 */
using System;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Text;

/// <summary>
/// 通用工具
/// </summary>
public static class BaseTools
{
    //姓
    static readonly string surnames = "王李张刘陈杨黄赵吴周徐孙马朱胡郭何高林罗郑梁谢宋唐许韩冯邓曹彭曾肖田董袁潘于蒋蔡余杜叶程苏魏吕丁任沈姚卢姜崔钟谭陆汪范金石廖贾夏韦付方白邹孟熊秦邱江尹薛闫段雷侯龙史陶黎贺顾毛郝龚邵万钱严覃武戴莫孔向汤";
    //名
    static readonly string givenNames = "伟芳娜敏静丽强磊军洋勇艳杰涛明超秀霞平刚桂英华玉兰萍红鹏辉建国文斌宇浩凯健俊帆帅旭宁龙林欣晨阳雪琳晶婷飞鑫波宏志峰德海鸿春亮兴盛达福祥瑞安康泰丰源恒";

    static readonly string[] decisionContents =
    {
        "公司计划扩建新厂房，是否同意？",
        "公司计划进军海外市场，是否同意？",
        "公司计划裁员以降低成本，是否同意？",
        "公司计划提高员工福利，是否同意？",
        "公司计划收购一家竞争对手，是否同意？",
        "公司计划加大研发投入，是否同意？",
        "公司计划发放年度分红，是否同意？",
        "公司计划更换现任总经理，是否同意？",
    };

    /// <summary>
    /// 随机名字：一个姓加上名，length为总字数
    /// </summary>
    public static string CreateRandomStr(int length)
    {
        StringBuilder name = new StringBuilder();
        for (int i = 0; i < length; i++)
        {
            // The first character comes from the surname table and every later one from the
            // given-name table, so length 3 gives one surname plus two given-name characters, and
            // length 0 gives an empty string.
            string chars = i == 0 ? surnames : givenNames;
            name.Append(chars[UnityEngine.Random.Range(0, chars.Length)]);
        }
        return name.ToString();
    }

    public static int GetIntConvert(string str, int defaultValue = 0)
    {
        int value;
        // Returns defaultValue for null, empty or non-numeric input instead of throwing.
        return int.TryParse(str, out value) ? value : defaultValue;
    }

    public static float GetFloatConvert(string str, float defaultValue = 0)
    {
        float value;
        // InvariantCulture makes "1.5" parse the same way under any system locale.
        return float.TryParse(str, NumberStyles.Float, CultureInfo.InvariantCulture, out value) ? value : defaultValue;
    }

    /// <summary>
    /// 按每行length个字换行
    /// </summary>
    public static string GetSplitStr(string str, int length)
    {
        if (string.IsNullOrEmpty(str) || length <= 0) return str;
        StringBuilder result = new StringBuilder();
        int count = 0;
        // A newline is inserted only before the next character once length characters have run, so
        // no trailing newline is added, and existing newlines reset the count; with length 3,
        // "abcdefg" becomes "abc\ndef\ng".
        foreach (char c in str)
        {
            if (c != '\n' && count == length)
            {
                result.Append('\n');
                count = 0;
            }
            result.Append(c);
            count = c == '\n' ? 0 : count + 1;
        }
        return result.ToString();
    }

    /// <summary>
    /// 以分隔符分行
    /// </summary>
    public static string GetSplitStrByLine(string str, char separator)
    {
        // Empty pieces are dropped, so "a,,b," split on ',' gives "a\nb".
        return string.Join("\n", str.Split(new char[] { separator }, StringSplitOptions.RemoveEmptyEntries));
    }

    /// <summary>
    /// 16位GUID字符串
    /// </summary>
    public static string GuidTo16String()
    {
        // The first eight bytes of a new GUID are read as a long and printed as 16 zero-padded
        // lowercase hex digits.
        return BitConverter.ToInt64(Guid.NewGuid().ToByteArray(), 0).ToString("x16");
    }

    public static void DeleteFile(string path)
    {
        if (!string.IsNullOrEmpty(path) && File.Exists(path))
        {
            File.Delete(path);
        }
    }

    /// <summary>
    /// 随机股东决策内容
    /// </summary>
    public static string CreateRandomDecisionContent()
    {
        return decisionContents[UnityEngine.Random.Range(0, decisionContents.Length)];
    }

    /// <summary>
    /// 把模板中的[属性名]替换为对象的公开属性值
    /// </summary>
    public static string TryReplaceTClassProperties<T>(T obj, string str)
    {
        // Only the public instance properties of T, the compile-time type, are searched. Indexers
        // are skipped, and a null value replaces its key with an empty string; with Price 5,
        // "价格[Price]" becomes "价格5".
        foreach (PropertyInfo property in typeof(T).GetProperties(BindingFlags.Public | BindingFlags.Instance))
        {
            string key = "[" + property.Name + "]";
            if (property.GetIndexParameters().Length == 0 && str.Contains(key))
            {
                object value = property.GetValue(obj);
                str = str.Replace(key, value == null ? string.Empty : value.ToString());
            }
        }
        return str;
    }
}
