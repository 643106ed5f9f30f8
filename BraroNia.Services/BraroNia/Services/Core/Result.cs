/*
 * Holds either data or an error, with a private success flag that only Ok, Err and Map set, so a
 * Result built any other way reports not ok. Unwrap throws on error, UnwrapOr substitutes a
 * default, and Map transforms the data while passing an error through unchanged.
 */
using System;

namespace BraroNia.Services.Core
{
    public class Result<T, TE> : IResult<T, TE>
    {
        private bool _ok { get; set; }
        public TE Error { get; set; }
        public T Data { get; set; }

        public bool IsOk()
        {
            return _ok;
        }

        public T UnwrapOr(T defaultValue)
        {
            if (IsOk())
            {
                return Data;
            }

            return defaultValue;
        }

        public T Unwrap()
        {
            if (IsOk())
            {
                return Data;
            }
            else
            {
                // The exception message is the error's ToString, and the error itself is kept on
                // the exception's Error property.
                throw new ResultException(this.Error);
            }
        }
        
        public IResult<TR, TE> Map<TR>(Func<T, TR> func)
        {
            // func is not called for an error; the new result carries the same error object.
            if (!IsOk())
            {
                return new Result<TR, TE>()
                {
                    _ok = false,
                    Error = this.Error
                };
            }

            return new Result<TR, TE>()
            {
                _ok = true,
                Data = func(this.Data)
            };
        }

        public static IResult<T, TE> Err(TE error)
        {
            return new Result<T, TE>()
            {
                _ok = false,
                Error = error,
            };
        }

        public static IResult<T, TE> Ok(T data)
        {
            return new Result<T, TE>()
            {
                _ok = true,
                Data = data,
            };
        }

        public class ResultException : Exception
        {
            public TE Error { get; set; }

            public ResultException(TE error) : base(error.ToString())
            {
                Error = error;
            }
        }
    }
}
