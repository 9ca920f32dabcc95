/*
 * Platform services for the app: version text, device details as key-value pairs, a switch to keep
 * the app from shutting down, and copying text to the clipboard.
 */
using System.Collections.Generic;

namespace Landalin.Calberix.GreenUp.PlatformServices.Contracts
{
    public interface IApplicationService
    {
        string GetVersion();

        Dictionary<string, string> GetDeviceInformation();

        bool ForceNotShuttingDown(bool force = true);

        void CopyTextToClipboard(string textToCopy);
    }
}
