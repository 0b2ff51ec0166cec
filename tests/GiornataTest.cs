/*
 * Tests for opening and closing a working day, driven through the Banco test bench. Each test
 * builds a Banco, optionally passing a function that edits the starting data. It then logs in with
 * Entra and sends Fai commands such as tap, type, time or answer. Each command returns a text dump
 * of the screen, and the tests assert on that dump. Each test then reads banco.Dati under its lock
 * to check what was stored. Several tests stop and restart the server to check that failures leave
 * the app usable.
 */
using System;
using System.Linq;
using Newtonsoft.Json.Linq;
using Xunit;

namespace Tests
{
	public class GiornataTest
	{
		/// <summary>
		/// Formatted like the screen text and computed once when the class loads, so a run that
		/// crosses midnight compares against the earlier day.
		/// </summary>
		static readonly string oggi = DateTime.Today.ToString("dd/MM/yyyy");

		/// <summary>
		/// Single throws when no day, or more than one day, has the id, which fails the test at the
		/// lookup itself. The lock is taken on the same object the server-side data lives in, so
		/// the read never overlaps a change.
		/// </summary>
		static JObject Giornata(Banco banco, int id)
		{
			lock (banco.Dati)
				return banco.Dati.Giornate.Single(g => (int)g["IdGiornata"] == id);
		}

		[Fact]
		public void AprireLaGiornata()
		{
			// Removing the first day leaves no earlier day open, so Apri goes straight to the
			// opening form instead of asking about a previous day.
			using (Banco banco = new Banco(dati => dati["Giornate"][0].Remove()))
			{
				string home = banco.Entra("mrossi", "rossi");
				// The trailing newline marks the button as enabled, because disabled buttons end
				// with " [disabled]" instead.
				Assert.Contains("apriGiornata Button \"Apri giornata\"\n", home);
				Assert.Contains("elencaServizi Button \"Elenco servizi\" [disabled]", home);
				Assert.Contains("chiudiGiornata Button \"Chiudi giornata\" [disabled]", home);
				Assert.DoesNotContain("testoApriGiornata", home);

				string apertura = banco.Fai("tap apriGiornata");
				Assert.Contains("lblMainTitle TextView \"Apertura Giornata\"", apertura);
				// Opening today shows no date picker and no litres field; only closing an earlier
				// day has them.
				Assert.DoesNotContain("btnDatePicker", apertura);
				Assert.DoesNotContain("txtLitri", apertura);
				Assert.Contains("* toast: Indicare i Km", banco.Fai("tap btnConfermaGiornata"));

				// With the first day removed, the new day is expected under IdGiornata 3, and its
				// start is today at 07:05 with 120400 km.
				home = banco.Fai("tap btnTimePicker", "time 7:05", "type txtKmGiornata 120400", "tap btnConfermaGiornata");
				Assert.Contains("testoApriGiornata TextView \"Apertura giornata: " + oggi + " 07:05 /  Km: 120400\"", home);
				Assert.DoesNotContain("apriGiornata Button", home);
				Assert.Contains("elencaServizi Button \"Elenco servizi\"\n", home);
				Assert.Contains("chiudiGiornata Button \"Chiudi giornata\"\n", home);
				JObject giornata = Giornata(banco, 3);
				Assert.Equal(DateTime.Today.AddHours(7).AddMinutes(5), (DateTime)giornata["Inizio_Ora"]);
				Assert.Equal(120400, (int)giornata["Inizio_Km"]);
			}
		}

		[Fact]
		public void ChiudereLaGiornataDiOggi()
		{
			// OggiAperta supplies a day opened today at 07:00 with 120000 km, as the home text
			// checked below shows.
			using (Banco banco = new Banco(Banco.OggiAperta))
			{
				banco.Entra("mrossi", "rossi");
				string chiusura = banco.Fai("tap chiudiGiornata");
				Assert.Contains("lblMainTitle TextView \"Chiusura Giornata\"", chiusura);
				Assert.Contains("txtLitri EditText", chiusura);
				Assert.DoesNotContain("btnDatePicker", chiusura);

				// Closing needs a time, km and litres. The saved end is today at 17:30 with 120250
				// km and 35 litres.
				string home = banco.Fai("tap btnTimePicker", "time 17:30", "type txtKmGiornata 120250", "type txtLitri 35", "tap btnConfermaGiornata");
				Assert.Contains("testoApriGiornata TextView \"Apertura giornata: " + oggi + " 07:00 /  Km: 120000\"", home);
				Assert.Contains("testoChiudiGiornata TextView \"Chiusura giornata: " + oggi + " 17:30 /  Km: 120250 /  Litri riforniti: 35\"", home);
				Assert.DoesNotContain("chiudiGiornata Button", home);
				Assert.Contains("elencaServizi Button \"Elenco servizi\"\n", home);
				JObject giornata = Giornata(banco, 2);
				Assert.Equal(DateTime.Today.AddHours(17).AddMinutes(30), (DateTime)giornata["Fine_Ora"]);
				Assert.Equal(120250, (int)giornata["Fine_Km"]);
				Assert.Equal(35, (int)giornata["Fine_LitriRiforniti"]);
			}
		}

		[Fact]
		public void LaChiusuraVuoleOraEKmOltreLApertura()
		{
			using (Banco banco = new Banco(Banco.OggiAperta))
			{
				banco.Entra("mrossi", "rossi");
				// Time and km equal to the opening values are both refused. The two messages are
				// checked as one toast, joined with no separator.
				string rifiuto = banco.Fai("tap chiudiGiornata", "tap btnTimePicker", "time 7:00", "type txtKmGiornata 120000", "tap btnConfermaGiornata");
				Assert.Contains("* toast: L'orario indicato è minore/uguale a quello di apertura giornata"
					+ "I km indicati sono minori/uguali a quelli di apertura giornata", rifiuto);
				// Typing with no value clears the km field, so a valid time alone still gets the
				// km warning.
				Assert.Contains("* toast: Indicare i Km", banco.Fai("tap btnTimePicker", "time 7:01", "type txtKmGiornata", "tap btnConfermaGiornata"));
				Assert.Contains("== Giornata ==", banco.Fai("screen"));
				// After both refusals the app is still on the day screen and nothing was saved, so
				// the end time stays null.
				Assert.Equal(JTokenType.Null, Giornata(banco, 2)["Fine_Ora"].Type);
			}
		}

		[Fact]
		public void ChiudereUnaGiornataPrecedenteLasciataAperta()
		{
			// The default data holds an earlier day left open, so Apri first asks whether to close
			// it.
			using (Banco banco = new Banco())
			{
				banco.Entra("mrossi", "rossi");
				string avviso = banco.Fai("tap apriGiornata");
				Assert.Contains("[dialog Attenzione!: Esiste una giornata precedente non chiusa. / Si desidera gestire e chiudere la giornata precedente? | buttons: No, Si]", avviso);
				// Answering No skips the earlier day and opens today's opening form.
				Assert.Contains("lblMainTitle TextView \"Apertura Giornata\"", banco.Fai("answer No"));

				// Answering Si shows the closing form for the earlier day, with its date picker,
				// because its end may fall on another date.
				string chiusura = banco.Fai("back", "tap apriGiornata", "answer Si");
				Assert.Contains("Chiusura Giornata / Aperta il 01/12/2026 07:30:00 / km inizio 120000 / --------- / Dati di chiusura", chiusura);
				Assert.Contains("btnDatePicker Button", chiusura);

				string home = banco.Fai("tap btnDatePicker", "date 02/12/2026", "tap btnTimePicker", "time 18:30",
					"type txtKmGiornata 120350", "type txtLitri 40", "tap btnConfermaGiornata");
				Assert.Contains("== Home ==", home);
				// The earlier day is id 1, and its end is saved with the picked date rather than
				// today.
				JObject giornata = Giornata(banco, 1);
				Assert.Equal(new DateTime(2026, 12, 2, 18, 30, 0), (DateTime)giornata["Fine_Ora"]);
				Assert.Equal(120350, (int)giornata["Fine_Km"]);
				Assert.Equal(40, (int)giornata["Fine_LitriRiforniti"]);
				// Once the earlier day is closed, Apri no longer asks and goes straight to the
				// opening form.
				Assert.Contains("lblMainTitle TextView \"Apertura Giornata\"", banco.Fai("tap apriGiornata"));
			}
		}

		[Fact]
		public void SenzaServerLaHomeNascondeIPulsantiEPoiRicaricaAlRitorno()
		{
			using (Banco banco = new Banco())
			{
				// ricorda keeps the login, so Accendi relaunches straight into the home screen,
				// which then fails to load while the server is down.
				banco.Entra("mrossi", "rossi", ricorda: true);
				banco.FermaServer();
				string giu = banco.Accendi();
				Assert.Contains("[AndHUD toast: La connessione internet ha restituito un errore. Premere il tasto back per continuare.]", giu);
				Assert.DoesNotContain("apriGiornata", giu);

				banco.AvviaServer();
				Assert.Contains("apriGiornata Button \"Apri giornata\"", banco.Fai("back"));
				// Back reloads the existing home instead of stacking a second Home on the activity
				// stack.
				Assert.Single(banco.Telefono.Pila.OfType<AppContainer.Home>());
			}
		}

		[Fact]
		public void UnaChiamataFallitaNellAperturaAvvisaSenzaChiudereLApp()
		{
			// Three failing points are checked: the previous-day check on Apri, the Si answer, and
			// the final confirm. Each must show this warning without closing the app.
			const string avviso = "AndHUD toast: La connessione internet ha restituito un errore.";
			using (Banco banco = new Banco())
			{
				banco.Entra("mrossi", "rossi");
				banco.FermaServer();
				string giu = banco.Fai("tap apriGiornata");
				Assert.Contains(avviso, giu);
				Assert.Contains("== Home ==", giu);

				banco.AvviaServer();
				banco.Fai("tap apriGiornata");
				banco.FermaServer();
				giu = banco.Fai("answer Si");
				Assert.Contains(avviso, giu);
				Assert.Contains("== Home ==", giu);

				banco.AvviaServer();
				banco.Fai("back", "tap apriGiornata", "answer No", "type txtKmGiornata 120400");
				// A server fault, not a lost connection: the server's data is broken.
				lock (banco.Dati)
					banco.Dati.Radice["Giornate"] = null;
				// With Giornate nulled the save fails on the server side, and the app stays on the
				// day screen.
				string guasto = banco.Fai("tap btnConfermaGiornata");
				Assert.Contains(avviso, guasto);
				Assert.Contains("== Giornata ==", guasto);
				Assert.Contains(avviso, banco.Fai("back", "back"));
			}
		}
	}
}
