/*
 * Provides one process-wide facade for key-value data and file access that forwards every call to
 * two agents supplied from outside. Init must run before any other member, because the agents
 * start out null and each method dereferences them directly. After the first Init, further calls
 * are refused with a logged error unless force is true, so earlier agents and their state are not
 * silently replaced.
 */
namespace BraroNia.Services.Core.Libs
{
    using UnityEngine.Scripting;

    /// <summary>
    /// Singleton creates it through the private constructor, so Instance is the only way to obtain
    /// it.
    /// </summary>
    [Preserve]
    public class DataHelper : Singleton<DataHelper>, InitEx<IDataAgent, IFileAgent>, IDataAgent, IFileAgent
    {
        //定义数据代理对象
        private IDataAgent dataAgent;
        /// <summary>
        /// Both agent fields stay null until Init; the data agent handles keyed values, the file
        /// agent handles paths and file contents.
        /// </summary>
        private IFileAgent fileAgent;

        [Preserve]
        private DataHelper()
        {
        }

        /// <summary>
        /// The setter is public, so setting this back to false lets the next Init replace the
        /// agents without force.
        /// </summary>
        public bool IsInit { get; set; }

        /// <summary>
        /// 初始化DataHelper，设置外部数据代理
        /// </summary>
        public void Init(IDataAgent t, IFileAgent u,bool force = false)
        {
            //防止外部重复设置初始化,以免将之前的数据处理丢弃
            if (!IsInit || force)
            {
                // Both agents are replaced together; there is no way to change only one of them.
                this.dataAgent = t;
                this.fileAgent = u;
                this.IsInit = true;
            }
            else
            {
                Singleton<LogHelper>.Instance.LogError(
                    "请勿重复设置数据代理，如果需要重置代理，请将force参数改为true强制设置，重复设置数据代理可能造成当前数据状态丢失");
            }
        }


        /// <summary>
        /// Read from the file agent on every access, so it follows whichever agent Init last set.
        /// </summary>
        public string InternalPersistentPath => fileAgent.InternalPersistentPath;
        public float GetFloat(string key, float default_value)
        {
            return dataAgent.GetFloat(key, default_value);
        }

        public T GetObject<T>(string key)
        {
            return dataAgent.GetObject<T>(key);
        }

        public void SetObject<T>(string key, T t)
        {
            dataAgent.SetObject<T>(key,t);
        }

        public void DeleteKey(string key)
        {
            dataAgent.DeleteKey(key);
        }

        public int GetInt(string key, int default_value)
        {
            return dataAgent.GetInt(key, default_value);
        }

        public string GetString(string key, string default_value)
        {
            return dataAgent.GetString(key, default_value);
        }

        public bool HasKey(string key)
        {
            return dataAgent.HasKey(key);
        }

        public void SetFloat(string key, float value)
        {
            dataAgent.SetFloat(key, value);
        }

        public void SetInt(string key, int value)
        {
            dataAgent.SetInt(key, value);
        }

        public void SetString(string key, string value)
        {
            dataAgent.SetString(key, value);
        }

        public void Save()
        {
            dataAgent.Save();
        }

        public void DeleteData()
        {
            dataAgent.DeleteData();
        }

        public void WriteFile(string path, string contents)
        {
            fileAgent.WriteFile(path, contents);
        }

        public string ReadFile(string path)
        {
            return fileAgent.ReadFile(path);
        }

        public void WriteByte(string path, byte[] contents)
        {
            fileAgent.WriteByte(path, contents);
        }

        public byte[] ReadByte(string path)
        {
            return fileAgent.ReadByte(path);
        }

        /// <summary>
        /// The type argument is passed through to the file agent unchanged; obj itself is untyped
        /// here.
        /// </summary>
        public void WriteObject<T>(object obj, string path)
        {
            fileAgent.WriteObject<T>(obj, path);
        }

        public T ReadObject<T>(string path)
        {
            return fileAgent.ReadObject<T>(path);
        }

        public bool Exists(string path)
        {
            return fileAgent.Exists(path);
        }

        public void DeleteFile(string path)
        {
            fileAgent.DeleteFile(path);
        }
    }
}
