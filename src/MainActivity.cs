/*
 * MainActivity is the launcher. It records the package name and version in AppGlobal, then either
 * skips login for a user remembered under the "UtenteRicorda" preference or shows the login form.
 * A tap on Accedi checks the fields and connectivity, then calls VerificaCredenziali on a
 * background task. On the UI thread it stores the reply under "UtenteCorrente", and also under
 * "UtenteRicorda" when the checkbox is ticked, before starting the geolocation service and Home.
 * The task and its continuation share the captured UtenteJson local and the EccezioneTimeOut flag.
 */
using System;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Widget;
using System.Net;
using Newtonsoft.Json;
using Android.Preferences;
using System.Threading.Tasks;
using AndroidHUD;

namespace AppContainer
{
	[Activity (Label = "AppContainer", MainLauncher = true, Icon = "@drawable/icon",Theme= "@android:style/Theme.Holo.Light.DarkActionBar")]
	public class MainActivity : Activity
	{
		#region "Dichiarazione variabili"

		private NotificationManager _notificationManager;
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
		private string versioneApp="";
		private string versioneWeb="";
		private string IndirizzoApk="";

		private VersioneApp m_GestVersione=new VersioneApp();
		public VersioneApp GestVersione
		{
			get
			{
				return m_GestVersione;
			}
			set
			{
				m_GestVersione=value;
			}
		}
		private string UtenteJson
		{
			get;
			set;
		}
		/// <summary>
		/// Set by any failure of the login call, and reset at the start of each attempt.
		/// </summary>
		private bool EccezioneTimeOut
		{
			get;
			set;
		}
		#endregion

		protected override void OnCreate (Bundle bundle)
		{
			base.OnCreate (bundle);
			AppGlobal.getInstance().WriteInfoLog("Start: MainActivity.OnCreate");
			try
			{
				//inserimento nome applicazione e numero versione nella variabile di appoggio
				string nome_applicazione = "";
				string numero_versione = "";
				string testo_visulizzato = "";
				Context context = ApplicationContext;
				var theInfo = context.PackageManager.GetPackageInfo (context.PackageName, 0);
				nome_applicazione = theInfo.PackageName;
				numero_versione = theInfo.VersionName;
				// For a package "a.b" at version "1.2" this gives "a.b|v1.2".
				testo_visulizzato = nome_applicazione + "|v" + numero_versione;
				AppGlobal.getInstance().AppVersion=testo_visulizzato;
				ISharedPreferences prefs;                                              
				prefs = PreferenceManager.GetDefaultSharedPreferences(Application.Context);
				// This local shadows the UtenteJson property. The login lambdas below capture it,
				// so the server reply is written here and not to the property.
				string UtenteJson= "";
				UtenteJson = prefs.GetString("UtenteRicorda", "");
				BOUtente boUtente=new BOUtente();
				if (string.IsNullOrEmpty(UtenteJson)==false)
				{
					boUtente = JsonConvert.DeserializeObject<BOUtente>(UtenteJson);
					if (boUtente!=null && boUtente.Nome!=null)
						Toast.MakeText(this,"Utente collegato: "+boUtente.Nome, ToastLength.Short).Show();
				}
				// Only a Nome decides this: any remembered user with a Nome goes straight to Home,
				// and the server does not check it again.
				if (boUtente.Nome==null)
				{
					SetContentView(Resource.Layout.Login_Layout);

					Button buttonAccedi = FindViewById<Button>(Resource.Id.buttonAccedi);
					buttonAccedi.Click +=delegate 
					{
						try
						{
							TextView utente=FindViewById<TextView>(Resource.Id.textUtente);
							// An empty username or password gets the same toast as a rejected
							// login, and the server is not contacted.
							if (utente.Text!="")
							{
								TextView password=FindViewById<TextView>(Resource.Id.textPassword);
								if (password.Text!="")
								{
									GestioneInternet gestInt=new GestioneInternet();
									// When this check returns false, the no-connection toast in
									// the else branch is shown and no call is made.
									if (gestInt.ConnessioneInternetAttiva())
									{
										Task.Factory.StartNew(() =>
										{
											// The HUD is shown from inside the task and dismissed
											// in the continuation, once the result has been
											// posted.
											AndHUD.Shared.Show(this);
											try
											{
												EccezioneTimeOut = false;
												AppContainer.WSUtenti.AuthHeader wsCred = new AppContainer.WSUtenti.AuthHeader();
												wsCred.Username = "sviluppo";
												wsCred.Password = "PASSWORD_PLACEHOLDER";
												WSUtenti.Utenti servizio = new WSUtenti.Utenti();
												string url = Application.Context.Resources.GetString(Resource.String.URL_WebService) + "Utenti.asmx";
												servizio.Url = url;
												servizio.Timeout = System.Convert.ToInt32(Application.Context.Resources.GetString(Resource.String.TimeOut_WebService));
												servizio.AuthHeaderValue = wsCred;
												// Username and password are sent as one string
												// joined by "|", so "abc" and "123" go as "abc|123".
												UtenteJson = servizio.VerificaCredenziali(utente.Text + "|" + password.Text);
											}
											catch (Exception ex) 
											{
												AppGlobal.getInstance().WriteErrorLog("Errore: "+ex.Message);
												GestLog.InviaLog();
												EccezioneTimeOut=true;
											}
										}).ContinueWith(res => {
											RunOnUiThread(() => {
												try
												{
													if (EccezioneTimeOut==false)
													{
														// An empty reply is treated as rejected credentials,
														// and nothing is saved.
														if (UtenteJson=="")
														{
															Toast.MakeText(this, "Utente e Password non validi.", ToastLength.Short).Show ();
														}
														else
														{
															ISharedPreferencesEditor prefsEditor;                                              
															prefsEditor = PreferenceManager.GetDefaultSharedPreferences(Application.Context).Edit();
															// "UtenteCorrente", which Home reads, always gets
															// the new user. "UtenteRicorda" is written only when
															// the checkbox is ticked and removed otherwise, so
															// an unticked login also forgets any earlier
															// remembered user.
															prefsEditor.Remove("UtenteCorrente");
															prefsEditor.PutString("UtenteCorrente",UtenteJson);
															bool rimanereConnesso = FindViewById<CheckBox>(Resource.Id.checkRimanerConnesso).Checked; 
															if (rimanereConnesso == true)
															{                                    
																prefsEditor.Remove("UtenteRicorda");
																prefsEditor.PutString("UtenteRicorda", UtenteJson);
															}
															else
																prefsEditor.Remove("UtenteRicorda");
															// Nothing is saved until Commit, which writes all of
															// these edits together.
															prefsEditor.Commit();
															// The service is started by its action string, the
															// same way as on the remembered-user path below.
															StartService(new Intent("AppContainer.ServizioGeolocazione"));
															var intent = new Intent(this, typeof(Home));
															StartActivity(intent);
														}
														
													}
												}
												catch (Exception ex)
												{
													AppGlobal.getInstance().WriteErrorLog("Errore: "+ex.Message);
													GestLog.InviaLog();
												}
											});
											AndHUD.Shared.Dismiss(this);
											// After a failed call, closing the toast runs
											// andHudCallBack, which opens the login screen again.
											if (EccezioneTimeOut==true)
											{
												string messaggioErrore=Application.Context.Resources.GetString(Resource.String.TimeOut_WebService_Testo);
												AndHUD.Shared.ShowToast(this, messaggioErrore, MaskType.Clear, null, true, null, andHudCallBack);
											}
										});
									}
									else
									{
										Toast.MakeText(this, "Connessione internet assente.", ToastLength.Short).Show ();
									}
								}
								else
								{
									Toast.MakeText(this, "Utente e Password non validi.", ToastLength.Short).Show ();
								}
							}
							else
							{
								Toast.MakeText(this, "Utente e Password non validi.", ToastLength.Short).Show ();
							}
						}
						catch(Exception ex)
						{
							AppGlobal.getInstance().WriteErrorLog("Errore: "+ex.Message);
							GestLog.InviaLog();
							Toast.MakeText(this,"Si è verificato un errore si prega di contattare il servizio di assistenza.", ToastLength.Short).Show ();
						}
					};
				}
				else
				{
            		StartService(new Intent("AppContainer.ServizioGeolocazione"));
					var intent = new Intent(this, typeof(Home));
					StartActivity(intent);
				}
			}
			catch(Exception ex)
			{
				AppGlobal.getInstance().WriteErrorLog("Errore: "+ex.Message);
				GestLog.InviaLog();
				Toast.MakeText(this,"Si è verificato un errore durate l'accesso.", ToastLength.Short).Show ();
			}
			AppGlobal.getInstance().WriteInfoLog("End: MainActivity.OnCreate");
		}
		/// <summary>
		/// Starts a new MainActivity on top of this one without finishing it, so the login form is
		/// built again from scratch.
		/// </summary>
		private void andHudCallBack()
		{
			AndHUD.Shared.Dismiss(this);
			var intent = new Intent(this, typeof(MainActivity));
			StartActivity(intent);
		}
	}
}
