/*
 * Gives the SDK one JSON entry point: the JsonHelper singleton passes parsing and serializing to
 * whichever IJsonAgent was injected. NewtonsoftJson is such an agent and uses Json.NET's default
 * settings.
 */
using Newtonsoft.Json;
using UnityEngine.Scripting;

namespace BraroNia.Services.Core.Libs
{
    /// <summary>
    /// The SDK's JSON, forwarded to the injected agent.
    /// </summary>
    [Preserve]
    public class JsonHelper : Singleton<JsonHelper>, Inject<IJsonAgent>
    {
        private IJsonAgent jsonAgent;

        [Preserve]
        private JsonHelper()
        {
        }

        /// <summary>
        /// Must run before ParseJson or ToJson; until then the agent is null and both calls throw
        /// NullReferenceException.
        /// </summary>
        public void Inject(IJsonAgent t)
        {
            jsonAgent = t;
        }

        public T ParseJson<T>(string json) => jsonAgent.ParseJson<T>(json);

        public string ToJson<T>(T obj) => jsonAgent.ToJson(obj);
    }

    public class NewtonsoftJson : IJsonAgent
    {
        public T ParseJson<T>(string json) => JsonConvert.DeserializeObject<T>(json);

        public string ToJson<T>(T obj) => JsonConvert.SerializeObject(obj);
    }
}
