// Stand-in for the Bmob SDK's BmobTable, BmobInput and BmobOutput (cn.bmob.io): a row read from and written to a dictionary of field -> value.
using System;
using System.Collections.Generic;
using System.Globalization;
using cn.bmob.config;

namespace cn.bmob.io
{
    public class BmobTable
    {
        public string objectId { get; set; }
        public string createdAt { get; set; }
        public string updatedAt { get; set; }

        public virtual string table => GetType().Name;

        public virtual void readFields(BmobInput input)
        {
            objectId = input.getString("objectId");
            createdAt = input.getString("createdAt");
            updatedAt = input.getString("updatedAt");
        }

        /// <summary>The base row sends no fields of its own: objectId and the times are kept by the store.</summary>
        public virtual void write(BmobOutput output, bool all) { }
    }

    public class BmobInput
    {
        readonly Dictionary<string, object> row;

        public BmobInput(Dictionary<string, object> row) { this.row = row; }

        object Raw(string key)
        {
            return row.TryGetValue(key, out object value) ? value : null;
        }

        public string getString(string key)
        {
            object value = Raw(key);
            return value == null ? null : Convert.ToString(value, CultureInfo.InvariantCulture);
        }

        public BmobInt getInt(string key)
        {
            object value = Raw(key);
            return value == null ? null : new BmobInt(Convert.ToInt32(value, CultureInfo.InvariantCulture));
        }

        public BmobDouble getDouble(string key)
        {
            object value = Raw(key);
            return value == null ? null : new BmobDouble(Convert.ToDouble(value, CultureInfo.InvariantCulture));
        }

        public BmobDate getDate(string key)
        {
            object value = Raw(key);
            if (value == null) return null;
            return value is DateTime date ? date : DateTime.ParseExact(value.ToString(), BmobConfig.DateFormat, CultureInfo.InvariantCulture);
        }
    }

    public class BmobOutput
    {
        readonly Dictionary<string, object> row;

        public BmobOutput(Dictionary<string, object> row) { this.row = row; }

        /// <summary>Fields left null are not sent, so an update changes only the fields that were set.</summary>
        public void Put(string key, object value)
        {
            if (value == null) return;
            row[key] = Plain(value);
        }

        /// <summary>A value as stored in a row: string, long, double, bool or DateTime.</summary>
        internal static object Plain(object value)
        {
            switch (value)
            {
                case BmobInt i: return (long)i.Get();
                case BmobDouble d: return d.Get();
                case BmobDate d: return d.Get();
                case int i: return (long)i;
                case float f: return (double)f;
                default: return value;
            }
        }
    }
}
