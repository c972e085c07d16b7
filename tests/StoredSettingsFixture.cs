using System.Collections.Generic;
using System.Windows.Forms;
using Microsoft.Win32;
using NUnit.Framework;

namespace VelneLio.WindowsClient.Tests
{
    /// <summary>
    /// Each test starts with nothing stored in the application's registry key, and the values
    /// that were stored there before are put back after it.
    /// </summary>
    public abstract class StoredSettingsFixture
    {
        private readonly Dictionary<string, object> storedValues = new Dictionary<string, object>();

        [SetUp]
        public void ClearStoredSettings()
        {
            RegistryKey key = Application.UserAppDataRegistry;
            storedValues.Clear();
            foreach (string name in key.GetValueNames())
            {
                storedValues[name] = key.GetValue(name);
                key.DeleteValue(name);
            }
        }

        [TearDown]
        public void RestoreStoredSettings()
        {
            RegistryKey key = Application.UserAppDataRegistry;
            foreach (string name in key.GetValueNames())
                key.DeleteValue(name);
            foreach (KeyValuePair<string, object> value in storedValues)
                key.SetValue(value.Key, value.Value);
            key.Flush();
        }
    }
}
