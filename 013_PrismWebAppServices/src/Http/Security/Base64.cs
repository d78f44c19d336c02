/*
 * Converts between text and Base64 using UTF-8 bytes. Null or empty input yields an empty string
 * in both directions, and Decode throws FormatException on malformed Base64.
 */
using System;
using System.Text;

namespace Prism.Web.AppServices.Http.Security {
    public class Base64 {
        public static string Decode(string encoded) {
            if (!string.IsNullOrEmpty(encoded)) {
                var data = Convert.FromBase64String(encoded);
                return Encoding.UTF8.GetString(data);
            }
            return string.Empty;
        }
        public static string Encode(string value) {
            if (!string.IsNullOrEmpty(value)) {
                var data = Encoding.UTF8.GetBytes(value);
                return Convert.ToBase64String(data);
            };
            return string.Empty;
        }
    }
}
