/*
 * Plays the remote side of BluetoothBackdoorService: it subscribes to the service's request events
 * and answers each one. A scan gets each known device announced, a connection request gets the
 * matching known device connected, and a sent command makes it block for commandLatency. Known
 * devices come from InitWithDevices or BD_AddAvailableDevice and travel back as strings formatted
 * by BluetoothDeviceBuilder.
 */
using Landalin.Calberix.GreenUp.Domain;
using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using System.Linq;
using System.Threading.Tasks;
using Landalin.Calberix.GreenUp.Helpers;
using Landalin.Calberix.GreenUp.PlatformServices.Contracts;
using Landalin.Calberix.GreenUp.PlatformServices.Backdoors.Factories;
using FreshMvvm;
using Landalin.Calberix.GreenUp.Providers.Contracts;
using Landalin.Calberix.GreenUp.Providers.MockProviders;
using Landalin.Calberix.GreenUp.Domain.EliotModels;

namespace Landalin.Calberix.GreenUp.PlatformServices.Backdoors
{
    public class BluetoothReceiver
    {
        BluetoothBackdoorService bluetoothService;
        /// <summary>
        /// Default 50 ms, used both for the blocking wait on send and, via BD_SetTimeToWait, as the
        /// service's reply wait, so a command is answered after about twice this value.
        /// </summary>
        int? commandLatency = 50;
        const int connectionDelay = 20;
        /// <summary>
        /// Must be set before a scan or connection request, as both handlers enumerate it.
        /// </summary>
        IEnumerable<StationEntity> availableDevices;
        int? scanLatency;
        #region Backdoor Parameters
        public const string SettingsBackdoor_ClearCache = "SettingsBackdoor_ClearCache";
        public const string BluetoothBackdoor_AddAvailableDevice = "BluetoothBackdoor_AddAvailableDevice";
        #endregion
        public BluetoothReceiver(IBluetoothService bluetoothService)
        {
            // Any other IBluetoothService gives null here and the next line throws
            // NullReferenceException.
            this.bluetoothService = bluetoothService as BluetoothBackdoorService;
            this.bluetoothService.OnBluetoothCommandSent += OnBluetoothCommandSent;

            // The lambdas drop the handlers' Tasks, so the service's Invoke returns once the work
            // is queued.
            this.bluetoothService.OnBluetoothConnectionRequired += (sender, device) => OnBluetoothConnectionRequired(sender, device);
            this.bluetoothService.OnBluetoothDisconnectionRequired += OnBluetoothDisconnectionRequired;
            this.bluetoothService.OnBluetoothScanStarted += (sender) => OnBluetoothScanStarted(sender);
            this.bluetoothService.OnBluetoothScanStoped += OnBluetoothScanStoped;
            if (commandLatency.HasValue)
            {
                this.bluetoothService.BD_SetTimeToWait(commandLatency.ToString());
            }
        }
        public void InitWithDevices(IEnumerable<StationEntity> availableDevicesList, int? scanLatency = null, int? commandLatency = null)
        {
            // ToList copies the sequence, so BD_AddAvailableDevice can cast it to List;
            // scanLatency is always replaced, so omitting it clears it.
            availableDevices = availableDevicesList?.ToList();
            this.scanLatency = scanLatency;
            this.commandLatency = commandLatency ?? this.commandLatency;
            // Tests the parameter: InitWithDevices(list, 100) keeps 50 and sends nothing;
            // InitWithDevices(list, null, 200) stores and sends 200.
            if (commandLatency.HasValue)
            {
                bluetoothService.BD_SetTimeToWait(this.commandLatency.ToString());
            }
        }

        #region Bluetooth Events Reaction
        private void OnBluetoothScanStoped(object sender)
        {

        }
        private async Task OnBluetoothScanStarted(object sender)
        {
            await Task.Run(() =>
            {
                // With three devices and scanLatency 100, detections arrive about 100, 200 and 300
                // ms after the scan starts.
                foreach (var availableDevice in availableDevices)
                {
                    if (scanLatency.HasValue)
                    {
                        Task.Delay(scanLatency.Value).Wait();
                    }
                    var deviceAsParameter = new BluetoothDeviceBuilder(availableDevice).Build();
                    bluetoothService.BD_ShowNewDetectedDevice(deviceAsParameter);
                }
            });
        }
        private void OnBluetoothDisconnectionRequired(object sender)
        {

        }

        private async Task OnBluetoothConnectionRequired(object sender, StationEntity device)
        {
            await Task.Run(() =>
            {
                Task.Delay(connectionDelay).Wait();
                // The listed instance, not the requested one, is what gets connected; an unknown
                // device gets no answer and no connect event.
                var deviceFounded = availableDevices.FirstOrDefault(d => d.Equals(device));
                if (deviceFounded == null)
                {
                    return;
                }
                var deviceAsFormattedString = new BluetoothDeviceBuilder(deviceFounded).Build();
                bluetoothService.BD_ConnectDevice(deviceAsFormattedString);
            });
        }

        private void OnBluetoothCommandSent(object sender, byte[] command)
        {
            if (commandLatency.HasValue)
            {
                // Blocks the thread that called SendCommandToDevice, because the service raises
                // this event synchronously.
                Task.Delay(commandLatency.Value).Wait();
            }
        }
        #endregion

        #region Bluetooth Backdoor
        public void BD_AddAvailableDevice(string device)
        {
            // availableDevices is null or the List<StationEntity> that InitWithDevices made.
            if (availableDevices == null)
            {
                availableDevices = new List<StationEntity>();
            }
            var dev = BluetoothDeviceBuilder.BuildFromFormattedString(device);
            (availableDevices as List<StationEntity>).Add(dev);

            // Only devices with a DeviceId reach the mock provider, each under a new plant with
            // fresh random GUIDs.
            if (!string.IsNullOrEmpty(dev.DeviceId))
            {
                var mockPlants = new List<PlantModel>
                {
                    new PlantModel
                        {
                            Address = "1 Sample Street",
                            Country = "France",
                            ZipCode = "00000",
                            Name = "Default",
                            OwnerId = Guid.NewGuid().ToString(),
                            Id = Guid.NewGuid().ToString()
                        }
                };
                // A provider of another type gives null and both calls are skipped.
                var provider = FreshIOC.Container.Resolve<IEliotProvider>() as EliotMockProvider;
                provider?.AddPlants(mockPlants);
                provider?.AddDevicesToPlant(new[] { dev }, mockPlants.First());
            }
            
        }
        #endregion
    }
}
