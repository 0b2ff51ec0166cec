// Stand-in for Android's network and location services as Xamarin binds them (Android.Net,
// Android.Locations), answering from the stand-in device's switches, and for the namespaces the app
// imports but uses nothing from (one placeholder each, so its using lines stay).
using System;
using Android.Emulatore;
using Android.OS;

namespace Android.Net
{
	public class NetworkInfo : Java.Lang.Object
	{
		public bool IsConnected { get { return true; } }
	}

	public class ConnectivityManager : Java.Lang.Object
	{
		/// <summary>Null while the device's network is off.</summary>
		public NetworkInfo ActiveNetworkInfo { get { return Telefono.Corrente.Rete ? new NetworkInfo() : null; } }
	}
}

namespace Android.Locations
{
	public enum Accuracy { Coarse = 2 }

	public enum Power { Medium = 2 }

	public enum Availability { }

	public class Criteria : Java.Lang.Object
	{
		public Accuracy Accuracy { get; set; }
		public Power PowerRequirement { get; set; }
	}

	public class Location : Java.Lang.Object
	{
		public double Latitude { get; set; }
		public double Longitude { get; set; }
	}

	public interface ILocationListener
	{
		void OnLocationChanged(Location location);
		void OnProviderDisabled(string provider);
		void OnProviderEnabled(string provider);
		void OnStatusChanged(string provider, Availability status, Bundle extras);
	}

	public class LocationManager : Java.Lang.Object
	{
		/// <summary>While location is off only "passive" is left, which every phone has.</summary>
		public string GetBestProvider(Criteria criteria, bool enabledOnly)
		{
			return Telefono.Corrente.Posizione ? Telefono.Fornitore : "passive";
		}

		/// <summary>Fixes, and the provider switched off and on, reach the listener on the given looper.</summary>
		public void RequestLocationUpdates(string provider, long minTime, float minDistance, ILocationListener listener, Looper looper)
		{
			Telefono.Corrente.Ascolta(listener);
		}

		public void RemoveUpdates(ILocationListener listener) { Telefono.Corrente.NonAscoltare(listener); }
	}
}

namespace Android.Media { internal class Segnaposto { } }

namespace Android.Util { internal class Segnaposto { } }

namespace Android.Provider { internal class Segnaposto { } }

namespace Android.Text { internal class Segnaposto { } }

namespace Android.Database { internal class Segnaposto { } }

namespace Android.Gestures { internal class Segnaposto { } }

namespace Java.Interop { internal class Segnaposto { } }
