/*
 * Data models for the SCS sign and version exchanges, mapped to JSON with Json.NET attributes.
 * serializeSCSSignRequest turns a SCSSignRequest, optionally carrying a SCSSelector, into a JSON
 * body or a GET query string, and the deserialize methods read response JSON into SCSSignResponse
 * or SCSVersionResponse. A property marked Required.Always must be present and non-null in the
 * JSON, or Json.NET throws a JsonSerializationException, which those methods report as a failure
 * code with the exception message. Optional properties default to null, so an absent value stays
 * distinct from an empty one.
 */
using System.Collections.Generic;

using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Newtonsoft.Json.Linq;

namespace MisaNix.Models
{
    /// <summary>
    /// SCS Selector model
    /// </summary>
    [JsonObject]
    public class SCSSelector
    {
        /// <summary>
        /// Each filter list is null when unset, and on the POST path a null list is still written
        /// as JSON null because no NullValueHandling is set here.
        /// </summary>
        [JsonProperty]
        public List<string> issuers { get; set; } = null;
        [JsonProperty]
        public List<string> akis { get; set; } = null;
        [JsonProperty]
        public List<string> keyusages { get; set; } = null;
        [JsonProperty]
        public List<string> keyalgorithms { get; set; } = null;
        /// <summary>
        /// Nullable, so leaving the policy unset differs from sending false.
        /// </summary>
        [JsonProperty]
        public bool? strictKeypolicy { get; set; } = null;

        /// <summary>
        /// Every parameter is optional, so new SCSSelector() gives a selector whose criteria are
        /// all null.
        /// </summary>
        public SCSSelector (List<string> issuers = null, List<string> akis = null, List<string> keyusages = null, List<string> keyalgorithms = null, bool? strictKeypolicy = null)
        {
            this.issuers = issuers;
            this.akis = akis;
            this.keyusages = keyusages;
            this.keyalgorithms = keyalgorithms;
            this.strictKeypolicy = strictKeypolicy;
        }
    }

    /// <summary>
    /// SCS Sign request model
    /// </summary>
    [JsonObject]
    public class SCSSignRequest
    {
        [JsonProperty]
        public string version { get; set; } = null;

        /// <summary>
        /// The GET query builder skips this property by name, so renaming it would put the
        /// selector's type name into the URL as a value.
        /// </summary>
        [JsonProperty]
        public SCSSelector selector { get; set; } = null;

        /// <summary>
        /// Required.Always also applies when writing, so on the POST path a request whose content
        /// is null makes serializeSCSSignRequest return SERIALIZATION_FAILED with Json.NET's
        /// message.
        /// </summary>
        [JsonProperty(Required = Required.Always)]
        public string content { get; set; }

        [JsonProperty]
        public string contentType { get; set; } = null;

        [JsonProperty]
        public string hashAlgorithm { get; set; } = null;

        [JsonProperty]
        public string signatureAlgorithm { get; set; } = null;

        [JsonProperty]
        public string signatureType { get; set; } = null;

        /// <summary>
        /// Every other property stays null, so on the GET path the query holds only content, for
        /// example content=SGVsbG8.
        /// </summary>
        public SCSSignRequest(string content)
        {
            this.content = content;
        }

        public SCSSignRequest(string version, SCSSelector selector, string content, string contentType, string hashAlgorithm, string signatureAlgorithm, string signatureType)
        {
            this.version = version;
            this.selector = selector;
            this.content = content;
            this.contentType = contentType;
            this.hashAlgorithm = hashAlgorithm;
            this.signatureAlgorithm = signatureAlgorithm;
            this.signatureType = signatureType;
        }
    }


    /// <summary>
    /// SCS Sign response model
    /// </summary>
    [JsonObject]
    public class SCSSignResponse
    {
        /// <summary>
        /// These four must appear with non-null values in every response or deserialization fails,
        /// while signature, signatureType, signatureAlgorithm and chain may be absent.
        /// </summary>
        [JsonProperty(Required = Required.Always)]
        public string version { get; set; }
        [JsonProperty(Required = Required.Always)]
        public string status { get; set; }
        [JsonProperty(Required = Required.Always)]
        public int reasonCode { get; set; }
        [JsonProperty(Required = Required.Always)]
        public string reasonText { get; set; }
        [JsonProperty]
        public string signature { get; set; } = null;
        [JsonProperty]
        public string signatureType { get; set; } = null;
        [JsonProperty]
        public string signatureAlgorithm { get; set; } = null;
        [JsonProperty]
        public List<string> chain { get; set; } = null;

        /// <summary>
        /// With no parameterless constructor, Json.NET builds the object through this one by
        /// matching JSON names to parameter names, then fills the optional properties through their
        /// setters.
        /// </summary>
        public SCSSignResponse(string version, string status, int reasonCode, string reasonText)
        {
            this.version = version;
            this.status = status;
            this.reasonCode = reasonCode;
            this.reasonText = reasonText;
        }

    }


    /// <summary>
    /// SCS Version response model
    /// </summary>
    [JsonObject]
    public class SCSVersionResponse
    {
        /// <summary>
        /// Capability lists such as httpMethods are kept as single raw strings, and this model
        /// never splits them.
        /// </summary>
        [JsonProperty(Required = Required.Always)]
        public string version { get; set; }
        [JsonProperty(Required = Required.Always)]
        public string httpMethods { get; set; }
        [JsonProperty(Required = Required.Always)]
        public string contentTypes { get; set; }
        [JsonProperty(Required = Required.Always)]
        public string signatureTypes { get; set; }
        [JsonProperty(Required = Required.Always)]
        public bool selectorAvailable { get; set; }
        [JsonProperty(Required = Required.Always)]
        public string hashAlgorithms { get; set; }
        [JsonProperty(Required = Required.Always)]
        public string signatureAlgorithms { get; set; }
        /// <summary>
        /// The only optional field, so a version response without applicationOIDs still
        /// deserializes and leaves it null.
        /// </summary>
        [JsonProperty]
        public string applicationOIDs { get; set; } = null;

        public SCSVersionResponse(string version, string httpMethods, string contentTypes, string signatureTypes, bool selectorAvailable, string hashAlgorithms, string signatureAlgorithms)
        {
            this.version = version;
            this.httpMethods = httpMethods;
            this.contentTypes = contentTypes;
            this.signatureTypes = signatureTypes;
            this.selectorAvailable = selectorAvailable;
            this.hashAlgorithms = hashAlgorithms;
            this.signatureAlgorithms = signatureAlgorithms;
        }
    }
}
