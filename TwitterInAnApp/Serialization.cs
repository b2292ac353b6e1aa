/*
 * A Json.NET contract resolver that serializes a member only if it is a readable property whose
 * getter runs without throwing.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;
using System.Reflection;

namespace TwitterInAnApp
{
    public static class Serialization
    {
        public class ExcludeNullValueResolver : DefaultContractResolver
        {
            protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization memberSerialization)
            {
                JsonProperty property = base.CreateProperty(member, memberSerialization);
                property.ShouldSerialize =
                    instance =>
                    {
                        try
                        {
                            // A field member fails this cast, and the catch turns that into false,
                            // so fields are never serialized.
                            PropertyInfo prop = (PropertyInfo)member;
                            if (prop.CanRead)
                            {
                                // The value, null or not, is read and thrown away; the read only
                                // tests whether the getter throws.
                                prop.GetValue(instance, null);
                                return true;
                            }
                        }
                        catch { }
                        return false;
                    };
                return property;
            }
        }
    }
}
