/*
 * Drives a charging station over Bluetooth LE. Typed reads and writes, special commands and a
 * firmware flash are all turned into byte frames that go through SendCommand and
 * ExecuteNextCommand, which connect on demand, send the frame in 20-byte chunks and wait for
 * OnBluetoothFifoReceived to complete the single reply slot _waitCommandResultTask. Queued
 * commands run one at a time: each holds a TaskCompletionSource turn token in
 * _bluetoothCommandPipe, and the finishing command passes the turn on. The receive handler picks
 * one of three parsers from shared state: plain frames ended by a 0xFF marker two bytes before the
 * end, STK frames selected by _waitingSTKResult, and page-write replies selected by
 * _writeFlashModeEntered. A flash runs OpenStationToUpdateMode, then STK open, ProgramDevice page
 * writes, the leave-write frame and STK close, in that order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Landalin.Calberix.GreenUp.Domain;
using Landalin.Calberix.GreenUp.Domain.BluetoothCommand;
using Landalin.Calberix.GreenUp.Domain.BluetoothCommand.Base;
using Landalin.Calberix.GreenUp.Domain.Exceptions.Bluetooth;
using Landalin.Calberix.GreenUp.Domain.STK;
using Landalin.Calberix.GreenUp.Domain.Enums.STK_Enums;
using Landalin.Calberix.GreenUp.Helpers;
using Landalin.Calberix.GreenUp.PlatformServices.Contracts;
using Landalin.Calberix.GreenUp.Providers.Contracts;
using Landalin.Calberix.GreenUp.Services.Contracts;
using IntelHexFormatReader.Model;
using Landalin.Calberix.GreenUp.Domain.Enums;
using Landalin.Calberix.GreenUp.Domain.Exceptions;

namespace Landalin.Calberix.GreenUp.Providers
{
    public partial class BluetoothProvider : IBluetoothProvider
    {
        #region attributes
        /// <summary>
        /// Injected collaborators; _bluetoothService is the transport whose three events the
        /// constructor subscribes to, and the other services handle logging, settings and keeping
        /// the app alive during a flash.
        /// </summary>
        private readonly IBluetoothService _bluetoothService;
        private readonly ILoggerService _loggerService;
        private readonly IOutputService _outputService;
        private readonly IAppSettingsProvider _appSettingsProvider;
        private readonly IApplicationService _applicationService;

        /// <summary>
        /// Milliseconds PrepareDeviceForCommand waits for each connect attempt before counting it
        /// as a BluetoothConnectionTimeoutException.
        /// </summary>
        private const int _connectionTimeout = 10000;
        /// <summary>
        /// Reply wait in milliseconds used by ExecuteNextCommand when the caller passes no timeout
        /// of its own.
        /// </summary>
        private const int _commandTimeout = 2000;
        /// <summary>
        /// Reply wait for STK frames and for the 260-byte page-write frames, which take longer to
        /// send and process.
        /// </summary>
        private const int _stkCommandTimeout = 5000;
        /// <summary>
        /// Shared retry limit. OpenStationToUpdateMode, ExecuteLeaveWritePage and
        /// SendDataToWritePage loop 4 times. SendSTKCommand recurses while tryCounter is below 4,
        /// so a send that keeps failing is tried with counters 0 to 4, five sends in all. Passing
        /// this value as tryCounter, as the close-program call does, allows a single try.
        /// </summary>
        private const int _commandSTKRetryLimit = 4;
        /// <summary>
        /// PrepareDeviceForCommand tests retryCounter++ &gt;= 4 after each failed attempt. Attempts
        /// 1 to 4 push the counter from 0 to 4, and the fifth failure throws, so a station gets up
        /// to five connect attempts.
        /// </summary>
        private const int _connectionRetryLimit = 4;
        /// <summary>
        /// WaitForCommand gives a queued command this long to reach the head of the queue; on
        /// expiry it completes the token with false and throws a timeout.
        /// </summary>
        private const int _waitMyTurnTimeout = 5000; // besoin d'un timeout beaucoup + long car si une commande bloque, la précédente se traîne
        /// <summary>
        /// Size of one page-write frame: 2 sequence bytes at 0-1, 256 data bytes at 2-257, the XOR
        /// checksum at 0x102 (258) and the token at 0x103 (259).
        /// </summary>
        private const int _byteWriteLength = 260;
        /// <summary>
        /// Base pause in milliseconds after each 20-byte chunk; deviceDelayForTrameLattency is
        /// added on top of it.
        /// </summary>
        private const int _splitTrameLattency = 5;
        /// <summary>
        /// ResetBorne and DecommissionnerBorne sleep for this after receiving the station's reply
        /// and before decoding it.
        /// </summary>
        private const int _waitAfterReset = 10000; // wait after borne sends informations

        /// <summary>
        /// Extra pause per chunk while flashing. ProgramDevice resets it to 0 and adds 5 each time
        /// a page is refused. After three refusals the chunks are spaced 5 + 15 = 20 ms, and the
        /// raised value carries over to the following pages.
        /// </summary>
        private int deviceDelayForTrameLattency;

        /// <summary>
        /// FIFO of turn tokens, guarded by locking the queue itself. The token at the head belongs
        /// to the command allowed to run; ExecuteNextCommand removes its own token and completes
        /// the next pending one with true.
        /// </summary>
        private Queue<TaskCompletionSource<bool>> _bluetoothCommandPipe;
        /// <summary>
        /// Exists only while PrepareDeviceForCommand waits for a connection. The connected event
        /// completes it with the station and the disconnected event completes it with null.
        /// </summary>
        private TaskCompletionSource<StationEntity> _waitConnectionTask;
        /// <summary>
        /// Single reply slot. When it is non-null a command is waiting for its answer, and a second
        /// ExecuteNextCommand throws BluetoothWaitingForCommandResultException. The receive handler
        /// completes it with the assembled frame.
        /// </summary>
        private TaskCompletionSource<byte[]> _waitCommandResultTask;
        /// <summary>
        /// Created only in DirectDebugMode. DebugModeContinueSendCommand completes it with the
        /// bytes to send, and DebugModeStopSendCommand completes it with null, which aborts the
        /// command.
        /// </summary>
        private TaskCompletionSource<byte[]> _waitDebugModeForSendCommand;
        /// <summary>
        /// Plain-frame reply under assembly; null means the next notification starts a new reply.
        /// </summary>
        private List<byte> _commandLastResults;

        /// <summary>
        /// Set when a connect succeeds and cleared by the disconnected event; Equals against it
        /// decides whether PrepareDeviceForCommand must reconnect.
        /// </summary>
        private StationEntity _connectedDevice;

        /// <summary>
        /// True from a successful ExecuteWritePage until the leave frame or a failure, and it
        /// routes replies to the page-write parser. It is only consulted while _waitingSTKResult is
        /// non-null.
        /// </summary>
        private bool _writeFlashModeEntered;
        /// <summary>
        /// Big-endian prefix of each page-write frame, counting from 0 and stepping once per
        /// written page. The page-write parser drops replies whose first two bytes differ, so a
        /// page with number 3 only accepts replies starting 00 03.
        /// </summary>
        private short _writeFlashModeCurrentSequenceNumber;
        private short _writeFlashModeErrorsCounter;

        /// <summary>
        /// Guards against overlapping scans; ExecuteNextCommand also stops a running scan before it
        /// talks to a station.
        /// </summary>
        private bool _scanIsStarted;

        /// <summary>
        /// Set by SendSTKCommand to byte 5 of the framed command, which is the first payload byte.
        /// The STK parser accepts a first notification only when its byte 5 equals this value.
        /// </summary>
        private byte? _waitingSTKResult; // Command not null means "waiting for a newly arrived sequence"
        /// <summary>
        /// STK body collected across notifications, without the 5-byte header. SendSTKCommand
        /// resets it and the two fields below before each send.
        /// </summary>
        List<byte> _stkLastResults;
        /// <summary>
        /// The 5-byte header of the first STK notification, prepended again when the full frame is
        /// handed back.
        /// </summary>
        byte[] _stkFirstHeaderBytes;
        /// <summary>
        /// STK body length read big-endian from bytes 2 and 3 of the first notification; collection
        /// stops once the body reaches it.
        /// </summary>
        short _stkExpectedLengthResult;
        #endregion

        #region Properties

        /// <summary>
        /// Counter behind SequenceNumber, static and so shared by every provider instance.
        /// </summary>
        private static byte sequenceNumber;
        /// <summary>
        /// Returns values 1 to 255 and skips 0. For example, at 254 it returns 255; on the next
        /// call it sees 255, resets to 0 and returns 1.
        /// </summary>
        protected static byte SequenceNumber
        {
            get
            {
                if (sequenceNumber == Byte.MaxValue)
                {
                    sequenceNumber = 0;
                }
                return ++sequenceNumber;
            }
        }
        /// <summary>
        /// Sequence byte of the last STK frame built, assigned in SendSTKCommand.
        /// </summary>
        protected static byte LastCommandSequenceNumber;

        #endregion

        #region ctor
        /// <summary>
        /// Subscribing to the three service events is what feeds replies to the parsers and
        /// completes connection waits, so no command can finish without it.
        /// </summary>
        public BluetoothProvider(IBluetoothService bluetoothService, ILoggerService logger, IOutputService outputService, IAppSettingsProvider appSettingsProvider, IApplicationService applicationService)
        {
            _bluetoothService = bluetoothService;
            _outputService = outputService;
            _loggerService = logger;
            _appSettingsProvider = appSettingsProvider;
            _applicationService = applicationService;

            _bluetoothService.OnBluetoothFifoReceived += OnBluetoothFifoReceived;
            _bluetoothService.OnBluetoothDeviceConnected += OnBluetoothDeviceConnected;
            _bluetoothService.OnBluetoothDeviceDisconnected += OnBluetoothDeviceDisconnected;

            _bluetoothCommandPipe = new Queue<TaskCompletionSource<bool>>();
        }
        #endregion

        #region live properties
        /// <summary>
        /// When true, ExecuteNextCommand raises OnBluetoothFifoReadyToBeSend with each command and
        /// holds it until one of the DebugMode methods releases it.
        /// </summary>
        public bool DirectDebugMode { get; set; }

        /// <summary>
        /// Only valid while a station is connected; with _connectedDevice null the getter throws a
        /// NullReferenceException.
        /// </summary>
        public IDictionary<string, string> LastIosIdentifier
        {
            get
            {
                return _connectedDevice.PlatformiOsDeviceIdentifiers;
            }
        }

        public event BluetoothFirmwareUpdateProgressEventHandler OnBluetoothFirmwareUpdateProgress;
        public event BluetoothFifoReceivedEventHandler OnBluetoothFifoReceivedEvent;
        public event BluetoothFifoReadyToBeSendEventHandler OnBluetoothFifoReadyToBeSend;
        public event BluetoothExceptionEventHandler OnBluetoothException;

        #endregion

        #region Scan

        /// <summary>
        /// A second call while a scan runs returns at once. Otherwise the callback is attached to
        /// OnBluetoothDeviceDetected and the scan runs for delay milliseconds, 10 s by default.
        /// </summary>
        public async Task StartScanBluetooth(Action<StationEntity> bluetoothDeviceFoundAction, int delay = 10000)
        {
            if (_scanIsStarted)
            {
                return;
            }

            _scanIsStarted = true;
            _outputService.Info("info", "Launching BLE Scan");

            _bluetoothService.OnBluetoothDeviceDetected += (sender, device) => bluetoothDeviceFoundAction(device);
            _bluetoothService.StartSanBluetooth();

            await Task.Delay(delay);

            // The flag is checked again because StopScanBluetooth or ExecuteNextCommand may
            // already have ended the scan during the delay.
            if (_scanIsStarted)
            {
                StopScanBluetooth();
            }
        }

        /// <summary>
        /// Does nothing when no scan runs, so the timed stop and an explicit stop can both happen.
        /// </summary>
        public void StopScanBluetooth()
        {
            if (!_scanIsStarted)
            {
                return;
            }

            _outputService.Info("info", "Stopping BLE Scan");
            _bluetoothService.StopScanBluetooth();
            _scanIsStarted = false;
        }

        /// <summary>
        /// Turns hex text into bytes and sends them through the normal queue. With addEndOfTrame,
        /// 0xFF is appended, then a CRC over all bytes including that 0xFF is formatted as four hex
        /// digits and parsed back into two bytes. This gives the layout the plain-frame parser
        /// recognises as finished. For example, "0102" is sent as 01 02 FF followed by the two CRC
        /// bytes.
        /// </summary>
        public async Task<byte[]> SendCustomCommand(StationEntity stationEntity, string command, bool addEndOfTrame = true)
        {
            var commandBytes = HexadecimalHelper.HexStringToByteArray(command).ToList();

            if (addEndOfTrame)
            {
                commandBytes.Add(0xFF);
                var crcBytes = HexadecimalHelper.HexStringToByteArray(CRCHelper.ModRTU_CRC(commandBytes.ToArray()).ToString("X4"));
                commandBytes.AddRange(crcBytes);
            }

            return await SendCommand(stationEntity, commandBytes.ToArray());
        }

        #endregion

        #region Events

        /// <summary>
        /// Completes the pending connect, if any; PrepareDeviceForCommand stores the returned
        /// station as the connected one.
        /// </summary>
        private void OnBluetoothDeviceConnected(object sender, StationEntity device)
        {
            _waitConnectionTask?.TrySetResult(device);
        }

        /// <summary>
        /// Clearing the connection makes the next command reconnect; completing with null makes a
        /// pending connect fail with BluetoothConnectionException.
        /// </summary>
        private void OnBluetoothDeviceDisconnected(object sender, StationEntity device)
        {
            _connectedDevice = null;
            _waitConnectionTask?.TrySetResult(null);
        }

        /// <summary>
        /// Every notification is first raised to subscribers. The data then goes to the plain-frame
        /// parser, or, while _waitingSTKResult is set, to the page-write or STK parser.
        /// </summary>
        private void OnBluetoothFifoReceived(object sender, byte[] bytes)
        {
            OnBluetoothFifoReceivedEvent?.Invoke(this, bytes);

            if (_waitingSTKResult == null)
            {
                #region Processing trame result

                _outputService.Info("FIFO", $"FIFO READ : {bytes.ToHexString()}");

                // No reply under assembly, so this notification starts a new one.
                bool waitForNewCommand = _commandLastResults == null;

                // A reply is complete when the notification is shorter than a full 20-byte chunk,
                // or when its third-from-last byte is the 0xFF marker followed by two CRC bytes. A
                // full 20-byte chunk whose byte 17 is not 0xFF waits for more. A notification
                // shorter than 3 bytes counts as finished by length, so the index is never read.
                bool isCommandResultFinished = bytes.Length < 20 ||
                                               bytes[bytes.Length - 3] == 0xFF;

                // The first notification becomes the buffer, and later ones are appended by
                // whichever branch below applies.
                if (waitForNewCommand)
                {
                    _commandLastResults = bytes.ToList();
                }

                if (isCommandResultFinished)
                {
                    if (!waitForNewCommand)
                    {
                        _commandLastResults.AddRange(bytes);
                    }
                }
                else if (!waitForNewCommand)
                {
                    _commandLastResults.AddRange(bytes);
                }

                // Hands the reply to the waiting ExecuteNextCommand and resets the buffer. With no
                // waiter the reply is dropped through the null-conditional.
                if (isCommandResultFinished)
                {
                    _waitCommandResultTask?.TrySetResult(_commandLastResults.ToArray());
                    _commandLastResults = null;
                }

                #endregion
            }
            else
            {
                // Page-write replies carry the big-endian page sequence number in bytes 0 and 1. A
                // reply for another page, such as a late answer to an earlier try, is ignored and
                // the waiter keeps waiting until its timeout.
                if (_writeFlashModeEntered)
                {
                    #region Processing write STK result

                    _outputService.Info("STK", $"STK Write received : {bytes.ToHexString()}");

                    if (BitConverter.ToInt16(new byte[] { bytes[1], bytes[0] }, 0) != _writeFlashModeCurrentSequenceNumber)
                    {
                        _outputService.Info("STK", $"Expected result to sequence {_writeFlashModeCurrentSequenceNumber}. Ignoring this trame.");
                        return;
                    }

                    // The whole notification is the result; SendDataToWritePage reads its status
                    // from byte 2.
                    _waitCommandResultTask?.TrySetResult(bytes);

                    #endregion

                }
                else
                {
                    #region Processing STK result

                    _outputService.Info("STK", $"STK received : {bytes.ToHexString()}");

                    // Null means this notification must be the start of a new STK reply.
                    bool waitForNewCommand = _stkLastResults == null;

                    int bytesIndexStart = 0;
                    if (waitForNewCommand)
                    {
                        // The start must have more than 5 bytes and echo the command byte at index
                        // 5. Anything else is dropped, and the sender then times out if no
                        // matching start arrives.
                        if (bytes.Length <= 5 || bytes[5] != _waitingSTKResult)
                        {
                            _outputService.Info("STK", $"Expected result to command {_waitingSTKResult}. Ignoring this trame.");
                            return;
                        }

                        _stkFirstHeaderBytes = new byte[] {
                            bytes[0],
                            bytes[1],
                            bytes[2],
                            bytes[3],
                            bytes[4]
                        };
                        _stkLastResults = new List<byte>();
                        // Big-endian length from bytes 2 and 3, reversed for BitConverter's byte
                        // order. For example, 00 0B gives 11 body bytes.
                        _stkExpectedLengthResult = BitConverter.ToInt16(new byte[] {
                                bytes[3],
                                bytes[2],
                            }, 0);
                        // The first 5 bytes are the header kept above, so body collection starts
                        // at index 5.
                        _outputService.Info("STK", $"First trame detected. Length = {_stkExpectedLengthResult}");

                        // ignore 5 first bytes
                        bytesIndexStart = 5;
                    }
                    // Copies only up to the expected length, so a chunk holding the body's end
                    // plus the checksum contributes just the body part here.
                    for (int i = bytesIndexStart; _stkLastResults.Count < _stkExpectedLengthResult && i < bytes.Length; i++)
                    {
                        _stkLastResults.Add(bytes[i]);
                    }

                    // The body is not complete yet, so the next notification continues it.
                    if (_stkLastResults.Count < _stkExpectedLengthResult)
                    {
                        return;
                    }

                    // The last byte of the notification that completed the body is taken as the
                    // frame checksum.
                    _stkLastResults.Add(bytes[bytes.Length - 1]);

                    // Rebuilds header + body + checksum, the full frame that SendSTKCommand checks
                    // with its XOR and then strips.
                    var fullTrame = _stkFirstHeaderBytes.Concat(_stkLastResults).ToArray();

                    _waitCommandResultTask?.TrySetResult(fullTrame);

                    #endregion
                }
            }
        }

        #endregion

        #region Get

        /// <summary>
        /// Reads a register and decodes its payload as UTF-8 text.
        /// </summary>
        private async Task<string> GetPropertyString(StationEntity stationEntity, CodesRegistre codeRegistre)
        {
            return await GetProperty(stationEntity, codeRegistre, s => HexadecimalHelper.ToUTF8String(s));
        }

        /// <summary>
        /// Builds a read command, sends it through the queue and lets BluetoothCommand extract and
        /// convert the payload. VersionFirmware is read without the support check. On failure the
        /// sent and received frames are attached to the exception's Data as hex before it is
        /// rethrown.
        /// </summary>
        private async Task<T> GetProperty<T>(StationEntity stationEntity, CodesRegistre codeRegistre,
                                                     Func<byte[], T> buildFromBytesFunction)
        {
            byte[] sentCommand = new byte[] { };
            byte[] commandResult = new byte[] { };

            try
            {
                if (codeRegistre != CodesRegistre.VersionFirmware && !codeRegistre.IsSupportedByStation(stationEntity))
                {
                    throw new BluetoothCommandNotSupportedException();
                }

                var command = new BluetoothCommand<T>(CodesFonction.Read, codeRegistre);
                sentCommand = command.BuildTrameCommand();
                commandResult = await SendCommand(stationEntity, sentCommand);

                return command.GetDataFromTrameResult(commandResult, buildFromBytesFunction);
            }
            catch (Exception ex)
            {
                ex.Data.Add("Sent Commands", HexadecimalHelper.ToHexString(sentCommand));
                ex.Data.Add("Received Commands", HexadecimalHelper.ToHexString(commandResult));
                throw ex;
            }
        }
        #endregion

        #region Set

        /// <summary>
        /// Writes UTF-8 text and compares newValue with the hex text of the reply. Every caller in
        /// this class discards the result.
        /// </summary>
        private async Task<bool> SetPropertyString(StationEntity stationEntity, CodesRegistre codeRegistre, string newValue)
        {
            string returned = await SetProperty(stationEntity, codeRegistre, newValue, HexadecimalHelper.UTF8StringToByteArray,
                                   (s) => HexadecimalHelper.ToHexString(s));

            return returned == newValue;
        }

        /// <summary>
        /// Writes a UTF-8 provisioning value. A first reply byte other than 1 is reported as
        /// BluetoothCommissionningAlreadyExists.
        /// </summary>
        private async Task SetProvisionningProperty(StationEntity stationEntity, CodesRegistre codeRegistre, string newValue)
        {
            byte[] returned = await SetProperty(stationEntity, codeRegistre, newValue, HexadecimalHelper.UTF8StringToByteArray,
                                                s => s);
            if (returned[0] != 1)
            {
                throw new BluetoothCommissionningAlreadyExists();
            }
        }

        /// <summary>
        /// Horloge skips the support check; PrepareDeviceForCommand writes it on every new
        /// connection. useQueue = false lets that write run while the calling command already holds
        /// the queue turn.
        /// </summary>
        private async Task<Y> SetProperty<T, Y>(StationEntity stationEntity, CodesRegistre codeRegistre, T newPropertyValue,
                                                Func<T, byte[]> buildFromValueFunction,
                                                Func<byte[], Y> buildResultFromBytesFunction,
                                                bool useQueue = true)
        {
            if (codeRegistre != CodesRegistre.Horloge && !codeRegistre.IsSupportedByStation(stationEntity))
            {
                throw new BluetoothCommandNotSupportedException();
            }

            var command = new BluetoothCommand<T>(CodesFonction.Write, codeRegistre, newPropertyValue);

            var commandResult = await SendCommand(stationEntity, command.BuildTrameCommand(buildFromValueFunction),
                                                  true, null, useQueue);

            return command.GetDataFromTrameResult(commandResult, buildResultFromBytesFunction);
        }
        #endregion

        #region Diag

        /// <summary>
        /// Three big-endian bytes padded to a uint. {0, b0, b1, b2} reversed is read little-endian,
        /// so 01 02 03 gives 0x010203 = 66051.
        /// </summary>
        public async Task<uint> GetNumeroSerieBorne(StationEntity stationEntity)
        {
            return await GetProperty<uint>(stationEntity, CodesRegistre.NumeroSerie,
                 bytes => BitConverter.ToUInt32(new[] { (byte)0x00, bytes[0], bytes[1], bytes[2] }.Reverse().ToArray(), 0));
        }

        /// <summary>
        /// Two big-endian bytes reversed for BitConverter, so 00 05 gives reference value 5.
        /// </summary>
        public async Task<ReferenceBorne> GetReferenceBorne(StationEntity stationEntity)
        {
            return await GetProperty<ReferenceBorne>(stationEntity, CodesRegistre.ReferenceBorne,
                 bytes => (ReferenceBorne)BitConverter.ToUInt16(bytes.Reverse().ToArray(), 0));
        }

        public async Task<NumeroTracabilite> GetTracabilityBorne(StationEntity stationEntity)
        {
            return await GetProperty<NumeroTracabilite>(stationEntity);
        }

        public async Task<BorneFirmwareVersion> GetNumeroVersionBorne(StationEntity stationEntity)
        {
            return await GetProperty<BorneFirmwareVersion>(stationEntity);
        }

        public async Task<BorneHardwareVersion> GetNumeroVersionMaterielleBorne(StationEntity stationEntity)
        {
            return await GetProperty<BorneHardwareVersion>(stationEntity);
        }

        /// <summary>
        /// BitConverter.ToBoolean is true for any non-zero first byte.
        /// </summary>
        public async Task<bool> GetKitComStatusBorne(StationEntity stationEntity)
        {
            return await GetProperty<bool>(stationEntity, CodesRegistre.PresenceKitCom,
                bytes => BitConverter.ToBoolean(bytes, 0));
        }

        public async Task<AutomationModeCapacities> GetNumeroAutomationCapacity(StationEntity stationEntity)
        {
            return await GetProperty<AutomationModeCapacities>(stationEntity, CodesRegistre.AutoModePossibilite,
                                  bytes => (AutomationModeCapacities)bytes[0]);
        }


        #endregion

        #region Charge

        public async Task<ChargeStatus> GetStatusChargeBorne(StationEntity stationEntity)
        {
            return await GetProperty<ChargeStatus>(stationEntity, CodesRegistre.EtatCharge,
                                         bytes => (ChargeStatus)bytes[0]);
        }

        public async Task<ErreurCodification> GetErrorCodificationBorne(StationEntity stationEntity)
        {
            return await GetProperty<ErreurCodification>(stationEntity, CodesRegistre.ErreurCodification,
                                         bytes => (ErreurCodification)bytes[0]);
        }

        public async Task<RapportCharge> GetLastChargeReport(StationEntity stationEntity)
        {
            return await GetProperty<RapportCharge>(stationEntity);
        }

        public async Task<EtatBorne> GetStatusBorne(StationEntity stationEntity)
        {
            return await GetProperty<EtatBorne>(stationEntity, CodesRegistre.EtatBorne,
                bytes => (EtatBorne)bytes[0]);
        }

        public async Task<bool> GetLancerChargeBorne(StationEntity stationEntity)
        {
            return await GetProperty<bool>(stationEntity, CodesRegistre.Charge,
                                     bytes => BitConverter.ToBoolean(bytes, 0));
        }

        /// <summary>
        /// Returns the raw register payload with no conversion.
        /// </summary>
        public async Task<List<byte>> GetChargingCourantBorne(StationEntity stationEntity)
        {
            return await GetProperty<List<byte>>(stationEntity, CodesRegistre.CourantCharge, (bytes) => bytes.ToList());
        }

        public async Task<ModeCharge> GetChargingModeBorne(StationEntity stationEntity)
        {
            return await GetProperty<ModeCharge>(stationEntity, CodesRegistre.ModeCharge,
                (bytes) => (ModeCharge)bytes[0]);
        }

        public async Task<BornePlanning> GetPlanning(StationEntity stationEntity)
        {
            return await GetProperty<BornePlanning>(stationEntity);
        }

        public async Task<string> GetWifiNameBorne(StationEntity stationEntity) => await GetPropertyString(stationEntity, CodesRegistre.NomWifi);

        public async Task<string> GetWifiKeyBorne(StationEntity stationEntity) => await GetPropertyString(stationEntity, CodesRegistre.ClefWifi);

        public async Task<BorneHorloge> GetHorloge(StationEntity stationEntity)
        {
            return await GetProperty<BorneHorloge>(stationEntity);
        }

        /// <summary>
        /// The register holds the address as hex text, which is parsed back into bytes; a null
        /// string passes through as null.
        /// </summary>
        public async Task<byte[]> GetMacAdresse(StationEntity stationEntity)
        {
            var macAdresse = await GetPropertyString(stationEntity, CodesRegistre.MacAdresse);
            return macAdresse == null ? null : HexadecimalHelper.HexStringToByteArray(macAdresse);
        }

        public async Task<byte[]> GetHardwareId(StationEntity stationEntity)
        {
            return await GetProperty<byte[]>(stationEntity, CodesRegistre.HardwareId, (s) => s);
        }

        #endregion

        #region GreenUp base

        public async Task<ChargingPointSide> GetChargingPointSide(StationEntity stationEntity)
        {
            return await GetProperty<ChargingPointSide>(stationEntity, CodesRegistre.ChargingPointSide,
                (bytes) => (ChargingPointSide)bytes[0]);
        }

        /// <summary>
        /// True when every character is '0'; an empty string also passes, and a null result throws.
        /// </summary>
        public async Task<bool> CheckPrimaryKey(StationEntity stationEntity)
        {
            var result = await GetPropertyString(stationEntity, CodesRegistre.PrimaryKey);

            foreach (var c in result) { if (!c.Equals('0')) { return false; } }

            return true;
        }

        /// <summary>
        /// True only if the plant identifier text is all '0' characters, or empty.
        /// </summary>
        public async Task<bool> CheckPlantId(StationEntity stationEntity)
        {
            var result = await GetPropertyString(stationEntity, CodesRegistre.IdPlant);

            foreach (var c in result)
            {
                if (!c.Equals('0'))
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Same all-'0' test applied to the device identifier text.
        /// </summary>
        public async Task<bool> CheckDeviceId(StationEntity stationEntity)
        {
            var result = await GetPropertyString(stationEntity, CodesRegistre.IdDevice);

            foreach (var c in result)
            {
                if (!c.Equals('0'))
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Same all-'0' test applied to the secondary key text.
        /// </summary>
        public async Task<bool> CheckSecondaryKey(StationEntity stationEntity)
        {
            var result = await GetPropertyString(stationEntity, CodesRegistre.SecondaryKey);

            foreach (var c in result) { if (!c.Equals('0')) { return false; } }

            return true;
        }

        public async Task SetNameBorne(StationEntity stationEntity, string newName)
        {
            await SetPropertyString(stationEntity, CodesRegistre.NomBorne, newName);
        }

        /// <summary>
        /// This and the provisioning setters below throw BluetoothCommissionningAlreadyExists when
        /// the station answers with a first byte other than 1.
        /// </summary>
        public async Task SetPlantId(StationEntity stationEntity, string newId)
        {
            await SetProvisionningProperty(stationEntity, CodesRegistre.IdPlant, newId);
        }

        public async Task SetDeviceId(StationEntity stationEntity, string newId)
        {
            await SetProvisionningProperty(stationEntity, CodesRegistre.IdDevice, newId);
        }

        public async Task SetPrimaryKey(StationEntity stationEntity, string newId)
        {
            await SetProvisionningProperty(stationEntity, CodesRegistre.PrimaryKey, newId);
        }

        public async Task SetSecondaryKey(StationEntity stationEntity, string newId)
        {
            await SetProvisionningProperty(stationEntity, CodesRegistre.SecondaryKey, newId);
        }

        public async Task SetIotHubUrl(StationEntity stationEntity, string url)
        {
            await SetProvisionningProperty(stationEntity, CodesRegistre.IotHubUrl, url);
        }

        #endregion

        #region Greenup set

        /// <summary>
        /// Sends the state as one byte and returns the state the station echoes back.
        /// </summary>
        public async Task<EtatBorne> SetStatusBorne(StationEntity stationEntity, EtatBorne newEtat)
        {
            return await SetProperty(stationEntity, CodesRegistre.EtatBorne, newEtat,
                                     (etat) => new[] { (byte)etat },
                                     (retour) => (EtatBorne)retour[0]);
        }

        /// <summary>
        /// Sends the current as one byte and returns the byte the station reports.
        /// </summary>
        public async Task<byte> SetCourantBorne(StationEntity stationEntity, byte newCourant)
        {
            return await SetProperty(stationEntity, CodesRegistre.CourantCharge, newCourant,
                                     (b) => new[] { b },
                                     (bytes) => bytes[0]);
        }

        public async Task<ModeCharge> SetChargingModeBorne(StationEntity stationEntity, ModeCharge newModeCharge)
        {
            return await SetProperty(stationEntity, CodesRegistre.ModeCharge, newModeCharge,
                                     (mode) => new[] { (byte)mode },
                                     (bytes) => (ModeCharge)bytes[0]);
        }

        /// <summary>
        /// Convert.ToByte maps true to 1 and false to 0, and any non-zero reply byte reads back as
        /// true.
        /// </summary>
        public async Task<bool> SetCharge(StationEntity stationEntity, bool newChargeValue)
        {
            return await SetProperty(stationEntity, CodesRegistre.Charge, newChargeValue,
                                     (charge) => new[] { Convert.ToByte(charge) },
                                     (bytes) => Convert.ToBoolean(bytes[0]));
        }

        public async Task<bool> SetDerogationCharge(StationEntity stationEntity, bool newDerogationChargeValue)
        {
            return await SetProperty(stationEntity, CodesRegistre.DerogationCharge, newDerogationChargeValue,
                                     (derogation) => new[] { Convert.ToByte(derogation) },
                                     (bytes) => Convert.ToBoolean(bytes[0]));
        }

        public async Task<KitCom> SetNetworkUsed(StationEntity stationEntity, KitCom networkToUse)
        {
            return await SetProperty(stationEntity, CodesRegistre.ReseauKitComUtilise, networkToUse,
                            (mode) => new[] { (byte)mode },
                            (bytes) => (KitCom)bytes[0]);
        }

        public async Task SetWifiSsid(StationEntity stationEntity, string newWifiSsid)
        {
            await SetPropertyString(stationEntity, CodesRegistre.NomWifi, newWifiSsid);
        }

        public async Task SetWifiKey(StationEntity stationEntity, string newWifiKey)
        {
            await SetPropertyString(stationEntity, CodesRegistre.ClefWifi, newWifiKey);
        }

        public async Task<BornePlanning> SetPlanningBorne(StationEntity stationEntity, BornePlanning planning)
        {
            return await SetProperty(stationEntity, planning);
        }

        public async Task<BorneHorloge> SetHorloge(StationEntity stationEntity, BorneHorloge horloge, bool useQueue = true)
        {
            return await SetProperty(stationEntity, horloge, useQueue);
        }

        /// <summary>
        /// Up to two tries; any exception from either try is swallowed.
        /// VerifyBorneIsNotInUpdateMode treats any answer other than BorneValue as a possible
        /// bootloader, and a failed ping also lands there.
        /// </summary>
        public async Task<PingValue> PingBorne(StationEntity stationEntity, bool useQueue = true)
        {
            var retryCounter = 0;
            do
            {
                try
                {
                    // The ping register is a special code cast into the CodesRegistre type so the
                    // common command builder can be reused.
                    var command = new BluetoothCommand<PingValue>(CodesFonction.Special, (CodesRegistre)CodeSpecialRegistre.Ping, PingValue.ClientValue);

                    var commandResult =
                        await SendCommand(stationEntity, command.BuildTrameCommand((value) => new[] { (byte)value }), true, null, useQueue);

                    return (PingValue)command.GetDataFromTrameResult(commandResult, bytes => bytes[0]);
                }
                catch (Exception)
                {
                    retryCounter++;
                }
            } while (retryCounter < 2);

            // ping failed => return clientValue
            return PingValue.ClientValue;
        }

        /// <summary>
        /// Sends the reset with value 1, then sleeps _waitAfterReset (10 s) after the reply before
        /// reporting whether its first byte was 1. The caller does not resume until that pause is
        /// over.
        /// </summary>
        public async Task<bool> ResetBorne(StationEntity stationEntity, bool useQueue = true)
        {
            BluetoothCommand<byte> command = new BluetoothCommand<byte>(CodesFonction.Special, (CodesRegistre)CodeSpecialRegistre.Reset, 1);
            var commandResult = await SendCommand(stationEntity, command.BuildTrameCommand((value) => new[] { value }), true, null, useQueue);

            await Task.Delay(_waitAfterReset);

            return command.GetDataFromTrameResult(commandResult, bytes => bytes[0] == 1);
        }

        public async Task DecommissionnerBorne(StationEntity stationEntity, bool useQueue = true)
        {
            // The payload is the station's DeviceId converted to bytes, and the builder below
            // sends command.Data unchanged.
            BluetoothCommand<byte[]> command = new BluetoothCommand<byte[]>(CodesFonction.Special, (CodesRegistre)CodeSpecialRegistre.Decommissioning, HexadecimalHelper.ToByteArray(stationEntity.DeviceId));

            var result = await
                SendCommand(stationEntity, command.BuildTrameCommand(data => command.Data), true, null, useQueue);

            // Same 10 s pause as ResetBorne, taken before the reply is checked.
            await Task.Delay(_waitAfterReset);

            // A first reply byte other than 1 is reported as BluetoothDecommissionningError.
            if (command.GetDataFromTrameResult(result, bytes => bytes[0]) != 1)
            {
                throw new BluetoothDecommissionningError();
            }
        }

        #endregion

        #region Common bluetooth provider

        public bool IsBLESupported()
        {
            return _bluetoothService.IsBluetoothLowEnergySupported();
        }

        public bool IsBluetoothActivated()
        {
            return _bluetoothService.IsBluetoothActivated();
        }

        /// <summary>
        /// Only disconnects when the given station is the connected one; the disconnected event
        /// then clears _connectedDevice.
        /// </summary>
        public bool DisconnectDeviceIfConnected(StationEntity stationEntity)
        {
            if (_connectedDevice != null && _connectedDevice.Equals(stationEntity))
            {
                _bluetoothService.DisconnectDevice(stationEntity);
                return true;
            }

            return false;
        }

        public void TurnBluetoothOnOff(bool b)
        {
            _bluetoothService.TurnBluetoothOnOff(b);
        }

        /// <summary>
        /// Only valid while ExecuteNextCommand waits in DirectDebugMode; before that the field has
        /// not been created.
        /// </summary>
        public void DebugModeContinueSendCommand(byte[] command)
        {
            _waitDebugModeForSendCommand.TrySetResult(command);
        }

        /// <summary>
        /// Completing with null makes ExecuteNextCommand abort the held command with
        /// BluetoothUpdateFirmwareException.
        /// </summary>
        public void DebugModeStopSendCommand()
        {
            _waitDebugModeForSendCommand.TrySetResult(null);
        }

        #endregion

        #region Bluetooth OTA

        /// <summary>
        /// Clears STK parser state first so leftovers from an earlier exchange cannot be merged
        /// into the new replies.
        /// </summary>
        public async Task<bool> UpdateFirmwareBorne(StationEntity stationEntity, BorneFirmwareVersion firmwareVersion = null)
        {
            _stkFirstHeaderBytes = null;
            _stkLastResults = null;
            _stkExpectedLengthResult = 0;
            _waitingSTKResult = null;
            _writeFlashModeEntered = false;

            // Without an explicit version, the one from application settings is flashed.
            var borneFirmwareVersion = firmwareVersion ?? _appSettingsProvider.Get().Borne.BorneFirmwareVersion;

            var updateCommand = new UpdateStationCommand();
            var openProgramModecommandBytes = updateCommand.BuildOpenProgramModeCommand();
            var closeProgramModecommandBytes = updateCommand.BuildCloseProgramModeCommand();

            // Version fields are zero-padded to two digits, so 1.2.3 reads
            // "Landalin.Calberix.GreenUp.V01.02.03.hex".
            var memoryUpdateFile = HexadecimalHelper.ReadHexFile($"Landalin.Calberix.GreenUp.V{borneFirmwareVersion.MajorVersion:00}.{borneFirmwareVersion.MinorVersion:00}.{borneFirmwareVersion.BuildVersion:00}.hex");

            // Switching the station into its update mode must succeed before any STK frame is
            // sent.
            var isEnteredUpdateMode = await OpenStationToUpdateMode(stationEntity);
            if (!isEnteredUpdateMode)
            {
                throw new BluetoothException();
            }

            // Fixed 1800 ms pause between the switch and the first STK frame.
            await Task.Delay(1800);

            Exception error = null;
            bool programWritten = false;
            try
            {
                // Held for the whole flash and released in the finally block below.
                _applicationService.ForceNotShuttingDown(true);

                // Opening program mode sets _waitingSTKResult, and from here on replies go through
                // the STK parser.
                await SendSTKCommand(stationEntity, openProgramModecommandBytes.ToArray());

                await ProgramDevice(stationEntity, memoryUpdateFile);
                // Set only once every page is written, and it decides below whether a later
                // failure is reported.
                programWritten = true;

                await ExecuteLeaveWritePage(stationEntity);
            }
            catch (Exception ex)
            {
                // Leaves page-write parsing so the close command's reply is read as an STK frame.
                _writeFlashModeEntered = false;
                error = ex;
            }
            finally
            {
                try
                {
                    // The close is always attempted. Passing the retry limit as tryCounter allows
                    // a single try, and its failure is ignored.
                    await SendSTKCommand(stationEntity, closeProgramModecommandBytes.ToArray(), _commandSTKRetryLimit);
                }
                catch (Exception)
                {
                }

                _applicationService.ForceNotShuttingDown(false);
            }

            #region Clear vars

            _stkFirstHeaderBytes = null;
            _stkLastResults = null;
            _stkExpectedLengthResult = 0;
            _waitingSTKResult = null;

            #endregion

            // A failure before all pages were written is rethrown. A failure in the leave-write
            // step after them still returns true.
            if (error != null && !programWritten)
            {
                throw error;
            }
            return true;
        }

        /// <summary>
        /// Probes for the update firmware with an STK sign-on. It runs from inside
        /// PrepareDeviceForCommand while the outer command already holds the queue turn, so it must
        /// bypass the queue or it would wait behind itself.
        /// </summary>
        private async Task<bool> TryLoginStk(StationEntity stationEntity)
        {
            _stkFirstHeaderBytes = null;
            _stkLastResults = null;
            _stkExpectedLengthResult = 0;
            _waitingSTKResult = null;
            _writeFlashModeEntered = false;

            var updateCommand = new UpdateStationCommand();
            var signOnCommand = updateCommand.BuildSignOnModeCommand();

            try
            {
                #region Check if correct Firmware is signed on

                var result = await SendSTKCommand(stationEntity, signOnCommand.ToArray(), waitForQueue: false);

                #region Clear vars

                // Resetting _waitingSTKResult returns later replies to the plain-frame parser.
                _stkFirstHeaderBytes = null;
                _stkLastResults = null;
                _stkExpectedLengthResult = 0;
                _waitingSTKResult = null;

                #endregion

                // The stripped payload must be exactly 11 bytes starting 01, STATUS_CMD_OK, 08;
                // any other answer means no update firmware answered.
                return result.Length == 11 &&
                       result[0] == 0x01 &&
                       result[1] == STK_Constants.STATUS_CMD_OK &&
                       result[2] == 0x08;
                #endregion
            }
            catch (Exception)
            {
                // Cleared so a failed probe leaves later notifications to the normal parser.
                _waitingSTKResult = null;
                // Any failure, including a timeout, is read as no update firmware.
                return false;
            }
        }

        /// <summary>
        /// Up to 4 reads of LancerMiseAJour with payload {2}, stopping at the first reply that
        /// ResultCorrespond accepts. dontStopIfUpdateModeDetected lets PrepareDeviceForCommand skip
        /// the ping, sign-on probe and clock write that a normal connection does.
        /// </summary>
        private async Task<bool> OpenStationToUpdateMode(StationEntity stationEntity)
        {
            for (var index = 0; index < _commandSTKRetryLimit; index++)
            {
                var command = new BluetoothCommand<byte[]>(CodesFonction.Read, CodesRegistre.LancerMiseAJour, new byte[] { 2 });
                var commandResult = await SendCommand(stationEntity, command.BuildTrameCommand((byte[] bytes) => bytes),
                    waitForQueue: true, dontStopIfUpdateModeDetected: true);

                if (command.ResultCorrespond(commandResult))
                {
                    return true;
                }
            }

            return false;
        }

        private async Task ProgramDevice(StationEntity stationEntity, MemoryBlock memoryBlock)
        {
            // Writing covers offsets 0 to HighestModifiedOffset.
            var sizeToWrite = memoryBlock.HighestModifiedOffset + 1;

            FlashMemory flashMemory = new FlashMemory()
            {
                Size = 262144,
                PageSize = 256,
                PollVal1 = 0x00,
                PollVal2 = 0x00,
                Delay = 0x0A,
                CmdBytesRead = new byte[] { 0x20, 0x00, 0x00 },
                CmdBytesWrite = new byte[] { 0x40, 0x4C, 0x00 }
            };

            // The mock transport writes only 2560 bytes, which is 10 pages of 256.
            if (App.MockBluetooth)
            {
                sizeToWrite = 2560;
            }

            var pageLength = flashMemory.PageSize;

            _outputService.Info("info", $"Preparing bootloader to write {sizeToWrite} bytes...");
            // An empty write-page command prepares the bootloader. On success it sets
            // _writeFlashModeEntered, so all later replies go through the page-write parser.
            await ExecuteWritePage(stationEntity, flashMemory, new byte[0]);

            _outputService.Info("info", $"Flash page size: {pageLength}.");

            // Numbering restarts at 0 for the first written page, and the per-chunk delay restarts
            // at its base value.
            _writeFlashModeCurrentSequenceNumber = 0;
            deviceDelayForTrameLattency = 0;

            int offset = 0;
            // Walks the image in 256-byte pages; with sizeToWrite = 600 the offsets are 0, 256 and
            // 512.
            while (offset < sizeToWrite)
            {
                var pageModified = false;
                // A page is sent only if at least one of its cells was modified; untouched pages
                // are skipped and use no sequence number.
                for (int i = offset; i < (offset + pageLength); i++)
                {
                    if (memoryBlock.Cells[i].Modified)
                    {
                        pageModified = true;
                        break;
                    }
                }

                if (pageModified)
                {
                    _outputService.Info("debug", $"Executing paged write @ address {offset} (page size {pageLength})...");
                    var pageData = memoryBlock.Cells.Skip(offset).Take(pageLength).Select(x => x.Value).ToArray();

                    #region Retry sending poking

                    _outputService.Info("trace", $"Writing page at offset {offset}.");

                    var pageSent = false;

                    // Each refusal raises the chunk delay by 5 ms. Tries run at delays 0, 5, ...
                    // 45, ten in all; after the tenth refusal the delay is 50 and the loop ends.
                    // Exceptions from SendDataToWritePage are not caught here and end the flash.
                    while (deviceDelayForTrameLattency <= 45)
                    {
                        if (await SendDataToWritePage(stationEntity, pageData))
                        {
                            pageSent = true;
                            break;
                        }
                        else
                        {
                            deviceDelayForTrameLattency += 5;
                        }
                    }

                    // A page refused at every delay aborts the flash.
                    if (!pageSent)
                    {
                        throw new BluetoothUpdateFirmwareException();
                    }

                    // Incremented only after success so the parser starts expecting the next
                    // page's number.
                    _writeFlashModeCurrentSequenceNumber++;

                    #endregion

                    #region Progress event

                    // Reports the offset of the page just written, so the last report is below the
                    // total, for example 512 of 600.
                    OnBluetoothFirmwareUpdateProgress?.Invoke(this, offset, sizeToWrite);
                    #endregion
                }
                else
                {
                    _outputService.Info("trace", $"Skip writing page...");
                }

                // Get to the next page.
                offset += pageLength;
            }

            // Clears the raised chunk delay so later commands go back to the base pause.
            _outputService.Info("info", $"{sizeToWrite} bytes written to flash memory!");
            deviceDelayForTrameLattency = 0;
        }

        /// <summary>
        /// Builds the write-page command: command byte 0x13, data length big-endian, the device
        /// type byte, the memory's delay, write command bytes and poll values, then the data. With
        /// empty data the length bytes are 00 00.
        /// </summary>
        private async Task ExecuteWritePage(StationEntity stationEntity, IMemory memory, byte[] data)
        {
            int dataLength = data.Count();

            byte[] command = new byte[]
            {
            0x13,
            (byte)(dataLength >> 8), // MSB
            (byte)(dataLength & 0xFF), // LSB
            0xC1, // device type,
            memory.Delay,
            memory.CmdBytesWrite[0],
            memory.CmdBytesWrite[1],
            memory.CmdBytesWrite[2],
            memory.PollVal1,
            memory.PollVal2
            }.Concat(data).ToArray();

            var commandResult = await SendSTKCommand(stationEntity, command);

            // SendSTKCommand returns the payload, so byte 0 is the echoed command byte and byte 1
            // the status.
            if (commandResult == null || commandResult[0] != 0x13 || commandResult[1] != STK_Constants.STATUS_CMD_OK)
            {
                throw new BluetoothUpdateFirmwareException();
            }

            // Set only after a confirmed reply, and it switches the receive handler to page-write
            // parsing.
            _writeFlashModeEntered = true;
        }

        /// <summary>
        /// Ends page writing with a page frame filled with 0xFF; SendDataToWritePage copies the
        /// first 256 of these 257 bytes. It uses the current sequence number, one past the last
        /// written page.
        /// </summary>
        private async Task ExecuteLeaveWritePage(StationEntity stationEntity)
        {
            List<byte> leaveWriteModeCommand = new List<byte>();

            for (int i = 0; i < 257; i++)
            {
                leaveWriteModeCommand.Add(0xFF);
            }

            Exception errorOnTry = null;
            for (var index = 0; index < _commandSTKRetryLimit; index++)
            {
                try
                {
                    // A refused frame is turned into an exception so it is retried like any other
                    // failure, up to the limit.
                    if (!await SendDataToWritePage(stationEntity, leaveWriteModeCommand.ToArray()))
                    {
                        throw new BluetoothUpdateFirmwareException();
                    }
                }
                catch (Exception ex)
                {
                    _outputService.Info("STK Command", $"Error envoie command {leaveWriteModeCommand.ToArray().ToHexString()} : {ex}");
                    errorOnTry = ex;
                    continue;
                }
                errorOnTry = null;
                break;
            }

            // Only the last error is rethrown, and only when every try failed.
            if (errorOnTry != null)
            {
                throw errorOnTry;
            }

            // Page-write parsing ends only after the leave frame is accepted.
            _writeFlashModeEntered = false;
        }

        /// <summary>
        /// Sends one page frame as raw bytes, not as an STK frame. data must hold 256 to 257 bytes:
        /// more is rejected here, and fewer makes the block copy below throw.
        /// </summary>
        private async Task<bool> SendDataToWritePage(StationEntity stationEntity, byte[] data)
        {
            if (data.Length > 257)
            {
                throw new BluetoothUpdateFirmwareException();
            }

            // The sequence number goes first, big-endian, matching what the page-write parser
            // compares.
            var sequenceNumberData = BitConverter.GetBytes(_writeFlashModeCurrentSequenceNumber).Reverse().ToArray();

            var trame = new byte[_byteWriteLength];
            Buffer.BlockCopy(sequenceNumberData, 0, trame, 0, 2);
            Buffer.BlockCopy(data, 0, trame, 2, 256);

            byte checksum = 0x00;
            // XOR over bytes 0 to 0x101, the two sequence bytes and 256 data bytes.
            for (int i = 0; i <= 0x0101; i++)
            {
                checksum = (byte)(checksum ^ trame[i]);
            }
            trame[0x102] = checksum;
            trame[0x103] = STK_Constants.TOKEN;

            bool returnValue = false;
            Exception errorOnTry = null;
            for (var index = 0; index < _commandSTKRetryLimit; index++)
            {
                try
                {
                    _outputService.Info("STK", "Envoie data pour MaJ : " + trame.ToHexString());

                    // The reply comes back through the page-write parser, which only accepts this
                    // page's sequence number.
                    var result = await SendCommand(stationEntity, trame,
                        defaultTimeOut: _stkCommandTimeout, waitForQueue: true);

                    // Status byte 2: 0x01 and 0x02 mean refused and return false so ProgramDevice
                    // raises the delay; 0x04 and 0x03 throw their own exceptions; any other value
                    // counts as accepted.
                    if (result[2] == 0x01)
                    {
                        return false;
                    }

                    if (result[2] == 0x02)
                    {
                        return false;
                    }

                    if (result[2] == 0x04)
                    {
                        throw new BluetoothUpdateFirmwareBorneShuttingDownException();
                    }

                    if (result[2] == 0x03)
                    {
                        throw new BluetoothUpdateFirmwareBorneHasDetectedTimeoutException();
                    }

                    returnValue = true;
                    errorOnTry = null;
                }
                catch (BluetoothUpdateFirmwareException ex)
                {
                    errorOnTry = ex;
                    break;
                }
                catch (Exception ex)
                {
                    _outputService.Info("STK Command", $"Error envoie command {trame.ToHexString()} : {ex}");
                    errorOnTry = ex;
                    continue;
                }
                // Reached only after an accepted frame, so no further try is made.
                break;
            }

            if (errorOnTry != null)
            {
                throw errorOnTry;
            }

            return returnValue;
        }

        /// <summary>
        /// Wraps a payload into an STK frame: start byte, sequence number, payload length
        /// big-endian, token, payload, then an XOR of every earlier byte. A 3-byte payload gives a
        /// 9-byte frame with length bytes 00 03.
        /// </summary>
        private async Task<byte[]> SendSTKCommand(StationEntity stationEntity, byte[] command,
            int tryCounter = 0,
            int? timeout = null,
            bool waitForQueue = true)
        {
            // The unframed payload is kept so each retry builds a fresh frame with a new sequence
            // number.
            var originalCommad = command;
            var lengthCommand = command.Length;
            var fullCommand = new byte[lengthCommand + 6];

            fullCommand[0] = STK_Constants.MESSAGE_START;
            fullCommand[1] = LastCommandSequenceNumber = SequenceNumber;
            fullCommand[2] = (byte)(lengthCommand >> 8);
            fullCommand[3] = (byte)(lengthCommand & 0xFF);
            fullCommand[4] = STK_Constants.TOKEN;
            Buffer.BlockCopy(command, 0, fullCommand, 5, lengthCommand);

            byte checksum = 0x00;
            for (int i = 0; i < (fullCommand.Length - 1); i++)
            {
                checksum = (byte)(checksum ^ fullCommand[i]);
            }
            fullCommand[fullCommand.Length - 1] = checksum;
            command = fullCommand;

            _outputService.Info("trace", $"Sending {fullCommand.Length} bytes: {Environment.NewLine}{BitConverter.ToString(fullCommand)}");

            _stkFirstHeaderBytes = null;
            _stkLastResults = null;
            _stkExpectedLengthResult = 0;
            // Set before sending so the reply's first notification already goes to the STK parser.
            // It stays set after the reply until a caller clears it.
            _waitingSTKResult = command[5];

            #region Process result

            byte[] result = null;
            try
            {
                // Send errors are retried by recursion with the counter raised until it reaches
                // _commandSTKRetryLimit.
                result = await SendCommand(stationEntity, command, true, timeout ?? _stkCommandTimeout, waitForQueue);
            }
            catch (Exception ex)
            {
                _outputService.Info("STK Command", $"Error envoie command {command.ToHexString()} : {ex}");
                if (tryCounter >= _commandSTKRetryLimit)
                {
                    throw ex;
                }
                return await SendSTKCommand(stationEntity, originalCommad, tryCounter: ++tryCounter, timeout: timeout, waitForQueue: waitForQueue);
            }

            byte trameCheckSum = 0x00;
            // Recomputes the XOR over everything but the last byte. A mismatch throws at once,
            // without a retry.
            var resultsWithoutChecksum = result.ToList().GetRange(0, result.Length - 1);
            for (int i = 0; i < resultsWithoutChecksum.Count; i++)
            {
                trameCheckSum = (byte)(trameCheckSum ^ resultsWithoutChecksum[i]);
            }

            if (result[result.Length - 1] != trameCheckSum)
            {
                throw new BluetoothUpdateFirmwareException();
            }

            #endregion

            _outputService.Info("STK Command", $"Command STK OK : {result.ToHexString()}");
            // A one-byte body holding STATUS_CMD_INCOMPLETE makes the frame be sent again, within
            // the same retry limit.
            if (BitConverter.ToInt16(new byte[] { result[3], result[2] }, 0) == 0x01 && // Length
                result[5] == STK_Constants.STATUS_CMD_INCOMPLETE)
            {
                if (tryCounter >= _commandSTKRetryLimit)
                {
                    throw new BluetoothUpdateFirmwareException();
                }
                return await SendSTKCommand(stationEntity, originalCommad, tryCounter: ++tryCounter, waitForQueue: waitForQueue);
            }

            // Strips the 5-byte header and the checksum; a 17-byte frame yields the 11-byte body.
            return result.ToList()
                .GetRange(5, result.Length - 6).ToArray();
        }
        #endregion

        #region Bluetooth Command Send Queue

        /// <summary>
        /// Queued callers enqueue a turn token and wait unless they are at the head, for example
        /// when the queue was empty. Callers with waitForQueue = false skip the queue and pass no
        /// token, so they neither wait nor hand a turn on.
        /// </summary>
        private async Task<byte[]> SendCommand(StationEntity device, byte[] command,
            bool awaitForResult = true, int? defaultTimeOut = null, bool waitForQueue = true, bool dontStopIfUpdateModeDetected = false)
        {
            TaskCompletionSource<bool> waitMyTurnTask = null;
            lock (_bluetoothCommandPipe)
            {
                #region Waiting turn

                if (waitForQueue)
                {
                    // add task to wait
                    waitMyTurnTask = new TaskCompletionSource<bool>();
                    // The new token goes to the back of the queue.
                    _outputService.Info("CommandQueue", $"Command {HexadecimalHelper.ToHexString(command)} queued. {_bluetoothCommandPipe.Count} items remaining in Queue");
                    _bluetoothCommandPipe.Enqueue(waitMyTurnTask);

                    try
                    {
                        // Reused as "must wait": true only when another token is ahead of this
                        // one.
                        waitForQueue = _bluetoothCommandPipe.Any() && _bluetoothCommandPipe.Peek() != waitMyTurnTask;
                    }
                    catch (Exception ex)
                    {
                        _outputService.Info("CommandQueue", $"Command {HexadecimalHelper.ToHexString(command)} : wait my turn exception ({ex.GetType()} : {ex.Message})");
                        throw;
                    }
                }
            }

            if (waitForQueue)
            {
                // waits canceled on timeout _waitMyTurnTimeout
                _outputService.Info("command", $"Command {HexadecimalHelper.ToHexString(command)} waiting my turn");
                // WaitForCommand throws on timeout; a null return means the token was completed
                // with false.
                if (!(await WaitForCommand(waitMyTurnTask, _waitMyTurnTimeout)))
                {
                    return null;
                }

                _outputService.Info("Command", $"Command {HexadecimalHelper.ToHexString(command)} turns has come. Executing by bluetooth");
            }

            #endregion

            // after its turn, its run by bluetooth
            return await ExecuteNextCommand(device, command, awaitForResult, defaultTimeOut, waitMyTurnTask, dontStopIfUpdateModeDetected);
        }


        /// <summary>
        /// On timeout the token is completed with false, so the hand-over loop in
        /// ExecuteNextCommand sees it as completed and skips it. The token itself stays queued
        /// until that loop reaches it.
        /// </summary>
        private async Task<bool> WaitForCommand(TaskCompletionSource<bool> waitMyTurnTask, int timeout)
        {
            var timeoutTask = Task.Delay(timeout);
            var taskCompleted = await Task.WhenAny(timeoutTask, waitMyTurnTask.Task);

            if (taskCompleted == timeoutTask)
            {
                waitMyTurnTask.TrySetResult(false);
                throw new BluetoothCommandTimeoutException();
            }

            return waitMyTurnTask.Task.Result;
        }

        private async Task<byte[]> ExecuteNextCommand(StationEntity device, byte[] command, bool awaitForResult, int? defaultTimeOut,
            TaskCompletionSource<bool> currentWaitTask, bool dontStopIfUpdateModeDetected)
        {
            // A running scan is stopped before any command reaches the station.
            if (_scanIsStarted)
            {
                // arret du scan pour supprimer les appareil obsolètes
                StopScanBluetooth();
            }

            // Only one reply can be awaited at a time; a second command reaching this point while
            // one is pending throws.
            if (_waitCommandResultTask != null)
            {
                throw new BluetoothWaitingForCommandResultException();
            }

            byte[] resultTrame = null;
            Exception error = null;

            try
            {
                // Connects if needed; on a new connection this may run nested commands, which find
                // _connectedDevice already set.
                await PrepareDeviceForCommand(device, dontStopIfUpdateModeDetected);

                if (DirectDebugMode)
                {
                    _waitDebugModeForSendCommand = new TaskCompletionSource<byte[]>();
                    OnBluetoothFifoReadyToBeSend?.Invoke(this, command);
                    // The debug subscriber may return a changed frame, and that frame is the one
                    // sent.
                    command = await _waitDebugModeForSendCommand.Task;

                    // command null => end forced
                    if (command == null)
                    {
                        // A null from DebugModeStopSendCommand aborts the command.
                        throw new BluetoothUpdateFirmwareException();
                    }
                }

                // cache pour stocker le résultat du pipe bluetooth
                _waitCommandResultTask = new TaskCompletionSource<byte[]>();

                // The reply slot has to exist before the first chunk is sent; a reply arriving
                // with no slot would be dropped by the parser.
                _outputService.Info("Bluetooth Command", $"Sending {command.ToHexString("-")}");

                // Sends 20-byte chunks with a pause after each. A 260-byte page frame becomes 13
                // chunks, taking at least 65 ms at the base 5 ms pause.
                foreach (var chunk in command.SplitIntoGroup(20))
                {
                    _bluetoothService.SendCommandToDevice(chunk.ToArray());
                    await Task.Delay(_splitTrameLattency + deviceDelayForTrameLattency);
                }

                if (awaitForResult)
                {
                    // Waits for the parser or for the timeout, 2000 ms unless the caller passed
                    // one.
                    var timeoutTask = Task.Delay(defaultTimeOut ?? _commandTimeout);

                    // on attends un des deux evenements
                    var taskCompleted = await Task.WhenAny(timeoutTask, _waitCommandResultTask.Task);

                    // timeout
                    if (taskCompleted == timeoutTask)
                    {
                        throw new BluetoothCommandTimeoutException();
                    }

                    resultTrame = _waitCommandResultTask.Task.Result;
                }
            }
            catch (Exception ex)
            {
                // Clearing the STK buffers keeps a late partial reply from being merged into the
                // next command's reply.
                error = ex;

                _stkFirstHeaderBytes = null;
                _stkLastResults = null;
                _stkExpectedLengthResult = 0;
            }
            finally
            {
                // Runs on success and failure alike, so the reply slot is freed and the queue
                // always moves on.
                lock (_bluetoothCommandPipe)
                {
                    // on reinitialise les variables pour qu'une prochaine commande soit prise en charge
                    _waitCommandResultTask = null;



                    // Only queued commands dequeue their own token and pass the turn on.
                    if (currentWaitTask != null)
                    {
                        _outputService.Info("CommandQueue", $"Dequeuing own queue for command {HexadecimalHelper.ToHexString(command)}");
                        if (_bluetoothCommandPipe.Any() && currentWaitTask == _bluetoothCommandPipe.Peek())
                        {
                            _bluetoothCommandPipe.Dequeue();
                        }

                        // Hands the turn to the first token still pending and drops tokens already
                        // completed, such as those whose wait timed out.
                        while (_bluetoothCommandPipe.Any())
                        {
                            _outputService.Info("CommandQueue", $"{_bluetoothCommandPipe.Count} commands in queue. Peeking 1 item.");

                            var nextTask = _bluetoothCommandPipe.Peek();

                            if (nextTask.Task.IsCompleted || nextTask.Task.IsFaulted)
                            {
                                _outputService.Info("CommandQueue", $"Item peeked already completed (certainly timeout). Dequing item and continuing loop.");
                                _bluetoothCommandPipe.Dequeue();
                                continue;
                            }
                            else
                            {
                                _outputService.Info("CommandQueue", $"Item dequeud and launched");
                                nextTask.TrySetResult(true); // set command running
                                break;
                            }
                        }
                    }

                    if (error != null)
                    {
                        if (!(error is GreenUpException))
                        {
                            System.Diagnostics.Debugger.Break();
                        }

                        throw error;
                    }
                }
            }

            if (error != null)
            {
                throw error;
            }

            // A missing or empty reply becomes a single zero byte, for example when awaitForResult
            // is false.
            return resultTrame == null || resultTrame.Length == 0 ? new byte[1] : resultTrame;
        }

        #endregion

        #region Check Bluetooth Connection

        /// <summary>
        /// Ensures Bluetooth is on and the requested station is connected. On a fresh connection,
        /// unless prepareForUpdate is set, it checks that the station is not in its update firmware
        /// and sets its clock.
        /// </summary>
        private async Task PrepareDeviceForCommand(StationEntity stationEntity, bool prepareForUpdate = false)
        {
            // verifier si le bluetooth est activé
            if (!IsBluetoothActivated())
            {
                throw new BluetoothNotActivatedException();
            }

            // si un appareil est connecté, mais que ce n'est pas le bon, on se connecte à l'autre
            if (_connectedDevice != null && !_connectedDevice.Equals(stationEntity))
            {
                // Only one station can be connected, so a different one is dropped first.
                _bluetoothService.DisconnectDevice(_connectedDevice);
                // il nous faut le device d'origine pour se reconnecter à celui là
                _connectedDevice = null;
            }

            var retryCounter = 0;
            do
            {
                // si aucun device connecté
                if (_connectedDevice == null)
                {
                    // Set before ConnectToDevice so a fast connected or disconnected event finds a
                    // waiter.
                    Exception error = null;
                    _waitConnectionTask = new TaskCompletionSource<StationEntity>();
                    _bluetoothService.ConnectToDevice(stationEntity);
                    var waitTimeoutTask = Task.Delay(_connectionTimeout);
                    var taskCompleted = await Task.WhenAny(_waitConnectionTask.Task, waitTimeoutTask);

                    try
                    {
                        // timeout
                        if (taskCompleted == waitTimeoutTask)
                        {
                            // No event within _connectionTimeout (10 s).
                            throw new BluetoothConnectionTimeoutException();
                        }

                        // connexion non désirée ou echec
                        if (_waitConnectionTask.Task.Result == null)
                        {
                            // A null result comes from the disconnected event.
                            throw new BluetoothConnectionException();
                        }

                        // Set before the checks below, so their nested non-queued commands do not
                        // try to reconnect.
                        _connectedDevice = _waitConnectionTask.Task.Result;

                        if (!prepareForUpdate)
                        {
                            await VerifyBorneIsNotInUpdateMode(stationEntity);

                            // Written with useQueue = false because the calling command already
                            // holds the queue turn.
                            await SetHorloge(stationEntity, BorneHorloge.Now(), false);
                        }
                    }
                    catch (BluetoothBornInUpdateFirmwareMode)
                    {
                        // A station in its update firmware is reported at once, without retrying
                        // the connection.
                        throw;
                    }
                    catch (Exception ex)
                    {
                        error = ex;
                    }
                    finally
                    {
                        // Cleared so later connect or disconnect events do not complete a finished
                        // wait.
                        _waitConnectionTask = null;
                        if (error != null)
                        {
                            // forcer reconnexion
                            if (retryCounter++ >= _connectionRetryLimit)
                            {
                                // Other failures are retried until the counter passes
                                // _connectionRetryLimit.
                                throw error;
                            }
                        }
                    }
                }
            } while (_connectedDevice == null);
        }

        /// <summary>
        /// A ping answered with BorneValue means normal firmware. Otherwise a successful STK
        /// sign-on reports the station as being in update mode. Any other failure of the probe is
        /// ignored and the station is treated as normal.
        /// </summary>
        private async Task VerifyBorneIsNotInUpdateMode(StationEntity stationEntity)
        {
            var pingValue = await PingBorne(stationEntity, false);

            if (pingValue == PingValue.BorneValue)
            {
                return;
            }

            try
            {
                if (await TryLoginStk(stationEntity))
                {
                    throw new BluetoothBornInUpdateFirmwareMode();
                }
            }
            catch (BluetoothBornInUpdateFirmwareMode)
            {
                throw;
            }
            catch
            {
            }
        }

        #endregion
    }
}
