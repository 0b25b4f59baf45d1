/*
 * ListTaxModel declares no members, so instances carry no data.
 */
namespace MeldeRo.Application.DTOs.Tax.ListTax.Model;

public class ListTaxModel
{
}
