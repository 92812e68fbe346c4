/*
 * Defines the JSON contracts for replies from the statistics server and the static client that
 * posts form-encoded requests to it. Each request method posts to the configured server address
 * with a method query parameter and deserializes a reply longer than one character into
 * ConnectResult<T>. An empty reply, a one-character reply, a network failure or a bad JSON reply
 * all become the same error result with code -1, so these methods do not throw to callers.
 * GetMacAddress reads the machine's MAC address through WMI.
 */
using FENLAVIA.Extensions;
using FENLAVIA.Extensions.System;
using System;
using System.IO;
using System.Management;
using System.Net;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Json;
using System.Threading.Tasks;

namespace ModConflictDetector.Network
{
    /// <summary>
    /// Reply to an error report, carrying the identifier the server assigned to it.
    /// </summary>
    [DataContract]

    public class ErrorReportResult
    {
        [DataMember]
        public int IDReport { get; set; }
    }

    /// <summary>
    /// Reply to an update check: whether a newer version exists, plus its version string, info text
    /// and URL.
    /// </summary>
    [DataContract]

    public class UpdateResult
    {
        [DataMember]
        public bool IsNewVersion { get; set; }
        [DataMember]
        public string Version { get; set; }
        [DataMember]
        public string Info { get; set; }
        [DataMember]
        public string URL { get; set; }
    }

    /// <summary>
    /// Reply to authorization, echoing the user's registration data along with the connection count
    /// and the first and last connection dates as strings.
    /// </summary>
    [DataContract]
    public class AuthorizeResult
    {
        [DataMember]
        public int IDUser { get; set; }

        [DataMember]
        public string IDMAC { get; set; }

        [DataMember]
        public string OSVersion { get; set; }

        [DataMember]
        public string SWVersion { get; set; }

        [DataMember]
        public string OSLanguage { get; set; }
        [DataMember]
        public string SWLanguage { get; set; }

        [DataMember]
        public string IPAddress { get; set; }
        [DataMember]
        public int NumberConnect { get; set; }
        [DataMember]
        public string DateFirst { get; set; }
        [DataMember]
        public string DateLast { get; set; }
    }

    /// <summary>
    /// Common envelope for every reply: Result holds the payload, and when IsError is set,
    /// ConnectErrorResult describes the failure.
    /// </summary>
    [DataContract]
    public class ConnectResult<T>
    {
        [DataMember]
        public T Result { get; set; }
        [DataMember]
        public bool IsError { get; set; }
        [DataMember]
        public ErrorResult ConnectErrorResult { get; set; }
    }

    [DataContract]
    public class ErrorResult
    {
        [DataMember]
        public string ErrorMessage { get; set; }
        [DataMember]
        public int ErrorCode { get; set; }
    }


    /// <summary>
    /// Wraps the three server calls and the MAC lookup, each using a new WebClient that is disposed
    /// after the call.
    /// </summary>
    public static class InternetConnection
    {

        /// <summary>
        /// Авторизация в сервиса статистики
        /// </summary>
        /// <returns></returns>
        public static async Task<ConnectResult<AuthorizeResult>> Authorization(string mac, string version)
        {
            try
            {
                using (var client = new WebClient())
                {
                    var uri = AppSettings.Default.ServerAddress + "?method=аuthorization";
                    // The form body is joined with "&", and the last field has no trailing
                    // separator.
                    var data = string.Format("MACID={0}&", mac) +
                                string.Format("OSVersion={0}&", Environment.OSVersion.Version.ToString()) +
                                string.Format("SWLanguage={0}&", AppSettings.Default.Language.ToString()) +
                                string.Format("OSLanguage={0}&", Win32.Instruments.NativeSystemParameters.SystemDefaultCultureInfo) +
                                string.Format("SWVersion={0}", version);
                    client.Headers[HttpRequestHeader.ContentType] = "application/x-www-form-urlencoded";
                    // A faulted upload rethrows at the await, so control goes to the catch block
                    // below rather than to the IsFaulted check.
                    var request = client.UploadStringTaskAsync(new Uri(uri), "POST", data);
                    var response = await request;

                    // A reply of zero or one character, such as "" or "0", is not parsed and falls
                    // through to the error result.
                    if (!request.IsFaulted)
                        if (response.Length > 1)
                            return GetResult<ConnectResult<AuthorizeResult>>(response.ToStream());
                    // Error code -1 with an empty message marks a failure on the client side
                    // rather than a reply from the server.
                    var error = new ConnectResult<AuthorizeResult>();
                    error.IsError = true;
                    error.ConnectErrorResult = new ErrorResult();
                    error.ConnectErrorResult.ErrorCode = -1;
                    error.ConnectErrorResult.ErrorMessage = string.Empty;
                    return error;
                }
            }
            catch
            {
                // Any exception, including a network failure or malformed JSON from GetResult, is
                // turned into the same -1 error result.
                var error = new ConnectResult<AuthorizeResult>();
                error.IsError = true;
                error.ConnectErrorResult = new ErrorResult();
                error.ConnectErrorResult.ErrorCode = -1;
                error.ConnectErrorResult.ErrorMessage = string.Empty;
                return error;
            }
        }

        /// <summary>
        /// Проверка обновлений
        /// </summary>
        /// <returns></returns>
        public static async Task<ConnectResult<UpdateResult>> CheckUpdate(string version)
        {
            try
            {
                using (var client = new WebClient())
                {
                    var uri = AppSettings.Default.ServerAddress + "?method=сheckupdate";
                    // Sends only the application language and the current version, and the server
                    // decides whether an update exists.
                    var data = string.Format("Language={0}&", AppSettings.Default.Language.ToString()) +
                                string.Format("Version={0}", version);
                    client.Headers[HttpRequestHeader.ContentType] = "application/x-www-form-urlencoded";
                    var request = client.UploadStringTaskAsync(new Uri(uri), "POST", data);
                    var response = await request;

                    if (!request.IsFaulted)
                        if (response.Length > 1)
                            return GetResult<ConnectResult<UpdateResult>>(response.ToStream());
                    var error = new ConnectResult<UpdateResult>();
                    error.IsError = true;
                    error.ConnectErrorResult = new ErrorResult();
                    error.ConnectErrorResult.ErrorCode = -1;
                    error.ConnectErrorResult.ErrorMessage = string.Empty;
                    return error;
                }
            }
            catch
            {
                var error = new ConnectResult<UpdateResult>();
                error.IsError = true;
                error.ConnectErrorResult = new ErrorResult();
                error.ConnectErrorResult.ErrorCode = -1;
                error.ConnectErrorResult.ErrorMessage = string.Empty;
                return error;
            }
        }

        /// <summary>
        /// Отправка отчета об ошибке
        /// </summary>
        /// <returns></returns>
        public static async Task<ConnectResult<ErrorReportResult>> SendErrorReport(int userID, string texterror, string comment)
        {
            try
            {
                using (var client = new WebClient())
                {
                    var uri = AppSettings.Default.ServerAddress + "?method=errorreporting";
                    // Comment, system information and error text are URL-encoded, so an "&" or "="
                    // inside them cannot split the form fields.
                    var data = string.Format("IDUser={0}&", userID) +
                                string.Format("Comment={0}&", WebUtility.UrlEncode(comment)) +
                                string.Format("SystemInformation={0}&", WebUtility.UrlEncode(SystemInfo.ToString())) +
                                string.Format("TextError={0}", WebUtility.UrlEncode(texterror));
                    client.Headers[HttpRequestHeader.ContentType] = "application/x-www-form-urlencoded";
                    var request = client.UploadStringTaskAsync(new Uri(uri), "POST", data);
                    var response = await request;

                    if (!request.IsFaulted)
                        if (response.Length > 1)
                            return GetResult<ConnectResult<ErrorReportResult>>(response.ToStream());
                    var error = new ConnectResult<ErrorReportResult>();
                    error.IsError = true;
                    error.ConnectErrorResult = new ErrorResult();
                    error.ConnectErrorResult.ErrorCode = -1;
                    error.ConnectErrorResult.ErrorMessage = string.Empty;
                    return error;
                }
            }
            catch
            {
                var error = new ConnectResult<ErrorReportResult>();
                error.IsError = true;
                error.ConnectErrorResult = new ErrorResult();
                error.ConnectErrorResult.ErrorCode = -1;
                error.ConnectErrorResult.ErrorMessage = string.Empty;
                return error;
            }
        }

        /// <summary>
        /// MAC-адрес компьютера
        /// </summary>
        /// <returns></returns>
        public static string GetMacAddress()
        {
            // Only adapters with both a MAC address and a PNP device ID are queried, and the first
            // one whose device ID contains "PCI\" wins.
            using (var query = new ManagementObjectSearcher("Select MACAddress,PNPDeviceID FROM Win32_NetworkAdapter WHERE MACAddress IS NOT NULL AND PNPDeviceID IS NOT NULL"))
            using (var results = query.Get())
            foreach (ManagementObject result in results)
                if (result["PNPDeviceID"].ToString().Contains("PCI\\"))
                    return result["MACAddress"].ToString().Replace(":", string.Empty);
            // Returns an empty string when no matching adapter is found.
            return string.Empty;
        }

        private static T GetResult<T>(Stream data)
        {
            // JSON member names must match the [DataMember] properties of T, and malformed data
            // throws, which the calling methods catch.
            var serializer = new DataContractJsonSerializer(typeof(T));
            return (T)serializer.ReadObject(data);
        }
    }
}
