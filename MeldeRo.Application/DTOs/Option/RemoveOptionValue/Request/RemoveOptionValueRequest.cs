/*
 * RemoveOptionValueRequest declares no properties, not even an id to remove.
 */
namespace MeldeRo.Application.DTOs.Option.RemoveOptionValue.Request;

public class RemoveOptionValueRequest
{
}
