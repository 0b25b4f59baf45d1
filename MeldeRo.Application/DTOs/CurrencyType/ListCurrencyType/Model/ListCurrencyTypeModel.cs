/*
 * Declares an empty class; it has no members and holds no data.
 */
namespace MeldeRo.Application.DTOs.CurrencyType.ListCurrencyType.Model
{
    public class ListCurrencyTypeModel
    {
    }
}
