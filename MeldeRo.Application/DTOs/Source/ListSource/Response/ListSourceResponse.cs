/*
 * A source's Id, Name and DordaViaId, nested in many response types.
 */
namespace MeldeRo.Application.DTOs.Source.ListSource.Response;

public class ListSourceResponse
{
    public int Id { get; set; }
    public string Name { get; set; }
    public int DordaViaId { get; set; }
}
