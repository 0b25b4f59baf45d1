/*
 * One option value as listed: Id, Name, a nested Source record, and the ErpId and ErpName strings.
 */
using MeldeRo.Application.DTOs.Source.ListSource.Response;

namespace MeldeRo.Application.DTOs.Option.ListOptionValue.Response;
public class ListOptionValueResponse
{
    public int Id { get; set; }
    public string Name { get; set; }
    public ListSourceResponse Source { get; set; }
    public string ErpId { get; set; }
    public string ErpName { get; set; }
}
