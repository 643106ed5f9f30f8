/*
 * Data types for exchanging a gift code: a GiftInfo with Guid and payload on success, otherwise an
 * error with message and status code.
 */
namespace BraroNia.Services.Core
{
    using System;

    public class GiftInfo
    {
        public Guid Guid;
        public string PayLoad;
    }
    
    public class ExchangeGiftCodeError
    {
        public string Message;
        public int StatusCode;
    }
    
    public class ExchangeGiftCodeResult : Result<GiftInfo, ExchangeGiftCodeError>
    {
    }
}
