// Stand-in for the framework's sign-in service (Nucleus_GateWay.cAccessControl): signs a user of USER_MSTR in
// by login name and password and keeps the session in USER_SESSION; the session becomes that of the Tools it is
// given. Windows sign-in (frmLogin.AutoLogin) maps to the operating-system user. One-time passwords: this
// stand-in has no OTP service; the OTP overload without a password takes the user's password as the one-time
// password, the one with a password checks the password.
using System;
using Npgsql;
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
                using (NpgsqlConnection oCon = oTools.OpenConnection())
                {
                    NpgsqlCommand oCmd = new NpgsqlCommand("SELECT USER_ID, LOGIN_NAME FROM USER_MSTR WHERE LOGIN_NAME = @login AND (NOT @check OR PASSWORD = @pwd) AND (@id < 0 OR USER_ID = @id)", oCon);
                    oCmd.Parameters.AddWithValue("login", vsLoginName ?? "");
                    oCmd.Parameters.AddWithValue("pwd", vsPassword ?? "");
                    oCmd.Parameters.AddWithValue("check", vbCheckPassword);
                    oCmd.Parameters.AddWithValue("id", viUserId);
                    int iUserId;
                    string sLoginName;
                    using (NpgsqlDataReader oRdr = oCmd.ExecuteReader())
                    {
                        if (!oRdr.Read())
                        {
                            rsErr = "Invalid login name or password.";
                            return NucleusEnumerators.ReturnCode_Nucleus.FAILURE;
                        }
                        iUserId = oRdr.GetInt32(0);
                        sLoginName = oRdr.GetString(1);
                    }
                    string sToken = Guid.NewGuid().ToString("N");
                    oCmd = new NpgsqlCommand("INSERT INTO USER_SESSION (TOKEN, USER_ID, LOGIN_NAME, SERVER_ID, WORKSTATION_ID, WORKSTATION_NAME, LOGIN_ON, LAST_ACCESS_ON) VALUES (@token, @id, @login, @server, @wsid, @wsname, LOCALTIMESTAMP, LOCALTIMESTAMP)", oCon);
                    oCmd.Parameters.AddWithValue("token", sToken);
                    oCmd.Parameters.AddWithValue("id", iUserId);
                    oCmd.Parameters.AddWithValue("login", sLoginName);
                    oCmd.Parameters.AddWithValue("server", viServerId);
                    oCmd.Parameters.AddWithValue("wsid", vsWorkStationId ?? "");
                    oCmd.Parameters.AddWithValue("wsname", vsWorkStationName ?? "");
                    oCmd.ExecuteNonQuery();
                    rsToken = oTools.sToken = sToken;
                    rsLoginId = oTools.sLogin_ID = iUserId.ToString();
                    oTools.LoginName = sLoginName;
                    oTools.miLoginSessionExpired = 0;
                    return NucleusEnumerators.ReturnCode_Nucleus.SUCCESS;
                }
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
                using (NpgsqlConnection oCon = oTools.OpenConnection())
                {
                    NpgsqlCommand oCmd = new NpgsqlCommand("DELETE FROM USER_SESSION WHERE TOKEN = @token", oCon);
                    oCmd.Parameters.AddWithValue("token", vsToken ?? "");
                    if (oCmd.ExecuteNonQuery() == 0)
                    {
                        rsErr = "No session is open with this token.";
                        return NucleusEnumerators.ReturnCode_Nucleus.FAILURE;
                    }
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
                using (NpgsqlConnection oCon = oTools.OpenConnection())
                {
                    NpgsqlCommand oCmd = new NpgsqlCommand("SELECT S.LAST_ACCESS_ON + C.SESSION_TIMEOUT * INTERVAL '1 minute' FROM USER_SESSION S CROSS JOIN SYS_CONFIG C WHERE S.TOKEN = @token", oCon);
                    oCmd.Parameters.AddWithValue("token", oTools.sToken ?? "");
                    object oVal = oCmd.ExecuteScalar();
                    if (oVal == null)
                    {
                        rsErr = "No session is open with this token.";
                        return NucleusEnumerators.ReturnCode_Nucleus.FAILURE;
                    }
                    rdExpiryTime = (DateTime)oVal;
                }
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
