namespace MeldeRo.Application.DTOs.Netsis.CreateOrder.Request
{
    /// <summary>
    /// Slip header; the member names must match the remote field names exactly. The dates are
    /// carried as strings.
    /// </summary>
    public class FatUstDto
    {
        public string KOD1 { get; set; }
        public int TIPI { get; set; }
        public int Tip { get; set; }
        public bool KDV_DAHILMI { get; set; }
        public string Tarih { get; set; }
        public string SIPARIS_TEST { get; set; }
        public string CariKod { get; set; }
        public string FATIRS_NO { get; set; }
        public string EKACK2 { get; set; }
        public string EKACK3 { get; set; }
        public string EKACK4 { get; set; }
        public string EKACK5 { get; set; }
        public int GCKOD_GIRIS { get; set; }
    }
}
