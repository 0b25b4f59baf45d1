/*
 * Declares an empty class; it has no members and holds no data.
 */
namespace MeldeRo.Application.DTOs.Customer.RemoveCustomer.Model
{
    public class RemoveCustomerModel
    {
    }
}
