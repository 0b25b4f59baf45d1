/*
 * Builds the first database schema for the PostgreSQL provider of Entity Framework Core as a
 * single migration. Up creates twenty-three tables in an order where every table a foreign key
 * points at already exists, then adds one non-unique index for each of the thirty-five foreign-key
 * columns. Every table carries the same base columns: an identity Id primary key, DordaViaId,
 * CreatedAt, a nullable UpdatedAt and a non-null IsDirty. Down drops the same twenty-three tables,
 * each one after every table whose keys point at it, and their keys and indexes go with them.
 */
using System;
using Microsoft.EntityFrameworkCore.Migrations;
using Npgsql.EntityFrameworkCore.PostgreSQL.Metadata;

#nullable disable

namespace MeldeRo.Persistence.Migrations
{
    /// <inheritdoc />
    public partial class initial_db : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // CargoCompanies is the first of eight tables with no foreign keys, so they can be
            // created before any table that points at them. IdentityByDefaultColumn makes Id a
            // PostgreSQL GENERATED BY DEFAULT AS IDENTITY column. The database fills Id when an
            // insert leaves it out, but still accepts an explicit value. An explicit value does
            // not advance the identity sequence, so a later generated value can equal it and fail
            // the primary key. The same annotation is used on every Id in this migration.
            migrationBuilder.CreateTable(
                name: "CargoCompanies",
                columns: table => new
                {
                    Id = table.Column<int>(type: "integer", nullable: false)
                        .Annotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.IdentityByDefaultColumn),
                    DordaViaId = table.Column<int>(type: "integer", nullable: false),
                    Name = table.Column<string>(type: "text", nullable: true),
                    TaxNumber = table.Column<string>(type: "text", nullable: true),
                    CreatedAt = table.Column<DateTime>(type: "timestamp without time zone", nullable: false),
                    UpdatedAt = table.Column<DateTime>(type: "timestamp without time zone", nullable: true),
                    IsDirty = table.Column<bool>(type: "boolean", nullable: false)
                },
                constraints: table =>
                {
                    // PrimaryKey adds a NOT NULL unique constraint on Id, and PostgreSQL builds a
                    // unique index for it. That is why the index block at the end of Up never
                    // indexes an Id column. Only Orders.CargoCompanyId refers to this table. That
                    // key is nullable and has no cascade, so deleting a company fails while any
                    // order still points at it.
                    table.PrimaryKey("PK_CargoCompanies", x => x.Id);
                });

            // Orders.CargoFeeTypeId is required and cascades. Deleting a row here therefore
            // deletes every order that uses it, and through the cascade on OrderProducts.OrderId,
            // every line of those orders as well.
            migrationBuilder.CreateTable(
                name: "CargoFeeTypes",
                columns: table => new
                {
                    Id = table.Column<int>(type: "integer", nullable: false)
                        .Annotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.IdentityByDefaultColumn),
                    DordaViaId = table.Column<int>(type: "integer", nullable: false),
                    Name = table.Column<string>(type: "text", nullable: true),
                    CreatedAt = table.Column<DateTime>(type: "timestamp without time zone", nullable: false),
                    UpdatedAt = table.Column<DateTime>(type: "timestamp without time zone", nullable: true),
                    IsDirty = table.Column<bool>(type: "boolean", nullable: false)
                },
                constraints: table =>
                {
                    // CreatedAt and UpdatedAt here, and in every other table, are timestamp
                    // without time zone. PostgreSQL stores the wall-clock value with no offset, so
                    // which zone a stored time means depends only on the value the writer sends.
                    table.PrimaryKey("PK_CargoFeeTypes", x => x.Id);
                });

            // Countries is the top of a cascade chain. Deleting a country cascades to its Cities
            // rows, and each city cascades to its Districts rows. Customers and Orders reference
            // Districts through keys without cascade, so the whole delete fails while any customer
            // or order still points at a district of that country.
            migrationBuilder.CreateTable(
                name: "Countries",
                columns: table => new
                {
                    Id = table.Column<int>(type: "integer", nullable: false)
                        .Annotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.IdentityByDefaultColumn),
                    DordaViaId = table.Column<int>(type: "integer", nullable: false),
                    NumericCode = table.Column<string>(type: "text", nullable: true),
                    Name = table.Column<string>(type: "text", nullable: true),
                    Native = table.Column<string>(type: "text", nullable: true),
                    Iso2 = table.Column<string>(type: "text", nullable: true),
                    ErpCode = table.Column<string>(type: "text", nullable: true),
                    ErpName = table.Column<string>(type: "text", nullable: true),
                    CreatedAt = table.Column<DateTime>(type: "timestamp without time zone", nullable: false),
                    UpdatedAt = table.Column<DateTime>(type: "timestamp without time zone", nullable: true),
                    IsDirty = table.Column<bool>(type: "boolean", nullable: false)
                },
                constraints: table =>
                {
                    // DordaViaId is declared with no index and no unique constraint, in this and
                    // every other table. Two rows may therefore hold the same value, and a lookup
                    // by it cannot use an index.
                    table.PrimaryKey("PK_Countries", x => x.Id);
                });

            // Two tables refer to CurrencyTypes in different ways. Products.CurrencyTypeId is
            // nullable and has no cascade, so deleting a currency fails while any product uses it.
            // OrderProducts.CurrencyTypeId is required and cascades. When no product blocks the
            // delete, removing a currency also removes every order line priced in it.
            migrationBuilder.CreateTable(
                name: "CurrencyTypes",
                columns: table => new
                {
                    Id = table.Column<int>(type: "integer", nullable: false)
                        .Annotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.IdentityByDefaultColumn),
                    DordaViaId = table.Column<int>(type: "integer", nullable: false),
                    Name = table.Column<string>(type: "text", nullable: true),
                    Code = table.Column<string>(type: "text", nullable: true),
                    CreatedAt = table.Column<DateTime>(type: "timestamp without time zone", nullable: false),
                    UpdatedAt = table.Column<DateTime>(type: "timestamp without time zone", nullable: true),
                    IsDirty = table.Column<bool>(type: "boolean", nullable: false)
                },
                constraints: table =>
                {
                    // As in every table here, the string columns are unbounded text, so the
                    // database itself imposes no length limit on names or codes.
                    table.PrimaryKey("PK_CurrencyTypes", x => x.Id);
                });

            // Orders.OrderStatusId is required and cascades. Deleting a status row removes every
            // order in that status, and then all of their OrderProducts lines.
            migrationBuilder.CreateTable(
                name: "OrderStatuses",
                columns: table => new
                {
                    Id = table.Column<int>(type: "integer", nullable: false)
                        .Annotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.IdentityByDefaultColumn),
                    DordaViaId = table.Column<int>(type: "integer", nullable: false),
                    Name = table.Column<string>(type: "text", nullable: true),
                    CreatedAt = table.Column<DateTime>(type: "timestamp without time zone", nullable: false),
                    UpdatedAt = table.Column<DateTime>(type: "timestamp without time zone", nullable: true),
                    IsDirty = table.Column<bool>(type: "boolean", nullable: false)
                },
                constraints: table =>
                {
                    // An order's status is a plain integer column with a foreign key to this
                    // table. Only ids that exist here can be stored on an order.
                    table.PrimaryKey("PK_OrderStatuses", x => x.Id);
                });

            // Orders.PaymentTypeId is required and cascades, the same as the status and cargo fee
            // type keys. Deleting a payment type removes its orders and their lines.
            migrationBuilder.CreateTable(
                name: "PaymentTypes",
                columns: table => new
                {
                    Id = table.Column<int>(type: "integer", nullable: false)
                        .Annotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.IdentityByDefaultColumn),
                    DordaViaId = table.Column<int>(type: "integer", nullable: false),
                    Name = table.Column<string>(type: "text", nullable: true),
                    CreatedAt = table.Column<DateTime>(type: "timestamp without time zone", nullable: false),
                    UpdatedAt = table.Column<DateTime>(type: "timestamp without time zone", nullable: true),
                    IsDirty = table.Column<bool>(type: "boolean", nullable: false)
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_PaymentTypes", x => x.Id);
                });

            // Sources is referenced with required, cascading keys by nine tables: Categories,
            // Manufacturers, OptionGroups, Suppliers, OptionValues, Products, Customers,
            // ProductVariants and Orders. Deleting one source removes its rows in all of them. It
            // then removes the rows that cascade from those: product images, variant barcodes and
            // combinations, order lines, and orders of any source whose customer belonged to it.
            // If a product of another source points at a category, manufacturer or supplier of
            // this source, that key has no cascade and the whole delete fails.
            migrationBuilder.CreateTable(
                name: "Sources",
                columns: table => new
                {
                    Id = table.Column<int>(type: "integer", nullable: false)
                        .Annotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.IdentityByDefaultColumn),
                    DordaViaId = table.Column<int>(type: "integer", nullable: false),
                    Name = table.Column<string>(type: "text", nullable: true),
                    CreatedAt = table.Column<DateTime>(type: "timestamp without time zone", nullable: false),
                    UpdatedAt = table.Column<DateTime>(type: "timestamp without time zone", nullable: true),
                    IsDirty = table.Column<bool>(type: "boolean", nullable: false)
                },
                constraints: table =>
                {
                    // Sources and the other lookup tables must be created here, before the first
                    // table that references them. Each ForeignKey below is checked against an
                    // existing table when it is created.
                    table.PrimaryKey("PK_Sources", x => x.Id);
                });

            // Rate is numeric with no precision or scale. PostgreSQL keeps the exact decimal value
            // given, with no rounding to a fixed number of places. The column is non-null and has
            // no database default. Products.TaxId refers here through a nullable key without
            // cascade, so a tax row cannot be deleted while any product uses it.
            migrationBuilder.CreateTable(
                name: "Taxes",
                columns: table => new
                {
                    Id = table.Column<int>(type: "integer", nullable: false)
                        .Annotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.IdentityByDefaultColumn),
                    DordaViaId = table.Column<int>(type: "integer", nullable: false),
                    Name = table.Column<string>(type: "text", nullable: true),
                    Rate = table.Column<decimal>(type: "numeric", nullable: false),
                    CreatedAt = table.Column<DateTime>(type: "timestamp without time zone", nullable: false),
                    UpdatedAt = table.Column<DateTime>(type: "timestamp without time zone", nullable: true),
                    IsDirty = table.Column<bool>(type: "boolean", nullable: false)
                },
                constraints: table =>
                {
                    // Rate has no check constraint, so the database accepts any numeric value,
                    // including zero or negative ones.
                    table.PrimaryKey("PK_Taxes", x => x.Id);
                });

            // Cities is the first table with a foreign key. It is created after Countries, which
            // it needs. CountryId is non-null, so every city must belong to an existing country.
            migrationBuilder.CreateTable(
                name: "Cities",
                columns: table => new
                {
                    Id = table.Column<int>(type: "integer", nullable: false)
                        .Annotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.IdentityByDefaultColumn),
                    DordaViaId = table.Column<int>(type: "integer", nullable: false),
                    CountryId = table.Column<int>(type: "integer", nullable: false),
                    Name = table.Column<string>(type: "text", nullable: true),
                    ErpCode = table.Column<string>(type: "text", nullable: true),
                    ErpName = table.Column<string>(type: "text", nullable: true),
                    StateCode = table.Column<string>(type: "text", nullable: true),
                    StateName = table.Column<string>(type: "text", nullable: true),
                    CreatedAt = table.Column<DateTime>(type: "timestamp without time zone", nullable: false),
                    UpdatedAt = table.Column<DateTime>(type: "timestamp without time zone", nullable: true),
                    IsDirty = table.Column<bool>(type: "boolean", nullable: false)
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_Cities", x => x.Id);
                    // Cascade makes deleting a country delete its cities too. That continues into
                    // Districts through the cascade on Districts.CityId.
                    table.ForeignKey(
                        name: "FK_Cities_Countries_CountryId",
                        column: x => x.CountryId,
                        principalTable: "Countries",
                        principalColumn: "Id",
                        onDelete: ReferentialAction.Cascade);
                });

            // Categories holds a tree through ParentId and belongs to a source. Unlike the lookup
            // tables above, DordaViaId is nullable here, as it is in the other tables that carry a
            // SourceId. ErpId and ErpName are free text with no constraint.
            migrationBuilder.CreateTable(
                name: "Categories",
                columns: table => new
                {
                    Id = table.Column<int>(type: "integer", nullable: false)
                        .Annotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.IdentityByDefaultColumn),
                    DordaViaId = table.Column<int>(type: "integer", nullable: true),
                    ParentId = table.Column<int>(type: "integer", nullable: true),
                    Name = table.Column<string>(type: "text", nullable: true),
                    SourceId = table.Column<int>(type: "integer", nullable: false),
                    ErpId = table.Column<string>(type: "text", nullable: true),
                    ErpName = table.Column<string>(type: "text", nullable: true),
                    CreatedAt = table.Column<DateTime>(type: "timestamp without time zone", nullable: false),
                    UpdatedAt = table.Column<DateTime>(type: "timestamp without time zone", nullable: true),
                    IsDirty = table.Column<bool>(type: "boolean", nullable: false)
                },
                constraints: table =>
                {
                    // ParentId is nullable, so a category with null ParentId has no parent. The
                    // database puts no limit on how deep the tree goes.
                    table.PrimaryKey("PK_Categories", x => x.Id);
                    // No onDelete is given, so the key uses the MigrationBuilder default,
                    // ReferentialAction.NoAction. Deleting a category that still has child
                    // categories fails until the children are re-parented or removed first. The
                    // constraint only checks that a parent id exists, so it does not stop a row
                    // from naming itself or forming a loop.
                    table.ForeignKey(
                        name: "FK_Categories_Categories_ParentId",
                        column: x => x.ParentId,
                        principalTable: "Categories",
                        principalColumn: "Id");
                    // Required and cascading: removing the source removes its categories. If
                    // categories of two sources are linked as parent and child, the no-action key
                    // above can block that delete.
                    table.ForeignKey(
                        name: "FK_Categories_Sources_SourceId",
                        column: x => x.SourceId,
                        principalTable: "Sources",
                        principalColumn: "Id",
                        onDelete: ReferentialAction.Cascade);
                });

            // Manufacturers has the same shape as Suppliers: a nullable DordaViaId, a required
            // SourceId, and ERP text columns. Products refer to it through a nullable
            // ManufacturerId without cascade.
            migrationBuilder.CreateTable(
                name: "Manufacturers",
                columns: table => new
                {
                    Id = table.Column<int>(type: "integer", nullable: false)
                        .Annotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.IdentityByDefaultColumn),
                    DordaViaId = table.Column<int>(type: "integer", nullable: true),
                    Name = table.Column<string>(type: "text", nullable: true),
                    SourceId = table.Column<int>(type: "integer", nullable: false),
                    ErpId = table.Column<string>(type: "text", nullable: true),
                    ErpName = table.Column<string>(type: "text", nullable: true),
                    CreatedAt = table.Column<DateTime>(type: "timestamp without time zone", nullable: false),
                    UpdatedAt = table.Column<DateTime>(type: "timestamp without time zone", nullable: true),
                    IsDirty = table.Column<bool>(type: "boolean", nullable: false)
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_Manufacturers", x => x.Id);
                    // Cascade from Sources: deleting a source deletes its manufacturers. That
                    // fails if a product that is not being deleted still references one of them.
                    table.ForeignKey(
                        name: "FK_Manufacturers_Sources_SourceId",
                        column: x => x.SourceId,
                        principalTable: "Sources",
                        principalColumn: "Id",
                        onDelete: ReferentialAction.Cascade);
                });

            // OptionGroups hold named sets of option values. IsColor is a non-null boolean with no
            // default, so an insert must supply it. OptionValues point here with a cascading key,
            // so deleting a group deletes its values and then, through ProductVariantCombinations,
            // every combination row that used them.
            migrationBuilder.CreateTable(
                name: "OptionGroups",
                columns: table => new
                {
                    Id = table.Column<int>(type: "integer", nullable: false)
                        .Annotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.IdentityByDefaultColumn),
                    DordaViaId = table.Column<int>(type: "integer", nullable: true),
                    Name = table.Column<string>(type: "text", nullable: true),
                    IsColor = table.Column<bool>(type: "boolean", nullable: false),
                    SourceId = table.Column<int>(type: "integer", nullable: false),
                    ErpId = table.Column<string>(type: "text", nullable: true),
                    ErpName = table.Column<string>(type: "text", nullable: true),
                    CreatedAt = table.Column<DateTime>(type: "timestamp without time zone", nullable: false),
                    UpdatedAt = table.Column<DateTime>(type: "timestamp without time zone", nullable: true),
                    IsDirty = table.Column<bool>(type: "boolean", nullable: false)
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_OptionGroups", x => x.Id);
                    // Required and cascading, the same as the other SourceId keys.
                    table.ForeignKey(
                        name: "FK_OptionGroups_Sources_SourceId",
                        column: x => x.SourceId,
                        principalTable: "Sources",
                        principalColumn: "Id",
                        onDelete: ReferentialAction.Cascade);
                });

            // Suppliers has the same layout as Manufacturers. Products.SupplierId is nullable with
            // no cascade, so a supplier in use by a product cannot be deleted.
            migrationBuilder.CreateTable(
                name: "Suppliers",
                columns: table => new
                {
                    Id = table.Column<int>(type: "integer", nullable: false)
                        .Annotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.IdentityByDefaultColumn),
                    DordaViaId = table.Column<int>(type: "integer", nullable: true),
                    Name = table.Column<string>(type: "text", nullable: true),
                    SourceId = table.Column<int>(type: "integer", nullable: false),
                    ErpId = table.Column<string>(type: "text", nullable: true),
                    ErpName = table.Column<string>(type: "text", nullable: true),
                    CreatedAt = table.Column<DateTime>(type: "timestamp without time zone", nullable: false),
                    UpdatedAt = table.Column<DateTime>(type: "timestamp without time zone", nullable: true),
                    IsDirty = table.Column<bool>(type: "boolean", nullable: false)
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_Suppliers", x => x.Id);
                    // Cascade from Sources, with the same blocking rule as Manufacturers.
                    table.ForeignKey(
                        name: "FK_Suppliers_Sources_SourceId",
                        column: x => x.SourceId,
                        principalTable: "Sources",
                        principalColumn: "Id",
                        onDelete: ReferentialAction.Cascade);
                });

            // Districts is created after Cities, which it requires. It must exist before Customers
            // and Orders, which both reference it twice, once for invoice and once for shipment.
            migrationBuilder.CreateTable(
                name: "Districts",
                columns: table => new
                {
                    Id = table.Column<int>(type: "integer", nullable: false)
                        .Annotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.IdentityByDefaultColumn),
                    DordaViaId = table.Column<int>(type: "integer", nullable: false),
                    CityId = table.Column<int>(type: "integer", nullable: false),
                    Name = table.Column<string>(type: "text", nullable: true),
                    ErpCode = table.Column<string>(type: "text", nullable: true),
                    ErpName = table.Column<string>(type: "text", nullable: true),
                    CreatedAt = table.Column<DateTime>(type: "timestamp without time zone", nullable: false),
                    UpdatedAt = table.Column<DateTime>(type: "timestamp without time zone", nullable: true),
                    IsDirty = table.Column<bool>(type: "boolean", nullable: false)
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_Districts", x => x.Id);
                    // Required and cascading: deleting a city deletes its districts. That delete
                    // is blocked while any customer or order address still points at one of them.
                    table.ForeignKey(
                        name: "FK_Districts_Cities_CityId",
                        column: x => x.CityId,
                        principalTable: "Cities",
                        principalColumn: "Id",
                        onDelete: ReferentialAction.Cascade);
                });

            // OptionValues has two required parents, OptionGroups and Sources, and both keys
            // cascade. A value is removed when either its group or its source is deleted.
            // ProductVariantCombinations then loses every row that used it.
            migrationBuilder.CreateTable(
                name: "OptionValues",
                columns: table => new
                {
                    Id = table.Column<int>(type: "integer", nullable: false)
                        .Annotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.IdentityByDefaultColumn),
                    DordaViaId = table.Column<int>(type: "integer", nullable: true),
                    OptionGroupId = table.Column<int>(type: "integer", nullable: false),
                    Name = table.Column<string>(type: "text", nullable: true),
                    SourceId = table.Column<int>(type: "integer", nullable: false),
                    ErpId = table.Column<string>(type: "text", nullable: true),
                    ErpName = table.Column<string>(type: "text", nullable: true),
                    CreatedAt = table.Column<DateTime>(type: "timestamp without time zone", nullable: false),
                    UpdatedAt = table.Column<DateTime>(type: "timestamp without time zone", nullable: true),
                    IsDirty = table.Column<bool>(type: "boolean", nullable: false)
                },
                constraints: table =>
                {
                    // Nothing ties a value's SourceId to the SourceId of its group. The database
                    // accepts a value and a group from different sources.
                    table.PrimaryKey("PK_OptionValues", x => x.Id);
                    // Cascade from OptionGroups. Deleting a group takes its values with it, and
                    // through them the combinations.
                    table.ForeignKey(
                        name: "FK_OptionValues_OptionGroups_OptionGroupId",
                        column: x => x.OptionGroupId,
                        principalTable: "OptionGroups",
                        principalColumn: "Id",
                        onDelete: ReferentialAction.Cascade);
                    // Cascade from Sources, independent of the group key above.
                    table.ForeignKey(
                        name: "FK_OptionValues_Sources_SourceId",
                        column: x => x.SourceId,
                        principalTable: "Sources",
                        principalColumn: "Id",
                        onDelete: ReferentialAction.Cascade);
                });

            // Products has one required parent, Sources, which cascades. It has five optional
            // parents: Taxes, Manufacturers, Suppliers, Categories and CurrencyTypes. These are
            // nullable and use no action, so a product may leave them null, and none of those
            // parents can be deleted while a product refers to it. ProductTypeId is a required
            // integer that has no foreign key in this migration, so the database does not check it
            // against any table. SortOrder and IsActive are non-null with no default.
            migrationBuilder.CreateTable(
                name: "Products",
                columns: table => new
                {
                    Id = table.Column<int>(type: "integer", nullable: false)
                        .Annotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.IdentityByDefaultColumn),
                    DordaViaId = table.Column<int>(type: "integer", nullable: true),
                    Name = table.Column<string>(type: "text", nullable: true),
                    Description = table.Column<string>(type: "text", nullable: true),
                    Model = table.Column<string>(type: "text", nullable: true),
                    Mpn = table.Column<string>(type: "text", nullable: true),
                    SourceId = table.Column<int>(type: "integer", nullable: false),
                    IsActive = table.Column<bool>(type: "boolean", nullable: false),
                    SortOrder = table.Column<int>(type: "integer", nullable: false),
                    TaxId = table.Column<int>(type: "integer", nullable: true),
                    ManufacturerId = table.Column<int>(type: "integer", nullable: true),
                    SupplierId = table.Column<int>(type: "integer", nullable: true),
                    CategoryId = table.Column<int>(type: "integer", nullable: true),
                    CurrencyTypeId = table.Column<int>(type: "integer", nullable: true),
                    ProductTypeId = table.Column<int>(type: "integer", nullable: false),
                    ErpId = table.Column<string>(type: "text", nullable: true),
                    ErpName = table.Column<string>(type: "text", nullable: true),
                    CreatedAt = table.Column<DateTime>(type: "timestamp without time zone", nullable: false),
                    UpdatedAt = table.Column<DateTime>(type: "timestamp without time zone", nullable: true),
                    IsDirty = table.Column<bool>(type: "boolean", nullable: false)
                },
                constraints: table =>
                {
                    // ProductVariants and ProductImages both hang off this key with cascade.
                    // Deleting a product removes its images, its variants, and through the
                    // variants their barcodes, combinations and order lines.
                    table.PrimaryKey("PK_Products", x => x.Id);
                    // No onDelete means NoAction. Deleting a category still used by a product
                    // fails, unless the same statement also deletes that product, as a cascade
                    // from their shared source does.
                    table.ForeignKey(
                        name: "FK_Products_Categories_CategoryId",
                        column: x => x.CategoryId,
                        principalTable: "Categories",
                        principalColumn: "Id");
                    // NoAction: a currency cannot be deleted while a product uses it, even though
                    // order lines in that currency would cascade.
                    table.ForeignKey(
                        name: "FK_Products_CurrencyTypes_CurrencyTypeId",
                        column: x => x.CurrencyTypeId,
                        principalTable: "CurrencyTypes",
                        principalColumn: "Id");
                    // NoAction with a nullable column. A product may have no manufacturer, but it
                    // cannot point at one that does not exist.
                    table.ForeignKey(
                        name: "FK_Products_Manufacturers_ManufacturerId",
                        column: x => x.ManufacturerId,
                        principalTable: "Manufacturers",
                        principalColumn: "Id");
                    // The only cascading key on Products. Deleting the source is the one delete of
                    // a parent that also removes the product itself.
                    table.ForeignKey(
                        name: "FK_Products_Sources_SourceId",
                        column: x => x.SourceId,
                        principalTable: "Sources",
                        principalColumn: "Id",
                        onDelete: ReferentialAction.Cascade);
                    // NoAction with a nullable column, the same rule as the manufacturer key.
                    table.ForeignKey(
                        name: "FK_Products_Suppliers_SupplierId",
                        column: x => x.SupplierId,
                        principalTable: "Suppliers",
                        principalColumn: "Id");
                    // NoAction with a nullable column. A product without a tax row stores null
                    // here.
                    table.ForeignKey(
                        name: "FK_Products_Taxes_TaxId",
                        column: x => x.TaxId,
                        principalTable: "Taxes",
                        principalColumn: "Id");
                });

            // Customers belongs to a source and holds two address sets, invoice and shipment. Each
            // set points at a district through its own nullable key. Deleting a customer cascades
            // through Orders.CustomerId to that customer's orders and their lines. Code and
            // ErpCode are free text with no unique constraint.
            migrationBuilder.CreateTable(
                name: "Customers",
                columns: table => new
                {
                    Id = table.Column<int>(type: "integer", nullable: false)
                        .Annotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.IdentityByDefaultColumn),
                    DordaViaId = table.Column<int>(type: "integer", nullable: false),
                    SourceId = table.Column<int>(type: "integer", nullable: false),
                    Code = table.Column<string>(type: "text", nullable: true),
                    Company = table.Column<string>(type: "text", nullable: true),
                    FirstName = table.Column<string>(type: "text", nullable: true),
                    LastName = table.Column<string>(type: "text", nullable: true),
                    Email = table.Column<string>(type: "text", nullable: true),
                    MobilePhone = table.Column<string>(type: "text", nullable: true),
                    Phone = table.Column<string>(type: "text", nullable: true),
                    IdentityNumber = table.Column<string>(type: "text", nullable: true),
                    TaxOffice = table.Column<string>(type: "text", nullable: true),
                    TaxNumber = table.Column<string>(type: "text", nullable: true),
                    InvoiceFullName = table.Column<string>(type: "text", nullable: true),
                    InvoiceAddress = table.Column<string>(type: "text", nullable: true),
                    InvoiceDistrictId = table.Column<int>(type: "integer", nullable: true),
                    InvoicePostalCode = table.Column<string>(type: "text", nullable: true),
                    InvoiceMobilePhone = table.Column<string>(type: "text", nullable: true),
                    InvoicePhone = table.Column<string>(type: "text", nullable: true),
                    ShipmentFullName = table.Column<string>(type: "text", nullable: true),
                    ShipmentAddress = table.Column<string>(type: "text", nullable: true),
                    ShipmentDistrictId = table.Column<int>(type: "integer", nullable: true),
                    ShipmentPostalCode = table.Column<string>(type: "text", nullable: true),
                    ShipmentMobilePhone = table.Column<string>(type: "text", nullable: true),
                    ShipmentPhone = table.Column<string>(type: "text", nullable: true),
                    ErpCode = table.Column<string>(type: "text", nullable: true),
                    CreatedAt = table.Column<DateTime>(type: "timestamp without time zone", nullable: false),
                    UpdatedAt = table.Column<DateTime>(type: "timestamp without time zone", nullable: true),
                    IsDirty = table.Column<bool>(type: "boolean", nullable: false)
                },
                constraints: table =>
                {
                    // Customers is created after Districts and Sources, which it references, and
                    // before Orders, which references it.
                    table.PrimaryKey("PK_Customers", x => x.Id);
                    // NoAction: a district used as an invoice address cannot be deleted while the
                    // customer exists. A null InvoiceDistrictId means no district is set.
                    table.ForeignKey(
                        name: "FK_Customers_Districts_InvoiceDistrictId",
                        column: x => x.InvoiceDistrictId,
                        principalTable: "Districts",
                        principalColumn: "Id");
                    // Second key to the same Districts table, for the shipment address. It has a
                    // separate name and index so the two address roles can point at different
                    // districts.
                    table.ForeignKey(
                        name: "FK_Customers_Districts_ShipmentDistrictId",
                        column: x => x.ShipmentDistrictId,
                        principalTable: "Districts",
                        principalColumn: "Id");
                    // Cascade from Sources: deleting a source removes its customers, and with them
                    // their orders, including orders filed under another source.
                    table.ForeignKey(
                        name: "FK_Customers_Sources_SourceId",
                        column: x => x.SourceId,
                        principalTable: "Sources",
                        principalColumn: "Id",
                        onDelete: ReferentialAction.Cascade);
                });

            // ProductImages stores file metadata for a product in two sets of columns, with and
            // without the Locale prefix. The sizes are bigint, so values above the 32-bit integer
            // range fit. IsCover is a plain boolean, and the schema puts no limit on how many
            // images of one product have it set.
            migrationBuilder.CreateTable(
                name: "ProductImages",
                columns: table => new
                {
                    Id = table.Column<int>(type: "integer", nullable: false)
                        .Annotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.IdentityByDefaultColumn),
                    DordaViaId = table.Column<int>(type: "integer", nullable: true),
                    ProductId = table.Column<int>(type: "integer", nullable: false),
                    FileName = table.Column<string>(type: "text", nullable: true),
                    LocaleFileName = table.Column<string>(type: "text", nullable: true),
                    FileSize = table.Column<long>(type: "bigint", nullable: false),
                    LocaleFileSize = table.Column<long>(type: "bigint", nullable: false),
                    FilePath = table.Column<string>(type: "text", nullable: true),
                    LocaleFilePath = table.Column<string>(type: "text", nullable: true),
                    SortOrder = table.Column<int>(type: "integer", nullable: false),
                    IsCover = table.Column<bool>(type: "boolean", nullable: false),
                    CreatedAt = table.Column<DateTime>(type: "timestamp without time zone", nullable: false),
                    UpdatedAt = table.Column<DateTime>(type: "timestamp without time zone", nullable: true),
                    IsDirty = table.Column<bool>(type: "boolean", nullable: false)
                },
                constraints: table =>
                {
                    // Unlike most tables, ProductImages has no SourceId. Its rows are removed only
                    // through their product.
                    table.PrimaryKey("PK_ProductImages", x => x.Id);
                    // Required and cascading: deleting a product deletes all its images.
                    table.ForeignKey(
                        name: "FK_ProductImages_Products_ProductId",
                        column: x => x.ProductId,
                        principalTable: "Products",
                        principalColumn: "Id",
                        onDelete: ReferentialAction.Cascade);
                });

            // ProductVariants belongs to both a product and a source, and both keys cascade.
            // Quantity is a non-null integer with no check, so zero or negative stock is accepted.
            // PurchasePrice and Price1 to Price4 are nullable numeric without precision, so a
            // missing price is stored as null, not zero. Barcode and StockCode have no unique
            // constraint. Extra barcodes live in ProductVariantBarcodes.
            migrationBuilder.CreateTable(
                name: "ProductVariants",
                columns: table => new
                {
                    Id = table.Column<int>(type: "integer", nullable: false)
                        .Annotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.IdentityByDefaultColumn),
                    DordaViaId = table.Column<int>(type: "integer", nullable: true),
                    ProductId = table.Column<int>(type: "integer", nullable: false),
                    SourceId = table.Column<int>(type: "integer", nullable: false),
                    Barcode = table.Column<string>(type: "text", nullable: true),
                    StockCode = table.Column<string>(type: "text", nullable: true),
                    IsActive = table.Column<bool>(type: "boolean", nullable: false),
                    SortOrder = table.Column<int>(type: "integer", nullable: false),
                    WareHouseRackNumber = table.Column<string>(type: "text", nullable: true),
                    Quantity = table.Column<int>(type: "integer", nullable: false),
                    PurchasePrice = table.Column<decimal>(type: "numeric", nullable: true),
                    Price1 = table.Column<decimal>(type: "numeric", nullable: true),
                    Price2 = table.Column<decimal>(type: "numeric", nullable: true),
                    Price3 = table.Column<decimal>(type: "numeric", nullable: true),
                    Price4 = table.Column<decimal>(type: "numeric", nullable: true),
                    ErpId = table.Column<string>(type: "text", nullable: true),
                    ErpName = table.Column<string>(type: "text", nullable: true),
                    CreatedAt = table.Column<DateTime>(type: "timestamp without time zone", nullable: false),
                    UpdatedAt = table.Column<DateTime>(type: "timestamp without time zone", nullable: true),
                    IsDirty = table.Column<bool>(type: "boolean", nullable: false)
                },
                constraints: table =>
                {
                    // ProductVariants must exist before ProductVariantBarcodes,
                    // ProductVariantCombinations and OrderProducts, which all point at it.
                    table.PrimaryKey("PK_ProductVariants", x => x.Id);
                    // Cascade from Products. Removing a product removes its variants and
                    // everything that cascades from them.
                    table.ForeignKey(
                        name: "FK_ProductVariants_Products_ProductId",
                        column: x => x.ProductId,
                        principalTable: "Products",
                        principalColumn: "Id",
                        onDelete: ReferentialAction.Cascade);
                    // A second cascade path from Sources, separate from the one through the
                    // product. A variant is removed when either its product or its source goes.
                    table.ForeignKey(
                        name: "FK_ProductVariants_Sources_SourceId",
                        column: x => x.SourceId,
                        principalTable: "Sources",
                        principalColumn: "Id",
                        onDelete: ReferentialAction.Cascade);
                });

            // Orders keeps its own copies of customer and address data in columns such as
            // FirstName, Email, TaxNo and the Invoice and Shipment text fields. These are stored
            // on the order row and are not linked to Customers. Editing a customer does not change
            // past orders, but deleting a customer does delete them through the cascade below. The
            // totals are non-null numeric with no precision, so an order must be saved with every
            // amount present, even if zero. SourceOrderDate is non-null. InvoiceDate and
            // ShipmentDate stay null until set.
            migrationBuilder.CreateTable(
                name: "Orders",
                columns: table => new
                {
                    Id = table.Column<int>(type: "integer", nullable: false)
                        .Annotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.IdentityByDefaultColumn),
                    DordaViaId = table.Column<int>(type: "integer", nullable: false),
                    No = table.Column<string>(type: "text", nullable: true),
                    SourceOrderId = table.Column<string>(type: "text", nullable: true),
                    SourceOrderDate = table.Column<DateTime>(type: "timestamp without time zone", nullable: false),
                    SourceId = table.Column<int>(type: "integer", nullable: false),
                    OrderStatusId = table.Column<int>(type: "integer", nullable: false),
                    CustomerId = table.Column<int>(type: "integer", nullable: false),
                    CustomerCode = table.Column<string>(type: "text", nullable: true),
                    Company = table.Column<string>(type: "text", nullable: true),
                    FirstName = table.Column<string>(type: "text", nullable: true),
                    LastName = table.Column<string>(type: "text", nullable: true),
                    Email = table.Column<string>(type: "text", nullable: true),
                    MobilePhone = table.Column<string>(type: "text", nullable: true),
                    Phone = table.Column<string>(type: "text", nullable: true),
                    TaxOffice = table.Column<string>(type: "text", nullable: true),
                    TaxNo = table.Column<string>(type: "text", nullable: true),
                    IdentityNumber = table.Column<string>(type: "text", nullable: true),
                    CargoCompanyId = table.Column<int>(type: "integer", nullable: true),
                    CargoFeeTypeId = table.Column<int>(type: "integer", nullable: false),
                    CargoFee = table.Column<decimal>(type: "numeric", nullable: true),
                    CargoCode = table.Column<string>(type: "text", nullable: true),
                    InvoiceDate = table.Column<DateTime>(type: "timestamp without time zone", nullable: true),
                    ShipmentDate = table.Column<DateTime>(type: "timestamp without time zone", nullable: true),
                    InvoiceNumber = table.Column<string>(type: "text", nullable: true),
                    InvoiceFullName = table.Column<string>(type: "text", nullable: true),
                    InvoicePostalCode = table.Column<string>(type: "text", nullable: true),
                    InvoiceAddress = table.Column<string>(type: "text", nullable: true),
                    InvoiceDistrictId = table.Column<int>(type: "integer", nullable: true),
                    InvoiceMobilePhone = table.Column<string>(type: "text", nullable: true),
                    InvoicePhone = table.Column<string>(type: "text", nullable: true),
                    ShipmentNumber = table.Column<string>(type: "text", nullable: true),
                    ShipmentFullName = table.Column<string>(type: "text", nullable: true),
                    ShipmentPostalCode = table.Column<string>(type: "text", nullable: true),
                    ShipmentAddress = table.Column<string>(type: "text", nullable: true),
                    ShipmentDistrictId = table.Column<int>(type: "integer", nullable: true),
                    ShipmentMobilePhone = table.Column<string>(type: "text", nullable: true),
                    ShipmentPhone = table.Column<string>(type: "text", nullable: true),
                    TotalProductCount = table.Column<int>(type: "integer", nullable: false),
                    SubTotalExcludingVat = table.Column<decimal>(type: "numeric", nullable: false),
                    VatAmount = table.Column<decimal>(type: "numeric", nullable: false),
                    TotalDiscountAmount = table.Column<decimal>(type: "numeric", nullable: false),
                    NetTotal = table.Column<decimal>(type: "numeric", nullable: false),
                    GrossTotal = table.Column<decimal>(type: "numeric", nullable: false),
                    PaymentTypeId = table.Column<int>(type: "integer", nullable: false),
                    IsSync = table.Column<bool>(type: "boolean", nullable: false),
                    IsInvoiceSent = table.Column<bool>(type: "boolean", nullable: false),
                    ErpCode = table.Column<string>(type: "text", nullable: true),
                    Note = table.Column<string>(type: "text", nullable: true),
                    CreatedAt = table.Column<DateTime>(type: "timestamp without time zone", nullable: false),
                    UpdatedAt = table.Column<DateTime>(type: "timestamp without time zone", nullable: true),
                    IsDirty = table.Column<bool>(type: "boolean", nullable: false)
                },
                constraints: table =>
                {
                    // Orders is created after all eight of its parent tables: CargoCompanies,
                    // CargoFeeTypes, Customers, Districts, OrderStatuses, PaymentTypes and
                    // Sources, with Districts used twice.
                    table.PrimaryKey("PK_Orders", x => x.Id);
                    // CargoCompanyId is the only nullable, non-cascading key among the order's
                    // lookups. An order may have no cargo company, and a company in use cannot be
                    // deleted.
                    table.ForeignKey(
                        name: "FK_Orders_CargoCompanies_CargoCompanyId",
                        column: x => x.CargoCompanyId,
                        principalTable: "CargoCompanies",
                        principalColumn: "Id");
                    // Required and cascading: deleting a fee type deletes the orders that use it.
                    table.ForeignKey(
                        name: "FK_Orders_CargoFeeTypes_CargoFeeTypeId",
                        column: x => x.CargoFeeTypeId,
                        principalTable: "CargoFeeTypes",
                        principalColumn: "Id",
                        onDelete: ReferentialAction.Cascade);
                    // Required and cascading: deleting a customer deletes all of that customer's
                    // orders, whatever their SourceId, and then their lines.
                    table.ForeignKey(
                        name: "FK_Orders_Customers_CustomerId",
                        column: x => x.CustomerId,
                        principalTable: "Customers",
                        principalColumn: "Id",
                        onDelete: ReferentialAction.Cascade);
                    // NoAction and nullable. An order may leave the invoice district empty, and a
                    // district in use cannot be deleted.
                    table.ForeignKey(
                        name: "FK_Orders_Districts_InvoiceDistrictId",
                        column: x => x.InvoiceDistrictId,
                        principalTable: "Districts",
                        principalColumn: "Id");
                    // Same rule as the invoice district key, applied to the shipment address.
                    table.ForeignKey(
                        name: "FK_Orders_Districts_ShipmentDistrictId",
                        column: x => x.ShipmentDistrictId,
                        principalTable: "Districts",
                        principalColumn: "Id");
                    // Required and cascading, so a status row cannot be removed without removing
                    // the orders in that status.
                    table.ForeignKey(
                        name: "FK_Orders_OrderStatuses_OrderStatusId",
                        column: x => x.OrderStatusId,
                        principalTable: "OrderStatuses",
                        principalColumn: "Id",
                        onDelete: ReferentialAction.Cascade);
                    // Required and cascading, the same as the status key.
                    table.ForeignKey(
                        name: "FK_Orders_PaymentTypes_PaymentTypeId",
                        column: x => x.PaymentTypeId,
                        principalTable: "PaymentTypes",
                        principalColumn: "Id",
                        onDelete: ReferentialAction.Cascade);
                    // Required and cascading: deleting a source deletes its orders and their
                    // lines.
                    table.ForeignKey(
                        name: "FK_Orders_Sources_SourceId",
                        column: x => x.SourceId,
                        principalTable: "Sources",
                        principalColumn: "Id",
                        onDelete: ReferentialAction.Cascade);
                });

            // ProductVariantBarcodes lets one variant carry more than one barcode. Barcode is
            // nullable text with no unique constraint, so the same code may appear on several rows
            // or several variants.
            migrationBuilder.CreateTable(
                name: "ProductVariantBarcodes",
                columns: table => new
                {
                    Id = table.Column<int>(type: "integer", nullable: false)
                        .Annotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.IdentityByDefaultColumn),
                    DordaViaId = table.Column<int>(type: "integer", nullable: true),
                    ProductVariantId = table.Column<int>(type: "integer", nullable: false),
                    Barcode = table.Column<string>(type: "text", nullable: true),
                    CreatedAt = table.Column<DateTime>(type: "timestamp without time zone", nullable: false),
                    UpdatedAt = table.Column<DateTime>(type: "timestamp without time zone", nullable: true),
                    IsDirty = table.Column<bool>(type: "boolean", nullable: false)
                },
                constraints: table =>
                {
                    // The table has no SourceId. Its rows go only when their variant does.
                    table.PrimaryKey("PK_ProductVariantBarcodes", x => x.Id);
                    // Required and cascading: deleting a variant deletes all its extra barcodes.
                    table.ForeignKey(
                        name: "FK_ProductVariantBarcodes_ProductVariants_ProductVariantId",
                        column: x => x.ProductVariantId,
                        principalTable: "ProductVariants",
                        principalColumn: "Id",
                        onDelete: ReferentialAction.Cascade);
                });

            // ProductVariantCombinations links a variant to the option values that describe it,
            // such as one value from each option group. It has its own identity Id, and no unique
            // constraint covers the ProductVariantId and OptionValueId pair, so the database
            // accepts the same pair twice.
            migrationBuilder.CreateTable(
                name: "ProductVariantCombinations",
                columns: table => new
                {
                    Id = table.Column<int>(type: "integer", nullable: false)
                        .Annotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.IdentityByDefaultColumn),
                    DordaViaId = table.Column<int>(type: "integer", nullable: true),
                    ProductVariantId = table.Column<int>(type: "integer", nullable: false),
                    OptionValueId = table.Column<int>(type: "integer", nullable: false),
                    CreatedAt = table.Column<DateTime>(type: "timestamp without time zone", nullable: false),
                    UpdatedAt = table.Column<DateTime>(type: "timestamp without time zone", nullable: true),
                    IsDirty = table.Column<bool>(type: "boolean", nullable: false)
                },
                constraints: table =>
                {
                    // Both parents must exist before this table is created: OptionValues comes
                    // from the options branch, and ProductVariants from the products branch.
                    table.PrimaryKey("PK_ProductVariantCombinations", x => x.Id);
                    // Cascade from OptionValues: deleting a value removes every combination row
                    // that uses it, leaving affected variants with fewer options.
                    table.ForeignKey(
                        name: "FK_ProductVariantCombinations_OptionValues_OptionValueId",
                        column: x => x.OptionValueId,
                        principalTable: "OptionValues",
                        principalColumn: "Id",
                        onDelete: ReferentialAction.Cascade);
                    // Cascade from ProductVariants: deleting a variant removes its combination
                    // rows.
                    table.ForeignKey(
                        name: "FK_ProductVariantCombinations_ProductVariants_ProductVariantId",
                        column: x => x.ProductVariantId,
                        principalTable: "ProductVariants",
                        principalColumn: "Id",
                        onDelete: ReferentialAction.Cascade);
                });

            // OrderProducts is the line table of an order. ProductName, Model, StockCode, Barcode
            // and TaxRate are stored on the line itself and are not linked to the product.
            // SalePrice, Quantity and all totals are non-null, so every line must carry numbers
            // even when they are zero. The table has three required, cascading parents: the order,
            // the variant sold and the currency.
            migrationBuilder.CreateTable(
                name: "OrderProducts",
                columns: table => new
                {
                    Id = table.Column<int>(type: "integer", nullable: false)
                        .Annotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.IdentityByDefaultColumn),
                    DordaViaId = table.Column<int>(type: "integer", nullable: false),
                    OrderId = table.Column<int>(type: "integer", nullable: false),
                    ProductVariantId = table.Column<int>(type: "integer", nullable: false),
                    ProductName = table.Column<string>(type: "text", nullable: true),
                    Model = table.Column<string>(type: "text", nullable: true),
                    StockCode = table.Column<string>(type: "text", nullable: true),
                    Barcode = table.Column<string>(type: "text", nullable: true),
                    TaxRate = table.Column<decimal>(type: "numeric", nullable: false),
                    SalePrice = table.Column<decimal>(type: "numeric", nullable: false),
                    Quantity = table.Column<int>(type: "integer", nullable: false),
                    SubTotalExcludingVat = table.Column<decimal>(type: "numeric", nullable: false),
                    VatAmount = table.Column<decimal>(type: "numeric", nullable: false),
                    TotalDiscountAmount = table.Column<decimal>(type: "numeric", nullable: false),
                    NetTotal = table.Column<decimal>(type: "numeric", nullable: false),
                    CurrencyTypeId = table.Column<int>(type: "integer", nullable: false),
                    CreatedAt = table.Column<DateTime>(type: "timestamp without time zone", nullable: false),
                    UpdatedAt = table.Column<DateTime>(type: "timestamp without time zone", nullable: true),
                    IsDirty = table.Column<bool>(type: "boolean", nullable: false)
                },
                constraints: table =>
                {
                    // OrderProducts is created last in Up because it needs Orders, ProductVariants
                    // and CurrencyTypes to exist first.
                    table.PrimaryKey("PK_OrderProducts", x => x.Id);
                    // Cascade from CurrencyTypes: deleting a currency that no product uses still
                    // deletes every order line priced in it.
                    table.ForeignKey(
                        name: "FK_OrderProducts_CurrencyTypes_CurrencyTypeId",
                        column: x => x.CurrencyTypeId,
                        principalTable: "CurrencyTypes",
                        principalColumn: "Id",
                        onDelete: ReferentialAction.Cascade);
                    // Cascade from Orders: deleting an order deletes its lines.
                    table.ForeignKey(
                        name: "FK_OrderProducts_Orders_OrderId",
                        column: x => x.OrderId,
                        principalTable: "Orders",
                        principalColumn: "Id",
                        onDelete: ReferentialAction.Cascade);
                    // Cascade from ProductVariants: deleting a variant also deletes order lines
                    // that sold it, which changes the line set of past orders.
                    table.ForeignKey(
                        name: "FK_OrderProducts_ProductVariants_ProductVariantId",
                        column: x => x.ProductVariantId,
                        principalTable: "ProductVariants",
                        principalColumn: "Id",
                        onDelete: ReferentialAction.Cascade);
                });

            // The indexes run only after every table exists. PostgreSQL indexes primary keys on
            // its own, but not the referencing column of a foreign key. Each index below covers
            // exactly one foreign-key column. It serves joins from child to parent and the lookup
            // the database runs on the child table when a parent row is deleted. None is unique.
            migrationBuilder.CreateIndex(
                name: "IX_Categories_ParentId",
                table: "Categories",
                column: "ParentId");

            // Without this index, deleting a source would scan all of Categories to find the rows
            // to cascade. The same reason applies to every SourceId index below.
            migrationBuilder.CreateIndex(
                name: "IX_Categories_SourceId",
                table: "Categories",
                column: "SourceId");

            // Supports the cascade from Countries into Cities, which is the first step of the
            // Countries to Cities to Districts chain.
            migrationBuilder.CreateIndex(
                name: "IX_Cities_CountryId",
                table: "Cities",
                column: "CountryId");

            // Invoice and shipment district keys get separate indexes, so a check on either column
            // alone can use one.
            migrationBuilder.CreateIndex(
                name: "IX_Customers_InvoiceDistrictId",
                table: "Customers",
                column: "InvoiceDistrictId");

            migrationBuilder.CreateIndex(
                name: "IX_Customers_ShipmentDistrictId",
                table: "Customers",
                column: "ShipmentDistrictId");

            migrationBuilder.CreateIndex(
                name: "IX_Customers_SourceId",
                table: "Customers",
                column: "SourceId");

            // Supports the cascade from Cities into Districts.
            migrationBuilder.CreateIndex(
                name: "IX_Districts_CityId",
                table: "Districts",
                column: "CityId");

            migrationBuilder.CreateIndex(
                name: "IX_Manufacturers_SourceId",
                table: "Manufacturers",
                column: "SourceId");

            migrationBuilder.CreateIndex(
                name: "IX_OptionGroups_SourceId",
                table: "OptionGroups",
                column: "SourceId");

            // Supports the cascade from OptionGroups into OptionValues.
            migrationBuilder.CreateIndex(
                name: "IX_OptionValues_OptionGroupId",
                table: "OptionValues",
                column: "OptionGroupId");

            migrationBuilder.CreateIndex(
                name: "IX_OptionValues_SourceId",
                table: "OptionValues",
                column: "SourceId");

            // Lets a delete from CurrencyTypes find the order lines to cascade without scanning
            // the whole table.
            migrationBuilder.CreateIndex(
                name: "IX_OrderProducts_CurrencyTypeId",
                table: "OrderProducts",
                column: "CurrencyTypeId");

            // Serves loading the lines of one order and the cascade from Orders.
            migrationBuilder.CreateIndex(
                name: "IX_OrderProducts_OrderId",
                table: "OrderProducts",
                column: "OrderId");

            // Serves the cascade from ProductVariants into order lines and lookups of every sale
            // of a variant.
            migrationBuilder.CreateIndex(
                name: "IX_OrderProducts_ProductVariantId",
                table: "OrderProducts",
                column: "ProductVariantId");

            // One index for each of the eight foreign keys on Orders, from CargoCompanyId through
            // SourceId.
            migrationBuilder.CreateIndex(
                name: "IX_Orders_CargoCompanyId",
                table: "Orders",
                column: "CargoCompanyId");

            migrationBuilder.CreateIndex(
                name: "IX_Orders_CargoFeeTypeId",
                table: "Orders",
                column: "CargoFeeTypeId");

            // Serves the cascade from Customers into Orders and listing a customer's orders.
            migrationBuilder.CreateIndex(
                name: "IX_Orders_CustomerId",
                table: "Orders",
                column: "CustomerId");

            migrationBuilder.CreateIndex(
                name: "IX_Orders_InvoiceDistrictId",
                table: "Orders",
                column: "InvoiceDistrictId");

            migrationBuilder.CreateIndex(
                name: "IX_Orders_OrderStatusId",
                table: "Orders",
                column: "OrderStatusId");

            migrationBuilder.CreateIndex(
                name: "IX_Orders_PaymentTypeId",
                table: "Orders",
                column: "PaymentTypeId");

            migrationBuilder.CreateIndex(
                name: "IX_Orders_ShipmentDistrictId",
                table: "Orders",
                column: "ShipmentDistrictId");

            migrationBuilder.CreateIndex(
                name: "IX_Orders_SourceId",
                table: "Orders",
                column: "SourceId");

            // Serves the cascade from Products into ProductImages.
            migrationBuilder.CreateIndex(
                name: "IX_ProductImages_ProductId",
                table: "ProductImages",
                column: "ProductId");

            // The six Products indexes match its six foreign keys. For the nullable keys, rows
            // with null are indexed too, but they never match a parent.
            migrationBuilder.CreateIndex(
                name: "IX_Products_CategoryId",
                table: "Products",
                column: "CategoryId");

            migrationBuilder.CreateIndex(
                name: "IX_Products_CurrencyTypeId",
                table: "Products",
                column: "CurrencyTypeId");

            migrationBuilder.CreateIndex(
                name: "IX_Products_ManufacturerId",
                table: "Products",
                column: "ManufacturerId");

            migrationBuilder.CreateIndex(
                name: "IX_Products_SourceId",
                table: "Products",
                column: "SourceId");

            migrationBuilder.CreateIndex(
                name: "IX_Products_SupplierId",
                table: "Products",
                column: "SupplierId");

            migrationBuilder.CreateIndex(
                name: "IX_Products_TaxId",
                table: "Products",
                column: "TaxId");

            // Serves the cascade from ProductVariants into ProductVariantBarcodes. It is not
            // unique, so it allows several barcodes per variant.
            migrationBuilder.CreateIndex(
                name: "IX_ProductVariantBarcodes_ProductVariantId",
                table: "ProductVariantBarcodes",
                column: "ProductVariantId");

            // The link table gets one single-column index per key and no composite index over both
            // columns.
            migrationBuilder.CreateIndex(
                name: "IX_ProductVariantCombinations_OptionValueId",
                table: "ProductVariantCombinations",
                column: "OptionValueId");

            migrationBuilder.CreateIndex(
                name: "IX_ProductVariantCombinations_ProductVariantId",
                table: "ProductVariantCombinations",
                column: "ProductVariantId");

            // Serves the cascade from Products into ProductVariants.
            migrationBuilder.CreateIndex(
                name: "IX_ProductVariants_ProductId",
                table: "ProductVariants",
                column: "ProductId");

            migrationBuilder.CreateIndex(
                name: "IX_ProductVariants_SourceId",
                table: "ProductVariants",
                column: "SourceId");

            // The last index. Every foreign-key column created above now has exactly one index.
            migrationBuilder.CreateIndex(
                name: "IX_Suppliers_SourceId",
                table: "Suppliers",
                column: "SourceId");
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // Down reverses Up by dropping tables only. PostgreSQL refuses DROP TABLE while
            // another table's foreign key still references it, so each table here is dropped only
            // after every table whose keys point at it. DROP TABLE removes the table's own indexes
            // and constraints, which is why there are no DropIndex or DropForeignKey calls. All
            // data in these tables is lost.
            migrationBuilder.DropTable(
                name: "OrderProducts");

            // ProductImages references only Products, so it must go before Products, which is
            // dropped later.
            migrationBuilder.DropTable(
                name: "ProductImages");

            // Both variant child tables go before ProductVariants, whose drop would otherwise
            // fail.
            migrationBuilder.DropTable(
                name: "ProductVariantBarcodes");

            migrationBuilder.DropTable(
                name: "ProductVariantCombinations");

            // Orders goes after OrderProducts, its only child, and before Customers,
            // CargoCompanies, CargoFeeTypes, OrderStatuses, PaymentTypes and Districts, which it
            // references.
            migrationBuilder.DropTable(
                name: "Orders");

            // OptionValues can go once ProductVariantCombinations is gone. It must go before
            // OptionGroups.
            migrationBuilder.DropTable(
                name: "OptionValues");

            // ProductVariants is dropped after order lines, barcodes and combinations, and before
            // Products.
            migrationBuilder.DropTable(
                name: "ProductVariants");

            // With Orders gone, nothing references CargoCompanies or CargoFeeTypes any more.
            migrationBuilder.DropTable(
                name: "CargoCompanies");

            migrationBuilder.DropTable(
                name: "CargoFeeTypes");

            // Customers goes before Districts, which it references through its two address keys.
            migrationBuilder.DropTable(
                name: "Customers");

            migrationBuilder.DropTable(
                name: "OrderStatuses");

            migrationBuilder.DropTable(
                name: "PaymentTypes");

            // OptionGroups is free to drop once OptionValues is gone.
            migrationBuilder.DropTable(
                name: "OptionGroups");

            // Products goes after its images and variants, and before Categories, CurrencyTypes,
            // Manufacturers, Suppliers and Taxes.
            migrationBuilder.DropTable(
                name: "Products");

            // Districts goes after Customers and Orders, and before Cities.
            migrationBuilder.DropTable(
                name: "Districts");

            // The self-reference from ParentId does not block dropping Categories, because the
            // constraint is dropped with the table.
            migrationBuilder.DropTable(
                name: "Categories");

            // CurrencyTypes goes after both of its referencing tables, Products and OrderProducts.
            migrationBuilder.DropTable(
                name: "CurrencyTypes");

            migrationBuilder.DropTable(
                name: "Manufacturers");

            migrationBuilder.DropTable(
                name: "Suppliers");

            migrationBuilder.DropTable(
                name: "Taxes");

            // Cities goes after Districts, and before Countries.
            migrationBuilder.DropTable(
                name: "Cities");

            // Sources is dropped near the end, because nine tables referenced it and all of them
            // are gone by now.
            migrationBuilder.DropTable(
                name: "Sources");

            // Countries is dropped last. Only Cities pointed at it, and Cities is already gone.
            migrationBuilder.DropTable(
                name: "Countries");
        }
    }
}
