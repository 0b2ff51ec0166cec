// The start: turns the stand-in phone on with the app, then reads commands from standard input, one
// a line (see README), printing the screen after each once the app is idle.
// Usage: mono Example.exe [--data DIR]   (DIR keeps the phone's data, such as the shared preferences)
using System;
using System.IO;
using System.Reflection;
using Android.Emulatore;

namespace Example
{
	public static class Programma
	{
		public static int Main(string[] args)
		{
			string dati = args.Length > 1 && args[0] == "--data" ? args[1] : Path.Combine(Path.GetTempPath(), "appcontainer-telefono");
			Comandi comandi = new Comandi(Telefono.Avvia(Assembly.Load("AppContainer"), dati));
			Console.Write(comandi.Schermo());
			string riga;
			while ((riga = Console.ReadLine()) != null && riga.Trim() != "quit")
			{
				Console.Write(comandi.Esegui(riga));
				if (comandi.Telefono.Attivita == null)
					break;
			}
			// The app's own threads (the position service) do not end by themselves.
			Environment.Exit(0);
			return 0;
		}
	}
}
