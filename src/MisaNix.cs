using System;
using System.Collections.Generic;
using System.Net;
using System.Reflection;

using MisaNix.Models;

using Newtonsoft.Json;

namespace MisaNix
{
    /// <summary>
    /// Stateless wrapper over Newtonsoft.Json for the SCS sign and version exchanges; every method
    /// reports its outcome as a ToolkitError and hands the result back through an out parameter.
    /// </summary>
    public class MisaNix
    {
        /// <summary>
        /// Deserialize the SCS Version response received from a SCS Service, as a C# object
        /// </summary>
        /// <param name="jsonRes">Response JSON string</param>
        /// <param name="res">Response C# object</param>
        /// <returns>ToolkitError instance (ERROR_NOERROR: if success. Other: if failure)</returns>
        public ToolkitError deserializeSCSVersionResponse(string jsonRes, out SCSVersionResponse res)
        {
            // Only the exact empty string is caught here; a null string goes on to JsonConvert and
            // comes back as a deserialization failure.
            if (jsonRes == "")
            {
                res = null;
                return new ToolkitError(ToolkitErrorCode.ERROR_RESPONSE_LACKING_MANDATORY_PARAMETERS);
            }

            try
            {
                // Newtonsoft throws JsonSerializationException when a Required.Always member is
                // absent from the JSON, so a missing mandatory field lands in the first catch with
                // its message kept.
                res = JsonConvert.DeserializeObject<SCSVersionResponse>(jsonRes);
            }
            catch (JsonSerializationException e)
            {
                res = null;
                // The library message is appended, giving for example "DESERIALIZATION_FAILED:
                // Required property 'x' not found".
                return new ToolkitError(ToolkitErrorCode.ERROR_DESERIALIZATION_FAILED, e.Message);
            }
            catch (Exception)
            {
                // Any other exception, such as malformed JSON raised as a JsonReaderException,
                // gets only the fixed text.
                res = null;
                return new ToolkitError(ToolkitErrorCode.ERROR_DESERIALIZATION_FAILED);
            }
            return new ToolkitError(ToolkitErrorCode.ERROR_NO_ERROR);
        }


        /// <summary>
        /// Serialize a C# object into an HTTP GET or POST request body
        /// </summary>
        /// <param name="req">Request C# object</param>
        /// <param name="jsonReq">Request JSON string</param>
        /// <param name="method">Specified HTTP method - GET or POST</param>
        /// <returns>ToolkitError instance (ERROR_NOERROR: if success. Other: if failure)</returns>
        public ToolkitError serializeSCSSignRequest(SCSSignRequest req, out string jsonReq, HttpMethod method = HttpMethod.HTTPPOST)
        {
            // The method parameter value determines how to serialize the C# object into a relevant body
            // For HTTP GET, the result is request url string paramaters        eg. "version=1.0&content=SGVsbG8"
            // For HTTP POST, the result is a request raw body              eg. { "version":"1.0", "content":"SGVsbG8", "contentType":"text/plain", "hashAlgorithm":"SHA-256", "signatureAlgorithm":"RSA" }
            if (method != HttpMethod.HTTPGET)
            {
                // Any value other than HTTPGET takes the JSON path, so HTTPPOST is also the
                // fallback.
                try
                {
                    // Null members are written as explicit JSON nulls here, since no
                    // NullValueHandling is set and the model initializes them to null.
                    jsonReq = JsonConvert.SerializeObject(req);
                }
                catch (JsonSerializationException e)
                {
                    jsonReq = "";
                    return new ToolkitError(ToolkitErrorCode.ERROR_SERIALIZATION_FAILED, e.Message);
                }
                catch (Exception)
                {
                    jsonReq = "";
                    return new ToolkitError(ToolkitErrorCode.ERROR_SERIALIZATION_FAILED);
                }
                return new ToolkitError(ToolkitErrorCode.ERROR_NO_ERROR);
            }
            else
            {
                jsonReq = "";
                List<string> reqItems = new List<string>();
                try
                {
                    // Reflection order decides the parameter order, which normally follows
                    // declaration order but is not guaranteed by the runtime.
                    foreach (PropertyInfo prop in req.GetType().GetProperties())
                    {
                        // The selector is skipped because it is a nested object with no flat query
                        // form, and nulls are dropped so that only set fields appear.
                        if ((prop.GetValue(req) != null) & (prop.Name != "selector"))
                        {
                            // UrlEncode escapes URL syntax, so a value of "a&b" becomes "a%26b"
                            // and a '+' in base64 content is sent as "%2B", not read as a space.
                            string propValueStr = WebUtility.UrlEncode(prop.GetValue(req).ToString());

                            // The property name is used as the key exactly as declared, for
                            // example "contentType=text/plain".
                            string reqParam = prop.Name + "=" + propValueStr;
                            reqItems.Add(reqParam);
                        }
                    }
                    // With only content set, the result is a single "content=..." pair and carries
                    // no leading '?'.
                    jsonReq = string.Join("&", reqItems);
                }
                catch (Exception)
                {
                    jsonReq = "";
                    return new ToolkitError(ToolkitErrorCode.ERROR_SERIALIZATION_FAILED);
                }
                return new ToolkitError(ToolkitErrorCode.ERROR_NO_ERROR);
            }
        }


        /// <summary>
        /// Deserialize the SCS Sign response received from a SCS Service, as a C# object
        /// </summary>
        /// <param name="jsonRes">Response JSON string</param>
        /// <param name="res">Response C# object</param>
        /// <returns>ToolkitError instance (ERROR_NOERROR: if success. Other: if failure)</returns>
        public ToolkitError deserializeSCSSignResponse(string jsonRes, out SCSSignResponse res)
        {
            // Same empty-string guard as the version parser. SCSSignResponse has four mandatory
            // fields, and each is enforced during deserialization.
            if (jsonRes == "")
            {
                res = null;
                return new ToolkitError(ToolkitErrorCode.ERROR_RESPONSE_LACKING_MANDATORY_PARAMETERS);
            }

            try
            {
                res = JsonConvert.DeserializeObject<SCSSignResponse>(jsonRes);
            }
            catch (JsonSerializationException e)
            {
                res = null;
                return new ToolkitError(ToolkitErrorCode.ERROR_DESERIALIZATION_FAILED, e.Message);
            }
            catch (Exception)
            {
                res = null;
                return new ToolkitError(ToolkitErrorCode.ERROR_DESERIALIZATION_FAILED);
            }
            return new ToolkitError(ToolkitErrorCode.ERROR_NO_ERROR);
        }
    }

    /// <summary>
    /// Toolkit specific error codes
    /// </summary>
    public enum ToolkitErrorCode
    {
        /// <summary>
        /// Values are written as a plain int into errorCode, so callers compare numbers;
        /// renumbering breaks any stored or compared codes.
        /// </summary>
        ERROR_NO_ERROR                              = 0,
        ERROR_SERIALIZATION_FAILED                  = 3000,
        ERROR_DESERIALIZATION_FAILED                = 3100,
        ERROR_RESPONSE_LACKING_MANDATORY_PARAMETERS = 3200
    }

    /// <summary>
    /// HTTP methods
    /// </summary>
    public enum HttpMethod
    {
        HTTPGET,
        HTTPPOST
    }

    /// <summary>
    /// Toolkit error
    /// </summary>
    public class ToolkitError
    {
        public int errorCode { get; }
        public string errorText { get; }

        /// <summary>
        /// Construct a new error instance, with the respective error text/cause
        /// </summary>
        /// <param name="code">The error code that occurred</param>
        public ToolkitError(ToolkitErrorCode code)
        {
            // The cast keeps undefined enum values, so the default branches below can still report
            // the raw number.
            errorCode = (int)code;
            string errorCodeString = getErrorCodeString(code);

            switch (code)
            {
                case ToolkitErrorCode.ERROR_NO_ERROR:
                    errorText = errorCodeString + ": Request was successful";
                    break;
                case ToolkitErrorCode.ERROR_SERIALIZATION_FAILED:
                    errorText = errorCodeString + ": Could not serialize request object";
                    break;
                case ToolkitErrorCode.ERROR_DESERIALIZATION_FAILED:
                    errorText = errorCodeString + ": Could not deserialize response JSON string";
                    break;
                case ToolkitErrorCode.ERROR_RESPONSE_LACKING_MANDATORY_PARAMETERS:
                    errorText = errorCodeString + ": Response is lacking mandatory parameters";
                    break;
                default:
                    // This branch reads "INVALID_ERROR: Error code 42 not recognized" for an
                    // undefined code of 42.
                    errorText = $"{errorCodeString}: Error code {errorCode} not recognized";
                    break;
            }
        }

        /// <summary>
        /// Construct a new error instance, with a specfic message other than the predefined respective calre message.
        /// </summary>
        /// <param name="code">The error code that occurred</param>
        /// <param name="customErrorText">The customized, verbose error string to be attributed to our failure</param>
        public ToolkitError(ToolkitErrorCode code, string customErrorText)
        {
            errorCode = (int)code;
            // This message replaces the predefined text entirely; only the code prefix is shared
            // with the other constructor.
            errorText = getErrorCodeString(code) + ": " + customErrorText;
        }


        /// <summary>
        /// Returns the human readable language of the error code of interest
        /// </summary>
        /// <param name="code">Error code</param>
        /// <returns>Human readable language of the error code</returns>
        private string getErrorCodeString(ToolkitErrorCode code)
        {
            switch (code)
            {
                
                case ToolkitErrorCode.ERROR_NO_ERROR:
                    return "NO_ERROR";
                case ToolkitErrorCode.ERROR_SERIALIZATION_FAILED:
                    return "SERIALIZATION_FAILED";
                case ToolkitErrorCode.ERROR_DESERIALIZATION_FAILED:
                    return "DESERIALIZATION_FAILED";
                case ToolkitErrorCode.ERROR_RESPONSE_LACKING_MANDATORY_PARAMETERS:
                    return "RESPONSE_LACKING_MANDATORY_PARAMETERS";
                default:
                    return "INVALID_ERROR";  
            }
        }
    }
}
