/*
 * Carries a single integer CityId for a district list request.
 */
namespace MeldeRo.Application.DTOs.Location.ListDistrict.Request
{
    public class ListDistrictRequest
    {
        public int CityId { get; set; }
    }
}
