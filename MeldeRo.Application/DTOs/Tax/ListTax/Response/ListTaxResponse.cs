/*
 * Id, Name and a decimal Rate describing one tax entry.
 */
namespace MeldeRo.Application.DTOs.Tax.ListTax.Response;
public class ListTaxResponse
{
    public int Id { get; set; }
    public string Name { get; set; }
    public decimal Rate { get; set; }
}
