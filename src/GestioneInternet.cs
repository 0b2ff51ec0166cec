/*
 * Checks whether the device has a usable network connection by asking the Android
 * ConnectivityManager for the active network, and logs the start, the end and any error through
 * AppGlobal.
 */
using System;
using System.Runtime.Serialization.Json;
using Android.App;
using Android.Content;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Android.OS;
using Android.Graphics;
using Android.Media;
using Android.Net;
using Java.Lang;
using Newtonsoft.Json;

namespace AppContainer {
	class GestioneInternet {
		public GestioneLog GestLog
		{
			get { return m_GestLog; }
			set { m_GestLog = value; }
		}
		GestioneLog m_GestLog = new GestioneLog();

		public bool ConnessioneInternetAttiva()
		{
			bool retVal = false;
			AppGlobal.getInstance().WriteInfoLog("Start: GestioneInternet.ConnessioneInternetAttiva");
			try
			{
				ConnectivityManager cm = (ConnectivityManager)Application.Context.GetSystemService(Context.ConnectivityService);
				NetworkInfo activeNetwork = cm.ActiveNetworkInfo;
				// True only when an active network exists and reports itself connected;
				// InternetAttivo adds no condition because it returns true unconditionally.
				if (activeNetwork != null && activeNetwork.IsConnected && InternetAttivo()) { retVal = true; }
			}
			catch (System.Exception ex)
			{
				// Any exception leaves retVal false, so an error reads as no connection.
				AppGlobal.getInstance().WriteErrorLog("Errore: " + ex.Message);
			}
			AppGlobal.getInstance().WriteInfoLog("End: GestioneInternet.ConnessioneInternetAttiva");
			return retVal;
		}

		public static bool InternetAttivo()
		{
			return true;
		}
	}
}
