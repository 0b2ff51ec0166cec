/*
 * Feeds an expandable list with one group row per service and one child row per stop, reading
 * straight from ListaServiziTappe. Group rows show date, short description, a shortened note and a
 * background colour taken from how many stops are in each work state. Child rows show the stop's
 * text, its times and a coloured icon. Both row methods read the current user from preferences on
 * every call, and whether the user is a company driver changes which stop types are counted, shown
 * with times and left selectable.
 */
using System;
using System.Collections.Generic;

using Android.Widget;
using Android.Graphics;
using Android.Views;
using Android.App;
using Android.Content;
using Android.Util;

using System.Diagnostics;
using Android.Preferences;

using Newtonsoft.Json;
using AndroidHUD;

using AppContainer.WSServizi;


namespace AppContainer
{
    public class ElencoServiziDataAdapter : BaseExpandableListAdapter
    {
        /// <summary>
        /// Activity used to inflate rows and to start the notes editor from the group button.
        /// </summary>
        private readonly Activity Contesto;
        /// <summary>
        /// The same list object the activity holds, so stops changed here (Modificabile) are
        /// changed for the activity too.
        /// </summary>
        public List<BOServizio> ListaServiziTappe { get; set; }


        public ElencoServiziDataAdapter(Activity nuovoContesto, List<BOServizio> Lista)           
        {
            Contesto = nuovoContesto;
            ListaServiziTappe = Lista;           
        } // fine init


        public override View GetGroupView(int groupPosition, bool isExpanded, View convertView, ViewGroup parent)
        {
            AppGlobal.getInstance().WriteInfoLog("Start: GetGroupView");


            View view = convertView;

            // Inflates only when the list offers no recycled row. A reused row still carries the
            // text, colour and button state of the group it showed before, so every field below is
            // set again on each call.
            if (view == null)
            {
                view = Contesto.LayoutInflater.Inflate(Resource.Layout.ElencoServiziTappe_GroupRow, null);
            }


            BOServizio boServizioCorrente = new BOServizio();
            boServizioCorrente = ListaServiziTappe[groupPosition];


            // Builds dd/MM/yyyy HH:mm by hand with zero padding, so hour 9 and minute 5 give
            // 09:05; the year is not padded.
            string strDataOraServizio = "";
            strDataOraServizio += boServizioCorrente.Servizio_DataOra.Day.ToString().PadLeft(2, '0');
            strDataOraServizio += "/";
            strDataOraServizio += boServizioCorrente.Servizio_DataOra.Month.ToString().PadLeft(2, '0');
            strDataOraServizio += "/";
            strDataOraServizio += boServizioCorrente.Servizio_DataOra.Year.ToString();
            strDataOraServizio += " ";
            strDataOraServizio += boServizioCorrente.Servizio_DataOra.Hour.ToString().PadLeft(2, '0');
            strDataOraServizio += ":";
            strDataOraServizio += boServizioCorrente.Servizio_DataOra.Minute.ToString().PadLeft(2, '0');

            string strGroupHeader;
            strGroupHeader = strDataOraServizio;
            strGroupHeader += "\n" + boServizioCorrente.Servizio_DescrizioneBreve;

            view.FindViewById<TextView>(Resource.Id.ServiziGroupHeader).Text = strGroupHeader;


            // gestione colore in base a numero tappe completate, da completare, chiuse
            int intTappeDaCompletare = 0;
            int intTappeCompletate = 0;
            int intTappeDaChiudere = 0;
            int intTappeChiuse = 0;
            // Counts every stop that passes the type filter, including any whose state is outside
            // 1 to 4. Such a stop lands in no bucket, so neither equality test below can hold for
            // its group.
            int intTappeTotali = 0;

            // Reads the stored user on every call; unlike BOServizi, this method has no fallback
            // when UtenteCorrente is absent.
            ISharedPreferences prefs = PreferenceManager.GetDefaultSharedPreferences(Application.Context);
            string StringaUtenteCorrente = "";
            StringaUtenteCorrente = prefs.GetString("UtenteCorrente", "");
            BOUtente utenteCorrente = new BOUtente();
            utenteCorrente = JsonConvert.DeserializeObject<BOUtente>(StringaUtenteCorrente);

            foreach (BOTappa BoTapp in ListaServiziTappe[groupPosition].Tappe)
            {
                // For a non-company driver, only stop types 25, 30, 35, 40 and 50 take part in the
                // colour count; the rest are left out and marked not modifiable.
                if (utenteCorrente.AutistaAziendale == false)
                {
                    if (BoTapp.IdTipoTappa == 25 || BoTapp.IdTipoTappa == 30 || BoTapp.IdTipoTappa == 35 || BoTapp.IdTipoTappa == 40 || BoTapp.IdTipoTappa == 50)
                    {
                        intTappeTotali++;

                        switch (BoTapp.InLavorazione)
                        {
                            // serve un caso per ogni stato di lavorazione
                            case 1:
                                intTappeDaCompletare++;
                                break;
                            case 2:
                                intTappeCompletate++;
                                break;
                            case 3:
                                intTappeDaChiudere++;
                                break;
                            case 4:
                                intTappeChiuse++;
                                break;
                            default:
                                break;
                        } // fine switch
                    }
                    else 
                    {
                        // Writes into the shared stop object, so IsChildSelectable returns false
                        // for it once this group row has been drawn. Company drivers' stops keep
                        // whatever Modificabile they already hold.
                        BoTapp.Modificabile = false;
                    }
                }
                else 
                {
                    // Company drivers: every stop is counted whatever its type.
                    intTappeTotali++;

                    switch (BoTapp.InLavorazione)
                    {
                        // serve un caso per ogni stato di lavorazione
                        case 1:
                            intTappeDaCompletare++;
                            break;
                        case 2:
                            intTappeCompletate++;
                            break;
                        case 3:
                            intTappeDaChiudere++;
                            break;
                        case 4:
                            intTappeChiuse++;
                            break;
                        default:
                            break;
                    } // fine switch
                }
            } // fine foreach

            // Yellow if any stop is in state 2 or 3; otherwise pink if all are in state 1, then
            // green if all are in state 4. With no counted stops both tests hold and green wins.
            // Any other mix has no colour, not that of the job a reused row showed before.
            view.SetBackgroundColor(Color.Transparent);
            if (intTappeCompletate + intTappeDaChiudere > 0)
            {
                // una tappa almeno completata: sfondo giallo
                view.SetBackgroundColor(Color.Rgb(255, 255, 215));
            }
            else
            {
                // Example: three stops all in state 1 give 3 == 3, so the row is pink. States 1, 1
                // and 4 give 2 against 3 here and 1 against 3 below, so neither branch applies.
                if (intTappeDaCompletare == intTappeTotali)
                {
                    view.SetBackgroundColor(Color.Rgb(255, 225, 225));
                }

                if (intTappeDaChiudere + intTappeChiuse == intTappeTotali)
                {
                    // almeno una e nessuna da completare
                    view.SetBackgroundColor(Color.Rgb(215, 255, 215));
                }
            }

            // fine gestione colore in base a numero tappe completate
            // /////////////////////////////////////////////////////////////////////////////////////
                      
            // gestione note servizio           
            TextView txtNoteServizio = view.FindViewById<TextView>(Resource.Id.popupNote);

            // Notes longer than 25 characters are cut to their first 25 plus " ...", so a
            // 40-character note shows 25 characters; a note of exactly 25 is shown whole.
            if (!string.IsNullOrEmpty(boServizioCorrente.Servizio_Note))
            {
                if (boServizioCorrente.Servizio_Note.Length > 25)
                {
                    txtNoteServizio.Text = boServizioCorrente.Servizio_Note.Substring(0, 25) + " ...";
                }
                else
                {
                    txtNoteServizio.Text = boServizioCorrente.Servizio_Note;   
                }

            }
            else
            {
                txtNoteServizio.Text = string.Empty;
            }
            // fine gestione note servizio
            // /////////////////////////////////////////////////////////////////////////////////////

            // A reused row keeps its handler, which reads the job of the row's current position.
            Button pulsanteNote = view.FindViewById<Button>(Resource.Id.pulsanteAggiornaNoteServizio);
            // Set on every bind, so the single handler reads the current position from the button
            // itself.
            pulsanteNote.Tag = groupPosition;
            // Attaching the handler only on first inflation keeps a recycled button from gaining
            // one extra handler per bind.
            if (convertView == null)
            {
                pulsanteNote.Click += delegate(object _sender, EventArgs _e)
                {               
                    // The editor receives the whole service as JSON plus its group position as a
                    // string. ClearTop brings an existing ModificaNoteServizio to the top and
                    // closes any activities above it.
                    int posizione = (int)((View)_sender).Tag;
                    Intent i = new Intent(Contesto, typeof(ModificaNoteServizio));
                    i.PutExtra("Servizio", JsonConvert.SerializeObject(ListaServiziTappe[posizione]));
                    i.PutExtra("GroupPosition", posizione.ToString());
                    i.SetFlags(ActivityFlags.ClearTop);
                    Contesto.StartActivity(i);
                };
            }

            AppGlobal.getInstance().WriteInfoLog("End: GetGroupView");


            return view;
        } // fine get group view


        /// <summary>
        /// Picks the child row's text, whether the start and end lines are shown, and its icon,
        /// from the stop's type, its work state and the kind of driver.
        /// </summary>
        public override View GetChildView(int groupPosition, int childPosition, bool isLastChild, View convertView, ViewGroup parent)
        {
            AppGlobal.getInstance().WriteInfoLog("Start: GetChildView");


            View view = convertView;
            if (view == null)
            {
                view = Contesto.LayoutInflater.Inflate(Resource.Layout.ElencoServiziTappe_ChildRow, null);
            }


            BOServizio servizioCorrente = new BOServizio();
            BOTappa tappaCorrente = new BOTappa();

            servizioCorrente = ListaServiziTappe[groupPosition];
            // childPosition indexes Tappe directly, matching the count that GetChildrenCount
            // returns.
            tappaCorrente = servizioCorrente.Tappe[childPosition];


            ISharedPreferences prefs = PreferenceManager.GetDefaultSharedPreferences(Application.Context);
            string StringaUtenteCorrente = "";
            StringaUtenteCorrente = prefs.GetString("UtenteCorrente", "");
            BOUtente utenteCorrente = new BOUtente();
            utenteCorrente = JsonConvert.DeserializeObject<BOUtente>(StringaUtenteCorrente);             


            // per ogni tappa devo visualizzare
            string strTappa;
            strTappa = "";
            strTappa += tappaCorrente.Tappa_DescrizioneBreve;


            // data ora inizio tappa
            string strDataOraInizio;
            strDataOraInizio = "";
            // An unset start time leaves the string empty, so the row shows "Inizio: " with
            // nothing after it; the end time below works the same way.
            if (tappaCorrente.Evento_DataOraInizio != null)
            {
                strDataOraInizio += ((DateTime)tappaCorrente.Evento_DataOraInizio).Day.ToString().PadLeft(2, '0');
                strDataOraInizio += "/";
                strDataOraInizio += ((DateTime)tappaCorrente.Evento_DataOraInizio).Month.ToString().PadLeft(2, '0');
                strDataOraInizio += "/";
                strDataOraInizio += ((DateTime)tappaCorrente.Evento_DataOraInizio).Year.ToString();
                strDataOraInizio += " ";
                strDataOraInizio += ((DateTime)tappaCorrente.Evento_DataOraInizio).Hour.ToString().PadLeft(2, '0');
                strDataOraInizio += ":";
                strDataOraInizio += ((DateTime)tappaCorrente.Evento_DataOraInizio).Minute.ToString().PadLeft(2, '0');
            }

            // data ora fine tappa
            string strDataOraFine;
            strDataOraFine = "";
            if (tappaCorrente.Evento_DataOraFine != null)
            {
                strDataOraFine += ((DateTime)tappaCorrente.Evento_DataOraFine).Day.ToString().PadLeft(2, '0');
                strDataOraFine += "/";
                strDataOraFine += ((DateTime)tappaCorrente.Evento_DataOraFine).Month.ToString().PadLeft(2, '0');
                strDataOraFine += "/";
                strDataOraFine += ((DateTime)tappaCorrente.Evento_DataOraFine).Year.ToString();
                strDataOraFine += " ";
                strDataOraFine += ((DateTime)tappaCorrente.Evento_DataOraFine).Hour.ToString().PadLeft(2, '0');
                strDataOraFine += ":";
                strDataOraFine += ((DateTime)tappaCorrente.Evento_DataOraFine).Minute.ToString().PadLeft(2, '0');
            }


            TextView txtTappaCorrente = view.FindViewById<TextView>(Resource.Id.txtTappaCorrente);
            TextView txtDataOraInizioCorrente = view.FindViewById<TextView>(Resource.Id.txtDataOraInizioCorrente);
            TextView txtDataOraFineCorrente = view.FindViewById<TextView>(Resource.Id.txtDataOraFineCorrente);

            // Types 10 and 12 show one time under the description, the start time for 10 and the
            // end time for 12, and hide both separate time lines. An unset time adds just a line
            // break.
            if (tappaCorrente.IdTipoTappa == 10 || tappaCorrente.IdTipoTappa == 12)
            {
                // caso partenza o ritiro container
                if (tappaCorrente.IdTipoTappa == 10)
                {
                    strTappa += ("\n" + strDataOraInizio);
                }
                
                if (tappaCorrente.IdTipoTappa == 12)
                {
                    strTappa += ("\n" + strDataOraFine);     
                }

                txtTappaCorrente.Text = strTappa;
                txtDataOraInizioCorrente.Visibility = ViewStates.Gone;
                txtDataOraFineCorrente.Visibility = ViewStates.Gone;
            }
            else
            {
                // Otherwise, non-company drivers see the start and end lines only for types 25,
                // 30, 35, 40 and 50, while company drivers see them for every type.
                if (utenteCorrente.AutistaAziendale == false)
                {
                    if (tappaCorrente.IdTipoTappa == 25 || tappaCorrente.IdTipoTappa == 30 || tappaCorrente.IdTipoTappa == 35 || tappaCorrente.IdTipoTappa == 40 || tappaCorrente.IdTipoTappa == 50)
                    {
                        txtTappaCorrente.Text = strTappa;
                        // Every branch sets both visibilities explicitly, since a recycled row may
                        // have had them hidden or shown.
                        txtDataOraInizioCorrente.Visibility = ViewStates.Visible;
                        txtDataOraFineCorrente.Visibility = ViewStates.Visible;
                        txtDataOraInizioCorrente.Text = "Inizio: " + strDataOraInizio;
                        txtDataOraFineCorrente.Text = "Fine: " + strDataOraFine;
                    }
                    else
                    {
                        txtTappaCorrente.Text = strTappa;
                        txtDataOraInizioCorrente.Visibility = ViewStates.Gone;
                        txtDataOraFineCorrente.Visibility = ViewStates.Gone;
                    }
                }
                else
                {
                    txtTappaCorrente.Text = strTappa;
                    txtDataOraInizioCorrente.Visibility = ViewStates.Visible;
                    txtDataOraFineCorrente.Visibility = ViewStates.Visible;
                    txtDataOraInizioCorrente.Text = "Inizio: " + strDataOraInizio;
                    txtDataOraFineCorrente.Text = "Fine: " + strDataOraFine;   
                }
            }

            // fine modifica data visibility

            ImageView imgTappaCorrente = view.FindViewById<ImageView>(Resource.Id.imgTappaCorrente);

            
            // The icon is chosen in three passes, and each later pass overrides the earlier ones:
            // first by work state, then white for types a non-company driver does not count, and
            // last by recorded time for types 10 and 12.
            switch (tappaCorrente.InLavorazione)
            {
                // serve un caso per ogui stato di lavorazione
                case 1:
                    imgTappaCorrente.SetImageResource(Resource.Drawable.lampeggia_verde);  
                    break;
                    
                case 2:
                    imgTappaCorrente.SetImageResource(Resource.Drawable.lampeggia_giallo);   
                    break;
                    
                case 3:
                    imgTappaCorrente.SetImageResource(Resource.Drawable.lampeggia_rosso);   
                    break;
                    
                case 4:
                    imgTappaCorrente.SetImageResource(Resource.Drawable.lampeggia_bianco);   
                    break;    
            }

            // Types 10 and 12 also match this test for non-company drivers, but the checks below
            // replace the white icon.
            if (utenteCorrente.AutistaAziendale == false && tappaCorrente.IdTipoTappa != 25 && tappaCorrente.IdTipoTappa != 30 && tappaCorrente.IdTipoTappa != 35 &&
                tappaCorrente.IdTipoTappa != 40 && tappaCorrente.IdTipoTappa != 50)
            {
                imgTappaCorrente.SetImageResource(Resource.Drawable.lampeggia_bianco);
            }

            if (tappaCorrente.IdTipoTappa == 10)
            {
                // Type 10 turns from green to red once its start time is recorded; type 12 does
                // the same on its end time.
                if (tappaCorrente.Evento_DataOraInizio == null)
                {
                    imgTappaCorrente.SetImageResource(Resource.Drawable.lampeggia_verde);
                }
                else 
                {
                    imgTappaCorrente.SetImageResource(Resource.Drawable.lampeggia_rosso);   
                }
            }

            if (tappaCorrente.IdTipoTappa == 12)
            {
                if (tappaCorrente.Evento_DataOraFine == null)
                {
                    imgTappaCorrente.SetImageResource(Resource.Drawable.lampeggia_verde);
                }
                else
                {
                    imgTappaCorrente.SetImageResource(Resource.Drawable.lampeggia_rosso);
                }
            }

            AppGlobal.getInstance().WriteInfoLog("End: GetChildView");


            return view;
        } // fine get child view


        /// <summary>
        /// Needs Tappe set on every service; a service with an empty stop list gives a group with
        /// no children.
        /// </summary>
        public override int GetChildrenCount(int groupPosition)
        {
            AppGlobal.getInstance().WriteInfoLog("Start: GetChildrenCount");


            BOServizio boServizioCorrente = new BOServizio();
            boServizioCorrente = ListaServiziTappe[groupPosition];
            
            
            AppGlobal.getInstance().WriteInfoLog("End: GetChildrenCount");


            return boServizioCorrente.Tappe.Count;
        } // fine get children count


        /// <summary>
        /// One group per service, read live from ListaServiziTappe on each query.
        /// </summary>
        public override int GroupCount
        {
            get { return ListaServiziTappe.Count; }
        } // fine group count


        /// <summary>
        /// Returns the stop's Modificabile flag as it stands; the list view treats children that
        /// return false as not selectable.
        /// </summary>
        public override bool IsChildSelectable(int groupPosition, int childPosition)
        {
            bool gestibile = true;

            AppGlobal.getInstance().WriteInfoLog("Start: IsChildSelectable");

            BOServizio boServizioCorrente = new BOServizio();
            boServizioCorrente = ListaServiziTappe[groupPosition];
            
            BOTappa boTappaCorrente = new BOTappa();
            boTappaCorrente = boServizioCorrente.Tappe[childPosition];

            if (boTappaCorrente.Modificabile == true)
            {
                gestibile = true;
            }
            else
            {
                gestibile = false;
            }

            AppGlobal.getInstance().WriteInfoLog("End: IsChildSelectable");

            return gestibile;
        } // fine is child selectable


        /// <summary>
        /// Rows are built from ListaServiziTappe directly, so no item object is handed back to the
        /// list.
        /// </summary>
        public override Java.Lang.Object GetChild(int groupPosition, int childPosition)
        {
            return null;
        } // fine get child


        public override long GetChildId(int groupPosition, int childPosition)
        {
            return childPosition;
        } // fine get child id


        public override Java.Lang.Object GetGroup(int groupPosition)
        {
            return null;
        } // fine get group


        /// <summary>
        /// Ids are plain positions, so a child id is unique only within its group.
        /// </summary>
        public override long GetGroupId(int groupPosition)
        {
            return groupPosition;
        } // fine get group id


        public override bool HasStableIds
        {
            get { return true; }
        } // fine has stable ids


    } // fine class
}
