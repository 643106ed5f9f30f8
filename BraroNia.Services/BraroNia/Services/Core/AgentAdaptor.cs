/*
 * Wraps the shared AgentHub and exposes a cold observable that reports when the hub has finished
 * initializing. EnsureInitialized checks the hub's Inited flag once per subscription and
 * resubscribes every 500 ms while it is false. A final failure becomes a single false value rather
 * than an error. The hub reference is read once, at construction.
 */
using System;
using CoreKit.Agent;
using UniRx;
using UnityEngine;

namespace BraroNia.Services.Core
{
    public class AgentAdaptor
    {
        public AgentHub AgentHub;

        public AgentAdaptor()
        {
            // Read once here; later changes to AgentHub.Instance are not seen unless this public
            // field is reassigned.
            AgentHub = AgentHub.Instance;
        }

        public void Login()
        {
            Debug.Log("Login");
        }

        public IObservable<bool> EnsureInitialized()
        {
            // Emits true and completes when a check finds the hub ready. Once the retry count of
            // 30 is used up (about 15 seconds), or on any other exception, it logs and emits
            // false, so subscribers never get OnError.
            return WaitForAgentHubInitialized()
                .OnErrorRetry<bool, EnsureAgentHubInitializedRetryException>(
                    onError: ex =>
                    {
                        Debug.Log("retrying... " + ex.Message);
                    },
                    retryCount: 30,
                    delay: TimeSpan.FromMilliseconds(500)
                )
                .Catch((Exception e) =>
                {
                    Debug.LogException(e);
                    return Observable.Return<bool>(false);
                });

            IObservable<bool> WaitForAgentHubInitialized()
            {
                return Observable.Create<bool>(observer =>
                {
                    Debug.Log("Called and retrying... " + AgentHub.Inited);

                    if (!AgentHub.Inited)
                    {
                        Debug.LogError("agentHub not ready... " + AgentHub.Inited);
                        // Only this exception type is retried; any other exception skips the
                        // retries and reaches Catch directly.
                        observer.OnError(new EnsureAgentHubInitializedRetryException());
                    }
                    else
                    {
                        observer.OnNext(AgentHub.Inited);
                        observer.OnCompleted();
                    }

                    return Disposable.Empty;
                });
            }
        }

        class EnsureAgentHubInitializedRetryException : Exception
        {
            public EnsureAgentHubInitializedRetryException() : base(nameof(EnsureAgentHubInitializedRetryException))
            {
            }
        }
    }
}
