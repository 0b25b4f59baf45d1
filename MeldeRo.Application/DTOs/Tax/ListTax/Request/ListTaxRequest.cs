/*
 * Declares ListTaxRequest with no properties, so listing takes no filters.
 */
namespace MeldeRo.Application.DTOs.Tax.ListTax.Request;

public class ListTaxRequest
{
}
