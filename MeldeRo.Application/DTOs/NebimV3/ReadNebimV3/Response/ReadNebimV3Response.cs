/*
 * Holds one stored connection and sync setup: endpoint, database, login and store codes, on/off
 * flags, numeric mode, terminal and shipment settings, and a list of payment settings. Each string
 * starts as an empty string, but the payment list has no initializer and stays null until it is
 * assigned.
 */
using MeldeRo.Application.DTOs.NebimV3.ReadNebimV3.Model;
using System.Collections.Generic;

namespace MeldeRo.Application.DTOs.NebimV3.ReadNebimV3.Response
{
    public class ReadNebimV3Response
    {
        public int Id { get; set; }
        public string Url { get; set; } = string.Empty;
        public string DatabaseName { get; set; } = string.Empty;
        public string UserGroupCode { get; set; } = string.Empty;
        public string Username { get; set; } = string.Empty;
        public string Password { get; set; } = string.Empty;
        public string OfficeCode { get; set; } = string.Empty;
        public string StoreCode { get; set; } = string.Empty;
        public string StoreWarehouseCode { get; set; } = string.Empty;
        public string DeliveryCompanyCode { get; set; } = string.Empty;
        /// <summary>
        /// Status, ProductSync and OrderSync are plain bools, so each reads false when never set.
        /// </summary>
        public bool Status { get; set; }
        public bool ProductSync { get; set; }
        public bool OrderSync { get; set; }
        public int ImageProcessMode { get; set; }
        public int PosTerminalID { get; set; }
        public int ShipmentMethodCode { get; set; }
        public List<ReadNebimV3PaymentSetting> NebimV3PaymentSettings { get; set; }
    }
}
