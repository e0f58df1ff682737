// Replacement of the framework's message catalogue (WMsg): message texts by id, read from MSG_CATALOGUE on the
// session the business-logic gateway was initialised with.
using System;
using WBizLogics;

namespace WMsg
{
    public static class MsgManager
    {
        /// <summary>The text of message vsMessageID; the id itself when the catalogue has no such message or cannot be read.</summary>
        public static string GetMessage(string vsMessageID)
        {
            try
            {
                object oText = Shared.ServerSql.Scalar(CAccessGateway.Tools, "SELECT MSG_TEXT FROM MSG_CATALOGUE WHERE MSG_ID = @p0", vsMessageID ?? "");
                if (oText != null) return oText.ToString();
            }
            catch (Exception) { }
            return vsMessageID;
        }
    }
}
