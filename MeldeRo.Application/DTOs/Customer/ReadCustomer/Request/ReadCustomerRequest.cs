/*
 * Carries a single integer, CustomerId, that picks the customer to read.
 */
namespace MeldeRo.Application.DTOs.Customer.ReadCustomer.Request
{
    public class ReadCustomerRequest
    {
        public int CustomerId { get; set; }
    }
}
