/*
 * Declares ReadOptionValueResponse as a type with no members at all.
 */
namespace MeldeRo.Application.DTOs.Option.ReadOptionValue.Response;

public class ReadOptionValueResponse
{
}
