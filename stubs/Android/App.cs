// Stand-in for Android's application model as Xamarin binds it (Android.App, Android.Content,
// Android.OS, Android.Runtime, Android.Preferences): the members the app calls, each handing its
// work to the stand-in device (Android.Emulatore.Telefono).
using System;
using System.Collections.Generic;
using Android.Content;
using Android.Content.PM;
using Android.Content.Res;
using Android.Emulatore;
using Android.OS;
using Android.Runtime;
using Android.Views;

namespace Android.App
{
	[AttributeUsage(AttributeTargets.Class)]
	public sealed class ApplicationAttribute : Attribute { }

	[AttributeUsage(AttributeTargets.Class)]
	public sealed class ActivityAttribute : Attribute
	{
		public string Label { get; set; }
		public bool MainLauncher { get; set; }
		public string Icon { get; set; }
		public string Theme { get; set; }
		public bool NoHistory { get; set; }
	}

	[AttributeUsage(AttributeTargets.Class)]
	public sealed class ServiceAttribute : Attribute { }

	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public sealed class IntentFilterAttribute : Attribute
	{
		public IntentFilterAttribute(string[] actions) { Actions = actions; }

		public string[] Actions { get; }
	}

	public class Application : Context
	{
		public Application() { }

		public Application(IntPtr javaReference, JniHandleOwnership transfer) { }

		public static Context Context { get; internal set; }

		public virtual void OnCreate() { }
	}

	public class Activity : Context
	{
		readonly Dictionary<int, Dialog> dialoghi = new Dictionary<int, Dialog>();

		public Intent Intent { get; set; }

		/// <summary>The view set by SetContentView; null while nothing is set.</summary>
		public View Contenuto { get; private set; }

		public LayoutInflater LayoutInflater { get { return new LayoutInflater(this); } }

		public Window Window { get; } = new Window();

		protected virtual void OnCreate(Bundle savedInstanceState) { }

		protected virtual void OnResume() { }

		protected virtual Dialog OnCreateDialog(int id) { return null; }

		internal void Crea() { OnCreate(null); }

		internal void Riprendi() { OnResume(); }

		public void SetContentView(int layoutResID) { Contenuto = LayoutInflater.Inflate(layoutResID, null); }

		public T FindViewById<T>(int id) where T : View
		{
			return Contenuto == null ? null : Contenuto.FindViewById<T>(id);
		}

		/// <summary>Each id's dialog is made once by OnCreateDialog and shown again later.</summary>
		public void ShowDialog(int id)
		{
			Dialog dialogo;
			if (!dialoghi.TryGetValue(id, out dialogo))
			{
				// A null from OnCreateDialog is stored here and never asked for again, and no
				// OnPrepareDialog step runs. Android stores nothing for a null, asks again next
				// time, and calls onPrepareDialog before every show.
				dialogo = OnCreateDialog(id);
				dialoghi[id] = dialogo;
			}
			if (dialogo != null)
				Telefono.Corrente.MostraDialogo(dialogo);
		}

		public void RunOnUiThread(Action action) { Telefono.Corrente.SulCicloPrincipale(action); }

		/// <summary>The activity leaves the stack.</summary>
		public void Finish() { Telefono.Corrente.Finisci(this); }
	}

	public abstract class Service : Context
	{
		/// <summary>
		/// This stub's default returns NotSticky, while Android's default returns START_STICKY.
		/// </summary>
		public virtual StartCommandResult OnStartCommand(Intent intent, StartCommandFlags flags, int startId)
		{
			return StartCommandResult.NotSticky;
		}

		public virtual void OnDestroy() { }

		public abstract IBinder OnBind(Intent intent);
	}

	public enum StartCommandResult { NotSticky = 2 }

	[Flags]
	public enum StartCommandFlags { }

	public class Dialog : Java.Lang.Object
	{
		public Dialog(Context context) { Contesto = context; }

		public Context Contesto { get; }
	}

	public class AlertDialog : Dialog
	{
		AlertDialog(Context context) : base(context) { }

		public string Titolo { get; private set; }
		public string Messaggio { get; private set; }
		public List<KeyValuePair<string, EventHandler<DialogClickEventArgs>>> Pulsanti { get; } =
			new List<KeyValuePair<string, EventHandler<DialogClickEventArgs>>>();

		/// <summary>A press closes the dialog and runs the button's handler.</summary>
		public bool Premi(string testo)
		{
			for (int i = 0; i < Pulsanti.Count; i++)
			{
				if (Pulsanti[i].Key != testo)
					continue;
				Telefono.Corrente.ChiudiDialogo(this);
				Pulsanti[i].Value?.Invoke(this, new DialogClickEventArgs());
				return true;
			}
			return false;
		}

		public class Builder : Java.Lang.Object
		{
			readonly AlertDialog dialogo;
			EventHandler<DialogClickEventArgs> positivo, negativo;
			string testoPositivo, testoNegativo;

			public Builder(Context context) { dialogo = new AlertDialog(context); }

			public Builder SetTitle(string title) { dialogo.Titolo = title; return this; }

			public Builder SetMessage(string message) { dialogo.Messaggio = message; return this; }

			public Builder SetPositiveButton(string text, EventHandler<DialogClickEventArgs> handler)
			{
				testoPositivo = text;
				positivo = handler;
				return this;
			}

			public Builder SetNegativeButton(string text, EventHandler<DialogClickEventArgs> handler)
			{
				testoNegativo = text;
				negativo = handler;
				return this;
			}

			/// <summary>Buttons read as on a phone: the negative one, then the positive one.</summary>
			public AlertDialog Show()
			{
				dialogo.Pulsanti.Clear();
				if (testoNegativo != null)
					dialogo.Pulsanti.Add(new KeyValuePair<string, EventHandler<DialogClickEventArgs>>(testoNegativo, negativo));
				if (testoPositivo != null)
					dialogo.Pulsanti.Add(new KeyValuePair<string, EventHandler<DialogClickEventArgs>>(testoPositivo, positivo));
				Telefono.Corrente.MostraDialogo(dialogo);
				return dialogo;
			}
		}
	}

	public class DatePickerDialog : Dialog
	{
		readonly EventHandler<DateSetEventArgs> callBack;

		public DatePickerDialog(Context context, EventHandler<DateSetEventArgs> callBack, int year, int monthOfYear, int dayOfMonth)
			: base(context)
		{
			this.callBack = callBack;
			Data = new DateTime(year, monthOfYear + 1, dayOfMonth);
		}

		public DateTime Data { get; private set; }

		/// <summary>The user's "Set": the dialog closes and the callback gets a 0-based month.</summary>
		public void Imposta(DateTime data)
		{
			Data = data;
			Telefono.Corrente.ChiudiDialogo(this);
			callBack?.Invoke(this, new DateSetEventArgs(data.Year, data.Month - 1, data.Day));
		}

		public class DateSetEventArgs : EventArgs
		{
			internal DateSetEventArgs(int year, int monthOfYear, int dayOfMonth)
			{
				Year = year;
				MonthOfYear = monthOfYear;
				DayOfMonth = dayOfMonth;
			}

			public int Year { get; }
			public int MonthOfYear { get; }
			public int DayOfMonth { get; }
		}
	}

	public class TimePickerDialog : Dialog
	{
		readonly EventHandler<TimeSetEventArgs> callBack;

		/// <summary>
		/// is24HourView is ignored here, while Android uses it to choose between 24-hour and
		/// 12-hour display.
		/// </summary>
		public TimePickerDialog(Context context, EventHandler<TimeSetEventArgs> callBack, int hourOfDay, int minute, bool is24HourView)
			: base(context)
		{
			this.callBack = callBack;
			Ora = new TimeSpan(hourOfDay, minute, 0);
		}

		public TimeSpan Ora { get; private set; }

		public void Imposta(TimeSpan ora)
		{
			Ora = ora;
			Telefono.Corrente.ChiudiDialogo(this);
			callBack?.Invoke(this, new TimeSetEventArgs(ora.Hours, ora.Minutes));
		}

		public class TimeSetEventArgs : EventArgs
		{
			internal TimeSetEventArgs(int hourOfDay, int minute)
			{
				HourOfDay = hourOfDay;
				Minute = minute;
			}

			public int HourOfDay { get; }
			public int Minute { get; }
		}
	}

	public class ActivityManager : Java.Lang.Object
	{
		/// <summary>The memory this machine has available, from /proc/meminfo.</summary>
		public void GetMemoryInfo(MemoryInfo outInfo)
		{
			// Reads the host machine's MemAvailable line instead of the device's memory as Android
			// reports it. The value is in kB, so "MemAvailable: 2048 kB" gives 2097152.
			foreach (string riga in System.IO.File.ReadAllLines("/proc/meminfo"))
			{
				if (riga.StartsWith("MemAvailable:"))
					outInfo.AvailMem = long.Parse(riga.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries)[1]) * 1024;
			}
		}

		public class MemoryInfo : Java.Lang.Object
		{
			public long AvailMem { get; set; }
		}
	}

	public class NotificationManager : Java.Lang.Object { }
}

namespace Android.Content
{
	public abstract class Context : Java.Lang.Object
	{
		public const string ActivityService = "activity";
		public const string ConnectivityService = "connectivity";
		public const string InputMethodService = "input_method";

		public Resources Resources { get { return Telefono.Corrente.Risorse; } }

		public PackageManager PackageManager { get { return new PackageManager(); } }

		public string PackageName { get { return Telefono.Corrente.Pacchetto.PackageName; } }

		public Context ApplicationContext { get { return Android.App.Application.Context; } }

		public Looper MainLooper { get { return Telefono.Corrente.Looper; } }

		public Java.Lang.Object GetSystemService(string name) { return Telefono.Corrente.ServizioDiSistema(name); }

		public void StartActivity(Intent intent) { Telefono.Corrente.AvviaAttivita(intent); }

		public void StartService(Intent service) { Telefono.Corrente.AvviaServizio(service); }
	}

	[Flags]
	public enum ActivityFlags
	{
		ClearTask = 0x8000,
		ClearTop = 0x4000000,
		NewTask = 0x10000000,
	}

	public class Intent : Java.Lang.Object
	{
		readonly Dictionary<string, string> extra = new Dictionary<string, string>();

		public Intent(Context packageContext, Type type) { Componente = type; }

		public Intent(string action) { Azione = action; }

		public Type Componente { get; }
		public string Azione { get; }
		public ActivityFlags Flags { get; private set; }

		public Intent PutExtra(string name, string value)
		{
			extra[name] = value;
			return this;
		}

		public string GetStringExtra(string name)
		{
			string valore;
			return extra.TryGetValue(name, out valore) ? valore : null;
		}

		public Intent SetFlags(ActivityFlags flags)
		{
			Flags = flags;
			return this;
		}
	}

	public class DialogClickEventArgs : EventArgs { }

	public interface ISharedPreferences
	{
		string GetString(string key, string defValue);
		ISharedPreferencesEditor Edit();
	}

	public interface ISharedPreferencesEditor
	{
		ISharedPreferencesEditor PutString(string key, string value);
		ISharedPreferencesEditor Remove(string key);
		bool Commit();
	}
}

namespace Android.Content.PM
{
	public enum PackageInfoFlags { }

	public class PackageInfo : Java.Lang.Object
	{
		public string PackageName { get; internal set; }
		public string VersionName { get; internal set; }
	}

	public class PackageManager : Java.Lang.Object
	{
		/// <summary>This phone holds one package: the app, read from its manifest.</summary>
		public PackageInfo GetPackageInfo(string packageName, PackageInfoFlags flags)
		{
			PackageInfo info = Telefono.Corrente.Pacchetto;
			// Throws ArgumentException where Android throws PackageManager.NameNotFoundException.
			if (info.PackageName != packageName)
				throw new ArgumentException("NameNotFoundException: " + packageName);
			return info;
		}
	}
}

namespace Android.Content.Res
{
	public class Resources : Java.Lang.Object
	{
		readonly Dictionary<string, string> stringhe;

		internal Resources(Dictionary<string, string> stringhe) { this.stringhe = stringhe; }

		/// <summary>The string of Strings.xml named as the app's Resource.String constant with this id.</summary>
		public string GetString(int id)
		{
			string valore;
			if (!stringhe.TryGetValue(Telefono.Corrente.NomeRisorsa("String", id) ?? "", out valore))
				throw new NotFoundException("String resource ID #0x" + id.ToString("x"));
			return valore;
		}

		public class NotFoundException : Exception
		{
			public NotFoundException(string message) : base(message) { }
		}
	}
}

namespace Android.OS
{
	public class Bundle : Java.Lang.Object { }

	public interface IBinder { }

	public class Binder : Java.Lang.Object, IBinder { }

	public class Looper : Java.Lang.Object { }
}

namespace Android.Runtime
{
	public enum JniHandleOwnership { DoNotTransfer = 0 }

	public static class ResourceIdManager
	{
		static bool fatto;

		/// <summary>Lets the app's Resource class hand its ids to the libraries, once.</summary>
		public static void UpdateIdValues()
		{
			if (fatto || Telefono.Corrente == null)
				return;
			fatto = true;
			Telefono.Corrente.TipoRisorse.GetMethod("UpdateIdValues")?.Invoke(null, null);
		}
	}
}

namespace Android.Preferences
{
	public static class PreferenceManager
	{
		public static ISharedPreferences GetDefaultSharedPreferences(Context context)
		{
			return Telefono.Corrente.Preferenze;
		}
	}
}

namespace Android
{
	public static class Resource
	{
		public static class Style
		{
			public const int TextAppearanceMedium = 16842817;
		}
	}
}
