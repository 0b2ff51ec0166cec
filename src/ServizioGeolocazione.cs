/*
 * Runs as an Android service that reports the device position to the Localizzazione web service. A
 * start command launches DoWork, which on a worker thread keeps calling AvviaLocation until a
 * location provider is registered. From then on the platform calls OnLocationChanged, which
 * forwards each fix to InviaCoordinate together with the id of the user stored under
 * UtenteCorrente. Provider events and the first failed start are reported as negative sentinel
 * coordinates. OnDestroy unregisters the listener, and ServizioGeoBinder hands bound clients the
 * service instance.
 */
using System;
using Android.App;
using Android.Content;
using Android.Locations;
using Android.OS;
using Java.Interop;
using Android.Runtime;
using Java.Lang;
using Android.Preferences;
using Newtonsoft.Json;

namespace AppContainer
{

	[Service, IntentFilter(new string[] { "AppContainer.ServizioGeolocazione" })]
	public class ServizioGeolocazione : Service, ILocationListener
	{
		ServizioGeoBinder binder;
		LocationManager locMgr;
		decimal lat;
		decimal lon;

		#region publiche

		public GestioneLog GestLog
		{
			get { return m_GestLog; }
			set { m_GestLog = value; }
		}

		public override Android.App.StartCommandResult OnStartCommand(Android.Content.Intent intent, Android.App.StartCommandFlags flags, int startId)
		{
			AppGlobal.getInstance().WriteInfoLog("Start: ServizioGeolocazione");

			DoWork();

			// NotSticky means the system does not restart the service on its own if it kills it;
			// only a new start command runs DoWork again.
			return StartCommandResult.NotSticky;
		}

		public override void OnDestroy()
		{
			base.OnDestroy();
			// The location manager stops delivering updates to the destroyed service.
			if (locMgr != null)
			{
				locMgr.RemoveUpdates(this);
			}
			AppGlobal.getInstance().WriteInfoLog("Stop: ServizioGeolocazione");
		}

		public void DoWork()
		{
			AppGlobal.getInstance().WriteInfoLog("Start: ServizioGeolocazione.DoWork");

			new System.Threading.Thread(new System.Threading.ThreadStart(() =>
			{
				try
				{
					bool retVal = true;
					retVal = AvviaLocation();
					if (!retVal) { InviaCoordinate(-1, -1); } // invia coordinate a -1 per segnalare dall'app che la gpl del device è disattiva
					// After the single -1 report, the loop retries AvviaLocation with no pause
					// until a provider other than passive is enabled.
					while (!retVal)
					{
						retVal = AvviaLocation();
					}
				}
				catch (System.Exception ex)
				{
					AppGlobal.getInstance().WriteErrorLog("Errore: " + ex.Message);
					GestLog.InviaLog();
				}
			})).Start();
			AppGlobal.getInstance().WriteInfoLog("End: ServizioGeolocazione.DoWork");
		}
		private bool AvviaLocation()
		{
			AppGlobal.getInstance().WriteInfoLog("Start: ServizioGeolocazione.AvviaLocation");
			bool retVal = false;
			locMgr = GetSystemService("location") as LocationManager;
			Criteria criteria = new Criteria();
			criteria.Accuracy = Accuracy.Coarse;
			criteria.PowerRequirement = Power.Medium;
			string locationProvider = "";
			locationProvider = locMgr.GetBestProvider(criteria, true);
			// A null result means no enabled provider matches the criteria; the passive provider
			// is rejected because it only delivers fixes that other apps request.
			if (locationProvider != null && locationProvider != "passive")
			{
				// Updates come at most every Intervallo milliseconds with no minimum distance, and
				// they are delivered on the main looper because the calling worker thread has no
				// looper of its own.
				locMgr.RequestLocationUpdates(locationProvider, Intervallo, 0, this, ApplicationContext.MainLooper);
				retVal = true;
			}
			else
			{
				AppGlobal.getInstance().WriteInfoLog("Location providers non abilitato");
			}
			AppGlobal.getInstance().WriteInfoLog("End: ServizioGeolocazione.AvviaLocation");
			return retVal;
		}

		#region Eventi Locazione

		public void OnLocationChanged(Location location)
		{
			AppGlobal.getInstance().WriteInfoLog("Start: ServizioGeolocazione.OnLocationChanged");
			try
			{
				lat = Convert.ToDecimal(location.Latitude);
				lon = Convert.ToDecimal(location.Longitude);
				InviaCoordinate(lat, lon);
			}
			catch (System.Exception ex)
			{
				AppGlobal.getInstance().WriteErrorLog("Errore: " + ex.Message);
				GestLog.InviaLog();
			}
			AppGlobal.getInstance().WriteInfoLog("End: ServizioGeolocazione.OnLocationChanged");
		}

		public void InviaCoordinate(decimal lat, decimal lon)
		{
			AppGlobal.getInstance().WriteInfoLog("Start: ServizioGeolocazione.InviaCoordinate");
			try
			{
				ISharedPreferences sharedPreferences = PreferenceManager.GetDefaultSharedPreferences(Application.Context);

				string utenteData = "";
				utenteData = sharedPreferences.GetString("UtenteCorrente", "");
				int idUtente = 0;
				if (utenteData != "")
				{
					BOUtente utente = new BOUtente();
					utente = JsonConvert.DeserializeObject<BOUtente>(utenteData);
					// Without a stored user the coordinates are sent with id 0; a stored user
					// lacking IdUtente throws, and nothing is sent.
					idUtente = utente.IdUtente.Value;
				}
				DateTime data = DateTime.Now;

				AppContainer.WSLocalizzazione.AuthHeader header = new AppContainer.WSLocalizzazione.AuthHeader();
				header.Username = "YOUR_USERNAME";
				header.Password = "YOUR_PASSWORD";

				AppContainer.WSLocalizzazione.Localizzazione ws = new AppContainer.WSLocalizzazione.Localizzazione();
				string urlWS = Application.Context.Resources.GetString(Resource.String.URL_WebService) + "Localizzazione.asmx";
				ws.Url = urlWS;
				ws.AuthHeaderValue = header;
				ws.CaricaCordinateGeografiche(idUtente,data,lat,lon);
			}
			catch (System.Exception ex)
			{
				AppGlobal.getInstance().WriteErrorLog("Errore: " + ex.Message);
				GestLog.InviaLog();
			}
			AppGlobal.getInstance().WriteInfoLog("End: ServizioGeolocazione.InviaCoordinate");
		}

		public void OnProviderDisabled(string provider)
		{
			// Sentinel values: -2,-2 marks a provider being disabled, -3,-3 in OnProviderEnabled
			// marks one being enabled, and -1,-1 from DoWork marks that no provider was available
			// at start.
			InviaCoordinate(-2, -2);
		}

		public void OnProviderEnabled(string provider)
		{
			InviaCoordinate(-3, -3);
		}

		public void OnStatusChanged(string provider, Availability status, Bundle extras)
		{
		}

		#endregion

		public override IBinder OnBind(Intent intent)
		{
			// Each bind creates a new binder that wraps this instance.
			binder = new ServizioGeoBinder(this);
			return binder;
		}

		#endregion

		#region privati
		// Used as the minimum time between location updates in AvviaLocation.
		long Intervallo = (1000 * 60) * 5;  //  (1000ms * 60s) * 5
		private GestioneLog m_GestLog = new GestioneLog();

		#endregion

	}

	public class ServizioGeoBinder : Binder
	{
		private ServizioGeolocazione service;
		public ServizioGeoBinder(ServizioGeolocazione service)
		{
			this.service = service;
		}
		public ServizioGeolocazione GetServizioGeo() { return service; }
	}
}
