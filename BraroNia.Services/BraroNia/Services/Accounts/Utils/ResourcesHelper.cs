/*
 * Singleton that forwards Load to an IResources given through Inject, such as ConcreteResources;
 * Inject must run before the first Load.
 */
using BraroNia.Services.Core.Libs;
using UnityEngine.Scripting;

namespace BraroNia.Services.Accounts.Utils
{
    [Preserve]
    public class ResourcesHelper : Singleton<ResourcesHelper>, IResources, Inject<IResources>
    {
        private IResources _resources;

        public T Load<T>(string resPath) where T : class
        {
            // Until Inject runs, _resources is null and this call throws.
            return _resources.Load<T>(resPath);
        }

        /// <summary>
        /// 防止裁剪
        /// </summary>
        [Preserve]
        private ResourcesHelper()
        {
        }

        public void Inject(IResources t)
        {
            _resources = t;
        }
    }
}
