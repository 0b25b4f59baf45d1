/*
 * Declares an empty class; it has no members and holds no data.
 */
namespace MeldeRo.Application.DTOs.Customer.CreateCustomer.Response
{
    public class CreateCustomerResponse
    {
    }
}
