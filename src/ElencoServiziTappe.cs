/*
 * Shows the driver's services and stops in an expandable list. Each time the screen is created or
 * resumed, it rebuilds the layout and shows the stored user's name. It then loads the services
 * through BOServizi on a background task behind a progress overlay and binds
 * ElencoServiziDataAdapter on the UI thread. Tapping a stop opens ModificaTappa with the stop, the
 * service's anomaly types, the user id and the positions as intent extras. The remove-access
 * button clears the remembered login after confirmation and restarts at MainActivity.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;

using Newtonsoft.Json;
using AndroidHUD;
using Android.Preferences;

namespace AppContainer
{
    /// <summary>
    /// NoHistory drops the activity from the back stack when the user leaves it, so coming back
    /// goes through a new Intent; that Intent's GroupPositionSelezionato extra picks the group to
    /// expand.
    /// </summary>
    [Activity(Label = "Elenco Servizi", Icon = "@drawable/icon", Theme = "@android:style/Theme.Holo.Light.DarkActionBar", NoHistory = true)]
    public class ElencoServiziTappe : Activity
    {

        private GestioneLog m_GestLog = new GestioneLog();
        public  GestioneLog GestLog
        {
            get { return m_GestLog; }
            set { m_GestLog = value; }
        }

        /// <summary>
        /// ElencoServizi is written by the background task and read by the UI callbacks; if a later
        /// load throws, it keeps the result of the last load that succeeded.
        /// </summary>
        ExpandableListView listView;
        List<BOServizio> ElencoServizi;
        Button rimuoviAccesso;

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);

            AppGlobal.getInstance().WriteInfoLog("Start: ElencoServiziTappe.OnCreate");


            GestisciElenco();


            AppGlobal.getInstance().WriteInfoLog("End: ElencoServiziTappe.OnCreate");
        }

        /// <summary>
        /// Android calls OnResume after OnCreate as well, so on first launch the layout is built
        /// and the services are fetched twice.
        /// </summary>
        protected override void OnResume()
        {
            base.OnResume();

            AppGlobal.getInstance().WriteInfoLog("Start: ElencoServiziTappe.OnResume");


            GestisciElenco();


            AppGlobal.getInstance().WriteInfoLog("End: ElencoServiziTappe.OnResume");
        }

        private void GestisciElenco()
        {
            AppGlobal.getInstance().WriteInfoLog("Start: ElencoServiziTappe.GestisciElenco");

            try
            {
                // Setting the content view again yields fresh views, so the handlers attached
                // below go onto new buttons and a new list each run.
                SetContentView(Resource.Layout.ElencoServiziTappe);

                TextView txtUtenteVisibile = FindViewById<TextView>(Resource.Id.txtUtenteVisibile);
                rimuoviAccesso = FindViewById<Button>(Resource.Id.rimuoviAccesso);
                rimuoviAccesso.Visibility = Android.Views.ViewStates.Visible;

                ISharedPreferences prefs = PreferenceManager.GetDefaultSharedPreferences(Application.Context);
                string StringaUtenteCorrente = "";
                StringaUtenteCorrente = prefs.GetString("UtenteCorrente", "");
                BOUtente utenteCorrente = new BOUtente();
                // With no stored user, the label keeps its layout text and the stop intents carry
                // a default BOUtente's IdUtente.
                if (StringaUtenteCorrente != "")
                {
                    utenteCorrente = JsonConvert.DeserializeObject<BOUtente>(StringaUtenteCorrente);
                    txtUtenteVisibile.Text += (" " + utenteCorrente.Nome + " " + utenteCorrente.Cognome);
                }

                listView = FindViewById<ExpandableListView>(Resource.Id.ExpListView);

                // The fetch runs off the UI thread because RecuperaServiziTappe makes a
                // synchronous network call. Its errors are logged here and leave ElencoServizi
                // unchanged.
                Task ProcessoDiCaricamento = Task.Factory.StartNew(() =>
                {
                    AndHUD.Shared.Show(this, "", -1, AndroidHUD.MaskType.Clear);
                    try
                    {
                        ElencoServizi = BOServizi.RecuperaServiziTappe();
                    }
                    catch (Exception ex)
                    {
                        AppGlobal.getInstance().WriteErrorLog("Errore: " + ex.Message);
                        GestLog.InviaLog();
                    }        
                });

                // Runs after the fetch whether or not it succeeded; list work is posted to the UI
                // thread.
                ProcessoDiCaricamento.ContinueWith((res) =>
                {
                    RunOnUiThread(() =>
                    {
                        try
                        {
                            // A null list means no load has succeeded yet, and no adapter is set.
                            if (ElencoServizi != null)
                            {
                                listView.SetAdapter(new ElencoServiziDataAdapter(this, ElencoServizi));

                                // controllo passato da ModificaTappa quando termina l'aggiornamento
                                // per riposizionare la lista sul servizio interessato
                                string GroupPositionSelezionata = Intent.GetStringExtra("GroupPositionSelezionato") ?? "";
                                // The extra holds the group position as text and must parse as an
                                // integer; a failed parse is caught and logged below.
                                if (GroupPositionSelezionata != "")
                                {
                                    // è stato passato il valore di ritorno da ModificaTappa
                                    listView.ExpandGroup(System.Convert.ToInt32(GroupPositionSelezionata));
                                }
                            }
                        }
                        catch (Exception ex)
                        {
                            AppGlobal.getInstance().WriteErrorLog("Errore: " + ex.Message);
                            GestLog.InviaLog();
                        }                                           
                    });

                    AndHUD.Shared.Dismiss(this);
                    // The toast's callback, andHudCallBack, returns to Home.
                    if (ElencoServizi == null)
                    {
                        AndHUD.Shared.ShowToast(this, "La connessione internet \nha restituito un errore. \nPremere il tasto back per continuare.",
                            AndroidHUD.MaskType.None, null, true, null, () => andHudCallBack());
                    }
                });

                // gestione selezione tappa
                listView.ChildClick += (sender, e) =>
                {
                    // passo la tappa da visualizzare
                    BOServizio boServizioSelezionato = new BOServizio();
                    // Positions from the event index ElencoServizi directly, which matches the
                    // adapter built on the same list.
                    boServizioSelezionato = ElencoServizi[e.GroupPosition];
                            
                    BOTappa tappaDaVisualizzare = new BOTappa();
                    tappaDaVisualizzare = boServizioSelezionato.Tappe[e.ChildPosition];

                    // passo la targa, 
                    tappaDaVisualizzare.TargaOriginale = boServizioSelezionato.Servizio_Targa;

                    
                    Intent i = new Intent(this, typeof(ModificaTappa));
                    i.PutExtra("boTappa", JsonConvert.SerializeObject(tappaDaVisualizzare));
                    i.PutExtra("anomalie", JsonConvert.SerializeObject(boServizioSelezionato.Anomalie));
                    i.PutExtra("IdUtente", utenteCorrente.IdUtente.ToString());
                    i.PutExtra("GroupPosition", e.GroupPosition.ToString());
                    i.PutExtra("ChildPosition", e.ChildPosition.ToString());
                    i.SetFlags(ActivityFlags.ClearTop);
                    StartActivity(i);

                    return;
                }; // fine child click

                rimuoviAccesso.Click += rimuoviAccesso_Click;

            }
            catch (Exception ex)
            {
                AppGlobal.getInstance().WriteErrorLog("Errore: " + ex.Message);
                GestLog.InviaLog();
            }

            AppGlobal.getInstance().WriteInfoLog("End: ElencoServiziTappe.GestisciElenco");
        } // fine gestisci elenco

        /// <summary>
        /// Asks for confirmation. Annulla just closes the dialog. Conferma removes UtenteRicorda
        /// from preferences, leaves UtenteCorrente in place, and restarts at MainActivity.
        /// </summary>
        void rimuoviAccesso_Click(object _sender, EventArgs _e)
        {
            string messaggio = "";
            messaggio += "Confermi la rimozione dell'accesso automatico?";

            Android.App.AlertDialog.Builder dlgAlert = new Android.App.AlertDialog.Builder(this);
            dlgAlert.SetMessage(messaggio);
            dlgAlert.SetTitle("Richiesta di conferma.");
            dlgAlert.SetNegativeButton("Annulla", delegate(object sender, DialogClickEventArgs e)
            {
                dlgAlert.Dispose();
            });
            dlgAlert.SetPositiveButton("Conferma", delegate(object sender, DialogClickEventArgs e)
            {
                dlgAlert.Dispose();

                ISharedPreferencesEditor prefEditor = PreferenceManager.GetDefaultSharedPreferences(Application.Context).Edit();
                prefEditor.Remove("UtenteRicorda");
                // Commit writes synchronously, so the key is gone before the login screen starts.
                prefEditor.Commit();

                Intent ActivityLogin = new Intent(this, typeof(MainActivity));
                // ClearTask together with NewTask empties the task, so back cannot return to this
                // list.
                ActivityLogin.SetFlags(ActivityFlags.ClearTask | ActivityFlags.NewTask);
                StartActivity(ActivityLogin);
            });
            dlgAlert.Show();

        } // fine rimuovi accesso

        /// <summary>
        /// Dismisses the overlay and opens Home; it runs as the callback of the error toast shown
        /// when loading failed.
        /// </summary>
        private void andHudCallBack()
        {
            AndHUD.Shared.Dismiss(this);

            Intent i = new Intent(this, typeof(Home));               
            StartActivity(i);

        } // fine anHudCallBack

    } // fine class 
}
