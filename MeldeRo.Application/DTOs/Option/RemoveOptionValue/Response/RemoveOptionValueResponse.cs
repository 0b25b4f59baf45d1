/*
 * Declares RemoveOptionValueResponse with no members; it serializes to an empty object.
 */
namespace MeldeRo.Application.DTOs.Option.RemoveOptionValue.Response;

public class RemoveOptionValueResponse
{
}
