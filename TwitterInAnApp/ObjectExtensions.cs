/*
 * Extension wrappers around the JSON round-trip copy in SerializationHelper. The ref overload
 * swallows any exception, which leaves targetObject unchanged.
 */
using System;

namespace TwitterInAnApp
{
    public static class ObjectExtensions
    {
        public static object Copy(this object originalObject)
        {
            return SerializationHelper.Copy(originalObject);
        }

        public static void Copy(this object originalObject, ref object targetObject)
        {
            try 
            {
                SerializationHelper.Copy(originalObject, ref targetObject);
            }
            catch (Exception) 
            {                
            }
        }
    }
}
