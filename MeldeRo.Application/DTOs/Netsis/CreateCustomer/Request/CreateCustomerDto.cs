/*
 * Shapes a customer create body from a CariTemelBilgi block, a CariEkBilgi block and four boolean
 * flags. CariEkBilgiDto itself holds two strings, CARI_KOD and TcKimlikNo.
 */
namespace MeldeRo.Application.DTOs.Netsis.CreateCustomer.Request
{
    public class CreateCustomerDto
    {
        public CariTemelBilgiDto CariTemelBilgi { get; set; }
        public CariEkBilgiDto CariEkBilgi { get; set; }
        public bool SubelerdeOrtak { get; set; }
        public bool IsletmelerdeOrtak { get; set; }
        public bool TransactSupport { get; set; }
        public bool MuhasebelesmisBelge { get; set; }
    }

    public class CariEkBilgiDto
    {
        public string CARI_KOD { get; set; }
        public string TcKimlikNo { get; set; }
    }
}
