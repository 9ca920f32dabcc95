/*
 * Describes a plant with its id, owner, name, type, status and address fields.
 */
using Landalin.Calberix.GreenUp.Domain.EliotModels.Enums;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace Landalin.Calberix.GreenUp.Domain.EliotModels
{
	public class PlantModel
	{
		public virtual string Id { get; set; }

		public virtual string OwnerId { get; set; }

		public virtual string Name { get; set; }

		/// <summary>
		/// StringEnumConverter writes and reads Type as the enum name rather than a number.
		/// </summary>
		[JsonConverter(typeof(StringEnumConverter))]
		public virtual PlantType Type { get; set; }

		public virtual string Status { get; set; }

		public virtual string Country { get; set; }

		public virtual string ZipCode { get; set; }

		public virtual string Address { get; set; }
	}
}
