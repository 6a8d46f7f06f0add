namespace ObsaTra.Models
{
    /// <summary>
    /// A reply of the web API, as LicenseClient reads it back or builds it for a failed request.
    /// Callers retry on the fallback server when the title contains "Error", and treat a title
    /// containing "SUCCESS" as success.
    /// </summary>
    public class Response<T>
    {
        public Response(T data, string title, string msg)
        {
            this.data = data;
            this.title = title;
            this.msg = msg;
        }

        public T data { get; set; }
        public string title { get; set; }
        public string msg { get; set; }
        public LicenseInfo LicenseInfo { get; set; }
    }

    /// <summary>
    /// The licence part of a reply; for an update check ProdId carries the newest revision.
    /// </summary>
    public class LicenseInfo
    {
        public int ProdId { get; set; }
        public string Remarks { get; set; }
        public string LicenseStatus { get; set; }
        public bool Registered { get; set; }
        public string AppVariant { get; set; }
        public string KeyId { get; set; }
        public string UpdateMsg { get; set; }
        public string CustomMsg { get; set; }
    }

    /// <summary>
    /// The request of login, licence check, sign-up and registration.
    /// </summary>
    public class Json
    {
        public string UserName { get; set; }
        public string Email { get; set; }
        public string Password { get; set; }
        public string LicenseKey { get; set; }
        public int AppId { get; set; }
        public string AppCode { get; set; }
        public string AppName { get; set; }
        public string MachineId { get; set; }
        public int AppRelease { get; set; }
    }

    /// <summary>
    /// The request of the update check.
    /// </summary>
    public class AppJson
    {
        public string AppCode { get; set; }
        public int AppBuild { get; set; }
        public int AppRevision { get; set; }
    }

    /// <summary>
    /// The request of the contact dialog; FeedType is "Issue", "Feature" or "Enquiry".
    /// </summary>
    public class FeedJson
    {
        public string AppCode { get; set; }
        public string Name { get; set; }
        public string Email { get; set; }
        public string FeedType { get; set; }
        public string Message { get; set; }
    }
}
