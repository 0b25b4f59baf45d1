/*
 * Declares UpdateOptionValueResponse as a type with no members at all.
 */
namespace MeldeRo.Application.DTOs.Option.UpdateOptionValue.Response;

public class UpdateOptionValueResponse
{
}
