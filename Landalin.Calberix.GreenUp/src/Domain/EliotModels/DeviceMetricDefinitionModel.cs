/*
 * Describes one metric that a device reports: an optional id, a label, a metric type, a data type,
 * a category and a unit.
 */
using System;

namespace Landalin.Calberix.GreenUp.Domain.EliotModels
{
	public class DeviceMetricDefinitionModel
	{
		public virtual Guid? MetricId { get; set; }

		public virtual string Label { get; set; }

		public virtual string MetricType { get; set; }

		public virtual string DataType { get; set; }

		public virtual string MetricTypeCategory { get; set; }

		public virtual string Unit { get; set; }
	}
}
