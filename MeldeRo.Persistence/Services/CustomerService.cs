/*
 * Writes an ERP code onto an existing customer and commits it through the unit of work.
 */
using MeldeRo.Application.Abstractions.Services;
using MeldeRo.Application.Repositories;
using MeldeRo.Application.Repositories.Customer;
using MeldeRo.Domain.Entities;
using System;
using System.Threading.Tasks;

namespace MeldeRo.Persistence.Services
{
    public class CustomerService : ICustomerService
    {
        private readonly ICustomerReadRepository _customerReadRepository;
        private readonly ICustomerWriteRepository _customerWriteRepository;
        private readonly IUnitOfWork _unitOfWork;

        public CustomerService(ICustomerReadRepository customerReadRepository, ICustomerWriteRepository customerWriteRepository, IUnitOfWork unitOfWork)
        {
            _customerReadRepository = customerReadRepository;
            _customerWriteRepository = customerWriteRepository;
            _unitOfWork = unitOfWork;
        }

        /// <summary>
        /// Returns quietly when no customer has this id. There is no try/catch here, so read and
        /// save errors reach the caller instead of being logged and swallowed.
        /// </summary>
        public async Task UpdateSyncStatusAsync(int customerId, string erpCode, CancellationToken cancellationToken = default)
        {
            var customer = await _customerReadRepository.GetByIdAsync(customerId, true);

            if (customer == null)
                return;

            // Any earlier ErpCode is overwritten, and a null erpCode is stored as given.
            customer.ErpCode = erpCode;
            _customerWriteRepository.Update(customer);
            await _unitOfWork.SaveAsync();
        }
    }
}
