// Stand-in for SimpleJson's JsonObject: a JSON object as a dictionary, with GetString.
using System;
using System.Collections.Generic;
using System.Globalization;

namespace SimpleJson
{
    public class JsonObject : Dictionary<string, object>
    {
        // The value as a string (numbers in the invariant culture); "" when missing or null.
        public string GetString(string key)
        {
            object value;
            if (!TryGetValue(key, out value) || value == null) return "";
            return Convert.ToString(value, CultureInfo.InvariantCulture);
        }
    }
}
