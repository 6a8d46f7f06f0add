using System;
using System.Threading.Tasks;
using ObsaTra.Models;
using ObsaTra.Properties;

namespace ObsaTra.Dialogs
{
    /// <summary>
    /// The requests the dialogs send through LicenseClient.
    /// </summary>
    internal static class ApiRequest
    {
        /// <summary>
        /// Asks ApiServer first and tries ApiFallServer once if the first title contains "Error",
        /// as AppVerification does; the fallback result is used as it stands.
        /// </summary>
        internal static async Task<Response<object>> Send(Func<string, Task<Response<object>>> post)
        {
            Response<object> resp = await post(Settings.Default.ApiServer);
            if (resp.title.Contains("Error"))
            {
                resp = await post(Settings.Default.ApiFallServer);
            }
            return resp;
        }

        /// <summary>
        /// A request that names this app and machine, as AppVerification builds it.
        /// </summary>
        internal static Json NewJson(string email, string password)
        {
            string uId = Settings.Default.MachineId;
            if (string.IsNullOrEmpty(uId))
            {
                uId = HardwareInfo.GenerateUID(AppsVariables.App_Code);
            }
            return new Json()
            {
                Email = email,
                Password = password,
                AppId = AppsVariables.App_Id,
                AppCode = AppsVariables.App_Code,
                AppName = AppsVariables.App_Name,
                MachineId = uId,
                AppRelease = AppsVariables.App_Revision
            };
        }
    }
}
