/*
 * xUnit facts that pin the toolkit's exact outputs for parsing version and sign replies, writing
 * sign requests and mapping error codes to text. Each call returns a ToolkitError and passes its
 * result through an out parameter. Success is code 0, a failed serialization is 3000, a failed
 * deserialization is 3100 and an empty reply is 3200. After a failed parse the out object is null,
 * and after a failed serialization the out string is empty rather than null.
 */
using System.Collections.Generic;

using MisaNix;
using MisaNix.Models;

using Xunit;

namespace MisaNixTests
{
    public class MisaNixTests
    {
        /// <summary>
        /// xUnit builds a new class instance for each fact, so every test gets its own toolkit.
        /// </summary>
        private readonly MisaNix.MisaNix toolkit = new MisaNix.MisaNix();

        /// <summary>
        /// Carries the optional applicationOIDs field, so the success test also checks optional
        /// data. The failure test strips the version key from this same reply.
        /// </summary>
        private const string VersionReply = "{\"version\":\"1.0\",\"httpMethods\":\"GET,POST\",\"contentTypes\":\"text/plain\",\"signatureTypes\":\"CMS\",\"selectorAvailable\":true,\"hashAlgorithms\":\"SHA-256\",\"signatureAlgorithms\":\"RSA\",\"applicationOIDs\":\"1.2.3\"}";

        [Fact]
        public void VersionReplyIsRead()
        {
            ToolkitError err = toolkit.deserializeSCSVersionResponse(VersionReply, out SCSVersionResponse res);

            Assert.Equal(0, err.errorCode);
            Assert.Equal("NO_ERROR: Request was successful", err.errorText);
            Assert.Equal("1.0", res.version);
            Assert.Equal("GET,POST", res.httpMethods);
            Assert.True(res.selectorAvailable);
            Assert.Equal("RSA", res.signatureAlgorithms);
            Assert.Equal("1.2.3", res.applicationOIDs);
        }

        [Fact]
        public void VersionReplyFailuresAreReported()
        {
            // An empty reply gets its own code (3200), not the generic deserialization failure.
            ToolkitError empty = toolkit.deserializeSCSVersionResponse("", out SCSVersionResponse res);
            Assert.Equal(3200, empty.errorCode);
            Assert.Equal("RESPONSE_LACKING_MANDATORY_PARAMETERS: Response is lacking mandatory parameters", empty.errorText);
            Assert.Null(res);

            // The trailing comma is removed together with the key, so the JSON stays valid and the
            // failure comes only from the missing required property, whose name appears in the
            // text.
            ToolkitError missing = toolkit.deserializeSCSVersionResponse(VersionReply.Replace("\"version\":\"1.0\",", ""), out res);
            Assert.Equal(3100, missing.errorCode);
            Assert.StartsWith("DESERIALIZATION_FAILED: Required property 'version' not found", missing.errorText);
            Assert.Null(res);

            // Input that is not JSON at all gets a fixed message that names no property.
            ToolkitError malformed = toolkit.deserializeSCSVersionResponse("not json", out res);
            Assert.Equal(3100, malformed.errorCode);
            Assert.Equal("DESERIALIZATION_FAILED: Could not deserialize response JSON string", malformed.errorText);
            Assert.Null(res);
        }

        [Fact]
        public void SignRequestIsWrittenAsPostBody()
        {
            // Sets only the selector's issuers. The expected string shows that unset selector
            // fields and the null signatureType are still written as explicit nulls. Property
            // order matters because the comparison is exact.
            SCSSignRequest req = new SCSSignRequest("1.0", new SCSSelector(issuers: new List<string> { "CN=CA" }), "SGVsbG8", "text/plain", "SHA-256", "RSA", null);

            ToolkitError err = toolkit.serializeSCSSignRequest(req, out string json);

            Assert.Equal(0, err.errorCode);
            Assert.Equal("{\"version\":\"1.0\",\"selector\":{\"issuers\":[\"CN=CA\"],\"akis\":null,\"keyusages\":null,\"keyalgorithms\":null,\"strictKeypolicy\":null},\"content\":\"SGVsbG8\",\"contentType\":\"text/plain\",\"hashAlgorithm\":\"SHA-256\",\"signatureAlgorithm\":\"RSA\",\"signatureType\":null}", json);
        }

        [Fact]
        public void SignRequestWithoutContentFailsToSerialize()
        {
            // A request built with only a null argument cannot be serialized. The out string must
            // still come back as "".
            ToolkitError err = toolkit.serializeSCSSignRequest(new SCSSignRequest(null), out string json);

            Assert.Equal(3000, err.errorCode);
            Assert.StartsWith("SERIALIZATION_FAILED: ", err.errorText);
            Assert.Equal("", json);
        }

        [Fact]
        public void SignRequestIsWrittenAsGetQuery()
        {
            // In the GET form, null values (hashAlgorithm, signatureType) and an empty selector
            // are left out of the query. Values are percent-encoded, so "a&b+/c==" becomes
            // a%26b%2B%2Fc%3D%3D and "text/plain" becomes text%2Fplain.
            SCSSignRequest req = new SCSSignRequest("1.0", new SCSSelector(), "a&b+/c==", "text/plain", null, "RSA", null);

            ToolkitError err = toolkit.serializeSCSSignRequest(req, out string query, HttpMethod.HTTPGET);

            Assert.Equal(0, err.errorCode);
            Assert.Equal("version=1.0&content=a%26b%2B%2Fc%3D%3D&contentType=text%2Fplain&signatureAlgorithm=RSA", query);
        }

        [Fact]
        public void SignReplyIsRead()
        {
            // The chain array is read into a list. signatureType is absent from this reply, so it
            // stays null.
            string reply = "{\"version\":\"1.0\",\"status\":\"OK\",\"reasonCode\":200,\"reasonText\":\"Signed\",\"signature\":\"c2ln\",\"chain\":[\"Y2VydA==\"]}";

            ToolkitError err = toolkit.deserializeSCSSignResponse(reply, out SCSSignResponse res);

            Assert.Equal(0, err.errorCode);
            Assert.Equal("OK", res.status);
            Assert.Equal(200, res.reasonCode);
            Assert.Equal("Signed", res.reasonText);
            Assert.Equal("c2ln", res.signature);
            Assert.Equal(new List<string> { "Y2VydA==" }, res.chain);
            Assert.Null(res.signatureType);
        }

        [Fact]
        public void SignReplyFailuresAreReported()
        {
            Assert.Equal(3200, toolkit.deserializeSCSSignResponse("", out SCSSignResponse res).errorCode);
            Assert.Null(res);

            // reasonCode is required in a sign reply, so leaving it out fails with code 3100, and
            // the text names that property.
            ToolkitError missing = toolkit.deserializeSCSSignResponse("{\"version\":\"1.0\",\"status\":\"OK\",\"reasonText\":\"Signed\"}", out res);
            Assert.Equal(3100, missing.errorCode);
            Assert.StartsWith("DESERIALIZATION_FAILED: Required property 'reasonCode' not found", missing.errorText);
            Assert.Null(res);
        }

        [Fact]
        public void UndefinedErrorCodeIsInvalid()
        {
            // Casting 42 gives an enum value with no defined meaning. The error keeps 42 as its
            // code, and its text reports the code as not recognized.
            ToolkitError err = new ToolkitError((ToolkitErrorCode)42);

            Assert.Equal(42, err.errorCode);
            Assert.Equal("INVALID_ERROR: Error code 42 not recognized", err.errorText);
        }
    }
}
