/*
 * ReadOptionValueRequest has no properties; it serializes to an empty object.
 */
namespace MeldeRo.Application.DTOs.Option.ReadOptionValue.Request;

public class ReadOptionValueRequest
{
}
