/*
 * Implements IStorage over a private SharedPreferences file named after the package plus a data
 * format suffix. Reads of absent keys return an empty string, 0 or false.
 */
using Android.Content;
using TorsaRex.Commons;

namespace Com.TorsaRex.Android.Utils
{
    public class StorageInterface : IStorage
    {
        private ISharedPreferences sharedPrefs;

        public StorageInterface(Context context)
        {
            // Changing this name starts from an empty store, since data saved under another name
            // is not read.
            sharedPrefs = context.GetSharedPreferences(context.PackageName + "-DataFormatVersion-2", FileCreationMode.Private);
        }

        public string GetString(string key)
        {
            return sharedPrefs.GetString(key, string.Empty);
        }

        public void PutString(string key, string value)
        {
            // Apply updates the in-memory values at once and writes to disk in the background.
            sharedPrefs.Edit().PutString(key, value).Apply();
        }

        public int GetInt(string key)
        {
            return sharedPrefs.GetInt(key, 0);
        }

        public void PutInt(string key, int value)
        {
            sharedPrefs.Edit().PutInt(key, value).Apply();
        }

        public long GetLong(string key)
        {
            return sharedPrefs.GetLong(key, 0);
        }

        public void PutLong(string key, long value)
        {
            sharedPrefs.Edit().PutLong(key, value).Apply();
        }

        public bool GetBoolean(string key)
        {
            return sharedPrefs.GetBoolean(key, false);
        }

        public void PutBoolean(string key, bool value)
        {
            sharedPrefs.Edit().PutBoolean(key, value).Apply();
        }

        public double GetDouble(string key)
        {
            return sharedPrefs.GetFloat(key, 0);
        }

        public void PutDouble(string key, double value)
        {
            // Doubles are stored as float, so only about seven significant digits survive: 0.1
            // reads back as 0.100000001490116.
            sharedPrefs.Edit().PutFloat(key, (float)value).Apply();
        }
    }
}
