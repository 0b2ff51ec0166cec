//------------------------------------------------------------------------------
// Web Reference proxy for Giornate.asmx, in the form wsdl.exe generates for a Web Reference:
// SOAP 1.1, document/literal wrapped, namespace http://tempuri.org/, with the AuthHeader sent
// as a SOAP header. It holds only the methods the app calls.
//------------------------------------------------------------------------------

namespace AppContainer.WSGiornate {
    using System.Web.Services;
    using System.ComponentModel;
    using System.Web.Services.Protocols;
    using System;
    using System.Xml.Serialization;
    
    
    [System.Web.Services.WebServiceBindingAttribute(Name="GiornateSoap", Namespace="http://tempuri.org/")]
    public partial class Giornate : System.Web.Services.Protocols.SoapHttpClientProtocol {
        
        /// <summary>
        /// Holds the credentials for all four methods. Each call serializes whatever this holds at
        /// that moment into its SOAP header.
        /// </summary>
        private AuthHeader authHeaderValueField;
        
        /// <summary>
        /// Must be set before any call, because the same header goes with every operation of this
        /// proxy.
        /// </summary>
        public AuthHeader AuthHeaderValue {
            get {
                return this.authHeaderValueField;
            }
            set {
                this.authHeaderValueField = value;
            }
        }
        
        /// <summary>
        /// Blocks the caller until the reply arrives or Timeout expires. The DateTime goes out as
        /// xs:dateTime, and its Kind decides the suffix: Utc adds Z, Local adds the machine's
        /// offset, Unspecified adds none. So the same clock time can name different instants on the
        /// server.
        /// </summary>
        [System.Web.Services.Protocols.SoapHeaderAttribute("AuthHeaderValue")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://tempuri.org/RecuperaDatiGiornata", RequestNamespace="http://tempuri.org/", ResponseNamespace="http://tempuri.org/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public string RecuperaDatiGiornata(int autistaCodice, System.DateTime data) {
            object[] results = this.Invoke("RecuperaDatiGiornata", new object[] {
                        autistaCodice, data});
            // The single return element comes back as results[0]. An absent or nil element gives
            // null, which callers must allow for.
            return ((string)(results[0]));
        }
        
        /// <summary>
        /// Follows the same argument and date rules as RecuperaDatiGiornata; only the operation
        /// name differs.
        /// </summary>
        [System.Web.Services.Protocols.SoapHeaderAttribute("AuthHeaderValue")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://tempuri.org/GiornataApertaPrecedente", RequestNamespace="http://tempuri.org/", ResponseNamespace="http://tempuri.org/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public string GiornataApertaPrecedente(int autistaCodice, System.DateTime data) {
            object[] results = this.Invoke("GiornataApertaPrecedente", new object[] {
                        autistaCodice, data});
            return ((string)(results[0]));
        }
        
        /// <summary>
        /// Takes only an id, so no date conversion is involved.
        /// </summary>
        [System.Web.Services.Protocols.SoapHeaderAttribute("AuthHeaderValue")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://tempuri.org/GiornataDettaglio", RequestNamespace="http://tempuri.org/", ResponseNamespace="http://tempuri.org/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public string GiornataDettaglio(int idGiornata) {
            object[] results = this.Invoke("GiornataDettaglio", new object[] {
                        idGiornata});
            return ((string)(results[0]));
        }
        
        /// <summary>
        /// The JSON travels as an XML-escaped string, so its content is not checked here. Nothing
        /// is returned, so success means only that no exception was thrown.
        /// </summary>
        [System.Web.Services.Protocols.SoapHeaderAttribute("AuthHeaderValue")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://tempuri.org/SalvaDati_Giornata", RequestNamespace="http://tempuri.org/", ResponseNamespace="http://tempuri.org/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public void SalvaDati_Giornata(string json, int idUtente) {
            this.Invoke("SalvaDati_Giornata", new object[] {
                        json, idUtente});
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
