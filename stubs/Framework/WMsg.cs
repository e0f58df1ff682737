// Stand-in for the framework's message catalogue (WMsg): message texts by id.
using System;

namespace WMsg
{
    public static class MsgManager
    {
        public static string GetMessage(string vsMessageID) { throw new NotImplementedException(); }
    }
}
