// Stand-in for the framework's sign-in service (Nucleus_GateWay.cAccessControl): signs a user of USER_MSTR in
// by login name and password and keeps the session in USER_SESSION; the session becomes that of the Tools it is
// given. Windows sign-in (frmLogin.AutoLogin) maps to the operating-system user. One-time passwords: this
// stand-in has no OTP service; the OTP overload without a password takes the user's password as the one-time
// password, the one with a password checks the password.
using System;
using System.Data;
using Shared;

namespace Nucleus_GateWay
{
    public class cAccessControl
    {
        #region Fields
        private Tools oTools;
        #endregion

        #region Constructor
        public cAccessControl(ref Tools roTools)
        {
            oTools = roTools;
        }
        #endregion

        #region Sign-in
        public NucleusEnumerators.ReturnCode_Nucleus Login(int viServerId, string vsLoginName, string vsPassword, string vsWorkStationId, string vsWorkStationName, ref string rsToken, ref string rsLoginId, ref int riActionFlag, ref string rsLanguage, ref string rsErr)
        {
            riActionFlag = 0;
            return SignIn(viServerId, -1, vsLoginName, vsPassword, true, vsWorkStationId, vsWorkStationName, ref rsToken, ref rsLoginId, ref rsErr);
        }

        public NucleusEnumerators.ReturnCode_Nucleus Login(int viServerId, string vsOTP, int viUserId, string vsLoginName, string vsPassword, string vsWorkStationId, string vsWorkStationName, ref string rsToken, ref string rsLoginId, ref int riActionFlag, ref string rsLanguage, ref string rsErr)
        {
            riActionFlag = 0;
            return SignIn(viServerId, viUserId, vsLoginName, vsPassword, true, vsWorkStationId, vsWorkStationName, ref rsToken, ref rsLoginId, ref rsErr);
        }

        public NucleusEnumerators.ReturnCode_Nucleus Login(int viServerId, string vsOTP, string vsLoginName, string vsWorkStationId, string vsWorkStationName, ref string rsToken, ref string rsLoginId, ref string rsLanguage, ref string rsErr)
        {
            return SignIn(viServerId, -1, vsLoginName, vsOTP, true, vsWorkStationId, vsWorkStationName, ref rsToken, ref rsLoginId, ref rsErr);
        }

        /// <summary>Signs the user in (with the password when vbCheckPassword) and opens a session, which becomes
        /// the session of oTools (LoginName, sLogin_ID, sToken).</summary>
        internal NucleusEnumerators.ReturnCode_Nucleus SignIn(int viServerId, int viUserId, string vsLoginName, string vsPassword, bool vbCheckPassword, string vsWorkStationId, string vsWorkStationName, ref string rsToken, ref string rsLoginId, ref string rsErr)
        {
            try
            {
                DataTable oDt = ServerSql.Table(oTools, "SELECT USER_ID, LOGIN_NAME FROM USER_MSTR WHERE LOGIN_NAME = @p0 AND (NOT @p2 OR PASSWORD = @p1) AND (@p3 < 0 OR USER_ID = @p3)",
                    vsLoginName ?? "", vsPassword ?? "", vbCheckPassword, viUserId);
                if (oDt.Rows.Count == 0)
                {
                    rsErr = "Invalid login name or password.";
                    return NucleusEnumerators.ReturnCode_Nucleus.FAILURE;
                }
                int iUserId = Convert.ToInt32(oDt.Rows[0]["USER_ID"]);
                string sLoginName = oDt.Rows[0]["LOGIN_NAME"].ToString();
                string sToken = Guid.NewGuid().ToString("N");
                ServerSql.Execute(oTools, "INSERT INTO USER_SESSION (TOKEN, USER_ID, LOGIN_NAME, SERVER_ID, WORKSTATION_ID, WORKSTATION_NAME, LOGIN_ON, LAST_ACCESS_ON) VALUES (@p0, @p1, @p2, @p3, @p4, @p5, LOCALTIMESTAMP, LOCALTIMESTAMP)",
                    sToken, iUserId, sLoginName, viServerId, vsWorkStationId ?? "", vsWorkStationName ?? "");
                rsToken = oTools.sToken = sToken;
                rsLoginId = oTools.sLogin_ID = iUserId.ToString();
                oTools.LoginName = sLoginName;
                oTools.miLoginSessionExpired = 0;
                return NucleusEnumerators.ReturnCode_Nucleus.SUCCESS;
            }
            catch (Exception eX)
            {
                rsErr = eX.Message;
                return NucleusEnumerators.ReturnCode_Nucleus.FAILURE;
            }
        }

        public NucleusEnumerators.ReturnCode_Nucleus Logout(string vsToken, ref string rsErr)
        {
            try
            {
                if (ServerSql.Execute(oTools, "DELETE FROM USER_SESSION WHERE TOKEN = @p0", vsToken ?? "") == 0)
                {
                    rsErr = "No session is open with this token.";
                    return NucleusEnumerators.ReturnCode_Nucleus.FAILURE;
                }
                // The session of oTools itself is closed: nobody is signed in on it any more.
                if (vsToken == oTools.sToken) oTools.LoginName = oTools.sLogin_ID = oTools.sToken = "";
                return NucleusEnumerators.ReturnCode_Nucleus.SUCCESS;
            }
            catch (Exception eX)
            {
                rsErr = eX.Message;
                return NucleusEnumerators.ReturnCode_Nucleus.FAILURE;
            }
        }

        /// <summary>When the session of oTools.sToken expires: its last access plus SYS_CONFIG.SESSION_TIMEOUT minutes.</summary>
        public NucleusEnumerators.ReturnCode_Nucleus GetLoginTimeExpiry(ref DateTime rdExpiryTime, ref string rsErr)
        {
            try
            {
                object oVal = ServerSql.Scalar(oTools, "SELECT S.LAST_ACCESS_ON + C.SESSION_TIMEOUT * INTERVAL '1 minute' FROM USER_SESSION S CROSS JOIN SYS_CONFIG C WHERE S.TOKEN = @p0", oTools.sToken ?? "");
                if (oVal == null)
                {
                    rsErr = "No session is open with this token.";
                    return NucleusEnumerators.ReturnCode_Nucleus.FAILURE;
                }
                rdExpiryTime = (DateTime)oVal;
                return NucleusEnumerators.ReturnCode_Nucleus.SUCCESS;
            }
            catch (Exception eX)
            {
                rsErr = eX.Message;
                return NucleusEnumerators.ReturnCode_Nucleus.FAILURE;
            }
        }
        #endregion
    }
}
