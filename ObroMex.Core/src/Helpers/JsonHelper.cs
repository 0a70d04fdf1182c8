/*
 * Wraps Newtonsoft.Json for serializing, deserializing, deep cloning, comparing and reading JSON
 * from local files or embedded resources. Reading funnels through DeSerializerResponse: LocalJson
 * and ResourceJson load text and pass it on with an optional token path. DeSerializerResponse
 * checks that the text is a JSON object, optionally narrows it with SelectToken, then deserializes
 * it. Failures are logged through a log service resolved from the IoC container and reach callers
 * as default(T) rather than as exceptions. SerializeObject writes dates as UTC, while
 * DeSerializerResponse converts them to local time, so a round trip through both shifts DateTime
 * kinds.
 */
using System;
using System.Linq;
using ObroMex.Core.Infra;
using ObroMex.Core.Infra.ExtensionMethods;
using ObroMex.Core.Interfaces;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Reflection;
using System.Threading.Tasks;

namespace ObroMex.Core.Helpers
{
    public static class JsonHelper
    {
        /// <summary>
        /// DateTimeZoneHandling.Utc converts DateTime values to UTC as they are written.
        /// </summary>
        public static string SerializeObject<T>(T objectToSend)
        {
            var serializerSettings = new JsonSerializerSettings()
            {
                DateTimeZoneHandling = DateTimeZoneHandling.Utc
            };
            return JsonConvert.SerializeObject(objectToSend, serializerSettings);
        }

        /// <summary>
        /// Returns default(T) in three cases: the text is not a JSON object, the selected text is
        /// blank, or any step throws (the exception is logged). A top-level array such as "[1,2]"
        /// counts as not a JSON object, because IsValidJSON uses JObject.Parse.
        /// </summary>
        public static T DeSerializerResponse<T>(string sReader, string path = null)
        {
            JsonSerializerSettings serializerSettings = new JsonSerializerSettings()
            {
                DateTimeZoneHandling = DateTimeZoneHandling.Local
            };

            T response = default(T);

            try
            {
                if (IsValidJSON(sReader))
                {
                    // path is a JSON path for SelectToken; for example, "data.items" deserializes
                    // only that subtree. If nothing matches, token is null and the resulting
                    // exception is caught below.
                    if (!String.IsNullOrEmpty(path))
                    {
                        var token = JObject.Parse(sReader).SelectToken(path);
                        // The token is turned back into text because the deserializer below works
                        // from a string.
                        sReader = token.ToString(Formatting.Indented);
                    }

                    if (!string.IsNullOrWhiteSpace(sReader))
                    {
                        response = JsonConvert.DeserializeObject<T>(sReader, serializerSettings);
                    }
                }
            }
            catch (Exception ex)
            {
                AppServices.GetIocDependcy<ILogService>().Error("API", ex.ToString());
            }

            return response;
        }

        /// <summary>
        /// Returns true only when the text parses as a JSON object. Arrays, primitives and
        /// malformed text return false because every exception from parsing is swallowed.
        /// </summary>
        public static bool IsValidJSON(string json)
        {
            try
            {
                JObject.Parse(json);
                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Converts with the default serializer. A failed conversion, or a null jObject, is logged
        /// with the target type and yields default(T).
        /// </summary>
        public static T TryGetObject<T>(JObject jObject)
        {
            T response = default(T);

            try
            {
                response = jObject.ToObject<T>();
            }
            catch (Exception ex)
            {
                AppServices.GetIocDependcy<ILogService>().LogInfoAndBreak(" Failed To TryGetObject" +
                                                                          $"Type Of {typeof(T)}, " +
                                                                          $"Json {jObject}, " +
                                                                          $"Exception " + ex
                                                                              .ToString());
            }

            return response;
        }

        /// <summary>
        /// Makes a deep copy by round-tripping through JSON on a thread-pool task, so only state
        /// that serializes is carried over. It uses default settings rather than the UTC settings
        /// of SerializeObject, and any exception surfaces when the task is awaited.
        /// </summary>
        public static Task<T> CloneObjectAsync<T>(T toCopy)
        {
            return Task.Run(() =>
                JsonConvert.DeserializeObject<T>(JsonConvert.SerializeObject(toCopy)));
        }

        /// <summary>
        /// Two null references are equal through ReferenceEquals, and exactly one null gives false.
        /// Otherwise the objects are equal only when their default-settings JSON text matches
        /// character for character.
        /// </summary>
        public static bool JsonCompare<T>(T obj, T another) where T : class
        {
            if (ReferenceEquals(obj, another)) return true;
            if ((obj == null) || (another == null)) return false;

            var jsonOfObj = JsonConvert.SerializeObject(obj);
            var jsonOfAnother = JsonConvert.SerializeObject(another);

            return jsonOfObj == jsonOfAnother;
        }

        /// <summary>
        /// Matches public properties by name, ignoring case through ToLower. The loop does not stop
        /// at the first match, so the last matching property wins.
        /// </summary>
        public static Value GetPropValue<Source, Value>(Source src, string propName) where Source : class
        {
            var response = default(Value);

            try
            {
                if (src.IsNull() || string.IsNullOrWhiteSpace(propName))
                {
                    return response;
                }

                var listProp = src.GetType().GetProperties().ToList();

                if (listProp.IsNullOrEmpty())
                {
                    return response;
                }

                foreach (var prop in listProp)
                {
                    if (prop.Name.ToLower() == propName.ToLower())
                    {
                        // The cast unboxes to the exact type. For example, an int property read as
                        // long throws InvalidCastException, which is logged, and default(Value) is
                        // returned.
                        response = (Value)prop.GetValue(src, null);
                    }
                }
            }
            catch (Exception ex)
            {
                AppServices.GetIocDependcy<ILogService>().LogInfoAndBreak(" Failed To GetPropValue" +
                                                                          $"Type Of {typeof(Source)}, " +
                                                                          "Prop Name " + propName + ", " +
                                                                          $"Exception " + ex.ToString());
            }

            return response;
        }

        /// <summary>
        /// Looks for fileName under the LocalApplicationData folder. A missing file leaves the
        /// content empty, so parsing fails and default(T) results without any file-related log
        /// entry.
        /// </summary>
        public static T LocalJson<T>(string fileName, string path = null)
        {
            T res = default(T);

            try
            {
                string jsonFileContent = "";
                var filePath = System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), fileName);

                if (System.IO.File.Exists(filePath))
                {
                    jsonFileContent = System.IO.File.ReadAllText(filePath);
                }

                res = DeSerializerResponse<T>(jsonFileContent, path);

            }
            catch (Exception ex)
            {
                AppServices.GetIocDependcy<ILogService>().LogInfoAndBreak(" Failed To LocalJson" +
                                                                          $"Type Of {typeof(T)}, " +
                                                                          "File Name " + fileName + ", " +
                                                                          $"Exception " + ex.ToString());
            }

            return res;
        }

        /// <summary>
        /// Picks the first manifest resource whose name contains fileName as a substring. For
        /// example, "Config.json" matches "X.Resources.Config.json", and when several names contain
        /// it, their listed order decides. No match returns default(T) without logging.
        /// </summary>
        public static T ResourceJson<T>(string fileName, string path = null)
        {
            T res = default(T);

            try
            {
                var assembly = Assembly.GetExecutingAssembly();
                var resourceName = assembly.GetManifestResourceNames().FirstOrDefault(r => r.Contains(fileName));

                if (string.IsNullOrEmpty(resourceName))
                {
                    return res;
                }

                string jsonFileContent = "";

                using (System.IO.StreamReader reader = new System.IO.StreamReader(assembly.GetManifestResourceStream(resourceName)))
                {
                    jsonFileContent = reader.ReadToEnd();
                }

                res = DeSerializerResponse<T>(jsonFileContent, path);
            }
            catch (Exception ex)
            {
                AppServices.GetIocDependcy<ILogService>().LogInfoAndBreak(" Failed To ResourceJson" +
                                                                          $"Type Of {typeof(T)}, " +
                                                                          "File Name " + fileName + ", " +
                                                                          $"Exception " + ex.ToString());
            }

            return res;
        }
    }
}
