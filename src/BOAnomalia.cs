/*
 * Holds one anomaly type: a numeric identifier and its description.
 */
namespace AppContainer
{
    public class BOAnomalia
    {
        public int IdTipoAnomalia { get; set; }
        public string DescrizioneTipoAnomalia { get; set; }
    }
}
