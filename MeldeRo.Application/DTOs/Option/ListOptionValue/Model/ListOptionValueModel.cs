/*
 * Declares ListOptionValueModel with no members, so instances carry no data.
 */
namespace MeldeRo.Application.DTOs.Option.ListOptionValue.Model;

public class ListOptionValueModel
{
}
