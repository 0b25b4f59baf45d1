/*
 * Gives a name, a source key and an ERP id and name for a manufacturer; the update request
 * inherits all four fields.
 */
namespace MeldeRo.Application.DTOs.Manufacturer.CreateManufacturer.Request
{
    public class CreateManufacturerRequest
    {
        public string Name { get; set; }
        public int SourceId { get; set; }
        public string ErpId { get; set; }
        public string ErpName { get; set; }
    }
}
