/*
 * Defines a class with no members; an instance holds no data.
 */
namespace MeldeRo.Application.DTOs.NebimV3.ReadNebimV3.Request
{
    public class ReadNebimV3Request
    {
    }
}
