/*
 * Drives the login flow through a Banco opened per test, sending commands to the app and checking
 * the screen text each step returns, the stored preferences and the log. It covers where each
 * driver lands, the messages for missing or wrong credentials, no network, a stopped server and a
 * server fault, automatic login on restart, and removing that login after a confirmation dialog.
 */
using Newtonsoft.Json.Linq;
using Xunit;

namespace Tests
{
	public class AccessoTest
	{
		const string NonValidi = "* toast: Utente e Password non validi.";

		[Fact]
		public void LAutistaEntraEVaAllaHomeOAllElencoSeNonEAziendale()
		{
			using (Banco banco = new Banco())
			{
				string home = banco.Entra("mrossi", "rossi");
				Assert.Contains("== Home ==", home);
				Assert.Contains("textView1 TextView \"Benvenuto Mario Rossi\"", home);
				Assert.Contains("\"AutistaCodice\":101", banco.Preferenza("UtenteCorrente"));
				Assert.Null(banco.Preferenza("UtenteRicorda"));
				Assert.Contains("START service ServizioGeolocazione", banco.Logcat());

				banco.Fai("back");
				string elenco = banco.Entra("gverdi", "verdi");
				Assert.Contains("== Elenco Servizi ==", elenco);
				Assert.Contains("txtUtenteVisibile TextView \"Utente: Giuseppe Verdi\"", elenco);
			}
		}

		[Fact]
		public void CredenzialiMancantiOErrateReteAssenteEServerGiu()
		{
			using (Banco banco = new Banco())
			{
				// The fields keep their text between calls: the second call adds the user and the
				// third adds a wrong password to it, yet all three give the same toast.
				Assert.Contains(NonValidi, banco.Fai("tap buttonAccedi"));
				Assert.Contains(NonValidi, banco.Fai("type textUtente mrossi", "tap buttonAccedi"));
				Assert.Contains(NonValidi, banco.Fai("type textPassword sbagliata", "tap buttonAccedi"));
				// The network is switched off before the right password is typed, so the
				// connection message comes ahead of a login that would otherwise go through.
				Assert.Contains("* toast: Connessione internet assente.", banco.Fai("network off", "type textPassword rossi", "tap buttonAccedi"));

				banco.FermaServer();
				string giu = banco.Fai("network on", "tap buttonAccedi");
				Assert.Contains("[AndHUD toast: La connessione internet ha restituito un errore. Premere il tasto back per continuare.]", giu);
				Assert.Null(banco.Preferenza("UtenteCorrente"));

				// Back runs the toast's callback: a fresh login screen over the one that failed.
				Assert.Contains("textUtente EditText \"\"", banco.Fai("back"));
				// The second back uncovers the screen that failed, which still holds the typed
				// user.
				Assert.Contains("textUtente EditText \"mrossi\"", banco.Fai("back"));
				banco.AvviaServer();
				// A server fault, not a lost connection: the server's data is broken.
				JToken utenti;
				// The server runs each call inside lock (Dati), so taking the same lock keeps this
				// swap from landing halfway through a request.
				lock (banco.Dati)
				{
					utenti = banco.Dati.Radice["Utenti"];
					banco.Dati.Radice["Utenti"] = null;
				}
				Assert.Contains("[AndHUD toast: La connessione internet ha restituito un errore.", banco.Fai("tap buttonAccedi"));
				Assert.Null(banco.Preferenza("UtenteCorrente"));
				lock (banco.Dati)
					banco.Dati.Radice["Utenti"] = utenti;
				// Two backs clear the failure's screens as before, and the fields, still filled,
				// now log in.
				Assert.Contains("== Home ==", banco.Fai("back", "back", "tap buttonAccedi"));
			}
		}

		[Fact]
		public void LUtenteRicordatoEntraDaSoloAlRiavvioQuelloSenzaSpuntaNo()
		{
			using (Banco banco = new Banco())
			{
				banco.Entra("mrossi", "rossi");
				Assert.Contains("== AppContainer ==", banco.Accendi());

				banco.Entra("mrossi", "rossi", ricorda: true);
				Assert.Contains("\"Nome\":\"Mario\"", banco.Preferenza("UtenteRicorda"));
				string riavvio = banco.Accendi();
				Assert.Contains("* toast: Utente collegato: Mario", riavvio);
				Assert.Contains("== Home ==", riavvio);
				Assert.Contains("START service ServizioGeolocazione", banco.Logcat());
			}
		}

		[Fact]
		public void RimuovereLAccessoAutomaticoDallaHomeEDallElenco()
		{
			using (Banco banco = new Banco())
			{
				banco.Entra("mrossi", "rossi", ricorda: true);
				string domanda = banco.Fai("tap rimuoviAccesso");
				Assert.Contains("[dialog Richiesta di conferma.: Confermi la rimozione dell'accesso automatico? | buttons: Annulla, Conferma]", domanda);
				Assert.Contains("== Home ==", banco.Fai("answer Annulla"));
				Assert.NotNull(banco.Preferenza("UtenteRicorda"));

				string accesso = banco.Fai("tap rimuoviAccesso", "answer Conferma");
				Assert.Contains("== AppContainer ==", accesso);
				// Only the login screen is left on the stack, so the next back closes the app.
				Assert.Single(banco.Telefono.Pila);
				Assert.Null(banco.Preferenza("UtenteRicorda"));
				Assert.Contains("(the app is closed)", banco.Fai("back"));
				Assert.Contains("== AppContainer ==", banco.Accendi());

				banco.Entra("gverdi", "verdi", ricorda: true);
				Assert.Contains("== AppContainer ==", banco.Fai("tap rimuoviAccesso", "answer Conferma"));
				Assert.Single(banco.Telefono.Pila);
				Assert.Null(banco.Preferenza("UtenteRicorda"));
			}
		}
	}
}
