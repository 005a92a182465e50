using System;
using System.Web.Services;
using System.Web.Services.Protocols;
using System.Web.Services.Description;

namespace AlnoLor.InteropService
{
    /// <summary>
    /// SOAP client proxy of the clinical system's service Interop.asmx
    /// </summary>
    [WebServiceBinding(Name = "InteropSoap", Namespace = "http://tempuri.org/")]
    public class Interop : SoapHttpClientProtocol
    {
        [SoapDocumentMethod("http://tempuri.org/Execute", RequestNamespace = "http://tempuri.org/", ResponseNamespace = "http://tempuri.org/", Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public string Execute(string payload)
        {
            object[] results = Invoke("Execute", new object[] { payload });
            return (string)results[0];
        }
    }
}

namespace AlnoLor.CertificateAuthority
{
    /// <summary>
    /// SOAP client proxy of the clinical system's service CertificateService.asmx
    /// </summary>
    [WebServiceBinding(Name = "CertificateServiceSoap", Namespace = "http://tempuri.org/")]
    public class CertificateService : SoapHttpClientProtocol
    {
    }
}
