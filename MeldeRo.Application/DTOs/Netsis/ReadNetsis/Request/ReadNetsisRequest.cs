/*
 * Defines a class with no members, so an instance carries nothing.
 */
namespace MeldeRo.Application.DTOs.Netsis.ReadNetsis.Request
{
    public class ReadNetsisRequest
    {
    }
}
