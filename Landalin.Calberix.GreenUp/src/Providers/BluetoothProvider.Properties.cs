using System.Threading.Tasks;
using Landalin.Calberix.GreenUp.Domain;

namespace Landalin.Calberix.GreenUp.Providers
{
    /// <summary>
    /// Reads and writes of the registers that have their own property type: the register, the
    /// encoding and the decoding come from the type itself.
    /// </summary>
    public partial class BluetoothProvider
    {
        #region Get

        private async Task<T> GetProperty<T>(StationEntity stationEntity) where T : BornePropertyBase<T>, new()
        {
            var property = new T();
            return await GetProperty(stationEntity, property.BluetoothRegistre, property.BuildFromBytes);
        }

        #endregion

        #region Set

        private async Task<T> SetProperty<T>(StationEntity stationEntity, T newPropertyValue, bool useQueue = true) where T : BornePropertyBase<T>, new()
        {
            return await SetProperty(stationEntity, newPropertyValue.BluetoothRegistre, newPropertyValue,
                                     value => value.BuildBytes(), new T().BuildFromBytes, useQueue);
        }

        #endregion
    }
}
