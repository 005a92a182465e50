/*
 * Holds the session and credential state that derived classes share, and exposes the web service
 * proxies for interop and certificate calls. Setting InteropHost points both proxies at the same
 * host. The FormatMessage overloads hand the current identity fields to BelnoRaFormattingHelper.
 * Construction subscribes a server certificate check on the process-wide ServicePointManager, and
 * Dispose removes it again.
 */
using System;
using System.Security.Cryptography;
using System.Web;
using System.Net;
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;
using AlnoLor.InteropService;
using AlnoLor.CertificateAuthority;

namespace AlnoLor
{
    public class PatientAccessBase : IDisposable
    {
        private string _hashedId;
        private Guid _ProductId;
        private string _externalUserName;
        private int _cdb;
        private string _username;
        private int _userInRoleId;
        private Guid _userInRoleGuid;
        private string _password;
        private string _SecurityKeys;
        private string _sessionId;
        /// <summary>
        /// Both proxies are created with the object and keep whatever Url they start with until
        /// InteropHost is assigned.
        /// </summary>
        private Interop _altatecInterop = new Interop();
        private CertificateService _altatecCertificate = new CertificateService();
        private string _altatecWebFramePort = "8092";
        /// <summary>
        /// Initialising this field does not run the InteropHost setter, so the proxy URLs are not
        /// built from "localhost".
        /// </summary>
        private string _interopHost = "localhost";
        private bool _autoLogon = false;

        /// <summary>
        /// Each instance adds one more subscription to the static, process-wide callback, so every
        /// instance should be disposed to remove its own.
        /// </summary>
        protected PatientAccessBase()
        {
            //system callback to validate server certs in the host client
            System.Net.ServicePointManager.ServerCertificateValidationCallback +=
             new System.Net.Security.RemoteCertificateValidationCallback(ValidateServerCertificate);
        }

        protected string SecurityKeys
        {
            get { return _SecurityKeys; }
            set { _SecurityKeys = value; }
        }

        protected bool AutoLoggedOn
        {
            get { return _autoLogon; }
            set { _autoLogon = value; }
        }

        protected string UserName
        {
            get { return _username; }
            set { _username = value; }
        }

        protected int UserInRoleId
        {
            get { return _userInRoleId; }
            set { _userInRoleId = value; }
        }

        protected Guid UserInRoleGuid
        {
            get { return _userInRoleGuid; }
            set { _userInRoleGuid = value; }
        }

        protected string Password
        {
            get { return _password; }
            set { _password = value; }
        }

        protected Guid ProductId
        {
            get { return _ProductId; }
            set { _ProductId = value; }
        }

        protected string SessionId
        {
            get { return _sessionId; }
            set { _sessionId = value; }
        }

        protected string externalUserName
        {
            get { return _externalUserName; }
            set { _externalUserName = value; }
        }

        protected int CDB
        {
            get { return _cdb; }
            set { _cdb = value; }
        }

        protected string InteropHost
        {
            get { return _interopHost; }

            set 
            { 
                _interopHost = value;
                altatecInteropUrl = "https://" + _interopHost + "/Altatec.InteropService/Interop.asmx";
                altatecCertificateUrl = "https://" + _interopHost + "/Altatec.CertificateAuthority/CertificateService.asmx";
            }
        }

        protected Interop altatecInterop
        {
            get { return _altatecInterop; }
        }

        protected string altatecInteropUrl
        {
            get { return _altatecInterop.Url; }
            set { _altatecInterop.Url = value; }
        }

        protected CertificateService altatecCertificate
        {
          get { return _altatecCertificate; }
        }

        protected string altatecCertificateUrl
        {
          get { return _altatecCertificate.Url; }
          set { _altatecCertificate.Url = value; }
        }

        protected int altatecWebFramePort
        {
            // The port is kept as text and parsed on every read, giving 8092.
            get { return int.Parse(_altatecWebFramePort); }
        }

        protected string hashedId
        {
            get { return _hashedId; }
            // The setter stores the result of MD5Helper.EvaluateMd5Hash rather than the assigned
            // value, so reading the property returns the hashed form.
            set { _hashedId = MD5Helper.EvaluateMd5Hash(value).ToString(); }
        }

        protected static bool ValidateServerCertificate(object sender,
                       X509Certificate certificate,
                       X509Chain chain,
                       SslPolicyErrors sslPolicyErrors)
        {
            // A certificate is accepted only when the SSL policy reports no errors at all, such as
            // a name mismatch or a broken chain.
            return sslPolicyErrors == SslPolicyErrors.None;
        }

        protected string FormatMessage(string method)
        {
          // The current CDB, externalUserName, ProductId, UserName and Password are read at call
          // time, so they must be set before a message is formatted; this overload passes no
          // formatter.
          return BelnoRaFormattingHelper.FormatMessage(CDB, externalUserName, method, null, ProductId, UserName, Password);
        }

        protected string FormatMessage(string method, PatientApiFormatter apiFormatter)
        {
            return BelnoRaFormattingHelper.FormatMessage(CDB, externalUserName, method, apiFormatter, ProductId, UserName, Password);
        }

        public void Dispose()
        {
            // The method is static, so this new delegate compares equal to one added in the
            // constructor, and removing it takes away one matching subscription.
            System.Net.ServicePointManager.ServerCertificateValidationCallback -=
             new System.Net.Security.RemoteCertificateValidationCallback(ValidateServerCertificate);
        }


    }
}
