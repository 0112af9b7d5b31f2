namespace TorsaRex.Commons
{
    /// <summary>
    /// Key/value backend that Storage persists through; getters give a default for a missing key.
    /// </summary>
    public interface IStorage
    {
        string GetString(string key);
        void PutString(string key, string value);
        int GetInt(string key);
        void PutInt(string key, int value);
        long GetLong(string key);
        void PutLong(string key, long value);
        bool GetBoolean(string key);
        void PutBoolean(string key, bool value);
        double GetDouble(string key);
        void PutDouble(string key, double value);
    }
}
