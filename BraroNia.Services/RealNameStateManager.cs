/*
 * Holds a single shared purchase-check function that callers use to ask whether a purchase of a
 * given price may proceed. SetCanPurchaseFunc should run before CanPurchase, or the check falls
 * back to an immediate success with StatusCode -1.
 */
using System;
using BraroNia.Services.Core;
using UniRx;
using UnityEngine;

public class CheckCanPurchase : Result<CanPurchaseResult, CanPurchaseError>
{
}

public class CanPurchaseResult
{
    public int StatusCode;
    public double RemainingAmount;
}

public class CanPurchaseError
{
    public int StatusCode;
    public string RawMessage;
    public string LocalizationMessage;
}

public class RealNameStateManager
{
    public static RealNameStateManager Instance => _instance.Value;
    /// <summary>
    /// Thread-safe lazy creation: the one instance is built on first access to Instance.
    /// </summary>
    private static Lazy<RealNameStateManager> _instance = new Lazy<RealNameStateManager>(() => new RealNameStateManager(), true);
    
    private Func<double, IObservable<IResult<CanPurchaseResult, CanPurchaseError>>> _canPurchaseFunc;
    
    private RealNameStateManager()
    {
    }

    public void SetCanPurchaseFunc(Func<double, IObservable<IResult<CanPurchaseResult, CanPurchaseError>>> canPurchaseFunc)
    {
        // Replaces any earlier function; passing null brings back the fallback in CanPurchase.
        this._canPurchaseFunc = canPurchaseFunc;
    }

    public IObservable<IResult<CanPurchaseResult, CanPurchaseError>> CanPurchase(double price)
    {
        if (_canPurchaseFunc == null)
        {
            Debug.Log("This channel has not found any anti-addiction library implementation. If you confirm that this channel wants to completely remove the anti-addiction logic, please ignore this log.");
            // Emits one Ok result and completes, so subscribers are not left waiting.
            return Observable.Return<IResult<CanPurchaseResult, CanPurchaseError>>(Result<CanPurchaseResult, CanPurchaseError>.Ok(new CanPurchaseResult()
            {
                StatusCode = -1
            }));
        }

        return _canPurchaseFunc(price);
    }
}
