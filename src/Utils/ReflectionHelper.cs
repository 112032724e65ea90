/*
 * Uses reflection to copy values from a JObject onto an object's public properties, through a
 * lazily created shared instance.
 */
using Newtonsoft.Json.Linq;
using System;
using System.Reflection;

namespace JalnoNor.DAQ.Utils
{
    public class ReflectionHelper
    {
        private static ReflectionHelper s_Helper = null;
        #region - 构造单例 -
        public static ReflectionHelper Instance()
        {
            if (s_Helper == null)
            {
                s_Helper = new ReflectionHelper();
            }
            return s_Helper;
        }
        #endregion

        /// <summary>
        /// 按属性名（不区分大小写）将 JObject 的值赋给实体，字符串属性取节点的文本
        /// </summary>
        public T SetEntityPropertyInfo<T>(JObject jObject, T entity) where T : new()
        {
            // A null entity is replaced by a new T, so callers must use the returned object.
            if (entity == null)
            {
                entity = new T();
            }
            foreach (PropertyInfo property in typeof(T).GetProperties())
            {
                // Property names match keys regardless of case, and a property with no matching
                // key keeps its current value.
                JToken token = jObject.GetValue(property.Name, StringComparison.OrdinalIgnoreCase);
                if (token == null)
                    continue;
                // String properties take the token's text, so a number 5 becomes "5". Other types
                // go through ToObject, which throws if the value cannot convert.
                property.SetValue(entity, property.PropertyType == typeof(string) ? token.ToString() : token.ToObject(property.PropertyType));
            }
            return entity;
        }
    }
}
