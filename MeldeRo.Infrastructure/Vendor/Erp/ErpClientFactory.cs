/*
 * Picks one ERP client by name from the injected set of clients, and throws when no client
 * matches.
 */
using MeldeRo.Application.Abstractions.Vendor.Erp;
using MeldeRo.Domain.Entities;

namespace MeldeRo.Infrastructure.Vendor.Erp
{
    public class ErpClientFactory : IErpClientFactory
    {
        private readonly IEnumerable<IErpClient> _clients;

        public ErpClientFactory(IEnumerable<IErpClient> clients)
        {
            _clients = clients;
        }

        public IErpClient Create(string integrationName)
        {
            // Names are compared with case-sensitive string equality; if several clients share a
            // name, the first in enumeration order wins.
            return _clients.FirstOrDefault(c => c.Name == integrationName)
                   ?? throw new NotSupportedException("ERP desteklenmiyor: " + integrationName);
        }
    }
}
