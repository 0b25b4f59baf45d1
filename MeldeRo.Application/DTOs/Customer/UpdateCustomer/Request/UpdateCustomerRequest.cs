/*
 * Declares an empty class with no members, so it carries no data.
 */
namespace MeldeRo.Application.DTOs.Customer.UpdateCustomer.Request
{
    public class UpdateCustomerRequest
    {
    }
}
