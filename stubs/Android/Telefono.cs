// Stand-in for the phone itself: it starts the app (its [Application] class, then the MainLauncher
// activity), keeps the activity stack, starts services by their intent filter, runs everything on one
// main looper, holds the shown dialog, the toasts, the shared preferences, the network and location
// switches and the device log. A host (example/, the tests) drives it: touches, Back, switches.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Xml.Linq;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Content.Res;
using Android.Locations;
using Android.Net;
using Android.OS;
using Android.Runtime;
using Android.Views.InputMethods;

namespace Android.Emulatore
{
	public class Telefono
	{
		public const string Fornitore = "network";

		public static Telefono Corrente { get; private set; }

		readonly CicloPrincipale ciclo = new CicloPrincipale();
		readonly List<string> eventi = new List<string>();
		readonly StringBuilder registro = new StringBuilder();
		readonly List<ILocationListener> ascoltatori = new List<ILocationListener>();
		readonly Dictionary<Type, Service> servizi = new Dictionary<Type, Service>();
		readonly Dictionary<string, string> stringhe;
		readonly Assembly app;
		int ultimoId, ultimoAvvio;

		Telefono(Assembly app, string cartellaDati)
		{
			this.app = app;
			TipoRisorse = app.GetTypes().First(t => t.Name == "Resource" && t.DeclaringType == null);
			// Beside the app's assembly where it was built (CodeBase: a test runner may shadow-copy it).
			string cartellaApp = Path.GetDirectoryName(new Uri(app.CodeBase).LocalPath);
			CartellaRisorse = Path.Combine(cartellaApp, "Resources");
			stringhe = XElement.Load(Path.Combine(CartellaRisorse, "values", "Strings.xml")).Elements("string")
				.ToDictionary(e => (string)e.Attribute("name"), e => e.Value);
			Risorse = new Resources(stringhe);
			XElement manifesto = XElement.Load(Path.Combine(cartellaApp, "Properties", "AndroidManifest.xml"));
			Pacchetto = new PackageInfo
			{
				PackageName = (string)manifesto.Attribute("package"),
				VersionName = (string)manifesto.Attribute(XName.Get("versionName", "http://schemas.android.com/apk/res/android")),
			};
			Directory.CreateDirectory(cartellaDati);
			Preferenze = new Preferenze(Path.Combine(cartellaDati, "shared_prefs.xml"));
		}

		/// <summary>
		/// Turns the phone on with the app: creates its [Application] class, then launches its
		/// MainLauncher activity; returns once the app is idle. Prefs are kept in cartellaDati.
		/// </summary>
		public static Telefono Avvia(Assembly app, string cartellaDati)
		{
			CultureInfo.DefaultThreadCurrentCulture = CultureInfo.DefaultThreadCurrentUICulture = new CultureInfo("it-IT");
			Telefono telefono = new Telefono(app, cartellaDati);
			Corrente = telefono;
			telefono.Esegui(() =>
			{
				Type tipo = app.GetTypes().FirstOrDefault(t => t.IsDefined(typeof(ApplicationAttribute), false));
				Application applicazione = tipo == null ? new Application()
					: (Application)Activator.CreateInstance(tipo, IntPtr.Zero, JniHandleOwnership.DoNotTransfer);
				Application.Context = applicazione;
				applicazione.OnCreate();
				Type principale = app.GetTypes().First(t => Attributo(t)?.MainLauncher == true);
				telefono.AvviaAttivita(new Intent(applicazione, principale));
			});
			return telefono;
		}

		// ---------- what the host sees ----------

		public Type TipoRisorse { get; }
		public string CartellaRisorse { get; }
		public Resources Risorse { get; }
		public PackageInfo Pacchetto { get; }
		public ISharedPreferences Preferenze { get; }
		public Looper Looper { get; } = new Looper();

		/// <summary>The activity stack, the top last.</summary>
		public List<Activity> Pila { get; } = new List<Activity>();

		public Activity Attivita { get { return Pila.LastOrDefault(); } }

		public Dialog Dialogo { get; private set; }

		/// <summary>The last exception that escaped the app on the main looper.</summary>
		public Exception Crash { get; private set; }

		public bool Rete { get; private set; } = true;
		public bool Posizione { get; private set; } = true;

		/// <summary>Text of the overlay a library draws over the app (AndHUD), null when none.</summary>
		public string Sovrapposizione { get; set; }

		/// <summary>Set by the overlay library: Back cancels its toast, true when there was one.</summary>
		public Func<bool> AnnullaSovrapposizione { get; set; }

		public static ActivityAttribute Attributo(Type tipo) { return tipo.GetCustomAttribute<ActivityAttribute>(); }

		/// <summary>Toasts, overlays and crashes since the last call.</summary>
		public string[] PrendiEventi()
		{
			lock (eventi)
			{
				string[] copia = eventi.ToArray();
				eventi.Clear();
				return copia;
			}
		}

		public void Evento(string testo)
		{
			lock (eventi)
				eventi.Add(testo);
		}

		/// <summary>Runs a delivery (a touch, a key, a switch) on the main looper and waits until the app is idle.</summary>
		public void Esegui(Action consegna)
		{
			ciclo.Posta(consegna, Schianto);
			ciclo.AttendiInattivo();
		}

		public void AttendiInattivo() { ciclo.AttendiInattivo(); }

		/// <summary>Back: cancels an overlay toast, else closes the dialog, else finishes the top activity.</summary>
		public void Indietro()
		{
			Esegui(() =>
			{
				if (AnnullaSovrapposizione != null && AnnullaSovrapposizione())
					return;
				if (Dialogo != null)
				{
					Dialogo = null;
					return;
				}
				if (Pila.Count == 0)
					return;
				Termina(Pila.Count - 1);
				if (Pila.Count > 0)
					Attivita.Riprendi();
				else
					Registra("ActivityManager", "app closed");
			});
		}

		public void ImpostaRete(bool accesa) { Esegui(() => Rete = accesa); }

		/// <summary>Switching location reaches the listeners as the provider disabled or enabled.</summary>
		public void ImpostaPosizione(bool accesa)
		{
			Esegui(() =>
			{
				if (Posizione == accesa)
					return;
				Posizione = accesa;
				foreach (ILocationListener ascoltatore in Ascoltatori())
				{
					if (accesa)
						ascoltatore.OnProviderEnabled(Fornitore);
					else
						ascoltatore.OnProviderDisabled(Fornitore);
				}
			});
		}

		/// <summary>A position fix, delivered to the listeners while location is on.</summary>
		public void InviaPosizione(double latitudine, double longitudine)
		{
			Esegui(() =>
			{
				if (!Posizione)
					return;
				foreach (ILocationListener ascoltatore in Ascoltatori())
					ascoltatore.OnLocationChanged(new Location { Latitude = latitudine, Longitude = longitudine });
			});
		}

		// ---------- what the Android stand-in asks of the device ----------

		internal string LeggiRegistro()
		{
			lock (registro)
				return registro.ToString();
		}

		internal void Registra(string tag, string testo)
		{
			lock (registro)
				registro.AppendLine(DateTime.Now.ToString("MM-dd HH:mm:ss.fff", CultureInfo.InvariantCulture) + " I/" + tag + ": " + testo);
		}

		void Schianto(Exception errore)
		{
			Crash = errore;
			Registra("AndroidRuntime", "FATAL EXCEPTION: main " + errore);
			Evento("CRASH: " + errore.GetType().Name + ": " + errore.Message);
		}

		internal void SulCicloPrincipale(Action azione)
		{
			if (ciclo.SulCiclo)
				azione();
			else
				ciclo.Posta(azione, Schianto);
		}

		internal void MostraToast(string testo)
		{
			Registra("Toast", testo);
			Evento("toast: " + testo);
		}

		internal void MostraDialogo(Dialog dialogo) { Dialogo = dialogo; }

		internal void ChiudiDialogo(Dialog dialogo)
		{
			if (Dialogo == dialogo)
				Dialogo = null;
		}

		internal int NuovoId() { return ++ultimoId; }

		internal string Stringa(string nome) { return stringhe[nome]; }

		/// <summary>The name of the app's Resource.CLASSE constant with this value.</summary>
		public string NomeRisorsa(string classe, int valore)
		{
			return TipoRisorse.GetNestedType(classe)?.GetFields().FirstOrDefault(f => f.IsLiteral && (int)f.GetRawConstantValue() == valore)?.Name;
		}

		internal int? ValoreRisorsa(string classe, string nome)
		{
			FieldInfo campo = TipoRisorse.GetNestedType(classe)?.GetField(nome);
			return campo == null ? (int?)null : (int)campo.GetRawConstantValue();
		}

		internal Java.Lang.Object ServizioDiSistema(string nome)
		{
			switch (nome)
			{
				case Context.ActivityService: return new ActivityManager();
				case Context.ConnectivityService: return new ConnectivityManager();
				case Context.InputMethodService: return new InputMethodManager();
				case "location": return new LocationManager();
				default: return null;
			}
		}

		internal void Ascolta(ILocationListener ascoltatore)
		{
			lock (ascoltatori)
			{
				if (!ascoltatori.Contains(ascoltatore))
					ascoltatori.Add(ascoltatore);
			}
			Registra("LocationManager", "requestLocationUpdates " + Fornitore);
		}

		internal void NonAscoltare(ILocationListener ascoltatore)
		{
			lock (ascoltatori)
				ascoltatori.Remove(ascoltatore);
			Registra("LocationManager", "removeUpdates");
		}

		ILocationListener[] Ascoltatori()
		{
			lock (ascoltatori)
				return ascoltatori.ToArray();
		}

		/// <summary>
		/// The launch is posted to the main looper. NewTask|ClearTask empties the stack, ClearTop
		/// finishes the target's instance and all above it; a NoHistory activity below is finished.
		/// </summary>
		internal void AvviaAttivita(Intent intent)
		{
			ciclo.Posta(() =>
			{
				Registra("ActivityManager", "START " + intent.Componente.Name);
				if ((intent.Flags & (ActivityFlags.NewTask | ActivityFlags.ClearTask)) == (ActivityFlags.NewTask | ActivityFlags.ClearTask))
					while (Pila.Count > 0)
						Termina(Pila.Count - 1);
				if ((intent.Flags & ActivityFlags.ClearTop) != 0)
				{
					int posizione = Pila.FindIndex(a => a.GetType() == intent.Componente);
					while (posizione >= 0 && Pila.Count > posizione)
						Termina(Pila.Count - 1);
				}
				Activity sotto = Attivita;
				Activity nuova = (Activity)Activator.CreateInstance(intent.Componente);
				nuova.Intent = intent;
				Pila.Add(nuova);
				if (sotto != null && Attributo(sotto.GetType()).NoHistory)
					Termina(Pila.IndexOf(sotto));
				nuova.Crea();
				nuova.Riprendi();
			}, Schianto);
		}

		internal void Finisci(Activity attivita)
		{
			if (Pila.Contains(attivita))
				Termina(Pila.IndexOf(attivita));
		}

		void Termina(int posizione)
		{
			Activity finita = Pila[posizione];
			Pila.RemoveAt(posizione);
			if (Dialogo != null && Dialogo.Contesto == finita)
				Dialogo = null;
		}

		/// <summary>As Android reads the manifest: the Service whose [IntentFilter] lists the action, created once.</summary>
		internal void AvviaServizio(Intent intent)
		{
			Type tipo = app.GetTypes().FirstOrDefault(t => t.IsSubclassOf(typeof(Service))
				&& t.GetCustomAttributes<IntentFilterAttribute>().Any(f => f.Actions.Contains(intent.Azione)));
			if (tipo == null)
			{
				Registra("ActivityManager", "Unable to start service Intent { act=" + intent.Azione + " }: not found");
				return;
			}
			ciclo.Posta(() =>
			{
				Service servizio;
				if (!servizi.TryGetValue(tipo, out servizio))
				{
					servizio = (Service)Activator.CreateInstance(tipo);
					servizi[tipo] = servizio;
				}
				Registra("ActivityManager", "START service " + tipo.Name);
				servizio.OnStartCommand(intent, 0, ++ultimoAvvio);
			}, Schianto);
		}
	}

	/// <summary>
	/// The main looper: one thread running one delivery at a time. It is a TaskScheduler, so the
	/// app's Task.Factory.StartNew and ContinueWith, called from a delivery, run on it too, and
	/// "idle" (nothing queued, nothing running) is exact.
	/// </summary>
	class CicloPrincipale : TaskScheduler
	{
		readonly BlockingCollection<Task> coda = new BlockingCollection<Task>();
		readonly object blocco = new object();
		readonly Thread filo;
		int inAttesa;

		public CicloPrincipale()
		{
			filo = new Thread(Gira) { IsBackground = true, Name = "main", CurrentCulture = new CultureInfo("it-IT") };
			filo.Start();
		}

		public bool SulCiclo { get { return Thread.CurrentThread == filo; } }

		public void Posta(Action consegna, Action<Exception> schianto)
		{
			Task.Factory.StartNew(() =>
			{
				try
				{
					consegna();
				}
				catch (Exception errore)
				{
					schianto(errore);
				}
			}, CancellationToken.None, TaskCreationOptions.None, this);
		}

		public void AttendiInattivo()
		{
			lock (blocco)
			{
				while (inAttesa > 0)
					Monitor.Wait(blocco);
			}
		}

		void Gira()
		{
			foreach (Task compito in coda.GetConsumingEnumerable())
			{
				TryExecuteTask(compito);
				lock (blocco)
				{
					inAttesa--;
					Monitor.PulseAll(blocco);
				}
			}
		}

		protected override void QueueTask(Task task)
		{
			lock (blocco)
				inAttesa++;
			coda.Add(task);
		}

		protected override bool TryExecuteTaskInline(Task task, bool taskWasPreviouslyQueued) { return false; }

		protected override IEnumerable<Task> GetScheduledTasks() { return coda.ToArray(); }
	}

	/// <summary>Shared preferences, kept as Android keeps them: an XML map in the device's data folder.</summary>
	class Preferenze : ISharedPreferences
	{
		readonly string file;
		readonly Dictionary<string, string> mappa = new Dictionary<string, string>();

		/// <summary>Read once, at the phone's start; kept in memory, written back at each Commit.</summary>
		public Preferenze(string file)
		{
			this.file = file;
			if (File.Exists(file))
				mappa = XElement.Load(file).Elements("string").ToDictionary(e => (string)e.Attribute("name"), e => e.Value);
		}

		public string GetString(string key, string defValue)
		{
			string valore;
			lock (this)
				return mappa.TryGetValue(key, out valore) ? valore : defValue;
		}

		public ISharedPreferencesEditor Edit() { return new Modifica(this); }

		class Modifica : ISharedPreferencesEditor
		{
			readonly Preferenze preferenze;
			readonly List<Action<Dictionary<string, string>>> modifiche = new List<Action<Dictionary<string, string>>>();

			public Modifica(Preferenze preferenze) { this.preferenze = preferenze; }

			public ISharedPreferencesEditor PutString(string key, string value)
			{
				modifiche.Add(m => m[key] = value);
				return this;
			}

			public ISharedPreferencesEditor Remove(string key)
			{
				modifiche.Add(m => m.Remove(key));
				return this;
			}

			/// <summary>The edits reach the file, in the order made, only here.</summary>
			public bool Commit()
			{
				lock (preferenze)
				{
					modifiche.ForEach(m => m(preferenze.mappa));
					new XElement("map", preferenze.mappa.Select(v => new XElement("string", new XAttribute("name", v.Key), v.Value))).Save(preferenze.file);
				}
				return true;
			}
		}
	}
}
