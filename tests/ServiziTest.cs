/*
 * Tests for the service list and for recording stops, through the Banco bench. Most tests start
 * from Elenco, which gives a day already open and lets a test edit the starting services. It logs
 * in, opens the list and expands the first service. Commands such as open g s, tap and time drive
 * the stop screen, and each returns the new screen dump. Results are checked with banco.Tappa(id),
 * with the expected ids following the service and stop positions used in each test.
 */
using System;
using Newtonsoft.Json.Linq;
using Xunit;

namespace Tests
{
	public class ServiziTest
	{
		static readonly string oggi = DateTime.Today.ToString("dd/MM/yyyy");

		/// <summary>
		/// OggiAperta runs before the caller's edit, so the edit sees and may override the open
		/// day. The returned Banco is already showing the list with group 0 expanded, and the
		/// caller must dispose it.
		/// </summary>
		static Banco Elenco(Action<JObject> modifica = null)
		{
			Banco banco = new Banco(dati =>
			{
				Banco.OggiAperta(dati);
				modifica?.Invoke(dati);
			});
			banco.Entra("mrossi", "rossi");
			banco.Fai("tap elencaServizi", "expand 0");
			return banco;
		}

		/// <summary>
		/// Gives today at the given hour and minute, the way stop times typed with the time command
		/// are saved.
		/// </summary>
		static DateTime Alle(int ore, int minuti) { return DateTime.Today.AddHours(ore).AddMinutes(minuti); }

		[Fact]
		public void LElencoColoraIServiziEMostraLeTappeSecondoIlLoroStato()
		{
			using (Banco banco = Elenco(dati =>
			{
				// Stop states are set directly: start only, arrival only, start only, start and
				// end, with the fifth stop left untouched.
				JToken tappe = dati["Servizi"][0]["Tappe"];
				tappe[0]["Evento_DataOraInizio"] = "08:05";
				tappe[1]["ArrivatoA"] = "09:00";
				tappe[2]["Evento_DataOraInizio"] = "10:30";
				tappe[3]["Evento_DataOraInizio"] = "12:00";
				tappe[3]["Evento_DataOraFine"] = "12:30";
				dati["Servizi"][1]["Tappe"][0]["Evento_DataOraInizio"] = "16:00";
				dati["Servizi"][1]["Tappe"][0]["Evento_DataOraFine"] = "16:30";
			}))
			{
				string elenco = banco.Fai("expand 1");
				Assert.Contains("txtUtenteVisibile TextView \"Utente: Mario Rossi\"", elenco);
				// Notes are cut to 25 characters plus " ...": "Chiamare il magazzino pri" is
				// exactly 25 characters.
				Assert.Contains("group 0 (expanded) [background #FFFFD7]\n      ServiziGroupHeader TextView \"" + oggi + " 08:00 / Porto - Magazzino Rossi\"\n"
					+ "      popupNote TextView \"Chiamare il magazzino pri ...\"", elenco);
				// A stop with a start and no end shows red, and the start time is appended to its
				// label.
				Assert.Contains("stop 0 0\n      imgTappaCorrente ImageView [image lampeggia_rosso]\n      txtTappaCorrente TextView \"Partenza / " + oggi + " 08:05\"\n    stop", elenco);
				Assert.Contains("stop 0 1\n      imgTappaCorrente ImageView [image lampeggia_giallo]", elenco);
				Assert.Contains("stop 0 2\n      imgTappaCorrente ImageView [image lampeggia_rosso]\n      txtTappaCorrente TextView \"Carico\"\n"
					+ "      txtDataOraInizioCorrente TextView \"Inizio: " + oggi + " 10:30\"\n      txtDataOraFineCorrente TextView \"Fine: \"", elenco);
				// A stop with both start and end shows white.
				Assert.Contains("stop 0 3\n      imgTappaCorrente ImageView [image lampeggia_bianco]", elenco);
				Assert.Contains("stop 0 4\n      imgTappaCorrente ImageView [image lampeggia_verde]\n      txtTappaCorrente TextView \"Fine tratta / \"\n", elenco);
				Assert.Contains("group 1 (expanded) [background #D7FFD7]", elenco);
				Assert.Contains("popupNote TextView \"Vuoto\"", elenco);
				// The completed stop is refused when opened.
				Assert.Contains("stop 0 3 cannot be opened", banco.Fai("open 0 3"));
			}
		}

		[Fact]
		public void RegistrareUnaTappaConArrivoInizioEFine()
		{
			using (Banco banco = Elenco())
			{
				// Opening a stop with no arrival shows the arrival field, and the container and
				// anomaly fields are hidden.
				string arrivo = banco.Fai("open 0 1");
				Assert.Contains("txtTipoEvento TextView \"Stuffing container al magazzino\"", arrivo);
				Assert.Contains("txtTarga TextView \"Mezzo: / AB123CD\"", arrivo);
				Assert.Contains("txtCaption2 TextView \"Inizio: \"\n      etxOra TextView \"\"", arrivo);
				Assert.DoesNotContain("txtCodiceCointainer1", arrivo);
				Assert.DoesNotContain("rdoGrpAnomalie", arrivo);
				string elenco = banco.Fai("tap btnCambiaOrarioArrivatoA", "time 9:00", "tap btnConferma");
				Assert.Contains("stop 0 1\n      imgTappaCorrente ImageView [image lampeggia_giallo]", elenco);
				// Saving only the arrival stores ArrivatoA and creates no event, so IdEvento stays
				// null and the stop turns yellow.
				Assert.Equal(Alle(9, 0), (DateTime)banco.Tappa(2)["ArrivatoA"]);
				Assert.Equal(JTokenType.Null, banco.Tappa(2)["IdEvento"].Type);

				Assert.Contains("edtArrivatoA TextView \"9:00\"", banco.Fai("open 0 1"));
				// A start earlier than the saved arrival is refused.
				Assert.Contains("* toast: L'orario d'inizio indicato è minore a quello di arrivato a", banco.Fai("tap btnCambiaOrario", "time 8:59", "tap btnConferma"));
				elenco = banco.Fai("tap btnCambiaOrario", "time 9:10", "tap btnConferma");
				Assert.Contains("stop 0 1\n      imgTappaCorrente ImageView [image lampeggia_rosso]", elenco);
				Assert.Equal(Alle(9, 10), (DateTime)banco.Tappa(2)["Evento_DataOraInizio"]);
				// Saving the start creates the event, so IdEvento becomes an integer.
				Assert.Equal(JTokenType.Integer, banco.Tappa(2)["IdEvento"].Type);

				// Once started, the stop opens on the end step with the anomaly list and no
				// arrival field.
				string fine = banco.Fai("open 0 1");
				Assert.Contains("txtCaption2 TextView \"Fine: \"", fine);
				Assert.DoesNotContain("edtArrivatoA", fine);
				Assert.Contains("\"Servizio annullato\"\n        \"Attesa al cliente\"\n        \"Container danneggiato\"", fine);
				elenco = banco.Fai("type txtCodiceCointainer1 MSCU1234567", "type txtCheckDigitContainer1 8", "check Attesa al cliente",
					"type edtNote Attesa di venti minuti", "tap btnCambiaOrario", "time 10:00", "tap btnConferma");
				Assert.Contains("group 0 (expanded)", elenco);
				Assert.Contains("stop 0 1\n      imgTappaCorrente ImageView [image lampeggia_bianco]", elenco);
				JObject tappa = banco.Tappa(2);
				Assert.Equal(Alle(10, 0), (DateTime)tappa["Evento_DataOraFine"]);
				Assert.Equal("MSCU1234567", (string)tappa["CodiceContainer_1"]);
				Assert.Equal("8", (string)tappa["CheckDigitContainer_1"]);
				// Checking "Attesa al cliente" is expected to store IdTipoAnomalia 61.
				Assert.Equal(61, (int)tappa["IdTipoAnomalia"]);
				Assert.Equal("Attesa di venti minuti", (string)tappa["Evento_Note"]);
				Assert.Equal(4, (int)tappa["InLavorazione"]);
			}
		}

		[Fact]
		public void LaFineVuoleOrarioDopoLInizioEContainerACoppieSalvoLAnomalia60()
		{
			using (Banco banco = Elenco(dati =>
			{
				// Stop 1 starts already begun at 09:10 with an event, so opening it goes to the
				// end step.
				dati["Servizi"][0]["Tappe"][1]["Evento_DataOraInizio"] = "09:10";
				dati["Servizi"][0]["Tappe"][1]["IdEvento"] = 1;
				dati["Servizi"][0]["Tappe"][4]["IdEvento"] = 2;
			}))
			{
				banco.Fai("open 0 1", "tap btnCambiaOrario");
				// An end equal to the start is refused.
				Assert.Contains("* toast: L'orario indicato è minore/uguale a quello di inizio", banco.Fai("time 9:10", "tap btnConferma"));
				// Container fields must come in pairs: a code without its check digit and a check
				// digit without its code give two messages, joined in one toast.
				Assert.Contains("* toast: Indicare il check digit per il primo container.Indicare il codice per il secondo container.",
					banco.Fai("tap btnCambiaOrario", "time 9:30", "type txtCodiceCointainer1 MSCU1234567", "type txtCheckDigitContainer2 3", "tap btnConferma"));
				// With "Servizio annullato" checked, the same incomplete container fields are
				// accepted and the stop is saved as IdTipoAnomalia 60.
				Assert.Contains("== Elenco Servizi ==", banco.Fai("check Servizio annullato", "tap btnConferma"));
				Assert.Equal(60, (int)banco.Tappa(2)["IdTipoAnomalia"]);
				Assert.Equal(4, (int)banco.Tappa(2)["InLavorazione"]);

				// The end of a stop of type 12 whose event exists: it has no notes row.
				Assert.Contains("Fine tratta / " + oggi + " 13:15", banco.Fai("open 0 4", "tap btnCambiaOrario", "time 13:15", "tap btnConferma"));
				Assert.Equal(Alle(13, 15), (DateTime)banco.Tappa(5)["Evento_DataOraFine"]);
			}
		}

		[Fact]
		public void TargaSigilliEFineTratta()
		{
			using (Banco banco = Elenco())
			{
				// The first stop asks to confirm the plate and has no notes field.
				string targa = banco.Fai("open 0 0");
				Assert.Contains("radioTargaConferma RadioButton \"Targa confermata\"", targa);
				Assert.DoesNotContain("edtNote", targa);
				// A plate typed while Confermata is selected is refused, and Errata with an empty
				// plate is refused too.
				Assert.Contains("* toast: E' stata indicata una targa ma il flag è impostato su Confermata",
					banco.Fai("check radioTargaConferma", "type etxTarga ZZ999ZZ", "tap btnConferma"));
				Assert.Contains("* toast: Indicare la nuova targa", banco.Fai("check radioTargaErrata", "type etxTarga", "tap btnConferma"));
				Assert.Contains("Partenza / " + oggi + " 07:30", banco.Fai("type etxTarga ZZ999ZZ", "tap btnCambiaOrario", "time 7:30", "tap btnConferma"));
				Assert.False((bool)banco.Tappa(1)["TargaConfermata"]);
				Assert.Equal("ZZ999ZZ", (string)banco.Tappa(1)["TargaModificata"]);
				// Saving a changed plate stores it and makes the stop no longer editable.
				Assert.False((bool)banco.Tappa(1)["Modificabile"]);

				// Seal fields appear only after the stop's start is saved.
				Assert.DoesNotContain("edttxtSigillo", banco.Fai("open 0 2"));
				banco.Fai("tap btnCambiaOrario", "time 10:30", "tap btnConferma");
				Assert.Contains("edttxtSigillo EditText", banco.Fai("open 0 2"));
				banco.Fai("type edttxtSigillo S-001", "type edttxtSigillo_2 S-002", "tap btnCambiaOrario", "time 11:00", "tap btnConferma");
				Assert.Equal("S-001", (string)banco.Tappa(3)["Sigillo_1"]);
				Assert.Equal("S-002", (string)banco.Tappa(3)["Sigillo_2"]);
				Assert.Equal(4, (int)banco.Tappa(3)["InLavorazione"]);

				Assert.Contains("Fine tratta / " + oggi + " 13:15", banco.Fai("open 0 4", "tap btnCambiaOrario", "time 13:15", "tap btnConferma"));
				Assert.Equal(Alle(13, 15), (DateTime)banco.Tappa(5)["Evento_DataOraFine"]);
				// Fine tratta records only an end, so its start stays null.
				Assert.Equal(JTokenType.Null, banco.Tappa(5)["Evento_DataOraInizio"].Type);
			}
		}

		[Fact]
		public void LAutistaNonAziendaleChiudeInUnPassoEVedeSoloLeSueTappe()
		{
			using (Banco banco = new Banco())
			{
				// The second driver needs no Elenco, because the list comes up after login, and
				// the two dumps are joined so both can be checked.
				string elenco = banco.Entra("gverdi", "verdi") + banco.Fai("expand 0");
				Assert.Contains("group 0 (expanded) [background #FFE1E1]", elenco);
				// "Ingresso dal cancello 3, " is 25 characters ending in a space, which gives the
				// double space before the dots.
				Assert.Contains("popupNote TextView \"Ingresso dal cancello 3,  ...\"", elenco);
				Assert.Contains("stop 0 0 cannot be opened", banco.Fai("open 0 0"));
				// Stops outside this driver are refused.
				Assert.Contains("stop 0 4 cannot be opened", banco.Fai("open 0 4"));

				// Taken before opening the stop, so the saved start must fall between this time
				// and the check.
				DateTime aperta = DateTime.Now;
				string passo = banco.Fai("open 0 1");
				Assert.Contains("txtCaption2 TextView \"Fine: \"", passo);
				Assert.DoesNotContain("edtArrivatoA", passo);
				// The end field is prefilled on opening, and one tap on Conferma saves both start
				// and end.
				string fine = Fine(banco);
				elenco = banco.Fai("type txtCodiceCointainer1 TGHU7654321", "type txtCheckDigitContainer1 5", "type edtNote Fatto", "tap btnConferma");
				Assert.Contains("stop 0 1\n      imgTappaCorrente ImageView [image lampeggia_bianco]", elenco);
				JObject tappa = banco.Tappa(8);
				Assert.Equal(4, (int)tappa["InLavorazione"]);
				// Start when the stop was opened, end as the field shows it.
				Assert.InRange((DateTime)tappa["Evento_DataOraInizio"], aperta, DateTime.Now);
				Assert.Equal(DateTime.Today.Add(TimeSpan.Parse(fine)), (DateTime)tappa["Evento_DataOraFine"]);
				Assert.Equal("TGHU7654321", (string)tappa["CodiceContainer_1"]);
				Assert.Equal("Fatto", (string)tappa["Evento_Note"]);

				Assert.Contains("txtCaption2 TextView \"Inizio: \"", banco.Fai("open 0 2"));

				// A one-step save that failed is retried with the same start and end.
				banco.Fai("back", "expand 0", "open 0 3");
				fine = Fine(banco);
				banco.FermaServer();
				// The failed confirm leaves the screen open with its times, so the retry after
				// back saves the same end.
				Assert.Contains("[AndHUD toast: La connessione internet ha restituito un errore.", banco.Fai("tap btnConferma"));
				banco.AvviaServer();
				Assert.Contains("== Elenco Servizi ==", banco.Fai("back", "tap btnConferma"));
				Assert.Equal(4, (int)banco.Tappa(10)["InLavorazione"]);
				Assert.Equal(DateTime.Today.Add(TimeSpan.Parse(fine)), (DateTime)banco.Tappa(10)["Evento_DataOraFine"]);
			}
		}

		static string Fine(Banco banco)
		{
			// Reads the time field of the screen now shown, so it must be called while a stop
			// screen is open.
			return banco.Telefono.Attivita.FindViewById<Android.Widget.TextView>(AppContainer.Resource.Id.etxOra).Text;
		}

		[Fact]
		public void UnSalvataggioFallitoLasciaLaTappaComEra()
		{
			using (Banco banco = Elenco())
			{
				// The start is set while the server is up, and only the confirm fails.
				banco.Fai("open 0 2", "tap btnCambiaOrario", "time 10:30");
				banco.FermaServer();
				string fallito = banco.Fai("tap btnConferma");
				Assert.Contains("[AndHUD toast: La connessione internet ha restituito un errore. Premere il tasto back per continuare.]", fallito);
				Assert.Contains("txtCaption2 TextView \"Inizio: \"", fallito);

				banco.AvviaServer();
				// Back dismisses the warning, and the same screen confirms the start already
				// picked.
				Assert.Contains("== Elenco Servizi ==", banco.Fai("back", "tap btnConferma"));
				Assert.Equal(Alle(10, 30), (DateTime)banco.Tappa(3)["Evento_DataOraInizio"]);
				// Only the start is saved; the end stays null.
				Assert.Equal(JTokenType.Null, banco.Tappa(3)["Evento_DataOraFine"].Type);
			}
		}

		[Fact]
		public void ModificareLeNoteDiUnServizio()
		{
			using (Banco banco = Elenco())
			{
				// The index picks the service whose notes button is tapped; the screen shows its
				// label and current notes.
				string note = banco.Fai("tap pulsanteAggiornaNoteServizio 2");
				Assert.Contains("txtLabelServizio TextView \"Interporto\"", note);
				Assert.Contains("txtNote EditText \"Vuoto\"", note);
				string elenco = banco.Fai("type txtNote Ritirare le chiavi in portineria", "tap btnSalva");
				// After saving, the list comes back with that service's group expanded and its
				// shortened note.
				Assert.Contains("group 1 (expanded)", elenco);
				Assert.Contains("popupNote TextView \"Ritirare le chiavi in por ...\"", elenco);
				lock (banco.Dati)
					Assert.Equal("Ritirare le chiavi in portineria", (string)banco.Dati.Radice["Servizi"][1]["Servizio_Note"]);
			}
		}

		[Fact]
		public void SenzaServerLElencoAvvisaEBackTornaAllaHome()
		{
			using (Banco banco = Elenco())
			{
				banco.Fai("back");
				banco.FermaServer();
				string giu = banco.Fai("tap elencaServizi");
				// The list screen shows the same warning with its own " / " separators, and no
				// groups are drawn.
				Assert.Contains("[AndHUD toast: La connessione internet  / ha restituito un errore.  / Premere il tasto back per continuare.]", giu);
				Assert.DoesNotContain("group 0", giu);
				Assert.Contains("== Home ==", banco.Fai("back"));
			}
		}
	}
}
