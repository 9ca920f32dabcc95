using System.Collections.Generic;

namespace Landalin.Calberix.GreenUp.PlatformServices.Contracts
{
    /// <summary>
    /// Log sink that takes tagged info and error messages, with calls to clear the log and read all
    /// entries back.
    /// </summary>
    public interface IOutputService
    {
        void Info(string tag, string message);

        void Error(string tag, string message);

        void Clear();

        IEnumerable<string> GetAllLogs();
    }
}
