using System.Threading.Tasks;
using ObroMex.Core.Attributes;
using ObroMex.Core.Models.Chart.Enums;
using ObroMex.Core.Models.Chart.Setup;
using ObroMex.Core.Models.Infra;

namespace ObroMex.Core.Interfaces.ApiServices
{
    /// <summary>
    /// Graph setup calls. All four use the same path, with {0} filled by the graph type.
    /// </summary>
    public interface ICardsApiService
    {
        /// <summary>
        /// Gets the setup.
        /// </summary>
        /// <returns>The setup.</returns>
        /// <param name="graphType">Cow card type</param> 
        [ApiUrl("/graphs/{0}")]
        Task<WebResult<T>> GetSetup<T>(GraphType graphType) where T : BaseSetupModel;

        /// <summary>
        /// Sets the setup.
        /// </summary>
        /// <returns>The setup.</returns>
        /// <param name="graphType">Emu type.</param>
        /// <param name="setupModel">Setup model.</param>
        [ApiUrl("/graphs/{0}")]
        Task<WebResult<SetupResultModel>> SetSetup(GraphType graphType, BaseSetupModel setupModel);

        /// <summary>
        /// Resets the setup.
        /// </summary>
        /// <returns>The setup.</returns>
        /// <param name="graphType">Emu type.</param>
        [ApiUrl("/graphs/{0}")]
        Task<WebResult<T>> ResetSetup<T>(GraphType graphType) where T : BaseSetupModel;

        /// <summary>
        /// Resets the setup.
        /// </summary>
        /// <returns>The setup as object</returns>
        /// <param name="graphType">Emu type.</param>
        [ApiUrl("/graphs/{0}")]
        Task<WebResult<object>> ResetSetupAsObject(GraphType graphType);
    }
}
