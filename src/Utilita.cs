/*
 * Formats a date and time as dd/MM/yyyy HH:mm text, the same shape the list adapter builds by
 * hand, and logs the start and end of each call.
 */
using System;


using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;

namespace AppContainer
{
    public class Utilita
    {
        private GestioneLog m_GestLog = new GestioneLog();
        private GestioneLog GestLog
        {
            get { return m_GestLog; }
            set { m_GestLog = value; }
        }


        /// <summary>
        /// Zero-pads day, month, hour and minute to two digits, so hour 7 and minute 3 give 07:03,
        /// and seconds are dropped. If anything in the try block throws, the error is logged and
        /// the text built so far is returned.
        /// </summary>
        public string GestioneDaDataATesto(DateTime DataDaTrasformare)
        {
            string strData = "";


            AppGlobal.getInstance().WriteInfoLog("Start: GestioneDaDataATesto");

            try
            {
                strData += DataDaTrasformare.Day.ToString().PadLeft(2, '0');
                strData += "/";
                strData += DataDaTrasformare.Month.ToString().PadLeft(2, '0');
                strData += "/";
                strData += DataDaTrasformare.Year.ToString();
                strData += " ";
                strData += DataDaTrasformare.Hour.ToString().PadLeft(2, '0');
                strData += ":";
                strData += DataDaTrasformare.Minute.ToString().PadLeft(2, '0');
            }
            catch (Exception ex)
            {
                AppGlobal.getInstance().WriteErrorLog("Errore: " + ex.Message);
                GestLog.InviaLog();
            }


            AppGlobal.getInstance().WriteInfoLog("End: GestioneDaDataATesto");


            return strData;
        }
    }
}
