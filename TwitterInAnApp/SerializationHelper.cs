/*
 * JSON helpers built on Json.NET. Both Copy overloads deep-copy an object by serializing it and
 * deserializing the result as its runtime type. They use the resolver that skips throwing getters
 * and ignore reference loops, so only state that survives a JSON round trip is carried over.
 */
using Newtonsoft.Json;

namespace TwitterInAnApp
{
    public static class SerializationHelper
    {
        #region Json
        public static string SerializeToString(object serializableObject)
        {
            // This uses the default resolver, so a property whose getter throws is not skipped
            // here.
            return JsonConvert.SerializeObject(serializableObject, new JsonSerializerSettings { ReferenceLoopHandling = ReferenceLoopHandling.Ignore });
        }
        #endregion

        /// <summary>
        /// A null input leaves targetObject as it was rather than setting it to null.
        /// </summary>
        public static void Copy(object serializableObject, ref object targetObject)
        {
            if (serializableObject != null)
            {
                JsonSerializerSettings settings = new JsonSerializerSettings();
                settings.ContractResolver = new Serialization.ExcludeNullValueResolver();
                settings.ReferenceLoopHandling = ReferenceLoopHandling.Ignore;

                var serialized = JsonConvert.SerializeObject(serializableObject, settings);

                targetObject = JsonConvert.DeserializeObject(serialized, serializableObject.GetType(), settings);
            }
        }

        /// <summary>
        /// Returns null for a null input.
        /// </summary>
        public static object Copy(object serializableObject)
        {
            object targetObject = null;

            if (serializableObject != null)
            {
                JsonSerializerSettings settings = new JsonSerializerSettings();
                settings.ContractResolver = new Serialization.ExcludeNullValueResolver();
                settings.ReferenceLoopHandling = ReferenceLoopHandling.Ignore;

                var serialized = JsonConvert.SerializeObject(serializableObject, settings);

                targetObject = JsonConvert.DeserializeObject(serialized, serializableObject.GetType(), settings);
            }

            return targetObject;
        }

        /// <summary>
        /// The return type is object, so callers must cast the result back to T.
        /// </summary>
        public static object Deserialize<T>(string serializedObject) where T : class
        {
            return JsonConvert.DeserializeObject<T>(serializedObject);
        }
    }
}
