using System;

namespace BraroNia.Services.Accounts
{
    /// <summary>
    /// A failure in an account call chain, logged with the value it concerns (e.g. the base URL
    /// of the service that failed).
    /// </summary>
    public class AccountChainException<T> : Exception
    {
        public AccountChainException(T payload) : base($"Account call chain failed: {payload}")
        {
        }
    }
}
