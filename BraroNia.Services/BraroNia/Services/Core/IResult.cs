using System;

namespace BraroNia.Services.Core
{
    /// <summary>
    /// The outcome of an operation: either data (IsOk) or an error.
    /// </summary>
    public interface IResult<T, TE>
    {
        TE Error { get; }
        T Data { get; }
        bool IsOk();
        T Unwrap();
        T UnwrapOr(T defaultValue);
        IResult<TR, TE> Map<TR>(Func<T, TR> func);
    }
}
