// Stand-in for the Bmob SDK's HTTP layer (cn.bmob.http): the cloud tables are JSON files under persistentDataPath/bmob.
using System.Collections.Generic;
using System.IO;
using cn.bmob.config;
using cn.bmob.json;

namespace cn.bmob.http
{
    public static class BmobLocalStore
    {
        static string PathOf(string table)
        {
            return Path.Combine(UnityEngine.Application.persistentDataPath, BmobConfig.Folder, table + ".json");
        }

        public static List<Dictionary<string, object>> Load(string table)
        {
            string path = PathOf(table);
            return File.Exists(path) ? BmobJson.ReadRows(File.ReadAllText(path)) : new List<Dictionary<string, object>>();
        }

        public static void Save(string table, List<Dictionary<string, object>> rows)
        {
            string path = PathOf(table);
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllText(path, BmobJson.WriteRows(rows));
        }
    }
}
