/*
 * Defines a class with no members; an instance holds no data.
 */
namespace MeldeRo.Application.DTOs.Customer.ListCustomer.Response
{
    public class ListCustomerResponse
    {
    }
}
