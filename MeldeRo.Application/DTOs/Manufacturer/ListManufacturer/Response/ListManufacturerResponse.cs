/*
 * Describes a manufacturer by key, name, ERP id and ERP name, with its source held as a nested
 * list response object.
 */
using MeldeRo.Application.DTOs.Source.ListSource.Response;

namespace MeldeRo.Application.DTOs.Manufacturer.ListManufacturer.Response
{
    public class ListManufacturerResponse
    {
        public int Id { get; set; }
        public string Name { get; set; }
        public ListSourceResponse Source { get; set; }
        public string ErpId { get; set; }
        public string ErpName { get; set; }
    }
}
