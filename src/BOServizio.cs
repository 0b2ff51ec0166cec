/*
 * Holds one transport service as it arrives in the web service JSON: its descriptions, date and
 * time, driver, plate and notes. It also carries the stops (Tappe) and the anomaly types
 * (Anomalie) that the list screen and its adapter read.
 */
using System;
using System.Collections.Generic;



namespace AppContainer
{
    public class BOServizio
    {
        public int IdServizio { get; set; }
        public string Servizio_DescrizioneBreve { get; set; }
        public string Servizio_DescrizioneLunga { get; set; }
        public DateTime Servizio_DataOra { get; set; }
        public int AutistaCodice { get; set; }
        public string Servizio_Targa { get; set; }
        public string Servizio_Note { get; set; }

        private bool m_InLavorazione;
        public bool InLavorazione 
        {
            get { return m_InLavorazione; }
            set { m_InLavorazione = value; }
        }

        private List<BOTappa> m_Tappe { get; set; }
        /// <summary>
        /// Null until assigned or filled from JSON; the adapter reads Count on it for every group.
        /// </summary>
        public List<BOTappa> Tappe 
        {
            get { return m_Tappe; }
            set { m_Tappe = value; }
        }

        private List<BOAnomalia> m_Anomalie { get; set; }
        public List<BOAnomalia> Anomalie
        {
            get { return m_Anomalie; }
            set { m_Anomalie = value; }
        }
    }
}
