/*
 * Declares ReadOptionValueModel with no members, so instances carry no data.
 */
namespace MeldeRo.Application.DTOs.Option.ReadOptionValue.Model;
public class ReadOptionValueModel
{
}
