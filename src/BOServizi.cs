/*
 * Fetches today's services, with their stops, for the logged-in driver from a SOAP web service and
 * turns the JSON reply into BOServizio objects. The driver code comes from the user JSON stored
 * under UtenteCorrente in the default shared preferences. The endpoint and timeout come from
 * string resources. The call is synchronous and lets any network or parse exception reach the
 * caller, which runs it off the UI thread.
 */
using System;
using System.Collections.Generic;
using System.Text;

using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;

using Android.Preferences;
using AndroidHUD;

using Newtonsoft.Json;

using AppContainer.WSServizi;

namespace AppContainer
{
    public class BOServizi
    {
        public BOServizi()
        {
        }

        /// <summary>
        /// Returns an empty list when the service answers with an empty string. With no stored
        /// user, the request carries driver code 0.
        /// </summary>
        public static List<BOServizio> RecuperaServiziTappe() 
        {
            List<BOServizio> ServiziTappe = new List<BOServizio>();
            
            AppGlobal.getInstance().WriteInfoLog("Start: BOServizi.RecuperaServiziTappe");

            ISharedPreferences prefs = PreferenceManager.GetDefaultSharedPreferences(Application.Context);
            string StringaUtenteCorrente = "";
            StringaUtenteCorrente = prefs.GetString("UtenteCorrente", ""); 

            int intAutistaCodice = 0;
            if (StringaUtenteCorrente != "")
            {
                BOUtente utenteCorrente = new BOUtente();
                utenteCorrente = JsonConvert.DeserializeObject<BOUtente>(StringaUtenteCorrente);
                intAutistaCodice = utenteCorrente.AutistaCodice;
            }

            // Today's local date with a zero time of day.
            DateTime dtDataServizio = new DateTime(System.DateTime.Now.Year, System.DateTime.Now.Month, System.DateTime.Now.Day);   

            AuthHeader WSServizi_Header = new AuthHeader();
            WSServizi_Header.Username = "<username>";
            WSServizi_Header.Password = "<password>";
            
            Servizi WSAppContainer = new Servizi();
            string UrlWSAppContainer;
            // The resource is used as a plain prefix, so it must end with a path separator for the
            // address to point at Servizi.asmx.
            UrlWSAppContainer = Application.Context.Resources.GetString(Resource.String.URL_WebService) + "Servizi.asmx";

            // TimeOut_WebService is parsed as an integer; a non-numeric resource throws FormatException
            // here.
            WSAppContainer.Timeout = System.Convert.ToInt32(Application.Context.Resources.GetString(Resource.String.TimeOut_WebService));
            WSAppContainer.Url = UrlWSAppContainer;
            WSAppContainer.AuthHeaderValue = WSServizi_Header;
             
            string strJsonServizi = "";
            
            strJsonServizi = WSAppContainer.RecuperaServiziTappe(intAutistaCodice, dtDataServizio);

            if (strJsonServizi != "")
            {
                ServiziTappe = JsonConvert.DeserializeObject<List<BOServizio>>(strJsonServizi);
            }

            AppGlobal.getInstance().WriteInfoLog("End: BOServizi.RecuperaServiziTappe");

            return ServiziTappe;
        }
    }
}
