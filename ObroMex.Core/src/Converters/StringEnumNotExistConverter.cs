using System;
using System.Reflection;
using ObroMex.Core.Interfaces;
using MvvmCross;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System.Linq;

namespace ObroMex.Core.Converters
{
    /// <summary>
    /// When try to parse Enum , you will asked for valid enum value from server's serialized object 
    /// that happened because of poorly maintance or time you change enum to optional value 
    /// by enable DefaultValueAttribute , this converter will control that for us .
    /// if DefaultValueAttribute exist this converter in some step return default Attribure value rather than 
    /// assigned enum value
    /// </summary>
    public class StringEnumNotExistConverter : StringEnumConverter
    {
        private readonly ILogService _logService = Mvx.IoCProvider.Resolve<ILogService>();

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            // 1) check that default attribute exist for enum to handle once exist
            System.ComponentModel.DefaultValueAttribute da = objectType.GetTypeInfo().GetCustomAttribute<System.ComponentModel.DefaultValueAttribute>();

            // 2) if type is nullable retrieve underlying type 
            if (objectType.IsConstructedGenericType &&
          objectType.GetGenericTypeDefinition() == typeof(Nullable<>))
                objectType = Nullable.GetUnderlyingType(objectType);

            // 3) try to check is value reader is valid member of enum, if not try 
            // to deal with default value or return Json converter default behaviour
            // which in NET Core will check if return value is null (reference type) or 
            // defualt value for enum (0)
            if (reader.Value != null && Enum.GetNames(objectType).Any(s => s == reader.Value.ToString() || s.ToLower() == reader.Value.ToString().ToLower()))
            {
                return base.ReadJson(reader, objectType, existingValue, serializer);
            }
            else
            {
                if (da != null)
                {
                    var defaultValue = da.Value;
                    // The default named "Null" is logged as a warning, but it is still returned.
                    if (defaultValue.ToString() == "Null")
                    {
                        _logService.LogInfoAndBreak($"Enum is not valid ! Enum Type : {objectType} , Enum Value : {reader.Value}");
                    }
                    // The attribute's value is returned as it stands, so any other DefaultValue is
                    // returned as well.
                    return defaultValue;
                }

                else
                {
                    // let json converter use default reader value , in this case json
                    // converter with check if enum is created as kind of nullable object 
                    // , which in this case will be null due to Json.NET behaviour or default
                    return null;
                }
            }
        }
    }
}
