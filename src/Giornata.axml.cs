/*
 * An Android activity that records either the opening or the closing of a work day ("giornata")
 * and sends it to the Giornate web service through SalvaDati_Giornata. The "tipo" intent extra
 * picks the mode: "apri" or "chiudi". A non-empty "prec" extra means a previous day is being
 * closed; its opening record then arrives as JSON in the "bo" extra. The date and time live in
 * text fields, in the fixed formats "dd/MM/yyyy" and "H:mm". AggiornaOrario and the picker
 * callbacks write those fields, and Valida and the confirm handler parse them back. On success the
 * activity opens Home; on any exception it stays open and shows a toast.
 */
namespace AppContainer {
	using System;
	using System.Text;
	using Android.App;
	using Android.Content;
	using Android.Content.PM;
	using Android.Runtime;
	using Android.Views;
	using Android.Views.InputMethods;
	using Android.Widget;
	using Android.OS;

	using AndroidHUD;
	using System.Threading.Tasks;
	using Newtonsoft.Json;

	using System.Net;
	using AppContainer.WSGiornate;

	[Activity (Label = "Giornata", Icon = "@drawable/icon"
		, Theme = "@android:style/Theme.Holo.Light.DarkActionBar"
		, NoHistory = true)]
	public class Giornata : Activity
	{

		//si istanzia un oggetto per la gestione del log da inviare al server
		private GestioneLog m_GestLog = new GestioneLog ();
		/// <summary>
		/// The same GestioneLog instance serves every catch block here, which calls InviaLog after
		/// writing the error log.
		/// </summary>
		public GestioneLog GestLog {
			get { return m_GestLog; } 
			set { m_GestLog = value; }
		}
		
		TextView txtData;
		TextView txtOra;
		Button btnTimePicker;
		Button btnDatePicker;

		/// <summary>
		/// The selected time. It starts at the clock's hour and minute, TimePickerCallback updates
		/// it, and it seeds the TimePickerDialog.
		/// </summary>
		int oraCorrente;	
		int minutiCorrenti;
		/// <summary>
		/// tipoView is "apri" or "chiudi". With any other value the confirm handler fills no fields
		/// and sends classeJson exactly as it came from the intent.
		/// </summary>
		string tipoView = "";
		string prec = "";
		/// <summary>
		/// The day record as JSON. It starts as the "bo" extra, Valida and the "chiudi" branch read
		/// it back, and the confirm handler rewrites it just before the service call.
		/// </summary>
		string classeJson;
		BOGiornata bo = new BOGiornata ();

		//variabili per la data
		int dataInizioAnno;
		/// <summary>
		/// Holds the date picker's date with a 1-based month. OnCreateDialog subtracts 1 and
		/// DataCallback adds 1, so March is stored as 3 and passed as 2.
		/// </summary>
		int dataInizioMese;
		int dataInizioGiorno;


		//si modifica il flusso nel caso in ci sia stata un'eccezione durante la chiamata al servizio
		//il valore primario è "false"
		private bool EccezioneTimeOut { get; set; }
		
		/// <summary>
		/// All view setup and handler wiring sit inside one try block. If something throws, the
		/// error is logged and sent, and the screen keeps whatever was set up before the failure.
		/// </summary>
		protected override void OnCreate (Bundle bundle)
		{
			base.OnCreate (bundle);
			AppGlobal.getInstance().WriteInfoLog("Start: Giornata.OnCreate");
			try {
				tipoView = Intent.GetStringExtra("tipo") ?? "";
				prec = Intent.GetStringExtra("prec") ?? "";
				classeJson = Intent.GetStringExtra("bo") ?? "";

				string AutistaCodice = Intent.GetStringExtra("AutistaCodice") ?? "";
				string IdUtente = Intent.GetStringExtra("IdUtente") ?? "";

				// Create your application here
				SetContentView (Resource.Layout.Giornata);

				//si controlla il tipo del parametro passato di apertura/chiusura giornata per correggere la label
				TextView lblMainTitle = FindViewById<TextView>(Resource.Id.lblMainTitle);
				this.txtData = FindViewById<TextView>(Resource.Id.txtData);
				this.txtOra = FindViewById<TextView>(Resource.Id.txtOra);
				this.btnTimePicker = FindViewById<Button>(Resource.Id.btnTimePicker);
				this.btnDatePicker = FindViewById<Button>(Resource.Id.btnDatePicker);
				Button btnConfermaGiornata = FindViewById<Button>(Resource.Id.btnConfermaGiornata);
				EditText txtLitri = FindViewById<EditText>(Resource.Id.txtLitri);
				TextView lblLitri = FindViewById<TextView>(Resource.Id.lblLitri);
				EditText txtKm = FindViewById<EditText>(Resource.Id.txtKmGiornata);

				// Opening always uses today, so the date picker and the litres fields are hidden.
				if (tipoView == "apri")
				{
					this.btnDatePicker.Visibility = ViewStates.Gone;
					lblMainTitle.Text = "Apertura Giornata";
					txtLitri.Visibility = ViewStates.Gone;
					lblLitri.Visibility = ViewStates.Gone;
				}
				else if (tipoView == "chiudi")
				{
					// Closing the current day: no date choice; the litres fields are shown just
					// below, as in both closing cases.
					if (prec == "")
					{
						this.btnDatePicker.Visibility = ViewStates.Gone;
						lblMainTitle.Text = "Chiusura Giornata";							
					}
					else
					{
						// Closing a previous day: the opening record is decoded to show its start
						// time and km in the title, and the date picker is shown so the close can
						// fall on another day.
						bo = JsonConvert.DeserializeObject<BOGiornata>(classeJson);
						this.btnDatePicker.Visibility = ViewStates.Visible;

						string s = "Chiusura Giornata\n";
						s += "Aperta il " + bo.Inizio_Ora + "\n";
						s += "km inizio " + bo.Inizio_Km.ToString() + "\n";
						s += "---------\n";
						s += "Dati di chiusura";
						lblMainTitle.SetTextAppearance(this, Android.Resource.Style.TextAppearanceMedium);
						lblMainTitle.Text = s;
					}
					txtLitri.Visibility = ViewStates.Visible;
					lblLitri.Visibility = ViewStates.Visible;
				}

				// Read once here; from then on only the time picker changes these values.
				this.oraCorrente = DateTime.Now.Hour;
				this.minutiCorrenti = DateTime.Now.Minute;								

				//Aggiorna la data e l'ora correnti
				AggiornaOrario();

				//codice per chiudere la tastiera
				EditText inDati = FindViewById<EditText>(Resource.Id.txtKmGiornata);
				// Hides the soft keyboard so it does not cover the pickers when the screen opens.
				InputMethodManager imm = (InputMethodManager)GetSystemService(Context.InputMethodService);
				imm.HideSoftInputFromWindow(inDati.WindowToken, 0);
				Window.SetSoftInputMode(Android.Views.SoftInput.StateAlwaysHidden);

				// Ids 1 and 2 match the cases in OnCreateDialog. Android's managed dialogs call
				// OnCreateDialog only the first time each id is shown.
				btnDatePicker.Click += delegate {
					ShowDialog(1);
				};
				
				btnTimePicker.Click += delegate {
					ShowDialog(2);
				};

				btnConfermaGiornata.Click += delegate(object sender, EventArgs e) 
				{
					// An empty string means valid. Otherwise the joined messages are shown as a
					// toast and nothing is sent.
					string msg = Valida();
					if(msg == ""){
						if(tipoView == "apri"){
							// Opening builds a new record: IdGiornata is null, the day is today,
							// the start comes from txtOra and km from txtKm, and all Fine fields
							// are cleared.
							bo.IdGiornata = null;
							DateTime oggi = new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day);
	
							bo.DataGiornata = oggi;
							// An empty or non-numeric AutistaCodice extra makes Convert.ToInt32
							// throw here.
							bo.AutistaCodice = Convert.ToInt32(AutistaCodice);

							// txtOra is always "H:mm", written by AggiornaOrario or TimePickerCallback,
							// so s[0] is the hour (0-23) and s[1] the minutes; "7:05" gives 07:05.
							string[] s = txtOra.Text.Split(':');
							DateTime inizioOra = oggi.AddHours( Convert.ToInt32(s[0]) );
							inizioOra = inizioOra.AddMinutes( Convert.ToInt32(s[1]) );
							bo.Inizio_Ora = inizioOra;
							bo.Inizio_Km = Convert.ToInt32( txtKm.Text );
							bo.Fine_Ora = null;
							bo.Fine_Km = null;
							bo.Fine_LitriRiforniti = null;
						
							classeJson = JsonConvert.SerializeObject(bo); 
						}
						else if(tipoView == "chiudi"){
							// The record is decoded again so that only the Fine fields change and
							// the opening data is kept.
							bo = JsonConvert.DeserializeObject<BOGiornata>(classeJson);
							
							DateTime oggi = new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day);
							// When closing a previous day, the close date comes from txtData;
							// otherwise it is today.
							if( prec != "" ){
								// txtData always holds "dd/MM/yyyy" (AggiornaOrario, DataCallback), so
								// data[2]/data[1]/data[0] are year/month/day.
								string[] data = txtData.Text.Split('/');
								oggi = new DateTime(Convert.ToInt32(data[2]), Convert.ToInt32(data[1]), Convert.ToInt32(data[0]));
							}
							string[] s = txtOra.Text.Split(':');
							DateTime fineOra = oggi.AddHours( Convert.ToInt32(s[0]) );
							fineOra = fineOra.AddMinutes( Convert.ToInt32(s[1]) );								
						
							bo.Fine_Ora = fineOra;
							bo.Fine_Km = Convert.ToInt32( txtKm.Text );
							
							// Litres are optional. An empty field leaves Fine_LitriRiforniti as
							// the decoded record has it.
							if( txtLitri.Text != "" )
								bo.Fine_LitriRiforniti = Convert.ToInt32( txtLitri.Text );
						
							classeJson = JsonConvert.SerializeObject(bo); 
						}

						// The service call runs as a task while AndHUD shows a spinner. Any
						// exception, not only a timeout, sets EccezioneTimeOut.
						Task.Factory.StartNew( () => {
							AndHUD.Shared.Show(this, "", -1, MaskType.Clear);

							try
	                        {
	                                // Reset on every attempt, so pressing confirm again after a
	                                // failure can succeed.
	                                EccezioneTimeOut = false;

	                                AppGlobal.getInstance().WriteInfoLog("Chiamata servizio SalvaDati_Giornata");
	                                AuthHeader header = new AuthHeader();
	                                header.Username = "SERVICE_USERNAME";
	                                header.Password = "SERVICE_PASSWORD";

	                                Giornate wsg = new Giornate();
	                                // The endpoint is the base URL resource plus "Giornate.asmx".
	                                // The timeout comes from a string resource converted to int.
	                                string serviceUri = Android.App.Application.Context.Resources.GetString(Resource.String.URL_WebService) + "Giornate.asmx";
	                                wsg.Url = serviceUri;
	                                wsg.Timeout = Convert.ToInt32(Android.App.Application.Context.Resources.GetString(Resource.String.TimeOut_WebService));
	                                wsg.AuthHeaderValue = header;
	                                wsg.SalvaDati_Giornata(classeJson, Convert.ToInt32(IdUtente));
	                            }
	                            catch (Exception ex)
	                            {
	                                AppGlobal.getInstance().WriteErrorLog("Errore: " + ex.Message);
	                                GestLog.InviaLog();
	                                EccezioneTimeOut = true;
	                            }
						}).ContinueWith((res) => {

							// The continuation runs once the task ends, whatever the outcome, and
							// branches on the flag the task set. Because of NoHistory, this
							// activity is not kept on the back stack once Home starts.
							if( !EccezioneTimeOut )
							{
								Intent intent = new Intent(this, typeof(Home));
								this.StartActivity(intent);
							}

							AndHUD.Shared.Dismiss(this);

							// On failure the user stays on this screen with the values still
							// filled in, and a toast shows the timeout text resource.
							if( EccezioneTimeOut ){
								string msgErroreTimeOut = Android.App.Application.Context.Resources.GetString(Resource.String.TimeOut_WebService_Testo);
								AndHUD.Shared.ShowToast(this, msgErroreTimeOut, MaskType.None, null, true,
									null, andHudCallBack);
							}
						});													
					}else{
						Toast.MakeText(this, msg, ToastLength.Short).Show();
					}
				};
			} catch (Exception err) {
				AppGlobal.getInstance().WriteErrorLog("Errore: " + err.Message);
				GestLog.InviaLog();
			}
			AppGlobal.getInstance().WriteInfoLog("End: Giornata.OnCreate");
		}

		/// <summary>
		/// Passed to ShowToast as a callback; it only dismisses the HUD.
		/// </summary>
		private void andHudCallBack()
		{
			AndHUD.Shared.Dismiss(this);
		}

		/// <summary>
		/// Writes today's date and the stored hour and minute into the fields, and seeds the date
		/// picker with today. It is called only from OnCreate.
		/// </summary>
		private void AggiornaOrario()
		{
			AppGlobal.getInstance().WriteInfoLog("Start: Giornata.AggiornaOrario");
			DateTime oggi = DateTime.Now;
			// Written as dd/MM/yyyy whatever the device culture, as DataCallback writes it.
			string orologio = oggi.ToString ("dd/MM/yyyy", System.Globalization.CultureInfo.InvariantCulture);
			txtData.Text = orologio;

			// The minutes are padded and the hour is not: hour 9 and minute 5 give "9:05", which
			// the confirm handler splits on ':'.
			orologio = String.Format ("{0}:{1}", 
			                          oraCorrente.ToString (), minutiCorrenti.ToString().PadLeft (2, '0'));
			txtOra.Text = orologio;
			
			// Seeds the date picker with today.
			dataInizioAnno = oggi.Year;
			dataInizioMese = oggi.Month;
			dataInizioGiorno = oggi.Day;

			AppGlobal.getInstance().WriteInfoLog("End: Giornata.AggiornaOrario");
		}

		/// <summary>
		/// Uses the same "H:mm" format as AggiornaOrario so the parsing stays valid.
		/// </summary>
		private void TimePickerCallback (object sender, TimePickerDialog.TimeSetEventArgs e)
		{
			AppGlobal.getInstance().WriteInfoLog("Start: Giornata.TimePickerCallback");
			oraCorrente = e.HourOfDay;
			minutiCorrenti = e.Minute;									
			txtOra.Text = String.Format ("{0}:{1}", oraCorrente.ToString (), minutiCorrenti.ToString().PadLeft (2, '0'));
			AppGlobal.getInstance().WriteInfoLog("End: Giornata.TimePickerCallback");
		}

		/// <summary>
		/// Id 1 gives the date dialog, id 2 the time dialog, and any other id returns null.
		/// </summary>
		protected override Dialog OnCreateDialog (int id)
		{
			AppGlobal.getInstance().WriteInfoLog("Start: Giornata.OnCreateDialog");
			if (id == 1) {
				return new DatePickerDialog (this, DataCallback,
				                              this.dataInizioAnno,
				                              this.dataInizioMese - 1,
				                              this.dataInizioGiorno);
			}
			if (id == 2) {
				// The last argument false gives a 12-hour display, but HourOfDay still arrives as
				// 0-23.
				return new TimePickerDialog (this, TimePickerCallback, this.oraCorrente, this.minutiCorrenti, false);
			}

			return null;
		}

		/// <summary>
		/// Converts the picker's 0-based month back to 1-based and pads day and month to two
		/// digits: MonthOfYear 2 becomes 3, written "03".
		/// </summary>
		private void DataCallback(object sender, DatePickerDialog.DateSetEventArgs e)
		{
			AppGlobal.getInstance().WriteInfoLog("Start: EventoCaricoScarico.DataInizioCallback");
			this.dataInizioAnno = e.Year;
			this.dataInizioMese = e.MonthOfYear + 1;
			this.dataInizioGiorno = e.DayOfMonth;
						       			
			string dataInizio = string.Format("{0}/{1}/{2}"
			                                  , this.dataInizioGiorno.ToString().PadLeft(2, '0')
			                                  , this.dataInizioMese.ToString().PadLeft(2, '0')
			                                  , this.dataInizioAnno.ToString());
			
			txtData.Text = dataInizio;
			AppGlobal.getInstance().WriteInfoLog("End: EventoCaricoScarico.DataInizioCallback");
		}

		/// <summary>
		/// Collects every failing message into one string with no separator, so "" means valid.
		/// When closing, the end time must be strictly after the opening time and the km strictly
		/// greater than the opening km. Any exception, such as non-numeric input or a null opening
		/// value, becomes the generic message.
		/// </summary>
		private string Valida(){
			string msg = "";

			AppGlobal.getInstance().WriteInfoLog("Start: Giornata.Valida");
			try{
				// Looks the views up again; they are the same views as the fields.
				TextView txtOra = FindViewById<TextView>(Resource.Id.txtOra);
				EditText txtKm = FindViewById<EditText>(Resource.Id.txtKmGiornata);

				if(txtOra.Text == "")
				{
					msg += "Indicare l'ora";
				}
				else if( tipoView == "chiudi")
				{
					// bo is refreshed here only when the time is filled in. The km check below
					// reads whatever bo holds at that point.
					bo = JsonConvert.DeserializeObject<BOGiornata>(classeJson);

					DateTime oggi = new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day);

					if( prec != "" ){
						string[] data = txtData.Text.Split('/');
						int anno = Convert.ToInt32(data[2]);
						int mese = Convert.ToInt32(data[1]);
						int giorno = Convert.ToInt32(data[0]);
						oggi = new DateTime(anno, mese, giorno);
					}

					string[] s = txtOra.Text.Split(':');
					DateTime fineOra = oggi.AddHours( Convert.ToInt32(s[0]) );
					fineOra = fineOra.AddMinutes( Convert.ToInt32(s[1]) );

					DateTime inizioOra = bo.Inizio_Ora.Value;									

					// An opening at 08:00 closed at 08:00 on the same day is rejected.
					if(fineOra <= inizioOra)
						msg += "L'orario indicato è minore/uguale a quello di apertura giornata";
				}

				if(txtKm.Text == "")
				{
					msg += "Indicare i Km";
				}
				else if( tipoView == "chiudi")
				{					
					int kmInizio = bo.Inizio_Km.Value;
					
					// With opening km 1200, an entry of 1200 is rejected and 1201 passes.
					if( Convert.ToInt32(txtKm.Text) <= kmInizio )
						msg += "I km indicati sono minori/uguali a quelli di apertura giornata";
				}
			}catch(Exception err){
				AppGlobal.getInstance().WriteErrorLog("Errore: " + err.Message);
				GestLog.InviaLog();
				msg += "Errore generico. Riprovare l'operazione.";
			}
			AppGlobal.getInstance().WriteInfoLog("End: Giornata.Valida");
			return msg;
		}

	}
}
