/*
 * Tracks whether the app is in the background. It also runs async Init and StartListening, a
 * synchronous StopListening, and discovery updates given a message and an IP.
 */
using System.Threading.Tasks;
using ObroMex.Core.Models.System;

namespace ObroMex.Core.Interfaces
{
    public interface IApplicationContextService
    {
        bool IsOnBackground { get; set; }

        Task Init();

        Task StartListening();

        void StopListening();

        void UpdateDiscoveryInfo(string message, string IP);
    }
}
