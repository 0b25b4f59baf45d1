/*
 * Flat request body for creating a customer account in Netsis, with sixteen fields and no nested
 * objects, so every value the remote side needs must be set on this one object.
 */
namespace MeldeRo.Application.DTOs.Netsis.CreateCustomer.Request
{
    /// <summary>
    /// Basic account fields; the member names must match the remote field names exactly.
    /// </summary>
    public class CariTemelBilgiDto
    {
        /// <summary>
        /// Only this and ISLETME_KODU are numbers; left unset they hold 0, while every string field
        /// holds null.
        /// </summary>
        public int Sube_Kodu { get; set; }
        public int ISLETME_KODU { get; set; }
        public string CARI_TIP { get; set; }
        public string CARI_KOD { get; set; }
        public string CARI_ISIM { get; set; }
        public string CARI_ADRES { get; set; }
        public string ULKE_KODU { get; set; }
        public string CARI_IL { get; set; }
        public string CARI_ILCE { get; set; }
        public string VERGI_DAIRESI { get; set; }
        public string VERGI_NUMARASI { get; set; }
        public string POSTAKODU { get; set; }
        public string EMAIL { get; set; }
        public string Grup_Kodu { get; set; }
        public string Rapor_Kodu2 { get; set; }
        public string Plasiyer_Kodu { get; set; }
    }
}
