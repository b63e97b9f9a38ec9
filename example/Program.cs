/*
 * Shows a round trip through the toolkit: it parses a sample version reply, writes one sign
 * request as a POST JSON body and again as a GET query string, then parses a sample sign reply.
 * Each call's error code and text are printed beside the fields that were read. The
 * null-conditional reads keep printing safe, because a failed parse leaves its out object null.
 */
using System;

using MisaNix;
using MisaNix.Models;

MisaNix.MisaNix toolkit = new MisaNix.MisaNix();

ToolkitError err = toolkit.deserializeSCSVersionResponse("{\"version\":\"1.0\",\"httpMethods\":\"GET,POST\",\"contentTypes\":\"text/plain\",\"signatureTypes\":\"CMS\",\"selectorAvailable\":true,\"hashAlgorithms\":\"SHA-256\",\"signatureAlgorithms\":\"RSA\"}", out SCSVersionResponse version);
Console.WriteLine($"Version reply: {err.errorCode} {err.errorText} -> version {version?.version}, methods {version?.httpMethods}");

SCSSignRequest req = new SCSSignRequest("1.0", null, "SGVsbG8=", "text/plain", "SHA-256", "RSA", null);
err = toolkit.serializeSCSSignRequest(req, out string body);
Console.WriteLine($"Sign request (POST): {err.errorCode} {err.errorText} -> {body}");
// Passing HTTPGET switches the output from a JSON body to a URL query string for the same request
// object.
err = toolkit.serializeSCSSignRequest(req, out string query, HttpMethod.HTTPGET);
Console.WriteLine($"Sign request (GET): {err.errorCode} {err.errorText} -> {query}");

err = toolkit.deserializeSCSSignResponse("{\"version\":\"1.0\",\"status\":\"OK\",\"reasonCode\":200,\"reasonText\":\"Signed\",\"signature\":\"c2ln\"}", out SCSSignResponse sign);
Console.WriteLine($"Sign reply: {err.errorCode} {err.errorText} -> status {sign?.status}, signature {sign?.signature}");
