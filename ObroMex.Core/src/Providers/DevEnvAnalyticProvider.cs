/*
 * Records analytics calls in memory as readable text instead of sending them, so a development
 * screen can display them. Events, views and header changes are formatted and stamped with the
 * time and the calling method's name. Events and views are cleaned with TextHelper.ClearText
 * first. Entries go into a bounded list under a lock, and AnalyticOutput joins them with newlines,
 * oldest first.
 */
using ObroMex.Core.Infra.ExtensionMethods;
using ObroMex.Core.Interfaces;
using ObroMex.Core.IProviders;
using ObroMex.Core.Helpers;
using ObroMex.Core.Models.System;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.Text;

namespace ObroMex.Core.Providers
{
    public class DevEnvAnalyticProvider : IDevEnvAnalyticProvider, IAnalytic
    {
        private List<string> _analytics = new List<string>();
        public string AnalyticOutput
        {
            get
            {
                lock (_analytics)
                {
                    return String.Join("\n", _analytics);
                }
            }
        }

        public void TrackEvent(string action, string data = "")
        {
            // The single-action overload uses the action as both category and action, and the data
            // as the label.
            TrackEvent(action, action, data);
        }
        public void TrackEvent(string category, string action, string label)
        {
            category = TextHelper.ClearText(category);
            action = TextHelper.ClearText(action);
            label = TextHelper.ClearText(label);
            AddAnalytic($"Category = '{category}'\nAction = '{action}'\nLabel = '{label}'");
        }

        public void SetHeaders(List<AnalyticHeader> headers)
        {
            // A null or empty header list adds no entry.
            if (!headers.IsNullOrEmpty())
            {
                var result = new StringBuilder("Analytic Headers changed: ");
                headers.ForEach(h => result.Append("\n" + h.Name + " = '" + h.Value + "'"));
                AddAnalytic(result.ToString());
            }
        }

        public void TrackView(string viewName)
        {
            viewName = TextHelper.ClearText(viewName);

            AddAnalytic($"ViewName = '{viewName}'");
        }

        private void AddAnalytic(string analytic)
        {
            var stackTrace = new StackTrace();

            // Frame 1 is the method that called AddAnalytic, such as TrackView, and it becomes the
            // tag shown in brackets.
            string tag = stackTrace.GetFrame(1)?.GetMethod()?.Name;

            lock (_analytics)
            {
                // Removes the oldest entry once the count passes 30, so the list holds at most 31
                // entries: at 31 it drops to 30, then grows back to 31.
                if (_analytics.Count > 30)
                {
                    _analytics.RemoveAt(0);
                }
                // The time uses a fixed en-US culture with a 24-hour HH:mm:ss format, so the stamp
                // looks the same whatever the device's locale.
                _analytics.Add(DateTime.Now.ToString("HH:mm:ss", new CultureInfo("en-US")) + $" ({tag})" + "\n" + analytic + "\n");
            }
        }
    }
}
