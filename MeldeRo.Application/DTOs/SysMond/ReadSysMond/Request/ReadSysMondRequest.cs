/*
 * ReadSysMondRequest has no properties; it serializes to an empty object.
 */
namespace MeldeRo.Application.DTOs.SysMond.ReadSysMond.Request;

public class ReadSysMondRequest
{
}
