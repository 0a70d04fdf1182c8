/*
 * An analytics service that is itself an IAnalytic and holds a list of IAnalytic providers.
 * Default providers are chosen by an optional environment mode, and headers can be read or set.
 */
using System.Collections.Generic;
using ObroMex.Core.Enums;
using ObroMex.Core.Models.System;
using ObroMex.Core.Models.System.BizModel;

namespace ObroMex.Core.Interfaces {
    public interface IAnalyticService: IAnalytic{

        List<IAnalytic> AnalyticProviders { get; }
        
        void SetDefaultLogProviders(EnvironmentMode? environmentMode = null);

        List<AnalyticHeader> GetAnalyticHeader();
        
        void SetAnalyticHeader();

    }      
}
