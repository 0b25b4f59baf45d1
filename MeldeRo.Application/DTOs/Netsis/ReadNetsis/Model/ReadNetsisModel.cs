/*
 * Declares an empty class; it has no members and holds no data.
 */
namespace MeldeRo.Application.DTOs.Netsis.ReadNetsis.Model
{
    public class ReadNetsisModel
    {
    }
}
