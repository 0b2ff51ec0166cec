/*
 * Tests that the app reports GPS positions, errors and its version to the test server. Positions
 * and error reports land in banco.Dati, and the tests read them under the lock on that object.
 * Reports can arrive later than the command that causes them, so the tests poll with Banco.Attendi
 * until a value appears. Position records are reduced to user id and coordinates so they can be
 * compared as plain arrays.
 */
using System;
using System.Linq;
using AppContainer;
using Xunit;

namespace Tests
{
	public class SegnalazioniTest
	{
		/// <summary>
		/// Drops the timestamp, Item2, and keeps the user and both coordinates as decimals; the
		/// timestamp is checked separately where it matters.
		/// </summary>
		static decimal[] Posizione(Tuple<int, DateTime, decimal, decimal> p) { return new[] { p.Item1, p.Item3, p.Item4 }; }

		static decimal[][] Posizioni(Banco banco)
		{
			lock (banco.Dati)
				return banco.Dati.Posizioni.Select(Posizione).ToArray();
		}

		/// <summary>
		/// Polls until at least one error report exists and returns the newest one; Item1 is the
		/// user id and Item2 is the report text.
		/// </summary>
		static Tuple<int, string> Errore(Banco banco)
		{
			return Banco.Attendi(() =>
			{
				lock (banco.Dati)
					return banco.Dati.Errori.LastOrDefault();
			});
		}

		[Fact]
		public void LaPosizioneEISegnaliDelGpsArrivanoAlServerConLUtente()
		{
			using (Banco banco = new Banco())
			{
				banco.Entra("mrossi", "rossi");
				// The service asks for updates from a thread of its own.
				Assert.NotNull(Banco.Attendi(() => banco.Logcat().Contains("requestLocationUpdates") ? "" : null));
				banco.Fai("geo 45.4642 9.19", "location off", "location on");
				// Each signal adds one record for user 1: a fix sends its coordinates, location
				// off sends -2,-2 and location on sends -3,-3.
				Assert.Equal(new[] { new[] { 1, 45.4642m, 9.19m }, new[] { 1m, -2, -2 }, new[] { 1m, -3, -3 } }, Posizioni(banco));
				lock (banco.Dati)
					Assert.True(DateTime.Now - banco.Dati.Posizioni[0].Item2 < TimeSpan.FromMinutes(1));
			}
		}

		[Fact]
		public void ConLaPosizioneSpentaAllAvvioMandaMenoUnoUnaVoltaEPoiParte()
		{
			using (Banco banco = new Banco())
			{
				// Location is turned off before login, so the service starts without a provider.
				banco.Fai("location off");
				banco.Entra("mrossi", "rossi");
				Assert.NotNull(Banco.Attendi(() => Posizioni(banco).FirstOrDefault()));
				banco.Fai("location on");
				Assert.NotNull(Banco.Attendi(() =>
				{
					// The fix is sent again on each poll until one with latitude 41.9 is recorded,
					// since the service may not be listening yet.
					banco.Fai("geo 41.9 12.5");
					return Posizioni(banco).FirstOrDefault(p => p[1] == 41.9m);
				}));
				Assert.Equal(new[] { 1m, -1, -1 }, Posizioni(banco)[0]);
				// Exactly one -1,-1 record is expected, sent first, however long the wait above
				// takes.
				Assert.Single(Posizioni(banco), p => p[1] == -1);
			}
		}

		[Fact]
		public void UnErroreDaUnaSchermataArrivaAlServerConUtenteLogEDispositivo()
		{
			using (Banco banco = new Banco(Banco.OggiAperta))
			{
				banco.Entra("mrossi", "rossi");
				// The km value is beyond Int32 range, so saving throws and the screen shows the
				// generic error toast.
				string schermo = banco.Fai("tap chiudiGiornata", "tap btnTimePicker", "time 18:00", "type txtKmGiornata 99999999999", "tap btnConfermaGiornata");
				Assert.Contains("* toast: Errore generico. Riprovare l'operazione.", schermo);

				Tuple<int, string> errore = Errore(banco);
				Assert.Equal(1, errore.Item1);
				string[] righe = errore.Item2.Split('\n');
				Assert.Matches(@"^\d\d/\d\d/\d\d \d\d:\d\d - Errore generato da Utente: 1 - AutistaCodice: 101 - NomeCognome: Mario Rossi", righe[0]);
				// The second line carries app name, version and free memory, and then the log
				// section.
				Assert.Matches(@"^AppContainer\.AppContainer\|v1\.0\|memoria free \d+mb\|Ultime 300 righe:", righe[1]);
				Assert.Contains(righe, r => r.Contains("|Error|Errore: ") && r.Contains("Int32"));
				Assert.Contains("Ultimi 15000 caratteri dello stacktrace:", errore.Item2);
				Assert.Contains("I/ActivityManager: START Giornata", errore.Item2);
				// After being sent, the app's own log holds no Error line.
				Assert.DoesNotContain(AppGlobal.getInstance().ReadAllLog(false), r => r.Contains("|Error|"));
			}
		}

		[Fact]
		public void SenzaUtenteIlRapportoVaSottoLoZeroETieneGliUltimi15000CaratteriDelDispositivo()
		{
			using (Banco banco = new Banco())
			{
				// Three hundred failed logins with empty fields fill the device log well past
				// 15000 characters.
				for (int i = 0; i < 300; i++)
					banco.Fai("tap buttonAccedi");
				// Esegui runs the send on the phone side with nobody logged in, so the report's
				// user is 0.
				banco.Telefono.Esegui(() => new GestioneLog().InviaLog());

				Tuple<int, string> errore = Errore(banco);
				Assert.Equal(0, errore.Item1);
				Assert.StartsWith("AppContainer.AppContainer|v1.0|memoria free", errore.Item2);
				// 27 is the length of "caratteri dello stacktrace:", so the substring starts right
				// after that heading.
				string dispositivo = errore.Item2.Substring(errore.Item2.IndexOf("caratteri dello stacktrace:") + 27).TrimStart('\r', '\n');
				Assert.Equal(15000, dispositivo.Length);
				Assert.EndsWith("I/Toast: Utente e Password non validi.\n", dispositivo);
				Assert.True(banco.Logcat().Length > 15000);
			}
		}

		[Fact]
		public void LaVersioneDellAppEQuellaAttivaSulServer()
		{
			using (Banco banco = new Banco())
			{
				// Created inside the using block, so the test server is running when the version
				// is fetched.
				VersioneApp versione = new VersioneApp();
				Assert.Equal("1.0.0.0", versione.LeggeVersioneApp());
				versione.RecuperaVersioneDaWS();
				Assert.Equal("1.2", versione.NuovaVersione);
				Assert.Equal("http://localhost:8733/AppContainer/AppContainer.apk", versione.NuovoIndirizzoApk);

				lock (banco.Dati)
					banco.Dati.Radice["Versione"] = "1.3";
				// With version 1.3 the fetch gives an empty apk address and sends an error report
				// that reaches the server.
				versione.RecuperaVersioneDaWS();
				Assert.Equal("1.3", versione.NuovaVersione);
				Assert.Equal("", versione.NuovoIndirizzoApk);
				Assert.Contains("Errore: Index was outside the bounds of the array.", Errore(banco).Item2);
			}
		}
	}
}
