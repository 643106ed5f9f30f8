namespace BraroNia.Services.Core.Libs
{
    /// <summary>
    /// A helper that is set up once with its agents; force replaces agents already set.
    /// </summary>
    public interface InitEx<T, U>
    {
        bool IsInit { get; set; }
        void Init(T t, U u, bool force = false);
    }

    /// <summary>
    /// A helper that forwards to one injected implementation.
    /// </summary>
    public interface Inject<T>
    {
        void Inject(T t);
    }

    /// <summary>
    /// Key/value storage for small values.
    /// </summary>
    public interface IDataAgent
    {
        float GetFloat(string key, float default_value);
        T GetObject<T>(string key);
        void SetObject<T>(string key, T t);
        void DeleteKey(string key);
        int GetInt(string key, int default_value);
        string GetString(string key, string default_value);
        bool HasKey(string key);
        void SetFloat(string key, float value);
        void SetInt(string key, int value);
        void SetString(string key, string value);
        void Save();
        void DeleteData();
    }

    /// <summary>
    /// File storage; a relative path lies under InternalPersistentPath.
    /// </summary>
    public interface IFileAgent
    {
        string InternalPersistentPath { get; }
        void WriteFile(string path, string contents);
        string ReadFile(string path);
        void WriteByte(string path, byte[] contents);
        byte[] ReadByte(string path);
        void WriteObject<T>(object obj, string path);
        T ReadObject<T>(string path);
        bool Exists(string path);
        void DeleteFile(string path);
    }

    public interface ILogAgent
    {
        void Log(string message);
        void LogWarning(string message);
        void LogError(string message);
    }

    public interface IJsonAgent
    {
        T ParseJson<T>(string json);
        string ToJson<T>(T obj);
    }
}
