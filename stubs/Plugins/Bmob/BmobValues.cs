// Stand-in for the Bmob SDK's value wrappers BmobInt, BmobDouble and BmobDate (cn.bmob.io).
using System;
using System.Globalization;
using cn.bmob.config;

namespace cn.bmob.io
{
    public class BmobInt
    {
        readonly int value;
        public BmobInt(int value) { this.value = value; }
        public int Get() { return value; }
        public static implicit operator BmobInt(int value) { return new BmobInt(value); }
        public override string ToString() { return value.ToString(CultureInfo.InvariantCulture); }
    }

    public class BmobDouble
    {
        readonly double value;
        public BmobDouble(double value) { this.value = value; }
        public double Get() { return value; }
        public static implicit operator BmobDouble(double value) { return new BmobDouble(value); }
        public override string ToString() { return value.ToString(CultureInfo.InvariantCulture); }
    }

    public class BmobDate
    {
        readonly DateTime value;
        public BmobDate(DateTime value) { this.value = value; }
        public DateTime Get() { return value; }
        public static implicit operator BmobDate(DateTime value) { return new BmobDate(value); }
        public override string ToString() { return value.ToString(BmobConfig.DateFormat, CultureInfo.InvariantCulture); }
    }
}
