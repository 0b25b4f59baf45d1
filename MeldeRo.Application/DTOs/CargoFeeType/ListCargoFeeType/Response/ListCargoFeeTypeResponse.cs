/*
 * List row for a cargo fee type, carrying only its key and name.
 */
namespace MeldeRo.Application.DTOs.CargoFeeType.ListCargoFeeType.Response;

public class ListCargoFeeTypeResponse
{
    public int Id { get; set; }
    public string Name { get; set; }
}
