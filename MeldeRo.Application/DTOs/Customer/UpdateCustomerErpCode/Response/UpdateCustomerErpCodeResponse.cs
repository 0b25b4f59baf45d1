/*
 * Defines a class with no members, so an instance carries nothing.
 */
namespace MeldeRo.Application.DTOs.Customer.UpdateCustomerErpCode.Response
{
    public class UpdateCustomerErpCodeResponse
    {
    }
}
