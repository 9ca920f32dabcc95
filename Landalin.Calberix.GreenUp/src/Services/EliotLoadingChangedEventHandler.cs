/*
 * Event signature reporting through a bool whether Eliot work is in progress.
 */
namespace Landalin.Calberix.GreenUp.Services
{
    public delegate void EliotLoadingChangedEventHandler(object sender, bool isLoading);
}
