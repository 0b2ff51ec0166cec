// The server stand-in's data: the JSON file (the app's own field names) and the work of the eleven
// methods the app's proxies call. Changes are kept in memory while the server runs.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Server
{
	public class Dati
	{
		public Dati(JObject radice)
		{
			Radice = radice;
			// A date written as a time alone ("08:30") is today at that time.
			foreach (JValue valore in radice.Descendants().OfType<JValue>().Where(v => v.Type == JTokenType.String).ToList())
			{
				if (Regex.IsMatch((string)valore, @"^\d{1,2}:\d{2}$"))
					valore.Value = DateTime.Today.Add(TimeSpan.Parse((string)valore));
			}
			// Lists are never null: a missing one is an empty one.
			foreach (string nome in new[] { "Utenti", "Giornate", "Servizi" })
				Lista(radice, nome);
			foreach (JObject servizio in Servizi)
			{
				Lista(servizio, "Anomalie");
				foreach (JObject tappa in Lista(servizio, "Tappe"))
					Stato(tappa);
			}
		}

		public static Dati Carica(string file) { return new Dati(JObject.Parse(File.ReadAllText(file))); }

		public JObject Radice { get; }

		/// <summary>Error reports and positions received, as kept: (idUtente, text) and (idUtente, data, lat, lon).</summary>
		public List<Tuple<int, string>> Errori { get; } = new List<Tuple<int, string>>();
		public List<Tuple<int, DateTime, decimal, decimal>> Posizioni { get; } = new List<Tuple<int, DateTime, decimal, decimal>>();

		public IEnumerable<JObject> Giornate { get { return Elenco(Radice, "Giornate"); } }
		public IEnumerable<JObject> Servizi { get { return Elenco(Radice, "Servizi"); } }

		static IEnumerable<JObject> Elenco(JObject oggetto, string nome) { return ((JArray)oggetto[nome]).Cast<JObject>(); }

		static IEnumerable<JObject> Lista(JObject oggetto, string nome)
		{
			if (!(oggetto[nome] is JArray))
				oggetto[nome] = new JArray();
			return Elenco(oggetto, nome);
		}

		static DateTime? Data(JObject oggetto, string nome)
		{
			return oggetto[nome] == null || oggetto[nome].Type == JTokenType.Null ? (DateTime?)null : (DateTime)oggetto[nome];
		}

		static int ProssimoId(IEnumerable<JObject> elenco, string nome)
		{
			return elenco.Select(o => (int?)o[nome] ?? 0).DefaultIfEmpty(0).Max() + 1;
		}

		// ---------- Utenti ----------

		/// <summary>"user|password": the user's record when both match, else "".</summary>
		public string VerificaCredenziali(string credenziali)
		{
			int separatore = credenziali.IndexOf('|');
			if (separatore < 0)
				return "";
			string utente = credenziali.Substring(0, separatore), password = credenziali.Substring(separatore + 1);
			JObject trovato = Elenco(Radice, "Utenti").FirstOrDefault(u => (string)u["Username"] == utente && (string)u["Password"] == password);
			if (trovato == null)
				return "";
			JObject risposta = new JObject();
			foreach (string campo in new[] { "IdUtente", "Cognome", "Nome", "AutistaAziendale", "AutistaCodice" })
				risposta[campo] = trovato[campo];
			return risposta.ToString(Formatting.None);
		}

		// ---------- Giornate ----------

		/// <summary>The driver's day on that date (the latest, once a day is opened beside a planned one), else "".</summary>
		public string RecuperaDatiGiornata(int autistaCodice, DateTime data)
		{
			JObject giornata = Giornate.LastOrDefault(g => (int)g["AutistaCodice"] == autistaCodice && Data(g, "DataGiornata")?.Date == data.Date);
			return giornata == null ? "" : giornata.ToString(Formatting.None);
		}

		/// <summary>The id of the driver's latest day before data that is opened and not closed, else "".</summary>
		public string GiornataApertaPrecedente(int autistaCodice, DateTime data)
		{
			JObject giornata = Giornate.Where(g => (int)g["AutistaCodice"] == autistaCodice && Data(g, "DataGiornata")?.Date < data.Date
					&& Data(g, "Inizio_Ora") != null && Data(g, "Fine_Ora") == null)
				.OrderBy(g => Data(g, "DataGiornata")).LastOrDefault();
			return giornata == null ? "" : ((int)giornata["IdGiornata"]).ToString();
		}

		public string GiornataDettaglio(int idGiornata)
		{
			JObject giornata = Giornate.FirstOrDefault(g => (int?)g["IdGiornata"] == idGiornata);
			return giornata == null ? "" : giornata.ToString(Formatting.None);
		}

		/// <summary>A day with no IdGiornata is added under a new id; otherwise it replaces that day.</summary>
		public string SalvaDati_Giornata(string json)
		{
			JObject giornata = JObject.Parse(json);
			JObject esistente = Giornate.FirstOrDefault(g => (int?)g["IdGiornata"] == (int?)giornata["IdGiornata"]);
			if (esistente != null)
				esistente.Replace(giornata);
			else
			{
				giornata["IdGiornata"] = ProssimoId(Giornate, "IdGiornata");
				((JArray)Radice["Giornate"]).Add(giornata);
			}
			return null;
		}

		// ---------- Servizi ----------

		/// <summary>The driver's jobs on that date, by time, each with its stops and anomaly types.</summary>
		public string RecuperaServiziTappe(int autistaCodice, DateTime data)
		{
			return new JArray(Servizi.Where(s => (int)s["AutistaCodice"] == autistaCodice && Data(s, "Servizio_DataOra")?.Date == data.Date)
				.OrderBy(s => Data(s, "Servizio_DataOra"))).ToString(Formatting.None);
		}

		/// <summary>
		/// Replaces the stop with that IdTappa; it gets a new IdEvento when it first gets its start
		/// (type 12: its end).
		/// </summary>
		public string SalvaDati_Tappa(string json)
		{
			JObject tappa = JObject.Parse(json);
			JObject esistente = Servizi.SelectMany(s => Elenco(s, "Tappe")).FirstOrDefault(t => (int?)t["IdTappa"] == (int?)tappa["IdTappa"]);
			if (esistente == null)
				throw new ArgumentException("Tappa sconosciuta: " + tappa["IdTappa"]);
			bool iniziata = Data(tappa, (int)tappa["IdTipoTappa"] == 12 ? "Evento_DataOraFine" : "Evento_DataOraInizio") != null;
			if (iniziata && tappa["IdEvento"].Type == JTokenType.Null)
				tappa["IdEvento"] = ProssimoId(Servizi.SelectMany(s => Elenco(s, "Tappe")), "IdEvento");
			Stato(tappa);
			esistente.Replace(tappa);
			return null;
		}

		/// <summary>
		/// Types 10 and 12 have one time each (10 its start, 12 its end): 4 once it is set, else 1.
		/// Others: 4 with an end, 3 with a start, 2 with only the arrival, else 1. Editable below 4.
		/// </summary>
		static void Stato(JObject tappa)
		{
			int tipo = (int)tappa["IdTipoTappa"];
			int stato;
			if (tipo == 10 || tipo == 12)
				stato = Data(tappa, tipo == 10 ? "Evento_DataOraInizio" : "Evento_DataOraFine") != null ? 4 : 1;
			else if (Data(tappa, "Evento_DataOraFine") != null)
				stato = 4;
			else if (Data(tappa, "Evento_DataOraInizio") != null)
				stato = 3;
			else
				stato = Data(tappa, "ArrivatoA") != null ? 2 : 1;
			tappa["InLavorazione"] = stato;
			tappa["Modificabile"] = stato < 4;
		}

		// ---------- NoteServizio, Errori, Localizzazione, Versioni ----------

		public string SalvaNoteServizio(string json)
		{
			JObject servizio = JObject.Parse(json);
			JObject esistente = Servizi.FirstOrDefault(s => (int)s["IdServizio"] == (int)servizio["IdServizio"]);
			if (esistente == null)
				throw new ArgumentException("Servizio sconosciuto: " + servizio["IdServizio"]);
			esistente["Servizio_Note"] = servizio["Servizio_Note"];
			return null;
		}

		public string CaricaErrore(string testo, int idUtente)
		{
			Errori.Add(Tuple.Create(idUtente, testo));
			return null;
		}

		public string CaricaCordinateGeografiche(int idUtente, DateTime data, decimal lat, decimal lon)
		{
			Posizioni.Add(Tuple.Create(idUtente, data, lat, lon));
			return null;
		}

		public string RecuperaVersioneAttiva() { return (string)Radice["Versione"] ?? ""; }
	}
}
