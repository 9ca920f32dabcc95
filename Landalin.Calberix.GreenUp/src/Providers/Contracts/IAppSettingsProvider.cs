/*
 * Supplies the AppSettings object through a single Get call.
 */
namespace Landalin.Calberix.GreenUp.Providers.Contracts
{
    public interface IAppSettingsProvider
    {
        AppSettings Get();
    }
}
