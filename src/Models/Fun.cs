using System;
using System.Management;
using System.Net.NetworkInformation;
using System.Security.Cryptography;
using System.Text;
using System.Windows;
using System.Windows.Media.Imaging;

namespace ObsaTra.Models
{
    public static class Fun
    {
        /// <summary>
        /// A message box owned by the main window; any command other than "OK" makes it a yes/no
        /// question, and ShowDialog returns the answer.
        /// </summary>
        public static AlertDialog Alert(string title, string msg, string command)
        {
            return new AlertDialog(title, msg, command) { Owner = Application.Current.MainWindow };
        }

        /// <summary>
        /// The same, with the image of that name in Assets/Default as the dialog's icon.
        /// </summary>
        public static AlertDialog Alert(string title, string msg, string command, string icon)
        {
            AlertDialog alert = Alert(title, msg, command);
            alert.Icon = BitmapFrame.Create(new Uri("pack://application:,,,/Assets/Default/" + icon));
            return alert;
        }

        public static bool CheckInternetAvailability()
        {
            return NetworkInterface.GetIsNetworkAvailable();
        }
    }

    public static class HardwareInfo
    {
        /// <summary>
        /// A stable id of this machine for the licence request: the processor id and the serial
        /// numbers of the board and the BIOS, with the app code, hashed. A part that WMI cannot
        /// read counts as empty.
        /// </summary>
        public static string GenerateUID(string appCode)
        {
            string hardware = Query("Win32_Processor", "ProcessorId") + "|" + Query("Win32_BaseBoard", "SerialNumber") + "|" + Query("Win32_BIOS", "SerialNumber");
            using (SHA256 sha = SHA256.Create())
            {
                byte[] hash = sha.ComputeHash(Encoding.UTF8.GetBytes(hardware + "|" + appCode));
                return BitConverter.ToString(hash, 0, 16).Replace("-", "");
            }
        }

        private static string Query(string wmiClass, string property)
        {
            try
            {
                using (ManagementObjectSearcher searcher = new ManagementObjectSearcher("SELECT " + property + " FROM " + wmiClass))
                {
                    foreach (ManagementBaseObject item in searcher.Get())
                    {
                        if (item[property] != null)
                        {
                            return item[property].ToString().Trim();
                        }
                    }
                }
            }
            catch (Exception)
            {
            }
            return "";
        }
    }
}
