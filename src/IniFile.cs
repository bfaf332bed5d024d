/*
 * Reads integer and string values from one INI file through the Windows private-profile functions,
 * with the file path fixed when the object is built.
 */
using System.Runtime.InteropServices;
using System.Text;

namespace DLATest
{
    public class IniFile
    {
        private readonly string _iniFileName;

        public IniFile(string iniFileName) // Constructor
        {
            _iniFileName = iniFileName;
        }

        [DllImport("kernel32.dll", EntryPoint = "GetPrivateProfileInt")]
        private static extern int GetPrivateProfileInt(string sectionName, string keyName, int defaultVal, string fileName);

        public int IniReadIntegerValue(string section, string key, int defaultValue)
        {
            // The API returns defaultValue when the section or key is missing.
            return GetPrivateProfileInt(section, key, defaultValue, _iniFileName);
        }

        [DllImport("kernel32.dll", EntryPoint = "GetPrivateProfileString")]
        private static extern int GetPrivateProfileString(string sectionName, string keyName, string defaultVal, StringBuilder returnedString, int nSize, string fileName);

        public string IniReadStringValue(string section, string key, string defaultValue)
        {
            int bufferSize = 256;
            StringBuilder returnedString = new StringBuilder(bufferSize);
            int length = GetPrivateProfileString(section, key, defaultValue, returnedString, bufferSize, _iniFileName);

            // GetPrivateProfileString returns the characters copied without the terminator, and a
            // cut-off value returns size minus one, so the buffer doubles from 256 to 512, 1024
            // and so on until the value fits.
            while (length + 1 == bufferSize)
            {
                bufferSize = bufferSize * 2;
                returnedString = new StringBuilder(bufferSize);
                length = GetPrivateProfileString(section, key, defaultValue, returnedString, bufferSize, _iniFileName);
            }

            return returnedString.ToString();
        }
    }
}
