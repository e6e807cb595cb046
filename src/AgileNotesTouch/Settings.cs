using Microsoft.Win32;

namespace AgileNotesTouch
{
	/// <summary>
	/// Settings kept between runs, as strings under HKEY_CURRENT_USER\Software\AgileNotesTouch.
	/// </summary>
	public class Settings
	{
		private const string keyName = @"Software\AgileNotesTouch";

		/// <summary>
		/// Returns defaultValue when the setting has never been stored.
		/// </summary>
		public string GetSetting(string name, string defaultValue)
		{
			RegistryKey key = Registry.CurrentUser.OpenSubKey(keyName);
			if (key == null)
				return defaultValue;
			string value = (string) key.GetValue(name, defaultValue);
			key.Close();
			return value;
		}

		public void PutSetting(string name, string value)
		{
			RegistryKey key = Registry.CurrentUser.CreateSubKey(keyName);
			key.SetValue(name, value);
			key.Close();
		}
	}
}
