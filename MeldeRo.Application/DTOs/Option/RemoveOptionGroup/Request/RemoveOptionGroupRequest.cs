/*
 * Declares RemoveOptionGroupRequest with no properties, not even an id.
 */
namespace MeldeRo.Application.DTOs.Option.RemoveOptionGroup.Request;

public class RemoveOptionGroupRequest
{
}
