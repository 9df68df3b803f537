// Stand-in for Prime31's JSON extension method toJson(), on System.Text.Json.
using System.Collections;
using System.Collections.Generic;
using System.Text.Json;

namespace Prime31
{
    /// <summary>
    /// Prime31 also extends IList with toJson, which this stub does not.
    /// </summary>
    public static class JsonExtensions
    {
        public static string toJson(this IDictionary obj)
        {
            var copy = new Dictionary<string, object>();
            foreach (DictionaryEntry e in obj)
                copy[e.Key.ToString()] = e.Value;
            return JsonSerializer.Serialize(copy);
        }
    }
}
