// Stand-in for the Bmob SDK's callback data types (cn.bmob.response).
using System.Collections.Generic;

namespace cn.bmob.response
{
    public class QueryCallbackData<T>
    {
        public List<T> results;
    }

    public class CreateCallbackData
    {
        public string objectId;
        public string createdAt;
    }

    public class UpdateCallbackData
    {
        public string updatedAt;
    }
}
