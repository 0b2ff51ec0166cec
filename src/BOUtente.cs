/*
 * Holds the current user's data, which GestioneLog, ServizioGeolocazione and the notes screen
 * rebuild from the JSON stored under the UtenteCorrente preference.
 */
using System.Runtime.Serialization.Json;
using Android.App;
using Android.Content;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Android.OS;
using Android.Graphics;
using Android.Media;
using Java.Lang;

namespace AppContainer {
	class BOUtente {
		public int? IdUtente { get; set; }
		public string Cognome { get; set; }
		public string Nome { get; set; }
		public bool AutistaAziendale { get; set; }
		public int AutistaCodice { get; set; }
	}
}
