/*
 * Builds a Swagger 2.0 JSON document from methods by reflection. ToSwagger turns every method that
 * has at least one parameter into a POST path whose body is that first parameter. GetType maps
 * .NET types to schemas and emits class and enum types as $ref links, queuing them on first sight.
 * After the paths are built, the queue is drained into the definitions section, and describing one
 * type can queue more, so nested types are written too. The known-type set and the queue belong to
 * the instance and are never cleared, so a second ToSwagger call on the same factory leaves out
 * types the first call already wrote.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Reflection;

namespace Assets.Scripts.Components.Service.Swagger
{
    public class SwaggerFactory
    {
        public string BasePath { get; set; }
        public string XVerverUrl { get; set; }
        public string Host { get; set; }
        public string InfoVersion { get; set; }
        public string InfoDescription { get; set; }
        public string InfoTitle { get; set; }

        /// <summary>
        /// Maps a method to its path segment; by default a method named Login becomes path /Login.
        /// </summary>
        public Func<MethodInfo, string> GetRequestName { get; set; }
        /// <summary>
        /// Ensures each type is queued at most once, which also stops endless recursion on types
        /// that refer to themselves.
        /// </summary>
        private readonly HashSet<Type> _knowTypes = new HashSet<Type>();
        /// <summary>
        /// Referenced types whose definitions are still to be written.
        /// </summary>
        private readonly Queue<Type> _typesToWrite = new Queue<Type>();

        public SwaggerFactory()
        {
            GetRequestName = GetRequestNameDefault;
            BasePath = "/";
        }
        public string GetRequestNameDefault(MethodInfo methodInfo)
        {
            return methodInfo.Name;
        }

        /// <summary>
        /// useRef selects between a $ref link, used for properties, parameters and responses, and
        /// the full inline schema, used when writing the definitions section.
        /// </summary>
        private JsonNode GetType(Type type, bool useRef, string description)
        {
            var js = new JsonNode();
            // A nullable enum is a struct, so it skips this branch, is unwrapped below and gets an
            // inline string enum instead of a ref.
            if ((type.IsClass || type.IsEnum) && useRef && !type.IsArray && type != typeof(string))
            {
                js.SetProperty("$ref", "#/definitions/" + type.Name);
                if (!_knowTypes.Contains(type))
                {
                    _knowTypes.Add(type);
                    _typesToWrite.Enqueue(type);
                }
                return js;
            }

            // Unwrapping lets int? map to int32 like int; nullability shows only in the parent's
            // required list.
            var nullable = Nullable.GetUnderlyingType(type) ;
            if (nullable != null)
                type = nullable;

            if (description != null)
                js.SetProperty("description", description);

            if (type == typeof(string))
            {
                js.SetProperty("type", "string").SetProperty("format", "string");
                return js;
            }
            if (type == typeof(byte[]))
            {
                js.SetProperty("type", "string").SetProperty("format", "byte");
                return js;
            }
            if (type.IsArray)
            {
                // An array of a class or enum Foo becomes type array with items $ref Foo; string[]
                // gets inline string items.
                js.SetProperty("type", "array").SetProperty("items", GetType(type.GetElementType(), true, null));
                return js;
            }
            if (type.IsClass)
            {
                var properties = new JsonNode();
                var propertiesInfo = type.GetProperties();
                foreach (var prop in propertiesInfo)
                {
                    // A DescriptionAttribute on a property becomes that property's schema
                    // description.
                    var attribute = prop.GetCustomAttributes(typeof(DescriptionAttribute), false).FirstOrDefault() as DescriptionAttribute;
                    properties.SetProperty(prop.Name, GetType(prop.PropertyType, true, attribute?.Description));
                }
                js.SetProperty("type", "object").SetProperty("properties", properties);

                // Every property whose type is not Nullable<T> is listed as required, including
                // reference types such as string.
                var required = propertiesInfo.Where(k => IsRequired(k)).Select(k => k.Name).ToArray();
                if (required.Length > 0)
                    js.SetProperty("required", required);
                return js;
            }
            if (type.IsEnum)
            {
                // Enums are described by their member names, not their numeric values.
                js.SetProperty("type", "string").SetProperty("enum", Enum.GetNames(type));
                return js;
            }
            if (type == typeof(Guid))
            {
                js.SetProperty("type", "string").SetProperty("format", "uuid");
                return js;
            }
            if (type == typeof(int))
            {
                js.SetProperty("type", "integer").SetProperty("format", "int32");
                return js;
            }
            if (type == typeof(Int64))
            {
                js.SetProperty("type", "integer").SetProperty("format", "int64");
                return js;
            }
            if (type == typeof(float))
            {
                js.SetProperty("type", "number").SetProperty("format", "float");
                return js;
            }
            if (type == typeof(double))
            {
                js.SetProperty("type", "number").SetProperty("format", "double");
                return js;
            }
            if (type == typeof(DateTime))
            {
                js.SetProperty("type", "string").SetProperty("format", "date-time");
                return js;
            }
            if (type == typeof(Boolean))
            {
                js.SetProperty("type", "boolean");
                return js;
            }
            // Any other type, such as decimal, short or a struct, throws here and stops the whole
            // document from being built.
            throw (new Exception("Not supported type " + type.FullName));
        }

        private bool IsRequired(PropertyInfo propertyInfo)
        {
            // Only Nullable<T> properties count as optional.
            return Nullable.GetUnderlyingType(propertyInfo.PropertyType) == null;
        }

        public string ToSwagger(MethodInfo[] methods)
        {
            var paths = new JsonNode();
            
            foreach (var method in methods)
            {
                // Only the first parameter is used, as the request body; methods without
                // parameters get no path.
                var parameter = method.GetParameters().FirstOrDefault();
                if (parameter != null)
                {
                    var resultType = "string";
                    // Any class return other than string, arrays included, is advertised as
                    // application/json; value types and string are advertised as string.
                    if (method.ReturnType.IsClass && method.ReturnType != typeof(string))
                        resultType = "application/json";

                    var methodDesc = method.GetCustomAttributes(typeof(DescriptionAttribute), false).FirstOrDefault() as DescriptionAttribute;

                    // Each path gets one post operation whose body and 200 response schemas come
                    // from GetType with refs; the return type goes through GetType too, so a
                    // method returning void raises the unsupported-type exception.
                    paths.SetProperty(
                        "/" + GetRequestName.Invoke(method),
                        new JsonNode().SetProperty(
                            "post",
                            new JsonNode()
                                .SetProperty("consumes", new[] {"application/json"})
                                .SetProperty("produces", new[] {resultType})
                                .SetProperty("summary", "")
                                .SetProperty("description", methodDesc?.Description)
                                .SetProperty(
                                    "parameters",
                                    new[]
                                        {
                                            new JsonNode().SetProperty("in", "body")
                                                .SetProperty("name", "body")
                                                .SetProperty("required", true)
                                                .SetProperty("schema", GetType(parameter.ParameterType, true, null))
                                        })
                                .SetProperty(
                                    "responses",
                                    new JsonNode().SetProperty(
                                        "200",
                                        new JsonNode().SetProperty("description", "---")
                                            .SetProperty("schema", GetType(method.ReturnType, true, null))))));

                    // Class and enum types were already recorded by GetType, so this only adds
                    // types such as int, which the drain loop then skips.
                    if (!_knowTypes.Contains(parameter.ParameterType))
                    {
                        _knowTypes.Add(parameter.ParameterType);
                        _typesToWrite.Enqueue(parameter.ParameterType);
                    }
                    if (!_knowTypes.Contains(method.ReturnType))
                    {
                        _knowTypes.Add(method.ReturnType);
                        _typesToWrite.Enqueue(method.ReturnType);
                    }
                }
            }

            var types = new JsonNode();

            // Writing a definition with useRef false describes its properties with refs, which can
            // queue more types: an Order with a Customer property adds Customer during this same
            // loop.
            while (_typesToWrite.Count > 0)
            {
                var type = _typesToWrite.Dequeue();
                var typeDesc = type.GetCustomAttributes(typeof(DescriptionAttribute), false).FirstOrDefault() as DescriptionAttribute;
                if (type.IsClass || type.IsEnum)
                {
                    // string is a class but gets no definition, since GetType always describes it
                    // inline.
                    if(type != typeof(string))
                        types.SetProperty(type.Name, GetType(type, false, typeDesc?.Description));
                }
            }

            // Title, description, version, host, x-servers url and base path come from the
            // properties; schemes is fixed to http and the ip-address server variable gets a fixed
            // default.
            var res = new JsonNode()
                .SetProperty("swagger", "2.0")
                .SetProperty(
                    "info",
                    new JsonNode().SetProperty("title", InfoTitle).SetProperty("description", InfoDescription)
                        .SetProperty("version", InfoVersion))
                .SetProperty("host", Host)
                .SetProperty("schemes", new string[] {"http"})
                .SetProperty(
                    "x-servers",
                    new[]
                        {
                            new JsonNode().SetProperty("url", XVerverUrl)
                                .SetProperty(
                                    "variables",
                                    new JsonNode().SetProperty(
                                        "ip-address",
                                        new JsonNode().SetProperty("default", "127.0.0.1")))
                        })
                .SetProperty("basePath", BasePath)
                .SetProperty("produces", new[] {"application/json"})
                .SetProperty("paths", paths)
                .SetProperty("definitions", types);

            return res.ToString();
        }

    }
}
