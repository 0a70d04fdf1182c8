// Stand-in for the cloud push notification hub client (WindowsAzure.Messaging): template registrations are kept in
// memory per hub (as the hub would keep them); nothing is sent. Only the members ObroMex calls.
using System;
using System.Collections.Generic;
using Android.Content;

namespace WindowsAzure.Messaging
{
    public class NotificationHub
    {
        static readonly List<TemplateRegistration> _registrations = new List<TemplateRegistration>();
        readonly string _path;

        /// <summary>
        /// This stub ignores the connection string and context; the real client needs the
        /// connection string to reach the hub.
        /// </summary>
        public NotificationHub(string notificationHubPath, string connectionString, Context context)
        {
            _path = notificationHubPath;
        }

        public static IReadOnlyList<TemplateRegistration> Registrations
        {
            get
            {
                lock (_registrations)
                    return _registrations.ToArray();
            }
        }

        public TemplateRegistration RegisterTemplate(string pnsHandle, string templateName, string template, params string[] tags)
        {
            var registration = new TemplateRegistration(_path, pnsHandle, templateName, template, tags);
            lock (_registrations)
            {
                _registrations.RemoveAll(r => r.NotificationHubPath == _path && r.TemplateName == templateName);
                _registrations.Add(registration);
            }
            return registration;
        }

        public void UnregisterTemplate(string templateName)
        {
            lock (_registrations)
                _registrations.RemoveAll(r => r.NotificationHubPath == _path && r.TemplateName == templateName);
        }
    }

    public class TemplateRegistration
    {
        internal TemplateRegistration(string path, string pnsHandle, string templateName, string template, string[] tags)
        {
            NotificationHubPath = path;
            PnsHandle = pnsHandle;
            TemplateName = templateName;
            Template = template;
            Tags = tags;
        }

        public string RegistrationId { get; } = Guid.NewGuid().ToString("N");
        public string NotificationHubPath { get; }
        public string PnsHandle { get; }
        public string TemplateName { get; }
        public string Template { get; }
        public string[] Tags { get; }
    }
}
