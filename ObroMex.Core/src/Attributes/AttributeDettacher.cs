using System;
using System.Collections.Concurrent;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using ObroMex.Core.Interfaces;
using MvvmCross;

namespace ObroMex.Core.Attributes
{
    /// <summary>
    /// Builds URLs from the ApiUrl attributes on the methods of interface T, with paths cached per
    /// method name.
    /// </summary>
    public class AttributeDettacher<T>
    {
        #region Fields

        private static AttributeDettacher<T> _instance;

        /// <summary>
        /// Cache key is the caller name alone, so overloaded methods share one entry. Parallel API
        /// calls read and fill it from worker threads, so it is a concurrent dictionary.
        /// </summary>
        private readonly Type _toDetach;
        private readonly Func<string> _baseUrl;
        private readonly Lazy<ConcurrentDictionary<string, Attribute>> _attributesDictionary = new Lazy<ConcurrentDictionary<string, Attribute>>(() => new ConcurrentDictionary<string, Attribute>());
        #endregion

        #region Constructor
        /// <summary>
        /// Private contructor
        /// </summary>
        /// <param name="baseUrl">route of the api</param>
        private AttributeDettacher(Func<string> baseUrl)
        {
            if (typeof(T).IsInterface)
            {
                _toDetach = typeof(T);
                _baseUrl = baseUrl;
            }
            else
            {
                // Only interfaces are allowed, since the URL lives on the interface methods.
                throw new Exception($"{typeof(T).Name} must be an interface");
            }

        }
        #endregion

        #region Methods
        /// <summary>
        /// Method that return the full url from apiUrlAttribute
        /// </summary>
        /// <param name="callerName">Name of the caller method</param>
        /// <returns></returns>
        public string GetUrl([CallerMemberName]string callerName = "")
        {
            var url = string.Empty;

            // A cached null attribute is reused, so a missing attribute is not looked up again.
            if (_attributesDictionary.Value.TryGetValue(callerName, out var value))
            {
                url = GetUrlFrom(value);
            }
            else
            {
                try
                {
                    // Overloads of one name share its attribute (the first is read); a name the
                    // interface lacks is logged and only the base URL is returned.
                    var customAttribute = GetAttributeType(_toDetach.GetMethods().First(m => m.Name == callerName));
                    _attributesDictionary.Value[callerName] = customAttribute;
                    url = GetUrlFrom(customAttribute);
                }
                catch (Exception e)
                {
                    Mvx.IoCProvider.Resolve<ILogService>().HandleException(e);
                }
            }

            return _baseUrl?.Invoke() + url;
        }

        /// <summary>
        /// return the <see cref="AttributeDettacher{T}"/> instance
        /// </summary>
        /// <param name="baseUrl">Base api</param>
        /// <returns></returns>
        public static AttributeDettacher<T> Of(Func<string> baseUrl)
        {
            // Only one instance per T; a baseUrl passed on later calls is ignored, and so is its
            // function.
            _instance = _instance ?? new AttributeDettacher<T>(baseUrl);
            return _instance;
        }

        /// <summary>
        /// Method return the full api url with giving the interface type and base api url
        /// </summary>
        /// <param name="baseUrl">Base api url</param>
        /// <param name="caller">method caller name, default is taken calling method name</param>
        /// <returns></returns>
        public static string GetUrlWith(string baseUrl, [CallerMemberName] string caller = null)
        {
            string url = string.Empty;
            try
            {
                if (caller != null)
                {
                    url = GetUrlFrom(GetAttributeType(typeof(T).GetMethod(caller)));
                }
            }
            catch (Exception e)
            {
                Mvx.IoCProvider.Resolve<ILogService>().HandleException(e);
            }

            return baseUrl + url;
        }

        /// <summary>
        /// Takes the first attribute of any kind, so an ApiUrl that is not first on the method is
        /// missed.
        /// </summary>
        static Attribute GetAttributeType(MemberInfo mIfo) => mIfo.GetCustomAttributes().FirstOrDefault();

        static string GetUrlFrom(Attribute caller) => (caller as ApiUrlAttribute)?.Url;
        #endregion
    }
}
