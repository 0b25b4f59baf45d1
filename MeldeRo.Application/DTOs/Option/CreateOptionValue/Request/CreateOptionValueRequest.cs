/*
 * Gives the parent option group key, a source key, a name and an ERP id and name for a new value.
 */
namespace MeldeRo.Application.DTOs.Option.CreateOptionValue.Request
{
    public class CreateOptionValueRequest
    {
        public int OptionGroupId { get; set; }
        public int SourceId { get; set; }
        public string Name { get; set; }
        public string ErpId { get; set; }
        public string ErpName { get; set; }
    }
}
