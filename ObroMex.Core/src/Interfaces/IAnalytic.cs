/*
 * Analytics sink: tracks a view by name, tracks an event by action and data or by category, action
 * and label, and sets headers.
 */
using System.Collections.Generic;
using ObroMex.Core.Models.System;

namespace ObroMex.Core.Interfaces
{
    public interface IAnalytic
    {
        void TrackView(string viewName);

        void TrackEvent(string action, string data = "");

        void TrackEvent(string category, string action, string label);

        void SetHeaders(List<AnalyticHeader> headers);
    }
}
