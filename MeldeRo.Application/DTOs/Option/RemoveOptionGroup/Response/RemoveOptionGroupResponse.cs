/*
 * RemoveOptionGroupResponse has no members; it serializes to an empty object.
 */
namespace MeldeRo.Application.DTOs.Option.RemoveOptionGroup.Response;

public class RemoveOptionGroupResponse
{
}
