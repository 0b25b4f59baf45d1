/*
 * Describes one product as a flat record: identity strings, a purchase price and four sale prices,
 * two option group and value pairs, five category code and text pairs, manufacturer, supplier, a
 * quantity, tax and eight image slots. The non-nullable strings start as empty strings, so after
 * construction they hold "" rather than null until they are set. The optional members are nullable
 * and stay null when nothing is assigned.
 */
namespace MeldeRo.Application.DTOs.Erp
{
    public class ErpProduct
    {
        public string Model { get; set; } = string.Empty;
        public string ProductName { get; set; } = string.Empty;
        public string CurrencyCode { get; set; } = string.Empty;
        /// <summary>
        /// Every price is a nullable decimal, so a missing price stays null and is kept apart from
        /// a price of zero.
        /// </summary>
        public decimal? PurchasePrice { get; set; }
        public decimal? Price1 { get; set; }
        public decimal? Price2 { get; set; }
        public decimal? Price3 { get; set; }
        public decimal? Price4 { get; set; }
        public string Barcode { get; set; } = string.Empty;
        public string StockCode { get; set; } = string.Empty;
        public string? Mpn { get; set; }
        public string? ProductDescription { get; set; }
        public string? OptionGroup1Name { get; set; }
        public string? OptionGroup1Code { get; set; }
        public string? OptionValue1Code { get; set; }
        public string? OptionValue1Text { get; set; }
        public string? OptionGroup2Name { get; set; }
        public string? OptionGroup2Code { get; set; }
        public string? OptionValue2Code { get; set; }
        public string? OptionValue2Text { get; set; }
        /// <summary>
        /// Category levels one to five are numbered slots; an unused level keeps both its code and
        /// text null.
        /// </summary>
        public string? Category1Code { get; set; }
        public string? Category1Text { get; set; }
        public string? Category2Code { get; set; }
        public string? Category2Text { get; set; }
        public string? Category3Code { get; set; }
        public string? Category3Text { get; set; }
        public string? Category4Code { get; set; }
        public string? Category4Text { get; set; }
        public string? Category5Code { get; set; }
        public string? Category5Text { get; set; }
        public string? ManufacturerCode { get; set; }
        public string? ManufacturerText { get; set; }
        public string? SupplierCode { get; set; }
        public string? SupplierText { get; set; }
        /// <summary>
        /// Quantity is a plain int, so it reads 0 when never set.
        /// </summary>
        public int Quantity { get; set; }
        /// <summary>
        /// Tax is held as a nullable string, not as a number.
        /// </summary>
        public string? Tax { get; set; }
        public string? Image1 { get; set; }
        public string? Image2 { get; set; }
        public string? Image3 { get; set; }
        public string? Image4 { get; set; }
        public string? Image5 { get; set; }
        public string? Image6 { get; set; }
        public string? Image7 { get; set; }
        public string? Image8 { get; set; }
    }
}
