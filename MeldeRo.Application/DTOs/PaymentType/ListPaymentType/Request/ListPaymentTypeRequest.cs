/*
 * ListPaymentTypeRequest has no properties, so listing takes no filters.
 */
namespace MeldeRo.Application.DTOs.PaymentType.ListPaymentType.Request;

public class ListPaymentTypeRequest
{
}
