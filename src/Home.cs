/*
 * Home shows the working-day screen for a user whose JSON is stored under the "UtenteCorrente"
 * preference. GestisciHome sends a user who is not a company driver straight to
 * ElencoServiziTappe. For a company driver it inflates the layout, hides the day controls and asks
 * the Giornate web service for today's day on a background task. A continuation then shows and
 * enables the buttons on the UI thread, depending on whether the day is unopened, open or closed.
 * The task and its continuation share classeJson, boG and EccezioneTimeOut. The open and close
 * taps start the Giornata activity with extras built from that state and from the stored user.
 */
using System;
using System.Net;
using Android.App;
using Android.OS;
using Android.Views;
using Android.Widget;
using Newtonsoft.Json;
using Android.Preferences;
using Android.Content;
using System.Threading.Tasks;
using AndroidHUD;

namespace AppContainer
{
	/// <summary>
	/// This is not the launcher. MainActivity starts it after a login or when it finds a remembered
	/// user, and rimuoviAccesso_Click leaves it by restarting MainActivity in a cleared task.
	/// </summary>
	[Activity (Label = "Home", MainLauncher = false, Icon = "@drawable/icon",Theme= "@android:style/Theme.Holo.Light.DarkActionBar")]		
	public class Home : Activity
	{
		#region "Controlli"
		private Button apriGiornata;
		private Button chiudiGiornata;
		private Button elencaServizi;
		private Button chiudiApp;

		private Button rimuoviAccesso;
		#endregion

		private TextView testoApriGiornata;
		private TextView testoChiudiGiornata;

		#region "Proprietà"
		/// <summary>
		/// Gestione del log
		/// </summary>
		private GestioneLog m_GestLog=new GestioneLog();
		public GestioneLog GestLog
		{
			get
			{
				return m_GestLog;
			}
			set
			{
				m_GestLog=value;
			}
		}		
		/// <summary>
		/// Holds the raw JSON of the day returned by RecuperaDatiGiornata, and is cleared just
		/// before that call so a failed call leaves it empty. chiudiGiornata_Click forwards it as
		/// the "bo" extra, and the "Si" path of apriGiornata_Click overwrites it with the detail of
		/// the earlier open day.
		/// </summary>
		private string classeJson
		{
			get;
			set;
		}
		/// <summary>
		/// Holds the day parsed from classeJson in the continuation; the state branches decide on
		/// its Inizio_Ora and Fine_Ora.
		/// </summary>
		private BOGiornata boG
		{
			get;
			set;
		}
		private bool EccezioneTimeOut
		{
			get;
			set;
		}
		#endregion

		protected override void OnCreate (Bundle bundle)
		{
			base.OnCreate (bundle);
			AppGlobal.getInstance().WriteInfoLog("Start: Home.OnCreate");
			GestisciHome();
			AppGlobal.getInstance().WriteInfoLog("End: Home.OnCreate");
		}
		protected override void OnResume() 
		{
			base.OnResume();
			AppGlobal.getInstance().WriteInfoLog("Start: Home.OnResume");
			// On a fresh start Android calls OnResume right after OnCreate, so GestisciHome runs
			// twice then. Running it here also reloads the day whenever the user comes back from
			// Giornata or another screen.
			GestisciHome();
			AppGlobal.getInstance().WriteInfoLog("End: Home.OnResume");
		}
		/// <summary>
		/// Reads the stored user, then either redirects or rebuilds the screen and starts the day
		/// load. Any exception thrown on this thread, including one from parsing the stored JSON,
		/// is logged and reported through GestLog, and the screen is left as it was.
		/// </summary>
		private void GestisciHome()
		{
			AppGlobal.getInstance().WriteInfoLog("Start: Home.GestisciHome");
			try
			{
				ISharedPreferences prefs;                                              
				prefs = PreferenceManager.GetDefaultSharedPreferences(Application.Context);
				string UtenteJson= "";
				BOUtente boUtente=new BOUtente();
				UtenteJson = prefs.GetString("UtenteCorrente", "");
				// With no stored user nothing is inflated or started, and the method only writes
				// its log lines.
				if (UtenteJson!="")
				{
					boUtente = JsonConvert.DeserializeObject<BOUtente>(UtenteJson);
					// Users with AutistaAziendale false never see this screen's controls. This
					// activity is not finished, so coming back to it runs OnResume and redirects
					// again.
					if (boUtente.AutistaAziendale==false)
					{
						var intent = new Intent(this, typeof(ElencoServiziTappe));
						StartActivity(intent);
					}
					else
					{
						// Every day button and label starts hidden, and stays hidden until the
						// server answers without an exception.
						SetContentView (Resource.Layout.Home);

						chiudiApp = FindViewById<Button>(Resource.Id.chiudiApp);
						apriGiornata = FindViewById<Button>(Resource.Id.apriGiornata);
						chiudiGiornata = FindViewById<Button>(Resource.Id.chiudiGiornata);
						elencaServizi = FindViewById<Button>(Resource.Id.elencaServizi);

						testoApriGiornata = FindViewById<TextView>(Resource.Id.testoApriGiornata);
						testoChiudiGiornata = FindViewById<TextView>(Resource.Id.testoChiudiGiornata);

						rimuoviAccesso = FindViewById<Button>(Resource.Id.rimuoviAccesso);

						apriGiornata.Visibility = ViewStates.Gone;
						chiudiGiornata.Visibility = ViewStates.Gone;
						elencaServizi.Visibility = ViewStates.Gone;
						testoApriGiornata.Visibility = ViewStates.Gone;
						testoChiudiGiornata.Visibility = ViewStates.Gone;
						chiudiApp.Visibility = ViewStates.Gone;
						rimuoviAccesso.Visibility = ViewStates.Visible;
						TextView txtUtenteVisibile=FindViewById<TextView>(Resource.Id.textView1);
						// The layout is re-inflated just above, so this append starts from the
						// layout's own text on each run and the name is not repeated.
						txtUtenteVisibile.Text += " "+ boUtente.Nome + " "+ boUtente.Cognome;
						// StartNew runs the service call off the UI thread. The catch inside
						// swallows every exception, so the continuation always runs, and it learns
						// of a failure only from the flag.
						var task = Task.Factory.StartNew (() => 
						{
							AndHUD.Shared.Show (this, "", -1, MaskType.Black);
							// Builds today with the time cut off: a call at 15:42 sends that date
							// at 00:00.
							DateTime data = new DateTime (DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day);
							try
							{
								EccezioneTimeOut=false;
								AppGlobal.getInstance().WriteInfoLog("Chiamata servizio RecuperaDatiGiornata");
								AppContainer.WSGiornate.AuthHeader wsCred = new AppContainer.WSGiornate.AuthHeader();
								wsCred.Username = "sviluppo";
								wsCred.Password = "PASSWORD_PLACEHOLDER";
								AppContainer.WSGiornate.Giornate servizioG = new AppContainer.WSGiornate.Giornate();
								// The address is the URL_WebService resource followed by
								// "Giornate.asmx". The timeout comes from the TimeOut_WebService
								// resource, which must parse as an integer; a non-numeric value
								// throws here and is handled like a failed call.
								string url = Application.Context.Resources.GetString(Resource.String.URL_WebService) + "Giornate.asmx";
								servizioG.Url = url;

								servizioG.Timeout = System.Convert.ToInt32(Application.Context.Resources.GetString(Resource.String.TimeOut_WebService));
								servizioG.AuthHeaderValue = wsCred;
								classeJson="";
								// boG is reset here and filled only in the continuation, from the
								// JSON this call returns.
								boG = new BOGiornata ();
								classeJson = servizioG.RecuperaDatiGiornata(boUtente.AutistaCodice, data);
							}
							catch (Exception ex) 
							{
								AppGlobal.getInstance().WriteErrorLog("Errore: "+ex.Message);
								GestLog.InviaLog();
								// Any failed call sets this flag; each load resets it first.
								EccezioneTimeOut=true;
							}
						}).ContinueWith (res => {
							// Views may only be touched on the UI thread, so the result is applied
							// through RunOnUiThread. An exception while parsing or showing it is
							// logged and reported, and the screen stops at the step that failed.
							RunOnUiThread(() => {
								try
								{
									// After a failed call the three day buttons stay gone, and
									// only the retry toast below follows.
									if (EccezioneTimeOut==false)
										{
										apriGiornata.Visibility = ViewStates.Visible;
										chiudiGiornata.Visibility = ViewStates.Visible;
										elencaServizi.Visibility = ViewStates.Visible;
										// An empty reply, or JSON that parses to null, leaves the
										// three buttons visible but disabled, so no day can be
										// opened, closed or listed.
										if (classeJson != "")
										{
											boG = JsonConvert.DeserializeObject<BOGiornata>(classeJson);
											if (boG != null)
											{
												if (boG.Inizio_Ora == null)
												{
													//giornata mai aperta
													apriGiornata.Enabled = true;
													// Invisible hides the label but keeps its space in
													// the layout, unlike Gone.
													testoApriGiornata.Visibility = ViewStates.Invisible;
													elencaServizi.Enabled = false;
													chiudiGiornata.Enabled = false;
													testoChiudiGiornata.Visibility = ViewStates.Invisible;
												}
												else if (boG.Fine_Ora == null)
												{
													//giornata aperta e non chiusa
													apriGiornata.Visibility = ViewStates.Invisible;
													// For an open day the label reads "Apertura
													// giornata: ", then the formatted Inizio_Ora, a line
													// break, and " Km: " followed by Inizio_Km.
													testoApriGiornata.Visibility = ViewStates.Visible;
													testoApriGiornata.Text = "Apertura giornata: ";
													Utilita util = new Utilita ();
													testoApriGiornata.Text += util.GestioneDaDataATesto (boG.Inizio_Ora.Value);
													testoApriGiornata.Text += "\n Km: ";
													testoApriGiornata.Text += boG.Inizio_Km.ToString ();
													elencaServizi.Enabled = true;
													//chiusura giornata disponibile a prescindere dalle tappe completate
													chiudiGiornata.Enabled = true;
													testoChiudiGiornata.Visibility = ViewStates.Invisible;
												}
												else
												{
													//giornata aperta e chiusa
													apriGiornata.Visibility = ViewStates.Invisible;
													testoApriGiornata.Visibility = ViewStates.Visible;
													testoApriGiornata.Text = "Apertura giornata: ";
													Utilita util = new Utilita ();
													testoApriGiornata.Text += util.GestioneDaDataATesto (boG.Inizio_Ora.Value);
													testoApriGiornata.Text += "\n Km: ";
													testoApriGiornata.Text += boG.Inizio_Km.ToString ();
													elencaServizi.Enabled = true;
													// A closed day shows both summaries. The close
													// button is hidden while elencaServizi stays
													// enabled, so services can still be listed; the end
													// summary adds Fine_Km and Fine_LitriRiforniti after
													// the time.
													chiudiGiornata.Visibility = ViewStates.Invisible;
													testoChiudiGiornata.Visibility = ViewStates.Visible;
													testoChiudiGiornata.Text = "Chiusura giornata: ";
													testoChiudiGiornata.Text += util.GestioneDaDataATesto (boG.Fine_Ora.Value);
													testoChiudiGiornata.Text += "\n Km: ";
													testoChiudiGiornata.Text += boG.Fine_Km.ToString ();
													testoChiudiGiornata.Text += "\n Litri riforniti: ";
													testoChiudiGiornata.Text += boG.Fine_LitriRiforniti.ToString ();
												}
											}
											else
											{
												apriGiornata.Enabled = false;
												testoApriGiornata.Visibility = ViewStates.Invisible;
												chiudiGiornata.Enabled = false;
												elencaServizi.Enabled = false;
												testoChiudiGiornata.Visibility = ViewStates.Invisible;
											}
										}
										else
										{
											apriGiornata.Enabled = false;
											testoApriGiornata.Visibility = ViewStates.Invisible;
											chiudiGiornata.Enabled = false;
											elencaServizi.Enabled = false;
											testoChiudiGiornata.Visibility = ViewStates.Invisible;
										}
									}
								}
								catch(Exception ex)
								{
									AppGlobal.getInstance().WriteErrorLog("Errore: "+ex.Message);
									GestLog.InviaLog();
								}
							});
							// The HUD shown by the background task is dismissed here, after the UI
							// work has been posted. On failure a toast with the
							// TimeOut_WebService_Testo text follows, and closing it calls
							// andHudCallBack, which restarts Home.
							AndHUD.Shared.Dismiss (this);
							if (EccezioneTimeOut==true)
							{
								string messaggioErrore=Application.Context.Resources.GetString(Resource.String.TimeOut_WebService_Testo);
								AndHUD.Shared.ShowToast(this, messaggioErrore, MaskType.Clear, null, true, null, andHudCallBack);
							}
						});

						// These handlers are attached to the views inflated in this run; a later
						// run inflates new views and attaches its handlers to those.
						elencaServizi.Click += elencaServizi_Click;
						apriGiornata.Click += apriGiornata_Click;
						chiudiGiornata.Click += chiudiGiornata_Click;
						chiudiApp.Click += delegate 
						{
							// Exit ends the whole process, not just this activity.
							System.Environment.Exit(0);
						};
						rimuoviAccesso.Click += rimuoviAccesso_Click;
					}
				}
				
			}
			catch(Exception ex)
			{
				AppGlobal.getInstance().WriteErrorLog("Errore: "+ex.Message);
				GestLog.InviaLog(); 
			}
			AppGlobal.getInstance().WriteInfoLog("End: Home.GestisciHome");
		}
		#region "Eventi controlli"
		/// <summary>
		/// The state branches enable this button only for a day that is open or already closed.
		/// </summary>
		void elencaServizi_Click(object _sender, EventArgs _e)
		{
			AppGlobal.getInstance().WriteInfoLog("Start: Home.elencaServizi_Click");
			var intent = new Intent(this, typeof(ElencoServiziTappe));
			StartActivity(intent);
			AppGlobal.getInstance().WriteInfoLog("End: Home.elencaServizi_Click");
		}
		/// <summary>
		/// Starts Giornata in "chiudi" mode, passing the day JSON last held in classeJson as "bo"
		/// and the user's AutistaCodice and IdUtente as strings. With no stored user it does
		/// nothing.
		/// </summary>
		void chiudiGiornata_Click(object _sender, EventArgs _e)
		{
			AppGlobal.getInstance().WriteInfoLog("Start: Home.chiudiGiornata_Click");
			ISharedPreferences prefs;                                              
			prefs = PreferenceManager.GetDefaultSharedPreferences(Application.Context);
			string UtenteJson= "";
			BOUtente boUtente = new BOUtente();
			UtenteJson = prefs.GetString("UtenteCorrente", "");
			if (UtenteJson!="")
			{
				boUtente = JsonConvert.DeserializeObject<BOUtente>(UtenteJson);
				var intent = new Intent(this, typeof(Giornata));
				intent.PutExtra("tipo", "chiudi");
				intent.PutExtra("bo", classeJson);
				intent.PutExtra("AutistaCodice", boUtente.AutistaCodice.ToString());
				intent.PutExtra("IdUtente", boUtente.IdUtente.ToString());
				StartActivity(intent);
			}
			AppGlobal.getInstance().WriteInfoLog("End: Home.chiudiGiornata_Click");
		}
		/// <summary>
		/// Before opening today, checks with the server for an earlier day left open. This call is
		/// made on the UI thread; a failed call shows the no-connection toast and opens nothing.
		/// </summary>
		void apriGiornata_Click(object _sender, EventArgs _e)
		{
			AppGlobal.getInstance().WriteInfoLog("Start: Home.apriGiornata_Click");
			ISharedPreferences prefs;                                              
			prefs = PreferenceManager.GetDefaultSharedPreferences(Application.Context);
			string UtenteJson= "";
			BOUtente boUtente = new BOUtente();
			UtenteJson = prefs.GetString("UtenteCorrente", "");
			if (UtenteJson!="")
			{
				boUtente = JsonConvert.DeserializeObject<BOUtente>(UtenteJson);
				// Uses the same midnight-of-today date that the day load sends.
				DateTime data = new DateTime (DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day);
				AppGlobal.getInstance().WriteInfoLog("Chiamata servizio GiornataApertaPrecedente");
				AppContainer.WSGiornate.AuthHeader wsCred = new AppContainer.WSGiornate.AuthHeader();
				wsCred.Username = "sviluppo";
				wsCred.Password = "PASSWORD_PLACEHOLDER";
				AppContainer.WSGiornate.Giornate servizio = new AppContainer.WSGiornate.Giornate();
				string url = Application.Context.Resources.GetString(Resource.String.URL_WebService)+"Giornate.asmx";
				servizio.Url = url;
				servizio.Timeout = System.Convert.ToInt32(Application.Context.Resources.GetString(Resource.String.TimeOut_WebService));
				servizio.AuthHeaderValue = wsCred;
				string IdGiornataPrec="";
				boG = new BOGiornata ();
				try
				{
					IdGiornataPrec = servizio.GiornataApertaPrecedente(boUtente.AutistaCodice, data);
				}
				catch (Exception ex)
				{
					MostraErrore(ex);
					return;
				}
				// A non-empty reply is taken as the ID of an earlier day still open; an empty or
				// null reply opens today directly in the else branch.
				if (string.IsNullOrEmpty(IdGiornataPrec)==false)
				{
					string strToast="";
					strToast+="Esiste una giornata precedente non chiusa.\n";
					strToast+="Si desidera gestire e chiudere la giornata precedente?";
					AlertDialog.Builder dlgAlert = new AlertDialog.Builder(this);
					dlgAlert.SetMessage(strToast);
					dlgAlert.SetTitle("Attenzione!");
					// "No" leaves the earlier day alone and opens today with an empty "bo",
					// exactly as when no earlier day exists.
					dlgAlert.SetNegativeButton("No", delegate {
						dlgAlert.Dispose();
						var intent = new Intent(this, typeof(Giornata));
						intent.PutExtra("tipo", "apri");
						intent.PutExtra("bo", "");
						intent.PutExtra("AutistaCodice", boUtente.AutistaCodice.ToString());
						intent.PutExtra("IdUtente", boUtente.IdUtente.ToString());
						StartActivity(intent);
					});
					// "Si" fetches the earlier day's detail and opens Giornata in "chiudi" mode,
					// marked with "prec" set to "si" and carrying that detail as "bo".
					dlgAlert.SetPositiveButton("Si", delegate {
						dlgAlert.Dispose();
						AppGlobal.getInstance().WriteInfoLog("Chiamata servizio GiornataDettaglio");
						classeJson="";
						// An ID that does not parse as an int, or a failed call, shows the
						// no-connection toast.
						try
						{
							classeJson=servizio.GiornataDettaglio(System.Convert.ToInt32(IdGiornataPrec));
						}
						catch (Exception ex)
						{
							MostraErrore(ex);
						}
						// If the detail comes back empty or failed, nothing is started and the
						// dialog just closes.
						if (classeJson!="")
						{
							var intent = new Intent(this, typeof(Giornata));
							intent.PutExtra("tipo", "chiudi");
							intent.PutExtra("prec", "si");
							intent.PutExtra("bo", classeJson);
							intent.PutExtra("AutistaCodice", boUtente.AutistaCodice.ToString());
							intent.PutExtra("IdUtente", boUtente.IdUtente.ToString());
							StartActivity(intent);
						}
					});
					dlgAlert.Show();
				}
				else
				{
					var intent = new Intent(this, typeof(Giornata));
					intent.PutExtra("tipo", "apri");
					intent.PutExtra("bo", "");
					intent.PutExtra("AutistaCodice", boUtente.AutistaCodice.ToString());
					intent.PutExtra("IdUtente", boUtente.IdUtente.ToString());
					StartActivity(intent);
				}
			}
			AppGlobal.getInstance().WriteInfoLog("End: Home.apriGiornata_Click");
		}
		void rimuoviAccesso_Click(object _sender, EventArgs _e)
		{
			string strToast="";
			strToast+="Confermi la rimozione dell'accesso automatico?";
			AlertDialog.Builder dlgAlert = new AlertDialog.Builder(this);
			dlgAlert.SetMessage(strToast);
			dlgAlert.SetTitle("Richiesta di conferma.");
			dlgAlert.SetNegativeButton("Annulla", delegate {
				dlgAlert.Dispose();
			});
			dlgAlert.SetPositiveButton("Conferma", delegate {
				dlgAlert.Dispose();
				ISharedPreferencesEditor prefs;
				prefs = PreferenceManager.GetDefaultSharedPreferences(Application.Context).Edit();
				// Only "UtenteRicorda" is removed, so the next launch finds no remembered user.
				// "UtenteCorrente" stays in place until the next login overwrites it.
				prefs.Remove("UtenteRicorda");
				prefs.Commit();
				var intent = new Intent(this, typeof(MainActivity));
				// NewTask together with ClearTask removes every activity in the task, this Home
				// included, before MainActivity starts, so Back cannot return here.
				intent.SetFlags(ActivityFlags.NewTask | ActivityFlags.ClearTask);
				StartActivity(intent);
			});
			dlgAlert.Show();
		}

		#endregion
		/// <summary>
		/// Runs when the no-connection toast closes, and starts a new Home in place of this one to
		/// retry the load.
		/// </summary>
		private void andHudCallBack()
		{
			AndHUD.Shared.Dismiss(this);
			var intent = new Intent(this, typeof(Home));
			StartActivity(intent);
			// Finish removes the instance whose load failed, so Back does not lead to it.
			Finish();
		}
		/// <summary>
		/// Logs and reports a failed call made on a tap, and shows the no-connection toast.
		/// </summary>
		private void MostraErrore(Exception ex)
		{
			AppGlobal.getInstance().WriteErrorLog("Errore: "+ex.Message);
			GestLog.InviaLog();
			string messaggioErrore=Application.Context.Resources.GetString(Resource.String.TimeOut_WebService_Testo);
			AndHUD.Shared.ShowToast(this, messaggioErrore, MaskType.Clear, null, true, null, andHudCallBack);
		}
	}
}
