/*
 * Declares an empty class; it has no members and holds no data.
 */
namespace MeldeRo.Application.DTOs.Customer.ReadCustomer.Model
{
    public class ReadCustomerModel
    {
    }
}
