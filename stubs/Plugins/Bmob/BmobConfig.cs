// Stand-in for the Bmob SDK's settings (cn.bmob.config): where the local tables live and the service's fixed values.
namespace cn.bmob.config
{
    public static class BmobConfig
    {
        /// <summary>Folder under Application.persistentDataPath holding one JSON file per table.</summary>
        public const string Folder = "bmob";

        /// <summary>Rows a query returns when it sets no Limit, as the cloud service does.</summary>
        public const int DefaultLimit = 100;

        public const string DateFormat = "yyyy-MM-dd HH:mm:ss";
    }
}
