/*
 * Declares ListPaymentTypeModel with no members, so instances carry no data.
 */
namespace MeldeRo.Application.DTOs.PaymentType.ListPaymentType.Model;
public class ListPaymentTypeModel
{
}
