/*
 * Defines the EF Core model for the local database: one DbSet per entity, plus explicit
 * relationship mappings where conventions cannot decide alone. A static constructor sets an Npgsql
 * switch once per process, before the first context is built. EF Core builds and caches the model
 * once per context type, so OnModelCreating affects every instance.
 */
using Microsoft.EntityFrameworkCore;
using MeldeRo.Domain.Entities;

namespace MeldeRo.Persistence.Contexts
{
    /// <summary>
    /// The local database. DateTime values of any kind are stored as they come (CreatedAt is left
    /// unset and the store sends order dates without an offset), so Npgsql's legacy timestamp
    /// behaviour is switched on before the provider is first used.
    /// </summary>
    public class MeldeRoDbContext : DbContext
    {
        /// <summary>
        /// Legacy mode maps DateTime to timestamp without time zone and accepts any DateTimeKind;
        /// without it, writing a non-UTC DateTime to a timestamptz column throws.
        /// </summary>
        static MeldeRoDbContext() => AppContext.SetSwitch("Npgsql.EnableLegacyTimestampBehavior", true);

        public MeldeRoDbContext(DbContextOptions<MeldeRoDbContext> options) : base(options) { }

        public DbSet<CargoCompany> CargoCompanies { get; set; }
        public DbSet<CargoFeeType> CargoFeeTypes { get; set; }
        public DbSet<Category> Categories { get; set; }
        public DbSet<City> Cities { get; set; }
        public DbSet<Country> Countries { get; set; }
        public DbSet<CurrencyType> CurrencyTypes { get; set; }
        public DbSet<Customer> Customers { get; set; }
        public DbSet<District> Districts { get; set; }
        public DbSet<Manufacturer> Manufacturers { get; set; }
        public DbSet<OptionGroup> OptionGroups { get; set; }
        public DbSet<OptionValue> OptionValues { get; set; }
        public DbSet<Order> Orders { get; set; }
        public DbSet<OrderProduct> OrderProducts { get; set; }
        public DbSet<OrderStatus> OrderStatuses { get; set; }
        public DbSet<PaymentType> PaymentTypes { get; set; }
        public DbSet<Product> Products { get; set; }
        public DbSet<ProductImage> ProductImages { get; set; }
        public DbSet<ProductVariant> ProductVariants { get; set; }
        public DbSet<ProductVariantBarcode> ProductVariantBarcodes { get; set; }
        public DbSet<ProductVariantCombination> ProductVariantCombinations { get; set; }
        public DbSet<Source> Sources { get; set; }
        public DbSet<Supplier> Suppliers { get; set; }
        public DbSet<Tax> Taxes { get; set; }

        protected override void OnModelCreating(ModelBuilder modelBuilder)
        {
            // Self-reference: Parent and SubCategories are the two ends of one
            // Category-to-Category link keyed by ParentId.
            modelBuilder.Entity<Category>().HasOne(c => c.Parent).WithMany(c => c.SubCategories).HasForeignKey(c => c.ParentId);

            // District has two links each to Customer and Order. With two navigations to one type,
            // EF cannot pair the ends by convention, so each pair is mapped here with its own key.
            modelBuilder.Entity<Customer>().HasOne(c => c.InvoiceDistrict).WithMany(d => d.InvoiceCustomers).HasForeignKey(c => c.InvoiceDistrictId);
            modelBuilder.Entity<Customer>().HasOne(c => c.ShipmentDistrict).WithMany(d => d.ShipmentCustomers).HasForeignKey(c => c.ShipmentDistrictId);
            modelBuilder.Entity<Order>().HasOne(o => o.InvoiceDistrict).WithMany(d => d.InvoiceOrders).HasForeignKey(o => o.InvoiceDistrictId);
            modelBuilder.Entity<Order>().HasOne(o => o.ShipmentDistrict).WithMany(d => d.ShipmentOrders).HasForeignKey(o => o.ShipmentDistrictId);
        }
    }
}
