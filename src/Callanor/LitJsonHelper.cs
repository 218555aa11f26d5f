/*
 * Adapts LitJson's JsonMapper to GameFramework's JSON helper interface, so the framework can
 * serialize objects and parse JSON into a given type.
 */
using System;
using static GameFramework.Utility.Json;
using LitJson;

namespace Callanor
{
    class LitJsonHelper : IJsonHelper
    {
        public string ToJson(object obj)
        {
            return JsonMapper.ToJson(obj);
        }

        public T ToObject<T>(string json)
        {
            return JsonMapper.ToObject<T>(json);
        }

        /// <summary>
        /// Only the generic overload is supported; this one always throws NotSupportedException.
        /// </summary>
        public object ToObject(Type objectType, string json)
        {
            throw new NotSupportedException("ToObject(Type objectType, string json)");
        }
    }
}
