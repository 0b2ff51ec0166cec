/*
 * Shows a screen for editing the notes of one service and saves them through the NoteServizio web
 * service. OnCreate reads the service passed as JSON in the Servizio extra into boServizio, fills
 * the labels and wires the save button. The button runs SalvaNoteServizio on a background task,
 * which copies the edited text into boServizio and sends it. The task's continuation reopens
 * ElencoServiziTappe with the original GroupPosition on success, or shows a timeout toast
 * otherwise. EccezioneTimeOut and the captured esito carry the outcome from the task to its
 * continuation.
 */
using System;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Widget;
using Android.Views;
using Android.Gestures;
using Newtonsoft.Json;
using Android.Preferences;
using System.Threading.Tasks;
using System.Net;
using System.Threading;
using Android.Views.InputMethods;
using Android.Graphics;
using AndroidHUD;

namespace AppContainer
{
    [Activity(Label = "Modifica Note", Icon = "@drawable/icon", Theme = "@android:style/Theme.Holo.Light.DarkActionBar", NoHistory = true)]
    public class ModificaNoteServizio : Activity
	{
		#region metodi
		protected override void OnCreate(Bundle bundle)
		{
			base.OnCreate(bundle);

			AppGlobal.getInstance().WriteInfoLog("Start: ModificaNoteServizio.OnCreate");
			try
			{
				GroupPosition = Intent.GetStringExtra("GroupPosition") ?? "";
				string servizio = Intent.GetStringExtra("Servizio") ?? "";
				// With no Servizio extra, boServizio stays the empty instance created by the field
				// initialiser, so the labels below keep their layout text.
				if (servizio != "")
				{
					boServizio = JsonConvert.DeserializeObject<BOServizio>(servizio);
				}

				SetContentView(Resource.Layout.ModificaNoteServizio);

				TextView txtDescServizio = FindViewById<TextView>(Resource.Id.txtLabelServizio);
				if (!string.IsNullOrEmpty(boServizio.Servizio_DescrizioneBreve))
				{
					txtDescServizio.Text = boServizio.Servizio_DescrizioneBreve;		
				}

				TextView txtNote = FindViewById<TextView>(Resource.Id.txtNote);
				InputMethodManager inputManager = (InputMethodManager)GetSystemService(Context.InputMethodService);
				// The keyboard is hidden right away and also through the window's soft input mode,
				// so it does not open over the notes field when the screen appears.
				inputManager.HideSoftInputFromWindow(txtNote.WindowToken, 0);
				Window.SetSoftInputMode(SoftInput.StateHidden);
				if (!string.IsNullOrEmpty(boServizio.Servizio_Note))
				{
					txtNote.Text = boServizio.Servizio_Note;
				}
				Button btnSalva = FindViewById<Button>(Resource.Id.btnSalva);
				btnSalva.Click += (object sender, EventArgs e) =>
				{
					// esito starts true and only the task reassigns it; the continuation reads it
					// after the task has finished.
					bool esito = true;
					Task.Factory.StartNew(() =>
					{
						AndHUD.Shared.Show(this, "", maskType: MaskType.Clear);
						try
						{
							esito = SalvaNoteServizio();
						}
						catch (System.Exception ex)
						{
							AppGlobal.getInstance().WriteInfoLog("ModificaNoteServizio Errore: " + ex.Message);
							GestLog.InviaLog();
						}
					}).ContinueWith(res =>
					{
						if (esito)
						{
							Intent activity = new Intent(this, typeof(ElencoServiziTappe));
							activity.PutExtra("GroupPositionSelezionato", GroupPosition);
							StartActivity(activity);
						}
						AndHUD.Shared.Dismiss(this);
						// Any failure shows the timeout text, whether the web call raised a
						// WebException or another error made SalvaNoteServizio return false.
						if (EccezioneTimeOut || !esito)
						{
							string testoAndHUDToast = Android.App.Application.Context.Resources.GetString(Resource.String.TimeOut_WebService_Testo);
							AndHUD.Shared.ShowToast(this, testoAndHUDToast, MaskType.None, null, true, null, andHudCallBack);
						}
					});
				};
            }
            catch (System.Exception ex)
            {
                AppGlobal.getInstance().WriteInfoLog("ModificaNoteServizio Errore: " + ex.Message);
                GestLog.InviaLog();
            }
            AppGlobal.getInstance().WriteInfoLog("End: ModificaNoteServizio.OnCreate");
		}


		#endregion

		#region varie

		public GestioneLog GestLog
		{
			get { return m_GestLog; }
			set { m_GestLog = value; }
		}
		private GestioneLog m_GestLog = new GestioneLog();

		#endregion

		#region private

		private bool SalvaNoteServizio()
		{
			bool retVal = true;

			AppGlobal.getInstance().WriteInfoLog("Start: SalvaNoteServizio.Valida");
			try
			{
				EditText txtNote = FindViewById<EditText>(Resource.Id.txtNote);
				// The edited text replaces the notes in boServizio before serialising, so the
				// whole service object is sent, not just the notes.
				boServizio.Servizio_Note = txtNote.Text;
				string boServizioModificato = JsonConvert.SerializeObject(boServizio);

				ISharedPreferences sharedPreferences = PreferenceManager.GetDefaultSharedPreferences(Application.Context);
				BOUtente utente = new BOUtente();
				utente = JsonConvert.DeserializeObject<BOUtente>(sharedPreferences.GetString("UtenteCorrente", ""));

				#region Salvo le Note del servizio

				// Reset before each save so that a timeout from an earlier attempt does not carry
				// over.
				EccezioneTimeOut = false;

				try
				{

					AppGlobal.getInstance().WriteInfoLog("Chiamata servizio SalvaNoteServizio");
					AppContainer.WSNoteServizio.AuthHeader header = new AppContainer.WSNoteServizio.AuthHeader();
					header.Username = "YOUR_USERNAME";
					header.Password = "YOUR_PASSWORD";

					AppContainer.WSNoteServizio.NoteServizio ws = new AppContainer.WSNoteServizio.NoteServizio();
					string urlWS = Android.App.Application.Context.Resources.GetString(Resource.String.URL_WebService) + "NoteServizio.asmx";
					ws.Url = urlWS;
					// The timeout comes from a string resource; if it does not parse as an
					// integer, Convert throws and the outer catch returns false.
					ws.Timeout = Convert.ToInt32(Android.App.Application.Context.Resources.GetString(Resource.String.TimeOut_WebService));
					ws.AuthHeaderValue = header;
					// A missing IdUtente makes Value throw, which lands in the outer catch, so the
					// save fails without EccezioneTimeOut being set.
					ws.SalvaNoteServizio(boServizioModificato, utente.IdUtente.Value);
				}
				catch (WebException ex)
				{
					AppGlobal.getInstance().WriteErrorLog("Errore: " + ex.Message);
					GestLog.InviaLog();
					EccezioneTimeOut = true;
					retVal = false;
				}
				#endregion
			}
			catch (System.Exception ex)
			{
				AppGlobal.getInstance().WriteInfoLog("SalvaNoteServizio Errore: " + ex.Message);
				GestLog.InviaLog();
				retVal = false;
			}
			AppGlobal.getInstance().WriteInfoLog("End: SalvaNoteServizio.Valida");
			return retVal;
		}

		private BOServizio boServizio = new BOServizio();

		private string GroupPosition;
		private bool EccezioneTimeOut;

		/// <summary>
		/// Passed to ShowToast as a callback; it dismisses the HUD shown for this activity.
		/// </summary>
		void andHudCallBack()
		{
			AndHUD.Shared.Dismiss(this);
		}
		#endregion
	}
}
