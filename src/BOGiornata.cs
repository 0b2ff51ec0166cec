/*
 * Holds one driver's working day: its date, the driver code, and optional start and end times,
 * odometer readings and litres refuelled.
 */
using System;

namespace AppContainer
{
    public class BOGiornata
    {
        public int? IdGiornata { get; set; }
        public DateTime DataGiornata { get; set; }
        public int AutistaCodice { get; set; }
        public DateTime? Inizio_Ora { get; set; }
        public int? Inizio_Km { get; set; }
        public DateTime? Fine_Ora { get; set; }
        public int? Fine_Km { get; set; }
        public int? Fine_LitriRiforniti { get; set; }
    }
}
