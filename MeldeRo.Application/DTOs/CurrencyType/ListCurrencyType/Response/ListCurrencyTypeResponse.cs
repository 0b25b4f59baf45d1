/*
 * Holds a currency type's integer key, its name and its code string.
 */
namespace MeldeRo.Application.DTOs.CurrencyType.ListCurrencyType.Response
{
    public class ListCurrencyTypeResponse
    {
        public int Id { get; set; }
        public string Name { get; set; }
        public string Code { get; set; }
    }
}
