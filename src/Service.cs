/*
 * SOAP client with two calls, one sending a version string and returning a flag, one fetching a
 * file's bytes by name; both carry the credential header.
 */
using System.Web.Services;
using System.Web.Services.Protocols;

namespace Loader.Service
{
    [WebServiceBinding(Namespace = "http://tempuri.org/")]
    public class Service : SoapHttpClientProtocol
    {
        /// <summary>
        /// Each call reads this field by name for its outgoing header, so assign it before calling.
        /// </summary>
        public CredentialSoapHeader CredentialSoapHeaderValue;

        [SoapHeader("CredentialSoapHeaderValue")]
        [SoapDocumentMethod("http://tempuri.org/CheckForUpdate")]
        public bool CheckForUpdate(string version)
        {
            return (bool)Invoke("CheckForUpdate", new object[] { version })[0];
        }

        [SoapHeader("CredentialSoapHeaderValue")]
        [SoapDocumentMethod("http://tempuri.org/GetFile")]
        public byte[] GetFile(string fileName)
        {
            return (byte[])Invoke("GetFile", new object[] { fileName })[0];
        }
    }

    public class CredentialSoapHeader : SoapHeader
    {
        public string UserName;
        public string PassWord;
    }
}
