// Stand-in for the Bmob SDK's BmobQuery (cn.bmob.io): conditions, ordering and limit applied to locally stored rows.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using cn.bmob.config;
using cn.bmob.enums;

namespace cn.bmob.io
{
    public class BmobQuery
    {
        class Condition
        {
            public string field;
            public CompareOp op;
            public object value;
        }

        readonly List<Condition> conditions = new List<Condition>();
        readonly List<BmobQuery> allOf = new List<BmobQuery>();
        readonly List<KeyValuePair<string, bool>> order = new List<KeyValuePair<string, bool>>(); // field -> descending
        int limit = -1;

        BmobQuery Where(string field, CompareOp op, object value)
        {
            conditions.Add(new Condition { field = field, op = op, value = value });
            return this;
        }

        public BmobQuery WhereEqualTo(string field, object value) { return Where(field, CompareOp.EqualTo, BmobOutput.Plain(value)); }

        public BmobQuery WhereContainedIn<T>(string field, IEnumerable<T> values)
        {
            return Where(field, CompareOp.ContainedIn, values.Select(v => BmobOutput.Plain(v)).ToList());
        }

        public BmobQuery WhereLessThanOrEqualTo(string field, object value) { return Where(field, CompareOp.LessThanOrEqualTo, BmobOutput.Plain(value)); }

        public BmobQuery WhereGreaterThanOrEqualTo(string field, object value) { return Where(field, CompareOp.GreaterThanOrEqualTo, BmobOutput.Plain(value)); }

        /// <summary>A new query matching the rows that match this one and all the others.</summary>
        public BmobQuery And(BmobQuery[] others)
        {
            BmobQuery query = new BmobQuery();
            query.allOf.Add(this);
            query.allOf.AddRange(others);
            return query;
        }

        public BmobQuery Limit(int count)
        {
            limit = count;
            return this;
        }

        public BmobQuery OrderBy(string field)
        {
            order.Clear();
            return ThenBy(field);
        }

        public BmobQuery OrderByDescending(string field)
        {
            order.Clear();
            return ThenByDescending(field);
        }

        public BmobQuery ThenBy(string field)
        {
            order.Add(new KeyValuePair<string, bool>(field, false));
            return this;
        }

        public BmobQuery ThenByDescending(string field)
        {
            order.Add(new KeyValuePair<string, bool>(field, true));
            return this;
        }

        internal List<Dictionary<string, object>> Apply(List<Dictionary<string, object>> rows)
        {
            IEnumerable<Dictionary<string, object>> found = rows.Where(Matches);
            IOrderedEnumerable<Dictionary<string, object>> sorted = null;
            foreach (KeyValuePair<string, bool> key in order)
            {
                string field = key.Key;
                Func<Dictionary<string, object>, object> get = row => Field(row, field);
                IComparer<object> comparer = Comparer<object>.Create(Compare);
                if (sorted == null)
                    sorted = key.Value ? found.OrderByDescending(get, comparer) : found.OrderBy(get, comparer);
                else
                    sorted = key.Value ? sorted.ThenByDescending(get, comparer) : sorted.ThenBy(get, comparer);
            }
            if (sorted != null) found = sorted;
            return found.Take(limit >= 0 ? limit : BmobConfig.DefaultLimit).ToList();
        }

        bool Matches(Dictionary<string, object> row)
        {
            foreach (BmobQuery sub in allOf)
                if (!sub.Matches(row)) return false;
            foreach (Condition c in conditions)
            {
                object value = Field(row, c.field);
                switch (c.op)
                {
                    case CompareOp.EqualTo:
                        if (!Same(value, c.value)) return false;
                        break;
                    case CompareOp.ContainedIn:
                        if (!((List<object>)c.value).Any(v => Same(value, v))) return false;
                        break;
                    case CompareOp.LessThanOrEqualTo:
                        if (value == null || Compare(value, c.value) > 0) return false;
                        break;
                    case CompareOp.GreaterThanOrEqualTo:
                        if (value == null || Compare(value, c.value) < 0) return false;
                        break;
                }
            }
            return true;
        }

        static object Field(Dictionary<string, object> row, string field)
        {
            return row.TryGetValue(field, out object value) ? value : null;
        }

        static bool Same(object a, object b)
        {
            if (a == null || b == null) return a == null && b == null;
            return Compare(a, b) == 0;
        }

        /// <summary>Numbers (also numbers held as text) by value, dates as dates, anything else as text; null first.</summary>
        static int Compare(object a, object b)
        {
            if (a == null || b == null) return (a == null ? 0 : 1) - (b == null ? 0 : 1);
            if (Number(a, out double x) && Number(b, out double y)) return x.CompareTo(y);
            if ((a is DateTime || b is DateTime) && Date(a, out DateTime d1) && Date(b, out DateTime d2)) return d1.CompareTo(d2);
            return string.CompareOrdinal(Text(a), Text(b));
        }

        static string Text(object value) { return Convert.ToString(value, CultureInfo.InvariantCulture); }

        static bool Number(object value, out double number)
        {
            switch (value)
            {
                case long l: number = l; return true;
                case double d: number = d; return true;
                case string s: return double.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out number);
                default: number = 0; return false;
            }
        }

        static bool Date(object value, out DateTime date)
        {
            if (value is DateTime d)
            {
                date = d;
                return true;
            }
            return DateTime.TryParseExact(Text(value), BmobConfig.DateFormat, CultureInfo.InvariantCulture, DateTimeStyles.None, out date);
        }
    }
}
