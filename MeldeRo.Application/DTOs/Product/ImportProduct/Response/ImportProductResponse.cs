/*
 * The response is itself a list of ReadProductResponse, usable wherever such a list is expected.
 */
using MeldeRo.Application.DTOs.Product.ReadProduct.Response;
using System.Collections.Generic;

namespace MeldeRo.Application.DTOs.Product.ImportProduct.Response;
public class ImportProductResponse : List<ReadProductResponse>
{
}
