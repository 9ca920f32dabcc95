/*
 * Maps between the cloud-side device record and the local StationEntity used for a charging
 * station. ToStationEntity reads identifiers, versions and key/value tags from a DeviceModel.
 * FromStationEntity does the reverse and adds a fixed set of metric definitions. Tags travel as
 * strings under the TAG constants. Because both directions use the same keys, a value written by
 * FromStationEntity is read back by ToStationEntity. DeviceModelExtensions adds tag lookup and a
 * StationEntity-side shortcut for the reverse mapping.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using Landalin.Calberix.GreenUp.Domain.Enums;
using Landalin.Calberix.GreenUp.Helpers;
using Landalin.Calberix.GreenUp.Providers;

namespace Landalin.Calberix.GreenUp.Domain.EliotModels
{
	public class DeviceModel
	{
		/// <summary>
		/// Written into ObjectModel and DeviceType by FromStationEntity.
		/// </summary>
		public const string DeviceModelName = "EVCharge";
		public const string DeviceTypeName = "Plug";

		/// <summary>
		/// Keys of the Tags list. Only some are read or written in this file.
		/// </summary>
		public const string DEVICE_NAME_TAG = "Name";
		public const string SCANNING_NAME_TAG = "ScanName";
		public const string PLATFORM_IOS_TAG = "PlatformiOsDeviceIdentifier";
		public const string REFERENCE_BORNE_TAG = "ReferenceBorne";
		public const string TRACABILITY_TAG = "NumeroTracabilite";
		public const string KITCOM_TAG = "PresenceKitCom";
		public const string AUTO_CAPACITY_TAG = "AutomationCapacity";
		public const string ASSO_CODE_TAG = "AssociationCode";
		public const string LANCER_CHARGE_TAG = "LancerCharge";
		public const string LANCER_CHARGE_DIFF_TAG = "LancerChargeDiffere";
		public const string ERROR_CODIFICATION_TAG = "ErrorCodification";
		public const string COURANT_CHARGE_TAG = "CourantCharge";
		public const string COURANT_ASSIGNE_TAG = "CourantAssigne";
		public const string MODE_CHARGE_TAG = "CourantAssigne";
		public const string PLANNING_TAG = "Planning";
		public const string RESEAU_WIFI_TAG = "ReseauWifi";
		public const string CLEF_WIFI_TAG = "ClefWifi";

		public virtual string EntityId { get; set; }

		public virtual string Id { get; set; }

		public virtual string OwnerId { get; set; }

		public virtual string PlantId { get; set; }

		public virtual string CoalId { get; set; }

		public virtual string SerialNumber { get; set; }

		public virtual string HardwareId { get; set; }

		public virtual string MacAddress { get; set; }

		public virtual string ObjectModel { get; set; }

		public virtual string DeviceType { get; set; }

		public virtual string Device { get; set; }

		public virtual string DeviceSystem { get; set; }

		public virtual string Status { get; set; }

		public virtual string GatewayId { get; set; }

		public virtual List<string> Children { get; set; }

		public virtual string ActivationDate { get; set; }

		public virtual string LastPingDate { get; set; }

		public virtual string HardwareVersion { get; set; }

		public virtual string FirmwareVersion { get; set; }

		public virtual DateTime? ProductionDate { get; set; }

		public virtual string IPAddress { get; set; }

		public virtual bool GatewayInstallation { get; set; }

		public virtual short? UTCOffset { get; set; }

		public virtual List<TagModel> Tags { get; set; }

		public virtual List<DeviceMetricDefinitionModel> Metrics { get; set; }

		#region Modèle de numéro de série ELIOT

		/// <summary>
		/// Anchored pattern whose single capture group takes the eight digits near the end of a
		/// full serial. It is an instance field, not a constant.
		/// </summary>
		public string EliotSerialNumber = "^0000Green-UP-Premium0000[\\d]{8}[\\d]{2}W[\\d]{2}([\\d]{8})[\\d]{2}$";

		#endregion

		#region Mapping DTO
		public StationEntity ToStationEntity()
		{
			string numeroSerie = this.SerialNumber;

			var matches = new Regex(EliotSerialNumber).Matches(numeroSerie);
			// A match always has two groups here, the whole match and the one capture, so any
			// match replaces the serial with the captured digits.
			if (matches.Count > 0 && matches[0].Groups.Count == 2)
			{
				numeroSerie = matches[0].Groups[1].Value;
			}

			// When the serial does not match, the whole string is kept, and uint.Parse throws
			// unless it is plain digits that fit in a uint. A null HardwareId stays null.
			StationEntity deviceEntity = new StationEntity
			{
				DeviceId = this.Id,
				DeviceAddress = this.MacAddress.HexStringToByteArray(),
				EliotSerialNumber = numeroSerie,
				NumeroSerie = uint.Parse(numeroSerie),
				HardwareId = this.HardwareId?.HexStringToByteArray(),
				VersionLogicielle = BorneFirmwareVersion.FromString(FirmwareVersion),
				VersionMaterielle = BorneHardwareVersion.FromString(HardwareVersion)
			};
			deviceEntity.PlantId = PlantId;
			// GetTag returns null when Tags is null or the key is absent, so these fields may be
			// null.
			deviceEntity.ScanningName = this.Tags.GetTag(SCANNING_NAME_TAG);
			deviceEntity.DeviceName = this.Tags.GetTag(DEVICE_NAME_TAG);
			deviceEntity.PlatformiOsDeviceIdentifiers = DictionaryExtension.DeserializeToDictionary(this.Tags.GetTag(PLATFORM_IOS_TAG));

			// Convert.ToUInt16 turns a null string into 0, and Convert.ToBoolean turns a null
			// string into false, so missing tags give 0 and false.
			deviceEntity.ReferenceBorne = (ReferenceBorne)Convert.ToUInt16(this.Tags.GetTag(REFERENCE_BORNE_TAG));
			deviceEntity.NumeroTracabilite = NumeroTracabilite.FromString(this.Tags.GetTag(TRACABILITY_TAG));
			deviceEntity.PresenceKitCom = Convert.ToBoolean(this.Tags.GetTag(KITCOM_TAG));
			deviceEntity.AssociationCode = this.Tags.GetTag(ASSO_CODE_TAG);

			return deviceEntity;
		}

		/// <summary>
		/// A non-null plantId argument takes precedence over the entity's own PlantId.
		/// </summary>
		public static DeviceModel FromStationEntity(StationEntity stationEntity, string plantId = null)
		{
			// Outside the production and pre-production environments, the serial is built from a
			// random number between 0 and 49999, so repeated calls can give different serials.
			DeviceModel deviceModel = new DeviceModel
			{
				Id = stationEntity.DeviceId,
				PlantId = plantId ?? stationEntity.PlantId,
				SerialNumber = AppSettingsProvider.Environment == Core.Environment.CalberixProduction ||
					AppSettingsProvider.Environment == Core.Environment.CalberixPreProd ? stationEntity.GetEliotSerialNumber() :
					stationEntity.GetEliotSerialNumber((uint)new Random().Next(0, 50000)),
				HardwareId = stationEntity.HardwareId?.ToHexString(),
				ObjectModel = DeviceModelName,
				DeviceType = DeviceTypeName,
				HardwareVersion = stationEntity.VersionMaterielle.ToString(),
				FirmwareVersion = stationEntity.VersionLogicielle.ToString(),
				MacAddress = stationEntity.DeviceAddress.ToHexString(":"),
				Metrics = new List<DeviceMetricDefinitionModel>
				{
					new DeviceMetricDefinitionModel
					{
						// Five fixed metric definitions are sent with every device; their ids,
						// data types and units are left null.
						MetricType = "Duration",
						Label = "ElapsedChargeTimeHC"
					},
					new DeviceMetricDefinitionModel
					{
						MetricType = "Duration",
						Label = "ElapsedChargeTimeHP"
					},
					new DeviceMetricDefinitionModel
					{
						MetricType = "Power",
						Label = "ConsumedEnergyHC"
					},
					new DeviceMetricDefinitionModel
					{
						MetricType = "Power",
						Label = "ConsumedEnergyHP"
					},
					new DeviceMetricDefinitionModel
					{
						MetricType = "Enumeration",
						Label = "Status"
					}
				},
				Tags = new List<TagModel>
				{
					new TagModel
					{
						// These five tags are always written. The reference is written as its
						// ushort number and the booleans as "True" or "False", the forms that
						// ToStationEntity parses back.
						Key = SCANNING_NAME_TAG,
						Value = stationEntity.ScanningName
					},
					new TagModel
					{
						Key = DEVICE_NAME_TAG,
						Value = stationEntity.DeviceName
					},
					new TagModel
					{
						Key = REFERENCE_BORNE_TAG,
						Value = ((ushort)stationEntity.ReferenceBorne).ToString()
					},
					new TagModel
					{
						Key = KITCOM_TAG,
						Value = stationEntity.PresenceKitCom.ToString()
					},
					new TagModel {
						Key = AUTO_CAPACITY_TAG,
						Value = stationEntity.AutomationCapacity.ToString()
					}
				}
			};

			// The traceability number and association code are added only when present, so on the
			// way back their lookups return null.
			if (stationEntity.NumeroTracabilite != null)
				deviceModel.Tags.Add(new TagModel
				{
					Key = TRACABILITY_TAG,
					Value = stationEntity.NumeroTracabilite.ToString()
				});

			if (stationEntity.AssociationCode != null)
				deviceModel.Tags.Add(new TagModel
				{
					Key = ASSO_CODE_TAG,
					Value = stationEntity.AssociationCode
				});

			return deviceModel;

		}
		#endregion
	}

	/// <summary>
	/// Helpers used by the mapping above.
	/// </summary>
	internal static class DeviceModelExtensions
	{
		/// <summary>
		/// Matches keys with ordinal, case-sensitive comparison and returns the first match when
		/// keys repeat.
		/// </summary>
		public static string GetTag(this List<TagModel> tags, string tagName)
		{
			if (tags == null)
				return null;
			return tags.FirstOrDefault(tag => tag.Key == tagName)?.Value;
		}

		/// <summary>
		/// Lets a StationEntity call the mapping directly; it forwards to FromStationEntity.
		/// </summary>
		public static DeviceModel ToDeviceModel(this StationEntity stationEntity, string plantId = null)
		{
			return DeviceModel.FromStationEntity(stationEntity, plantId);
		}
	}
}
