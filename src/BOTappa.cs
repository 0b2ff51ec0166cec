/*
 * Holds one stop of a service with its event times, container codes, seals, plate details and
 * anomaly. The list adapter reads IdTipoTappa and InLavorazione to choose row colours, icons and
 * visible fields, and reads Modificabile to decide whether the stop can be opened.
 */
using System;

namespace AppContainer
{
    public class BOTappa
    {
        public int? IdTappa { get; set; }
        public int IdServizio { get; set; }
        public string Tappa_DescrizioneBreve { get; set; }
        public string Tappa_DescrizioneLunga { get; set; }
        public DateTime Tappa_DataOra { get; set; }
        public int IdTipoTappa { get; set; }
        public string DescrizioneTipoTappa { get; set; }
        public bool GestisciArrivatoA { get; set; }
        public DateTime? ArrivatoA { get; set; }
        public int? IdEvento { get; set; }
        public DateTime? Evento_DataOraInizio { get; set; }
        public DateTime? Evento_DataOraFine { get; set; }
        public bool Modificabile { get; set; }
        public string Evento_Note { get; set; }
        public string CodiceContainer_1 { get; set; }
        public string CheckDigitContainer_1 { get; set; }
        public string CodiceContainer_2 { get; set; }
        public string CheckDigitContainer_2 { get; set; }
        public string Sigillo_1 { get; set; }
        public string Sigillo_2 { get; set; }
        public int? IdTipoAnomalia { get; set; }
        public string TargaOriginale { get; set; }
        public bool? TargaConfermata { get; set; }
        public string TargaModificata { get; set; }
        /// <summary>
        /// Work state as an integer; the adapter treats only the values 1 to 4 as distinct states.
        /// </summary>
        public int InLavorazione { get; set; }
    }
}
