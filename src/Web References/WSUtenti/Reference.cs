//------------------------------------------------------------------------------
// Web Reference proxy for Utenti.asmx, in the form wsdl.exe generates for a Web Reference:
// SOAP 1.1, document/literal wrapped, namespace http://tempuri.org/, with the AuthHeader sent
// as a SOAP header. It holds only the methods the app calls.
//------------------------------------------------------------------------------

namespace AppContainer.WSUtenti {
    using System.Web.Services;
    using System.ComponentModel;
    using System.Web.Services.Protocols;
    using System;
    using System.Xml.Serialization;
    
    
    [System.Web.Services.WebServiceBindingAttribute(Name="UtentiSoap", Namespace="http://tempuri.org/")]
    public partial class Utenti : System.Web.Services.Protocols.SoapHttpClientProtocol {
        
        /// <summary>
        /// The header credentials are sent even with VerificaCredenziali, whose own argument is a
        /// separate string.
        /// </summary>
        private AuthHeader authHeaderValueField;
        
        public AuthHeader AuthHeaderValue {
            get {
                return this.authHeaderValueField;
            }
            set {
                this.authHeaderValueField = value;
            }
        }
        
        /// <summary>
        /// Takes one string and returns one string over a blocking call. A SOAP fault surfaces as
        /// SoapException, not as a return value.
        /// </summary>
        [System.Web.Services.Protocols.SoapHeaderAttribute("AuthHeaderValue")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://tempuri.org/VerificaCredenziali", RequestNamespace="http://tempuri.org/", ResponseNamespace="http://tempuri.org/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public string VerificaCredenziali(string credenziali) {
            object[] results = this.Invoke("VerificaCredenziali", new object[] {
                        credenziali});
            // results[0] is null if the reply has no return element.
            return ((string)(results[0]));
        }
    }
    
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://tempuri.org/")]
    [System.Xml.Serialization.XmlRootAttribute(Namespace="http://tempuri.org/", IsNullable=false)]
    public partial class AuthHeader : System.Web.Services.Protocols.SoapHeader {
        
        private string usernameField;
        
        private string passwordField;
        
        public string Username {
            get {
                return this.usernameField;
            }
            set {
                this.usernameField = value;
            }
        }
        
        public string Password {
            get {
                return this.passwordField;
            }
            set {
                this.passwordField = value;
            }
        }
    }
}
