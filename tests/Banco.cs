// Test bench: the app on the stand-in phone, driven with the example's commands, and the server
// stand-in in this process on the URL of Strings.xml, with the sample data. One phone per process,
// so the tests run one at a time.
using System;
using System.IO;
using System.Linq;
using System.Threading;
using Android.Emulatore;
using Example;
using Newtonsoft.Json.Linq;
using Server;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
	public sealed class Banco : IDisposable
	{
		static readonly string campione = File.ReadAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "dati.json"));

		readonly string cartella = Path.Combine(Path.GetTempPath(), "banco-" + Guid.NewGuid().ToString("N"));
		ServerSoap server;

		/// <summary>Starts the server with the sample data (changed first, if asked) and turns the phone on.</summary>
		public Banco(Action<JObject> modifica = null)
		{
			JObject radice = JObject.Parse(campione);
			modifica?.Invoke(radice);
			Dati = new Dati(radice);
			AvviaServer();
			Accendi();
		}

		/// <summary>Sample data with today's planned day (id 2) opened at 07:00 with 120000 km, and no earlier day left open.</summary>
		public static void OggiAperta(JObject dati)
		{
			dati["Giornate"][0].Remove();
			dati["Giornate"][0]["Inizio_Ora"] = "07:00";
			dati["Giornate"][0]["Inizio_Km"] = 120000;
		}

		public Dati Dati { get; }
		public Comandi App { get; private set; }
		public Telefono Telefono { get { return App.Telefono; } }

		/// <summary>Turns the phone on with the app; its data folder outlives this, as on a phone.</summary>
		public string Accendi()
		{
			App = new Comandi(Telefono.Avvia(typeof(AppContainer.AppGlobal).Assembly, cartella));
			return App.Schermo();
		}

		public void AvviaServer()
		{
			server = new ServerSoap(Dati, ServerSoap.UrlDellApp(), TextWriter.Null);
			server.Avvia();
		}

		public void FermaServer() { server.Ferma(); }

		/// <summary>Runs the commands: what happened during all of them, then the screen after the last.</summary>
		public string Fai(params string[] comandi)
		{
			string eventi = "", uscita = "";
			foreach (string comando in comandi)
			{
				eventi += string.Concat(uscita.Split('\n').Where(r => r.StartsWith("* ") || r.StartsWith("> ")).Select(r => r + "\n"));
				uscita = App.Esegui(comando);
			}
			return eventi + uscita;
		}

		public string Entra(string utente, string password, bool ricorda = false)
		{
			return Fai("type textUtente " + utente, "type textPassword " + password, ricorda ? "check checkRimanerConnesso" : "screen", "tap buttonAccedi");
		}

		/// <summary>The device log, as the app reads it.</summary>
		public string Logcat()
		{
			return new StreamReader(Java.Lang.Runtime.GetRuntime().Exec("logcat -d").InputStream).ReadToEnd();
		}

		public string Preferenza(string nome) { return Telefono.Preferenze.GetString(nome, null); }

		/// <summary>Waits for what the app sends in the background (error reports, the first position signal).</summary>
		public static T Attendi<T>(Func<T> prova) where T : class
		{
			for (int i = 0; i < 100; i++)
			{
				T valore = prova();
				if (valore != null)
					return valore;
				Thread.Sleep(50);
			}
			return null;
		}

		public JObject Tappa(int idTappa)
		{
			lock (Dati)
				return Dati.Servizi.SelectMany(s => (JArray)s["Tappe"]).Cast<JObject>().First(t => (int)t["IdTappa"] == idTappa);
		}

		public void Dispose()
		{
			// The position service's thread retries until location is on: let it finish.
			if (!Telefono.Posizione)
				Telefono.ImpostaPosizione(true);
			server.Ferma();
			Directory.Delete(cartella, true);
			Assert.Null(Telefono.Crash);
		}
	}
}
