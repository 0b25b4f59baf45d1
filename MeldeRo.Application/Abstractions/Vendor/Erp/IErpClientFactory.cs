/*
 * Returns the IErpClient for an integration name; unknown names are implementation-defined.
 */
namespace MeldeRo.Application.Abstractions.Vendor.Erp;

public interface IErpClientFactory
{
    IErpClient Create(string integrationName);
}
