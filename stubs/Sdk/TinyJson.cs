// Stand-in for the Tiny JSON library: Encode and Decode handed on to Newtonsoft.Json (public fields and properties, enums as numbers).
using Newtonsoft.Json;

namespace Tiny
{
    public static class Json
    {
        public static string Encode(object obj, bool pretty = false) =>
            JsonConvert.SerializeObject(obj, pretty ? Formatting.Indented : Formatting.None);

        public static T Decode<T>(string json) =>
            string.IsNullOrWhiteSpace(json) ? default : JsonConvert.DeserializeObject<T>(json);
    }
}
