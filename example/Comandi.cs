// The host's part: plays the user's hand on the stand-in phone. Each command is one touch, key or
// switch, delivered through the device; the screen is printed once the app is idle.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using Android.App;
using Android.Emulatore;
using Android.Views;
using Android.Widget;

namespace Example
{
	/// <summary>
	/// Turns text commands into actions on a Telefono and renders its state as text. Every lookup
	/// walks only the views now shown, so a command can reach only what the printout lists.
	/// </summary>
	public class Comandi
	{
		public Comandi(Telefono telefono) { Telefono = telefono; }

		public Telefono Telefono { get; }

		/// <summary>Runs one command line; answers what it did, then the screen.</summary>
		public string Esegui(string riga)
		{
			// Splits into at most three pieces, so the last argument keeps its inner spaces: "type
			// note two words" gives type, note and "two words".
			string[] parole = riga.Trim().Split(new[] { ' ' }, 3, StringSplitOptions.RemoveEmptyEntries);
			// A blank line runs no command and only prints the screen.
			string esito = parole.Length == 0 ? null : Comando(parole[0], parole.Skip(1).ToArray());
			// Null means success (or "screen"), so only failures get a "> " line. The screen
			// follows either way.
			return (esito == null ? "" : "> " + esito + "\n") + Schermo();
		}

		string Comando(string nome, string[] a)
		{
			int numero;
			switch (nome)
			{
				case "screen":
					return null;
				case "type":
					// Uses the first shown view with that id. A view with that id that is not a
					// TextView also gets this message.
					TextView campo = Trova(a[0], 1) as TextView;
					if (campo == null)
						return "no field " + a[0];
					// The whole text is replaced, and without a third word the field is cleared.
					Telefono.Esegui(() => campo.Text = a.Length > 1 ? a[1] : "");
					return null;
				case "tap":
					// An optional second word picks the n-th match, as in "tap riga 3". A
					// non-numeric word falls back to 1, and 0 or less acts as 1 because Skip
					// ignores a negative count.
					View vista = Trova(a[0], a.Length > 1 && int.TryParse(a[1], out numero) ? numero : 1);
					if (vista == null)
						return "no view " + a[0] + " on the screen";
					// A disabled view is reported and never clicked.
					if (!vista.Enabled)
						return a[0] + " is disabled";
					Telefono.Esegui(() => vista.PerformClick());
					return null;
				case "check":
					string cercato = string.Join(" ", a);
					// Matches either the id's resource name or the shown text. The first match in
					// screen order wins.
					CompoundButton casella = Mostrate(Telefono.Attivita?.Contenuto).OfType<CompoundButton>()
						.FirstOrDefault(c => NomeId(c.Id) == cercato || c.Text == cercato);
					if (casella == null)
						return "no checkbox or radio button " + cercato;
					// Clicking only when unchecked makes the command repeatable, and it never
					// unchecks anything.
					if (!casella.Checked)
						Telefono.Esegui(() => casella.PerformClick());
					return null;
				case "expand":
				case "open":
					// Only the first shown expandable list is used.
					ExpandableListView lista = Mostrate(Telefono.Attivita?.Contenuto).OfType<ExpandableListView>().FirstOrDefault();
					if (lista == null)
						return "no list on the screen";
					int gruppo = int.Parse(a[0]);
					if (nome == "expand")
					{
						Telefono.Esegui(() => lista.ExpandGroup(gruppo));
						return null;
					}
					bool aperta = false;
					// aperta is read right after Esegui returns, so this relies on the action
					// having run by then. A false result becomes the message.
					Telefono.Esegui(() => aperta = lista.ToccaFiglio(gruppo, int.Parse(a[1])));
					return aperta ? null : "stop " + a[0] + " " + a[1] + " cannot be opened";
				case "answer":
					AlertDialog dialogo = Telefono.Dialogo as AlertDialog;
					string pulsante = string.Join(" ", a);
					// The button text must match exactly, including case.
					if (dialogo == null || !dialogo.Pulsanti.Any(p => p.Key == pulsante))
						return "no dialog button " + pulsante;
					Telefono.Esegui(() => dialogo.Premi(pulsante));
					return null;
				case "date":
					DatePickerDialog data = Telefono.Dialogo as DatePickerDialog;
					if (data == null)
						return "no date picker open";
					DateTime giorno = DateTime.ParseExact(a[0], "dd/MM/yyyy", CultureInfo.InvariantCulture);
					Telefono.Esegui(() => data.Imposta(giorno));
					return null;
				case "time":
					TimePickerDialog ora = Telefono.Dialogo as TimePickerDialog;
					if (ora == null)
						return "no time picker open";
					// The colon is escaped because TimeSpan formats need it. "7:05" gives 7 h 5
					// min, while "24:00" fails because the hour part stops at 23.
					TimeSpan orario = TimeSpan.ParseExact(a[0], "h\\:mm", CultureInfo.InvariantCulture);
					Telefono.Esegui(() => ora.Imposta(orario));
					return null;
				case "back":
					Telefono.Indietro();
					return null;
				// Here and for location, only the exact word "on" switches on. Anything else, even
				// "On", switches off.
				case "network":
					Telefono.ImpostaRete(a[0] == "on");
					return null;
				case "location":
					Telefono.ImpostaPosizione(a[0] == "on");
					return null;
				case "geo":
					// The invariant culture wants a dot: "45,46" parses as 4546, because the comma
					// is read as a thousands separator.
					Telefono.InviaPosizione(double.Parse(a[0], CultureInfo.InvariantCulture), double.Parse(a[1], CultureInfo.InvariantCulture));
					return null;
				default:
					return "unknown command " + nome;
			}
		}

		/// <summary>The n-th shown view with that id, in screen order (list rows repeat ids).</summary>
		View Trova(string id, int n)
		{
			// Only the activity's content is searched, never an open dialog.
			return Mostrate(Telefono.Attivita?.Contenuto).Where(v => NomeId(v.Id) == id).Skip(n - 1).FirstOrDefault();
		}

		/// <summary>
		/// Walks depth-first in screen order, parent before children. A view that is not Visible
		/// hides its whole subtree, and a null root yields nothing.
		/// </summary>
		static IEnumerable<View> Mostrate(View vista)
		{
			if (vista == null || vista.Visibility != ViewStates.Visible)
				yield break;
			yield return vista;
			ViewGroup gruppo = vista as ViewGroup;
			for (int i = 0; gruppo != null && i < gruppo.ChildCount; i++)
				foreach (View figlia in Mostrate(gruppo.GetChildAt(i)))
					yield return figlia;
		}

		/// <summary>
		/// -1 marks a view with no id and gives null, so such a view never matches a name.
		/// </summary>
		string NomeId(int id) { return id == -1 ? null : Telefono.NomeRisorsa("Id", id); }

		/// <summary>The label of the top activity, every shown view, the open dialog, and what happened since the last command.</summary>
		public string Schermo()
		{
			StringBuilder testo = new StringBuilder();
			foreach (string evento in Telefono.PrendiEventi())
				testo.AppendLine("* " + Uniga(evento));
			Activity attivita = Telefono.Attivita;
			if (attivita == null)
				return testo.AppendLine("(the app is closed)").ToString();
			testo.AppendLine("== " + Telefono.Attributo(attivita.GetType()).Label + " ==");
			foreach (View vista in Mostrate(attivita.Contenuto))
			{
				string riga = Descrivi(vista);
				if (riga != null)
					testo.AppendLine(Rientro(vista) + riga);
			}
			if (Telefono.Sovrapposizione != null)
				testo.AppendLine("[" + Uniga(Telefono.Sovrapposizione) + "]");
			// At most one of these three dialog lines is printed, since Dialogo holds a single
			// dialog.
			AlertDialog avviso = Telefono.Dialogo as AlertDialog;
			if (avviso != null)
				testo.AppendLine("[dialog " + avviso.Titolo + ": " + Uniga(avviso.Messaggio) + " | buttons: " + string.Join(", ", avviso.Pulsanti.Select(p => p.Key)) + "]");
			if (Telefono.Dialogo is DatePickerDialog)
				testo.AppendLine("[date picker " + ((DatePickerDialog)Telefono.Dialogo).Data.ToString("dd/MM/yyyy") + "]");
			if (Telefono.Dialogo is TimePickerDialog)
				testo.AppendLine("[time picker " + ((TimePickerDialog)Telefono.Dialogo).Ora.ToString("h\\:mm") + "]");
			return testo.ToString();
		}

		string Descrivi(View vista)
		{
			List<string> parti = new List<string>();
			ExpandableListView lista = vista.Parent as ExpandableListView;
			if (lista != null)
			{
				// Every child of the list must appear in Righe, since First throws otherwise.
				Tuple<int, int, View> riga = lista.Righe.First(r => r.Item3 == vista);
				// A negative child index marks a group row. So (2, -1) prints "group 2", plus "
				// (expanded)" when the group is open, and (2, 0) prints "stop 2 0", the numbers
				// that "open 2 0" takes.
				parti.Add(riga.Item2 < 0 ? "group " + riga.Item1 + (lista.IsGroupExpanded(riga.Item1) ? " (expanded)" : "") : "stop " + riga.Item1 + " " + riga.Item2);
			}
			if (vista.Id != -1 && NomeId(vista.Id) != null)
				parti.Add(NomeId(vista.Id) + " " + vista.GetType().Name);
			// An empty text is printed only when the view is already labelled, so a bare empty
			// TextView stays out.
			if (vista is TextView && (((TextView)vista).Text != "" || parti.Count > 0))
				parti.Add("\"" + Uniga(((TextView)vista).Text) + "\"");
			// Views with no row, id or text are skipped even when disabled or checked, because
			// those flags are added after this test.
			if (parti.Count == 0)
				return null;
			if (!vista.Enabled)
				parti.Add("[disabled]");
			if ((vista as CompoundButton)?.Checked == true)
				parti.Add("[checked]");
			// An Immagine of 0 means no image.
			if (vista is ImageView && ((ImageView)vista).Immagine != 0)
				parti.Add("[image " + Telefono.NomeRisorsa("Drawable", ((ImageView)vista).Immagine) + "]");
			if (vista.Sfondo != null)
				parti.Add("[background " + vista.Sfondo + "]");
			return string.Join(" ", parti);
		}

		static string Rientro(View vista)
		{
			int livello = 0;
			// Adds one level per ancestor, two spaces each: a view with no parent is flush left,
			// and its grandchildren get four spaces.
			for (View v = vista.Parent; v != null; v = v.Parent)
				livello++;
			return new string(' ', 2 * livello);
		}

		/// <summary>
		/// Null prints as empty, and each line break becomes " / ", so "a\r\nb" gives "a / b".
		/// </summary>
		static string Uniga(string testo) { return (testo ?? "").Replace("\r", "").Replace("\n", " / "); }
	}
}
