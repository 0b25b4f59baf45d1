/*
 * Filters sources by SourceTypeId, which reads 0 when a caller omits it.
 */
namespace MeldeRo.Application.DTOs.Source.ListSource.Request;

public class ListSourceRequest
{
    public int SourceTypeId { get; set; }
}
