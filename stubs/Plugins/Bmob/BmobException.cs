// Stand-in for the Bmob SDK's BmobException (cn.bmob.exception).
using System;

namespace cn.bmob.exception
{
    public class BmobException : Exception
    {
        public BmobException(string message) : base(message) { }

        public BmobException(string message, Exception inner) : base(message, inner) { }
    }
}
