/*
 * Pairs an integer Id with an ErpCode string for one update.
 */
namespace MeldeRo.Application.DTOs.Customer.UpdateCustomerErpCode.Request
{
    public class UpdateCustomerErpCodeRequest
    {
        public int Id { get; set; }
        public string ErpCode { get; set; }
    }
}
