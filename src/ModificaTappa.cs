/*
 * Lets the user record or edit one stop of a service and send it to a web service. The stop, its
 * anomaly types and the list positions arrive through the Intent as strings, the stop and
 * anomalies as JSON. OnCreate builds the form: AggiornaOrario prefills the times from the clock,
 * GestisciRigheTabellaView may overwrite them and empties the rows that don't apply, and then a
 * JSON snapshot of the stop is kept. The confirm button runs Valida, then SalvaTappa on a
 * background task; a continuation either opens ElencoServiziTappe with the positions or shows a
 * timeout toast and restores the snapshot. Two time pickers, opened by id 1 and 2, write back
 * through the shared hour and minute fields.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Preferences;
using Android.Provider;
using Android.Runtime;
using Android.Text;
using Android.Views;
using Android.Views.InputMethods;
using Android.Widget;
using Newtonsoft.Json;
using AndroidHUD;
using Android.Database;
using System.Xml.Serialization;
using System.Drawing;


namespace AppContainer
{
    /// <summary>
    /// With NoHistory set, Android drops this activity from the back stack once it is left, so
    /// after a successful save the list screen does not return here on back.
    /// </summary>
    [Activity(Label = "Modifica", Icon = "@drawable/icon", Theme = "@android:style/Theme.Holo.Light.DarkActionBar", NoHistory = true)]			
    public class ModificaTappa : Activity
    {
        /// <summary>
        /// Arrival time as "H:mm" text; Valida and SalvaTappa read it back by splitting on ':' into
        /// hour and minute.
        /// </summary>
        TextView txtArrivatoA;
        /// <summary>
        /// Single start-or-end time field, read back the same way as the arrival field.
        /// </summary>
        TextView txtOra;
        Button btnCambiaArrivatoA;
        Button btnCambiaOra;
        /// <summary>
        /// Hour and minute shared by AggiornaOrario and both picker callbacks; OnCreateDialog uses
        /// them to seed a picker when it builds it.
        /// </summary>
        int oraCorrente;
        int minutiCorrenti;
        /// <summary>
        /// Positions in the caller's list, kept as strings and handed back to ElencoServiziTappe on
        /// success; empty when the extra is missing.
        /// </summary>
        private string GroupPosition = "";
        private string ChildPosition = "";
        /// <summary>
        /// Log manager whose InviaLog is called after each logged error in this class.
        /// </summary>
        private GestioneLog m_GestLog = new GestioneLog();
        /// <summary>
        /// The stop being edited: Valida only reads it, SalvaTappa fills it from the form and then
        /// serializes it. It stays a fresh BOTappa when no stop arrives in the Intent.
        /// </summary>
        private BOTappa boTappa = new BOTappa();
        /// <summary>
        /// The stop as the screen opened with it, after GestisciRigheTabellaView, as JSON.
        /// </summary>
        private string boTappaIniziale = "";
        /// <summary>
        /// Anomaly types offered to the user; their descriptions become radio button labels and are
        /// matched back by text to find the chosen id.
        /// </summary>
        private List<BOAnomalia> Anomalie = new List<BOAnomalia>();
        /// <summary>
        /// Set by SalvaTappa only when the service call throws a WebException, and read by the save
        /// continuation to pick the timeout message.
        /// </summary>
        private bool EccezioneTimeOut = false;

        /// <summary>
        /// Exposes the log manager so it can be swapped; every error path here goes through it.
        /// </summary>
        public GestioneLog GestLog
        {
            get { return m_GestLog; }
            set { m_GestLog = value; }
        }

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            AppGlobal.getInstance().WriteInfoLog("Start: ModificaTappa.OnCreate");
            try
            {
                // The ?? "" keeps both positions non-null, so they can be passed back unchanged
                // even when the caller sent none.
                GroupPosition = Intent.GetStringExtra("GroupPosition") ?? "";
                ChildPosition = Intent.GetStringExtra("ChildPosition") ?? "";
                var tappaDeserializable = Intent.GetStringExtra("boTappa") ?? "";
                // The stop is deserialized only when the extra is present; otherwise the default
                // empty BOTappa is used.
                if (tappaDeserializable != "")
                {
                    boTappa = JsonConvert.DeserializeObject<BOTappa>(tappaDeserializable);
                }

                var anomalieDeserializable = Intent.GetStringExtra("anomalie") ?? "";
                Anomalie = JsonConvert.DeserializeObject<List<BOAnomalia>>(anomalieDeserializable);

                SetContentView(Resource.Layout.layModificaTappa);
                TextView etxTarga = FindViewById<TextView>(Resource.Id.etxTarga);
                TextView edtNote = FindViewById<TextView>(Resource.Id.edtNote);
                TextView edtNumCont2 = FindViewById<TextView>(Resource.Id.txtCodiceCointainer2);
                // Hides the soft keyboard for the three text fields and sets the window to start
                // with it hidden, so no field pops it up when the screen opens.
                InputMethodManager ipm = (InputMethodManager)GetSystemService(Context.InputMethodService);
                ipm.HideSoftInputFromWindow(edtNote.WindowToken, 0);
                ipm.HideSoftInputFromWindow(edtNumCont2.WindowToken, 0);
                ipm.HideSoftInputFromWindow(etxTarga.WindowToken, 0);
                Window.SetSoftInputMode(SoftInput.StateHidden);
                
                if (boTappa.Evento_Note != "")
                {
                    edtNote.Text = boTappa.Evento_Note;
                }
                FindViewById<TextView>(Resource.Id.txtTipoEvento).Text = boTappa.Tappa_DescrizioneLunga;

                txtArrivatoA = FindViewById<TextView>(Resource.Id.edtArrivatoA);
                btnCambiaArrivatoA = FindViewById<Button>(Resource.Id.btnCambiaOrarioArrivatoA);
                txtOra = FindViewById<TextView>(Resource.Id.etxOra);
                btnCambiaOra = FindViewById<Button>(Resource.Id.btnCambiaOrario);
                Button btnSalva = FindViewById<Button>(Resource.Id.btnConferma);
                TextView mezzo = FindViewById<TextView>(Resource.Id.txtTarga);
                // Appends the stop's original plate on a new line under the label's existing text.
                mezzo.Text = mezzo.Text + "\n" + boTappa.TargaOriginale;
                RadioGroup radioGruopAnomalia = FindViewById<RadioGroup>(Resource.Id.rdoGrpAnomalie);
                // One radio button per anomaly type, in list order, with no explicit id; the
                // selection is later found through CheckedRadioButtonId and its text. If two types
                // share a description, the loops in Valida and SalvaTappa keep the last match.
                foreach (var boAnomalia in Anomalie)
                {
                    var radioButton = new RadioButton(this);
                    radioButton.Text = boAnomalia.DescrizioneTipoAnomalia;
                    radioGruopAnomalia.AddView(radioButton);
                }

                // Both pickers start from the current clock time, e.g. 9:05 gives oraCorrente 9
                // and minutiCorrenti 5.
                oraCorrente = System.DateTime.Now.Hour;
                minutiCorrenti = System.DateTime.Now.Minute;
                // AggiornaOrario has to run before GestisciRigheTabellaView, which for some stop
                // types overwrites both time fields with its own values.
                AggiornaOrario();

                // Dialog ids 1 and 2 are mapped in OnCreateDialog to the arrival picker and the
                // start/end picker.
                btnCambiaArrivatoA.Click += (o, e) =>
                {
                    base.ShowDialog(1);
                };
                btnCambiaOra.Click += (o, e) =>
                {
                    base.ShowDialog(2);
                };
                // Must run before the snapshot, because it can set start, end and
                // GestisciArrivatoA on boTappa; a restore after a failed save then keeps those
                // values.
                GestisciRigheTabellaView();
                boTappaIniziale = JsonConvert.SerializeObject(boTappa);
                btnSalva.Click += (sender, e) =>
                {
                    // Validation runs on the UI thread and reads the views directly; an empty
                    // string means the form may be saved.
                    string errore = Valida();

                    // Starts as true and is only changed by SalvaTappa's return value. SalvaTappa
                    // catches its own exceptions and returns false, so the catch in the task only
                    // sees what escapes it.
                    bool esitoSalva = true;
                    if (errore == "")
                    {
                        // The save runs off the UI thread while the HUD masks the screen; the
                        // continuation runs after it completes and decides between navigating and
                        // reporting.
                        Task.Factory.StartNew(() =>
                          {
                              // start splash 
                              AndHUD.Shared.Show(this, "", -1, MaskType.Clear);
                              // start long running operation
                              try
                              {
                                  esitoSalva = SalvaTappa();
                              }
                              catch (System.Exception ex)
                              {
                                  AppGlobal.getInstance().WriteErrorLog("Errore: " + ex.Message);
                                  GestLog.InviaLog();
                              }

                          }).ContinueWith(res =>
                          {
                              // On success the list screen is opened with the positions it should
                              // reselect.
                              if (esitoSalva)
                              {
                                  Intent activity = new Intent(this, typeof(ElencoServiziTappe));
                                  activity.PutExtra("GroupPositionSelezionato", GroupPosition);
                                  activity.PutExtra("ChildPositionSelezionato", ChildPosition);
                                  StartActivity(activity);
                              }
                              // stop splash
                              AndHUD.Shared.Dismiss(this);
                              
                              // SalvaTappa sets EccezioneTimeOut and a false result together, so
                              // both conditions lead to the same timeout message.
                              if (EccezioneTimeOut || !esitoSalva)
                              {
                                  string messaggio = Android.App.Application.Context.Resources.GetString(Resource.String.TimeOut_WebService_Testo);

                                  // The toast is shown through AndHUD with andHudCallBack, which
                                  // dismisses it.
                                  AndHUD.Shared.ShowToast(this, messaggio,
                                      MaskType.None, null, true, null, this.andHudCallBack);
                                  // On failure the stop is reloaded as the screen opened with it,
                                  // because SalvaTappa has already written times, plate and
                                  // container values into boTappa. A retry then starts from the
                                  // state the screen opened with; without this, a stop saved as
                                  // "not started" would be treated as already started on the
                                  // second try.
                                  if (boTappaIniziale != "")
                                  {
                                      boTappa = JsonConvert.DeserializeObject<BOTappa>(boTappaIniziale);
                                  }

                              }
                          });
                    }
                    else
                    {
                        // Validation messages go to a short toast and nothing is saved.
                        Toast.MakeText(this, errore, ToastLength.Short).Show();
                    }
                };
            }
            catch (System.Exception ex)
            {
                // Any failure while building the screen is logged and sent, then reported with a
                // generic toast; the screen stays as far as it got.
                AppGlobal.getInstance().WriteErrorLog("Errore: " + ex.Message);
                GestLog.InviaLog();

                Toast.MakeText(this, "Errore generico. Riprovare l'operazione.", ToastLength.Short).Show();
            }
            AppGlobal.getInstance().WriteInfoLog("End: ModificaTappa.OnCreate");
        }
        /// <summary>
        /// Decides which form rows stay visible by emptying their TableRows with RemoveAllViews,
        /// based on stop type, start state and GestisciArrivatoA. Before that, for users who are
        /// not company drivers and stop types 25, 40 or 50, it sets start to now and end to one
        /// minute later and turns arrival handling off. Those stops then count as started in every
        /// later check, e.g. at 14:07 the fields show "14:07" and "14:08", and at 23:59 the end
        /// becomes 00:00 of the next day.
        /// </summary>
        private void GestisciRigheTabellaView()
        {
            /* CASO MOBILE */

            ISharedPreferences prefs = Android.Preferences.PreferenceManager.GetDefaultSharedPreferences(Android.App.Application.Context);
            string jsonUtente = "";
            BOUtente boUtente = new BOUtente();
            jsonUtente = prefs.GetString("UtenteCorrente", "");

            // Without a stored user the automatic start and end are skipped and only the row rules
            // apply.
            if (jsonUtente != "")
            {
                boUtente = JsonConvert.DeserializeObject<BOUtente>(jsonUtente);
                if (!boUtente.AutistaAziendale)
                {
                    if (boTappa.IdTipoTappa == 25 || boTappa.IdTipoTappa == 40 || boTappa.IdTipoTappa == 50)
                    {
                        boTappa.Evento_DataOraInizio = System.DateTime.Now;
                        boTappa.Evento_DataOraFine = System.DateTime.Now.AddMinutes(1);
                        boTappa.GestisciArrivatoA = false;
                        int Hours = boTappa.Evento_DataOraInizio.Value.Hour;
                        int Minutes = boTappa.Evento_DataOraInizio.Value.Minute;
                        // Unlike AggiornaOrario, this pads the hour to two digits; both forms
                        // split the same way on ':'.
                        txtArrivatoA.Text = string.Format("{0}:{1}", Hours.ToString().PadLeft(2, '0'), Minutes.ToString().PadLeft(2, '0'));

                        Hours = boTappa.Evento_DataOraFine.Value.Hour;
                        Minutes = boTappa.Evento_DataOraFine.Value.Minute;
                        txtOra.Text = string.Format("{0}:{1}", Hours.ToString().PadLeft(2, '0'), Minutes.ToString().PadLeft(2, '0'));
                    }
                }
            }

            // The plate row is kept only for type 10.
            if (boTappa.IdTipoTappa != 10)
            {
                FindViewById<TableRow>(Resource.Id.tabRowTarga).RemoveAllViews();

            }
            // The arrival row is kept only when arrival is handled and the stop has no start yet.
            if (!boTappa.GestisciArrivatoA)
            {
                FindViewById<TableRow>(Resource.Id.tablRowOraArrAlSito).RemoveAllViews();
            }
            else
            {
                if (boTappa.Evento_DataOraInizio != null)
                {
                    FindViewById<TableRow>(Resource.Id.tablRowOraArrAlSito).RemoveAllViews();
                }
            }

            // Container rows are kept only for type 25 once the stop has a start.
            if (boTappa.IdTipoTappa != 25)
            {
                FindViewById<TableRow>(Resource.Id.tabRowContStuffing).RemoveAllViews();
                FindViewById<TableRow>(Resource.Id.tabRowContStuffing2).RemoveAllViews();
            }
            else
            {
                if (boTappa.Evento_DataOraInizio == null)
                {
                    FindViewById<TableRow>(Resource.Id.tabRowContStuffing).RemoveAllViews();
                    FindViewById<TableRow>(Resource.Id.tabRowContStuffing2).RemoveAllViews();
                }
            }
            // Seal rows are kept only for type 30 once the stop has a start.
            if (boTappa.IdTipoTappa != 30)
            {
                FindViewById<TableRow>(Resource.Id.tabRowSigilliLoad).RemoveAllViews();
                FindViewById<TableRow>(Resource.Id.tabRowSigilliLoad2).RemoveAllViews();
            }
            else
            {
                if (boTappa.Evento_DataOraInizio == null)
                {
                    FindViewById<TableRow>(Resource.Id.tabRowSigilliLoad).RemoveAllViews();
                    FindViewById<TableRow>(Resource.Id.tabRowSigilliLoad2).RemoveAllViews();
                }
            }

            // Anomaly and notes rows appear only once the stop has a start; types 10 and 12 never
            // show notes.
            if (boTappa.Evento_DataOraInizio == null)
            {
                FindViewById<TableRow>(Resource.Id.tabRowAnomalia).RemoveAllViews();
                FindViewById<TableRow>(Resource.Id.tabRowNoteEvento).RemoveAllViews();
            }

            if (boTappa.IdTipoTappa == 10 || boTappa.IdTipoTappa == 12)
            {
                FindViewById<TableRow>(Resource.Id.tabRowNoteEvento).RemoveAllViews();
            }

            // The label follows the start state: no start means the time field is read as the
            // start, otherwise as the end.
            TextView etxOraLabel = FindViewById<TextView>(Resource.Id.txtCaption2);
            if (boTappa.Evento_DataOraInizio == null)
            {
                etxOraLabel.Text = "Inizio: ";
            }
            else
            {
                etxOraLabel.Text = "Fine: ";
            }
        }

        /// <summary>
        /// Returns an empty string when the form may be saved, or the Italian messages of the
        /// failed checks joined with no separator. Checks run in stages, and each later stage runs
        /// only if the earlier ones added nothing. Any exception, e.g. time text that is not
        /// "H:mm", replaces the result with a generic message, so the save is blocked.
        /// </summary>
        private String Valida()
        {

            // Validazione campi obbligatori.

            string errore = "";
            AppGlobal.getInstance().WriteInfoLog("Start: ModificaTappa.Valida");

            try
            {
                // An anomaly choice is read only for types other than 10 and 12, and only once the
                // stop has a start, since only then is its row shown.
                int? IdTipoAnomalia = null;
                bool GestisciAnomalia = false;
                if (boTappa.IdTipoTappa != 10 && boTappa.IdTipoTappa != 12)
                {
                    if (boTappa.Evento_DataOraInizio != null)
                    {
                        RadioGroup radioGruopAnomalia = FindViewById<RadioGroup>(Resource.Id.rdoGrpAnomalie);
                        RadioButton selRadioAnomalia = FindViewById<RadioButton>(radioGruopAnomalia.CheckedRadioButtonId);
                        if (selRadioAnomalia != null)
                        {
                            foreach (var boAnomalia in Anomalie)
                            {
                                if (boAnomalia.DescrizioneTipoAnomalia == selRadioAnomalia.Text)
                                {
                                    IdTipoAnomalia = boAnomalia.IdTipoAnomalia;
                                }
                            }

                        }
                    }
                }

                // Anomaly id 60 turns off every remaining check, so the form is accepted as it
                // stands.
                if (IdTipoAnomalia != null)
                {
                    if (IdTipoAnomalia == 60)
                    {
                        GestisciAnomalia = true;
                    }
                }

                if (!GestisciAnomalia)
                {
                    // Plate checks for type 10 before start: "confirmed" needs an empty plate
                    // field, "wrong" needs a filled one; with neither checked, no error is added.
                    if (boTappa.IdTipoTappa == 10)
                    {
                        if (boTappa.Evento_DataOraInizio == null)
                        {

                            RadioButton radioTargaConferma = FindViewById<RadioButton>(Resource.Id.radioTargaConferma);
                            RadioButton radioTargaErrata = FindViewById<RadioButton>(Resource.Id.radioTargaErrata);
                            EditText edtTarga = FindViewById<EditText>(Resource.Id.etxTarga);
                            if (radioTargaConferma.Checked)
                            {
                                if (edtTarga.Text != "")
                                {
                                    errore += "E' stata indicata una targa ma il flag è impostato su Confermata";
                                }

                            }
                            if (radioTargaErrata.Checked)
                            {
                                if (edtTarga.Text == "")
                                {
                                    errore += "Indicare la nuova targa" ;
                                }

                            }
                        }
                    }
                    // When arrival is handled and the stop has no start, an arrival time is
                    // required.
                    if (boTappa.GestisciArrivatoA)
                    {
                        if (boTappa.Evento_DataOraInizio == null)
                        {
                            TextView edtArrivatoA = FindViewById<TextView>(Resource.Id.edtArrivatoA);
                            if (edtArrivatoA.Text == "")
                            {
                                errore += "Indicare l'ora di arrivo";
                            }
                        }
                    }
                    // With an empty time field: a started stop needs an end; a stop without a
                    // start needs a start unless arrival is handled and no arrival was recorded
                    // yet. That exception lets the first save record only the arrival.
                    if (string.IsNullOrEmpty(errore))
                    {
                        TextView edtOra = FindViewById<TextView>(Resource.Id.etxOra);
                        if (edtOra.Text == "")
                        {
                            if (boTappa.Evento_DataOraInizio != null)
                            {
                                errore += "Indicare l'ora di fine";
                            }
                            else
                            {
                                if (boTappa.GestisciArrivatoA)
                                {
                                    if (boTappa.ArrivatoA != null)
                                    {
                                        errore += "Indicare l'ora d'inizio";
                                    }
                                }
                                else
                                {
                                    errore += "Indicare l'ora d'inizio";
                                }
                            }

                        }
                        else if (boTappa.Evento_DataOraInizio != null)
                        {
                            // The entered time is placed on today's date from midnight, e.g.
                            // "9:05" becomes today 09:05, and compared with the stored start.
                            DateTime newDate = new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day);
                            var splitString = edtOra.Text.Split(':');
                            newDate = newDate.AddHours(System.Convert.ToInt32(splitString[0]));
                            newDate = newDate.AddMinutes(System.Convert.ToInt32(splitString[1]));

                            DateTime dateInizio = (DateTime)boTappa.Evento_DataOraInizio;

                            // The end must be strictly after the start, but this is reported only
                            // when arrival is handled.
                            if (dateInizio >= newDate)
                            {
                                if (boTappa.GestisciArrivatoA == true)
                                {
                                    errore += "L'orario indicato è minore/uguale a quello di inizio";
                                }
                            }
                        }
                        else
                        {
                            // For a stop without a start and with arrival handled, the start may
                            // equal the arrival but not precede it, e.g. arrival 8:30 and start
                            // 8:15 gives an error.
                            if (boTappa.GestisciArrivatoA)
                            {
                                TextView edtArrivatoA = FindViewById<TextView>(Resource.Id.edtArrivatoA);
                                DateTime newDateOra = new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day);
                                var splitStringOra = edtOra.Text.Split(':');
                                newDateOra = newDateOra.AddHours(System.Convert.ToInt32(splitStringOra[0]));
                                newDateOra = newDateOra.AddMinutes(System.Convert.ToInt32(splitStringOra[1]));

                                DateTime newDateArrivoA = new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day);
                                var splitStringArrivoA = edtArrivatoA.Text.Split(':');
                                newDateArrivoA = newDateArrivoA.AddHours(System.Convert.ToInt32(splitStringArrivoA[0]));
                                newDateArrivoA = newDateArrivoA.AddMinutes(System.Convert.ToInt32(splitStringArrivoA[1]));

                                if (newDateOra < newDateArrivoA)
                                {
                                    errore += "L'orario d'inizio indicato è minore a quello di arrivato a";
                                }
                            }

                        }
                    }

                    // For started type 25 stops, each container needs its code and check digit
                    // both filled or both empty; code "ABCU1234567" with no check digit gives an
                    // error.
                    if (string.IsNullOrEmpty(errore))
                    {
                        if (boTappa.IdTipoTappa == 25)
                        {
                            if (boTappa.Evento_DataOraInizio != null)
                            {
                                var edtNumCont1 = FindViewById<EditText>(Resource.Id.txtCodiceCointainer1);
                                var edtCheckDigit1 = FindViewById<EditText>(Resource.Id.txtCheckDigitContainer1);
                                var edtNumCont2 = FindViewById<EditText>(Resource.Id.txtCodiceCointainer2);
                                var edtCheckDigit2 = FindViewById<EditText>(Resource.Id.txtCheckDigitContainer2);

                                if (edtNumCont1.Text != "")
                                {

                                    if (edtCheckDigit1.Text == "")
                                    {
                                        errore += "Indicare il check digit per il primo container.";
                                    }
                                }
                                else
                                {
                                    if (edtCheckDigit1.Text != "")
                                    {
                                        errore += "Indicare il codice per il primo container.";
                                    }
                                }
                                if (edtNumCont2.Text != "")
                                {

                                    if (edtCheckDigit2.Text == "")
                                    {
                                        errore += "Indicare il check digit per il secondo container.";
                                    }
                                }
                                else
                                {
                                    if (edtCheckDigit2.Text != "")
                                    {
                                        errore += "Indicare il codice per il secondo container.";
                                    }
                                }
                            }

                        }
                    }
                }
            }
            catch (System.Exception ex)
            {
                // The generic message replaces anything collected so far, so a failed check can't
                // slip through as an empty result.
                AppGlobal.getInstance().WriteErrorLog("Errore: " + ex.Message);
                errore = "Siamo spiacenti ma si è verificato un errore non previsto.";
                GestLog.InviaLog();

            }
            AppGlobal.getInstance().WriteInfoLog("End: ModificaTappa.Valida");
            return errore;
        }

        /// <summary>
        /// Runs on the background task: copies the form into boTappa, serializes it and sends it
        /// with the user id to SalvaDati_Tappa. A stop with no IdEvento takes the add branch,
        /// otherwise the modify branch. It returns false on any exception, and a WebException also
        /// sets EccezioneTimeOut for the continuation.
        /// </summary>
        private bool SalvaTappa()
        {
            bool esito = true;
            AppGlobal.getInstance().WriteInfoLog("Start: SalvaTappa.Valida");
            ISharedPreferences prefs = PreferenceManager.GetDefaultSharedPreferences(Android.App.Application.Context);
            string jsonUtente = "";
            BOUtente boUtente = new BOUtente();
            // The current user is read again from the default shared preferences; when none is
            // stored, the default BOUtente is used.
            jsonUtente = prefs.GetString("UtenteCorrente", "");

            if (jsonUtente != "")
            {
                boUtente = JsonConvert.DeserializeObject<BOUtente>(jsonUtente);
            }
            
            try
            {
                // Today at midnight is the base for every time built from a field.
                DateTime newDate = new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day);


                // Parametri

                // Tappa di tipo "Consegnato carico al cliente" 
                if (boTappa.IdTipoTappa == 10)
                {

                    if (boTappa.Evento_DataOraInizio == null)
                    {
                        RadioButton radioTargaConferma = FindViewById<RadioButton>(Resource.Id.radioTargaConferma);
                        RadioButton radioTargaErrata = FindViewById<RadioButton>(Resource.Id.radioTargaErrata);
                        EditText edtTarga = FindViewById<EditText>(Resource.Id.etxTarga);
                        if (radioTargaConferma.Checked)
                        {
                            boTappa.TargaConfermata = true;
                        }
                        if (radioTargaErrata.Checked)
                        {

                            boTappa.TargaConfermata = false;
                            boTappa.TargaModificata = edtTarga.Text;
                        }
                    }
                }
                // Add branch: the stop has no event yet.
                if (boTappa.IdEvento == null)
                {
                    #region AGGIUNGI
                    // Parametri
                    if (boTappa.GestisciArrivatoA == true)
                    {
                        // The arrival field becomes ArrivatoA on today's date; in this branch,
                        // containers and notes are not copied.
                        var txtArrivatoA = FindViewById<TextView>(Resource.Id.edtArrivatoA);
                        var splitStringInizio = txtArrivatoA.Text.Split(':');
                        DateTime dataArrivo = newDate.AddHours(System.Convert.ToInt32(splitStringInizio[0]));
                        dataArrivo = dataArrivo.AddMinutes(System.Convert.ToInt32(splitStringInizio[1]));
                        boTappa.ArrivatoA = dataArrivo;
                    }
                    else 
                    {
                        // Only users who are not company drivers get containers and notes copied
                        // when arrival is not handled.
                        if (!boUtente.AutistaAziendale)
                        {
                            if (boTappa.IdTipoTappa == 25)
                            {
                                var edtNumCont1 = FindViewById<EditText>(Resource.Id.txtCodiceCointainer1);
                                var edtCheckDigit1 = FindViewById<EditText>(Resource.Id.txtCheckDigitContainer1);
                                var edtNumCont2 = FindViewById<EditText>(Resource.Id.txtCodiceCointainer2);
                                var edtCheckDigit2 = FindViewById<EditText>(Resource.Id.txtCheckDigitContainer2);

                                // A container is copied only when its check digit is filled,
                                // matching Valida's rule that code and digit come as a pair.
                                if (edtCheckDigit1.Text != "")
                                {
                                    boTappa.CodiceContainer_1 = edtNumCont1.Text;
                                    boTappa.CheckDigitContainer_1 = edtCheckDigit1.Text;
                                }
                                if (edtCheckDigit2.Text != "")
                                {
                                    boTappa.CodiceContainer_2 = edtNumCont2.Text;
                                    boTappa.CheckDigitContainer_2 = edtCheckDigit2.Text;
                                }
                            }
                        // Notes are copied only when non-empty, so existing notes are not cleared
                        // here.
                        var edtNote = FindViewById<EditText>(Resource.Id.edtNote);
                        if (edtNote != null && edtNote.Text != "")
                        {
                            boTappa.Evento_Note = edtNote.Text;

                        }
                        }


                    }
                    // An empty time field leaves start and end untouched, which is the
                    // arrival-only save that Valida allows.
                    var txtOra = FindViewById<TextView>(Resource.Id.etxOra);
                        if(txtOra.Text != "")
                    {
                        var splitString = txtOra.Text.Split(':');
                        newDate = newDate.AddHours(System.Convert.ToInt32(splitString[0]));
                        newDate = newDate.AddMinutes(System.Convert.ToInt32(splitString[1]));

                        // For type 12 the single time field is the end of the stop, and so it is
                        // where the stop already has its start (the field is labelled "Fine: ").
                        // Otherwise it is the start.
                        if (boTappa.IdTipoTappa != 12 && boTappa.Evento_DataOraInizio == null) //FINE TRATTA
                        {
                            boTappa.Evento_DataOraInizio = newDate;
                        }
                        else
                        {
                            boTappa.Evento_DataOraFine = newDate;
                        }
                        
                    }
                        #endregion
                    }
                else
                {
                    #region MODIFICA
                    // Modify branch: the time field is always read as the end; text that does not
                    // parse throws and the method returns false.
                    var txtOra = FindViewById<TextView>(Resource.Id.etxOra);
                    var splitString = txtOra.Text.Split(':');
                    newDate = newDate.AddHours(System.Convert.ToInt32(splitString[0]));
                    newDate = newDate.AddMinutes(System.Convert.ToInt32(splitString[1]));

                    boTappa.Evento_DataOraFine = newDate;

                    // For users who are not company drivers, an end at or before the start pulls
                    // the start to one minute before the end, e.g. start 10:30 and end 10:20 gives
                    // start 10:19.
                    if (!boUtente.AutistaAziendale)
                    {
                        DateTime dateInizio = Convert.ToDateTime(boTappa.Evento_DataOraInizio);
                        if (newDate <= dateInizio)
                        {
                            boTappa.Evento_DataOraInizio = newDate.AddMinutes(-1);
                        }
                    }


                    if (boTappa.IdTipoTappa == 25)
                    {
                        var edtNumCont1 = FindViewById<EditText>(Resource.Id.txtCodiceCointainer1);
                        var edtCheckDigit1 = FindViewById<EditText>(Resource.Id.txtCheckDigitContainer1);
                        var edtNumCont2 = FindViewById<EditText>(Resource.Id.txtCodiceCointainer2);
                        var edtCheckDigit2 = FindViewById<EditText>(Resource.Id.txtCheckDigitContainer2);
                        // Containers keep their stored values unless a check digit was entered.
                        if (edtCheckDigit1.Text != "")
                        {
                            boTappa.CodiceContainer_1 = edtNumCont1.Text;
                            boTappa.CheckDigitContainer_1 = edtCheckDigit1.Text;
                        }
                        if (edtCheckDigit2.Text != "")
                        {
                            boTappa.CodiceContainer_2 = edtNumCont2.Text;
                            boTappa.CheckDigitContainer_2 = edtCheckDigit2.Text;
                        }
                    }
                    // For type 30, each seal is copied only when its field is non-empty, so stored
                    // seals are kept otherwise.
                    if (boTappa.IdTipoTappa == 30 )
                    {
                        var edtSigilli_1 = FindViewById<EditText>(Resource.Id.edttxtSigillo);
                        var edtSigilli_2 = FindViewById<EditText>(Resource.Id.edttxtSigillo_2);

                        if (edtSigilli_1.Text != "")
                        {
                            boTappa.Sigillo_1 = edtSigilli_1.Text;
                        }
                        if (edtSigilli_2.Text != "")
                        {
                            boTappa.Sigillo_2 = edtSigilli_2.Text;
                        }
                    }
                    var edtNote = FindViewById<EditText>(Resource.Id.edtNote);

                    // Unlike seals and containers, notes are always overwritten, even with an
                    // empty text, when their row is shown.
                    if (edtNote != null)
                    {
                        boTappa.Evento_Note = edtNote.Text;
                    }

                    // With no anomaly selected, IdTipoAnomalia keeps its stored value; a selection
                    // is matched by description as in Valida.
                    if (boTappa.IdTipoTappa != 10 && boTappa.IdTipoTappa != 12)
                    {
                        RadioGroup radioGruopAnomalia = FindViewById<RadioGroup>(Resource.Id.rdoGrpAnomalie);
                        RadioButton selRadioAnomalia = FindViewById<RadioButton>(radioGruopAnomalia.CheckedRadioButtonId);
                        if (selRadioAnomalia != null)
                        {
                            foreach (var boAnomalia in Anomalie)
                            {
                                if (boAnomalia.DescrizioneTipoAnomalia == selRadioAnomalia.Text)
                                {
                                    boTappa.IdTipoAnomalia = boAnomalia.IdTipoAnomalia;
                                }
                            }

                        }
                    }

                    #endregion
                }

                // Serializzo in JSON informazioni tappa
                string objSerialized = JsonConvert.SerializeObject(boTappa);
                // The inner try separates network failures, which set EccezioneTimeOut, from other
                // exceptions, which reach the outer catch and only return false.
                try
                {
                    // Reset on every call, so an earlier timeout does not colour a later failure
                    // of another kind.
                    EccezioneTimeOut = false;
                    AppGlobal.getInstance().WriteInfoLog("Chiamata servizio SalvaDati_Tappa");
                    AppContainer.WSServizi.AuthHeader header = new AppContainer.WSServizi.AuthHeader();
                    header.Username = "<username>";
                    header.Password = "<password>";
                    var ws = new AppContainer.WSServizi.Servizi();
                    // The service URL is the resource base URL plus "Servizi.asmx", and the
                    // timeout is parsed as an integer from a resource string.
                    var urlServizio = Android.App.Application.Context.Resources.GetString(Resource.String.URL_WebService) + "Servizi.asmx";
                    ws.Url = urlServizio;
                    ws.Timeout = Convert.ToInt32(Android.App.Application.Context.Resources.GetString(Resource.String.TimeOut_WebService));
                    ws.AuthHeaderValue = header;
                    // The call's return value is not read; success here means only that the call
                    // did not throw.
                    ws.SalvaDati_Tappa(objSerialized, (int)boUtente.IdUtente);
                }
                catch (System.Net.WebException wEx)
                {
                    // catched exeption
                    AppGlobal.getInstance().WriteErrorLog("Errore: " + wEx.Message);
                    GestLog.InviaLog();
                    this.EccezioneTimeOut = true;
                    esito = false;
                }

            }
            catch (System.Exception ex)
            {
                // catched exeption
                AppGlobal.getInstance().WriteErrorLog("Errore: " + ex.Message);
                GestLog.InviaLog();
                esito = false;
            }
            AppGlobal.getInstance().WriteInfoLog("End: SalvaTappa.Valida");
            return esito;


        }
        /// <summary>
        /// Passed to AndHUD's toast so the HUD is dismissed through it.
        /// </summary>
        private void andHudCallBack()
        {
              AndHUD.Shared.Dismiss(this);
        }
        /// <summary>
        /// Fills the time fields as "H:mm" from oraCorrente and minutiCorrenti, e.g. 9 and 5 give
        /// "9:05". A started stop gets the time as its end. Without a start and with arrival
        /// handled, a recorded arrival is shown in the arrival field with now as the start;
        /// otherwise now goes to the arrival field and the time field stays empty. Without arrival
        /// handling, now becomes the start.
        /// </summary>
        private void AggiornaOrario()
        {
            AppGlobal.getInstance().WriteInfoLog("Start: ModificaTappa.AggiornaOrario");
            string orario = string.Format("{0}:{1}", oraCorrente.ToString(), minutiCorrenti.ToString().PadLeft(2, '0'));
            txtArrivatoA.Text = orario;
            if (boTappa.Evento_DataOraInizio != null)
            {
                txtOra.Text = orario;

            }
            else
            {
                if (boTappa.GestisciArrivatoA)
                {
                    if (boTappa.ArrivatoA != null)
                    {
                        txtOra.Text = orario;
                        orario = string.Format("{0}:{1}", boTappa.ArrivatoA.Value.Hour.ToString(), boTappa.ArrivatoA.Value.Minute.ToString().PadLeft(2, '0'));
                        txtArrivatoA.Text = orario;
                    }
                    else
                    {
                        txtArrivatoA.Text = orario;
                        txtOra.Text = "";
                    }
                }
                else
                {
                    txtOra.Text = orario;
                }

            }
            AppGlobal.getInstance().WriteInfoLog("End: ModificaTappa.AggiornaOrario");
        }

        //
        // Callback for the TimePickerDialog.
        //
        private void ArrivatoACallback(object sender, TimePickerDialog.TimeSetEventArgs e)
        {
            AppGlobal.getInstance().WriteInfoLog("Start: ModificaTappa.TimePickerCallback");
            // Overwrites the shared hour and minute, so a picker that has not been built yet
            // starts from the last chosen time.
            oraCorrente = e.HourOfDay;
            minutiCorrenti = e.Minute;
            string orario = string.Format("{0}:{1}", oraCorrente.ToString(), minutiCorrenti.ToString().PadLeft(2, '0'));
            txtArrivatoA.Text = orario;
            AppGlobal.getInstance().WriteInfoLog("End: ModificaTappa.TimePickerCallback");

        }
        private void OrarioCallback(object sender, TimePickerDialog.TimeSetEventArgs e)
        {
            AppGlobal.getInstance().WriteInfoLog("Start: ModificaTappa.TimePickerCallback");
            // Same as the arrival callback, but writes the chosen time to the start/end field.
            oraCorrente = e.HourOfDay;
            minutiCorrenti = e.Minute;
            string orario = string.Format("{0}:{1}", oraCorrente.ToString(), minutiCorrenti.ToString().PadLeft(2, '0'));
            txtOra.Text = orario;
            AppGlobal.getInstance().WriteInfoLog("End: ModificaTappa.TimePickerCallback");

        }

        /// <summary>
        /// Android calls this on the first ShowDialog for each id and reuses the dialog afterwards.
        /// The pickers use a 12-hour view, but HourOfDay in the callbacks is still 0 to 23.
        /// </summary>
        protected override Dialog OnCreateDialog(int id)
        {
            if (id == 1)
            {
                return new TimePickerDialog(this, ArrivatoACallback, oraCorrente, minutiCorrenti, false);
            }
            else if (id == 2)
            {
                return new TimePickerDialog(this, OrarioCallback, oraCorrente, minutiCorrenti, false);
            }

            // Any id other than 1 or 2 gets no dialog.
            return null;
        }

    }
}
