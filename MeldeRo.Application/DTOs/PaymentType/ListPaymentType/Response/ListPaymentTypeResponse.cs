/*
 * Id and Name of one payment type, nested in ReadOrderResponse.
 */
namespace MeldeRo.Application.DTOs.PaymentType.ListPaymentType.Response;

public class ListPaymentTypeResponse
{
    public int Id { get; set; }
    public string Name { get; set; }
}
