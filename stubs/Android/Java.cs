// Stand-in for the Java side of Xamarin.Android (Java.Lang, Java.IO, Java.Util, Java.Text): just the
// members the app calls. Runtime.Exec("logcat -d") reads the stand-in device's log.
using System;
using System.Globalization;
using System.IO;
using System.Text;
using Android.Emulatore;

namespace Java.Lang
{
	public class Object : IDisposable
	{
		public void Dispose() { }

		/// <summary>A number boxed as Java boxes it (java.lang.Integer), and back.</summary>
		public static implicit operator Object(int value) { return new Intero { Valore = value }; }

		public static explicit operator int(Object value) { return ((Intero)value).Valore; }

		class Intero : Object { internal int Valore; }
	}

	public class Process : Object
	{
		internal Process(string uscita) { InputStream = new MemoryStream(Encoding.UTF8.GetBytes(uscita)); }

		public Stream InputStream { get; }

		public void Destroy() { InputStream.Dispose(); }
	}

	public class Runtime : Object
	{
		public static Runtime GetRuntime() { return new Runtime(); }

		/// <summary>Only the device log dump, "logcat -d", is a command this phone has.</summary>
		public Process Exec(string prog)
		{
			if (prog != "logcat -d")
				throw new IOException("Cannot run program \"" + prog + "\"");
			return new Process(Telefono.Corrente.LeggiRegistro());
		}
	}
}

namespace Java.IO
{
	public class Reader : Java.Lang.Object
	{
		internal TextReader Testo;
	}

	public class InputStreamReader : Reader
	{
		public InputStreamReader(Stream @in) { Testo = new StreamReader(@in, Encoding.UTF8); }
	}

	public class BufferedReader : Reader
	{
		public BufferedReader(Reader @in) { Testo = @in.Testo; }

		public string ReadLine() { return Testo.ReadLine(); }

		public void Close() { Testo.Dispose(); }
	}
}

namespace Java.Util
{
	public class Date : Java.Lang.Object
	{
		internal DateTime Valore;
	}

	public class Calendar : Java.Lang.Object
	{
		public static Calendar Instance { get { return new Calendar(); } }

		public Date Time { get { return new Date { Valore = DateTime.Now }; } }
	}

	public class Locale : Java.Lang.Object
	{
		internal CultureInfo Cultura;

		public static Locale Italy { get { return new Locale { Cultura = new CultureInfo("it-IT") }; } }
	}
}

namespace Java.Text
{
	public class DateFormat : Java.Lang.Object
	{
		public const int Short = 3;

		string formato;
		Java.Util.Locale locale;

		/// <summary>Only the short style is known here: dd/MM/yy HH:mm, as Java writes it for Italy.</summary>
		public static DateFormat GetDateTimeInstance(int dateStyle, int timeStyle, Java.Util.Locale aLocale)
		{
			return new DateFormat { formato = "dd/MM/yy HH:mm", locale = aLocale };
		}

		public string Format(Java.Util.Date date) { return date.Valore.ToString(formato, locale.Cultura); }
	}
}
