/*
 * Extension methods that copy a list into a new list, either through each item's Clone or through
 * binary serialization.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.Serialization.Formatters.Binary;

namespace TwitterInAnApp.Extensions
{
    /// <summary>
    /// IList extensions
    /// </summary>
    public static class ListExtensions
    {
        /// <summary>
        /// Deep copy IList
        /// </summary>
        public static IList<T> Clone<T>(this IList<T> listToClone) where T : ICloneable
        {
            // Order is kept, and how deep the copy goes depends on each item's Clone.
            return listToClone.Select(item => (T)item.Clone()).ToList();
        }

        /// <summary>
        /// Deep copy IList
        /// </summary>
        public static IList Clone(this IList listToClone)
        {
            IList list = null;

            using (MemoryStream stream = new MemoryStream())
            {
                BinaryFormatter formatter = new BinaryFormatter();
                // The list and its elements must be serializable, or Serialize throws. A
                // deserialized result that is not an IList becomes null.
                formatter.Serialize(stream, listToClone);
                stream.Position = 0;
                list = formatter.Deserialize(stream) as IList;
            }

            return list;
        }
    }
}
