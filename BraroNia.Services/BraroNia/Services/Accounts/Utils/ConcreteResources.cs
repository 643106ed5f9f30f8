/*
 * Loads a Unity Resources asset by path and casts it to T, giving null when the asset is missing
 * or of another type.
 */
using UnityEngine.Scripting;

namespace BraroNia.Services.Accounts.Utils
{
    public class ConcreteResources : IResources
    {
        public T Load<T>(string resPath) where T : class
        {
            return UnityEngine.Resources.Load(resPath) as T;
        }
    }
}
