// Stand-in for the Bmob SDK's BmobUnity component (cn.bmob.api): Find, Create and Update on the local table files, answering at once.
using System;
using System.Collections.Generic;
using System.Globalization;
using cn.bmob.config;
using cn.bmob.exception;
using cn.bmob.http;
using cn.bmob.io;
using cn.bmob.response;
using cn.bmob.tools;
using UnityEngine;

namespace cn.bmob.api
{
    public delegate void BmobCallback<T>(T resp, BmobException exception);

    public class BmobUnity : MonoBehaviour
    {
        public void Find<T>(string table, BmobQuery query, BmobCallback<QueryCallbackData<T>> callback) where T : BmobTable, new()
        {
            Answer(callback, "Find " + table, () =>
            {
                var results = new List<T>();
                foreach (Dictionary<string, object> row in query.Apply(BmobLocalStore.Load(table)))
                {
                    T item = new T();
                    item.readFields(new BmobInput(row));
                    results.Add(item);
                }
                return new QueryCallbackData<T> { results = results };
            });
        }

        public void Create(string table, BmobTable data, BmobCallback<CreateCallbackData> callback)
        {
            Answer(callback, "Create " + table, () =>
            {
                var row = new Dictionary<string, object>();
                data.write(new BmobOutput(row), true);
                string now = Now();
                row["objectId"] = Guid.NewGuid().ToString("N").Substring(0, 10);
                row["createdAt"] = now;
                row["updatedAt"] = now;
                List<Dictionary<string, object>> rows = BmobLocalStore.Load(table);
                rows.Add(row);
                BmobLocalStore.Save(table, rows);
                return new CreateCallbackData { objectId = (string)row["objectId"], createdAt = now };
            });
        }

        public void Update(string table, string objectId, BmobTable data, BmobCallback<UpdateCallbackData> callback)
        {
            Answer(callback, "Update " + table + " " + objectId, () =>
            {
                List<Dictionary<string, object>> rows = BmobLocalStore.Load(table);
                Dictionary<string, object> row = rows.Find(r => r.TryGetValue("objectId", out object id) && (id as string) == objectId);
                if (row == null) throw new BmobException("object not found for " + objectId + ".");
                var changes = new Dictionary<string, object>();
                data.write(new BmobOutput(changes), false);
                foreach (KeyValuePair<string, object> change in changes)
                    row[change.Key] = change.Value;
                string now = Now();
                row["updatedAt"] = now;
                BmobLocalStore.Save(table, rows);
                return new UpdateCallbackData { updatedAt = now };
            });
        }

        static string Now()
        {
            return DateTime.Now.ToString(BmobConfig.DateFormat, CultureInfo.InvariantCulture);
        }

        /// <summary>Runs the request and calls back with either its answer or its error; the callback runs outside the request's error handling.</summary>
        static void Answer<T>(BmobCallback<T> callback, string request, Func<T> run) where T : class
        {
            T resp = null;
            BmobException error = null;
            try
            {
                resp = run();
                BmobDebug.T(request + " ok");
            }
            catch (Exception e)
            {
                error = e as BmobException ?? new BmobException(e.Message, e);
                BmobDebug.E(request + " failed: " + error.Message);
            }
            callback(resp, error);
        }
    }
}
