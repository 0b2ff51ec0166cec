// Stand-in for the company's seven SOAP web services (Utenti, Giornate, Servizi, NoteServizio,
// Errori, Versioni, Localizzazione .asmx), which cannot be had: SOAP 1.1 over HTTP on this machine
// (HttpListener), document/literal wrapped in http://tempuri.org/, the method taken from SOAPAction.
// The AuthHeader is accepted and not checked. Start: mono Server.exe DATAFILE [URL].
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;
using System.Xml;
using System.Xml.Linq;

namespace Server
{
	public class ServerSoap
	{
		static readonly XNamespace soap = "http://schemas.xmlsoap.org/soap/envelope/";
		static readonly XNamespace tempuri = "http://tempuri.org/";

		readonly HttpListener ascoltatore = new HttpListener();
		readonly TextWriter uscita;
		readonly Dictionary<string, Func<Argomenti, string>> metodi;

		public ServerSoap(Dati dati, string url, TextWriter uscita)
		{
			Dati = dati;
			this.uscita = uscita;
			ascoltatore.Prefixes.Add(url);
			metodi = new Dictionary<string, Func<Argomenti, string>>
			{
				["Utenti.VerificaCredenziali"] = a => dati.VerificaCredenziali(a.Testo("credenziali")),
				["Giornate.RecuperaDatiGiornata"] = a => dati.RecuperaDatiGiornata(a.Intero("autistaCodice"), a.Data("data")),
				["Giornate.GiornataApertaPrecedente"] = a => dati.GiornataApertaPrecedente(a.Intero("autistaCodice"), a.Data("data")),
				["Giornate.GiornataDettaglio"] = a => dati.GiornataDettaglio(a.Intero("idGiornata")),
				["Giornate.SalvaDati_Giornata"] = a => dati.SalvaDati_Giornata(a.Testo("json")),
				["Servizi.RecuperaServiziTappe"] = a => dati.RecuperaServiziTappe(a.Intero("autistaCodice"), a.Data("data")),
				["Servizi.SalvaDati_Tappa"] = a => dati.SalvaDati_Tappa(a.Testo("json")),
				["NoteServizio.SalvaNoteServizio"] = a => dati.SalvaNoteServizio(a.Testo("json")),
				["Errori.CaricaErrore"] = a => dati.CaricaErrore(a.Testo("testo"), a.Intero("idUtente")),
				["Localizzazione.CaricaCordinateGeografiche"] = a => dati.CaricaCordinateGeografiche(a.Intero("idUtente"), a.Data("data"),
					a.Decimale("lat"), a.Decimale("lon")),
				["Versioni.RecuperaVersioneAttiva"] = a => dati.RecuperaVersioneAttiva(),
			};
		}

		public Dati Dati { get; }

		public static int Main(string[] args)
		{
			if (args.Length < 1)
			{
				Console.Error.WriteLine("uso: mono Server.exe DATAFILE [URL]");
				return 2;
			}
			string url = args.Length > 1 ? args[1] : UrlDellApp();
			ServerSoap server = new ServerSoap(Dati.Carica(args[0]), url, Console.Out);
			server.Avvia();
			Console.WriteLine("Server in ascolto su " + url);
			Thread.Sleep(Timeout.Infinite);
			return 0;
		}

		/// <summary>The URL_WebService of the app's Strings.xml, copied beside this program.</summary>
		public static string UrlDellApp()
		{
			string file = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Strings.xml");
			return XElement.Load(file).Elements("string").First(e => (string)e.Attribute("name") == "URL_WebService").Value;
		}

		public void Avvia()
		{
			ascoltatore.Start();
			new Thread(() =>
			{
				while (ascoltatore.IsListening)
				{
					HttpListenerContext contesto;
					try
					{
						contesto = ascoltatore.GetContext();
					}
					catch (Exception)
					{
						return;
					}
					Rispondi(contesto);
				}
			}) { IsBackground = true }.Start();
		}

		public void Ferma() { ascoltatore.Close(); }

		void Rispondi(HttpListenerContext contesto)
		{
			string servizio = Path.GetFileNameWithoutExtension(contesto.Request.Url.AbsolutePath);
			string metodo = (contesto.Request.Headers["SOAPAction"] ?? "").Trim('"');
			metodo = metodo.Substring(metodo.LastIndexOf('/') + 1);
			string risposta;
			int stato = 200;
			try
			{
				XElement involucro = XDocument.Load(contesto.Request.InputStream).Root.Element(soap + "Body").Elements().First();
				Argomenti argomenti = new Argomenti(involucro.Elements().ToDictionary(e => e.Name.LocalName, e => e.Value));
				uscita.WriteLine(servizio + "." + metodo + "(" + string.Join(", ", argomenti.Valori.Select(v => v.Key + "=" + v.Value)) + ")");
				Func<Argomenti, string> esegui;
				if (!metodi.TryGetValue(servizio + "." + metodo, out esegui))
					throw new SoapErrore("soap:Client", "Servizio o metodo sconosciuto: " + servizio + "." + metodo);
				string risultato;
				lock (Dati)
					risultato = esegui(argomenti);
				XElement corpo = new XElement(tempuri + (metodo + "Response"));
				if (risultato != null)
					corpo.Add(new XElement(tempuri + (metodo + "Result"), risultato));
				risposta = Involucro(corpo);
			}
			catch (Exception errore)
			{
				stato = 500;
				SoapErrore soapErrore = errore as SoapErrore;
				uscita.WriteLine("  errore: " + errore.Message);
				risposta = Involucro(new XElement(soap + "Fault",
					new XElement("faultcode", soapErrore != null ? soapErrore.Codice : "soap:Server"),
					new XElement("faultstring", errore.Message)));
			}
			byte[] byteRisposta = Encoding.UTF8.GetBytes(risposta);
			contesto.Response.StatusCode = stato;
			contesto.Response.ContentType = "text/xml; charset=utf-8";
			contesto.Response.ContentLength64 = byteRisposta.Length;
			contesto.Response.OutputStream.Write(byteRisposta, 0, byteRisposta.Length);
			contesto.Response.Close();
		}

		static string Involucro(XElement corpo)
		{
			return "<?xml version=\"1.0\" encoding=\"utf-8\"?>" + new XElement(soap + "Envelope", new XAttribute(XNamespace.Xmlns + "soap", soap),
				new XElement(soap + "Body", corpo)).ToString(SaveOptions.DisableFormatting);
		}

		class SoapErrore : Exception
		{
			public SoapErrore(string codice, string messaggio) : base(messaggio) { Codice = codice; }

			public string Codice { get; }
		}

		/// <summary>The wrapped arguments, read by name and type as xsd writes them.</summary>
		public class Argomenti
		{
			public Argomenti(Dictionary<string, string> valori) { Valori = valori; }

			public Dictionary<string, string> Valori { get; }

			public string Testo(string nome) { return Valori[nome]; }

			public int Intero(string nome) { return XmlConvert.ToInt32(Valori[nome]); }

			public decimal Decimale(string nome) { return XmlConvert.ToDecimal(Valori[nome]); }

			public DateTime Data(string nome) { return XmlConvert.ToDateTime(Valori[nome], XmlDateTimeSerializationMode.Local); }
		}
	}
}
