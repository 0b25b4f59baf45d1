/*
 * ReadOptionGroupRequest has no properties, so a request carries no filter values.
 */
namespace MeldeRo.Application.DTOs.Option.ReadOptionGroup.Request;

public class ReadOptionGroupRequest
{
}
