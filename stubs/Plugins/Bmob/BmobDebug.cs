// Stand-in for the Bmob SDK's BmobDebug logger (cn.bmob.tools).
using System;

namespace cn.bmob.tools
{
    public static class BmobDebug
    {
        public enum Level
        {
            TRACE,
            DEBUG,
            INFO,
            WARN,
            ERROR
        }

        public static Level level = Level.INFO;

        static Action<object> logger;

        public static void Register(Action<object> log)
        {
            logger = log;
        }

        public static void T(string message) { Log(Level.TRACE, message); }

        public static void E(string message) { Log(Level.ERROR, message); }

        static void Log(Level messageLevel, string message)
        {
            if (logger != null && messageLevel >= level)
                logger("[Bmob] " + message);
        }
    }
}
