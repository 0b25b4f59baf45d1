using System.Collections.Generic;

namespace MeldeRo.Application.DTOs.Erp
{
    /// <summary>
    /// Order body posted to the ERP, with its lines, online sale details and payments. The date is
    /// carried as a string.
    /// </summary>
    public class ErpOrder
    {
        public int ModelType { get; set; }
        public string CustomerCode { get; set; }
        public string OfficeCode { get; set; }
        public string StoreCode { get; set; }
        public string StoreWarehouseCode { get; set; }
        public string DeliveryCompanyCode { get; set; }
        public int PosTerminalID { get; set; }
        public string OrderDate { get; set; }
        public bool IsCompleted { get; set; }
        public bool IsSalesViaInternet { get; set; }
        public string DocumentNumber { get; set; }
        public string Description { get; set; }
        public int ShipmentMethodCode { get; set; }
        public List<ErpOrderLine> Lines { get; set; }
        public ErpOrderViaInternetInfo OrdersViaInternetInfo { get; set; }
        public List<ErpOrderPayment> Payments { get; set; }
    }
}
