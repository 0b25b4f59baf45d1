/*
 * Synchronises this application with an ERP through the ERP's REST API. It pulls products and
 * locations into local services, pushes unsynced orders to the ERP (creating the ordering customer
 * there first when no account matches its email), and pulls invoice ETTNs for orders the ERP has
 * already invoiced. Each sync method starts the same way: it reads the ERP configuration through
 * the DordaVia client, stops unless both Status and ProductSync are set, then gets a bearer token
 * from ConnectAsync. ConnectAsync also fixes the shared HttpClient's base address, which every
 * later relative endpoint depends on. ERP codes that come back are written to the local services
 * first and then reported through the DordaVia client.
 */
using Microsoft.Extensions.Logging;
using MeldeRo.Application.Abstractions.Services;
using MeldeRo.Application.Abstractions.Vendor.Erp;
using MeldeRo.Application.Abstractions.Vendor.DordaVia;
using MeldeRo.Application.DTOs;
using MeldeRo.Application.DTOs.Customer.UpdateCustomerErpCode.Request;
using MeldeRo.Application.DTOs.Netsis.Connect.Response;
using MeldeRo.Application.DTOs.Netsis.CreateCustomer.Request;
using MeldeRo.Application.DTOs.Netsis.CreateOrder.Request;
using MeldeRo.Application.DTOs.Netsis.Invoice;
using MeldeRo.Application.DTOs.Order.InvoiceSync;
using MeldeRo.Application.DTOs.Netsis.Query.Response;
using MeldeRo.Application.DTOs.Netsis.ReadNetsis.Request;
using MeldeRo.Application.DTOs.Erp;
using MeldeRo.Application.DTOs.Order.UpdateOrderErpCode.Request;
using MeldeRo.Application.Helpers;
using MeldeRo.Domain.Enums;
using System.Net.Http.Json;
using System.Text.Json;

namespace MeldeRo.Infrastructure.Vendor.Erp.Netsis;

/// <summary>
/// Three IErpClient members throw NotSupportedException, and CheckCustomerAsync only returns a
/// completed task. The customer lookup and creation that an order needs happen inside
/// CreateOrderAsync.
/// </summary>
public class NetsisErpClient : IErpClient
{
    private readonly ILogger<NetsisErpClient> _logger;
    /// <summary>
    /// This one client is shared by the token request and every query. Each endpoint below is
    /// relative, so requests only resolve once ConnectAsync has set BaseAddress, and each sync
    /// method calls ConnectAsync before its first query.
    /// </summary>
    private readonly HttpClient _httpClient;
    private readonly IDordaViaClient _dordaviaClient;
    private readonly IRestApiHelper _restApiHelper;
    private readonly IProductService _productService;
    private readonly ILocationService _locationService;
    private readonly IOrderService _orderService;
    private readonly ICustomerService _customerService;
    
    /// <summary>
    /// This value is passed as the middle argument of the document-link function in
    /// QueryBelgeInvoiceLinksAsync.
    /// </summary>
    private const string NetsisInvoiceBelgeLinkType = "6";

    public string Name => "Netsis";

    public NetsisErpClient(
        ILogger<NetsisErpClient> logger,
        HttpClient httpClient,
        IDordaViaClient dordaviaClient,
        IRestApiHelper restApiHelper,
        IProductService productService,
        ILocationService locationService,
        IOrderService orderService,
        ICustomerService customerService)
    {
        _logger = logger;
        _httpClient = httpClient;
        _dordaviaClient = dordaviaClient;
        _restApiHelper = restApiHelper;
        _productService = productService;
        _locationService = locationService;
        _orderService = orderService;
        _customerService = customerService;
    }

    public Task<bool> CheckConnectionAsync(CancellationToken cancellationToken = default)
    {
        throw new NotSupportedException();
    }

    /// <summary>
    /// Re-reads the configuration on every call, so a changed password or database setting takes
    /// effect on the next token request. Returns null when the configuration read fails, when the
    /// status code is not a success, when the body has no token, or when sending or parsing throws.
    /// Exceptions from the configuration read itself are outside the try and propagate to the
    /// caller.
    /// </summary>
    public async Task<string?> ConnectAsync(CancellationToken cancellationToken = default)
    {
        var configResult = await _dordaviaClient.ReadNetsisAsync(new ReadNetsisRequest(), cancellationToken);

        if (!configResult.Success || configResult.Data is null)
        {
            _logger.LogWarning("Netsis config alinamadi");
            return null;
        }

        _logger.LogInformation("Netsis config basariyla alindi");

        // Only the first call sets the address. HttpClient does not allow BaseAddress to change
        // after the client has sent a request, so a later change of the configured URL has no
        // effect on this instance.
        if (_httpClient.BaseAddress is null)
        {
            _httpClient.BaseAddress = new Uri(configResult.Data.Url);
        }

        // All eight credential and database fields travel as a URL-encoded form in the token
        // request body.
        var form = new FormUrlEncodedContent(new[]
        {
            new KeyValuePair<string, string>("grant_type",   configResult.Data.GrantType),
            new KeyValuePair<string, string>("branchcode",   configResult.Data.BranchCode),
            new KeyValuePair<string, string>("password",     configResult.Data.Password),
            new KeyValuePair<string, string>("username",     configResult.Data.Username),
            new KeyValuePair<string, string>("dbname",       configResult.Data.DbName),
            new KeyValuePair<string, string>("dbuser",       configResult.Data.DbUser),
            new KeyValuePair<string, string>("dbpassword",   configResult.Data.DbPassword),
            new KeyValuePair<string, string>("dbtype",       configResult.Data.DbType),
        });

        // The token endpoint is called with GET, and the form above goes in as the request body.
        using var request = new HttpRequestMessage(HttpMethod.Get, "/api/v2/token")
        {
            Content = form
        };

        try
        {
            using var httpResponse = await _httpClient.SendAsync(request, cancellationToken);

            if (!httpResponse.IsSuccessStatusCode)
            {
                var errorBody = await httpResponse.Content.ReadAsStringAsync(cancellationToken);
                _logger.LogWarning("Netsis token istegi basarisiz: {Status} {Body}",
                    (int)httpResponse.StatusCode, errorBody);
                return null;
            }

            var content = await httpResponse.Content.ReadAsStringAsync(cancellationToken);
            // Case-insensitive matching lets the token property bind whatever casing the JSON
            // uses.
            var tokenResult = JsonSerializer.Deserialize<ConnectResponse>(content,
                new JsonSerializerOptions { PropertyNameCaseInsensitive = true });

            return tokenResult?.AccessToken;
        }
        catch (Exception ex)
        {
            // A failure is logged and turned into null, so every caller only has to check for an
            // empty token.
            _logger.LogError(ex, "Netsis ConnectAsync hata: {Msg}", ex.Message);
            return null;
        }
    }

    /// <summary>
    /// Pulls the product rows from the ERP and hands all of them to the product service, tagged
    /// with the ERP's source id.
    /// </summary>
    public async Task PullProductsAsync(CancellationToken cancellationToken = default)
    {
        var configResult = await _dordaviaClient.ReadNetsisAsync(new ReadNetsisRequest(), cancellationToken);

        if (!configResult.Success || configResult.Data is null)
        {
            _logger.LogWarning("Netsis config alinamadi");
            return;
        }

        // Both flags must be true. This same pair also gates orders, locations and invoices.
        if (!configResult.Data.Status || !configResult.Data.ProductSync)
        {
            _logger.LogInformation("Netsis urun senkronizasyonu devre disi");
            return;
        }

        var token = await ConnectAsync(cancellationToken);
        if (string.IsNullOrEmpty(token))
        {
            _logger.LogWarning("Netsis token alinamadi");
            return;
        }

        var response = await _restApiHelper.PostAsync<NetsisQueryResponse<ErpProduct>>(_httpClient, new RestApiRequest
        {
            Endpoint = "/api/v2/Queries/",
            Body = new
            {
                sql = "SELECT * FROM sp_DordaViaProducts",
                parameters = Array.Empty<object>()
            },
            Headers = new Dictionary<string, string>
            {
                { "Authorization", $"Bearer {token}" }
            }
        }, cancellationToken);

        // Nothing reaches the product service unless the transport succeeded, the ERP reported
        // success and the row list is non-null. Each of these failures ends silently.
        if (response.IsSuccess && response.Data?.IsSuccessful == true && response.Data.Data != null)
        {
            await _productService.CreateAsync(response.Data.Data, (int)SourceEnum.Netsis, cancellationToken);
        }
    }

    public Task CheckCustomerAsync(string email, CancellationToken cancellationToken = default)
    {
        return Task.CompletedTask;
    }

    public Task<ErpCustomerResponse> CreateCustomerAsync(ErpCustomer customer, CancellationToken cancellationToken = default)
    {
        throw new NotSupportedException();
    }

    public Task<ErpOrderResponse> CheckOrderAsync(string documentNumber, CancellationToken cancellationToken = default)
    {
        throw new NotSupportedException();
    }

    /// <summary>
    /// Pushes each unsynced order to the ERP. Per order, it first obtains a customer code, by
    /// lookup or creation, then reserves the next document number, builds the lines and posts an
    /// item slip. When any step fails, the code logs it and moves on to the next order.
    /// </summary>
    public async Task CreateOrderAsync(CancellationToken cancellationToken = default)
    {
        var configResult = await _dordaviaClient.ReadNetsisAsync(new ReadNetsisRequest(), cancellationToken);

        if (!configResult.Success || configResult.Data is null)
        {
            _logger.LogWarning("Netsis config alinamadi");
            return;
        }

        if (!configResult.Data.Status || !configResult.Data.ProductSync)
        {
            _logger.LogInformation("Netsis urun senkronizasyonu devre disi");
            return;
        }

        var orders = await _orderService.GetUnsyncedOrdersAsync(cancellationToken);

        // An empty batch returns before a token is requested, so no ERP call is made when there is
        // nothing to send.
        if (orders.Count == 0)
        {
            _logger.LogInformation("Senkronize edilecek siparis bulunamadi");
            return;
        }

        // One token serves the whole batch.
        var token = await ConnectAsync(cancellationToken);
        if (string.IsNullOrEmpty(token))
        {
            _logger.LogWarning("Netsis token alinamadi");
            return;
        }

        foreach (var order in orders)
        {
            // Each order has its own try, so an exception in one order is logged and the loop
            // continues with the next.
            try
            {
                var cariKodu = string.Empty;
                // Looks up an existing ERP customer by email. The email is passed as a query
                // parameter, not pasted into the SQL text.
                var response = await _restApiHelper.PostAsync<NetsisQueryResponse<ErpCustomerResponse>>(_httpClient, new RestApiRequest
                {
                    Endpoint = "/api/v2/Queries/",
                    Body = new
                    {
                        sql = "SELECT CARI_KOD AS 'CurrAccCode' FROM TBLCASABIT WHERE EMAIL = @Email",
                        @params = new[] { new { name = "@Email", value = order.Customer.Email } }
                    },
                    Headers = new Dictionary<string, string> { { "Authorization", $"Bearer {token}" } }
                }, cancellationToken);

                // When several accounts share the email, only the first row's code is used.
                if (response.IsSuccess && (response.Data?.IsSuccessful ?? false) && response.Data.Data?.Count > 0)
                {
                    cariKodu = response.Data.Data[0].CurrAccCode;
                    // The local customer record is updated before the DordaVia call. If that call
                    // throws, the local update stays and the order falls to the catch block.
                    await _customerService.UpdateSyncStatusAsync(order.Customer.Id, cariKodu, cancellationToken);

                    await _dordaviaClient.UpdateCustomerErpCodeAsync(new UpdateCustomerErpCodeRequest()
                    {
                        Id = order.Customer.DordaViaId,
                        ErpCode = cariKodu
                    }, cancellationToken);
                }

                // An empty code means the lookup found nothing or failed, and in both cases a new
                // customer is created.
                if (string.IsNullOrEmpty(cariKodu))
                {
                    var prefix = GetCariKodPrefix(order.Source.DordaViaId);

                    // Takes the numeric tail after the prefix of every matching code, finds the
                    // largest, adds one and re-attaches the prefix. For example, with prefix
                    // "120.07." and existing codes "120.07.9" and "120.07.41", the tails 9 and 41
                    // give max 41, so the result is "120.07.42". Leading zeros are not kept. With
                    // no matching code, MAX is NULL and the concatenation is NULL, which leads to
                    // the skip below.
                    var maxSql = $"SELECT '{prefix}' + CAST(MAX(CAST(SUBSTRING(CARI_KOD, LEN('{prefix}') + 1, LEN(CARI_KOD) - LEN('{prefix}')) AS INT)) + 1 AS NVARCHAR) AS YeniKod " +
                                 $"FROM TBLCASABIT WHERE CARI_KOD LIKE '{prefix}%'";

                    var maxResponse = await _restApiHelper.PostAsync<NetsisQueryResponse<NetsisNextCariKodResponse>>(_httpClient, new RestApiRequest
                    {
                        Endpoint = "/api/v2/Queries/",
                        Body = new { sql = maxSql, @params = Array.Empty<object>() },
                        Headers = new Dictionary<string, string> { { "Authorization", $"Bearer {token}" } }
                    }, cancellationToken);

                    var yeniCariKodResult = maxResponse.Data?.Data?.FirstOrDefault();
                    var yeniCariKodu = yeniCariKodResult?.YeniKod;

                    // Without a new code, the order is skipped and gets no sync update.
                    if (string.IsNullOrEmpty(yeniCariKodu))
                    {
                        _logger.LogWarning("Yeni CARI_KOD üretilemedi. OrderId: {OrderId}", order.Id);
                        continue;
                    }

                    // Each level of the invoice address may be missing. The null-conditional chain
                    // leaves the dependent fields null instead of throwing.
                    var invoiceDistrict = order.InvoiceDistrict;
                    var invoiceCity = invoiceDistrict?.City;
                    var invoiceCountry = invoiceCity?.Country;
                    var ulkeErpCode = invoiceCountry?.ErpCode;       
                    var ilName = invoiceCity?.Name;                   
                    var ilceName = invoiceDistrict?.Name;             

                    var ilErpCode = invoiceCity?.ErpCode;          
                    // Derived from the city's ERP code: "34" becomes "34000". It is null when the
                    // city or its code is missing or empty.
                    var postaKodu = ilErpCode != null && ilErpCode.Length > 0
                        ? $"{ilErpCode}000"
                        : null;

                    var cariGrupKodu = GetCariGrupKodu(order.Source.DordaViaId);

                    // Name, address, city, district and tax office pass through ToNetsis. Email,
                    // tax number and identity number are sent as they are. The same new code is
                    // set in both the main block and the extra block.
                    var createRequest = new CreateCustomerDto
                    {
                        CariTemelBilgi = new CariTemelBilgiDto
                        {
                            Sube_Kodu = 1,
                            ISLETME_KODU = 1,
                            CARI_TIP = "A",
                            CARI_KOD = yeniCariKodu,
                            CARI_ISIM = ToNetsis(order.InvoiceFullName),
                            CARI_ADRES = ToNetsis(order.InvoiceAddress),
                            ULKE_KODU = ulkeErpCode,           
                            CARI_IL = ToNetsis(ilName),           
                            CARI_ILCE = ToNetsis(ilceName),            
                            VERGI_DAIRESI = ToNetsis(order.Customer.TaxOffice),
                            VERGI_NUMARASI = order.Customer.TaxNumber,
                            POSTAKODU = postaKodu,
                            EMAIL = order.Customer.Email,
                            Grup_Kodu = cariGrupKodu,
                            Rapor_Kodu2 = cariGrupKodu,     
                            Plasiyer_Kodu = "0000"
                        },
                        CariEkBilgi = new CariEkBilgiDto
                        {
                            CARI_KOD = yeniCariKodu,
                            TcKimlikNo = order.Customer.IdentityNumber
                        },
                        IsletmelerdeOrtak = true,
                        MuhasebelesmisBelge = true,
                        SubelerdeOrtak = true,
                        TransactSupport = true,
                    };

                    var createResponse = await _restApiHelper.PostAsync<NetsisSingleQueryResponse<CreateCustomerDto>>(_httpClient, new RestApiRequest
                    {
                        Endpoint = "/api/v2/ARPs",
                        Body = createRequest,
                        Headers = new Dictionary<string, string> { { "Authorization", $"Bearer {token}" } }
                    }, cancellationToken);

                    // The code stored locally and reported to DordaVia comes from the ERP's echoed
                    // response, not from the locally generated value.
                    if (createResponse.IsSuccess && (createResponse.Data?.IsSuccessful ?? false) && createResponse.Data.Data is not null)
                    {
                        await _customerService.UpdateSyncStatusAsync(order.Customer.Id, createResponse.Data.Data.CariTemelBilgi.CARI_KOD, cancellationToken);
                        await _dordaviaClient.UpdateCustomerErpCodeAsync(new UpdateCustomerErpCodeRequest()
                        {
                            Id = order.Customer.DordaViaId,
                            ErpCode = createResponse.Data.Data.CariTemelBilgi.CARI_KOD
                        }, cancellationToken);
                        // The order header below uses this returned code.
                        cariKodu = createResponse.Data.Data.CariTemelBilgi.CARI_KOD;

                        _logger.LogInformation("müşteri ERP'ye gonderildi. müşteri Id: {OrderId}, ErpCode: {ErpCode}", order.Customer.Id, createResponse.Data.Data.CariTemelBilgi.CARI_KOD);
                    }
                    else
                    {
                        _logger.LogWarning("müşteri ERP'ye gonderilemedi. müşteri: {OrderId}", order.Customer.Id);
                        // When creation fails, the order is skipped before any document number is
                        // reserved.
                        continue;
                    }
                }

                // Builds the next document number in the order date's year: 'S' plus the numeric
                // tail of that year's maximum, plus one. For example, "S202600000123" gives
                // "S202600000124"; a year with no number yet starts at "S202700000001". This only
                // works while every matching number is 'S' followed by digits that fit in a
                // BIGINT.
                var fatIrsNoYear = order.SourceOrderDate.Year;
                var fatIrsNoSql = $"SELECT 'S' + CAST(ISNULL(CAST(SUBSTRING(MAX(FATIRS_NO), 2, LEN(MAX(FATIRS_NO)) - 1) AS BIGINT), @IlkNo) + 1 AS NVARCHAR) AS YeniFatirsNo " +
                                  $"FROM TBLSIPAMAS WHERE FATIRS_NO LIKE @Onek";

                // @Onek limits the maximum to numbers that begin with 'S', the order's year and
                // then a 0. @IlkNo is the base used when the year has none; for example, year 2026
                // gives 202600000000.
                var fatIrsNoResponse = await _restApiHelper.PostAsync<NetsisQueryResponse<NetsisNextFatIrsNoResponse>>(_httpClient, new RestApiRequest
                {
                    Endpoint = "/api/v2/Queries/",
                    Body = new { sql = fatIrsNoSql, @params = new object[] { new { name = "@IlkNo", value = fatIrsNoYear * 100000000L }, new { name = "@Onek", value = $"S{fatIrsNoYear}0%" } } },
                    Headers = new Dictionary<string, string> { { "Authorization", $"Bearer {token}" } }
                }, cancellationToken);

                var yeniFatirsNoResult = fatIrsNoResponse.Data?.Data?.FirstOrDefault();
                var yeniFatirsNo = yeniFatirsNoResult?.YeniFatirsNo;

                // A missing number skips the order, even though its customer may already have been
                // created above. The next run finds that customer by email.
                if (string.IsNullOrEmpty(yeniFatirsNo))
                {
                    _logger.LogWarning("Yeni FATIRS_NO üretilemedi. OrderId: {OrderId}", order.Id);
                    continue;
                }

                var kalems = new List<ItemSlipKalemDto>();
                // Line numbers start at 1 and are shared by the cargo line and the product lines.
                var sira = 0;

                if (order.CargoFee is not null and not 0)
                {
                    sira++;
                    kalems.Add(new ItemSlipKalemDto
                    {
                        Sira = sira,
                        StokKodu = "HIZ01",
                        DEPO_KODU = GetDepoKodu(order.SourceId),
                        STra_GCMIK = 1,
                        STra_BF = (decimal)order.CargoFee,
                        STra_KDV = 20
                    });
                }

                // Product lines follow in list order. With a cargo fee and two products, the
                // numbers run 1, 2, 3; without the fee, they run 1, 2. The unit price is the
                // line's net total divided by its quantity, so 300 for 3 units gives 100.
                foreach (var product in order.OrderProducts)
                {
                    sira++;
                    kalems.Add(new ItemSlipKalemDto
                    {
                        Sira = sira,
                        StokKodu = product.Model,
                        DEPO_KODU = GetDepoKodu(order.SourceId),
                        STra_GCMIK = product.Quantity,
                        STra_BF = product.NetTotal / product.Quantity,
                        STra_KDV = product.TaxRate
                    });
                }

                // Both date fields carry the order's source date as "yyyy-MM-dd". The header's
                // group and carrier fields come from the source's DordaVia id, while the warehouse
                // code in the lines uses SourceId.
                var itemSlipRequest = new CreateOrderItemSlipDto
                {
                    FatUst = new FatUstDto
                    {
                        KOD1 = "I",
                        TIPI = 2,
                        Tip = 7,
                        KDV_DAHILMI = true,
                        Tarih = order.SourceOrderDate.ToString("yyyy-MM-dd"),
                        SIPARIS_TEST = order.SourceOrderDate.ToString("yyyy-MM-dd"),
                        CariKod = cariKodu,
                        FATIRS_NO = yeniFatirsNo,
                        EKACK2 = GetCargoFirma(order.Source.DordaViaId),
                        EKACK3 = "1111111111",
                        EKACK4 = "KREDİ KARTI",
                        EKACK5 = GetGrupKodu(order.Source.DordaViaId),
                        GCKOD_GIRIS = 1
                    },
                    Kalems = kalems
                };

                var orderResponse = await _restApiHelper.PostAsync<NetsisSingleQueryResponse<object>>(_httpClient, new RestApiRequest
                {
                    Endpoint = "/api/v2/ItemSlips",
                    Body = itemSlipRequest,
                    Headers = new Dictionary<string, string> { { "Authorization", $"Bearer {token}" } }
                }, cancellationToken);

                // Only the ERP's success flag matters here. The response body itself is read as
                // object and not used.
                if (orderResponse.IsSuccess && (orderResponse.Data?.IsSuccessful ?? false))
                {
                    // The local order is marked with the new document number before DordaVia is
                    // told about it.
                    await _orderService.UpdateSyncStatusAsync(order.Id, yeniFatirsNo, cancellationToken);

                    var updateRequest = new UpdateOrderErpCodeRequest
                    {
                        Id = order.DordaViaId,
                        ErpCode = yeniFatirsNo
                    };
                    await _dordaviaClient.UpdateOrderErpCodeAsync(updateRequest, cancellationToken);

                    _logger.LogInformation("Siparis ERP'ye gonderildi. OrderId: {OrderId}, FatIrsNo: {No}", order.Id, yeniFatirsNo);
                }
                else
                {
                    _logger.LogWarning("Siparis ERP'ye gonderilemedi. OrderId: {OrderId}", order.Id);
                }
            }
            catch (Exception ex)
            {
                // Logs the order id and continues with the next order. Cancellation raised inside
                // the loop is also caught here.
                _logger.LogError(ex, "Siparis ERP'ye gonderilirken hata olustu. OrderId: {OrderId}", order.Id);
            }
        }
    }

    /// <summary>
    /// Replaces the Turkish letters ç, ğ, ı, ö, ş and ü (in both cases) with ASCII letters, then
    /// upper-cases the result. For example, "İstanbul Şişli" becomes "ISTANBUL SISLI". 'İ' must be
    /// replaced explicitly because ToUpperInvariant leaves it unchanged. Null, empty or whitespace
    /// input is returned unchanged.
    /// </summary>
    private static string? ToNetsis(string? value)
    {
        if (string.IsNullOrWhiteSpace(value))
            return value;

        return value
            .Replace('ç', 'c').Replace('Ç', 'C')
            .Replace('ğ', 'g').Replace('Ğ', 'G')
            .Replace('ı', 'i').Replace('İ', 'I')
            .Replace('ö', 'o').Replace('Ö', 'O')
            .Replace('ş', 's').Replace('Ş', 'S')
            .Replace('ü', 'u').Replace('Ü', 'U')
            .ToUpperInvariant();
    }

    /// <summary>
    /// Every source, known or not, maps to warehouse 7.
    /// </summary>
    private int GetDepoKodu(int sourceId) => (SourceEnum)sourceId switch
    {
        SourceEnum.Trendyol => 7,
        _ => 7
    };

    /// <summary>
    /// Feeds the order header. For some sources it differs from GetCariGrupKodu: "HEPSİBURADA" here
    /// versus "HEPSİBUR" there. An unlisted source yields null.
    /// </summary>
    private string? GetGrupKodu(int sourceId) => (SourceEnum)sourceId switch
    {
        SourceEnum.Trendyol => "TRENDYOL",
        SourceEnum.N11 => "N11",
        SourceEnum.Hepsiburada => "HEPSİBURADA",
        SourceEnum.Pazarama => "PAZARAMA",
        SourceEnum.Pririmex => "OTSORGANİK",
        _ => null
    };

    /// <summary>
    /// Used twice on a new customer, as the group code and as the second report code. An unlisted
    /// source yields null.
    /// </summary>
    public string? GetCariGrupKodu(int sourceId) => (SourceEnum)sourceId switch
    {
        SourceEnum.Trendyol => "TRENDYOL",
        SourceEnum.N11 => "N11",
        SourceEnum.Hepsiburada => "HEPSİBUR",
        SourceEnum.Pazarama => "PAZARAMA",
        SourceEnum.Pririmex => "PRIRIMEX WEB",
        _ => null
    };

    /// <summary>
    /// Supplies the carrier text for the order header. An unlisted source yields null.
    /// </summary>
    public string? GetCargoFirma(int sourceId) => (SourceEnum)sourceId switch
    {
        SourceEnum.Trendyol => "TRENDYOL EXPRESS",
        SourceEnum.N11 => "YURTİÇİ",
        SourceEnum.Hepsiburada => "hepsiJET",
        SourceEnum.Pazarama => "YURTİÇİ",
        SourceEnum.Pririmex => "hepsiJET",
        _ => null
    };

    /// <summary>
    /// Chooses the code series for new ERP customers per source.
    /// </summary>
    private string GetCariKodPrefix(int sourceId)
    {
        var prefix = (SourceEnum)sourceId switch
        {
            SourceEnum.Trendyol => "120.07.",
            SourceEnum.N11 => "120.15.",
            SourceEnum.Hepsiburada => "120.08.",
            SourceEnum.Pazarama => "120.13.",
            SourceEnum.Pririmex => "120.11.",
            _ => null
        };

        // An unlisted source logs a warning and shares the "120.07." series, so its new codes
        // continue that series' numbering.
        if (prefix is null)
        {
            _logger.LogWarning("SourceId {SourceId} için CARI_KOD prefix tanımlanmamış, varsayılan '120.07.' kullanılıyor", sourceId);
        }

        return prefix ?? "120.07.";
    }

    /// <summary>
    /// Pulls location rows from the ERP and passes them to the location service.
    /// </summary>
    public async Task PullLocationsAsync(CancellationToken cancellationToken = default)
    {
        var configResult = await _dordaviaClient.ReadNetsisAsync(new ReadNetsisRequest(), cancellationToken);

        if (!configResult.Success || configResult.Data is null)
        {
            _logger.LogWarning("Netsis config alinamadi");
            return;
        }

        if (!configResult.Data.Status || !configResult.Data.ProductSync)
        {
            _logger.LogInformation("Netsis urun senkronizasyonu devre disi");
            return;
        }

        var token = await ConnectAsync(cancellationToken);
        if (string.IsNullOrEmpty(token))
        {
            _logger.LogWarning("Netsis token alinamadi");
            return;
        }

        var response = await _restApiHelper.PostAsync<NetsisQueryResponse<ErpLocation>>(_httpClient, new RestApiRequest
        {
            Endpoint = "/api/v2/Queries/",
            Body = new
            {
                sql = "SELECT * FROM sp_DordaViaLocations",
                parameters = Array.Empty<object>()
            },
            Headers = new Dictionary<string, string>
            {
                { "Authorization", $"Bearer {token}" }
            }
        }, cancellationToken);

        // The location service is only called with a non-null row list from a successful response.
        if (response.IsSuccess && response.Data?.IsSuccessful == true && response.Data.Data != null)
        {
            await _locationService.SyncLocationsAsync(response.Data.Data, cancellationToken);
        }
    }
    
    /// <summary>
    /// Wraps the value in single quotes and doubles any quote inside it. For example, O'Brien
    /// becomes 'O''Brien'. The invoice queries use this to put codes straight into SQL text. A null
    /// value throws.
    /// </summary>
    private static string NetsisSqlLiteral(string value) =>
        "'" + value.Replace("'", "''") + "'";

    /// <summary>
    /// For each order awaiting an invoice, finds the invoice documents linked to the order's ERP
    /// code and resolves the first available ETTN. It sends that ETTN through DordaVia and marks
    /// the order locally only after DordaVia accepts it. Rows with no link or no ETTN are skipped
    /// without a log entry.
    /// </summary>
    public async Task PullInvoicesAsync(CancellationToken cancellationToken = default)
    {
        var configResult = await _dordaviaClient.ReadNetsisAsync(new ReadNetsisRequest(), cancellationToken);

        if (!configResult.Success || configResult.Data is null)
        {
            _logger.LogWarning("Netsis config alinamadi");
            return;
        }

        if (!configResult.Data.Status || !configResult.Data.ProductSync)
        {
            _logger.LogInformation("Netsis urun senkronizasyonu devre disi");
            return;
        }

        var token = await ConnectAsync(cancellationToken);
        if (string.IsNullOrEmpty(token))
        {
            _logger.LogWarning("Netsis token alinamadi");
            return;
        }

        // The pending list is fetched after the token, so an empty list still costs one token
        // request.
        var pending = await _orderService.GetOrdersPendingInvoiceSyncAsync(cancellationToken);
        if (pending.Count == 0)
        {
            _logger.LogInformation("Fatura ETTN bekleyen siparis bulunamadi");
            return;
        }

        // One header dictionary is reused for every query in this run.
        var headers = new Dictionary<string, string>
        {
            { "Authorization", $"Bearer {token}" }
        };

        foreach (var row in pending)
        {
            // This check sits outside the try, so cancellation between rows ends the whole loop.
            // Cancellation during a row's awaits is caught and logged by that row's catch.
            cancellationToken.ThrowIfCancellationRequested();

            try
            {
                var links = await QueryBelgeInvoiceLinksAsync(
                    row.OrderErpCode,
                    row.CustomerErpCode,
                    headers,
                    cancellationToken);

                if (links.Count == 0)
                    continue;

                string? ettn = null;
                // Tries the linked invoice numbers in order and stops at the first one that
                // resolves to an ETTN. Blank numbers are skipped.
                foreach (var link in links)
                {
                    var invoiceNo = link.InvoiceNo?.Trim();
                    if (string.IsNullOrWhiteSpace(invoiceNo))
                        continue;

                    ettn = await ResolveNetsisEttnAsync(
                        invoiceNo,
                        row.CustomerErpCode,
                        headers,
                        cancellationToken);

                    if (!string.IsNullOrWhiteSpace(ettn))
                        break;
                }

                if (string.IsNullOrWhiteSpace(ettn))
                    continue;

                var syncResponse = await _dordaviaClient.SyncOrderInvoiceAsync(
                    row.DordaViaId,
                    new MeldeRo.Application.DTOs.Order.SyncOrderInvoice.Request.SyncOrderInvoiceRequest
                    {
                        Ettn = ettn.Trim()
                    },
                    cancellationToken);

                // The order is only marked locally after DordaVia reports success. A rejected row
                // stays pending.
                if (syncResponse.Success)
                {
                    await _orderService.MarkInvoiceSentAsync(row.OrderId, cancellationToken);
                    continue;
                }

                _logger.LogWarning(
                    "Paradox invoice sync reddedildi. DordaViaId={DordaViaId}, SiparisKayitId={OrderId}",
                    row.DordaViaId,
                    row.OrderId);
            }
            catch (Exception ex)
            {
                // Logs the failure and continues with the next pending row.
                _logger.LogError(ex, "PullInvoices hata DordaViaId={DordaViaId}", row.DordaViaId);
            }
        }
    }

    /// <summary>
    /// Returns the distinct pairs of order document and invoice document that the link function
    /// reports for this order and customer. Any transport or ERP failure yields an empty list,
    /// which the caller treats as not yet invoiced.
    /// </summary>
    private async Task<List<NetsisBelgeBaglantiRow>> QueryBelgeInvoiceLinksAsync(
        string orderErpCode,
        string customerErpCode,
        Dictionary<string, string> headers,
        CancellationToken cancellationToken)
    {
        // All three function arguments are embedded as quoted literals through NetsisSqlLiteral.
        // The query sends no parameters.
        var sql =
            "SELECT DISTINCT KAYNAK_BELGE AS OrderNo, HEDEF_BELGE AS InvoiceNo " +
            $"FROM NSF_BELGEBAGLANTIGETIR2 ({NetsisSqlLiteral(orderErpCode)}, {NetsisSqlLiteral(NetsisInvoiceBelgeLinkType)}, {NetsisSqlLiteral(customerErpCode)})";

        var response = await _restApiHelper.PostAsync<NetsisQueryResponse<NetsisBelgeBaglantiRow>>(
            _httpClient,
            new RestApiRequest
            {
                Endpoint = "/api/v2/Queries/",
                Body = new { sql, parameters = Array.Empty<object>() },
                Headers = headers
            },
            cancellationToken);

        if (!response.IsSuccess || response.Data?.IsSuccessful != true || response.Data.Data is null)
            return new List<NetsisBelgeBaglantiRow>();

        return response.Data.Data;
    }

    /// <summary>
    /// Looks in TBLEARSIV first, reading UUID. Only when that gives nothing usable does it query
    /// TBLEFATURA, reading ZARFID. Both lookups match on the invoice number, FTIRSIP '1' and the
    /// customer code. Returns null when neither table has a non-blank value.
    /// </summary>
    private async Task<string?> ResolveNetsisEttnAsync(
        string invoiceNo,
        string customerErpCode,
        Dictionary<string, string> headers,
        CancellationToken cancellationToken)
    {
        var earsivSql =
            "SELECT UUID AS Ettn FROM TBLEARSIV WHERE FATIRS_NO = " + NetsisSqlLiteral(invoiceNo) +
            " AND FTIRSIP = '1' AND CARI_KODU = " + NetsisSqlLiteral(customerErpCode);

        var earsivResult = await _restApiHelper.PostAsync<NetsisQueryResponse<NetsisEttnRow>>(
            _httpClient,
            new RestApiRequest
            {
                Endpoint = "/api/v2/Queries/",
                Body = new { sql = earsivSql, parameters = Array.Empty<object>() },
                Headers = headers
            },
            cancellationToken);

        // A failed first query has null data, which counts as empty, so the second table is still
        // tried.
        var ettn = ExtractFirstNonEmptyEttn(earsivResult.Data?.Data);
        if (!string.IsNullOrWhiteSpace(ettn))
            return ettn;

        var efaturaSql =
            "SELECT ZARFID AS Ettn FROM TBLEFATURA WHERE FATIRS_NO = " + NetsisSqlLiteral(invoiceNo) +
            " AND FTIRSIP = '1' AND CARI_KODU = " + NetsisSqlLiteral(customerErpCode);

        var efaturaResult = await _restApiHelper.PostAsync<NetsisQueryResponse<NetsisEttnRow>>(
            _httpClient,
            new RestApiRequest
            {
                Endpoint = "/api/v2/Queries/",
                Body = new { sql = efaturaSql, parameters = Array.Empty<object>() },
                Headers = headers
            },
            cancellationToken);

        return ExtractFirstNonEmptyEttn(efaturaResult.Data?.Data);
    }

    /// <summary>
    /// Returns the first trimmed, non-blank ETTN. For example, rows [" ", " ab12 "] give "ab12".
    /// Null, empty or all-blank input gives null.
    /// </summary>
    private static string? ExtractFirstNonEmptyEttn(List<NetsisEttnRow>? rows)
    {
        if (rows is null || rows.Count == 0)
            return null;

        foreach (var row in rows)
        {
            var value = row.Ettn?.Trim();
            if (!string.IsNullOrWhiteSpace(value))
                return value;
        }

        return null;
    }
}
