/*
 * Pairs an integer communication type code with its address string.
 */
namespace MeldeRo.Application.DTOs.Erp
{
    public class ErpCustomerCommunication
    {
        public int CommunicationTypeCode { get; set; }
        public string CommAddress { get; set; }
    }
}
