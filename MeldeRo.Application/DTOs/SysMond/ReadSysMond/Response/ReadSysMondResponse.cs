/*
 * Declares ReadSysMondResponse as a type with no members at all.
 */
namespace MeldeRo.Application.DTOs.SysMond.ReadSysMond.Response;

public class ReadSysMondResponse
{
}
