using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using System.Reflection.Emit;

namespace TwitterInAnApp
{
    /// <summary>
    /// Helpers for reading, writing and inspecting members via reflection.
    /// </summary>
    public static class Reflection
    {
        /// <summary>
        /// Get property using reflection
        /// </summary>
        /// <param name="propertyName">Name of the property</param>
        /// <param name="objectInstance">Object on which the property is present</param>
        /// <returns>Value of the property or null if not found</returns>
        public static object GetPropertyValue(string propertyName, object objectInstance)
        {
            // Walks a dotted path one segment at a time, matching names case-insensitively among
            // public properties and fields. For "Address.City" it reads Address from the instance,
            // then City from that value. Segments that match nothing are skipped, and the walk
            // carries on from the last member that did match.
            MemberInfo valueProperty = null;
            object propertyValue = null;
            bool propertyFound = false;
            List<string> propertyNameSegments = propertyName.Split('.').ToList();
            // The list only covers public instance and static members. Names are compared
            // lower-cased, so when two members differ only by case, the first one GetMembers
            // returns wins.
            IEnumerable<MemberInfo> properties = objectInstance.GetType().GetMembers().Where(member => member.MemberType == MemberTypes.Property || member.MemberType == MemberTypes.Field).ToList();
            MemberInfo checkValueProperty;
            foreach (string propertyNameItem in propertyNameSegments)
            {
                checkValueProperty = properties.Where(member => (member.Name.ToLower() == propertyNameItem.ToLower())).FirstOrDefault();
                if (checkValueProperty != null)
                {
                    // The walk only starts at the instance on the first matched segment. Once
                    // propertyValue turns null, later segments still narrow the member list but no
                    // longer read anything, so the method returns null.
                    if (!propertyFound)
                    {
                        propertyValue = objectInstance;
                    } // endif
                    propertyFound = true;
                    valueProperty = checkValueProperty;
                    if (propertyValue != null)
                    {
                        propertyValue = GetPropertyValue(valueProperty, propertyValue);
                        // This tests the type of the MemberInfo object itself, which is always a
                        // class. So the member list is always replaced with the members of the
                        // matched member's declared type, not the runtime type of the value.
                        if (checkValueProperty.GetType().IsClass)
                        {
                            if(checkValueProperty is FieldInfo)
                            {
                                properties = ((FieldInfo)checkValueProperty).FieldType.GetMembers().Where(member => member.MemberType == MemberTypes.Property || member.MemberType == MemberTypes.Field).ToList();
                            } // endif
                            else
                            {
                                properties = ((PropertyInfo)checkValueProperty).PropertyType.GetMembers().Where(member => member.MemberType == MemberTypes.Property || member.MemberType == MemberTypes.Field).ToList();
                            } // endif
                        } // endif
                    } // endif
                } // endif
            } // endfor

            return propertyValue;
        } // end GetPropertyValue

        /// <summary>
        /// Gets the property value of an object.
        /// </summary>
        /// <returns>The property value.</returns>
        /// <param name="valueProperty">Value property.</param>
        /// <param name="objectInstance">Object instance.</param>
        public static object GetPropertyValue(MemberInfo valueProperty, object objectInstance)
        {
            object result = null;
            if (objectInstance != null)
            {
                if (valueProperty is FieldInfo)
                {
                    result = ((FieldInfo)valueProperty).GetValue(objectInstance);
                }
                else if (valueProperty is PropertyInfo)
                {
                    result = ((PropertyInfo)valueProperty).GetValue(objectInstance);
                }
            } // endif
            return result;
        }

        /// <summary>
        /// Sets the property value.(from Member Info)
        /// </summary>
        /// <returns><c>true</c> if this instance set property value the specified objectInstance propertyName value; otherwise, <c>false</c>.</returns>
        /// <param name="objectInstance">Object instance which we are updating.</param>
        /// <param name="propertyMember">Property member.</param>
        /// <param name="propertyValue">Property value.</param>
        public static bool SetPropertyValue(object objectInstance, MemberInfo propertyMember, object propertyValue)
        {
            // Any exception thrown while setting the value is swallowed, and the method reports
            // false instead.
            bool success = true;

            try
            {
                if (propertyMember is FieldInfo)
                {
                    FieldInfo fieldInfo = propertyMember as FieldInfo;

                    if (fieldInfo.FieldType.IsEnum)
                    {
                        fieldInfo.SetValue(objectInstance, propertyValue);
                    } // endif
                    else
                    {
                        fieldInfo.SetValue(objectInstance, propertyValue);
                    } // endif
                } // endif
                else if (propertyMember is PropertyInfo)
                {
                    PropertyInfo propertyInfo = propertyMember as PropertyInfo;

                    // A property without a setter is skipped silently, but success stays true.
                    if (propertyInfo.SetMethod != null)
                    {
                        if (propertyInfo.PropertyType.IsEnum)
                        {
                            try
                            {
                                // The raw value is tried first. If the assignment throws, the
                                // value's text is parsed as a name or number of the enum. A null
                                // value makes the fallback throw, and the outer catch then returns
                                // false.
                                propertyInfo.SetValue(objectInstance, propertyValue);
                            }
                            catch (Exception ex)
                            {
                                propertyInfo.SetValue(objectInstance, Enum.Parse(propertyInfo.PropertyType, propertyValue.ToString()));
                            }
                        } // endif
                        else
                        {
                            // Fields are assigned without conversion, while non-enum properties go
                            // through NullableSafeChangeType first. So a string "5" works for an
                            // int property but fails for an int field.
                            object convertedValue = NullableSafeChangeType(propertyValue, propertyMember);
                            propertyInfo.SetValue(objectInstance, convertedValue);
                        } // endif
                    } // endif
                } // endif
            }
            catch (Exception ex)
            {
                success = false;
            }

            return success;
        } // end SetPropertyValue

        /// <summary>
        /// Sets the value of a specific property on the object instance.
        /// </summary>
        /// <param name="propertyName">Property name.</param>
        /// <param name="objectInstance">Object instance.</param>
        /// <param name="value">A value which will be converted to the correct property type based on the property</param>
        public static bool SetPropertyValue(string propertyName, object objectInstance, object value)
        {
            // This follows the same path walk as GetPropertyValue. The final write goes to the
            // instance that holds the last matched member, so a nested path such as "A.B" calls
            // SetValue for B on the value of A.
            MemberInfo valueProperty = null;
            object propertyInstance = null;
            object parentInstance = null;
            bool propertyFound = false;
            bool success = false;
            List<string> propertyNameSegments = propertyName.Split('.').ToList();
            IEnumerable<MemberInfo> properties = objectInstance.GetType().GetMembers().Where(member => member.MemberType == MemberTypes.Property || member.MemberType == MemberTypes.Field).ToList();
            MemberInfo checkValueProperty;
            foreach (string propertyNameItem in propertyNameSegments)
            {
                checkValueProperty = properties.Where(member => (member.Name.ToLower() == propertyNameItem.ToLower())).FirstOrDefault();
                if (checkValueProperty != null)
                {
                    if (!propertyFound)
                    {
                        propertyInstance = objectInstance;
                    } // endif
                    propertyFound = true;

                    valueProperty = checkValueProperty;
                    parentInstance = propertyInstance;
                    if (propertyInstance != null)
                    {
                        propertyInstance = GetPropertyValue(valueProperty, propertyInstance);
                        if (checkValueProperty.GetType().IsClass)
                        {
                            // A null intermediate value is replaced by a fresh instance when the
                            // type is a value type or has a public parameterless constructor, and
                            // that instance is assigned to its parent member. A value-type
                            // intermediate is read as a copy, so a write below it does not reach
                            // the parent.
                            if (propertyInstance == null)
                            {
                                //create one 
                                Type memberType = checkValueProperty is FieldInfo ? ((FieldInfo)checkValueProperty).FieldType : ((PropertyInfo)checkValueProperty).PropertyType;
                                if (memberType.IsValueType || (!memberType.IsAbstract && memberType.GetConstructor(Type.EmptyTypes) != null))
                                {
                                    propertyInstance = Activator.CreateInstance(memberType);
                                    SetPropertyValue(parentInstance, checkValueProperty, propertyInstance);
                                }
                            }
                            if (checkValueProperty is FieldInfo)
                            {
                                properties = ((FieldInfo)checkValueProperty).FieldType.GetMembers().Where(member => member.MemberType == MemberTypes.Property || member.MemberType == MemberTypes.Field).ToList();
                            } // endif
                            else
                            {
                                properties = ((PropertyInfo)checkValueProperty).PropertyType.GetMembers().Where(member => member.MemberType == MemberTypes.Property || member.MemberType == MemberTypes.Field).ToList();
                            } // endif
                           
                        } // endif
                    } // endif
                } // endif
            } // endfor

            // When no segment matched, nothing is written and the method returns false.
            if (valueProperty != null)
            {
                success = SetPropertyValue(parentInstance, valueProperty, value);
            } // endif
            
            return success;
        } // end SetPropertyValue

        /// <summary>
        /// Gets the default value
        /// </summary>
        /// <returns>The default value.</returns>
        /// <param name="type">Type.</param>
        private static object GetDefault(Type type)
        {
            // Null becomes zero-like defaults for non-nullable types. A value type gives its
            // default instance, for example 0 for Int32 or false for Boolean. Other reference
            // types give string.Empty for string; otherwise null. Nullable<T> gives null.
            object result = null;
            bool nullable = false;

            if (type.IsGenericType)
            {
                nullable = type.GetGenericTypeDefinition() == typeof(Nullable<>);
            } // endif

            // Find value type
            if (type.IsValueType && !nullable)
            {
                result = Activator.CreateInstance(type); // boxed value type (like Int32, Double, etc.)
            } // endif
            else
            {
                if (!nullable)
                {
                    // For any reference type other than string, this yields null. The
                    // typeof(bool) and typeof(DateTime?) checks cannot be reached here, because
                    // both of those are value types.
                    result = type == typeof(bool) ? (object)false : type == typeof(string) ? string.Empty : type == typeof(DateTime?) ? null : (object)null;
                } // endif
            } // endif

            return result;
        } // end GetDefault

        /// <summary>
        /// Nulls the safe type conversions
        /// </summary>
        /// <returns>The safe change type.</returns>
        /// <param name="value">Value.</param>
        /// <param name="member">Member.</param>
        [DebuggerStepThrough]
        public static object NullableSafeChangeType(object value, MemberInfo member, bool ignoreFailedValues = false)
        {
            // Conversion is tried in a fixed order. First the value into the declared type, then
            // its ToString() into the declared type, then the value into the underlying
            // non-nullable type, then ToString() into the declared type again. Convert.ChangeType
            // throws for Nullable<T>, so for int? and input "5" the third attempt is the one that
            // yields 5.
            Type type = member is FieldInfo ? ((FieldInfo)member).FieldType: ((PropertyInfo)member).PropertyType; // get the member type
            Type underlyingType = Nullable.GetUnderlyingType(type) ?? type;

            object result = null;
            
            try
            {
                try
                {
                    result = (value == null) ? GetDefault(type) : Convert.ChangeType(value, type);
                } // end try
                catch (Exception)
                {
                    result = (value == null) ? GetDefault(type) : Convert.ChangeType(value.ToString(), type);
                } // end catch
            } // end try
            catch (Exception)
            {
                try
                {
                    result = (value == null) ? GetDefault(underlyingType) : Convert.ChangeType(value, underlyingType);
                } // end try
                catch (Exception)
                {
                    try
                    {
                        result = (value == null) ? GetDefault(type) : Convert.ChangeType(value.ToString(), type);
                    }
                    catch (Exception)
                    {
                        // Once every attempt has failed, the last exception is rethrown only for a
                        // non-empty value when ignoreFailedValues is false. Otherwise the result
                        // stays null.
                        if (value != null && !string.IsNullOrEmpty(value.ToString()) && !ignoreFailedValues)
                        {
                            throw;
                        } 
                    } // end catch
                } // end catch
            } // end catch

            return result;
        } // end NullableSafeChangeType

        /// <summary>
        /// Convenience method for changing type without concerns for nullables or the need to target the member
        /// </summary>
        /// <returns>The safe change type.</returns>
        /// <param name="value">Value.</param>
        /// <param name="type">Type.</param>
        [DebuggerStepThrough]
        public static object NullableSafeChangeType(object value, Type type)
        {
            // get the member type
            Type underlyingType = Nullable.GetUnderlyingType(type) ?? type;
            // since we aren't using a member we aren't worried about throwing any exceptions
            object result = null;
            // This overload converts to the underlying type only, so null gives the underlying
            // type's default. For int? that means 0, not null. Any conversion failure silently
            // returns null.
            try
            {
                result = (value == null) ? GetDefault(underlyingType) : Convert.ChangeType(value, underlyingType);
            } // end try
            catch (Exception)
            {
                try
                {
                    result = (value == null) ? GetDefault(underlyingType) : Convert.ChangeType(value.ToString(), underlyingType);
                }
                catch (Exception)
                {
                    
                } // end catch
            } // end catch

            return result;
        } // end NullableSafeChangeType

        /// <summary>
        /// Gets the element at a certain position in the ennumerable.
        /// </summary>
        /// <returns>The element at.</returns>
        /// <param name="index">Index.</param>
        /// <param name="enumerable">Enumerable.</param>
        public static object GetElementAt(int index, System.Collections.IEnumerable enumerable)
        {
            // Steps through the enumerator up to index. If the sequence is shorter, the loop still
            // ends once the counter reaches index, and null is returned. A negative index also
            // returns null after a single step.
            IEnumerator enumerator = enumerable.GetEnumerator();
            int counter = -1;
            object foundElement = null;
            do
            {
                counter++;
                if (enumerator.MoveNext())
                {
                    if (counter == index)
                    {
                        foundElement = enumerator.Current;
                    } // endif
                } // endif
            } while (counter < index); // enddo

            return foundElement;
        }

        /// <summary>
        /// Creates a list of type.
        /// </summary>
        /// <returns>The list of type.</returns>
        /// <param name="typeofList">Typeof list.</param>
        public static object CreateListOfType(Type typeofList)
        {
            // Get a reference to the closed List<T> Type.
            Type type = typeof(List<>);
            Type[] elementTypes = new Type[] { typeofList };
            Type constructedListType = type.MakeGenericType(elementTypes);
            // Create an instance of the List<T>.
            object obj = Activator.CreateInstance(constructedListType);
            return obj;
        }

        /// <summary>
        /// Gets the fully qualified property.
        /// </summary>
        /// <returns>The fully qualified property.</returns>
        /// <param name="objectType">Object type.</param>
        /// <param name="fullyQualifiedPropertyName">Fully qualified property name.</param>
        public static MemberInfo GetProperty(Type objectType, string fullyQualifiedPropertyName)
        {
            object associatedObject = null;
            return GetProperty(objectType, fullyQualifiedPropertyName, ref associatedObject);
        } // end GetFullyQualifiedProperty

        /// <summary>
        /// Gets the fully qualified property.
        /// </summary>
        /// <returns>The fully qualified property.</returns>
        /// <param name="objectType">Object type.</param>
        /// <param name="associatedObject">Associated object.</param>
        /// <param name="fullyQualifiedPropertyName">Fully qualified property name.</param>
        public static MemberInfo GetProperty(Type objectType, string fullyQualifiedPropertyName, ref object associatedObject)
        {
            MemberInfo foundProperty = null;
            string[] segments = fullyQualifiedPropertyName.Split('.');
            foreach (string itemProperty in segments)
            {
                // Unlike the other path walks, this one matches every member kind, methods
                // included. A method match leaves objectType unchanged.
                MemberInfo propertyInfo = objectType.GetMembers().Where(member => member.Name.ToLower() == itemProperty.ToLower()).FirstOrDefault();
                if (propertyInfo != null)
                {
                    if (propertyInfo is FieldInfo)
                    {
                        objectType = ((FieldInfo)propertyInfo).FieldType;
                    } // endif
                    else if (propertyInfo is PropertyInfo)
                    {
                        objectType = ((PropertyInfo)propertyInfo).PropertyType;
                    } // endif

                    // The associated object is followed through every property or field, value
                    // types included. GetPropertyValue returns null for a null object, and the
                    // chain stays null from then on.
                    if(propertyInfo is FieldInfo || propertyInfo is PropertyInfo)
                    {
                        associatedObject = GetPropertyValue(propertyInfo, associatedObject);
                    } // endif

                    foundProperty = propertyInfo;
                } // endif
            } // endfor
          
            return foundProperty;
        } // end GetFullyQualifiedProperty

        /// <summary>
        /// Gets a method from the source type - matching the parameter names
        /// </summary>
        /// <returns>The method.</returns>
        /// <param name="sourceType">Source type.</param>
        /// <param name="methodName">Method name.</param>
        /// <param name="parameterNames">Parameter names.</param>
        public static MethodInfo GetMethod(Type sourceType, string methodName, params string[] parameterNames)
        {
            // Parameters are matched by name only, ignoring order and type. The counter starts
            // again for each overload.
            int parameterCount = parameterNames.Length;
            int methodParameterMatches = 0;
            MethodInfo foundMethod = null;
            // start by finding methods which match the name - then match
            foreach (MethodInfo method in sourceType.GetMethods())
            {
                if (method.Name.ToLower() == methodName.ToLower())
                {
                    // now that we've found a method that matches, let's get into the parameters.
                    int foundParameterCount = method.GetParameters().Count();
                    if (parameterCount == foundParameterCount)
                    {
                        methodParameterMatches = 0;
                        foreach (ParameterInfo parmInfo in method.GetParameters())
                        {
                            if (parameterNames.Where(param => param.ToLower() == parmInfo.Name.ToLower()).Count() > 0)
                            {
                                methodParameterMatches++;
                            } // endif

                            if (methodParameterMatches == parameterCount)
                            {
                                //great - all our values match
                                foundMethod = method;
                                break;
                            } // endif
                        } // endfor
                    } // endif

                    if (foundMethod != null)
                    {
                        break;
                    } // endif
                } // endif
            } // enfdor

            return foundMethod;
        } // end GetMethod

        /// <summary>
        /// Builds x =&gt; x.Property == (PropertyType)value as an untyped LambdaExpression for
        /// Func&lt;sourceType, bool&gt;. Expression.Property throws when the name is not a property
        /// or field, and Convert throws when the constant cannot be cast to the property type.
        /// </summary>
        public static object CreatePredicate(Type sourceType, string propertyName, object propertyValue)
        {
            ParameterExpression parameter = Expression.Parameter(sourceType, "x");
            MemberExpression property = Expression.Property(parameter, propertyName);
            UnaryExpression convertExpression = Expression.Convert(Expression.Constant(propertyValue), property.Type);
            BinaryExpression equalsExpression = Expression.Equal(Expression.Property(parameter, propertyName), convertExpression);
            Type propertyType = typeof(Func<,>).MakeGenericType(sourceType, typeof(bool));
            return Expression.Lambda(propertyType, equalsExpression, parameter);
        }

        /// <summary>
        /// Gets the properties of an object.
        /// </summary>
        /// <returns>The properties.</returns>
        /// <param name="member">Member.</param>
        public static List<MemberInfo> GetProperties(Type objectType)
        {
            return objectType.GetMembers().Where(member => member.MemberType == MemberTypes.Property || member.MemberType == MemberTypes.Field).ToList();// will contain your attribues
        } // end GetProperties

        /// <summary>
        /// Determines whether this instance has attribute type the specified attributeType member.
        /// </summary>
        /// <returns><c>true</c> if this instance has attribute type the specified attributeType member; otherwise, <c>false</c>.</returns>
        /// <param name="attributeType">Attribute type.</param>
        /// <param name="member">Member.</param>
        public static bool HasAttributeType(Type attributeType, MemberInfo member)
        {
            return (member.GetCustomAttributes(attributeType, false).Length > 0);
        }// end HasAttributeType

        /// <summary>
        /// Determines whether the object type has any attribute type declared.
        /// </summary>
        /// <returns><c>true</c> if this instance has attribute type the specified attributeType objectType; otherwise, <c>false</c>.</returns>
        /// <param name="attributeType">Attribute type.</param>
        /// <param name="objectType">Object type.</param>
        public static bool HasAttributeType(Type attributeType, Type objectType)
        {
            bool foundAttribute = false;
            // The type-level check includes inherited attributes, but member-level checks do not.
            // Only public properties and fields are examined.
            Array attributeFound = objectType.GetCustomAttributes(attributeType, true);
            if(attributeFound.Length > 0)
            {
                foundAttribute = true;
            } // endif
            if(!foundAttribute)
            {
                MemberInfo[] members = objectType.GetMembers();
                Array foundAttributes;
                foreach(MemberInfo member in members)
                {
                    if(member.MemberType == MemberTypes.Property || member.MemberType == MemberTypes.Field)
                    {
                        foundAttributes = member.GetCustomAttributes(attributeType,false);
                        if(foundAttributes.Length > 0)
                        {
                            foundAttribute = true;
                            break;
                        } // endif
                    } // endif
                } // end foreach
            } // endif
            return foundAttribute;
        } // end HasAttributeType

        /// <summary>
        /// Gets the properties with matching attribute.
        /// </summary>
        /// <returns>The properties with matching attribute.</returns>
        /// <param name="objectType">Object type.</param>
        /// <param name="AttributeType">Attribute type.</param>
        public static List<MemberInfo> GetPropertiesWithMatchingAttribute(Type objectType, Type AttributeType)
        {
            List<MemberInfo> members = new List<MemberInfo>();
            MemberInfo[] properties = objectType.GetMembers();
            Array attributesFound;

            foreach (MemberInfo property in properties.Where(property => property.MemberType == MemberTypes.Property || property.MemberType == MemberTypes.Field))
            {
                attributesFound = property.GetCustomAttributes(AttributeType, false);
                if (attributesFound.Length > 0)
                {
                    members.Add(property);
                } // endif
            } // endfor
            return members;
        } // end GetPropertiesWithMatchingAttribute

        /// <summary>
        /// Gets the properties without any mathcing attribute
        /// </summary>
        /// <returns>The properties with matching attribute.</returns>
        /// <param name="objectType">Object type.</param>
        /// <param name="AttributeType">Attribute type.</param>
        public static List<MemberInfo> GetPropertiesWithoutMatchingAttribute(Type objectType, Type AttributeType)
        {
            // since we are using builders this function isn't as relevant for use - but for legacy type reasons we will 
            // keep it and only do the work for non-null objects
            List<MemberInfo> members = new List<MemberInfo>();

            if (objectType != null)
            {
                MemberInfo[] properties = objectType.GetMembers();
                Array attributesFound;

                foreach (MemberInfo property in properties.Where(property => property.MemberType == MemberTypes.Property || property.MemberType == MemberTypes.Field))
                {
                    attributesFound = property.GetCustomAttributes(AttributeType, false);
                    if (attributesFound.Length == 0)
                    {
                        members.Add(property);
                    } // endif
                } // endfor
            } // endif
            return members;
        }

        /// <summary>
        /// Gets the member info property attribute.
        /// </summary>
        /// <returns>The member info property attribute.</returns>
        /// <param name="objectInstance">Object instance.</param>
        public static T GetAttributeInstance<T>(object objectInstance)
        {
            T result = default(T);
            // get the rest info for the collection
            T[] records = objectInstance.GetType().GetCustomAttributes(typeof(T), false) as T[];
            if (records.Length > 0)
            {
                result = records[records.GetLowerBound(0)];
            } // endif
            else
            {
                //maybe it's associated with the member - in which case we should find it there
                T[] propertyRecords;
                MemberInfo[] members = objectInstance.GetType().GetMembers();
                foreach (MemberInfo member in members)
                {
                    propertyRecords = member.GetCustomAttributes(typeof(T), false) as T[];
                    if (propertyRecords.Length > 0)
                    {
                        result = propertyRecords[propertyRecords.GetLowerBound(0)];
                        break;
                    } // endif
                } // endforeach
            } // endif
            return result;
        } // end GetMemberInfoPropertyAttribute

        /// <summary>
        /// Gets the member info property attribute.
        /// </summary>
        /// <returns>The member info property attribute.</returns>
        /// <param name="member">Member.</param>
        public static T GetAttributeInstance<T>(MemberInfo member)
        {
            T result = default(T);
            // get the rest info for the collection
            T[] records = member.GetCustomAttributes(typeof(T), false) as T[];
            if (records.Length > 0)
            {
                result = records[records.GetLowerBound(0)];
            } // endif
            return result;
        } // end GetMemberInfoPropertyAttribute

        /// <summary>
        /// Gets a collection of all attributes as class instances on the 
        /// </summary>
        /// <returns>The attribute instances.</returns>
        /// <param name="objectType">Object type.</param>
        public static List<T> GetAttributeInstances<T>(Type objectType) where T : class
        {
            List<T> foundAttributes = new List<T>();
            
            T[] records = objectType.GetCustomAttributes(typeof(T), false) as T[];
            if (records != null)
            {
                foundAttributes.AddRange(records);
            } // endif 
            
            T[] propertyRecords;
            MemberInfo[] properties = objectType.GetMembers().Where(property => property.MemberType == MemberTypes.Property || property.MemberType == MemberTypes.Field).ToArray();
            foreach (MemberInfo property in properties)
            {
                propertyRecords = property.GetCustomAttributes(typeof(T), false) as T[];
                if (propertyRecords != null)
                {
                    foundAttributes.AddRange(propertyRecords);
                } // endif
            } // endforeach
            return foundAttributes;
        } // end GetAttributeInstances

        /// <summary>
        /// Gets the members property with matching member info property attribute value.
        /// </summary>
        /// <returns>The members property with matching member info property attribute value.</returns>
        /// <param name="objectType">Object type.</param>
        /// <param name="attributeInstance">Attribute instance.</param>
        /// <param name="propertyToCompare">Property to compare.</param>
        public static MemberInfo GetPropertyWithMatchingAttribute(Type objectType, Attribute attributeInstance, string propertyToCompare)
        {
            MemberInfo member = null;
            MemberInfo[] properties = objectType.GetMembers();
            Array propertyRecords;
            foreach (MemberInfo memberProperty in properties)
            {
                if (memberProperty.MemberType == MemberTypes.Property || memberProperty.MemberType == MemberTypes.Field)
                {
                    propertyRecords = memberProperty.GetCustomAttributes(attributeInstance.GetType(), false);
                    if (propertyRecords.Length > 0)
                    {
                        // Compares one named value of the member's first attribute with the same
                        // value on attributeInstance. A null value matches only a null value.
                        if (Equals(GetPropertyValue(propertyToCompare, propertyRecords.GetValue(0)), GetPropertyValue(propertyToCompare, attributeInstance)))
                        {
                            member = memberProperty;
                            break;
                        } // endif
                    } // endif
                } // endif
            } // endforeach
            return member;
        } // end GetMembersPropertyWithMatchingMemberInfoPropertyAttributeValue

        /// <summary>
        /// Creates a new instance of type<T></T>.
        /// </summary>
        /// <returns>The new object instance.</returns>
        public static T CreateNewObjectInstance<T>() where T : new()
        {
            // For a reference type T, default(T) is null, so an instance is created. For a value
            // type it is non-null, so the default value is returned unchanged.
            T result = default(T);
            if (result != null)
            {
                result = default(T);
            } // endif
            else
            {
                result = Activator.CreateInstance<T>();
            } // endif
            return result;
        } // end CreateNewObjectInstance

        /// <summary>
        /// Creates a new object instance of the instanceType provided
        /// </summary>
        /// <returns>The new instance.</returns>
        /// <param name="instanceType">Instance type.</param>
        public static object CreateNewObjectInstance(Type instanceType)
        {
            //currently a simple wrapper
            return Activator.CreateInstance(instanceType);
        }

        /// <summary>
        /// Creates a new object instance of the instanceType provided with any arguments provided
        /// </summary>
        /// <returns>The new instance.</returns>
        /// <param name="instanceType">Instance type.</param>
        /// <param name="args">Arguments.</param>
        public static object CreateNewObjectInstance(Type instanceType, params object[] args)
        {
            return Activator.CreateInstance(instanceType,args);
        } // end CreateNewObjectInstance


        /// <summary>
        /// Populates the object with default values.
        /// </summary>
        /// <param name="itemInstance">Item instance.</param>
        public static void PopulateObjectWithDefaults(object itemInstance)
        {
            Type objectType = itemInstance.GetType();
            Type propertyType;
            Type propertyUnderlyingType;
            foreach (MemberInfo member in objectType.GetMembers().Where(item => item.MemberType == MemberTypes.Field || item.MemberType == MemberTypes.Property))
            {
                propertyType = member is FieldInfo ? ((FieldInfo)member).FieldType : ((PropertyInfo)member).PropertyType;
                propertyUnderlyingType = Nullable.GetUnderlyingType(propertyType) ?? propertyType;
                // Every public property and field is set to the default of its underlying type.
                // Nullable members therefore receive 0 or false rather than null, and
                // reference-type members other than string get null.
                SetPropertyValue(itemInstance, member, GetDefault(propertyUnderlyingType));
            } // end foreach
        } // end PopulateObjectWithDefaults

        /// <summary>
        /// Gets the list differences.
        /// This will return a collection of all differences - if there is a modified option then the reporting type is no longer correct for the element
        /// </summary>
        /// <returns>The list differences.</returns>
        /// <param name="originalSource">Original source.</param>
        /// <param name="newSource">New source.</param>
        public static List<EnumerableDifference> GetListDifferences(IEnumerable originalSource, IEnumerable newSource)
        {
            // Membership is tested with Equals, at O(n*m) cost. Duplicates are not counted: [1,1]
            // against [1] reports nothing. A null element in the outer sequence makes Equals
            // throw. Both sources are enumerated several times, so they must be re-enumerable and
            // stable.
            List<EnumerableDifference> differenceResult = new List<EnumerableDifference>();
            //need to verify we have sources to compare
            if (originalSource != null && newSource != null)
            {
                object itemValue;
                bool foundValue;
                foreach (object newValue in newSource)
                {
                    itemValue = newValue;
                    foundValue = false;

                    //look for the value in the old source collection
                    foreach (object existingValue in originalSource)
                    {
                        if (existingValue.Equals(itemValue))
                        {
                            foundValue = true;
                            break;
                        }
                    }

                    //if not found then it's new
                    if (!foundValue)
                    {
                        differenceResult.Add(new EnumerableDifference { Reason = EnumerableDifferenceReason.Added, SourceItem = itemValue });
                    }
                }

                //now iterate the original source to determine which elements were removed
                foreach (object existingValue in originalSource)
                {
                    itemValue = existingValue;
                    foundValue = false;

                    //look for the value in the new source collection
                    foreach (object newValue in newSource)
                    {
                        if (newValue.Equals(itemValue))
                        {
                            foundValue = true;
                            break;
                        }
                    }

                    //if not found then it was removed
                    if (!foundValue)
                    {
                        differenceResult.Add(new EnumerableDifference { Reason = EnumerableDifferenceReason.Removed, SourceItem = itemValue });
                    }
                }
            }
            return differenceResult;
        }

        /// <summary>
        /// Gets the name of the method by.
        /// </summary>
        /// <returns>The method by name.</returns>
        /// <param name="ReferenceInstance">Reference instance.</param>
        /// <param name="MethodName">Method name.</param>
        public static MethodInfo GetMethodByName(object ReferenceInstance, string MethodName)
        {
            Type type = ReferenceInstance.GetType();
            return type.GetMethod(MethodName);
        }

        /// <summary>
        /// Creates the properties of a specific type based on the name and type provided - uses the TypeBuilder method to do so
        /// add any atribtues to it for objects on it
        /// </summary>
        /// <returns>The new type.</returns>
        /// <param name="propertyList">Property list.</param>
        public static Type CreateNewType(List<TypeBuiltProperty> propertyList)
        {
            TypeBuilder tb = GetTypeBuilder();
            // The constructor attribute combination amounts to Public. Without it CreateType would
            // emit no parameterless constructor, and Activator.CreateInstance would fail.
            ConstructorBuilder constructor = tb.DefineDefaultConstructor(MethodAttributes.FamANDAssem | MethodAttributes.Family | MethodAttributes.SpecialName | MethodAttributes.RTSpecialName);
            foreach (TypeBuiltProperty property in propertyList)
            {
                CreateProperty(tb, property.PropertyName, property.PropertyType);
            }

            Type objectType = tb.CreateType();
            return objectType;
        }

        /// <summary>
        /// Gets the type builder.
        /// </summary>
        /// <returns>The type builder.</returns>
        private static TypeBuilder GetTypeBuilder()
        {
            // Every call defines a new dynamic assembly that always uses the same type name. Types
            // from separate calls are therefore distinct even though they share a name, and each
            // one stays loaded for the life of the AppDomain.
            var typeSignature = "MyDynamicType";
            var an = new AssemblyName(typeSignature);
            AssemblyBuilder assemblyBuilder = AppDomain.CurrentDomain.DefineDynamicAssembly(an, AssemblyBuilderAccess.Run);
            ModuleBuilder moduleBuilder = assemblyBuilder.DefineDynamicModule("MainModule");
            TypeBuilder tb = moduleBuilder.DefineType(typeSignature,
                    TypeAttributes.Public |
                    TypeAttributes.Class |
                    TypeAttributes.AutoClass |
                    TypeAttributes.AnsiClass |
                    TypeAttributes.BeforeFieldInit |
                    TypeAttributes.AutoLayout, null);
            return tb;
        }

        /// <summary>
        /// Creates a property
        /// </summary>
        /// <param name="tb">Tb.</param>
        /// <param name="propertyName">Property name.</param>
        /// <param name="propertyType">Property type.</param>
        private static void CreateProperty(TypeBuilder tb, string propertyName, Type propertyType)
        {
            // Each property is backed by a private field named with an underscore prefix. Two
            // entries with the same name would define duplicate members.
            FieldBuilder fieldBuilder = tb.DefineField("_" + propertyName, propertyType, FieldAttributes.Private);

            PropertyBuilder propertyBuilder = tb.DefineProperty(propertyName, System.Reflection.PropertyAttributes.HasDefault, propertyType, null);
            MethodBuilder getPropMthdBldr = tb.DefineMethod("get_" + propertyName, MethodAttributes.FamANDAssem | MethodAttributes.Family | MethodAttributes.Public | MethodAttributes.HideBySig | MethodAttributes.SpecialName, propertyType, Type.EmptyTypes);
            ILGenerator getIl = getPropMthdBldr.GetILGenerator();
            getIl.Emit(OpCodes.Ldarg_0);
            getIl.Emit(OpCodes.Ldfld, fieldBuilder);
            getIl.Emit(OpCodes.Ret);

            MethodBuilder setPropMthdBldr = tb.DefineMethod("set_" + propertyName, MethodAttributes.FamANDAssem | MethodAttributes.Family | MethodAttributes.Public | MethodAttributes.HideBySig | MethodAttributes.SpecialName, null, new Type[] { propertyType });
            ILGenerator setIl = setPropMthdBldr.GetILGenerator();
            Label modifyProperty = setIl.DefineLabel();
            Label exitSet = setIl.DefineLabel();
            // The labels mark the setter body but no branch uses them, so the setter always just
            // stores the argument into the field.
            setIl.MarkLabel(modifyProperty);
            setIl.Emit(OpCodes.Ldarg_0);
            setIl.Emit(OpCodes.Ldarg_1);
            setIl.Emit(OpCodes.Stfld, fieldBuilder);
            setIl.Emit(OpCodes.Nop);
            setIl.MarkLabel(exitSet);
            setIl.Emit(OpCodes.Ret);

            propertyBuilder.SetGetMethod(getPropMthdBldr);
            propertyBuilder.SetSetMethod(setPropMthdBldr);
        }

        /// <summary>
        /// Gets the property with matching attribute.
        /// </summary>
        /// <returns>The property with matching attribute.</returns>
        /// <param name="attributeType">Attribute type.</param>
        /// <param name="objectType">Object type.</param>
        public static MemberInfo GetPropertyWithMatchingAttribute(Type attributeType, Type objectType)
        {
            List<MemberInfo> result = new List<MemberInfo>();
            // Unlike most lookups here, this one includes inherited attributes. It returns the
            // first match or null.
            IEnumerable<MemberInfo> members = objectType.GetMembers().Where(item => (item.MemberType == MemberTypes.Field || item.MemberType == MemberTypes.Property) && item.GetCustomAttributes(attributeType, true).Length > 0);
            if (members.Any())
            {
                result = members.ToList();
            } // endif
            return result.FirstOrDefault();
        }

        /// <summary>
        /// Determines whether this instance is class of type the specified dataObject matchingType.
        /// </summary>
        /// <returns><c>true</c> if this instance is class of type the specified dataObject matchingType; otherwise, <c>false</c>.</returns>
        /// <param name="dataObject">Data object.</param>
        /// <param name="matchingType">Matching type.</param>
        public static bool IsClassOfType(object dataObject, Type matchingType)
        {
            bool result = false;
            Type dataObjectType = dataObject.GetType();
            if (dataObjectType.IsClass)
            {
                // Only classes can match; boxed value types always return false. The BaseType test
                // is already covered by IsAssignableFrom.
                result = (dataObjectType.BaseType != null && dataObjectType.BaseType == matchingType) || (matchingType.IsAssignableFrom(dataObjectType));
            } // endif
            return result;
        }

        /// <summary>
        /// Setups the object instance defaults based on the default value attributes if present
        /// </summary>
        /// <param name="objectInstance">Object instance.</param>
        public static void SetupObjectInstanceDefaults(object objectInstance)
        {
            DefaultValue attributeDefinition;
            foreach (MemberInfo member in objectInstance.GetType().GetMembers().Where(property => property.MemberType == MemberTypes.Property || property.MemberType == MemberTypes.Field))
            {
                //does the property have an attribute
                if (HasAttributeType(typeof(DefaultValue), member))
                {
                    // Default values go through SetPropertyValue. Properties get converted values,
                    // while fields need a value that exactly matches their type, or the assignment
                    // silently fails.
                    attributeDefinition = GetAttributeInstance<DefaultValue>(member);
                    if (attributeDefinition != null)
                    {
                        SetPropertyValue(objectInstance, member, attributeDefinition.Value);
                    } // endif
                } // endif
            } // end foreach
        } // end SetupObjectInstanceDefaults

        /// <summary>
        /// Default value.
        /// </summary>
        [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field, AllowMultiple = false)]
        public class DefaultValue : Attribute
        {
            public DefaultValue(object value)
            {
                this.Value = value;
            }
            public object Value { get; set; }
        }

        /// <summary>
        /// Enumerable difference reason.
        /// </summary>
        public enum EnumerableDifferenceReason
        {
            Added,
            Removed
        }

        /// <summary>
        /// Enumerable difference.
        /// </summary>
        public class EnumerableDifference
        {
            /// <summary>
            /// Gets or sets the source item.
            /// </summary>
            /// <value>The source item.</value>
            public object SourceItem { get; set; }

            /// <summary>
            /// Gets or sets the reason.
            /// </summary>
            /// <value>The reason.</value>
            public EnumerableDifferenceReason Reason { get; set; }
        }

        /// <summary>
        /// Type built property.
        /// </summary>
        public class TypeBuiltProperty
        {
            /// <summary>
            /// Gets or sets the name of the property.
            /// </summary>
            /// <value>The name of the property.</value>
            public string PropertyName { get; set; }

            /// <summary>
            /// Gets or sets the type of the property.
            /// </summary>
            /// <value>The type of the property.</value>
            public Type PropertyType { get; set; }
        }
    }
}
