// Stand-in for the framework's message catalogue (WMsg): message texts by id. The catalogue's texts are not
// available: a message is its id.
using System;

namespace WMsg
{
    public static class MsgManager
    {
        public static string GetMessage(string vsMessageID) { return vsMessageID; }
    }
}
