/*
 * Declares UpdateOptionGroupResponse with no properties; it serializes to an empty object.
 */
namespace MeldeRo.Application.DTOs.Option.UpdateOptionGroup.Response;

public class UpdateOptionGroupResponse
{
}
