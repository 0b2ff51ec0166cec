//------------------------------------------------------------------------------
// Web Reference proxy for Errori.asmx, in the form wsdl.exe generates for a Web Reference:
// SOAP 1.1, document/literal wrapped, namespace http://tempuri.org/, with the AuthHeader sent
// as a SOAP header. It holds only the methods the app calls.
//------------------------------------------------------------------------------

namespace AppContainer.WSErrori {
    using System.Web.Services;
    using System.ComponentModel;
    using System.Web.Services.Protocols;
    using System;
    using System.Xml.Serialization;
    
    
    [System.Web.Services.WebServiceBindingAttribute(Name="ErroriSoap", Namespace="http://tempuri.org/")]
    public partial class Errori : System.Web.Services.Protocols.SoapHttpClientProtocol {
        
        /// <summary>
        /// Backs AuthHeaderValue and stays null until the caller sets it.
        /// </summary>
        private AuthHeader authHeaderValueField;
        
        /// <summary>
        /// Built on the first async call and reused for every later one.
        /// </summary>
        private System.Threading.SendOrPostCallback CaricaErroreOperationCompleted;
        
        /// <summary>
        /// Raised once for each CaricaErroreAsync call, when the reply or the failure arrives. With
        /// no handler attached, the outcome is dropped.
        /// </summary>
        public event CaricaErroreCompletedEventHandler CaricaErroreCompleted;
        
        /// <summary>
        /// Every method marked SoapHeader("AuthHeaderValue") reads this property at call time and
        /// sends it as the AuthHeader SOAP header. It must therefore be set before calling, and a
        /// later change affects only later calls.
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
        /// The name given to Invoke and the order of the object array must match this method's name
        /// and parameters: the base class finds the SOAP mapping by name and writes the values in
        /// order. The call blocks until the server answers or Timeout expires. A SOAP fault arrives
        /// as SoapException and a network failure as WebException.
        /// </summary>
        [System.Web.Services.Protocols.SoapHeaderAttribute("AuthHeaderValue")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://tempuri.org/CaricaErrore", RequestNamespace="http://tempuri.org/", ResponseNamespace="http://tempuri.org/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public void CaricaErrore(string testo, int idUtente) {
            this.Invoke("CaricaErrore", new object[] {
                        testo, idUtente});
        }
        
        public void CaricaErroreAsync(string testo, int idUtente) {
            this.CaricaErroreAsync(testo, idUtente, null);
        }
        
        /// <summary>
        /// Returns at once while the call runs in the background. Completion comes through
        /// CaricaErroreCompleted, posted to the synchronization context that was current when this
        /// method ran.
        /// </summary>
        public void CaricaErroreAsync(string testo, int idUtente, object userState) {
            if ((this.CaricaErroreOperationCompleted == null)) {
                this.CaricaErroreOperationCompleted = new System.Threading.SendOrPostCallback(this.OnCaricaErroreOperationCompleted);
            }
            this.InvokeAsync("CaricaErrore", new object[] {
                        testo, idUtente}, this.CaricaErroreOperationCompleted, userState);
        }
        
        private void OnCaricaErroreOperationCompleted(object arg) {
            if ((this.CaricaErroreCompleted != null)) {
                // There is no result to copy, so only the error, the cancel flag and userState are
                // passed on. A failed call reaches the handler in Error instead of being thrown.
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.CaricaErroreCompleted(this, new System.ComponentModel.AsyncCompletedEventArgs(invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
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
    
    public delegate void CaricaErroreCompletedEventHandler(object sender, System.ComponentModel.AsyncCompletedEventArgs e);
}
