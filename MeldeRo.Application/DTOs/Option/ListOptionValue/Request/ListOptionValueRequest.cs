/*
 * Declares ListOptionValueRequest with no properties; it serializes to an empty object.
 */
namespace MeldeRo.Application.DTOs.Option.ListOptionValue.Request;

public class ListOptionValueRequest
{
}
