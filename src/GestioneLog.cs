/*
 * Builds an error report and sends it to the Errori web service. InviaLog dumps the device logcat
 * buffer and keeps its tail, puts a line identifying the user stored under UtenteCorrente first,
 * adds the lines returned by AppGlobal.ReadAllLog, and posts the whole text with the user id.
 * getDateTimeStamp supplies the timestamp for the user line. Any failure along the way is only
 * written to the info log, so callers never see an exception.
 */
using System;
using System.Linq;
using System.Text;
using System.Collections.Generic;
using System.Runtime.Serialization.Json;
using System.Xml.Serialization;
using Android.App;
using Android.Content;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Android.OS;
using Android.Graphics;
using Android.Media;
using Java.Lang;
using Newtonsoft.Json;
using Android.Preferences;
using Android.Util;
using Android.Net;

namespace AppContainer {
public class GestioneLog
{
	
	public void InviaLog()
	{
		AppGlobal.getInstance().WriteInfoLog("Start: GestioneLog.InviaLog");
		System.Text.StringBuilder builder = new System.Text.StringBuilder();
		string stackTrace = "";
		int maxSendLen = 15000; // variabile per inviare gli ultimi 'n' caratteri dello stacktrace
		try
		{
			// recupero lo StackTrace dei log
			Java.Lang.Process logcatProcess = Java.Lang.Runtime.GetRuntime().Exec("logcat -d");
			// logcat -d prints the current buffer and exits, so reading until ReadLine returns
			// null ends once the dump is complete.
			Java.IO.BufferedReader reader = new Java.IO.BufferedReader(new Java.IO.InputStreamReader(logcatProcess.InputStream));
			string line;
			while ((line = reader.ReadLine()) != null) builder.Append(line + System.Environment.NewLine);
			reader.Close();
			logcatProcess.Destroy();
			stackTrace = builder.ToString();
			// The builder is cleared so it can be reused for the application log without carrying
			// the logcat text.
			builder.Clear();
            if (stackTrace.Length > maxSendLen)
            {
                // Keeps only the last maxSendLen characters: a 20000-character dump becomes
                // Substring(5000), which is the final 15000.
                stackTrace = stackTrace.Substring(stackTrace.Length - maxSendLen);
            }

			// recupero il log scritto tramite classe di gestione log
			ISharedPreferences sharedPreferences = PreferenceManager.GetDefaultSharedPreferences(Application.Context);
			string utenteData = "";
			utenteData = sharedPreferences.GetString("UtenteCorrente", "");
			int idUtente = 0;
			string nomeCognome = string.Empty;
			if (utenteData != "")
			{
				BOUtente utente = new BOUtente();
				utente = JsonConvert.DeserializeObject<BOUtente>(utenteData);				
				// A stored user without IdUtente makes Value throw, which ends in the catch with
				// nothing sent; with no stored user the id stays 0 and the user line stays empty.
				idUtente = utente.IdUtente.Value;
				nomeCognome = string.Format("{0} - Errore generato da Utente: {1} - AutistaCodice: {2} - NomeCognome: {3} {4}\r\n",
					getDateTimeStamp(), idUtente, utente.AutistaCodice.ToString(), utente.Nome ?? string.Empty, utente.Cognome ?? string.Empty);
			}
			string log = string.Empty;
			List<string> listaLogRead = AppGlobal.getInstance().ReadAllLog(true);
			foreach (string currentString in listaLogRead)
			{
				builder.Append(currentString + System.Environment.NewLine);
			}
			log = builder.ToString();

			// comunico l'Anomalia dell'errore
			if (stackTrace.Trim().Length > 0)
				stackTrace = nomeCognome + log + string.Format("\r\nUltimi {0} caratteri dello stacktrace:\r\n{1}", maxSendLen.ToString(), stackTrace);
			else
				stackTrace = nomeCognome + log;

			AppContainer.WSErrori.AuthHeader header = new AppContainer.WSErrori.AuthHeader();
			header.Username = "YOUR_USERNAME";
			header.Password = "YOUR_PASSWORD";

			AppContainer.WSErrori.Errori ws = new AppContainer.WSErrori.Errori();
			string urlWS = Application.Context.Resources.GetString(Resource.String.URL_WebService) + "Errori.asmx";
			ws.Url = urlWS;
			ws.AuthHeaderValue = header;
			// The upload is started asynchronously and its outcome is not awaited here.
			ws.CaricaErroreAsync(stackTrace, idUtente);
		}
		catch (System.Exception ex)
		{
			AppGlobal.getInstance().WriteInfoLog("GestioneLog.InviaLog - Errore: " + ex.Message);
		}

		AppGlobal.getInstance().WriteInfoLog("End: GestioneLog.InviaLog");
	}

	static string getDateTimeStamp()
	{
		Java.Util.Date date = Java.Util.Calendar.Instance.Time;
		return Java.Text.DateFormat.GetDateTimeInstance(Java.Text.DateFormat.Short, Java.Text.DateFormat.Short, Java.Util.Locale.Italy).Format(date) ?? string.Empty;
	}
}
}
