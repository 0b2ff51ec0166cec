/*
 * Reads the running app version, and fetches the currently active version and its APK address from
 * the Versioni web service. LeggeVersioneApp returns the executing assembly version, and
 * RecuperaVersioneDaWS fills NuovaVersione and NuovoIndirizzoApk so callers can compare the two.
 * Errors in either method are logged and reported through GestioneLog.
 */
using System;
using Android.App;
using Android.Content;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Android.OS;
using Android.Graphics;
using Android.Media;
using Java.Lang;
using System.Reflection;
using Newtonsoft.Json;

namespace AppContainer {
	public class VersioneApp
	{
		public string NuovaVersione { get; set; }
		public string NuovoIndirizzoApk { get; set; }
		private GestioneLog GestLog
		{
			get { return m_GestLog; }
			set { m_GestLog = value; }
		}
		private GestioneLog m_GestLog = new GestioneLog();

		public string LeggeVersioneApp() {
			string retVal = "";
			AppGlobal.getInstance().WriteInfoLog("Start: VersioneApp.LeggeVersioneApp");
			try
			{
				retVal = Assembly.GetExecutingAssembly().GetName().Version.ToString();    //leggo la versione dell'app
			}
			catch (System.Exception ex)
			{
				AppGlobal.getInstance().WriteErrorLog("Errore: " + ex.Message);
				GestLog.InviaLog();
			}
			AppGlobal.getInstance().WriteInfoLog("End: VersioneApp.LeggeVersioneApp");
			return retVal;
		}

		public void RecuperaVersioneDaWS() {
			AppGlobal.getInstance().WriteInfoLog("Start: VersioneApp.RecuperaVersioneDaWS");
			try
			{
				string result = "";
				NuovaVersione = "";
				NuovoIndirizzoApk = "";

				AppContainer.WSVersioni.AuthHeader header = new AppContainer.WSVersioni.AuthHeader();
				header.Username = "YOUR_USERNAME";
				header.Password = "YOUR_PASSWORD";

				AppContainer.WSVersioni.Versioni ws = new AppContainer.WSVersioni.Versioni();
				string urlWS = Application.Context.Resources.GetString(Resource.String.URL_WebService) + "Versioni.asmx";
				ws.Url = urlWS;
				ws.AuthHeaderValue = header;
				result = ws.RecuperaVersioneAttiva();

				// The reply is split on the bar: A|B gives NuovaVersione A and NuovoIndirizzoApk
				// B. Without a bar, list[1] throws after NuovaVersione is already set, so only the
				// address stays empty.
				var list = result.Split('|');
				NuovaVersione = list[0];
				NuovoIndirizzoApk = list[1];
			}
			catch (System.Exception ex)
			{
				AppGlobal.getInstance().WriteErrorLog("Errore: " + ex.Message);
                GestLog.InviaLog();
			}
			AppGlobal.getInstance().WriteInfoLog("End: VersioneApp.RecuperaVersioneDaWS");
		}
	}
}
