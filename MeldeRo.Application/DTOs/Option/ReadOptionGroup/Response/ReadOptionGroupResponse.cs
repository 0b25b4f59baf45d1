/*
 * ReadOptionGroupResponse declares no members, so it serializes to an empty object.
 */
namespace MeldeRo.Application.DTOs.Option.ReadOptionGroup.Response;

public class ReadOptionGroupResponse
{
}
